/*
 * Exercises, from the host's side, what the plug-in changes in a started game: which Harmony
 * patches are on, how network messages travel between host and simulated clients, the HUD's values
 * and visibility, chat logging, terminal scrolling, the themed menu and terminal, and the view of
 * another player's held weapon. Every test shares one game through Game.Start and advances it with
 * Host.Frames or EngineHost.RunFrame so that per-frame updates run. Finally blocks disconnect
 * clients, restore counters and destroy the objects each test built, since anything left over
 * would change the next test's numbers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace ChromeCompany.Tests
{
    /// <summary>What the plug-in does to the world around the player: its patches, its network
    /// messages, the HUD, the menu and terminal theme, and other players' gear.</summary>
    public class WorldTests
    {
        static NetworkManager Session => NetworkManager.Singleton;

        /// <summary>
        /// Finds a HUD element by its child name under the plug-in's HUD root and takes its text
        /// even while inactive, so a hidden element can still be read.
        /// </summary>
        static TextMeshProUGUI HudText(string id) =>
            GameObject.Find("ChromeCompany_HUD").transform.Find(id).GetComponentInChildren<TextMeshProUGUI>(true);

        /// <summary>
        /// The theme tests compare hue only, so a tint that changes brightness or saturation but
        /// keeps the theme's hue still passes.
        /// </summary>
        static float Hue(Color c) { Color.RGBToHSV(c, out float h, out _, out _); return h; }

        // ---- patches ----------------------------------------------------------

        [Fact]
        public void EveryPatchClassIsOnItsGameMethod()
        {
            Game.Start();
            // Collects each class that owns at least one prefix, postfix, transpiler or finalizer
            // registered under Plugin.Id on any patched method.
            var applied = new HashSet<System.Type>();
            foreach (MethodBase target in Harmony.GetAllPatchedMethods())
            {
                var info = Harmony.GetPatchInfo(target);
                foreach (var patch in info.Prefixes.Concat(info.Postfixes).Concat(info.Transpilers).Concat(info.Finalizers))
                    if (patch.owner == Plugin.Id) applied.Add(patch.PatchMethod.DeclaringType);
            }
            // Reverse patches (a copy of a game method to call) leave no patch on the game's method.
            var classes = typeof(Plugin).Assembly.GetTypes().Where(t => t.GetCustomAttributes<HarmonyPatch>(false).Any()
                && !t.GetMethods(AccessTools.all).Any(m => m.GetCustomAttributes<HarmonyReversePatch>().Any()));
            // NotEmpty guards against the type filter finding nothing, which would make the next
            // check pass trivially. A failure there lists the names of classes whose patches never
            // landed.
            Assert.NotEmpty(classes);
            Assert.Empty(classes.Where(t => !applied.Contains(t)).Select(t => t.FullName));

            // The player's hit method is an explicit interface member, so it is looked up by its
            // qualified name IHittable.Hit.
            var hit = Harmony.GetPatchInfo(AccessTools.Method(typeof(PlayerControllerB), "IHittable.Hit"));
            Assert.Contains(hit.Postfixes, p => p.owner == Plugin.Id && p.PatchMethod.Name == "PlayerHitPostfix");
        }

        // ---- network messages -----------------------------------------

        [Fact]
        public void AMessageTheHostSendsIsHandledByEachClient()
        {
            Game.Start();
            // Net.Bound must already be true after start-up, or no message below would be handled.
            Assert.True(Net.Bound);
            var time = TimeOfDay.Instance;
            int before = time.quotaFulfilled;
            // With one client connected the quota rises by exactly 250, not 500. The host adds
            // nothing itself, and the single client's handler adds it once in this shared game.
            Session.ConnectClient(1);
            try { Net.Send(Net.Kind.Quota, 250, -3); }
            finally { Session.DisconnectClient(1); }
            Assert.Equal(before + 250, time.quotaFulfilled);

            // With no client connected the host sends to nobody, not to itself.
            Net.Send(Net.Kind.Quota, 250, -3);
            Assert.Equal(before + 250, time.quotaFulfilled);
            // Put back by hand, because this test has no finally block for the quota.
            time.quotaFulfilled = before;
        }

        [Fact]
        public void TheHostTakesRequestsRelaysEventsAndIgnoresItsOwnKinds()
        {
            Game.Start();
            var time = TimeOfDay.Instance;
            // Credits and quota are saved so the finally block can undo the client requests below.
            int credits = Host.Terminal.groupCredits, quota = time.quotaFulfilled;
            Session.ConnectClient(1);
            Session.ConnectClient(2);
            try
            {
                // A client's credits request is applied by the host.
                Session.Play(1, () => Net.Send(Net.Kind.Credits, 50));
                Assert.Equal(credits + 50, Host.Terminal.groupCredits);
                // ...never below zero.
                Session.Play(1, () => Net.Send(Net.Kind.Credits, -1000000));
                Assert.Equal(0, Host.Terminal.groupCredits);
                // A kind only the host sends is not taken from a client.
                Session.Play(1, () => Net.Send(Net.Kind.Quota, 500, -3));
                Assert.Equal(quota, time.quotaFulfilled);
                // A player's event goes on to the other clients, not back to its sender.
                int received = Net.Received;
                Session.Play(1, () => Net.Send(Net.Kind.Lamp, 0, 1));
                // The count rises by exactly two: the host receiving the event and client 2
                // getting it relayed. An echo to client 1 would make it three.
                Assert.Equal(received + 2, Net.Received);
            }
            finally
            {
                Session.DisconnectClient(1);
                Session.DisconnectClient(2);
                Host.Terminal.groupCredits = credits;
                time.quotaFulfilled = quota;
            }
        }

        // ---- others see your gear -----------------------------------------------------

        [Fact]
        public void AnotherPlayersHeldWeaponShowsOnTheirBody()
        {
            Game.Start();
            var round = StartOfRound.Instance;
            var players = round.allPlayerScripts;
            // A second player with client id 1 is appended to allPlayerScripts so that Worn has a
            // body for the Held messages from client 1.
            var other = new GameObject("Player (1)").AddComponent<PlayerControllerB>();
            other.playerClientId = 1;
            other.isPlayerControlled = true;
            round.allPlayerScripts = new[] { players[0], other };
            Session.ConnectClient(1);
            try
            {
                // The first row of the Worn sheet is what Held value 1 should show, described as
                // weapon, then "as", then shape.
                var row = Sheets.Worn.All[0];
                Session.Play(1, () => Net.Send(Net.Kind.Held, 1, 1));
                // Two frames let the view be built before Describe and Find check it.
                Host.Frames(2);
                Assert.Contains(row.weapon + " as " + row.shape, Worn.Describe(1));
                Assert.NotNull(GameObject.Find("ChromeCompany_Worn"));

                // Put away: the view goes; and the local player's own message is not shown on them.
                Session.Play(1, () => Net.Send(Net.Kind.Held, 0, 1));
                Assert.Equal("nothing shown", Worn.Describe(1));
                // Player 0 is the local host, so showing gear for it adds nothing to Shown.
                Worn.Show(0, 1);
                Assert.False(Worn.Shown.ContainsKey(0));
            }
            finally
            {
                Session.DisconnectClient(1);
                round.allPlayerScripts = players;
                Object.Destroy(other.gameObject);
                // Object.Destroy takes effect only at the end of a frame, so one more frame
                // removes the added player before the next test.
                Host.Frames(1);
            }
        }

        // ---- HUD ----------------------------------------------------------------------

        [Fact]
        public void TheHudFollowsCreditsHealthAndQuota()
        {
            Game.Start();
            var player = Host.Player;
            int health = player.health;
            // Leaving the terminal first makes sure the HUD is showing when its texts are read.
            Host.Terminal.QuitTerminal();
            Host.Terminal.groupCredits += 137;
            TimeOfDay.Instance.quotaFulfilled += 40;
            player.DamagePlayer(30);
            try
            {
                // Two frames let the HUD pick up the new credits, damage and quota.
                Host.Frames(2);
                Assert.Equal("E$ " + Host.Terminal.groupCredits, HudText("eddies_text").text);
                // HP is shown scaled to Cyberware.MaxHealth and rounded. For example, 70 health
                // with a maximum of 130 shows 70 × 130 / 100 = 91.
                Assert.Equal(Mathf.RoundToInt(player.health * Cyberware.MaxHealth / 100f).ToString(), HudText("hp_text").text);
                Assert.Equal("E$ " + TimeOfDay.Instance.quotaFulfilled + " / " + TimeOfDay.Instance.profitQuota, HudText("job_quota").text);

                // At the terminal the HUD steps aside, and comes back after.
                Host.Type("help");
                Host.Frames(1);
                Assert.False(HudText("eddies_text").gameObject.activeInHierarchy);
                Host.Terminal.QuitTerminal();
                Host.Frames(1);
                Assert.True(HudText("eddies_text").gameObject.activeInHierarchy);
            }
            finally
            {
                // Health is set back directly rather than healed, and credits and quota are undone
                // by the same amounts they were raised.
                Host.Terminal.groupCredits -= 137;
                TimeOfDay.Instance.quotaFulfilled -= 40;
                player.health = health;
            }
        }

        [Fact]
        public void ChatLinesAreLoggedOnceWithoutTags()
        {
            Game.Start();
            int logged = GameHud.Logged;
            // The same tagged line twice, then a line of tags only with an empty name. Only the
            // first counts: the repeat is dropped, and the last line is empty once its tags are
            // stripped.
            HUDManager.Instance.AddChatMessage("<color=red>meet at the ship</color>", "Ann");
            HUDManager.Instance.AddChatMessage("<color=red>meet at the ship</color>", "Ann");
            HUDManager.Instance.AddChatMessage("<b></b>", "");
            Host.Frames(1);
            Assert.Equal(logged + 1, GameHud.Logged);
            // Tags are stripped, and the name is joined to the text with a colon and a space.
            Assert.Equal("Ann: meet at the ship", GameHud.LastLine);
            Assert.Contains("Ann: meet at the ship", HudText("chat_log").text);
        }

        [Fact]
        public void TheWheelScrollsTheTerminalAPageAtATime()
        {
            Game.Start();
            var player = Host.Player;
            var bar = new GameObject("Scrollbar").AddComponent<Scrollbar>();
            // A size of 0.25 leaves 0.75 of the bar to travel, so one page is terminalScroll ×
            // 0.25 / 0.75. With a terminalScroll of 0.6, that is 0.2.
            bar.size = 0.25f;
            bar.value = 0.5f;
            player.terminalScrollVertical = bar;
            var scroll = typeof(PlayerControllerB).GetMethod("ScrollMouse_performed", BindingFlags.NonPublic | BindingFlags.Instance);
            void Wheel(float notches) => scroll.Invoke(player, new object[] { new InputAction.CallbackContext(notches) });
            try
            {
                Host.Type("help");
                // A wheel value of 120 and one of -1 each move exactly one page, so only the sign
                // counts: up one page, then down two, ending one page below 0.5.
                Wheel(120f);
                Assert.Equal(0.5f + Sheets.Gamehud.Hud.terminalScroll * 0.25f / 0.75f, bar.value, 3);
                Wheel(-1f);
                Wheel(-1f);
                Assert.Equal(0.5f - Sheets.Gamehud.Hud.terminalScroll * 0.25f / 0.75f, bar.value, 3);

                // Away from the terminal the wheel is the game's again.
                Host.Terminal.QuitTerminal();
                float at = bar.value;
                Wheel(1f);
                Assert.Equal(at, bar.value);
            }
            finally
            {
                // Quits only if a failed assertion left the terminal open.
                if (Host.Terminal.terminalInUse) Host.Terminal.QuitTerminal();
                player.terminalScrollVertical = null;
                Object.Destroy(bar.gameObject);
            }
        }

        // ---- main menu and terminal theme ---------------------------------------------

        [Fact]
        public void TheMainMenuWearsTheTheme()
        {
            Game.Start();
            // The theme keepers that already exist are remembered, so the ones created by this
            // test can be told apart.
            var keepers = Object.FindObjectsOfType<MenuThemeKeeper>(true).ToList();
            var menu = new GameObject("Canvas");
            // The canvas stays inactive until MenuManager is added, so the container, the panel
            // and the manager are all present when it becomes active.
            menu.SetActive(false);
            menu.AddComponent<Canvas>();
            var container = new GameObject("MenuContainer", typeof(RectTransform));
            container.transform.SetParent(menu.transform, false);
            var panel = container.AddComponent<Image>();
            panel.color = new Color(0.1f, 0.4f, 0.9f, 1f);
            menu.AddComponent<MenuManager>();
            menu.SetActive(true);
            try
            {
                EngineHost.RunFrame();
                // The HUD's canvas is up only because the tests share one game; in the game the
                // menu has none. It keeps its own colours.
                foreach (var keeper in Object.FindObjectsOfType<MenuThemeKeeper>(true))
                    if (keeper.gameObject != menu && !keepers.Contains(keeper)) Object.DestroyImmediate(keeper);
                Host.Frames(3);
                var theme = Sheets.Menu.Theme;
                // The panel started blue, so a hue that matches the theme row to two decimals
                // shows it was recoloured.
                Assert.Equal(Hue(new Color(theme.r, theme.g, theme.b)), Hue(panel.color), 2);
                Assert.Equal(Sheets.Menu.Credit.text, container.transform.Find("ChromeCompany_Credit").GetComponent<TextMeshProUGUI>().text);
                Assert.NotNull(container.transform.Find("ChromeCompany_Wave"));
            }
            finally { Object.DestroyImmediate(menu); }
        }

        [Fact]
        public void TheTerminalScreenAndLightWearTheTheme()
        {
            Game.Start();
            var terminal = new GameObject("Terminal (screen)");
            // Built inactive, like the menu, so the Terminal's screen and light references are set
            // before the object becomes active.
            terminal.SetActive(false);
            var screen = new GameObject("TerminalUI").AddComponent<Canvas>();
            screen.transform.SetParent(terminal.transform, false);
            var words = new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            words.transform.SetParent(screen.transform, false);
            words.color = new Color(0.2f, 0.9f, 0.3f, 1f);
            var t = terminal.AddComponent<Terminal>();
            t.terminalUIScreen = screen;
            t.terminalLight = terminal.AddComponent<Light>();
            t.terminalLight.color = new Color(0.3f, 1f, 0.4f);
            terminal.SetActive(true);
            try
            {
                Host.Frames(3);
                // The light and the text both started green and must end at the hue of the menu
                // sheet's Terminal row.
                var row = Sheets.Menu.Terminal;
                float hue = Hue(new Color(row.r, row.g, row.b));
                Assert.Equal(hue, Hue(t.terminalLight.color), 2);
                Assert.Equal(hue, Hue(words.color), 2);
            }
            finally { Object.DestroyImmediate(terminal); }
        }
    }
}
