using System.Collections.Generic;
using System.Linq;
using System.Text;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // Names the work the mod does when it makes a frame late -- because guessing that afterwards
    // never finds what is making people dizzy. Only what is slow is written, so a quiet log stays
    // quiet; whatever is left over is named from outside, once per circumstance.
    //
    // Runs before anything else in the scene, so each frame it reports what was counted in the frame before.
    [DefaultExecutionOrder(-30000)]
    internal class Hitch : MonoBehaviour
    {
        public static string Last = "none";
        public static int Slow;

        /// <summary>
        /// In seconds, i.e. 120 ms.
        /// </summary>
        private const float SlowFrame = 0.12f;
        private const int MaxLines = 300;   // the log takes MB per hour if every frame is written
        private static int lines;

        private static readonly Dictionary<string, double> spent = new Dictionary<string, double>();
        private static readonly Dictionary<string, int> times = new Dictionary<string, int>();

        public static void AddTo(GameObject host)
        {
            if (host.GetComponent<Hitch>() == null) host.AddComponent<Hitch>();
        }

        // A timestamp to pass to Add or Mark.
        public static long Now { get { return System.Diagnostics.Stopwatch.GetTimestamp(); } }

        public static void Mark(ref long t, string what)
        {
            // Now is taken before Add, so Add's own cost is charged to neither section.
            long now = System.Diagnostics.Stopwatch.GetTimestamp();
            Add("- " + what, t);
            t = now;
        }

        public static void Add(string what, long since)
        {
            // Ticks to milliseconds. At a frequency of 10,000,000, 25,000 ticks is 2.5 ms.
            double spent_ms = (System.Diagnostics.Stopwatch.GetTimestamp() - since) * 1000.0 / System.Diagnostics.Stopwatch.Frequency;
            double have;
            spent.TryGetValue(what, out have);
            spent[what] = have + spent_ms;
            int had;
            times.TryGetValue(what, out had);
            times[what] = had + 1;
        }

        void Update()
        {
            // Compared to SlowFrame as is and multiplied by 1000 for the text.
            float seconds = Time.unscaledDeltaTime;

            // The biggest pauses are the garbage collector's -- it runs inside the first thing to
            // ask for memory after its counter fills, which is always one of the mod's own.
            int collected = System.GC.CollectionCount(0);
            // On the first frame the counter is still -1, so collections from before are not
            // reported.
            int clean = collections < 0 ? 0 : collected - collections;
            collections = collected;

            // Whatever is not work the mod knew it was doing is named by one of the monsters that
            // is there. First sight of each is remembered, so it is said once and a thousand little
            // snails later have not bloated the line.
            string appeared = "";
            try
            {
                RoundManager rm = RoundManager.Instance;
                if (rm != null && rm.SpawnedEnemies != null)
                    foreach (EnemyAI e in rm.SpawnedEnemies) if (e != null && enemiesSeen.Add(e.GetInstanceID()))
                        appeared += (appeared.Length > 0 ? ", " : "") + (e.enemyType != null ? e.enemyType.enemyName : e.name);
                // Forgotten when no enemies are left, so each new round names its monsters again.
                if (rm == null || rm.SpawnedEnemies == null || rm.SpawnedEnemies.Count == 0) enemiesSeen.Clear();
            }
            catch (System.Exception) { }

            // The first ten frames are skipped, and logging stops after MaxLines slow frames.
            if (seconds >= SlowFrame && Time.frameCount > 10 && lines < MaxLines)
            {
                StringBuilder named = new StringBuilder();
                double mine = 0;
                foreach (KeyValuePair<string, double> k in spent)
                {
                    if (k.Value < 1) continue;   // 'near enough 0 ms' is noise, not a culprit
                    // A summary of the block around it is not counted twice in the total.
                    if (!k.Key.StartsWith("- ")) mine += k.Value;
                    named.Append(named.Length > 0 ? ", " : "").Append(k.Key)
                        .Append(times[k.Key] > 1 ? " x" + times[k.Key] : "")
                        .Append(' ').Append(k.Value.ToString("0")).Append(" ms");
                }
                Slow++;
                lines++;
                // The rest is the frame minus the mod's counted total, floored at 0. A 150 ms
                // frame with 40 ms counted leaves 110 ms.
                Last = (seconds * 1000f).ToString("0") + " ms: " + (named.Length > 0 ? named.ToString() : "nothing of the mod's") +
                    "; the rest " + Mathf.Max(0, seconds * 1000f - (float)mine).ToString("0") + " ms" +
                    (clean > 0 ? "; memory clean-up x" + clean : "") +
                    (appeared.Length > 0 ? "; appeared: " + appeared : "") +
                    "; script memory " + (UnityEngine.Profiling.Profiler.GetMonoUsedSizeLong() / 1048576) + "/" +
                    (UnityEngine.Profiling.Profiler.GetMonoHeapSizeLong() / 1048576) + " MB";
                string where = StartOfRound.Instance == null ? "menu" :
                    StartOfRound.Instance.inShipPhase ? "orbit" : StartOfRound.Instance.shipHasLanded ? "landed" : "landing/leaving";
                Plugin.Log.LogInfo("Slow frame (" + where + ") " + Last);
            }
            // Cleared every frame, slow or not, so a report only ever covers the frame before.
            spent.Clear();
            times.Clear();
        }

        private static int collections = -1;

        /// <summary>
        /// Holds instance IDs of enemies already named.
        /// </summary>
        private static readonly HashSet<int> enemiesSeen = new HashSet<int>();
    }
}
