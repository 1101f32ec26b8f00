using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BepInEx.Logging;
using ChromeCompany.Sheets;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany;

/// <summary>Moon modifiers: each moon may roll one modifier a day. The game's hourly spawn
///   timer is kept and only the lists it draws from are swapped; the modifier's own groups
///   are spawned by the host on their hours, and scrap value is scaled by the modifier.</summary>
internal static class MoonMods
{
    private static readonly Dictionary<int, int> byLevel = new Dictionary<int, int>();

    /// <summary>The modifier a moon has today, if it has one.</summary>
    public static bool Of(SelectableLevel level, out ModifiersRow row)
    {
        row = default(ModifiersRow);
        if (Modes.Arcade) return ArcadeRun.Modifier(level, out row);
        int index;
        // An index past the table's end counts as no modifier.
        if (!level || !byLevel.TryGetValue(level.levelID, out index)
            || index < 0 || index >= Modifiers.All.Length) return false;
        row = Modifiers.All[index];
        return true;
    }

    public static bool Current(out ModifiersRow row)
    {
        row = default(ModifiersRow);
        return StartOfRound.Instance != null && Of(StartOfRound.Instance.currentLevel, out row);
    }

    public static string LastRoll = "not rolled", Plan = "none", Last = "none";

    /// <summary>True when the current moon has a modifier that does not allow the thing asked about.</summary>
    public static bool Blocks(Func<ModifiersRow, bool> allowed)
    {
        ModifiersRow row;
        return Current(out row) && !allowed(row);
    }

    /// <summary>The current moon's scrap value multiplier, 1 without a modifier.</summary>
    public static float ScrapTimes
    {
        get
        {
            ModifiersRow row;
            if (!Current(out row)) return 1f;
            return row.scrapTimes;
        }
    }

    public static int Rolls, BugsSpawned, GroupsSpawned, DriftersSpawned, Blocked;
    public static string ListsNow = "the game's own";

    /// <summary>Applies the mode's weather to every moon: a mode without weather clears the
    ///  rolled modifiers and the sky, an eclipsed mode eclipses every moon.</summary>
    public static void ModeWeather()
    {
        StartOfRound round = StartOfRound.Instance;
        if (round == null || round.levels == null) return;
        GamemodesRow mode = Modes.Row;
        if (!mode.weather) byLevel.Clear();
        foreach (SelectableLevel level in round.levels)
        {
            // The same moons the roll skips keep their weather.
            if (!level || !level.spawnEnemiesAndScrap || level.overrideWeather) continue;
            if (!mode.weather) level.currentWeather = LevelWeatherType.None;
            if (mode.eclipsed) level.currentWeather = LevelWeatherType.Eclipsed;
        }
        ArcadeRun.KeepWeather();
        try { round.SetMapScreenInfoToCurrentLevel(); } catch (Exception) { }
    }

    /// <summary>Sets one moon's modifier; a negative index removes it. The map monitor is
    ///  refreshed so it shows the change.</summary>
    public static void Set(int levelId, int index)
    {
        if (index < 0) byLevel.Remove(levelId);
        else byLevel[levelId] = index;
        StartOfRound round = StartOfRound.Instance;
        if (round == null) return;
        // Setting a modifier replaces the moon's weather; removing one leaves the weather as it
        // is.
        if (index >= 0 && round.levels != null)
            foreach (SelectableLevel level in round.levels)
                if (level != null && level.levelID == levelId)
                    level.currentWeather = Modes.Row.eclipsed
                        ? LevelWeatherType.Eclipsed : LevelWeatherType.None;
        try { round.SetMapScreenInfoToCurrentLevel(); } catch (Exception) { }
    }

    /// <summary>The dev console's line: a modifier's id or name, or "none", for the moon
    ///  the ship is orbiting.</summary>
    public static string DevSet(string word)
    {
        StartOfRound round = StartOfRound.Instance;
        if (round == null || round.currentLevel == null) return "No moon.";
        if (!Net.IsHost) return "Only the host can set a moon's modifier.";
        // Lists are swapped and the landing's plan is made when landing, so a change must come
        // before it.
        if (!round.inShipPhase) return "Set it in orbit, before landing.";
        int index = -1;
        // Prefix match. The last modifier whose id or lower-cased name begins with the word wins.
        for (int i = 0; i < Modifiers.All.Length; i++)
            if (Modifiers.All[i].id.StartsWith(word) || Modifiers.All[i].name.ToLowerInvariant().StartsWith(word))
                index = i;
        // A word that matches no modifier but begins "none" removes the modifier.
        if (index < 0 && !"none".StartsWith(word))
            return "No modifier called " + word.ToUpperInvariant() + ". There are: " +
                string.Join(", ", Modifiers.All.Select(m => m.id.ToUpperInvariant()).ToArray()) + ", NONE.";
        Set(round.currentLevel.levelID, index);
        // Sent after setting it here, so every client holds the same modifier for the moon.
        Net.Send(Net.Kind.Moon, round.currentLevel.levelID, index);
        return round.currentLevel.PlanetName + " now has " + (index < 0
            ? "no modifier" : "the " + Modifiers.All[index].name + " modifier") + ".";
    }

    /// <summary>Appends each moon's modifier to its line in the terminal's moon catalogue.</summary>
    public static string Named(string text)
    {
        StartOfRound round = StartOfRound.Instance;
        if (round == null || round.levels == null || byLevel.Count == 0 || string.IsNullOrEmpty(text)) return text;
        foreach (SelectableLevel level in round.levels)
        {
            ModifiersRow row;
            if (!Of(level, out row) || level.PlanetName == null) continue;
            // The planet's name after its first word.
            string name = level.PlanetName.Substring(level.PlanetName.IndexOf(' ') + 1).Trim();
            // Only a "* Name" line with nothing but spaces or tabs after the name is changed. The
            // line ending is kept through $2.
            text = Regex.Replace(text, "(\\* " + Regex.Escape(name) + ")[ \\t]*(\\r?\\n)",
                "$1 (" + row.name + ")$2");
        }
        return text;
    }

    /// <summary>Rolls each moon's modifier from the map seed, the same way on every machine;
    ///  a challenge file gets none, and the day's line is made.</summary>
    [HarmonyPatch(typeof(StartOfRound), "SetPlanetsWeather")]
    private static class RollPatch
    {
        private static void Postfix(StartOfRound __instance)
        {
            try
            {
                // Cleared even for a challenge file, so yesterday's modifiers never carry over.
                byLevel.Clear();
                Rolls++;
                if (__instance.levels == null || __instance.isChallengeFile) return;
                // The map seed is the same on every machine, so every machine gets the same rolls.
                // Changing the offset changes every day's rolls on all machines alike.
                System.Random random = new System.Random(__instance.randomMapSeed + 9113);
                List<string> names = new List<string>();
                foreach (SelectableLevel level in __instance.levels)
                {
                    if (level == null) continue;
                    // Drawn for every moon, so a skipped moon does not shift the others' rolls.
                    int roll = random.Next(0, 100);
                    if (!level.spawnEnemiesAndScrap || level.overrideWeather) continue;
                    // Moon 0 gets no modifier on the day with three days left to the deadline. Its
                    // roll is still drawn above.
                    if (level.levelID == 0 && TimeOfDay.Instance != null
                        && TimeOfDay.Instance.daysUntilDeadline == 3) continue;
                    // Chances add up in table order against a roll of 0 to 99. With chances 10 and
                    // 20, rolls 0-9 pick the first row, 10-29 the second, and 30-99 give no
                    // modifier. A barred row adds nothing, so the rows after it move down. Rows
                    // past a running total of 100 can never be picked.
                    int acc = 0;
                    for (int i = 0; i < Modifiers.All.Length; i++)
                    {
                        ModifiersRow row = Modifiers.All[i];
                        if (Barred(level, row)) continue;
                        acc += row.chance;
                        if (roll >= acc) continue;
                        byLevel[level.levelID] = i;
                        // The modifier takes the place of the moon's weather.
                        level.currentWeather = LevelWeatherType.None;
                        names.Add(level.PlanetName + ": " + row.name);
                        break;
                    }
                }
                // Runs after the rolls. A mode without weather then drops every roll, and an
                // eclipsed mode overrides the None weather set below.
                ModeWeather();
                // A mode without weather has no modifiers to list.
                if (!Modes.Row.weather) names.Clear();
                LastRoll = names.Count == 0 ? "none today" : string.Join(", ", names.ToArray());
                Plugin.Log.LogInfo("Moon modifiers: " + LastRoll);
            }
            catch (Exception ex) { Plugin.Log.LogWarning("Moon modifiers: " + ex); }
        }

        private static bool Barred(SelectableLevel level, ModifiersRow row)
        {
            // Each '|' part is matched as a case-insensitive substring of the planet name. Blank
            // parts are ignored.
            foreach (string bar in row.notMoons.Split('|'))
                if (bar.Trim().Length > 0 && level.PlanetName != null &&
                    level.PlanetName.IndexOf(bar.Trim(), StringComparison.OrdinalIgnoreCase) >= 0) return true;
            return false;
        }
    }

    /// <summary>Names the modifier in the terminal's moon catalogue, and in place of
    ///  "mild weather" on a moon's info page.</summary>
    [HarmonyPatch(typeof(Terminal), "TextPostProcess")]
    private static class TerminalPatch
    {
        private static void Postfix(TerminalNode node, ref string __result)
        {
            try
            {
                if (string.IsNullOrEmpty(__result) || StartOfRound.Instance == null) return;
                if (__result.Contains("exomoons catalogue")) __result = Named(__result);
                ModifiersRow row;
                // displayPlanetInfo is bounds-checked before it indexes the levels.
                if (node != null && node.displayPlanetInfo >= 0 &&
                    node.displayPlanetInfo < StartOfRound.Instance.levels.Length &&
                    Of(StartOfRound.Instance.levels[node.displayPlanetInfo], out row))
                    __result = __result.Replace("mild weather", "\"" + row.name + "\"");
            }
            catch (Exception) { }
        }
    }

    /// <summary>Adds the mode and the modifier to the map monitor's description.</summary>
    [HarmonyPatch(typeof(StartOfRound), "SetMapScreenInfoToCurrentLevel")]
    private static class MonitorPatch
    {
        private static void Postfix(StartOfRound __instance)
        {
            try
            {
                if (__instance.screenLevelDescription == null) return;
                string text = "";
                // The first game mode is the default and gets no Mode line.
                if (Modes.Row.id != Gamemodes.All[0].id) text += "\nMode: " + Modes.Row.name;
                ModifiersRow row;
                if (Of(__instance.currentLevel, out row)) text += "\nModifier: " + row.name;
                // The method can run several times on the same text. This check stops the lines
                // from being appended twice.
                if (text.Length == 0 || __instance.screenLevelDescription.text.Contains(text.Trim('\n'))) return;
                __instance.screenLevelDescription.text = __instance.screenLevelDescription.text.TrimEnd('\n', '\r', ' ') + text;
            }
            catch (Exception) { }
        }
    }

    private static SelectableLevel swapped;
    private static List<SpawnableEnemyWithRarity> keptInside, keptOutside, keptDay;
    /// <summary>Set when a swapped list is empty: the game's spawn call for it is skipped
    ///  instead of drawing from an empty list.</summary>
    private static bool noInside, noOutside, noDay;
    private static bool wasDown, planned, told;
    /// <summary>Earliest time of the next spawn.</summary>
    private static float nextSpawn;
    /// <summary>Due times in clock minutes since midnight, planned once per landing.</summary>
    private static readonly List<float> scavDue = new List<float>();
    private static readonly List<float> bugDue = new List<float>();
    private static float bossDue = -1f;
    private static readonly List<KeyValuePair<float, string>> alsoDue = new List<KeyValuePair<float, string>>();
    public static string AlsoPlan = "none";
    private static float refillAt;
    private static bool refillArmed;
    private static int refillDue;
    public static int Refills, AlsoSpawned;

    /// <summary>Every frame: restores the moon's lists back in orbit, shows the modifier's tip
    ///  after landing, and on the host spawns the modifier's groups when they are due.</summary>
    public static void Tick()
    {
        StartOfRound round = StartOfRound.Instance;
        RoundManager rounds = RoundManager.Instance;
        if (round == null || rounds == null || TimeOfDay.Instance == null) return;
        // Set only after a landing with swapped lists. The restore in orbit waits for it, so a
        // tick that still sees the ship phase after LoadNewLevel swapped the lists leaves that
        // swap in place.
        if (swapped != null && round.shipHasLanded) wasDown = true;
        if (round.inShipPhase)
        {
            // Only the host restores here. Elsewhere the swap stays until the next LoadNewLevel
            // restores it.
            if (Net.IsHost && wasDown) RestoreLists();
            planned = false;
            told = false;
            bossDue = -1f;
            scavDue.Clear();
            bugDue.Clear();
            alsoDue.Clear();
            refillArmed = false;
            refillDue = 0;
            refillAt = 0f;
            AlsoPlan = "none";
            Plan = "none";
            return;
        }
        if (!round.shipHasLanded) return;
        ModifiersRow row;
        if (!Current(out row)) return;
        if (!told)
        {
            told = true;
            if (HUDManager.Instance != null && row.tipTitle != "-")
                HUDManager.Instance.DisplayTip(row.tipTitle, row.tipBody, true);
        }
        if (row.irradiated) Reactor.Irradiate();
        // Spawning is host only, and waits until the inside AI nodes exist to place creatures at.
        if (!Net.IsHost || round.shipIsLeaving ||
            rounds.insideAINodes == null || rounds.insideAINodes.Length == 0) return;

        // Once per landing: scav groups at the listed hours, a random number of bugs and of
        // the extra kinds between their hours, the boss hour and the drifter groups.
        float minutes = MinutesNow();
        if (!planned)
        {
            planned = true;
            if (row.scavTimes != "-")
                foreach (string hour in row.scavTimes.Split('|'))
                {
                    float at;
                    // Invariant culture, so "13.5" parses the same everywhere and becomes 810
                    // minutes.
                    if (float.TryParse(hour.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out at))
                        scavDue.Add(at * 60f);
                }
            // Sorted, so only the head of each list has to be checked each tick.
            scavDue.Sort();
            if (row.bugMax > 0 && row.bugKind != "-")
            {
                // The int Range excludes its maximum, so this gives 1 to bugMax bugs.
                int many = UnityEngine.Random.Range(1, row.bugMax + 1);
                for (int i = 0; i < many; i++)
                    bugDue.Add(UnityEngine.Random.Range(Mathf.Min(row.bugFrom, row.bugTo) * 60f, row.bugTo * 60f));
                bugDue.Sort();
            }
            if (row.alsoKinds != "-")
            {
                foreach (string pick in row.alsoKinds.Split('|'))
                {
                    string[] parts = pick.Split(':');
                    int most;
                    if (parts.Length != 2 || !int.TryParse(parts[1], out most) || most <= 0) continue;
                    // 0 to most inclusive, so a kind may not come at all this landing.
                    int count = UnityEngine.Random.Range(0, most + 1);
                    for (int i = 0; i < count; i++)
                        alsoDue.Add(new KeyValuePair<float, string>(
                            UnityEngine.Random.Range(Mathf.Min(row.alsoFrom, row.alsoTo) * 60f, row.alsoTo * 60f),
                            parts[0].Trim()));
                }
                // Sorted by time, so only the head has to be checked.
                alsoDue.Sort(delegate(KeyValuePair<float, string> a, KeyValuePair<float, string> b)
                    { return a.Key.CompareTo(b.Key); });
                AlsoPlan = alsoDue.Count == 0 ? "none this landing"
                    : string.Join(", ", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(alsoDue,
                        delegate(KeyValuePair<float, string> due)
                        { return due.Value + " at " + ((int)(due.Key / 60f)) + ":" + ((int)(due.Key % 60f)).ToString("00"); })));
                Plugin.Log.LogInfo("Moon modifier also: " + AlsoPlan);
            }
            // A negative bossHour means no boss.
            bossDue = row.bossHour >= 0f ? row.bossHour * 60f : -1f;
            int drifters = row.drifterGroups > 0 ? SpaceScav.HostSpawnDrifterGroups(row.drifterGroups) : 0;
            DriftersSpawned += drifters;
            Plan = row.name + ": " + scavDue.Count + " scav group(s) due, " + bugDue.Count + " " + row.bugKind
                 + " due, " + drifters + " drifter group(s) out";
            Plugin.Log.LogInfo("Moon modifier on landing: " + Plan);
        }

        // At most one action per tick, in this order: boss, timed group, refill group, dealing
        // refills, then a bug or an extra creature. Groups hold the next action back 1.5 s, single
        // creatures 0.5 s.
        if (UnityEngine.Time.time < nextSpawn) return;

        // The boss first, on its hour.
        if (bossDue >= 0f && minutes >= bossDue)
        {
            bossDue = -1f;
            nextSpawn = UnityEngine.Time.time + 1.5f;
            SpaceScav.HostSpawnBossGroup();
            Last = "Scav Boss at " + ((int)(minutes / 60f)) + ":" + ((int)(minutes % 60f)).ToString("00")
                 + ": " + SpaceScav.Last;
            Plugin.Log.LogInfo("Moon modifier: " + Last);
            return;
        }
        // One timed scav group per tick.
        if (scavDue.Count > 0 && minutes >= scavDue[0])
        {
            scavDue.RemoveAt(0);
            nextSpawn = UnityEngine.Time.time + 1.5f;
            if (SpaceScav.HostSpawnGroupFar())
            {
                GroupsSpawned++;
                // Refills are armed only once a timed group has actually spawned.
                refillArmed = true;
            }
            Last = "scav group at " + ((int)(minutes / 60f)) + ":" + ((int)(minutes % 60f)).ToString("00") + ": " + SpaceScav.Last;
            Plugin.Log.LogInfo("Moon modifier: " + Last);
            return;
        }
        // Refill groups already dealt come one per tick.
        if (refillDue > 0)
        {
            refillDue--;
            nextSpawn = UnityEngine.Time.time + 1.5f;
            if (SpaceScav.HostSpawnGroupFar()) { GroupsSpawned++; Refills++; }
            Last = "scav refill group: " + SpaceScav.Last;
            Plugin.Log.LogInfo("Moon modifier: " + Last);
            return;
        }
        // Once a group is out and fewer scavs than the threshold are left inside, more
        // groups are dealt, then not again until the wait has passed.
        if (row.refillBelow > 0 && row.refillGroups > 0 && refillArmed
            && UnityEngine.Time.time >= refillAt && SpaceScav.AliveInside < row.refillBelow)
        {
            // The wait is in seconds of game time and counts from the dealing. The threshold is
            // checked again only once it has passed.
            refillAt = UnityEngine.Time.time + row.refillWait;
            refillDue = row.refillGroups;
            Plugin.Log.LogInfo("Moon modifier: " + SpaceScav.AliveInside + " scav(s) left inside, "
                + row.refillGroups + " more group(s) coming.");
            return;
        }
        // The else-if keeps it to one bug or one extra per tick. A due whose kind is not found is
        // still used up.
        if (bugDue.Count > 0 && minutes >= bugDue[0])
        {
            bugDue.RemoveAt(0);
            nextSpawn = UnityEngine.Time.time + 0.5f;
            EnemyType type = Live.EnemyTypes.FirstOrDefault(t => Is(t, row.bugKind));
            if (type != null)
            {
                Vector3 at = SpaceScav.FarInside(rounds);
                NavMeshHit hit;
                // Snaps to the nav mesh within 4 units. Otherwise the raw point is used.
                if (NavMesh.SamplePosition(at, out hit, 4f, -1)) at = hit.position;
                rounds.SpawnEnemyGameObject(at, UnityEngine.Random.Range(0f, 360f), -1, type);
                BugsSpawned++;
            }
        }
        else if (alsoDue.Count > 0 && minutes >= alsoDue[0].Key)
        {
            string kind = alsoDue[0].Value;
            alsoDue.RemoveAt(0);
            nextSpawn = UnityEngine.Time.time + 0.5f;
            Vector3 at = SpaceScav.FarInside(rounds);
            NavMeshHit hit;
            if (NavMesh.SamplePosition(at, out hit, 4f, -1)) at = hit.position;
            // SeekerMine is spawned by Seeker.HostSpawn, not from the enemy types. ulong.MaxValue
            // marks a spawn that did not happen.
            if (kind == "SeekerMine")
            {
                if (Seeker.HostSpawn(rounds, at, UnityEngine.Random.Range(0f, 360f)) != ulong.MaxValue) AlsoSpawned++;
            }
            else
            {
                EnemyType type = Live.EnemyTypes.FirstOrDefault(t => Is(t, kind));
                if (type != null) { rounds.SpawnEnemyGameObject(at, UnityEngine.Random.Range(0f, 360f), -1, type); AlsoSpawned++; }
            }
            // Shown as H:MM, so 900 minutes reads "15:00".
            Last = kind + " at " + ((int)(minutes / 60f)) + ":" + ((int)(minutes % 60f)).ToString("00");
            Plugin.Log.LogInfo("Moon modifier: " + Last);
        }
    }

    private static void RestoreLists()
    {
        if (swapped == null) return;
        swapped.Enemies = keptInside;
        swapped.OutsideEnemies = keptOutside;
        swapped.DaytimeEnemies = keptDay;
        swapped = null;
        wasDown = noDay = noOutside = noInside = false;
        ListsNow = "the game's own";
    }

    /// <summary>Clock minutes since midnight at this moment; the day starts at 6 a.m.</summary>
    private static float MinutesNow()
    {
        TimeOfDay times = TimeOfDay.Instance;
        return times.normalizedTimeOfDay * 60f * times.numberOfHours + 360f;
    }

    /// <summary>Whether an enemy type's AI class has the given name.</summary>
    private static bool Is(EnemyType type, string kind)
    {
        return type != null && type.enemyPrefab != null
            && type.enemyPrefab.GetComponent<EnemyAI>() != null
            && type.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == kind;
    }

    /// <summary>The entries of a moon's spawn list whose kind the modifier allows.</summary>
    private static List<SpawnableEnemyWithRarity> Kept(
        List<SpawnableEnemyWithRarity> from, HashSet<string> allowed)
    {
        List<SpawnableEnemyWithRarity> keep = new List<SpawnableEnemyWithRarity>();
        if (from == null) return keep;
        foreach (SpawnableEnemyWithRarity entry in from)
            if (entry != null && entry.enemyType != null && entry.rarity > 0
                && allowed.Any(delegate(string kind) { return Is(entry.enemyType, kind); }))
                keep.Add(entry);
        return keep;
    }

    private static string Names(List<SpawnableEnemyWithRarity> list)
    {
        return list.Count == 0 ? "nothing"
            : string.Join(", ", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(list,
                delegate(SpawnableEnemyWithRarity entry) { return entry.enemyType.enemyName; })));
    }

    /// <summary>Skips one of the game's spawn calls on the swapped moon while its list is empty.</summary>
    private static bool Held(bool flag)
    {
        RoundManager rounds = RoundManager.Instance;
        // Only while the round is on the moon whose lists were swapped.
        bool hold = flag && swapped != null && rounds != null && rounds.currentLevel == swapped;
        if (hold) Blocked++;
        return hold;
    }

    [HarmonyPatch(typeof(RoundManager), "LoadNewLevel")]
    private static class ListsPatch
    {
        private static void Prefix(SelectableLevel newLevel)
        {
            try
            {
                // Restored first, so a swap still in place is never captured as the moon's own
                // lists.
                RestoreLists();
                ModifiersRow row;
                if (newLevel == null || !Of(newLevel, out row)) return;
                // "all" keeps the game's lists, "none" empties them, otherwise only the
                // listed kinds stay.
                if (row.gameSpawns == "all") return;
                // With "none" nothing is allowed, so all three lists come out empty and every
                // spawn call below is skipped.
                HashSet<string> allowed = new HashSet<string>(
                    row.gameSpawns == "none" ? new string[0] : row.gameSpawns.Split('|').Select(delegate(string s) { return s.Trim(); })
                    .Where(delegate(string s) { return s.Length > 0; }));
                swapped = newLevel;
                keptInside = newLevel.Enemies;
                keptOutside = newLevel.OutsideEnemies;
                keptDay = newLevel.DaytimeEnemies;
                List<SpawnableEnemyWithRarity> inside = Kept(keptInside, allowed);
                List<SpawnableEnemyWithRarity> outside = Kept(keptOutside, allowed);
                List<SpawnableEnemyWithRarity> day = Kept(keptDay, allowed);
                // Kinds the moon's own lists lack are added with rarity 60, outside or in.
                foreach (string kind in allowed)
                {
                    // A kind missing from all three lists is added once, with rarity 60. It goes
                    // to the outside list if its type is an outside enemy, otherwise inside, and
                    // never to the daytime list.
                    if (inside.Concat(outside).Concat(day).Any(delegate(SpawnableEnemyWithRarity entry) { return Is(entry.enemyType, kind); })) continue;
                    EnemyType any = Live.EnemyTypes.FirstOrDefault(delegate(EnemyType t) { return Is(t, kind); });
                    if (any == null) continue;
                    (any.isOutsideEnemy ? outside : inside).Add(new SpawnableEnemyWithRarity(any, 60));
                }
                noInside = inside.Count == 0;
                noOutside = outside.Count == 0;
                noDay = day.Count == 0;
                wasDown = false;
                // An empty list is not assigned. The moon keeps its own list, and the matching
                // flag makes the game's spawn call for it be skipped instead.
                if (!noInside) newLevel.Enemies = inside;
                if (!noOutside) newLevel.OutsideEnemies = outside;
                if (!noDay) newLevel.DaytimeEnemies = day;
                ListsNow = "inside " + Names(inside) + "; outside " + Names(outside) + "; by day " + Names(day);
                Plugin.Log.LogInfo("Moon modifier " + row.name + ": the game may spawn " + ListsNow + ".");
            }
            catch (Exception ex) { Plugin.Log.LogWarning("Moon modifier lists: " + ex); }
        }
    }

    [HarmonyPatch(typeof(RoundManager), "PlotOutEnemiesForNextHour")]
    private static class InsidePatch
    {
        private static bool Prefix() { return !Held(noInside); }
    }

    [HarmonyPatch(typeof(RoundManager), "SpawnEnemiesOutside")]
    private static class OutsidePatch
    {
        private static bool Prefix() { return !Held(noOutside) && !Moons.NoOutside; }
    }

    [HarmonyPatch(typeof(RoundManager), "SpawnDaytimeEnemiesOutside")]
    private static class DayPatch
    {
        private static bool Prefix() { return !Held(noDay) && !Moons.NoOutside; }
    }

    [HarmonyPatch(typeof(RoundManager), "SpawnWeedEnemies")]
    private static class WeedPatch
    {
        /// <summary>
        /// Weed spawns are always skipped on a moon whose lists are swapped.
        /// </summary>
        private static bool Prefix() { return !Held(true) && !Moons.NoOutside; }
    }
}
