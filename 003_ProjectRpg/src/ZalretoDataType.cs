/// <summary>
/// None is -1, so default(ZalretoDataType) is Login (0), not None.
/// </summary>
public enum ZalretoDataType
{
    None = -1,
    Login = 0,
    EnterDungeon = 1,
}
