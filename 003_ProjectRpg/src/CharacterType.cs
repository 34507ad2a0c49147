/// <summary>
/// None, 0, is the default; the five types follow at 1 to 5.
/// </summary>
public enum CharacterType
{
    None = 0,
    Attack = 1,
    Defense = 2,
    HP = 3,
    Support = 4,
    Material = 5,
}
