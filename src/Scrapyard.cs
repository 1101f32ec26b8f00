/*
 * Renames and recolours the game's own scrap items from the Scrapitems rows, adds picture decals
 * to them, spawns extra "eddies" built from an existing item, and repaints the facility interiors
 * from the Interiors rows. Tick drives three steps each time it is called. Ensure re-dresses the
 * item assets once per StartOfRound instance. Interiors paints once a dungeon has generated and
 * undoes the paint in orbit. Resend repeats the host's eddy messages. Eddies are tracked by
 * NetworkObjectId in three parallel dictionaries, filled through MarkEddies, and Harmony patches
 * save and restore them and show their own names in the HUD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BepInEx.Logging;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    // The yard: the game's own scrap renamed and recoloured from the spreadsheet, the interiors
    // repainted, and eddies left behind in the facility.
    internal static class Scrapyard
    {
        /// <summary>
        /// Each renamed Item's name from before the rename, so rows can keep matching the game's
        /// names after itemName has been overwritten.
        /// </summary>
        private static readonly Dictionary<Item, string> original = new();
        /// <summary>
        /// The row each renamed Item was dressed from; RowFor reads it for logos and values.
        /// </summary>
        private static readonly Dictionary<Item, Sheets.ScrapitemsRow> rows = new();
        /// <summary>
        /// Status text for display; "failed: ..." also stops Tick from logging the same warning
        /// again until Ensure writes a new report.
        /// </summary>
        public static string Report = "not applied";
        public static string LastLogo = "none";
        /// <summary>
        /// The StartOfRound instance Ensure last ran for, so it runs once per instance.
        /// </summary>
        private static StartOfRound doneFor;

        public static string Original(Item item)
        {
            // Null gives "", a renamed item gives its saved game name, and any other item gives
            // its current itemName.
            return item == null ? "" : original.TryGetValue(item, out var name) ? name : item.itemName;
        }

        public static bool RowFor(Item item, out Sheets.ScrapitemsRow row)
        {
            row = default;
            // Only items renamed by Ensure have a row; for anything else this is false and row is
            // left at default.
            return item != null && rows.TryGetValue(item, out row);
        }

        /// <summary>
        /// Looks items up by the game's own name, so it still finds items after they have been
        /// renamed.
        /// </summary>
        public static Item Find(string gameName)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || round.allItemsList == null) return null;
            foreach (Item item in round.allItemsList.itemsList)
                if (item != null && Original(item) == gameName) return item;
            return null;
        }

        /// <summary>
        /// Any exception from the three steps lands in Report instead of escaping to the caller.
        /// </summary>
        public static void Tick()
        {
            try
            {
                Ensure();
                Interiors();
                Resend();
            }
            catch (Exception e)
            {
                // Only the first failure after a non-failed report is logged; repeated failures
                // just refresh the message.
                if (!Report.StartsWith("failed")) Plugin.Log.LogWarning("Scrapyard: " + e);
                Report = "failed: " + e.Message;
            }
        }

        private static void Ensure()
        {
            StartOfRound round = StartOfRound.Instance;
            // Without a new round instance this returns at once, so the loop below runs once per
            // StartOfRound.
            if (round == null || round == doneFor || round.allItemsList == null) return;
            doneFor = round;
            int done = 0;

            foreach (Sheets.ScrapitemsRow row in Sheets.Scrapitems.All)
            {
                // A "+" row describes a new eddy built from likeItem, not an existing item;
                // Scatter handles those.
                if (row.item == "+") continue;
                Item item = null;
                foreach (Item i in round.allItemsList.itemsList)
                    if (i != null && Original(i) == row.item) { item = i; break; }
                if (item == null || item.spawnPrefab == null)
                {
                    Plugin.Log.LogWarning("Scrapyard: the game has no item called " + row.item);
                    continue;
                }
                // An item renamed for an earlier round instance is counted but not renamed,
                // recoloured or rescaled again.
                if (original.ContainsKey(item)) { done++; continue; }

                // The game name is saved before itemName changes; Original and Find depend on this
                // order.
                original[item] = item.itemName;
                rows[item] = row;
                item.itemName = row.name;

                // The scanner shows the new name too.
                foreach (ScanNodeProperties scan in item.spawnPrefab.GetComponentsInChildren<ScanNodeProperties>(true))
                    scan.headerText = row.name;

                Recolour(item.spawnPrefab, row);

                // Its rarity on every moon, times the row's factor.
                if (Mathf.Abs(row.rarityTimes - 1f) > 0.001f && round.levels != null)
                    foreach (SelectableLevel level in round.levels)
                    {
                        // Each matching spawn entry's weight is scaled, rounded and kept at least
                        // 1: 30 with a factor of 0.5 becomes 15, while 1 with a factor of 0.4
                        // rounds to 0 and is raised back to 1.
                        if (level == null || level.spawnableScrap == null) continue;
                        foreach (SpawnableItemWithRarity s in level.spawnableScrap)
                            if (s != null && s.spawnableItem == item)
                                s.rarity = Mathf.Max(1, Mathf.RoundToInt(s.rarity * row.rarityTimes));
                    }

                done++;
            }
            // done counts both newly renamed items and those already renamed, out of every row but
            // one.
            Report = done + " of " + (Sheets.Scrapitems.All.Length - 1) + " game items re-dressed";
            Plugin.Log.LogInfo("Scrapyard: " + Report + ".");
        }

        // Repaint the prefab's own materials — the game's textures, the chosen colour.
        private static void Recolour(GameObject prefab, Sheets.ScrapitemsRow row)
        {
            // Both colours are opaque; alpha from the sheet is not used.
            Color colour = new Color(row.r, row.g, row.b, 1f);
            // glow also colours the prefab's lights further down, divided by its largest channel
            // so only the hue changes: (0.5, 0.25, 0) becomes (1, 0.5, 0).
            Color glow = new Color(row.glowR, row.glowG, row.glowB, 1f);
            // "-" in tintMaterial turns tinting off; otherwise it is a case-sensitive regex on
            // material names.
            Regex tint = row.tintMaterial != "-" ? new Regex(row.tintMaterial) : null;

            foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
            {
                // Particles and the scan node stay what the game made them.
                if (renderer is ParticleSystemRenderer) continue;
                if (renderer.GetComponent<ScanNodeProperties>() != null) continue;
                // sharedMaterials hands back an array, so edits only take effect when it is
                // assigned back below.
                Material[] mats = renderer.sharedMaterials;
                bool changed = false;
                for (int i = 0; i < mats.Length; i++)
                {
                    Material m = mats[i];
                    if (m == null) continue;
                    bool inTint = tint != null && tint.IsMatch(m.name);
                    // Glow matching is a case-insensitive substring test, not a regex, and "-"
                    // turns it off.
                    bool inGlow = row.glowMaterial != "-" && m.name.IndexOf(row.glowMaterial, StringComparison.OrdinalIgnoreCase) >= 0;
                    if (!inTint && !inGlow) continue;

                    // Only matched slots are replaced, with a copy, so the game's original
                    // material asset is left as it was.
                    m = new Material(m);
                    mats[i] = m;
                    changed = true;

                    if (inTint && m.HasProperty("_BaseColor"))
                    {
                        m.SetColor("_BaseColor", colour);
                        // Metallic can only go down to the row's value, never up.
                        if (m.HasProperty("_Metallic")) m.SetFloat("_Metallic", Mathf.Min(m.GetFloat("_Metallic"), row.metallic));
                        // A tinted material that does not glow gets a faint emissive of 12% of its
                        // colour.
                        if (m.HasProperty("_EmissiveColor") && !inGlow) m.SetColor("_EmissiveColor", colour * 0.12f);
                    }
                    if (inGlow && m.HasProperty("_EmissiveColor"))
                    {
                        m.SetColor("_EmissiveColor", glow);
                        m.EnableKeyword("_EMISSION");
                        // Emission needs both the keyword and the realtime flag before the new
                        // emissive colour shows.
                        m.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;
                        // HDRP validation rebuilds keywords from the properties; any error from it
                        // is ignored and the colours already set are kept.
                        try { UnityEngine.Rendering.HighDefinition.HDMaterial.ValidateMaterial(m); } catch (Exception) { }
                    }
                }
                // Renderers with no matched slot are left with their original array.
                if (changed) renderer.sharedMaterials = mats;
            }

            // The item's own lamp, where it has one, picks up the glow colour too.
            // Lights under a particle system stay their own way.
            if (row.glowMaterial != "-" && glow.maxColorComponent > 0.01f)
                foreach (Light light in prefab.GetComponentsInChildren<Light>(true))
                    if (light.GetComponentInParent<ParticleSystem>() == null)
                        light.color = glow / glow.maxColorComponent;
        }
        // The picture on the item, from a packaged texture or a sprite — its own little quad,
        // flat on the chosen side.
        private static Material LogoMaterial(Sheets.ScrapitemsRow row, out Rect uv, out float aspect)
        {
            // A sprite's rect replaces these defaults; a whole texture keeps the full 0..1 UV and
            // aspect 1 until computed below.
            uv = new Rect(0, 0, 1, 1);
            aspect = 1f;
            // Results are cached by row id, a failed lookup as null too, so a missing picture is
            // looked up only once.
            if (logoMaterials.TryGetValue(row.id, out Material cached))
            {
                if (cached != null)
                {
                    uv = logoRects[row.id];
                    // The aspect is worked out again from the cached texture and rect, the same
                    // way as at the end.
                    aspect = uv.width * cached.mainTexture.width / Mathf.Max(1f, uv.height * cached.mainTexture.height);
                }
                return cached;
            }
            Texture texture = null;
            // "tex:" takes a whole packaged texture; an Assets row whose id matches swaps in its
            // out name before ".png" is added.
            if (row.logo.StartsWith("tex:"))
            {
                string name = row.logo.Substring(4);
                // The loop does not stop early, so the last matching Assets row wins.
                foreach (Sheets.AssetsRow a in Sheets.Assets.All) if (a.id == name) name = a.@out;
                Texture2D whole = Content.Texture(name + ".png");
                if (whole != null) texture = Cutout(whole);
            }
            else
            {
                // Anything else must be exactly "bundle/sprite" style, two parts split on '/', or
                // there is no picture.
                string[] half = row.logo.Split('/');
                Sprite sprite = half.Length == 2 ? Content.Sprite(half[0], half[1]) : null;
                if (sprite != null)
                {
                    texture = sprite.texture;
                    Rect r = sprite.textureRect;
                    // The sprite's pixel rect becomes 0..1 UVs: a 64×32 sprite at (128, 0) in a
                    // 256×256 texture gives (0.5, 0, 0.25, 0.125).
                    uv = new Rect(r.xMin / texture.width, r.yMin / texture.height, r.width / texture.width, r.height / texture.height);
                }
            }
            if (texture == null) { logoMaterials[row.id] = null; return null; }
            // Unlit, so the light in the room doesn't darken it — this is a print on the item, not a mark in the world.
            Material m = new Material(Shader.Find("Sprites/Default"));
            m.mainTexture = texture;
            // Sprites/Default multiplies the texture by this colour, which is why Cutout makes the
            // picture white.
            m.color = new Color(row.logoR, row.logoG, row.logoB, 1f);
            logoMaterials[row.id] = m;
            logoRects[row.id] = uv;
            // Aspect is the picture's pixel width over height: the 64×32 sprite gives 0.25·256 /
            // (0.125·256) = 2.
            aspect = uv.width * texture.width / Mathf.Max(1f, uv.height * texture.height);
            return m;
        }

        // A whole picture, black on white or white on black: the background goes transparent whichever it is,
        // decided by the brightness of the whole picture.
        private static Texture2D Cutout(Texture2D raw)
        {
            try
            {
                // Reading pixels needs a readable texture; if it is not, the catch hands back the
                // raw texture.
                Color32[] pix = raw.GetPixels32();
                long alpha = 0, max = 0;
                foreach (Color32 c in pix) { alpha += c.a; max += Mathf.Max(c.r, Mathf.Max(c.g, c.b)); }
                // An average alpha under 250 means some real transparency, and then the picture is
                // used as it is.
                if (alpha / (float)pix.Length < 250) return raw;               // the picture already carries its transparency
                // max sums each pixel's brightest channel, so an average over 128 means a mostly
                // bright picture.
                bool light = max / (float)pix.Length > 128;                    // most of it bright: the logo itself is the dark part
                for (int i = 0; i < pix.Length; i++)
                {
                    // Each pixel becomes white with alpha from its brightest channel, inverted for
                    // bright pictures: on white paper, white 255 gives alpha 0 and black 0 gives
                    // alpha 255.
                    byte key = (byte)Mathf.Max(pix[i].r, Mathf.Max(pix[i].g, pix[i].b));
                    if (light) key = (byte)(255 - key);
                    pix[i] = new Color32(255, 255, 255, key);
                }
                // The new texture has mipmaps, and Apply(true) builds them from the new pixels.
                Texture2D t = new Texture2D(raw.width, raw.height, TextureFormat.RGBA32, true);
                t.SetPixels32(pix);
                t.Apply(true);
                t.name = "ChromeCompany_Logo";
                return t;
            }
            catch (Exception) { return raw; }
        }

        /// <summary>
        /// Builds a two-sided quad mesh in the local space of the item's largest mesh and hangs it
        /// there with the row's picture material; LastLogo records the outcome.
        /// </summary>
        private static void AddLogo(GrabbableObject item, Sheets.ScrapitemsRow row)
        {
            Material m = LogoMaterial(row, out Rect uv, out float aspect);
            if (m == null) { LastLogo = row.id + ": no picture (content not set up?)"; return; }

            // The biggest model part of the item is its face.
            MeshFilter biggest = null;
            float best = 0f;
            // Includes inactive children; meshes on the scan node object are skipped.
            foreach (MeshFilter mf in item.GetComponentsInChildren<MeshFilter>(true))
            {
                if (mf.sharedMesh == null || mf.GetComponent<ScanNodeProperties>() != null) continue;
                // Volume is measured in world size, mesh bounds times lossy scale, so a small mesh
                // scaled up can still win.
                Vector3 s = Vector3.Scale(mf.sharedMesh.bounds.size, mf.transform.lossyScale);
                float v = Mathf.Abs(s.x * s.y * s.z);
                if (v > best) { best = v; biggest = mf; }
            }
            if (biggest == null) { LastLogo = row.id + ": no model to put it on"; return; }

            Bounds b = biggest.sharedMesh.bounds;
            Vector3 scale = biggest.transform.lossyScale;
            // The axis the quad faces and the one that is up on it, by letter; "xyz" gives the number.
            int first = "xyz".IndexOf(row.logoAxis);
            int second = "xyz".IndexOf(row.logoUp);
            if (first < 0) first = 2;
            if (second < 0 || second == first) second = (first + 1) % 3;
            // The three indices are always 0, 1 and 2 in some order: axis z (2) with a bad up
            // gives second 0 (x) and third 1 (y).
            int third = 3 - first - second;
            Func<int, Vector3> Axis = (i) => i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;

            // spanA is the world width across the face and spanB the world height along up.
            float spanA = b.size[third] * Mathf.Abs(scale[third]);
            float spanB = b.size[second] * Mathf.Abs(scale[second]);
            // The value named height lies across (third axis, u in the picture) and width along up
            // (v), so u:v equals the aspect: spanA 0.4, spanB 0.2, aspect 2, logoSize 0.5 gives
            // min(0.4, 0.4)·0.5 = 0.2 across and 0.1 up.
            float height = row.logoSize * Mathf.Min(spanA, spanB * aspect);
            float width = height / Mathf.Max(0.01f, aspect);
            // Half sizes are converted from metres to mesh-local units, since the quad sits in the
            // mesh's own space.
            float halfA = height * 0.5f / Mathf.Max(0.0001f, Mathf.Abs(scale[third]));
            float halfB = width * 0.5f / Mathf.Max(0.0001f, Mathf.Abs(scale[second]));

            Vector3 up = Axis(second);
            // logoAlong moves the centre along up as a fraction of the half height: 0 is the
            // middle and 1 the top face.
            Vector3 center = b.center + up * (row.logoAlong * b.size[second] * 0.5f);
            List<Vector3> verts = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> tris = new List<int>();
            foreach (float side in new[] { 1f, -1f })       // both sides — the item turns in the hand
            {
                Vector3 facing = Axis(first) * side;
                // across flips with facing, so the picture reads the right way round from each
                // side and is not mirrored.
                Vector3 across = Vector3.Cross(facing, up);
                // The quad floats 4 mm in world units outside the bounds face so it does not
                // z-fight the model.
                Vector3 at = center + facing * (b.size[first] * 0.5f + 0.004f / Mathf.Max(0.0001f, Mathf.Abs(scale[first])));
                int v = verts.Count;
                verts.Add(at - across * halfA - up * halfB);
                verts.Add(at + across * halfA - up * halfB);
                verts.Add(at + across * halfA + up * halfB);
                verts.Add(at - across * halfA + up * halfB);
                uvs.Add(new Vector2(uv.xMin, uv.yMin));
                uvs.Add(new Vector2(uv.xMax, uv.yMin));
                uvs.Add(new Vector2(uv.xMax, uv.yMax));
                uvs.Add(new Vector2(uv.xMin, uv.yMax));
                // The corners go round the quad and both triangles share corner v; the winding
                // makes the quad face outward.
                tris.Add(v); tris.Add(v + 2); tris.Add(v + 1);
                tris.Add(v); tris.Add(v + 3); tris.Add(v + 2);
            }
            Mesh mesh = new Mesh();
            mesh.name = "ChromeCompany_Logo";
            mesh.SetVertices(verts);
            mesh.SetUVs(0, uvs);
            mesh.SetTriangles(tris, 0);
            // Normals are computed from the winding and bounds from the vertices, for lighting and
            // culling.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            // The quad takes the mesh's layer, and parenting with worldPositionStays false keeps
            // the vertices in the mesh's local space.
            GameObject quad = new GameObject("ChromeCompany_Logo") { layer = biggest.gameObject.layer };
            quad.transform.SetParent(biggest.transform, false);
            quad.AddComponent<MeshFilter>().sharedMesh = mesh;
            quad.AddComponent<MeshRenderer>().sharedMaterial = m;
            // Counts every quad added, for the status output.
            Logos++;
            LastLogo = row.id + ": " + height.ToString("0.00") + " x " + width.ToString("0.00") + " m on " + biggest.name + ", facing " + row.logoAxis;
        }

        /// <summary>
        /// Total logo quads made since load.
        /// </summary>
        public static int Logos;

        // Every item with a logo in its row gets it when it starts.
        [HarmonyPatch(typeof(GrabbableObject), "Start")]
        private static class LogoPatch
        {
            /// <summary>
            /// Runs after GrabbableObject.Start for every grabbable, on every machine that runs
            /// Start.
            /// </summary>
            private static void Postfix(GrabbableObject __instance)
            {
                try
                {
                    // Only items dressed by Ensure whose row has a logo other than "-" get one.
                    if (__instance == null || !RowFor(__instance.itemProperties, out Sheets.ScrapitemsRow row) || row.logo == "-") return;
                    // A direct child with the quad's name means this object already has a logo.
                    if (__instance.transform.Find("ChromeCompany_Logo") != null) return;
                    AddLogo(__instance, row);
                }
                catch (Exception e) { LastLogo = "failed: " + e.Message; }
            }
        }

        // The scrap value a spawned item should carry (the spreadsheet's minimum/maximum), times the moon's.
        public static bool Value(GrabbableObject item, out int value)
        {
            value = 0;
            // A negative minValue marks a row that leaves the value alone, and the method then
            // returns false.
            if (item == null || !RowFor(item.itemProperties, out Sheets.ScrapitemsRow row) || row.minValue < 0) return false;
            // The drawn value is multiplied by the moon's factor and rounded: 40 times 1.5 gives
            // 60.
            value = Mathf.RoundToInt(UnityEngine.Random.Range(row.minValue, row.maxValue + 1) * MoonMods.ScrapTimes);
            return true;
        }

        // ------------------------------------------------------------------ Eddies

        // Eddies dressed by a host (clients re-dress what they are told about).
        private static readonly Dictionary<ulong, int> eddies = new();
        /// <summary>
        /// Together with eddies (id to value), these maps are keyed by the same NetworkObjectId and
        /// filled only by MarkEddies.
        /// </summary>
        private static readonly Dictionary<ulong, string> ownNames = new();     // eddy → its name
        private static readonly Dictionary<ulong, int> eddyRows = new();        // eddy → its spreadsheet row
        /// <summary>
        /// Counters for the status output: eddies spawned by this host and eddies whose model was
        /// rebuilt on this machine.
        /// </summary>
        public static int EddiesSpawned, EddiesDressed;
        /// <summary>
        /// Time, in unscaled seconds, after which Resend may send again.
        /// </summary>
        private static float resendAt;

        // Whatever the hand is holding — the chrome compressor included — with its own name.
        public static string OwnName(GrabbableObject item)
        {
            // Items without a NetworkObject never have an own name.
            if (item == null || item.NetworkObject == null) return null;
            // Items recognised by Compressor.Is take that sheet's name whether or not they are
            // marked as eddies.
            if (Compressor.Is(item)) return Sheets.Compressor.ChromeCompressor.name;
            return ownNames.TryGetValue(item.NetworkObjectId, out string n) ? n : null;
        }

        // Every six seconds the host sends its eddies that still exist again.
        private static void Resend()
        {
            // Only the host resends, and only every 6 s of unscaled time.
            if (!Net.IsHost || eddies.Count == 0 || Time.unscaledTime < resendAt) return;
            resendAt = Time.unscaledTime + 6f;
            NetworkManager mgr = NetworkManager.Singleton;
            // No sending while the network is not listening; the timer has still moved on.
            if (mgr == null || mgr.SpawnManager == null || !mgr.IsListening) return;
            List<ulong> gone = null;
            foreach (KeyValuePair<ulong, int> e in eddies)
            {
                // Eddies that no longer exist on the network are skipped and dropped from the
                // dictionaries, so their ids are not sent again once reused.
                if (!mgr.SpawnManager.SpawnedObjects.ContainsKey(e.Key)) { (gone ??= new List<ulong>()).Add(e.Key); continue; }
                // An eddy without a row index has nothing to resend.
                if (!eddyRows.TryGetValue(e.Key, out int row)) continue;
                // The id is narrowed to int for the message; a client that already knows the id
                // ignores the repeat in MarkEddies.
                Net.Send(Net.Kind.Eddy, (int)e.Key, e.Value, row);
                Resent++;
            }
            if (gone != null)
                foreach (ulong id in gone) { eddies.Remove(id); ownNames.Remove(id); eddyRows.Remove(id); }
        }

        // On the host when the moon begins: the spreadsheet's own scrap rows are spread through the
        // facility and sent to the players.
        public static void HostScatter()
        {
            // The coroutine runs on Rig.Instance, so nothing is scattered without it or on a
            // client.
            if (Net.IsHost && Rig.Instance != null) Rig.Instance.StartCoroutine(Scatter());
        }

        private static IEnumerator Scatter()
        {
            // Let the ship and the moon settle first.
            yield return new WaitForSecondsRealtime(3f);

            RoundManager round = RoundManager.Instance;
            // Without inside AI nodes there is nowhere to put eddies, so none are spawned this
            // round.
            if (round == null || round.insideAINodes == null || round.insideAINodes.Length == 0) yield break;

            for (int index = 0; index < Sheets.Scrapitems.All.Length; index++)
            {
                Sheets.ScrapitemsRow row = Sheets.Scrapitems.All[index];
                // Only "+" rows are scattered; index is the row's position in the sheet and is
                // sent as-is.
                if (row.item != "+") continue;
                Item item = Find(row.likeItem);
                if (item == null || item.spawnPrefab == null)
                {
                    Plugin.Log.LogWarning("Scrapyard: no " + row.likeItem + " to build " + row.name + " from");
                    continue;
                }
                // Random.Range with ints excludes its top, so +1 makes spawnMax reachable: 2 and 4
                // give 2, 3 or 4.
                int count = UnityEngine.Random.Range(row.spawnMin, row.spawnMax + 1);
                for (int n = 0; n < count; n++)
                {
                    // Each eddy gets a random inside node and a nav-mesh point within 4 m of it,
                    // dropped from 0.4 m up.
                    GameObject node = round.insideAINodes[UnityEngine.Random.Range(0, round.insideAINodes.Length)];
                    if (node == null) continue;
                    Vector3 at = round.GetRandomNavMeshPositionInRadius(node.transform.position, 4f);
                    // Parented to the game's scrap container, so the round treats it like the
                    // other scrap in the facility.
                    GameObject spawned = Object.Instantiate(item.spawnPrefab, at + Vector3.up * 0.4f, Quaternion.identity, round.spawnedScrapContainer);
                    GrabbableObject scrap = spawned.GetComponent<GrabbableObject>();
                    // Zero fall time and isInFactory mark it as already lying inside the building.
                    scrap.fallTime = 0f;
                    scrap.isInFactory = true;
                    NetworkObject netObj = spawned.GetComponent<NetworkObject>();
                    // Spawned with destroyWithScene false.
                    netObj.Spawn(false);

                    // The same draw and moon factor as Value; 20–30 at a factor of 1.2 gives 24 to
                    // 36.
                    int value = Mathf.RoundToInt(UnityEngine.Random.Range(row.minValue, row.maxValue + 1) * MoonMods.ScrapTimes);
                    // The level's scrap total grows by each eddy's value.
                    round.totalScrapValueInLevel += value;
                    EddiesSpawned++;
                    // The message goes out first and the host marks its own copy right after, so
                    // both sides call MarkEddies with the same id, value and row.
                    Net.Send(Net.Kind.Eddy, (int)netObj.NetworkObjectId, value, index);
                    MarkEddies(netObj.NetworkObjectId, value, index);
                }
                Plugin.Log.LogInfo("Scrapyard: " + count + " " + row.name + " left in the facility.");
            }
        }

        public static void MarkEddies(ulong id, int value, int rowIndex)
        {
            // A bad row index or an id that is already known is ignored, so repeated messages do
            // not rebuild the item twice.
            if (rowIndex < 0 || rowIndex >= Sheets.Scrapitems.All.Length || eddies.ContainsKey(id)) return;
            eddies[id] = value;
            ownNames[id] = Sheets.Scrapitems.All[rowIndex].name;
            eddyRows[id] = rowIndex;
            // Dressing waits for the object in a coroutine, because a client may hear of an id
            // before its object spawns.
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Shape(id, value, Sheets.Scrapitems.All[rowIndex]));
        }

        private static IEnumerator Shape(ulong id, int value, Sheets.ScrapitemsRow row)
        {
            // The item must already exist on this machine before it can be dressed.
            for (int tries = 0; tries < 50; tries++)
            {
                NetworkManager mgr = NetworkManager.Singleton;
                NetworkObject o = null;
                // Looks the id up in this machine's spawned objects on every try.
                if (mgr != null && mgr.SpawnManager != null) mgr.SpawnManager.SpawnedObjects.TryGetValue(id, out o);
                GrabbableObject item = o != null ? o.GetComponent<GrabbableObject>() : null;
                if (item != null)
                {
                    yield return null;      // let it settle before the rebuild
                    Dress(item, value, row);
                    EddiesDressed++;
                    yield break;
                }
                // 50 tries 0.1 s apart: an object not there within about 5 s is never dressed,
                // though its name and value stay recorded.
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        // The game's model goes; cylinders in the row's colours take its place.
        private static void Dress(GrabbableObject item, int value, Sheets.ScrapitemsRow row)
        {
            // Meshes are removed rather than renderers disabled, so the game's model vanishes but
            // its components stay.
            foreach (MeshFilter mf in item.GetComponentsInChildren<MeshFilter>(true)) mf.sharedMesh = null;
            foreach (SkinnedMeshRenderer smr in item.GetComponentsInChildren<SkinnedMeshRenderer>(true)) smr.sharedMesh = null;

            // S turns world sizes in metres into local scale under the item. Unity's cylinder is 1
            // wide and 2 tall, so the body S(0.075, 0.065, 0.075) is 7.5 cm across and 13 cm tall.
            Vector3 scale = item.transform.lossyScale;
            Func<float, float, float, Vector3> S = (x, y, z) => new Vector3(
                x / Mathf.Max(0.0001f, scale.x), y / Mathf.Max(0.0001f, scale.y), z / Mathf.Max(0.0001f, scale.z));
            Color c = new Color(row.r, row.g, row.b, 1f);
            Color lip = new Color(row.logoR, row.logoG, row.logoB, 1f);

            // A body, a brighter inner part, a dark core, a lip on top and a darker band below.
            Part(item, 0f, S(0.075f, 0.065f, 0.075f), c);
            // Each inner part is a little narrower and a little taller than the one around it, so
            // its ends show through: the body is 13 cm tall, this 13.13 cm and the core 13.26 cm.
            Part(item, 0f, S(0.0585f, 0.06565f, 0.0585f), c * 1.35f);
            // The core is a fixed dark green-grey, not a colour from the row.
            Part(item, 0f, S(0.0225f, 0.0663f, 0.0225f), new Color(0.08f, 0.10f, 0.08f, 1f));
            // The lip is wider than the body and 1.2 cm thick, centred 1.2 cm above the middle,
            // and takes the logo colour.
            Part(item, 0.012f, S(0.0795f, 0.006f, 0.0795f), lip);
            Part(item, -0.020f, S(0.07875f, 0.004f, 0.07875f), c * 0.6f);

            // The scanner shows the eddy's own name.
            foreach (ScanNodeProperties scan in item.GetComponentsInChildren<ScanNodeProperties>(true)) scan.headerText = row.name;
            // The game's own value setter, so the item carries the drawn value.
            item.SetScrapValue(value);
        }

        private static void Part(GrabbableObject item, float up, Vector3 size, Color colour)
        {
            GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            // The collider is removed, so the cylinders take no part in physics or hits.
            Object.Destroy(box.GetComponent<Collider>());
            box.name = "ChromeCompany_Eddies";
            box.layer = item.gameObject.layer;
            box.transform.SetParent(item.transform, false);
            // The height is divided by the item's world y scale so up is in metres.
            box.transform.localPosition = new Vector3(0f, up / Mathf.Max(0.0001f, item.transform.lossyScale.y), 0f);
            box.transform.localScale = size;
            // One HDRP/Lit base material is made on first use; each part gets its own copy with
            // its own colour.
            if (lit == null) lit = new Material(Shader.Find("HDRP/Lit"));
            Material m = new Material(lit);
            m.SetColor("_BaseColor", colour);
            m.SetFloat("_Metallic", 0f);
            m.SetFloat("_Smoothness", 0.25f);
            box.GetComponent<Renderer>().sharedMaterial = m;
        }

        private static Material lit;

        // The eddies in the ship are kept in the game's own save file under these keys:
        // where each one lies, its value and its spreadsheet row.
        private const string SavePos = "ChromeCompany_EddiesPos";
        private const string SaveVal = "ChromeCompany_EddiesVal";
        private const string SaveRow = "ChromeCompany_EddiesRow";
        /// <summary>
        /// Times the host resent an eddy message.
        /// </summary>
        public static int Resent;
        /// <summary>
        /// Eddies matched back to items from the save file since load.
        /// </summary>
        public static int Restored;
        public static string SaveInfo = "none";

        // When the game saves the ship's items, the eddies in the ship are saved with them.
        [HarmonyPatch(typeof(GameNetworkManager), "SaveItemsInShip")]
        private static class SavePatch
        {
            private static void Postfix(GameNetworkManager __instance)
            {
                try
                {
                    // Only the host writes, into the file the game is saving to.
                    if (!Net.IsHost || __instance == null) return;
                    string file = __instance.currentSaveFileName;
                    NetworkManager mgr = NetworkManager.Singleton;
                    List<Vector3> pos = new();
                    List<int> val = new();
                    List<int> row = new();
                    if (mgr != null && mgr.SpawnManager != null)
                        foreach (KeyValuePair<ulong, int> e in eddies)
                        {
                            // Eddies no longer spawned, without a row, or outside the ship room
                            // are left out.
                            if (!mgr.SpawnManager.SpawnedObjects.TryGetValue(e.Key, out NetworkObject netObj) || netObj == null) continue;
                            if (!eddyRows.TryGetValue(e.Key, out int r)) continue;
                            GrabbableObject item = netObj.GetComponent<GrabbableObject>();
                            if (item == null || !item.isInShipRoom) continue;
                            pos.Add(item.transform.position);
                            val.Add(item.scrapValue);
                            row.Add(r);
                        }
                    // With none to save, old keys are deleted so an earlier list is not restored
                    // later.
                    if (pos.Count == 0)
                    {
                        foreach (string key in new[] { SavePos, SaveVal, SaveRow })
                            if (ES3.KeyExists(key, file)) ES3.DeleteKey(key, file);
                    }
                    else
                    {
                        // Three parallel arrays: entry i of each belongs to the same eddy, and
                        // Restore reads them by index.
                        ES3.Save(SavePos, pos.ToArray(), file);
                        ES3.Save(SaveVal, val.ToArray(), file);
                        ES3.Save(SaveRow, row.ToArray(), file);
                    }
                    SaveInfo = pos.Count + " saved";
                }
                catch (Exception e) { Plugin.Log.LogWarning("Eddies save: " + e.Message); }
            }
        }

        [HarmonyPatch(typeof(StartOfRound), "LoadShipGrabbableItems")]
        private static class LoadPatch
        {
            private static void Postfix(StartOfRound __instance)
            {
                // Restore runs only on the host, on the StartOfRound that just loaded the ship's
                // items.
                try { if (Net.IsHost && __instance != null) __instance.StartCoroutine(Restore()); }
                catch (Exception) { }
            }
        }

        // The drop tip names a held eddy (or the compressor) by its own name.
        [HarmonyPatch(typeof(HUDManager), "ChangeControlTipMultiple")]
        private static class DropTipPatch
        {
            public static int Fixed;
            public static string Last = "-";
            private static void Postfix(HUDManager __instance, bool holdingItem)
            {
                try
                {
                    // Only the first control tip line is rewritten, and only while something is
                    // held.
                    if (!holdingItem || __instance.controlTipLines == null || __instance.controlTipLines.Length == 0) return;
                    GameNetcodeStuff.PlayerControllerB player = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
                    string held = player != null ? OwnName(player.currentlyHeldObjectServer) : null;
                    if (held == null) return;
                    // The line is replaced outright, so any other text the game put on it is lost.
                    __instance.controlTipLines[0].text = "Drop " + held + " : [G]";
                    Fixed++;
                    Last = __instance.controlTipLines[0].text;
                }
                catch (Exception) { }
            }
        }

        // The "collected!" note names a newly found eddy by its own name.
        [HarmonyPatch(typeof(HUDManager), "DisplayNewScrapFound")]
        private static class CollectedPatch
        {
            public static int Fixed;
            public static string Last = "-";
            /// <summary>
            /// Harmony passes __state from this prefix to the postfix: the text the game is about
            /// to show and the text that should replace it.
            /// </summary>
            private static void Prefix(HUDManager __instance, out string[] __state)
            {
                __state = null;
                try
                {
                    List<GrabbableObject> list = __instance.itemsToBeDisplayed;
                    GrabbableObject newest = list != null && list.Count > 0 ? list[0] : null;
                    string own = newest != null ? OwnName(newest) : null;
                    // The expected text is the item's current itemName plus " collected!", as the
                    // game would write it.
                    if (own != null && newest.itemProperties != null) __state = new[] { newest.itemProperties.itemName + " collected!", own + " collected!" };
                }
                catch (Exception) { }
            }
            private static void Postfix(HUDManager __instance, string[] __state)
            {
                try
                {
                    // Every HUD box whose header matches the expected text gets the eddy's own
                    // name.
                    if (__state == null || __instance.ScrapItemBoxes == null) return;
                    foreach (ScrapItemHUDDisplay box in __instance.ScrapItemBoxes)
                        if (box != null && box.headerText != null && box.headerText.text == __state[0])
                        { box.headerText.text = __state[1]; Fixed++; Last = __state[1]; }
                }
                catch (Exception) { }
            }
        }

        // ------------------------------------------------------------------ Interiors

        private static bool interiorDone;
        /// <summary>
        /// -1 means no second pass is pending; otherwise it is the unscaled time when it is due.
        /// </summary>
        private static float interiorAgainAt = -1f;
        /// <summary>
        /// Every material repainted since the last reset and its _BaseColor from before, so orbit
        /// can undo it.
        /// </summary>
        private static readonly Dictionary<Material, Color> repainted = new();
        public static int Painted, Lamps;
        public static string Interior = "none";

        private static System.Collections.IEnumerator Restore()
        {
            // Waits 1.5 s of real time so the game's own item load has spawned the ship's items.
            yield return new WaitForSecondsRealtime(1.5f);
            string file = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.currentSaveFileName : null;
            // No file or no position key means there is nothing to put back.
            if (file == null || !ES3.FileExists(file) || !ES3.KeyExists(SavePos, file)) yield break;

            Vector3[] pos;
            int[] val, row;
            try
            {
                pos = ES3.Load<Vector3[]>(SavePos, file);
                val = ES3.Load<int[]>(SaveVal, file);
                row = ES3.Load<int[]>(SaveRow, file);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Eddies load: " + e.Message); yield break; }

            // Each saved position takes the nearest scrap item of its own kind, once.
            HashSet<GrabbableObject> taken = new();
            GrabbableObject[] all = Object.FindObjectsOfType<GrabbableObject>();
            // Only indices present in all three arrays are used.
            for (int i = 0; i < pos.Length && i < val.Length && i < row.Length; i++)
            {
                // A saved row index outside the current sheet is skipped.
                if (row[i] < 0 || row[i] >= Sheets.Scrapitems.All.Length) continue;
                string wants = Sheets.Scrapitems.All[row[i]].likeItem;
                GrabbableObject best = null;
                // Only items within 0.8 m of a saved position count, and the nearest one wins.
                float bestD = 0.8f;
                foreach (GrabbableObject g in all)
                {
                    if (g == null || taken.Contains(g) || g.itemProperties == null || g.NetworkObject == null) continue;
                    // The item must be of the row's likeItem, compared by the game's original
                    // name.
                    if (Original(g.itemProperties) != wants) continue;
                    float d = Vector3.Distance(g.transform.position, pos[i]);
                    if (d < bestD) { bestD = d; best = g; }
                }
                if (best == null) continue;
                taken.Add(best);
                Restored++;
                // As in Scatter, the message is sent and the host marks its own copy, which
                // rebuilds the model and sets the saved value.
                Net.Send(Net.Kind.Eddy, (int)best.NetworkObjectId, val[i], row[i]);
                MarkEddies(best.NetworkObjectId, val[i], row[i]);
            }
            Plugin.Log.LogInfo("Eddies: " + Restored + " of " + pos.Length + " put back from the save.");
        }

        // Each interior is painted once when it has generated and once more 8 s later, for whatever
        // came in after; back in orbit every material gets its own colour again.
        private static void Interiors()
        {
            StartOfRound start = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;
            if (start == null || round == null) return;
            // In orbit the saved colours are put back once, and state resets for the next landing.
            if (start.inShipPhase)
            {
                if (interiorDone)
                {
                    foreach (KeyValuePair<Material, Color> p in repainted)
                        if (p.Key != null) p.Key.SetColor("_BaseColor", p.Value);
                    repainted.Clear();
                    interiorDone = false;
                    interiorAgainAt = -1f;
                    Interior = "none";
                }
                return;
            }
            // Nothing is painted until the dungeon generator reports it has finished.
            if (!round.dungeonCompletedGenerating) return;
            if (!interiorDone)
            {
                interiorDone = true;
                // The first pass resets the counters; the second pass 8 s later adds to them.
                interiorAgainAt = Time.unscaledTime + 8f;
                Painted = 0;
                Lamps = 0;
                Paint(round);
                return;
            }
            // The second pass skips materials painted in the first through the repainted check.
            if (interiorAgainAt > 0f && Time.unscaledTime >= interiorAgainAt)
            {
                interiorAgainAt = -1f;
                Paint(round);
            }
        }

        // Every interiors row whose flow is in the dungeon's name: lamps, doors, named materials,
        // or (by default) the yellow paint.
        private static void Paint(RoundManager round)
        {
            // The dungeon flow's name, or "" when the generator is missing.
            string flow = round.dungeonGenerator != null && round.dungeonGenerator.Generator != null && round.dungeonGenerator.Generator.DungeonFlow != null
                ? round.dungeonGenerator.Generator.DungeonFlow.name : "";
            List<GameObject> roots = new List<GameObject>();
            GameObject levelRoot = GameObject.Find("LevelGenerationRoot");
            if (levelRoot != null) roots.Add(levelRoot);
            if (round.mapPropsContainer != null) roots.Add(round.mapPropsContainer);

            foreach (Sheets.InteriorsRow row in Sheets.Interiors.All)
            {
                // A row applies when its flow text appears in the flow name, case-insensitive.
                if (flow.IndexOf(row.flow, StringComparison.OrdinalIgnoreCase) < 0) continue;
                Color colour = new Color(row.r, row.g, row.b, 1f);
                // "-" turns match or exclude off; otherwise each is a case-insensitive regex.
                Regex match = row.match != "-" ? new Regex(row.match, RegexOptions.IgnoreCase) : null;
                Regex exclude = row.exclude != "-" ? new Regex(row.exclude, RegexOptions.IgnoreCase) : null;
                foreach (GameObject root in roots)
                {
                    if (row.kind == "light")
                    {
                        foreach (Light light in root.GetComponentsInChildren<Light>(true))
                        {
                            // Only lamps whose blue is more than 15% above their red are
                            // recoloured.
                            if (light.color.b <= light.color.r * 1.15f) continue;      // only the bluish lamps
                            // Names are tested on the lamp's parent, treated as the fixture, or on
                            // the lamp itself when it has no parent.
                            Transform fixture = light.transform.parent != null ? light.transform.parent : light.transform;
                            if (match != null && !match.IsMatch(fixture.name)) continue;
                            if (exclude != null && exclude.IsMatch(fixture.name)) continue;
                            light.color = colour;
                            Lamps++;
                            // Glowing fixture materials take the new colour at their old
                            // brightness: emissive (0, 0.3, 0.6) becomes the colour times 0.6.
                            foreach (Renderer r in fixture.GetComponentsInChildren<Renderer>(true))
                                foreach (Material m in r.materials)
                                    if (m != null && m.HasProperty("_EmissiveColor") && m.GetColor("_EmissiveColor").maxColorComponent > 0.05f)
                                        m.SetColor("_EmissiveColor", colour * m.GetColor("_EmissiveColor").maxColorComponent);
                        }
                        continue;
                    }
                    foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
                    {
                        // A door row needs the renderer or an ancestor below root to match, any
                        // renderer with no match regex, and no such object to match exclude.
                        if (row.kind == "door")
                        {
                            Transform door = null;
                            for (Transform t = renderer.transform; t != null && t != root.transform; t = t.parent)
                                if (match == null || match.IsMatch(t.name)) { door = t; break; }
                            if (door == null) continue;
                            bool excluded = false;
                            for (Transform t = renderer.transform; t != null && t != root.transform; t = t.parent)
                                if (exclude != null && exclude.IsMatch(t.name)) excluded = true;
                            if (excluded) continue;
                        }
                        foreach (Material m in renderer.sharedMaterials)
                        {
                            // Shared materials are changed in place, so every user of the material
                            // changes; materials already repainted are skipped so their first
                            // colour stays saved.
                            if (m == null || !m.HasProperty("_BaseColor") || repainted.ContainsKey(m)) continue;
                            Color was = m.GetColor("_BaseColor");
                            bool take;
                            if (row.kind == "material") take = match != null && match.IsMatch(m.name);
                            else
                            {
                                Color.RGBToHSV(was, out float h, out float s, out float v);
                                // By default a saturated colour with a hue from 0.08 to 0.2 on the
                                // 0..1 scale (yellow to orange) is taken, or a material with
                                // "yellow" in its name.
                                take = (s > 0.3f && h > 0.08f && h < 0.2f) || m.name.IndexOf("yellow", StringComparison.OrdinalIgnoreCase) >= 0;
                            }
                            if (!take) continue;
                            repainted[m] = was;
                            // The row colour is scaled by the old brightest channel and keeps the
                            // old alpha: (0.9, 0.8, 0.1) with colour (0.2, 0.5, 1) becomes (0.18,
                            // 0.45, 0.9).
                            m.SetColor("_BaseColor", new Color(colour.r * was.maxColorComponent, colour.g * was.maxColorComponent, colour.b * was.maxColorComponent, was.a));
                            Painted++;
                            Plugin.Log.LogInfo("Interiors (" + row.id + "): " + m.name + " on " + renderer.name);
                        }
                    }
                }
            }
            // The totals cover both passes over the current interior.
            Interior = flow + ": " + Painted + " material(s) recoloured, " + Lamps + " lamp(s)";
            Plugin.Log.LogInfo("Interiors: " + Interior + ".");
        }

        private static readonly Dictionary<string, Material> logoMaterials = new();
        private static readonly Dictionary<string, Rect> logoRects = new();
    }
}
