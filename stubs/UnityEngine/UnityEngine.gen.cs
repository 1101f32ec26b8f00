// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace UnityEngine
{
    public partial class AnimationCurve
    {
        public float Evaluate(float a0) { return default; }
        public global::UnityEngine.Keyframe[] keys;
        public static global::UnityEngine.AnimationCurve Linear() { return default; }
    }
    public partial struct Bounds
    {
        public global::UnityEngine.Vector3 center;
        public global::UnityEngine.Vector3 ClosestPoint() { return default; }
        public void Encapsulate(global::UnityEngine.Bounds a0) {  }
        public void Encapsulate(global::UnityEngine.Vector3 a0) {  }
        public global::UnityEngine.Vector3 extents;
        public global::UnityEngine.Vector3 max;
        public global::UnityEngine.Vector3 min;
        public global::UnityEngine.Vector3 size;
    }
    public partial struct Color
    {
        public float a;
        public float b;
        public static global::UnityEngine.Color black;
        public static global::UnityEngine.Color clear;
        public float g;
        public float grayscale;
        public static global::UnityEngine.Color grey;
        public static global::UnityEngine.Color HSVToRGB(float a0, float a1, float a2) { return default; }
        public float maxColorComponent;
        public float r;
        public static global::UnityEngine.Color red;
        public static void RGBToHSV(global::UnityEngine.Color a0, out object a1, out object a2, out object a3) { a1 = default; a2 = default; a3 = default; }
        public static void RGBToHSV(global::UnityEngine.Color a0, out float a1, out float a2, out object a3) { a1 = default; a2 = default; a3 = default; }
        public static void RGBToHSV(global::UnityEngine.Color a0, out float a1, out float a2, out float a3) { a1 = default; a2 = default; a3 = default; }
        public static void RGBToHSV(global::UnityEngine.Color32 a0, out float a1, out float a2, out float a3) { a1 = default; a2 = default; a3 = default; }
        public string ToString(string a0) { return default; }
        public static global::UnityEngine.Color white;
    }
    public partial struct Color32
    {
        public byte a;
        public byte b;
        public byte g;
        public byte r;
    }
    public partial class ColorUtility
    {
        public static string ToHtmlStringRGB() { return default; }
        public static bool TryParseHtmlString(string a0, out object a1) { a1 = default; return default; }
        public static bool TryParseHtmlString(string a0, out global::UnityEngine.Color a1) { a1 = default; return default; }
    }
    public partial class Gradient
    {
        public void SetKeys() {  }
    }
    public partial struct GradientAlphaKey
    {
    }
    public partial struct GradientColorKey
    {
    }
    public partial struct Keyframe
    {
        public float inTangent;
        public float outTangent;
        public float time;
        public float value;
    }
    public partial struct LayerMask
    {
        public static string LayerToName(int a0) { return default; }
        public int value;
    }
    public partial class Mathf
    {
        public static float Abs(float a0 = default) { return default; }
        public static float Acos(float a0) { return default; }
        public static bool Approximately() { return default; }
        public static float Asin(float a0) { return default; }
        public static int CeilToInt(float a0) { return default; }
        public static float Clamp(float a0, float a1, float a2) { return default; }
        public static float Clamp01(float a0 = default) { return default; }
        public static float Cos(float a0) { return default; }
        public static float Deg2Rad;
        public static float Exp(float a0) { return default; }
        public static float Floor(float a0) { return default; }
        public static int FloorToInt(float a0) { return default; }
        public static float InverseLerp(float a0, float a1, float a2) { return default; }
        public static float Lerp(float a0, float a1, float a2) { return default; }
        public static float Max(float a0, object a1) { return default; }
        public static float Max(int a0, int a1) { return default; }
        public static float Max(byte a0, int a1) { return default; }
        public static float Max(int a0, float a1) { return default; }
        public static float Max(byte a0, byte a1) { return default; }
        public static float Max(float a0, float a1) { return default; }
        public static int Min(float a0, object a1) { return default; }
        public static int Min(int a0, int a1) { return default; }
        public static int Min(int a0, float a1) { return default; }
        public static int Min(float a0, float a1) { return default; }
        public static float MoveTowards(float a0, float a1, float a2) { return default; }
        public static float PerlinNoise(float a0, float a1) { return default; }
        public static float PI;
        public static float PingPong() { return default; }
        public static float Pow(float a0, float a1) { return default; }
        public static float Rad2Deg;
        public static float Repeat(float a0, float a1) { return default; }
        public static float Round(float a0) { return default; }
        public static int RoundToInt(float a0 = default) { return default; }
        public static float Sign(float a0) { return default; }
        public static float Sin(float a0) { return default; }
        public static float SmoothStep(float a0, float a1, float a2) { return default; }
        public static float Sqrt(float a0) { return default; }
        public static float Tan(float a0) { return default; }
    }
    public partial struct Matrix4x4
    {
        public global::UnityEngine.Vector4 GetColumn(int a0) { return default; }
        public static global::UnityEngine.Matrix4x4 identity;
        public global::UnityEngine.Vector3 lossyScale;
        public global::UnityEngine.Vector3 MultiplyPoint3x4() { return default; }
        public global::UnityEngine.Quaternion rotation;
    }
    public partial struct Quaternion
    {
        public static float Angle(global::UnityEngine.Quaternion a0, global::UnityEngine.Quaternion a1) { return default; }
        public static global::UnityEngine.Quaternion AngleAxis(float a0, global::UnityEngine.Vector3 a1) { return default; }
        public static float Dot() { return default; }
        public static global::UnityEngine.Quaternion Euler(global::UnityEngine.Vector3 a0) { return default; }
        public static global::UnityEngine.Quaternion Euler(int a0, int a1, int a2) { return default; }
        public static global::UnityEngine.Quaternion Euler(int a0, float a1, int a2) { return default; }
        public static global::UnityEngine.Quaternion Euler(float a0, float a1, int a2) { return default; }
        public static global::UnityEngine.Quaternion Euler(float a0, float a1, float a2) { return default; }
        public global::UnityEngine.Vector3 eulerAngles;
        public static global::UnityEngine.Quaternion FromToRotation(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1) { return default; }
        public static global::UnityEngine.Quaternion identity;
        public static global::UnityEngine.Quaternion Inverse(global::UnityEngine.Quaternion a0) { return default; }
        public static global::UnityEngine.Quaternion LookRotation(global::UnityEngine.Vector3 a0 = default, global::UnityEngine.Vector3 a1 = default) { return default; }
        public static global::UnityEngine.Quaternion Slerp(global::UnityEngine.Quaternion a0, global::UnityEngine.Quaternion a1, float a2) { return default; }
        public static global::UnityEngine.Quaternion SlerpUnclamped(global::UnityEngine.Quaternion a0, global::UnityEngine.Quaternion a1, float a2) { return default; }
        public float w;
        public float x;
        public float y;
        public float z;
    }
    public partial class Random
    {
        public static global::UnityEngine.Vector2 insideUnitCircle;
        public static global::UnityEngine.Vector3 insideUnitSphere;
        public static global::UnityEngine.Vector3 onUnitSphere;
        public static float Range(float a0, float a1) { return default; }
        public static float value;
    }
    public partial struct Rect
    {
        public global::UnityEngine.Vector2 center;
        public float height;
        public static global::UnityEngine.Rect MinMaxRect() { return default; }
        public float width;
        public float x;
        public float xMax;
        public float xMin;
        public float yMax;
        public float yMin;
    }
    public partial struct Vector2
    {
        public static float Distance(global::UnityEngine.Vector2 a0, global::UnityEngine.Vector2 a1) { return default; }
        public static global::UnityEngine.Vector2 down;
        public static global::UnityEngine.Vector2 left;
        public void Normalize() {  }
        public static global::UnityEngine.Vector2 one;
        public static global::UnityEngine.Vector2 right;
        public float sqrMagnitude;
        public static global::UnityEngine.Vector2 up;
        public float x;
        public float y;
        public static global::UnityEngine.Vector2 zero;
    }
    public partial struct Vector2Int
    {
    }
    public partial struct Vector3
    {
        public static float Angle(object a0, object a1) { return default; }
        public static float Angle(object a0, global::UnityEngine.Vector3 a1) { return default; }
        public static float Angle(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1) { return default; }
        public static global::UnityEngine.Vector3 back;
        public static global::UnityEngine.Vector3 Cross(global::UnityEngine.Vector3 a0, object a1) { return default; }
        public static global::UnityEngine.Vector3 Cross(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1) { return default; }
        public static float Distance(object a0, object a1) { return default; }
        public static float Distance(object a0, global::UnityEngine.Vector3 a1) { return default; }
        public static float Distance(global::UnityEngine.Vector3 a0, object a1) { return default; }
        public static float Distance(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1) { return default; }
        public static float Dot(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1) { return default; }
        public static global::UnityEngine.Vector3 down;
        public static global::UnityEngine.Vector3 forward;
        public static global::UnityEngine.Vector3 left;
        public static global::UnityEngine.Vector3 Lerp(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, float a2) { return default; }
        public static global::UnityEngine.Vector3 LerpUnclamped(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, float a2) { return default; }
        public float magnitude;
        public static global::UnityEngine.Vector3 MoveTowards(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, float a2) { return default; }
        public void Normalize() {  }
        public global::UnityEngine.Vector3 normalized => this;
        public static global::UnityEngine.Vector3 one;
        public static global::UnityEngine.Vector3 ProjectOnPlane(object a0, global::UnityEngine.Vector3 a1) { return default; }
        public static global::UnityEngine.Vector3 ProjectOnPlane(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1) { return default; }
        public static global::UnityEngine.Vector3 right;
        public static global::UnityEngine.Vector3 Scale(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1) { return default; }
        public static global::UnityEngine.Vector3 SmoothDamp() { return default; }
        public float sqrMagnitude;
        public string ToString(string a0) { return default; }
        public static global::UnityEngine.Vector3 up;
        public float x;
        public float y;
        public float z;
        public static global::UnityEngine.Vector3 zero;
    }
    public partial struct Vector4
    {
    }
}
