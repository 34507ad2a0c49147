/// <summary>
/// A value is set item ID times 1000 plus item number times 10, so callers build an ID from its
/// parts and check it with Enum.IsDefined.
/// </summary>
public enum GenerateEquipmentID
{
    None = 0,
}
