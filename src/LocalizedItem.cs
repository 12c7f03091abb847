using System;
using UnityEngine;

public class LocalizedItem : ScriptableObject
{
    [Serializable]
    struct TranslationInfo
    {
        public string m_Text;
        public Font m_Font;
        public FontStyle m_FontStyle;
    }

    [SerializeField]
    private LocalizedDocument m_Document;

    [SerializeField]
    private string m_Description;

    /// <summary>
    /// Indexed in parallel with the document's supported languages, so both need the same order,
    /// with an entry for every language index.
    /// </summary>
    [SerializeField]
    private TranslationInfo[] m_Translations;

    /// <summary>
    /// Get document this item belongs to.
    /// </summary>
    public LocalizedDocument document
    {
        get { return m_Document; }
    }

    /// <summary>
    /// Get font of currently selected language.
    /// </summary>
    public Font font
    {
        get
        {
            // Each access re-reads the selected language from PlayerPrefs.
            int selectedIndex = m_Document.selectedIndex;
            if (m_Translations[selectedIndex].m_Font == null)
            {
                return m_Document.font;
            }

            return m_Translations[selectedIndex].m_Font;
        }
    }

    /// <summary>
    /// Get font style of currently selected language.
    /// </summary>
    public FontStyle fontStyle
    {
        get
        {
            int selectedIndex = m_Document.selectedIndex;
            // The test is on the font, not the style: without a font, the document's style is used
            // even if a style is set here.
            if (m_Translations[selectedIndex].m_Font == null)
            {
                return m_Document.fontStyle;
            }

            return m_Translations[selectedIndex].m_FontStyle;
        }
    }

    /// <summary>
    /// Get text in currently selected language.
    /// </summary>
    public string text
    {
        get
        {
            int selectedIndex = m_Document.selectedIndex;
            return m_Translations[selectedIndex].m_Text;
        }
    }

    /// <summary>
    /// Format text in currently selected language.
    /// </summary>
    /// <param name="args">Arguments that will be formatted.</param>
    /// <returns>Formatted text.</returns>
    public string Format(params object[] args)
    {
        // Throws FormatException if the text has more placeholders than args, e.g. {1} with one
        // argument.
        return string.Format(text, args);
    }
}
