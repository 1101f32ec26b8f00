using System;
using System.Collections.Generic;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany;

/// <summary>
/// Kills and landings that feed the storefront. The host records which kinds are unlocked and tells
/// the other players.
/// </summary>
internal static class BlackMarket
{
    public static string Store = "blackmarket";
    /// <summary>Unlock word for having landed on every routable moon.</summary>
    public static string AllMoons = "AllMoons";
    private static float nextTell;

    private static string Key(string kind) => $"unlock_{kind}";

    /// <summary>
    /// The "-" unlock word means no unlock is needed, so it always counts as had; every other kind
    /// is had only when its stored flag is exactly 1.
    /// </summary>
    public static bool Has(string kind) => kind == "-" || Cyberware.GetInt(Key(kind), 0) == 1;

    /// <summary>True when this shop row can be bought.</summary>
    public static bool Open(ShopRow row) => row.unlock == "-" || Has(row.unlock);

    /// <summary>Host: puts this kind's goods on sale and tells the crew. Once only.</summary>
    public static void HostKilled(string kind)
    {
        // Only the host writes unlocks, and a kind already unlocked returns early, so each kind is
        // logged and told at most once.
        if (!Net.IsHost || string.IsNullOrEmpty(kind) || Has(kind)) return;
        bool on = false;
        // A kind that no shop row names is ignored, so no flag is stored for a word that would
        // never open anything.
        foreach (ShopRow row in Shop.All) if (row.unlock == kind) on = true;
        if (!on) return;
        Cyberware.SetInt(Key(kind), 1);
        Plugin.Log.LogInfo($"Black market: {kind} killed, its goods are on sale.");
        Tell();
    }
    public static int Visited, Routable;

    /// <summary>Host: notes each moon landed on; once every routable moon is visited, its goods open.</summary>
    [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.OnShipLandedMiscEvents))]
    private static class LandedPatch
    {
        private static void Postfix(StartOfRound __instance)
        {
            try { HostLanded(__instance.currentLevel); }
            catch (Exception e) { Plugin.Log.LogWarning($"Black market moons: {e.Message}"); }
        }
    }

    public static void HostLanded(SelectableLevel level)
    {
        // Levels that spawn no enemies or scrap are not counted as moons, so landing there never
        // moves the tally.
        if (!Net.IsHost || level == null || !level.spawnEnemiesAndScrap) return;
        Cyberware.SetInt($"visited_{level.PlanetName}", 1);
        // Both counts are rebuilt from the stored flags on every landing, so a moon that drops out
        // of the route list stops counting.
        Visited = 0;
        Routable = 0;
        foreach (SelectableLevel moon in RoutableMoons())
        {
            Routable++;
            if (Cyberware.GetInt($"visited_{moon.PlanetName}", 0) == 1) Visited++;
        }
        Plugin.Log.LogInfo($"Black market: landed on {level.PlanetName}, {Visited} of {Routable} moons visited.");
        // With no routable moons found, Routable stays 0 and nothing opens, even though Visited >=
        // Routable would hold.
        if (Routable > 0 && Visited >= Routable) HostKilled(AllMoons);
    }

    /// <summary>Levels the terminal can route the ship to, by route id.</summary>
    private static List<SelectableLevel> RoutableMoons()
    {
        List<SelectableLevel> moons = new List<SelectableLevel>();
        StartOfRound start = StartOfRound.Instance;
        Terminal terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
        if (start == null || terminal == null) return moons;
        HashSet<int> ids = new HashSet<int>();
        foreach (TerminalKeyword keyword in terminal.terminalNodes.allKeywords)
        {
            if (keyword == null || keyword.word != "route" || keyword.compatibleNouns == null) continue;
            foreach (CompatibleNoun noun in keyword.compatibleNouns)
            {
                TerminalNode route = noun?.result;
                if (route == null) continue;
                // A negative reroute id is skipped, so only nodes that move the ship add a moon
                // id; the id set drops repeats from several keywords.
                if (route.buyRerouteToMoon >= 0) ids.Add(route.buyRerouteToMoon);
                if (route.terminalOptions != null)
                    foreach (CompatibleNoun option in route.terminalOptions)
                        if (option != null && option.result != null && option.result.buyRerouteToMoon >= 0) ids.Add(option.result.buyRerouteToMoon);
            }
        }
        // The current Moons level is always added, even when no route keyword points to it.
        if (Moons.Level != null) ids.Add(Moons.Level.levelID);
        foreach (SelectableLevel level in start.levels)
            if (level != null && level.spawnEnemiesAndScrap && ids.Contains(level.levelID)) moons.Add(level);
        return moons;
    }

    /// <summary>Dev panel: every kind goes on sale now.</summary>
    public static int DevUnlockAll()
    {
        if (!Net.IsHost) return 0;
        int opened = 0;
        foreach (string kind in Kinds()) Cyberware.SetInt(Key(kind), 1);
        foreach (ShopRow row in Shop.All) if (row.store == Store && Open(row)) opened++;
        Plugin.Log.LogInfo("Black market: everything unlocked from the dev panel.");
        Tell();
        return opened;
    }

    /// <summary>
    /// The order here is the order of first appearance in Shop.All, and bit i of the mask stands
    /// for kinds[i], so host and clients must have the same rows in the same order.
    /// </summary>
    private static List<string> Kinds()
    {
        List<string> kinds = new List<string>();
        foreach (ShopRow row in Shop.All)
            if (row.unlock != "-" && !kinds.Contains(row.unlock)) kinds.Add(row.unlock);
        return kinds;
    }

    private static void Tell()
    {
        int mask = 0;
        List<string> kinds = Kinds();
        // An int holds 32 bits, so only the first 32 kinds can be sent; 1 << i wraps for i of 32
        // or more.
        for (int i = 0; i < kinds.Count; i++) if (Has(kinds[i])) mask |= 1 << i;
        Net.Send(Net.Kind.Opens, mask, 0, 0, Vector3.zero, Vector3.zero);
        // Any tell, not just the timed one, pushes the next re-tell 20 seconds further away.
        nextTell = Time.unscaledTime + 20f;
    }

    /// <summary>Client: copies the host's unlocks in.</summary>
    public static void FromHost(int mask)
    {
        if (Net.IsHost) return;
        List<string> kinds = Kinds();
        // Every kind is written, both 1 and 0, so a client that had a kind open and sees its bit
        // clear closes it again.
        for (int i = 0; i < kinds.Count; i++) Cyberware.SetInt(Key(kinds[i]), (mask & (1 << i)) != 0 ? 1 : 0);
    }

    /// <summary>Host re-tells every 20 seconds in case a peer joined late.</summary>
    public static void Tick()
    {
        if (!Net.IsHost || !Net.Bound || Time.unscaledTime < nextTell) return;
        Tell();
    }
}
