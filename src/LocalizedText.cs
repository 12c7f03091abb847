/*
 * A UI Text that shows a LocalizedItem's text, optionally formatted with stored arguments, and
 * takes the item's font and style. Format arguments are held in Argument structs, which keep a
 * runtime object and turn it into a type name and a string for Unity serialization, then back
 * again. Setting localizedItem or formatArguments, and enabling the component, each call
 * UpdateText, which rebuilds the string and assigns it only when it differs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasRenderer))]
public class LocalizedText : Text
{
    [Serializable]
    struct Argument : ISerializationCallbackReceiver
    {
        [SerializeField]
        private string m_SerializedValue;

        [SerializeField]
        private string m_SerializedType;

        private object m_Value;

        /// <summary>
        /// Get or set value to serialize.
        /// </summary>
        public object value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public void OnAfterDeserialize()
        {
            m_Value = null;
            if (m_SerializedType != null)
            {
                // The value is rebuilt by resolving the assembly-qualified type name and parsing
                // the stored string with Convert.ChangeType. For example, an int 5 round-trips as
                // its type name plus "5". If the type does not resolve, the value stays null.
                Type type = Type.GetType(m_SerializedType);
                if (type != null)
                {
                    m_Value = Convert.ChangeType(m_SerializedValue, type);
                }
            }
        }

        public void OnBeforeSerialize()
        {
            if (m_Value != null)
            {
                // Only the type name and the ToString result are kept, so after loading, only
                // types that Convert.ChangeType can build from a string come back.
                m_SerializedType = m_Value.GetType().AssemblyQualifiedName;
                m_SerializedValue = m_Value.ToString();
            }
            else
            {
                m_SerializedType = null;
                m_SerializedValue = null;
            }
        }
    }

    [SerializeField]
    private LocalizedItem m_LocalizedItem;

    [SerializeField]
    private Argument[] m_FormatArguments;
    /// <summary>
    /// Get or set format arguments.
    /// </summary>
    public object[] formatArguments
    {
        get
        {
            // Null and empty arrays both read as null, which UpdateText treats as unformatted.
            if (m_FormatArguments != null && m_FormatArguments.Length > 0)
            {
                object[] arguments = new object[m_FormatArguments.Length];
                for (int i = 0; i < arguments.Length; ++i)
                {
                    arguments[i] = m_FormatArguments[i].value;
                }

                return arguments;
            }

            return null;
        }

        set
        {
            if (value != null && value.Length > 0)
            {
                // A new array replaces all stored arguments, and the text is refreshed at once.
                m_FormatArguments = new Argument[value.Length];
                for (int i = 0; i < value.Length; ++i)
                {
                    m_FormatArguments[i].value = value[i];
                }
            }
            else
            {
                m_FormatArguments = null;
            }

            UpdateText();
        }
    }

    /// <summary>
    /// Update localized text.
    /// </summary>
    private void UpdateText()
    {
        string newText = this.text;
        if (m_LocalizedItem == null)
        {
            newText = string.Empty;
        }
        else
        {
            object[] arguments = this.formatArguments;
            if (arguments == null)
            {
                newText = m_LocalizedItem.text;
            }
            else
            {
                // If formatting fails, for example because a placeholder index exceeds the
                // argument count, the raw translated text is shown instead.
                try
                {
                    newText = m_LocalizedItem.Format(arguments);
                }
                catch (Exception)
                {
                    newText = m_LocalizedItem.text;
                }
            }
            
            if (m_LocalizedItem.font != base.font)
            {
                base.font = m_LocalizedItem.font;
            }

            if (m_LocalizedItem.fontStyle != base.fontStyle)
            {
                base.fontStyle = m_LocalizedItem.fontStyle;
            }
        }

        // The text is written only when the localized result actually changed.
        if (newText != this.text)
        {
            this.text = newText;
        }
    }

    /// <summary>
    /// Get or set localized item.
    /// </summary>
    public LocalizedItem localizedItem
    {
        get { return m_LocalizedItem; }
        set
        {
            m_LocalizedItem = value;
            if (m_LocalizedItem == null)
            {
                text = string.Empty;
            }
            else
            {
                // Font and style are applied directly before UpdateText, which compares them and
                // sets them again.
                base.font = m_LocalizedItem.font;
                base.fontStyle = m_LocalizedItem.fontStyle;
                UpdateText();
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateText();
    }
}
