/// <summary>
/// Four named condition kinds numbered 1 to 4, plus None at zero.
/// </summary>
public enum ContentTutorialConditionType
{
    None = 0,
    BuildingOpen = 1,
    QuestReward = 2,
    BattleStageStart = 3,
    VillageAfterBattleClear = 4,
}
