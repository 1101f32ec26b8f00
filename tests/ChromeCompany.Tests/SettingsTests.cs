/*
 * Checks the plug-in's settings and content loading against a started game: the settings file it
 * writes, how BepInEx reads edited or unparsable values back, the move of a settings file from its
 * old name, the order in which the content folder is chosen, and reading pictures from that
 * folder. Every test calls Game.Start and shares that one game, so tests that change the config
 * path, an environment variable or the settings field put them back in finally blocks. Printed
 * captures console output from module load, so the message printed during start-up can still be
 * asserted later.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace ChromeCompany.Tests
{
    /// <summary>What the plug-in's log printed (standard output), kept from before the game starts.</summary>
    static class Printed
    {
        /// <summary>
        /// Every character written to the console since the module loaded. It is never cleared, so
        /// the tests can only look for text in it with Contains, not match it exactly.
        /// </summary>
        public static readonly StringBuilder Text = new StringBuilder();

        /// <summary>
        /// A module initializer runs before any other code in the test assembly, so the console is
        /// redirected before the first Game.Start and the plug-in's start-up lines are not missed.
        /// </summary>
        [ModuleInitializer]
        internal static void Keep() => Console.SetOut(TextWriter.Synchronized(new Copy(Console.Out)));

        /// <summary>
        /// Tees console output: each write is appended to Text under a lock on the builder and also
        /// passed on to the writer that was in place before, so output still shows as usual.
        /// </summary>
        sealed class Copy : TextWriter
        {
            readonly TextWriter to;
            public Copy(TextWriter to) { this.to = to; }
            public override Encoding Encoding => to.Encoding;
            public override void Write(char c) { lock (Text) Text.Append(c); to.Write(c); }
            public override void Write(string s) { lock (Text) Text.Append(s); to.Write(s); }
        }
    }

    public class SettingsTests
    {
        /// <summary>
        /// The settings file BepInEx writes under the game folder's config directory, named by
        /// Plugin.ConfigName.
        /// </summary>
        static string SettingsFile => Path.Combine(Game.Folder, "config", Plugin.ConfigName);

        [Fact]
        public void AwakeBindsTheSettingsLocatesTheContentAndSaysItLoaded()
        {
            // Lines that end in '= ' only check that the key is present, whatever its value; the
            // others also pin the default written when the game starts.
            Game.Start();
            string text = File.ReadAllText(SettingsFile);
            foreach (string line in new[] { "[Keys]", "MantisBlades = ", "Sandevistan = ", "GunSlot2 = ", "Headlamp = ", "Reload = R",
                "DropWeapon = G", "PickUpWeapon = E", "[Movement]", "CyberpunkFeel = true", "[HUD]", "HideVanillaStatus = true",
                "[Music]", "MainMenu = true", "ShipIntro = true", "[Spawn rates]", "GameMonsters = 100", "OldBirds = 100",
                "[Debug]", "AutoTest = false", "AutoTestMenuOnly = false", "AutoTestOnly = ", "[Paths]" })
                Assert.Contains(line, text);
            // The ContentDir line the game's settings were started with is the folder in use.
            Assert.Contains("ContentDir = " + Path.Combine(Game.Folder, "content"), text);
            // Content.DataDir must agree with the ContentDir in the file, which shows the located
            // folder is the configured one.
            Assert.Equal(Path.Combine(Game.Folder, "content"), Content.DataDir);
            // Read from Printed because the message is printed during Game.Start, before this test
            // runs.
            Assert.Contains("Chrome Company 0.9.91 loaded", Printed.Text.ToString());
        }

        [Fact]
        public void AnEditedSettingIsReadBackAndOneThatDoesNotParseKeepsItsDefault()
        {
            Game.Start();
            // Edits go into a copy so that the game's own settings file, shared by the other
            // tests, stays untouched.
            string copy = Path.Combine(Game.Folder, "edited.cfg");
            File.WriteAllText(copy, File.ReadAllText(SettingsFile)
                .Replace("CyberpunkFeel = true", "CyberpunkFeel = false")
                .Replace("GameMonsters = 100", "GameMonsters = 250")
                .Replace("DropWeapon = G", "DropWeapon = NoSuchKey")
                .Replace("HideVanillaStatus = true", "HideVanillaStatus = maybe"));
            // A fresh ConfigFile on the copy that does not save on init reads the edited text.
            // Each Bind passes the plug-in's own default, so any value that fails to parse falls
            // back to that default.
            var file = new ConfigFile(copy, false, null);
            // A value that parses replaces the default: false here and 250 on the next line.
            Assert.False(file.Bind("Movement", "CyberpunkFeel", Plugin.MovementFeelOn.DefaultValue, "").Value);
            Assert.Equal(250, file.Bind("Spawn rates", "GameMonsters", SpawnRates.GameMonsters.DefaultValue, "").Value);
            // NoSuchKey names no Key member, so the bound value stays at the default G.
            // HideVanillaStatus likewise stays true, because maybe is not a bool.
            Assert.Equal(Key.G, file.Bind("Keys", "DropWeapon", Plugin.DropKey.DefaultValue, "").Value);
            Assert.True(file.Bind("HUD", "HideVanillaStatus", Plugin.HideVanillaStatus.DefaultValue, "").Value);
        }

        [Fact]
        public void AnOldSettingsFileIsMovedToTheNewNameButNeverOverAnExistingOne()
        {
            Game.Start();
            var plugin = UnityEngine.Object.FindObjectOfType<Plugin>();
            // OpenSettings and the static settings field are private, so both are reached by
            // reflection. The field's value is kept first so it can be put back after OpenSettings
            // has run against the temporary folder.
            MethodInfo open = typeof(Plugin).GetMethod("OpenSettings", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo field = typeof(Plugin).GetField("settings", BindingFlags.Static | BindingFlags.NonPublic);
            object kept = field.GetValue(null);
            string was = Paths.ConfigPath, folder = Path.Combine(Game.Folder, "old-config");
            Directory.CreateDirectory(folder);
            string old = Path.Combine(folder, "kestrel.chromecompany.cfg"), mine = Path.Combine(folder, Plugin.ConfigName);
            try
            {
                // Pointing BepInEx's config path at a folder of its own lets OpenSettings run
                // without touching the game's real settings.
                Paths.ConfigPath = folder;
                File.WriteAllText(old, "[Movement]\nCyberpunkFeel = false\n");
                // First call: only the old-named file exists, so it is moved, and the new file
                // holds its edited value.
                open.Invoke(plugin, null);
                Assert.False(File.Exists(old));
                Assert.Contains("CyberpunkFeel = false", File.ReadAllText(mine));

                // A file under the new name wins; the old one is left where it is.
                File.WriteAllText(old, "[Movement]\nCyberpunkFeel = true\n");
                // Second call: both names now exist, so the old file stays and the new file keeps
                // false rather than taking the old file's true.
                open.Invoke(plugin, null);
                Assert.True(File.Exists(old));
                Assert.Contains("CyberpunkFeel = false", File.ReadAllText(mine));
            }
            finally
            {
                // Restoring the path and the field leaves later tests bound to the game's real
                // settings file.
                Paths.ConfigPath = was;
                field.SetValue(null, kept);
            }
        }

        [Fact]
        public void ContentIsFoundInTheSetFolderBesideThePluginOrThePlayersOwnAndMissingFilesGiveBlanks()
        {
            Game.Start();
            string set = Path.Combine(Game.Folder, "content");
            string beside = Path.Combine(Path.GetDirectoryName(typeof(Content).Assembly.Location), "cp-content");
            string home = Path.Combine(Game.Folder, "home"), user = Path.Combine(home, "ChromeCompany");
            // XDG_DATA_HOME is saved so the player's data folder can be pointed inside the game
            // folder and restored afterwards.
            string xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            try
            {
                Directory.CreateDirectory(home);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
                // With an empty setting, nothing beside the plugin and no settings file in the
                // player's folder, Locate falls back to cp-content inside the player's
                // ChromeCompany folder.
                Content.Locate("");
                Assert.Equal(Path.Combine(user, "cp-content"), Content.DataDir);
                Directory.CreateDirectory(user);
                // A DATA_DIR line after a comment line in the player's settings.cfg now names the
                // folder. That folder has no ready.txt, so Ready stays false.
                File.WriteAllText(Path.Combine(user, "settings.cfg"), "# moved\nDATA_DIR=" + set + "\n");
                Content.Locate("");
                Assert.Equal(set, Content.DataDir);
                Assert.False(Content.Ready);

                // A cp-content folder beside the plugin assembly that holds ready.txt beats the
                // player's DATA_DIR and is reported ready.
                Directory.CreateDirectory(beside);
                File.WriteAllText(Path.Combine(beside, "ready.txt"), "");
                Content.Locate("");
                Assert.Equal(beside, Content.DataDir);
                Assert.True(Content.Ready);
                // A folder set in the settings wins, ready or not.
                Content.Locate(set);
                Assert.Equal(set, Content.DataDir);
                Assert.False(Content.Ready);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg);
                // The beside folder is removed and the set folder located again, so later tests
                // see the same DataDir the game started with.
                if (Directory.Exists(beside)) Directory.Delete(beside, true);
                Content.Locate(set);
            }
            // Nothing in the folder: pictures, sheets, sounds and the font fall back to blanks.
            Assert.Null(Content.Texture("no_such_picture.png"));
            // A missing sheet still yields a sprite, on a blank texture 4 pixels wide. A missing
            // picture or glow gives null, and a missing sound gives no clips.
            Assert.Equal(4, Content.Sprite("no_such_atlas", "no_part").texture.width);
            Assert.Empty(Content.Clips("no_such_sound"));
            Assert.Null(Content.GlowTexture("no_such_glow"));
        }

        [Fact]
        public void ASuitPictureIsReadWithItsSizeAndPixelsAndAFileThatIsNoPictureIsNot()
        {
            Game.Start();
            // Suit pictures are read from the override folder under DataDir.
            string folder = Path.Combine(Content.DataDir, "override");
            Directory.CreateDirectory(folder);
            // A 6 by 3 picture with one red pixel at x 5, y 2. Pixel arrays run row by row from
            // the bottom, so that pixel lands at index 2 × 6 + 5 = 17.
            var drawn = new Texture2D(6, 3);
            drawn.SetPixel(5, 2, Color.red);
            File.WriteAllBytes(Path.Combine(folder, "picture_test.png"), drawn.EncodeToPNG());
            // Text saved under a .png name checks that the extension alone does not make Picture
            // return a texture.
            File.WriteAllText(Path.Combine(folder, "no_picture_test.png"), "not a picture");

            try
            {
                Texture2D read = CustomSuits.Picture("picture_test.png", "test");
                Assert.Equal((6, 3), (read.width, read.height));
                Assert.Equal(new Color32(255, 0, 0, 255), read.GetPixels32()[17]);
                Assert.Null(CustomSuits.Picture("no_picture_test.png", "test"));
            }
            finally
            {
                File.Delete(Path.Combine(folder, "picture_test.png"));
                File.Delete(Path.Combine(folder, "no_picture_test.png"));
            }
        }

        [Fact]
        public void APictureAndTheSameFileReadAsANormalMapAreKeptApart()
        {
            Game.Start();
            string file = Path.Combine(Content.DataDir, "normal_test.png");
            var drawn = new Texture2D(2, 2);
            drawn.SetPixel(0, 0, new Color32(51, 102, 153, 255));
            File.WriteAllBytes(file, drawn.EncodeToPNG());
            try
            {
                Assert.Equal(new Color32(51, 102, 153, 255), Content.Texture("normal_test.png").GetPixels32()[0]);
                // Reading the same file with both flags set must not hand back the first texture.
                // The expected pixel has the red 51 in alpha and the blue 153 in green, so a
                // shared result would fail one of the two asserts.
                Assert.Equal(new Color32(255, 153, 255, 51), Content.Texture("normal_test.png", true, true).GetPixels32()[0]);
            }
            finally { File.Delete(file); }
        }
    }
}
