/*
 * Keeps the supported languages, each with its own font and font style, and works out which one is
 * active. The selected language is stored in PlayerPrefs. When nothing is stored, it starts from
 * the system language if that is supported, and otherwise from the default. selectedIndex maps
 * that language to its position in m_SupportedLanguages, and font and fontStyle read the entry at
 * that index, so every lookup goes through the saved preference.
 */
using System;
using UnityEngine;

/// <summary>
/// Localized document, localized items are stored here.
/// </summary>
public class LocalizedDocument : ScriptableObject
{
    [Serializable]
    struct SupportedLanguageInfo
    {
        public SystemLanguage m_Language;
        public Font m_Font;
        public FontStyle m_FontStyle;
    }

    private const string kSelectedLanguage = "m_SelectedLanguage";

    [SerializeField]
    private SupportedLanguageInfo[] m_SupportedLanguages;

    [SerializeField]
    private SystemLanguage m_DefaultLanguage = SystemLanguage.English;

    [SerializeField]
    private LocalizedItem[] m_LocalizedItems;

    private bool IsSupportedLanguage(SystemLanguage language)
    {
        for (int i = 0; i < m_SupportedLanguages.Length; ++i)
        {
            if (language == m_SupportedLanguages[i].m_Language)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns selected font style.
    /// </summary>
    public FontStyle fontStyle
    {
        get { return m_SupportedLanguages[this.selectedIndex].m_FontStyle; }
    }

    /// <summary>
    /// Returns selected font.
    /// </summary>
    public Font font
    {
        get { return m_SupportedLanguages[this.selectedIndex].m_Font; }
    }

    /// <summary>
    /// Get and set currently selected language
    /// </summary>
    public SystemLanguage selectedLanguage
    {
        get
        {
            // With nothing saved, the fallback is the system language when it is listed, else
            // m_DefaultLanguage. A saved value that is no longer supported is swapped for the
            // default on the next line.
            SystemLanguage language = (SystemLanguage)PlayerPrefs.GetInt(kSelectedLanguage,
                IsSupportedLanguage(Application.systemLanguage) ? (int)Application.systemLanguage : (int)m_DefaultLanguage);

            return IsSupportedLanguage(language) ? language : m_DefaultLanguage;
        }

        set
        {
            // Unknown means reset, so the system language is saved instead. Nothing is saved when
            // the resulting language is unsupported, and the previous preference stays.
            bool reset = value == SystemLanguage.Unknown;
            if (reset)
            {
                value = Application.systemLanguage;
            }

            if (IsSupportedLanguage(value))
            {
                PlayerPrefs.SetInt(kSelectedLanguage, (int)value);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Get selected language index.
    /// </summary>
    public int selectedIndex
    {
        get
        {
            SystemLanguage selectedLanguage = this.selectedLanguage;
            for (int i = 0; i < m_SupportedLanguages.Length; ++i)
            {
                if (m_SupportedLanguages[i].m_Language == selectedLanguage)
                {
                    return i;
                }
            }

            // Reached only when m_DefaultLanguage itself is missing from m_SupportedLanguages and
            // the saved or system language is unsupported too.
            throw new UnityException(string.Format("Selected language:'{0}' is not supported! Something went wrong, talk to programmer.", selectedLanguage));
        }
    }
}
