using BepInEx.Configuration;
using UnityEngine;

namespace ChromeCompany;

// The rate knobs on the Config page: how often each monster or encounter comes over. Every per-cent value is
// a multiplier on the normal chance - 100 is as it is, 0 turns it off, 200 doubles it. Nothing here draws on
// Random, and the host's setting is the one everyone follows.
internal static class SpawnRates
{
    /// <summary>
    /// Each field stays null until Bind runs, and the helpers treat null as "no config yet".
    /// </summary>
    public static ConfigEntry<int> GameMonsters, CyberPsycho, Cerberus, AdamSmasher, Drones, SeekerMines, SpaceScavs, ScavDrifters, Netrunner, Horde, OldBirds;

    /// <summary>
    /// Must run before the getters below are used. Until then every entry is null and Chance, Off
    /// and Times fall back to the unchanged sheet chance.
    /// </summary>
    public static void Bind(ConfigFile config)
    {
        // Every setting is an int per cent under the "Spawn rates" section, with 100 as the
        // default so an untouched config leaves the game as it is.
        GameMonsters = config.Bind("Spawn rates", "GameMonsters", 100, "How many of Lethal Company's own monsters come over the day (on top of the rise with every quota met). Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        CyberPsycho = config.Bind("Spawn rates", "CyberPsycho", 100, "The chance of a Cyber Psycho on a landing. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        // Only the rate is stored here; the last-day visit and the other cases named in the
        // descriptions are decided where these entries are read.
        Cerberus = config.Bind("Spawn rates", "Cerberus", 100, "The chance of the Cerberus on a landing (0 also stops its last-day-of-the-quota visit). Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        AdamSmasher = config.Bind("Spawn rates", "AdamSmasher", 100, "The chance Adam Smasher comes when a moon's modifier calls for him. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        Drones = config.Bind("Spawn rates", "Drones", 100, "The chance of Griffin drones on a landing. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        // One value drives both the landing chance and the Opposition count, so a change to it
        // moves both.
        SeekerMines = config.Bind("Spawn rates", "SeekerMines", 100, "The chance of Seeker Mines in the facility on a landing, and how many come out on Opposition. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        SpaceScavs = config.Bind("Spawn rates", "SpaceScavs", 100, "The chance of a group of Space Scavs in the facility on a landing. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        ScavDrifters = config.Bind("Spawn rates", "ScavDrifters", 100, "The chance of Space Scav drifters outside on a landing. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        // The same rule holds for Netrunner: a 0 here has to reach the moons that always have one,
        // so Off is the check for it.
        Netrunner = config.Bind("Spawn rates", "Netrunner", 100, "The chance of a Netrunner on a landing (0 also stops the moons that always have one). Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        Horde = config.Bind("Spawn rates", "Horde", 100, "The chance of a horde arriving on its own on a landing. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
        // A negative value counts as 0 in Chance and Times, and Off is true for it.
        OldBirds = config.Bind("Spawn rates", "OldBirds", 100, "The chance of Old Birds on Opposition. Per cent of the normal rate: 100 normal, 0 never, 200 twice as likely. The host's setting is the one used.");
    }

    // The chance a sheet chance turns into under the rate - the sheet chance itself before the config is up.
    public static int Chance(int sheetChance, ConfigEntry<int> rate) => rate == null ? sheetChance : Mathf.Clamp(Mathf.RoundToInt(sheetChance * Mathf.Max(0, rate.Value) / 100f), 0, 100);

    // True when the rate says NEVER at all.
    public static bool Off(ConfigEntry<int> rate) => rate != null && rate.Value <= 0;

    // A rate as the multiplier a patch multiplies the clock's chance by - 1 until the config is up.
    public static float Times(ConfigEntry<int> rate) => rate == null ? 1f : Mathf.Max(0, rate.Value) / 100f;
}
