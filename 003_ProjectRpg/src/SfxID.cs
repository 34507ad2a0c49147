/// <summary>
/// Numbers effects 1–3 after None, which is the zero default.
/// </summary>
public enum SfxID
{
    None = 0,

    //[BATTLE]
    SfxHit = 1,
    SfxTurnMarker = 2,

    //[TEST]
    FireTest = 3,
}
