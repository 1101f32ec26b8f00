using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Logging;
using UnityEngine;
using UnityEngine.Networking;

namespace ChromeCompany
{
    // The main-menu track listed in the mod's sheets, handed together with the
    // game's own menu music to a playlist on the menu's audio source.
    internal static class MenuMusic
    {
        static readonly List<AudioClip> tracks = new List<AudioClip>();
        private static bool loaded = false;

        public static IEnumerator Preload()
        {
            var sheet = Sheets.Music.MainMenu;
            string name = sheet.asset;
            // A matching asset row replaces the sheet's name with its output name; the last match
            // wins.
            foreach (var sound in Sheets.Assets.All) if (sound.id == Sheets.Music.MainMenu.asset) name = sound.@out;
            yield return Content.LoadVoice(name, tracks);
            // only the first track is kept
            if (tracks.Count > 1) tracks.RemoveRange(1, tracks.Count - 1);
            loaded = true;
            if (tracks.Count > 0)
                Plugin.Log.LogInfo("Menu music: " + tracks.Count + " track(s) from Cyberpunk 2077.");
        }

        // waits for the preload, then puts the track on the menu and starts the playlist
        public static IEnumerator Swap(MenuManager menu)
        {
            while (!loaded) yield return null;
            if (tracks.Count == 0 || menu == null || menu.MenuAudio == null) yield break;
            var originally = menu.menuMusic;
            menu.menuMusic = tracks[0];
            // The game's original track is handed over too so the playlist can play both.
            menu.MenuAudio.gameObject.AddComponent<MenuPlaylist>().Begin(menu.MenuAudio, tracks, originally);
        }
    }
}
