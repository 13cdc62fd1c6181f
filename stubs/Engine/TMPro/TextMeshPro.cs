// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI keep their text, size, alignment and material for the scripts and the host; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Left = 513,
        Center = 514,
        Right = 516,
        MidlineLeft = 4097,
        Midline = 4098,
        MidlineRight = 4100
    }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] Material m_fontMaterial;
        public float fontSize = 36f;
        public float fontSizeMax = 72f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.Left;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                    m_fontMaterial = new Material((Shader)null);
                return m_fontMaterial;
            }
            set { m_fontMaterial = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
