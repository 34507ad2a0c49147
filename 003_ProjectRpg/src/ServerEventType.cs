/// <summary>
/// Numbers server event kinds 0–16 with no gaps. There is no None member, so an unset value reads
/// as LoginReward.
/// </summary>
public enum ServerEventType
{
    LoginReward = 0,
    DiscountUnequipCost = 1,
    FreeDungeonAp = 2,
    EvolutionReward = 3,
    ExpUp = 4,
    GoldUp = 5,
    LevelUpReward = 6,
    CharacterGetReward = 7,
    CharacterEnhanceReward = 8,
    EventGroupReward = 9,
	
    NewUserAttendanceReward = 10,
    
    AwakenMaterialUp = 11,
    
    DiscountDungeon1Ap = 12,
    
    SeasonEventDrop = 13,
	
	RouletteEvent = 14,
	
	WishSpringEvent = 15,
	
	PanelEvent = 16,
}
