// Stand-in for the Unity engine: renderers, materials, shaders, textures, meshes, lights, cameras and
// canvases. Nothing is drawn; values set are kept, textures hold their pixels, bounds are computed.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 }
    public enum RenderTextureReadWrite { Linear, sRGB }
    public enum SpriteMeshType { FullRect, Tight }
    public enum MaterialGlobalIlluminationFlags { None, RealtimeEmissive, EmissiveIsBlack = 4 }
    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None }
    public enum LineAlignment { View }
    public enum LineTextureMode { Stretch }
    public enum SkinQuality { Auto, Bone4 = 4 }
    public enum RenderMode { ScreenSpaceOverlay }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        // Every shader name is known here (no shader has properties to list).
        public static Shader Find(string name)
        {
            // Unlike Unity, whose Shader.Find gives null for a name it cannot find, a shader is
            // made and cached for any name here, a misspelled one included.
            if (!byName.TryGetValue(name, out var s) || s == null) byName[name] = s = new Shader { name = name };
            return s;
        }
        public int GetPropertyCount() => 0;
        public string GetPropertyName(int propertyIndex) => throw new ArgumentOutOfRangeException(nameof(propertyIndex));
        public Rendering.ShaderPropertyType GetPropertyType(int propertyIndex) => throw new ArgumentOutOfRangeException(nameof(propertyIndex));
    }

    // A material keeps the properties set on it (or on the material it was copied from).
    public class Material : Object
    {
        internal static readonly Material Default = new Material(Shader.Find("Standard")) { name = "Default-Material" };
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public bool doubleSidedGI { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            doubleSidedGI = source.doubleSidedGI;
            globalIlluminationFlags = source.globalIlluminationFlags;
            props = new Dictionary<string, object>(source.props);
            keywords = new HashSet<string>(source.keywords);
        }
        internal override Object CloneAsset() => new Material(this);

        T Get<T>(string name, T otherwise) => props.TryGetValue(name, out var v) && v is T t ? t : otherwise;
        /// <summary>
        /// Only names set on this material count, and an unset color, float or texture reads as
        /// default, zero or null; in Unity HasProperty and the getters also know the shader's own
        /// properties and their defaults.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name);
        public Color GetColor(string name) => Get(name, default(Color));
        public void SetColor(string name, Color value) => props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetInt(string name, int value) => props[name] = (float)value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTexture(string name, Texture value) { props[name] = value; props.TryAdd(name + "_ST", Vector2.one); }
        public Vector2 GetTextureScale(string name) => Get(name + "_ST", Vector2.one);
        public void SetTextureScale(string name, Vector2 value) => props[name + "_ST"] = value;
        /// <summary>
        /// Only textures set through SetTexture are listed, since each of them adds a _ST scale
        /// entry, whereas Unity lists every texture property the shader declares.
        /// </summary>
        public string[] GetTexturePropertyNames() => props.Keys.Where(k => props.ContainsKey(k + "_ST")).ToArray();

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public string[] shaderKeywords
        {
            get => keywords.ToArray();
            set { keywords.Clear(); keywords.UnionWith(value); }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    // A texture holds its pixels, rows bottom-up as in Unity.
    public sealed class Texture2D : Texture
    {
        static Texture2D white;
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null) { white = new Texture2D(4, 4) { name = "UnityWhite" }; white.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 16).ToArray()); }
                return white;
            }
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        /// <summary>
        /// An array of the wrong length here, as in SetPixels, is copied as far as both arrays
        /// reach and leaves the other pixels as they were; Unity rejects a pixel array whose length
        /// does not match the texture.
        /// </summary>
        public void SetPixels32(Color32[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        public void SetPixels(Color[] colors) { for (int i = 0; i < Math.Min(colors.Length, pixels.Length); i++) pixels[i] = colors[i]; }
        /// <summary>
        /// A coordinate outside the texture is dropped here, while Unity clamps or repeats it
        /// according to the wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        /// <summary>
        /// Pixels that are set are seen at once by every read, so Apply has nothing to do; in Unity
        /// changes reach the GPU copy only through Apply.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        // The rectangle of the active render texture is copied in at destX, destY.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            // With no active render texture nothing is read here, whereas Unity then reads from
            // the screen.
            if (from == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < from.width && sy < from.height && dx >= 0 && dy >= 0 && dx < width && dy < height)
                        pixels[dy * width + dx] = from.pixels[sy * from.width + sx];
                }
        }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) => ReadPixels(source, destX, destY);
        // A PNG is decoded (BigGustave): the texture takes the picture's size and pixels. What cannot
        // be read leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            BigGustave.Png png;
            Color32[] read;
            try
            {
                // Only PNG data loads here, though Unity's LoadImage also accepts JPG.
                png = BigGustave.Png.Open(data);
                read = new Color32[png.Width * png.Height];
                for (int y = 0; y < png.Height; y++)
                    for (int x = 0; x < png.Width; x++)
                    {
                        var p = png.GetPixel(x, png.Height - 1 - y);
                        read[y * png.Width + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
            }
            catch (Exception) { return false; }
            width = png.Width;
            height = png.Height;
            pixels = read;
            return true;
        }

        // A real PNG (8-bit RGBA) of the pixels.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; z.Write(new[] { c.r, c.g, c.b, c.a }); }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian(data.Length));
            s.Write(body);
            s.Write(BigEndian((int)Crc.Of(body)));
        }
    }

    // A render texture keeps pixels of its size, rows bottom-up; only a blit draws into it.
    public class RenderTexture : Texture
    {
        internal readonly Color32[] pixels;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        /// <summary>
        /// Each call makes a new render texture and ReleaseTemporary does nothing, unlike Unity,
        /// which pools released temporary textures and hands them out again.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
        public void Release() { }
    }

    public class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data);
    }

    public class Graphics
    {
        // With no material the source's pixels are copied, scaled to dest's size by the nearest pixel.
        public static void Blit(Texture source, RenderTexture dest)
        {
            // RenderTexture.active is left as it was, while Unity's Blit makes dest the active
            // render target afterwards, so a ReadPixels straight after a Blit here reads whatever
            // was active before.
            Color32[] from = source is Texture2D picture ? picture.GetPixels32() : (source as RenderTexture)?.pixels;
            if (from == null) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = from[y * source.height / dest.height * source.width + x * source.width / dest.width];
        }
    }

    public class ScreenCapture
    {
        // Nothing is drawn, so no picture is written.
        public static void CaptureScreenshot(string filename) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public bool packed => false;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border };
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        int[][] subMeshes = { new int[0] };
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public Bounds bounds { get; set; }
        public Rendering.IndexFormat indexFormat { get; set; }
        public bool isReadable => true;
        public int subMeshCount
        {
            get => subMeshes.Length;
            set { int n = subMeshes.Length; Array.Resize(ref subMeshes, value); for (int i = n; i < value; i++) subMeshes[i] = new int[0]; }
        }
        // All sub-meshes' triangles; setting them makes one sub-mesh.
        public int[] triangles { get => subMeshes.SelectMany(t => t).ToArray(); set => subMeshes = new[] { (int[])value.Clone() }; }
        public void SetTriangles(int[] triangles, int submesh) => subMeshes[submesh] = (int[])triangles.Clone();
        public int vertexCount => vertices.Length;

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
        public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles.ToArray(), submesh);
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        // Face normals averaged at each vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], face = Vector3.Cross(vertices[triangles[i + 1]] - a, vertices[triangles[i + 2]] - a);
                for (int k = 0; k < 3; k++) n[triangles[i + k]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
        /// <summary>
        /// Tangents are neither computed nor kept here, whereas Unity's RecalculateTangents fills
        /// the mesh's tangents from its normals and UVs.
        /// </summary>
        public void RecalculateTangents() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        Bounds? setLocalBounds;

        public bool enabled { get; set; } = true;
        public bool isVisible => false;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        internal MaterialPropertyBlock propertyBlock;
        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock = properties;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }
        // The first read of material(s) gives this renderer its own copies, as in Unity.
        public Material material { get { Own(); return sharedMaterial; } set { sharedMaterial = value; instanced = true; } }
        public Material[] materials { get { Own(); return sharedMaterials; } set { sharedMaterials = value; instanced = true; } }
        void Own()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
        }

        internal virtual Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;
        public Bounds localBounds { get => setLocalBounds ?? BoundsMesh?.bounds ?? default; set => setLocalBounds = value; }
        public Bounds bounds => transform.ToWorld(localBounds);
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        internal override Mesh BoundsMesh => sharedMesh;
        // The mesh in its bind pose (bones are not animated here).
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null) return;
            mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
            mesh.normals = (Vector3[])sharedMesh.normals.Clone();
            mesh.uv = (Vector2[])sharedMesh.uv.Clone();
            mesh.triangles = (int[])sharedMesh.triangles.Clone();
            mesh.bounds = sharedMesh.bounds;
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set { var p = positions; Array.Resize(ref p, value); positions = p; } }
        /// <summary>
        /// An index past positionCount throws IndexOutOfRangeException here, where Unity logs an
        /// error instead.
        /// </summary>
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int numCapVertices { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public LineAlignment alignment { get; set; }
        public LineTextureMode textureMode { get; set; }
    }

    public class LODGroup : Component { }
    public class Terrain : Behaviour { }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public bool useColorTemperature { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera.
        public static Camera main => Live<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static int allCamerasCount => Live<Camera>(false).Count(c => c.enabled);

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            depth = other.depth; cullingMask = other.cullingMask; targetTexture = other.targetTexture;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
        /// <summary>
        /// Render draws nothing, so targetTexture keeps its pixels, whereas in Unity the camera's
        /// view is rendered into its target.
        /// </summary>
        public void Render() { }

        internal int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        internal int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        // Perspective projection: (0,0) bottom left to (1,1) top right, z the distance along the view.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * pixelWidth / pixelHeight;
            return p.z == 0f ? new Vector3(0.5f, 0.5f, 0f) : new Vector3(0.5f + 0.5f * p.x / (p.z * w), 0.5f + 0.5f * p.y / (p.z * h), p.z);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null;
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent) root = t.GetComponent<Canvas>() ?? root;
                return root;
            }
        }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        public Color GetColor() => color;
        public void SetColor(Color color) => this.color = color;
        public float GetAlpha() => color.a;
    }
}
