namespace ProjectRpg
{
    /// <summary>
    /// Event popups by the shop event they show; each value is that event's ShopEventDataID.
    /// </summary>
    public enum EventPopupID
    {
        ID06 = (int)ShopEventDataID.SkillPackage,
        ID07 = (int)ShopEventDataID.LegendMoonStonePackage,
        ID10 = (int)ShopEventDataID.SpecialPackage1,
        ID11 = (int)ShopEventDataID.SpecialPackage2,
        IDQuest = (int)ShopEventDataID.PanelEvent,
        IDStar5 = (int)ShopEventDataID.FiveStarPackage,
        IDGrowth = (int)ShopEventDataID.GrowthPackage,
        IDRubyGold = (int)ShopEventDataID.RubyGoldPackage,
    }
}
