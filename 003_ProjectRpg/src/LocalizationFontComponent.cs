/*
 * Keeps a uGUI Text's font matched to the current language. When no language font loads, it falls
 * back to one shared OS font. It also fills the text from a string ID in either the system string
 * table or the game string table, adding a per-string size offset for game strings. Awake
 * registers the component with LocalizationFontManager, so a language change calls
 * RefreshFontAsset(true) on it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple script that lets you specify a font for your text based on active language.
/// </summary>

[RequireComponent(typeof(Text))]
[AddComponentMenu("UI/Local Font uGUI Text")]
public class LocalizationFontComponent : MonoBehaviour, ILocalFontText
{
    /// <summary>
    /// True reads from SystemStringDataBox; false reads from GameData, and only that path also
    /// adjusts the font size.
    /// </summary>
    [SerializeField]
    private bool m_isSystemString = false;

    /// <summary>
    /// Must be the exact name of a SystemStringID or StringID member. When empty, the text content
    /// is never touched.
    /// </summary>
    [SerializeField]
    private string m_strStringID = string.Empty;

    [SerializeField]
    private Text m_text = null;

    /// <summary>
    /// True while the OS fallback font is in use. OnEnable retries the language font whenever this
    /// is set.
    /// </summary>
    private bool m_isUseOSFont = false;
    private int m_defaultFontSize = 20;
    private bool m_isDefaultFontSizeSet = false;

    /// <summary>
    /// Static, so the OS font is created once and shared by every instance.
    /// </summary>
    private static Font s_osFont = null;

    public bool IsValidFont { get { return m_text != null && m_text.font != null; } }

    private void Awake()
    {
        if (m_text != null)
        {
            // Cleared so the font comes only from the language font or the OS fallback. If both
            // fail, the font stays null, IsValidFont is false, and OnEnable tries again.
            m_text.font = null;
        }

        RefreshFontAsset(false);
        Singleton<LocalizationFontManager>.Instance.AddLocalFontText(this);
    }

    private void OnEnable()
    {
        // A language font already in place is kept. Only a missing font or the OS fallback
        // triggers another attempt.
        if (IsValidFont == false || m_isUseOSFont)
        {
            RefreshFontAsset(false);
        }

        RefreshStringIDText();
    }

    /// <summary>
    /// The manager passes true. The OS-fallback path refreshes the text anyway, because
    /// SetTempOSFont calls RefreshStringIDText itself.
    /// </summary>
    public void RefreshFontAsset(bool isRefreshString = false)
    {
        if (m_text == null)
        {
            // Looked up lazily. Without a Text component the method returns quietly, unlike
            // SetTempOSFont, which reports it.
            m_text = gameObject.GetComponent<Text>();
            if (m_text == null)
            {
                return;
            }
        }

        // Captured once, before any size offset is applied, so it stays the authored size.
        if (m_isDefaultFontSizeSet == false)
        {
            m_defaultFontSize = m_text.fontSize;
            m_isDefaultFontSizeSet = true;
        }

        Font fontByLanguage = Singleton<LocalizationFontManager>.Instance.GetFontByLanguage();
        if (fontByLanguage != null)
        {
            m_text.font = fontByLanguage;
            m_isUseOSFont = false;
        }
        else
        {
            // No language font was found, for example because LocalFontInfo.LoadFont found no
            // bundle asset.
            SetTempOSFont();
        }

        if (isRefreshString)
        {
            RefreshStringIDText();
        }
    }

    public void SetTempOSFont()
    {
        if (m_text == null)
        {
            m_text = gameObject.GetComponent<Text>();
            if (m_text == null)
            {

                string message = "Failed Set OS Font : not found Text Component.";
                ErrorReportManager.Instance().SendSecureLog(message, string.Empty);
                DalnoTix.LogError(message);
                return;
            }
        }

        // Created on first need from the first name the OS lists, with 12 passed as the creation
        // size.
        if (s_osFont == null)
        {
            string[] fontNames = Font.GetOSInstalledFontNames();
            if (fontNames.Length > 0)
            {
                int fontSize = 12;
                s_osFont = Font.CreateDynamicFontFromOSFont(fontNames[0], fontSize);
                // A failed creation leaves s_osFont null, so the next call tries again.
                if(s_osFont == null)
                {
                    string message = string.Format("Failed Set OS Font : failed CreateDynamicFontFromOSFont : [{0}], {1}", fontNames[0], fontSize);
                    ErrorReportManager.Instance().SendSecureLog(message, string.Empty);
                    DalnoTix.LogError(message);
                }
                else
                {
                    DalnoTix.Log("create os font : " + fontNames[0] + ", " + fontSize);
                }
            }
            else
            {
                string message = "Failed Set OS Font : not found os installed font names.";
                ErrorReportManager.Instance().SendSecureLog(message, string.Empty);
                DalnoTix.LogError(message);
            }
        }

        // If no OS font exists, m_text.font keeps whatever it had, which is null right after
        // Awake.
        if (s_osFont != null)
        {
            m_text.font = s_osFont;
            m_isUseOSFont = true;
        }

        RefreshStringIDText();
    }

    private void RefreshStringIDText()
    {
        // Nothing happens without an ID or without a font, so text is never set on a Text that
        // cannot render it.
        if (string.IsNullOrEmpty(m_strStringID) == false && m_text.font != null)
        {
            try
            {
                if (m_isSystemString)
                {
                    // Skipped while the application quits, leaving the text as it was.
                    if (!Singleton<SystemStringDataBox>.IsApplicationIsQuitting)
                    {
                        SystemStringID systemStringId = (SystemStringID)System.Enum.Parse(typeof(SystemStringID), m_strStringID);
                        m_text.text = Singleton<SystemStringDataBox>.Instance.GetString(systemStringId);
                    }
                }
                else
                {
                    if (!Singleton<GameData>.IsApplicationIsQuitting)
                    {
                        StringID stringId = (StringID)System.Enum.Parse(typeof(StringID), m_strStringID);
                        m_text.text = Singleton<GameData>.Instance.GetString(stringId);
                        // Size is the authored size plus the string's offset, for example 20 +
                        // (-2) = 18. It starts from m_defaultFontSize each time, so repeated
                        // refreshes do not accumulate.
                        m_text.fontSize = m_defaultFontSize + Singleton<GameData>.Instance.GetFontSize(stringId);
                    }
                }
            }
            catch (System.ArgumentException)
            {
                // Enum.Parse throws ArgumentException when the ID names no member. The text then
                // shows a message naming the ID.
                if (m_isSystemString)
                {
                    m_text.text = string.Format("'{0}' 은 SystemStringID 의 멤버가 아닙니다.", m_strStringID);
                }
                else
                {
                    m_text.text = string.Format("'{0}' 은 StringID 의 멤버가 아닙니다.", m_strStringID);
                }
            }
        }
    }
}
