using System;
using System.Collections.Generic;
using System.Reflection;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// The Cyber Psycho's look, on every machine: health and scan name from the psycho sheet, the suit greyed
    /// (in the Standard suit's picture when it is there), a black mask with glowing eyes, blood on him, a giggle
    /// every laughEvery seconds, and while he runs a heartbeat, loud steps and fear on his quarry. On the machine
    /// that owns him it also steers him: he keeps stalkMin to stalkMax from the nearest player, from cover where
    /// he finds it, peeks out when hidden, creeps nearer while unwatched, and now and then runs at them.
    /// </summary>
    internal class PsychoLook : MonoBehaviour
    {
        public MaskedPlayerEnemy Masked;
        /// <summary>The client id of the player he runs at; -1 while he is not running.</summary>
        public int QuarryId = -1;
        public bool Sprinting { get; private set; }
        /// <summary>His quarry looks his way, within seenWithin metres and seenAngle degrees, nothing between (owner only).</summary>
        public bool SeenNow { get; private set; }
        /// <summary>How fast he moves, m/s; above runAnimAbove he shows his running.</summary>
        public float Pace { get; private set; }
        public string CreepInfo = "not creeping", StalkInfo = "not stalking yet", PeekInfo = "in the open";

        // What the self-test reads.
        public static int WentOut, Sprints, Crept, CaughtCreeping, Peeks, HurtRetreats, Caught, SuitsPainted, Picks, Giggles, Freezes;
        public static string LastSuit = "none", LastGiggle = "none";

        private enum Mode { Stalk, Creep, Peek, Run }
        private Mode mode;
        private PlayerControllerB quarry, runAt;
        private Vector3 spot, creepTo, peekAt, lastAt;
        private bool arrived, hurry, watching, hadSight;
        private float spotSince = -1000f, nextRun, runEnd, creepRestUntil, peekEnd, nextGiggle, runFrom = 1f;
        private float seenFor, unseenFor, hiddenFor;
        private int hp;
        private AudioSource heart, feet;

        private static AudioClip heartbeat;
        private static MethodInfo teleportSync;
        private static readonly string[] bloodBones = { "spine", "spine.001", "spine.002", "spine.003", "spine.004", "upper_arm.L", "upper_arm.R",
            "forearm.L", "forearm.R", "thigh.L", "thigh.R", "shin.L", "shin.R" };

        private static Sheets.PsychoRow Row => Sheets.Psycho.CyberPsycho;

        /// <summary>This machine steers him: it owns him, he lives and the look is on.</summary>
        public bool Steering => enabled && Masked != null && !Masked.isEnemyDead && Masked.IsOwner;

        public string HuntInfo => Sprinting
            ? "running at player " + QuarryId + ", " + Mathf.Max(0f, runEnd - Time.time).ToString("0.0") + " s left"
            : "stalking" + (quarry != null ? " player " + quarry.playerClientId : "") + ", next run in " + Mathf.Max(0f, nextRun - Time.time).ToString("0") + " s";

        private Vector3 Eye => Masked.eye != null ? Masked.eye.position : transform.position + Vector3.up * 1.6f;

        public void Begin(MaskedPlayerEnemy masked)
        {
            Masked = masked;
            masked.enemyHP = Mathf.RoundToInt(masked.enemyHP * Row.healthTimes) + Row.extraHealth;
            Tough.Absolute(masked);
            hp = masked.enemyHP;
            foreach (var scanner in masked.GetComponentsInChildren<ScanNodeProperties>(true)) scanner.headerText = Row.name;
            if (masked.agent != null) { masked.agent.acceleration = Row.acceleration; masked.agent.angularSpeed = Row.turnSpeed; }
            Paint();
            Mask();
            Bleed();
            heart = Speaker(Row.heartVolume, Row.heartRange);
            heart.clip = Heartbeat();
            heart.loop = true;
            feet = Speaker(1f, Row.sprintStepRange);
            lastAt = transform.position;
            nextRun = Time.time + Row.sprintAfter;
            nextGiggle = Time.time + Row.laughEvery;
        }

        private AudioSource Speaker(float volume, float range)
        {
            var s = gameObject.AddComponent<AudioSource>();
            s.playOnAwake = false;
            s.spatialBlend = 1f;
            s.rolloffMode = AudioRolloffMode.Linear;
            s.maxDistance = range;
            s.volume = volume;
            if (Masked.creatureSFX != null) s.outputAudioMixerGroup = Masked.creatureSFX.outputAudioMixerGroup;
            return s;
        }

        /// <summary>The suit in the Standard suit's picture, if the file is there, greyed to suitGrey.</summary>
        private void Paint()
        {
            var suit = Sheets.Suits.Standard;
            Texture2D picture = CustomSuits.Picture(suit.file, "ChromeCompany_PsychoSuit");
            Color grey = new Color(Row.suitGrey, Row.suitGrey, Row.suitGrey, 1f);
            int painted = 0;
            foreach (var r in Masked.GetComponentsInChildren<SkinnedMeshRenderer>(true))
                foreach (var m in r.materials)
                {
                    if (m == null || !m.HasProperty("_BaseColor")) continue;
                    if (picture != null && m.HasProperty("_BaseColorMap")) m.SetTexture("_BaseColorMap", picture);
                    m.SetColor("_BaseColor", grey);
                    painted++;
                }
            if (painted > 0) SuitsPainted++;
            LastSuit = (picture != null ? suit.file : "the Masked's own suit") + ", grey " + Row.suitGrey + ", on " + painted + " material(s)";
        }

        /// <summary>The mask pieces in the mask colour, the eyes and their light in the eye colour, glowing.</summary>
        private void Mask()
        {
            Color mask = new Color(Row.maskR, Row.maskG, Row.maskB, 1f), eye = new Color(Row.eyeR, Row.eyeG, Row.eyeB, 1f);
            var eyes = new HashSet<Renderer>();
            if (Masked.maskEyesGlow != null) foreach (var e in Masked.maskEyesGlow) if (e != null) eyes.Add(e);
            if (Masked.maskTypes != null)
                foreach (var type in Masked.maskTypes)
                    if (type != null)
                        foreach (var r in type.GetComponentsInChildren<Renderer>(true))
                            if (!eyes.Contains(r))
                                foreach (var m in r.materials) if (m.HasProperty("_BaseColor")) m.SetColor("_BaseColor", mask);
            foreach (var e in eyes)
                foreach (var m in e.materials)
                {
                    if (m.HasProperty("_BaseColor")) m.SetColor("_BaseColor", eye);
                    if (m.HasProperty("_EmissiveColor")) m.SetColor("_EmissiveColor", eye * Row.eyeGlow);
                }
            if (Masked.maskEyesGlowLight != null) { Masked.maskEyesGlowLight.color = eye; Masked.maskEyesGlowLight.enabled = true; }
        }

        /// <summary>bloodSplats drops of bloodSize on his body and limbs, most of them on his front.</summary>
        private void Bleed()
        {
            var bones = new List<Transform>();
            foreach (string name in bloodBones) { Transform b = WornView.Find(Masked.transform, name); if (b != null) bones.Add(b); }
            if (bones.Count == 0) bones.Add(Masked.transform);
            var paint = new Material(Shader.Find("HDRP/Lit"));
            paint.SetColor("_BaseColor", new Color(Row.bloodR, Row.bloodG, Row.bloodB, 1f));
            for (int i = 0; i < Row.bloodSplats; i++)
            {
                Transform bone = bones[UnityEngine.Random.Range(0, bones.Count)];
                Vector3 outward = (UnityEngine.Random.onUnitSphere + Masked.transform.forward * 0.6f).normalized;
                var drop = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                Destroy(drop.GetComponent<Collider>());
                drop.name = "ChromeCompany_PsychoBlood";
                drop.layer = Masked.gameObject.layer;
                drop.transform.position = bone.position + outward * 0.11f;
                drop.transform.rotation = Quaternion.LookRotation(outward);
                drop.transform.localScale = new Vector3(1f, 1f, 0.3f) * Row.bloodSize * UnityEngine.Random.Range(0.6f, 1.4f);
                drop.transform.SetParent(bone, true);
                drop.GetComponent<Renderer>().sharedMaterial = paint;
            }
        }

        /// <summary>One beat a second: a lub and, 0.28 s on, a softer dub, each a 55 Hz thump dying in about 0.1 s.</summary>
        private static AudioClip Heartbeat()
        {
            if (heartbeat != null) return heartbeat;
            const int rate = 44100;
            var d = new float[rate];
            for (int i = 0; i < rate; i++)
            {
                float t = i / (float)rate;
                float beat = Mathf.Exp(-t / 0.05f) + (t >= 0.28f ? 0.7f * Mathf.Exp(-(t - 0.28f) / 0.05f) : 0f);
                d[i] = Mathf.Sin(6.2831853f * 55f * t) * beat * 0.9f;
            }
            heartbeat = AudioClip.Create("ChromeCompany_Heartbeat", rate, 1, rate, false);
            heartbeat.SetData(d, 0);
            return heartbeat;
        }

        /// <summary>His run starts or ends here: the heartbeat, and the fear of his quarry if that is this player.</summary>
        public void SetSprinting(bool on)
        {
            if (on == Sprinting) return;
            Sprinting = on;
            PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (on && me != null) runFrom = Mathf.Max(1f, Vector3.Distance(me.transform.position, transform.position));
            if (heart != null) { if (on) heart.Play(); else heart.Stop(); }
            Fear();
        }

        /// <summary>A step of his run, stomped again loud enough to carry sprintStepRange.</summary>
        public void Stomp(AudioClip clip)
        {
            if (feet != null && clip != null) feet.PlayOneShot(clip, Row.sprintStepVolume);
        }

        // His quarry's fear: chaseFearStart as the run begins, rising to chaseFear as he closes in.
        private void Fear()
        {
            PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            StartOfRound round = StartOfRound.Instance;
            if (!Sprinting || me == null || round == null || (int)me.playerClientId != QuarryId) return;
            float close = 1f - Mathf.Clamp01(Vector3.Distance(me.transform.position, transform.position) / runFrom);
            round.fearLevel = Mathf.Max(round.fearLevel, Mathf.Lerp(Row.chaseFearStart, Row.chaseFear, close));
        }

        private void Update()
        {
            if (Masked == null) return;
            if (Masked.isEnemyDead) { SetSprinting(false); return; }
            float dt = Mathf.Max(Time.deltaTime, 0.0001f);
            Pace = Masked.IsOwner && Masked.agent != null ? Masked.agent.velocity.magnitude
                : Mathf.Lerp(Pace, Vector3.Distance(transform.position, lastAt) / dt, 0.2f);
            lastAt = transform.position;
            bool running = Pace > Row.runAnimAbove;
            Traverse.Create(Masked).Field("running").SetValue(running);
            if (Masked.creatureAnimator != null) Masked.creatureAnimator.SetBool("Running", running);
            if (Time.time >= nextGiggle) Giggle();
            Fear();
            if (Steering) Steer(dt);
        }

        private void Giggle()
        {
            nextGiggle = Time.time + Row.laughEvery * UnityEngine.Random.Range(0.7f, 1.3f);
            AudioClip[] clips = Masked.enemyType != null ? Masked.enemyType.audioClips : null;
            if (clips == null || Row.laughClip < 0 || Row.laughClip >= clips.Length || clips[Row.laughClip] == null || Masked.creatureSFX == null) return;
            Masked.creatureSFX.PlayOneShot(clips[Row.laughClip]);
            Giggles++;
            LastGiggle = clips[Row.laughClip].name;
        }

        private void Steer(float dt)
        {
            float now = Time.time;
            if (Masked.enemyHP < hp) Hurt(now);
            hp = Masked.enemyHP;
            if (mode == Mode.Run)
            {
                if (runAt != null) Look(runAt, dt);
                Run(now);
                return;
            }

            quarry = Quarry();
            if (quarry == null || StartOfRound.Instance == null) { Stand(); StalkInfo = "no one to stalk"; return; }
            bool inside = !Masked.isOutside;
            if (quarry.isInsideFactory != inside) { Door(inside); return; }

            float d = Vector3.Distance(transform.position, quarry.transform.position);
            bool sight = Look(quarry, dt);
            if (now >= nextRun && d <= Row.stalkFar) StartRun(now);
            else if (d > Row.stalkFar)
            {
                mode = Mode.Stalk;
                arrived = false;
                Go(quarry.transform.position, Row.stalkRun);
                StalkInfo = "catching up, " + d.ToString("0") + " m behind";
            }
            else if (mode == Mode.Creep) Creep(now, d);
            else if (mode == Mode.Peek) Peek(now, sight);
            else Stalk(now, d, sight);
            hadSight = sight;
        }

        // Whether nothing stands between the player's eyes and his, and whether the player sees him.
        private bool Look(PlayerControllerB player, float dt)
        {
            Vector3 them = player.gameplayCamera.transform.position;
            bool sight = !Physics.Linecast(them, Eye, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);
            SeenNow = sight && Vector3.Distance(them, Eye) <= Row.seenWithin
                && Vector3.Angle(player.gameplayCamera.transform.forward, Eye - them) <= Row.seenAngle;
            seenFor = SeenNow ? seenFor + dt : 0f;
            unseenFor = SeenNow ? 0f : unseenFor + dt;
            hiddenFor = sight ? 0f : hiddenFor + dt;
            return sight;
        }

        // The nearest living player, one on his own side of the walls before any other.
        private PlayerControllerB Quarry()
        {
            PlayerControllerB best = null;
            float bestD = float.MaxValue;
            bool bestSide = false;
            foreach (var p in StartOfRound.Instance != null ? StartOfRound.Instance.allPlayerScripts : new PlayerControllerB[0])
            {
                if (p == null || !p.isPlayerControlled || p.isPlayerDead) continue;
                bool side = p.isInsideFactory == !Masked.isOutside;
                float d = Vector3.Distance(p.transform.position, transform.position);
                if ((side && !bestSide) || (side == bestSide && d < bestD)) { best = p; bestD = d; bestSide = side; }
            }
            return best;
        }

        // His quarry is on the other side of the walls: inside with no one left he goes out (leaveWhenAlone),
        // outside he follows them in (followInside), through the main door either way.
        private void Door(bool inside)
        {
            if (inside ? !Row.leaveWhenAlone : !Row.followInside) { Stand(); StalkInfo = "waiting on his side"; return; }
            EntranceTeleport here = null, there = null;
            foreach (var e in ScavGroup.Doors())
                if (e != null && e.entranceId == 0) { if (e.isEntranceToBuilding == inside) there = e; else here = e; }
            if (here == null || there == null) { Stand(); StalkInfo = "no door to take"; return; }
            StalkInfo = inside ? "going out, no one left inside" : "following player " + quarry.playerClientId + " inside";
            Vector3 door = here.entrancePoint != null ? here.entrancePoint.position : here.transform.position;
            if (Vector3.Distance(transform.position, door) > 3f) { Go(door, Row.stalkRun); return; }
            Vector3 to = there.entrancePoint != null ? there.entrancePoint.position : there.transform.position;
            try
            {
                if (teleportSync == null) teleportSync = AccessTools.Method(typeof(MaskedPlayerEnemy), "TeleportMaskedEnemyAndSync");
                teleportSync.Invoke(Masked, new object[] { to, inside });
            }
            catch (Exception)
            {
                // Without the game's synced teleport he is moved and flagged on this machine only.
                if (Masked.agent != null) Masked.agent.Warp(to);
                Masked.SetEnemyOutside(inside);
            }
            if (inside) WentOut++;
            mode = Mode.Stalk;
            arrived = false;
            spotSince = -1000f;
        }

        // Holding a spot in the band, or on his way to one: seen, he runs for it; going out of sight on the
        // way, he stops dead there (freezeOutOfSight). Unwatched in the open he starts creeping; hidden at his
        // spot he peeks out.
        private void Stalk(float now, float d, bool sight)
        {
            bool outOfBand = d < Row.stalkMin || d > Row.stalkMax;
            if (arrived ? now - spotSince > Row.holdFor || outOfBand : now - spotSince > Row.commitFor) PickSpot(now, false);
            if (!arrived && Row.freezeOutOfSight && hadSight && !sight)
            {
                Freezes++;
                spot = transform.position;
                hurry = false;
            }
            if (!arrived && Flat(spot) < 1.5f) { arrived = true; hurry = false; spotSince = now; }
            if (arrived)
            {
                Stand();
                StalkInfo = "holding a spot " + d.ToString("0") + " m off";
                PeekInfo = sight ? "in the open" : "hidden";
            }
            else
            {
                Go(spot, hurry || SeenNow ? Row.stalkRun : Row.stalkWalk);
                StalkInfo = (hurry ? "running back to a spot " : SeenNow ? "running to cover " : "walking to a spot ") + d.ToString("0") + " m off";
            }
            CreepInfo = now < creepRestUntil ? "resting after being caught" : "waiting for the player to look away";

            if (sight && !SeenNow && unseenFor >= Row.creepAfter && now >= creepRestUntil && d > Row.creepMin + 1f)
            {
                mode = Mode.Creep;
                Step(d);
            }
            else if (arrived && hiddenFor >= Row.peekAfter)
            {
                mode = Mode.Peek;
                Peeks++;
                watching = false;
                peekEnd = now + Row.peekFor + 5f;
                // to whichever side gives him a line to his quarry, else toward them
                Vector3 toThem = quarry.transform.position - transform.position;
                toThem.y = 0f;
                Vector3 side = Vector3.Cross(Vector3.up, toThem.normalized) * Row.peekStep;
                Vector3 eyeUp = Vector3.up * 1.6f;
                int mask = StartOfRound.Instance.collidersAndRoomMaskAndDefault;
                Vector3 them = quarry.gameplayCamera.transform.position;
                peekAt = !Physics.Linecast(them, transform.position + side + eyeUp, mask, QueryTriggerInteraction.Ignore) ? transform.position + side
                    : !Physics.Linecast(them, transform.position - side + eyeUp, mask, QueryTriggerInteraction.Ignore) ? transform.position - side
                    : transform.position + toThem.normalized * Row.peekStep;
                PeekInfo = "leaning out";
            }
        }

        // Picks a spot stalkMin to stalkMax from his quarry (the far half of it when sent back), one hidden
        // from them if there is any.
        private void PickSpot(float now, bool far)
        {
            RoundManager rm = RoundManager.Instance;
            GameObject[] nodes = rm == null ? new GameObject[0] : Masked.isOutside ? rm.outsideAINodes : rm.insideAINodes;
            Vector3 q = quarry.transform.position, them = quarry.gameplayCamera.transform.position;
            float near = far ? (Row.stalkMin + Row.stalkMax) * 0.5f : Row.stalkMin;
            var band = new List<Vector3>();
            var hidden = new List<Vector3>();
            foreach (GameObject n in nodes)
            {
                if (n == null) continue;
                Vector3 p = n.transform.position;
                float d = Vector3.Distance(p, q);
                if (d < near || d > Row.stalkMax) continue;
                band.Add(p);
                if (Physics.Linecast(them, p + Vector3.up * 1.6f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)) hidden.Add(p);
            }
            List<Vector3> from = hidden.Count > 0 ? hidden : band;
            Vector3 away = transform.position - q;
            away.y = 0f;
            spot = from.Count > 0 ? from[UnityEngine.Random.Range(0, from.Count)]
                : q + (away.sqrMagnitude > 0.01f ? away.normalized : Vector3.forward) * (near + Row.stalkMax) * 0.5f;
            spotSince = now;
            arrived = false;
            Picks++;
        }

        // One creepStep nearer, never within creepMin. Seen, he stands still; seen for creepCatch seconds he
        // is caught and sent back, and does not creep again for creepRest seconds.
        private void Creep(float now, float d)
        {
            if (SeenNow)
            {
                Stand();
                CreepInfo = "frozen, seen while creeping";
                if (seenFor < Row.creepCatch) return;
                CaughtCreeping++;
                creepRestUntil = now + Row.creepRest;
                SendBack(now);
                CreepInfo = "caught creeping, sent back";
            }
            else if (d <= Row.creepMin + 1f) { Stand(); CreepInfo = "as near as he creeps"; }
            else if (Flat(creepTo) < 1f) Step(d);
            else { Go(creepTo, Row.stalkWalk); CreepInfo = "creeping closer"; }
        }

        private void Step(float d)
        {
            Vector3 toThem = quarry.transform.position - transform.position;
            creepTo = transform.position + toThem.normalized * Mathf.Min(Row.creepStep, d - Row.creepMin);
            Crept++;
            CreepInfo = "creeping closer";
        }

        // Out to peekAt, then watching his quarry for peekFor seconds; seen there, he ducks back at once.
        private void Peek(float now, bool sight)
        {
            if (SeenNow)
            {
                Caught++;
                mode = Mode.Stalk;
                hurry = true;
                arrived = false;
                spotSince = now;
                PeekInfo = "ducked back";
                return;
            }
            if (!watching && (Flat(peekAt) < 1f || sight)) { watching = true; peekEnd = now + Row.peekFor; }
            if (watching) { Stand(); PeekInfo = "watching the player"; }
            else Go(peekAt, Row.stalkWalk);
            if (now < peekEnd) return;
            mode = Mode.Stalk;
            arrived = false;
            spotSince = now;
            hiddenFor = 0f;
            PeekInfo = "hidden";
        }

        private void StartRun(float now)
        {
            mode = Mode.Run;
            runAt = quarry;
            runEnd = now + Row.sprintFor;
            Sprints++;
            QuarryId = (int)quarry.playerClientId;
            Net.Send(Net.Kind.PsychoPhase, unchecked((int)Masked.NetworkObjectId), 1, QuarryId, default(Vector3), default(Vector3));
            SetSprinting(true);
            StalkInfo = "running";
        }

        // Flat out at his quarry, sprintTimes their walking speed (at least 4), for sprintFor seconds; a kill
        // rests him restAfterKill, anything else restAfterMiss.
        private void Run(float now)
        {
            if (runAt == null || runAt.isPlayerDead) EndRun(now, Row.restAfterKill);
            else if (now >= runEnd || runAt.isInsideFactory == Masked.isOutside) EndRun(now, Row.restAfterMiss);
            else Go(runAt.transform.position, Row.sprintTimes * Mathf.Max(4f, runAt.movementSpeed));
        }

        private void EndRun(float now, float rest)
        {
            mode = Mode.Stalk;
            nextRun = now + rest;
            Net.Send(Net.Kind.PsychoPhase, unchecked((int)Masked.NetworkObjectId), 0, -1f, default(Vector3), default(Vector3));
            SetSprinting(false);
            QuarryId = -1;
            quarry = runAt;
            if (quarry != null && !quarry.isPlayerDead) SendBack(now);
        }

        // A hit breaks off his run; otherwise it puts his next run off by restAfterMiss. Either way he backs off.
        private void Hurt(float now)
        {
            if (mode == Mode.Run) { HurtRetreats++; EndRun(now, Row.restAfterMiss); return; }
            nextRun = Mathf.Max(nextRun, now) + Row.restAfterMiss;
            quarry = Quarry();
            if (quarry != null) SendBack(now);
        }

        private void SendBack(float now)
        {
            mode = Mode.Stalk;
            PickSpot(now, true);
            hurry = true;
        }

        private void Go(Vector3 to, float speed)
        {
            if (Masked.agent == null) return;
            Masked.destination = to;
            Masked.moveTowardsDestination = true;
            Masked.agent.speed = speed;
        }

        // Stands where he is, turning to face his quarry.
        private void Stand()
        {
            Masked.moveTowardsDestination = false;
            if (Masked.agent != null) Masked.agent.speed = 0f;
            if (quarry == null) return;
            Vector3 way = quarry.transform.position - transform.position;
            way.y = 0f;
            if (way.sqrMagnitude < 0.01f) return;
            // at most turnSpeed degrees a second
            Quaternion want = Quaternion.LookRotation(way);
            float angle = Quaternion.Angle(transform.rotation, want);
            if (angle > 0.1f) transform.rotation = Quaternion.Slerp(transform.rotation, want, Row.turnSpeed * Time.deltaTime / angle);
        }

        private float Flat(Vector3 p)
        {
            Vector3 v = p - transform.position;
            v.y = 0f;
            return v.magnitude;
        }
    }
}
