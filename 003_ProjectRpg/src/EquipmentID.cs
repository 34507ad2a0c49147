public enum EquipmentID
{
    None = 0,
}
