using System;
using System.Linq;
using System.Reflection;
using HarmonyX = HarmonyLib.Harmony;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace ChromeCompany
{
    // LethalLevelLoader keeps its own copies of the moons. Its lookups are found by
    // name and by the parameter they take, and when asked about the mod's own level
    // they are answered with the copy that shares its scene.
    internal static class LevelLoaderCompat
    {
        public static bool Present = false;
        public static int Swapped = 0;

        private static bool tried = false;
        private static FieldInfo sceneField;
        public static int ScenesKept = 0;

        // how often the lookups were asked, and about which level last
        public static int Asked = 0;
        public static string LastAsked = "-";
        public static string Report = "LethalLevelLoader not installed";

        public static void Apply()
        {
            // Runs once per session, even when the first attempt fails or finds nothing.
            if (tried) return;
            tried = true;
            try
            {
                // Found among loaded assemblies by name, so there is no build-time reference to
                // LethalLevelLoader.
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == "LethalLevelLoader");
                var manager = assembly != null ? assembly.GetType("LethalLevelLoader.LevelManager") : null;
                if (manager == null) return;
                Present = true;
                var harmony = new HarmonyX("lorviro.chromecompany.levelloader");
                var method = new HarmonyMethod(typeof(LevelLoaderCompat), nameof(AskAboutLike));
                int patched = 0;
                var found = AccessTools.GetDeclaredMethods(manager).Where(m => m.Name == "GetExtendedLevel" || m.Name == "TryGetExtendedLevel").ToList();
                var patching = assembly.GetType("LethalLevelLoader.PatchedContent");
                if (patching != null) found.AddRange(AccessTools.GetDeclaredMethods(patching)
                    .Where(m => m.Name == "TryGetExtendedContent" && !m.IsGenericMethodDefinition));
                foreach (var target in found)
                {
                    var parameters = target.GetParameters();
                    // Only overloads whose first parameter is a level are patched, because the
                    // prefix rewrites that argument by position.
                    if (parameters.Length == 0 || parameters[0].ParameterType != typeof(SelectableLevel)) continue;
                    harmony.Patch(target, prefix: method);
                    ++patched;
                }
                // LethalLevelLoader's record of the loaded scene is pointed at the
                // mod's moon scene whenever that scene loads.
                var loader = assembly.GetType("LethalLevelLoader.LevelLoader");
                sceneField = loader != null ? AccessTools.Field(loader, "currentLevelScene") : null;
                // The handler is added once, as Apply runs once, and acts only while the mod's
                // moon is the one in use.
                if (sceneField != null) SceneManager.sceneLoaded += (scene, mode) => {
                    try
                    {
                        if (Moons.OnIt && Moons.Level != null && scene.name == Moons.Level.sceneName)
                        {
                            sceneField.SetValue(null, scene);
                            ++ScenesKept;
                        }
                    }
                    catch (Exception e) { Plugin.Log.LogWarning("Moons, LethalLevelLoader scene: " + e.Message); }
                };
                Report = $"LethalLevelLoader found: {patched} lookup(s) answered for the mod's moon, its scene kept " + (sceneField != null);
                Plugin.Log.LogInfo("Moons: " + Report + ".");
            }
            catch (Exception e) { Report = "failed: " + e.Message; Plugin.Log.LogWarning("Moons, LethalLevelLoader: " + e); }
        }

        /// <summary>
        /// The first argument is taken by position as __0 so every matching overload shares this
        /// prefix whatever its parameter is named.
        /// </summary>
        private static void AskAboutLike(ref SelectableLevel __0)
        {
            ++Asked;
            LastAsked = (__0 != null ? __0.PlanetName + "#" + __0.levelID + (__0 == Moons.Level ? " (ours)" : "") : "null");
            if (__0 == null || Moons.Level == null || __0 != Moons.Level) return;
            var round = StartOfRound.Instance;
            if (round == null || round.levels == null) return;
            // The copy is any other listed level with the same scene name; with none the lookup
            // goes ahead unchanged.
            var clone = round.levels.FirstOrDefault(l => l != null && l != Moons.Level && l.sceneName == Moons.Level.sceneName);
            if (clone == null) return;
            __0 = clone;
            ++Swapped;
        }

        // The game routes by index into the moons list, so the mod's level is added
        // to the list when missing and its levelID made to match its place there.
        public static string Relist(StartOfRound game)
        {
            var level = Moons.Level;
            if (level == null || game == null || game.levels == null) return "-";
            int i = Array.IndexOf(game.levels, level);
            if (i < 0)
            {
                // A new, larger array is made, so other holders of the old array do not see the
                // added level.
                game.levels = game.levels.Concat(new[] { level }).ToArray();
                i = game.levels.Length - 1;
            }
            // another moon holding the same number also makes it take its place's number
            bool clash = game.levels.Any(l => l != null && l != level && l.levelID == level.levelID);
            // The levelID always ends up equal to the level's index, so routing by number reaches
            // this level.
            if (i != level.levelID || clash) level.levelID = i;
            return level.PlanetName + " is moon " + level.levelID + " of " + game.levels.Length;
        }

        // While a level is generated with LethalLevelLoader present, the copy that
        // shares the mod's scene stands in as the current level; the mod's level is
        // put back once generation finishes.
        private static bool standing = false;
        private static float standingSince = 0f;
        /// <summary>
        /// Seconds of real time after which the copy is withdrawn anyway.
        /// </summary>
        private const float standInLimit = 45f;

        private static void StandIn()
        {
            var round = StartOfRound.Instance;
            // Skipped when a copy is already standing in, so standingSince stays at the first
            // time.
            if (!Present || standing || round == null || Moons.Level == null || round.currentLevel != Moons.Level) return;
            var clone = round.levels.FirstOrDefault(l => l != null && l != Moons.Level && l.sceneName == Moons.Level.sceneName);
            if (clone == null) return;
            round.currentLevel = clone;
            standing = true;
            standingSince = Time.realtimeSinceStartup;
            ++StoodIn;
        }

        // how often a copy stood in
        public static int StoodIn = 0;
        public static void StandBack()
        {
            if (!standing) return;
            standing = false;
            if (StartOfRound.Instance != null && Moons.Level != null)
                StartOfRound.Instance.currentLevel = Moons.Level;
        }

        // A generation that never finishes must not leave the copy standing in for good.
        public static void Tick()
        {
            if (standing && Time.realtimeSinceStartup - standingSince > standInLimit) StandBack();
        }

        /// <summary>
        /// First priority so the copy is current before other prefixes, LethalLevelLoader's
        /// included, read the level.
        /// </summary>
        [HarmonyPatch(typeof(RoundManager), "GenerateNewLevelClientRpc"), HarmonyPriority(Priority.First)]
        private static class StandInPatch
        {
            static void Prefix() => StandIn();
        }

        [HarmonyPatch(typeof(RoundManager), "FinishGeneratingLevel"), HarmonyPriority(Priority.First)]
        private static class StandBackPatch
        {
            static void Prefix() => StandBack();
        }

        /// <summary>
        /// Last priority so the list is checked after other mods have added their moons in Awake.
        /// </summary>
        [HarmonyPatch(typeof(StartOfRound), "Awake"), HarmonyPriority(Priority.Last)]
        private static class RelistPatch
        {
            static void Postfix(StartOfRound __instance)
            {
                try
                {
                    Apply();
                    string report = LevelLoaderCompat.Relist(__instance);
                    // the report is only written when LethalLevelLoader is there
                    if (LevelLoaderCompat.Present) Plugin.Log.LogInfo("Moons: with LethalLevelLoader, " + report + ".");
                }
                catch (Exception e) { Plugin.Log.LogWarning("Moons relist: " + e.Message); }
            }
        }

        // Before the ship is routed the list is checked again, and a route to the
        // mod's old number is moved to its new one.
        [HarmonyPatch(typeof(StartOfRound), "ChangeLevel"), HarmonyPriority(Priority.First)]
        private static class RelistBeforeRoutePatch
        {
            static void Prefix(StartOfRound __instance, ref int levelID)
            {
                try
                {
                    if (!Present || Moons.Level == null) return;
                    int before = Moons.Level.levelID;
                    LevelLoaderCompat.Relist(__instance);
                    // A route to the number the level held before relisting follows it to its new
                    // number; other numbers are untouched.
                    if (levelID == before) levelID = Moons.Level.levelID;
                    var destination = levelID >= 0 && levelID < __instance.levels.Length ? __instance.levels[levelID] : null;
                    Plugin.Log.LogInfo($"Moons: the ship is sent to moon {levelID} ({(destination != null ? destination.PlanetName : "none!")}); {Moons.Level.PlanetName} is moon {Moons.Level.levelID} of {__instance.levels.Length}.");
                }
                catch (Exception e) { Plugin.Log.LogWarning("Moons relist: " + e.Message); }
            }
        }
    }
}
