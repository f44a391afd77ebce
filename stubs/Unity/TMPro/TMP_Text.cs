// Stand-in for TextMeshPro's TMPro.TMP_Text: keeps text, font, material and layout settings; measures text
// plainly (half an em per narrow character, one em per wide one, 1.2 em per line); draws nothing.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        const float NarrowWidth = 0.5f, WideWidth = 1f, LineHeight = 1.2f; // in ems
        static readonly Regex Tag = new Regex("<[^<>]*>");

        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_fontMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected float m_lineSpacing;

        public string text { get => m_text; set { m_text = value; if (m_enableAutoSizing) AutoSize(); } }

        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }

        public Material fontMaterial { get => m_fontMaterial; set => m_fontMaterial = value; }

        /// <summary>The colour's alpha.</summary>
        public float alpha { get => color.a; set { Color c = color; color = new Color(c.r, c.g, c.b, value); } }

        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float fontSizeMin { get => m_fontSizeMin; set => m_fontSizeMin = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }

        /// <summary>Extra space between characters, in hundredths of an em.</summary>
        public float characterSpacing { get => m_characterSpacing; set => m_characterSpacing = value; }

        /// <summary>Extra space between lines, in hundredths of an em.</summary>
        public float lineSpacing { get => m_lineSpacing; set => m_lineSpacing = value; }

        /// <summary>Width of the longest line at the current font size, without wrapping.</summary>
        public float preferredWidth => MeasureEms().x * m_fontSize;

        /// <summary>Height of all lines at the current font size.</summary>
        public float preferredHeight => MeasureEms().y * m_fontSize;

        /// <summary>With auto-sizing on, picks the largest size in [min, max] at which the text fits the rect.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (m_enableAutoSizing) AutoSize();
        }

        private void AutoSize()
        {
            Vector2 ems = MeasureEms();
            RectTransform rt = rectTransform;
            float size = m_fontSizeMax;
            if (rt != null)
            {
                Rect r = rt.rect;
                if (ems.x > 0f) size = System.Math.Min(size, r.width / ems.x);
                if (ems.y > 0f) size = System.Math.Min(size, r.height / ems.y);
            }
            m_fontSize = System.Math.Max(m_fontSizeMin, size);
        }

        /// <summary>Text size in ems (rich-text tags skipped): widest line and total height.</summary>
        private Vector2 MeasureEms()
        {
            if (string.IsNullOrEmpty(m_text)) return Vector2.zero;
            string[] lines = Tag.Replace(m_text, "").Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char c in line) w += (c >= 0x1100 ? WideWidth : NarrowWidth) + m_characterSpacing / 100f;
                width = System.Math.Max(width, w);
            }
            float height = lines.Length * LineHeight + (lines.Length - 1) * m_lineSpacing / 100f;
            return new Vector2(width, System.Math.Max(0f, height));
        }
    }
}
