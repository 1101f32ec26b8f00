/*
 * Runs a toggled targeting HUD that marks one thing under the crosshair and fires one of three
 * actions at it. Tick is meant to run every frame: it closes the HUD when the player can't act,
 * handles the toggle, fades the canvas, and while open calls Look, which resolves what the view
 * ray hits into a Kind and marks it with see-through ghosts through SetTarget. A key press then
 * runs Do or DoControl. Each of these sets its own cooldown timestamp and acts on the target.
 * Enemy actions go through Ask: the host runs HostDo directly, and a client sends a CantoAsk
 * message that the host handles the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BepInEx.Logging;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ChromeCompany
{
    // the red targeting HUD. while it is up it marks whatever the crosshair is on,
    // through walls, only for you. SHORT CIRCUIT, TURN OFF and TAKE CONTROL each
    // have their own key and their own cooldown.
    internal class Canto
    {
        /// <summary>
        /// None means nothing is marked. CanShort, CanOff and CanControl decide which of the three
        /// actions each kind allows.
        /// </summary>
        public enum Kind { None, Turret, Landmine, SpikeTrap, Door, Scav, Coil, HotCoil, Smasher, Drone, OldBird, SeekerMine }

        /// <summary>
        /// Every read goes to the sheet row, so cooldowns, colours, keys and sounds follow the
        /// row's current values and are not cached here.
        /// </summary>
        static CantoRow Row => Sheets.Canto.CantoMk6;

        readonly PlayerControllerB player;
        readonly AudioSource audio;

        // ---------------------------------------------------------- state ---

        float shown;

        GameObject canvas;
        RawImage lines, band;
        Image[] cross;
        TextMeshProUGUI targetText;
        Image shortIcon, offIcon, controlIcon;
        Image shortBack, offBack, controlBack;
        TextMeshProUGUI shortText, offText, controlText;
        CanvasGroup group;

        /// <summary>
        /// Unscaled time when the HUD was last opened. It is the start of the band's sweep cycle.
        /// </summary>
        float openedAt;
        /// <summary>
        /// Scaled Time.time moments when each action is ready again. Zero or any past time means
        /// ready now.
        /// </summary>
        float readyShortAt, readyOffAt, readyControlAt;

        // what the Canto has marked, and the ghost copies drawn through walls
        Component target;
        /// <summary>
        /// The whole object the ghosts are built from. This is often the network object rather than
        /// the component in target.
        /// </summary>
        GameObject targetObject;
        Kind kind = Kind.None;
        /// <summary>
        /// Filled by OpticsScan.MarkInto and emptied whenever the target changes, so the ghosts of
        /// an earlier mark never linger.
        /// </summary>
        readonly List<GameObject> ghosts = new List<GameObject>();
        /// <summary>
        /// Built on the first mark and reused for every later one.
        /// </summary>
        Material paint;

        // the last action taken, for the panel
        public string Last = "none";

        // a smoke test can aim at a thing directly
        public Component TestTarget;
        /// <summary>
        /// Opened counts successful Opens. Used counts each Do and each DoControl that gets past
        /// its kind check.
        /// </summary>
        public int Opened, Used;

        /// <summary>
        /// Incremented by HostDo once the enemy, round and game state are found, before the
        /// code-specific checks. A request that then does nothing, such as a scav that was already
        /// zapped, is still counted.
        /// </summary>
        public static int HostDone;
        public static int ShortsHeard;

        public float Shown => shown;
        public bool Active { get; private set; }
        public bool Owned => Cyberware.Has(Row.id);
        /// <summary>
        /// For example, with readyShortAt at 12 and Time.time at 10 this gives 2. Once the time has
        /// passed, the clamp holds it at 0.
        /// </summary>
        public float ShortLeft => Mathf.Max(0f, readyShortAt - Time.time);
        public float OffLeft => Mathf.Max(0f, readyOffAt - Time.time);
        public float ControlLeft => Mathf.Max(0f, readyControlAt - Time.time);
        /// <summary>
        /// The smaller of the short and off timers, so it reaches zero as soon as either action is
        /// ready. The TAKE CONTROL timer is not part of it.
        /// </summary>
        public float CooldownLeft => Mathf.Min(ShortLeft, OffLeft);
        /// <summary>
        /// For example, with a cooldown of 10, a multiplier of 1 and 4 seconds left, this is 1 -
        /// 0.4 = 0.6. The 0.01 floor keeps a zero cooldown from dividing by zero.
        /// </summary>
        public float CooldownFraction => 1f - Mathf.Clamp01(CooldownLeft / Mathf.Max(0.01f, Row.cooldown * Cyberware.CooldownTimes));
        public Kind Aimed => kind;
        public string AimedName => targetObject != null ? targetObject.name : "nothing";

        // a smoke test can take the cooldown off once an aim has been pushed
        public void TestReady()
        {
            // Time.time is never negative, so after this every *Left property reads 0 at once.
            readyShortAt = readyOffAt = readyControlAt = 0f;
        }

        /// <summary>
        /// The sound source sits on a child of the player, so it moves with the player. Destroy
        /// removes it explicitly.
        /// </summary>
        public Canto(PlayerControllerB player)
        {
            this.player = player;
            var holder = new GameObject("ChromeCompany_CantoAudio");
            holder.transform.SetParent(player.transform, false);
            audio = holder.AddComponent<AudioSource>();
            // spatialBlend 0 makes the sound fully 2D, so it plays at the same level wherever the
            // listener is.
            audio.spatialBlend = 0f;
            audio.playOnAwake = false;

            // The player's movement mixer group is borrowed when it exists, so these sounds follow
            // that group's volume.
            if (player.movementAudio != null)
                audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
        }

        // ---------------------------------------------------------- input ---

        static Key ParseKey(string name, Key fallback)
        {
            // Enum.Parse throws on a null, empty or unknown name and is case-sensitive. Any of
            // these falls back to the given key. A numeric string parses to that enum value.
            try { return (Key)Enum.Parse(typeof(Key), name); }
            catch { return fallback; }
        }

        /// <summary>
        /// Parsed again on every read, so a changed key in the sheet takes effect without a
        /// restart.
        /// </summary>
        public static Key ShortKey => ParseKey(Row.keyShort, Key.C);
        public static Key OffKey => ParseKey(Row.keyOff, Key.V);

        // ---------------------------------------------------------- audio ---

        // what an asset id plays as
        static string AssetOut(string assetId)
        {
            // A linear search through Assets.All. An id with no match is returned unchanged.
            foreach (var a in Assets.All)
                if (a.id == assetId) return a.@out;
            return assetId;
        }

        void Play(string assetId, float volume)
        {
            // An asset with no clips stays silent. Otherwise Random.Range with an exclusive upper
            // bound picks any one of the clips with equal chance.
            var clips = Content.Clips(assetId);
            if (clips.Length == 0) return;
            audio.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
        }

        // ------------------------------------------------------- targeting ---

        // SHORT CIRCUIT works on turrets, landmines, powered doors, Space Scavs,
        // the irradiated coil-head, the Smasher and the seeker mine.
        public static bool CanShort(Kind k) => k == Kind.Turret || k == Kind.Landmine || k == Kind.Door || k == Kind.Scav || k == Kind.HotCoil || k == Kind.Smasher || k == Kind.SeekerMine;

        // TAKE CONTROL works on the turret, the drone, the Old Bird and the seeker mine.
        public static bool CanControl(Kind k) => k == Kind.Turret || k == Kind.Drone || k == Kind.OldBird || k == Kind.SeekerMine;

        // OFF: the turret, the mine and both coil-heads.
        public static bool CanOff(Kind k) => k == Kind.Turret || k == Kind.Landmine || k == Kind.Coil || k == Kind.HotCoil;

        /// <summary>
        /// These labels appear on the HUD and in Last. None, and any value not listed, reads NO
        /// TARGET.
        /// </summary>
        static string NameOf(Kind k)
        {
            switch (k)
            {
                case Kind.Turret: return "TURRET";
                case Kind.Landmine: return "LANDMINE";
                case Kind.SpikeTrap: return "SPIKE TRAP";
                case Kind.Door: return "SLIDING DOOR";
                case Kind.Scav: return "SPACE SCAV";
                case Kind.Coil: return "COIL-HEAD";
                case Kind.HotCoil: return "IRRADIATED COIL-HEAD";
                case Kind.Smasher: return "ADAM SMASHER";
                case Kind.Drone: return "GRIFFIN DRONE";
                case Kind.OldBird: return "OLD BIRD";
                case Kind.SeekerMine: return "SEEKER MINE";
                default: return "NO TARGET";
            }
        }

        // --------------------------------------------------------- activate ---

        public void Open()
        {
            // Opening twice does nothing, and neither does opening without the implant or while
            // dead.
            if (Active || !Owned || player.isPlayerDead) return;
            Active = true;
            // Unscaled time keeps the band sweep moving regardless of Time.timeScale.
            openedAt = Time.unscaledTime;
            Opened++;

            // blades and guns are put away while the Canto is up
            var rig = Rig.Instance;
            if (rig != null)
            {
                foreach (var b in rig.Melee) if (b != null) b.Retract();
                foreach (var g in rig.Guns) if (g != null) g.Retract();
            }

            // Build only does work on the first open. After that the same canvas is shown again,
            // and Tick fades its CanvasGroup up from wherever shown stands.
            Build();
            canvas.SetActive(true);
            Play(Row.sndOpen, 0.9f);
            Heard.Send(player, Row.sndOpen, 0f);
        }

        /// <summary>
        /// Clearing the target destroys the ghosts straight away. The canvas stays active and fades
        /// out in Tick until shown reaches zero.
        /// </summary>
        public void Close(bool used)
        {
            if (!Active) return;
            Active = false;
            SetTarget(null, null, Kind.None);
            Play(Row.sndOpen, 0.9f);
        }

        /// <summary>
        /// Unlike Close, this plays no sound and destroys both the canvas and the audio holder
        /// object.
        /// </summary>
        public void Destroy()
        {
            Active = false;
            SetTarget(null, null, Kind.None);
            if (canvas != null) UnityEngine.Object.Destroy(canvas);
            if (audio != null) UnityEngine.Object.Destroy(audio.gameObject);
        }

        // --------------------------------------------------------- the HUD ---

        static Image NewImage(string name, Transform parent, Sprite sprite, Color colour)
        {
            // Creating the object with RectTransform makes it a UI element from the start.
            // raycastTarget false keeps the HUD from catching pointer events.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var image = go.AddComponent<Image>();
            image.sprite = sprite;
            image.color = colour;
            image.raycastTarget = false;
            return image;
        }

        static TextMeshProUGUI NewText(Transform parent, TMP_FontAsset font,
            float size, Color colour, TextAlignmentOptions align)
        {
            var go = new GameObject("text", typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var t = go.AddComponent<TextMeshProUGUI>();
            if (font != null) t.font = font;
            t.fontSize = size;
            t.color = colour;
            t.alignment = align;
            t.raycastTarget = false;
            // With wrapping off and overflow allowed, long labels run past the 400-unit box
            // instead of breaking or being cut.
            t.enableWordWrapping = false;
            t.overflowMode = TextOverflowModes.Overflow;
            return t;
        }

        void Build()
        {
            // Built once and kept for the life of this Canto. Open only shows it again.
            if (canvas != null) return;

            canvas = new GameObject("ChromeCompany_Canto");
            // Kept across scene loads, so the HUD survives a level change without being rebuilt.
            UnityEngine.Object.DontDestroyOnLoad(canvas);

            var c = canvas.AddComponent<Canvas>();
            c.renderMode = RenderMode.ScreenSpaceOverlay;
            // A negative sorting order draws this overlay beneath overlay canvases with a higher
            // order.
            c.sortingOrder = -6;
            var scaler = canvas.AddComponent<CanvasScaler>();
            // Scaling from a 1920x1080 reference, weighted equally between width and height, means
            // every position and size below is in reference units, not screen pixels.
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            scaler.matchWidthOrHeight = 0.5f;

            // The weight counter's font is borrowed when the game HUD exists. Otherwise
            // Content.Font receives null.
            var font = HUDManager.Instance != null && HUDManager.Instance.weightCounter != null
                ? HUDManager.Instance.weightCounter.font : null;
            var red = new Color(Row.r, Row.g, Row.b, 1f);

            // the scanline overlay: a 4-pixel alpha pattern tiled down the screen
            var scanTexture = new Texture2D(1, 4, TextureFormat.RGBA32, false);
            // Repeat wrapping lets the uvRect height tile the 4-row pattern. Point filtering keeps
            // each line hard-edged instead of blurred.
            scanTexture.wrapMode = TextureWrapMode.Repeat;
            scanTexture.filterMode = FilterMode.Point;
            scanTexture.SetPixels32(new Color32[]
            {
                new Color32(255, 255, 255, 255),
                new Color32(255, 255, 255, 150),
                new Color32(255, 255, 255, 60),
                new Color32(255, 255, 255, 150),
            });
            scanTexture.Apply();

            var linesGO = new GameObject("scanlines", typeof(RectTransform));
            linesGO.transform.SetParent(canvas.transform, false);
            lines = linesGO.AddComponent<RawImage>();
            lines.texture = scanTexture;
            lines.raycastTarget = false;
            lines.color = new Color(red.r, red.g, red.b, Row.overlayAlpha);
            // A UV height of 270 repeats the 4-row texture 270 times, which is 1080 rows across
            // the screen, matching the reference height.
            lines.uvRect = new Rect(0f, 0f, 1f, 270f);
            lines.rectTransform.anchorMin = Vector2.zero;
            lines.rectTransform.anchorMax = Vector2.one;
            lines.rectTransform.offsetMin = Vector2.zero;
            lines.rectTransform.offsetMax = Vector2.zero;

            // the sweep: a band down the screen that fades in and out at its edges
            var bandTexture = new Texture2D(1, 32, TextureFormat.RGBA32, false);
            // Clamp keeps the transparent ends of the band from wrapping into each other.
            bandTexture.wrapMode = TextureWrapMode.Clamp;
            var strip = new Color32[32];
            for (int y = 0; y < 32; y++)
            {
                // Each row's alpha follows sin squared across the strip. At y=0 the sine is about
                // 0.049, so alpha rounds to 0. At y=15 it is about 0.999, giving about 254. The
                // middle is nearly opaque and the edges fade out.
                float u = Mathf.Sin(Mathf.PI * (y + 0.5f) / 32f);
                byte a = (byte)(u * u * 255f);
                strip[y] = new Color32(255, 255, 255, a);
            }
            bandTexture.SetPixels32(strip);
            bandTexture.Apply();

            var bandGO = new GameObject("band", typeof(RectTransform));
            bandGO.transform.SetParent(canvas.transform, false);
            band = bandGO.AddComponent<RawImage>();
            band.texture = bandTexture;
            band.raycastTarget = false;
            band.color = new Color(red.r, red.g, red.b, Row.bandAlpha);
            // Anchored to the top edge with its pivot at its own bottom, a y of 0 places the
            // 190-tall band just above the screen. Tick slides it down to -1270, which is 1080
            // plus 190, so it leaves fully below.
            band.rectTransform.anchorMin = new Vector2(0f, 1f);
            band.rectTransform.anchorMax = new Vector2(1f, 1f);
            band.rectTransform.pivot = new Vector2(0.5f, 0f);
            band.rectTransform.sizeDelta = new Vector2(0f, 190f);

            // the crosshair, quartered with a dot in the middle
            var atlasFlat = Content.Sprite("-", "-");
            cross = new Image[5];
            // Four arms sit 18 units from the centre, with the dot at index 4. The vertical arms
            // are 2x14 and the horizontal ones 14x2, so each arm spans from 11 to 25 units out.
            var pos = new Vector2[]
            {
                new Vector2(0, 18), new Vector2(0, -18), new Vector2(18, 0), new Vector2(-18, 0),
                Vector2.zero,
            };
            var size = new Vector2[]
            {
                new Vector2(2, 14), new Vector2(2, 14), new Vector2(14, 2), new Vector2(14, 2),
                new Vector2(3, 3),
            };
            // New RectTransforms anchor at the centre by default, so these positions are measured
            // from the middle of the screen.
            for (int i = 0; i < 5; i++)
            {
                cross[i] = NewImage("cross", canvas.transform, atlasFlat, red);
                cross[i].rectTransform.anchoredPosition = pos[i];
                cross[i].rectTransform.sizeDelta = size[i];
            }

            var hudFont = Content.Font(font);

            // Right-aligned in a 400-wide box centred at x -276, so the name ends 76 units left of
            // the screen centre.
            targetText = NewText(canvas.transform, hudFont, 30, red, TextAlignmentOptions.Right);
            targetText.rectTransform.anchoredPosition = new Vector2(-276f, 136f);
            targetText.rectTransform.sizeDelta = new Vector2(400f, 30f);

            // the atlas the icons are drawn from
            var atlas = AssetOut(Row.atlas);

            // a plate behind each icon: lit when available, dim when spent
            shortBack = NewImage("shortPlate", canvas.transform, atlasFlat, new Color(red.r, red.g, red.b, 0.22f));
            // Each 104-unit plate shares its position with a 92-unit icon. The three rows sit at y
            // 56, -60 and -176, 116 apart. Each label's 400-wide box centred at x -394 ends at
            // -194, just left of the plate.
            shortBack.rectTransform.anchoredPosition = new Vector2(-124f, 56f);
            shortBack.rectTransform.sizeDelta = new Vector2(104f, 104f);
            offBack = NewImage("offPlate", canvas.transform, atlasFlat, new Color(red.r, red.g, red.b, 0.22f));
            offBack.rectTransform.anchoredPosition = new Vector2(-124f, -60f);
            offBack.rectTransform.sizeDelta = new Vector2(104f, 104f);

            shortIcon = NewImage("short", canvas.transform, Content.Sprite(atlas, Row.iconShort), red);
            shortIcon.preserveAspect = true;
            shortIcon.rectTransform.anchoredPosition = new Vector2(-124f, 56f);
            shortIcon.rectTransform.sizeDelta = new Vector2(92f, 92f);
            shortText = NewText(canvas.transform, hudFont, 32, red, TextAlignmentOptions.Right);
            shortText.rectTransform.anchoredPosition = new Vector2(-394f, 56f);
            shortText.rectTransform.sizeDelta = new Vector2(400f, 30f);

            offIcon = NewImage("off", canvas.transform, Content.Sprite(atlas, Row.iconOff), red);
            offIcon.preserveAspect = true;
            offIcon.rectTransform.anchoredPosition = new Vector2(-124f, -60f);
            offIcon.rectTransform.sizeDelta = new Vector2(92f, 92f);
            offText = NewText(canvas.transform, hudFont, 32, red, TextAlignmentOptions.Right);
            offText.rectTransform.anchoredPosition = new Vector2(-394f, -60f);
            offText.rectTransform.sizeDelta = new Vector2(400f, 30f);

            controlBack = NewImage("controlPlate", canvas.transform, atlasFlat, new Color(red.r, red.g, red.b, 0.22f));
            controlBack.rectTransform.anchoredPosition = new Vector2(-124f, -176f);
            controlBack.rectTransform.sizeDelta = new Vector2(104f, 104f);
            controlIcon = NewImage("control", canvas.transform, Content.Sprite(atlas, Row.iconControl), red);
            controlIcon.preserveAspect = true;
            controlIcon.rectTransform.anchoredPosition = new Vector2(-124f, -176f);
            controlIcon.rectTransform.sizeDelta = new Vector2(92f, 92f);
            controlText = NewText(canvas.transform, hudFont, 32, red, TextAlignmentOptions.Right);
            controlText.rectTransform.anchoredPosition = new Vector2(-394f, -176f);
            controlText.rectTransform.sizeDelta = new Vector2(400f, 30f);

            // Tick sets the group's alpha each frame from shown. It starts at 0 so the first open
            // fades in rather than popping.
            group = canvas.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = false;
            group.blocksRaycasts = false;
            // Built hidden. Open activates it right after Build returns.
            canvas.SetActive(false);
        }

        // ----------------------------------------------------------- mark ---

        // a component above the collider, or anywhere under its network object
        static T Under<T>(Collider c) where T : Component
        {
            // The parents are searched first. Failing that, the search goes down from the
            // enclosing network object, which reaches components on sibling branches of the same
            // networked thing.
            var t = c.GetComponentInParent<T>();
            if (t != null) return t;
            var n = c.GetComponentInParent<NetworkObject>();
            return n != null ? n.GetComponentInChildren<T>() : null;
        }

        // the whole thing a part belongs to: its network object, if it has one
        static GameObject WholeOf(Component part)
        {
            // Marking the network object's root ghosts the whole machine, not just the part that
            // was hit.
            var n = part.GetComponentInParent<NetworkObject>();
            return n != null ? n.gameObject : part.gameObject;
        }

        /// <summary>
        /// The checks run in a fixed order: drone hitbox, boss hitbox, enemy, turret, landmine,
        /// door. An enemy that matches none of the enemy rules returns false without trying the
        /// turret, mine or door checks. On false, the outputs stay null and None.
        /// </summary>
        bool Resolve(Collider c, out Component found, out GameObject whole, out Kind k)
        {
            found = null;
            whole = null;
            k = Kind.None;

            // the drone, through its hitbox, unless it is switched off
            var hitbox = c.GetComponentInParent<DroneHitbox>();
            // A dead drone is not marked. Its collider then goes on to the checks below.
            if (hitbox != null && hitbox.Owner != null && hitbox.Owner.State != Drone.Dead)
            {
                found = hitbox.Owner;
                whole = hitbox.Owner.gameObject;
                k = Kind.Drone;
                return true;
            }

            // the Smasher, through its hitbox, while it is alive
            var bossHit = c.GetComponentInParent<BossHitbox>();
            if (bossHit != null && bossHit.Owner != null && bossHit.Owner.Alive && bossHit.Owner.Body != null)
            {
                found = bossHit;
                whole = bossHit.Owner.Body;
                k = Kind.Smasher;
                return true;
            }

            // A collider carrying EnemyAICollisionDetect gives its enemy directly. Otherwise the
            // nearest parent EnemyAI is used.
            var detect = c.GetComponent<EnemyAICollisionDetect>();
            var enemy = detect != null ? detect.mainScript : c.GetComponentInParent<EnemyAI>();
            if (enemy != null)
            {
                // a dead enemy is not something to mark
                if (enemy.isEnemyDead) return false;

                // The scav test comes before the others, so it is tried before any type-based
                // check.
                if (SpaceScav.Is(enemy))
                {
                    found = enemy; whole = enemy.gameObject; k = Kind.Scav;
                    return true;
                }
                // the irradiated coil-head is a SpringManAI too; its own test names it
                if (enemy is SpringManAI)
                {
                    found = enemy; whole = enemy.gameObject;
                    k = Irradiated.Is(enemy) ? Kind.HotCoil : Kind.Coil;
                    return true;
                }
                if (Seeker.Is(enemy))
                {
                    found = enemy; whole = enemy.gameObject;
                    k = Kind.SeekerMine;
                    return true;
                }
                // the Old Bird only while it is on the ground
                if (enemy is RadMechAI && !Traverse.Create(enemy).Field("inFlyingMode").GetValue<bool>())
                {
                    found = enemy; whole = enemy.gameObject;
                    k = Kind.OldBird;
                    return true;
                }
                return false;
            }

            var turret = Under<Turret>(c);
            if (turret != null) { found = turret; whole = WholeOf(turret); k = Kind.Turret; return true; }

            var mine = Under<Landmine>(c);
            if (mine != null)
            {
                // An exploded mine returns false without trying the door check.
                if (mine.hasExploded) return false;
                found = mine; whole = WholeOf(mine); k = Kind.Landmine; return true;
            }

            var door = Under<TerminalAccessibleObject>(c);
            // Only doors with isBigDoor count. The mark is drawn on the door's own object, not its
            // network object.
            if (door != null && door.isBigDoor) { found = door; whole = door.gameObject; k = Kind.Door; return true; }

            return false;
        }

        // where the Canto is actually looking, this frame
        void Look()
        {
            // A smoke-test target takes priority. If none of its child colliders resolve, aiming
            // falls back to the camera as usual.
            var smoke = TestTarget;
            if (smoke != null)
            {
                // Only the first collider found under the test target is tried.
                var any = smoke.GetComponentInChildren<Collider>();
                if (any != null && Resolve(any, out var found0, out var whole0, out var k0))
                {
                    SetTarget(found0, whole0, k0);
                    return;
                }
            }

            var eye = player.gameplayCamera.transform;

            // a scav the netrunner sees wins first
            var seen = Netrunner.CantoTarget(eye);
            // The scav is marked on its own object, and the sphere cast is skipped this frame.
            if (seen != null)
            {
                SetTarget(seen, seen.gameObject, Kind.Scav);
                return;
            }

            // A 0.2-radius sphere along the view, up to Row.range, on all layers (~0), and
            // including triggers so trigger hitboxes can be marked. SphereCastAll returns hits in
            // no set order, so they are sorted nearest first.
            var hits = Physics.SphereCastAll(eye.position, 0.2f, eye.forward,
                Row.range, ~0, QueryTriggerInteraction.Collide);
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            foreach (var hit in hits)
            {
                // Anything under the player's own root is skipped, so the Canto never marks the
                // wearer.
                if (hit.collider == null || hit.transform.root == player.transform.root) continue;
                // A hit with distance 0 is a collider the sphere already overlapped at its start,
                // and it is passed over.
                if (hit.distance <= 0f) continue;

                if (Resolve(hit.collider, out var found, out var whole, out var k))
                {
                    SetTarget(found, whole, k);
                    return;
                }

                // Triggers never block. Solid colliders on layers other than the two below are
                // looked past as well.
                if (hit.collider.isTrigger) continue;
                var layer = hit.collider.gameObject.layer;

                // solid level geometry stops the beam
                if (layer == 8 || layer == 11) break;
            }

            // Reached when nothing resolved before the beam stopped or ran out of range, and it
            // clears the mark.
            SetTarget(null, null, Kind.None);
        }

        void SetTarget(Component found, GameObject whole, Kind k)
        {
            // Look calls this every frame. An unchanged component and kind returns here, so the
            // ghosts are not rebuilt and the target sound does not repeat.
            if (found == target && k == kind) return;

            // the old ghosts come off first
            foreach (var g in ghosts) if (g != null) UnityEngine.Object.Destroy(g);
            // The list is emptied even when entries were already destroyed elsewhere.
            ghosts.Clear();

            target = found;
            targetObject = whole;
            kind = k;

            // Clearing the target plays no sound and builds no ghosts.
            if (whole == null) return;
            // The target sound plays only while the HUD is up. A smoke-test mark made while closed
            // stays silent.
            if (Active) Play(Row.sndTarget, 0.8f);

            // the see-through paint is created once and reused
            if (paint == null)
                paint = OpticsScan.PaintThrough(new Color(Row.r, Row.g, Row.b, Row.highlightAlpha));
            // MarkInto adds its ghosts to this list, which lets the next SetTarget destroy them.
            OpticsScan.MarkInto(whole, paint, ghosts);
        }

        // ------------------------------------------------------------ loop ---

        // canAct is the same sane-state rule the toggles use; each action fires on its own key
        public void Tick(bool canAct, bool toggle, bool pressShort, bool pressOff, bool pressControl = false)
        {
            // The forced close runs before the toggle is checked. On a frame where canAct is
            // false, a toggle press cannot reopen the HUD.
            if (Active && (player.isPlayerDead || !Owned || !canAct))
                Close(false);

            // The toggle is ignored unless the player can act. When they can, it flips between
            // open and closed.
            if (toggle && canAct)
            {
                if (Active) Close(false);
                else Open();
            }

            // Before the first Open there is no canvas, and the fade is skipped.
            if (canvas != null && group != null)
            {
                // Each frame steps by dt/fade. With fade 0.25, shown goes from 0 to 1 in a quarter
                // second. The 0.01 floor keeps a zero fade from dividing by zero.
                shown = Mathf.MoveTowards(shown, Active ? 1f : 0f, Time.unscaledDeltaTime / Mathf.Max(0.01f, Row.fade));
                group.alpha = shown;

                // once faded out, the HUD is switched off
                if (!Active && shown <= 0f && canvas.activeSelf) canvas.SetActive(false);

                // the band keeps travelling while the HUD fades out
                if (!Active && band != null && canvas.activeSelf)
                {
                    // The remainder is taken first, then divided. With bandTime 2 and 5 seconds
                    // since opening, 5 % 2 = 1, so p = 0.5 and the band sits at y -635. The 0.2
                    // floor keeps the period from reaching zero.
                    float p = (Time.unscaledTime - openedAt) % Mathf.Max(0.2f, Row.bandTime) / Mathf.Max(0.2f, Row.bandTime);
                    band.rectTransform.anchoredPosition = new Vector2(0f, Mathf.Lerp(0f, -1270f, p));
                }
            }

            // Targeting and the action keys only run while open. A closed HUD keeps its last mark
            // only if SetTarget was not cleared.
            if (!Active) return;

            Look();

            // Ready elements use the sheet red. Spent ones use a faint grey.
            var red = new Color(Row.r, Row.g, Row.b, 1f);
            var spent = new Color(0.5f, 0.5f, 0.5f, 0.35f);

            // the band travels down the screen
            float t = (Time.unscaledTime - openedAt) % Mathf.Max(0.2f, Row.bandTime) / Mathf.Max(0.2f, Row.bandTime);
            // The same cycle as the fade-out branch, so the band does not jump when the HUD
            // closes.
            band.rectTransform.anchoredPosition = new Vector2(0f, Mathf.Lerp(0f, -1270f, t));

            lines.uvRect = new Rect(0f, 0f, 1f, 270f);

            // An action is ready only when the marked kind supports it and its own timer has run
            // out.
            bool canShort = CanShort(kind) && ShortLeft <= 0f;
            bool canTurnOff = CanOff(kind) && OffLeft <= 0f;
            bool canControl = CanControl(kind) && ControlLeft <= 0f;

            // a target the netrunner knows is shown by its own name
            if (target is EnemyAI marked && Netrunner.Is(marked))
                targetText.text = Netrunner.Row.name.ToUpperInvariant();
            else
                targetText.text = NameOf(kind);
            // With nothing marked, the label is drawn at half alpha.
            targetText.color = kind == Kind.None ? new Color(red.r, red.g, red.b, 0.5f) : red;

            // CeilToInt rounds the countdown up, so 2.3 seconds left shows as 3s. The suffix
            // disappears once the timer reads 0.
            shortText.text = "[" + Hud.KeyLabel(ShortKey) + "]  SHORT CIRCUIT" + (ShortLeft > 0 ? "  " + Mathf.CeilToInt(ShortLeft) + "s" : "");
            offText.text = "[" + Hud.KeyLabel(OffKey) + "]  TURN OFF" + (OffLeft > 0 ? "  " + Mathf.CeilToInt(OffLeft) + "s" : "");

            // ready icons pulse between 0.7 and 1.0
            float pulse = 0.85f + 0.15f * Mathf.Sin(Time.unscaledTime * 6f);
            // Ready rows pulse in a pale red. Spent rows go grey, and their plate drops from 0.30
            // to 0.08 alpha.
            shortText.color = canShort ? red : spent;
            shortIcon.color = canShort ? new Color(1f, 0.55f, 0.5f, pulse) : spent;
            offText.color = canTurnOff ? red : spent;
            offIcon.color = canTurnOff ? new Color(1f, 0.55f, 0.5f, pulse) : spent;
            shortBack.color = new Color(red.r, red.g, red.b, canShort ? 0.30f : 0.08f);
            offBack.color = new Color(red.r, red.g, red.b, canTurnOff ? 0.30f : 0.08f);

            controlText.text = "[" + Hud.KeyLabel(TakeControl.ControlKey) + "]  TAKE CONTROL"
                + (ControlLeft > 0 ? "  " + Mathf.CeilToInt(ControlLeft) + "s" : "");
            controlText.color = canControl ? red : spent;
            controlIcon.color = canControl ? new Color(1f, 0.55f, 0.5f, pulse) : spent;
            controlBack.color = new Color(red.r, red.g, red.b, canControl ? 0.30f : 0.08f);

            // The crosshair turns white while something is marked and stays translucent red
            // otherwise.
            foreach (var x in cross) x.color = kind == Kind.None
                ? new Color(red.r, red.g, red.b, 0.7f) : Color.white;

            // Only one action fires per frame, in the order short, off, control. Do runs before
            // Close because it reads target and kind, which Close clears.
            if (pressShort && canShort) { Do(true); Close(true); }
            else if (pressOff && canTurnOff) { Do(false); Close(true); }
            else if (pressControl && canControl)
            {
                // the target is taken before closing clears it
                var thing = target;
                var k = kind;
                Close(true);
                DoControl(thing, k);
            }
        }

        /// <summary>
        /// The cooldown is set before the action runs, so an action that throws still spends it.
        /// </summary>
        void Do(bool shortCircuit)
        {
            Used++;
            Last = (shortCircuit ? "short circuit" : "turn off") + " on " + NameOf(kind);

            // For example, a cooldown of 8 with CooldownTimes 0.5 makes the action ready 4 seconds
            // from now. Short and off each have their own timestamp.
            if (shortCircuit) readyShortAt = Time.time + Row.cooldown * Cyberware.CooldownTimes;
            else readyOffAt = Time.time + Row.cooldown * Cyberware.CooldownTimes;

            Play(shortCircuit ? Row.sndShort : Row.sndOff, 0.9f);

            // remembered so this machine knows it fired the short circuit itself
            if (shortCircuit) LocalShortAt = Time.time;

            var rig = Rig.Instance;
            // The player's client id, sent with the RPCs and host requests below.
            int plr = (int)player.playerClientId;

            // Any exception in an action, including a bad cast, is logged as a warning. The log
            // line for Last still follows.
            try
            {
                switch (kind)
                {
                    case Kind.Turret:
                    {
                        // short: berserk; off: off for a while, then back on
                        var turret = (Turret)target;
                        ArcsOn(turret);
                        if (shortCircuit)
                        {
                            // The turret's private mode switch is called by name, with the sheet's
                            // value passed as is, before the berserk request goes to the server
                            // with the player's id.
                            Traverse.Create(turret).Method("SwitchTurretMode", 3).GetValue();
                            turret.EnterBerserkModeServerRpc(plr);
                        }
                        else
                        {
                            turret.ToggleTurretServerRpc(false);
                            // The coroutine runs on the rig's MonoBehaviour. After offTime it asks
                            // for the turret to be switched back on, unless the turret has been
                            // destroyed by then.
                            rig.StartCoroutine(After(Row.offTime, () =>
                            {
                                if (turret != null) turret.ToggleTurretServerRpc(true);
                            }));
                        }
                        break;
                    }

                    case Kind.Landmine:
                    {
                        var mine = (Landmine)target;
                        ArcsOn(mine);
                        if (shortCircuit)
                            mine.ExplodeMineServerRpc();
                        else
                        {
                            // disarmed for a while, then armed again if it is still there
                            mine.ToggleMineServerRpc(false);
                            rig.StartCoroutine(After(Row.offTime, () =>
                            {
                                if (mine != null && !mine.hasExploded) mine.ToggleMineServerRpc(true);
                            }));
                        }
                        break;
                    }

                    case Kind.Door:
                    {
                        // a powered door flips open or shut
                        var door = (TerminalAccessibleObject)target;
                        ArcsOn(door);
                        // The private open flag is read by name, and the server is asked for the
                        // opposite state, so each use flips the door.
                        bool open = Traverse.Create(door).Field("isDoorOpen").GetValue<bool>();
                        door.SetDoorOpenServerRpc(!open);
                        break;
                    }

                    case Kind.Scav:
                    {
                        // the host decides; a client only asks
                        Ask(1, (EnemyAI)target, plr);
                        break;
                    }

                    case Kind.Coil:
                    {
                        // CanShort excludes Coil, so only TURN OFF reaches this case, and it
                        // always sends code 2.
                        Ask(2, (EnemyAI)target, plr);
                        break;
                    }

                    // the irradiated coil-head: TURN OFF stops it, SHORT CIRCUIT removes it
                    case Kind.HotCoil:
                    {
                        Ask(shortCircuit ? 3 : 2, (EnemyAI)target, plr);
                        break;
                    }

                    // the Smasher takes the hit through its hitbox, so a client does
                    // not write the host's copy of the body
                    case Kind.Smasher:
                    {
                        var hit = (BossHitbox)target;
                        // The Smasher takes the sheet damage in the direction the player is
                        // looking.
                        hit.Hit(Row.smasherDamage, player.gameplayCamera.transform.forward, player, true, 5);
                        // The host shows and broadcasts the arcs itself. A client asks with code
                        // 5, which HostDo answers with HostSmasherArcs.
                        if (Net.IsHost) HostSmasherArcs();
                        else Net.Send(Net.Kind.CantoAsk, 5, 0, 0f);
                        break;
                    }

                    // the seeker mine is handled by the host
                    case Kind.SeekerMine:
                    {
                        // Code 6 makes the host call Seeker.HostPop with the mine's network id.
                        Ask(6, (EnemyAI)target, plr);
                        break;
                    }
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Canto: " + e); }

            // Logged whether or not the action succeeded.
            Plugin.Log.LogInfo("Canto: " + Last);
        }

        // ----------------------------------------------- take control ---

        // TAKE CONTROL on whatever the Canto has marked
        public void DoControl(Component thing, Kind k)
        {
            // Only the four kinds CanControl accepts map to a control mode. Anything else returns
            // below without spending a cooldown.
            var what = k switch
            {
                Kind.Turret => TakeControl.What.Turret,
                Kind.Drone => TakeControl.What.Drone,
                Kind.OldBird => TakeControl.What.OldBird,
                Kind.SeekerMine => TakeControl.What.Seeker,
                _ => TakeControl.What.None,
            };
            if (what == TakeControl.What.None || thing == null) return;

            Used++;
            Last = "take control on " + NameOf(k);
            // TAKE CONTROL uses its own controlCooldown, scaled by the same multiplier as the
            // other two actions.
            readyControlAt = Time.time + Row.controlCooldown * Cyberware.CooldownTimes;
            Play(Row.sndControl, 0.9f);

            // the drone arcs locally; everything else arcs on every client
            if (k == Kind.Drone) Arcs.On(thing.gameObject, Row.arcTime);
            else ArcsOn(thing);

            // Runs after Close, so the HUD is already fading when control begins.
            TakeControl.Begin(player, what, thing);

            Plugin.Log.LogInfo("Canto: " + Last);
        }

        // arcs a thing on every client when it is networked, locally otherwise
        static void ArcsOn(Component thing)
        {
            // A thing without a network object arcs only on this machine. A networked one arcs
            // everywhere, directly on the host or through a code 4 request from a client.
            if (thing == null) return;
            var net = thing.GetComponentInParent<NetworkObject>();
            if (net == null) { Arcs.On(thing.gameObject, Row.arcTime); return; }
            if (Net.IsHost) HostArcs(net.NetworkObjectId);
            else Net.Send(Net.Kind.CantoAsk, 4, (int)net.NetworkObjectId, 0f);
        }

        // the Smasher's arcs, sent to every client and shown here
        public static void HostSmasherArcs()
        {
            // The 2 in this message sets it apart from the 1 that HostArcs sends for a single
            // object.
            Net.Send(Net.Kind.CantoArcs, 0, 2, Row.arcTime);
            SmasherArcs(Row.arcTime);
        }

        public static void SmasherArcs(float seconds)
        {
            // Found through the rig. When there is no boss or no body, nothing is shown.
            var boss = Rig.Instance != null && Rig.Instance.Bosses != null ? Rig.Instance.Bosses.Boss : null;
            if (boss != null && boss.Body != null) Arcs.On(boss.Body, seconds, 3.4f);
        }

        public static void HostArcs(ulong id)
        {
            // Sends the object's network id to the clients with the sheet's arc time, then arcs it
            // locally.
            Net.Send(Net.Kind.CantoArcs, (int)id, 1, Row.arcTime);
            Arcs.On(id, Row.arcTime);
        }

        /// <summary>
        /// WaitForSeconds follows scaled time. An exception from the delayed action is logged with
        /// its message only and ends the coroutine quietly.
        /// </summary>
        static IEnumerator After(float seconds, Action then)
        {
            yield return new WaitForSeconds(seconds);
            try { then(); } catch (Exception e) { Plugin.Log.LogWarning("Canto: " + e.Message); }
        }

        // a client sends one request and the host carries it out in HostDo
        static void Ask(int what, EnemyAI enemy, int playerId)
        {
            // An enemy without a network object cannot be named to the host, so the request is
            // dropped.
            if (enemy == null || enemy.NetworkObject == null) return;
            if (Net.IsHost) HostDo(what, enemy.NetworkObjectId, playerId);
            else Net.Send(Net.Kind.CantoAsk, what, (int)enemy.NetworkObjectId, playerId);
        }

        // 1: short the scav, 2: switch a coil-head off, 3: short the irradiated
        // coil-head, 4: arcs on a thing, 5: the Smasher's arcs, 6: the seeker mine
        public static void HostDo(int what, ulong id, int playerId)
        {
            // Only the host carries out requests. Any other caller returns immediately.
            if (!Net.IsHost) return;

            // Codes 4 to 6 need no enemy lookup and return before it.
            if (what == 4) { HostArcs(id); return; }
            if (what == 5) { HostSmasherArcs(); return; }
            if (what == 6) { Seeker.HostPop(id); return; }

            var man = NetworkManager.Singleton;
            NetworkObject netObj = null;
            // The id is resolved through the spawn manager. An id that is no longer spawned ends
            // the request silently.
            if (man == null || man.SpawnManager == null || !man.SpawnManager.SpawnedObjects.TryGetValue(id, out netObj) || netObj == null) return;
            var enemy = netObj.GetComponent<EnemyAI>();
            var sor = StartOfRound.Instance;
            var round = RoundManager.Instance;
            if (enemy == null || enemy.isEnemyDead || sor == null || round == null) return;
            // A player index outside the player list becomes null rather than failing.
            var player = playerId >= 0 && playerId < sor.allPlayerScripts.Length ? sor.allPlayerScripts[playerId] : null;
            HostDone++;

            if (what == 1)
            {
                // the scav is provoked, arcs on every client, and is fried after a jitter
                if (SpaceScav.Is(enemy))
                {
                    var look = SpaceScav.LookOf(enemy);
                    // A scav with no look, or one already zapped, is left alone, so a repeated
                    // request cannot fry it twice.
                    if (look == null || look.Zapped) return;

                    SpaceScav.HostProvoke(look, player);
                    Net.Send(Net.Kind.CantoArcs, (int)id, 0, 0f);
                    SpaceScav.Zap(id);
                    // Fry runs on the rig after the jitter delay. Without a rig the scav is
                    // provoked and zapped but not killed here.
                    if (Rig.Instance != null)
                        Rig.Instance.StartCoroutine(Fry(enemy, look));
                }

                return;
            }

            if (what == 2)
            {
                // the coil-head is put on cooldown
                if (enemy is SpringManAI)
                {
                    var coil = (SpringManAI)enemy;
                    HostArcs(id);
                    coil.SetCoilheadOnCooldownClientRpc(true);
                    // The cooldown RPC goes out first. The cooldown phase is then set from the
                    // sheet's coilOff value.
                    coil.onCooldownPhase = Row.coilOff;
                }

                return;
            }

            if (what == 3) // SHORT CIRCUIT the IRRADIATED coil-head
            {
                if (enemy is SpringManAI && Irradiated.Is(enemy))
                {
                    // The blast point is one unit above the enemy's position.
                    var at = enemy.transform.position + Vector3.up;
                    HostArcs(id); // arc, then the head goes
                    Net.Send(Net.Kind.Knife, 0, 0, 0f, at, Vector3.zero);
                    Rocket.RemoteBlast(at);
                    // The enemy is despawned after the blast. A failure to despawn is only logged.
                    try { round.DespawnEnemyOnServer(netObj); }
                    catch (Exception e) { Plugin.Log.LogWarning("Canto: " + e.Message); }
                }

                return;
            }
        }

        static IEnumerator Fry(EnemyAI enemy, ScavLook look)
        {
            // Waits in scaled time, then checks again, because the scav may have died or been
            // removed during the wait.
            yield return new WaitForSeconds(Row.jitterTime);
            if (enemy == null || enemy.isEnemyDead) yield break;

            // the kill counts as the player's
            look.PlayerHitAt = Time.time;
            // The bounty hit is noted before the kill.
            Bounty.NotePlayerHit(enemy);
            // The owning side kills the enemy directly. Otherwise a server RPC asks for the kill.
            if (enemy.IsOwner) enemy.KillEnemyOnOwnerClient();
            else enemy.KillEnemyServerRpc(false);
            // Credits the host's quest tally after the kill has been requested.
            Quests.HostHackKill();
        }

        // ------------------------------------------------------- publics ---

        public static float JitterTime => Row.jitterTime;
        /// <summary>
        /// Sheet values passed through for the code that plays the scav's shake, scream and
        /// short-circuit effects.
        /// </summary>
        public static float ShakeTime => Row.shakeTime;
        public static float ShakeAmount => Row.shakeAmount;
        public static float ScreamVolume => Row.screamVolume;

        /// <summary>
        /// Picks the female or male scream sound id from the sheet.
        /// </summary>
        public static string ScreamFor(bool female) => female ? Row.sndScreamF : Row.sndScreamM;
        public static string ShortSound => Row.sndShort;

        public static float ShortHeard => Row.shortHeard;

        /// <summary>
        /// The HUD red at full alpha, built fresh from the sheet on each read.
        /// </summary>
        public static Color Red => new Color(Row.r, Row.g, Row.b, 1f);
        // when this machine last fired a short circuit
        public static float LocalShortAt = -100f;
    }
}
