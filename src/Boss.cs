/*
 * Runs one boss enemy as a plain object that an outside caller drives by calling Tick every frame.
 * The constructor builds a body GameObject with a trigger capsule, hitbox components, three audio
 * sources and a pooled model or a capsule in its place; on the host it also adds a NavMeshAgent.
 * Begin is the single way into every state: it picks the animation, duration and sound, then bumps
 * a serial that Packed carries to guests, who rebuild the same state through FromHost. While
 * Hunting, the host picks an Old Bird, then listed prey, then the nearest outdoor player, else the
 * ship side, and from there starts melee, rocket, dash or shot states. TakeHit and Die change
 * health, the kill count and credits, and while a music track is beating, swings, attacks and
 * footsteps are aligned to its beats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Adam Smasher: a hunter. He stalks players outdoors, fires his rifle and
    // rockets at range, dashes in and punches up close, staggers when you hurt
    // him, and gets stronger with every Smasher you kill. His animations, voice
    // lines and model all arrive through the content pack.
    //
    // The host runs his NavMeshAgent and his decisions; the guests follow the
    // host's position, target, health and state.
    internal class Boss
    {
        /// <summary>
        /// Layer given to the body GameObject when the constructor creates it.
        /// </summary>
        private const int EnemyLayer = 19;

        /// <summary>
        /// Local player: NewSource copies its movement mixer group, the constructor faces it when
        /// no outdoor target exists, and Hurt compares the target against it to apply damage here
        /// rather than over the network.
        /// </summary>
        private readonly PlayerControllerB local;
        /// <summary>
        /// Root of everything he owns: the collider, hitbox, threat component, audio sources, agent
        /// and model are all attached here, so Destroy removing it removes them all.
        /// </summary>
        private readonly GameObject body;
        /// <summary>
        /// Null on guests because only the host adds it; every use here checks for null, enabled
        /// and isOnNavMesh first.
        /// </summary>
        private readonly NavMeshAgent agent;
        /// <summary>
        /// Null when the warm pool has no model; the constructor then adds a primitive capsule, and
        /// Play, Pose and the gait code skip their model calls.
        /// </summary>
        private readonly ViewModel view;
        /// <summary>
        /// Hips bone of the model, which Pose uses to keep the animation from drifting off the
        /// body; null without a model.
        /// </summary>
        private readonly Transform hips;
        /// <summary>
        /// Carries one-shot effects from Sound; voice lines go through mouth and footfalls through
        /// steps, which has its own range.
        /// </summary>
        private readonly AudioSource sfx;

        private readonly AudioSource mouth, steps;
        /// <summary>
        /// Host and guests share only a line index through SpeakLine, so a line sounds the same
        /// everywhere only if each machine's list has the same order.
        /// </summary>
        private readonly List<AudioClip> voice;

        /// <summary>
        /// Looked up by role in the constructor; any may be null when the content pack has no row
        /// for that role, and Play ignores a null row.
        /// </summary>
        private readonly AnimationsRow? idle, walk, sprint, shoot, dash, taunt, stagger, death;
        /// <summary>
        /// Every attack-role row for his viewmodel; Melee indexes into this array, and an empty
        /// array keeps Hunting from ever starting Melee.
        /// </summary>
        private readonly AnimationsRow[] attacks;

        /// <summary>
        /// The shared data row for every number and sound name this class uses; being static, every
        /// instance reads the same row.
        /// </summary>
        private static readonly EnemiesRow Row = Enemies.AdamSmasher;
        /// <summary>
        /// Built from the row's prey text by splitting on '|', dropping empty pieces and trimming
        /// each one, so "A | B||C" yields A, B and C; NearestPrey matches these against each
        /// enemy's runtime class name.
        /// </summary>
        private static readonly HashSet<string> preyKinds = new HashSet<string>(
            Row.prey.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
        /// <summary>
        /// Description of the last prey kill, set when a prey dies to his volleys.
        /// </summary>
        public static string LastPrey = "none";
        /// <summary>
        /// Description of the last rocket, giving its distance and whether it went at a bird or a
        /// player.
        /// </summary>
        public static string LastRocket = "none";

        // Refreshed every few seconds.
        private static float shipSideAt = -100f;
        /// <summary>
        /// Shared by every instance, together with shipSideAt; the -100 start makes the first call
        /// compute it.
        /// </summary>
        private static Vector3 shipSide;

        // The outside AI node nearest the middle of the ship: where he heads
        // when there is nobody to hunt.
        private static Vector3 ShipSide()
        {
            // Within five seconds of the last lookup, the cached node is returned without scanning
            // the nodes again.
            if (Time.time - shipSideAt < 5f) return shipSide;
            shipSideAt = Time.time;

            var start = StartOfRound.Instance;
            var rounds = RoundManager.Instance;
            // Without a round or a middle-of-ship node, distances are measured from the world
            // origin.
            Vector3 from = start != null && start.middleOfShipNode != null
                ? start.middleOfShipNode.position : Vector3.zero;

            // Starting from the ship's middle means that point is returned when no outside AI
            // nodes exist.
            shipSide = from;
            float best = float.MaxValue;
            if (rounds != null && rounds.outsideAINodes != null)
            {
                foreach (var node in rounds.outsideAINodes)
                {
                    if (node == null) continue;
                    float d = Vector3.Distance(node.transform.position, from);
                    if (d < best) { best = d; shipSide = node.transform.position; }
                }
            }
            return shipSide;
        }

        // For tests: nobody is ever a valid target.
        public bool TestNoPlayers;
        public int HitsOnPlayer;        // every one dealt, not just the last
        public bool TestFreeze;         // keep him still

        /// <summary>
        /// MaxHealth is fixed in the constructor, but guests overwrite it from the host's value in
        /// FromHost.
        /// </summary>
        public float Health => health;
        public float MaxHealth { get; private set; }
        /// <summary>
        /// Scales the row's base health by the Tough factor and a percentage that grows with kills,
        /// rounded and never under 1. With health 1000, Times 1, healthFirst 0, healthPerKill 25
        /// and 2 kills: 1000 × (1 + 50/100) = 1500.
        /// </summary>
        public static float HealthFor(int kills) => Mathf.Max(
            1f, Mathf.Round(Row.health * Tough.Times * (1f + (Row.healthFirst + Row.healthPerKill * kills) / 100f)));
        /// <summary>
        /// Percentage damage bonus growing with kills, floored at 0.05 so negative percentages
        /// cannot reach zero damage. With damageFirst 0, damagePerKill 10 and 3 kills: 1 + 30/100 =
        /// 1.3.
        /// </summary>
        public static float DamageScale(int kills) => Mathf.Max(
            0.05f, 1f + (Row.damageFirst + Row.damagePerKill * kills) / 100f);
        // the Smasher remembers his kills on the save, so killing him is
        // progress rather than a reset the moment the round changes.
        public const string KillsKey = "smasher_kills";
        /// <summary>
        /// Read from the Cyberware store every time it is used, defaulting to 0; Die writes it back
        /// one higher.
        /// </summary>
        public static int Kills { get { return Cyberware.GetInt(KillsKey, 0); } }
        public bool Provoked => provoked;
        private bool provoked;    // hurt once, he leaves the prey alone

        // Prey: the nearest living outdoor enemy of a kind his row lists.
        private EnemyAI NearestPrey()
        {
            // Skips dead, disabled and indoor enemies, enemies whose network object is not
            // spawned, and types not in preyKinds, then keeps the closest one by straight-line
            // distance from his body.
            var rounds = RoundManager.Instance;
            EnemyAI found = null;
            float best = float.MaxValue;
            if (rounds == null) return null;
            foreach (var e in rounds.SpawnedEnemies)
            {
                if (e == null || e.isEnemyDead || !e.enabled || !e.isOutside) continue;
                if (e.NetworkObject == null || !e.NetworkObject.IsSpawned) continue;
                if (!preyKinds.Contains(e.GetType().Name)) continue;

                float d = Vector3.Distance(body.transform.position, e.transform.position);
                if (d < best) { best = d; found = e; }
            }
            return found;
        }
        /// <summary>
        /// NetworkObjectId of the prey he is counting volleys against; ulong.MaxValue means none,
        /// so the next prey found always counts as new.
        /// </summary>
        private ulong preyId = ulong.MaxValue;
        public static int BeatBlows;       // melee windups snapped to the track
        /// <summary>
        /// Multiplier on the current swing's clip speed when Begin stretched it onto the beat;
        /// every other state puts it back to 1.
        /// </summary>
        private float clipSpeedTimes = 1f;
        public static int PreyKills;
        public static int PreyVolleys;

        public static int RocketsFired;
        /// <summary>
        /// Fixed in the constructor from the kill count; guests build it from 0 kills, and Hurt
        /// only runs on the host.
        /// </summary>
        private float damageScale = 1f;
        public float DamageNow => damageScale;

        public bool Alive => state != State.Dead;
        /// <summary>
        /// Any lost health counts as fighting, so a wounded boss stays Fighting even while he is
        /// only Hunting.
        /// </summary>
        public bool Fighting => state == State.Melee || state == State.Shooting
            || state == State.Rocketing || state == State.Dashing || state == State.Staggered
            || (MaxHealth > 0 && health < MaxHealth - 0.01f);
        public bool HasModel => view != null;
        /// <summary>
        /// Shows "-" in place of a clip when no animation has played since the last Begin, as when
        /// a role's row is missing.
        /// </summary>
        public string StateName { get { return state.ToString() + " " + (playing ?? "-"); } }
        public Vector3 Position => body.transform.position;
        public float Yaw => body.transform.eulerAngles.y;
        public GameObject Body => body;
        public static int StrideSteps;     // footfalls counted along his gait
        private int serial;                  // bumped on every new state, so it crosses the wire
        private int netSerial = -1;          // the host's serial, as a guest last heard it

        // the guest's copy of the fight: where he is, whom he is hunting, how
        // hurt, and which attack he is running. The host's numbers are truth.
        private PlayerControllerB target;
        public PlayerControllerB Target => target;
        public int TargetId => target != null ? (int)target.playerClientId : -1;
        /// <summary>
        /// Bits 0–7 hold the state, 8–15 the attack index and 16–30 the low 15 bits of serial.
        /// Melee (2) with attack 3 and serial 5 gives 2 | 768 | 327680 = 328450, and FromHost
        /// unpacks it with the same shifts and masks.
        /// </summary>
        public int Packed => (int)state | (attackIndex << 8)
                | ((serial & 0x7FFF) << 16);
        /// <summary>
        /// netPosition is where the host last placed him, which guests ease toward in Tick;
        /// lastPosition is last frame's position, used to measure shownSpeed.
        /// </summary>
        private Vector3 netPosition, lastPosition;
        private float netYaw;
        private float shownSpeed;    // what the guest moves him at, so the walk animation can tell

        /// <summary>
        /// Guest side of the sync: stores the host's pose targets and health, resolves the target
        /// by its index in allPlayerScripts (null when out of range or negative), and restarts the
        /// state only on change.
        /// </summary>
        public void FromHost(int packed, int targetId, float hostHealth,
                               Vector3 position, float yaw, float hostMaxHealth)
        {
            netPosition = position; netYaw = yaw;
            health = hostHealth;
            // A zero or negative max from the host leaves the local value in place.
            if (hostMaxHealth > 0) MaxHealth = hostMaxHealth;

            var players = StartOfRound.Instance != null
                ? StartOfRound.Instance.allPlayerScripts : null;
            target = players != null && targetId >= 0 && targetId < players.Length
                ? players[targetId] : null;

            // A changed serial restarts even the same state, so two melee swings in a row both
            // play; an identical repeated packet changes nothing. Begin raising the guest's own
            // serial does not matter, because netSerial is kept apart.
            int theirSerial = (packed >> 16) & 0x7FFF;
            var theirState = (State)(packed & 0xFF);
            if (theirSerial != netSerial || theirState != state)
            {
                netSerial = theirSerial;
                Begin(theirState, (packed >> 8) & 0xFF);
            }
        }

        /// <summary>
        /// Order matters: the animation rows and the audio sources must exist before
        /// Begin(State.Arriving), because Begin plays a row and calls Sound through sfx.
        /// </summary>
        public Boss(PlayerControllerB local, Vector3 position, List<AudioClip> voice, bool authority)
        {
            this.local = local;
            this.voice = voice;
            Authority = authority;

            // only the host counts his kills; a guest takes the host's numbers.
            int kills = authority ? Kills : 0;
            // Health and damage are set from the kill count before the body exists; a guest's
            // numbers are replaced by the host's through FromHost.
            MaxHealth = HealthFor(kills);
            damageScale = DamageScale(kills);
            health = MaxHealth;

            // Every collider, audio source and agent added below hangs off this object.
            body = new GameObject("ChromeCompany_Boss") { layer = EnemyLayer };
            body.transform.position = position;
            netPosition = lastPosition = position;
            // Faces the nearest outdoor player at spawn, or the local player when none is outside;
            // the aim is flattened, and near-zero vectors skip the turn because LookRotation
            // cannot use them.
            target = Nearest(position, outsideOnly: true);
            var aim = (target != null ? target.transform.position : local.transform.position) - position;
            aim.y = 0f;
            if (aim.sqrMagnitude > 0.01f)
                body.transform.rotation = Quaternion.LookRotation(aim);
            netYaw = body.transform.eulerAngles.y;
            // Scaling the root scales the capsule and the model too, while Reach and
            // stoppingDistance multiply by Row.scale on their own.
            body.transform.localScale = Vector3.one * Row.scale;

            // A trigger, so he has no physical collision; Begin turns this first collider off when
            // he dies.
            var capsule = body.AddComponent<CapsuleCollider>();
            capsule.height = 2.6f;
            capsule.radius = 0.65f;
            capsule.center = new Vector3(0, 1.3f, 0);
            capsule.isTrigger = true;
            body.AddComponent<BossHitbox>().Owner = this;
            body.AddComponent<BossThreat>().Owner = this;

            if (authority)
            {
                // Only the host gets an agent, so only the host steers. stoppingDistance is 70% of
                // the scaled reach, so with meleeRange 2 and scale 1.5 he stops at 2.1 m, inside
                // the 3 m reach.
                agent = body.AddComponent<NavMeshAgent>();
                agent.radius = 0.6f;
                agent.height = 2.6f;
                agent.angularSpeed = 240f;
                agent.acceleration = 24f;
                agent.stoppingDistance = Row.meleeRange * Row.scale * 0.7f;
                agent.speed = Row.walkSpeed;
                // Warp puts the agent on the NavMesh at the spawn point without pathing there.
                agent.Warp(position);
            }

            // his body is a model from the warm pool, turned to face forward.
            view = Warm.Take(Row.viewmodel);
            if (view != null)
            {
                // The model is parented without keeping world position, then turned 180° about Y
                // so it faces his forward.
                view.Root.transform.SetParent(body.transform, false);
                view.Root.transform.localRotation = Quaternion.Euler(0, 180, 0);
                hips = view.Bone("Hips");
            }
            else
            {
                // a capsule keeps the fight possible without the model.
                var pill = GameObject.CreatePrimitive(PrimitiveType.Capsule);
                // The primitive's own collider is removed so the trigger capsule stays the only
                // collider on the body.
                UnityEngine.Object.Destroy(pill.GetComponent<Collider>());
                pill.transform.SetParent(body.transform, false);
                pill.transform.localPosition = new Vector3(0, 1.3f, 0);
                pill.transform.localScale = new Vector3(1.2f, 1.3f, 1.2f);
            }

            idle = Anim("idle");
            walk = Anim("walk");
            sprint = Anim("sprint");
            shoot = Anim("shoot");
            dash = Anim("dash");
            taunt = Anim("taunt");
            stagger = Anim("stagger");
            death = Anim("death");
            // Attack rows in the order Animations.All lists them; host and guest must agree on
            // that order, because only the index crosses the wire.
            attacks = Animations.All.Where(a => a.viewmodel == Row.viewmodel && a.role == "attack").ToArray();

            sfx = NewSource();
            mouth = NewSource();
            steps = NewSource();
            steps.maxDistance = Row.stepRange;

            // Arriving plays the taunt row for 1.4 s; Tick moves the host on to Hunting when that
            // time is up.
            Begin(State.Arriving, 0);
            if (authority) Speak();
            // The first shot waits 3 s, the first rocket 5 s and the first dash 6 s; nextMelee
            // starts at 0, so a swing is ready at once.
            nextShot = Time.time + 3f;
            nextDash = Time.time + 6f;
            nextRocket = Time.time + 5f;
        }

        // The nearest living player, if asked only those outside the factory.
        public static PlayerControllerB Nearest(Vector3 from, bool outsideOnly)
        {
            // Skips null players, players nobody controls and dead players, plus those inside the
            // factory when outsideOnly is set; returns null without a round.
            PlayerControllerB best = null;
            float bestDist = float.MaxValue;
            if (StartOfRound.Instance == null) return null;
            foreach (var p in StartOfRound.Instance.allPlayerScripts)
            {
                if (p == null || !p.isPlayerControlled || p.isPlayerDead) continue;
                if (outsideOnly && p.isInsideFactory) continue;
                float d = Vector3.Distance(p.transform.position, from);
                if (d < bestDist) { bestDist = d; best = p; }
            }
            return best;
        }

        /// <summary>
        /// Fixed at construction: true on the host, who runs the agent, the decisions and the
        /// damage.
        /// </summary>
        public readonly bool Authority;
        /// <summary>
        /// Only Begin assigns this, so every change also plays an animation and bumps serial.
        /// </summary>
        private State state;
        /// <summary>
        /// Seconds spent in the current state, and how long it lasts; a length of 0 (Hunting, Dead)
        /// never ends on time.
        /// </summary>
        private float stateTime, stateLength;
        /// <summary>
        /// sinceStagger adds up damage since the last stagger and goes back to 0 when he staggers.
        /// </summary>
        private float health, sinceStagger;
        /// <summary>
        /// Times in Time.time seconds before which each action waits; those left at 0 are ready on
        /// the first Tick.
        /// </summary>
        private float nextRepath, nextStep, nextMelee, nextShot, nextDash, nextVoice;
        private string strideClip;    // the gait his footfalls are counted against
        private int lastFootfall;     // the last footfall counted in that gait
        private float nextRocket;
        /// <summary>
        /// acted keeps a swing, shot or rocket to one impact per state; actAt is the seconds into
        /// Shooting or Rocketing when it fires.
        /// </summary>
        private bool acted;
        private float actAt;
        /// <summary>
        /// Clip name Play last started; Play skips a row whose clip matches it, so calling every
        /// frame does not restart the loop.
        /// </summary>
        private string playing;
        private AnimationsRow attack;
        private int attackIndex;

        /// <summary>
        /// Prey volleys are counted per victim: preyNeed is drawn when a new prey appears, and the
        /// kill lands when preyShots reaches it.
        /// </summary>
        private float nextPreyShot;
        private int preyShots, preyNeed;

        // --- the Old Bird fight ---
        private RadMechAI dashBird;
        /// <summary>
        /// Point beside the bird that a bird dash heads to, snapped to the NavMesh.
        /// </summary>
        private Vector3 dashGoal;
        public static int BirdDashes;
        private float nextBirdShot;
        /// <summary>
        /// Until this time he ignores Old Birds; TakeHit pushes it forward, and -1 means no truce
        /// yet.
        /// </summary>
        private float birdTruceUntil = -1f;
        private ulong fightingId = ulong.MaxValue;  // the bird he is fighting, so a new one resets his aim
        /// <summary>
        /// While Time.time is before this, the host shows the shoot animation in Hunting, after a
        /// volley at a bird or prey.
        /// </summary>
        private float birdShotUntil;
        /// <summary>
        /// Bird that the current rocket goes at; null sends it at the player target.
        /// </summary>
        private RadMechAI rocketBird;
        public static int BirdVolleys;

        /// <summary>
        /// The numeric values travel in Packed, so host and guest must share this order; reordering
        /// would change what every state number means.
        /// </summary>
        private enum State { Arriving, Hunting, Melee, Shooting, Dashing, Staggered, Dead, Rocketing }

        /// <summary>
        /// Every state starts here, on the host from Tick or TakeHit and on guests from FromHost
        /// with the host's attack index. A state not named in the switch, Hunting, gets idle, no
        /// sound and length 0.
        /// </summary>
        private void Begin(State next, int whichAttack)
        {
            AnimationsRow? anim = idle;
            float length = 0f;
            string sound = null;

            switch (next)
            {
                case State.Arriving:
                    anim = taunt;
                    length = 1.4f;
                    sound = Row.sndArrive;
                    break;

                case State.Melee:
                    // the swing is the host's to choose; guests build their
                    // copy of this state from the index they were sent.
                    attackIndex = attacks.Length > 0
                        ? Mathf.Clamp(whichAttack, 0, attacks.Length - 1) : 0;
                    // With no attack rows, attack keeps its previous value and length stays 0, so
                    // the host's Melee in Tick ends on its next frame.
                    if (attacks.Length > 0)
                    {
                        attack = attacks[attackIndex];
                        anim = attack;
                        // Length is the clip's duration divided by its speed, never under 0.4 s: a
                        // 1.2 s clip at speed 1.5 lasts 0.8 s. Without a model it lasts 1 s.
                        length = view != null
                            ? Mathf.Max(0.4f, view.DurationOf(attack.clip)
                                        / Mathf.Max(0.1f, attack.speed))
                            : 1f;
                    }
                    clipSpeedTimes = 1f;
                    // Only swings whose impact comes after 5% of the clip are snapped, so dividing
                    // by hitAt stays well away from zero.
                    if (attacks.Length > 0 && SmasherMusic.Beating && attack.hitAt > 0.05f)
                    {
                        // snap the whole swing onto the track: find where its
                        // impact falls if the blow lands on a beat, and stretch
                        // the swing to match.
                        float forBlow = length * attack.hitAt;
                        // With length 1.0 and hitAt 0.5, forBlow is 0.5; if SmasherMusic.Beats
                        // returned 0.6, onBeat would be 1.2, inside 0.6–1.6, so clipSpeedTimes
                        // becomes 1/1.2 ≈ 0.83 and the swing lasts 1.2 s.
                        float onBeat = SmasherMusic.Beats(forBlow) / attack.hitAt;
                        // a swing that would crawl or lunge is left at its own tempo
                        if (onBeat > length * 0.6f && onBeat < length * 1.6f)
                        {
                            clipSpeedTimes = length / onBeat;
                            length = onBeat;
                            BeatBlows++;
                        }
                    }
                    sound = Row.sndEffort;
                    break;

                case State.Shooting:
                    // The aim time is snapped through Beats while a track plays; the state then
                    // runs 0.9 s past the shot before the host returns to Hunting.
                    actAt = SmasherMusic.Beating ? SmasherMusic.Beats(Row.aimTime) : Row.aimTime;
                    anim = shoot;
                    length = actAt + 0.9f;
                    sound = Row.sndAim;
                    break;

                case State.Rocketing:
                    actAt = SmasherMusic.Beating ? SmasherMusic.Beats(Row.rocketAim) : Row.rocketAim;
                    anim = shoot;
                    length = actAt + 0.9f;
                    sound = Row.sndAim;
                    break;

                case State.Dashing:
                    anim = dash;
                    length = Row.dashTime;
                    sound = Row.sndDash;
                    break;

                case State.Staggered:
                    anim = stagger;
                    length = 1.2f;
                    sound = Row.sndPain;
                    break;

                case State.Dead:
                    anim = death;
                    sound = Row.sndDeath;
                    break;
            }

            // State and timers change only after the switch, so the cases above read the previous
            // state's fields.
            state = next;
            stateTime = 0f;
            stateLength = length;
            acted = false;
            // Bumping serial makes guests restart even when the host enters the same state again.
            serial++;
            // Clearing playing makes Play below restart the clip even when the new state uses the
            // same row as the last one.
            playing = null;

            // A clip speed set by KeepToBeat during Hunting is not undone here; only a stretched
            // swing gets a new speed below.
            Play(anim, 0.15f);
            // a swing stretched onto the beat plays at the matching speed
            if (next == State.Melee && view != null && anim.HasValue && clipSpeedTimes != 1f)
                view.SetSpeed(anim.Value.speed * clipSpeedTimes);
            // The speed is applied after Play, because Play starts the clip at the row's own
            // speed.
            if (next != State.Melee)
                clipSpeedTimes = 1f;
            if (sound != null) Sound(sound, 1f);

            // This runs on every machine, guests included once FromHost delivers Dead: the
            // collider goes off and a voice line is cut.
            if (next == State.Dead)
            {
                Psychosis.BossDied();
                var c = body.GetComponent<Collider>();
                if (c != null) c.enabled = false;
                mouth.Stop();
            }
        }

        private void Play(AnimationsRow? anim, float blend)
        {
            // A missing row or the clip already playing leaves the current animation alone.
            if (!anim.HasValue || playing == anim.Value.clip) return;
            playing = anim.Value.clip;
            if (view != null)
                view.Play(anim.Value.clip, anim.Value.loop, anim.Value.speed, blend);
        }

        /// <summary>
        /// Returns the first row in Animations.All matching his viewmodel and the role, or null.
        /// </summary>
        private static AnimationsRow? Anim(string role)
        {
            foreach (var a in Animations.All)
                if (a.viewmodel == Row.viewmodel && a.role == role) return a;
            return null;
        }

        /// <summary>
        /// Fully 3D, with linear falloff from 4 m to 70 m, no doppler and no play on awake.
        /// </summary>
        private AudioSource NewSource()
        {
            var s = body.AddComponent<AudioSource>();
            s.spatialBlend = 1f;
            s.rolloffMode = AudioRolloffMode.Linear;
            s.minDistance = 4f;
            s.maxDistance = 70f;
            s.playOnAwake = false;
            s.dopplerLevel = 0f;
            // under the same mixer group as the player's movement audio
            if (local.movementAudio != null)
                s.outputAudioMixerGroup = local.movementAudio.outputAudioMixerGroup;
            return s;
        }

        /// <summary>
        /// Plays a random clip of the asset on sfx, and nothing when the asset has no clips.
        /// </summary>
        private void Sound(string assetId, float volume)
        {
            var clips = Content.Clips(assetId);
            if (clips.Length > 0) sfx.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
        }

        private void Step(string assetId, float volume)
        {
            var clips = Content.Clips(assetId);
            if (clips.Length > 0) steps.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
        }

        // Speak() chooses the line; every other machine only says the index the
        // host picked.
        private void Speak()
        {
            // nextVoice is set before the early return, so an empty list or a line still playing
            // also waits a full interval; voiceEvery 20 gives 14–26 s.
            nextVoice = Time.time + Row.voiceEvery * UnityEngine.Random.Range(0.7f, 1.3f);
            if (voice.Count == 0 || mouth.isPlaying) return;

            int line = UnityEngine.Random.Range(0, voice.Count);
            // Plays the line here and sends its index so other machines play it through SpeakLine.
            SpeakLine(line);
            Net.Send(Net.Kind.BossSound, line, 0, 0f, Vector3.zero, Vector3.zero);
        }

        public void SpeakLine(int line)
        {
            // Out-of-range indexes, and any line after death, are ignored.
            if (line < 0 || line >= voice.Count || state == State.Dead) return;
            mouth.clip = voice[line];
            mouth.Play();
        }

        /// <summary>
        /// Chest is 1.7 m up scaled by his size; Reach is the melee range scaled the same way.
        /// </summary>
        private Vector3 Chest => body.transform.position + Vector3.up * 1.7f * Row.scale;
        private float Reach  => Row.meleeRange * Row.scale;

        /// <summary>
        /// True only when nothing in the round's collider mask lies between his chest and a point
        /// 1.5 m above the target's feet; triggers are ignored.
        /// </summary>
        private bool SeesTarget()
        {
            if (target == null) return false;
            RaycastHit hit;
            return !Physics.Linecast(Chest, target.transform.position + Vector3.up * 1.5f,
                out hit, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);
        }

        /// <summary>
        /// Turns only about Y, easing toward the target at a rate of dt × 8 per frame.
        /// </summary>
        private void FaceTarget(float dt)
        {
            if (target == null) return;
            var to = target.transform.position - body.transform.position;
            to.y = 0f;
            if (to.sqrMagnitude > 0.01f)
                body.transform.rotation = Quaternion.Slerp(body.transform.rotation, Quaternion.LookRotation(to), dt * 8f);
        }

        // A hit on the target, scaled once here by his strength.
        private void Hurt(int damage, CauseOfDeath cause, float push)
        {
            // Scales the damage by his strength and rounds it, never below 1: 20 × 1.3 = 26, and 1
            // × 0.05 still deals 1. Every call counts toward HitsOnPlayer.
            if (target == null || target.isPlayerDead) return;
            damage = Mathf.Max(1, Mathf.RoundToInt(damage * damageScale));
            HitsOnPlayer++;

            // A hit on the local player is applied at once; any other player's goes out as a
            // message carrying the cause in the x of a vector.
            if (target == local) { HurtLocal(damage, (int)local.playerClientId, (int)cause, push, body.transform.position); return; }

            // another player's hit is applied on their own machine
            Net.Send(Net.Kind.BossHurt, damage, (int)target.playerClientId, push, body.transform.position,
                     new Vector3((float)(int)cause, 0f, 0f));
        }

        /// <summary>
        /// Runs on the machine that received the hit and acts only when its local player has that
        /// id and is alive. The push is the length of the knockback, along the flat-and-vertical
        /// direction from his position to the player.
        /// </summary>
        public static void HurtLocal(int damage, int playerId, int cause, float push, Vector3 from)
        {
            var local = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (local == null || (int)local.playerClientId != playerId || local.isPlayerDead) return;

            // knocked back away from where he stood, by 'push'
            Vector3 dir = (local.transform.position - from).normalized;
            local.DamagePlayer(damage, true, true, (CauseOfDeath)cause, 0, false, dir * push);
        }

        // Applied wherever the shot lands: a hit on a guest goes to the host,
        // and the host is the only one that counts it.
        public bool TakeHit(int force, bool fromAnotherPlayer = false)
        {
            // Returns false only when he is dead or has no body; any other call counts the hit.
            if (state == State.Dead || body == null) return false;
            // A player's meter grows by the force dealt, capped at the health left, so a 50-point
            // hit on 20 health adds 20.
            if (!fromAnotherPlayer)
            {
                // only the local player's own hits feed their meter
                Psychosis.Gain(Mathf.Min((float)force, health));
                Psychosis.NoteBossHit();
            }

            // A guest forwards the force and keeps its health, which the host's next FromHost
            // replaces.
            if (!Authority)
            {
                Net.Send(Net.Kind.BossHit, force, 0, 0f, default(Vector3), default(Vector3));
                return true;
            }

            // Any host-side hit marks him provoked, so he stops hunting prey, and starts a truce
            // during which he ignores Old Birds.
            provoked = true;
            birdTruceUntil = Time.time + Row.birdTruce;   // he leaves the Old Bird alone for a while
            health -= force;
            sinceStagger += force;

            if (health <= 0f) { Die(); return true; }

            // Stagger threshold grows with Tough.Times and is skipped while Arriving; staggerEvery
            // 0 turns it off. With 100 and Times 1, hits of 40, 40 and 30 stagger on the third at
            // 110, and the excess is dropped when sinceStagger returns to 0.
            if (Row.staggerEvery > 0 && sinceStagger >= Row.staggerEvery * Tough.Times && state != State.Arriving)
            {
                sinceStagger = 0f;
                Stop();
                Begin(State.Staggered, 0);
            }
            else if (UnityEngine.Random.value < 0.35f)
            {
                Sound(Row.sndPain, 0.8f);
            }
            return true;
        }

        /// <summary>
        /// Reached only on the host, from TakeHit, so the kill count, drop, credits and quota each
        /// change once per death.
        /// </summary>
        private void Die()
        {
            health = 0f;
            Stop();
            if (agent != null) agent.enabled = false;
            Begin(State.Dead, 0);

            Cyberware.SetInt(KillsKey, Kills + 1);
            BlackMarket.HostKilled("AdamSmasher");

            Compressor.HostDrop(body.transform.position, false);

            // the bounty goes into the group's credits and, while the ship is
            // landed, toward the quota.
            var terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
            // The bounty is added to the group credits, and that total is sent out with the
            // dropship item count unchanged.
            if (terminal != null && Row.reward > 0) { terminal.groupCredits += Row.reward; terminal.SyncGroupCreditsServerRpc(terminal.groupCredits, terminal.numberOfItemsInDropship); }

            // The bounty counts toward the quota only while the ship is landed, not in ship phase
            // and not leaving.
            bool onShip = Row.reward > 0
                && StartOfRound.Instance != null && TimeOfDay.Instance != null
                && StartOfRound.Instance.shipHasLanded
                && !StartOfRound.Instance.inShipPhase
                && !StartOfRound.Instance.shipIsLeaving;
            if (onShip)
            {
                // Raises the quota progress, refreshes the quota time, and sends an Award message
                // to the other machines.
                TimeOfDay.Instance.quotaFulfilled += Row.reward;
                TimeOfDay.Instance.UpdateProfitQuotaCurrentTime();
                // tell the other machines about the award
                Net.Send(Net.Kind.Award, Row.reward, -1, 0f, Vector3.zero, Vector3.zero);
            }

            // The tip names the row in capitals and says whether the bounty also counted toward
            // the quota.
            HUDManager.Instance.DisplayTip(
                Row.name.ToUpperInvariant() + " FLATLINED",
                "Bounty paid: E$ " + Row.reward + (onShip ? ", and counted toward the quota." : "."),
                isWarning: false, useSave: false, prefsKey: "LC_Tip1");
        }

        /// <summary>
        /// Halts and zeroes velocity only when an agent exists, is enabled and is on the NavMesh.
        /// </summary>
        private void Stop()
        {
            if (agent != null && agent.enabled && agent.isOnNavMesh)
            {
                agent.isStopped = true;
                agent.velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// Speed changes on every call, but the path is asked for at most every 0.25 s, so calling
        /// Go every frame does not repath every frame.
        /// </summary>
        private void Go(Vector3 destination, float speed)
        {
            if (agent == null || !agent.enabled || !agent.isOnNavMesh) return;
            agent.isStopped = false;
            agent.speed = speed;
            if (Time.time >= nextRepath)
            {
                nextRepath = Time.time + 0.25f;
                agent.SetDestination(destination);
            }
        }

        /// <summary>
        /// Called every frame on every machine: guests ease toward the host's pose, both run the
        /// per-state animation and sound, and only the host changes state or deals damage. Pose
        /// runs at the end whatever the state.
        /// </summary>
        public void Tick()
        {
            float dt = Time.deltaTime;

            // A frozen boss stops and idles without advancing stateTime; cooldowns keyed to
            // Time.time still run out meanwhile.
            if (TestFreeze && state != State.Dead)
            {
                Stop();
                Play(idle, 0.2f);
                Pose(dt);
                return;
            }
            stateTime += dt;

            // The host picks the nearest outdoor player again every frame until death;
            // TestNoPlayers leaves him with no target.
            if (Authority)
            {
                // the host hunts; the guests get told where their killer is standing
                if (state != State.Dead) target = TestNoPlayers ? null : Nearest(body.transform.position, outsideOnly: true);
            }
            else if (state != State.Dead || Vector3.Distance(body.transform.position, netPosition) > 0.05f)
            {
                // Guests snap when more than 8 m behind and otherwise close the gap at a rate of
                // 10 per second; a dead guest keeps moving until within 0.05 m of the host's spot.
                Vector3 from = body.transform.position;
                body.transform.position = Vector3.Distance(from, netPosition) > 8f
                    ? netPosition
                    : Vector3.Lerp(from, netPosition, Mathf.Clamp01(dt * 10f));
                body.transform.rotation = Quaternion.Slerp(body.transform.rotation,
                    Quaternion.Euler(0f, netYaw, 0f), Mathf.Clamp01(dt * 10f));
            }

            // Speed measured from movement and smoothed; guests, who have no agent, use it to pick
            // the walk or sprint clip.
            if (dt > 0f)
                shownSpeed = Mathf.Lerp(shownSpeed, Vector3.Distance(body.transform.position, lastPosition) / dt, Mathf.Clamp01(dt * 8f));
            lastPosition = body.transform.position;

            // Without a living target, dist becomes float.MaxValue, so no range check below can
            // pass.
            bool has = target != null && !target.isPlayerDead;
            float dist = has ? Vector3.Distance(body.transform.position, target.transform.position) : float.MaxValue;

            switch (state)
            {
                case State.Arriving:
                    if (Authority) FaceTarget(dt);
                    // Guests never leave a state on a timer; they wait for the host's next packet.
                    if (Authority && stateTime >= stateLength) Begin(State.Hunting, 0);
                    break;

                case State.Hunting:
                    // Running means faster than halfway between walk and sprint speed: walk 3 and
                    // sprint 7 give a 5 m/s threshold.
                    bool running = shownSpeed > (Row.walkSpeed + Row.sprintSpeed) * 0.5f;
                    bool chasingBird = false, chasingPrey = false;
                    if (Authority)
                    {
                        var smasher = Oldbird.OldBird;
                        // During a truce no bird is searched for; otherwise he takes the nearest
                        // Old Bird within smasherRange.
                        var bird = Time.time < birdTruceUntil ? null
                            : OldBird.NearestTo(body.transform.position, smasher.smasherRange);
                        float birdDist = bird != null
                            ? Vector3.Distance(body.transform.position, bird.transform.position) : float.MaxValue;
                        chasingBird = bird != null;

                        var birdId = chasingBird ? bird.NetworkObjectId : ulong.MaxValue;
                        if (birdId != fightingId)
                        {
                            // A different bird, or losing one, resets fightingId; a newly seen
                            // bird holds the first volley for one full shot cooldown when paced.
                            fightingId = birdId;
                            // a fresh fight waits one reload before its first volley
                            if (chasingBird && OldBird.SmasherPaced)
                                nextBirdShot = Mathf.Max(nextBirdShot, Time.time + Row.shootCooldown);
                        }

                        // he dashes at the bird he is fighting
                        if (chasingBird && Time.time >= nextDash && birdDist < 60f
                            && agent != null && agent.enabled && agent.isOnNavMesh)
                        {
                            // he runs at the bird and stops short, instead of heading for the middle of it
                            Vector3 away = body.transform.position - bird.transform.position;
                            away.y = 0f;
                            away = away.sqrMagnitude > 0.01f ? away.normalized : body.transform.forward;
                            var side = Vector3.Cross(Vector3.up, away) * (UnityEngine.Random.value < 0.5f ? 1f : -1f);
                            // From farther than hold + 3 m he aims for a spot hold metres short of
                            // the bird on his own side; closer in, he goes to one side, as with
                            // away (1,0,0) and side (0,0,1): (0.4,0,1) normalized × hold. The goal
                            // is then snapped to the NavMesh within 6 m.
                            dashGoal = birdDist > smasher.smasherHold + 3f
                                ? bird.transform.position + away * smasher.smasherHold
                                : bird.transform.position + (away * 0.4f + side).normalized * smasher.smasherHold;
                            if (NavMesh.SamplePosition(dashGoal, out var hit, 6f, NavMesh.AllAreas)) dashGoal = hit.position;
                            dashBird = bird;
                            BirdDashes++;
                            Begin(State.Dashing, 0);
                            // Leaving the switch here skips the rest of Hunting for this frame,
                            // including Play and the footsteps.
                            break;
                        }

                        // a rocket, if the bird is in range and in sight
                        if (chasingBird && Time.time >= nextRocket
                            && birdDist >= Row.rocketMin && birdDist <= Row.rocketMax
                            && !Physics.Linecast(Chest, bird.transform.position + Vector3.up * 3f,
                                    StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                        {
                            // A rocket at the bird needs the rocket cooldown, range and a clear
                            // line from his chest to 3 m above the bird.
                            Stop();
                            rocketBird = bird;
                            Begin(State.Rocketing, 0);
                            break;
                        }

                        // Once provoked, or while a bird is near, prey is ignored entirely.
                        var preyEnemy = provoked || chasingBird ? null : NearestPrey();
                        chasingPrey = preyEnemy != null;
                        bool shootingPrey = false;
                        if (chasingPrey)
                        {
                            float preyDist = Vector3.Distance(body.transform.position, preyEnemy.transform.position);
                            var from = body.transform.position + Vector3.up * (1.6f * Row.scale);
                            var at = preyEnemy.transform.position + Vector3.up * 1.2f;
                            // He fires at prey within preyRange when it is closer than 5 m or in
                            // clear line from 1.6 m up his body.
                            shootingPrey = preyDist <= Row.preyRange
                                && (preyDist < 5f || !Physics.Linecast(from, at,
                                    StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore));

                            // a new victim restarts the count, so a second one gets as long a fight as the first
                            if (preyEnemy.NetworkObjectId != preyId)
                            {
                                // preyNeed is drawn from preyShotsMin to preyShotsMax inclusive,
                                // thanks to the +1, and the first volley waits at least 0.6 s.
                                preyId = preyEnemy.NetworkObjectId;
                                preyShots = 0;
                                preyNeed = UnityEngine.Random.Range(Row.preyShotsMin, Row.preyShotsMax + 1);
                                nextPreyShot = Mathf.Max(nextPreyShot, Time.time + 0.6f);
                            }

                            if (shootingPrey && Time.time >= nextPreyShot)
                            {
                                // Each volley only counts; prey takes no damage until preyShots
                                // reaches preyNeed, and then one 9999 hit kills it, with any
                                // exception logged instead of thrown.
                                nextPreyShot = Time.time + Row.preyShotEvery;
                                birdShotUntil = Time.time + 0.7f;
                                preyShots++;
                                PreyVolleys++;
                                Fx.Tracer(from, at, 0.06f, 0.12f);
                                Sound(Row.sndShot, 1f);
                                Net.Send(Net.Kind.Shot, 0, 0, 0f, from, at);
                                RoundManager.Instance.PlayAudibleNoise(body.transform.position, 50f, 1f, 0, false, 0);

                                if (preyShots >= preyNeed)
                                {
                                    PreyKills++;
                                    LastPrey = preyEnemy.GetType().Name + " after " + preyShots + " volley(s)";
                                    Plugin.Log.LogInfo("Adam Smasher killed a " + LastPrey + ".");
                                    preyId = ulong.MaxValue;
                                    try { preyEnemy.HitEnemyOnLocalClient(9999, default(Vector3), null, false, -1); }
                                    catch (Exception e) { Plugin.Log.LogWarning("Prey: " + e.Message); }
                                }
                            }
                        }

                        // the bird first, then the prey, then the player, else the ship
                        Vector3 go = chasingBird ? bird.transform.position
                                   : chasingPrey ? preyEnemy.transform.position
                                   : has        ? target.transform.position : ShipSide();
                        // Within hold range of the bird, or while shooting prey, he stands and
                        // turns toward it; otherwise he walks or sprints to go.
                        if ((chasingBird && birdDist <= smasher.smasherHold) || shootingPrey)
                        {
                            Stop();
                            running = false;
                            var faceThem = (chasingBird ? bird.transform.position
                                    : preyEnemy.transform.position) - body.transform.position;
                            faceThem.y = 0f;
                            if (faceThem.sqrMagnitude > 0.01f)
                                body.transform.rotation = Quaternion.Slerp(body.transform.rotation,
                                    Quaternion.LookRotation(faceThem), dt * 8f);
                        }
                        else
                        {
                            // He sprints when go lies farther than sprintBeyond and walks
                            // otherwise.
                            bool farAway = Vector3.Distance(body.transform.position, go) > Row.sprintBeyond;
                            Go(go, farAway ? Row.sprintSpeed : Row.walkSpeed);
                            running = farAway;
                        }

                        // A bird volley needs shootMax range, the shot cooldown and a clear line;
                        // its damage comes from SmasherVolley, or shootDamage × shootPellets when
                        // that returns 0 or less.
                        if (chasingBird && birdDist <= Row.shootMax && Time.time >= nextBirdShot)
                        {
                            var from = body.transform.position + Vector3.up * (1.6f * Row.scale);
                            var to = bird.transform.position + Vector3.up * 3f;
                            if (!Physics.Linecast(from, to, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                            {
                                nextBirdShot = Time.time + Row.shootCooldown;
                                birdShotUntil = Time.time + 0.7f;
                                BirdVolleys++;
                                Fx.Tracer(from, to, 0.06f, 0.12f);
                                Sound(Row.sndShot, 1f);
                                Net.Send(Net.Kind.Shot, 0, 0, 0f, from, to);
                                float damage = OldBird.SmasherVolley(Row.shootCooldown);
                                OldBird.HostDamage(bird, damage > 0f ? damage : Row.shootDamage * Row.shootPellets, 1);
                            }
                        }
                    }
                    // The host measures speed from the agent's velocity, guests from shownSpeed.
                    float speed = Authority ? (agent != null && agent.enabled ? agent.velocity.magnitude : 0f) : shownSpeed;
                    // Below 0.3 m/s he idles; guests never show the shoot clip here, since
                    // birdShotUntil only moves on the host.
                    var showing = Authority && Time.time < birdShotUntil && shoot.HasValue ? shoot
                         : speed < 0.3f ? idle : running ? sprint : walk;
                    Play(showing, 0.2f);
                    // a footfall each time his gait's progress crosses a step
                    // of the cycle
                    bool playingGait = view != null && showing.HasValue && Row.stepsPerCycle > 0 && speed >= 0.3f
                        && (showing.Value.clip == (walk.HasValue ? walk.Value.clip : "")
                            || showing.Value.clip == (sprint.HasValue ? sprint.Value.clip : ""));
                    // Counted footfalls need a model, a walk or sprint clip and a positive
                    // stepsPerCycle.
                    if (playingGait)
                    {
                        // Indexes the step within the cycle, shifted by 1000; with stepsPerCycle 2
                        // and stepOffset 0.1, progress 0.3 gives 1000 and 0.6 gives 1001, and that
                        // change plays one footfall.
                        int toStep = Mathf.FloorToInt(view.Progress * Row.stepsPerCycle - Row.stepOffset
                                                      + 1000f);
                        if (showing.Value.clip != strideClip)
                        {
                            strideClip = showing.Value.clip;
                            lastFootfall = toStep;          // a fresh loop: not a single step owed
                        }
                        else if (toStep != lastFootfall)
                        {
                            lastFootfall = toStep;
                            Step(running ? Row.sndRun : Row.sndStep, 0.8f);
                            StrideSteps++;
                        }
                    }
                    else strideClip = null;

                    if (SmasherMusic.Beating)
                    {
                        // on a track, steps without a counted gait land on the
                        // beat: walking every second beat, running every beat.
                        float per = 2f / Mathf.Max(1, gaitBeats);
                        // per comes from last frame's gaitBeats; gaitBeats 2 gives per 1, so count
                        // ticks once per whole unit of the clock, and 1 gives twice as often.
                        int count = Mathf.FloorToInt(SmasherMusic.Clock * per);
                        if (!playingGait && speed >= 0.3f && count != lastStepBeat)
                            Step(running ? Row.sndRun : Row.sndStep, 0.8f);
                        // Updated even while a counted gait plays, so switching back owes no
                        // backlog of beat steps.
                        lastStepBeat = count;
                        gaitBeats = running ? 1 : 2;
                        if (view != null && showing.HasValue)
                            if (showing.Value.clip == (walk.HasValue ? walk.Value.clip : "")
                                || showing.Value.clip == (sprint.HasValue ? sprint.Value.clip : ""))
                                KeepToBeat(showing.Value, running ? 1 : 2);
                        // Pushing nextStep ahead means the timed steps below do not fire the
                        // moment the track stops.
                        nextStep = Time.time + 0.3f;
                    }
                    else
                    {
                        // no track: he goes back to his own tempo
                        if (view != null && showing.HasValue && beatSpeedSet)
                        {
                            // Once the track stops, the gait clip goes back to its row speed, and
                            // only once, thanks to beatSpeedSet.
                            view.SetSpeed(showing.Value.speed);
                            beatSpeedSet = false;
                        }
                        // Without a track or a counted gait, steps come on a timer: every 0.34 s
                        // running, every 0.6 s walking.
                        if (!playingGait && speed >= 0.3f && Time.time >= nextStep)
                        {
                            nextStep = Time.time + (running ? 0.34f : 0.6f);
                            Step(running ? Row.sndRun : Row.sndStep, 0.8f);
                        }
                    }

                    if (Authority)
                    {
                        // Voice lines wait for a living player anywhere, inside the factory or
                        // out.
                        if (Time.time >= nextVoice && Nearest(body.transform.position, outsideOnly: false) != null) Speak();
                        // Against a player the order is melee, rocket, dash, then shot; none
                        // starts while he is chasing a bird or prey.
                        if (has && !chasingBird && !chasingPrey
                            // on a track, an attack waits for the beat
                            && (!SmasherMusic.Beating || SmasherMusic.NearBeat(0.05f)))
                        {
                            if (dist <= Reach && Time.time >= nextMelee && attacks.Length > 0)
                            {
                                Stop();
                                // the host chooses which swing this is, and the
                                // guests are told
                                Begin(State.Melee, UnityEngine.Random.Range(0, attacks.Length));
                            }
                            else if (Time.time >= nextRocket && dist >= Row.rocketMin && dist <= Row.rocketMax
                                     && SeesTarget())
                            {
                                // A rocket at the player clears rocketBird so Rocketing aims at
                                // the target.
                                Stop();
                                rocketBird = null;
                                Begin(State.Rocketing, 0);
                            }
                            else if (Time.time >= nextDash && dist > 8f && dist < 24f && SeesTarget())
                            {
                                // The dash needs a target between 8 and 24 m and in sight; the
                                // agent keeps running into Dashing.
                                Begin(State.Dashing, 0);
                            }
                            else if (Time.time >= nextShot && dist >= Row.shootMin && dist <= Row.shootMax && SeesTarget())
                            {
                                Stop();
                                Begin(State.Shooting, 0);
                            }
                        }
                    }
                    break;

                case State.Melee:
                    if (Authority) FaceTarget(dt);
                    // Impact lands once the state reaches hitAt of its length; guests play only
                    // the sound, and the host deals damage.
                    if (!acted && stateTime >= stateLength * attack.hitAt)
                    {
                        acted = true;
                        Sound(Row.sndMelee, 1f);

                        if (Authority)
                        {
                            // The hit reaches 0.9 m past his reach, since the player may have
                            // stepped back during the swing.
                            if (has && dist <= Reach + 0.9f) Hurt(Row.meleeDamage, CauseOfDeath.Mauling, 9f);
                        }
                    }
                    if (Authority && stateTime >= stateLength)
                    {
                        nextMelee = Time.time + Row.meleeCooldown;
                        Begin(State.Hunting, 0);
                    }
                    break;

                case State.Shooting:
                    if (Authority) FaceTarget(dt);
                    // The shot fires once at actAt; only the host makes noise and deals damage,
                    // and only if the target is still in sight.
                    if (!acted && stateTime >= actAt)
                    {
                        acted = true;
                        Sound(Row.sndShot, 1f);

                        if (Authority)
                        {
                            RoundManager.Instance.PlayAudibleNoise(body.transform.position, 50f, 1f, 0, false, 0);
                            if (has && SeesTarget())
                            {
                                // Each pellet hits on its own chance: 6 pellets at 0.5 accuracy
                                // land about 3 times, each scaled by Hurt.
                                for (int i = 0; i < Row.shootPellets; i++)
                                    if (UnityEngine.Random.value < Row.shootAccuracy)
                                        Hurt(Row.shootDamage, CauseOfDeath.Gunshots, 2f);
                            }
                        }
                    }
                    if (Authority && stateTime >= stateLength)
                    {
                        nextShot = Time.time + Row.shootCooldown;
                        Begin(State.Hunting, 0);
                    }
                    break;

                case State.Rocketing:
                {
                    // an Old Bird he aimed at is his mark while it stands;
                    // otherwise the player.
                    bool onBird = rocketBird != null && !OldBird.IsDown(rocketBird);

                    // He turns toward the bird while it stands; when it falls mid-aim, he turns to
                    // the player instead.
                    if (Authority)
                    {
                        if (onBird)
                        {
                            var spin = rocketBird.transform.position - body.transform.position;
                            spin.y = 0f;
                            if (spin.sqrMagnitude > 0.01f)
                                body.transform.rotation = Quaternion.Slerp(body.transform.rotation,
                                    Quaternion.LookRotation(spin), dt * 8f);
                        }
                        else FaceTarget(dt);
                    }

                    // At actAt every machine plays the launcher sound; only the host launches, and
                    // only with a standing bird or a live target.
                    if (!acted && stateTime >= actAt)
                    {
                        acted = true;
                        var launcher = Launchers.ProjectileLauncher;
                        Sound(launcher.sndFire, 1f);

                        // The muzzle sits at his chest, 1.1 m ahead and 0.45 m to his left, scaled
                        // by size.
                        if (Authority && (onBird || has))
                        {
                            // out of his chest, ahead of him and off to one side
                            Vector3 muzzle = Chest + body.transform.forward
                                * (1.1f * Row.scale) - body.transform.right * (0.45f * Row.scale);

                            // A bird is aimed 3 m up its body; a player 0.3 m below their
                            // position.
                            Vector3 aim = onBird
                                ? rocketBird.transform.position + Vector3.up * 3f   // chest height
                                : target.transform.position - Vector3.up * 0.3f;

                            // the same ballistic arc as a launcher shot, aimed up
                            float t = Vector3.Distance(muzzle, aim) / Mathf.Max(1f, launcher.speed);
                            // Raises the aim by the drop over the flight time: 40 m at speed 20 is
                            // 2 s, and drop 5 lifts it 0.5 × 5 × 4 = 10 m.
                            aim += Vector3.up * (0.5f * launcher.drop * t * t);
                            var dir = (aim - muzzle).normalized;

                            // A rocket at a bird carries the volley damage times
                            // rocketBirdVolleys; one at a player carries 0 as its bird damage.
                            float damage = OldBird.SmasherVolley(Row.shootCooldown);
                            Rocket.BossLaunch(muzzle, dir, onBird
                                ? (damage > 0f ? damage : Row.shootDamage * Row.shootPellets) * Row.rocketBirdVolleys : 0f, false);
                            RocketsFired++;
                            LastRocket = Vector3.Distance(muzzle, aim).ToString("0") + " m to its mark, at "
                                + (onBird ? "an Old Bird" : "a player");
                            Net.Send(Net.Kind.Blast, (int)Net.BlastFor.Rocket, 0, 0f, muzzle, dir);
                            Fx.Light(null, muzzle, new Color(1f, 0.7f, 0.4f), launcher.flashLight, 12f, 0.12f);
                            RoundManager.Instance.PlayAudibleNoise(body.transform.position, 60f, 1f, 0, false, 0);
                        }
                    }

                    if (Authority && stateTime >= stateLength)
                    {
                        rocketBird = null;
                        nextRocket = Time.time + Row.rocketCooldown;
                        Begin(State.Hunting, 0);
                    }
                    break;
                }

                case State.Dashing:
                    // the dash ends when he gets there or its time runs out
                    if (Authority)
                    {
                        // Unlike Go, the destination is set every frame at dash speed, with
                        // acceleration raised to 90 and put back to 24 when the dash ends.
                        bool birdStanding = dashBird != null && !OldBird.IsDown(dashBird);
                        if (has || birdStanding)
                        {
                            if (agent != null && agent.enabled && agent.isOnNavMesh)
                            {
                                agent.isStopped = false;
                                agent.speed = Row.dashSpeed;
                                agent.acceleration = 90f;
                                // to a spot beside the bird, not into it
                                agent.SetDestination(birdStanding ? dashGoal : target.transform.position);
                            }
                        }
                        // At a standing bird he arrives within 2 m of dashGoal; otherwise within
                        // reach of the player, or as soon as there is no target.
                        bool arrived = birdStanding
                                     ? Vector3.Distance(body.transform.position, dashGoal) < 2f
                                     : dist <= Reach || !has;
                        if (stateTime >= stateLength || arrived)
                        {
                            dashBird = null;
                            if (agent != null && agent.enabled) agent.acceleration = 24f;
                            nextDash = Time.time + Row.dashCooldown;
                            Begin(State.Hunting, 0);
                        }
                    }
                    break;

                case State.Staggered:
                    // Staggered only waits out its 1.2 s, during which Tick makes no attack or
                    // movement choice.
                    if (Authority && stateTime >= stateLength) Begin(State.Hunting, 0);
                    break;
            }

            // Applied after the state logic so the hips correction uses this frame's animation.
            Pose(dt);
        }

        // the beat his last beat-timed step landed on, and how many beats a
        // step takes in his gait
        private int lastStepBeat = int.MinValue;
        /// <summary>
        /// Starts at 2, the walking count, until KeepToBeat or the beat-step code sets it.
        /// </summary>
        private int gaitBeats = 2;
        /// <summary>
        /// True while KeepToBeat has changed the gait clip's speed, so Tick knows to restore it
        /// when the track stops.
        /// </summary>
        private bool beatSpeedSet;

        // Holds his gait's cycle to the track: the clip speed is chosen so a
        // cycle spans whole beats, and nudged so his progress catches up with
        // the track's position in the loop.
        private void KeepToBeat(AnimationsRow gait, int beats)
        {
            // Too short a cycle is left untouched, since dividing by it would give wild speeds.
            float cycleLength = view.DurationOf(gait.clip);
            if (cycleLength <= 0.05f) return;

            // Speed that makes one cycle last the chosen number of beats: a 1 s cycle over 2 beats
            // of 0.5 s plays at 1.0.
            float onBeats = cycleLength / (beats * SmasherMusic.Period);
            // When that speed falls below 60% of the row speed, the beat count is halved; when it
            // exceeds 170%, it is doubled. With row speed 2, 1.0 halves to 1 beat at speed 2.0.
            if (onBeats < gait.speed * 0.6f) { beats = Mathf.Max(1, beats / 2); onBeats = cycleLength / (beats * SmasherMusic.Period); }
            if (onBeats > gait.speed * 1.7f) { beats *= 2; onBeats = cycleLength / (beats * SmasherMusic.Period); }
            // When neither count lands within 60–170% of the row speed, the clip is left as it is
            // and gaitBeats keeps its value.
            if (onBeats < gait.speed * 0.6f || onBeats > gait.speed * 1.7f) return;   // neither count reads as walking or as running

            gaitBeats = beats;

            // how far into the loop the track is, against how far he is
            float loops = SmasherMusic.Clock / beats;
            // The track's position within the loop against his own: clock 5.3 over 2 beats is 0.65
            // into the loop, and progress 0.55 leaves him 0.1 behind.
            float inThisLoop = loops - Mathf.Floor(loops);
            float stage = inThisLoop - view.Progress;
            // Wrapping into −0.5..0.5 makes him correct toward the nearer side of the loop rather
            // than the long way round.
            if (stage > 0.5f) stage -= 1f;
            if (stage < -0.5f) stage += 1f;

            // only as much as the model can take, never enough to show
            float warp = Mathf.Clamp(1f + stage * 1.5f, 0.8f, 1.2f);
            // The correction is capped at ±20%: 0.1 behind gives 1 + 0.15, a speed of onBeats ×
            // 1.15.
            view.SetSpeed(onBeats * warp);
            beatSpeedSet = true;
        }

        public void Destroy()
        {
            // The model is handed to its own Destroy, and the body goes with every component added
            // to it.
            if (view != null) view.Destroy();
            if (body != null) UnityEngine.Object.Destroy(body);
        }

        // keeps his hips over the body, so the animation does not slide him away from it
        private void Pose(float dt)
        {
            // Advances the model's animation by dt, then shifts the model root by the hips'
            // horizontal offset so they stay over the body's origin; height is left alone.
            if (view == null) return;
            view.Advance(dt);
            if (hips == null) return;
            var localHips = body.transform.InverseTransformPoint(hips.position);
            view.Root.transform.localPosition -= new Vector3(localHips.x, 0f, localHips.z);
        }
    }
}
