/// <summary>
/// IDs with None as 0 and General1 to General3 valued 1 to 3.
/// </summary>
public enum GeneralSpringDataID
{
    None = 0,
    General1 = 1,
    General2 = 2,
    General3 = 3,
}
