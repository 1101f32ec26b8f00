/*
 * Lets the local player steer a turret, drone, Old Bird or Seeker for a limited time, and carries
 * that steering over to the host. Begin saves the camera's parent and pose, moves the camera under
 * a pivot at the machine's eye and locks the player's own input. Each frame, Tick reads input and
 * LateTick places the pivot again after the camera has moved; End puts everything back. A turret
 * fires locally through Bullet, while every other kind packs its input in Send and hands it to
 * FromNet on the host, where HostTick drives the machine until a stop flag or 1.5 s of silence
 * calls Release. Harmony prefixes switch off a held enemy's own AI, its searching and the spider's
 * Update, and one prefix logs kills of the controlling player.
 */
using System.Collections.Generic;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // Taking control of a machine: the player looks through the machine's eye, moves it and fires with [LMB] for a limited time.
    // A turret is driven locally (switched off through its own ToggleTurretServerRpc while held). Drones, the Old Bird and the Seeker
    // are steered by the host from the controller's messages; while held, the host skips the enemy's own AI (the patches at the bottom).
    internal static class TakeControl
    {
        /// <summary>
        /// None is 0 and the other kinds are 1 to 4, so every kind fits in the three low bits that
        /// Send packs into flags and FromNet reads back with flags &amp; 7.
        /// </summary>
        public enum What { None, Turret, Drone, OldBird, Seeker }

        // The layers a shot can hit.
        private const int HitMask = 1084754248;

        // The machine being held: what it is, which one, and the row that governs it.
        private static What what = What.None;
        /// <summary>
        /// Cast according to what: to Turret, Drone, RadMechAI or SandSpiderAI. Bullet also
        /// compares it with enemy.mainScript so that a round skips the held machine.
        /// </summary>
        private static Component target;
        /// <summary>
        /// Fixed once in Begin through IdOf and sent with every message to the host; it is -1 when
        /// a non-drone target has no network object.
        /// </summary>
        private static int targetId;
        /// <summary>
        /// Set from RowFor in Begin and read every frame for look speed, pitch limit, movement,
        /// fire rate, range, damage and screen style.
        /// </summary>
        private static TakecontrolRow row;

        // The pacing, the player holding the controls, the eyes and the screen, and what has to be put back the way it was.
        private static PlayerControllerB me;
        /// <summary>
        /// Time.time plus Deck.controlTime at Begin. The label rounds the time left up, so 2.3 s
        /// left shows as 3s.
        /// </summary>
        private static float endsAt;
        /// <summary>
        /// Every Send moves this 0.08 s ahead, so apart from the start and stop messages Tick sends
        /// at most once every 0.08 s.
        /// </summary>
        private static float nextSend;
        /// <summary>
        /// Begin resets this to 0 so that the first held fire shoots at once. After that,
        /// TurretTick moves it forward by row.fireEvery for each shot.
        /// </summary>
        private static float nextFire;
        /// <summary>
        /// In degrees. Yaw keeps adding the mouse movement without wrapping; pitch is clamped to
        /// plus or minus row.pitchMax. The pivot uses Euler(pitch, yaw, 0), so a positive pitch
        /// looks down.
        /// </summary>
        private static float yaw;
        private static float pitch;
        private static Transform pivot;
        /// <summary>
        /// These three hold the camera's parent and local pose from before Begin; End puts the
        /// camera back to exactly these.
        /// </summary>
        private static Transform camParent;
        private static Vector3 camPos;
        private static Quaternion camRot;
        /// <summary>
        /// The arms' enabled state from before Begin, restored in End. It is only recorded when the
        /// player has an arms renderer.
        /// </summary>
        private static bool armsWere;
        /// <summary>
        /// Built once by BuildScreen, kept across scene loads, then only switched on and off.
        /// </summary>
        private static GameObject screen;
        private static TMPro.TextMeshProUGUI label;
        /// <summary>
        /// The last state passed to TurretFire, so sounds and particles only start or stop when
        /// firing changes.
        /// </summary>
        private static bool turretFiring;

        /// <summary>
        /// True from a successful Begin until End. Begin refuses while it is set, so only one
        /// machine can be held at a time.
        /// </summary>
        public static bool Active { get; private set; }
        /// <summary>
        /// Counters that only ever go up: successful Begins, turret rounds, and Ends.
        /// </summary>
        public static int Started, Shots, Ended;

        // Which row governs which machine.
        public static TakecontrolRow RowFor(What w) { switch (w) { case What.Turret: return Takecontrol.Turret; case What.Drone: return Takecontrol.Drone; case What.OldBird: return Takecontrol.Oldbird; default: return Takecontrol.Seeker; } }

        // Test hooks standing in for the keyboard and mouse: when TestDriven is set, the frame's own input read does not overwrite them.
        public static Vector3 TestMove;
        /// <summary>
        /// Used by Tick in place of the left mouse button whenever TestDriven is set or there is no
        /// keyboard.
        /// </summary>
        public static bool TestFire;
        public static bool TestDriven;
        /// <summary>
        /// Yaw is the heading of the flattened direction. Pitch is the negative elevation angle,
        /// because a positive x rotation tilts down. For example, dir (0,1,1) normalizes to y
        /// 0.707, so asin gives 45° and pitch becomes -45 (looking up), while Flat gives (0,0,1),
        /// so yaw is 0.
        /// </summary>
        public static void TestAim(Vector3 dir) { yaw = Quaternion.LookRotation(Flat(dir)).eulerAngles.y; pitch = -Mathf.Asin(Mathf.Clamp(dir.normalized.y, -1f, 1f)) * Mathf.Rad2Deg; }
        /// <summary>
        /// Returns zero before the first Begin and after End destroys the pivot, since a destroyed
        /// object compares equal to null.
        /// </summary>
        public static Vector3 ViewAt => pivot != null ? pivot.position : Vector3.zero;   // where the control view is standing

        // What is held down meanwhile, reported to the host.
        private static Vector3 heldMove;
        /// <summary>
        /// Tick copies the frame's input into these and Send reads them; Begin and End clear them
        /// so an old press is never sent.
        /// </summary>
        private static bool heldFire;

        // The control and release keys, read off the row with a fallback.
        private static Key ParseKey(string name, Key fallback) { try { return (Key)System.Enum.Parse(typeof(Key), name); } catch { return fallback; } }
        /// <summary>
        /// Parsed again on every read, so a change to the row takes effect at once; X is used when
        /// the name does not parse.
        /// </summary>
        public static Key ControlKey => ParseKey(Deck.keyControl, Key.X);
        private static Key ReleaseKey => ParseKey(Deck.key, Key.Z);

        // The control screen: scanlines, a rolling band, edges, a crosshair and the label, plus an optional grey volume.
        private static UnityEngine.UI.RawImage scan;
        private static UnityEngine.UI.RawImage band;
        private static UnityEngine.UI.Image[] cross;
        /// <summary>
        /// When Screen last showed the screen; ScreenTick measures the band's phase from this
        /// moment.
        /// </summary>
        private static float screenAt;
        /// <summary>
        /// Stays null if BuildGrey threw before creating the volume, and Screen then tries to build
        /// it again the next time it shows.
        /// </summary>
        private static Volume grey;
        private static ColorAdjustments greyAdjust;

        /// <summary>
        /// Returns -1 for a non-drone with no NetworkObject above it. The network id is cast from
        /// ulong to int, and FromNet's Find casts it back.
        /// </summary>
        public static int IdOf(What w, Component t)   // drones have their own ids; the others are found through their network object
        {
            if (w == What.Drone) return ((Drone)t).Id;
            NetworkObject net = t != null ? t.GetComponentInParent<NetworkObject>() : null;
            return net != null ? (int)net.NetworkObjectId : -1;
        }
        /// <summary>
        /// The shared settings row: control time, the control and release keys, glitch length, HUD
        /// hiding, and band alpha and timing.
        /// </summary>
        static CantoRow Deck => Sheets.Canto.CantoMk6;

        /// <summary>
        /// Returns false and changes nothing when control is already active, the player or target
        /// is missing, or the kind is None. Otherwise it records the state, moves the view and
        /// locks input, shows the screen and glitch, then either turns the turret off locally or
        /// sends a start message for the other kinds.
        /// </summary>
        public static bool Begin(PlayerControllerB player, What w, Component t)
        {
            if (Active || player == null || t == null || w == What.None)
                return false;
            me = player; what = w; target = t; row = RowFor(w); targetId = IdOf(w, t);
            Active = true;
            Started++; endsAt = Time.time + Deck.controlTime; nextFire = 0f;
            turretFiring = false; heldMove = Vector3.zero; heldFire = false;
            // The view: a pivot at the machine's eye, the camera parented to it.
            var cam = me.gameplayCamera.transform;
            // Saved before SetParent, because End puts the camera back to these exact local
            // values.
            camParent = cam.parent; camPos = cam.localPosition; camRot = cam.localRotation;
            pivot = new GameObject("ChromeCompany_ControlView").transform;
            // Yaw has to be set before Eye() runs, since Eye turns the forward eye offset by yaw.
            yaw = Quaternion.LookRotation(Flat(Facing())).eulerAngles.y; pitch = 0f;     // start looking the way the machine already is
        
            pivot.position = Eye(); pivot.rotation = Quaternion.Euler(pitch, yaw, 0f);
            // SetParent with worldPositionStays false keeps the old local values, so they are
            // zeroed to sit the camera right on the pivot.
            cam.SetParent(pivot, false); cam.localPosition = Vector3.zero; cam.localRotation = Quaternion.identity;
            // Without these locks, WASD and the mouse would also walk and turn the player's own
            // body.
            me.disableLookInput = true; me.disableMoveInput = true; me.disableInteract = true;
            if (me.thisPlayerModelArms != null) { armsWere = me.thisPlayerModelArms.enabled; me.thisPlayerModelArms.enabled = false; }
            Screen(true);
            if (Deck.controlHideHud && HUDManager.Instance != null) HUDManager.Instance.HideHUD(true);
            Glitch();
            if (w == What.Turret)
            {
                var turret = (Turret)t;
                // Switch the turret's own behaviour off while it is held.
                try { turret.ToggleTurretServerRpc(false); } catch (System.Exception e) { Plugin.Log.LogWarning("Take control turret: " + e.Message); }
                // A disabled MonoBehaviour gets no Update calls, so the turret's own script stops
                // while TurretTick drives it.
                turret.enabled = false;
            }
            else Send(true, false);

            Last = "took control of " + row.name + " (" + targetId + ")";
            Plugin.Log.LogInfo("Take control: " + Last);
            return true;
        }

        public static void End(string why)
        {
            if (!Active)
                return;
            // Active is cleared first, so a second End call, or one made from a later step,
            // returns at once.
            Active = false; Ended++;
            if (what == What.Turret && target != null)
            { var turret = (Turret)target; TurretFire(turret, false); turret.enabled = true; try { turret.ToggleTurretServerRpc(true); } catch (System.Exception e) { Plugin.Log.LogWarning("Take control turret: " + e.Message); } }
            else Send(false, true);
            heldMove = Vector3.zero; heldFire = false;

            if (me != null)
            {
                var cam = me.gameplayCamera.transform;
                cam.SetParent(camParent, false); cam.localPosition = camPos; cam.localRotation = camRot;
                me.disableLookInput = false; me.disableMoveInput = false; me.disableInteract = false;
                if (me.thisPlayerModelArms != null) me.thisPlayerModelArms.enabled = armsWere;
            }

            // Runs after the camera has been moved back to its old parent, so destroying the pivot
            // does not take the camera with it.
            if (pivot != null) Object.Destroy(pivot.gameObject);
            Screen(false);
            if (Deck.controlHideHud && HUDManager.Instance != null) HUDManager.Instance.HideHUD(false);
            Glitch();
            Last = "let go of " + (row.name ?? "?") + ": " + why;
            Plugin.Log.LogInfo("Take control: " + Last);
        
            // Cleared last because the steps above still read what and target. With target null,
            // LateTick does nothing further.
            target = null; what = What.None;
        }

        // The machine is gone (blown up, or despawned), so the player's control is taken back.
        static bool Gone()
        {
            // A destroyed Unity component compares equal to null, so a despawned machine counts as
            // gone.
            if (target == null)
                return true;
            switch (what)
            {
                // A drone counts as gone when its State is 4 or it is inactive; a turret is only
                // gone once it is destroyed.
                case What.Drone:   var drone = (Drone)target; return drone.State == 4 || !drone.isActiveAndEnabled;
                case What.OldBird: case What.Seeker: return ((EnemyAI)target).isEnemyDead;
            }
            return false;
        }

        // Where the machine's own centre is; the eye hangs from that.
        static Vector3 Centre()
        {
            switch (what)
            {
                case What.Turret:  var turret = (Turret)target; return turret.turretRod != null ? turret.turretRod.position : turret.transform.position;
                case What.OldBird: var bird = (RadMechAI)target; return bird.torsoContainer != null ? bird.torsoContainer.position : bird.transform.position + Vector3.up * 6f;
                case What.Seeker:  var sp = (SandSpiderAI)target; return sp.meshContainer != null ? sp.meshContainer.position : sp.transform.position;
                default:           return target.transform.position;
            }
        }
        /// <summary>
        /// Read for the starting yaw in Begin and as a fallback aim when there is no pivot.
        /// </summary>
        static Vector3 Facing()
        {
            if (what == What.Turret) { var turret = (Turret)target; return turret.turretRod != null ? turret.turretRod.forward : turret.transform.forward; }
            if (what == What.Seeker) { var sp = (SandSpiderAI)target; return sp.meshContainer != null ? sp.meshContainer.forward : sp.transform.forward; }
            return target.transform.forward;
        }
        // The row's eye offset from the machine's centre.
        static Vector3 Eye() => Centre() + Vector3.up * row.eyeUp + Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * row.eyeForward;

        /// <summary>
        /// Drops the height. When the horizontal length is under 0.01 (squared, under 1e-4) it
        /// returns forward, so LookRotation is never given a near-zero vector.
        /// </summary>
        static Vector3 Flat(Vector3 v) { v.y = 0f; return v.sqrMagnitude < 1e-4f ? Vector3.forward : v.normalized; }

        // The controller's side: reads the mouse and keyboard, and reports the result to the host.
        public static void Tick()
        {
            if (!Active) return;
            var round = StartOfRound.Instance;
            if (me == null || me.isPlayerDead || round == null || round.inShipPhase || round.shipIsLeaving) { End("the round is over"); return; }
            if (Gone()) { End("it is gone"); return; }
            if (Time.time >= endsAt) { End("time is up"); return; }

            var kb = Keyboard.current; var mouse = Mouse.current;
            // The release key is checked before any input is read, so the frame that lets go sends
            // nothing but the stop message.
            if (kb != null && kb[ReleaseKey].wasPressedThisFrame) { End("let go"); return; }

            if (mouse != null && !TestDriven)   // look, scaled by the player's own look sensitivity and the row's look speed
            {
                // For example, a 100-pixel mouse delta with sensitivity 10 and lookSpeed 1 turns
                // the view 100 × 0.008 × 10 = 8°. A sensitivity of 10 is assumed when the settings
                // are missing.
                Vector2 look = mouse.delta.ReadValue() * 0.008f * (IngamePlayerSettings.Instance != null ? IngamePlayerSettings.Instance.settings.lookSensitivity : 10) * row.lookSpeed;
                yaw += look.x;
                // Moving the mouse up gives a positive y, and a negative pitch looks up, so y is
                // subtracted.
                pitch = Mathf.Clamp(pitch - look.y, -row.pitchMax, row.pitchMax);
            }

            // The test values remain only when TestDriven is set or there is no keyboard;
            // otherwise the real keys overwrite them.
            Vector3 move = TestMove; bool fire = TestFire;
            if (!TestDriven && kb != null)
            {
                // For example, holding W and D gives (1, 0, 1). HostTick then shortens that to
                // length 1.
                move = new Vector3((kb.dKey.isPressed ? 1f : 0f) - (kb.aKey.isPressed ? 1f : 0f), (kb.spaceKey.isPressed ? 1f : 0f) - (kb.leftCtrlKey.isPressed ? 1f : 0f), (kb.wKey.isPressed ? 1f : 0f) - (kb.sKey.isPressed ? 1f : 0f));  // x right / y up / z forward
                fire = mouse != null && (mouse.leftButton.isPressed);      // fire is held
            }
            ScreenTick();
            // A row that cannot move still aims and fires.
            if (!row.canMove) move = Vector3.zero;
            // The turret returns here, before heldMove and Send, so it never enters the host
            // stream, and TurretTick writes its own label.
            if (what == What.Turret) { TurretTick((Turret)target, fire); return; }

            heldMove = move; heldFire = fire;
            if (Time.time >= nextSend)
                Send(false, false);

            float left = endsAt - Time.time;
            // Rebuilt every frame for the countdown. The Seeker shows DETONATE because fire sets
            // it off on the host.
            if (label != null) label.text = "TAKE CONTROL // " + row.name + "   " + Mathf.CeilToInt(left) + "s\n<size=70%>[LMB] " + (what == What.Seeker ? "DETONATE" : "FIRE") + "   [" + Hud.KeyLabel(ReleaseKey) + "] RELEASE" + (row.canMove ? "   [WASD] MOVE" + (what == What.Drone ? "   [SPACE/CTRL] UP/DOWN" : "") : "") + "</size>";
        }
        // The screen's glitch on entering and on releasing: a dark flash, static and torn bands, fading out over Deck.controlGlitch seconds.
        private static GameObject glitch;           // its own canvas, once
        private static UnityEngine.UI.RawImage noise;
        private static UnityEngine.UI.RawImage flash;
        private static UnityEngine.UI.RawImage[] bands;
        /// <summary>
        /// A 96 by 54 texture drawn with point filtering and repeat wrapping, filled with new grey
        /// noise each glitch frame.
        /// </summary>
        private static Texture2D noiseTex;          // redrawn over the same width and height
        private static Color32[] noisePx;
        /// <summary>
        /// Starts far in the past, so any age worked out from it is already past the end of a
        /// glitch.
        /// </summary>
        private static float glitchAt = -100f;
        public static int Glitches;
        public static string Last = "none";

        /// <summary>
        /// A glitch length of zero or less turns the effect off. The canvas, static and bands are
        /// built on the first call only; every call restarts the timer on unscaled time.
        /// </summary>
        static void Glitch()
        {
            if (Deck.controlGlitch <= 0f)
                return;
            if (glitch == null)
            {
                glitch = new GameObject("ChromeCompany_ControlGlitch");
                UnityEngine.Object.DontDestroyOnLoad(glitch);
                var canvas = glitch.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceOverlay; canvas.sortingOrder = 120;   // above the control screen (sortingOrder -5)
                var scaler = glitch.AddComponent<UnityEngine.UI.CanvasScaler>();
                // The bands are placed in this 1920 by 1080 reference space.
                scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize; scaler.referenceResolution = new Vector2(1920, 1080); scaler.matchWidthOrHeight = 0.5f;
                // Makes a full-screen image stretched to the canvas; raycastTarget is off so it
                // never catches clicks.
                System.Func<string, UnityEngine.UI.RawImage> make = name =>
                {
                    var go = new GameObject(name, typeof(RectTransform)); go.transform.SetParent(glitch.transform, false);
                    var img = go.AddComponent<UnityEngine.UI.RawImage>(); img.raycastTarget = false;
                    var rt = img.rectTransform; rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.offsetMin = Vector2.zero; rt.offsetMax = Vector2.zero;
                    return img;
                };
                flash = make("flash");
                flash.texture = Texture2D.whiteTexture;
                // The static: small, redrawn each frame, stretched over the whole view, nearest filter so it reads as grain rather than a blur.
                const int NW = 96, NH = 54;
                noiseTex = new Texture2D(NW, NH, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Repeat };
                noisePx = new Color32[NW * NH];
                noise = make("static");
                noise.texture = noiseTex;
                // Anchored and pivoted at the bottom-left, so a band's anchoredPosition is its
                // offset from that corner in reference pixels.
                const int NB = 9;
                bands = new UnityEngine.UI.RawImage[NB];
                for (int i = 0; i < NB; i++)
                {
                    var go = new GameObject("tear", typeof(RectTransform)); go.transform.SetParent(glitch.transform, false);
                    bands[i] = go.AddComponent<UnityEngine.UI.RawImage>();
                    bands[i].texture = Texture2D.whiteTexture; bands[i].raycastTarget = false;
                    bands[i].rectTransform.anchorMin = new Vector2(0f, 0f); bands[i].rectTransform.anchorMax = new Vector2(0f, 0f); bands[i].rectTransform.pivot = new Vector2(0f, 0f);
                }
            }
            // A call during a running glitch starts it again from age 0.
            glitchAt = Time.unscaledTime; Glitches++;
            glitch.SetActive(true);
        }

        // One frame of the glitch.
        static void GlitchTick()
        {
            // Called from LateTick every frame, even after End, so a release glitch still plays
            // out and then hides itself.
            if (glitch == null || !glitch.activeSelf)
                return;
            // Age runs from 0 to 1 over the glitch length; the 0.05 s floor keeps the divisor
            // above zero. For example, 0.25 s into a 0.5 s glitch, age is 0.5.
            float age = (Time.unscaledTime - glitchAt) / Mathf.Max(0.05f, Deck.controlGlitch);
            if (age >= 1f)
            {
                glitch.gameObject.SetActive(false);
                return;
            }
            // For example, at age 0.575 the fade term is (0.575 - 0.15) / 0.85 = 0.5, and 0.5^1.5
            // gives a life of about 0.354.
            float life = age < 0.15f ? 1f : Mathf.Pow(1f - (age - 0.15f) / 0.85f, 1.5f);   // full for a beat, then fading
            if (Random.value < 0.25f)
                life *= Random.Range(0.3f, 1f);     // and the screen flicks, so it reads as a signal rather than a dissolve

            // Alpha is 0.92 until age 0.12, then 0.4 × life until 0.2, then 0.
            flash.color = new Color(0f, 0f, 0f, age < 0.12f ? 0.92f : (age < 0.2f ? 0.4f * life : 0f));   // black for a beat at the start, then off

            // Each of the 96 × 54 = 5184 pixels gets a random grey; Apply(false) uploads it
            // without building mipmaps.
            for (int i = 0; i < noisePx.Length; i++) { byte v = (byte)Random.Range(0, 256); noisePx[i] = new Color32(v, v, v, 255); }
            noiseTex.SetPixels32(noisePx); noiseTex.Apply(false);
            noise.color = new Color(1f, 1f, 1f, 0.55f * life);
            // Repeat wrapping makes the offset texture tile instead of clamping at its edge.
            noise.uvRect = new Rect(Random.value, Random.value, 1f, 1f);   // the grain moves every frame

            // Several torn strips at once, each with its own height, sideways shift and colour.
            Color colour = Canto.Red;
            for (int i = 0; i < bands.Length; i++)
            {
                // The chance that a band shows falls from 0.9 at full life to 0.25 near the end.
                bool lit = Random.value < 0.25f + 0.65f * life;
                bands[i].enabled = lit;
                if (!lit)
                    continue;
                // Height is 6 to 70 reference pixels scaled by 0.4 + life, and y keeps the band's
                // top at or below 1080. Width grows by twice the sideways shift.
                float h = Random.Range(6f, 70f) * (0.4f + life);
                float y = Random.Range(0f, 1080f - h);
                float shift = Random.Range(-260f, 260f) * life;
                bands[i].rectTransform.anchoredPosition = new Vector2(shift, y);
                bands[i].rectTransform.sizeDelta = new Vector2(1920f + Mathf.Abs(shift) * 2f, h);
                // The integer Random.Range excludes its upper bound, so pick is 0 red, 1 cyan, 2
                // black or 3 white; black is drawn more opaque.
                int pick = Random.Range(0, 4);
                colour = pick == 2 ? Color.black : (pick == 1 ? new Color(0.1f, 0.95f, 1f) : (pick == 0 ? Canto.Red : Color.white));
                colour.a = (pick == 2 ? 0.85f : 0.5f) * life;
                bands[i].color = colour;
            }
        }

        // After the camera was set this frame: keep the eye over its machine.
        public static void LateTick()
        {
            GlitchTick();
            if (!Active || pivot == null || target == null)
                return;
        
            pivot.position = Eye();
            pivot.rotation = Quaternion.Euler(pitch, yaw, 0f);
            var cam = me.gameplayCamera.transform;
            if (cam.parent != pivot)
                cam.SetParent(pivot, false);
            cam.localPosition = Vector3.zero; cam.localRotation = Quaternion.identity;
            if (what == What.Turret)        // the turret's barrel follows the view
            {
                var turret = (Turret)target;
                if (turret.turretRod != null)
                    turret.turretRod.rotation = Quaternion.LookRotation(pivot.forward);
            }
        }

        // ---- the turret: driven locally ----
        static void TurretTick(Turret turret, bool fire)
        {
            float left = endsAt - Time.time;
            if (label != null) label.text = "TAKE CONTROL // " + row.name + "   " + Mathf.CeilToInt(left) + "s\n<size=70%>[LMB] FIRE   [" + Hud.KeyLabel(ReleaseKey) + "] RELEASE</size>";

            TurretFire(turret, fire);
            if (!fire || Time.time < nextFire) return;
            nextFire = Time.time + row.fireEvery;

            // The round goes from the turret's aim point along the view, with the row's range and damage.
            Vector3 muzzle = turret.aimPoint != null ? turret.aimPoint.position : Centre();
            Vector3 dir    = pivot != null ? pivot.forward : Facing();
            // The turret's own root is ignored, so the round does not stop on its own hull.
            Vector3 end    = Bullet(muzzle, dir, row.range, row.damage, me, turret.transform.root);
            // The tracer starts 0.3 units ahead of the muzzle.
            Fx.Tracer(muzzle + dir * 0.3f, end, 0.02f, 0.05f);
            Shots++;
        }
        // The turret's firing sound and particles, only while firing is held.
        static void TurretFire(Turret turret, bool on)
        {
            if (on == turretFiring)
                return;
            turretFiring = on;
            try
            {
                if (on)
                {
                    if (turret.mainAudio != null && turret.firingSFX != null) { turret.mainAudio.clip = turret.firingSFX; turret.mainAudio.loop = true; turret.mainAudio.Play(); }
                    if (turret.farAudio != null && turret.firingFarSFX != null) { turret.farAudio.clip = turret.firingFarSFX; turret.farAudio.loop = true; turret.farAudio.Play(); }
                    if (turret.bulletParticles != null) turret.bulletParticles.Play(true);
                }
                else
                {
                    if (turret.mainAudio != null) { turret.mainAudio.Stop(); turret.mainAudio.loop = false; }
                    if (turret.farAudio != null) { turret.farAudio.Stop(); turret.farAudio.loop = false; }
                    if (turret.bulletParticles != null) turret.bulletParticles.Stop(true, UnityEngine.ParticleSystemStopBehavior.StopEmitting);
                }
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Take control turret sound: " + e.Message); }
        }

        // A hitscan round, shared with the host side of the drone: the nearest solid ground stops it, the first hittable thing that is
        // not a player, not shot-proof and not the held machine takes the damage; the shooter's own hull is skipped. Returns where it ended.
        public static Vector3 Bullet(Vector3 from, Vector3 dir, float range, int damage, PlayerControllerB by, Transform ignore)
        {
            Vector3 end = from + dir * range;
            foreach (var hit in Physics.RaycastAll(from, dir, range, HitMask, QueryTriggerInteraction.Collide).OrderBy(h => h.distance))
            {
                if (ignore != null && hit.transform.root == ignore)
                    continue;
                int layer = hit.transform.gameObject.layer;
                // A solid collider on layer 8 or 11 ends the round here with an impact effect; no
                // one is damaged.
                if (layer == 8 || layer == 11)
                {
                    if (hit.collider.isTrigger)
                        continue;
                    end = hit.point;
                    Impacts.At(hit.point, hit.normal, hit.collider);
                    break;
                }
                // Only IHittable objects are hit; players and anything Seeker.ShotProof accepts
                // are skipped.
                if (!hit.transform.TryGetComponent<IHittable>(out var hittable) || hit.transform.GetComponent<PlayerControllerB>() != null || Seeker.ShotProof(hittable))
                    continue;
                var enemy = hit.transform.GetComponent<EnemyAICollisionDetect>();
                // An enemy collider with no main script or a dead enemy is passed through.
                if (enemy != null && (enemy.mainScript == null || enemy.mainScript.isEnemyDead))
                    continue;
                // Compared with this machine's locally held target, so a held enemy is not hit by
                // its own round.
                if (enemy != null && target != null && enemy.mainScript == target)
                    continue;
                try
                {
                    // When Hit reports false on an enemy collider, the enemy is hit directly on
                    // the local client.
                    if (!hittable.Hit(damage, dir, by, true, 5) && enemy != null)
                        enemy.mainScript.HitEnemyOnLocalClient(damage, dir, by, true, 5);
                    // The bounty note is only made when a player fired the round.
                    if (enemy != null && by != null)
                        Bounty.NotePlayerHit(enemy.mainScript);
                }
                catch (System.Exception e) { Plugin.Log.LogWarning("Take control shot: " + e.Message); }
                // One target per round: the impact is shown, the end point is recorded, and the
                // loop stops.
                Impacts.OnEnemy(hit.collider, hit.point, hit.normal);
                end = hit.point;
                break;
            }
            return end;
        }

        // The control stream: controller to host every 0.08 s (and at the start / release), keyed by the machine's id.
        static void Send(bool start, bool stop)
        {
            // Set even when no player is known, so Tick stays throttled.
            nextSend = Time.time + 0.08f;
            if (me == null) return;
            Vector3 aim = pivot != null ? pivot.forward : Facing();
            int flags = (int)what | (heldFire && !stop ? 8 : 0) | (start ? 16 : 0) | (stop ? 32 : 0) | (int)me.playerClientId * 256;
            Vector3 move = stop ? Vector3.zero : heldMove;
            if (Net.IsHost) FromNet(targetId, flags, yaw, move, aim); else Net.Send(Net.Kind.Control, targetId, flags, yaw, move, aim);
        }

        // ---- the host's side: ids to machines, and running what the controller decided ----
        // One held machine: its kind, id, controlling player, last message and timers.
        private class Steer
        {
            public What What;
            public int Id;
            public int Player;
            public Component Target;
            /// <summary>
            /// Time of the last message; HostTick releases the entry once this is more than 1.5 s
            /// old.
            /// </summary>
            public float Seen;
            public float Yaw;
            public float NextFire, NextPath;
            public Vector3 Move, Aim;
            public bool Fire;
        }

        // Keyed on the kind together with the id, since a drone id and a network object id can be equal.
        static readonly Dictionary<string, Steer> steered = new Dictionary<string, Steer>();
        static readonly HashSet<EnemyAI> held = new HashSet<EnemyAI>();   // enemies whose own AI is stopped on the host

        public static string HostLast = "none";
        /// <summary>
        /// False for null, so the patches leave enemies without a controller alone.
        /// </summary>
        public static bool HostControlled(EnemyAI e) => e != null && held.Contains(e);

        /// <summary>
        /// Drones are found by Id in Drones.All; birds and seekers by their spawned network object.
        /// Turrets and unknown ids give null.
        /// </summary>
        static Component Find(What w, int id)
        {
            if (w == What.Drone) return Drones.All.FirstOrDefault(d => d != null && d.Id == id);
            var nm = NetworkManager.Singleton;
            if (nm == null || nm.SpawnManager == null || !nm.SpawnManager.SpawnedObjects.TryGetValue((ulong)id, out var net) || net == null) return null;
            if (w == What.OldBird) return net.GetComponent<RadMechAI>();
            if (w == What.Seeker) return net.GetComponent<SandSpiderAI>();
            return null;
        }

        /// <summary>
        /// Runs on the host only. A stop releases a known entry. Any other message creates the
        /// entry if needed, even without the start flag, then refreshes the player, timestamp, yaw,
        /// movement, aim and fire.
        /// </summary>
        public static void FromNet(int id, int flags, float yaw, Vector3 move, Vector3 aim)
        {
            if (!Net.IsHost) return;
            // The low three bits give the kind; flags >> 8 gives the player id.
            var wh = (What)(flags & 7);
            string key = ((int)wh).ToString() + ":" + id;
            if ((flags & 32) != 0)
            {
                if (steered.TryGetValue(key, out var gone)) Release(gone);
                return;
            }
            if (!steered.TryGetValue(key, out var s))
            {
                var t = Find(wh, id);
                // An id that is not found is ignored, and the next message tries to find it again.
                if (t == null) return;
                s = new Steer { What = wh, Id = id, Target = t };
                steered[key] = s;
                Hold(s);
            }
            s.Player = flags >> 8; s.Seen = Time.time;
            // An aim shorter than 0.1 falls back to world forward, so LookRotation and Bullet
            // always get a usable direction.
            s.Yaw = yaw; s.Move = move; s.Aim = aim.sqrMagnitude > .01f ? aim.normalized : Vector3.forward; s.Fire = (flags & 8) != 0;
        }

        /// <summary>
        /// A drone only gets its Controlled flag set. An enemy is added to held first, then its
        /// search, gun aiming, behaviour state and target are cleared. Exceptions are logged.
        /// </summary>
        static void Hold(Steer s)
        {
            HostLast = "holding " + s.What + " " + s.Id;
            try
            {
                if (s.What == What.Drone) { ((Drone)s.Target).Controlled = true; return; }
                var e = (EnemyAI)s.Target;
                held.Add(e);                       // its own DoAIInterval is skipped while it is in here
                if (e is RadMechAI bird)             // stop its search, its aiming and its behaviour state
                {
                    // Traverse reads the bird's private searchForPlayers routine, which is stopped
                    // if it is running.
                    var wander = Traverse.Create(bird).Field<AISearchRoutine>("searchForPlayers").Value;
                    if (wander != null && wander.inProgress) bird.StopSearch(wander);
                    if (bird.aimingGun) bird.SetAimingGun(false);
                    if (bird.currentBehaviourStateIndex != 0) bird.SwitchToBehaviourState(0);
                }
                else if (e.currentSearch != null && e.currentSearch.inProgress)
                    e.StopSearch(e.currentSearch);
                if (e is SandSpiderAI && e.currentBehaviourStateIndex != 0) e.SwitchToBehaviourState(0);
                e.targetPlayer = null; e.movingTowardsTargetPlayer = false;
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Take control hold: " + e.Message); }
        }

        /// <summary>
        /// The key is removed first, so the entry is gone even if the steps after it throw.
        /// </summary>
        static void Release(Steer s)
        {
            steered.Remove((int)s.What + ":" + s.Id);
            HostLast = "released " + s.What + " " + s.Id;
            try
            {
                if (s.What == What.Drone && s.Target != null) { ((Drone)s.Target).Controlled = false; return; }
                if (s.Target == null) return;
                var e = (EnemyAI)s.Target;
                held.Remove(e);
                // Clears the enemy's move-to-destination, so it stops heading for the last steered
                // point.
                e.moveTowardsDestination = false;
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Take control release: " + e.Message); }
        }

        // Each held machine: move along the controller's yaw, fire while fire is held, and let go once the controller
        // has been silent for 1.5 s.
        public static void HostTick()
        {
            if (!Net.IsHost || steered.Count == 0) return;
            foreach (var s in steered.Values.ToList())
            {
                if (s.Target == null || Time.time - s.Seen > 1.5f) { Release(s); continue; }   // gone, or the client stopped talking without saying
                var sr = RowFor(s.What);

                // For example, yaw 90 with move (0,0,1) gives want (1,0,0); move (1,0,1) has
                // length √2 and is shortened to 1.
                Vector3 want = Quaternion.Euler(0f, s.Yaw, 0f) * new Vector3(s.Move.x, 0f, s.Move.z);   // the flat move turned by the controller's yaw, clamped so no diagonal is faster
                if (want.sqrMagnitude > 1f) want.Normalize();
                // The controlling player is looked up by index and stays null when the index is
                // out of range.
                var by = StartOfRound.Instance != null && s.Player >= 0 && s.Player < StartOfRound.Instance.allPlayerScripts.Length ? StartOfRound.Instance.allPlayerScripts[s.Player] : null;
                try
                {
                    switch (s.What)
                    {
                        case What.Drone:
                            var drone = (Drone)s.Target;
                            // Flat speed comes from moveSpeed; y (from Space or Ctrl) scales
                            // riseSpeed for climbing or sinking.
                            drone.ControlVelocity = want * sr.moveSpeed + Vector3.up * s.Move.y * sr.riseSpeed;
                            drone.ControlYaw = s.Yaw;
                            if (s.Fire && Time.time >= s.NextFire)
                            {
                                s.NextFire = Time.time + sr.fireEvery;
                      
                                // The drone's own root is ignored; the round's end point goes out
                                // to all clients.
                                Vector3 muzzle = drone.MuzzlePoint, end = Bullet(muzzle, s.Aim, sr.range, sr.damage, by, drone.transform.root);
                                Net.Send(Net.Kind.DroneShot, drone.Id, -1, 0f, muzzle, end);      // every client plays the shot
                                Drones.Shot(drone.Id, -1, muzzle, end);                  // and the host too
                                HostShots++;
                            }
                            break;
                        case What.OldBird:
                            var bird = (RadMechAI)s.Target;
                            // Every 0.2 s, the bird is sent toward a point 6 units ahead along
                            // want. With no input, it stops and its path is cleared.
                            if (Time.time >= s.NextPath)
                            {
                                s.NextPath = Time.time + 0.2f;
                                if (want.sqrMagnitude > .01f && bird.agent != null && bird.agent.isOnNavMesh)
                                {
                                    bird.destination = bird.transform.position + want * 6f;
                                    bird.moveTowardsDestination = true;
                                    bird.agent.SetDestination(bird.destination);
                                    HostSteps++;
                                }
                                else
                                {
                                    bird.moveTowardsDestination = false;
                                    if (bird.agent != null && bird.agent.isOnNavMesh && bird.agent.hasPath) bird.agent.ResetPath();
                                }
                            }
                            if (s.Fire && Time.time >= s.NextFire && bird.gunPoint != null)
                            {
                                s.NextFire = Time.time + sr.fireEvery;
                                // The aim's Euler angles are used as the shot's rotation, both on
                                // the host and in the client RPC.
                                Vector3 look = Quaternion.LookRotation(s.Aim).eulerAngles;
                                bird.ShootGun(bird.gunPoint.position, look);   // the game's own gun shot
                                bird.ShootGunClientRpc(bird.gunPoint.position, look);
                                HostShots++;
                            }
                            break;
                        case What.Seeker:
                            var spider = (SandSpiderAI)s.Target;
                            // Fire sets the seeker off and releases it at once, so a held seeker
                            // acts only once.
                            if (s.Fire)
                            {
                                Seeker.HostPop((ulong)s.Id);   // detonates it
                                Release(s);
                                HostShots++;
                                break;
                            }
                            // When the seeker is off the nav mesh, it does not move this tick.
                            if (spider.agent == null || !spider.agent.isOnNavMesh) break;
                            spider.agent.speed = sr.moveSpeed;
                            if (Time.time >= s.NextPath)
                            {
                                // Every 0.15 s, the seeker is sent toward a point 4 units ahead
                                // along want.
                                s.NextPath = Time.time + 0.15f;
                                if (want.sqrMagnitude > .01f)
                                {
                                    spider.destination = spider.transform.position + want * 4f;
                                    spider.moveTowardsDestination = true;
                                    spider.agent.SetDestination(spider.destination);
                                    HostSteps++;
                                }
                                else
                                {
                                    spider.moveTowardsDestination = false;
                                    if (spider.agent.hasPath) spider.agent.ResetPath();
                                }
                            }
                            break;
                    }
                }
                catch (System.Exception e) { Plugin.Log.LogWarning("Take control steer: " + e.Message); }
            }
        }

        /// <summary>
        /// Counts drone rounds, bird shots and seeker detonations; HostSteps counts the
        /// destinations set for birds and seekers.
        /// </summary>
        public static int HostShots;     // counted on the host
        public static int HostSteps;

        // Lets go of everything held, on the host and locally.
        public static void Forget()
        {
            foreach (var s in steered.Values.ToList())
                Release(s);
            steered.Clear(); held.Clear();
            if (Active) End("the round is over");
        }

        // ---- the control screen ----
        static void Screen(bool on)
        {
            if (!on)
            {
                if (screen != null) screen.SetActive(false);
                if (grey != null) grey.weight = 0f;
                return;
            }
            if (screen == null)
                BuildScreen();
            screenAt = Time.unscaledTime;
            Color red = Canto.Red;
            // The row's scanlines flag turns both the scanlines and the band on or off.
            scan.enabled = band.enabled = row.scanlines;
            scan.color = new Color(red.r, red.g, red.b, row.scanAlpha);
            band.color = new Color(red.r, red.g, red.b, row.bandAlpha);
            // "black" gives a black crosshair, "none" hides it, and any other value, null
            // included, gives red.
            string style = (row.crosshair ?? "red").ToLowerInvariant();
            Color tint = style == "black" ? Color.black : red;
            // Thickness is at least 1. For example, thickness 2 gives arms of length 15 set 12.4
            // from the centre.
            float thick = Mathf.Max(1f, row.crossThick);
            float length = 12f + thick * 1.5f;
            float gap = 10f + thick * 1.2f;
            // The arms keep the default centre anchors, so these offsets are measured from the
            // screen's centre.
            Vector2[] at = { new Vector2(0f, gap), new Vector2(0f, -gap), new Vector2(gap, 0f), new Vector2(-gap, 0f) };
            Vector2[] size = { new Vector2(thick, length), new Vector2(thick, length), new Vector2(length, thick), new Vector2(length, thick) };
            for (int i = 0; i < 4; i++)
            {
                cross[i].enabled = style != "none";
                cross[i].color = tint;
                cross[i].rectTransform.anchoredPosition = at[i];
                cross[i].rectTransform.sizeDelta = size[i];
            }
            if (grey == null)
                BuildGrey();
            // A mono row gives the volume full weight; other rows give it none.
            if (grey != null)
                grey.weight = row.mono ? 1f : 0f;
            screen.SetActive(true);
        }

        // The band rolls down the screen once every Deck.bandTime seconds.
        static void ScreenTick()
        {
            if (screen == null || !screen.activeSelf || band == null || !band.enabled)
                return;
            float period = Mathf.Max(0.2f, Deck.bandTime);
            float phase = (Time.unscaledTime - screenAt) % period / period;
            band.rectTransform.anchoredPosition = new Vector2(0f, Mathf.Lerp(0f, -1270f, phase));
        }

        /// <summary>
        /// Builds the control screen's canvas, drawn below the glitch canvas and kept across scene
        /// loads. Screen recolours and lays out these parts.
        /// </summary>
        static void BuildScreen()
        {
            screen = new GameObject("ChromeCompany_ControlScreen");
            Object.DontDestroyOnLoad(screen);
            var canvas = screen.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay; canvas.sortingOrder = -5;
            var scaler = screen.AddComponent<UnityEngine.UI.CanvasScaler>();
            scaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize; scaler.referenceResolution = new Vector2(1920, 1080); scaler.matchWidthOrHeight = 0.5f;
            Color red = Canto.Red;

            // Scanlines: a four-pixel strip repeated down the whole screen.
            var lines = new Texture2D(1, 4, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Repeat, filterMode = FilterMode.Point };
            // The four rows of the strip have alphas 255, 150, 60 and 150.
            lines.SetPixels32(new[] { new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 150), new Color32(255, 255, 255, 60), new Color32(255, 255, 255, 150) });
            lines.Apply();
            var go = new GameObject("scanlines", typeof(RectTransform)); go.transform.SetParent(screen.transform, false);
            scan = go.AddComponent<UnityEngine.UI.RawImage>();
            scan.texture = lines; scan.raycastTarget = false;
            scan.color = new Color(red.r, red.g, red.b, Deck.overlayAlpha);
            // A height of 270 repeats the 4-pixel strip 270 times, giving 1080 texel rows down the
            // screen.
            scan.uvRect = new Rect(0f, 0f, 1f, 270f);
            scan.rectTransform.anchorMin = Vector2.zero; scan.rectTransform.anchorMax = Vector2.one; scan.rectTransform.offsetMin = Vector2.zero; scan.rectTransform.offsetMax = Vector2.zero;

            // The rolling band: a soft bar fading out at both edges.
            var soft = new Texture2D(1, 32, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp };
            var px = new Color32[32];
            // The alpha follows sin² across the 32 rows, so it is near 0 at the ends and near 255
            // in the middle rows.
            for (int i = 0; i < 32; i++) { float s = Mathf.Sin(Mathf.PI * (i + 0.5f) / 32f); px[i] = new Color32(255, 255, 255, (byte)(s * s * 255f)); }
            soft.SetPixels32(px); soft.Apply();
            go = new GameObject("band", typeof(RectTransform)); go.transform.SetParent(screen.transform, false);
            band = go.AddComponent<UnityEngine.UI.RawImage>();
            band.texture = soft; band.raycastTarget = false;
            // These colours are temporary; Screen sets the alpha from the row every time it shows.
            band.color = new Color(red.r, red.g, red.b, Deck.bandAlpha * 2.5f);
            band.rectTransform.anchorMin = new Vector2(0f, 1f); band.rectTransform.anchorMax = new Vector2(1f, 1f); band.rectTransform.pivot = new Vector2(0.5f, 0f);
            band.rectTransform.sizeDelta = new Vector2(0f, 190f);

            // The edges of the screen.
            var sprite = Content.Sprite("-", "-");
            // Four 6-pixel strips, each stretched along one side of the screen.
            var edges = new[]
            {
                new { min = new Vector2(0f, 0f), max = new Vector2(1f, 0f), size = new Vector2(0f, 6f) },
                new { min = new Vector2(0f, 1f), max = new Vector2(1f, 1f), size = new Vector2(0f, 6f) },
                new { min = new Vector2(0f, 0f), max = new Vector2(0f, 1f), size = new Vector2(6f, 0f) },
                new { min = new Vector2(1f, 0f), max = new Vector2(1f, 1f), size = new Vector2(6f, 0f) },
            };
            foreach (var edge in edges)
            {
                var e = new GameObject("edge", typeof(RectTransform)); e.transform.SetParent(screen.transform, false);
                var img = e.AddComponent<UnityEngine.UI.Image>();
                img.sprite = sprite;
                img.color = new Color(red.r, red.g, red.b, 0.6f);
                img.raycastTarget = false;
                img.rectTransform.anchorMin = edge.min; img.rectTransform.anchorMax = edge.max; img.rectTransform.sizeDelta = edge.size;
            }

            // The crosshair: four arms, laid out in Screen.
            cross = new UnityEngine.UI.Image[4];
            for (int i = 0; i < 4; i++)
            {
                var c = new GameObject("cross", typeof(RectTransform)); c.transform.SetParent(screen.transform, false);
                cross[i] = c.AddComponent<UnityEngine.UI.Image>();
                cross[i].sprite = sprite;
                cross[i].color = red;
                cross[i].raycastTarget = false;
            }

            go = new GameObject("label", typeof(RectTransform)); go.transform.SetParent(screen.transform, false);
            label = go.AddComponent<TMPro.TextMeshProUGUI>();
            // Borrows the HUD weight counter's font when there is one; otherwise the label keeps
            // its default font.
            var font = Content.Font(HUDManager.Instance != null && HUDManager.Instance.weightCounter != null ? HUDManager.Instance.weightCounter.font : null);
            if (font != null) label.font = font;
            label.fontSize = 30f;
            label.color = red;
            label.alignment = TMPro.TextAlignmentOptions.Top;
            label.raycastTarget = false;
            label.enableWordWrapping = false;
            label.rectTransform.anchorMin = new Vector2(0.5f, 1f); label.rectTransform.anchorMax = new Vector2(0.5f, 1f); label.rectTransform.pivot = new Vector2(0.5f, 1f);
            label.rectTransform.anchoredPosition = new Vector2(0f, -40f);
            // A 1400 by 90 box hanging 40 pixels below the top centre.
            label.rectTransform.sizeDelta = new Vector2(1400f, 90f);
        }

        // A global volume that greys the world out while a row asks for mono.
        static void BuildGrey()
        {
            try
            {
                var go = new GameObject("ChromeCompany_ControlGrey");
                Object.DontDestroyOnLoad(go);
                if (HUDManager.Instance != null && HUDManager.Instance.insanityScreenFilter != null)
                    go.layer = HUDManager.Instance.insanityScreenFilter.gameObject.layer;
                grey = go.AddComponent<Volume>();
                grey.isGlobal = true;
                grey.priority = 60f;
                grey.weight = 0f;
                var profile = ScriptableObject.CreateInstance<VolumeProfile>();
                greyAdjust = profile.Add<ColorAdjustments>(false);
                greyAdjust.saturation.Override(-100f);
                greyAdjust.contrast.Override(12f);
                grey.sharedProfile = profile;
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Take control grey: " + e.Message); }
        }

        // A held bird's own AI is skipped on the host.
        [HarmonyPatch(typeof(RadMechAI), "DoAIInterval")]
        static class BirdMind
        {
            /// <summary>
            /// A Harmony prefix that returns false skips the original method, so a held bird's
            /// DoAIInterval does not run.
            /// </summary>
            static bool Prefix(RadMechAI __instance) => !HostControlled(__instance);
        }

        // A held seeker's own AI is skipped on the host.
        [HarmonyPatch(typeof(SandSpiderAI), "DoAIInterval")]
        static class SpiderMind
        {
            static bool Prefix(SandSpiderAI __instance) => !HostControlled(__instance);
        }

        // The original EnemyAI.Update, callable without the spider's own Update on top.
        [HarmonyPatch]
        static class EnemyUpdate
        {
            /// <summary>
            /// Harmony replaces Call's body with a copy of the original EnemyAI.Update, so it runs
            /// the base logic on a spider without SandSpiderAI's override.
            /// </summary>
            [HarmonyReversePatch(HarmonyReversePatchType.Original)]
            [HarmonyPatch(typeof(EnemyAI), "Update")]
            public static void Call(EnemyAI instance) => _ = instance;
        }

        // A held spider's Update: the base EnemyAI.Update, then only its mesh movement, with no wall-climbing or target of its own;
        // its walk comes from HostTick.
        [HarmonyPatch(typeof(SandSpiderAI), "Update")]
        static class SpiderBody
        {
            /// <summary>
            /// Runs only for a held, living spider: it runs the base update, clears wall-climbing
            /// and targets, sets speed and animation, syncs the mesh, then runs the private mesh
            /// and path steps. Returning false skips the spider's own Update.
            /// </summary>
            static bool Prefix(SandSpiderAI __instance)
            {
                if (!HostControlled(__instance) || __instance.isEnemyDead)
                    return true;
                try
                {
                    EnemyUpdate.Call(__instance);
                    var tv = Traverse.Create(__instance);
                    tv.Field("onWall").SetValue(false);
                    tv.Field("reachedWallPosition").SetValue(false);
                    __instance.lookingForWallPosition = false;
                    __instance.targetPlayer = null;
                    __instance.movingTowardsTargetPlayer = false;
                    // Its speed off the seeker row, and the walk animation from the agent's velocity.
                    var mine = RowFor(What.Seeker);
                    if (__instance.agent != null) __instance.agent.speed = mine.moveSpeed;
                    // For example, a moveSpeed of 4 gives a spiderSpeed of 5.2.
                    __instance.spiderSpeed = mine.moveSpeed * 1.3f;
                    if (__instance.creatureAnimator != null) __instance.creatureAnimator.SetBool("moving", __instance.agent != null && __instance.agent.velocity.sqrMagnitude > .05f);
                    __instance.SyncMeshContainerPositionToClients();
                    tv.Method("CalculateMeshMovement").GetValue();
                    if (__instance.navigateMeshTowardsPosition) tv.Method("CalculateSpiderPathToPosition").GetValue();
                }
                catch (System.Exception e) { Plugin.Log.LogWarning("Take control seeker: " + e.Message); return true; }   // on failure its own Update runs instead
                return false;
            }
        }

        // Logs the stack of a kill of the controlling player while in control or within 3 s after it.
        public static string KillNote = "none";      // the last kill while in control, with the stack of what asked for it
        /// <summary>
        /// Updated by every KillPlayer call made while control is active; it starts far in the
        /// past, so nothing is logged before any control.
        /// </summary>
        static float lastActiveAt = -100f;

        [HarmonyPatch(typeof(PlayerControllerB), "KillPlayer")]
        static class DeathWatch
        {
            /// <summary>
            /// Logs only when the killed player is the one who took control and the kill comes
            /// during control or within 3 s after it.
            /// </summary>
            static void Prefix(PlayerControllerB __instance)
            {
                if (Active) lastActiveAt = Time.time;
                if (Time.time - lastActiveAt > 3f || __instance != me) return;
                // The stack is put on one line so it fits in a single log entry.
                KillNote = "killed while in control: " + System.Environment.StackTrace.Replace("\n", " | ");
                Plugin.Log.LogWarning("Take control: " + KillNote);
            }
        }

        // A held enemy starts no search of its own.
        [HarmonyPatch(typeof(EnemyAI), "StartSearch"), System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0060:Remove unused parameter")]
        static class NoSearch
        {
            /// <summary>
            /// Returning false skips StartSearch for held enemies, so their own AI cannot restart a
            /// search.
            /// </summary>
            static bool Prefix(EnemyAI __instance) => !HostControlled(__instance);
        }
    }
}
