using System.Linq;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany {
    /// <summary>
    /// A rocket in flight. No Rigidbody: the path is stepped by hand each frame with a sphere cast
    /// across the step, falling under the sheet's drop, and the rocket explodes at the first thing it
    /// meets or at the end of its range.
    /// </summary>
    internal class Rocket : MonoBehaviour {
        public static int Launched, Exploded;

        private Vector3 velocity;
        private Vector3 start;
        private GameNetcodeStuff.PlayerControllerB owner;
        private bool fromBoss;
        private bool cosmetic;
        private float birdDamage;
        /// <summary>
        /// Set while the boss's blast or a player's blast is running, so that the code reacting to
        /// the explosion can tell where it came from.
        /// </summary>
        public static bool BossBlasting;
        public static bool PlayerBlasting;
        public static int BossRockets, BossBlasts;
        public static Vector3 LastBossBlast;

        private static LaunchersRow Row => Launchers.ProjectileLauncher;
        public static string LastBlast = "-";

        /// <summary>A rocket fired by the boss: larger, not counted as a player's launch, harmless when
        /// cosmetic, and able to damage the nearest mech where it lands.</summary>
        public static Rocket BossLaunch(Vector3 origin, Vector3 direction, float birdDamage, bool cosmetic) {
            // Launched with no owner, so no player's body is passed over by the sweep.
            var r = Launch(origin, direction, null, null);
            r.fromBoss = true;
            r.cosmetic = cosmetic;
            r.birdDamage = birdDamage;
            r.transform.localScale = Vector3.one * 2.2f;
            // Launch counted this rocket as a player's, so the count is taken back.
            Launched--;
            BossRockets++;
            return r;
        }

        private ParticleSystem trail;

        /// <summary>The boss's blast at the point its rocket ended, recorded for inspection.</summary>
        public static void BossBlast(Vector3 at) {
            BossBlasts++;
            LastBossBlast = at;
            var e = Enemies.AdamSmasher;
            /// <summary>Flagged for the length of the explosion, so its effects are known to be the
            /// boss's.</summary>
            BossBlasting = true;
            // The finally clears the flag even when the explosion throws, so later explosions are
            // not taken for the boss's.
            try {
                Landmine.SpawnExplosion(at, true, 0f, e.rocketBlast, e.rocketDamage, e.rocketPush, null, false);
            }
            catch (System.Exception ex) { Plugin.Log.LogWarning("Explosion: " + ex.Message); }
            finally { BossBlasting = false; }
            Acoustics.ShotAt(at, Row.sndExplode, 90f, 1f);
            Fx.Light(null, at + Vector3.up * 0.3f, new Color(1f, 0.62f, 0.3f), Row.blastLight, 30, Row.blastLightTime);
            Fx.Burst(at, Vector3.up, 180f, 60, 6f, 22f, 0.04f, 0.1f, 0.7f,
                     new Color(1f, 0.85f, 0.45f, 1f), new Color(1f, 0.25f, 0.05f, 0f), 1.0f, 0f);
        }

        void Finish() {
            if (trail != null) {
                // The trail is unparented before the rocket is destroyed so its particles stay in
                // the world, and it is removed three seconds later.
                trail.transform.SetParent(null, true);
                trail.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                Destroy(trail.gameObject, 3f);
            }
            Destroy(gameObject);
        }

        /// <summary>Starts a rocket at the origin along the direction, carrying the given model or a
        /// stand-in, with a light and a trail.</summary>
        public static Rocket Launch(Vector3 origin, Vector3 direction, GameObject body, GameNetcodeStuff.PlayerControllerB owner) {
            var host = new GameObject("ChromeCompany_Rocket");
            host.transform.position = origin;
            if (body != null) body.transform.SetParent(host.transform, true);
            else {
                /// <summary>No model: a small capsule laid along the flight direction stands in for
                /// the rocket.</summary>
                var stand = GameObject.CreatePrimitive(PrimitiveType.Capsule);
                // The capsule's collider is removed so the rocket's own sweep cannot hit it.
                Object.Destroy(stand.GetComponent<Collider>());
                stand.transform.SetParent(host.transform, false);
                stand.transform.localScale = new Vector3(0.05f, 0.09f, 0.05f);
                // A capsule's long axis is its local up, so it is turned ninety degrees to lie
                // along the flight.
                stand.transform.rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(90f, 0f, 0f);
            }
            var r = host.AddComponent<Rocket>();
            r.velocity = direction * Row.speed;
            r.start = origin;
            r.owner = owner;
            Fx.Light(host.transform, origin, new Color(1f, 0.6f, 0.3f), Row.trailLight, 10, 0f);
            r.trail = Fx.Trail(host.transform);
            Launched++;
            return r;
        }

        /// <summary>
        /// The step. The sphere cast sweeps the whole move, so a fast rocket cannot pass through a
        /// thin target between frames. Hits are sorted by distance and the owner's own body skipped,
        /// since the rocket starts out close to the player who fired it.
        /// </summary>
        void Update() {
            var dt = Time.deltaTime;
            // A paused frame does not move the rocket or let it hit anything.
            if (dt <= 0f) return;
            velocity += Vector3.down * Row.drop * dt;
            var step = velocity * dt;
            foreach (var h in Physics.SphereCastAll(transform.position, Row.radius, step.normalized, step.magnitude, Launcher.HitMask, QueryTriggerInteraction.Collide)
                         .OrderBy(h => h.distance)) {
                if (owner != null && h.collider.transform.IsChildOf(owner.transform)) continue;
                /// <summary>The boss's own rocket passes through the boss.</summary>
                if (fromBoss && h.collider.GetComponentInParent<BossHitbox>() != null) continue;
                /// <summary>Dead enemies are passed over.</summary>
                var enemy = h.collider.GetComponentInParent<EnemyAI>();
                if (enemy != null && enemy.isEnemyDead) continue;
                /// <summary>Triggers are passed over unless they can be hit or belong to an enemy.</summary>
                if (h.collider.isTrigger && h.collider.GetComponent<IHittable>() == null &&
                    enemy == null) continue;
                // A hit at zero distance means the sphere started inside something, so it goes off
                // where it is. Otherwise the blast is set 10 cm back along the path, off the
                // surface.
                Explode(h.distance <= 0f ? transform.position : h.point - step.normalized * 0.1f);
                return;
            }
            transform.position += step;
            /// <summary>
            /// A rocket that meets nothing goes off at the end of its range.</summary>
            if (Vector3.Distance(start, transform.position) >= Row.range) Explode(transform.position);
        }

        /// <summary>
        /// A blast reported by another client: the enemies in range are marked for the player and the
        /// explosion runs here at the reported point.
        /// </summary>
        public static void RemoteBlast(Vector3 at) {
            NoteBlast(at);
            PlayerBlasting = true;
            try {
                Landmine.SpawnExplosion(at, true, Row.killRange, Row.damageRange, Row.playerDamage, Row.pushForce);
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Explosion: " + e.Message); }
            finally { PlayerBlasting = false; }
            Acoustics.ShotAt(at, Row.sndExplode, 90f, 1f);
            Fx.Light(null, at + Vector3.up * 0.3f, new Color(1f, 0.62f, 0.3f), Row.blastLight, 30, Row.blastLightTime);
        }

        /// <summary>
        /// Marks every live enemy within a metre past the blast's damage range as hit by a player,
        /// before the detonation, so that kills the blast causes are credited.
        /// </summary>
        static void NoteBlast(Vector3 at) {
            if (RoundManager.Instance == null) return;
            foreach (var e in RoundManager.Instance.SpawnedEnemies) {
                if (e == null || e.isEnemyDead ||
                    Vector3.Distance(e.transform.position, at) > Row.damageRange + 1f) continue;
                Bounty.NotePlayerHit(e);
            }
        }

        void Explode(Vector3 at) {
            if (fromBoss) {
                // A cosmetic boss rocket vanishes with no blast, sound or network message.
                if (cosmetic) { Finish(); return; }
                BossBlast(at);
                // Kind 3 with the point tells other clients this was the boss's blast.
                Net.Send(Net.Kind.Blast, 3, 0, 0, at);
                // Mechs are looked for four metres past the boss blast's radius.
                var bird = birdDamage > 0f ? OldBird.NearestTo(at, Enemies.AdamSmasher.rocketBlast + 4f) : null;
                if (bird != null) OldBird.HostDamage(bird, birdDamage, 1);
                if (RoundManager.Instance != null)
                    RoundManager.Instance.PlayAudibleNoise(at, Row.noiseRange);
                Finish();
                return;
            }
            /// <summary>Counted before the blast, since the explosion may kill them.</summary>
            Exploded++;
            // Counted only for the LastBlast line, which reports how many were in range.
            var occupants = RoundManager.Instance != null ? RoundManager.Instance.SpawnedEnemies.Count(e =>
                e != null && !e.isEnemyDead && Vector3.Distance(e.transform.position, at) <= Row.damageRange) : 0;
            NoteBlast(at);
            /// <summary>Flagged for the length of the explosion, so its kills are credited to the
            /// player.</summary>
            Psychosis.CreditBlast = true;
            PlayerBlasting = true;
            try {
                Landmine.SpawnExplosion(at, true, Row.killRange, Row.damageRange, Row.playerDamage, Row.pushForce);
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Explosion: " + e.Message); }
            finally { Psychosis.CreditBlast = false; PlayerBlasting = false; }
            // Sent after the local explosion, so other clients run theirs through RemoteBlast.
            Net.Send(Net.Kind.Blast, 0, 0, 0, at);
            if (RoundManager.Instance != null) {
                foreach (var e in RoundManager.Instance.SpawnedEnemies)
                    if (e != null && !e.isEnemyDead && Vector3.Distance(e.transform.position, at) < 4.5f) Psychosis.NoteHit(e);
            }
            /// <summary>Other living players within the damage range are noted as attacked.</summary>
            if (StartOfRound.Instance != null) {
                foreach (var p in StartOfRound.Instance.allPlayerScripts)
                    if (p != null && p != owner && p.isPlayerControlled && !p.isPlayerDead &&
                        Vector3.Distance(p.transform.position, at) <= Row.damageRange) Psychosis.NoteAttack(p);
            }
            /// <summary>The boss, which is not among the spawned enemies: measured from the point on
            /// its body up to three metres above its feet that is level with the blast.</summary>
            var adam = Rig.Instance != null && Rig.Instance.Bosses != null ? Rig.Instance.Bosses.Boss : null;
            bool hitAdam = false;
            if (adam != null && adam.Alive) {
                var feet = adam.Position;
                // Clamping the height to 0–3 m compares against the body's nearest point. Example:
                // a blast 5 m above the feet is measured from the point 3 m up.
                if (Vector3.Distance(feet + Vector3.up * Mathf.Clamp(at.y - feet.y, 0f, 3f), at) <= Row.damageRange) {
                    adam.TakeHit(Row.bossDamage, false);
                    hitAdam = true;
                }
            }
            /// <summary>The blast sound, a random clip from the bank, played in 3D at the blast.</summary>
            var explosionPool = Content.Clips(Row.sndExplode);
            if (explosionPool.Length > 0) {
                var burst = new GameObject("ChromeCompany_Blast") { transform = { position = at } };
                var explosionSource = burst.AddComponent<AudioSource>();
                explosionSource.spatialBlend = 1f;
                explosionSource.rolloffMode = AudioRolloffMode.Linear;
                explosionSource.minDistance = 6f;
                explosionSource.maxDistance = 90f;
                if (owner != null && owner.movementAudio != null)
                    explosionSource.outputAudioMixerGroup = owner.movementAudio.outputAudioMixerGroup;
                var explosionClip = explosionPool[Random.Range(0, explosionPool.Length)];
                /// <summary>An echo that depends on whether the blast is indoors.</summary>
                var burstInside = Acoustics.InsideAt(at);
                Acoustics.Echo(burst, burstInside);
                explosionSource.PlayOneShot(explosionClip, 1f);
                /// <summary>Kept until the clip and its echo tail have played out.</summary>
                Destroy(burst, explosionClip.length + Acoustics.Tail(burstInside) + 0.5f);
            }
            Fx.Light(null, at + Vector3.up * 0.3f, new Color(1f, 0.62f, 0.3f), Row.blastLight, 30, Row.blastLightTime);
            Fx.Burst(at, Vector3.up, 180f, 60, 6f, 22f, 0.04f, 0.1f, 0.7f,
                     new Color(1f, 0.85f, 0.45f, 1f), new Color(1f, 0.25f, 0.05f, 0f), 1.0f, 0f);
            Fx.Burst(at, Vector3.up, 180f, 24, 1f, 5f, 0.8f, 1.6f, 2.2f,
                     new Color(0.25f, 0.25f, 0.25f, 0.6f), new Color(0.15f, 0.15f, 0.15f, 0f), -0.03f, 1.2f);
            if (RoundManager.Instance != null)
                RoundManager.Instance.PlayAudibleNoise(at, Row.noiseRange);
            LastBlast = Vector3.Distance(start, at).ToString("0.0") + " m from the arm, " + occupants +
                        " live enem" + (occupants == 1 ? "y" : "ies") + " in range" +
                        (hitAdam ? ", boss hit" : "");
            Finish();
        }
    }
}
