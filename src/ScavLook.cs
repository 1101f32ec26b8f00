using System.Collections.Generic;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

namespace ChromeCompany
{
    /// <summary>
    /// What makes a Masked enemy a Space Scav, on every machine: the suit painted from the scavs
    /// sheet, the mask turned to holo scribble (the boss keeps his, with red eyes and horns), the
    /// head kept level, the game's Masked voice muted for the scav's own lines, and a gun in the
    /// hands. It also carries what its group's orders read and write on the host.
    /// </summary>
    internal class ScavLook : MonoBehaviour
    {
        public MaskedPlayerEnemy Masked;
        public bool Boss, Gunner, NoGun, Zapped;
        /// <summary>Idle, warning or fighting (SpaceScav.Idle, Warn, Combat), set through HostMode.</summary>
        public int Mode;

        // What the group's orders read and write on the host.
        public PlayerControllerB TargetPlayer;
        public EnemyAI TargetEnemy;
        public bool Sees;
        public GrabbableObject Fetch, Held;
        public float FetchUntil;
        public bool InCover, HasCover, CoverWanted, CoverCycle, Shifting;
        public Vector3 CoverAt, ShiftTo;
        public float PhaseEnd, StillSince, ShiftAfter, ShiftUntil, NextShot, NextHurtLine, NextStruck;
        public int BurstLeft;

        // Who hit it last and when, for kill credit and the flinch rest.
        public float FlinchAt = -100f, PlayerHitAt = -100f;
        public PlayerControllerB PlayerWhoHit;

        public readonly List<float> ShotTimes = new List<float>();
        public int Landed;
        public string LastLine = "none";

        // What the self-test reads.
        public static int SuitsPainted;
        public static string LastSuit = "none", BossInfo = "no boss dressed", BossSuitInfo = "none";
        public static float MaxTilt;

        private int voice;
        private Transform head, handR, handL, spine, gun;
        private float gunLength, zapAt, nextFrame;
        private int frame;
        private Material holo;
        private AudioSource mouth;

        private static Texture2D[] frames;
        private static readonly Dictionary<string, Texture2D> suitPictures = new Dictionary<string, Texture2D>();
        private static readonly string[] Modes = { "on its round", "warning", "fighting" };

        private static Sheets.ScavsRow Row => SpaceScav.Row;
        private static Sheets.ScavbossRow BossRow => SpaceScav.BossRow;

        /// <summary>Where it sees from.</summary>
        public Vector3 Eye => Masked.eye != null ? Masked.eye.position : Masked.transform.position + Vector3.up * 1.6f;

        /// <summary>Where its shots leave from: the end of the gun, or just ahead of the eyes without one.</summary>
        public Vector3 Muzzle => gun != null ? gun.position + gun.forward * gunLength : Eye + Masked.transform.forward * 0.5f;

        /// <summary>The boss fires shotRateTimes as often as the rest.</summary>
        public float ShotRate => Boss ? BossRow.shotRateTimes : 1f;

        public string State => (Masked == null ? "gone" : (Masked.isEnemyDead ? "dead" : Modes[Mathf.Clamp(Mode, 0, Modes.Length - 1)])
            + ", health " + Masked.enemyHP + (Masked.agent != null ? ", " + Masked.agent.velocity.magnitude.ToString("0.0") + " m/s" : ""))
            + (Boss ? ", boss" : "") + (Gunner ? ", gunner" : "") + (Zapped ? ", zapped" : "")
            + (InCover ? (HasCover ? ", in cover" : ", no cover found") : "") + (Shifting ? ", shifting" : "")
            + (TargetPlayer != null ? ", on player " + TargetPlayer.playerClientId + (Sees ? " in sight" : "")
                : TargetEnemy != null ? ", on " + TargetEnemy.GetType().Name : "")
            + (Fetch != null ? ", after " + Fetch.itemProperties.itemName : "") + (Held != null ? ", holding " + Held.itemProperties.itemName : "");

        /// <summary>Suit is the packed suit digit (5 and up marks a gunner); voice BossVoice marks the boss.</summary>
        public void Begin(MaskedPlayerEnemy masked, int suit, int voice)
        {
            Masked = masked;
            this.voice = voice;
            Boss = voice == SpaceScav.BossVoice;
            Gunner = !Boss && suit >= 5;
            var root = masked.transform;
            head = WornView.Find(root, "spine.004", "head", "Head");
            handR = WornView.Find(root, "hand.R");
            handL = WornView.Find(root, "hand.L");
            spine = WornView.Find(root, "spine");

            Health();
            foreach (var scanner in masked.GetComponentsInChildren<ScanNodeProperties>(true))
                scanner.headerText = Boss ? BossRow.name : Row.name;
            // The game's own Masked voice is muted unless the sheet keeps it; the scav speaks its own lines.
            if (masked.creatureVoice != null) masked.creatureVoice.mute = !Row.maskedSounds;
            // Scavs walk through each other's way unless the sheet says they avoid others.
            if (!Row.avoidOthers && masked.agent != null)
            {
                masked.agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                SpaceScav.AvoidanceOff++;
            }

            string[] suits = SpaceScav.Suits;
            Paint(suits[Mathf.Clamp(suit % 5, 0, suits.Length - 1)]);
            Mask();

            var speaker = new GameObject("ChromeCompany_ScavVoice");
            speaker.transform.SetParent(head != null ? head : root, false);
            mouth = speaker.AddComponent<AudioSource>();
            mouth.playOnAwake = false;
            mouth.spatialBlend = 1f;
            mouth.rolloffMode = AudioRolloffMode.Linear;
            mouth.minDistance = 3f;
            mouth.maxDistance = Row.voiceRange;
            mouth.dopplerLevel = 0f;
            if (masked.creatureVoice != null) mouth.outputAudioMixerGroup = masked.creatureVoice.outputAudioMixerGroup;

            // The gun is the worn sheet's model of the scavs' gun, held in the right hand.
            foreach (var row in Sheets.Worn.All)
            {
                if (row.weapon != Row.gun || gun != null) continue;
                gun = new GameObject("ChromeCompany_ScavGun") { layer = masked.gameObject.layer }.transform;
                gun.SetParent(root, false);
                gun.localPosition = new Vector3(0.2f, 1.2f, 0.3f);
                WornView.Shape(gun, row, masked.gameObject.layer);
                gunLength = row.length;
            }

            // The boss: horns on his head, then the whole body scaled up, horns with it.
            if (Boss) Crown();
        }

        /// <summary>
        /// healthTimes the health of the healthFrom enemy, plus extraHealth and healthAdjust; a member
        /// varies by up to healthVary either way (by its network id, so every machine agrees) and is
        /// held within healthMin..healthMax. The boss does not vary and has healthTimes of that.
        /// </summary>
        private void Health()
        {
            int from = Masked.enemyHP;
            foreach (EnemyType t in Live.EnemyTypes)
            {
                EnemyAI e = t != null && t.enemyPrefab != null ? t.enemyPrefab.GetComponent<EnemyAI>() : null;
                if (e != null && e.GetType().Name == Row.healthFrom) from = e.enemyHP;
            }
            int hp = Mathf.RoundToInt(from * Row.healthTimes) + Row.extraHealth + Row.healthAdjust;
            if (!Boss && Row.healthVary > 0) hp += (int)(Masked.NetworkObjectId % (ulong)(2 * Row.healthVary + 1)) - Row.healthVary;
            hp = Mathf.Clamp(hp, Row.healthMin, Row.healthMax);
            if (Boss) hp = Mathf.RoundToInt(hp * BossRow.healthTimes);
            Masked.enemyHP = hp;
            Tough.Absolute(Masked);
        }

        /// <summary>The suit in the sheet's pattern; the boss wears his skin file, greyed, with its circuits lit.</summary>
        private void Paint(string kind)
        {
            Texture2D picture = Boss ? Content.Texture(BossRow.skinFile, false, false) : null;
            string named = Boss ? (picture != null ? BossRow.skinFile : BossRow.skinFile + " missing, " + kind) : kind;
            if (picture == null) picture = SuitPicture(kind);
            Color tint = Boss ? new Color(BossRow.suitGrey, BossRow.suitGrey, BossRow.suitGrey, 1f) : Color.white;
            Color circuit = new Color(BossRow.circuitR, BossRow.circuitG, BossRow.circuitB, 1f) * BossRow.circuitGlow;
            int painted = 0;
            foreach (var r in Masked.GetComponentsInChildren<SkinnedMeshRenderer>(true))
                foreach (var m in r.materials)
                {
                    if (m == null || !m.HasProperty("_BaseColorMap")) continue;
                    m.SetTexture("_BaseColorMap", picture);
                    m.SetColor("_BaseColor", tint);
                    if (Boss && m.HasProperty("_EmissiveColor"))
                    {
                        m.SetTexture("_EmissiveColorMap", picture);
                        m.SetColor("_EmissiveColor", circuit);
                        m.EnableKeyword("_EMISSIVE_COLOR_MAP");
                    }
                    painted++;
                }
            if (painted > 0) SuitsPainted++;
            LastSuit = named + (Gunner ? " (gunner)" : "") + " on " + painted + " material(s)";
            if (Boss) BossSuitInfo = named + ", grey " + BossRow.suitGrey + ", circuits " + circuit;
        }

        /// <summary>One picture per pattern, the same on every machine: digital blocks, tiger stripes, splatter; anything else plain black.</summary>
        private static Texture2D SuitPicture(string kind)
        {
            Texture2D t;
            if (suitPictures.TryGetValue(kind, out t)) return t;
            var rnd = new System.Random(kind.Length * 131 + (kind.Length > 0 ? kind[0] : 0));
            Color[] tones = { new Color(0.05f, 0.05f, 0.06f), new Color(0.18f, 0.19f, 0.2f), new Color(0.36f, 0.37f, 0.38f) };
            var cells = new int[64];
            for (int i = 0; i < cells.Length; i++) cells[i] = rnd.Next(0, 3);
            var spots = new Vector3[14];
            for (int i = 0; i < spots.Length; i++) spots[i] = new Vector3(rnd.Next(0, 64), rnd.Next(0, 64), rnd.Next(3, 9));
            t = new Texture2D(64, 64, TextureFormat.RGBA32, false) { name = "ChromeCompany_ScavSuit_" + kind };
            for (int y = 0; y < 64; y++)
                for (int x = 0; x < 64; x++)
                {
                    int tone = 0;
                    if (kind == "digital") tone = cells[y / 8 * 8 + x / 8];
                    else if (kind == "tiger") tone = Mathf.Sin((x + 5f * Mathf.Sin(y * 0.2f)) * 0.45f) > 0.35f ? 0 : 2;
                    else if (kind == "splatter")
                    {
                        tone = 1;
                        foreach (var s in spots)
                            if ((x - s.x) * (x - s.x) + (y - s.y) * (y - s.y) < s.z * s.z) tone = (int)s.z % 2 * 2;
                    }
                    t.SetPixel(x, y, tones[tone]);
                }
            t.Apply();
            return suitPictures[kind] = t;
        }

        /// <summary>Every mask piece shows the glitch frames in the sheet's mask colour, the eye hidden; the boss keeps his mask with eyes in his colour.</summary>
        private void Mask()
        {
            var eyes = new HashSet<Renderer>();
            if (Masked.maskEyesGlow != null) foreach (var e in Masked.maskEyesGlow) if (e != null) eyes.Add(e);
            if (Boss)
            {
                Color eye = new Color(BossRow.eyeR, BossRow.eyeG, BossRow.eyeB, 1f);
                foreach (var e in eyes)
                    foreach (var m in e.materials)
                    {
                        if (m.HasProperty("_BaseColor")) m.SetColor("_BaseColor", eye);
                        if (m.HasProperty("_EmissiveColor")) m.SetColor("_EmissiveColor", eye * BossRow.eyeGlow);
                    }
                if (Masked.maskEyesGlowLight != null) Masked.maskEyesGlowLight.color = eye;
                return;
            }
            Shader unlit = Shader.Find("Sprites/Default");
            holo = new Material(unlit != null ? unlit : Shader.Find("HDRP/Unlit"));
            holo.mainTexture = Frames()[0];
            holo.color = new Color(Row.maskR, Row.maskG, Row.maskB, 0.9f);
            if (Masked.maskTypes != null)
                foreach (var type in Masked.maskTypes)
                {
                    if (type == null) continue;
                    foreach (var r in type.GetComponentsInChildren<Renderer>(true))
                    {
                        if (eyes.Contains(r)) { r.enabled = false; continue; }
                        var slots = new Material[r.sharedMaterials.Length];
                        for (int i = 0; i < slots.Length; i++) slots[i] = holo;
                        r.sharedMaterials = slots;
                        r.shadowCastingMode = ShadowCastingMode.Off;
                    }
                }
            if (Masked.maskEyesGlowLight != null) Masked.maskEyesGlowLight.enabled = false;
        }

        /// <summary>Two horns hornApart to each side, rising hornLength from hornUp above the head, then the body scaled.</summary>
        private void Crown()
        {
            int horns = 0;
            if (head != null && BossRow.hornLength > 0f)
            {
                var paint = new Material(Shader.Find("HDRP/Lit"));
                paint.SetColor("_BaseColor", new Color(BossRow.hornR, BossRow.hornG, BossRow.hornB, 1f));
                var body = Masked.transform;
                foreach (float side in new[] { -1f, 1f })
                {
                    var horn = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                    Destroy(horn.GetComponent<Collider>());
                    horn.name = "ChromeCompany_ScavHorn";
                    horn.layer = Masked.gameObject.layer;
                    // The cylinder primitive is 2 units tall, so a y scale of half the length spans it.
                    horn.transform.position = head.position + body.up * (BossRow.hornUp + BossRow.hornLength * 0.5f) + body.right * (BossRow.hornApart * side);
                    horn.transform.rotation = body.rotation;
                    horn.transform.localScale = new Vector3(0.04f, BossRow.hornLength * 0.5f, 0.04f);
                    horn.transform.SetParent(head, true);
                    horn.GetComponent<Renderer>().sharedMaterial = paint;
                    horns++;
                }
            }
            Masked.transform.localScale = Vector3.one * BossRow.scale;
            BossInfo = BossRow.name + ": health " + Masked.enemyHP + ", scale " + BossRow.scale + ", " + horns + " horn(s) of " + BossRow.hornLength
                + " m, eyes (" + BossRow.eyeR + ", " + BossRow.eyeG + ", " + BossRow.eyeB + ") x" + BossRow.eyeGlow;
        }

        /// <summary>The holo mask's frames, made once from a fixed seed: rows of broken scribble.</summary>
        public static Texture2D[] Frames()
        {
            if (frames != null) return frames;
            var rnd = new System.Random(1209);
            frames = new Texture2D[8];
            for (int f = 0; f < frames.Length; f++)
            {
                var t = new Texture2D(32, 32, TextureFormat.RGBA32, false)
                {
                    filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp, name = "ChromeCompany_ScavMask" + f,
                };
                for (int y = 0; y < 32; y++)
                {
                    bool lit = rnd.Next(0, 4) > 0;
                    for (int x = 0; x < 32; x++)
                        t.SetPixel(x, y, new Color(1f, 1f, 1f, lit && rnd.Next(0, 3) > 0 ? 0.9f : 0.1f));
                }
                t.Apply();
                frames[f] = t;
            }
            return frames;
        }

        /// <summary>The host's order: go to a point at a speed (0 holds), facing a point if given. The boss runs fightSpeedTimes faster in a fight.</summary>
        public void Drive(Vector3 to, float speed, Vector3? face)
        {
            if (Masked == null || Masked.agent == null) return;
            if (Boss && Mode == SpaceScav.Combat) speed *= BossRow.fightSpeedTimes;
            Masked.agent.speed = speed;
            Masked.destination = to;
            Masked.moveTowardsDestination = speed > 0f;
            if (face == null) return;
            var way = face.Value - Masked.transform.position;
            way.y = 0f;
            if (way.sqrMagnitude > 0.01f)
                Masked.transform.rotation = Quaternion.Slerp(Masked.transform.rotation, Quaternion.LookRotation(way), Time.deltaTime * 8f);
        }

        /// <summary>Says a line of the kind; variety picks which, the same on every machine.</summary>
        public void Say(int kind, int variety)
        {
            List<AudioClip> clips = SpaceScav.Lines(voice, kind);
            if (clips != null && clips.Count > 0) Speak(clips[variety % clips.Count]);
        }

        /// <summary>The boss's last words.</summary>
        public void DeathCry()
        {
            List<AudioClip> clips = SpaceScav.BossDeathLines;
            if (clips != null && clips.Count > 0) Speak(clips[Random.Range(0, clips.Count)]);
        }

        private void Speak(AudioClip clip)
        {
            if (mouth == null || clip == null) return;
            // One line at a time: a new one cuts off the last.
            mouth.Stop();
            mouth.clip = clip;
            mouth.Play();
            LastLine = clip.name;
            SpaceScav.Said++;
        }

        /// <summary>The flash of a shot at the muzzle, lit for the sheet's flashTime.</summary>
        public void Flash()
        {
            foreach (var g in Sheets.Guns.All)
            {
                if (g.id != Row.gun) continue;
                Fx.Flash(Muzzle, Masked.transform.forward, g.flashSize, null);
                Fx.Light(null, Muzzle, new Color(1f, 0.78f, 0.5f), g.flashLight, 12f, Row.flashTime);
            }
        }

        /// <summary>Takes up the item with this network id, or with -1 drops what it holds to fall to the given spot.</summary>
        public void Hold(int itemId, Vector3 at)
        {
            if (itemId < 0)
            {
                if (Held == null) return;
                Held.isHeldByEnemy = false;
                Held.startFallingPosition = Held.transform.localPosition;
                Held.targetFloorPosition = Held.transform.parent != null ? Held.transform.parent.InverseTransformPoint(at) : at;
                Held.fallTime = 0f;
                Held.hasHitGround = false;
                Held = null;
                return;
            }
            NetworkObject obj = null;
            NetworkManager net = NetworkManager.Singleton;
            if (net != null && net.SpawnManager != null) net.SpawnManager.SpawnedObjects.TryGetValue((ulong)itemId, out obj);
            Held = obj != null ? obj.GetComponent<GrabbableObject>() : null;
            if (Held != null) Held.isHeldByEnemy = true;
        }

        /// <summary>A Canto short circuit: it shakes and screams, and the short is heard from it by all but whoever fired it.</summary>
        public void BeginZap()
        {
            if (Zapped || Masked == null) return;
            Zapped = true;
            zapAt = Time.time;
            if (Time.time - Canto.LocalShortAt > 1f) Net.SoundAt(Eye, Canto.ShortSound, 1f, Canto.ShortHeard);
            string[] voices = SpaceScav.Voices;
            bool female = !Boss && voices[Mathf.Clamp(voice, 0, voices.Length - 1)].StartsWith("f");
            Net.SoundAt(Eye, Canto.ScreamFor(female), Canto.ScreamVolume, Row.voiceRange);
        }

        private void Update()
        {
            if (Masked == null) return;
            // The holo mask steps through the frames every 0.05 to 0.14 s, one step in about seven faint.
            if (holo != null && Time.time >= nextFrame)
            {
                nextFrame = Time.time + Random.Range(0.05f, 0.14f);
                frame = (frame + 1) % Frames().Length;
                holo.mainTexture = Frames()[frame];
                holo.color = new Color(Row.maskR, Row.maskG, Row.maskB, Random.value < 0.15f ? Random.Range(0.15f, 0.5f) : Random.Range(0.7f, 1f));
            }
            // A zapped scav stands where it is until it is fried.
            if (Zapped && Masked.IsOwner && Masked.agent != null) { Masked.moveTowardsDestination = false; Masked.agent.speed = 0f; }
        }

        private void LateUpdate()
        {
            if (Masked == null) return;
            // The head is held level; the most it was found tilted before that is kept for the self-test.
            if (Masked.headTiltTarget != null)
            {
                float pitch = Masked.headTiltTarget.localEulerAngles.x;
                MaxTilt = Mathf.Max(MaxTilt, Mathf.Abs(pitch > 180f ? pitch - 360f : pitch));
                Masked.headTiltTarget.localEulerAngles = Vector3.zero;
            }
            if (gun != null)
            {
                if (gun.gameObject.activeSelf == NoGun) gun.gameObject.SetActive(!NoGun);
                if (!NoGun && !Masked.isEnemyDead && handR != null) Hands();
            }
            if (Held != null) Held.transform.position = handL != null ? handL.position : Masked.transform.position + Vector3.up;
            // Shaking while the short circuit runs through it; the animator puts the bone back next frame.
            if (Zapped && spine != null && Time.time - zapAt < Canto.ShakeTime) spine.position += Random.insideUnitSphere * Canto.ShakeAmount;
        }

        /// <summary>The gun in the right hand; warning or fighting, the arm is raised and the left hand put on the gun.</summary>
        private void Hands()
        {
            bool up = Mode != SpaceScav.Idle;
            if (up) WornView.Reach(handR, Masked.transform.rotation, 0f);
            gun.position = handR.position;
            gun.rotation = Masked.transform.rotation;
            if (!up || handL == null) return;
            Vector3 grip = gun.position + gun.forward * (gunLength * 0.5f);
            Transform arm = handL.parent, shoulder = arm != null ? arm.parent : null;
            if (shoulder == null) return;
            Turn(shoulder, arm.position, grip);
            Turn(arm, handL.position, grip);
            float gap = Vector3.Distance(handL.position, grip) * 100f;
            SpaceScav.LeftHands++;
            SpaceScav.LeftGapSum += gap;
            SpaceScav.LeftGapWorst = Mathf.Max(SpaceScav.LeftGapWorst, gap);
        }

        /// <summary>Turns a bone so the given point on it lies toward a target.</summary>
        private static void Turn(Transform bone, Vector3 tip, Vector3 at)
        {
            Vector3 from = tip - bone.position, to = at - bone.position;
            if (from.sqrMagnitude > 0.0001f && to.sqrMagnitude > 0.0001f) bone.rotation = Quaternion.FromToRotation(from, to) * bone.rotation;
        }
    }
}
