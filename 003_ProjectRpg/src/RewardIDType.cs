/// <summary>
/// 보상 ID 타입
/// </summary>
public enum RewardIDType
{
    /// <summary>
    /// Only a fixed gold reward is defined so far; other values have no name.
    /// </summary>
    None = 0,
    
	// 고정 보상
    Gold = 1,
}
