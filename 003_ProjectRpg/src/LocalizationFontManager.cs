/*
 * Singleton that resolves the font for LanguageInfo.LanguageType through LocalFontInfo and keeps a
 * registry of localized text components. RefreshAllLocalFontTexts, called by
 * LanguageInfo.ChangeLanguage, tells each live entry to reload its font and text and drops dead
 * ones. ClearDeletedComponent also prunes after a scene load.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationFontManager : Singleton<LocalizationFontManager>
{
    private readonly HashSet<WeakReference<ILocalFontText>> m_localFontTextHashSet = new HashSet<WeakReference<ILocalFontText>>();
    /// <summary>
    /// Scratch list. Removing from the HashSet while enumerating it would throw
    /// InvalidOperationException, so dead entries are collected here, removed afterwards, and the
    /// list is cleared.
    /// </summary>
    private readonly List<WeakReference<ILocalFontText>> m_tempTextList = new List<WeakReference<ILocalFontText>>();

    [SerializeField]
    private LocalFontInfo m_localFontInfo = new LocalFontInfo();

    public void Initialize()
    {
    }

    public Font GetFontByLanguage()
    {
        return m_localFontInfo.GetFont(LanguageInfo.LanguageType);
    }

    public void AddLocalFontText(ILocalFontText localFontText)
    {
        m_localFontTextHashSet.Add(new WeakReference<ILocalFontText>(localFontText));
    }

    public void RefreshAllLocalFontTexts()
    {
        foreach (var localFontText in m_localFontTextHashSet)
        {
            // Checks both a missing target and a destroyed Unity object. A destroyed
            // UnityEngine.Object only compares equal to null through Unity's == overload, which
            // the interface-typed Target does not use.
            if (localFontText.Target == null || (localFontText.Target is UnityEngine.Object unityObject && unityObject == null))
            {
                m_tempTextList.Add(localFontText);
                continue;
            }

            localFontText.Target.RefreshFontAsset(true);
        }

        foreach (var localFontText in m_tempTextList)
        {
            m_localFontTextHashSet.Remove(localFontText);
        }

        m_tempTextList.Clear();
    }

    /// <summary>
    /// Checks only Target == null. A destroyed Unity component whose managed object still exists is
    /// kept until the next RefreshAllLocalFontTexts.
    /// </summary>
    private void ClearDeletedComponent()
    {
        foreach (var localFontText in m_localFontTextHashSet)
        {
            if (localFontText.Target == null)
            {
                m_tempTextList.Add(localFontText);
            }
        }

        foreach (var localFontText in m_tempTextList)
        {
            m_localFontTextHashSet.Remove(localFontText);
        }

        m_tempTextList.Clear();
    }

    /// <summary>
    /// Unity calls this after a scene loads, when components from the previous scene are gone.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        ClearDeletedComponent();
    }
}
