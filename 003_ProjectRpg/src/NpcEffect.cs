/// <summary>
/// Names NPC effects 1–5, with None as zero and thus the default.
/// </summary>
public enum NpcEffect
{
    None = 0,
    FadeIn = 1,
    FadeOut = 2,
    Vibration_Short = 3,
    Vibration_Normal = 4,
    Vibration_Long = 5,
}
