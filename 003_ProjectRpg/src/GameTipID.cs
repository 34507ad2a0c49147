/// <summary>
/// Game tip IDs; only None, value 0, is declared.
/// </summary>
public enum GameTipID
{
    None = 0,
}
