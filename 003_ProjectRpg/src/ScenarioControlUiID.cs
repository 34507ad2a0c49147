/// <summary>
/// Names individual UI controls by screen using value bands. Battle controls sit below 1000, and
/// later screens take blocks from 1000 upward: quest in the 1100s, character box in the 1200s,
/// equipment popup in the 1300s, world map in the 1400s and arena in the 1500s. Gaps inside each
/// block leave room for new controls without renumbering.
/// </summary>
public enum ScenarioControlUiID
{
    None = 0,
    /// <summary>
    /// Skill slot values are the slot index plus one, so slot 2 is BattleSkillSlot2 = 3 and the
    /// index is value − 1.
    /// </summary>
    BattleSkillSlot0 = 1,
    BattleSkillSlot1 = 2,
    BattleSkillSlot2 = 3,
    BattleSkillSlot3 = 4,
    BattleSummonButton = 10,
    BattleOptionSpeedButton = 15,
    BattleOptionAutoButton = 16,
    BattleOptionMenuButton = 17,
    SummonHeroSummonButton = 1000,
    SummonHeroCloseButton = 1001,
    SummonHeroListItem = 1002,
    CommonCharaccterInfoConfirmButton = 1010,
    CommonItemInfoConfirmButton = 1011,
    SystemDialogYesButton = 1015,
    SystemDialogOkButton = 1016,
    VillageMenuHeroButton = 1030,
    VillageMenuBattleButton = 1040,
    QuestIconItemButton = 1100,
    QuestAcceptButton = 1110,
    QuestCompleteButton = 1111,
    QuestRewardButton = 1112,
    QuestUiCloseButton = 1113,
    QuestDialogSkipButton = 1114,
    QuestRewardUiConfirmButton = 1120,
    CharacterBoxCloseButton = 1200,
    CharacterBoxCharacterListItem = 1210,
    CharacterBoxEquipTab = 1230,
    CharacterBoxGrowthTab = 1231,
    CharacterBoxStrengthenTab = 1232,
    CharacterBoxPassDownTab = 1233,
    CharacterBoxAwakenTab = 1234,
    CharacterBoxEquipHelmTab = 1240,
    CharacterBoxEquipWeaponTab = 1241,
    CharacterEquipmentListItem = 1250,
    CharacterBoxEquipHelmSlot = 1255,
    CharacterBoxPassDownButton = 1270,
    CharacterBoxStrengthenButton = 1271,
    CharacterEquipmentInfoPopupEquipButton = 1300,
    CharacterEquipmentInfoPopupStrengthenButton = 1301,
    CharacterEquipmentInfoPopupSetEffectPanel = 1302,
    EquipmentStrengthenPopupConfirmButton = 1330,
    EquipmentStrengthenPopupCloseButton = 1331,
    WorldMapDungeonSpot = 1400,
    WorldMapWorldClearReward = 1405,
    TotalWorldMapBattleWorld01 = 1410,
    TotalWorldMapCloseButton = 1417,
    TotalWorldMapDimentionGateButton = 1418,
    TotalWorldMapTrialButton = 1419,
    WorldMapSelectDungeonInfoConfirmButton = 1420,
    SelectBattleCharacterListItem = 1440,
    SelectBattleCharacterBattleButton = 1460,
    ArenaCloseButton = 1500,
    ArenaDefenceCloseButton = 1550,
    ArenaDefenceConfirmButton = 1551,
    ArenaDefenceCharacterSlot = 1552,
    /// <summary>
    /// Close buttons for the later screens step by 50: 1600, 1650, 1700 and 1750.
    /// </summary>
    SummonedCreatureTempleUiCloseButton = 1600,
    GoldenCartUiCloseButton = 1650,
    WishSpringUiCloseButton = 1700,
    AcademyUiCloseButton = 1750,
}
