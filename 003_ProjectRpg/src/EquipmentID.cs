/// <summary>
/// Equipment IDs; None is 0 and the two items are 1 and 2.
/// </summary>
public enum EquipmentID
{
    None = 0,
    WoodenSword = 1,
    LeatherArmor = 2,
}
