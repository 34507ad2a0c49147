/// <summary>
/// Declares only None, which is 0 and the default value.
/// </summary>
public enum BgEffect
{
    None = 0,
}
