/// <summary>
/// Family IDs; only None, value 0, is declared.
/// </summary>
public enum FamilyID
{
    None = 0,
}
