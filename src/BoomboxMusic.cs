namespace ChromeCompany;

using System.Collections;
using System.Collections.Generic;
using HarmonyLib;
using ChromeCompany.Sheets;
using UnityEngine;

// The boombox's songs are the tracks the sheet files under `boombox`
// (Music.cs). Only the songs change: once the item has started, its
// `musicAudios` array is replaced with these tracks.
static class BoomboxMusic
{
    public static int Swapped;
    public static string Report = "not loaded";
    static readonly List<AudioClip> songs = new List<AudioClip>();

    public static IEnumerator Preload()
    {
        var names = new List<string>();
        foreach (var row in Music.All)
        {
            if (row.where != "boombox") continue;
            string path = row.asset;
            foreach (var a in Assets.All)
                if (a.id == row.asset) path = a.@out;
            var tracks = new List<AudioClip>();
            yield return Content.LoadVoice(path, tracks);
            // Only the first loaded clip of each row is used; rows that load nothing are left out
            // of the song list and the report.
            if (tracks.Count > 0)
            {
                songs.Add(tracks[0]);
                names.Add(row.id + " " + tracks[0].length.ToString("0") + " s");
            }
        }
        Report = songs.Count + " song(s): " + string.Join(", ", names.ToArray());
        if (songs.Count > 0) Plugin.Log.LogInfo("Boombox: " + Report + ".");
        // A round that started before this finished still gets its music.
        foreach (var m in Object.FindObjectsOfType<BoomboxItem>()) Apply(m);
    }

    [HarmonyPatch(typeof(BoomboxItem), "Start")]
    static class StartPatch
    {
        static void Postfix(BoomboxItem __instance)
        {
            // A failure here is swallowed so the item's own start is never disturbed; the item
            // keeps its stock songs.
            try { Apply(__instance); } catch (System.Exception) { }
        }
    }

    public static void Apply(BoomboxItem box)
    {
        // With no songs loaded the stock songs are left untouched.
        if (box == null || songs.Count == 0) return;
        box.musicAudios = songs.ToArray();
        // Counts applications, not distinct items, so an item swapped at preload and again at
        // Start counts twice.
        Swapped++;
    }
}

// While the horde music plays (and its sheet asks for it), the game's own
// music is turned off. Harmony postfix: after the stock music logic has run,
// the source is hushed again.
[HarmonyPatch(typeof(SoundManager), "SetOutsideMusicValues")]
static class HordeHushPatch
{
    static void Postfix(SoundManager __instance)
    {
        if (HordeMusic.Playing && Sheets.Hordes.TestHorde.muteGameMusic
            && __instance.musicSource != null)
        {
            // Clearing this flag and zeroing the volume after every stock update keeps the game's
            // music silent even if it starts again.
            __instance.playingOutsideMusic = false;
            if (__instance.musicSource.isPlaying)
            {
                __instance.musicSource.Stop();
                // Counts only actual stops, not every call made while already silent.
                HordeMusicWatch.GameMusicHushed++;
            }
            __instance.musicSource.volume = 0f;
        }
    }
}
