// Stand-in for TMPro.TMP_Text and TextMeshProUGUI (TextMesh Pro package): the text and its colour are kept;
// no mesh is built. Widths come from a plain font metric: each visible character advances half the font size.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        private static readonly Regex RichTextTag = new Regex("<[^>]*>");
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;

        public string text { get => m_text; set => m_text = value; }

        // The widest line, rich-text tags left out.
        public float preferredWidth
        {
            get
            {
                int widest = 0;
                foreach (string line in RichTextTag.Replace(m_text ?? "", "").Split('\n'))
                    widest = Mathf.Max(widest, line.Length);
                return widest * m_fontSize * 0.5f;
            }
        }

        // Metrics are computed when read, so there is nothing to rebuild.
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
