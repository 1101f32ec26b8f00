/*
 * Runs one outdoor boss as a state machine that is ticked every frame. The authority instance
 * targets the nearest outside player, picks among melee, shots, rockets and dashes, fights Old
 * Birds and the sheet's prey kinds, deals all damage and pays the bounty when he dies. Other
 * instances only ease toward the position and yaw that FromHost delivers, and take its health and
 * packed state. Begin is the single way into a state: it resets the timer, the acted flag and the
 * animation, and bumps the serial carried in Packed. Tick runs the current state and then Pose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using Unity.Netcode;
using ChromeCompany.Sheets;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    // Adam Smasher, the outdoor boss. The authority drives his agent and decides every hit; the other clients
    // follow the host's snapshots (FromHost).
    internal class Boss
    {
        /// <summary>
        /// Every tuning figure used below, such as speeds, ranges, damage, timings and sound ids,
        /// is read from this one sheet row.
        /// </summary>
        static readonly EnemiesRow Row = Enemies.AdamSmasher;
        const int EnemyLayer = 19;

        /// <summary>
        /// The local player supplies the fallback facing at spawn and the audio mixer group. It
        /// also decides whether a hit is applied here or sent over the network.
        /// </summary>
        readonly PlayerControllerB local;
        readonly GameObject body;
        /// <summary>
        /// This is created only on the authority and is null elsewhere, so every use checks it
        /// first.
        /// </summary>
        readonly NavMeshAgent agent;
        /// <summary>
        /// This is null when Warm.Take returns nothing; Play and Pose then skip the model.
        /// </summary>
        readonly ViewModel view;
        /// <summary>
        /// Pose uses this to cancel the clip's sideways drift. When it is null, Pose only advances
        /// the model.
        /// </summary>
        readonly Transform hips;
        /// <summary>
        /// There are three sources: sfx plays one-shot effects, mouth plays a single voice line at
        /// a time and is stopped on death, and steps plays footsteps with its own range.
        /// </summary>
        readonly AudioSource sfx;
        readonly AudioSource mouth;
        readonly AudioSource steps;
        readonly List<AudioClip> voice;
        /// <summary>
        /// These are nullable because Anim returns null when the sheet has no row for a role, and
        /// Play ignores a null animation.
        /// </summary>
        readonly AnimationsRow? idle, walk, sprint, shoot, dash, taunt, stagger, death;
        /// <summary>
        /// This holds every attack-role row for this viewmodel. If it is empty, Hunting never
        /// starts a melee.
        /// </summary>
        readonly AnimationsRow[] attacks;

        /// <summary>
        /// The numeric value of each member is sent in Packed's low byte, so the host and the
        /// clients must agree on this order.
        /// </summary>
        enum State { Arriving, Hunting, Melee, Shooting, Dashing, Staggered, Dead, Rocketing }

        /// <summary>
        /// Only the authority moves the agent, ends states, changes health and deals damage. Every
        /// other instance mirrors the host.
        /// </summary>
        public readonly bool Authority;

        State state = State.Arriving;

        // How often he has been killed; his health and damage grow with it.
        public const string KillsKey = "smasher_kills";
        /// <summary>
        /// The count is persisted through Cyberware under KillsKey and defaults to 0. Die raises it
        /// by one.
        /// </summary>
        public static int Kills => Cyberware.GetInt(KillsKey, 0);

        public float Health => health;
        /// <summary>
        /// The constructor sets this. On clients, FromHost replaces it whenever the host sends a
        /// positive value.
        /// </summary>
        public float MaxHealth { get; private set; }
        /// <summary>
        /// The sheet's base health is multiplied by Tough.Times and by a percentage bonus, then
        /// rounded with a floor of 1. For example, health 1000, Times 1, healthFirst 0,
        /// healthPerKill 25 and two kills give 1000 × 1.5 = 1500.
        /// </summary>
        public static float HealthFor(int kills)
        {
            return Mathf.Max(1f, Mathf.Round(Row.health * Tough.Times * (1f + (Row.healthFirst + Row.healthPerKill * kills) / 100f)));
        }
        /// <summary>
        /// This is one plus a percentage, with a floor of 0.05 so heavy negative sheet values still
        /// leave 5% damage. For example, damageFirst 0, damagePerKill 10 and three kills give 1.3.
        /// </summary>
        public static float DamageScale(int kills) { return Mathf.Max(0.05f, 1f + (Row.damageFirst + Row.damagePerKill * kills) / 100f); }
        /// <summary>
        /// This counts seconds since the last Begin. States that end on time compare it with
        /// stateLength, which stays 0 for Hunting and Dead.
        /// </summary>
        float stateTime;
        float stateLength;
        float health;
        /// <summary>
        /// This holds damage taken since the last stagger and is compared with stagger_every in
        /// TakeHit.
        /// </summary>
        float sinceStagger;
        /// <summary>
        /// Go uses this so SetDestination runs at most every 0.25 s while the speed still updates
        /// every call.
        /// </summary>
        float nextRepath;
        float nextStep;
        /// <summary>
        /// These four are Time.time stamps. Each attack or voice line becomes available again once
        /// the clock passes its stamp.
        /// </summary>
        float nextMelee;
        float nextShot;
        float nextDash;
        float nextVoice;
        /// <summary>
        /// This is a one-shot flag that Begin clears, so a state's hit, shot or rocket fires once
        /// even though Tick runs every frame.
        /// </summary>
        bool acted;
        /// <summary>
        /// This is the clip name last handed to the view. Play skips a repeat of the same clip, and
        /// Begin clears the name so a new state always restarts its animation.
        /// </summary>
        string playing;
        AnimationsRow attack;
        int attackIndex;
        /// <summary>
        /// Begin increments this. FromHost compares its low 15 bits, so a state re-entered between
        /// two snapshots still restarts on clients.
        /// </summary>
        int serial;
        PlayerControllerB target;
        /// <summary>
        /// These hold the host's last snapshot, which clients ease toward in Tick.
        /// </summary>
        Vector3 netPosition;
        float netYaw;
        float damageScale = 1f;

        // --- The Old Birds ---------------------------------------------------------------
        // He rushes a bird, shoots at it and fires rockets at it. Once he has been hit, `provoked` keeps him off
        // the prey hunt.
        RadMechAI dashBird;
        /// <summary>
        /// This is the navmesh point a dash at a bird runs to. Only the Dashing state reads it, and
        /// only while dashBird is still up.
        /// </summary>
        Vector3 dashGoal;
        /// <summary>
        /// This is the NetworkObjectId of the bird engaged last frame; MaxValue means none. When it
        /// changes, a paced first volley can be pushed back.
        /// </summary>
        ulong fightingId = ulong.MaxValue;
        /// <summary>
        /// The static counters are shared by every Boss and are not reset in this class.
        /// </summary>
        public static int BirdDashes;
        float nextBirdShot;
        /// <summary>
        /// Until this time, Hunting shows the shoot clip. Both bird and prey volleys set it 0.7 s
        /// ahead.
        /// </summary>
        float birdShotUntil;
        public static int BirdVolleys;
        /// <summary>
        /// Only TakeHit on the authority sets this. While it is true, NearestPrey is not consulted.
        /// </summary>
        bool provoked;
        /// <summary>
        /// While Time.time is below this, Hunting ignores Old Birds. TakeHit moves it bird_truce
        /// seconds ahead.
        /// </summary>
        float birdTruceUntil = -1f;

        // The enemy kinds he hunts outside (sheet: prey).
        static readonly HashSet<string> preyKinds = new HashSet<string>(
            Row.prey.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
        /// <summary>
        /// This is the earliest time of the next rocket. It starts 5 s after spawn and is then
        /// spaced by rocket_cooldown.
        /// </summary>
        float nextRocket;
        public static int PreyKills;
        public static int PreyVolleys;
        public static string LastPrey = "none";

        /// <summary>
        /// This picks the closest enemy by straight-line distance among those that are alive,
        /// enabled, outside, network-spawned and of a listed kind. It returns null when there is no
        /// RoundManager or no match.
        /// </summary>
        EnemyAI NearestPrey()
        {
            var rm = RoundManager.Instance;
            EnemyAI best = null;
            var bestDist = float.MaxValue;
            if (rm == null) return null;
            foreach (var e in rm.SpawnedEnemies)
            {
                if (e == null || e.isEnemyDead || !e.enabled || !e.isOutside) continue;
                if (e.NetworkObject == null || !e.NetworkObject.IsSpawned) continue;
                // The match uses the runtime type's short name exactly, so a subclass with a
                // different name does not count.
                if (!preyKinds.Contains(e.GetType().Name)) continue;
                var d = Vector3.Distance(body.transform.position, e.transform.position);
                if (d < bestDist) { bestDist = d; best = e; }
            }
            return best;
        }

        // The Old Bird his current rocket is aimed at, if any.
        RadMechAI rocketBird;
        public static int RocketsFired;
        public static string LastRocket = "none";
        public bool Provoked => provoked;

        // The multiplier applied to every hit he deals.
        public float DamageNow => damageScale;
        public bool Alive => state != State.Dead;
        public bool HasModel => view != null;
        public string StateName => state + " " + (playing ?? "-");
        public Vector3 Position => body.transform.position;
        public float Yaw => body.transform.eulerAngles.y;
        public GameObject Body => body;

        /// <summary>
        /// This is -1 when there is no target; otherwise it is the player's index, which FromHost
        /// looks up in allPlayerScripts.
        /// </summary>
        public int TargetId => target != null ? (int)target.playerClientId : -1;
        public GameNetcodeStuff.PlayerControllerB Target => target;

        // State, attack index and a 15-bit serial, packed for the host's snapshot.
        public int Packed => ((int)state) | (attackIndex << 8) | ((serial & 0x7FFF) << 16);
        /// <summary>
        /// This starts at -1, so the first snapshot always passes FromHost's change test and calls
        /// Begin.
        /// </summary>
        int netSerial = -1;

        /// <summary>
        /// The body is built before anything attaches to it. The audio sources and animations exist
        /// before Begin(Arriving), because Begin plays the taunt and a sound through them.
        /// </summary>
        public Boss(PlayerControllerB local, Vector3 position, List<AudioClip> voice, bool authority)
        {
            this.local = local;
            this.voice = voice;
            Authority = authority;
            // The authority scales his health and damage by the kills so far; clients take the host's figures
            // with each snapshot.
            int scaled = authority ? Kills : 0;
            MaxHealth = HealthFor(scaled);
            damageScale = DamageScale(scaled);
            health = MaxHealth;

            body = new GameObject("ChromeCompany_Boss") { layer = EnemyLayer };
            body.transform.position = position;
            netPosition = position;
            // Seeding this with the spawn point keeps the first shownSpeed sample from measuring a
            // jump from the origin.
            lastPosition = position;

            target = Nearest(position, true);
            // With no outside player to face, he turns toward the local player instead.
            var facing = (target != null ? target.transform.position : local.transform.position) - position;
            facing.y = 0f;
            // A near-zero flat vector is skipped, because LookRotation needs a direction.
            if (facing.sqrMagnitude > 0.01f) body.transform.rotation = Quaternion.LookRotation(facing);
            netYaw = body.transform.eulerAngles.y;
            // The scale applies to the whole body, including the collider and model below. This is
            // why reach and chest height are multiplied by Row.scale.
            body.transform.localScale = Vector3.one * Row.scale;

            // A trigger that takes the hits.
            var col = body.AddComponent<CapsuleCollider>();
            // These are local units, so the trigger grows with Row.scale along with the body.
            col.height = 2.6f;
            col.radius = 0.65f;
            col.center = new Vector3(0f, 1.3f, 0f);
            col.isTrigger = true;
            body.AddComponent<BossHitbox>().Owner = this;
            body.AddComponent<BossThreat>().Owner = this;

            // Only the authority drives his body.
            if (authority)
            {
                agent = body.AddComponent<NavMeshAgent>();
                agent.radius = 0.6f;
                agent.height = 2.6f;
                agent.angularSpeed = 240f;
                agent.acceleration = 24f;
                // Stopping at 70% of melee reach leaves him inside reach. For example, meleeRange
                // 3 and scale 1.5 give a reach of 4.5 and a stop at 3.15.
                agent.stoppingDistance = Row.meleeRange * Row.scale * 0.7f;
                agent.speed = Row.walkSpeed;
                // Warp places the agent on the navmesh at the spawn point; Stop and Go do nothing
                // while isOnNavMesh is false.
                agent.Warp(position);
            }

            view = Warm.Take(Row.viewmodel);
            if (view != null)
            {
                view.Root.transform.SetParent(body.transform, false);
                // The model is turned half round about Y relative to the body.
                view.Root.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                hips = view.Bone("Hips");
            }
            else
            {
                var stand = GameObject.CreatePrimitive(PrimitiveType.Capsule);
                // The capsule's own collider is removed, so the trigger above stays the body's
                // only collider.
                UnityEngine.Object.Destroy(stand.GetComponent<Collider>());
                stand.transform.SetParent(body.transform, false);
                stand.transform.localPosition = new Vector3(0f, 1.3f, 0f);
                stand.transform.localScale = new Vector3(1.2f, 1.3f, 1.2f);
            }

            idle = Anim("idle"); walk = Anim("walk"); sprint = Anim("sprint"); shoot = Anim("shoot");
            dash = Anim("dash"); taunt = Anim("taunt"); stagger = Anim("stagger"); death = Anim("death");
            // Melee picks one of these at random, and its index travels to clients in Packed.
            attacks = Animations.All.Where(a => a.viewmodel == Row.viewmodel && a.role == "attack").ToArray();

            sfx = NewSource();
            mouth = NewSource();
            steps = NewSource();
            // Footsteps get their own audible range, while the other two sources keep the 70 m
            // from NewSource.
            steps.maxDistance = Row.stepRange;

            Begin(State.Arriving);
            // Only the authority rolls a voice line; Speak sends the chosen index so the others
            // play the same line.
            if (authority) Speak();
            // The first shot, rocket and dash wait 3, 5 and 6 seconds. Melee has no delay, because
            // nextMelee starts at 0.
            nextShot = Time.time + 3f;
            nextDash = Time.time + 6f;
            nextRocket = Time.time + 5f;
        }

        // The outside AI node nearest the middle of the ship, looked up again at most every five seconds.
        static Vector3 shipSide;
        static float shipSideAt = -100f;
        /// <summary>
        /// The result is cached for five seconds; for example, a lookup at 12 s is reused until 17
        /// s. With no nodes, it falls back to the ship's middle node, or to the world origin
        /// without one.
        /// </summary>
        static Vector3 ShipSide()
        {
            if (Time.time - shipSideAt < 5f) return shipSide;
            shipSideAt = Time.time;
            var som = StartOfRound.Instance;
            var rm = RoundManager.Instance;
            Vector3 center = som != null && som.middleOfShipNode != null ? som.middleOfShipNode.position : Vector3.zero;
            shipSide = center;
            var nearest = float.MaxValue;
            if (rm != null && rm.outsideAINodes != null)
            {
                foreach (var node in rm.outsideAINodes)
                {
                    if (node == null) continue;
                    var d = Vector3.Distance(node.transform.position, center);
                    if (d < nearest) { nearest = d; shipSide = node.transform.position; }
                }
            }
            return shipSide;
        }

        /// <summary>
        /// The target search uses this with outsideOnly set, and the voice check uses it without.
        /// It skips players that are null, uncontrolled or dead, and returns null when none remain.
        /// </summary>
        public static PlayerControllerB Nearest(Vector3 from, bool outsideOnly)
        {
            PlayerControllerB best = null;
            var bestDist = float.MaxValue;
            if (StartOfRound.Instance == null) return null;
            foreach (var p in StartOfRound.Instance.allPlayerScripts)
            {
                if (p == null || !p.isPlayerControlled || p.isPlayerDead) continue;
                if (outsideOnly && p.isInsideFactory) continue;
                var d = Vector3.Distance(p.transform.position, from);
                if (d < bestDist) { bestDist = d; best = p; }
            }
            return best;
        }

        /// <summary>
        /// Each source is fully 3D with linear rolloff from 4 m to 70 m and no doppler. It borrows
        /// the local player's movement mixer group when one exists.
        /// </summary>
        AudioSource NewSource()
        {
            var src = body.AddComponent<AudioSource>();
            src.spatialBlend = 1f;
            src.rolloffMode = AudioRolloffMode.Linear;
            src.minDistance = 4f;
            src.maxDistance = 70f;
            src.playOnAwake = false;
            src.dopplerLevel = 0f;
            if (local.movementAudio != null) src.outputAudioMixerGroup = local.movementAudio.outputAudioMixerGroup;
            return src;
        }

        /// <summary>
        /// This returns the first sheet row for this viewmodel with the given role, or null if
        /// there is none.
        /// </summary>
        static AnimationsRow? Anim(string role)
        {
            foreach (var a in Animations.All)
                if (a.viewmodel == Row.viewmodel && a.role == role) return a;
            return null;
        }

        /// <summary>
        /// A null animation, or the clip already playing, is ignored. Otherwise the clip is blended
        /// in over the given time using the row's loop flag and speed.
        /// </summary>
        void Play(AnimationsRow? anim, float blend)
        {
            if (anim == null || playing == anim.Value.clip) return;
            playing = anim.Value.clip;
            if (view != null) view.Play(anim.Value.clip, anim.Value.loop, anim.Value.speed, blend);
        }

        /// <summary>
        /// Each state chooses an animation, a length in seconds and a sound here; a state not
        /// listed, such as Hunting, gets the idle clip, length 0 and no sound. A melee lasts its
        /// clip length divided by speed, with a floor of 0.4 s. For example, a 2 s clip at speed
        /// 1.25 lasts 1.6 s, and without a view it lasts 1 s.
        /// </summary>
        void Begin(State next, int whichAttack = 0)
        {
            AnimationsRow? anim = idle;
            var length = 0f;
            string sound = null;

            switch (next)
            {
                case State.Arriving: anim = taunt; length = 1.4f; sound = Row.sndArrive; break;
                case State.Melee:
                    // The index is clamped into range, so a bad value from a snapshot still picks
                    // a valid attack.
                    attackIndex = attacks.Length > 0 ? Mathf.Clamp(whichAttack, 0, attacks.Length - 1) : 0;
                    if (attacks.Length > 0)
                    {
                        attack = attacks[attackIndex];
                        anim = attack;
                        length = view != null ? Mathf.Max(0.4f, view.DurationOf(attack.clip) / Mathf.Max(0.1f, attack.speed)) : 1f;
                    }
                    sound = Row.sndEffort;
                    break;
                case State.Shooting: anim = shoot; length = Row.aimTime + 0.9f; sound = Row.sndAim; break;
                case State.Rocketing: anim = shoot; length = Row.rocketAim + 0.9f; sound = Row.sndAim; break;
                case State.Dashing: anim = dash; length = Row.dashTime; sound = Row.sndDash; break;
                case State.Staggered: anim = stagger; length = 1.2f; sound = Row.sndPain; break;
                case State.Dead: anim = death; sound = Row.sndDeath; break;
            }

            // The state is set only after the switch, because the Melee branch above must first
            // fill attack and attackIndex.
            state = next;
            stateTime = 0f;
            stateLength = length;
            acted = false;
            serial++;
            // Clearing the name forces the restart, for example when Hunting already shows the
            // shoot clip and Shooting begins.
            playing = null;
            Play(anim, 0.15f);
            if (sound != null) Sound(sound, 1f);

            // This also runs on clients when a snapshot brings Dead. Disabling the trigger stops
            // further hits, and the voice is cut.
            if (next == State.Dead)
            {
                Psychosis.BossDied();
                var col = body.GetComponent<Collider>();
                if (col != null) col.enabled = false;
                mouth.Stop();
            }
        }

        /// <summary>
        /// This plays a random clip for the asset id on the effects source and does nothing when
        /// the id has no clips.
        /// </summary>
        void Sound(string assetId, float volume)
        {
            var clips = Content.Clips(assetId);
            if (clips.Length > 0) sfx.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
        }

        void Step(string assetId, float volume)
        {
            var clips = Content.Clips(assetId);
            if (clips.Length > 0) steps.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
        }

        /// <summary>
        /// The next voice time is set before the checks, so a skipped line still waits a full
        /// interval. With voice_every 20, the wait is 14 to 26 seconds.
        /// </summary>
        void Speak()
        {
            nextVoice = Time.time + Row.voiceEvery * UnityEngine.Random.Range(0.7f, 1.3f);
            if (voice.Count == 0 || mouth.isPlaying) return;
            var line = UnityEngine.Random.Range(0, voice.Count);
            SpeakLine(line);
            Net.Send(Net.Kind.SmasherVoice, line);
        }

        /// <summary>
        /// This is also reached from the network. An out-of-range index, or a dead boss, plays
        /// nothing.
        /// </summary>
        public void SpeakLine(int line)
        {
            if (line < 0 || line >= voice.Count || state == State.Dead) return;
            mouth.clip = voice[line];
            mouth.Play();
        }

        // -------------------- the fight --------------------

        Vector3 Chest => body.transform.position + Vector3.up * 1.7f * Row.scale;
        /// <summary>
        /// This is melee reach in world units; Hunting starts a melee within it, and the hit lands
        /// within Reach + 0.9.
        /// </summary>
        float Reach => Row.meleeRange * Row.scale;

        /// <summary>
        /// The sight line runs from the chest to 1.5 m above the target's feet through the level's
        /// collider mask. Triggers are ignored, so his own hitbox does not block it.
        /// </summary>
        bool SeesTarget()
        {
            if (target == null) return false;
            return !Physics.Linecast(Chest, target.transform.position + Vector3.up * 1.5f, out _,
                StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);
        }

        /// <summary>
        /// Only the yaw turns, easing at dt × 8 per frame, so he swings round over several frames
        /// instead of snapping.
        /// </summary>
        void FaceTarget(float dt)
        {
            if (target == null) return;
            var to = target.transform.position - body.transform.position;
            to.y = 0f;
            if (to.sqrMagnitude > 0.01f)
                body.transform.rotation = Quaternion.Slerp(body.transform.rotation, Quaternion.LookRotation(to), dt * 8f);
        }

        // Scaled by his damage multiplier; the local player is hurt here, anyone else through the network.
        void Hurt(int damage, CauseOfDeath cause, float push)
        {
            // For example, 30 damage at scale 1.3 becomes 39, with a floor of 1. HitsOnPlayer
            // counts remote hits too.
            if (target == null || target.isPlayerDead) return;
            damage = Mathf.Max(1, Mathf.RoundToInt(damage * damageScale));
            HitsOnPlayer++;
            if (target == local)
            {
                HurtLocal(damage, (int)local.playerClientId, (int)cause, push, body.transform.position);
                return;
            }
            // The cause travels as the x of the last vector, and the boss position is sent so the
            // receiver can push the player away from it.
            Net.Send(Net.Kind.BossHurt, damage, (int)target.playerClientId, push, body.transform.position, new Vector3((int)cause, 0f, 0f));
        }

        /// <summary>
        /// This runs on whichever client receives the hit. It acts only when the id matches that
        /// client's own living player, and pushes the player along the line away from the boss.
        /// </summary>
        public static void HurtLocal(int damage, int playerId, int cause, float push, Vector3 from)
        {
            var me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (me == null || (int)me.playerClientId != playerId || me.isPlayerDead) return;
            var away = (me.transform.position - from).normalized;
            me.DamagePlayer(damage, true, true, (CauseOfDeath)cause, 0, false, away * push);
        }

        /// <summary>
        /// This returns false only when he is dead or has no body. Psychosis gains at most his
        /// remaining health, so overkill does not count.
        /// </summary>
        public bool TakeHit(int force, bool fromAnotherPlayer = false)
        {
            if (state == State.Dead || body == null) return false;
            // Only the local player's own hits feed the psychosis meter.
            if (!fromAnotherPlayer)
            {
                Psychosis.Gain(Mathf.Min(force, health));
                Psychosis.NoteBossHit();
            }
            // A client does not lower health. It forwards the force for the host to apply through
            // this same method.
            if (!Authority) { Net.Send(Net.Kind.SmasherHit, force); return true; }

            provoked = true;
            birdTruceUntil = Time.time + Row.birdTruce;

            // Health and the stagger total both rise by the full force, but only the health check
            // can end the fight here.
            health -= force;
            sinceStagger += force;
            if (health <= 0f) { Die(); return true; }

            // He only staggers once enough damage has built up (sheet: stagger_every).
            if (Row.staggerEvery > 0 && sinceStagger >= Row.staggerEvery * Tough.Times && state != State.Arriving)
            {
                sinceStagger = 0f;
                Stop();
                Begin(State.Staggered);
            }
            else if (UnityEngine.Random.value < 0.35f) Sound(Row.sndPain, 0.8f);
            return true;
        }

        /// <summary>
        /// This runs only on the authority through TakeHit. Begin(Dead) disables the trigger, and
        /// the persisted kill count makes the next spawn tougher through HealthFor and DamageScale.
        /// </summary>
        void Die()
        {
            health = 0f;
            Stop();
            if (agent != null) agent.enabled = false;
            Begin(State.Dead);
            Cyberware.SetInt(KillsKey, Kills + 1);
            BlackMarket.HostKilled("AdamSmasher");
            // The bounty: a drop where he fell, and the sheet's reward paid into the group's credits.
            Compressor.HostDrop(body.transform.position);
            var terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
            if (terminal != null && Row.reward > 0)
            {
                terminal.groupCredits += Row.reward;
                // The new total is pushed through the terminal's RPC so the group's credits stay
                // in step.
                terminal.SyncGroupCreditsServerRpc(terminal.groupCredits, terminal.numberOfItemsInDropship);
            }
            // The reward also counts toward the quota, but only while a round is running.
            var som = StartOfRound.Instance;
            var tod = TimeOfDay.Instance;
            // The quota counts only while the ship has landed, is not in ship phase and is not
            // leaving. Otherwise the bounty goes to credits alone.
            bool credited = Row.reward > 0 && som != null && tod != null && som.shipHasLanded && !som.inShipPhase && !som.shipIsLeaving;
            if (credited)
            {
                tod.quotaFulfilled += Row.reward;
                tod.UpdateProfitQuotaCurrentTime();
                Net.Send(Net.Kind.CreditsChanged, Row.reward, -1);
            }
            HUDManager.Instance.DisplayTip(Row.name.ToUpperInvariant() + " FLATLINED",
                "Bounty paid: E$ " + Row.reward + (credited ? ", and counted toward the quota." : "."), false);
        }

        /// <summary>
        /// This halts the agent and zeroes its velocity; it does nothing without an enabled agent
        /// on the navmesh.
        /// </summary>
        void Stop()
        {
            if (agent != null && agent.enabled && agent.isOnNavMesh) { agent.isStopped = true; agent.velocity = Vector3.zero; }
        }

        /// <summary>
        /// The speed changes at once, but a new destination is accepted at most every 0.25 s
        /// through nextRepath.
        /// </summary>
        void Go(Vector3 destination, float speed)
        {
            if (agent == null || !agent.enabled || !agent.isOnNavMesh) return;
            agent.isStopped = false;
            agent.speed = speed;
            if (Time.time >= nextRepath) { nextRepath = Time.time + 0.25f; agent.SetDestination(destination); }
        }

        // -------------------- net --------------------

        public void FromHost(int packed, int targetId, float hostHealth, Vector3 position, float yaw, float hostMaxHealth)
        {
            netPosition = position;
            netYaw = yaw;
            health = hostHealth;
            if (hostMaxHealth > 0f) MaxHealth = hostMaxHealth;
            var players = StartOfRound.Instance != null ? StartOfRound.Instance.allPlayerScripts : null;
            target = players != null && targetId >= 0 && targetId < players.Length ? players[targetId] : null;
            // These reverse Packed: the serial is in bits 16–30, the state in the low byte, and
            // the attack index in bits 8–15.
            var s = (packed >> 16) & 0x7FFF;
            var next = (State)(packed & 0xFF);
            if (s != netSerial || next != state)
            {
                netSerial = s;
                Begin(next, (packed >> 8) & 0xFF);   // which attack
            }
        }

        // Measured from how far he moved each frame, on every client.
        float shownSpeed;
        Vector3 lastPosition;

        // -------------------- the tick --------------------

        public void Tick()
        {
            var dt = Time.deltaTime;
            // Frozen, he skips the state logic and the timer, holds idle and keeps posing the
            // model.
            if (TestFreeze && state != State.Dead)
            {
                Stop();
                Play(idle, 0.2f);
                Pose(dt);
                return;
            }
            stateTime += dt;

            // The authority picks the nearest outside player every frame, so the target can change
            // mid-fight.
            if (Authority) { if (state != State.Dead) target = TestNoPlayers ? null : Nearest(body.transform.position, true); }
            else if (state != State.Dead || Vector3.Distance(body.transform.position, netPosition) > 0.05f)
            {
                var gap = Vector3.Distance(body.transform.position, netPosition);
                // A gap over 8 m snaps straight to the host position; smaller gaps close at dt ×
                // 10 per frame. Once dead, easing stops within 0.05 m.
                body.transform.position = gap > 8f ? netPosition : Vector3.Lerp(body.transform.position, netPosition, Mathf.Clamp01(dt * 10f));
                body.transform.rotation = Quaternion.Slerp(body.transform.rotation, Quaternion.Euler(0f, netYaw, 0f), Mathf.Clamp01(dt * 10f));
            }

            // For example, 0.1 m moved in 0.02 s gives a 5 m/s sample before smoothing. A zero
            // delta time is skipped to avoid dividing by zero.
            if (dt > 0f) shownSpeed = Mathf.Lerp(shownSpeed, Vector3.Distance(body.transform.position, lastPosition) / dt, Mathf.Clamp01(dt * 8f));
            lastPosition = body.transform.position;

            var hasTarget = target != null && !target.isPlayerDead;
            var distance = hasTarget ? Vector3.Distance(body.transform.position, target.transform.position) : float.MaxValue;

            switch (state)
            {
                case State.Arriving:
                    if (Authority) FaceTarget(dt);
                    if (Authority && stateTime >= stateLength) Begin(State.Hunting);
                    break;

                case State.Hunting:
                    {
                        // The threshold is the midpoint of walk and sprint speed; for example,
                        // walk 3 and sprint 7 count anything over 5 as sprinting.
                        var moving = shownSpeed > (Row.walkSpeed + Row.sprintSpeed) * 0.5f;
                        var engagingBird = false;
                        var seesPrey = false;
                        if (Authority)
                        {
                            // The nearest Old Bird within smasher_range - none for a while after he has been hit
                            // (sheet: bird_truce).
                            var bird = Time.time < birdTruceUntil ? null : OldBird.NearestTo(body.transform.position, Oldbird.OldBird.smasherRange);
                            var birdDistance = bird != null ? Vector3.Distance(body.transform.position, bird.transform.position) : float.MaxValue;
                            engagingBird = bird != null;
                            // A new bird: with the pacing on, his first volley at it waits one cooldown.
                            ulong id = engagingBird ? bird.NetworkObjectId : ulong.MaxValue;
                            // The id is compared on every frame, including when no bird is found,
                            // so losing a bird and finding it again counts as new.
                            if (id != fightingId)
                            {
                                fightingId = id;
                                if (engagingBird && OldBird.SmasherPaced)
                                    nextBirdShot = Mathf.Max(nextBirdShot, Time.time + Row.shootCooldown);
                            }
                            // A rush to holding distance from the bird, swinging off to one side when already close.
                            if (engagingBird && Time.time >= nextDash && birdDistance < 60f && agent != null && agent.enabled && agent.isOnNavMesh)
                            {
                                var awayFrom = body.transform.position - bird.transform.position;
                                awayFrom.y = 0f;
                                awayFrom = awayFrom.sqrMagnitude > 0.01f ? awayFrom.normalized : body.transform.forward;
                                Vector3 side = Vector3.Cross(Vector3.up, awayFrom) * (UnityEngine.Random.value < 0.5f ? 1f : -1f);
                                // For example, with a hold distance of 10: a bird 30 m away gives
                                // a point 10 m from it on his side. A bird 12 m away gives a point
                                // 10 m out about 68° from the line, mixing 0.4 of the away vector
                                // with one sideways unit.
                                dashGoal = birdDistance > Oldbird.OldBird.smasherHold + 3f
                                    ? bird.transform.position + awayFrom * Oldbird.OldBird.smasherHold
                                    : bird.transform.position + (awayFrom * 0.4f + side).normalized * Oldbird.OldBird.smasherHold;
                                // The goal is moved onto the navmesh if a point lies within 6 m;
                                // otherwise the raw point is kept.
                                if (NavMesh.SamplePosition(dashGoal, out var onMesh, 6f, NavMesh.AllAreas)) dashGoal = onMesh.position;
                                dashBird = bird;
                                Begin(State.Dashing);
                                BirdDashes++;
                                // The break leaves the state switch, so this frame skips movement,
                                // animation and voice.
                                break;
                            }
                            // In rocket range with a clear line to it: a rocket at the bird.
                            if (engagingBird && Time.time >= nextRocket && birdDistance >= Row.rocketMin && birdDistance <= Row.rocketMax
                                && !Physics.Linecast(Chest, bird.transform.position + Vector3.up * 3f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                            {
                                Stop();
                                rocketBird = bird;
                                Begin(State.Rocketing);
                                break;
                            }
                            // Unprovoked and with no bird about, he goes after the sheet's prey kinds.
                            EnemyAI prey = !provoked && !engagingBird ? NearestPrey() : null;
                            seesPrey = prey != null;

                            // Prey within prey_range and in sight is shot at every prey_shot_every seconds; it dies
                            // after a rolled number of volleys.
                            bool preyTarget = false;
                            if (seesPrey)
                            {
                                var preyDist = Vector3.Distance(body.transform.position, prey.transform.position);
                                var eye = body.transform.position + Vector3.up * 1.6f * Row.scale;
                                var centre = prey.transform.position + Vector3.up * 1.2f;
                                // Within 5 m, no sight line is needed.
                                preyTarget = preyDist <= Row.preyRange
                                    && (preyDist < 5f || !Physics.Linecast(eye, centre, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore));
                                // A new prey resets the count and rolls how many volleys it takes;
                                // the +1 includes the maximum, so min 2 and max 4 give 2, 3 or 4.
                                if (prey.NetworkObjectId != preyId)
                                {
                                    preyId = prey.NetworkObjectId;
                                    preyShots = 0;
                                    preyNeed = UnityEngine.Random.Range(Row.preyShotsMin, Row.preyShotsMax + 1);
                                    // The first volley at fresh prey waits at least 0.6 s.
                                    nextPreyShot = Mathf.Max(nextPreyShot, Time.time + 0.6f);
                                }
                                if (preyTarget && Time.time >= nextPreyShot)
                                {
                                    nextPreyShot = Time.time + Row.preyShotEvery;
                                    // Prey volleys reuse the bird shot window, so the shoot clip
                                    // shows in Hunting.
                                    birdShotUntil = Time.time + 0.7f;
                                    preyShots++;
                                    PreyVolleys++;
                                    Fx.Tracer(eye, centre, 0.06f, 0.12f);
                                    Sound(Row.sndShot, 1f);
                                    Net.Send(Net.Kind.Shot, 0, 0, 0f, eye, centre);
                                    RoundManager.Instance.PlayAudibleNoise(body.transform.position, 50f, 1f);
                                    if (preyShots >= preyNeed)
                                    {
                                        PreyKills++;
                                        LastPrey = prey.GetType().Name + " after " + preyShots + " volley(s)";
                                        Plugin.Log.LogInfo("Adam Smasher killed a " + LastPrey + ".");
                                        // The id is cleared before the kill, so whatever is
                                        // nearest next rolls a fresh count.
                                        preyId = ulong.MaxValue;
                                        try { prey.HitEnemyOnLocalClient(9999); }
                                        catch (Exception ex) { Plugin.Log.LogWarning("Prey: " + ex.Message); }
                                    }
                                }
                            }

                            // The goal is chosen in priority order: bird, then prey, then the
                            // player, then the outside node nearest the ship.
                            var goal = engagingBird ? bird.transform.position
                                     : seesPrey ? prey.transform.position
                                     : hasTarget ? target.transform.position
                                     : ShipSide();
                            // Within holding distance of the bird, or with prey in his sights, he stands and turns to it.
                            bool atGuard = (engagingBird && birdDistance <= Oldbird.OldBird.smasherHold) || preyTarget;
                            // On guard he stands and turns toward it, and counts as not sprinting
                            // for the animation.
                            if (atGuard)
                            {
                                Stop();
                                moving = false;
                                var at = engagingBird ? bird.transform.position : prey.transform.position;
                                var fix = at - body.transform.position;
                                fix.y = 0f;
                                if (fix.sqrMagnitude > 0.01f)
                                    body.transform.rotation = Quaternion.Slerp(body.transform.rotation, Quaternion.LookRotation(fix), dt * 8f);
                            }
                            else
                            {
                                // Beyond sprint_beyond he runs at sprint speed; closer, he walks.
                                var sprinting = Vector3.Distance(body.transform.position, goal) > Row.sprintBeyond;
                                Go(goal, sprinting ? Row.sprintSpeed : Row.walkSpeed);
                                moving = sprinting;
                            }

                            // A volley at the bird needs it within shoot_max, off cooldown and in
                            // clear sight. The damage comes from SmasherVolley when positive;
                            // otherwise it is shootDamage × shootPellets, for example 10 × 6 = 60.
                            if (engagingBird && birdDistance <= Row.shootMax && Time.time >= nextBirdShot)
                            {
                                var eye = body.transform.position + Vector3.up * 1.6f * Row.scale;
                                var centre = bird.transform.position + Vector3.up * 3f;
                                if (!Physics.Linecast(eye, centre, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                                {
                                    nextBirdShot = Time.time + Row.shootCooldown;
                                    birdShotUntil = Time.time + 0.7f;
                                    BirdVolleys++;
                                    Fx.Tracer(eye, centre, 0.06f, 0.12f);
                                    Sound(Row.sndShot, 1f);
                                    Net.Send(Net.Kind.Shot, 0, 0, 0f, eye, centre);
                                    float smasherAim = OldBird.SmasherVolley(Row.shootCooldown);
                                    OldBird.HostDamage(bird, smasherAim > 0f ? smasherAim : Row.shootDamage * Row.shootPellets, 1);
                                }
                            }
                        }

                        // The authority reads the agent's real velocity, while clients use the
                        // measured shownSpeed.
                        var movingNow = Authority ? (agent != null && agent.enabled ? agent.velocity.magnitude : 0f) : shownSpeed;
                        // The shoot clip shows during the window only on the authority and only if
                        // a shoot row exists. Otherwise he idles below 0.3 m/s and chooses between
                        // sprint and walk by moving.
                        Play(Authority && Time.time < birdShotUntil && shoot.HasValue ? shoot
                             : movingNow < 0.3f ? idle : moving ? sprint : walk, 0.2f);
                        // Steps repeat every 0.34 s when running and every 0.6 s when walking, on
                        // every instance.
                        if (movingNow >= 0.3f && Time.time >= nextStep)
                        {
                            nextStep = Time.time + (moving ? 0.34f : 0.6f);
                            Step(moving ? Row.sndRun : Row.sndStep, 0.8f);
                        }
                        if (Authority)
                        {
                            // He speaks only if some living player exists anywhere, inside or out.
                            if (Time.time >= nextVoice && Nearest(body.transform.position, false) != null) Speak();
                            // Player attacks are tried only with no bird or prey about, in order:
                            // melee, rocket, dash, shot. The first attack whose cooldown, distance
                            // band and sight line all pass wins.
                            if (hasTarget && !engagingBird && !seesPrey)
                            {
                                if (distance <= Reach && Time.time >= nextMelee && attacks.Length > 0)
                                { Stop(); Begin(State.Melee, UnityEngine.Random.Range(0, attacks.Length)); }
                                else if (Time.time >= nextRocket && distance >= Row.rocketMin && distance <= Row.rocketMax && SeesTarget())
                                { Stop(); rocketBird = null; Begin(State.Rocketing); }
                                else if (Time.time >= nextDash && distance > 8f && distance < 24f && SeesTarget())
                                    Begin(State.Dashing);
                                else if (Time.time >= nextShot && distance >= Row.shootMin && distance <= Row.shootMax && SeesTarget())
                                { Stop(); Begin(State.Shooting); }
                            }
                        }
                        break;
                    }

                case State.Melee:
                    if (Authority) FaceTarget(dt);
                    // The hit lands at the fraction hitAt of the clip. For example, with length
                    // 1.6 and hitAt 0.5, it lands at 0.8 s. Clients play the swing sound at the
                    // same moment.
                    if (!acted && stateTime >= stateLength * attack.hitAt)
                    {
                        acted = true;
                        Sound(Row.sndMelee, 1f);
                        if (Authority && hasTarget && distance <= Reach + 0.9f)
                            Hurt(Row.meleeDamage, CauseOfDeath.Mauling, 9f);
                    }
                    if (Authority && stateTime >= stateLength)
                    {
                        nextMelee = Time.time + Row.meleeCooldown;
                        Begin(State.Hunting);
                    }
                    break;

                case State.Shooting:
                    if (Authority) FaceTarget(dt);
                    // The shot fires once aim_time has passed; the remaining 0.9 s of the state is
                    // recovery.
                    if (!acted && stateTime >= Row.aimTime)
                    {
                        acted = true;
                        Sound(Row.sndShot, 1f);
                        if (Authority)
                        {
                            RoundManager.Instance.PlayAudibleNoise(body.transform.position, 50f, 1f);
                            // Sight is checked again at the moment of firing. Each pellet then
                            // hits independently with shoot_accuracy chance, so 6 pellets at 0.5
                            // land 3 on average, each scaled in Hurt.
                            if (hasTarget && SeesTarget())
                                for (var i = 0; i < Row.shootPellets; i++)
                                    if (UnityEngine.Random.value < Row.shootAccuracy)
                                        Hurt(Row.shootDamage, CauseOfDeath.Gunshots, 2f);
                        }
                    }
                    if (Authority && stateTime >= stateLength)
                    {
                        nextShot = Time.time + Row.shootCooldown;
                        Begin(State.Hunting);
                    }
                    break;

                case State.Rocketing:
                    {
                        // A bird that is down or gone drops the rocket back to facing the player.
                        var bird = rocketBird != null && !OldBird.IsDown(rocketBird) ? rocketBird : null;
                        if (Authority)
                        {
                            if (bird != null)
                            {
                                var to = bird.transform.position - body.transform.position;
                                to.y = 0f;
                                if (to.sqrMagnitude > 0.01f)
                                    body.transform.rotation = Quaternion.Slerp(body.transform.rotation, Quaternion.LookRotation(to), dt * 8f);
                            }
                            else FaceTarget(dt);
                        }
                        if (!acted && stateTime >= Row.rocketAim)
                        {
                            acted = true;
                            var r = Launchers.ProjectileLauncher;
                            Sound(r.sndFire, 1f);
                            if (Authority && (bird != null || hasTarget))
                            {
                                // The launch point sits in front of the chest and to his left,
                                // scaled with his size.
                                var eye = Chest + body.transform.forward * (1.1f * Row.scale) - body.transform.right * (0.45f * Row.scale);
                                // Aimed high enough to make up for the rocket's drop over its flight.
                                var aim = bird ? bird.transform.position + Vector3.up * 3f : target.transform.position - Vector3.up * 0.3f;
                                // For example, 40 m at speed 20 is a 2 s flight, so a drop of 2
                                // raises the aim by 0.5 × 2 × 4 = 4 m.
                                var flight = Vector3.Distance(eye, aim) / Mathf.Max(1f, r.speed);
                                aim += Vector3.up * (0.5f * r.drop * flight * flight);
                                var dir = (aim - eye).normalized;
                                // Against a bird the rocket carries rocket_bird_volleys volleys' worth of damage;
                                // against a player none of its own.
                                float volley = OldBird.SmasherVolley(Row.shootCooldown);
                                // The rocket carries damage only against a bird, equal to one
                                // volley times rocket_bird_volleys.
                                Rocket.BossLaunch(eye, dir, bird ? (volley > 0f ? volley : Row.shootDamage * Row.shootPellets) * Row.rocketBirdVolleys : 0f, false);
                                RocketsFired++;
                                LastRocket = Vector3.Distance(eye, aim).ToString("0") + " m to its mark, at "
                                             + (bird ? "an Old Bird" : "a player");
                                // The other clients are told of the blast; the flash light and
                                // audible noise follow here.
                                Net.Send(Net.Kind.Blast, 2, 0, 0f, eye, dir);
                                Fx.Light(null, eye, new Color(1f, 0.7f, 0.4f), r.flashLight, 12f, 0.12f);
                                RoundManager.Instance.PlayAudibleNoise(body.transform.position, 60f, 1f);
                            }
                        }
                        // Recovery ends the rocket, clears the bird and starts the rocket
                        // cooldown.
                        if (Authority && stateTime >= stateLength)
                        {
                            rocketBird = null;
                            nextRocket = Time.time + Row.rocketCooldown;
                            Begin(State.Hunting);
                        }
                        break;
                    }

                case State.Dashing:
                    if (Authority)
                    {
                        var bird = dashBird != null && !OldBird.IsDown(dashBird) ? dashBird : null;
                        // The destination is set every frame, without the repath limit, so the
                        // dash follows a moving player. Acceleration is raised to 90 for the run.
                        if ((hasTarget || bird != null) && agent != null && agent.enabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = false;
                            agent.speed = Row.dashSpeed;
                            agent.acceleration = 90f;
                            agent.SetDestination(bird != null ? dashGoal : target.transform.position);
                        }
                        // The run ends on time, at the spot by the bird, or in melee reach of the player (or with
                        // the player gone).
                        bool over = stateTime >= stateLength
                                  || (bird != null ? Vector3.Distance(body.transform.position, dashGoal) < 2f
                                                   : distance <= Reach || !hasTarget);
                        if (over)
                        {
                            dashBird = null;
                            // The normal acceleration of 24 is restored before he returns to
                            // Hunting.
                            if (agent != null && agent.enabled) agent.acceleration = 24f;
                            nextDash = Time.time + Row.dashCooldown;
                            Begin(State.Hunting);
                        }
                    }
                    break;

                case State.Staggered:
                    // Only the authority ends a stagger; clients wait for the Hunting snapshot.
                    if (Authority && stateTime >= stateLength) Begin(State.Hunting);
                    break;
            }

            Pose(dt);
        }

        /// <summary>
        /// These track the current prey: its id, the volleys fired, the volleys needed to kill it,
        /// and the next volley time.
        /// </summary>
        float nextPreyShot;
        int preyShots;
        int preyNeed;
        ulong preyId = ulong.MaxValue;

        // Advances the model and takes the clip's sideways drift back out of its root, so the hips stay over the body.
        void Pose(float dt)
        {
            // For example, if the hips sit 0.2 m right of the body, the root shifts 0.2 m left.
            // The height is left alone, so crouches and falls still show.
            if (view == null) return;
            view.Advance(dt);
            if (hips == null) return;
            var offset = body.transform.InverseTransformPoint(hips.position);
            view.Root.transform.localPosition -= new Vector3(offset.x, 0f, offset.z);
        }

        /// <summary>
        /// This destroys the view first and then the body, which takes the collider, agent and
        /// audio sources with it.
        /// </summary>
        public void Destroy()
        {
            if (view != null) view.Destroy();
            if (body != null) UnityEngine.Object.Destroy(body);
        }

        // Test switches: no player targets, and frozen in place. HitsOnPlayer counts the hits he has dealt.
        public bool TestNoPlayers;
        public int HitsOnPlayer;

        /// <summary>
        /// Tick checks this before anything else and freezes him in idle until it is cleared.
        /// </summary>
        public bool TestFreeze;
    }
}
