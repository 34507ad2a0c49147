/// <summary>
/// Picks which sounds get ducked: none, only effects, only music, or all.
/// </summary>
public enum SoundDuckingSetting
{
    DoNotDuck,
    OnlyDuckSFX,
    OnlyDuckMusic,
    DuckAll,
}
