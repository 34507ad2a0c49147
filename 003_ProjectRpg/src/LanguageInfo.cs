/*
 * Holds the game's current language as static state, along with the rules for which languages are
 * active. ChangeLanguage switches the language and can refresh every localized text's font, then
 * notifies listeners. Parse converts a device SystemLanguage into the game's language enum.
 */
using UnityEngine;

public static class LanguageInfo
{
    /// <summary>
    /// The static initializer runs before first use. GetCurrentLanguageType always returns
    /// ChineseTraditional, so that is the starting language.
    /// </summary>
    public static GameLanguageType LanguageType = GetCurrentLanguageType();

    /// <summary>
    /// Raised only from ChangeLanguage, after fonts are refreshed, and only when the language
    /// actually changed and changeimmediately is true.
    /// </summary>
    public static event System.Action OnActionChangedLanguage;

    /// <summary>
    /// Only Korean, English and ChineseTraditional return true. Parse can produce other values,
    /// such as Japanese, that this reports as inactive.
    /// </summary>
    public static bool IsActiveLanguageType(GameLanguageType languageType)
    {
        switch (languageType)
        {
            case GameLanguageType.Korean:
            case GameLanguageType.English:
            case GameLanguageType.ChineseTraditional:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Passing the current language returns early with no refresh and no event. With
    /// changeimmediately false, the value changes but texts keep their fonts until something
    /// refreshes them.
    /// </summary>
    public static void ChangeLanguage(GameLanguageType languageType, bool changeimmediately = true)
    {
        if (LanguageType == languageType)
            return;

        DalnoTix.Log("ChangeLanguage : " + languageType);
        LanguageType = languageType;
        if (changeimmediately)
        {
            // Fonts are refreshed before listeners run, so handlers already see texts using the
            // new language's font.
            Singleton<LocalizationFontManager>.Instance.RefreshAllLocalFontTexts();

            if (OnActionChangedLanguage != null)
                OnActionChangedLanguage();
        }
    }

    public static GameLanguageType GetCurrentLanguageType()
    {
        // Fixed value; device settings are not consulted.
        return GameLanguageType.ChineseTraditional;
    }

    /// <summary>
    /// Any language not listed, including English, falls to English. For example,
    /// SystemLanguage.Italian returns English.
    /// </summary>
    public static GameLanguageType Parse(SystemLanguage systemLanguage)
    {
        switch (systemLanguage)
        {
            case SystemLanguage.Korean:
                return GameLanguageType.Korean;

            case SystemLanguage.Japanese:
                return GameLanguageType.Japanese;

            case SystemLanguage.ChineseSimplified:
                return GameLanguageType.ChineseSimplified;
            case SystemLanguage.ChineseTraditional:
                return GameLanguageType.ChineseTraditional;

            case SystemLanguage.Spanish:
                return GameLanguageType.Spanish;

            case SystemLanguage.French:
                return GameLanguageType.French;

            case SystemLanguage.German:
                return GameLanguageType.German;

            case SystemLanguage.Thai:
                return GameLanguageType.Thai;

            case SystemLanguage.Vietnamese:
                return GameLanguageType.Vietnamese;

            default:
                return GameLanguageType.English;
        }
    }
}
