using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany
{
    /// The Seeker's body: the spider's own renderers hidden, a landmine's meshes carried on its
    /// leg bones with rods along the legs and struts down to them, its own footsteps, its own
    /// beep and red lamp while it chases, and a faster pace than the spider's walk.
    internal class SeekerLook : MonoBehaviour
    {
        private SandSpiderAI spider;
        private Sheets.SeekerRow row;

        /// The spider's own renderers, switched off and kept off.
        private readonly List<Renderer> hidden = new List<Renderer>();

        /// Every GameObject this script built, body and lamp, leg rods included, for Gone().
        private readonly List<GameObject> made = new List<GameObject>();

        /// The leg roots, and one strut from the body's middle to each of them, re-aimed every
        /// frame.
        private readonly List<Transform> rootBones = new List<Transform>();
        private readonly List<Transform> struts = new List<Transform>();

        /// The mine model, and the transform whose rotation it follows.
        private Transform mine;
        private Transform mineBody;

        private AudioSource beeper;
        private AudioClip beep;
        private Light lamp;
        private float lampUntil;

        /// The speed applied last frame; -1 until the first.
        private float applied = -1f;
        public float SpeedNow { get { return Mathf.Max(0f, applied); } }

        public string BeepName { get { return beep != null ? beep.name : "none"; } }

        private float chaseFor;
        private float nextBeep;
        private float nextLook;
        private bool chasing;
        private bool gone;

        /// One material shared by every leg rod and strut, built from HDRP's lit shader with
        /// only the row's colour and metallic set.
        private static Material legMaterial;

        private static Material LegMaterial(Sheets.SeekerRow row)
        {
            if (legMaterial != null) return legMaterial;
            // Built only once. The colour and metallic come from the row passed on the first call,
            // and later calls return this same material without reading their row.
            var mat = new Material(Shader.Find("HDRP/Lit"));
            mat.name = "ChromeCompany_SeekerLeg";
            legMaterial = mat;
            legMaterial.SetColor("_BaseColor", new Color(row.legR, row.legG, row.legB, 1f));
            legMaterial.SetFloat("_Metallic", row.legMetal);
            legMaterial.SetFloat("_Smoothness", 0.55f);
            // If validation throws, the exception is dropped and the material is still cached and
            // returned as it is.
            try
            {
                UnityEngine.Rendering.HighDefinition.HDMaterial.ValidateMaterial(legMaterial);
            }
            catch (Exception)
            {
            }
            return legMaterial;
        }

        /// Whether a bone is one of the body's leg joints by its name.
        private static bool LegName(string name)
        {
            // Legs are found only by these name endings. A bone named any other way gets no rod
            // and is never a leg root.
            return name.EndsWith("Leg") || name.EndsWith("Thigh") || name.EndsWith("Shoulder");
        }

        public void Begin(SandSpiderAI spider)
        {
            this.spider = spider;
            row = Seeker.Row;
            int layer = gameObject.layer;
            // With culling set this way, the leg bones keep moving even when the spider's
            // renderers are off. The rods and struts follow those bones.
            if (spider.creatureAnimator != null) spider.creatureAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

            // The spider's own renderers off, except particles, scan nodes and map dots.
            foreach (var r in spider.GetComponentsInChildren<Renderer>(true))
            {
                if (r is ParticleSystemRenderer || r.GetComponent<ScanNodeProperties>() != null
                    || r.name.StartsWith("MapDot")) continue;
                // The layer of the last skinned renderer wins. Every rod, strut and mine piece is
                // then built on the same layer as the spider's body.
                if (r is SkinnedMeshRenderer) layer = r.gameObject.layer;
                // Kept in a list so LateUpdate can keep them off.
                hidden.Add(r);
                r.enabled = false;
            }

            // A rod along each leg bone chain, the legs found by the bones' names.
            int legs = 0;
            var legParts = new List<Vector3>();
            var shared = LegMaterial(row);
            // The bone chains: every SkinnedMeshRenderer's bones. A leg root is a leg bone whose
            // parent is not one.
            var bonesSeen = new HashSet<Transform>();
            foreach (var skin in spider.GetComponentsInChildren<SkinnedMeshRenderer>(true))
                foreach (var b in skin.bones) if (b != null) bonesSeen.Add(b);
            foreach (var bone in bonesSeen)
            {
                if (!LegName(bone.name)) continue;
                // A leg bone with no parent is never a root, so it gets no strut and does not
                // count toward the mine's position.
                bool isRoot = bone.parent != null && !LegName(bone.parent.name);
                if (isRoot)
                {
                    legParts.Add(bone.position);
                    rootBones.Add(bone);
                }
                // One cylinder from this bone to each child that goes on with the leg or ends it.
                foreach (Transform c in bone)
                {
                    // A child counts if it is itself a leg bone of a skin, or a chain tip named
                    // "_end". Any other child gets no rod.
                    bool isEnd = (bonesSeen.Contains(c) && LegName(c.name)) || c.name.EndsWith("_end");
                    if (!isEnd) continue;
                    float length = Vector3.Distance(bone.position, c.position);
                    // Rods under 2 cm are skipped.
                    if (length < 0.02f) continue;
                    var rod = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                    // Destroy takes effect at the end of the frame. The collider is gone before
                    // the rod can take part in physics.
                    UnityEngine.Object.Destroy(rod.GetComponent<Collider>());
                    rod.name = "ChromeCompany_SeekerLeg";
                    rod.layer = layer;
                    // Aimed from the bone to the child, and parented to the bone so it follows
                    // the pose.
                    rod.transform.position =(bone.position + c.position) * 0.5f;
                    rod.transform.rotation = Quaternion.FromToRotation(Vector3.up, c.position - bone.position);
                    // Unity's cylinder primitive is 2 units tall, so a y scale of half the length
                    // spans the bone gap exactly. For example, 0.6 m between joints gives a y
                    // scale of 0.3.
                    rod.transform.localScale = new Vector3(row.legWidth, length * 0.5f, row.legWidth);
                    // worldPositionStays keeps the pose just set, and the bone's own scale is
                    // worked into the local values.
                    rod.transform.SetParent(bone, true);
                    rod.GetComponent<Renderer>().sharedMaterial = shared;
                    made.Add(rod);
                    legs++;
                }
            }

            Transform src = spider.meshContainer != null ? spider.meshContainer : transform;
            // This is the fallback centre when no leg roots were found: 0.45 m above the mesh
            // container.
            Vector3 pivot = src.position + src.up * 0.45f;
            if (legParts.Count > 0)
            {
                pivot = Vector3.zero;
                foreach (var p in legParts) pivot += p;
                pivot /= legParts.Count;
            }

            // Its own model: the meshes of a loaded landmine, a prefab before one in a scene.
            var landmine = Resources.FindObjectsOfTypeAll<Landmine>().Where(m => m != null)
                .OrderBy(m => m.gameObject.scene.IsValid() ? 1 : 0).FirstOrDefault();
            int pieces = 0;
            string mineReport = "no landmine found";
            if (landmine != null)
            {
                // For a prefab the whole hierarchy from its root is searched. For a scene copy,
                // only the landmine itself is searched.
                Transform source = landmine.gameObject.scene.IsValid() ? landmine.transform : landmine.transform.root;
                // Meshes only: no scan nodes, map dots or layer 14.
                var meshes = source.GetComponentsInChildren<MeshRenderer>(true).Where(r =>
                    r.GetComponent<MeshFilter>() != null && r.GetComponent<MeshFilter>().sharedMesh != null
                    && r.GetComponent<ScanNodeProperties>() == null && r.gameObject.layer != 14
                    && !r.name.StartsWith("MapDot") && !r.name.StartsWith("ScanNode")).ToArray();
                // Zero or more than 12 filtered meshes means the root search went wrong. The
                // landmine's own children are searched instead, with only the layer filter.
                if (meshes.Length == 0 || meshes.Length > 12)
                {
                    // None or too many: the landmine's own children instead.
                    source = landmine.transform;
                    meshes = source.GetComponentsInChildren<MeshRenderer>(true).Where(r =>
                        r.GetComponent<MeshFilter>() != null && r.GetComponent<MeshFilter>().sharedMesh != null
                        && r.gameObject.layer != 14).ToArray();
                }
                // The copies go in a holder that is scaled and centred inside the model.
                var model = new GameObject("ChromeCompany_SeekerMine");
                var holder = new GameObject("Model");
                holder.transform.SetParent(model.transform, false);
                // Bounds of the pieces in the source's local space.
                var box = new Bounds();
                bool boxed = false;
                foreach (var r in meshes)
                {
                    var piece = new GameObject(r.name) { layer = layer };
                    piece.transform.SetParent(holder.transform, false);
                    // The piece's transform relative to the source.
                    Matrix4x4 local = source.worldToLocalMatrix * r.transform.localToWorldMatrix;
                    piece.transform.localPosition = local.GetColumn(3);
                    piece.transform.localRotation = Quaternion.Inverse(source.rotation) * r.transform.rotation;
                    piece.transform.localScale = local.lossyScale;
                    var mesh = r.GetComponent<MeshFilter>().sharedMesh;
                    piece.AddComponent<MeshFilter>().sharedMesh = mesh;
                    var mr = piece.AddComponent<MeshRenderer>();
                    mr.sharedMaterials = r.sharedMaterials;
                    // What that child's shape covers, through the same matrix: all eight
                    // corners of the mesh's own bounds, not just the center, since the
                    // transform's rotation leans the box.
                    var lb = mesh.bounds;
                    for (int c = 0; c < 8; c++)
                    {
                        var corner = lb.center + Vector3.Scale(lb.extents,
                            new Vector3((c & 1) == 0 ? -1 : 1, (c & 2) == 0 ? -1 : 1, (c & 4) == 0 ? -1 : 1));
                        var wp = local.MultiplyPoint3x4(corner);
                        if (!boxed) { box = new Bounds(wp, Vector3.zero); boxed = true; }
                        else box.Encapsulate(wp);
                    }
                    pieces++;
                }
                // Sized by footprint -- x and z across -- and centred on the leg roots' middle.
                float across = Mathf.Max(0.01f, Mathf.Max(box.size.x, box.size.z));
                float scale = row.mineSize / across;
                // This offset moves the scaled box's centre onto the model's origin. The model,
                // placed at the pivot, then sits centred on the leg roots.
                holder.transform.localPosition = -box.center * scale;
                holder.transform.localScale = Vector3.one * scale;
                model.transform.position = pivot;
                model.transform.rotation = src.rotation;
                Transform anchor = spider.abdomen != null ? spider.abdomen : src;
                // worldPositionStays keeps the pivot and rotation just set while the model joins
                // the abdomen.
                model.transform.SetParent(anchor, true);
                made.Add(model);
                mine = model.transform;
                mineBody = src;

                // One strut per leg root, hidden until LateUpdate aims it.
                foreach (var b in rootBones)
                {
                    var strut = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                    UnityEngine.Object.Destroy(strut.GetComponent<Collider>());
                    strut.name = "ChromeCompany_SeekerStrut";
                    strut.layer = layer;
                    strut.GetComponent<Renderer>().sharedMaterial = shared;
                    // A strut stays inactive until LateUpdate first gives it a length. A unit
                    // cylinder is never shown at the origin.
                    strut.SetActive(false);
                    made.Add(strut);
                    struts.Add(strut.transform);
                }

                // The mine's own beep: an animation event's clip, else the mine's audio, else
                // its trigger sound.
                foreach (var a in source.GetComponentsInChildren<PlayAudioAnimationEvent>(true))
                {
                    // The first clip found wins. The two fallbacks below only apply while nothing
                    // has been found yet.
                    if (beep == null && a.audioClip != null) beep = a.audioClip;
                }
                if (beep == null && landmine.mineAudio != null) beep = landmine.mineAudio.clip;
                if (beep == null) beep = landmine.mineTrigger;

                mineReport = pieces + " piece(s) of " + source.name + ", " + across.ToString("0.00") + " m across before sizing";

                // A red lamp over the mine, and the beeper with it.
                var lampObject = new GameObject("ChromeCompany_SeekerLamp");
                lampObject.transform.SetParent(model.transform, false);
                // The lamp sits 15 cm above the top of the scaled box. For example, a box 0.2 m
                // tall at scale 2 puts it 0.35 m above the centre.
                lampObject.transform.localPosition = Vector3.up * (box.size.y * scale * 0.5f + 0.15f);
                lamp = lampObject.AddComponent<Light>();
                lamp.type = LightType.Point;
                lamp.color = new Color(1f, 0.08f, 0.05f);
                lamp.range = 5f;
                lamp.enabled = false;
                // Under HDRP the brightness is set on the additional light data rather than on
                // Light.intensity.
                lampObject.AddComponent<UnityEngine.Rendering.HighDefinition.HDAdditionalLightData>().intensity = 400f;
                beeper = lampObject.AddComponent<AudioSource>();
                beeper.playOnAwake = false;
                beeper.spatialBlend = 1f;
                beeper.rolloffMode = AudioRolloffMode.Linear;
                beeper.minDistance = 3f;
                beeper.maxDistance = 32f;
                beeper.dopplerLevel = 0f;
                // This routes the beep through the same mixer group as the spider's own sounds.
                if (spider.creatureSFX != null) beeper.outputAudioMixerGroup = spider.creatureSFX.outputAudioMixerGroup;
            }

            // What it walks on: the steps of the surface the row names.
            string footsteps = "the spider's own steps";
            {
                    if (StartOfRound.Instance != null && StartOfRound.Instance.footstepSurfaces != null)
                    {
                        foreach (var surface in StartOfRound.Instance.footstepSurfaces)
                        {
                            // There is no break, so if several surfaces carry the row's tag, the
                            // last one in the list wins.
                            if (surface == null || surface.surfaceTag != row.footsteps || surface.clips == null
                                || surface.clips.Length == 0) continue;
                            spider.footstepSFX = surface.clips;
                            int n = surface.clips.Length;
                            footsteps = n + " " + row.footsteps + " step(s)";
                            // A surface with no hit sound lends its first step clip, which the
                            // Length check above guarantees exists.
                            spider.hitSpiderSFX = surface.hitSurfaceSFX != null ? surface.hitSurfaceSFX : surface.clips[0];
                        }
                    }
                // Every scan node on the spider reads the row's name.
                foreach (var n in spider.GetComponentsInChildren<ScanNodeProperties>(true))
                    n.headerText = row.name;

                Seeker.LastDress = row.name + ": health " + spider.enemyHP + ", "
                    + hidden.Count + " renderer(s) hidden, " + legs + " leg rod(s) from " + legParts.Count
                    + " leg root(s), mine " + mineReport + ", beep " + BeepName + ", " + footsteps;
            }
        }

        /// The struts are not parented to the spider, so they go out with it.
        private void OnDisable()
        {
            // The struts are hidden here, and LateUpdate turns each back on the next time it aims
            // it.
            foreach (var s in struts) if (s != null) s.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            foreach (var s in struts) if (s != null) UnityEngine.Object.Destroy(s.gameObject);
        }

        /// A seeker's time is over: everything built here is switched off.
        public void Gone()
        {
            gone = true;
            foreach (var g in made) if (g != null) g.SetActive(false);
        }

        private void Update()
        {
            // A dead, disabled or gone seeker neither looks, beeps nor lights its lamp, and the
            // lamp keeps whatever state it had last.
            if (spider == null || gone || spider.isEnemyDead || !spider.enabled) return;

            if (spider.IsOwner)
            {
                // No limit on web traps.
                spider.maxWebTrapsToPlace = -1;

                // Every 0.2 s, unless it already chases a target up close, it looks for the
                // nearest player in sight and chases them.
                if ((nextLook -= Time.deltaTime) <= 0f)
                {
                    nextLook = 0.2f;
                    var t = Traverse.Create(spider);
                    bool fromDistance = t.Field("watchFromDistance").GetValue<bool>();
                    // A search runs only when the spider is not already in a close chase (state 2
                    // with a target, not watching from afar).
                    if (spider.currentBehaviourStateIndex != 2 || fromDistance || spider.targetPlayer == null)
                    {
                    PlayerControllerB seen = null;
                    float nearest = row.sightRange;
                    var eye = (spider.meshContainer != null ? spider.meshContainer.position : spider.transform.position) + Vector3.up * 0.4f;
                    foreach (var p in StartOfRound.Instance.allPlayerScripts)
                    {
                        if (p == null || !spider.PlayerIsTargetable(p, false, false, true)) continue;
                        var at = p.gameplayCamera.transform.position;
                        float d = Vector3.Distance(eye, at);
                        // Players at or beyond sightRange are never picked. Each hit also narrows
                        // the range, so the nearest visible player wins.
                        if (d >= nearest) continue;
                        // Anything on the colliders-and-room mask between the eye and the player's
                        // camera blocks sight. Triggers are ignored.
                        if (Physics.Linecast(eye, at, StartOfRound.Instance.collidersAndRoomMask, QueryTriggerInteraction.Ignore)) continue;
                        nearest = d;
                        seen = p;
                    }
                    if (seen != null)
                    {
                        Seeker.Sightings++;
                        t.Field("watchFromDistance").SetValue(false);
                        // Each sighting resets the chase timer to 12.5 s. A player kept in view is
                        // chased on.
                        t.Field("chaseTimer").SetValue(12.5f);
                        spider.targetPlayer = seen;
                        if (spider.currentBehaviourStateIndex != 2) spider.SwitchToBehaviourState(2);
                    }
                    }
                }
            }

            // Chasing while in the chase state; each new chase starts the beep over.
            bool hunting = spider.currentBehaviourStateIndex == 2;
            // A fresh chase resets nextBeep to zero, so the first beep sounds on this same frame.
            if (hunting && !chasing) { chaseFor = 0f; nextBeep = 0f; }
            chasing = hunting;

            // Its own beep while it hunts, quickening as the chase drags on, with its red lamp
            // lit briefly on each beep.
            if (chasing)
            {
                chaseFor += Time.deltaTime;
                if ((nextBeep -= Time.deltaTime) <= 0f)
                {
                    // The beep gap goes from beepStart to beepEnd over beepRamp seconds, then
                    // holds. For example, start 1 s, end 0.25 s and ramp 10 s give 0.625 s at 5 s.
                    // The 0.1 floor avoids dividing by zero.
                    nextBeep = Mathf.Lerp(row.beepStart, row.beepEnd, Mathf.Clamp01(chaseFor / Mathf.Max(0.1f, row.beepRamp)));
                    Seeker.Beeps++;
                    if (beeper != null && beep != null) beeper.PlayOneShot(beep, row.beepVolume);
                    // The lamp is lit for 0.18 s from each beep, even when there is no clip or
                    // beeper to play it.
                    lampUntil = Time.time + 0.18f;
                }
            }
            if (lamp != null) lamp.enabled = Time.time < lampUntil;
        }

        /// <summary>
        /// Once the frame's pose is in: the spider's renderers kept off, the mine moved to the
        /// middle of the leg roots with a strut to each, and the agent pushed along faster by
        /// the row's factor.
        /// </summary>
        private void LateUpdate()
        {
            if (spider == null) return;

            // Again in case something switched a body part back on.
            foreach (var r in hidden) if (r != null && r.enabled) r.enabled = false;

            // Without leg roots, the mine stays where Begin placed it on the abdomen, and no strut
            // is ever shown.
            if (mine != null && !gone && rootBones.Count > 0)
            {
                Vector3 aloft = Vector3.zero;
                foreach (var b in rootBones) aloft += b.position;
                aloft /= rootBones.Count;
                mine.position = aloft;
                // With the spider: where it leans is where the mine leans.
                if (mineBody != null) mine.rotation = mineBody.rotation;
                // One strut per leg root, from the body's middle to where that root is now.
                for (int i = 0; i < struts.Count && i < rootBones.Count; i++)
                {
                    var rootP = aloft;
                    var toeP = rootBones[i].position;
                    var delta = toeP - rootP;
                    float length = delta.magnitude;
                    // A root sitting on the centre gets a zero scale instead of a rotation toward
                    // a zero vector.
                    if (length < 0.01f) { struts[i].localScale = Vector3.zero; continue; }
                    struts[i].position = (rootP + toeP) * 0.5f;
                    struts[i].rotation = Quaternion.FromToRotation(Vector3.up, delta);
                    // Wider than the leg rods.
                    struts[i].localScale = new Vector3(row.legWidth * 1.1f, length * 0.5f, row.legWidth * 1.1f);
                    if (!struts[i].gameObject.activeSelf) struts[i].gameObject.SetActive(true);
                }
            }

            // Its own pace: the agent's own movement, plus the row's extra share of it.
            if (gone || spider.isEnemyDead || spider.agent == null || !spider.agent.enabled
                || !spider.agent.isOnNavMesh || !spider.IsOwner || spider.inSpecialAnimation) return;

            var heading = spider.agent.velocity;
            // SpeedNow reports the boosted speed even when the extra push below is skipped.
            applied = heading.magnitude * row.speedTimes;
            // Move adds (speedTimes − 1) of the agent's velocity each second. For example, factor
            // 1.5 at 4 m/s adds 2 m/s, for 6 m/s in all. A factor of 1 or below never slows it.
            if (heading.sqrMagnitude > 0.01f && row.speedTimes > 1f)
                spider.agent.Move(heading * ((row.speedTimes - 1f) * Time.deltaTime));
        }
    }

    /// Swaps the ship's textures for pictures from the override folder, matched by texture
    /// name: every second until the ship is found, then every five seconds for one put back.
    internal static class ShipTextures
    {
        private static readonly string[] Slots = { "_BaseColorMap", "_MainTex" };
        private static readonly Dictionary<string, Texture2D> loaded = new Dictionary<string, Texture2D>();
        private static float nextLook;
        private static GameObject doneFor;

        /// What it did last.
        public static string Report = "not run";

        private static Texture2D Picture(Sheets.ShiptexturesRow row)
        {
            Texture2D t;
            // Failed loads are cached as null too, so a missing or unreadable file is tried only
            // once per session.
            if (loaded.TryGetValue(row.id, out t)) return t;
            var path = Path.Combine(Path.Combine(Content.DataDir, "override"), row.file);
            t = null;
            if (File.Exists(path))
            {
                // The 2×2 size is a placeholder. LoadImage resizes the texture to the image it
                // decodes.
                t = new Texture2D(2, 2, TextureFormat.RGBA32, true);
                if (ImageConversion.LoadImage(t, File.ReadAllBytes(path)))
                    t.name = "ChromeCompany_" + row.id;
                else
                {
                    UnityEngine.Object.Destroy(t);
                    t = null;
                }
            }
            loaded[row.id] = t;
            return t;
        }

        public static void Tick()
        {
            if (Time.unscaledTime < nextLook) return;
            // Quick until the ship is found; after that a slow look for one put back.
            nextLook = Time.unscaledTime + (doneFor == null ? 1f : 5f);

            var ship = GameObject.Find("Environment/HangarShip");
            if (ship == null) return;   // not somewhere with a ship

            int swapped = 0;
            try
            {
                foreach (var r in ship.GetComponentsInChildren<Renderer>(true))
                {
                    foreach (var m in r.sharedMaterials)
                    {
                        if (m == null) continue;
                        foreach (var slot in Slots)
                        {
                            if (!m.HasProperty(slot)) continue;
                            var have = m.GetTexture(slot);
                            // Textures already swapped in are skipped. Only a texture put back by
                            // the game gets swapped again.
                            if (have == null || have.name.StartsWith("ChromeCompany_")) continue;
                            foreach (var row in Sheets.Shiptextures.All)
                            {
                                if (have.name != row.texture) continue;
                                var t = Picture(row);
                                if (t == null) continue;
                                // The picture takes the wrap mode of the texture it replaces.
                                // Since pictures are cached, a shared picture ends with the last
                                // one's mode.
                                t.wrapMode = have.wrapMode;
                                m.SetTexture(slot, t);
                                swapped++;
                            }
                        }
                    }
                }
                // The report is rewritten only for a newly found ship or when something was
                // swapped. A quiet recheck keeps the last one.
                if (doneFor != ship || swapped > 0)
                    Report = swapped + " picture(s) swapped on the ship; files " + string.Join(", ", new System.Collections.Generic.List<string>(LoadedNames()).ToArray());
                if (swapped > 0) Plugin.Log.LogInfo("Ship textures: " + Report);
            }
            catch (Exception e)
            {
                Report = "failed: " + e.Message;
            }
            // The ship is recorded even after an exception, so the next look comes on the slow
            // five-second interval.
            doneFor = ship;
        }

        private static System.Collections.Generic.IEnumerable<string> LoadedNames()
        {
            foreach (var p in loaded) yield return p.Key + (p.Value != null ? "" : " (missing)");
        }
    }
}
