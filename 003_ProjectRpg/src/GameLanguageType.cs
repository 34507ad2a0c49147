/// <summary>
/// In the order of the language columns of the string table. The value is kept in PlayerPrefs as
/// an int, so members are only ever added at the end.
/// </summary>
public enum GameLanguageType
{
    Korean,
    English,
    Japanese,
    ChineseTraditional,
    ChineseSimplified,
    Spanish,
    French,
    German,
    Thai,
    Vietnamese,
}
