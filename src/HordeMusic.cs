using System.Collections;
using System.Collections.Generic;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // The horde's own music: the music rows whose place is "horde", loaded at
    // start, one of them played for the length of the defence and stopped when
    // it ends, the player dies or the ship leaves.
    internal static class HordeMusic
    {
        /// <summary>
        /// Each loaded track is kept beside its row, so the row's volume and fade-out travel with
        /// the clip; a row whose file gives no clip is left out.
        /// </summary>
        private static readonly List<KeyValuePair<MusicRow, AudioClip>> tracks = new List<KeyValuePair<MusicRow, AudioClip>>();
        private static AudioSource source;
        private static int index;
        public static bool Playing;
        public static bool Loaded { get => tracks.Count > 0; }
        public static string Choices => tracks.Count + " track(s): " +
            string.Join(", ", tracks.ConvertAll(t => t.Key.id + " " + t.Value.length.ToString("0") + " s").ToArray());
        public static string State => source == null ? "not started"
            : (source.isPlaying ? "playing " : "stopped ") + (source.clip != null
            ? source.clip.name + ", " + source.clip.length.ToString("0") + " s" : "") + ", volume " + source.volume.ToString("0.00")
            + ", spatial " + source.spatialBlend.ToString("0");

        /// <summary>
        /// Runs as a coroutine, loading one row's file at a time; tracks fill in as each load
        /// finishes, so Loaded can turn true before the last row is done.
        /// </summary>
        public static IEnumerator Preload()
        {
            foreach (MusicRow m in Music.All)
            {
                if (m.where != "horde") continue;
                string file = m.asset;
                // A row's asset may name an Assets row, whose out file is loaded instead; with no
                // match the asset value is used as the file itself.
                foreach (AssetsRow a in Assets.All) if (a.id == m.asset) file = a.@out;
                var clips = new List<AudioClip>();
                yield return Content.LoadVoice(file, clips);
                if (clips.Count > 0) tracks.Add(new KeyValuePair<MusicRow, AudioClip>(m, clips[0]));
            }
            if (tracks.Count > 0) Plugin.Log.LogInfo("Horde music: " + Choices + ".");
        }

        // Start the defence's music. Returns the chosen track's position in
        // Music.All, or -1 when nothing was played.
        public static int Play(PlayerControllerB player, int row = -1)
        {
            if (tracks.Count == 0 || player == null) return -1;
            // The source is made once, on the first player to start a defence, and carries the
            // watcher with it; later plays reuse both.
            if (source == null)
            {
                var g = new GameObject("ChromeCompany_HordeMusic");
                g.transform.SetParent(player.transform, false);
                source = g.AddComponent<AudioSource>();
                // Zero spatial blend plays the track flat, not from the player's position.
                source.spatialBlend = 0f;
                source.playOnAwake = false;
                source.loop = false;
                source.priority = 0;
                g.AddComponent<HordeMusicWatch>().Begin(source, player);
            }
            // With no row asked for, a random track; a row asks for the first loaded track at or
            // after that position in Music.All, and a row past them all keeps the random pick.
            index = Random.Range(0, tracks.Count);
            if (row >= 0)
                for (int i = 0; i < tracks.Count; i++)
                    if (System.Array.IndexOf(Music.All, tracks[i].Key) >= row) { index = i; break; }
            Playing = true;
            Start();
            // Reports the position in Music.All, not in the loaded list, so a caller can ask for
            // the same row again.
            return System.Array.IndexOf(Music.All, tracks[index % tracks.Count].Key);
        }
        private static void Start()
        {
            // The modulo keeps the index in range however it was set.
            var t = tracks[index % tracks.Count];
            source.clip = t.Value;
            source.volume = t.Key.volume;
            source.Play();
        }

        // The current track's fade-out time.
        public static float FadeOut => tracks.Count > 0 ? tracks[index % tracks.Count].Key.fadeOut : 0f;

        public static void Stop()
        {
            Playing = false;
            if (source != null) source.Stop();
        }
    }

    // Watches for the end of the defence, and hushes the game's own music
    // while the horde music plays.
    internal class HordeMusicWatch : MonoBehaviour
    {
        private AudioSource source;
        private PlayerControllerB player;
        /// <summary>
        /// Fade time so far; below zero while no fade is running.
        /// </summary>
        private float fading = -1f;
        private float fadeFrom;
        /// <summary>
        /// The game music's volume before hushing, or -1 while it is not hushed, so the volume is
        /// saved once and given back once.
        /// </summary>
        private float timeMusicVolume = -1f;
        public static int GameMusicHushed;

        public void Begin(AudioSource source, PlayerControllerB player)
        {
            this.source = source;
            this.player = player;
        }

        private void Update()
        {
            TimeOfDay time = TimeOfDay.Instance;
            // The game's music is silenced while the horde music plays, when the
            // horde asks for it, and given back its volume afterwards.
            bool hush = HordeMusic.Playing && Sheets.Hordes.TestHorde.muteGameMusic;
            if (time != null && time.TimeOfDayMusic != null)
            {
                if (hush)
                {
                    if (timeMusicVolume < 0f) timeMusicVolume = time.TimeOfDayMusic.volume;
                    time.TimeOfDayMusic.volume = 0f;
                }
                else if (timeMusicVolume >= 0f) { time.TimeOfDayMusic.volume = timeMusicVolume; timeMusicVolume = -1f; }
            }
            // The hush check above runs even when nothing plays, so the game music's volume comes
            // back after Stop.
            if (source == null || !HordeMusic.Playing) return;
            StartOfRound round = StartOfRound.Instance;
            // Off the moment the player is dead or the ship is back in orbit;
            // faded out while the ship is leaving.
            if (player == null || player.isPlayerDead || (round != null && round.inShipPhase))
            {
                HordeMusic.Stop(); fading = -1f; return;
            }
            if (round != null && round.shipIsLeaving)
            {
                // Floor of 0.1 s keeps a zero fade-out from dividing by zero; the fade is linear,
                // e.g. volume 0.8 with a 4 s fade is 0.4 after 2 s.
                float t = Mathf.Max(0.1f, HordeMusic.FadeOut);
                // The starting volume is taken once, when the ship begins to leave.
                if (fading < 0f) { fading = 0f; fadeFrom = source.volume; }
                fading += Time.deltaTime;
                source.volume = fadeFrom * Mathf.Clamp01(1f - fading / t);
                if (fading >= t) { HordeMusic.Stop(); fading = -1f; }
                return;
            }
            // A departure that ends before the fade does resets it; volume already lowered stays
            // as it is.
            fading = -1f;
            // The track came to its end on its own.
            if (!source.isPlaying && !AudioListener.pause && Application.isFocused) HordeMusic.Stop();
        }
    }
}
