// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace UnityEngine.EventSystems
{
    public partial class EventSystem : object
    {
        public static global::UnityEngine.EventSystems.EventSystem current;
        public void SetSelectedGameObject() {  }
    }
}
namespace UnityEngine.UI
{
    public partial class Button : global::UnityEngine.UI.Selectable
    {
        public object onClick;
        public void OnSelect() {  }
    }
    public partial class CanvasScaler : object
    {
        public float matchWidthOrHeight;
        public global::UnityEngine.Vector2 referenceResolution;
        public global::UnityEngine.UI.CanvasScaler.ScaleMode uiScaleMode;
        public enum ScaleMode { ScaleWithScreenSize }
    }
    public partial class Graphic : object
    {
        public global::UnityEngine.Canvas canvas;
        public global::UnityEngine.CanvasRenderer canvasRenderer;
        public global::UnityEngine.Color color;
        public bool raycastTarget;
        public global::UnityEngine.RectTransform rectTransform;
    }
    public partial class Image : object
    {
        public float fillAmount;
        public global::UnityEngine.UI.Image.FillMethod fillMethod;
        public int fillOrigin;
        public bool preserveAspect;
        public global::UnityEngine.Sprite sprite;
        public global::UnityEngine.UI.Image.Type type;
        public enum FillMethod { Horizontal, Vertical }
        public enum Type { Filled }
    }
    public partial class RawImage : object
    {
        public global::UnityEngine.Texture texture;
        public global::UnityEngine.Rect uvRect;
    }
    public partial class RectMask2D : object
    {
        public global::UnityEngine.Vector2Int softness;
    }
    public partial class ScrollRect : object
    {
        public global::UnityEngine.RectTransform content;
        public global::UnityEngine.UI.Scrollbar verticalScrollbar;
        public global::UnityEngine.RectTransform viewport;
    }
    public partial class Scrollbar : global::UnityEngine.UI.Selectable
    {
        public float size;
        public float value;
    }
    public partial class Selectable : object
    {
        public global::UnityEngine.UI.Graphic targetGraphic;
        public global::UnityEngine.UI.Selectable.Transition transition;
        public enum Transition { None }
    }
}
