/*
 * Runs one flying drone: Begin builds its model, glowing dot, trigger hitbox and speakers from a
 * data row, and each frame Update picks one of three paths. On the host, Think looks for moving
 * players outside the factory, keeps a standoff point beside the last seen one, and steps through
 * Watching, Charging and Firing, then rests. Steered replaces Think while Controlled is set. Both
 * move the drone with inertia and broadcast its state through Send at most every 0.1 s. On
 * clients, FromHost stores that state and Update eases towards it; Fall and Gone run the local
 * death and removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using HarmonyLib;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>One hunting drone, built from a data row (model, stats, sounds, hitbox).
    /// The host runs its behaviour and broadcasts its state; clients follow that state by
    /// interpolation.</summary>
    class Drone : MonoBehaviour
    {
        /// <summary>
        /// State values. Send packs one of them into the last decimal digit of its number, so all
        /// must stay between 0 and 9.
        /// </summary>
        public const int Roaming = 0, Watching = 1, Charging = 2, Firing = 3, Dead = 4;
        public DronesRow Row;
        public int Id;
        public int State;
        public float Health;

        /// <summary>
        /// True on the host: only then does the drone think, hold its health and send its state.
        /// </summary>
        bool authority;
        ViewModel view;
        AudioSource engine, sounds, alarm, charge, dying;
        /// <summary>
        /// Roaming target, valid only while hasWaypoint is set; it is cleared whenever a target is
        /// lost.
        /// </summary>
        Vector3 waypoint;
        /// <summary>
        /// Position of the target's feet at the last sighting or hit. The standoff point is built
        /// around it, so the drone holds it even when the player slips out of view.
        /// </summary>
        Vector3 lastSeenAt;
        bool hasWaypoint;
        PlayerControllerB target;
        // Where each player was at the last look, to tell still players from moving ones.
        readonly Dictionary<int, Vector3> wasAt = new Dictionary<int, Vector3>();
        /// <summary>
        /// Time of the previous look, used with wasAt to turn a distance moved into a speed.
        /// </summary>
        float lastLook = -100f;
        /// <summary>
        /// Count of finished bursts after which the drone picked a new spot around its target.
        /// </summary>
        public int Moves;
        /// <summary>
        /// Diagnostic counts, shared by every drone, of players skipped in a look for standing
        /// still, crouching out of range or being outside the view cone.
        /// </summary>
        public static int StillIgnored;
        public static int CrouchIgnored;
        public static int BehindIgnored;
        /// <summary>
        /// Timers in Time.time seconds: next look, next broadcast, last sighting, end of the
        /// current phase and next shot in a burst.
        /// </summary>
        float nextLook, nextSend, lastSeen = -100f, phaseEnd, nextShot;
        int shotsLeft;
        /// <summary>
        /// Bearing in degrees from the target to the drone's standoff point. NaN means no bearing
        /// has been picked since the target was last lost.
        /// </summary>
        float orbit = float.NaN;
        /// <summary>
        /// Keeps the alarm to one per engagement; it is reset only when the target is lost.
        /// </summary>
        bool alerted;
        /// <summary>
        /// Latest host broadcast, which a client eases towards in Update.
        /// </summary>
        Vector3 netAt, netAim;
        float netYaw;
        /// <summary>
        /// velocity is the smoothing state SmoothDamp uses on clients. flying is the host's current
        /// velocity, and lean is the current model tilt in degrees.
        /// </summary>
        Vector3 velocity, flying, lean;
        float restSince;
        /// <summary>Host only: the drone follows ControlVelocity and ControlYaw instead of
        /// its own fight.</summary>
        public bool Controlled;
        public Vector3 ControlVelocity;
        public float ControlYaw;
        /// <summary>
        /// restSince and restFor record when the last rest after a burst began and how long it
        /// lasts. Think uses them to declare arrival if the drone stays blocked.
        /// </summary>
        float restFor;

        /// <summary>
        /// Diagnostic text written by Dot for the most recent model given a dot. It is shared by
        /// every drone.
        /// </summary>
        public static string DotInfo = "none";

        /// <summary>Builds the drone out of a shared model.</summary>
        public bool Begin(int id, DronesRow row, bool authority)
        {
            // The host starts with full health. netAt starts at the spawn point so a client does
            // not slide in from the origin before its first broadcast.
            Id = id; Row = row; this.authority = authority;
            Health = row.health;
            netAt = transform.position;
            // A model that fails to load is logged and left null. The drone still works without a
            // model, and Lean and OnDestroy check for null.
            try { view = Drones.TakeModel(row); }
            catch (Exception e) { Plugin.Log.LogWarning("Drone model: " + e.Message); }
            if (view != null)
            {
                view.Root.SetActive(true);
                view.Root.transform.SetParent(transform, false);
                // The drone root faces -Z, so a display root authored facing +Z is turned around.
                view.Root.transform.localPosition = Vector3.zero;
                view.Root.transform.localRotation = Quaternion.Euler(0, 180, 0);
                view.Root.transform.localScale = Vector3.one * row.scale;
                // The model's first 40 clip names, for diagnostics.
                Drones.LastClips = string.Join(", ", view.ClipNames.Take(40).ToArray());
                // idleClip lists alternatives separated by '|'. The first one the model has is
                // looped; for "Idle|Hover" on a model with only Hover, Hover plays.
                foreach (string c in row.idleClip.Split('|'))
                    if (view.HasClip(c)) { view.Play(c, true, 1f, 0f); break; }
                try { Dot(view.Root.transform, row); }
                catch (Exception e) { Plugin.Log.LogWarning("Drone dot: " + e.Message); }
            }
            gameObject.layer = 19; // InteractableObject
            // A trigger sphere, so the drone can be hit without physically blocking anything.
            // DroneHitbox gets a link back to this drone.
            SphereCollider col = gameObject.AddComponent<SphereCollider>();
            col.radius = row.hitRadius;
            col.isTrigger = true;
            gameObject.AddComponent<DroneHitbox>().Owner = this;
            engine = Speaker("ChromeCompany_DroneHum", row.engineRange);
            engine.loop = true; engine.volume = row.engineVolume;
            // The hum replaces the linear falloff set by Speaker with a gentler curve: full volume
            // at the speaker, 45% at 80% of engineRange and silence at the edge.
            engine.rolloffMode = AudioRolloffMode.Custom;
            engine.SetCustomCurve(AudioSourceCurveType.CustomRolloff, new AnimationCurve(
                new Keyframe(0f, 1f), new Keyframe(0.4f, 0.8f), new Keyframe(0.8f, 0.45f), new Keyframe(1f, 0f)));
            AudioClip[] hum = Content.Clips(row.sndEngine);
            if (hum.Length > 0)
            {
                engine.clip = hum[0];
                // The hum starts at a random point within the first 80% of the clip, so several
                // drones started together are not heard in step.
                engine.time = UnityEngine.Random.Range(0f, hum[0].length * 0.8f);
                engine.Play();
            }
            sounds = Speaker("ChromeCompany_DroneGun", row.fireRange);
            alarm = Speaker("ChromeCompany_DroneAlarm", row.alertRange);
            charge = Speaker("ChromeCompany_DroneCharge", row.chargeRange);
            dying = Speaker("ChromeCompany_DroneDeath", row.deathRange);
            // Always reports success. A failed model or dot is only logged.
            return true;
        }

        /// <summary>Draws a small self-lit dot on the model's front face, and gives the listed
        /// indicator parts copies of the dot's material. The dot's place is computed from the
        /// model's real bounds, so a new file is measured rather than guessed at.</summary>
        static void Dot(Transform root, DronesRow row)
        {
            // Does nothing when the dot is turned off, or when the model already carries a dot, so
            // a model never gets two.
            if (row.dotSize <= 0f || root.Find("ChromeCompany_DroneDot") != null) return;
            Renderer[] renderers = root.GetComponentsInChildren<Renderer>(true);
            if (renderers.Length == 0) return;
            // False until the first corner starts the bounds. Starting from a default Bounds would
            // wrongly pull the origin into the box.
            bool first = false;
            Bounds b = new Bounds();
            foreach (Renderer r in renderers)
            {
                Bounds w = r.bounds;
                Vector3 c = w.center, e = w.extents;
                // Each of the 8 corners of a renderer's world box is carried into root space. The
                // result is a box aligned to the model's own axes, even when the model is rotated
                // or scaled.
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = root.InverseTransformPoint(c + new Vector3(
                        (i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                    if (!first) { b = new Bounds(corner, Vector3.zero); first = true; continue; }
                    b.Encapsulate(corner);
                }
            }
            GameObject dot = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            UnityEngine.Object.Destroy(dot.GetComponent<Collider>());
            dot.name = "ChromeCompany_DroneDot";
            dot.layer = renderers[0].gameObject.layer;
            dot.transform.SetParent(root, false);
            // dotSize is in world units, so it is divided by the root's scale. For example,
            // dotSize 0.1 under a root scaled 0.5 gives a local size of 0.2.
            float size = row.dotSize / Mathf.Max(0.001f, root.lossyScale.x);
            dot.transform.localScale = Vector3.one * size;
            // The dot sits at the box's horizontal centre, raised by dotUp (also in world units),
            // and is pushed a quarter of its size in from the minimum-Z face.
            dot.transform.localPosition = new Vector3(b.center.x,
                b.center.y + row.dotUp / Mathf.Max(0.001f, root.lossyScale.y), b.min.z + size * 0.25f);
            Color tint = new Color(row.dotR, row.dotG, row.dotB, 1f);
            // A copy of the model's first material with its textures cleared, tinted and self-lit.
            Material m = new Material(renderers[0].sharedMaterial);
            m.name = "ChromeCompany_DroneDot";
            // The named texture slots are cleared, if the shader has them, so only the flat tint
            // shows.
            foreach (string t in new string[] { "_BaseColorMap", "_MainTex", "_NormalMap", "_MaskMap", "_EmissiveColorMap" })
                if (m.HasProperty(t)) m.SetTexture(t, null);
            if (m.HasProperty("_BaseColor")) m.SetColor("_BaseColor", tint);
            m.color = tint;
            if (m.HasProperty("_EmissiveColor")) m.SetColor("_EmissiveColor", tint * row.dotGlow);
            MeshRenderer mr = dot.GetComponent<MeshRenderer>();
            mr.sharedMaterial = m;
            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            // diodeParts is a '|'-separated list of renderer names, or "-" for none. Wrapping both
            // sides in '|' matches whole names only, so "Led" does not match "Led2". Each material
            // slot of a matching part gets its own copy, glowing at diodeGlow instead of dotGlow.
            if (row.diodeParts != "-") foreach (Renderer r in renderers)
                if (("|" + row.diodeParts + "|").IndexOf("|" + r.name + "|", StringComparison.Ordinal) >= 0)
                {
                    Material[] ms = new Material[r.sharedMaterials.Length];
                    for (int j = 0; j < ms.Length; j++)
                    { ms[j] = new Material(m); ms[j].name = "ChromeCompany_DroneDiode";
                        if (ms[j].HasProperty("_EmissiveColor")) ms[j].SetColor("_EmissiveColor", tint * row.diodeGlow); }
                    r.sharedMaterials = ms;
                }
            // For each part the text gives its vertex count (-1 without a mesh), size and centre
            // in root space, and each material's strongest emissive channel and whether it has an
            // emissive map.
            DotInfo = "on the front face at " + dot.transform.localPosition.ToString("0.00")
                + " of a model " + b.size.ToString("0.00") + " (local units); parts: "
                + string.Join(", ", renderers.Where(r => r.gameObject != dot).Select(r =>
                    r.name + " " + ((r is SkinnedMeshRenderer s && s.sharedMesh != null) ? s.sharedMesh.vertexCount
                        : (r.GetComponent<MeshFilter>() != null && r.GetComponent<MeshFilter>().sharedMesh != null
                            ? r.GetComponent<MeshFilter>().sharedMesh.vertexCount : -1)) + "v "
                    + root.InverseTransformVector(r.bounds.size).ToString("0.00") + " at "
                    + root.InverseTransformPoint(r.bounds.center).ToString("0.00") + "["
                    + string.Join("/", r.sharedMaterials.Where(x => x != null).Select(x => x.name
                        + (x.HasProperty("_EmissiveColor") ? " e" + x.GetColor("_EmissiveColor").maxColorComponent.ToString("0.0") : "")
                        + (x.HasProperty("_EmissiveColorMap") && x.GetTexture("_EmissiveColorMap") != null ? " emap" : "")).ToArray()) + "]").ToArray());
        }

        /// <summary>
        /// Creates a child object carrying the speaker, so the sound follows the drone. It is set
        /// up by the static overload. With Row.muffled, OccludeAudio is added; if that fails, it is
        /// logged and the speaker is still returned.
        /// </summary>
        AudioSource Speaker(string name, float reach)
        {
            GameObject o = new GameObject(name);
            o.transform.SetParent(transform, false);
            AudioSource s = o.AddComponent<AudioSource>();
            Speaker(s, reach);
            if (Row.muffled) try
                {
                    o.AddComponent<OccludeAudio>();
                }
                catch (Exception e) { Plugin.Log.LogWarning("Drone muffling: " + e.Message); }
            return s;
        }

        /// <summary>
        /// Fully 3D sound that falls off linearly from 4 m to reach. Doppler is off.
        /// </summary>
        static void Speaker(AudioSource s, float reach)
        {
            s.playOnAwake = false;
            s.spatialBlend = 1f;
            s.rolloffMode = AudioRolloffMode.Linear;
            s.minDistance = 4f;
            s.maxDistance = reach;
            s.dopplerLevel = 0f;
            // Routed through the same mixer group as the local player's movement audio.
            var me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (me != null && me.movementAudio != null)
                s.outputAudioMixerGroup = me.movementAudio.outputAudioMixerGroup;
        }

        /// <summary>
        /// Plays a random clip of the asset. The charge and death sounds use their own speakers
        /// when these exist, so they carry over charge and death range; everything else goes
        /// through the gun speaker.
        /// </summary>
        void Play(string asset, float volume)
        {
            AudioClip[] clips = Content.Clips(asset);
            AudioSource s = asset == Row.sndCharge && charge != null ? charge
                : asset == Row.sndDeath && dying != null ? dying : sounds;
            if (clips.Length > 0 && s != null) s.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
        }

        /// <summary>The firing sound on its own, so a drone can be heard shooting without
        /// running its aim logic.</summary>
        public void FireSound() { Play(Row.sndFire, Row.fireVolume); }

        /// <summary>
        /// The alert sound uses its own speaker, so it carries over alertRange.
        /// </summary>
        void Alarm()
        {
            AudioClip[] clips = Content.Clips(Row.sndAlert);
            if (clips.Length > 0 && alarm != null) alarm.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], Row.alertVolume);
        }

        /// <summary>
        /// About 0.3 m below and 0.6 m in front of the drone's centre. Shots and their broadcast
        /// start here.
        /// </summary>
        Vector3 Muzzle { get { return transform.position - Vector3.up * 0.3f + transform.forward * 0.6f; } }

        /// <summary>Damage taken by the drone. The host owns the health.</summary>
        public bool TakeHit(int force, PlayerControllerB by)
        {
            // A dead drone ignores hits and returns false.
            if (State == Dead) return false;
            // A client only forwards the hit to the host and returns true. Its own copy of Health
            // stays unchanged.
            if (!authority) { Net.Send(Net.Kind.DroneHit, Id, force, 0f, Vector3.zero, Vector3.zero); return true; }
            Drones.Hurt++;
            Health -= force;
            // The attacker, if still outside and alive, becomes the target.
            if (by != null && !by.isInsideFactory && !by.isPlayerDead)
            {
                target = by; lastSeen = Time.time; lastSeenAt = by.transform.position;
                // A roaming drone switches to Watching after 0.4 s instead of the 0.8 s Think uses
                // for a sighting, so it reacts faster to being shot.
                if (State == Roaming) { State = Watching; phaseEnd = Time.time + 0.4f; }
            }
            if (Health <= 0f)
            {
                State = Dead;
                Drones.Downed++;
                Bounty.HostPay("ArasakaGriffin");
                // Death is decided only here on the host: it broadcasts the fall position and
                // tells Drones.
                Net.Send(Net.Kind.DroneDown, Id, 0, 0f, transform.position, Vector3.zero);
                Drones.Died(Id, transform.position);
            }
            return true;
        }

        /// <summary>Local death sequence, run on each client.</summary>
        public void Fall()
        {
            // Setting Dead first stops Update from moving the drone and keeps TakeHit from
            // counting further hits.
            State = Dead;
            if (engine != null) engine.Stop();
            Play(Row.sndDeath, 1f);
            try
            {
                // The game's own explosion effect, with no kill or damage range.
                Landmine.SpawnExplosion(transform.position, true, 0f, 0f, 0, 0f, null, false);
            }
            catch (Exception) { }
            // Colliders are disabled and the layer reset so the wreck can no longer be hit. The 40
            // kg rigidbody then drops and spins it.
            foreach (Collider c in GetComponents<Collider>()) c.enabled = false;
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.mass = 40f;
            rb.angularVelocity = UnityEngine.Random.insideUnitSphere * 3f;
            gameObject.layer = 0;
            // The wreck is removed after 6 s. OnDestroy then gives the model back.
            StartCoroutine(Gone(6f));
        }

        System.Collections.IEnumerator Gone(float after)
        {
            yield return new WaitForSeconds(after);
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            // The model goes back to Drones only if it still exists, so a root destroyed with the
            // drone is not handed back.
            if (view != null && view.Root != null) Drones.GiveBack(Row, view);
            view = null;
        }

        /// <summary>Client: apply the host's broadcast.</summary>
        public void FromHost(int state, float yaw, Vector3 at, Vector3 aim)
        {
            // Sounds play on state changes only, so repeated broadcasts of the same state do not
            // replay them: the charge sound on entering Charging and the alarm on leaving Roaming.
            if (state == Charging && State != Charging) Play(Row.sndCharge, Row.chargeVolume);
            if (state != Roaming && State == Roaming) Alarm();
            State = state; netYaw = yaw; netAt = at; netAim = aim;
        }

        void Update()
        {
            // The model animates even after death, while the wreck falls.
            if (view != null) view.Advance(Time.deltaTime);
            if (State == Dead) return;
            if (authority)
            {
                if (Controlled) Steered();
                else Think();
                return;
            }
            // A client moves towards the host's position over about 0.3 s and turns towards its
            // heading. It tilts from its smoothed velocity, so clients lean the same way as the
            // host.
            transform.position = Vector3.SmoothDamp(transform.position, netAt, ref velocity, 0.3f);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, netYaw, 0), 4f * Time.deltaTime);
            Lean(velocity);
        }

        public Vector3 MuzzlePoint { get { return Muzzle; } }

        /// <summary>Host only: flies towards the controlled velocity and heading, stopping at
        /// walls and staying above the ground.</summary>
        void Steered()
        {
            StartOfRound s = StartOfRound.Instance;
            if (s == null) return;
            // Acceleration is at least 4 m/s², and twice the row's accel, so steering responds
            // quicker than the fight.
            flying = Vector3.MoveTowards(flying, ControlVelocity, Mathf.Max(4f, Row.accel * 2f) * Time.deltaTime);
            Vector3 delta = flying * Time.deltaTime;
            // The 0.9 m sphere is cast one step plus 0.4 m ahead. On a hit the drone stops dead
            // instead of sliding along the wall.
            if (delta.sqrMagnitude > 0.000001f && Physics.SphereCast(transform.position, 0.9f,
                flying.normalized, out RaycastHit wall, delta.magnitude + 0.4f, s.collidersAndRoomMask, QueryTriggerInteraction.Ignore))
            { flying = Vector3.zero; delta = Vector3.zero; }
            Vector3 at = transform.position + delta;
            // The ground is sought from 40 m above over 120 m, so floors up to 80 m below are
            // found. The drone is snapped to at least 1.5 m above it.
            if (Physics.Raycast(at + Vector3.up * 40f, Vector3.down, out RaycastHit floor, 120f, s.collidersAndRoomMask, QueryTriggerInteraction.Ignore)
                && at.y < floor.point.y + 1.5f) at.y = floor.point.y + 1.5f;
            transform.position = at;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, ControlYaw, 0f), 8f * Time.deltaTime);
            Lean(flying);
            if (Time.time >= nextSend) Send();
        }

        /// <summary>
        /// Tilts the model forward with forward speed and sideways against lateral speed, up to
        /// Row.tilt degrees at chaseSpeed. With chaseSpeed 10 and tilt 20, a forward speed of 5
        /// gives a 10° pitch. Yaw stays at 180 to keep the model turned around.
        /// </summary>
        void Lean(Vector3 worldVelocity)
        {
            if (view == null || view.Root == null) return;
            Vector3 local = transform.InverseTransformDirection(worldVelocity);
            float speed = Mathf.Max(0.1f, Row.chaseSpeed);
            Vector3 want = new Vector3(Mathf.Clamp(local.z / speed, -1f, 1f) * Row.tilt, 0f, -Mathf.Clamp(local.x / speed, -1f, 1f) * Row.tilt);
            lean = Vector3.Lerp(lean, want, 3f * Time.deltaTime);
            view.Root.transform.localRotation = Quaternion.Euler(lean.x, 180f, lean.z);
        }

        void Think()
        {
            StartOfRound s = StartOfRound.Instance;
            if (s == null) return;
            float now = Time.time;
            // Players are checked four times a second. Between looks the drone keeps flying on its
            // previous decision.
            if (now >= nextLook)
            {
                nextLook = now + 0.25f;
                PlayerControllerB seen = null;
                float best = Row.sightRange;
                // At least 0.05 s, so a very short interval cannot blow up the speed estimate.
                float span = Mathf.Max(0.05f, now - lastLook);
                lastLook = now;
                foreach (PlayerControllerB p in s.allPlayerScripts)
                {
                    if (p == null || !p.isPlayerControlled || p.isPlayerDead || p.isInsideFactory) continue;
                    int pid = (int)p.playerClientId;
                    Vector3 lastAt;
                    // Only players moving faster than the still speed are noticed.
                    bool curious = wasAt.TryGetValue(pid, out lastAt)
                        && Vector3.Distance(lastAt, p.transform.position) / span > Row.stillSpeed;
                    wasAt[pid] = p.transform.position;
                    if (!curious) { StillIgnored++; continue; }
                    Vector3 at = p.gameplayCamera.transform.position;
                    float d = Vector3.Distance(at, transform.position);
                    // Crouching players are seen only within crouchSightRange.
                    if (p.isCrouching && d >= Row.crouchSightRange) { CrouchIgnored++; continue; }
                    Vector3 to = at - transform.position; to.y = 0;
                    Vector3 ahead = transform.forward; ahead.y = 0;
                    // Compared on the flat: with sightAngle 120, anyone more than 60° off the
                    // drone's heading is skipped. A player almost straight above or below skips
                    // the test.
                    if (to.sqrMagnitude > 0.01f && ahead.sqrMagnitude > 0.01f
                        && Vector3.Angle(ahead, to) > Row.sightAngle * 0.5f) { BehindIgnored++; continue; }
                    // best starts at sightRange, so the nearest player in range with a clear line
                    // of sight wins.
                    if (d < best && Clear(transform.position, at)) { best = d; seen = p; }
                }
                if (seen != null)
                {
                    if (target == null && !alerted) { alerted = true; Alarm(); }
                    target = seen; lastSeen = now;
                    lastSeenAt = seen.transform.position;
                }
                else if (target != null && (now - lastSeen > Row.loseAfter || target.isPlayerDead || target.isInsideFactory))
                {
                    target = null; alerted = false; State = Roaming; hasWaypoint = false; orbit = float.NaN;
                }
            }
            Vector3 dest;
            float speedNow;
            if (target != null)
            {
                // A new target puts a roaming drone on watch for 0.8 s before it may charge.
                if (State == Roaming) { State = Watching; phaseEnd = now + 0.8f; }
                Vector3 back = transform.position - target.transform.position; back.y = 0;
                if (back.sqrMagnitude < 0.01f) back = Vector3.forward;
                // The first bearing is the drone's current direction from the target, so it holds
                // position on that side.
                if (float.IsNaN(orbit)) orbit = Quaternion.LookRotation(back).eulerAngles.y;
                Vector3 standoff = Quaternion.Euler(0, orbit, 0) * Vector3.forward;
                // The standoff point is engageDistance away from the last seen position along the
                // bearing, raised by engageHeight.
                dest = lastSeenAt + standoff * Row.engageDistance + Vector3.up * Row.engageHeight;
                // While charging and firing the drone slows to a quarter of cruise speed, so it
                // hovers while shooting.
                speedNow = (State == Charging || State == Firing) ? Row.cruiseSpeed * 0.25f : Row.chaseSpeed;
                bool seesPlayer = now - lastSeen < 0.6f;
                // Close to its spot, or resting long enough that a blocked approach cannot stall it.
                bool arrived = Vector3.Distance(transform.position, dest) < 3f || now - restSince > restFor + 3f;
                // Charging needs a sighting within the last 0.6 s and arrival at the spot. The
                // charge sound plays and the state is sent at once, without waiting for the next
                // timed send.
                if (State == Watching && now >= phaseEnd && seesPlayer && arrived)
                { State = Charging; phaseEnd = now + Row.chargeTime; Play(Row.sndCharge, Row.chargeVolume); Send(); }
                else if (State == Charging && now >= phaseEnd)
                { State = Firing; shotsLeft = Row.burst; nextShot = now; Send(); }
                else if (State == Firing && now >= nextShot)
                {
                    // The count is tested before it drops: with burst 3, shots fire at 3, 2 and 1,
                    // and the fourth pass starts the rest.
                    if (shotsLeft-- > 0) { nextShot = now + Row.shotGap; ShootAt(target); }
                    else
                    {
                        // After a burst, the drone watches for a random time, then shifts its
                        // bearing by a random amount to either side. It flies to the new spot
                        // before charging again.
                        restFor = UnityEngine.Random.Range(Row.burstRestMin, Row.burstRestMax);
                        State = Watching; phaseEnd = now + restFor; restSince = now; Moves++;
                        orbit += UnityEngine.Random.Range(Row.moveMin, Row.moveMax) * (UnityEngine.Random.value < 0.5f ? -1f : 1f);
                        Send();
                    }
                }
                // Faces the player.
                Vector3 to = target.gameplayCamera.transform.position - transform.position; to.y = 0;
                if (to.sqrMagnitude > 0.01f)
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(to), 3 * Time.deltaTime);
            }
            else
            {
                // A new random outside AI node is picked on first use and each time the drone
                // comes within 3 m of its waypoint horizontally. cruiseHeight is added above the
                // node.
                if (!hasWaypoint || Vector3.Distance(Flat(transform.position), Flat(waypoint)) < 3f)
                {
                    GameObject[] nodes = RoundManager.Instance != null ? RoundManager.Instance.outsideAINodes : null;
                    if (nodes != null && nodes.Length > 0)
                    {
                        GameObject n = nodes[UnityEngine.Random.Range(0, nodes.Length)];
                        if (n != null) { waypoint = n.transform.position + Vector3.up * Row.cruiseHeight; hasWaypoint = true; }
                    }
                }
                dest = hasWaypoint ? waypoint : transform.position;
                speedNow = Row.cruiseSpeed;
                Vector3 to = dest - transform.position; to.y = 0;
                if (to.sqrMagnitude > 1f)
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(to), 2 * Time.deltaTime);
            }
            // Travel with inertia: the velocity is only pushed towards the wanted one.
            Vector3 gap = dest - transform.position;
            float dist = gap.magnitude;
            // Speed is capped at 90% of the remaining distance, so the drone slows as it nears the
            // spot. For example, 2 m away at speedNow 8 asks for 1.8 m/s.
            Vector3 want = dist > 0.05f ? gap / dist * Mathf.Min(speedNow, dist * 0.9f) : Vector3.zero;
            flying = Vector3.MoveTowards(flying, want, Row.accel * Time.deltaTime);
            Vector3 delta = flying * Time.deltaTime;
            // An obstacle ahead slows the drone and lifts it over.
            if (delta.sqrMagnitude > 0.000001f && Physics.SphereCast(transform.position, 1.2f, flying.normalized,
                out RaycastHit _, 4f, s.collidersAndRoomMask, QueryTriggerInteraction.Ignore))
            { flying = flying * 0.9f + Vector3.up * Row.accel * Time.deltaTime * 2f; delta = flying * Time.deltaTime; }
            Vector3 nextAt = transform.position + delta;
            // Eases back up to the minimum clearance above the ground.
            if (Physics.Raycast(nextAt + Vector3.up * 40f, Vector3.down, out RaycastHit down,
                120f, s.collidersAndRoomMask, QueryTriggerInteraction.Ignore)
                && nextAt.y < down.point.y + Row.minClearance)
                nextAt.y = Mathf.MoveTowards(nextAt.y, down.point.y + Row.minClearance, speedNow * 1.5f * Time.deltaTime);
            transform.position = nextAt;
            Lean(flying);
            if (now >= nextSend) Send();
        }

        /// <summary>
        /// The second number packs the row's index and the state as index*10+state; for example,
        /// row 2 firing sends 23. The aim is the target's camera, or zero with no target.
        /// </summary>
        void Send()
        {
            nextSend = Time.time + 0.1f;
            Vector3 aimAt = target != null ? target.gameplayCamera.transform.position : Vector3.zero;
            Net.Send(Net.Kind.DroneState, Id, Drones.IndexOf(Row) * 10 + State, transform.eulerAngles.y, transform.position, aimAt);
        }

        void ShootAt(PlayerControllerB p)
        {
            Vector3 from = Muzzle;
            Vector3 to = p.transform.position + Vector3.up * 1.4f;
            // A hit needs both the roll under hitChance and a clear line to chest height, 1.4 m
            // above the feet. A blocked shot always misses.
            bool hit = UnityEngine.Random.value < Row.hitChance && Clear(from, to);
            Quaternion off = Quaternion.Euler(UnityEngine.Random.Range(-Row.spread, Row.spread),
                UnityEngine.Random.Range(-Row.spread, Row.spread), 0);
            // The spread turns the shot up to Row.spread degrees in pitch and yaw. It shapes only
            // misses, since a hit ends exactly at the target.
            Vector3 dir = off * (to - from).normalized;
            Vector3 far = hit ? to : from + dir * 90f;
            // A miss ends at the first surface within 90 m, or 90 m out if nothing is struck.
            if (!hit && Physics.Raycast(from, dir, out RaycastHit block, 90f, StartOfRound.Instance.collidersAndRoomMask, QueryTriggerInteraction.Ignore)) far = block.point;
            int targetId = hit ? (int)p.playerClientId : -1;
            // The shot is broadcast with the target's client id, or -1 for a miss. Drones.Shot is
            // also called directly, since the host handles it too.
            Net.Send(Net.Kind.DroneShot, Id, targetId, 0f, from, far);
            Drones.Shot(Id, targetId, from, far);
        }

        /// <summary>
        /// True when no room or collider geometry lies between the points; triggers do not block.
        /// </summary>
        static bool Clear(Vector3 a, Vector3 b)
        {
            return !Physics.Linecast(a, b, StartOfRound.Instance.collidersAndRoomMask, QueryTriggerInteraction.Ignore);
        }

        static Vector3 Flat(Vector3 v) { v.y = 0; return v; }
    }
}
