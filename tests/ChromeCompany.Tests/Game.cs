using System;
using System.IO;
using Xunit;

// The plug-in keeps its state in statics, as it does in the game, so the tests share one game and
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChromeCompany.Tests
{
    /// <summary>One game for all tests: the host's part (example/Host.cs) loads the plug-in into it
    /// once, with its settings, saves and content folder under a fresh temporary folder.</summary>
    public static class Game
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "chromecompany-tests-" + Guid.NewGuid().ToString("N"));
        static bool started;

        public static void Start()
        {
            if (started) return;
            started = true;
            Directory.CreateDirectory(Path.Combine(Folder, "config"));
            Directory.CreateDirectory(Path.Combine(Folder, "content"));
            File.WriteAllText(Path.Combine(Folder, "config", Plugin.ConfigName),
                "[Paths]\nContentDir = " + Path.Combine(Folder, "content") + "\n");
            Host.Start(Folder);
            // The starter credits of a new save land a few seconds after joining.
            Host.Frames(300);
        }
    }
}
