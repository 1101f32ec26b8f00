/*
 * Once StartOfRound has an unlockables list, walks every suit and writes its texture as a PNG to
 * the export folder unless a file of that name already exists. A same-named PNG in the override
 * folder is loaded as a repaint, keyed by the original texture. The catalogue material switches to
 * the repaint at once. Tick then swaps the original texture for its repaint on each player's body,
 * LOD and arm renderers every half second. Report keeps the outcome or the error message.
 */
using System.Collections.Generic;
using UnityEngine;
using GameNetcodeStuff;

namespace ChromeCompany
{
    // Writes each suit's picture to a folder once, and wears a repainted
    // picture from an override folder wherever one is present.
    internal static class Skins
    {
        // Texture slots a suit picture may sit in.
        private static readonly string[] Slots = { "_BaseColorMap", "_MainTex" };

        /// <summary>
        /// Set before the work starts, so even a failed pass is not retried.
        /// </summary>
        private static bool prepared;
        public static string Report = "not run";

        private static Sheets.SkinsRow Row => Sheets.Skins.Suits;

        // A file name from the suit's name: anything but letters and digits
        // becomes '_'.
        private static string FileFor(string suitName)
        {
            var sb = new System.Text.StringBuilder();
            string n = suitName.Trim();
            for (int i = 0; i < n.Length; i++)
            {
                char c = n[i];
                sb.Append(char.IsLetterOrDigit(c) ? c : '_');
            }
            return Row.prefix + sb + ".png";
        }

        // The first slot that holds a picture.
        private static Texture PictureOf(Material material)
        {
            foreach (string slot in Slots)
            {
                if (material.HasProperty(slot) && material.GetTexture(slot) != null)
                { return material.GetTexture(slot); }
            }
            return null;
        }

        /// <summary>
        /// Copies the texture through a temporary sRGB render target, since the source need not be
        /// CPU-readable, then reads the pixels into a CPU texture and encodes them. The previously
        /// active target is restored and both temporaries are released.
        /// </summary>
        private static byte[] Png(Texture source)
        {
            var blit = RenderTexture.GetTemporary(source.width, source.height, 0,
                RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
            var was = RenderTexture.active;
            Graphics.Blit(source, blit);
            // ReadPixels reads from the active render target, so the blit target must be made
            // active first.
            RenderTexture.active = blit;

            var readable = new Texture2D(source.width, source.height, TextureFormat.RGBA32, false);
            readable.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
            readable.Apply();
            RenderTexture.active = was;
            RenderTexture.ReleaseTemporary(blit);

            byte[] png = readable.EncodeToPNG();
            Object.Destroy(readable);

            return png;
        }

        // Repainted pictures, keyed by the suit picture they replace.
        private static readonly Dictionary<Texture, Texture2D> repaints =
            new Dictionary<Texture, Texture2D>();

        // Worn suits are checked twice a second.
        private static float nextLook;

        /// <summary>
        /// Keeps calling Prepare until it has run. With no repaints loaded, nothing else happens.
        /// </summary>
        public static void Tick()
        {
            if (!prepared) Prepare();
            if (repaints.Count == 0 || Time.unscaledTime < nextLook ||
                StartOfRound.Instance == null) return;
            nextLook = Time.unscaledTime + 0.5f;
            foreach (var player in StartOfRound.Instance.allPlayerScripts)
            {
                if (player == null) continue;
                Renderer[] models = { player.thisPlayerModel, player.thisPlayerModelLOD1,
                    player.thisPlayerModelLOD2, player.thisPlayerModelArms };
                foreach (var model in models)
                {
                    if (model == null) continue;
                    // sharedMaterial is changed in place, so every renderer using it gets the
                    // repaint. A texture that is already swapped no longer matches a key and is
                    // left alone.
                    Material mat = model.sharedMaterial;
                    if (mat == null) continue;
                    foreach (string slot in Slots)
                    {
                        Texture2D repaint;
                        if (mat.HasProperty(slot) && mat.GetTexture(slot) != null
                            && repaints.TryGetValue(mat.GetTexture(slot), out repaint))
                        { mat.SetTexture(slot, repaint); }
                    }
                }
            }
        }

        // Writes every suit's picture once and loads the repaints.
        private static void Prepare()
        {
            var round = StartOfRound.Instance;
            // Returns without setting prepared, so Tick retries until the list exists.
            if (round == null || round.unlockablesList == null) return;
            prepared = true;

            int written = 0, revived = 0, shown = 0;
            try
            {
                string folder = System.IO.Path.Combine(Content.DataDir, Row.exportFolder);
                string mine = System.IO.Path.Combine(Content.DataDir, Row.overrideFolder);
                System.IO.Directory.CreateDirectory(folder);
                foreach (var unlockable in round.unlockablesList.unlockables)
                {
                    if (unlockable == null || unlockable.suitMaterial == null) continue;
                    Texture source = PictureOf(unlockable.suitMaterial);
                    if (source == null) continue;
                    shown++;

                    string file = FileFor(unlockable.unlockableName);
                    string path = System.IO.Path.Combine(folder, file);
                    // Existing exports are never overwritten, so edits made in the export folder
                    // survive.
                    if (!System.IO.File.Exists(path))
                    {
                        System.IO.File.WriteAllBytes(path, Png(source));
                        written++;
                    }

                    // A repaint from the override folder, if there is one.
                    string ours = System.IO.Path.Combine(mine, file);
                    // A source texture that already has a repaint keeps the first one loaded.
                    if (System.IO.File.Exists(ours) && !repaints.ContainsKey(source))
                    {
                        // LoadImage resizes this texture to the file's dimensions; the true
                        // argument requests mipmaps.
                        var repaint = new Texture2D(2, 2, TextureFormat.RGBA32, true);
                        byte[] bytes = System.IO.File.ReadAllBytes(ours);
                        if (UnityEngine.ImageConversion.LoadImage(repaint, bytes))
                        {
                            repaint.name = "ChromeCompany_" + file;
                            // Copies the sampling settings so the repaint tiles and filters like
                            // the picture it replaces.
                            repaint.wrapMode = source.wrapMode;
                            repaint.filterMode = source.filterMode;
                            repaints[source] = repaint;

                            // The catalogue material wears the repaint too.
                            foreach (string slot in Slots)
                            {
                                if (unlockable.suitMaterial.HasProperty(slot)
                                    && unlockable.suitMaterial.GetTexture(slot) == source)
                                { unlockable.suitMaterial.SetTexture(slot, repaint); }
                            }

                            revived++;
                        }
                    }
                }
                Report = shown + " suit(s), " + written + " written to " + folder +
                    ", " + revived + " repaint(s) worn from " + mine;
            }
            catch (System.Exception e) { Report = "failed: " + e.Message; }
            Plugin.Log.LogInfo("Skins: " + Report);
        }
    }
}
