/// <summary>
/// 시나리오 종결 조건 ID
/// </summary>
public enum ScenarioEndConditionID
{
    None = 0,
    Gacha = 1,				// 가챠
    Equip = 2,				// 장착
    QuestAccept = 3,		// 퀘스트 수락
    QuestComplete = 4,		// 퀘스트 완료
    HeroLearn = 5,			// 영웅 학습
    HeroRein = 6,			// 영웅 강화
    /// <summary>
    /// The value is what matters here; the comment text beside it has no effect.
    /// </summary>
    DungeonClear = 7,		// 덜전 클리어
    ItemRein = 8,			// 아이템 강화
    WishSpring = 9,			// 소원의 샘
}
