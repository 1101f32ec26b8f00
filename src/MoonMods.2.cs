/*
 * Rolls one modifier onto eligible moons after each weather roll, keeps the choice per level ID in
 * a static map, and lets the host change it by command and send it on. The map feeds the terminal
 * text, the ship monitor, a scrap factor and the spawn-list swap done as a level loads; that swap
 * filters the moon's enemy lists and holds back passes whose lists come out empty. Tick drives the
 * landed phase: it shows the tip, plans timed spawns once per landing from the modifier's row, and
 * on the host releases them one at a time with a short gap. Back in orbit the moon's own lists
 * return and the plan is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using Unity.AI.Navigation;

namespace ChromeCompany
{
    internal static class MoonMods
    {
        // Which modifier each moon rolled today, by level ID, as an index
        // into the workbook's modifiers.
        private static readonly Dictionary<int, int> byLevel = new Dictionary<int, int>();
        /// <summary>
        /// Status text for the last roll, either "none today" or a comma list of planet and
        /// modifier name; Rolls counts roll passes, including those that picked nothing.
        /// </summary>
        public static string LastRoll = "not rolled";
        public static int Rolls;
        /// <summary>
        /// Gives the stored row for this level. It returns false for a null level, a level with no
        /// entry, or an index that no longer fits the modifier table, and row then stays default.
        /// </summary>
        public static bool Of(SelectableLevel level, out Sheets.ModifiersRow row)
        {
            row = default(Sheets.ModifiersRow);
            int index;
            if (level == null || !byLevel.TryGetValue(level.levelID, out index) || index < 0 || index >= Sheets.Modifiers.All.Length)
            {
                return false;
            }
            row = Sheets.Modifiers.All[index];
            return true;
        }

        public static bool Current(out Sheets.ModifiersRow row)
        {
            row = default(Sheets.ModifiersRow);
            // False while there is no StartOfRound, so every caller falls back to its no-modifier
            // behaviour before a round exists.
            return StartOfRound.Instance != null && Of(StartOfRound.Instance.currentLevel, out row);
        }

        // True when the current moon has a modifier that does not allow
        // something, so that it can stand down.
        public static bool Blocks(Func<Sheets.ModifiersRow, bool> allowed)
        {
            Sheets.ModifiersRow row;
            // With no modifier on the current moon this is false, so nothing stands down.
            return Current(out row) && !allowed(row);
        }

        public static float ScrapTimes
        {
            get
            {
                Sheets.ModifiersRow row;
                // A factor of 1 leaves scrap unchanged when no modifier is on.
                return Current(out row) ? row.scrapTimes : 1f;
            }
        }

        /// <summary>
        /// notMoons is a pipe list of name pieces. A modifier is barred when any trimmed, non-empty
        /// piece occurs anywhere in the planet name, ignoring case, so "ab" bars a moon named "12
        /// Abc". A list that is blank or holds only separators bars nothing.
        /// </summary>
        private static bool Barred(SelectableLevel level, Sheets.ModifiersRow row)
        {
            foreach (string stem in row.notMoons.Split('|'))
            {
                if (stem.Trim().Length > 0 && level.PlanetName != null && level.PlanetName.IndexOf(stem.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        // Puts a modifier on a moon, or takes it off, and refreshes the
        // ship's monitor.
        public static void Set(int levelId, int index)
        {
            // A negative index means none, so the entry is dropped and Of then reports no
            // modifier.
            if (index < 0)
            {
                byLevel.Remove(levelId);
            }
            else
            {
                byLevel[levelId] = index;
            }
            StartOfRound sor = StartOfRound.Instance;
            if (sor == null)
            {
                return;
            }
            // A moon with a modifier shows no weather.
            if (index >= 0 && sor.levels != null)
            {
                // levelId need not be the current moon. Levels with that ID lose their weather
                // only when a modifier is set, not when one is removed.
                foreach (SelectableLevel level in sor.levels)
                {
                    if (level != null && level.levelID == levelId)
                    {
                        level.currentWeather = LevelWeatherType.None;
                    }
                }
            }
            // Errors from the refresh are swallowed so the stored choice stands even if the
            // monitor cannot update; the MonitorPatch postfix adds the modifier line during this
            // refresh.
            try { sor.SetMapScreenInfoToCurrentLevel(); }
            catch (Exception) { }
        }


        // Host only, in orbit: puts a modifier, or none, on the current moon
        // and tells everyone.
        public static string DevSet(string word)
        {
            StartOfRound sor = StartOfRound.Instance;
            if (sor == null || sor.currentLevel == null)
            {
                return "No moon.";
            }
            if (!Net.IsHost)
            {
                return "Only the host can set a moon's modifier.";
            }
            if (!sor.inShipPhase)
            {
                return "Set it in orbit, before landing.";
            }
            // Matches by prefix against the id as given or the lowercased name, with no break, so
            // when several rows match the last one wins. An empty word matches every row and picks
            // the last.
            int chosen = -1;
            for (int i = 0; i < Sheets.Modifiers.All.Length; i++)
            {
                if (Sheets.Modifiers.All[i].id.StartsWith(word) || Sheets.Modifiers.All[i].name.ToLowerInvariant().StartsWith(word))
                {
                    chosen = i;
                }
            }
            // A word that is a prefix of "none" clears the modifier, but only when no row matched
            // it first; chosen then stays -1.
            if (chosen < 0 && !"none".StartsWith(word))
            {
                return "No modifier called " + word.ToUpperInvariant() + ". There are: " + string.Join(", ", Sheets.Modifiers.All.Select(m => m.id.ToUpperInvariant()).ToArray()) + ", NONE.";
            }
            // The host applies the change locally first, then sends the level ID and the index, -1
            // for none.
            Set(sor.currentLevel.levelID, chosen);
            Net.Send(Net.Kind.ModifierSet, sor.currentLevel.levelID, chosen);
            return sor.currentLevel.PlanetName + " now has " + (chosen < 0 ? "no modifier" : "the " + Sheets.Modifiers.All[chosen].name + " modifier") + ".";
        }

        // Adds each moon's modifier name after its line in the terminal's
        // moon catalogue.
        public static string Named(string text)
        {
            StartOfRound sor = StartOfRound.Instance;
            // Without any rolled modifier the text comes back untouched.
            if (sor == null || sor.levels == null || byLevel.Count == 0 || string.IsNullOrEmpty(text))
            {
                return text;
            }
            foreach (SelectableLevel level in sor.levels)
            {
                Sheets.ModifiersRow row;
                if (!Of(level, out row) || level.PlanetName == null)
                {
                    continue;
                }
                // Drops everything up to the first space of the planet name, so "12 Abc" gives
                // "Abc". With no space, IndexOf gives -1 and the whole name is kept.
                string bare = level.PlanetName.Substring(level.PlanetName.IndexOf(' ') + 1).Trim();
                // Only a line ending in "* " plus the bare name, then optional spaces or tabs and
                // a line break, is changed. "* Abc \n" becomes "* Abc (name)\n", keeping the
                // original \n or \r\n. A line with more text after the name is left as it is.
                text = System.Text.RegularExpressions.Regex.Replace(text, @"(\* " + System.Text.RegularExpressions.Regex.Escape(bare) + @")[ \t]*(\r?\n)", "$1 (" + row.name + @")$2");
            }
            return text;
        }

        // The moon whose spawn lists were swapped, and its own lists to put
        // back.
        private static SelectableLevel swapped;
        private static List<SpawnableEnemyWithRarity> keptInside, keptOutside, keptDay;
        private static bool noInside, noOutside, noDay;
        private static bool wasDown;
        /// <summary>
        /// Readable summary of the lists in force, reset by the restore.
        /// </summary>
        public static string ListsNow = "the game's own";

        /// <summary>
        /// Puts all three remembered lists back on the swapped moon, including any that were never
        /// replaced, and clears every empty-list flag so no pass stays held.
        /// </summary>
        private static void RestoreLists()
        {
            if (swapped == null)
            {
                return;
            }
            swapped.Enemies = keptInside;
            swapped.OutsideEnemies = keptOutside;
            swapped.DaytimeEnemies = keptDay;
            swapped = null;
            noInside = noOutside = noDay = wasDown = false;
            ListsNow = "the game's own";
        }

        // Whether an enemy type's prefab runs the AI class of this name.
        private static bool Is(EnemyType type, string kind)
        {
            // Compares the runtime class name of the prefab's EnemyAI component, so a workbook
            // kind names that class, not the enemy's display name.
            return type != null && type.enemyPrefab != null && type.enemyPrefab.GetComponent<EnemyAI>() != null && type.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == kind;
        }

        private static List<SpawnableEnemyWithRarity> Kept(List<SpawnableEnemyWithRarity> from, HashSet<string> allowed)
        {
            List<SpawnableEnemyWithRarity> kept = new List<SpawnableEnemyWithRarity>();
            if (from != null)
            {
                foreach (SpawnableEnemyWithRarity item in from)
                {
                    // Zero-rarity entries are dropped along with kinds the modifier does not
                    // allow; a null source gives an empty list.
                    if (item != null && item.enemyType != null && item.rarity > 0 && allowed.Any(k => Is(item.enemyType, k)))
                    {
                        kept.Add(item);
                    }
                }
            }
            return kept;
        }

        private static string Names(List<SpawnableEnemyWithRarity> list)
        {
            return list.Count == 0 ? "nothing" : string.Join(", ", list.Select(e => e.enemyType.enemyName).ToArray());
        }

        // Holds back one of the game's spawn passes while the swapped moon
        // is loaded and the flag is set.
        public static int Blocked;
        /// <summary>
        /// Holds a pass only for the swapped moon and only while RoundManager has it loaded, so
        /// flags left from another moon cannot stop spawns. Each hold adds one to Blocked.
        /// </summary>
        private static bool Held(bool flag)
        {
            RoundManager rm = RoundManager.Instance;
            bool yes = flag && swapped != null && rm != null && rm.currentLevel == swapped;
            if (yes)
            {
                Blocked++;
            }
            return yes;
        }

        // Minutes since midnight; the day begins at six.
        private static float MinutesNow()
        {
            TimeOfDay t = TimeOfDay.Instance;
            // normalizedTimeOfDay spans numberOfHours. With 18 hours, a value of 0.5 gives
            // 0.5*60*18 + 360 = 900 minutes, which is 15:00.
            return t.normalizedTimeOfDay * 60f * t.numberOfHours + 360f;
        }

        public static void Tick()
        {
            Sheets.ModifiersRow row;
            StartOfRound sor = StartOfRound.Instance;
            RoundManager rm = RoundManager.Instance;
            if (sor == null || rm == null || TimeOfDay.Instance == null)
            {
                return;
            }
            // Remember that the swapped moon was landed on, and put its
            // lists back once the ship is in orbit again.
            if (swapped != null && sor.shipHasLanded)
            {
                wasDown = true;
            }
            if (sor.inShipPhase)
            {
                // Only the host restores, and only after a landing was seen, so lists swapped as
                // the level loads are not put back before touchdown.
                if (Net.IsHost && wasDown)
                {
                    RestoreLists();
                }
                // Clearing this state makes the next landing draw a fresh plan and show its tip
                // again.
                planned = false;
                told = false;
                bossDue = -1f;
                scavDue.Clear();
                bugDue.Clear();
                alsoDue.Clear();
                AlsoPlan = "none";
                Plan = "none";
                return;
            }
            if (!sor.shipHasLanded || !Current(out row))
            {
                return;
            }
            // told keeps the tip to one showing per landing; a tip title of "-" means the row has
            // no tip.
            if (!told)
            {
                told = true;
                if (HUDManager.Instance != null && row.tipTitle != "-")
                {
                    HUDManager.Instance.DisplayTip(row.tipTitle, row.tipBody, true, false, "LC_Tip1");
                }
            }
            // Runs on every client and on each call while landed, ahead of the host-only gate
            // below.
            if (row.irradiated)
            {
                Reactor.Irradiate();
            }
            // Everything after this spawns on the host. It waits until inside AI nodes exist and
            // stops once the ship starts to leave.
            if (!Net.IsHost || sor.shipIsLeaving || rm.insideAINodes == null || rm.insideAINodes.Length == 0)
            {
                return;
            }
            float now = MinutesNow();
            // The plan is drawn once per landing; later calls only release what has come due.
            if (!planned)
            {
                planned = true;
                if (row.scavTimes != "-")
                {
                    // scavTimes holds pipe-separated hours of the day, read with the invariant
                    // culture so a dot is the decimal mark; "13.5" becomes 810 minutes, which is
                    // 13:30. Entries that fail to parse are skipped.
                    foreach (string clock in row.scavTimes.Split('|'))
                    {
                        float at;
                        if (float.TryParse(clock.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out at))
                        {
                            scavDue.Add(at * 60f);
                        }
                    }
                }
                scavDue.Sort();
                if (row.bugMax > 0 && row.bugKind != "-")
                {
                    // The integer Random.Range excludes its top value, so this draws from 1 to
                    // bugMax bugs inclusive.
                    int how = UnityEngine.Random.Range(1, row.bugMax + 1);
                    for (int b = 0; b < how; b++)
                    {
                        // Each bug gets its own time between the lower of the two hours and bugTo,
                        // in minutes. With bugFrom 14 and bugTo 16, the time falls between 840 and
                        // 960.
                        bugDue.Add(UnityEngine.Random.Range(Mathf.Min(row.bugFrom * 60f, row.bugTo * 60f), row.bugTo * 60f));
                    }
                    bugDue.Sort();
                }
                // The extra monsters, each its own chance, kind:max|kind:max.
                if (row.alsoKinds != "-")
                {
                    foreach (string pair in row.alsoKinds.Split('|'))
                    {
                        string[] bits = pair.Split(':');
                        int biggest;
                        // Skips a pair that does not split into exactly two parts, whose count
                        // does not parse, or whose count is zero or less.
                        if (bits.Length != 2 || !int.TryParse(bits[1], out biggest) || biggest <= 0)
                        {
                            continue;
                        }
                        // Unlike the bugs, each kind can draw zero, giving 0 to max copies
                        // inclusive.
                        int many = UnityEngine.Random.Range(0, biggest + 1);
                        for (int k = 0; k < many; k++)
                        {
                            alsoDue.Add(new KeyValuePair<float, string>(UnityEngine.Random.Range(Mathf.Min(row.alsoFrom * 60f, row.alsoTo * 60f), row.alsoTo * 60f), bits[0].Trim()));
                        }
                    }
                    alsoDue.Sort((a, b) => a.Key.CompareTo(b.Key));
                    // Times are written as hour:minutes, so 930 minutes shows as 15:30.
                    AlsoPlan = alsoDue.Count == 0 ? "none this landing" : string.Join(", ", alsoDue.Select(d => d.Value + " at " + ((int)(d.Key / 60f)).ToString() + ":" + ((int)(d.Key % 60f)).ToString("00")).ToArray());
                    Plugin.Log.LogInfo("Moon modifier also: " + AlsoPlan);
                }
                // A negative bossHour means no boss; -1 in bossDue is the same marker throughout
                // Tick.
                bossDue = row.bossHour >= 0f ? row.bossHour * 60f : -1f;
                // Drifter groups are not timed. They spawn at once when the plan is drawn, and
                // their count is added to DriftersSpawned.
                int drifters = row.drifterGroups > 0 ? SpaceScav.HostSpawnDrifterGroups(row.drifterGroups) : 0;
                DriftersSpawned += drifters;
                Plan = row.name + ": " + scavDue.Count + " scav group(s) due, " + bugDue.Count + " " + row.bugKind + " due, " + drifters + " drifter group(s) out";
                Plugin.Log.LogInfo("Moon modifier on landing: " + Plan);
            }
            // nextSpawn allows one release per gap. Items that come due meanwhile wait in their
            // sorted lists and leave one per call: the boss first, then scav groups, bugs and the
            // other kinds.
            if (Time.time < nextSpawn)
            {
                return;
            }
            // The boss fires once, because bossDue goes back to -1 before the spawn.
            if (bossDue >= 0f && now >= bossDue)
            {
                bossDue = -1f;
                nextSpawn = Time.time + 1.5f;
                SpaceScav.HostSpawnBossGroup();
                Last = "Scav Boss at " + (int)(now / 60f) + ":" + ((int)(now % 60f)).ToString("00") + ": " + SpaceScav.Last;
                Plugin.Log.LogInfo("Moon modifier: " + Last);
            }
            else if (scavDue.Count > 0 && now >= scavDue[0])
            {
                // The due time is used up whether or not the far group spawns; GroupsSpawned
                // counts only successes.
                scavDue.RemoveAt(0);
                nextSpawn = Time.time + 1.5f;
                if (SpaceScav.HostSpawnGroupFar())
                {
                    GroupsSpawned++;
                }
                Last = "scav group at " + (int)(now / 60f) + ":" + ((int)(now % 60f)).ToString("00") + ": " + SpaceScav.Last;
                Plugin.Log.LogInfo("Moon modifier: " + Last);
            }
            else if (bugDue.Count > 0 && now >= bugDue[0])
            {
                bugDue.RemoveAt(0);
                nextSpawn = Time.time + 0.5f;
                // Looks the kind up by AI class name among all loaded EnemyType assets. If none
                // matches, the due entry is still used up and nothing spawns.
                EnemyType kind = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(t => Is(t, row.bugKind));
                if (kind != null)
                {
                    Vector3 at = SpaceScav.FarInside(rm);
                    NavMeshHit hit;
                    // Snaps the far inside point to the navmesh within 4 units; if no navmesh is
                    // that near, the raw point is used.
                    if (NavMesh.SamplePosition(at, out hit, 4f, NavMesh.AllAreas))
                    {
                        at = hit.position;
                    }
                    rm.SpawnEnemyGameObject(at, UnityEngine.Random.Range(0f, 360f), -1, kind);
                    BugsSpawned++;
                }
            }
            else if (alsoDue.Count > 0 && now >= alsoDue[0].Key)
            {
                string kindName = alsoDue[0].Value;
                alsoDue.RemoveAt(0);
                nextSpawn = Time.time + 0.5f;
                Vector3 at = SpaceScav.FarInside(rm);
                NavMeshHit hit;
                if (NavMesh.SamplePosition(at, out hit, 4f, NavMesh.AllAreas))
                {
                    at = hit.position;
                }
                // SeekerMine is spawned through Seeker.HostSpawn rather than looked up as an
                // EnemyType. A return of ulong.MaxValue counts as a failed spawn.
                if (kindName == "SeekerMine")
                {
                    if (Seeker.HostSpawn(rm, at, UnityEngine.Random.Range(0f, 360f)) != ulong.MaxValue)
                    {
                        AlsoSpawned++;
                    }
                }
                else
                {
                    EnemyType fromPrefab = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(t => Is(t, kindName));
                    if (fromPrefab != null)
                    {
                        rm.SpawnEnemyGameObject(at, UnityEngine.Random.Range(0f, 360f), -1, fromPrefab);
                        AlsoSpawned++;
                    }
                }
                // Last records the attempt even when nothing spawned.
                Last = kindName + " at " + (int)(now / 60f) + ":" + ((int)(now % 60f)).ToString("00");
                Plugin.Log.LogInfo("Moon modifier: " + Last);
            }
        }
        public static int BugsSpawned;
        public static int GroupsSpawned;
        public static int DriftersSpawned;
        /// <summary>
        /// planned and told are per-landing flags that are cleared in orbit; nextSpawn is a
        /// Time.time deadline and is not reset there.
        /// </summary>
        private static bool planned;
        private static bool told;
        private static float nextSpawn;
        /// <summary>
        /// The due lists hold minutes since midnight. Each is sorted and loses entries only from
        /// the front, so index 0 is always the next one due.
        /// </summary>
        private static readonly List<float> scavDue = new List<float>();
        private static readonly List<float> bugDue = new List<float>();
        private static float bossDue = -1f;
        // The rest of the cast: what, and when.
        private static readonly List<KeyValuePair<float, string>> alsoDue = new List<KeyValuePair<float, string>>();
        public static int AlsoSpawned;
        public static string AlsoPlan = "none";
        public static string Plan = "none";
        public static string Last = "none";

        // After the weather roll: each moon that spawns enemies and scrap
        // and keeps no fixed weather may roll one modifier from the map
        // seed, and then shows no weather.
        [HarmonyPatch(typeof(StartOfRound), "SetPlanetsWeather")]
        private static class RollPatch
        {
            private static void Postfix(StartOfRound __instance)
            {
                try
                {
                    // The map is cleared and Rolls counted before any early return, so a challenge
                    // file or a missing level list leaves no modifier from an earlier roll.
                    byLevel.Clear();
                    Rolls++;
                    if (__instance.levels == null || __instance.isChallengeFile)
                    {
                        return;
                    }
                    // The same map seed and level order always give the same picks; the fixed
                    // offset yields a sequence different from one seeded with the bare map seed.
                    System.Random rng = new System.Random(__instance.randomMapSeed + 9113);
                    List<string> chose = new List<string>();
                    foreach (SelectableLevel level in __instance.levels)
                    {
                        if (level == null)
                        {
                            continue;
                        }
                        // The roll is drawn before the eligibility checks, so each non-null level
                        // uses up one number and a skipped moon does not shift the rolls of the
                        // moons after it.
                        int roll = rng.Next(0, 100);
                        if (!level.spawnEnemiesAndScrap || level.overrideWeather)
                        {
                            continue;
                        }
                        // Level 0 gets no modifier when three days remain before the deadline.
                        if (level.levelID == 0 && TimeOfDay.Instance != null && TimeOfDay.Instance.daysUntilDeadline == 3)
                        {
                            continue;
                        }
                        // Chances add into a running total over rows that are not barred, and the
                        // first total above the roll wins. With chances 10 and 15, a roll of 12
                        // misses the first (12 ≥ 10) and takes the second (12 < 25). A roll at or
                        // above the sum leaves the moon with no modifier.
                        int running = 0;
                        for (int i = 0; i < Sheets.Modifiers.All.Length; i++)
                        {
                            Sheets.ModifiersRow candidate = Sheets.Modifiers.All[i];
                            if (Barred(level, candidate))
                            {
                                continue;
                            }
                            running += candidate.chance;
                            if (roll >= running)
                            {
                                continue;
                            }
                            byLevel[level.levelID] = i;
                            level.currentWeather = LevelWeatherType.None;
                            chose.Add(level.PlanetName + ": " + candidate.name);
                            break;
                        }
                    }
                    LastRoll = chose.Count == 0 ? "none today" : string.Join(", ", chose.ToArray());
                    Plugin.Log.LogInfo("Moon modifiers: " + LastRoll);
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Moon modifiers: " + error);
                }
            }
        }

        // The terminal's moon info names the modifier where it would speak
        // of mild weather.
        [HarmonyPatch(typeof(Terminal), "TextPostProcess")]
        private static class TerminalPatch
        {
            private static void Postfix(TerminalNode node, ref string __result)
            {
                // Errors are swallowed so the terminal still shows its text.
                try
                {
                    if (string.IsNullOrEmpty(__result) || StartOfRound.Instance == null)
                    {
                        return;
                    }
                    // Name the modifier after each moon in the catalogue too.
                    if (__result.Contains("exomoons catalogue"))
                    {
                        __result = Named(__result);
                    }
                    Sheets.ModifiersRow row;
                    // The range check keeps a negative or out-of-range displayPlanetInfo from
                    // reaching levels. Every "mild weather" on the page becomes the quoted
                    // modifier name.
                    if (node != null && node.displayPlanetInfo >= 0 && node.displayPlanetInfo < StartOfRound.Instance.levels.Length && Of(StartOfRound.Instance.levels[node.displayPlanetInfo], out row))
                    {
                        __result = __result.Replace("mild weather", "\"" + row.name + "\"");
                    }
                }
                catch (Exception) { }
            }
        }

        // And under the moon's description on the ship's monitor.
        [HarmonyPatch(typeof(StartOfRound), "SetMapScreenInfoToCurrentLevel")]
        private static class MonitorPatch
        {
            private static void Postfix(StartOfRound __instance)
            {
                try
                {
                    Sheets.ModifiersRow row;
                    if (__instance.screenLevelDescription == null || !Of(__instance.currentLevel, out row))
                    {
                        return;
                    }
                    // Trailing line breaks and spaces are trimmed first, so the modifier sits on
                    // exactly one new line under the description.
                    __instance.screenLevelDescription.text = __instance.screenLevelDescription.text.TrimEnd('\n', '\r', ' ') + "\nModifier: " + row.name;
                }
                catch (Exception) { }
            }
        }

        // The spawn lists: keep only what the modifier allows, remember the
        // moon's own to put back, and where nothing is left, hold that spawn
        // pass back instead.
        [HarmonyPatch(typeof(RoundManager), "LoadNewLevel")]
        private static class ListsPatch
        {
            private static void Prefix(SelectableLevel newLevel)
            {
                try
                {
                    // Lists from any earlier swap go back first. That way the game's own lists are
                    // the ones filtered and saved, and a moon without a modifier loads with its
                    // own.
                    RestoreLists();
                    Sheets.ModifiersRow row;
                    if (newLevel == null || !Of(newLevel, out row) || row.gameSpawns == "all")
                    {
                        return;
                    }
                    // "none" gives an empty set, which keeps nothing; otherwise the pipe list is
                    // trimmed and blank entries are dropped.
                    HashSet<string> allowed = new HashSet<string>(row.gameSpawns == "none" ? new string[0] : row.gameSpawns.Split('|').Select(s => s.Trim()).Where(s => s.Length > 0));
                    swapped = newLevel;
                    keptInside = newLevel.Enemies;
                    keptOutside = newLevel.OutsideEnemies;
                    keptDay = newLevel.DaytimeEnemies;
                    List<SpawnableEnemyWithRarity> inside = Kept(keptInside, allowed);
                    List<SpawnableEnemyWithRarity> outside = Kept(keptOutside, allowed);
                    List<SpawnableEnemyWithRarity> day = Kept(keptDay, allowed);
                    // Each allowed kind not in any list yet is added at
                    // rarity 60, to the outside list or the inside one as its
                    // type says.
                    foreach (string want in allowed)
                    {
                        if (inside.Concat(outside).Concat(day).Any(e => Is(e.enemyType, want)))
                        {
                            continue;
                        }
                        // A kind missing from all three lists is found among loaded EnemyType
                        // assets and added at rarity 60. It goes to outside when its type is
                        // marked outside and to inside otherwise, never to the daytime list; a
                        // kind with no loaded asset is skipped.
                        EnemyType kind = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(t => Is(t, want));
                        if (kind == null)
                        {
                            continue;
                        }
                        (kind.isOutsideEnemy ? outside : inside).Add(new SpawnableEnemyWithRarity(kind, 60));
                    }
                    // An empty list is not installed. The moon keeps its own list, and the
                    // matching flag makes Held skip that spawn pass instead.
                    noInside = inside.Count == 0;
                    noOutside = outside.Count == 0;
                    noDay = day.Count == 0;
                    // Starts false so the restore in Tick waits for this moon's own landing.
                    wasDown = false;
                    if (!noInside)
                    {
                        newLevel.Enemies = inside;
                    }
                    if (!noOutside)
                    {
                        newLevel.OutsideEnemies = outside;
                    }
                    if (!noDay)
                    {
                        newLevel.DaytimeEnemies = day;
                    }
                    ListsNow = "inside " + Names(inside) + "; outside " + Names(outside) + "; by day " + Names(day);
                    Plugin.Log.LogInfo("Moon modifier " + row.name + ": the game may spawn " + ListsNow + ".");
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Moon modifier lists: " + error);
                }
            }
        }

        // An emptied list holds its spawn pass back; the outside passes also
        // stand down when the moon has no outside.
        [HarmonyPatch(typeof(RoundManager), "PlotOutEnemiesForNextHour")]
        private static class InsidePatch
        {
            private static bool Prefix()
            {
                // Returning false makes Harmony skip the game's method, so no inside enemies are
                // plotted for that hour.
                return !Held(noInside);
            }
        }

        [HarmonyPatch(typeof(RoundManager), "SpawnEnemiesOutside")]
        private static class OutsidePatch
        {
            private static bool Prefix()
            {
                // Moons.NoOutside stands these outside passes down on any moon, swapped or not.
                return !Held(noOutside) && !Moons.NoOutside;
            }
        }

        [HarmonyPatch(typeof(RoundManager), "SpawnDaytimeEnemiesOutside")]
        private static class DayPatch
        {
            private static bool Prefix()
            {
                return !Held(noDay) && !Moons.NoOutside;
            }
        }

        // And the weed spawns, held back on any swapped moon.
        [HarmonyPatch(typeof(RoundManager), "SpawnWeedEnemies")]
        private static class WeedPatch
        {
            private static bool Prefix()
            {
                // Held(true) holds this pass whenever a swapped moon is loaded, whatever its lists
                // say.
                return !Held(true) && !Moons.NoOutside;
            }
        }
    }
}
