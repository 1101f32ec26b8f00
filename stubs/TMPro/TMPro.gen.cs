// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace TMPro
{
    public enum FontStyles { Bold }
    public partial struct TMP_CharacterInfo
    {
        public global::UnityEngine.Color32 color;
    }
    public partial class TMP_FontAsset : object
    {
        public static global::TMPro.TMP_FontAsset CreateFontAsset() { return default; }
    }
    public partial class TMP_InputField : global::UnityEngine.UI.Selectable
    {
        public string text;
        public global::TMPro.TMP_Text textComponent;
    }
    public partial struct TMP_MeshInfo
    {
        public global::UnityEngine.Color32[] colors32;
        public int vertexCount;
    }
    public partial class TMP_Text : object
    {
        public global::TMPro.TextAlignmentOptions alignment;
        public float alpha;
        public float characterSpacing;
        public global::UnityEngine.Color color;
        public global::TMPro.VertexGradient colorGradient;
        public bool enableAutoSizing;
        public bool enableVertexGradient;
        public bool enableWordWrapping;
        public global::TMPro.TMP_FontAsset font;
        public global::UnityEngine.Material fontSharedMaterial;
        public float fontSize;
        public float fontSizeMax;
        public float fontSizeMin;
        public global::TMPro.FontStyles fontStyle;
        public string GetParsedText() { return default; }
        public bool havePropertiesChanged;
        public float lineSpacing;
        public global::TMPro.TextOverflowModes overflowMode;
        public bool overrideColorTags;
        public float preferredHeight;
        public bool richText;
        public string text;
        public global::TMPro.TMP_TextInfo textInfo;
        public void UpdateVertexData() {  }
    }
    public partial class TMP_TextInfo
    {
        public int characterCount;
        public global::TMPro.TMP_CharacterInfo[] characterInfo;
        public global::TMPro.TMP_MeshInfo[] meshInfo;
    }
    public enum TMP_VertexDataUpdateFlags { Colors32 }
    public enum TextAlignmentOptions { Bottom, BottomLeft, Center, Left, Right, Top, TopLeft, TopRight }
    public partial class TextMeshPro : global::TMPro.TMP_Text
    {
    }
    public partial class TextMeshProUGUI : global::TMPro.TMP_Text
    {
    }
    public enum TextOverflowModes { Overflow }
    public partial struct VertexGradient
    {
        public global::UnityEngine.Color bottomLeft;
        public global::UnityEngine.Color bottomRight;
        public global::UnityEngine.Color topLeft;
        public global::UnityEngine.Color topRight;
    }
}
