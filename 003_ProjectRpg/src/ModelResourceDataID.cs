/// <summary>
/// Model resource IDs; only None, value 0, is declared.
/// </summary>
public enum ModelResourceDataID
{
    None = 0,
}
