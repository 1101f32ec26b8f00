/*
 * Turns some of the game's Masked enemies into Space Scavs and keeps the bookkeeping for them on
 * every machine. The host rolls once per landing, spawns groups with HostSpawnGroup or
 * HostSpawnBossGroup, and each spawn goes through HostSpawnOne. HostSpawnOne sends the packed
 * suit, voice and group number and calls Mark, which starts Dress to attach a ScavLook once the
 * object exists locally. Later host actions (say, mode, shot, hold) send a message with Net.Send
 * and then apply the same effect locally through the method that takes the sent values. The
 * Harmony patches at the end check Is or LookOf and change the Masked's thinking, touch, flinch,
 * blast damage and death only for marked enemies. Forget has to run when a new scene starts,
 * because every stored id names an object of the old one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany
{
    // Space Scav spawns beyond the normal enemy cap, rolled per landing.
    // It is a painted Masked player; outside groups start out peaceful.
    // Scav Boss comes with followers, already hostile, killable, dropping reward.
    internal static class SpaceScav
    {
        /// <summary>
        /// Network object id to packed number (suit + 10 × voice + 100 × group). Mark fills it on
        /// the host and on clients, and a repeated id is ignored.
        /// </summary>
        private static readonly Dictionary<ulong, int> ids = new Dictionary<ulong, int>();
        /// <summary>
        /// Filled only when Dress finds the object with a MaskedPlayerEnemy, so for a short time an
        /// id can be in ids with no look here yet.
        /// </summary>
        private static readonly Dictionary<ulong, ScavLook> looks = new Dictionary<ulong, ScavLook>();
        /// <summary>
        /// Only the host's spawn methods add to this list, so on clients it stays empty and any
        /// lookup through GroupOf returns null there.
        /// </summary>
        private static readonly List<ScavGroup> groups = new List<ScavGroup>();
        /// <summary>
        /// Keys are "&lt;voice&gt;_&lt;kind&gt;" for ordinary voices and "boss_&lt;kind&gt;" for
        /// the boss. Preload fills it, and a clip that fails to load leaves an empty list under its
        /// key.
        /// </summary>
        private static readonly Dictionary<string, List<AudioClip>> lines = new Dictionary<string, List<AudioClip>>();
        /// <summary>
        /// Taken and incremented on every group attempt, even one that ends up refused, and Forget
        /// does not reset it. It is the hundreds part of the packed number.
        /// </summary>
        private static int nextGroup = 1;
        /// <summary>
        /// Set by Tick on the first landed tick that has inside nodes, and cleared by Forget so the
        /// next landing rolls again.
        /// </summary>
        private static bool rolled;
        public static string MaskedReport = "not done";
        /// <summary>
        /// Forget never clears this, so the host's rarity pass over the moon lists runs once for
        /// the life of the process.
        /// </summary>
        private static bool maskedBarred;
        public static int Spawned;
        /// <summary>
        /// These public counters and the ones near them only ever grow. Forget leaves them
        /// untouched, so they add up across landings.
        /// </summary>
        public static int Dressed;
        public static int Shots;
        public static int Hits;
        public static int Said;
        public static int Picked;
        public static int Dropped;
        public static int Warned;
        public static int CoilsOff;
        /// <summary>
        /// The group from the clock-timed first spawn. The second-group logic in Tick watches only
        /// this group.
        /// </summary>
        private static ScavGroup insideGroup;
        /// <summary>
        /// True once the second group has been decided either way. It is also set when a moon
        /// modifier takes over, which keeps Tick from sending any second group.
        /// </summary>
        private static bool secondSent;
        private static bool firstDue;
        /// <summary>
        /// When set, the first-group roll succeeds whatever the dice show. It does not affect the
        /// drifters roll or the moon gate.
        /// </summary>
        public static bool TestForce;
        /// <summary>
        /// Records the door distance of the last AwayFromDoors pick. It is -1 when no inside door
        /// was found.
        /// </summary>
        public static float LastDoorDistance;
        public static int Gunners;
        public static int LeftHands;
        public static float LeftGapWorst;
        public static float LeftGapSum;
        public static int HeardFirst;
        public static int HeardSecond;
        public static int BossDrops;

        /// <summary>
        /// Voices and Suits split the pipe-separated sheet text again on every call, so their
        /// indexes follow the sheet's order.
        /// </summary>
        public static Sheets.ScavsRow Row { get { return Sheets.Scavs.SpaceScav; } }
        public static string[] Voices { get { return Row.voices.Split('|'); } }
        public static string[] Suits { get { return Row.suits.Split('|'); } }

        /// <summary>
        /// The empty-dictionary check comes first, so every Masked passing through the patches
        /// costs almost nothing when no Scav exists.
        /// </summary>
        public static bool Is(EnemyAI enemy)
        {
            return enemy != null && ids.Count > 0 && enemy.NetworkObject != null
                && ids.ContainsKey(enemy.NetworkObjectId);
        }

        /// <summary>
        /// Returns null for enemies that are not Scavs and for Scavs whose Dress has not finished
        /// on this machine.
        /// </summary>
        public static ScavLook LookOf(EnemyAI enemy)
        {
            ScavLook look;
            return enemy != null && enemy.NetworkObject != null
                && looks.TryGetValue(enemy.NetworkObjectId, out look) ? look : null;
        }

        // A kill counts for the bounty only when a player hit it within the last six seconds.
        public static string BountyType(EnemyAI enemy)
        {
            // Example: a player hit at 10.0 s and a kill at 15.9 s gives 5.9 < 6, which counts. A
            // kill at 16.0 s or later returns "-".
            ScavLook look = LookOf(enemy);
            if (look == null || Time.time - look.PlayerHitAt >= 6f)
            {
                return "-";
            }
            return look.Boss ? "ScavBoss" : "SpaceScav";
        }

        public static int Struck;
        /// <summary>
        /// Kind numbers index the Kinds array (idle, warn, combat, hurt). Lines clamps any kind
        /// into 0–3. Voice 9 is the boss voice, and a packed voice digit can hold it.
        /// </summary>
        public const int BossVoice = 9, Idle = 0, Warn = 1, Combat = 2, Hurt = 3, StruckLine = 4;
        public static int BossesSpawned;
        public static int BossAlerts;

        /// <summary>Every encoded voice plus the boss's, read once from the modpack.</summary>
        public static System.Collections.IEnumerator Preload()
        {
            // Loads four kinds for every voice listed on the sheet, then five boss kinds including
            // death. That is 4 × voices + 5 buckets in all.
            foreach (string voice in Voices)
            {
                foreach (string kind in Kinds)
                {
                    // The bucket is registered before the load is awaited, so a load that yields
                    // nothing still leaves an empty list under the key.
                    List<AudioClip> bucket = new List<AudioClip>();
                    lines[voice + "_" + kind] = bucket;
                    yield return Content.LoadVoice("voice_scav_" + voice + "_" + kind, bucket);
                }
            }
            foreach (string kind in new string[] { "idle", "warn", "combat", "hurt", "death" })
            {
                List<AudioClip> bucket = new List<AudioClip>();
                lines["boss_" + kind] = bucket;
                yield return Content.LoadVoice(BossRow.voice + "_" + kind, bucket);
            }
            int total = 0;
            foreach (List<AudioClip> bucket in lines.Values)
            {
                total += bucket.Count;
            }
            // Nothing is logged when every load came back empty.
            if (total > 0)
            {
                Plugin.Log.LogInfo("Space Scav: " + total + " voice line(s) read.");
            }
        }

        public static Sheets.ScavbossRow BossRow { get { return Sheets.Scavboss.Boss; } }

        /// <summary>
        /// Returns the clip list for a voice and kind, or null if Preload made no bucket for that
        /// pair.
        /// </summary>
        public static List<AudioClip> Lines(int voice, int kind)
        {
            string[] voices = Voices;
            List<AudioClip> bucket;
            // The boss path uses the same four Kinds, so its death bucket is only reachable
            // through BossDeathLines.
            if (voice == BossVoice)
            {
                return lines.TryGetValue("boss_" + Kinds[Mathf.Clamp(kind, 0, Kinds.Length - 1)], out bucket) ? bucket : null;
            }
            // Out-of-range voice or kind values are clamped to the nearest end rather than
            // rejected. For example, voice -1 with three voices reads voice 0.
            return lines.TryGetValue(voices[Mathf.Clamp(voice, 0, voices.Length - 1)] + "_"
                + Kinds[Mathf.Clamp(kind, 0, Kinds.Length - 1)], out bucket) ? bucket : null;
        }

        public static List<AudioClip> BossDeathLines
        {
            get
            {
                List<AudioClip> bucket;
                return lines.TryGetValue("boss_death", out bucket) ? bucket : null;
            }
        }

        /// <summary>The scene is new, and so are the objects the bookkeeping named.</summary>
        public static void Forget()
        {
            // Clears the per-scene state and the plan texts. It leaves nextGroup, maskedBarred and
            // the counters as they are.
            ids.Clear();
            looks.Clear();
            groups.Clear();
            rolled = false;
            firstDue = false;
            Plan = OutsidePlan = "not rolled";
            SecondPlan = "none";
            insideGroup = null;
            secondSent = false;
            // -1 again means the inside group is not known to be all dead.
            deadAt = -1f;
        }

        public static List<ScavLook> AllLooks
        {
            get
            {
                // A new list on each read that skips null entries, so callers can change it
                // without touching the dictionary.
                List<ScavLook> all = new List<ScavLook>();
                foreach (ScavLook look in looks.Values)
                {
                    if (look != null)
                    {
                        all.Add(look);
                    }
                }
                return all;
            }
        }

        private static readonly string[] Kinds = { "idle", "warn", "combat", "hurt" };

        public static string GroupInfo
        {
            get
            {
                List<string> parts = new List<string>();
                foreach (ScavGroup group in groups)
                {
                    parts.Add(group.Info);
                }
                // Groups are joined in spawn order, or "no group" when none exist.
                return parts.Count == 0 ? "no group" : string.Join(" / ", parts.ToArray());
            }
        }

        /// <summary>
        /// Plain status texts that Tick and Forget rewrite and the log repeats. Nothing in this
        /// class reads them to make a decision.
        /// </summary>
        public static string Plan = "not rolled";
        public static string OutsidePlan = "not rolled";
        public static string SecondPlan = "none";
        public static string Last = "none";
        /// <summary>
        /// Time.time at the moment the first inside group was seen all dead, or -1 before that.
        /// </summary>
        private static float deadAt = -1f;

        /// <summary>
        /// Host-side driver. It makes the one-time rarity pass, the once-per-landing rolls, the
        /// timed first group and the conditional second group, then gathers group members and ticks
        /// every group. Clients return before doing anything.
        /// </summary>
        public static void Tick()
        {
            StartOfRound round = StartOfRound.Instance;
            RoundManager manager = RoundManager.Instance;

            // The host sets the Masked's rarity once, on every moon's enemy lists.
            if (Net.IsHost && round != null && !maskedBarred && round.levels != null)
            {
                // Set before the loop so the pass runs only once, even if something inside it
                // throws.
                maskedBarred = true;
                int set = 0;
                foreach (SelectableLevel level in round.levels)
                {
                    if (level == null)
                    {
                        continue;
                    }
                    // The same Masked entry can appear in the inside, outside and daytime lists,
                    // so all three are changed.
                    foreach (List<SpawnableEnemyWithRarity> list in new List<SpawnableEnemyWithRarity>[] { level.Enemies, level.OutsideEnemies, level.DaytimeEnemies })
                    {
                        if (list == null)
                        {
                            continue;
                        }
                        foreach (SpawnableEnemyWithRarity entry in list)
                        {
                            if (entry == null || entry.enemyType == null || entry.enemyType.enemyPrefab == null
                                || entry.enemyType.enemyPrefab.GetComponent<MaskedPlayerEnemy>() == null)
                            {
                                continue;
                            }
                            // Only entries that differ are changed and counted. Example: three
                            // moons already at the sheet value and two that are not give "2 moon
                            // list(s) set to …".
                            if (entry.rarity != Row.gameMaskedRarity)
                            {
                                entry.rarity = Row.gameMaskedRarity;
                                set++;
                            }
                        }
                    }
                }
                // Counts list entries changed, not moons, despite the wording.
                MaskedReport = set + " moon list(s) set to " + Row.gameMaskedRarity;
                Plugin.Log.LogInfo("Masked: " + MaskedReport + ".");
            }

            // From here on everything runs only on the host, and only while the ship is not in
            // orbit.
            if (!Net.IsHost || round == null || manager == null || round.inShipPhase)
            {
                return;
            }

            // Once per landing. Both rolls are made together so one of them failing
            // cannot hide the other one's number.
            if (!rolled && round.shipHasLanded && manager.insideAINodes != null && manager.insideAINodes.Length > 0)
            {
                rolled = true;
                string planet = round.currentLevel != null ? round.currentLevel.PlanetName ?? "" : "";
                bool gatedOff = false;
                // Each non-empty pipe-separated part of notMoons is matched as a case-insensitive
                // substring of the planet name. For example, a part "ri" bars any planet whose
                // name contains "ri" or "RI".
                foreach (string gate in Row.notMoons.Split('|'))
                {
                    if (gate.Length > 0 && planet.IndexOf(gate, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        gatedOff = true;
                    }
                }
                // Both rolls give 0–99, and a roll below the chance succeeds. A chance of 25
                // therefore succeeds on 25 of the 100 values.
                int dice = UnityEngine.Random.Range(0, 100);

                // A moon modifier that takes over their normal spawning is left to it.
                if (MoonMods.Blocks(m => m.normalScavs))
                {
                    Plan = OutsidePlan = "left to the moon modifier";
                    secondSent = true;
                    Plugin.Log.LogInfo("Space Scav: " + Plan);
                    return;
                }

                if (gatedOff)
                {
                    Plan = "never on " + planet;
                }
                int chance = SpawnRates.Chance(Row.chance, SpawnRates.SpaceScavs);
                int outsideChance = SpawnRates.Chance(Row.outsideChance, SpawnRates.ScavDrifters);

                if (!gatedOff)
                {
                    // Example: dice 30 against chance 25 means no group this landing. Dice 12 sets
                    // firstDue, and the group waits for the clock.
                    if (dice >= chance && !TestForce)
                    {
                        Plan = "rolled " + dice + " against " + chance + ": not this landing";
                    }
                    else
                    {
                        firstDue = true;
                        Plan = "rolled " + dice + " against " + chance + ": a group, not before " + Row.firstFrom + ":00";
                    }
                }
                Plugin.Log.LogInfo("Space Scav: " + Plan);

                int roll = UnityEngine.Random.Range(0, 100);
                if (gatedOff)
                {
                    OutsidePlan = "never on " + planet;
                }
                else if (roll >= outsideChance)
                {
                    OutsidePlan = "rolled " + roll + " against " + outsideChance + ": not this landing";
                }
                else
                {
                    // Drifters are not time-gated. They spawn at once, and the outcome text comes
                    // from Last, which the spawn method sets.
                    OutsidePlan = "rolled " + roll + " against " + outsideChance + ": " + Row.outsideMin + "-" + Row.outsideMax
                        + " drifters; " + (HostSpawnDrifters() ? "spawned, " + Last : Last);
                }
                Plugin.Log.LogInfo("Space Scav drifters: " + OutsidePlan);
            }

            // Once the ship is leaving, no new group spawns and no group is ticked.
            if (round.shipIsLeaving)
            {
                return;
            }
            float now = Time.time;

            // The first group waits until the clock reaches its hour.
            if (firstDue && TimeOfDay.Instance != null
                && TimeOfDay.Instance.normalizedTimeOfDay * 60f * TimeOfDay.Instance.numberOfHours + 360f >= Row.firstFrom * 60f)
            {
                firstDue = false;
                float fromDoors;
                Vector3 at = AwayFromDoors(manager, out fromDoors);

                // The count is rolled once, so the number the log says is the number
                // that spawned.
                int count = UnityEngine.Random.Range(Row.groupMin, Row.groupMax + 1);
                bool made = HostSpawnGroup(at, count);
                Plan += "; " + count + " came " + fromDoors.ToString("0") + " m from the nearest door, "
                    + (made ? "spawned" : Last);
                if (made)
                {
                    // HostSpawnGroup appends to groups only on success, so the last entry is the
                    // group just made.
                    insideGroup = groups[groups.Count - 1];
                }
                Plugin.Log.LogInfo("Space Scav: " + Plan);
            }

            // The second is waited for, and only for so long. A group that keeps
            // them alive keeps them: the timer starts when they are all down.
            if (insideGroup != null && !secondSent)
            {
                TimeOfDay clock = TimeOfDay.Instance;
                // A missing clock counts as 9999 minutes, which is past any hour the sheet can
                // give, so the second group is then cancelled.
                float minutes = clock != null ? clock.normalizedTimeOfDay * 60f * clock.numberOfHours + 360f : 9999f;
                if (deadAt < 0f)
                {
                    // The cutoff hour is checked before deaths. A group wiped out after
                    // respawnBeforeHour therefore brings no second group.
                    if (minutes >= Row.respawnBeforeHour * 60f)
                    {
                        secondSent = true;
                        SecondPlan = "first group outlived " + Row.respawnBeforeHour + ":00, none";
                    }
                    else if (insideGroup.AllDead)
                    {
                        deadAt = now;
                        // Example: 870 minutes prints as "14:30".
                        SecondPlan = "first group dead at " + ((int)(minutes / 60f)) + ":" + ((int)(minutes % 60f)).ToString("00") + ", another on its way";
                        Plugin.Log.LogInfo("Space Scav: " + SecondPlan);
                    }
                }
                else if (now - deadAt >= Row.respawnAfter)
                {
                    secondSent = true;

                    // Of a few tries, the farthest from every player wins, so it does
                    // not land in somebody's lap.
                    Vector3 at = DeepInside(manager);
                    float farthest = -1f;
                    for (int tries = 0; tries < 8; tries++)
                    {
                        Vector3 candidate = DeepInside(manager);
                        float nearest = float.MaxValue;
                        foreach (PlayerControllerB player in round.allPlayerScripts)
                        {
                            if (player != null && player.isPlayerControlled && !player.isPlayerDead)
                            {
                                nearest = Mathf.Min(nearest, Vector3.Distance(player.transform.position, candidate));
                            }
                        }
                        if (nearest > farthest)
                        {
                            farthest = nearest;
                            at = candidate;
                        }
                    }
                    int count = UnityEngine.Random.Range(Row.groupMin, Row.groupMax + 1);
                    // The log's distance comes from the same players that picked the site. It
                    // reads float.MaxValue when nobody was alive.
                    SecondPlan = HostSpawnGroup(at, count) ? count + " more, " + farthest.ToString("0") + " m from the nearest player" : "failed: " + Last;
                    Plugin.Log.LogInfo("Space Scav second group: " + SecondPlan);
                }
            }

            // A member is added to Members only after Dress has made its look, so this pass runs
            // every tick to pick up late arrivals.
            foreach (ScavGroup group in groups)
            {
                // Re-collecting from the id list lets a group pick up a member whose
                // look was dressed after the group was made.
                foreach (ulong id in group.Ids)
                {
                    ScavLook rebuilt;
                    if (looks.TryGetValue(id, out rebuilt) && rebuilt != null && !group.Members.Contains(rebuilt))
                    {
                        group.Add(rebuilt);
                    }
                }
            }
            foreach (ScavGroup group in groups)
            {
                // Each group's Tick is wrapped on its own, so an exception in one group is logged
                // and the others still run.
                try
                {
                    group.Tick(now);
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Space Scav group: " + error);
                }
            }
        }

        /// <summary>A node far enough from every inside door, picked at random among
        /// those, rather than always the same corner of the facility.</summary>
        private static Vector3 AwayFromDoors(RoundManager round, out float fromDoors)
        {
            // Only teleports that are not the building entrance count, meaning the doors on the
            // inside of the facility.
            List<Vector3> doors = new List<Vector3>();
            foreach (EntranceTeleport door in UnityEngine.Object.FindObjectsOfType<EntranceTeleport>())
            {
                if (door != null && !door.isEntranceToBuilding)
                {
                    doors.Add(door.transform.position);
                }
            }
            // Distance from a point to the closest such door. It returns float.MaxValue when the
            // list is empty, a case the early return below handles.
            Func<Vector3, float> nearest = delegate (Vector3 point)
            {
                float best = float.MaxValue;
                foreach (Vector3 door in doors)
                {
                    best = Mathf.Min(best, Vector3.Distance(point, door));
                }
                return best;
            };

            List<Vector3> nodes = new List<Vector3>();
            foreach (GameObject node in round.insideAINodes)
            {
                if (node != null)
                {
                    nodes.Add(node.transform.position);
                }
            }
            // With no inside door to measure from, DeepInside chooses the spot and the distance is
            // reported as -1.
            if (nodes.Count == 0 || doors.Count == 0)
            {
                Vector3 fallback = DeepInside(round);
                float distance = doors.Count > 0 ? nearest(fallback) : -1f;
                LastDoorDistance = distance;
                fromDoors = distance;
                return fallback;
            }
            // Example: nodes 10, 25 and 40 m from their nearest door with doorClear 30 leave only
            // the 40 m node. With doorClear 50 none qualifies, and the fallback below takes the 40
            // m node.
            List<Vector3> distant = nodes.FindAll(delegate (Vector3 node) { return nearest(node) >= Row.doorClear; });

            // When no node is clear of the doors, the one farthest from them is used.
            Vector3 at = distant.Count > 0
                ? distant[UnityEngine.Random.Range(0, distant.Count)]
                : nodes.OrderByDescending(nearest).First();
            fromDoors = LastDoorDistance = nearest(at);
            return at;
        }

        /// <summary>A random inside node more than 30 m from the main entrance, or any
        /// inside node when none is that far.</summary>
        private static Vector3 DeepInside(RoundManager round)
        {
            // Needs at least one non-null inside node, or the final index throws. Every caller
            // checks that the node array is not empty first.
            Vector3 entrance = RoundManager.FindMainEntrancePosition(false, false);
            List<Vector3> nodes = new List<Vector3>();
            foreach (GameObject node in round.insideAINodes)
            {
                if (node != null && Vector3.Distance(node.transform.position, entrance) > 30f)
                {
                    nodes.Add(node.transform.position);
                }
            }
            // When every node is within 30 m of the entrance, all non-null nodes are used instead.
            if (nodes.Count == 0)
            {
                foreach (GameObject node in round.insideAINodes)
                {
                    if (node != null)
                    {
                        nodes.Add(node.transform.position);
                    }
                }
            }
            return nodes[UnityEngine.Random.Range(0, nodes.Count)];
        }

        private static EnemyType MaskedType()
        {
            // Returns the first loaded EnemyType whose prefab carries a MaskedPlayerEnemy, or
            // null. Every spawn path refuses on null.
            foreach (EnemyType type in Resources.FindObjectsOfTypeAll<EnemyType>())
            {
                if (type != null && type.enemyPrefab != null && type.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>Far side of the facility: the node the players are nowhere
        /// near, of eight tried, so nobody is handed the fight by being next to it.</summary>
        public static Vector3 FarInside(RoundManager round)
        {
            // Best of eight DeepInside samples, each scored by its distance to the nearest living
            // player or to the nearest living Scav at double distance.
            StartOfRound level = StartOfRound.Instance;
            Vector3 best = DeepInside(round);
            float farthest = -1f;
            for (int tries = 0; tries < 8; tries++)
            {
                Vector3 candidate = DeepInside(round);
                float nearest = float.MaxValue;
                foreach (PlayerControllerB player in level.allPlayerScripts)
                {
                    if (player != null && player.isPlayerControlled && !player.isPlayerDead)
                    {
                        nearest = Mathf.Min(nearest, Vector3.Distance(player.transform.position, candidate));
                    }
                }
                // Scavs that are already there count against a site too, and twice
                // as hard.
                foreach (ScavLook look in looks.Values)
                {
                    if (look != null && look.Masked != null && !look.Masked.isEnemyDead)
                    {
                        // Example: a candidate 30 m from the nearest player and 10 m from a living
                        // Scav scores min(30, 20) = 20. A Scav lowers the score only when it is
                        // closer than half the player distance.
                        nearest = Mathf.Min(nearest, Vector3.Distance(look.Masked.transform.position, candidate) * 2f);
                    }
                }
                if (nearest > farthest)
                {
                    farthest = nearest;
                    best = candidate;
                }
            }
            return best;
        }

        /// <summary>A facility group, placed far from the players.</summary>
        public static bool HostSpawnGroupFar()
        {
            // Refuses before FarInside, which needs inside nodes to sample from.
            RoundManager round = RoundManager.Instance;
            if (round == null || round.insideAINodes == null || round.insideAINodes.Length == 0)
            {
                Last = "refused: no facility";
                return false;
            }
            // The group size comes from the same groupMin–groupMax range as the timed groups.
            return HostSpawnGroup(FarInside(round), UnityEngine.Random.Range(Row.groupMin, Row.groupMax + 1));
        }

        public static int GroupCount { get { return groups.Count; } }

        /// <summary>A boss group, placed far from the players.</summary>
        public static bool HostSpawnBossGroup()
        {
            RoundManager round = RoundManager.Instance;
            if (round == null || round.insideAINodes == null || round.insideAINodes.Length == 0)
            {
                Last = "refused: no facility";
                return false;
            }
            // Refuses with the same check before FarInside, then delegates to the position
            // overload.
            return HostSpawnBossGroup(FarInside(round));
        }

        public static bool HostSpawnBossGroup(Vector3 at)
        {
            try
            {
                RoundManager round = RoundManager.Instance;
                EnemyType type = MaskedType();
                // Refuses on clients or when no Masked type is loaded, and leaves the reason in
                // Last.
                if (!Net.IsHost || round == null || type == null)
                {
                    Last = "refused: no Masked to build them from";
                    return false;
                }

                // One group: the Boss, with the boss voice, and its followers.
                ScavGroup group = new ScavGroup();
                int groupId = nextGroup++;
                int voice = UnityEngine.Random.Range(0, Voices.Length);
                // The loop runs followers + 1 times. Index 0 is the boss with BossVoice at the
                // centre, and the rest are followers. Example: followers 3 gives four spawns.
                for (int i = 0; i <= BossRow.followers; i++)
                {
                    // Followers stand 1.4 m out, each turned 97° from the last (97°, 194°, 291°,
                    // …), so they do not stack. The boss stays on the centre point.
                    Vector3 spot = at + Quaternion.Euler(0f, i * 97f, 0f) * Vector3.forward * (i == 0 ? 0f : 1.4f);
                    UnityEngine.AI.NavMeshHit hit;
                    // Snaps to the nav mesh within 6 m. When nothing is found, the raw point is
                    // used.
                    if (UnityEngine.AI.NavMesh.SamplePosition(spot, out hit, 6f, -1))
                    {
                        spot = hit.position;
                    }
                    ulong made = HostSpawnOne(round, type, spot, UnityEngine.Random.Range(0f, 360f),
                        UnityEngine.Random.Range(0, Suits.Length), i == 0 ? BossVoice : (voice + i) % Voices.Length, groupId);
                    if (made != ulong.MaxValue)
                    {
                        group.Ids.Add(made);
                    }
                }
                // A spawn that fails is skipped. The group is kept if at least one member was
                // made.
                if (group.Ids.Count == 0)
                {
                    Last = "refused: the game did not spawn them";
                    return false;
                }
                groups.Add(group);
                BossesSpawned++;
                Last = "Scav Boss and " + (group.Ids.Count - 1) + " at " + at.ToString("0");
                return true;
            }
            catch (Exception error)
            {
                Last = "failed: " + error.Message;
                Plugin.Log.LogWarning("Scav Boss: " + error);
                return false;
            }
        }

        /// <summary>Every group turns on the given player.</summary>
        public static void AlertAll(PlayerControllerB by)
        {
            // A null player changes nothing and is not counted.
            if (by == null)
            {
                return;
            }
            foreach (ScavGroup group in groups)
            {
                group.Alarm(by);
            }
            // Counted once per call, even when there are no groups.
            BossAlerts++;
        }

        /// <summary>
        /// Spawns up to howMany outside groups and returns how many the game actually made.
        /// </summary>
        public static int HostSpawnDrifterGroups(int howMany)
        {
            RoundManager round = RoundManager.Instance;
            StartOfRound level = StartOfRound.Instance;
            int made = 0;
            if (round == null || level == null || round.outsideAINodes == null)
            {
                return 0;
            }
            // Each new group is put on the outside node farthest from the ship and
            // from every group already placed.
            Vector3 ship = level.elevatorTransform != null ? level.elevatorTransform.position : Vector3.zero;
            // Starts with only the ship, which is the origin when the elevator transform is
            // missing. Each pick joins the list, so later groups keep away from earlier ones.
            List<Vector3> metUp = new List<Vector3> { ship };
            for (int i = 0; i < howMany; i++)
            {
                Vector3 pick = ship;
                float bestScore = -1f;
                foreach (GameObject node in round.outsideAINodes)
                {
                    if (node == null)
                    {
                        continue;
                    }
                    float nearest = float.MaxValue;
                    foreach (Vector3 where in metUp)
                    {
                        nearest = Mathf.Min(nearest, Vector3.Distance(node.transform.position, where));
                    }
                    UnityEngine.AI.NavMeshHit hit;
                    // A node scores its distance to the nearest point in the list, and it is
                    // skipped unless the nav mesh lies within 4 m. The highest score wins.
                    if (nearest > bestScore && UnityEngine.AI.NavMesh.SamplePosition(node.transform.position, out hit, 4f, -1))
                    {
                        bestScore = nearest;
                        pick = hit.position;
                    }
                }
                // No usable node was found, and further tries would find none either.
                if (bestScore < 0f)
                {
                    break;
                }
                // Added before the spawn, so a failed group's spot is still avoided by the next
                // one.
                metUp.Add(pick);
                // Counted only when the game makes one.
                if (HostSpawnGroup(pick, UnityEngine.Random.Range(Row.outsideMin, Row.outsideMax + 1), true))
                {
                    made++;
                }
            }
            return made;
        }

        /// <summary>Other groups within range of what happened turn on the same player.</summary>
        public static void AlertNear(ScavGroup from, UnityEngine.Vector3 at, GameNetcodeStuff.PlayerControllerB by)
        {
            if (by == null)
            {
                return;
            }
            foreach (ScavGroup group in groups)
            {
                // The group the event came from is skipped. Every other group near the spot within
                // alliesRange is alarmed and adds to Alerted.
                if (!ReferenceEquals(group, from) && group.Near(at, Row.alliesRange))
                {
                    group.Alarm(by);
                    Alerted++;
                }
            }
        }

        /// <summary>Every group's minds on one line, for seeing them judge somebody not in the room.</summary>
        public static string GroupMinds(int player)
        {
            List<string> parts = new List<string>();
            foreach (ScavGroup group in groups)
            {
                // One word per group in spawn order, with a "D-" prefix for outside groups. An
                // empty string when there are no groups.
                parts.Add(group.Outside ? (group.TurnedOn(player) ? "D-hostile" : "D-calm")
                    : (group.TurnedOn(player) ? "hostile" : "calm"));
            }
            return string.Join(" ", parts.ToArray());
        }

        /// <summary>One outside group, on the reachable node farthest from the ship.</summary>
        public static bool HostSpawnDrifters()
        {
            RoundManager round = RoundManager.Instance;
            StartOfRound level = StartOfRound.Instance;
            if (round == null || level == null || round.outsideAINodes == null)
            {
                Last = "refused: no surface to put them on";
                return false;
            }
            Vector3 elevator = level.elevatorTransform != null ? level.elevatorTransform.position : Vector3.zero;
            Vector3 where = elevator;
            float far = -1f;
            // Chooses the outside node farthest from the elevator that has the nav mesh within 4
            // m, using the snapped position.
            foreach (GameObject node in round.outsideAINodes)
            {
                if (node == null)
                {
                    continue;
                }
                float distance = Vector3.Distance(node.transform.position, elevator);
                UnityEngine.AI.NavMeshHit hit;
                if (distance > far && UnityEngine.AI.NavMesh.SamplePosition(node.transform.position, out hit, 4f, -1))
                {
                    far = distance;
                    where = hit.position;
                }
            }
            // Every node was null or off the nav mesh.
            if (far < 0f)
            {
                Last = "refused: no surface to put them on";
                return false;
            }
            return HostSpawnGroup(where, UnityEngine.Random.Range(Row.outsideMin, Row.outsideMax + 1), true);
        }

        /// <summary>
        /// An inside group, which can have a gunner and is not peaceful.
        /// </summary>
        public static bool HostSpawnGroup(Vector3 at, int count)
        {
            return HostSpawnGroup(at, count, false);
        }

        public static bool HostSpawnGroup(Vector3 at, int count, bool drifters)
        {
            try
            {
                RoundManager round = RoundManager.Instance;
                EnemyType type = MaskedType();
                if (!Net.IsHost || round == null || type == null)
                {
                    Last = "refused: no Masked to build them from";
                    return false;
                }

                // Drifters start out peaceful and outside. An inside group large
                // enough gets one gunner, as its second member.
                ScavGroup group = new ScavGroup { Peaceful = drifters, Outside = drifters };
                int groupId = nextGroup++;
                // One random starting voice per group. Member i uses voice + i wrapped around, so
                // members next to each other sound different.
                int voice = UnityEngine.Random.Range(0, Voices.Length);
                for (int i = 0; i < count; i++)
                {
                    Vector3 spot = at + Quaternion.Euler(0f, i * 97f, 0f) * Vector3.forward * (i == 0 ? 0f : 1.4f);
                    UnityEngine.AI.NavMeshHit hit;
                    if (UnityEngine.AI.NavMesh.SamplePosition(spot, out hit, 6f, -1))
                    {
                        spot = hit.position;
                    }
                    int suit = UnityEngine.Random.Range(0, Suits.Length);
                    // Example: count 4 with gunnerFrom 3 gives member 1 a suit index raised by 5,
                    // counted in Gunners. A group of one never gets one, and drifters never do.
                    if (!drifters && count >= Row.gunnerFrom && i == 1)
                    {
                        suit += 5;
                        Gunners++;
                    }
                    ulong made = HostSpawnOne(round, type, spot, UnityEngine.Random.Range(0f, 360f), suit, (voice + i) % Voices.Length, groupId);
                    if (made != ulong.MaxValue)
                    {
                        group.Ids.Add(made);
                    }
                }
                // count 0 or spawns that all failed end here. nextGroup has still moved on.
                if (group.Ids.Count == 0)
                {
                    Last = "refused: the game did not spawn them";
                    return false;
                }
                groups.Add(group);
                Last = group.Ids.Count + " at " + at.ToString("0");
                return true;
            }
            catch (Exception error)
            {
                Last = "failed: " + error.Message;
                Plugin.Log.LogWarning("Space Scav: " + error);
                return false;
            }
        }

        /// <summary>
        /// Spawns one Masked through the game and announces it. Returns its network id, or
        /// ulong.MaxValue when there is no type or no spawned object.
        /// </summary>
        public static ulong HostSpawnOne(RoundManager round, EnemyType type, Vector3 at, float yaw, int suit, int voice, int group)
        {
            if (type == null)
            {
                type = MaskedType();
            }
            if (type == null)
            {
                return ulong.MaxValue;
            }
            NetworkObjectReference made = round.SpawnEnemyGameObject(at, yaw, -1, type);
            NetworkObject networkObject;
            if (!made.TryGet(out networkObject) || networkObject == null)
            {
                return ulong.MaxValue;
            }
            // Example: suit 3, voice 2, group 7 gives 3 + 20 + 700 = 723. Dress reads 723 % 10 = 3
            // and (723 / 10) % 10 = 2.
            int packed = suit + 10 * voice + 100 * group;
            Spawned++;
            // The id is cast to int to fit the message field. Mark then runs on the host too, so
            // the host dresses its own Scavs like everyone else.
            Net.Send(Net.Kind.ScavSpawn, (int)networkObject.NetworkObjectId, packed, 0f, default(Vector3), default(Vector3));
            Mark(networkObject.NetworkObjectId, packed);
            return networkObject.NetworkObjectId;
        }

        public static void Mark(ulong id, int packed)
        {
            // A repeated message for the same id starts no second Dress.
            if (ids.ContainsKey(id))
            {
                return;
            }
            ids[id] = packed;

            // The enemy object exists the moment the host has spawned it; this
            // machine may have its copy a frame later, so this waits for it.
            if (Rig.Instance != null)
            {
                // Without Rig the id is still marked, so Is returns true, but no look is ever
                // made.
                Rig.Instance.StartCoroutine(Dress(id, packed));
            }
        }

        private static IEnumerator Dress(ulong id, int packed)
        {
            // Polls up to 50 times at 0.1 s of real time, about five seconds, for the local copy
            // to appear.
            for (int tries = 0; tries < 50; tries++)
            {
                NetworkManager manager = NetworkManager.Singleton;
                NetworkObject networkObject = null;
                if (manager != null && manager.SpawnManager != null)
                {
                    manager.SpawnManager.SpawnedObjects.TryGetValue(id, out networkObject);
                }
                MaskedPlayerEnemy masked = networkObject != null
                    ? networkObject.GetComponent<MaskedPlayerEnemy>() : null;
                if (masked != null)
                {
                    // An object that already has a ScavLook is left alone, and looks is not
                    // updated for it.
                    if (masked.GetComponent<ScavLook>() == null)
                    {
                        ScavLook look = masked.gameObject.AddComponent<ScavLook>();
                        look.Begin(masked, packed % 10, (packed / 10) % 10);
                        looks[id] = look;
                        Dressed++;
                    }
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
            Plugin.Log.LogWarning("Space Scav: network object " + id + " never appeared on this machine.");
        }

        public static void HostSay(ScavLook who, int kind)
        {
            if (who == null || who.Masked == null)
            {
                return;
            }
            // One pick value travels with the kind, so every machine gets the same kind and the
            // same pick.
            int pick = UnityEngine.Random.Range(0, 1000);
            // Example: kind 2 and pick 457 are sent as 2457. Say splits that back into 2 and 457.
            Net.Send(Net.Kind.ScavSay, (int)who.Masked.NetworkObjectId, kind * 1000 + pick, 0f, default(Vector3), default(Vector3));
            who.Say(kind, pick);
        }

        public static void Say(ulong id, int packed)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null)
            {
                look.Say(packed / 1000, packed % 1000);
            }
        }

        public static void HostMode(ScavLook who, int mode)
        {
            // No message is sent when the mode is unchanged.
            if (who == null || who.Masked == null || who.Mode == mode)
            {
                return;
            }
            Net.Send(Net.Kind.ScavMode, (int)who.Masked.NetworkObjectId, mode, 0f, default(Vector3), default(Vector3));
            who.Mode = mode;
        }

        public static void Mode(ulong id, int mode)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null)
            {
                look.Mode = mode;
            }
        }

        public static void HostShot(ScavLook who, int victim, Vector3 from, Vector3 to)
        {
            // A gunner's damage is shotDamage times gunnerDamage. victim is a player client id, or
            // negative for a miss.
            float damage = who.Gunner ? Row.shotDamage * Row.gunnerDamage : Row.shotDamage;
            Net.Send(Net.Kind.ScavShot, (int)who.Masked.NetworkObjectId, victim, damage, from, to);
            Shot(who.Masked.NetworkObjectId, victim, damage, from, to);
        }

        public static string LastGunHeard = "none";

        public static void Shot(ulong id, int victim, float damage, Vector3 from, Vector3 to)
        {
            // Counted on every machine that runs this, for misses too.
            Shots++;
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null)
            {
                // A look that is not dressed yet skips the flash and counters, but the tracer and
                // sound below still play.
                look.Flash();
                look.ShotTimes.Add(Time.time);
                if (victim >= 0)
                {
                    look.Landed++;
                }
            }

            // Tracer and report follow the catalogue's gun for Scavs.
            ChromeCompany.Sheets.GunsRow catalogue = default(ChromeCompany.Sheets.GunsRow);
            ChromeCompany.Sheets.GunsRow also = default(ChromeCompany.Sheets.GunsRow);
            bool known = false, alsoKnown = false;
            // Looks up both sheet guns by id. If an id appears more than once, the last match
            // wins.
            foreach (ChromeCompany.Sheets.GunsRow gun in ChromeCompany.Sheets.Guns.All)
            {
                if (gun.id == Row.gun) { catalogue = gun; known = true; }
                if (gun.id == Row.gunAlso) { also = gun; alsoKnown = true; }
            }
            // gunAlso is the second gun, taken by half of them by id, the same
            // every landing.
            if (!alsoKnown || id % 2 == 0)
            {
                also = catalogue;
            }
            // If the main gun id is missing from the catalogue, there is no tracer, impact or
            // sound at all, but damage still applies.
            if (known)
            {
                if (catalogue.tracerTime > 0f)
                {
                    Fx.Tracer(from, to, catalogue.tracerWidth, catalogue.tracerTime);
                }
                Impacts.Along(from, to);

                if (look != null && look.Gunner && Row.gunnerSound != "-")
                {
                    // Gunners have a report of their own.
                    Acoustics.ShotAt(from, Row.gunnerSound, 80f, Row.gunVolume, true, 0f);
                }
                else
                {
                    // The second gun uses its own fire sound. The main gun uses gunSound unless
                    // that is "-", in which case it falls back to the catalogue sound.
                    Acoustics.ShotAt(from, also.id == catalogue.id && Row.gunSound != "-" ? Row.gunSound : also.sndFire,
                        80f, Row.gunVolume, true, also.bassCut);
                }

                LastGunHeard = also.id;
                // Which print is which matters, so the count is kept.
                if (also.id == catalogue.id) HeardFirst++; else HeardSecond++;
            }

            // Only the victim's own machine applies the damage.
            PlayerControllerB local = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // Misses, other players' machines and a dead local player stop here.
            if (victim < 0 || local == null || (int)local.playerClientId != victim || local.isPlayerDead)
            {
                return;
            }
            Hits++;
            // Damage is rounded to whole points, and the push points along the shot at strength 2.
            local.DamagePlayer(Mathf.RoundToInt(damage), true, true, CauseOfDeath.Gunshots, 0, false, (to - from).normalized * 2f);
        }

        public static void HostHold(ScavLook who, GrabbableObject item, Vector3 at)
        {
            // -1 means let go. Any other value is the item's network id cast to int.
            int itemId = item != null && item.NetworkObject != null ? (int)item.NetworkObjectId : -1;
            Net.Send(Net.Kind.ScavHold, (int)who.Masked.NetworkObjectId, itemId, 0f, at, default(Vector3));
            who.Hold(itemId, at);
            if (itemId >= 0)
            {
                Picked++;
                return;
            }
            Dropped++;
        }

        public static void Hold(ulong id, int itemId, Vector3 at)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null)
            {
                look.Hold(itemId, at);
            }
        }

        public static void HostProvoke(ScavLook look, PlayerControllerB by)
        {
            // Goes through the host's groups. On a client GroupOf finds nothing, so nothing
            // happens.
            ScavGroup group = GroupOf(look);
            if (group != null)
            {
                try
                {
                    group.Hurt(look, by);
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Space Scav provoked: " + error.Message);
                }
            }
        }

        public static void Zap(ulong id)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null)
            {
                // Reached on machines that received a zap message for a dressed Scav.
                look.BeginZap();
            }
        }

        private static ScavGroup GroupOf(ScavLook look)
        {
            // Linear search of the members gathered so far. It returns null for a look not yet
            // gathered in Tick.
            foreach (ScavGroup group in groups)
            {
                if (group.Members.Contains(look))
                {
                    return group;
                }
            }
            return null;
        }

        // A Scav only walks to its destination and syncs its position; the
        // Masked's own thinking is skipped.
        [HarmonyPatch(typeof(MaskedPlayerEnemy), "DoAIInterval")]
        private static class ThinkPatch
        {
            /// <summary>
            /// Returning false skips the Masked's own interval. Other Masked run it as usual.
            /// </summary>
            private static bool Prefix(MaskedPlayerEnemy __instance)
            {
                if (!Is(__instance))
                {
                    return true;
                }
                // Dead or animating Scavs skip even the position sync.
                if (__instance.inSpecialAnimation || __instance.isEnemyDead)
                {
                    return false;
                }
                if (__instance.moveTowardsDestination && __instance.agent != null
                    && __instance.agent.enabled && __instance.agent.isOnNavMesh)
                {
                    // Moves the agent only when movement is wanted and the agent is enabled and on
                    // the nav mesh.
                    __instance.agent.SetDestination(__instance.destination);
                }
                __instance.SyncPositionToClients();
                return false;
            }
        }

        // Touching a Scav does not kill the player the way the Masked's touch does.
        // High priority, so it runs first on this method.
        [HarmonyPatch(typeof(MaskedPlayerEnemy), "OnCollideWithPlayer")]
        [HarmonyPriority(Priority.First)]
        private static class TouchPatch
        {
            private static bool Prefix(MaskedPlayerEnemy __instance)
            {
                // True lets the original run, which only happens for enemies that are not Scavs.
                return !Is(__instance);
            }
        }

        [HarmonyPatch(typeof(MaskedPlayerEnemy), "LookAtFocusedPosition")]
        private static class LookPatch
        {
            private static bool Prefix(MaskedPlayerEnemy __instance)
            {
                if (!Is(__instance))
                {
                    return true;
                }
                // The Masked's own head tilt is reset; the head is turned elsewhere.
                if (__instance.headTiltTarget != null)
                {
                    // Zeroing the local angles each call keeps the head tilt from building up.
                    __instance.headTiltTarget.localEulerAngles = Vector3.zero;
                }
                return false;
            }
        }

        [HarmonyPatch(typeof(MaskedPlayerEnemy), "LookAndRunRandomly")]
        private static class RandomRunPatch
        {
            private static bool Prefix(MaskedPlayerEnemy __instance)
            {
                // Scavs never get the Masked's random look-and-run behaviour.
                return !Is(__instance);
            }
        }

        public static int Alerted;

        [HarmonyPatch(typeof(RadMechAI), "SetExplosion")]
        private static class BirdBlastPatch
        {
            /// <summary>
            /// The flag is up only while SetExplosion runs. Hits it causes inside that call see it,
            /// and hits at any other time do not.
            /// </summary>
            private static void Prefix() { birdBlast = true; }
            /// <summary>
            /// A finalizer runs even when the method throws, so the flag is always cleared.
            /// Returning the exception unchanged lets it propagate.
            /// </summary>
            private static Exception Finalizer(Exception __exception) { birdBlast = false; return __exception; }
        }

        private static bool birdBlast;

        public static int BirdKills;

        // While an Old Bird's explosion is being applied, a hit on a Scav is made
        // lethal, unless its group (or, without one, its being inside) says otherwise.
        [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.HitEnemyOnLocalClient))]
        private static class BirdOneShotPatch
        {
            /// <summary>
            /// Changes force before the hit is applied. It does nothing outside an Old Bird blast,
            /// when the sheet option is off, or for enemies that are not Masked or already dead.
            /// </summary>
            private static void Prefix(EnemyAI __instance, ref int force)
            {
                if (!birdBlast || !Row.oldBirdOneShot || !(__instance is MaskedPlayerEnemy) || __instance.isEnemyDead)
                {
                    return;
                }
                ScavLook look = LookOf(__instance);
                if (look == null)
                {
                    return;
                }
                ScavGroup group = GroupOf(look);
                // A known group makes the hit lethal only while it is peaceful. Without a group,
                // as on a client, the hit is lethal only while the Scav is outside.
                if (group != null ? !group.Peaceful : !__instance.isOutside)
                {
                    return;
                }
                // Example: 4 HP and force 1 become force 5, so the hit kills.
                force = Mathf.Max(force, __instance.enemyHP + 1);
                BirdKills++;
            }
        }

        public static int Shifts;

        /// <summary>What a flinch changes and how to put it back. HarmonyLib only
        /// hands a postfix the original's parameters, so this is what the two share.</summary>
        private class Flinch
        {
            /// <summary>
            /// Spare is true when this hit falls inside the flinch rest and its effects are undone
            /// in the postfix.
            /// </summary>
            public bool Spare;
            public float Stun;
            public float Stamina;
            public bool Running;
            public bool Randomly;
        }

        // A hit stuns the enemy. Within the flinch rest after the last flinch, the
        // stun, the hit animation and any running the hit started are put back
        // afterwards.
        [HarmonyPatch(typeof(MaskedPlayerEnemy), nameof(EnemyAI.HitEnemy))]
        private static class HurtPatch
        {
            /// <summary>
            /// Records the state the hit is about to change, decides whether this hit flinches,
            /// stamps the player hit time and, on the host, tells the group.
            /// </summary>
            private static void Prefix(MaskedPlayerEnemy __instance, PlayerControllerB playerWhoHit, out Flinch __state)
            {
                __state = null;
                ScavLook look = LookOf(__instance);
                if (look == null || __instance.isEnemyDead)
                {
                    return;
                }
                __state = new Flinch();
                try
                {
                    // Example: flinchRest 2 and a last flinch at 10.0 s. A hit at 11.5 s is
                    // spared, and a hit at 12.1 s flinches and becomes the new FlinchAt. Spared
                    // hits leave FlinchAt unchanged.
                    __state.Spare = Row.flinchRest > 0f && Time.time - look.FlinchAt < Row.flinchRest;
                    if (!__state.Spare)
                    {
                        look.FlinchAt = Time.time;
                    }

                    // running, runningRandomly and staminaTimer are read by name through
                    // reflection.
                    Traverse body = Traverse.Create(__instance);
                    __state.Stun = __instance.stunNormalizedTimer;
                    __state.Running = body.Field("running").GetValue<bool>();
                    __state.Randomly = body.Field("runningRandomly").GetValue<bool>();
                    __state.Stamina = body.Field("staminaTimer").GetValue<float>();
                }
                catch (Exception)
                {
                    // If the fields cannot be read, the hit counts as a full flinch and nothing is
                    // put back.
                    __state.Spare = false;
                }

                // A hit by a player is remembered for the bounty.
                if (playerWhoHit != null)
                {
                    look.PlayerHitAt = Time.time;
                }

                // The group reacts on the host only.
                if (!Net.IsHost)
                {
                    return;
                }
                ScavGroup group = GroupOf(look);
                if (group != null)
                {
                    try
                    {
                        // The third argument is whether this hit flinches.
                        group.Hurt(look, playerWhoHit, !__state.Spare);
                    }
                    catch (Exception error)
                    {
                        Plugin.Log.LogWarning("Space Scav hurt: " + error.Message);
                    }
                }
            }

            private static void Postfix(MaskedPlayerEnemy __instance, Flinch __state)
            {
                try
                {
                    // Null for hits on enemies that are not Scavs or are already dead, which the
                    // prefix leaves alone.
                    if (__state == null)
                    {
                        return;
                    }
                    if (!__state.Spare)
                    {
                        Flinches++;
                        return;
                    }
                    if (__instance.isEnemyDead)
                    {
                        return;
                    }
                    FlinchesSpared++;
                    // Puts back the stun timer from before the hit and clears the hit trigger, so
                    // a spared hit causes neither.
                    __instance.stunNormalizedTimer = __state.Stun;
                    if (__instance.creatureAnimator != null)
                    {
                        __instance.creatureAnimator.ResetTrigger("HitEnemy");
                    }

                    Traverse body = Traverse.Create(__instance);
                    // Only running that this hit started is undone. A Scav that was already
                    // running keeps running.
                    if (!__state.Running && body.Field("running").GetValue<bool>())
                    {
                        body.Field("running").SetValue(false);
                        body.Field("runningRandomly").SetValue(__state.Randomly);
                        body.Field("staminaTimer").SetValue(__state.Stamina);
                        if (__instance.creatureAnimator != null)
                        {
                            __instance.creatureAnimator.SetBool("Running", false);
                        }
                        if (Net.IsHost)
                        {
                            try
                            {
                                // The host also tells the game's own network sync. A failure there
                                // is ignored, since the local state is already restored.
                                body.Method("SetRunningServerRpc", new object[] { false }).GetValue();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Space Scav flinch: " + error.Message);
                }
            }
        }

        public static int AvoidanceOff, Flinches, FlinchesSpared;

        // Killed twice in one life is two drops; once is the promised one.
        private static readonly HashSet<ulong> bossDropped = new HashSet<ulong>();

        [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.KillEnemy))]
        private static class DeathPatch
        {
            private static void Postfix(EnemyAI __instance)
            {
                // Runs after every enemy death but acts only on dressed Scavs.
                ScavLook look = LookOf(__instance);
                if (look == null)
                {
                    return;
                }
                if (look.Boss)
                {
                    // The death cry plays on every machine. The drop and item handling below are
                    // for the host only.
                    look.DeathCry();
                }
                if (!Net.IsHost)
                {
                    return;
                }
                // A Scav Boss may drop a compressor where it fell.
                if (look.Boss && bossDropped.Add(__instance.NetworkObjectId)
                    && UnityEngine.Random.Range(0, 100) < BossRow.dropChance)
                {
                    try
                    {
                        // The compressor appears 0.4 m above the body, and only a successful drop
                        // is counted.
                        if (Compressor.HostDrop(__instance.transform.position + Vector3.up * 0.4f, false))
                        {
                            BossDrops++;
                        }
                    }
                    catch (Exception error)
                    {
                        Plugin.Log.LogWarning("Scav Boss compressor: " + error.Message);
                    }
                }
                if (look.Held == null)
                {
                    return;
                }

                // A carried item is dropped onto the floor under it.
                HostHold(look, null, ScavGroup.FloorUnder(look.Held.transform.position, look.Held));
            }
        }
    }
}
