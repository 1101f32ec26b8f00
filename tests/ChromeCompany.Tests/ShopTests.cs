/*
 * These tests drive the plug-in's shops and saves through the ship's terminal, using Host.Type,
 * whose replies they check along with the credit arithmetic. Most tests play inside InSave. InSave
 * switches the game to another save file name, and reconnecting the player then makes the plug-in
 * load that save. Afterwards InSave switches back to LCSaveFile1 and restores the credits and
 * quota. PickOnHostPanel builds a bare MenuManager to choose a difficulty mode the way the host
 * menu does. Tests that change shared statics, such as DevLock.Open or the game's item list, put
 * them back in finally.
 */
using System;
using System.Linq;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ChromeCompany.Tests
{
    public class ShopTests
    {
        static Terminal Terminal => Host.Terminal;

        /// <summary>Plays on another save file, joined as the game joins one, then goes back to the
        /// shared game's own save with its credits and quota.</summary>
        static void InSave(string file, Action play)
        {
            Game.Start();
            var time = TimeOfDay.Instance;
            (int credits, int fulfilled, int quotas) = (Terminal.groupCredits, time.quotaFulfilled, time.timesFulfilledQuota);
            // The name must be set before the reconnect, because the reconnect is what makes the
            // save be read.
            GameNetworkManager.Instance.currentSaveFileName = file;
            try { Host.Player.ConnectClientToPlayerObject(); play(); }
            finally
            {
                // The shared game's own save, which the reconnect then loads again.
                GameNetworkManager.Instance.currentSaveFileName = "LCSaveFile1";
                Host.Player.ConnectClientToPlayerObject();
                (Terminal.groupCredits, time.quotaFulfilled, time.timesFulfilledQuota) = (credits, fulfilled, quotas);
            }
        }

        [Fact]
        public void TheShopsListTheirWaresAndABuyIsPaidForAndASaleRefunded()
        {
            InSave("shop-lists", () =>
            {
                Terminal.groupCredits = 1000;
                Assert.Contains("RIPPERDOC // installed on the spot", Host.Type("ripperdoc"));
                Assert.Contains("Type MANTIS to buy.", Host.Type("cyberware"));
                Assert.Contains("BLACK MARKET // no questions", Host.Type("black market"));
                Assert.Contains("Type UNITY to buy.", Host.Type("budget arms"));
                Assert.Contains("PREEM SHIP UPGRADES", Host.Type("ship"));

                // 1000 − 40 = 960.
                Assert.Contains("Built-in Headlamp installed for $40.", Host.Type("buy headlamp"));
                Assert.Equal(960, Terminal.groupCredits);
                Assert.Contains("INSTALLED", Host.Type("ripperdoc"));
                // Removing the headlamp gives back $20 of its $40: 960 + 20 = 980.
                Assert.Contains("Built-in Headlamp removed. $20 returned.", Host.Type("uninstall headlamp"));
                Assert.Equal(980, Terminal.groupCredits);
                Assert.Contains("Type HEADLAMP to buy.", Host.Type("ripperdoc"));

                Assert.Contains("TRACK needs the Entity Tracker.", Host.Type("track"));
                Assert.Contains("Entity Tracker fitted to the ship for $100.", Host.Type("tracker"));
                Host.Type("sell tracker");
                Assert.Contains("Nothing to track in orbit.", Host.Type("track"));
                // Credits end at 980 − 100 = 880, and TRACK above still found the tracker. So the
                // sell neither refunded the tracker nor took it away.
                Assert.Equal(880, Terminal.groupCredits);
            });
        }

        [Fact]
        public void AmmoIsSoldByTheLotOnlyForAGunOwnedAndTheGunSellsBack()
        {
            InSave("shop-ammo", () =>
            {
                Terminal.groupCredits = 1000;
                // Ammo is refused without a gun that takes it, and nothing is charged.
                Assert.Contains("You have no gun that takes", Host.Type("light ammo"));
                Assert.Equal(1000, Terminal.groupCredits);
                Assert.Contains("bought for $75", Host.Type("buy unity"));
                // The small-ammo pool before the purchase; the lot must add exactly 100 rounds to
                // it.
                int carried = AmmoPool.Get("small");
                Assert.Contains("100 rounds of", Host.Type("light ammo 2"));
                // 1000 − 75 for the gun − 150 for the ammo = 775.
                Assert.Equal(1000 - 75 - 150, Terminal.groupCredits);
                Assert.Equal(carried + 100, AmmoPool.Get("small"));
                Assert.Contains("sold back. $37 returned.", Host.Type("sell unity"));
                // $37 back on the $75 gun: 775 + 37 = 812.
                Assert.Equal(1000 - 75 - 150 + 37, Terminal.groupCredits);
            });
        }

        [Fact]
        public void APurchaseWithTooFewCreditsTakesNothingAndOtherWordsGoToTheGame()
        {
            InSave("shop-refused", () =>
            {
                Terminal.groupCredits = 100;
                Assert.Contains("Not enough credits.", Host.Type("buy mantis"));
                // The ship upgrade is refused the same way as the implant.
                Assert.Contains("Not enough credits.", Host.Type("accm"));
                Assert.Equal(100, Terminal.groupCredits);
                Assert.DoesNotContain("INSTALLED", Host.Type("ripperdoc"));
                Assert.Contains("Mantis Blades is not installed.", Host.Type("sell mantis"));
                // The game's own words still answer.
                Assert.Contains("To see the company store's selection of useful items.", Host.Type("help"));
                // The game's own command leaves the credits untouched.
                Assert.Equal(100, Terminal.groupCredits);
            });
        }

        [Fact]
        public void HelpAndMoonsPagesListTheModsAdditions()
        {
            Game.Start();
            string help = Host.Type("help");
            Assert.Contains(">RIPPERDOC", help);
            Assert.Contains(">BUDGET ARMS", help);
            Assert.Contains(">SELL [item]", help);
            // The plug-in's shop lines appear above the game's MOONS entry on the help page.
            Assert.True(help.IndexOf(">BLACK MARKET") < help.IndexOf(">MOONS"));
            string moons = Host.Type("moons");
            Assert.Contains("* Experimentation", moons);
            // The mod's moon is listed exactly once.
            Assert.Single(moons.Split('\n'), line => line.StartsWith("* Opposition"));
        }

        [Fact]
        public void TheModsMoonIsRoutedToOnConfirmAtItsPrice()
        {
            InSave("shop-moon", () =>
            {
                StartOfRound round = StartOfRound.Instance;
                SelectableLevel home = round.currentLevel;
                int price = Sheets.Moons.Luna.price;
                try
                {
                    // One credit short of the price.
                    Terminal.groupCredits = price - 1;
                    Assert.Contains("The cost to route to 37 Opposition is $" + price, Host.Type("opposition"));
                    Assert.Contains("You do not have enough credits", Host.Type("confirm"));

                    Terminal.groupCredits = 1000;
                    Host.Type("opposition");
                    // Another command typed between the route and CONFIRM drops the pending route,
                    // so the confirm routes nowhere and charges nothing.
                    Host.Type("ripperdoc");
                    Host.Type("confirm");
                    Assert.Same(home, round.currentLevel);
                    Assert.Equal(1000, Terminal.groupCredits);

                    // An abbreviation of the moon's name is accepted, and a bare "c" confirms.
                    Assert.Contains("Please CONFIRM", Host.Type("route opp"));
                    Assert.Contains("Routing autopilot to 37 Opposition", Host.Type("c"));
                    Assert.Equal(1000 - price, Terminal.groupCredits);
                    Assert.Equal("37 Opposition", round.currentLevel.PlanetName);
                    Host.Type("opposition");
                    // Confirming a route to the moon already orbited charges nothing.
                    Assert.Contains("already orbiting", Host.Type("confirm"));
                    Assert.Equal(1000 - price, Terminal.groupCredits);
                }
                finally { round.currentLevel = home; }
            });
        }

        [Fact]
        public void CyberwareIsKeptPerSaveAndClearedWhenTheSaveIsReset()
        {
            InSave("shop-kept", () =>
            {
                Terminal.groupCredits = 1000;
                Host.Type("buy mantis");
                Host.Type("buy knife");
                // The next start of this save reads what the last one wrote.
                Host.Player.ConnectClientToPlayerObject();
                Assert.True(Cyberware.Has("mantis_blades"));
                Assert.Contains("Type SELL KNIFE", Host.Type("budget arms"));
                // Another save does not have this save's implant.
                InSave("shop-other", () => Assert.False(Cyberware.Has("mantis_blades")));

                // The nested InSave left the game on LCSaveFile1, so this save has to be chosen
                // and loaded again.
                GameNetworkManager.Instance.currentSaveFileName = "shop-kept";
                Host.Player.ConnectClientToPlayerObject();
                // Fired: the host keeps its gear until the game resets the save.
                StartOfRound.Instance.EndPlayersFiredSequenceClientRpc();
                Assert.True(Cyberware.Has("mantis_blades"));
                // The game's save reset is what clears the gear.
                GameNetworkManager.Instance.ResetSavedGameValues();
                Assert.False(Cyberware.Has("mantis_blades"));
                Host.Player.ConnectClientToPlayerObject();
                Assert.Contains("Type MANTIS to buy.", Host.Type("ripperdoc"));
            });
        }

        [Fact]
        public void DeathSellsTheWeaponsAndLeavesTheImplantsWithTheBody()
        {
            InSave("shop-death", () =>
            {
                PlayerControllerB player = Host.Player;
                Terminal.groupCredits = 1000;
                Host.Type("buy knife");
                Host.Type("buy mantis");
                // The credits after both purchases; the death adds $17 for the knife.
                int credits = Terminal.groupCredits;
                try
                {
                    player.KillPlayer(Vector3.zero);
                    Host.Frames(2);
                    Assert.Equal(credits + 17, Terminal.groupCredits);
                    Assert.False(Cyberware.Has("combat_knife"));
                    // The implant stays with the body rather than being sold.
                    Assert.Equal(1, Cyberware.WithBody);
                }
                finally
                {
                    // The player is revived by hand, so the test can go on and later tests find a
                    // living player.
                    player.isPlayerDead = false;
                    player.isPlayerControlled = true;
                    player.health = 100;
                    Host.Frames(1);
                }
                // The game ended before the body was seen: the implant is back on the next start.
                player.ConnectClientToPlayerObject();
                Assert.True(Cyberware.Has("mantis_blades"));
            });
        }

        /// <summary>
        /// Counts flashlights that are in the ship room and spawned on the network, including
        /// inactive ones.
        /// </summary>
        static int Aboard() => UnityEngine.Object.FindObjectsOfType<FlashlightItem>(true).Count(f => f.isInShipRoom && f.GetComponent<Unity.Netcode.NetworkObject>().IsSpawned);

        [Fact]
        public void ANewSaveGetsTheStarterCreditsAndItemsOnce()
        {
            Game.Start();
            // The game's Pro-flashlight, which the host's round does not list.
            var item = ScriptableObject.CreateInstance<Item>();
            item.itemName = "Pro-flashlight";
            item.spawnPrefab = new GameObject("FlashlightItem", typeof(FlashlightItem), typeof(Unity.Netcode.NetworkObject));
            // The inactive template is not spawned, so Aboard does not count it. The finally block
            // destroys it together with any other inactive flashlight.
            item.spawnPrefab.SetActive(false);
            var items = StartOfRound.Instance.allItemsList.itemsList;
            // At the front of the list, where the starter items are looked up.
            items.Insert(0, item);
            int before = Aboard();
            try
            {
                InSave("shop-starter", () =>
                {
                    // Credits start at zero, so the amount seen after 250 frames is exactly the
                    // starter grant.
                    Terminal.groupCredits = 0;
                    Host.Frames(250);
                    Assert.Equal(Sheets.Economy.StarterCredits.amount, Terminal.groupCredits);
                    Assert.Equal(before + 1, Aboard());
                    // A second start of the same save must not grant the credits or the flashlight
                    // again.
                    Host.Player.ConnectClientToPlayerObject();
                    Host.Frames(250);
                    Assert.Equal(Sheets.Economy.StarterCredits.amount, Terminal.groupCredits);
                    Assert.Equal(before + 1, Aboard());
                });
            }
            finally
            {
                items.Remove(item);
                foreach (var light in UnityEngine.Object.FindObjectsOfType<FlashlightItem>(true).Where(f => !f.gameObject.activeSelf))
                    UnityEngine.Object.DestroyImmediate(light.gameObject);
            }
        }

        /// <summary>The host panel as the game shows it: Host clicked, a file picked, Confirm.</summary>
        static void PickOnHostPanel(string file, string mode)
        {
            var menu = new GameObject("MenuManager").AddComponent<MenuManager>();
            menu.hostSettingsPanel = new GameObject("HostSettingsContainer", typeof(RectTransform));
            try
            {
                // Host is clicked before a file is picked, as in the game; the mode buttons are
                // then looked for under the panel.
                menu.ClickHostButton();
                GameNetworkManager.Instance.currentSaveFileName = file;
                // The slot picks the file whose name was set just before it.
                new GameObject("SaveFileSlot").AddComponent<SaveFileUISlot>().SetFileToThis();
                // Exactly one button must be named for the mode.
                menu.hostSettingsPanel.GetComponentsInChildren<Button>().Single(b => b.name == "mode_" + mode).onClick.Invoke();
                menu.ConfirmHostButton();
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(menu.hostSettingsPanel);
                UnityEngine.Object.DestroyImmediate(menu.gameObject);
                // Only one SaveFileUISlot is expected to be present.
                UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<SaveFileUISlot>().gameObject);
            }
        }

        [Fact]
        public void HardcorePickedForANewSaveScalesPricesAndStaysWithTheSave()
        {
            Game.Start();
            try
            {
                PickOnHostPanel("shop-hardcore", "hardcore");
                InSave("shop-hardcore", () =>
                {
                    Terminal.groupCredits = 1000;
                    // Hardcore scales the $60 stim to 60 × 1.5 = $90: 1000 − 90 = 910.
                    Assert.Contains("installed for $90.", Host.Type("buy stim"));
                    Assert.Equal(910, Terminal.groupCredits);
                    Host.Player.ConnectClientToPlayerObject();
                    // Rounded up, so a price of 250 would show as $375.
                    Assert.Contains("$" + Mathf.CeilToInt(Sheets.Shop.ShopMantis.price * 1.5f), Host.Type("ripperdoc"));
                });
                // A save with no mode in it, and a save already started, keep theirs.
                ES3.Save("GroupCredits", 60, "shop-no-mode");
                // This save already has credits in it but no mode, so Hardcore is not applied and
                // the stim stays at $60.
                PickOnHostPanel("shop-no-mode", "hardcore");
                InSave("shop-no-mode", () => Assert.Contains("installed for $60.", Host.Type("buy stim")));
                // The shared save has already been played, so it stays Normal after the reconnect.
                PickOnHostPanel("LCSaveFile1", "hardcore");
                Host.Player.ConnectClientToPlayerObject();
                Assert.Equal("Normal", Modes.Row.name);
            }
            finally { Host.Player.ConnectClientToPlayerObject(); }
        }

        [Fact]
        public void TheAccmRaisesTheCyberwareLimitWhenAQuotaIsMet()
        {
            InSave("shop-accm", () =>
            {
                Terminal.groupCredits = 2000;
                int limit = Psychosis.Limit;
                // Meeting a quota without the ACCM leaves the limit as it was.
                TimeOfDay.Instance.SetNewProfitQuota();
                Assert.Equal(limit, Psychosis.Limit);
                Assert.Contains("ACCM fitted to the ship", Host.Type("accm"));
                TimeOfDay.Instance.SetNewProfitQuota();
                // With the ACCM fitted, each quota met adds quotaLoad to the limit.
                Assert.Equal(limit + Sheets.Shipupgrades.Accm.quotaLoad, Psychosis.Limit);
                Assert.Contains("/ " + Psychosis.Limit, Host.Type("ripperdoc"));
            });
        }

        [Fact]
        public void TheDevPanelOpensOnlyWithItsCode()
        {
            bool was = DevLock.Open;
            // The panel starts locked; finally puts the lock back the way it was.
            DevLock.Open = false;
            try
            {
                InSave("shop-dev", () =>
                {
                    Terminal.groupCredits = 100;
                    // A wrong code, and a tool asked for without the code, both leave the panel
                    // closed and the credits untouched.
                    Assert.DoesNotContain("DEV PANEL", Host.Type("dev 1234"));
                    Assert.DoesNotContain("DEV PANEL", Host.Type("dev money"));
                    Assert.Equal(100, Terminal.groupCredits);
                    // The right code opens the panel, and opening it costs nothing.
                    Assert.Contains("Type DEV MONEY.", Host.Type("dev 6193"));
                    Assert.Equal(100, Terminal.groupCredits);
                    Host.Type("dev money");
                    Assert.Equal(100 + Sheets.Economy.DevGrant.amount, Terminal.groupCredits);
                    Assert.Contains("Nothing available here yet.", Host.Type("black market"));
                    // Unlocking fills the black market, which was empty before.
                    Host.Type("dev unlock");
                    Assert.Contains("Type BERSERK to buy.", Host.Type("black market"));
                    // The same command places the dummy and then removes it.
                    Assert.Contains("Dummy standing in front of you", Host.Type("dev dummy"));
                    Assert.Contains("Dummy removed.", Host.Type("dev dummy"));
                });
            }
            finally { DevLock.Open = was; }
        }
    }
}
