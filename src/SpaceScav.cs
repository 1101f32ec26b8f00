/*
 * Turns the game's Masked enemies into grouped, dressed and voiced scavengers that the host plans,
 * spawns and drives. The host's Tick rolls the landing's plans once, queues spawns through Later,
 * and SpawnDue drains that queue one enemy at a time. HostSpawnOne packs suit, voice and group
 * into one int, sends it to clients and calls Mark, whose Dress coroutine waits for the network
 * object and attaches a ScavLook. Each Host* method sends a network message and then applies the
 * effect locally, and the matching plain method (Say, Mode, Shot, Hold, Zap) applies a received
 * one by network id. Harmony patches bypass parts of the Masked AI for marked enemies, and Forget
 * clears the per-landing state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    static class SpaceScav
    {
        /// <summary>
        /// Maps a network object id to its packed suit/voice/group value. Is() checks this map, so
        /// an enemy counts as a scav as soon as Mark runs, before Dress has added its look.
        /// </summary>
        static readonly Dictionary<ulong, int> ids = new Dictionary<ulong, int>();
        /// <summary>
        /// Filled by Dress once the ScavLook component exists, so it can lag behind ids. LookOf and
        /// the message handlers read it.
        /// </summary>
        static readonly Dictionary<ulong, ScavLook> looks = new Dictionary<ulong, ScavLook>();
        /// <summary>
        /// Every group made since the last Forget; Tick updates each one and GroupOf searches their
        /// members.
        /// </summary>
        static readonly List<ScavGroup> groups = new List<ScavGroup>();
        /// <summary>
        /// Clip lists keyed "&lt;voice&gt;_&lt;kind&gt;" for regular voices and "boss_&lt;kind&gt;"
        /// for the boss, filled by Preload.
        /// </summary>
        static readonly Dictionary<string, List<AudioClip>> lines = new Dictionary<string, List<AudioClip>>();
        /// <summary>
        /// Group ids start at 1 and rise by one per group; Forget does not reset this.
        /// </summary>
        static int nextGroup = 1;
        /// <summary>
        /// rolled limits the landing roll to once per landing and is cleared by Forget;
        /// maskedBarred limits the Masked rarity rewrite, and Forget leaves it set.
        /// </summary>
        static bool rolled, maskedBarred;

        /// <summary>
        /// One queued spawn request, carrying everything HostSpawnOne needs plus the group that
        /// should receive the new id.
        /// </summary>
        class Due { public ScavGroup Group; public EnemyType Type; public Vector3 At; public float Yaw; public int Suit, Voice, GroupId; }

        /// <summary>
        /// Running tallies raised by the methods below; Forget does not reset them.
        /// </summary>
        public static int Spawned, Dressed, Shots, Hits, Said, Picked, Dropped, Warned, CoilsOff;
        /// <summary>
        /// The group spawned by the first timed inside spawn, watched to decide on a second group.
        /// </summary>
        static ScavGroup insideGroup;
        static bool secondSent;
        /// <summary>
        /// -1 means the first inside group has not yet been seen fully dead; otherwise it holds the
        /// Time.time when it was.
        /// </summary>
        static float deadAt = -1f;

        /// <summary>
        /// Idle through Hurt index Kinds. Lines clamps kind to 0..3, so StruckLine (4) reads the
        /// hurt clips.
        /// </summary>
        public const int Idle = 0, Warn = 1, Combat = 2, Hurt = 3, StruckLine = 4;
        public static int Struck;
        /// <summary>
        /// Voices are packed as one decimal digit, and 9 is read by Lines as the boss voice.
        /// </summary>
        public const int BossVoice = 9;
        public static int BossesSpawned;
        public static int BossAlerts;
        public static int Alerted;
        public static int Shifts;
        /// <summary>
        /// The order matches the Idle, Warn, Combat and Hurt constants.
        /// </summary>
        static readonly string[] Kinds = { "idle", "warn", "combat", "hurt" };
        /// <summary>
        /// Set when the landing roll succeeds and cleared once the timed inside group is attempted.
        /// </summary>
        static bool firstDue;
        /// <summary>
        /// When set, the inside roll counts as a success whatever the draw.
        /// </summary>
        public static bool TestForce;
        public static string MaskedReport = "not done";
        public static string Plan = "not rolled";
        public static string OutsidePlan = "not rolled";
        public static string SecondPlan = "none";
        public static float LastDoorDistance;
        public static int Gunners;
        public static string Last = "none";
        /// <summary>
        /// An unscaled-time gate, so spawn pacing ignores time scale.
        /// </summary>
        static float nextDueAt;
        static readonly Queue<Due> due = new Queue<Due>();
        public static int Queued;
        public static int Crossings;

        /// <summary>
        /// Cached on first use by HostTeleport so the reflection lookup happens once.
        /// </summary>
        static MethodInfo teleportSync;
        public static int LeftHands;
        public static float LeftGapWorst, LeftGapSum;
        public static int HeardFirst, HeardSecond;
        public static string LastGunHeard = "none";
        /// <summary>
        /// True only while RadMechAI.SetExplosion runs, letting BirdOneShotPatch tell explosion
        /// damage apart from other hits.
        /// </summary>
        static bool birdBlast;
        public static int BirdKills;
        /// <summary>
        /// These three sets keep the boss drop, the weapon-drop roll and the kill credit to at most
        /// one per network id, even if KillEnemy runs more than once for an enemy.
        /// </summary>
        static readonly HashSet<ulong> bossDropped = new HashSet<ulong>();
        static readonly HashSet<ulong> weaponRolled = new HashSet<ulong>();
        static readonly HashSet<ulong> countedKills = new HashSet<ulong>();

        public static int Flinches, FlinchesSpared, AvoidanceOff, BossDrops;

        [HarmonyPatch(typeof(MaskedPlayerEnemy), "DoAIInterval")]
        static class ThinkPatch
        {
            /// <summary>
            /// Returning false skips the game's AI interval for scavs, so the agent only keeps
            /// heading to the destination already set on the enemy, and its position is synced to
            /// clients.
            /// </summary>
            static bool Prefix(MaskedPlayerEnemy __instance)
            {
                if (!Is(__instance)) return true;
                // Dead or mid-animation scavs neither move nor sync.
                if (__instance.inSpecialAnimation || __instance.isEnemyDead) return false;
                // SetDestination is called only on an enabled agent placed on a NavMesh; Unity
                // reports an error for an agent that is not on one.
                if (__instance.moveTowardsDestination && __instance.agent != null && __instance.agent.enabled && __instance.agent.isOnNavMesh)
                    __instance.agent.SetDestination(__instance.destination);
                __instance.SyncPositionToClients();
                return false;
            }
        }

        [HarmonyPatch(typeof(MaskedPlayerEnemy), "OnCollideWithPlayer")]
        [HarmonyPriority(Priority.First)]
        static class TouchPatch
        {
            /// <summary>
            /// The first Harmony priority places this ahead of other prefixes on the same method.
            /// For a scav it returns false, so the game's touch handling is skipped.
            /// </summary>
            static bool Prefix(MaskedPlayerEnemy __instance) { return !Is(__instance); }
        }

        [HarmonyPatch(typeof(MaskedPlayerEnemy), "LookAtFocusedPosition")]
        static class LookPatch
        {
            /// <summary>
            /// Zeroes the head tilt and skips the game's look-at code, so a scav's head stays
            /// facing forward.
            /// </summary>
            static bool Prefix(MaskedPlayerEnemy __instance)
            {
                if (!Is(__instance)) return true;
                if (__instance.headTiltTarget != null) __instance.headTiltTarget.localEulerAngles = Vector3.zero;
                return false;
            }
        }

        [HarmonyPatch(typeof(MaskedPlayerEnemy), "LookAndRunRandomly")]
        static class RandomRunPatch
        {
            /// <summary>
            /// Scavs never take the game's random look-and-run behaviour.
            /// </summary>
            static bool Prefix(MaskedPlayerEnemy __instance) { return !Is(__instance); }
        }

        [HarmonyPatch(typeof(RadMechAI), "SetExplosion")]
        static class BirdBlastPatch
        {
            /// <summary>
            /// Raises the flag before the explosion applies its hits.
            /// </summary>
            static void Prefix() { birdBlast = true; }
            /// <summary>
            /// A finalizer runs even when SetExplosion throws, so the flag can never stay set.
            /// Returning the exception unchanged lets it propagate as before.
            /// </summary>
            static Exception Finalizer(Exception __exception) { birdBlast = false; return __exception; }
        }

        [HarmonyPatch(typeof(EnemyAI), "HitEnemyOnLocalClient")]
        static class BirdOneShotPatch
        {
            /// <summary>
            /// Raises the hit force so an Old Bird explosion kills the scav outright, but only when
            /// the row option is on.
            /// </summary>
            static void Prefix(EnemyAI __instance, ref int force)
            {
                if (!birdBlast || !Row.oldBirdOneShot || !(__instance is MaskedPlayerEnemy) || __instance.isEnemyDead) return;
                ScavLook look = LookOf(__instance);
                if (look == null) return;
                ScavGroup g = GroupOf(look);
                // A hostile group is spared by the blast, so only peaceful grouped scavs are
                // one-shot. A scav without a group counts only while it is outside.
                if (g != null ? !g.Peaceful : !__instance.isOutside) return;
                // With enemyHP 4 and force 1, force becomes 5, which is more than the remaining
                // health.
                force = Mathf.Max(force, __instance.enemyHP + 1);
                BirdKills++;
            }
        }

        [HarmonyPatch(typeof(MaskedPlayerEnemy), "HitEnemy")]
        static class HurtPatch
        {
            /// <summary>
            /// Captures the scav's stun timer, running flags and stamina before the game reacts to
            /// the hit, so Postfix can undo that reaction. A hit is spared when flinchRest is
            /// positive and the last real flinch was within it: with flinchRest 2, FlinchAt 10 and
            /// a hit at 11, the hit is spared; a hit at 12.5 flinches and moves FlinchAt to 12.5.
            /// </summary>
            static void Prefix(MaskedPlayerEnemy __instance, PlayerControllerB playerWhoHit, out Flinch __state)
            {
                __state = null;
                ScavLook who = LookOf(__instance);
                if (who == null || __instance.isEnemyDead) return;
                __state = new Flinch();
                try
                {
                    __state.Spare = Row.flinchRest > 0f && Time.time - who.FlinchAt < Row.flinchRest;
                    // Spared hits leave FlinchAt alone, so a rapid stream of hits cannot keep
                    // pushing the window forward.
                    if (!__state.Spare) who.FlinchAt = Time.time;
                    Traverse t = Traverse.Create(__instance);
                    __state.Stun = __instance.stunNormalizedTimer;
                    __state.Running = t.Field("running").GetValue<bool>();
                    __state.Randomly = t.Field("runningRandomly").GetValue<bool>();
                    __state.Stamina = t.Field("staminaTimer").GetValue<float>();
                }
                catch (Exception) { __state.Spare = false; }
                // Recorded on every machine before the host check; BountyType and kill credit both
                // rely on this time and player.
                if (playerWhoHit != null) { who.PlayerHitAt = Time.time; who.PlayerWhoHit = playerWhoHit; }
                if (!Net.IsHost) return;
                ScavGroup g = GroupOf(who);
                if (g != null)
                {
                    // The third argument tells the group whether this hit was a real flinch.
                    try { g.Hurt(who, playerWhoHit, !__state.Spare); }
                    catch (Exception e) { Plugin.Log.LogWarning("Space Scav hurt: " + e.Message); }
                }
            }

            /// <summary>
            /// On a spared hit, puts back the stun timer, clears the queued hit animation trigger,
            /// and reverts running if the hit made an idle scav start running. The host also sends
            /// the running change to clients.
            /// </summary>
            static void Postfix(MaskedPlayerEnemy __instance, Flinch __state)
            {
                try
                {
                    if (__state == null) return;
                    // A real flinch keeps the game's full reaction.
                    if (!__state.Spare) { Flinches++; return; }
                    // Nothing is undone on a hit that killed the scav.
                    if (__instance.isEnemyDead) return;
                    FlinchesSpared++;
                    __instance.stunNormalizedTimer = __state.Stun;
                    if (__instance.creatureAnimator != null) __instance.creatureAnimator.ResetTrigger("HitEnemy");
                    Traverse t = Traverse.Create(__instance);
                    // Running is reverted only when the hit started it; a scav that was already
                    // running keeps running.
                    if (!__state.Running && t.Field("running").GetValue<bool>())
                    {
                        t.Field("running").SetValue(false);
                        t.Field("runningRandomly").SetValue(__state.Randomly);
                        t.Field("staminaTimer").SetValue(__state.Stamina);
                        if (__instance.creatureAnimator != null) __instance.creatureAnimator.SetBool("Running", false);
                        if (Net.IsHost) { try { t.Method("SetRunningServerRpc", false).GetValue(); } catch (Exception) { } }
                    }
                }
                catch (Exception e) { Plugin.Log.LogWarning("Space Scav flinch: " + e.Message); }
            }

            class Flinch { public bool Spare; public float Stun, Stamina; public bool Running, Randomly; }
        }

        [HarmonyPatch(typeof(EnemyAI), "KillEnemy")]
        static class DeathPatch
        {
            /// <summary>
            /// Every machine plays the boss death cry. Only the host goes on to count kills, roll
            /// the boss and weapon drops, and drop whatever the scav held.
            /// </summary>
            static void Postfix(EnemyAI __instance)
            {
                ScavLook look = LookOf(__instance);
                if (look == null) return;
                if (look.Boss) look.DeathCry();
                if (!Net.IsHost) return;
                ChromeCompany.Sheets.ModifiersRow current;
                // A kill is credited only under a moon modifier with huntAfterKills above zero,
                // and only when a player hit the scav within the last 6 seconds. countedKills
                // allows one credit per enemy.
                if (MoonMods.Current(out current) && current.huntAfterKills > 0 && look.PlayerWhoHit != null
                    && Time.time - look.PlayerHitAt < 6f && countedKills.Add(__instance.NetworkObjectId))
                {
                    int player = (int)look.PlayerWhoHit.playerClientId;
                    int n; kills.TryGetValue(player, out n); kills[player] = ++n;
                    // Uses equality, so only the kill that reaches the threshold raises the alarm;
                    // with huntAfterKills 3, the third credited kill triggers it and later kills
                    // do not.
                    if (n == current.huntAfterKills && !hunted.Contains(player))
                    {
                        Plugin.Log.LogInfo("Space Scav: player " + player + " has killed " + n + " scavs; every scav turns on them.");
                        AlertAll(look.PlayerWhoHit);
                    }
                }
                // A percentage roll: Range(0,100) returns 0..99, so a dropChance of 25 drops on 25
                // of the 100 values.
                if (look.Boss && bossDropped.Add(__instance.NetworkObjectId)
                    && UnityEngine.Random.Range(0, 100) < BossRow.dropChance)
                {
                    // The drop point is raised 0.4 m above the body.
                    try { if (Compressor.HostDrop(__instance.transform.position + Vector3.up * 0.4f, false)) BossDrops++; }
                    catch (Exception e) { Plugin.Log.LogWarning("Scav Boss compressor: " + e.Message); }
                }
                // Ordinary scavs that are not Netrunners get one weapon-drop roll each; bosses get
                // the compressor roll above instead.
                if (!look.Boss && !Netrunner.Is(__instance) && weaponRolled.Add(__instance.NetworkObjectId))
                {
                    try { WeaponDrops.HostScavDrop(__instance.transform.position); }
                    catch (Exception e) { Plugin.Log.LogWarning("Scav weapon drop: " + e.Message); }
                }
                if (look.Held == null) return;
                // A held item is released onto the floor under it.
                HostHold(look, null, ScavGroup.FloorUnder(look.Held.transform.position, look.Held));
            }
        }

        public static ScavsRow Row { get { return Scavs.SpaceScav; } }
        /// <summary>
        /// Pipe-separated lists are split again on every access, so each call returns a fresh
        /// array.
        /// </summary>
        public static string[] Voices { get { return Row.voices.Split('|'); } }
        public static string[] Suits { get { return Row.suits.Split('|'); } }

        public static bool Is(EnemyAI enemy)
        {
            // The empty-map check returns early when no scavs exist, and the NetworkObject null
            // check comes before NetworkObjectId is read.
            return enemy != null && ids.Count > 0 && enemy.NetworkObject != null && ids.ContainsKey(enemy.NetworkObjectId);
        }

        public static ScavLook LookOf(EnemyAI enemy)
        {
            if (enemy == null || enemy.NetworkObject == null) return null;
            ScavLook look;
            return looks.TryGetValue(enemy.NetworkObjectId, out look) ? look : null;
        }

        /// <summary>
        /// Uses the same 6-second recent-hit window as kill credit. Enemies that are not scavs, or
        /// were not recently hit by a player, give "-".
        /// </summary>
        public static string BountyType(EnemyAI enemy)
        {
            ScavLook look = LookOf(enemy);
            if (look == null || Time.time - look.PlayerHitAt >= 6f) return "-";
            if (!look.Boss) return "SpaceScav";
            return "ScavBoss";
        }

        /// <summary>
        /// A coroutine that loads each regular voice's four kinds and the boss's five kinds, one
        /// load at a time. Each list is registered before it is filled, so a voice with no files
        /// still has an empty entry; the log line appears only if at least one clip loaded.
        /// </summary>
        public static IEnumerator Preload()
        {
            foreach (string voice in Voices)
                foreach (string kind in Kinds)
                {
                    List<AudioClip> clips = new List<AudioClip>();
                    lines[voice + "_" + kind] = clips;
                    yield return Content.LoadVoice("voice_scav_" + voice + "_" + kind, clips);
                }
            foreach (string kind in new[] { "idle", "warn", "combat", "hurt", "death" })
            {
                List<AudioClip> clips = new List<AudioClip>();
                lines["boss_" + kind] = clips;
                yield return Content.LoadVoice(BossRow.voice + "_" + kind, clips);
            }
            int total = 0;
            foreach (List<AudioClip> c in lines.Values) total += c.Count;
            if (total > 0) Plugin.Log.LogInfo("Space Scav: " + total + " voice line(s) read.");
        }

        public static ScavbossRow BossRow { get { return Scavboss.Boss; } }

        /// <summary>
        /// Returns the clip list for a voice and kind, or null when no list is registered. Both
        /// indexes are clamped, so with three voices, voice 7 reads the third voice. Boss lookups
        /// also go through Kinds, so the boss death clips are only reachable through
        /// BossDeathLines.
        /// </summary>
        public static List<AudioClip> Lines(int voice, int kind)
        {
            if (voice == BossVoice)
            {
                List<AudioClip> boss;
                return lines.TryGetValue("boss_" + Kinds[Mathf.Clamp(kind, 0, Kinds.Length - 1)], out boss) ? boss : null;
            }
            string[] v = Voices;
            List<AudioClip> line;
            return lines.TryGetValue(v[Mathf.Clamp(voice, 0, v.Length - 1)] + "_"
                + Kinds[Mathf.Clamp(kind, 0, Kinds.Length - 1)], out line) ? line : null;
        }

        public static List<AudioClip> BossDeathLines
        {
            get { List<AudioClip> l; return lines.TryGetValue("boss_death", out l) ? l : null; }
        }

        /// <summary>
        /// Clears the per-landing plans, queue, groups, looks and hunt state. The tallies,
        /// nextGroup and the once-per-enemy sets are kept.
        /// </summary>
        public static void Forget()
        {
            due.Clear();
            hunted.Clear(); kills.Clear(); ids.Clear(); looks.Clear(); groups.Clear();
            rolled = false; firstDue = false;
            Plan = "not rolled"; OutsidePlan = "not rolled"; SecondPlan = "none";
            insideGroup = null; secondSent = false; deadAt = -1f;
        }

        /// <summary>
        /// Returns a new list, so callers can iterate it while looks changes. Destroyed Unity
        /// objects compare equal to null and are skipped.
        /// </summary>
        public static List<ScavLook> AllLooks
        {
            get
            {
                List<ScavLook> all = new List<ScavLook>();
                foreach (ScavLook look in looks.Values) if (look != null) all.Add(look);
                return all;
            }
        }
        public static string GroupInfo
        {
            get
            {
                List<string> parts = new List<string>();
                foreach (ScavGroup g in groups) parts.Add(g.Info);
                return parts.Count == 0 ? "no group" : string.Join(" / ", parts.ToArray());
            }
        }

        /// <summary>
        /// Host-side round logic: a one-time Masked rarity rewrite, spawning one queued scav, a
        /// once-per-landing roll, the timed first group, the second-group logic, attaching dressed
        /// looks to their groups, and ticking each group. Hitch.Mark times each stage.
        /// </summary>
        public static void Tick()
        {
            StartOfRound round = StartOfRound.Instance;
            RoundManager manager = RoundManager.Instance;
            long clock;

            // Runs when the host first has the level list. Every Masked entry in each moon's
            // inside, outside and daytime lists gets the row's rarity, and entriesSet counts only
            // entries it changed.
            if (Net.IsHost && round != null && !maskedBarred && round.levels != null)
            {
                maskedBarred = true;
                int entriesSet = 0;
                foreach (SelectableLevel level in round.levels)
                {
                    if (level == null) continue;
                    foreach (List<SpawnableEnemyWithRarity> list in new[] { level.Enemies, level.OutsideEnemies, level.DaytimeEnemies })
                    {
                        if (list == null) continue;
                        foreach (SpawnableEnemyWithRarity e in list)
                        {
                            if (e == null || e.enemyType == null || e.enemyType.enemyPrefab == null) continue;
                            // A Masked entry is recognised by the MaskedPlayerEnemy component on
                            // its prefab.
                            if (e.enemyType.enemyPrefab.GetComponent<MaskedPlayerEnemy>() == null) continue;
                            if (e.rarity == Row.gameMaskedRarity) continue;
                            e.rarity = Row.gameMaskedRarity; entriesSet++;
                        }
                    }
                }
                MaskedReport = entriesSet + " moon list(s) set to " + Row.gameMaskedRarity;
                Plugin.Log.LogInfo("Masked: " + MaskedReport + ".");
            }

            // Everything below is host-only and pauses while in orbit.
            if (!Net.IsHost || round == null || manager == null || round.inShipPhase) return;
            clock = Hitch.Now;
            SpawnDue();
            Hitch.Mark(ref clock, "a scav made (the game's own spawning)");

            // The landing roll waits until the ship has landed and the facility has AI nodes, so
            // later spawn choices have nodes to use.
            if (!rolled && round.shipHasLanded && manager.insideAINodes != null && manager.insideAINodes.Length > 0)
            {
                rolled = true;
                string moon = round.currentLevel != null ? round.currentLevel.PlanetName ?? "" : "";
                bool keepOut = false;
                // Each notMoons entry is a case-insensitive substring of the planet name. Empty
                // entries are skipped, because IndexOf of an empty string returns 0 and would
                // match every moon.
                foreach (string w in Row.notMoons.Split('|'))
                    if (w.Length > 0 && moon.IndexOf(w, System.StringComparison.OrdinalIgnoreCase) >= 0) keepOut = true;
                int draw = UnityEngine.Random.Range(0, 100);
                // When the moon modifier blocks normal scavs, both plans are dropped, and setting
                // secondSent rules out a second group.
                if (MoonMods.Blocks(delegate(ChromeCompany.Sheets.ModifiersRow m) { return m.normalScavs; }))
                {
                    Plan = OutsidePlan = "left to the moon modifier";
                    secondSent = true;
                    Plugin.Log.LogInfo("Space Scav: " + Plan);
                    return;
                }
                if (keepOut) Plan = "never on " + moon;
                if (!keepOut)
                {
                    int weekChance = SpawnRates.Chance(Row.chance, SpawnRates.SpaceScavs);
                    // The draw is 0..99, so a chance of 30 spawns on draws 0 through 29. TestForce
                    // overrides a failed draw.
                    if (draw >= weekChance && !TestForce) Plan = "rolled " + draw + " against " + weekChance + ": not this landing";
                    else
                    { firstDue = true; Plan = "rolled " + draw + " against " + weekChance + ": a group, not before " + Row.firstFrom + ":00"; }
                }
                Plugin.Log.LogInfo("Space Scav: " + Plan);
                // Drifters use their own independent draw and, on success, spawn straight away
                // rather than at a set hour.
                int outsideDraw = UnityEngine.Random.Range(0, 100);
                int outsideChance = SpawnRates.Chance(Row.outsideChance, SpawnRates.ScavDrifters);
                if (keepOut) OutsidePlan = "never on " + moon;
                else if (outsideDraw >= outsideChance) OutsidePlan = "rolled " + outsideDraw + " against " + outsideChance + ": not this landing";
                else OutsidePlan = "rolled " + outsideDraw + " against " + outsideChance + ": " + Row.outsideMin + "-" + Row.outsideMax + " drifters; "
                        + (HostSpawnDrifters() ? "spawned, " + Last : Last);
                Plugin.Log.LogInfo("Space Scav drifters: " + OutsidePlan);
            }

            if (round.shipIsLeaving) return;

            float now = Time.time;

            // The clock expression gives minutes since midnight, with the day starting at 6:00
            // (360). With 18 hours and normalizedTimeOfDay 0.5, it gives 540 + 360 = 900, which is
            // 15:00; a firstFrom of 13 needs 780, so the group is due.
            if (firstDue && TimeOfDay.Instance != null
                && (TimeOfDay.Instance.normalizedTimeOfDay * 60f * TimeOfDay.Instance.numberOfHours + 360f) >= Row.firstFrom * 60f)
            {
                firstDue = false;
                float away;
                Vector3 spot = AwayFromDoors(manager, out away);
                // Range with ints excludes the maximum, so the +1 makes groupMax a possible size.
                int group = UnityEngine.Random.Range(Row.groupMin, Row.groupMax + 1);
                bool sent = HostSpawnGroup(spot, group);
                Plan += "; " + group + " came " + away.ToString("0") + " m from the nearest door, " + (sent ? "spawned" : Last);
                // HostSpawnGroup appends its group last, so the newest entry is the one just made.
                if (sent) insideGroup = groups[groups.Count - 1];
                Plugin.Log.LogInfo("Space Scav: " + Plan);
            }

            // Second group: if the first group survives past respawnBeforeHour, none comes. If it
            // is fully dead before then, another comes respawnAfter seconds later, placed far from
            // the players.
            if (insideGroup != null && !secondSent)
            {
                TimeOfDay tod = TimeOfDay.Instance;
                // Without a TimeOfDay the 9999 minute counts as past any cutoff, so no second
                // group is planned.
                float minuteOfDay = tod != null ? tod.normalizedTimeOfDay * 60f * tod.numberOfHours + 360f : 9999f;
                if (deadAt < 0f)
                {
                    if (minuteOfDay >= Row.respawnBeforeHour * 60f) { secondSent = true; SecondPlan = "first group outlived " + Row.respawnBeforeHour + ":00, none"; }
                    else if (insideGroup.AllDead)
                    { deadAt = now; SecondPlan = "first group dead at " + ((int)minuteOfDay / 60) + ":" + ((int)minuteOfDay % 60).ToString("00") + ", another on its way"; Plugin.Log.LogInfo("Space Scav: " + SecondPlan); }
                }
                else if (now - deadAt >= Row.respawnAfter)
                {
                    secondSent = true;
                    Vector3 far = DeepInside(manager);
                    float farthest = -1f;
                    // Keeps the best of eight random deep spots, scored by distance to the nearest
                    // living, controlled player. With no such player every score is MaxValue, and
                    // the first sampled spot wins.
                    for (int i = 0; i < 8; i++)
                    {
                        Vector3 spot = DeepInside(manager);
                        float near = float.MaxValue;
                        foreach (PlayerControllerB p in round.allPlayerScripts)
                            if (p != null && p.isPlayerControlled && !p.isPlayerDead) near = Mathf.Min(near, Vector3.Distance(p.transform.position, spot));
                        if (near > farthest) { farthest = near; far = spot; }
                    }
                    int group = UnityEngine.Random.Range(Row.groupMin, Row.groupMax + 1);
                    SecondPlan = HostSpawnGroup(far, group) ? group + " more, " + farthest.ToString("0") + " m from the nearest player" : "failed: " + Last;
                    Plugin.Log.LogInfo("Space Scav second group: " + SecondPlan);
                }
            }

            // SpawnDue records ids and Dress adds looks later, so this loop attaches each look to
            // its group once the look exists. The Contains check prevents adding it twice.
            foreach (ScavGroup gg in groups)
                foreach (ulong mid in gg.Ids)
                {
                    ScavLook look;
                    if (looks.TryGetValue(mid, out look) && look != null && !gg.Members.Contains(look)) gg.Add(look);
                }
            Hitch.Mark(ref clock, "scav spawn plans");
            // Each group's failure is caught and logged on its own, so one failing group does not
            // stop the rest from updating.
            foreach (ScavGroup g in groups)
                try { g.Tick(now); }
                catch (System.Exception e) { Plugin.Log.LogWarning("Space Scav group: " + e); }
            Hitch.Mark(ref clock, "scav groups thinking");
        }

        /// <summary>
        /// Picks the best of eight random deep spots, scored by the nearest living player or living
        /// scav. Scav distances are doubled, so a scav 10 m away scores like a player 20 m away and
        /// pushes the choice less.
        /// </summary>
        public static Vector3 FarInside(RoundManager round)
        {
            StartOfRound start = StartOfRound.Instance;
            Vector3 best = DeepInside(round);
            float bestNear = -1f;
            for (int i = 0; i < 8; i++)
            {
                Vector3 spot = DeepInside(round);
                float near = float.MaxValue;
                foreach (PlayerControllerB p in start.allPlayerScripts)
                    if (p != null && p.isPlayerControlled && !p.isPlayerDead) near = Mathf.Min(near, Vector3.Distance(p.transform.position, spot));
                foreach (ScavLook m in looks.Values)
                {
                    if (m == null || m.Masked == null || m.Masked.isEnemyDead) continue;
                    near = Mathf.Min(near, Vector3.Distance(m.Masked.transform.position, spot) * 2f);
                }
                if (near > bestNear) { bestNear = near; best = spot; }
            }
            return best;
        }

        /// <summary>
        /// An on-demand inside group at a far spot, refused when the facility has no AI nodes.
        /// </summary>
        public static bool HostSpawnGroupFar()
        {
            RoundManager manager = RoundManager.Instance;
            if (manager == null || manager.insideAINodes == null || manager.insideAINodes.Length == 0) { Last = "refused: no facility"; return false; }
            return HostSpawnGroup(FarInside(manager), UnityEngine.Random.Range(Row.groupMin, Row.groupMax + 1));
        }

        public static bool HostSpawnBossGroup()
        {
            RoundManager manager = RoundManager.Instance;
            if (manager == null || manager.insideAINodes == null || manager.insideAINodes.Length == 0) { Last = "refused: no facility"; return false; }
            return HostSpawnBossGroup(FarInside(manager));
        }

        /// <summary>
        /// Queues a boss and BossRow.followers followers, followers + 1 enemies in all. The boss (j
        /// 0) stands at the spot with the boss voice; each follower stands 1.4 m out at a 97-degree
        /// turn per index, snapped to a NavMesh within 6 m. Followers take consecutive regular
        /// voices, and none are made gunners.
        /// </summary>
        public static bool HostSpawnBossGroup(Vector3 at)
        {
            try
            {
                RoundManager round = RoundManager.Instance;
                EnemyType type = MaskedType();
                if (!Net.IsHost || round == null || type == null) { Last = "refused: no Masked to build them from"; return false; }
                ScavGroup group = new ScavGroup();
                int groupId = nextGroup++;
                int voice = UnityEngine.Random.Range(0, Voices.Length);
                for (int j = 0; j <= BossRow.followers; j++)
                {
                    Vector3 spot = at + Quaternion.Euler(0f, j * 97f, 0f) * Vector3.forward * (j == 0 ? 0f : 1.4f);
                    NavMeshHit hit;
                    if (UnityEngine.AI.NavMesh.SamplePosition(spot, out hit, 6f, -1)) spot = hit.position;
                    Later(group, type, spot, UnityEngine.Random.Range(0f, 360f),
                        UnityEngine.Random.Range(0, Suits.Length), j == 0 ? BossVoice : (voice + j) % Voices.Length, groupId);
                }
                groups.Add(group);
                BossesSpawned++;
                Last = "Scav Boss and " + BossRow.followers + " coming at " + at.ToString("0");
                return true;
            }
            catch (Exception e) { Last = "failed: " + e.Message; Plugin.Log.LogWarning("Scav Boss: " + e); return false; }
        }

        /// <summary>
        /// hunted holds the client ids every group has been alarmed against; kills counts credited
        /// kills per client id. Forget clears both.
        /// </summary>
        static readonly HashSet<int> hunted = new HashSet<int>();
        static readonly Dictionary<int, int> kills = new Dictionary<int, int>();
        public static IEnumerable<int> Hunted { get { return hunted; } }
        public static bool IsHunted(int player) { return hunted.Contains(player); }

        /// <summary>
        /// Marks the player as hunted, alarms every existing group against them and raises the boss
        /// alarm.
        /// </summary>
        public static void AlertAll(PlayerControllerB by)
        {
            if (by == null) return;
            hunted.Add((int)by.playerClientId);
            foreach (ScavGroup g in groups) g.Alarm(by);
            BossAlerts++;
            ScavBossAlarm.HostAlarm();
        }

        /// <summary>
        /// Places up to howMany drifter groups by farthest-point choice. Each group takes the
        /// outside node whose distance to the nearest spot already taken (starting with the
        /// elevator) is largest, among nodes with a NavMesh point within 4 m. It stops early when
        /// no node qualifies and returns the number of groups started.
        /// </summary>
        public static int HostSpawnDrifterGroups(int howMany)
        {
            RoundManager round = RoundManager.Instance;
            StartOfRound start = StartOfRound.Instance;
            int started = 0;
            if (round == null || start == null || round.outsideAINodes == null) return 0;
            Vector3 elevator = start.elevatorTransform != null ? start.elevatorTransform.position : Vector3.zero;
            List<Vector3> taken = new List<Vector3> { elevator };
            for (int i = 0; i < howMany; i++)
            {
                Vector3 spot = elevator;
                float farthest = -1f;
                foreach (GameObject node in round.outsideAINodes)
                {
                    if (node == null) continue;
                    float nearest = float.MaxValue;
                    foreach (Vector3 t in taken) nearest = Mathf.Min(nearest, Vector3.Distance(node.transform.position, t));
                    NavMeshHit hit;
                    if (nearest > farthest && UnityEngine.AI.NavMesh.SamplePosition(node.transform.position, out hit, 4f, -1))
                    { farthest = nearest; spot = hit.position; }
                }
                if (farthest < 0f) break;
                taken.Add(spot);
                if (HostSpawnGroup(spot, UnityEngine.Random.Range(Row.outsideMin, Row.outsideMax + 1), true)) started++;
            }
            return started;
        }

        /// <summary>
        /// Alarms every other group within alliesRange of the spot. The calling group is skipped.
        /// </summary>
        public static void AlertNear(ScavGroup from, Vector3 at, PlayerControllerB by)
        {
            if (by == null) return;
            foreach (ScavGroup g in groups)
            {
                if (g == from || !g.Near(at, Row.alliesRange)) continue;
                g.Alarm(by);
                Alerted++;
            }
        }

        public static int GroupCount { get { return groups.Count; } }

        /// <summary>
        /// One word per group in list order; drifter (outside) groups get the "D-" prefix.
        /// </summary>
        public static string GroupMinds(int player)
        {
            List<string> parts = new List<string>();
            foreach (ScavGroup g in groups) parts.Add(g.Outside ? (g.TurnedOn(player) ? "D-hostile" : "D-calm") : (g.TurnedOn(player) ? "hostile" : "calm"));
            return string.Join(" ", parts.ToArray());
        }

        /// <summary>
        /// Chooses an inside node for the first group. Only the interior side of each entrance
        /// counts as a door. A random node at least doorClear from every such door is preferred;
        /// otherwise the node farthest from them is used. With no nodes or no doors it falls back
        /// to DeepInside, and the distance is -1 when there are no doors.
        /// </summary>
        static Vector3 AwayFromDoors(RoundManager round, out float fromDoors)
        {
            List<Vector3> doors = new List<Vector3>();
            foreach (EntranceTeleport e in ScavGroup.Doors())
                if (e != null && !e.isEntranceToBuilding) doors.Add(e.transform.position);
            System.Func<Vector3, float> nearest = delegate(Vector3 p)
            {
                float d = float.MaxValue;
                foreach (Vector3 door in doors) d = Mathf.Min(d, Vector3.Distance(p, door));
                return d;
            };
            List<Vector3> spots = new List<Vector3>();
            foreach (GameObject node in round.insideAINodes) if (node != null) spots.Add(node.transform.position);
            if (spots.Count == 0 || doors.Count == 0)
            { Vector3 any = DeepInside(round); LastDoorDistance = doors.Count == 0 ? -1f : nearest(any); fromDoors = LastDoorDistance; return any; }
            List<Vector3> clear = spots.FindAll(delegate(Vector3 p) { return nearest(p) >= Row.doorClear; });
            Vector3 chosen = clear.Count > 0
                ? clear[UnityEngine.Random.Range(0, clear.Count)]
                : Enumerable.First(spots.OrderByDescending(nearest));
            fromDoors = LastDoorDistance = nearest(chosen);
            return chosen;
        }

        /// <summary>
        /// Returns the interior side of entrance 0, or the game's own main-entrance lookup if none
        /// is found.
        /// </summary>
        static Vector3 MainDoorInside()
        {
            foreach (EntranceTeleport e in ScavGroup.Doors())
                if (e != null && e.entranceId == 0 && !e.isEntranceToBuilding)
                    return e.transform.position;
            return RoundManager.FindMainEntrancePosition(false, false);
        }

        /// <summary>
        /// Returns a random inside node more than 30 m from the main door, or any node if none is
        /// that far. The caller must supply at least one non-null node, because an empty list is
        /// indexed at 0.
        /// </summary>
        static Vector3 DeepInside(RoundManager round)
        {
            Vector3 door = MainDoorInside();
            List<Vector3> spots = new List<Vector3>();
            foreach (GameObject node in round.insideAINodes)
                if (node != null && Vector3.Distance(node.transform.position, door) > 30f) spots.Add(node.transform.position);
            if (spots.Count == 0)
                foreach (GameObject node in round.insideAINodes)
                    if (node != null) spots.Add(node.transform.position);
            return spots[UnityEngine.Random.Range(0, spots.Count)];
        }

        /// <summary>
        /// Uses the first loaded enemy type whose prefab carries MaskedPlayerEnemy; every scav is
        /// built from it.
        /// </summary>
        static EnemyType MaskedType()
        {
            foreach (EnemyType t in Live.EnemyTypes)
                if (t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null)
                    return t;
            return null;
        }

        /// <summary>
        /// A single drifter group at the outside node farthest from the elevator that has a NavMesh
        /// point within 4 m.
        /// </summary>
        public static bool HostSpawnDrifters()
        {
            RoundManager round = RoundManager.Instance;
            StartOfRound start = StartOfRound.Instance;
            if (round == null || start == null || round.outsideAINodes == null) { Last = "refused: no surface to put them on"; return false; }
            Vector3 elevator = start.elevatorTransform != null ? start.elevatorTransform.position : Vector3.zero;
            Vector3 best = elevator;
            float bestDistance = -1f;
            foreach (GameObject node in round.outsideAINodes)
            {
                if (node == null) continue;
                float d = Vector3.Distance(node.transform.position, elevator);
                NavMeshHit hit;
                if (d > bestDistance && UnityEngine.AI.NavMesh.SamplePosition(node.transform.position, out hit, 4f, -1))
                { bestDistance = d; best = hit.position; }
            }
            if (bestDistance < 0f) { Last = "refused: no surface to put them on"; return false; }
            return HostSpawnGroup(best, UnityEngine.Random.Range(Row.outsideMin, Row.outsideMax + 1), true);
        }

        public static bool HostSpawnGroup(Vector3 at, int count) { return HostSpawnGroup(at, count, false); }

        /// <summary>
        /// Queues count scavs around the spot and registers the group at once, before any of them
        /// exist. Drifter groups are created peaceful and outside. Members take consecutive voices
        /// from a random start.
        /// </summary>
        public static bool HostSpawnGroup(Vector3 at, int count, bool drifters)
        {
            try
            {
                RoundManager round = RoundManager.Instance;
                EnemyType type = MaskedType();
                if (!Net.IsHost || round == null || type == null) { Last = "refused: no Masked to build them from"; return false; }
                ScavGroup group = new ScavGroup { Peaceful = drifters, Outside = drifters };
                int groupId = nextGroup++;
                int voice = UnityEngine.Random.Range(0, Voices.Length);
                for (int i = 0; i < count; i++)
                {
                    // Member 0 stands on the spot; member 1 is 1.4 m out at 97 degrees and member
                    // 2 at 194 degrees, so members do not stack. Each spot is snapped to a NavMesh
                    // within 6 m if possible.
                    Vector3 spot = at + Quaternion.Euler(0f, i * 97f, 0f) * Vector3.forward * (i == 0 ? 0f : 1.4f);
                    NavMeshHit hit;
                    if (UnityEngine.AI.NavMesh.SamplePosition(spot, out hit, 6f, -1)) spot = hit.position;
                    int suit = UnityEngine.Random.Range(0, Suits.Length);
                    // In an inside group of at least gunnerFrom members, the second member becomes
                    // a gunner by adding 5 to its suit number.
                    if (!drifters && count >= Row.gunnerFrom && i == 1) { suit += 5; Gunners++; }
                    Later(group, type, spot, UnityEngine.Random.Range(0f, 360f), suit, (voice + i) % Voices.Length, groupId);
                }
                groups.Add(group);
                Last = count + " coming at " + at.ToString("0");
                return true;
            }
            catch (Exception e) { Last = "failed: " + e.Message; Plugin.Log.LogWarning("Space Scav: " + e); return false; }
        }

        /// <summary>
        /// Pending counts the group's members that are queued but not yet spawned.
        /// </summary>
        static void Later(ScavGroup group, EnemyType type, Vector3 at, float yaw, int suit, int voice, int groupId)
        {
            group.Pending++;
            Queued++;
            due.Enqueue(new Due { Group = group, Type = type, At = at, Yaw = yaw, Suit = suit, Voice = voice, GroupId = groupId });
        }

        /// <summary>
        /// Spawns at most one queued scav per 0.12 s of real time. A request is dequeued and its
        /// Pending lowered even when the round no longer allows spawns, so the queue drains without
        /// spawning anything.
        /// </summary>
        static void SpawnDue()
        {
            if (due.Count == 0 || Time.unscaledTime < nextDueAt) return;
            nextDueAt = Time.unscaledTime + 0.12f;
            Due d = due.Dequeue();
            d.Group.Pending--;
            RoundManager round = RoundManager.Instance;
            StartOfRound start = StartOfRound.Instance;
            if (round == null || start == null || start.inShipPhase || start.shipIsLeaving) return;
            try
            {
                ulong id = HostSpawnOne(round, d.Type, d.At, d.Yaw, d.Suit, d.Voice, d.GroupId);
                // ulong.MaxValue is HostSpawnOne's failure value, and such results are not added
                // to the group.
                if (id != ulong.MaxValue) d.Group.Ids.Add(id);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Space Scav: " + e.Message); }
        }

        /// <summary>
        /// Uses the game's own teleport-and-sync method through reflection. If that throws, it
        /// warps the agent and sets the outside flag directly.
        /// </summary>
        public static void HostTeleport(ScavLook m, Vector3 to, bool outside)
        {
            try
            {
                if (teleportSync == null)
                    teleportSync = AccessTools.Method(typeof(MaskedPlayerEnemy), "TeleportMaskedEnemyAndSync");
                teleportSync.Invoke(m.Masked, new object[] { to, outside });
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Space Scav door: " + e.Message);
                try { m.Masked.agent.Warp(to); m.Masked.SetEnemyOutside(outside); }
                catch (Exception) { }
            }
        }

        public static int AliveInside
        {
            get
            {
                int n = 0;
                foreach (ScavLook m in looks.Values)
                    if (m != null && m.Masked != null && !m.Masked.isEnemyDead && !m.Masked.isOutside) n++;
                return n;
            }
        }

        /// <summary>
        /// Spawns through the game's own enemy spawner, then packs suit + 10*voice + 100*group.
        /// With suit 6, voice 3 and group 2, packed is 236; Dress reads suit 236 % 10 = 6 and voice
        /// 23 % 10 = 3. Suit and voice must each stay below 10 to decode correctly.
        /// </summary>
        public static ulong HostSpawnOne(RoundManager round, EnemyType type, Vector3 at, float yaw, int suit, int voice, int group)
        {
            if (type == null) type = MaskedType();
            if (type == null) return ulong.MaxValue;
            NetworkObjectReference made = round.SpawnEnemyGameObject(at, yaw, -1, type);
            NetworkObject netObj;
            if (!made.TryGet(out netObj, null) || netObj == null) return ulong.MaxValue;
            int packed = suit + 10 * voice + 100 * group;
            Spawned++;
            Net.Send(Net.Kind.ScavLook, (int)netObj.NetworkObjectId, packed, 0f);
            Mark(netObj.NetworkObjectId, packed);
            return netObj.NetworkObjectId;
        }

        /// <summary>
        /// A second Mark for the same id does nothing. Dressing starts only when Rig.Instance
        /// exists.
        /// </summary>
        public static void Mark(ulong id, int packed)
        {
            if (ids.ContainsKey(id)) return;
            ids[id] = packed;
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Dress(id, packed));
        }

        /// <summary>
        /// Polls up to 50 times, 0.1 s of real time apart (about 5 s), for the object to appear on
        /// this machine, then adds a ScavLook once. Looks are registered only here.
        /// </summary>
        static IEnumerator Dress(ulong id, int packed)
        {
            for (int tries = 0; tries < 50; tries++)
            {
                NetworkManager net = NetworkManager.Singleton;
                NetworkObject netObj = null;
                if (net != null && net.SpawnManager != null) net.SpawnManager.SpawnedObjects.TryGetValue(id, out netObj);
                MaskedPlayerEnemy masked = netObj != null ? netObj.GetComponent<MaskedPlayerEnemy>() : null;
                if (masked != null)
                {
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

        /// <summary>
        /// Picks a random variety 0..999 and sends kind*1000 + variety, so every machine plays the
        /// same line; kind 2 with variety 417 sends 2417.
        /// </summary>
        public static void HostSay(ScavLook who, int kind)
        {
            if (who == null || who.Masked == null) return;
            int variety = UnityEngine.Random.Range(0, 1000);
            Net.Send(Net.Kind.ScavSay, (int)who.Masked.NetworkObjectId, kind * 1000 + variety, 0f);
            who.Say(kind, variety);
        }

        public static void Say(ulong id, int packed)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null) look.Say(packed / 1000, packed % 1000);
        }

        /// <summary>
        /// An unchanged mode is neither sent nor set again.
        /// </summary>
        public static void HostMode(ScavLook who, int mode)
        {
            if (who == null || who.Masked == null || who.Mode == mode) return;
            Net.Send(Net.Kind.ScavMode, (int)who.Masked.NetworkObjectId, mode, 0f);
            who.Mode = mode;
        }

        public static void Mode(ulong id, int mode)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null) look.Mode = mode;
        }

        /// <summary>
        /// A gunner's damage is shotDamage times gunnerDamage; 10 and 1.5 give 15.
        /// </summary>
        public static void HostShot(ScavLook who, int victim, Vector3 from, Vector3 to)
        {
            float dmg = who.Gunner ? Row.shotDamage * Row.gunnerDamage : Row.shotDamage;
            Net.Send(Net.Kind.ScavShot, (int)who.Masked.NetworkObjectId, victim, dmg, from, to);
            Shot(who.Masked.NetworkObjectId, victim, dmg, from, to);
        }

        /// <summary>
        /// Runs on every machine: muzzle flash, tracer, impacts, sound and the combat alarm. Only
        /// the victim's own machine applies damage. Odd network ids fire the gunAlso sound when
        /// that row exists, and even ids use the main gun.
        /// </summary>
        public static void Shot(ulong id, int victim, float damage, Vector3 from, Vector3 to)
        {
            Shots++;
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null)
            {
                look.Flash();
                look.ShotTimes.Add(Time.time);
                if (victim >= 0) look.Landed++;
            }
            ChromeCompany.Sheets.GunsRow g1 = new ChromeCompany.Sheets.GunsRow(), g2 = new ChromeCompany.Sheets.GunsRow();
            bool has1 = false, has2 = false;
            foreach (ChromeCompany.Sheets.GunsRow r in ChromeCompany.Sheets.Guns.All)
            {
                if (r.id == Row.gun) { g1 = r; has1 = true; }
                if (r.id == Row.gunAlso) { g2 = r; has2 = true; }
            }
            // With both rows present, id 7 uses gunAlso and id 8 uses the main gun.
            if (!has2 || id % 2 == 0) g2 = g1;
            if (has1)
            {
                if (g1.tracerTime > 0f) Fx.Tracer(from, to, g1.tracerWidth, g1.tracerTime);
                Impacts.Along(from, to);
                if (look != null && look.Gunner && Row.gunnerSound != "-")
                    Acoustics.ShotAt(from, Row.gunnerSound, 80f, Row.gunVolume, true, 0f);
                else Acoustics.ShotAt(from, g2.id == g1.id && Row.gunSound != "-" ? Row.gunSound : g2.sndFire, 80f, Row.gunVolume, true, g2.bassCut);
                LastGunHeard = g2.id;
                if (g2.id == g1.id) HeardFirst++; else HeardSecond++;
            }
            PlayerControllerB local = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // The alarm fires for the victim, or for a local player whose point 1 m above their
            // feet is within 4 m of the shot segment.
            if (local != null && !local.isPlayerDead
                && (victim == (int)local.playerClientId || DistanceToLine(local.transform.position + Vector3.up, from, to) < 4f))
                ScavBossAlarm.Combat();
            // Damage is applied only by the victim's own client, rounded to whole points.
            if (victim < 0 || local == null || (int)local.playerClientId != victim || local.isPlayerDead) return;
            Hits++;
            local.DamagePlayer(Mathf.RoundToInt(damage), true, true, CauseOfDeath.Gunshots, 0, false, (to - from).normalized * 2f);
        }

        /// <summary>
        /// Finds the closest point on segment a-b by clamping the projection. From a=(0,0,0) to
        /// b=(10,0,0), p=(5,3,0) gives t 0.5 and a distance of 3; a zero-length segment measures
        /// from a.
        /// </summary>
        static float DistanceToLine(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude > 0.0001f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
            return Vector3.Distance(p, a + ab * t);
        }

        /// <summary>
        /// An item id of -1 means the scav drops what it holds at the given spot; any other id is
        /// an item to take.
        /// </summary>
        public static void HostHold(ScavLook who, GrabbableObject item, Vector3 at)
        {
            int itemId = item != null && item.NetworkObject != null ? (int)item.NetworkObjectId : -1;
            Net.Send(Net.Kind.ScavHold, (int)who.Masked.NetworkObjectId, itemId, 0f, at, Vector3.zero);
            who.Hold(itemId, at);
            if (itemId >= 0) Picked++; else Dropped++;
        }

        public static void Hold(ulong id, int itemId, Vector3 at)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null) look.Hold(itemId, at);
        }

        /// <summary>
        /// Scavs that have not yet been attached to a group ignore provocation.
        /// </summary>
        public static void HostProvoke(ScavLook look, PlayerControllerB by)
        {
            ScavGroup g = GroupOf(look);
            if (g == null) return;
            try { g.Hurt(look, by); }
            catch (Exception e) { Plugin.Log.LogWarning("Space Scav provoked: " + e.Message); }
        }

        public static void Zap(ulong id)
        {
            ScavLook look;
            if (looks.TryGetValue(id, out look) && look != null) look.BeginZap();
        }

        /// <summary>
        /// A linear search of group members. It returns null for a look not yet attached by Tick.
        /// </summary>
        static ScavGroup GroupOf(ScavLook look)
        {
            foreach (ScavGroup g in groups) if (g.Members.Contains(look)) return g;
            return null;
        }
    }
}
