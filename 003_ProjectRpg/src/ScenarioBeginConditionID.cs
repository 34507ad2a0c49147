/// <summary>
/// 시나리오 시작 조건 ID
/// </summary>
public enum ScenarioBeginConditionID
{
    None = 0,

    /// <summary>
    /// Each condition matches the moment the trailing comment names: after login, or on entering
    /// the village, a dungeon or a boss stage, or on clearing a dungeon.
    /// </summary>
    BeginConditionStartGame = 1,		// 로그인(로딩 완료) 후 시작 조건
    BeginConditionEnterVillage = 2,		// 마을 진입 후 시작 조건
    BeginConditionEnterDungeon = 3,		// 던전 진입 후 시작 조건
    BeginConditionEnterDungeonBossStage = 4,	// 보스 스테이지 진입 후 시작 조건
    BeginConditionClearDungeon = 5,		// 던전 클리어 후 시작 조건
}
