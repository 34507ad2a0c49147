/*
 * LocalFontInfo returns the font for a language. It caches each loaded font in a per-language
 * serialized field and loads one from asset bundles only when the field is empty. Languages
 * without their own field share the English font slot. LocalFontList only holds a serialized list
 * of fonts.
 */
using UnityEngine;
using System.Collections.Generic;
using AssetBundles;

[System.Serializable]
public class LocalFontInfo
{
    private const string DynamicFontPath = "UI/Fonts/DynamicFont/";

    /// <summary>
    /// Serialized so fonts can be assigned in the inspector. Any field left null is loaded on its
    /// first GetFont request.
    /// </summary>
    [SerializeField]
    private Font m_koreanFont = null;

    [SerializeField]
    private Font m_englishFont = null;

    [SerializeField]
    private Font m_japaneseFont = null;

    [SerializeField]
    private Font m_chineseTraditionalFont = null;

    [SerializeField]
    private Font m_chineseSimplifiedFont = null;

    [SerializeField]
    private Font m_spanishFont = null;

    /// <summary>
    /// Each case checks its cache, loads when empty, and returns the field. If LoadFont returns
    /// null, the field stays null and the next call tries to load again.
    /// </summary>
    public Font GetFont(GameLanguageType languageType)
    {
        switch (languageType)
        {
            case GameLanguageType.Korean:
            {
                if (m_koreanFont == null)
                {
                    m_koreanFont = LoadFont(languageType);
                }
                return m_koreanFont;
            }

            case GameLanguageType.English:
            {
                if (m_englishFont == null)
                {
                    m_englishFont = LoadFont(languageType);
                }
                return m_englishFont;
            }

            case GameLanguageType.Japanese:
            {
                if (m_japaneseFont == null)
                {
                    m_japaneseFont = LoadFont(languageType);
                }
                return m_japaneseFont;
            }

            case GameLanguageType.ChineseTraditional:
            {
                if (m_chineseTraditionalFont == null)
                {
                    m_chineseTraditionalFont = LoadFont(languageType);
                }
                return m_chineseTraditionalFont;
            }

            case GameLanguageType.ChineseSimplified:
            {
                if (m_chineseSimplifiedFont == null)
                {
                    m_chineseSimplifiedFont = LoadFont(languageType);
                }
                return m_chineseSimplifiedFont;
            }

            case GameLanguageType.Spanish:
            {
                if (m_spanishFont == null)
                {
                    m_spanishFont = LoadFont(languageType);
                }
                return m_spanishFont;
            }

            // French, German, Thai, Vietnamese and any other value share m_englishFont.
            // GetFontPath maps them all to the English asset name, so whichever language fills the
            // slot first loads the same font.
            case GameLanguageType.French:
            case GameLanguageType.German:
            case GameLanguageType.Thai:
            case GameLanguageType.Vietnamese:
            default:
                {
                    if (m_englishFont == null)
                    {
                        m_englishFont = LoadFont(languageType);
                    }
                    return m_englishFont;
                }
        }
    }

    /// <summary>
    /// Returns null, without loading, when the asset is not in the bundles.
    /// LocalizationFontComponent treats a null font as the signal to fall back to an OS font.
    /// </summary>
    public static Font LoadFont(GameLanguageType languageType)
    {
        var path = GetFontPath(languageType);

        if(AssetBundleManager.IsInAssetBundles(path))
        {
            return ResourceLoader.LoadAsset<Font>(path);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Skips the bundle membership check and asks ResourceLoader directly.
    /// </summary>
    public static Font LoadFontForEditor(GameLanguageType languageType)
    {
        var path = GetFontPath(languageType);
        return ResourceLoader.LoadAsset<Font>(path);
    }

    /// <summary>
    /// Maps a language to its font asset name. Languages without a dedicated font get the English
    /// name.
    /// </summary>
    private static string GetFontPath(GameLanguageType languageType)
    {
        switch (languageType)
        {
            case GameLanguageType.Korean:
                return "Font_KOR";

            case GameLanguageType.English:
                return "Font_ENG";

            case GameLanguageType.Japanese:
                return "Font_JPN";

            case GameLanguageType.ChineseTraditional:
                return "Font_CHNT";

            case GameLanguageType.ChineseSimplified:
                return "Font_CHNS";


            case GameLanguageType.Spanish:
                return "Font_SPN";



            case GameLanguageType.French:
            case GameLanguageType.German:
            case GameLanguageType.Thai:
            case GameLanguageType.Vietnamese:
            default:
                return "Font_ENG";
        }
    }
}

[System.Serializable]
public class LocalFontList
{
    /// <summary>
    /// Serialized list of fonts; the shown code does not read it.
    /// </summary>
    [SerializeField]
    private List<Font> m_font = null;
}
