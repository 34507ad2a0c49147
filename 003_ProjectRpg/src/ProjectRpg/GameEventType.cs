namespace ProjectRpg
{
    /// <summary>
    /// Game events by the popup that shows them; each value is that event's ShopEventDataID.
    /// </summary>
    public enum GameEventType
    {
        EventPopupUI01 = (int)ShopEventDataID.MonthlyPackage,
        EventPopupUI05 = (int)ShopEventDataID.EquipmentPackage,
    }
}
