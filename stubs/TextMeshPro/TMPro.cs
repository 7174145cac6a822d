// Stand-in for TextMesh Pro (com.unity.textmeshpro), TMPro: text components that hold their text, font and size; a font asset answers which characters it has.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        /// <summary>
        /// The asset's glyphs. A blank asset stands for TMP's default font (LiberationSans SDF), which
        /// holds printable ASCII and Latin-1.
        /// </summary>
        [SerializeField] private string m_Characters;

        private HashSet<char> lookup;

        public bool HasCharacters(string text)
        {
            if (lookup == null)
            {
                lookup = new HashSet<char>();
                if (string.IsNullOrEmpty(m_Characters))
                {
                    for (char c = ' '; c <= '~'; c++)
                    {
                        lookup.Add(c);
                    }
                    for (char c = '\u00A0'; c <= '\u00FF'; c++)
                    {
                        lookup.Add(c);
                    }
                }
                else
                {
                    lookup.UnionWith(m_Characters);
                }
            }
            if (text == null)
            {
                return false;
            }
            foreach (char c in text)
            {
                if (!lookup.Contains(c))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;

        /// <summary>
        /// Setting text here only stores it, whereas TextMesh Pro also marks the component for a
        /// mesh and layout rebuild.
        /// </summary>
        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [SerializeField] protected string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
