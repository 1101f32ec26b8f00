/*
 * Runs one outdoor hunting enemy as a plain object that outside code drives through Tick and
 * removes with Destroy. On the authority copy, Think moves a NavMeshAgent through the Arrive,
 * Wander, Chase and Kill states and sends the packed state, target, yaw and position every 0.1 s.
 * Other copies take these values in FromHost and ease their body towards them in Follow. State
 * changes only through Enter, which bumps a serial that copies compare so they replay each
 * transition. Every copy then animates, plays sounds and, in Mine, holds and kills its own local
 * player when that player is the target during Kill.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    /// <summary>
    /// The Cerberus mech. It hunts outside the facility: it patrols between
    /// the ship and the building entrances, and chases the nearest player it
    /// can see. A player crouching still, not too close, is not seen.
    ///
    /// When it reaches its target it takes the player down where they stand,
    /// and the local player watches the takedown through the victim's eyes.
    /// The host runs it; the other clients follow the host's state.
    /// </summary>
    internal class CerberusMech
    {
        /// <summary>
        /// The order is part of the network format: Packed puts the numeric value (Arrive 0, Wander
        /// 1, Chase 2, Kill 3) in its low 8 bits, and FromHost casts it back.
        /// </summary>
        public enum State { Arrive, Wander, Chase, Kill }

        /// <summary>The layer the body is put on.</summary>
        private const int EnemyLayer = 19;

        /// <summary>
        /// Every tuning value comes from this one sheet row, which is read again on each access.
        /// </summary>
        private static Sheets.CerberusRow Row { get { return Sheets.Cerberus.Mk2; } }

        /// <summary>
        /// The root of everything shown. On the authority copy the agent moves it; on other copies
        /// Follow moves it.
        /// </summary>
        private readonly GameObject body;
        /// <summary>
        /// This is created only on the authority copy. Elsewhere it stays null, so Go and Halt do
        /// nothing and Reachable returns its input unchanged.
        /// </summary>
        private readonly NavMeshAgent agent;
        /// <summary>
        /// This is null when the model could not be taken, and a plain cube is built instead.
        /// </summary>
        private readonly ViewModel view;
        /// <summary>
        /// The model's base bone. While standing, Tick keeps it level over the body's origin.
        /// </summary>
        private readonly Transform pin;
        /// <summary>
        /// This is read only in the constructor, to borrow the player's audio mixer group. Mine and
        /// StopPov look up the local player again each time.
        /// </summary>
        private readonly PlayerControllerB local;

        /// <summary>
        /// Fixed at construction. Tick uses it to choose between Think and Follow.
        /// </summary>
        public readonly bool Authority;
        private State state = State.Arrive;
        /// <summary>
        /// Counts Enter calls. Packed carries it masked to 15 bits so that clients can tell a new
        /// transition from a repeated packet.
        /// </summary>
        private int serial;

        private PlayerControllerB target;
        private float stateSince;
        /// <summary>
        /// These throttle the work: sight checks every 0.15 s, repathing every 0.2 s and network
        /// sends every 0.1 s. lastSeenAt is the last time the chase target was actually seen.
        /// </summary>
        private float nextLook, nextPath, nextSend, lastSeenAt;
        /// <summary>
        /// The horizontal distance left before the next footstep sound. It is refilled from the
        /// row's stepEvery.
        /// </summary>
        private float stepLeft;
        /// <summary>
        /// wanderTo is where a lost target was last seen. Wander walks there until wanderUntil
        /// before it goes back to the route.
        /// </summary>
        private Vector3 lastSeenPosition, wanderTo;
        private float wanderUntil;

        /// <summary>
        /// netPosition and netYaw hold the latest values from the host. lastPosition is last
        /// frame's body position, used to measure the shown speed.
        /// </summary>
        private Vector3 netPosition, lastPosition;
        private float netYaw;
        private float shownSpeed;
        /// <summary>
        /// The clip name last asked for. Play skips a request for the same clip, and clearing this
        /// forces a restart.
        /// </summary>
        private string playing;

        private readonly AudioSource loop;
        private AudioClip moveClip, chaseClip;
        /// <summary>
        /// Both dictionaries are keyed by playerClientId and refreshed at most every 0.2 s by
        /// Speeds.
        /// </summary>
        private readonly Dictionary<int, Vector3> lastPlayerAt = new Dictionary<int, Vector3>();
        private readonly Dictionary<int, float> playerSpeed = new Dictionary<int, float>();
        private float speedsAt;
        /// <summary>
        /// Set while this mech is scaring the local player, so the fear jump fires once per stretch
        /// of chase rather than every frame.
        /// </summary>
        private bool fearOn;

        /// <summary>
        /// These statics are shared by all instances and serve as readable status.
        /// </summary>
        public static string LastSight = "none";

        /// <summary>Players it has spotted since the game started.</summary>
        public static int Spotted;
        /// <summary>Takedowns finished since the game started.</summary>
        public static int Kills;
        /// <summary>Times a player crouching still was passed over.</summary>
        public static int HiddenPassed;

        // the patrol

        private List<Vector3> route;
        /// <summary>
        /// Kept parallel to route: an entry is added to each list only when its point lands on the
        /// NavMesh.
        /// </summary>
        private readonly List<string> routeNames = new List<string>();
        /// <summary>
        /// This only ever grows. The stop actually visited is routeAt modulo the route's length, so
        /// the patrol loops.
        /// </summary>
        private int routeAt;
        /// <summary>
        /// The routeAt value that legTo was computed for. Starting at -1 forces the first leg to be
        /// computed.
        /// </summary>
        private int legFor = -1;
        /// <summary>
        /// The start time of the current leg. Zero means no leg has started yet.
        /// </summary>
        private float legSince;
        /// <summary>
        /// The end of the pause at the last stop reached. Until then Wander halts and Tick may play
        /// the taunt.
        /// </summary>
        private float lookUntil;
        private Vector3 legTo;
        /// <summary>
        /// A scratch path that Reachable reuses, so each CalculatePath call overwrites it.
        /// </summary>
        private readonly NavMeshPath legPath = new NavMeshPath();
        public static int Checked;
        public static string LastCheck = "nothing yet";
        public static string RouteInfo = "none";
        /// <summary>
        /// While set, the authority copy halts, keeps resetting stateSince, and sends nothing.
        /// </summary>
        public static bool TestHold;

        // the takedown

        private GameObject anchor;
        /// <summary>
        /// The victim viewmodel built for the first-person takedown. It is null when it could not
        /// be loaded or lacked a clip or Head bone.
        /// </summary>
        private ViewModel pov;
        private Transform povHead;
        /// <summary>
        /// The Head bone's world rotation at the first frame of the takedown clip. PovCamera
        /// measures the head's turn against it.
        /// </summary>
        private Quaternion povHead0;
        private Camera povCam;
        /// <summary>
        /// The camera's local pose before the takedown, restored by StopPov and reapplied each held
        /// frame before the viewmodel advances.
        /// </summary>
        private Vector3 camPos0;
        private Quaternion camRot0;
        private bool povOn, dying;
        /// <summary>
        /// dying is true while the local player is held. dieAt is when that hold ends in death.
        /// </summary>
        private float dieAt;
        private Vector3 holdAt;
        /// <summary>
        /// Set once the local player has been killed in the current Kill. Enter clears it, so there
        /// is at most one death per Kill entry.
        /// </summary>
        private bool taken;
        public static int Taken;
        public static string PovInfo = "not started";
        public static string ArmsInfo = "-";
        public static string FactsLog = "";
        /// <summary>
        /// The same delegate instance is kept so that StopPov can unsubscribe it from
        /// onBeforeRender.
        /// </summary>
        private UnityEngine.Events.UnityAction povHook;
        private GameObject visor;
        private bool visorWasOn;
        private Transform mechHead;
        /// <summary>
        /// The camera's original near clip plane. StopPov restores it only if it is above zero.
        /// </summary>
        private float povNear;
        private int povArms;
        /// <summary>
        /// armFrames counts frames in which any victim mesh was in view, out of allFrames rendered
        /// during the takedown.
        /// </summary>
        private int armFrames, allFrames;
        private float nextFacts;

        /// <summary>
        /// Builds the body at a position. The caller says whether this copy runs the AI (authority)
        /// or only follows the host.
        /// </summary>
        public CerberusMech(PlayerControllerB local, Vector3 position, bool authority)
        {
            this.local = local;
            Authority = authority;
            body = new GameObject("ChromeCompany_Cerberus") { layer = EnemyLayer };
            body.transform.position = position;
            netPosition = lastPosition = position;
            // The row's scale is applied to the whole body, so the model, sound and light offsets
            // all scale with it.
            body.transform.localScale = Vector3.one * Row.scale;

            if (authority)
            {
                agent = body.AddComponent<NavMeshAgent>();
                agent.radius = 0.9f; agent.height = 2.6f;
                agent.angularSpeed = 540f; agent.acceleration = 60f;
                agent.stoppingDistance = 0.5f; agent.speed = Row.wanderSpeed;
                // With autoBraking off, the agent does not slow down near each destination. Warp
                // then puts it onto the NavMesh at the start point.
                agent.autoBraking = false;
                agent.Warp(position);
            }

            // The model is taken only when the director reports content is available. Any
            // exception is logged and falls through to the cube.
            try { view = CerberusDirector.Available ? Warm.Take(Row.viewmodel) : null; }
            catch (Exception e) { Plugin.Log.LogWarning("Cerberus model: " + e.Message); view = null; }

            if (view != null)
            {
                // The viewmodel is turned round to face the body's forward.
                view.Root.transform.SetParent(body.transform, false);
                view.Root.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                pin = view.Bone("base");
            }
            else
            {
                var g = GameObject.CreatePrimitive(PrimitiveType.Cube);
                // The cube's collider is removed, so it is visual only.
                UnityEngine.Object.Destroy(g.GetComponent<Collider>());
                g.transform.SetParent(body.transform, false);
                g.transform.localPosition = new Vector3(0f, 1.4f, 0f);
                g.transform.localScale = new Vector3(1.6f, 2.4f, 2.6f);
                g.GetComponent<Renderer>().material.color = new Color(0.12f, 0.13f, 0.15f);
            }

            var soundObj = new GameObject("sound");
            soundObj.transform.SetParent(body.transform, false);
            soundObj.transform.localPosition = Vector3.up * 1.5f;
            loop = soundObj.AddComponent<AudioSource>();
            // Full 3D sound with linear falloff: full volume within 4 m, silent past 70 m, and no
            // pitch shift from motion.
            loop.spatialBlend = 1f; loop.rolloffMode = AudioRolloffMode.Linear;
            loop.minDistance = 4f; loop.maxDistance = 70f;
            loop.loop = true; loop.dopplerLevel = 0f; loop.volume = 0.9f;
            if (local != null && local.movementAudio != null)
            {
                // Routing through the local player's mixer group puts the loop on that group's
                // volume and effects.
                loop.outputAudioMixerGroup = local.movementAudio.outputAudioMixerGroup;
            }
            var moves = Content.Clips(AssetOut(Row.sndMove));
            var chases = Content.Clips(AssetOut(Row.sndChase));
            // Only the first clip of each asset is used. A missing one leaves null, and Tick then
            // plays nothing for that state.
            moveClip = moves.Length > 0 ? moves[0] : null;
            chaseClip = chases.Length > 0 ? chases[0] : null;

            // The light is on the part that is the head, so it shines where
            // the mech looks. No head bone and it sits as a point off the
            // body.
            var lightObj = new GameObject("light");
            // The spot light follows the head bone's pose as it animates.
            var spotSocket = view != null ? view.Bone("head") : null;
            if (spotSocket != null)
            {
                lightObj.transform.SetParent(spotSocket, false);
                lightObj.transform.localPosition = Vector3.zero;
            }
            else
            {
                lightObj.transform.SetParent(body.transform, false);
                lightObj.transform.localPosition = new Vector3(0f, 2f, 0.8f);
            }
            var light = lightObj.AddComponent<Light>();
            light.type = LightType.Spot; light.color = new Color(1f, 0.12f, 0.08f);
            light.range = 12f;
            // The HDRP light data is where the brightness is set.
            lightObj.AddComponent<HDAdditionalLightData>().intensity = 500f;

            // The mech starts in Arrive, which plays the taunt and holds still for 3.5 s on the
            // host.
            Enter(State.Arrive);
        }

        /// <summary>The output name of an asset id, or the id itself.</summary>
        private static string AssetOut(string id)
        {
            // A linear search of the asset sheet. An unknown id comes back unchanged, so a raw
            // file name also works.
            foreach (var c in Sheets.Assets.All)
                if (c.id == id) return c.@out;
            return id;
        }

        // ---------------- animation ----------------

        private Sheets.AnimationsRow? Anim(string role)
        {
            // Returns the first animation row for this model and role, or null when the sheet has
            // none.
            foreach (var a in Sheets.Animations.All)
                if (a.viewmodel == Row.viewmodel && a.role == role) return a;
            return null;
        }

        /// <summary>
        /// Asks the model for the clip of a role with the given blend time. The name is recorded
        /// even when the model lacks the clip or is absent, so repeated requests cost nothing.
        /// </summary>
        private void Play(string role, float blend)
        {
            var a = Anim(role);
            if (a == null || playing == a.Value.clip) return;
            playing = a.Value.clip;
            if (view != null && view.HasClip(a.Value.clip))
                view.Play(a.Value.clip, a.Value.loop, a.Value.speed, blend);
        }

        /// <summary>
        /// The single way to change state. It stamps the time and bumps the serial, so clients
        /// replay this call, and it clears taken for the next Kill.
        /// </summary>
        private void Enter(State next)
        {
            state = next; stateSince = Time.time; serial++;
            taken = false;
            if (next == State.Arrive) Play("taunt", 0.2f);
            // Leaving Kill with an anchor puts the model back on the body and ends any takedown
            // view.
            if (next != State.Kill && anchor != null) Unsync();
            if (next == State.Kill)
            {
                // Clearing playing makes the attack restart even if the same clip is already
                // running.
                playing = null;
                Play("attack", 0.1f);
                Net.SoundAt(Position, Row.sndKill, 1f, 60f);
                Sync();
            }
            if (next == State.Chase) Net.SoundAt(Position, Row.sndAlert, 1f, 90f);
            // Zero forces the new state to be sent on this same host tick rather than up to 0.1 s
            // later.
            nextSend = 0f;
        }

        /// <summary>
        /// Pin the viewmodel to the victim for the takedown: an anchor at the
        /// victim's feet, turned to face the mech on the ground plane, carries
        /// the model at the takedown scale.
        /// </summary>
        private void Sync()
        {
            // Without a target, no anchor is made, and the model stays on the body.
            if (target == null) return;
            var v = target.transform.position;
            var away = Position - v; away.y = 0f;
            anchor = new GameObject("ChromeCompany_CerberusTakedown");
            anchor.transform.position = v;
            // The anchor faces the mech on the ground plane. Within 0.1 m (squared length 0.01)
            // that direction is unreliable, so the victim's own facing is used.
            anchor.transform.rotation = away.sqrMagnitude > 0.01f
                ? Quaternion.LookRotation(away) : target.transform.rotation;
            if (view != null)
            {
                view.Root.transform.SetParent(anchor.transform, false);
                view.Root.transform.localPosition = Vector3.zero;
                view.Root.transform.localRotation = Quaternion.identity;
                view.Root.transform.localScale = Vector3.one * Row.takedownScale;
            }
        }

        /// <summary>
        /// Undoes Sync. The model goes back under the body, turned 180 degrees, at unit local scale
        /// (the body already carries the row's scale).
        /// </summary>
        private void Unsync()
        {
            StopPov();
            if (view != null)
            {
                view.Root.transform.SetParent(body.transform, false);
                view.Root.transform.localPosition = Vector3.zero;
                view.Root.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                view.Root.transform.localScale = Vector3.one;
            }
            if (anchor != null) UnityEngine.Object.Destroy(anchor);
            anchor = null;
        }

        // ---------------- the chokehold, watched ----------------

        /// <summary>
        /// The takedown seen through the victim's eyes: a victim viewmodel
        /// plays its takedown clip on the anchor, and before each render the
        /// gameplay camera is put at its Head bone, turned with the head and
        /// pulled towards the mech's head by the row's look weight.
        /// </summary>
        private void StartPov(PlayerControllerB me)
        {
            // A second call does nothing. If loading fails below, povOn stays true, so the load is
            // not retried in this takedown.
            if (povOn || anchor == null) return;
            povOn = true;
            povCam = me.gameplayCamera;
            camPos0 = povCam.transform.localPosition;
            camRot0 = povCam.transform.localRotation;

            // The victim model is read from a file in the data folder and drawn on the camera's
            // layer, so the camera renders it.
            var path = Path.Combine(Content.DataDir, "viewmodel_" + Row.povViewmodel + ".ccvm");
            try
            {
                pov = File.Exists(path) ? ViewModel.Load(path,
                    povCam.gameObject.layer, (name, surface) => FirstPersonRig.BuildMaterial(name, surface, null), false) : null;
            }
            catch (Exception e) { Plugin.Log.LogWarning("Cerberus takedown view: " + e.Message); pov = null; }

            if (pov == null)
            {
                // Without the file, the player is still held and turned to face the anchor; only
                // the camera stays where it is.
                PovInfo = "no " + Row.povViewmodel + " content: held facing it instead";
                return;
            }
            pov.Root.transform.SetParent(anchor.transform, false);
            pov.Root.transform.localPosition = Vector3.zero;
            pov.Root.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);

            string clip = null;
            // Unlike Anim, this keeps the last matching row, not the first.
            foreach (var a in Sheets.Animations.All)
                if (a.viewmodel == Row.povViewmodel && a.role == "attack") clip = a.clip;
            if (clip == null || !pov.HasClip(clip))
            {
                PovInfo = "no takedown clip in " + Row.povViewmodel;
                pov.Destroy(); pov = null;
                return;
            }
            pov.Play(clip, false, 1f, 0f);
            // Advancing by zero poses the model at the clip's first frame, so the head rotation
            // read next is the starting pose.
            pov.Advance(0f);
            povHead = pov.Bone("Head");
            if (povHead == null)
            {
                PovInfo = "no Head bone";
                pov.Destroy(); pov = null;
                return;
            }
            povHead0 = povHead.rotation;

            // Keep the skinned meshes updating even when their bounds are off
            // screen.
            foreach (var r in pov.Root.GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                r.updateWhenOffscreen = true;
                r.enabled = true;
                povArms++;
            }

            povNear = povCam.nearClipPlane;
            // The near plane goes down to at most 0.03 m, so parts of the victim model right at
            // the eye are not clipped away.
            povCam.nearClipPlane = Mathf.Min(povNear, 0.03f);
            // The player's own first-person arms are hidden for the hold.
            if (me.thisPlayerModelArms != null) me.thisPlayerModelArms.enabled = false;
            // The visor is hidden while the view is held.
            visor = me.localVisor != null ? me.localVisor.gameObject : null;
            // Remembered so that StopPov turns the visor back on only if it was on before.
            visorWasOn = visor != null && visor.activeSelf;
            if (visor != null) visor.SetActive(false);

            // The eyes turn towards the mech's head bone.
            mechHead = view != null ? view.Bone("head") : null;

            povHook = new UnityEngine.Events.UnityAction(PovCamera);
            // PovCamera now runs before each render, after the viewmodel has been advanced in
            // Tick.
            UnityEngine.Application.onBeforeRender += povHook;
            PovInfo = "playing " + clip + " (" + pov.DurationOf(clip).ToString("0.0") + " s), visor hidden "
                + (visor != null && !visor.activeSelf) + ", eyes on its head " + (mechHead != null)
                + ", head " + (povHead.position.y - anchor.transform.position.y).ToString("0.00") + " m up at the start";
        }

        /// <summary>
        /// Puts the camera at the victim head each frame. look applies the head's turn since the
        /// clip started to the anchor's facing, so at the first frame the view faces straight
        /// towards the mech.
        /// </summary>
        private void PovCamera()
        {
            if (!povOn || pov == null || povHead == null || povCam == null || anchor == null) return;
            var look = povHead.rotation * Quaternion.Inverse(povHead0) * anchor.transform.rotation;
            // The eye sits 0.06 m up and 0.1 m forward of the head bone, in the head's own frame.
            var eye = povHead.position + look * new Vector3(0f, 0.06f, 0.1f);
            if (mechHead != null)
            {
                var toHead  = mechHead.position - eye;
                var hold = look * Vector3.up;
                if (toHead.sqrMagnitude > 0.01f && Row.takedownLook > 0.001f)
                {
                    // When the mech's head is almost straight above or below (within about 11
                    // degrees of the up axis), up makes a poor LookRotation hint, so forward is
                    // used instead.
                    if (Mathf.Abs(Vector3.Dot(toHead.normalized, hold)) > 0.98f) hold = look * Vector3.forward;
                    // takedownLook 0 keeps the head's own view, 1 stares straight at the mech, and
                    // 0.5 lands halfway between.
                    look = Quaternion.Slerp(look, Quaternion.LookRotation(toHead, hold), Mathf.Clamp01(Row.takedownLook));
                }
            }
            povCam.transform.rotation = look;
            povCam.transform.position = eye;

            // Count the frames in which any arm mesh is in the picture.
            int onScreen = 0, allArms = 0;
            foreach (var r in pov.Root.GetComponentsInChildren<SkinnedMeshRenderer>(false))
            {
                allArms++;
                var v = povCam.WorldToViewportPoint(r.bounds.center);
                if (v.z <= 0f) continue;
                // A 20% margin past each screen edge still counts as in view. A point behind the
                // camera (z at or below 0) never counts.
                if (v.x > -0.2f && v.x < 1.2f && v.y > -0.2f && v.y < 1.2f) onScreen++;
            }
            if (onScreen > 0) armFrames++;
            allFrames++;

            // The view in words: bone positions against the anchor, once
            // every 1.3 s, capped by size: this fires every live frame.
            if (Time.time >= nextFacts && FactsLog.Length < 2600)
            {
                nextFacts = Time.time + 1.3f;
                // Returns the first transform whose name contains the text, ignoring case, in
                // hierarchy order.
                Func<string, Transform> find = part =>
                {
                    foreach (var t in pov.Root.GetComponentsInChildren<Transform>(true))
                        if (t.name.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0) return t;
                    return null;
                };
                // Positions are given in anchor space: x right, y up, z towards the mech.
                Func<Vector3, string> off = w => anchor.transform.InverseTransformPoint(w).ToString("0.00");
                var foot = find("LeftFoot"); var toe = find("LeftToe");
                var lHand = find("LeftHand"); var rHand = find("RightHand");
                var hips = find("Hips");
                FactsLog += " || t+" + allFrames + "f: V head " + off(povHead.position)
                    + ", hips " + (hips != null ? off(hips.position) : "?")
                    + ", foot " + (foot != null ? off(foot.position) : "?")
                    + ", toe " + (toe != null ? off(toe.position) : "?")
                    + ", hands " + (lHand != null ? off(lHand.position) : "?") + " " + (rHand != null ? off(rHand.position) : "?")
                    + "; Cerberus head " + (mechHead != null ? off(mechHead.position) : "?")
                    + ", base " + (pin != null ? off(pin.position) : "?")
                    + "; V head looks " + anchor.transform.InverseTransformDirection(
                        povHead.rotation * Quaternion.Inverse(povHead0) * anchor.transform.forward).ToString("0.00")
                    + ", head bone axes fwd " + anchor.transform.InverseTransformDirection(povHead.forward).ToString("0.0")
                    + " up " + anchor.transform.InverseTransformDirection(povHead.up).ToString("0.0")
                    + " right " + anchor.transform.InverseTransformDirection(povHead.right).ToString("0.0")
                    + "; view looks " + anchor.transform.InverseTransformDirection(povCam.transform.forward).ToString("0.00");
            }

            // Records whether the camera's culling mask includes the victim model's layer, to show
            // why the arms may not appear.
            ArmsInfo = allArms + " arm mesh(es) on layer " + LayerMask.LayerToName(pov.Root.layer)
                + " (camera draws that layer " + ((povCam.cullingMask & (1 << pov.Root.layer)) != 0)
                + "), in the picture " + armFrames + " of " + allFrames + " frames, near clip " + povCam.nearClipPlane.ToString("0.00");
        }

        /// <summary>
        /// Ends the takedown view: unhooks the camera and restores its pose and near plane, the
        /// visor and the model. Arms come back only if the local player is still alive.
        /// </summary>
        private void StopPov()
        {
            if (!povOn) return;
            povOn = false;
            if (povHook != null) { UnityEngine.Application.onBeforeRender -= povHook; povHook = null; }
            if (povCam != null)
            {
                povCam.transform.localPosition = camPos0;
                povCam.transform.localRotation = camRot0;
                if (povNear > 0f) povCam.nearClipPlane = povNear;
            }
            var me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (me != null && me.thisPlayerModelArms != null && !me.isPlayerDead)
            {
                me.thisPlayerModelArms.enabled = true;
            }
            if (visor != null && visorWasOn) visor.SetActive(true);
            visor = null;
            if (pov != null)
            {
                pov.Destroy();
                pov = null;
            }
        }

        // ---------------- seeing ----------------

        private void Speeds()
        {
            // Samples positions at most every 0.2 s. For example, 0.5 m of ground movement over
            // 0.25 s gives 2 m/s.
            float dt = Time.time - speedsAt;
            if (dt < 0.2f) return;
            speedsAt = Time.time;
            foreach (var p in StartOfRound.Instance.allPlayerScripts)
            {
                // A player seen for the first time only gets a position here, so Sees reads their
                // speed as 0, which counts as still.
                if (p == null || !p.isPlayerControlled) continue;
                int id = (int)p.playerClientId;
                Vector3 prev;
                if (lastPlayerAt.TryGetValue(id, out prev))
                {
                    var d = p.transform.position - prev; d.y = 0f;
                    playerSpeed[id] = d.magnitude / dt;
                }
                lastPlayerAt[id] = p.transform.position;
            }
        }

        /// <summary>
        /// The checks run in order: inside the building or in the closed ship means unseen; within
        /// nearSense means always seen; crouching still beyond hiddenWithin means hidden; then
        /// range, the view cone on the ground plane and a line of sight from 2.2 m above the body.
        /// </summary>
        public bool Sees(PlayerControllerB p)
        {
            var round = StartOfRound.Instance;
            if (p == null || !p.isPlayerControlled || p.isPlayerDead) return false;
            if (p.isInsideFactory) return false;
            if (p.isInHangarShipRoom && round.hangarDoorsClosed) return false;
            var eye = Position + Vector3.up * 2.2f;
            var you = p.gameplayCamera != null ? p.gameplayCamera.transform.position : p.transform.position + Vector3.up * 1.5f;
            var dist = Vector3.Distance(Position, p.transform.position);
            if (dist <= Row.nearSense) return true;

            float sp;
            playerSpeed.TryGetValue((int)p.playerClientId, out sp);
            // HiddenPassed counts each passed-over check, not each player, because Wander runs
            // this every 0.15 s.
            if (p.isCrouching && sp < Row.stillSpeed && dist > Row.hiddenWithin) { HiddenPassed++; return false; }
            if (dist > Row.seeRange) return false;
            var to = you - eye; to.y = 0f;
            // The view angle is measured only horizontally against the body's facing, so height
            // differences do not affect it.
            if (Vector3.Angle(body.transform.forward, to) > Row.seeAngle) return false;
            return !Physics.Linecast(eye, you, round.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);
        }

        // ---------------- routes ----------------

        /// <summary>The smoothed ground speed it is shown moving at.</summary>
        public float ShownSpeed { get { return shownSpeed; } }

        /// <summary>
        /// A destination it can really walk to: the point itself when a full
        /// path reaches it, otherwise the nearer of the partial path's last
        /// corner and the outside AI nodes that a full path does reach.
        /// </summary>
        private Vector3 Reachable(Vector3 want)
        {
            // With no agent on the NavMesh, the wanted point is returned as is.
            if (agent == null || !agent.isOnNavMesh) return want;
            bool any = NavMesh.CalculatePath(Position, want, -1, legPath);
            if (any && legPath.status == NavMeshPathStatus.PathComplete) return want;

            var round = RoundManager.Instance;
            var best = want;
            float bestDist = float.MaxValue;
            // A partial path's last corner is the nearest the agent gets, and it sets the distance
            // to beat.
            if (any && legPath.status == NavMeshPathStatus.PathPartial && legPath.corners.Length > 0)
            {
                best = legPath.corners[legPath.corners.Length - 1];
                bestDist = Vector3.Distance(best, want);
            }
            if (round != null && round.outsideAINodes != null)
            {
                foreach (var n in round.outsideAINodes)
                {
                    if (n == null) continue;
                    float d = Vector3.Distance(n.transform.position, want);
                    if (d >= bestDist) continue;
                    // A node counts only if it lies within 4 m of the NavMesh and a complete path
                    // reaches that point. Distance is measured from the node itself, but the
                    // NavMesh point is returned.
                    NavMeshHit onNet; if (!NavMesh.SamplePosition(n.transform.position, out onNet, 4f, -1)) continue;
                    if (!NavMesh.CalculatePath(Position, onNet.position, -1, legPath)) continue;
                    if (legPath.status != NavMeshPathStatus.PathComplete) continue;
                    // For example, if the partial end is 8 m from the wanted point and a reachable
                    // node is 6 m from it, the node's NavMesh point wins.
                    bestDist = d; best = onNet.position;
                }
            }
            return best;
        }

        /// <summary>
        /// This runs once, the first time Wander needs the route. The ship comes first, then each
        /// building entrance sorted by id, with points snapped to the NavMesh.
        /// </summary>
        private void BuildRoute()
        {
            route = new List<Vector3>();
            var start = StartOfRound.Instance;
            Action<Vector3, string, float> add = (at, name, reach) =>
            {
                NavMeshHit hit;
                // Points with no NavMesh within reach are dropped from both lists together.
                if (!NavMesh.SamplePosition(at, out hit, reach, NavMesh.AllAreas)) return;
                route.Add(hit.position); routeNames.Add(name);
            };
            if (start != null && start.middleOfShipNode != null)
                add(start.middleOfShipNode.position, "the ship", 20f);
            var links = new List<EntranceTeleport>();
            foreach (var e in UnityEngine.Object.FindObjectsOfType<EntranceTeleport>())
                if (e != null && e.isEntranceToBuilding) links.Add(e);
            links.Sort((a, b) => a.entranceId.CompareTo(b.entranceId));
            foreach (var e in links)
                add(e.entrancePoint != null ? e.entrancePoint.position : e.transform.position,
                    e.entranceId == 0 ? "the main entrance" : "fire exit " + e.entranceId, 12f);
            RouteInfo = string.Join(", ", routeNames.ToArray());
            Plugin.Log.LogInfo("Cerberus patrol: " + RouteInfo);
        }

        /// <summary>
        /// The speed is updated on every call, but the destination is pushed at most every 0.2 s.
        /// Setting nextPath to 0 makes the next call path at once.
        /// </summary>
        private void Go(Vector3 to, float speed)
        {
            if (agent == null || !agent.enabled || !agent.isOnNavMesh) return;
            agent.isStopped = false;
            agent.speed = speed;
            if (Time.time >= nextPath)
            {
                nextPath = Time.time + 0.2f;
                agent.SetDestination(to);
            }
        }

        private void Halt()
        {
            if (agent != null && agent.enabled && agent.isOnNavMesh)
            {
                agent.isStopped = true;
                // Zeroing the velocity stops it on the spot instead of letting it slide.
                agent.velocity = Vector3.zero;
            }
        }

        /// <summary>Puts it at a point facing a yaw, wandering with no target.</summary>
        public void Stand(Vector3 at, float yaw)
        {
            // Sets the state to Wander directly, without Enter, so the serial, timers and sounds
            // are untouched.
            body.transform.position = at;
            body.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            netPosition = lastPosition = at; netYaw = yaw;
            target = null; state = State.Wander; playing = null;
        }

        // ---------------- the tick ----------------

        public void Tick()
        {
            float dt = Time.deltaTime;
            // The host decides where to go; other copies only chase the last host position.
            if (Authority) Think(); else Follow(dt);

            var moved = body.transform.position - lastPosition; moved.y = 0f;
            lastPosition = body.transform.position;
            // The measured ground speed is eased in at rate dt times 8. At 60 fps each frame moves
            // about 13% of the way.
            if (dt > 0f) shownSpeed = Mathf.Lerp(shownSpeed, moved.magnitude / dt, dt * 8f);
            // While pausing at a route stop, the host plays the taunt instead of idle.
            if (state == State.Wander && Authority && Time.time < lookUntil && shownSpeed < 0.4f)
            {
                Play("taunt", 0.25f);
            }
            else if (state == State.Wander || state == State.Chase)
            {
                // Above 1.6 times the wander speed it sprints, above 0.4 m/s it walks, and
                // otherwise it idles.
                Play(shownSpeed > Row.wanderSpeed * 1.6f ? "sprint" : shownSpeed > 0.4f ? "walk" : "idle", 0.2f);
            }

            AudioClip want = state == State.Chase ? chaseClip
                : (state == State.Wander && shownSpeed > 0.4f ? moveClip : null);
            // The loop restarts only when the wanted clip changes: the chase clip in Chase, the
            // move clip when wandering at over 0.4 m/s, and silence otherwise.
            if (loop.clip != want)
            {
                loop.Stop();
                loop.clip = want;
                if (want != null) loop.Play();
            }
            stepLeft -= moved.magnitude;
            // Footsteps follow the distance covered, one every stepEvery metres, and only while
            // the shown speed is over 0.4 m/s.
            if (stepLeft <= 0f && shownSpeed > 0.4f)
            {
                stepLeft = Row.stepEvery;
                Net.SoundAt(Position, Row.sndStep, 0.8f, 60f);
            }

            // Chokehold: catches the local player, on the host and on a client
            // both. Only the local player is ever taken down by this copy.
            Mine();

            if (view != null)
            {
                view.Advance(dt);
                // During the takedown the model stands off the anchor's front.
                if (anchor != null)
                    view.Root.transform.position = anchor.transform.position + anchor.transform.forward * Row.takedownBack;
                if (pin != null && anchor == null)
                {
                    // Standing: keep the base pin on the body, level with it.
                    var under = body.transform.InverseTransformPoint(pin.position);
                    // Only the horizontal offset is removed, so the base bone stays over the
                    // body's origin while the animation still moves it up and down.
                    view.Root.transform.localPosition -= new Vector3(under.x, 0f, under.z);
                }
            }
        }

        /// <summary>
        /// The host's state machine. It also refreshes player speeds for Sees and ends by sending
        /// the state.
        /// </summary>
        private void Think()
        {
            var round = StartOfRound.Instance;
            float now = Time.time;

            Speeds();

            if (TestHold) { Halt(); stateSince = now; return; }

            switch (state)
            {
                case State.Arrive:
                    Halt();
                    // Arrive holds still for 3.5 s, then starts the patrol.
                    if (now - stateSince > 3.5f) Enter(State.Wander);
                    break;

                case State.Wander:
                {
                    if (now >= nextLook)
                    {
                        nextLook = now + 0.15f;
                        PlayerControllerB spotted = null;
                        float best = float.MaxValue;
                        foreach (var p in round.allPlayerScripts)
                        {
                            if (!Sees(p)) continue;
                            float d = Vector3.Distance(Position, p.transform.position);
                            // Of all players it can see, the nearest becomes the target.
                            if (d < best) { best = d; spotted = p; }
                        }
                        if (spotted != null)
                        {
                            target = spotted;
                            lastSeenAt = now;
                            lastSeenPosition = spotted.transform.position;
                            Spotted++;
                            LastSight = "player " + spotted.playerClientId + " at " + best.ToString("0") + " m, crouching "
                                + spotted.isCrouching;
                            Enter(State.Chase);
                            // This break leaves the switch, so no route step is taken on the tick
                            // it spots someone.
                            break;
                        }
                    }
                    if (route == null) BuildRoute();
                    // A spot to investigate first, then the route: the ship
                    // and the entrances, each walked to as near as it can.
                    if (now < wanderUntil && Vector3.Distance(Position, wanderTo) > 3f) Go(wanderTo, Row.wanderSpeed);
                    else if (now < lookUntil) Halt();
                    else if (route.Count > 0)
                    {
                        int i = routeAt % route.Count;
                        if (legSince <= 0f) legSince = now;
                        // A new leg is computed once per stop, as the nearest reachable point to
                        // that stop, and it paths at once.
                        if (legFor != routeAt) { legFor = routeAt; legTo = Reachable(route[i]); nextPath = 0f; }
                        // A leg is done within 5 m of its goal, or given up on
                        // after 90 s without arriving.
                        if (Vector3.Distance(Position, legTo) < 5f || now - legSince > 90f)
                        {
                            Checked++;
                            // The reported distance is to the stop itself, not to the reachable
                            // point walked to.
                            LastCheck = routeNames[i] + " (" + Vector3.Distance(Position, route[i]).ToString("0")
                                + " m from it)" + (now - legSince > 90f ? " (given up on)" : "");
                            routeAt++; legSince = now;
                            // It stands and looks at each stop.
                            lookUntil = now + Row.checkFor;
                            Halt();
                        }
                        else Go(legTo, Row.wanderSpeed);
                    }
                    break;
                }

                case State.Chase:
                {
                    var t = target;
                    bool gone = t == null || t.isPlayerDead || !t.isPlayerControlled || t.isInsideFactory
                        || (t.isInHangarShipRoom && round.hangarDoorsClosed);
                    if (!gone && now >= nextLook)
                    {
                        nextLook = now + 0.15f;
                        if (Sees(t)) { lastSeenAt = now; lastSeenPosition = t.transform.position; }
                    }
                    // Unseen for loseAfter seconds, it goes to investigate the last seen spot for
                    // 10 s.
                    if (gone || now - lastSeenAt > Row.loseAfter)
                    {
                        wanderTo = lastSeenPosition; wanderUntil = now + 10f;
                        target = null;
                        Enter(State.Wander);
                        break;
                    }
                    // It heads for the target's live position, even while the target is unseen.
                    Go(t.transform.position, Row.chaseSpeed);
                    // The catch distance scales with the body. For example, killRange 2 at scale
                    // 1.5 catches within 3 m.
                    if (Vector3.Distance(Position, t.transform.position) <= Row.killRange * Row.scale)
                    {
                        Halt();
                        Enter(State.Kill);
                    }
                    break;
                }

                case State.Kill:
                    Halt();
                    if (target != null)
                    {
                        var face = target.transform.position - Position; face.y = 0f;
                        // Turns towards the victim on the ground plane at rate dt times 10 per
                        // frame.
                        if (face.sqrMagnitude > 0.01f) body.transform.rotation = Quaternion.Slerp(
                            body.transform.rotation, Quaternion.LookRotation(face), Time.deltaTime * 10f);
                    }
                    // The host stays in Kill 0.8 s past killTime, the length of the hold that Mine
                    // gives the victim.
                    if (now - stateSince > Row.killTime + 0.8f)
                    {
                        Kills++;
                        // Clearing wanderUntil skips investigating, so it goes straight back to
                        // the route.
                        target = null; wanderUntil = 0f;
                        Enter(State.Wander);
                    }
                    break;
            }

            if (now >= nextSend)
            {
                nextSend = now + 0.1f;
                Net.Send(Net.Kind.CerberusState, Packed, TargetId, Yaw, Position, default(Vector3));
            }
        }

        /// <summary>
        /// The state sits in bits 0 to 7 and the serial in bits 8 to 22. Chase with serial 5 packs
        /// to 2 | 5&lt;&lt;8 = 1282.
        /// </summary>
        public int Packed { get { return (int)state | ((serial & 0x7fff) << 8); } }
        public int TargetId { get { return target != null ? (int)target.playerClientId : -1; } }

        /// <summary>
        /// Applies a host packet. An out-of-range id or -1 clears the target.
        /// </summary>
        public void FromHost(int packed, int targetId, float yaw, Vector3 position)
        {
            netPosition = position; netYaw = yaw;
            var s = (State)(packed & 0xff);
            int hostSerial = (packed >> 8) & 0x7fff;
            var round = StartOfRound.Instance;
            target = targetId >= 0 && round != null && targetId < round.allPlayerScripts.Length
                ? round.allPlayerScripts[targetId] : null;
            // Setting the serial one below the host's lets Enter's increment land exactly on it,
            // so the copy runs the transition's effects once per host transition.
            if (hostSerial != serial) { serial = hostSerial - 1; Enter(s); }
        }

        private void Follow(float dt)
        {
            // Beyond 12 m it jumps to the host position, and otherwise eases in at rate dt times
            // 12. The yaw eases at dt times 10.
            if (Vector3.Distance(body.transform.position, netPosition) > 12f) body.transform.position = netPosition;
            body.transform.position = Vector3.Lerp(body.transform.position, netPosition, dt * 12f);
            body.transform.rotation = Quaternion.Slerp(body.transform.rotation, Quaternion.Euler(0f, netYaw, 0f), dt * 10f);
        }

        // ---------------- its state ----------------

        public GameObject Body { get { return body; } }
        public bool HasModel { get { return view != null; } }
        public Vector3 Position { get { return body.transform.position; } }
        public float Yaw { get { return body.transform.eulerAngles.y; } }
        public State Now { get { return state; } }
        public string Info
        {
            get
            {
                // A one-line status: the state, the clip, the shown speed and the target's id.
                return state + " " + (playing ?? "-") + ", speed " + shownSpeed.ToString("0.0") + (target != null ? ", after player " + target.playerClientId : "");
            }
        }

        /// <summary>
        /// Runs on every copy, but it acts only on this machine's local player. Other players are
        /// held and killed by their own copies.
        /// </summary>
        private void Mine()
        {
            var me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (me == null) return;

            // The scare runs while it is after you.
            bool scaring = target == me && (state == State.Chase || state == State.Kill) && !me.isPlayerDead;
            // The fear level jumps to full once, when the chase on this player begins, then rises
            // by chaseFear over time while it lasts.
            if (scaring)
            {
                if (!fearOn)
                {
                    fearOn = true;
                    me.JumpToFearLevel(1f, false);
                }
                me.IncreaseFearLevelOverTime(Row.chaseFear, 1f);
            }
            else fearOn = false;

            // This requires Kill with this player as target and no kill yet in this Kill entry.
            bool catching = scaring && state == State.Kill && !taken;
            if (catching)
            {
                if (!dying)
                {
                    dying = true;
                    dieAt = Time.time + Row.killTime;
                    // The victim is held where the takedown anchor is.
                    holdAt = anchor != null ? anchor.transform.position : me.transform.position;
                    if (HUDManager.Instance != null) HUDManager.Instance.ShakeCamera(ScreenShakeType.Long);
                    StartPov(me);
                }
                if (anchor != null) me.transform.rotation = anchor.transform.rotation;
                if (Vector3.Distance(me.transform.position, holdAt) > 0.15f) me.transform.position = holdAt;
                me.disableMoveInput = true;
                me.disableLookInput = true;
                if (povOn && pov != null)
                {
                    // The viewmodel is driven first and the camera after, late in
                    // the frame, from that result.
                    povCam.transform.localPosition = camPos0;
                    povCam.transform.localRotation = camRot0;
                    pov.Advance(Time.deltaTime);
                }
                // The hold lasts killTime from its start. Input is given back before the kill.
                if (Time.time >= dieAt)
                {
                    StopPov();
                    me.disableMoveInput = false;
                    me.disableLookInput = false;
                    dying = false;
                    taken = true;
                    Taken++;
                    if (HUDManager.Instance != null) HUDManager.Instance.ShakeCamera(ScreenShakeType.VeryStrong);
                    // The body is thrown 3 m/s away from the mech and 2 m/s upwards.
                    me.KillPlayer((me.transform.position - Position).normalized * 3f + Vector3.up * 2f,
                        true, CauseOfDeath.Mauling, 0, default(Vector3), false);
                }
            }
            else if (dying)
            {
                // If Kill ends early, or the player stops being the target, the hold is released
                // without a kill.
                StopPov();
                dying = false;
                me.disableMoveInput = false;
                me.disableLookInput = false;
            }
        }

        /// <summary>
        /// Gives back the local player's input if a hold is in progress, ends the takedown view,
        /// then destroys the anchor, the model and the body.
        /// </summary>
        public void Destroy()
        {
            var me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (dying && me != null) { me.disableMoveInput = false; me.disableLookInput = false; }
            StopPov();
            if (anchor != null) UnityEngine.Object.Destroy(anchor);
            if (view != null) view.Destroy();
            if (body != null) UnityEngine.Object.Destroy(body);
        }
    }
}
