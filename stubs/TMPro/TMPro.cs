// Stand-in for the Unity engine's TextMesh Pro (TMPro): text components that keep their text and
// settings. Inert: no mesh is built, so the text info is empty (no characters, one empty mesh).
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1 }
    public enum TextOverflowModes { Overflow = 0 }
    public enum TMP_VertexDataUpdateFlags { Colors32 = 16 }
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026,
    }

    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
    }

    public abstract class TMP_Asset : ScriptableObject { }

    public class TMP_FontAsset : TMP_Asset
    {
        public Font sourceFontFile;
        public static TMP_FontAsset CreateFontAsset(Font font)
        {
            var asset = ScriptableObject.CreateInstance<TMP_FontAsset>();
            asset.sourceFontFile = font;
            return asset;
        }
    }

    public struct TMP_CharacterInfo
    {
        public Color32 color;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
        public int vertexCount;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[1];
    }

    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public Material fontSharedMaterial;
        public float fontSize = 36f, fontSizeMin = 18f, fontSizeMax = 72f;
        public bool enableAutoSizing;
        public FontStyles fontStyle;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public TextOverflowModes overflowMode;
        public bool enableWordWrapping = true;
        public bool richText = true;
        public bool overrideColorTags;
        public bool enableVertexGradient;
        public VertexGradient colorGradient;
        public float characterSpacing, lineSpacing;
        public bool havePropertiesChanged;
        public TMP_TextInfo textInfo = new TMP_TextInfo();
        public float alpha { get => color.a; set => color.a = value; }
        // Without a font's metrics the height is estimated as one font size per line.
        public float preferredHeight => string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize;
        // The text as drawn: with rich text on, the tags are taken out.
        public string GetParsedText() => richText ? Regex.Replace(text ?? "", "<[^<>]*>", "") : text ?? "";
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public TMP_Text textComponent;
        string content = "";
        // The field shows its text through its text component.
        public string text
        {
            get => content;
            set { content = value ?? ""; if (textComponent != null) textComponent.text = content; }
        }
    }
}
