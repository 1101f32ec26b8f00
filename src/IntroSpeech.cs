/*
 * Builds the replacement intro speech and puts it on the round. Preload, a coroutine, joins the
 * listed lines that share the first line's channels and rate into one clip, then calls Apply.
 * Apply also runs from the round-start patch. When no joined clip exists, it swaps in a
 * volume-scaled copy of the game's clip, cached per source clip, and records the outcome in
 * Report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BepInEx.Logging;
using HarmonyX = HarmonyLib.Harmony;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Networking;

namespace ChromeCompany
{
    // The ship's intro speech. The lines listed for it are joined into one clip with
    // the row's gap of silence between them and at the row's volume; without such
    // lines the game's own clip is played at the row's volume when that differs.
    internal static class IntroSpeech
    {
        static AudioClip joined;
        static AudioClip quieter;
        /// <summary>
        /// The game clip that quieter was made from; when the round holds a different clip, quieter
        /// is rebuilt.
        /// </summary>
        static AudioClip quieterFrom;

        public static IEnumerator Preload()
        {
            var row = Sheets.Music.ShipIntro;
            if (row.asset == "-") yield break;
            string name = row.asset;
            // The asset id is mapped to its output name; if several entries match, the last one
            // wins.
            foreach (var sound in Sheets.Assets.All) if (sound.id == row.asset) name = sound.@out;
            var lines = new List<AudioClip>();
            yield return Content.LoadVoice(name, lines);
            if (lines.Count == 0) yield break;
            int channels = lines[0].channels;
            int rate = lines[0].frequency;
            var samples = new List<float>();
            int used = 0;
            foreach (var line in lines)
            {
                if (line.channels != channels || line.frequency != rate)
                {
                    Plugin.Log.LogWarning("Intro speech: " + line.name + " has a different format and was left out.");
                    continue;
                }
                // Samples are interleaved, so a gap is rate × gap frames times channels floats:
                // 0.5 s at 44100 Hz stereo is 44100 floats. A gap goes before every line after the
                // first one that passes the format check.
                if (used++ > 0) samples.AddRange(new float[Mathf.RoundToInt(row.gap * rate) * channels]);
                var data = new float[line.samples * channels];
                if (!line.GetData(data, 0))
                {
                    Plugin.Log.LogWarning("Intro speech: could not read " + line.name + ".");
                    continue;
                }
                if (row.volume != 1f) for (int n = 0; n < data.Length; ++n) data[n] *= row.volume;
                samples.AddRange(data);
                // Yielding after each line spreads the copying over several frames.
                yield return null;
            }
            if (samples.Count == 0) yield break;
            joined = AudioClip.Create("ChromeCompany_ShipIntro", samples.Count / channels, channels, rate, false);
            joined.SetData(samples.ToArray(), 0);
            Plugin.Log.LogInfo($"Intro speech: {used} line(s) from Cyberpunk 2077, {joined.length:0.0} s.");
            // The clip is applied at once in case the round started before loading ended.
            Apply(StartOfRound.Instance);
        }

        // puts the joined clip on the round; without one, the game's clip is replaced
        // by a copy at the row's volume
        public static void Apply(StartOfRound round)
        {
            if (round == null) return;
            if (joined != null) { round.shipIntroSpeechSFX = joined; return; }
            var row = Sheets.Music.ShipIntro;
            var clip = round.shipIntroSpeechSFX;
            // Only the game's own clip, at a volume other than 1, is scaled. The name prefix skips
            // clips made here, so a copy is never scaled twice.
            if (row.asset != "-" || row.volume == 1f || clip == null || clip.name.StartsWith("ChromeCompany_")) return;
            if (quieter == null || quieterFrom != clip)
            {
                var data = new float[clip.samples * clip.channels];
                // Reading can fail depending on the clip's load type, which is why the load type
                // goes into Report.
                if (!clip.GetData(data, 0))
                {
                    Report = "could not read the game's recording (" + clip.loadType + ")";
                    Plugin.Log.LogWarning("Intro speech: " + Report);
                    return;
                }
                for (int n = 0; n < data.Length; ++n) data[n] *= row.volume;
                quieter = AudioClip.Create("ChromeCompany_ShipIntroQuiet", clip.samples, clip.channels, clip.frequency, false);
                quieter.SetData(data, 0);
                quieterFrom = clip;
                // A volume of 0.6 shows as 60%.
                Report = "the game's recording at " + Mathf.RoundToInt(row.volume * 100f) + "% volume, " + clip.length.ToString("0.0") + " s";
                Plugin.Log.LogInfo("Intro speech: " + Report + ".");
            }
            round.shipIntroSpeechSFX = quieter;
        }

        public static string Report = "unchanged";
    }

    // applied when the round starts, if the intro speech is switched on
    [HarmonyPatch(typeof(StartOfRound), "Start")]
    internal static class RoundStartPatch
    {
        /// <summary>
        /// Runs after StartOfRound.Start, and only while the config switch is on.
        /// </summary>
        static void Postfix(StartOfRound __instance)
        {
            if (Plugin.IntroSpeechOn.Value) IntroSpeech.Apply(__instance);
        }
    }
}
