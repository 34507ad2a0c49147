/// <summary>
/// PLATFORM type
/// </summary>
public enum PLATFORM_TYPE
{
    /// <summary>
    /// No values are given, so they count up from NONE = 0; putting a new member in the middle
    /// shifts every later value.
    /// </summary>
    NONE,
    GOOGLE,
    APPLE,
    ONE_STORE,
    MYCARD
}
