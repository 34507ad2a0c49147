/// <summary>
/// Has two members, Additive and Subtractive, numbered 0 and 1 by their order.
/// </summary>
public enum SoundPocketType
{
    Additive,
    Subtractive
}
