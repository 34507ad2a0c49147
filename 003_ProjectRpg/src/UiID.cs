/// <summary>
/// Screen IDs banded by scene: 1 to 5 for startup and login, 100 to 106 for village and menus, and
/// 200 to 208 for battle. Values 102 and 202 are unassigned.
/// </summary>
public enum UiID
{
	None = 0,
	SystemDialogUI = 1,
	InitSceneMainUI = 2,
	LoginUI = 3,
	CreateCustomAccountUI = 4,
	CreatePlayerUI = 5,
	VillageUI = 100,
	WorldMapUI = 101,
	SelectBattleCharacterUI = 103,
	CharacterBoxUI = 104,
	ChallengeMissionUI = 105,
	CommunityUI = 106,
	BattleStageBoardUI = 200,
	BattleSkillSelectUI = 201,
	BattleSummonUI = 203,
	BattleOptionMenuUI = 204,
	BattleResultUI = 205,
	CharacterHudUI = 206,
	BossHudUI = 207,
	BossScreenHudUI = 208,
}
