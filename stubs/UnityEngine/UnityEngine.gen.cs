// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace UnityEngine
{
    public partial class Animator : global::UnityEngine.Behaviour
    {
        public bool applyRootMotion;
        public global::UnityEngine.AnimatorCullingMode cullingMode;
        public bool GetBool(string a0) { return default; }
        public global::UnityEngine.AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int a0) { return default; }
        public global::UnityEngine.AnimatorStateInfo GetCurrentAnimatorStateInfo(int a0) { return default; }
        public int GetLayerIndex(string a0) { return default; }
        public string GetLayerName(int a0) { return default; }
        public float GetLayerWeight() { return default; }
        public bool HasState() { return default; }
        public int layerCount;
        public global::UnityEngine.AnimatorControllerParameter[] parameters;
        public void Play(int a0, int a1, float a2) {  }
        public void Play(string a0, int a1, float a2) {  }
        public void ResetTrigger(string a0) {  }
        public void SetBool(string a0, bool a1) {  }
        public void SetLayerWeight(int a0, float a1) {  }
        public static int StringToHash(string a0) { return default; }
        public object updateMode;
    }
    public partial struct AnimatorClipInfo
    {
        public object clip;
    }
    public partial class AnimatorControllerParameter
    {
        public string name;
        public global::UnityEngine.AnimatorControllerParameterType type;
    }
    public enum AnimatorControllerParameterType { Bool }
    public enum AnimatorCullingMode { AlwaysAnimate }
    public partial struct AnimatorStateInfo
    {
        public bool IsName(string a0) { return default; }
        public int shortNameHash;
    }
    public partial class Application
    {
        public static bool isFocused;
        public static event global::UnityEngine.Events.UnityAction onBeforeRender;
        public static void Quit() {  }
    }
    public partial class AssetBundle : global::UnityEngine.Object
    {
        public string[] GetAllAssetNames() { return default; }
        public string[] GetAllScenePaths() { return default; }
        public bool isStreamedSceneAssetBundle;
        public global::UnityEngine.Object[] LoadAllAssets() { return default; }
        public static global::UnityEngine.AssetBundle LoadFromFile() { return default; }
        public static global::UnityEngine.AssetBundleRequest LoadFromFileAsync() { return default; }
        public void Unload() {  }
    }
    public partial class AssetBundleRequest : object
    {
        public global::UnityEngine.AssetBundle assetBundle;
    }
    public partial class AudioClip : global::UnityEngine.Object
    {
        public int channels;
        public static global::UnityEngine.AudioClip Create(string a0, int a1, int a2, int a3, bool a4) { return default; }
        public int frequency;
        public bool GetData(float[] a0, int a1) { return default; }
        public float length;
        public int loadType;
        public int samples;
        public bool SetData(float[] a0, int a1) { return default; }
    }
    public partial class AudioDistortionFilter : global::UnityEngine.Behaviour
    {
        public float distortionLevel;
    }
    public partial class AudioEchoFilter : global::UnityEngine.Behaviour
    {
        public float decayRatio;
        public float delay;
        public float dryMix;
        public float wetMix;
    }
    public partial class AudioHighPassFilter : global::UnityEngine.Behaviour
    {
        public float cutoffFrequency;
    }
    public partial class AudioListener : object
    {
        public static bool pause;
    }
    public partial class AudioLowPassFilter : global::UnityEngine.Behaviour
    {
        public float cutoffFrequency;
    }
    public partial class AudioReverbFilter : global::UnityEngine.Behaviour
    {
        public float decayHFRatio;
        public float decayTime;
        public float density;
        public float diffusion;
        public float dryLevel;
        public float hfReference;
        public float lfReference;
        public float reflectionsDelay;
        public float reflectionsLevel;
        public float reverbDelay;
        public float reverbLevel;
        public global::UnityEngine.AudioReverbPreset reverbPreset;
        public float room;
        public float roomHF;
        public float roomLF;
    }
    public enum AudioReverbPreset { User }
    public enum AudioRolloffMode { Custom, Linear }
    public partial class AudioSource : object
    {
        public global::UnityEngine.AudioClip clip;
        public float dopplerLevel;
        public void GetSpectrumData() {  }
        public bool isPlaying;
        public bool loop;
        public float maxDistance;
        public float minDistance;
        public global::UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup;
        public void Play() {  }
        public bool playOnAwake;
        public void PlayOneShot(global::UnityEngine.AudioClip a0, float a1 = default) {  }
        public int priority;
        public global::UnityEngine.AudioRolloffMode rolloffMode;
        public void SetCustomCurve() {  }
        public float spatialBlend;
        public void Stop() {  }
        public float time;
        public float volume;
    }
    public enum AudioSourceCurveType { CustomRolloff }
    public enum AudioType { MPEG, OGGVORBIS, UNKNOWN, WAV }
    public partial class Behaviour : global::UnityEngine.Component
    {
        public bool enabled;
        public bool isActiveAndEnabled;
    }
    public partial struct BoneWeight
    {
        public int boneIndex0;
        public int boneIndex1;
        public int boneIndex2;
        public int boneIndex3;
        public float weight0;
        public float weight1;
        public float weight2;
        public float weight3;
    }
    public partial class BoxCollider : global::UnityEngine.Collider
    {
    }
    public partial class Camera : global::UnityEngine.Behaviour
    {
        public static int allCamerasCount;
        public void CopyFrom(global::UnityEngine.Camera a0) {  }
        public int cullingMask;
        public float depth;
        public float farClipPlane;
        public float fieldOfView;
        public static global::UnityEngine.Camera main;
        public float nearClipPlane;
        public void Render() {  }
        public global::UnityEngine.RenderTexture targetTexture;
        public global::UnityEngine.Vector3 WorldToViewportPoint(global::UnityEngine.Vector3 a0) { return default; }
    }
    public partial class Canvas : global::UnityEngine.Behaviour
    {
        public static void ForceUpdateCanvases() {  }
        public bool isRootCanvas;
        public global::UnityEngine.RenderMode renderMode;
        public global::UnityEngine.Canvas rootCanvas;
        public int sortingOrder;
        public global::UnityEngine.Camera worldCamera;
    }
    public partial class CanvasGroup : global::UnityEngine.Behaviour
    {
        public float alpha;
        public bool blocksRaycasts;
        public bool interactable;
    }
    public partial class CanvasRenderer : global::UnityEngine.Component
    {
        public float GetAlpha() { return default; }
        public global::UnityEngine.Color GetColor() { return default; }
        public void SetColor(global::UnityEngine.Color a0) {  }
    }
    public partial class CapsuleCollider : global::UnityEngine.Collider
    {
        public global::UnityEngine.Vector3 center;
        public float height;
        public float radius;
    }
    public partial class CharacterController : global::UnityEngine.Collider
    {
        public float height;
        public bool isGrounded;
        public void Move(global::UnityEngine.Vector3 a0) {  }
        public float radius;
        public float slopeLimit;
        public float stepOffset;
        public global::UnityEngine.Vector3 velocity;
    }
    public partial class Collider : global::UnityEngine.Component
    {
        public global::UnityEngine.Bounds bounds;
        public global::UnityEngine.Vector3 ClosestPoint(global::UnityEngine.Vector3 a0) { return default; }
        public bool enabled;
        public bool isTrigger;
    }
    public partial class Component : global::UnityEngine.Object
    {
        public bool CompareTag(string a0) { return default; }
        public global::UnityEngine.GameObject gameObject;
        public string tag;
        public global::UnityEngine.Transform transform;
    }
    public partial class Coroutine : object
    {
    }
    public partial class DefaultExecutionOrderAttribute : global::System.Attribute
    {
        public int order;
        public DefaultExecutionOrderAttribute(int order) { this.order = order; }
    }
    public enum FFTWindow { Blackman }
    public enum FilterMode { Point }
    public partial class Font : global::UnityEngine.Object
    {
    }
    public partial class GameObject : global::UnityEngine.Object
    {
        public bool activeInHierarchy;
        public bool activeSelf;
        public static global::UnityEngine.GameObject CreatePrimitive(global::UnityEngine.PrimitiveType a0) { return default; }
        public static global::UnityEngine.GameObject Find(string a0) { return default; }
        public static global::UnityEngine.GameObject[] FindGameObjectsWithTag(string a0) { return default; }
        public static global::UnityEngine.GameObject FindGameObjectWithTag() { return default; }
        public global::UnityEngine.GameObject gameObject;
        public global::UnityEngine.Component GetComponentInChildren(global::System.Type a0) { return default; }
        public int layer;
        public global::UnityEngine.SceneManagement.Scene scene;
        public void SetActive(bool a0) {  }
        public string tag;
        public global::UnityEngine.Transform transform;
    }
    public partial class Graphics
    {
        public static void Blit(global::UnityEngine.Texture a0, global::UnityEngine.RenderTexture a1) {  }
        public static void Blit(global::UnityEngine.Texture2D a0, global::UnityEngine.RenderTexture a1) {  }
    }
    public enum HideFlags { HideAndDontSave }
    public partial class ImageConversion
    {
        public static bool LoadImage(global::UnityEngine.Texture2D a0, byte[] a1) { return default; }
    }
    public partial class LODGroup : global::UnityEngine.Component
    {
    }
    public partial class Light : global::UnityEngine.Behaviour
    {
        public global::UnityEngine.Color color;
        public float intensity;
        public float range;
        public global::UnityEngine.LightShadows shadows;
        public float spotAngle;
        public global::UnityEngine.LightType type;
        public bool useColorTemperature;
    }
    public enum LightShadows { None }
    public enum LightType { Directional, Point, Spot }
    public enum LineAlignment { View }
    public partial class LineRenderer : global::UnityEngine.Renderer
    {
        public global::UnityEngine.LineAlignment alignment;
        public global::UnityEngine.Color endColor;
        public float endWidth;
        public int numCapVertices;
        public int positionCount;
        public void SetPosition(int a0, global::UnityEngine.Vector3 a1) {  }
        public global::UnityEngine.Color startColor;
        public float startWidth;
        public global::UnityEngine.LineTextureMode textureMode;
        public bool useWorldSpace;
    }
    public enum LineTextureMode { Stretch }
    public partial class Material : global::UnityEngine.Object
    {
        public global::UnityEngine.Color color;
        public void DisableKeyword(string a0) {  }
        public bool doubleSidedGI;
        public void EnableKeyword(string a0) {  }
        public global::UnityEngine.Color GetColor(string a0) { return default; }
        public float GetFloat(string a0) { return default; }
        public global::UnityEngine.Texture GetTexture(string a0) { return default; }
        public string[] GetTexturePropertyNames() { return default; }
        public global::UnityEngine.Vector2 GetTextureScale() { return default; }
        public global::UnityEngine.MaterialGlobalIlluminationFlags globalIlluminationFlags;
        public bool HasProperty(string a0) { return default; }
        public bool IsKeywordEnabled() { return default; }
        public global::UnityEngine.Texture mainTexture;
        public global::UnityEngine.Vector2 mainTextureScale;
        public int renderQueue;
        public void SetColor(string a0, global::UnityEngine.Color a1) {  }
        public void SetFloat(string a0, float a1) {  }
        public void SetInt(string a0, int a1) {  }
        public void SetTexture(string a0, global::UnityEngine.Texture a1) {  }
        public void SetTextureScale() {  }
        public global::UnityEngine.Shader shader;
        public string[] shaderKeywords;
    }
    public enum MaterialGlobalIlluminationFlags { RealtimeEmissive }
    public partial class MaterialPropertyBlock
    {
        public void SetColor(string a0, global::UnityEngine.Color a1) {  }
    }
    public partial class Mesh : global::UnityEngine.Object
    {
        public global::UnityEngine.Matrix4x4[] bindposes;
        public global::UnityEngine.BoneWeight[] boneWeights;
        public global::UnityEngine.Bounds bounds;
        public global::UnityEngine.Rendering.IndexFormat indexFormat;
        public bool isReadable;
        public global::UnityEngine.Vector3[] normals;
        public void RecalculateBounds() {  }
        public void RecalculateNormals() {  }
        public void RecalculateTangents() {  }
        public void SetTriangles(global::System.Collections.Generic.List<int> a0, int a1) {  }
        public void SetUVs() {  }
        public void SetVertices(global::System.Collections.Generic.List<global::UnityEngine.Vector3> a0) {  }
        public int subMeshCount;
        public int[] triangles;
        public global::UnityEngine.Vector2[] uv;
        public int vertexCount;
        public global::UnityEngine.Vector3[] vertices;
    }
    public partial class MeshFilter : global::UnityEngine.Component
    {
        public global::UnityEngine.Mesh sharedMesh;
    }
    public partial class MeshRenderer : global::UnityEngine.Renderer
    {
    }
    public partial class MonoBehaviour : global::UnityEngine.Behaviour
    {
        public global::UnityEngine.Coroutine StartCoroutine(global::System.Collections.IEnumerator a0) { return default; }
        public void StopCoroutine() {  }
    }
    public partial class Object
    {
        public static void Destroy(global::UnityEngine.Collider a0) {  }
        public static void Destroy(global::UnityEngine.Material a0) {  }
        public static void Destroy(global::UnityEngine.Texture2D a0) {  }
        public static void Destroy(global::UnityEngine.GameObject a0) {  }
        public static void Destroy(global::UnityEngine.BoxCollider a0) {  }
        public static void Destroy(global::UnityEngine.RenderTexture a0) {  }
        public static void Destroy(global::UnityEngine.Rendering.VolumeProfile a0) {  }
        public static void Destroy(global::UnityEngine.GameObject a0, float a1) {  }
        public static void DontDestroyOnLoad(global::UnityEngine.GameObject a0) {  }
        public static global::UnityEngine.Object[] FindObjectsOfType() { return default; }
        public int GetInstanceID() { return default; }
        public global::UnityEngine.HideFlags hideFlags;
        public static global::UnityEngine.Object Instantiate() { return default; }
        public string name;
    }
    public partial class ParticleSystem : global::UnityEngine.Component
    {
        public global::UnityEngine.ParticleSystem.ColorOverLifetimeModule colorOverLifetime;
        public global::UnityEngine.ParticleSystem.EmissionModule emission;
        public global::UnityEngine.ParticleSystem.MainModule main;
        public void Play() {  }
        public global::UnityEngine.ParticleSystem.ShapeModule shape;
        public global::UnityEngine.ParticleSystem.SizeOverLifetimeModule sizeOverLifetime;
        public void Stop(bool a0, global::UnityEngine.ParticleSystemStopBehavior a1) {  }
        public partial struct Burst
        {
        }
        public partial struct ColorOverLifetimeModule
        {
            public global::UnityEngine.ParticleSystem.MinMaxGradient color;
            public bool enabled;
        }
        public partial struct EmissionModule
        {
            public global::UnityEngine.ParticleSystem.MinMaxCurve rateOverDistance;
            public global::UnityEngine.ParticleSystem.MinMaxCurve rateOverTime;
            public void SetBursts() {  }
        }
        public partial struct MainModule
        {
            public float duration;
            public global::UnityEngine.ParticleSystem.MinMaxCurve gravityModifier;
            public bool loop;
            public int maxParticles;
            public bool playOnAwake;
            public global::UnityEngine.ParticleSystemSimulationSpace simulationSpace;
            public global::UnityEngine.ParticleSystem.MinMaxGradient startColor;
            public global::UnityEngine.ParticleSystem.MinMaxCurve startLifetime;
            public global::UnityEngine.ParticleSystem.MinMaxCurve startSize;
            public global::UnityEngine.ParticleSystem.MinMaxCurve startSpeed;
        }
        public partial struct MinMaxCurve
        {
        }
        public partial struct MinMaxGradient
        {
        }
        public partial struct ShapeModule
        {
            public float angle;
            public float radius;
            public global::UnityEngine.ParticleSystemShapeType shapeType;
        }
        public partial struct SizeOverLifetimeModule
        {
            public bool enabled;
            public global::UnityEngine.ParticleSystem.MinMaxCurve size;
        }
    }
    public partial class ParticleSystemRenderer : global::UnityEngine.Renderer
    {
    }
    public enum ParticleSystemShapeType { Cone, Sphere }
    public enum ParticleSystemSimulationSpace { World }
    public enum ParticleSystemStopBehavior { StopEmitting, StopEmittingAndClear }
    public partial class Physics
    {
        public static bool CheckCapsule() { return default; }
        public static bool CheckSphere(global::UnityEngine.Vector3 a0, float a1, int a2, global::UnityEngine.QueryTriggerInteraction a3) { return default; }
        public static bool Linecast(global::UnityEngine.Vector3 a0, object a1, int a2, global::UnityEngine.QueryTriggerInteraction a3) { return default; }
        public static bool Linecast(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, int a2, global::UnityEngine.QueryTriggerInteraction a3) { return default; }
        public static bool Linecast(object a0, global::UnityEngine.Vector3 a1, out global::UnityEngine.RaycastHit a2, int a3, global::UnityEngine.QueryTriggerInteraction a4) { a2 = default; return default; }
        public static bool Linecast(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, out object a2, int a3, global::UnityEngine.QueryTriggerInteraction a4) { a2 = default; return default; }
        public static bool Linecast(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, out global::UnityEngine.RaycastHit a2, int a3, global::UnityEngine.QueryTriggerInteraction a4) { a2 = default; return default; }
        public static global::UnityEngine.Collider[] OverlapSphere() { return default; }
        public static bool Raycast(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, float a2, int a3, global::UnityEngine.QueryTriggerInteraction a4) { return default; }
        public static bool Raycast(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, out object a2, float a3, int a4, global::UnityEngine.QueryTriggerInteraction a5) { a2 = default; return default; }
        public static bool Raycast(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, out global::UnityEngine.RaycastHit a2, int a3, int a4, global::UnityEngine.QueryTriggerInteraction a5) { a2 = default; return default; }
        public static bool Raycast(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, out global::UnityEngine.RaycastHit a2, float a3, int a4, global::UnityEngine.QueryTriggerInteraction a5) { a2 = default; return default; }
        public static global::UnityEngine.RaycastHit[] RaycastAll(global::UnityEngine.Vector3 a0, global::UnityEngine.Vector3 a1, float a2, int a3, global::UnityEngine.QueryTriggerInteraction a4) { return default; }
        public static bool SphereCast(global::UnityEngine.Vector3 a0, float a1, global::UnityEngine.Vector3 a2, out global::UnityEngine.RaycastHit a3, float a4, int a5, global::UnityEngine.QueryTriggerInteraction a6) { a3 = default; return default; }
        public static global::UnityEngine.RaycastHit[] SphereCastAll(global::UnityEngine.Vector3 a0, float a1, global::UnityEngine.Vector3 a2, float a3, int a4, global::UnityEngine.QueryTriggerInteraction a5) { return default; }
        public static void SyncTransforms() {  }
    }
    public enum PrimitiveType { Capsule, Cube, Cylinder, Quad, Sphere }
    public enum QueryTriggerInteraction { Collide, Ignore }
    public partial struct RaycastHit
    {
        public global::UnityEngine.Collider collider;
        public float distance;
        public global::UnityEngine.Vector3 normal;
        public global::UnityEngine.Vector3 point;
        public global::UnityEngine.Transform transform;
    }
    public partial class RectTransform : global::UnityEngine.Transform
    {
        public global::UnityEngine.Vector2 anchoredPosition;
        public global::UnityEngine.Vector3 anchoredPosition3D;
        public global::UnityEngine.Vector2 anchorMax;
        public global::UnityEngine.Vector2 anchorMin;
        public void GetWorldCorners(global::UnityEngine.Vector3[] a0) {  }
        public global::UnityEngine.Vector2 offsetMax;
        public global::UnityEngine.Vector2 offsetMin;
        public global::UnityEngine.Vector2 pivot;
        public global::UnityEngine.Rect rect;
        public global::UnityEngine.Vector2 sizeDelta;
    }
    public partial class RectTransformUtility
    {
        public static global::UnityEngine.Vector2 WorldToScreenPoint(global::UnityEngine.Camera a0, global::UnityEngine.Vector3 a1) { return default; }
    }
    public enum RenderMode { ScreenSpaceOverlay }
    public partial class RenderTexture : global::UnityEngine.Texture
    {
        public static global::UnityEngine.RenderTexture active;
        public static global::UnityEngine.RenderTexture GetTemporary(int a0, int a1, int a2, global::UnityEngine.RenderTextureFormat a3, global::UnityEngine.RenderTextureReadWrite a4) { return default; }
        public void Release() {  }
        public static void ReleaseTemporary(global::UnityEngine.RenderTexture a0) {  }
    }
    public enum RenderTextureFormat { ARGB32 }
    public enum RenderTextureReadWrite { Linear, sRGB }
    public partial class Renderer : global::UnityEngine.Component
    {
        public global::UnityEngine.Bounds bounds;
        public bool enabled;
        public bool isVisible;
        public global::UnityEngine.Bounds localBounds;
        public global::UnityEngine.Material material;
        public global::UnityEngine.Material[] materials;
        public bool receiveShadows;
        public void SetPropertyBlock(global::UnityEngine.MaterialPropertyBlock a0) {  }
        public global::UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
        public global::UnityEngine.Material sharedMaterial;
        public global::UnityEngine.Material[] sharedMaterials;
    }
    public partial class Resources
    {
        public static object UnloadUnusedAssets() { return default; }
    }
    public partial class Rigidbody : global::UnityEngine.Component
    {
        public global::UnityEngine.Vector3 angularVelocity;
        public float mass;
    }
    public partial class Screen
    {
        public static int height;
        public static int width;
    }
    public partial class ScreenCapture
    {
        public static void CaptureScreenshot(string a0) {  }
    }
    public partial class ScriptableObject : global::UnityEngine.Object
    {
    }
    public partial class Shader : global::UnityEngine.Object
    {
        public static global::UnityEngine.Shader Find(string a0) { return default; }
        public int GetPropertyCount() { return default; }
        public string GetPropertyName(int a0) { return default; }
        public global::UnityEngine.Rendering.ShaderPropertyType GetPropertyType(int a0) { return default; }
    }
    public enum SkinQuality { Bone4 }
    public partial class SkinnedMeshRenderer : global::UnityEngine.Renderer
    {
        public void BakeMesh() {  }
        public global::UnityEngine.Transform[] bones;
        public global::UnityEngine.SkinQuality quality;
        public global::UnityEngine.Transform rootBone;
        public global::UnityEngine.Mesh sharedMesh;
        public bool updateWhenOffscreen;
    }
    public partial class SphereCollider : global::UnityEngine.Collider
    {
        public float radius;
    }
    public partial class Sprite : global::UnityEngine.Object
    {
        public global::UnityEngine.Vector4 border;
        public static global::UnityEngine.Sprite Create(global::UnityEngine.Texture2D a0, global::UnityEngine.Rect a1, global::UnityEngine.Vector2 a2, float a3 = default, int a4 = default, global::UnityEngine.SpriteMeshType a5 = default, global::UnityEngine.Vector4 a6 = default) { return default; }
        public bool packed;
        public global::UnityEngine.Vector2 pivot;
        public float pixelsPerUnit;
        public global::UnityEngine.Rect rect;
        public global::UnityEngine.Texture2D texture;
        public global::UnityEngine.Rect textureRect;
    }
    public enum SpriteMeshType { FullRect }
    public partial class SpriteRenderer : global::UnityEngine.Renderer
    {
        public global::UnityEngine.Color color;
        public global::UnityEngine.Sprite sprite;
    }
    public partial class Terrain : global::UnityEngine.Behaviour
    {
    }
    public partial class Texture : global::UnityEngine.Object
    {
        public int anisoLevel;
        public global::UnityEngine.FilterMode filterMode;
        public int height;
        public int width;
        public global::UnityEngine.TextureWrapMode wrapMode;
    }
    public partial class Texture2D : global::UnityEngine.Texture
    {
        public void Apply(bool a0 = default, bool a1 = default) {  }
        public byte[] EncodeToPNG() { return default; }
        public global::UnityEngine.Color32[] GetPixels32() { return default; }
        public bool LoadImage(byte[] a0) { return default; }
        public void ReadPixels(global::UnityEngine.Rect a0, int a1, int a2, bool a3 = default) {  }
        public void SetPixel(int a0, int a1, global::UnityEngine.Color a2) {  }
        public void SetPixels() {  }
        public void SetPixels32(global::UnityEngine.Color32[] a0) {  }
        public static global::UnityEngine.Texture2D whiteTexture;
    }
    public enum TextureFormat { RGBA32 }
    public enum TextureWrapMode { Clamp, Repeat }
    public partial class Time
    {
        public static float deltaTime;
        public static int frameCount;
        public static float realtimeSinceStartup;
        public static float time;
        public static float timeScale;
        public static float unscaledDeltaTime;
        public static float unscaledTime;
    }
    public partial class TrailRenderer : global::UnityEngine.Renderer
    {
    }
    public partial class Transform : global::UnityEngine.Component
    {
        public int childCount;
        public global::UnityEngine.Vector3 eulerAngles;
        public global::UnityEngine.Transform Find(string a0) { return default; }
        public global::UnityEngine.Vector3 forward;
        public global::UnityEngine.Transform GetChild() { return default; }
        public global::System.Collections.IEnumerator GetEnumerator() { return default; }
        public int GetSiblingIndex() { return default; }
        public global::UnityEngine.Vector3 InverseTransformDirection(global::UnityEngine.Vector3 a0) { return default; }
        public global::UnityEngine.Vector3 InverseTransformPoint(global::UnityEngine.Vector3 a0) { return default; }
        public global::UnityEngine.Vector3 InverseTransformVector() { return default; }
        public bool IsChildOf(global::UnityEngine.Transform a0) { return default; }
        public global::UnityEngine.Vector3 localEulerAngles;
        public global::UnityEngine.Vector3 localPosition;
        public global::UnityEngine.Quaternion localRotation;
        public global::UnityEngine.Vector3 localScale;
        public global::UnityEngine.Matrix4x4 localToWorldMatrix;
        public global::UnityEngine.Vector3 lossyScale;
        public global::UnityEngine.Transform parent;
        public global::UnityEngine.Vector3 position;
        public global::UnityEngine.Vector3 right;
        public global::UnityEngine.Transform root;
        public void RotateAround() {  }
        public global::UnityEngine.Quaternion rotation;
        public void SetAsFirstSibling() {  }
        public void SetAsLastSibling() {  }
        public void SetParent(object a0, bool a1) {  }
        public void SetParent(global::UnityEngine.Transform a0, bool a1) {  }
        public void SetParent(global::UnityEngine.RectTransform a0, bool a1) {  }
        public void SetPositionAndRotation(global::UnityEngine.Vector4 a0, global::UnityEngine.Quaternion a1) {  }
        public void SetSiblingIndex(int a0) {  }
        public global::UnityEngine.Vector3 TransformDirection(global::UnityEngine.Vector3 a0) { return default; }
        public global::UnityEngine.Vector3 TransformPoint(global::UnityEngine.Vector3 a0) { return default; }
        public global::UnityEngine.Vector3 TransformVector(global::UnityEngine.Vector3 a0) { return default; }
        public global::UnityEngine.Vector3 up;
        public global::UnityEngine.Matrix4x4 worldToLocalMatrix;
    }
    public partial class UnityException : global::System.Exception
    {
    }
    public partial class WaitForEndOfFrame : object
    {
    }
    public partial class WaitForSeconds : object
    {
    }
    public partial class WaitForSecondsRealtime : object
    {
    }
}
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public partial class UnityEvent : object
    {
        public void AddListener() {  }
    }
}
namespace UnityEngine.Networking
{
    public partial class DownloadHandlerAudioClip : object
    {
        public bool compressed;
        public static global::UnityEngine.AudioClip GetContent(global::UnityEngine.Networking.UnityWebRequest a0) { return default; }
        public bool streamAudio;
    }
    public partial class UnityWebRequest
    {
        public object downloadHandler;
        public string error;
        public global::UnityEngine.Networking.UnityWebRequest.Result result;
        public object SendWebRequest() { return default; }
        public enum Result { Success }
    }
    public partial class UnityWebRequestMultimedia
    {
        public static global::UnityEngine.Networking.UnityWebRequest GetAudioClip(string a0, global::UnityEngine.AudioType a1) { return default; }
    }
}
namespace UnityEngine.Profiling
{
    public partial class Profiler
    {
        public static int GetMonoHeapSizeLong() { return default; }
        public static int GetMonoUsedSizeLong() { return default; }
    }
}
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode {  }
    public partial struct Scene
    {
        public global::UnityEngine.GameObject[] GetRootGameObjects() { return default; }
        public bool isLoaded;
        public bool IsValid() { return default; }
        public string name;
        public int rootCount;
    }
    public partial class SceneManager
    {
        public static global::UnityEngine.SceneManagement.Scene GetActiveScene() { return default; }
        public static global::UnityEngine.SceneManagement.Scene GetSceneByName() { return default; }
        public static void MoveGameObjectToScene(global::UnityEngine.GameObject a0, global::UnityEngine.SceneManagement.Scene a1) {  }
        public static event global::UnityEngine.Events.UnityAction<global::UnityEngine.SceneManagement.Scene, global::UnityEngine.SceneManagement.LoadSceneMode> sceneLoaded;
    }
}
