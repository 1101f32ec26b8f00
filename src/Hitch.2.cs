using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using UnityEngine.Profiling;

namespace ChromeCompany
{
    // Hunting the short freezes we still have, driven from the player's own game.
    //
    // This watches from outside: when a frame comes out slow it writes down what the mod spent
    // the time on, how long the rest was, whether memory got cleaned up, and which enemies had
    // just appeared.
    [DefaultExecutionOrder(-30000)]
    internal class Hitch : MonoBehaviour
    {
        /// <summary>
        /// 0.12 s is about 8 fps; anything at or above this gets logged.
        /// </summary>
        const float SlowFrame = 0.12f;
        /// <summary>
        /// Caps the lines written per session so a bad stretch cannot flood the log.
        /// </summary>
        const int MaxLines = 300;

        static readonly Dictionary<string, double> spent = new Dictionary<string, double>();
        static readonly Dictionary<string, int> times = new Dictionary<string, int>();
        public static string Last = "none";
        public static int Slow;
        static int lines;
        /// <summary>
        /// -1 means no reading yet, so the first frame reports no collections instead of every one
        /// since start-up.
        /// </summary>
        static int collections = -1;

        public static void AddTo(GameObject host)
        {
            if (host.GetComponent<Hitch>() == null)
                host.AddComponent<Hitch>();
        }

        // One timestamp now, given back with its Since - so a piece of work that stops and starts
        // is a handful of timestamps, not the clock once for each of them.
        public static long Now
        {
            get { return Stopwatch.GetTimestamp(); }
        }

        /// <summary>
        /// Totals are per frame: Update clears them, so "since" must come from Now within that same
        /// frame.
        /// </summary>
        public static void Add(string what, long since)
        {
            // Timestamp ticks to milliseconds: 250,000 ticks at a 10 MHz Frequency is 25 ms.
            double ms = (Stopwatch.GetTimestamp() - since) * 1000.0 / Stopwatch.Frequency;
            double old;
            spent.TryGetValue(what, out old);
            spent[what] = old + ms;
            int n;
            times.TryGetValue(what, out n);
            times[what] = n + 1;
        }

        void Update()
        {
            float delta = Time.unscaledDeltaTime;
            int collects = System.GC.CollectionCount(0);
            // Counts only generation-0 collections made since the last frame.
            int gc = collections < 0 ? 0 : collects - collections;
            collections = collects;

            // What the lobby is carrying.
            string enemies = "";
            // Errors from the game's enemy list are swallowed, so a bad entry never stops the
            // frame check.
            try
            {
                RoundManager rounds = RoundManager.Instance;

                // Every enemy that is here, once - said once, when it arrives.
                if (rounds != null && rounds.SpawnedEnemies != null)
                    foreach (EnemyAI enemy in rounds.SpawnedEnemies)
                    {
                        // Add returns false for an id already seen, so each enemy is named only on
                        // the frame it first shows up.
                        if (enemy == null || !enemiesSeen.Add(enemy.GetInstanceID()))
                            continue;
                        enemies = enemies + (enemies.Length > 0 ? ", " : "")
                            + (enemy.enemyType != null ? enemy.enemyType.enemyName : enemy.name);
                    }

                // Forget everything once no enemies are left, so the next landing's enemies are
                // named again.
                if (rounds == null || rounds.SpawnedEnemies == null || rounds.SpawnedEnemies.Count == 0)
                    enemiesSeen.Clear();
            }
            catch (System.Exception)
            {
            }

            // The first ten frames are skipped, since loading always makes them slow.
            if (delta >= SlowFrame && Time.frameCount > 10 && lines < MaxLines)
            {
                StringBuilder parts = new StringBuilder();
                double ours = 0;
                foreach (KeyValuePair<string, double> part in spent)
                {
                    // Parts under 1 ms are left out of both the list and the mod's total.
                    if (part.Value < 1) continue;
                    ours += part.Value;
                    parts.Append(parts.Length > 0 ? ", " : "").Append(part.Key)
                        .Append(times[part.Key] > 1 ? " x" + times[part.Key] : "")
                        .Append(' ').Append(part.Value.ToString("0")).Append(" ms");
                }

                Slow++;
                lines++;
                // "The rest" is the frame minus the mod's total, floored at zero because timings
                // can overlap.
                Last = (delta * 1000f).ToString("0") + " ms: "
                    + (parts.Length > 0 ? parts.ToString() : "nothing of the mod's")
                    + "; the rest " + Mathf.Max(0f, delta * 1000f - (float)ours).ToString("0") + " ms"
                    + (gc > 0 ? "; memory clean-up x" + gc : "")
                    + (enemies.Length > 0 ? "; appeared: " + enemies : "")
                    + "; script memory " + (Profiler.GetMonoUsedSizeLong() / 1048576).ToString()
                    + "/" + (Profiler.GetMonoHeapSizeLong() / 1048576).ToString() + " MB";

                string where = StartOfRound.Instance == null ? "menu"
                    : StartOfRound.Instance.inShipPhase ? "orbit"
                    : StartOfRound.Instance.shipHasLanded ? "landed" : "landing/leaving";
                Plugin.Log.LogInfo("Slow frame (" + where + ") " + Last);
            }

            // Cleared every frame, slow or not, so each report covers one frame only.
            spent.Clear();
            times.Clear();
        }

        static readonly HashSet<int> enemiesSeen = new HashSet<int>();
    }
}
