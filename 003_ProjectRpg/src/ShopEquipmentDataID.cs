/// <summary>
/// Declares only None, 0, which every unset value of this type equals.
/// </summary>
public enum ShopEquipmentDataID
{
	None = 0,
}
