// Stand-in for TextMeshPro (not the package): text kept as set, sizes estimated from the text length, input fields with their events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic, ILayoutElement
    {
        [SerializeField] protected string m_text = string.Empty;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public float fontSize { get; set; } = 36f;

        // Rough metrics: a glyph is half the font size wide, a line 1.2 font sizes high.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_text.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * fontSize * 0.5f;
            }
        }

        public float preferredHeight { get { return m_text.Length == 0 ? 0f : m_text.Split('\n').Length * fontSize * 1.2f; } }
        public float minWidth { get { return 0f; } }
        public float minHeight { get { return 0f; } }
        public float flexibleWidth { get { return -1f; } }
        public float flexibleHeight { get { return -1f; } }
        public int layoutPriority { get { return 0; } }

        /// <summary>
        /// These layout calls are empty here. TextMeshPro measures its text in these calls, while
        /// this stub estimates sizes each time a preferred size property is read.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;

        public InputType inputType { get; set; }
        public LineType lineType { get; set; }
        public int characterLimit { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>
        /// Nothing here ever raises onEndEdit, which the package raises when editing ends, so tests
        /// must invoke it themselves.
        /// </summary>
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        // Cut to the character limit; a change is reported to onValueChanged.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit)
                {
                    v = v.Substring(0, characterLimit);
                }
                if (v == m_Text)
                {
                    return;
                }
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
