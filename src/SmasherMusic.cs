/*
 * Plays looping boss music from two WAV files, one for idle and one for the fight, and fades
 * between them on two persistent non-spatial audio sources. Tick is called each frame and starts
 * Preload on the rig the first time the music is wanted. Once loading has finished, Tick creates
 * the sources, starts the idle track and switches to the fight track when the boss begins
 * fighting. It stops both once they have faded to silence. The beat helpers read whichever track
 * is playing, using the tempo and first-beat offsets from the boss's record.
 */
using System;
using System.Collections;
using System.IO;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.Networking;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    internal static class SmasherMusic
    {
        private static AudioClip idleClip;
        private static AudioClip fightClip;
        private static bool loading;
        private static bool loaded;
        private static AudioSource idle;
        private static AudioSource fight;
        /// <summary>
        /// on is set once the sources exist and playback has begun. fighting stays true until the
        /// music stops, so a boss that stops fighting keeps the fight track.
        /// </summary>
        private static bool on;
        private static bool fighting;

        /// <summary>
        /// A short label for the latest change, such as "idle", "fight" or a stop reason, which is
        /// also written to the log.
        /// </summary>
        public static string Last = "none";

        // The fight track once it is playing, otherwise the idle track if that is playing.
        private static AudioSource Playing
        {
            get
            {
                if (fighting && fight != null && fight.isPlaying) return fight;
                if (idle != null && idle.isPlaying) return idle;
                return null;
            }
        }

        // Whether the track in flight is audible and its record carries a tempo, so timing may follow its beat.
        public static bool Beating
        {
            get
            {
                var source = Playing;
                return Row.beatSync && on && source != null && source.volume > 0.01f && Row.musicBpm > 0f;
            }
        }
        /// <summary>
        /// Seconds per beat. The tempo is floored at 1, so a zero tempo gives 60 s instead of
        /// dividing by zero, and 120 BPM gives 0.5 s.
        /// </summary>
        public static float Period => 60f / Mathf.Max(1f, Row.musicBpm);
        // The track's count of beats since its first: a whole number at every beat.
        public static float Clock
        {
            get
            {
                var source = Playing;
                if (source == null) return 0f;
                float first = source == fight ? Row.musicFightFirstBeat : Row.musicIdleFirstBeat;
                // With the first beat at 0.2 s, playback at 1.45 s and a period of 0.5 s, this
                // gives 2.5 beats. Before the first beat the count is negative.
                return (source.time - first) / Period;
            }
        }
        /// <summary>
        /// Seconds since the latest whole beat, taken from the fractional part of Clock. Clock 2.5
        /// gives 0.25 s, and Clock -0.3 gives 0.7 beats, so the result always lies in [0, Period).
        /// </summary>
        public static float SinceBeat
        {
            get
            {
                float c = Clock;
                return (c - Mathf.Floor(c)) * Period;
            }
        }
        /// <summary>
        /// True when just after a beat (since &lt; within) or just before the next one (Period -
        /// since &lt; within).
        /// </summary>
        public static bool NearBeat(float within)
        {
            float since = SinceBeat;
            return since < within || Period - since < within;
        }
        // A span rounded to whole beats of the track, never fewer than the least given.
        public static float Beats(float seconds, int least = 1) => Mathf.Max(least, Mathf.Round(seconds / Period)) * Period;

        private static EnemiesRow Row => Enemies.AdamSmasher;

        public static IEnumerator Preload()
        {
            // Tick also checks loading before starting Preload, so the flag is set before the
            // first yield to block a second concurrent load.
            if (loaded || loading) yield break;
            loading = true;
            yield return Load(Row.musicIdle, c => idleClip = c);
            yield return Load(Row.musicFight, c => fightClip = c);
            // loaded is set even if a clip is missing, so Tick can still switch on and play
            // nothing for that slot.
            loaded = true;
            loading = false;
            Plugin.Log.LogInfo("Adam Smasher music: idle " + (idleClip != null ? idleClip.length.ToString("0") + " s" : "missing") +
                ", fight " + (fightClip != null ? fightClip.length.ToString("0") + " s" : "missing") + ".");
        }

        static IEnumerator Load(string stem, Action<AudioClip> set)
        {
            // An empty stem or "-" means no track for this slot, so the setter is never called and
            // the clip stays null.
            if (string.IsNullOrEmpty(stem) || stem == "-") yield break;
            string path = Path.Combine(Path.Combine(Content.DataDir, "override"), stem + ".wav");
            if (!File.Exists(path)) yield break;
            // The local path is turned into a file URI because the web request takes a URI, not a
            // path.
            using (var request = UnityWebRequestMultimedia.GetAudioClip(new Uri(path).AbsoluteUri, AudioType.WAV))
            {
                // Streamed, since the piece loops and may run for minutes.
                if (request.downloadHandler is DownloadHandlerAudioClip wav) wav.streamAudio = true;
                yield return request.SendWebRequest();
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Plugin.Log.LogWarning("Could not read " + Path.GetFileName(path) + ": " + request.error);
                    yield break;
                }
                var clip = DownloadHandlerAudioClip.GetContent(request);
                if (clip != null)
                {
                    clip.name = stem;
                    set(clip);
                }
            }
        }

        /// <summary>
        /// Each source starts silent and looping, is fully 2D, and has top priority. Its object
        /// survives scene loads, so one pair serves every round. It uses the UI mixer group when
        /// the HUD exists.
        /// </summary>
        private static AudioSource Source(string name)
        {
            var go = new GameObject(name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            var source = go.AddComponent<AudioSource>();
            source.spatialBlend = 0f;
            source.loop = true;
            source.playOnAwake = false;
            source.priority = 0;
            source.dopplerLevel = 0f;
            source.volume = 0f;
            if (HUDManager.Instance != null && HUDManager.Instance.UIAudio != null)
                source.outputAudioMixerGroup = HUDManager.Instance.UIAudio.outputAudioMixerGroup;
            return source;
        }

        // Called each frame from the rig. It fades between the two tracks by whether he is fighting,
        // and fades both out once he is gone or the player has left the moon.
        public static void Tick(Rig rig)
        {
            try
            {
                var round = StartOfRound.Instance;
                var bosses = rig != null ? rig.Bosses : null;
                var boss = bosses != null ? bosses.Boss : null;
                var player = rig != null ? rig.Player : null;
                // Music is wanted only while the boss lives, the ship has landed and is not
                // leaving, and the local player is alive.
                bool wanted = !ArcadeRun.NoSmasherMusic && boss != null && boss.Alive && round != null &&
                    round.shipHasLanded && !round.inShipPhase && !round.shipIsLeaving &&
                    player != null && !player.isPlayerDead;

                if (wanted && !on)
                {
                    if (!loaded)
                    {
                        // Nothing plays until loading finishes. This frame returns early, and
                        // later frames check again.
                        if (!loading && rig != null) rig.StartCoroutine(Preload());
                        return;
                    }
                    if (idle == null) idle = Source("ChromeCompany_SmasherIdle");
                    if (fight == null) fight = Source("ChromeCompany_SmasherFight");
                    on = true;
                    fighting = false;
                    if (idleClip != null)
                    {
                        idle.clip = idleClip; idle.volume = 0f; idle.Play();
                    }
                    Last = "idle";
                    Plugin.Log.LogInfo("Adam Smasher music: idle.");
                }
                // His own state, not whether someone is looking.
                if (wanted && !fighting && boss.Fighting)
                {
                    fighting = true;
                    if (fightClip != null)
                    {
                        fight.clip = fightClip; fight.volume = 0f; fight.Play();
                    }
                    Last = "fight";
                    Plugin.Log.LogInfo("Adam Smasher music: fight.");
                }
                if (!on) return;

                // Eased in and out rather than cut.
                float dt = Time.unscaledDeltaTime;
                float targetIdle = wanted && !fighting ? Row.musicIdleVolume : 0f;
                float targetFight = wanted && fighting ? Row.musicFightVolume : 0f;
                // Volume moves by its configured level per second, so a fade takes about one
                // second, or two when fading out because the music is no longer wanted. For
                // example, a level of 0.6 falls at 0.3 per second over 2 s. The 0.05 floor keeps a
                // zero level from stalling the fade.
                if (idle != null) idle.volume = Mathf.MoveTowards(idle.volume, targetIdle,
                    dt * Mathf.Max(0.05f, Row.musicIdleVolume) / (wanted ? 1f : 2f));
                if (fight != null) fight.volume = Mathf.MoveTowards(fight.volume, targetFight,
                    dt * Mathf.Max(0.05f, Row.musicFightVolume) / (wanted ? 1f : 2f));
                // Both sources are stopped only after both have reached zero, so the fade-out is
                // never cut short.
                if (!wanted && (idle == null || idle.volume <= 0f) && (fight == null || fight.volume <= 0f))
                {
                    if (idle != null) idle.Stop();
                    if (fight != null) fight.Stop();
                    on = false;
                    fighting = false;
                    // The stop reason is judged from the boss alone: if he still lives, the music
                    // stopped because the round or the player's state ended it.
                    Last = boss == null || !boss.Alive ? "stopped: he is dead or gone" : "stopped: left the moon";
                    Plugin.Log.LogInfo("Adam Smasher music: " + Last + ".");
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed so that one failure does not break the per-frame
                // calls.
                Plugin.Log.LogWarning("Adam Smasher music: " + e.Message);
            }
        }
    }
}
