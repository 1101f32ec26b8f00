/*
 * Turns the local player's installed cosmetics into a bitmask, broadcasts it, and puts matching
 * model pieces on every player's body. Tick runs the local side: it builds the mask with Bits,
 * sends it when it changes and again every three seconds, stores it in owned, then calls Refresh.
 * Show stores masks that arrive from other players in the same owned dictionary, so they take
 * effect on the next Tick. Refresh compares each player's mask and body with what was last built
 * and calls Clear and Dress. Dress attaches pieces to bones and records the local player's
 * renderers in Mine for ShowMine.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    /// <summary>
    /// Worn cyberware. What a player owns becomes what is seen on them.
    /// Ownership is broadcast to the other players.
    /// </summary>
    internal static class WornWare
    {
        /// <summary>
        /// Bits never sets bit 31, so its result is never negative; starting at -1 makes the first
        /// Tick always count as a change and send.
        /// </summary>
        private static int sent = -1;
        /// <summary>
        /// Starts at zero, so the periodic resend is also due on the first Tick.
        /// </summary>
        private static float resendAt;
        /// <summary>
        /// Player client id to cosmetics bitmask; Tick writes the local player's entry and Show
        /// writes every other player's.
        /// </summary>
        private static readonly Dictionary<int, int> owned = new Dictionary<int, int>();
        /// <summary>
        /// Pieces built for each player, destroyed by Clear.
        /// </summary>
        private static readonly Dictionary<int, List<GameObject>> pieces = new Dictionary<int, List<GameObject>>();
        /// <summary>
        /// The body model each player's pieces were last built on; Refresh rebuilds when the
        /// current model differs.
        /// </summary>
        private static readonly Dictionary<int, SkinnedMeshRenderer> builtOn = new Dictionary<int, SkinnedMeshRenderer>();
        /// <summary>
        /// The mask each player's pieces were last built from.
        /// </summary>
        private static readonly Dictionary<int, int> builtBits = new Dictionary<int, int>();
        /// <summary>
        /// Matches a renderer name such as "(Emission Red)"; group 1 holds the colour word, case
        /// ignored.
        /// </summary>
        private static readonly Regex Glow = new Regex(@"\(\s*emi\w*on\s+(yellow|red)\s*\)", RegexOptions.IgnoreCase);
        private static readonly Color Yellow = new Color(1f, 0.78f, 0.15f, 1f);
        private static readonly Color Red = new Color(1f, 0.06f, 0.04f, 1f);
        /// <summary>
        /// The report from the most recent Dress call, "none" until one has run.
        /// </summary>
        public static string Last = "none";

        /// <summary>
        /// The local player's own wares, drawn as shadows only so they do not
        /// fill his view. Other players see them.
        /// </summary>
        public static readonly List<Renderer> Mine = new List<Renderer>();

        /// <summary>
        /// Shows the local player's own wares, or leaves only their shadows.
        /// </summary>
        public static void ShowMine(bool on)
        {
            // Entries whose objects were destroyed compare equal to null in Unity and are skipped;
            // the list is only cleared when the local player is dressed again.
            foreach (var r in Mine)
            {
                if (r != null)
                {
                    r.shadowCastingMode = on ? ShadowCastingMode.On : ShadowCastingMode.ShadowsOnly;
                }
            }
        }

        /// <summary>
        /// The cosmetics the local player has installed, one bit per row.
        /// </summary>
        private static int Bits()
        {
            int bits = 0;
            var all = Sheets.Cosmetics.All;
            // Stopping at 31 keeps 1 << i off the sign bit; rows past index 30 are never counted.
            // Example: rows 0 and 2 installed give 0b101 = 5.
            for (int i = 0; i < all.Length && i < 31; i++)
            {
                if (Cyberware.Has(all[i].ware))
                {
                    bits |= 1 << i;
                }
            }

            return bits;
        }

        /// <summary>
        /// Broadcasts the local player's wares when they change, and every
        /// three seconds so a player who joins late is caught up.
        /// </summary>
        public static void Tick(Rig rig)
        {
            try
            {
                PlayerControllerB me = rig.Player;
                if (me == null)
                {
                    return;
                }

                int id = (int)me.playerClientId;
                // A dead player sends an empty mask, so others remove his pieces.
                int bits = me.isPlayerDead ? 0 : Bits();
                // Re-sent periodically for players who joined late.
                if (bits != sent || Time.unscaledTime >= resendAt)
                {
                    resendAt = Time.unscaledTime + 3f;
                    // An empty mask that has not changed is not sent again: sent 0 and bits 0 with
                    // the timer due sends nothing, while sent 5 and bits 0 sends once.
                    if (bits != sent || bits != 0)
                    {
                        Net.Send(Net.Kind.Cyberware, bits, id, 0f, default, default);
                    }

                    sent = bits;
                }

                // Written on every Tick, so the local entry follows the mask even when nothing was
                // sent.
                owned[id] = bits;
                Refresh();
            }
            catch (Exception e)
            {
                // A failure only logs; the next Tick tries again.
                Plugin.Log.LogWarning("Worn cyberware: " + e.Message);
            }
        }

        /// <summary>
        /// From the network: another player's wares. The local player's own
        /// are ignored.
        /// </summary>
        public static void Show(int playerId, int bits)
        {
            // The local player's entry comes from Tick, so an echo of his own broadcast is
            // dropped.
            if (GameNetworkManager.Instance != null && GameNetworkManager.Instance.localPlayerController != null && (int)GameNetworkManager.Instance.localPlayerController.playerClientId == playerId)
            {
                return;
            }

            owned[playerId] = bits;
        }

        /// <summary>Rebuilds each player's pieces where their wares or body changed.</summary>
        private static void Refresh()
        {
            StartOfRound som = StartOfRound.Instance;
            if (som == null)
            {
                return;
            }

            for (int i = 0; i < som.allPlayerScripts.Length; i++)
            {
                PlayerControllerB p = som.allPlayerScripts[i];
                // An empty slot falls back to its index as the id.
                int id = p != null ? (int)p.playerClientId : i;
                int bits;
                // An id with no entry yet reads as 0, no wares.
                owned.TryGetValue(id, out bits);

                // Nothing on a dead, uncontrolled or hidden body.
                if (!(p != null && p.isPlayerControlled && !p.isPlayerDead && p.thisPlayerModel != null && p.thisPlayerModel.enabled))
                {
                    bits = 0;
                }

                // Rebuilt when the wares change, and also when the body model
                // changed or a piece was destroyed.
                int builtBitsValue;
                builtBits.TryGetValue(id, out builtBitsValue);
                SkinnedMeshRenderer builtOnValue;
                builtOn.TryGetValue(id, out builtOnValue);
                bool alive = true;
                List<GameObject> kept;
                if (pieces.TryGetValue(id, out kept))
                {
                    foreach (var piece in kept)
                    {
                        if (piece == null)
                        {
                            alive = false;
                            break;
                        }
                    }
                }

                // p is read here only when bits is nonzero, which the check above allows only for
                // a non-null, controlled player. Example: the same mask on a swapped body model
                // fails the builtOn test and is rebuilt.
                if (builtBitsValue != bits || (bits != 0 && !(builtOnValue == p.thisPlayerModel && alive)))
                {
                    Clear(id);
                    if (bits != 0)
                    {
                        Dress(id, p, bits);
                    }

                    builtBits[id] = bits;
                    // Stored as null when empty, so a later mask is rebuilt whatever the model is.
                    builtOn[id] = bits != 0 ? p.thisPlayerModel : null;
                }
            }
        }

        /// <summary>
        /// Destroys a player's pieces and forgets them; does nothing for a player with none.
        /// </summary>
        private static void Clear(int id)
        {
            List<GameObject> old;
            if (!pieces.TryGetValue(id, out old))
            {
                return;
            }

            foreach (var piece in old)
            {
                if (piece != null)
                {
                    UnityEngine.Object.Destroy(piece);
                }
            }

            pieces.Remove(id);
        }

        private static string Key(string name)
        {
            // Example: "Spine.001_L" becomes "spine001l".
            return name.ToLowerInvariant().Replace(".", "").Replace("_", "").Replace(" ", "");
        }

        /// <summary>
        /// Bones by name, anywhere under the root, ignoring case, dots,
        /// underscores and spaces.
        /// </summary>
        private static Transform Bone(Transform root, string name)
        {
            string key = Key(name);
            // Inactive children are searched too, and the first match in hierarchy order wins;
            // every piece rescans the whole hierarchy.
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                if (Key(t.name) == key)
                {
                    return t;
                }
            }

            return null;
        }

        private static void Dress(int id, PlayerControllerB p, int bits)
        {
            SkinnedMeshRenderer model = p.thisPlayerModel;
            // Without a root bone, the model's parent is searched instead.
            Transform root = model.rootBone != null ? model.rootBone : model.transform.parent;
            // The same layer as the body.
            int layer = model.gameObject.layer;
            bool local = GameNetworkManager.Instance != null && p == GameNetworkManager.Instance.localPlayerController;
            if (local)
            {
                // Emptied first so Mine holds only the pieces from this build.
                Mine.Clear();
            }

            var built = new List<GameObject>();
            var report = new List<string>();
            var all = Sheets.Cosmetics.All;
            // Bit i is read as row i of the same table Bits uses.
            for (int i = 0; i < all.Length && i < 31; i++)
            {
                if ((bits & (1 << i)) == 0)
                {
                    continue;
                }

                Sheets.CosmeticsRow c = all[i];
                Transform bone = Bone(root, c.bone);
                GameObject proto = WornModels.Prefab(c.model);
                // A missing bone or model is reported and skipped, not thrown.
                if (bone == null || proto == null)
                {
                    report.Add(c.id + " (" + (bone == null ? "no bone " + c.bone : "no model " + c.model) + ")");
                    continue;
                }

                try
                {
                    // Parented without keeping world position, so the offsets, rotation and scale
                    // below are relative to the bone.
                    var o = UnityEngine.Object.Instantiate(proto, bone, false);
                    o.name = "ChromeCompany_Ware " + c.id;
                    o.transform.localPosition = new Vector3(c.x, c.y, c.z);
                    o.transform.localRotation = Quaternion.Euler(c.pitch, c.yaw, c.roll);
                    o.transform.localScale = Vector3.one * c.scale;
                    foreach (var ren in o.GetComponentsInChildren<Transform>(true))
                    {
                        ren.gameObject.layer = layer;
                    }

                    // Colliders are removed, so the piece adds no collision.
                    foreach (var col in o.GetComponentsInChildren<Collider>(true))
                    {
                        UnityEngine.Object.Destroy(col);
                    }

                    // No scripts run on a worn piece.
                    foreach (var b in o.GetComponentsInChildren<MonoBehaviour>(true))
                    {
                        UnityEngine.Object.Destroy(b);
                    }

                    foreach (var ren in o.GetComponentsInChildren<Renderer>(true))
                    {
                        // Parts named as emissive yellow or red glow; the rest
                        // take a lit copy of their own material.
                        Match glow = Glow.Match(ren.name);
                        // sharedMaterials returns a copy of the array, which is why it is assigned
                        // back after the loop.
                        var mats = ren.sharedMaterials;
                        for (int m = 0; m < mats.Length; m++)
                        {
                            // Glow needs both a matching name and a positive glow value on the
                            // row; "red" picks Red, any other match picks Yellow.
                            mats[m] = glow.Success && c.glow > 0f ? Lit(glow.Groups[1].Value.ToLowerInvariant() == "red" ? Red : Yellow, c.glow) : WornModels.Lit(mats[m], Color.white);
                        }

                        ren.sharedMaterials = mats;
                        if (local)
                        {
                            // The local player sees only the shadow.
                            ren.shadowCastingMode = ShadowCastingMode.ShadowsOnly;
                            // These renderers are what ShowMine switches.
                            Mine.Add(ren);
                        }
                    }

                    // The size of the piece, for the log.
                    Bounds bounds = new Bounds(o.transform.position, Vector3.zero);
                    int meshes = 0;
                    foreach (var r in o.GetComponentsInChildren<Renderer>(true))
                    {
                        // The first renderer seeds the bounds; with no renderers the size stays
                        // zero.
                        if (meshes++ == 0)
                        {
                            bounds = r.bounds;
                        }
                        else
                        {
                            bounds.Encapsulate(r.bounds);
                        }
                    }

                    built.Add(o);
                    report.Add(c.id + " on " + bone.name + " (bone scale " + bone.lossyScale.ToString("0.000") + ", size " + bounds.size.ToString("0.000") + " m, " + meshes + " meshes, layer " + layer + ")");
                }
                catch (Exception e)
                {
                    // One failed piece does not stop the others.
                    report.Add(c.id + " failed: " + e.Message);
                }
            }

            // Stored even when empty, replacing the entry Clear removed.
            pieces[id] = built;
            Last = "player " + id + ": " + string.Join(", ", report.ToArray());
            Plugin.Log.LogInfo("Worn cyberware, " + Last);
        }

        // Glow materials, one per colour and strength, shared across players.
        private static readonly Dictionary<string, Material> glows = new Dictionary<string, Material>();

        private static Material Lit(Color colour, float strength)
        {
            // Colour text plus strength, so each pair gets its own material.
            string key = colour.ToString() + strength;
            Material cached;
            // A cached material that has since been destroyed is rebuilt.
            if (glows.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }

            cached = new Material(Shader.Find("HDRP/Lit")) {name = "ChromeCompany_WareGlow"};
            cached.SetColor("_BaseColor", colour);
            cached.SetColor("_EmissiveColor", colour * strength);
            try
            {
                // An exception from validation is ignored, and the material is still cached and
                // returned.
                HDMaterial.ValidateMaterial(cached);
            }
            catch (Exception)
            {
            }

            glows[key] = cached;
            return cached;
        }
    }
}
