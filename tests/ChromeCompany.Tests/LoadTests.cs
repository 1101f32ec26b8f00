using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace ChromeCompany.Tests
{
    public class LoadTests
    {
        [Fact]
        public void AwakeMakesTheHiddenRootWithHitchAndRig()
        {
            Game.Start();
            var root = GameObject.Find("ChromeCompany");
            Assert.NotNull(root);
            Assert.Equal(HideFlags.HideAndDontSave, root.hideFlags);
            Assert.NotNull(root.GetComponent<Hitch>());
            Assert.NotNull(root.GetComponent<Rig>());
        }

        // The self-test in a game of its own: the start with CHROMECOMPANY_AUTOTEST=1 and one part asked
        // for in the settings; it hosts, runs the part, writes its results and quits.
        [Fact]
        public void TheSelfTestRunsOnePartWritesItsResultsAndQuits()
        {
            string folder = Path.Combine(Game.Folder, "selftest");
            Directory.CreateDirectory(Path.Combine(folder, "config"));
            File.WriteAllText(Path.Combine(folder, "config", Plugin.ConfigName),
                "[Debug]\nAutoTestOnly = words\n[Paths]\nContentDir = " + Path.Combine(folder, "content") + "\n");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add(folder);
            start.Environment["CHROMECOMPANY_AUTOTEST"] = "1";
            using (var game = Process.Start(start))
            {
                game.StandardOutput.ReadToEndAsync();
                Assert.True(game.WaitForExit(120000), "the self-test never quit");
            }
            string results = File.ReadAllText(Path.Combine(folder, "content", "..", "autotest", "results.txt"));
            Assert.Contains("hooks.player_ready = True", results);
            Assert.Contains("words.mantis_blades = Mantis Blades bought", results);
        }
    }
}
