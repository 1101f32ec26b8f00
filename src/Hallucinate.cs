using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // At low sanity, other players appear with masks they don't have, and half the time the mask drops
    // into scav-style scribble. Local only: nobody else sees it, it holds no game state, and it
    // goes the moment sanity is back over the threshold.
    //
    // WornView only builds masks the player is actually wearing, so the view is built here instead:
    // a copy of the masked enemy's own mask prefab pinned to the player's head, placed as it sits
    // on the enemy's head.
    internal static class Hallucinate
    {
        private static readonly Dictionary<int, Worn> worn = new Dictionary<int, Worn>();   // by player slot; -1 is the dummy
        /// <summary>
        /// Seconds sanity has stayed under the threshold without a break.
        /// </summary>
        private static float below;
        public static bool On;

        private static MaskedPlayerEnemy source;
        private static bool looked;

        public static int Shown { get { return worn.Count; } }
        private const int DummyKey = -1;

        private class Worn
        {
            public GameObject Mask;
            public Transform Head;
            public bool Scav;
            public Material Holo;
            public float NextFrame;
            public int Frame;
        }

        public static void Tick(PlayerControllerB me)
        {
            try
            {
                Sheets.SanityRow meter = Sheets.Sanity.Meter;
                if (me == null || me.isPlayerDead) { below = 0f; Clear(); return; }

                // The fraction is turned into a percent to match the sheet. A single frame back
                // over the threshold restarts the wait.
                if (Psychosis.Fraction * 100f < meter.hallucinateBelow) below += Time.deltaTime;
                else below = 0f;
                On = below >= meter.hallucinateAfter;
                if (!On) { Clear(); return; }

                StartOfRound round = StartOfRound.Instance;
                if (round != null)
                {
                    for (int slot = 0; slot < round.allPlayerScripts.Length; slot++)
                    {
                        PlayerControllerB player = round.allPlayerScripts[slot];
                        // Any slot that doesn't qualify loses its mask, so leaving or dying clears
                        // it on the next tick. The mask takes the model's layer.
                        if (player != null && player != me && player.isPlayerControlled && !player.isPlayerDead && player.thisPlayerModel != null)
                            Ensure(slot, player.thisPlayerModel.rootBone != null ? player.thisPlayerModel.rootBone : player.transform,
                                player.thisPlayerModel.gameObject.layer);
                        else Remove(slot);
                    }
                }
                // Layer 0 matches the layer DevDummy puts its copy on.
                if (DevDummy.Body != null && DevDummy.Head != null) Ensure(DummyKey, DevDummy.Body.transform, 0);
                else Remove(DummyKey);

                Animate();
            }
            catch (System.Exception error) { Plugin.Log.LogWarning("Hallucination: " + error.Message); Clear(); }
        }

        private static void Clear()
        {
            // The keys are copied first because Remove changes the dictionary.
            foreach (int key in worn.Keys.ToList()) Remove(key);
        }

        private static void Remove(int key)
        {
            Worn gone;
            if (!worn.TryGetValue(key, out gone)) return;
            if (gone.Mask != null) Object.Destroy(gone.Mask);
            worn.Remove(key);
        }

        // The live masked enemy, looked up once; looked up again while none is registered.
        private static MaskedPlayerEnemy Source()
        {
            if (source != null || looked) return source;
            looked = true;
            EnemyType actual = Live.Type(t =>
                t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null);
            source = actual != null ? actual.enemyPrefab.GetComponent<MaskedPlayerEnemy>() : null;
            if (source == null) looked = false;   // try again later, the type may not be registered yet
            return source;
        }

        private static void Ensure(int key, Transform under, int layer)
        {
            Transform head = WornView.Find(under, new string[] { "spine.004", "head", "Head" });
            Worn had;
            if (worn.TryGetValue(key, out had))
            {
                // An existing mask is kept only while it is alive and on the same head. Otherwise
                // it is rebuilt, which rolls the mask type and the scav look again.
                if (had.Mask != null && had.Head == head && head != null) return;
                Remove(key);
            }
            // With no head, nothing is shown, and any old mask has already been removed.
            if (head == null) return;

            MaskedPlayerEnemy picker = Source();
            if (picker == null || picker.maskTypes == null || picker.maskTypes.Length == 0) return;

            // The integer Random.Range excludes its upper bound, so every index is valid.
            int pick = Random.Range(0, picker.maskTypes.Length);
            GameObject prefab = picker.maskTypes[pick];
            Transform styleHead = WornView.Find(picker.transform, new string[] { "spine.004", "head", "Head" });
            if (prefab == null || styleHead == null) return;

            // Relative to the model's own head, so the copy ends up exactly where a worn mask would.
            Matrix4x4 relative = styleHead.worldToLocalMatrix * prefab.transform.localToWorldMatrix;

            GameObject copy = Object.Instantiate(prefab);
            copy.name = "ChromeCompany_Hallucination";

            foreach (MonoBehaviour mono in copy.GetComponentsInChildren<MonoBehaviour>(true)) Object.Destroy(mono);
            foreach (Collider col in copy.GetComponentsInChildren<Collider>(true)) Object.Destroy(col);
            foreach (Light light in copy.GetComponentsInChildren<Light>(true)) Object.Destroy(light);   // the eye glow

            foreach (Transform t in copy.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
                // Children inactive in the prefab are switched on too.
                t.gameObject.SetActive(true);
            }

            // worldPositionStays is false, so the local values below are taken as given.
            copy.transform.SetParent(head, false);
            // Column 3 of the matrix is its translation.
            copy.transform.localPosition = relative.GetColumn(3);
            copy.transform.localRotation = relative.rotation;
            copy.transform.localScale = relative.lossyScale;

            // The eye and its screen part, by name -- the same names the picker lists.
            HashSet<string> parts = new HashSet<string>();
            if (picker.maskEyesGlow != null) foreach (MeshRenderer eye in picker.maskEyesGlow) if (eye != null) parts.Add(eye.name);

            Worn made = new Worn { Mask = copy, Head = head, Scav = Random.value < 0.5f };
            if (made.Scav)
            {
                // One shared material for the whole mask, re-pointed at a new glitch frame from Animate().
                Sheets.ScavsRow scav = SpaceScav.Row;
                Shader unlit = Shader.Find("Sprites/Default");
                // This is the fallback if the sprite shader isn't found.
                Material holo = new Material(unlit != null ? unlit : Shader.Find("HDRP/Unlit"));
                holo.mainTexture = ScavLook.Frames()[0];
                holo.color = new Color(scav.maskR, scav.maskG, scav.maskB, 0.9f);
                made.Holo = holo;

                foreach (Renderer rend in copy.GetComponentsInChildren<Renderer>(true))
                {
                    if (parts.Contains(rend.name)) { rend.enabled = false; continue; }   // the eye is hidden
                    Material[] slots = new Material[rend.sharedMaterials.Length];
                    for (int i = 0; i < slots.Length; i++) slots[i] = made.Holo;          // every piece glitches together
                    rend.sharedMaterials = slots;
                    rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    rend.enabled = true;
                }
            }
            else
            {
                // Tinted like the cyberpsycho's mask, with the eye lit white.
                Sheets.PsychoRow cp = Sheets.Psycho.CyberPsycho;
                Color metal = new Color(cp.maskR, cp.maskG, cp.maskB, 1f);
                Color lit = Color.white;
                foreach (Renderer rend in copy.GetComponentsInChildren<Renderer>(true))
                {
                    bool eye = parts.Contains(rend.name);
                    // The materials accessor gives this copy its own instances, so the tint
                    // doesn't reach the shared materials.
                    foreach (Material m in rend.materials)
                    {
                        Color c = eye ? lit : metal;
                        if (m.HasProperty("_BaseColor")) m.SetColor("_BaseColor", c);
                        if (eye && m.HasProperty("_EmissiveColor"))
                            m.SetColor("_EmissiveColor", lit * Mathf.Max(1f, cp.eyeGlow));
                        m.color = c;
                    }
                    rend.enabled = true;
                }
            }

            worn[key] = made;
        }

        // Scav masks step through the glitch frames at random intervals and now and then flicker faint.
        private static void Animate()
        {
            Texture2D[] frames = null;
            Sheets.ScavsRow scav = SpaceScav.Row;
            foreach (Worn made in worn.Values)
            {
                if (!made.Scav || made.Holo == null || Time.time < made.NextFrame) continue;
                // Frames are fetched once per call, and only if some mask is due.
                if (frames == null) frames = ScavLook.Frames();
                // Steps every 0.05 to 0.14 s, about 7 to 20 frames per second.
                made.NextFrame = Time.time + Random.Range(0.05f, 0.14f);
                made.Frame = (made.Frame + 1) % frames.Length;
                made.Holo.mainTexture = frames[made.Frame];
                // One step in about seven drops to a faint alpha.
                bool flicker = Random.value < 0.15f;
                made.Holo.color = new Color(scav.maskR, scav.maskG, scav.maskB,
                    flicker ? Random.Range(0.15f, 0.5f) : Random.Range(0.7f, 1f));
            }
        }
    }
}
