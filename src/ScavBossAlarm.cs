using System.Collections;
using System.Collections.Generic;
using System.IO;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    // The alarm played on landing. The sound is a set of numbered recordings in
    // the override folder, played in a shuffled order with no recording twice in
    // a row. It is loud while there is a fight, eases down once it has gone
    // quiet, and fades out when the ship is away or the player dies.
    internal static class ScavBossAlarm
    {
        private static ScavbossRow Row => Scavboss.Boss;

        // ---------------- files ----------------

        private static readonly List<AudioClip> clips = new List<AudioClip>();
        private static bool loaded, loading;

        public static IEnumerator Preload()
        {
            // Guards against a second load running alongside the first.
            if (loaded || loading) yield break;
            // An alert sound of "-" turns the alarm off entirely.
            if (Row.alertSound == "-") yield break;
            loading = true; var dir = Path.Combine(Content.DataDir, "override");
            // Numbered from 1; the first gap after the first file ends the set.
            var paths = new List<string>();
            // At most 49 recordings are read, from _1 to _49.
            for (var i = 1; i < 50; i++)
            {
                var path = Path.Combine(dir, Row.alertSound + "_" + i + ".wav");
                if (File.Exists(path)) paths.Add(path);
                else if (i > 1) break;
            }
            foreach (var path in paths)
            using (var req = UnityEngine.Networking.UnityWebRequestMultimedia.GetAudioClip(new System.Uri(path).AbsoluteUri, AudioType.WAV))
            {
                if (req.downloadHandler is UnityEngine.Networking.DownloadHandlerAudioClip h) h.streamAudio = true;
                yield return req.SendWebRequest();
                if (req.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
                { Plugin.Log.LogWarning("Could not read " + Path.GetFileName(path) + ": " + req.error); continue; }
                var clip = UnityEngine.Networking.DownloadHandlerAudioClip.GetContent(req);
                if (clip != null) { clip.name = Path.GetFileNameWithoutExtension(path); clips.Add(clip); }
            }
            // This is set even when nothing was read, so Begin never retries the load.
            loaded = true; loading = false;
            Plugin.Log.LogInfo("Scav Boss alarm: " + clips.Count + " recording(s) read.");
        }

        // ---------------- host: once per landing, to everyone ----------------

        public static void HostAlarm()
        {
            // Once per landing; Tick clears the flag when the ship is away.
            if (!Net.IsHost || alarmedThisLanding) return;
            alarmedThisLanding = true;
            Net.Send(Net.Kind.ScavBoss, 0, 0, 0f, Vector3.zero, Vector3.zero);
            Begin();
        }

        private static bool alarmedThisLanding;

        // ---------------- on every client ----------------

        private static readonly List<int> order = new List<int>();
        private static int lastPlayed = -1;
        private static bool playing;
        private static AudioSource source;
        private static float playedAt;
        private static float fadeUntil = -1f, level;
        private static float lastCombat;
        /// <summary>
        /// Any fight resets the quiet timer, and the level climbs back to full.
        /// </summary>
        public static void Combat() => lastCombat = Time.unscaledTime;
        public static int Started, Played;

        public static void Begin()
        {
            // Set here so that LoadThenBegin still plays after loading, unless Tick has cleared it
            // because the ship left meanwhile.
            alarmedThisLanding = true;
            if (playing) return;
            // Not for a dead player; the recordings are read first if they are not yet.
            var me = GameNetworkManager.Instance ? GameNetworkManager.Instance.localPlayerController : null;
            if (me == null || me.isPlayerDead) return;
            // The first call with nothing loaded only starts the load; Begin runs again once it is
            // done.
            if (clips.Count == 0) { if (!loaded && Rig.Instance) Rig.Instance.StartCoroutine(LoadThenBegin()); return; }
            if (source == null)
            {
                var host = new GameObject("ChromeCompany_ScavBossAlarm");
                Object.DontDestroyOnLoad(host);
                source = host.AddComponent<AudioSource>();
                source.spatialBlend = 0f;                 // heard flat, not placed in the scene
                source.playOnAwake = false;
                source.loop = false;
                source.priority = 0;                      // outbid anything else speaking at once
                source.dopplerLevel = 0f;
                if (HUDManager.Instance != null && HUDManager.Instance.UIAudio != null)
                    source.outputAudioMixerGroup = HUDManager.Instance.UIAudio.outputAudioMixerGroup;
            }
            // A fresh shuffle each start. lastPlayed is kept, so the first recording differs from
            // the last one heard.
            playing = true; fadeUntil = -1f; order.Clear(); Started++;
            // starts at full level
            level = Row.alertVolume; lastCombat = Time.unscaledTime; source.volume = level;
            Next();
            Last = "started";
            Plugin.Log.LogInfo("Scav Boss alarm: playing.");
        }

        private static IEnumerator LoadThenBegin()
        {
            yield return Preload();
            if (alarmedThisLanding && clips.Count > 0) Begin();
        }

        // Every recording once, shuffled, with the same one never twice running.
        private static void Next()
        {
            if (order.Count == 0)
            {
                for (var i = 0; i < clips.Count; i++) order.Add(i);
                for (var i = order.Count - 1; i > 0; i--)            // Fisher-Yates
                { var j = Random.Range(0, i + 1); (order[i], order[j]) = (order[j], order[i]); }
                // This stops the first of a new round from repeating the last of the previous
                // round.
                if (order.Count > 1 && order[0] == lastPlayed) (order[0], order[1]) = (order[1], order[0]);
            }
            var pick = order[0]; order.RemoveAt(0); lastPlayed = pick;
            source.clip = clips[pick]; source.time = 0f; source.Play();
            Played++;
            playedAt = Time.unscaledTime;
        }

        public static void Tick()
        {
            var ship = StartOfRound.Instance;
            var away = ship == null || ship.inShipPhase || ship.shipIsLeaving;
            // Leaving resets the flag, so the next landing can alarm again.
            if (away) alarmedThisLanding = false;
            if (!playing || source == null) return;
            var me = GameNetworkManager.Instance ? GameNetworkManager.Instance.localPlayerController : null;
            // Fades out over a second and a half once the ship is away or the player dies.
            if ((away || me == null || me.isPlayerDead) && fadeUntil < 0f)
            {
                fadeUntil = Time.unscaledTime + 1.5f;
                Last = me != null && me.isPlayerDead ? "stopped: died" : "stopped: left the moon";
            }
            if (fadeUntil >= 0f)
            {
                var left = fadeUntil - Time.unscaledTime;
                // The volume falls linearly from the current level to 0 over 1.5 s.
                source.volume = level * Mathf.Clamp01(left / 1.5f);
                if (left <= 0f) { source.Stop(); playing = false; fadeUntil = -1f; Plugin.Log.LogInfo("Scav Boss alarm: " + Last + "."); }
                return;
            }
            // Eases down to the quiet level once there has been no fight for a while,
            // over the sheet's fade time, and rises back to full within 0.4 s of one.
            var target = Time.unscaledTime - lastCombat > Row.alertQuietAfter ? Row.alertQuietVolume : Row.alertVolume;
            // With full 1, quiet 0.3 and a fade of 5, it falls 0.14 per second. It rises at 1 /
            // 0.4 = 2.5 per second, so 0.3 back to 1 takes 0.28 s.
            var rate = target < level
                ? Mathf.Abs(Row.alertVolume - Row.alertQuietVolume) / Mathf.Max(0.1f, Row.alertQuietFade)
                : Mathf.Max(0.05f, Row.alertVolume) / 0.4f;
            level = Mathf.MoveTowards(level, target, rate * Time.unscaledDeltaTime);
            source.volume = level;
            // The next recording once this one has finished.
            if (!source.isPlaying && clips.Count > 0 && Time.unscaledTime - playedAt > 1f) Next();
        }

        public static string Last = "none";
    }
}
