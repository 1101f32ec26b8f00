using ChromeCompany.Sheets;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // A model at the weapon's notch, to replace the stand-in block.
    //
    // The models come from one asset bundle in the data folder's "override"
    // folder. Their materials are rebuilt as HDRP Lit; a material without a
    // texture gets the weapon's tint.
    internal static class WornModels
    {
        /// <summary>
        /// Case-insensitive, so the sheet's model column doesn't have to match the prefab name's
        /// case.
        /// </summary>
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<Material, Material> lit = new Dictionary<Material, Material>();
        static AssetBundle bundle;
        /// <summary>
        /// The bundle is read once only. A failure is not retried, and a file added later is not
        /// seen.
        /// </summary>
        static bool tried;

        public static string Last = "none";

        static string BundlePath
        {
            get
            {
                string dir = Content.DataDir;
                // With no DataDir, this falls back to the relative path
                // override/worn_models.bundle.
                return Path.Combine(Path.Combine(dir ?? "", "override"), "worn_models.bundle");
            }
        }

        // One bundle for all of them, so the sheet's "model" column is all that
        // has to change to give another weapon a model.
        internal static GameObject Prefab(string name)
        {
            if (!tried)
            {
                tried = true;
                try
                {
                    if (File.Exists(BundlePath)) bundle = AssetBundle.LoadFromFile(BundlePath);
                    // Prefabs that share a name keep only the last one loaded.
                    if (bundle != null)
                        foreach (GameObject p in bundle.LoadAllAssets<GameObject>())
                            prefabs[p.name] = p;
                    Plugin.Log.LogInfo("Weapon models: " + (bundle == null
                        ? "no worn_models.bundle, using the block stand-ins"
                        : prefabs.Count + " in the bundle (" + string.Join(", ", new List<string>(prefabs.Keys).ToArray()) + ")") + ".");
                }
                catch (Exception e)
                {
                    Plugin.Log.LogWarning("Weapon models: could not read the bundle: " + e.Message);
                }
            }
            GameObject prefab;
            return prefabs.TryGetValue(name, out prefab) ? prefab : null;
        }

        // Puts a copy of the model at the notch, placed, turned and sized the
        // way the sheet says. Returns false if there is no model, and the
        // caller keeps the stand-in.
        public static bool Put(UnityEngine.Transform root, ChromeCompany.Sheets.WornRow row, int layer, bool mirror)
        {
            // Empty or "-" means the weapon has no model.
            if (string.IsNullOrEmpty(row.model) || row.model == "-") return false;
            GameObject prefab = Prefab(row.model);
            if (prefab == null) return false;
            try
            {
                GameObject holder = new GameObject("model " + row.model) { layer = layer };
                holder.transform.SetParent(root, false);
                // Under the parent flipped along x, -modelX lands at +modelX in root's space.
                // modelX 0.05 becomes -0.05 locally, which comes out at +0.05.
                holder.transform.localPosition = new Vector3(mirror ? -row.modelX : row.modelX, row.modelY, row.modelZ);
                holder.transform.localRotation = Quaternion.Euler(row.modelPitch, row.modelYaw, row.modelRoll);
                float scale = row.modelScale;
                // The mirrored copy hangs under a parent flipped along its x axis.
                if (mirror)
                {
                    GameObject flip = new GameObject("mirror") { layer = layer };
                    flip.transform.SetParent(root, false);
                    flip.transform.localScale = new Vector3(-1f, 1f, 1f);
                    // Passing false keeps the local position and rotation set above, now measured
                    // under the flip.
                    holder.transform.SetParent(flip.transform, false);
                }
                holder.transform.localScale = new Vector3(scale, scale, scale);
                GameObject copy = UnityEngine.Object.Instantiate(prefab, holder.transform, false);
                // Every child takes the layer, so a camera mask that selects the layer sees the
                // whole model.
                foreach (UnityEngine.Transform t in copy.GetComponentsInChildren<UnityEngine.Transform>(true)) t.gameObject.layer = layer;
                foreach (Collider c in copy.GetComponentsInChildren<Collider>(true)) UnityEngine.Object.Destroy(c); // it sits among mines and crates
                Color tint = new Color(row.r, row.g, row.b, 1f);
                foreach (Renderer rend in copy.GetComponentsInChildren<Renderer>(true))
                {
                    // sharedMaterials hands back a copy of the array, so it has to be assigned
                    // back. The prefab's own materials are never edited.
                    Material[] mats = rend.sharedMaterials;
                    // Lit caches by the original material, and rebuilds a material without a
                    // texture when the tint differs.
                    for (int i = 0; i < mats.Length; i++) mats[i] = Lit(mats[i], tint);
                    rend.sharedMaterials = mats;
                }
                Last = row.weapon + " as " + row.model + (mirror ? " (mirrored)" : "");
                return true;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Weapon model " + row.model + ": " + e.Message);
                return false;
            }
        }

        // One HDRP Lit material per original, shared by every copy: the texture
        // and colour brought over, a metal finish, and the glow of the
        // original's emission.
        internal static Material Lit(Material old, Color tint)
        {
            if (old == null) old = new Material(Shader.Find("HDRP/Lit"));
            Material mat;
            // A cached material that Unity has since destroyed compares equal to null and is
            // rebuilt.
            if (lit.TryGetValue(old, out mat) && mat != null && (mat.GetTexture("_BaseColorMap") != null || mat.GetColor("_BaseColor") == tint)) return mat;
            mat = new Material(Shader.Find("HDRP/Lit")) { name = "ChromeCompany_Worn_" + old.name };
            Texture tex = old.HasProperty("_MainTex") ? old.GetTexture("_MainTex") : null;
            Color col = old.HasProperty("_Color") ? old.GetColor("_Color") : Color.white;
            // With a texture, the original colour multiplies it; without one, the weapon's tint is
            // the whole colour.
            mat.SetColor("_BaseColor", tex != null ? col : tint);
            if (tex != null) { mat.SetTexture("_BaseColorMap", tex); mat.SetTextureScale("_BaseColorMap", old.GetTextureScale("_MainTex")); }
            mat.SetFloat("_Metallic", old.HasProperty("_Metallic") ? old.GetFloat("_Metallic") : 0.3f);
            // Smoothness is capped at 0.6, and defaults to 0.4 when the original has none.
            mat.SetFloat("_Smoothness", old.HasProperty("_Glossiness") ? Mathf.Min(0.6f, old.GetFloat("_Glossiness")) : 0.4f);
            // The emission is carried over, made brighter for HDRP.
            if (old.IsKeywordEnabled("_EMISSION") && old.HasProperty("_EmissionColor"))
            {
                Color glow = old.GetColor("_EmissionColor");
                Texture emap = old.HasProperty("_EmissionMap") ? old.GetTexture("_EmissionMap") : null;
                if (emap != null) mat.SetTexture("_EmissiveColorMap", emap);
                // A glow of (0.5, 0.2, 0) becomes (2, 0.8, 0).
                mat.SetColor("_EmissiveColor", glow * 4f);
            }
            // This sets HDRP's keywords for the properties above. If it throws, the material is
            // still cached and used.
            try { HDMaterial.ValidateMaterial(mat); } catch (Exception) { }
            lit[old] = mat;
            return mat;
        }
    }
}
