/*
 * Builds a muzzle flash from a two-sided quad and a point light, both parented to the muzzle and
 * starting hidden. Fire sets an end time from the row's flash time, picks a random roll and atlas
 * cell, and rewrites the quad's UVs. LateTick, called each frame with the camera, shows both while
 * the gun is visible and unscaled time is before that end time, and turns the quad to the camera
 * with the roll. The uv array is shared by the constructor and Fire and holds zeros until the
 * first shot.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    /// <summary>The gun's muzzle flash: a quad and a point light, both parented to the muzzle. Each
    /// shot picks a random cell from the flash atlas and a random roll. The quad faces the camera, and
    /// the flash and light stay on for the sheet's flash time while the gun is visible.</summary>
    internal class MuzzleFlash
    {
        private readonly Sheets.GunsRow row;
        private readonly GameObject quad;
        private readonly Mesh mesh;
        private readonly MeshRenderer renderer;
        private readonly Light light;
        private float until;
        private float roll;
        public int Fired;
        public bool HasTexture { get; private set; }

        /// <summary>
        /// One UV buffer reused for every shot; Fire overwrites its four entries and assigns it to
        /// the mesh again.
        /// </summary>
        private readonly Vector2[] uv = new Vector2[4];

        public MuzzleFlash(Transform muzzle, int layer, Sheets.GunsRow row)
        {
            this.row = row;
            quad = new GameObject("ChromeCompany_MuzzleFlash") { layer = layer };
            quad.transform.SetParent(muzzle, false);
            // Corners sit at plus or minus half the size, so a flashSize of 0.4 gives a quad from
            // -0.2 to 0.2 on each axis.
            float half = row.flashSize * 0.5f;
            mesh = new Mesh();
            mesh.vertices = new[]
            {
                new Vector3(-half, -half, 0f), new Vector3(-half, half, 0f),
                new Vector3(half, half, 0f), new Vector3(half, -half, 0f),
            };
            // Both windings, so the quad shows from either side.
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3, 0, 2, 1, 0, 3, 2 };
            mesh.uv = uv;
            quad.AddComponent<MeshFilter>().sharedMesh = mesh;
            renderer = quad.AddComponent<MeshRenderer>();
            renderer.shadowCastingMode = ShadowCastingMode.Off;
            // The texture id is first mapped through the asset sheet; without a texture, the
            // material falls back to plain white tinted by the flash colour.
            Texture2D texture = Content.GlowTexture(AssetOut(row.flashTexture));
            HasTexture = texture != null;
            // If neither shader is found, no material is assigned.
            Shader shader = Shader.Find("Sprites/Default") ?? Shader.Find("UI/Default");
            if (shader != null)
            {
                Material material = new Material(shader);
                material.mainTexture = texture != null ? texture : Texture2D.whiteTexture;
                material.color = new Color(1f, 0.86f, 0.6f, 1f);
                renderer.sharedMaterial = material;
            }
            renderer.enabled = false;
            // If any light setup step throws, light is left null and LateTick skips it.
            try
            {
                GameObject lightObject = new GameObject("ChromeCompany_MuzzleLight");
                lightObject.transform.SetParent(muzzle, false);
                light = lightObject.AddComponent<Light>();
                light.type = LightType.Point;
                light.color = new Color(1f, 0.78f, 0.5f);
                light.range = 12f;
                HDAdditionalLightData data = lightObject.AddComponent<HDAdditionalLightData>();
                data.SetIntensity(row.flashLight, LightUnit.Candela);
                data.SetRange(12f);
                data.affectsVolumetric = false;
                light.enabled = false;
            }
            catch (System.Exception error)
            {
                Plugin.Log.LogWarning("Muzzle light unavailable: " + error.Message);
                light = null;
            }
        }

        /// <summary>
        /// Returns the out value of the first asset row whose id matches, or the id itself when
        /// none does.
        /// </summary>
        private static string AssetOut(string assetId)
        {
            foreach (Sheets.AssetsRow asset in Sheets.Assets.All)
            {
                if (asset.id == assetId)
                {
                    return asset.@out;
                }
            }
            return assetId;
        }

        /// <summary>Each shot gets its own random roll and a random cell from the flash atlas.</summary>
        public void Fire()
        {
            Fired++;
            // Unscaled time keeps the flash length independent of the game's time scale.
            until = Time.unscaledTime + row.flashTime;
            roll = UnityEngine.Random.Range(0f, 360f);
            // Clamping to at least one keeps the cell maths from dividing by zero when the sheet
            // gives zero or negative counts.
            int columns = Mathf.Max(1, row.flashCols);
            int rows = Mathf.Max(1, row.flashRows);
            int index = UnityEngine.Random.Range(0, columns * rows);
            float w = 1f / columns;
            float h = 1f / rows;
            float u0 = (index % columns) * w;
            // Cells are counted from the top of the sheet, but UV v runs upward.
            float top = 1f - h - (index / columns) * h;
            uv[0] = new Vector2(u0, top);
            uv[1] = new Vector2(u0, top + h);
            uv[2] = new Vector2(u0 + w, top + h);
            uv[3] = new Vector2(u0 + w, top);
            mesh.uv = uv;
        }

        public void LateTick(Transform camera, bool gunVisible)
        {
            // The enabled flags are written only when they change.
            bool shown = renderer.enabled;
            bool on = gunVisible && Time.unscaledTime < until;
            if (shown != on)
            {
                renderer.enabled = on;
            }
            if (light != null && light.enabled != on)
            {
                light.enabled = on;
            }
            if (on)
            {
                // Copying the camera rotation makes the quad face the same way as the camera, with
                // the shot's roll added about its own z axis.
                quad.transform.rotation = camera.rotation * Quaternion.Euler(0f, 0f, roll);
            }
        }
    }
}
