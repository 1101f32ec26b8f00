using System.Diagnostics;
using System.IO;
using System.Linq;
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

        /// <summary>The start in a game of its own, on the folder, with its settings file; with the
        /// self-test on, it plays and quits by itself, else it quits at the end of its (empty) input.</summary>
        static void Play(string folder, string settings, bool selfTest = false)
        {
            Directory.CreateDirectory(Path.Combine(folder, "config"));
            File.WriteAllText(Path.Combine(folder, "config", Plugin.ConfigName), settings);
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add(folder);
            if (selfTest) start.Environment["CHROMECOMPANY_AUTOTEST"] = "1";
            using (var game = Process.Start(start))
            {
                if (!selfTest) game.StandardInput.Close();
                game.StandardOutput.ReadToEndAsync();
                Assert.True(game.WaitForExit(120000), "the game never quit");
            }
        }

        // The self-test: one part asked for in the settings; it hosts, runs the part, writes its results
        // and quits.
        [Fact]
        public void TheSelfTestRunsOnePartWritesItsResultsAndQuits()
        {
            string folder = Path.Combine(Game.Folder, "selftest");
            Play(folder, "[Debug]\nAutoTestOnly = words\n[Paths]\nContentDir = " + Path.Combine(folder, "content") + "\n", selfTest: true);
            string results = File.ReadAllText(Path.Combine(folder, "content", "..", "autotest", "results.txt"));
            Assert.Contains("hooks.player_ready = True", results);
            Assert.Contains("words.mantis_blades = Mantis Blades bought", results);
        }

        // A suit's picture put in the content folder's override folder: the suit is added, and the
        // skins export writes it out as that picture.
        [Fact]
        public void ASuitWhosePictureLoadedIsExportedAsThatPicture()
        {
            string folder = Path.Combine(Game.Folder, "skins"), content = Path.Combine(folder, "content");
            Directory.CreateDirectory(Path.Combine(content, Sheets.Skins.Suits.overrideFolder));
            File.WriteAllText(Path.Combine(content, "ready.txt"), "");
            var red = new Texture2D(8, 8);
            red.SetPixels32(Enumerable.Repeat(new Color32(200, 30, 30, 255), 64).ToArray());
            File.WriteAllBytes(Path.Combine(content, Sheets.Skins.Suits.overrideFolder, Sheets.Suits.Custom2.file), red.EncodeToPNG());
            Play(folder, "[Paths]\nContentDir = " + content + "\n");
            var exported = new Texture2D(2, 2);
            Assert.True(exported.LoadImage(File.ReadAllBytes(Path.Combine(content, Sheets.Skins.Suits.exportFolder, "suit_Samurai_Suit.png"))));
            Assert.Equal(red.GetPixels32(), exported.GetPixels32());
        }
    }
}
