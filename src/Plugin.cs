/*
 * Starts the mod when BepInEx wakes the plugin: it opens the settings file, binds every key and
 * option, locates the content folder, applies the Harmony patches, and builds one persistent
 * hidden GameObject that carries the Rig and the preload coroutines. Key defaults come from sheet
 * rows through ParseKey, so a sheet key that fails to parse binds None rather than some other key.
 * The static entries stay null until Awake fills them, so any code that reads them first finds
 * nothing. Debug settings decide whether the self-test component joins the root.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;
using System.IO;
using System.IO.Compression;
using System;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.InputSystem;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Object = UnityEngine.Object;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>
    /// Chrome Company: Cyberpunk 2077 weapons, abilities, heals and cyberware in Lethal Company.
    /// </summary>
    [BepInPlugin(Id, "Chrome Company", Version)]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Id is both the BepInPlugin GUID and the Harmony instance id, so changing it changes both
        /// at once.
        /// </summary>
        public const string Id = "kestrel.chromecompany";
        public const string Version = "0.9.91";
        internal static ManualLogSource Log;

        // Config entries, read from the settings file named by ConfigName. After the first run a line
        // there wins, so anything not shown can only change by editing that file.
        internal static bool TestMenuOnly;
        internal static string TestOnly;
        /// <summary>
        /// Filled in Awake as melee, first gun, second gun, so index 0 is always the melee key.
        /// </summary>
        internal static ConfigEntry<Key>[] SlotKeys;   // in the slot order
        internal static ConfigEntry<Key> BladesKey, SandevistanKey, CantoKey,
            ReloadKey, DashKey, StimKey, LauncherKey, OpticsKey, EyeLightKey,
            ScrapKey, AminoKey, DropKey, PickupKey;

        internal static ConfigEntry<bool> HideVanillaStatus, MenuMusicOn, IntroSpeechOn, MovementFeelOn;

        /// <summary>Name the settings file carries.</summary>
        public const string ConfigName = "galrevo.chromecompany.cfg";

        static ConfigFile settings;
        /// <summary>
        /// Hides the base class's Config so that every Bind below lands in the file OpenSettings
        /// opened, not the one BaseUnityPlugin keeps for the GUID.
        /// </summary>
        ConfigFile Config => settings;

        /// <summary>Point the settings at our own file name. A settings file under the old name is moved
        /// across first, since players with it installed already have edits worth keeping.</summary>
        void OpenSettings()
        {
            string mine = Path.Combine(Paths.ConfigPath, ConfigName);
            string previous = Path.Combine(Paths.ConfigPath, "kestrel.chromecompany.cfg");
            // The move runs only when nothing exists under ConfigName yet, so a file already there
            // is never overwritten; a failed move is only logged and startup carries on.
            try { if (!File.Exists(mine) && File.Exists(previous)) File.Move(previous, mine); }
            catch (Exception e) { Logger.LogWarning("Could not move " + previous + " to " + mine + ": " + e.Message); }
            // With saveOnInit true the file is written at once, so it exists on disk even when no
            // move happened.
            settings = new ConfigFile(mine, true, Info.Metadata);
        }

        void Awake()
        {
            // Set first so that everything Awake calls, including the warning in OpenSettings'
            // caller chain, has a logger ready.
            Log = Logger;
            OpenSettings();
            BladesKey = Config.Bind<Key>("Keys", "MantisBlades", ParseKey(Weapons.MantisBlades.key),
                "Deploy or retract the Mantis Blades.");
            SandevistanKey = Config.Bind<Key>("Keys", "Sandevistan", ParseKey(Abilities.Sandevistan.key),
                "Trigger Berserk (5 seconds where nothing can damage you).");
            SlotKeys = new[]
            {
                Config.Bind<Key>("Keys", "MeleeSlot", ParseKey(Slots.Melee.key),
                    "Draw or put away the melee weapon you own."),
                Config.Bind<Key>("Keys", "GunSlot1", ParseKey(Slots.Gun1.key),
                    "Draw or holster the first gun you bought."),
                Config.Bind<Key>("Keys", "GunSlot2", ParseKey(Slots.Gun2.key),
                    "Draw or holster the second gun you bought."),
            };
            CantoKey = Config.Bind<Key>("Keys", "Canto", ParseKey(Sheets.Canto.CantoMk6.key),
                "Open or close the Canto MK.6 overlay.");
            DashKey = Config.Bind<Key>("Keys", "Dash", ParseKey(Moves.Dash.key),
                "Evasive dash in the direction you are moving.");
            StimKey = Config.Bind<Key>("Keys", "Stim", ParseKey(Heals.Stim.key),
                "Use a healing stim.");
            AminoKey = Config.Bind<Key>("Keys", "AminoBlockers", ParseKey(Heals.Amino.key),
                "Inject amino blockers (sanity back to full).");
            LauncherKey = Config.Bind<Key>("Keys", "Launcher", ParseKey(Launchers.ProjectileLauncher.key),
                "Fire the Projectile Launch System.");
            OpticsKey = Config.Bind<Key>("Keys", "KiroshiOptics", ParseKey(Optics.KiroshiOptics.key),
                "Scan for monsters through walls.");
            ScrapKey = Config.Bind<Key>("Keys", "ScrapScanner", ParseKey(Optics.ScrapScanner.key),
                "Scan for scrap, landmines and turrets through walls.");
            EyeLightKey = Config.Bind<Key>("Keys", "Headlamp", ParseKey(Optics.EyeLight.key),
                "Switch the built-in headlamp on or off.");
            // Reload's default R is fixed here rather than read from a sheet row.
            ReloadKey = Config.Bind<Key>("Keys", "Reload", Key.R,
                "Reload the pistol.");
            // No sheet row names these two: the game's own drop and grab keys.
            DropKey = Config.Bind<Key>("Keys", "DropWeapon", Key.G,
                "Drop the weapon in your hands, with what is in its magazine.");
            PickupKey = Config.Bind<Key>("Keys", "PickUpWeapon", Key.E,
                "Pick up the weapon you are looking at.");
            MovementFeelOn = Config.Bind("Movement", "CyberpunkFeel", true,
                "Snappier starting, stopping, turning, sprinting and jumping. Set to false for "
                + "Lethal Company's own movement (takes effect on the next launch for the jump height).");
            HideVanillaStatus = Config.Bind("HUD", "HideVanillaStatus", true,
                "Hide Lethal Company's own health and stamina icon under the Cyberpunk HUD.");
            MenuMusicOn = Config.Bind("Music", "MainMenu", true,
                "Play Cyberpunk 2077's main menu music on the main menu.");
            IntroSpeechOn = Config.Bind("Music", "ShipIntro", true,
                "Apply the music sheet's ship_intro row to the recording the ship's speaker plays at the "
                + "start of a new save (now: the Company's own recording, quieter).");
            SpawnRates.Bind(Config);
            var dataDir = Config.Bind("Paths", "ContentDir", "",
                "Folder holding the content read from Cyberpunk 2077. Leave empty to use the one Kestrel set up.");
            // Debug entries are read once through Value, so editing them while the game runs
            // changes nothing until the next launch.
            TestMenuOnly = Config.Bind("Debug", "AutoTestMenuOnly", false,
                "With AutoTest: stop after the main menu checks. For development.").Value;
            TestOnly = Config.Bind("Debug", "AutoTestOnly", "",
                "With AutoTest: run just one part (smg, optics, psychosis). Empty runs everything. For development.").Value;
            var runTests = Config.Bind("Debug", "AutoTest", false,
                "Run the self-test on launch and quit. For development.");

            // Runs before the patches and the root are made, so Content.DataDir and Content.Ready
            // are already set when the closing log line reads them.
            Content.Locate(dataDir.Value);
            var harmony = new Harmony(Id);
            // PatchAll applies every Harmony-attributed class in this assembly; Psychosis then
            // adds its own patch on the same instance separately.
            harmony.PatchAll(typeof(Plugin).Assembly);
            Psychosis.PatchPlayerHit(harmony);

            // The root survives scene loads and is hidden and never saved, so the Rig and the
            // coroutines started on it keep running across the switch from menu to game.
            var root = new GameObject("ChromeCompany");
            DontDestroyOnLoad(root);
            root.hideFlags = HideFlags.HideAndDontSave;
            Hitch.AddTo(root);
            var rig = root.AddComponent<Rig>();
            // Menu music and the intro recording preload only when their settings are on; the
            // horde, boombox and SpaceScav preloads always start.
            if (MenuMusicOn.Value) rig.StartCoroutine(MenuMusic.Preload());
            if (IntroSpeechOn.Value) rig.StartCoroutine(IntroSpeech.Preload());
            rig.StartCoroutine(HordeMusic.Preload());
            rig.StartCoroutine(BoomboxMusic.Preload());
            rig.StartCoroutine(SpaceScav.Preload());
            MenuTheme.Hook();
            // The self-test is added when the config entry is true or the environment variable is
            // exactly "1"; any other value, or none, leaves it out.
            if (runTests.Value || Environment.GetEnvironmentVariable("CHROMECOMPANY_AUTOTEST") == "1")
                root.AddComponent<AutoTest>();
            Log.LogInfo($"Chrome Company {Version} loaded. Content: {Content.DataDir}" +
                (Content.Ready ? "" : " (not set up, using stand-ins)"));
        }

        /// <summary>Turn a "C" or "LeftAlt" typed in the cfg into the key it names, falling back to None so
        /// a misspelled line cannot bind a letter by accident.</summary>
        static Key ParseKey(string name) => Enum.TryParse(name, true, out Key key) ? key : Key.None;
    }
}
