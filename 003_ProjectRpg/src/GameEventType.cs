/// <summary>
/// The shop event behind each numbered event popup; its value is the event's ShopEventDataID.
/// </summary>
public enum GameEventType
{
    EventPopupUI01 = (int)ShopEventDataID.MonthlyPackage,
    EventPopupUI05 = (int)ShopEventDataID.EquipmentPackage,
}
