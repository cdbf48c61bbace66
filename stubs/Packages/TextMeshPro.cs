// Stand-in for TextMesh Pro (TMPro): text components that hold their text and colours.
using UnityEngine;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = string.Empty;
        public FontStyles fontStyle;
        public Color32 outlineColor;
        public Color32 faceColor;
        public bool enableCulling;

        public void SetText(string sourceText) { text = sourceText ?? string.Empty; }
        public void ClearMesh() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
