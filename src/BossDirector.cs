/*
 * Runs the Adam Smasher boss and plans the special hunters for the local player. Off the moon,
 * Tick tears the boss down and, once the ship phase begins, resets the landing plan and tells the
 * other hunters to forget. On the moon, the host rolls one plan per landing and spawns each hunter
 * when the in-game clock reaches its minute. The authority Boss broadcasts its state at 10 Hz, and
 * clients build a mirrored Boss from FromHost. Arrival spots come from scoring AI nodes against a
 * player, and Spawn snaps them to the navmesh.
 */
using System.Collections.Generic;
using GameNetcodeStuff;
using ChromeCompany.Sheets;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    // Rolled at landing, spawned at its time of day, re-roll guard,
    // announcement, and the TransmitEvent relay's Boss tick. Evaluated on the host.
    internal class BossDirector
    {
        /// <summary>
        /// The active boss, or null; replaced in Spawn and cleared when leaving the moon, in
        /// Destroy and in Fled.
        /// </summary>
        public Boss Boss { get; private set; }
        public int VoiceLines { get { return voice.Count; } }
        /// <summary>
        /// Filled by the coroutine started in the constructor; this same list is passed to every
        /// Boss built here.
        /// </summary>
        private readonly List<AudioClip> voice = new List<AudioClip>();

        private readonly PlayerControllerB player;
        /// <summary>
        /// Set by every Spawn attempt, including a failed one, which blocks the timed Smasher
        /// arrival for the rest of the landing; cleared only in the ship phase.
        /// </summary>
        private bool spawnedThisLanding = false;
        private readonly MonoBehaviour host;
        /// <summary>
        /// Unscaled time of the next BossState send; Spawn zeroes it so the first state goes out on
        /// the next Tick.
        /// </summary>
        private float nextSend;
        private static readonly EnemiesRow Row = Enemies.AdamSmasher;
        private bool planned;
        private bool psychoDue;
        private bool smasherDue;
        private float psychoMinute;
        private float smasherMinute;
        /// <summary>
        /// Readable summary of the last roll, also written to the log.
        /// </summary>
        public string Plan = "not rolled";
        /// <summary>
        /// Time.time at which a fled Smasher returns; any value of 0 or below means no return is
        /// pending.
        /// </summary>
        private float returnAt = -1f;
        /// <summary>
        /// Counters of escort drones and inside Psycho arrivals; incremented here and never reset
        /// here.
        /// </summary>
        public static int Escorts, PsychoInside;

        public BossDirector(PlayerControllerB player, MonoBehaviour host)
        {
            this.player = player;
            this.host = host;
            host.StartCoroutine(Content.LoadVoice(AssetOut(Row.voice), voice));
        }

        // Moon names come from the Spawns sheet's search terms.
        // First matching row; the "*" row, or else the last row, is the default.
        public static SpawnsRow RowFor(string moon)
        {
            // Empty terms are skipped, because IndexOf with an empty string matches every moon; a
            // null moon never matches and gets the fallback. Matching is a case-insensitive
            // substring test, so the term "tit" matches the moon name "Titan".
            SpawnsRow fallback = Spawns.All[Spawns.All.Length - 1];
            foreach (SpawnsRow row in Spawns.All)
            {
                if (row.moons == "*") { fallback = row; continue; }
                foreach (string term in row.moons.Split('|'))
                {
                    if (term.Trim().Length > 0 && moon != null && moon.IndexOf(term.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0) return row;
                }
            }
            return fallback;
        }

        /// <summary>
        /// Maps a sheet asset id to that row's out value, or passes the id through unchanged.
        /// </summary>
        private static string AssetOut(string assetId)
        {
            foreach (AssetsRow row in Assets.All) if (row.id == assetId) return row.@out;
            return assetId;
        }

        private static bool OnMoon
        {
            get
            {
                StartOfRound round = StartOfRound.Instance;
                // True only after the ship has landed and before it starts leaving.
                return round != null && round.shipHasLanded && !round.inShipPhase && !round.shipIsLeaving;
            }
        }

        public void Tick()
        {
            if (!OnMoon)
            {
                if (Boss != null) { Boss.Destroy(); Boss = null; }
                // Leaving the moon only removes the boss; the plan is not reset until the ship
                // phase, so a takeoff cannot trigger a second roll on the same landing.
                if (StartOfRound.Instance == null || StartOfRound.Instance.inShipPhase)
                {
                    spawnedThisLanding = false;
                    planned = false;
                    returnAt = -1f;
                    CyberPsycho.Forget();
                    Compressor.Forget();
                    Irradiated.Forget();
                    Seeker.Forget(); Netrunner.Forget(); OldBird.Forget(); SpaceScav.Forget(); TakeControl.Forget();
                }
                return;
            }

            // Hunters roll once at landing; arrivals happen when their time comes.
            if (Net.IsHost && TimeOfDay.Instance != null) Hunters();

            // A Smasher who fled keeps coming back: once the timer is up the host walks him in on someone.
            if (Net.IsHost && returnAt > 0f && Time.time >= returnAt && Boss == null)
            {
                // Targets the player nearest the middle of the ship, or nearest the local player
                // if there is no ship node.
                PlayerControllerB target = ChromeCompany.Boss.Nearest(StartOfRound.Instance.middleOfShipNode != null ? StartOfRound.Instance.middleOfShipNode.position : player.transform.position, false);
                // With nobody found, returnAt stays set and the check repeats every Tick; once a
                // target exists the timer is cleared even if Spawn then fails.
                if (target != null) { returnAt = -1f; Spawn(ArrivalPoint(target.transform.position), true); }
            }

            if (Boss != null)
            {
                Boss.Tick();
                // Only the authority copy sends; the last vector carries yaw and max health
                // instead of a position.
                if (Boss.Authority && Time.unscaledTime >= nextSend)
                {
                    nextSend = Time.unscaledTime + 0.1f; // Boss state at 10Hz
                    Net.Send(Net.Kind.BossState, Boss.Packed, Boss.TargetId, Boss.Health, Boss.Position, new Vector3(Boss.Yaw, Boss.MaxHealth, 0f));
                }
                return;
            }
        }

        // The special hunters roll once per landing -- Cyber Psycho first, then the Cerberus.
        private void Hunters()
        {
            StartOfRound round = StartOfRound.Instance;
            if (!planned)
            {
                // Set first so the roll below happens once per landing, whatever it decides.
                planned = true;
                string moon = round.currentLevel != null ? round.currentLevel.PlanetName : "";
                SpawnsRow row = RowFor(moon);
                int roll = Random.Range(0, 100);
                int psychoAt = SpawnRates.Chance(row.psychoChance, SpawnRates.CyberPsycho);
                int cerbAt = CerberusDirector.Available ? SpawnRates.Chance(row.cerberusChance, SpawnRates.Cerberus) : 0;
                // One roll splits 0–99 into bands: with psychoAt 20 and cerbAt 15, a roll of 10
                // means Psycho, 25 means Cerberus and 50 means neither. Rows marked both or
                // neither roll Cerberus separately.
                bool cerberus = (row.both || row.neither) ? Random.Range(0, 100) < cerbAt : roll >= psychoAt && roll < psychoAt + cerbAt;
                // The Mk.II drops on the last day of the quota
                bool lastday = Cerberus.Mk2.lastDay && CerberusDirector.Available && TimeOfDay.Instance.daysUntilDeadline <= 0 && round.currentLevel != null && round.currentLevel.spawnEnemiesAndScrap;
                if (lastday) cerberus = true;
                // On the last day the Mk.II replaces the Psycho, unless the row allows both.
                psychoDue = !row.neither && roll < psychoAt && (row.both || !lastday);
                smasherDue = false;
                ModifiersRow mod;
                bool modded = MoonMods.Current(out mod);
                // Order matters here: each later line overrides the ones above it, and the two
                // SpawnRates.Off checks come last so they cancel any grant.
                if (modded && !mod.hunters) { psychoDue = false; cerberus = false; lastday = false; }
                if (CyberPsycho.BarredHere) psychoDue = false;
                if (modded && mod.cerberusFrom >= 0f && CerberusDirector.Available) cerberus = true; // always lands from the grant day on
                if (modded && mod.smasherHour >= 0f) smasherDue = Random.Range(0, 100) < SpawnRates.Chance(100, SpawnRates.AdamSmasher); // sure thing on the big nights
                if (SpawnRates.Off(SpawnRates.CyberPsycho)) psychoDue = false;
                if (SpawnRates.Off(SpawnRates.Cerberus)) cerberus = false;
                // Publishes the Cerberus decision as 1 or 0.
                CerberusDirector.Verdict = cerberus ? 1 : 0;
                // Minutes since midnight, with the day starting at 6:00. For example,
                // normalizedTimeOfDay 0.5 with 18 hours gives 540 + 360 = 900, which is 15:00.
                float now = (TimeOfDay.Instance.normalizedTimeOfDay * 60f * TimeOfDay.Instance.numberOfHours) + 360f;
                float window = Mathf.Max(row.psychoFromHour * 60f, now);
                float end = row.psychoToHour * 60f;
                // With a 9–14 window and the clock at 10:00, the arrival is a random minute from
                // 600 to 840. An empty or already passed window means the Psycho arrives now.
                psychoMinute = end > window ? Random.Range(window, end) : now;
                // Formats the minute as a clock, e.g. 615.4 becomes "10:15".
                string psychoClock = ((int)(psychoMinute / 60f)) + ":" + ((int)(psychoMinute % 60f)).ToString("00");
                // The big nights roll their own hour.
                smasherMinute = Mathf.Max(modded ? mod.smasherHour * 60f : 0f, now);
                string smasherClock = ((int)(smasherMinute / 60f)) + ":" + ((int)(smasherMinute % 60f)).ToString("00");
                Plan = moon + (modded ? " [" + mod.name + "]" : "") + " (" + row.id + "): rolled " + roll + ", " + (psychoDue ? "Cyber Psycho at " + psychoClock : "") + (psychoDue && smasherDue ? " and " : "") + (smasherDue ? "Adam Smasher at " + smasherClock : "") + (cerberus ? (psychoDue || smasherDue ? " and " : "") + "the Cerberus" + (lastday ? " (last day of the quota)" : "") : "") + ((!psychoDue && !smasherDue && !cerberus) ? "no hunter" : "");
                Plugin.Log.LogInfo("Hunters: " + Plan);
            }

            PlayerControllerB near = ChromeCompany.Boss.Nearest(round.middleOfShipNode != null ? round.middleOfShipNode.position : player.transform.position, false);
            // With no player found nothing arrives this Tick, but the due flags stay set and are
            // retried.
            if (near == null) return;
            if (psychoDue && TimeOfDay.Instance.normalizedTimeOfDay * 60f * TimeOfDay.Instance.numberOfHours + 360f >= psychoMinute)
            {
                // Cleared before spawning so the Psycho arrives only once per landing.
                psychoDue = false;
                CyberPsycho.HostSpawn(PsychoArrival(near));
            }
            // He arrives at his own hour.
            if (smasherDue && TimeOfDay.Instance.normalizedTimeOfDay * 60f * TimeOfDay.Instance.numberOfHours + 360f >= smasherMinute
                && Boss == null && !spawnedThisLanding)
            {
                smasherDue = false;
                Vector3 arrival = ArrivalPoint(near.transform.position);
                // Drones are added only when the Smasher actually spawned.
                if (Spawn(arrival, true)) Escort(arrival);
            }
        }

        // Drones of the drone sheet around the arrival point on the big nights ("-" for none).
        private static void Escort(Vector3 arrival)
        {
            ModifiersRow mod;
            if (!Net.IsHost || !MoonMods.Current(out mod) || mod.smasherDrones == "-") return;
            // Expects entries like "id:count" joined by "|"; an entry without exactly one colon or
            // with a non-numeric count is skipped.
            foreach (string pair in mod.smasherDrones.Split('|'))
            {
                string[] parts = pair.Split(':');
                int count;
                if (parts.Length == 2 && int.TryParse(parts[1], out count))
                    for (int index = 0; index < count; index++)
                    {
                        // Spaces drones evenly on an 8 m circle offset by 45°, so a count of 4
                        // gives 45°, 135°, 225° and 315°.
                        Vector3 spot = Quaternion.Euler(0f, 360f * index / Mathf.Max(1, count) + 45f, 0f) * Vector3.forward * 8f;
                        // Only spawns that return a non-negative result are counted.
                        if (Drones.HostSpawn(parts[0].Trim(), arrival + spot) >= 0) Escorts++;
                    }
            }
        }

        private Vector3 PsychoArrival(PlayerControllerB fallback)
        {
            // A random living player; inside, the node with the greatest
            // value towards the player (<spawnDistance favours near, >= favours far).
            List<PlayerControllerB> alive = new List<PlayerControllerB>();
            foreach (PlayerControllerB p in StartOfRound.Instance.allPlayerScripts)
                if (p != null && p.isPlayerControlled && !p.isPlayerDead) alive.Add(p);
            // The fallback is used only when no living, player-controlled player is found.
            PlayerControllerB chosen = alive.Count > 0 ? alive[Random.Range(0, alive.Count)] : fallback;
            // Outside, or with inside-following off, the Psycho uses the outside node scoring.
            if (!Psycho.CyberPsycho.followInside || !chosen.isInsideFactory || RoundManager.Instance == null || RoundManager.Instance.insideAINodes == null)
                return ArrivalPoint(chosen.transform.position);
            Vector3 best = chosen.transform.position;
            float bestValue = -1f;
            foreach (GameObject node in RoundManager.Instance.insideAINodes)
            {
                if (node == null) continue;
                float distance = Vector3.Distance(node.transform.position, chosen.transform.position);
                // Nodes at or beyond spawnDistance score 100000 minus their distance, so the
                // nearest of them wins; closer nodes score their distance, so they only win when
                // none are far enough. With spawnDistance 30, nodes at 10, 25, 40 and 60 m score
                // 10, 25, 99960 and 99940, so the 40 m node is chosen.
                float value = distance >= Row.spawnDistance ? 100000f - distance : distance;
                if (value > bestValue) { bestValue = value; best = node.transform.position; }
            }
            PsychoInside++;
            return best;
        }

        // The outside node with the greatest value towards the given point, same scoring as inside.
        private Vector3 ArrivalPoint(Vector3 from)
        {
            // With no outside nodes the point itself is returned.
            Vector3 best = from;
            float bestValue = -1f;
            GameObject[] nodes = RoundManager.Instance != null ? RoundManager.Instance.outsideAINodes : null;
            if (nodes != null)
            {
                foreach (GameObject node in nodes)
                {
                    if (node == null) continue;
                    float distance = Vector3.Distance(node.transform.position, from);
                    float value = distance >= Row.spawnDistance ? 100000f - distance : distance;
                    if (value > bestValue) { bestValue = value; best = node.transform.position; }
                }
            }
            return best;
        }

        public float SmasherMinute { get { return smasherMinute; } } // the clock's day for the Adam Smasher row

        // Security Developer "Dev spawn": the mod's own Smasher, near you, right now.
        public bool DevSpawn()
        {
            // Refused while a living boss exists; a dead one is replaced.
            if (Boss != null && Boss.Alive) return false;
            PlayerControllerB near = ChromeCompany.Boss.Nearest(player.transform.position, false);
            return near != null && Spawn(ArrivalPoint(near.transform.position), true);
        }

        // Walkable ground within 12 m of the arrival point; the tip shows
        // only when the arrival is announced.
        public bool Spawn(Vector3 near, bool announce)
        {
            NavMeshHit hit;
            // A failed sample still marks the landing as spawned, so the timed arrival is not
            // retried.
            if (!NavMesh.SamplePosition(near, out hit, 12f, NavMesh.AllAreas))
            {
                Plugin.Log.LogWarning("Boss: no walkable ground near the arrival point.");
                spawnedThisLanding = true;
                return false;
            }
            // The old boss is destroyed before its reference is replaced.
            if (Boss != null) Boss.Destroy();
            Boss = new Boss(player, hit.position, voice, true);
            spawnedThisLanding = true;
            nextSend = 0f;
            // The tip fires on spawn.
            if (announce) HUDManager.Instance.DisplayTip(Row.tipTitle, Row.tipBody, true, false, "LC_Tip1");
            Plugin.Log.LogInfo("Boss spawned " + Vector3.Distance(hit.position, player.transform.position).ToString("0") + " m from the local player.");
            return true;
        }

        // Host TransmitEvent {0x04 = BossState}: clients mirror.
        public void FromHost(int packed, int targetId, float health, Vector3 position, float yaw, float maxHealth)
        {
            // The host ignores its own broadcasts, and clients ignore any state that arrives while
            // off the moon.
            if (Net.IsHost || !OnMoon) return;
            if (Boss == null)
            {
                Boss = new Boss(player, position, voice, false);
                // Clients show the tip when they first mirror a boss, whether or not the host
                // announced it.
                if (HUDManager.Instance != null) HUDManager.Instance.DisplayTip(Row.tipTitle, Row.tipBody, true, false, "LC_Tip1");
            }
            Boss.FromHost(packed, targetId, health, position, yaw, maxHealth);
        }

        public void Destroy()
        {
            // Removes only the boss; the plan and the return timer are kept.
            if (Boss != null) { Boss.Destroy(); Boss = null; }
        }

        // The host sends his own Boss away; the return timer lives on the host.
        public bool HostFlee(float returnAfter)
        {
            // The boss is not removed here. The return check in Tick waits for Boss to be null, so
            // the timer only fires once the boss has been cleared, for example by Fled.
            if (!Net.IsHost || Boss == null || !Boss.Alive) return false;
            returnAt = Time.time + returnAfter;
            return true;
        }

        public void Fled() // every client agrees once the host walks him aboard
        {
            // Same teardown as Destroy, used once the boss has left.
            if (Boss != null) { Boss.Destroy(); Boss = null; }
        }
    }
}
