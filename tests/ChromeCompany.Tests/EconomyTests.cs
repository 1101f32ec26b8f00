/*
 * Tests the run-wide systems: quota payouts and bounties, the black market unlock, sanity and its
 * effects, contracts, the day's scrap, the compressor, the reactor lung, orders, ship upgrades,
 * moon modifiers and spawn rates. Enemies and items are built as the game builds them, copied from
 * prefabs held under an inactive object. Land and Orbit move the round, and Seconds runs it in
 * quarter-second frames. The constructor records the counters and every enemy and item already in
 * the scene; Dispose writes the counters back and destroys what a test made. Tests that land
 * always call Orbit in a finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using Xunit;

namespace ChromeCompany.Tests
{
    /// <summary>The game's butler, by its class name (the black market's cleaver opens on its kill).</summary>
    public class ButlerEnemyAI : EnemyAI { }

    /// <summary>Sanity and cyberpsychosis, the economy, moon modifiers and spawn rates.</summary>
    public class EconomyTests : IDisposable
    {
        /// <summary>
        /// Created once and shared by every test; the prefabs under it stay inactive.
        /// </summary>
        static Transform prefabs;
        /// <summary>
        /// Everything present at the start; any enemy or item not in this set was made by the test,
        /// and Dispose removes it.
        /// </summary>
        readonly System.Collections.Generic.HashSet<Component> found;
        readonly int items, credits, quota, fulfilled, quotas;
        readonly float sanity, clock;

        /// <summary>Each test starts with the enemies, items and item kinds, the credits, quota, sanity
        /// and time of day it finds in the game...</summary>
        public EconomyTests()
        {
            Game.Start();
            // The length of the item list, so Dispose can cut off the items that Item appended.
            items = StartOfRound.Instance.allItemsList.itemsList.Count;
            var time = TimeOfDay.Instance;
            (credits, quota, fulfilled, quotas) = (Host.Terminal.groupCredits, time.profitQuota, time.quotaFulfilled, time.timesFulfilledQuota);
            (sanity, clock) = (Psychosis.Value, time.normalizedTimeOfDay);
            // Enemies and items go into one set of components, so a single Contains answers for
            // both kinds.
            found = new System.Collections.Generic.HashSet<Component>(UnityEngine.Object.FindObjectsOfType<EnemyAI>());
            found.UnionWith(UnityEngine.Object.FindObjectsOfType<GrabbableObject>());
        }

        /// <summary>...and leaves no others behind and those values as they were, with the player away
        /// from the terminal.</summary>
        public void Dispose()
        {
            var time = TimeOfDay.Instance;
            (Host.Terminal.groupCredits, time.profitQuota, time.quotaFulfilled, time.timesFulfilledQuota) = (credits, quota, fulfilled, quotas);
            (Psychosis.Value, time.normalizedTimeOfDay) = (sanity, clock);
            // New enemies leave the round's spawned list before being destroyed, so the list holds
            // no destroyed ones.
            foreach (var enemy in UnityEngine.Object.FindObjectsOfType<EnemyAI>()) if (!found.Contains(enemy)) RoundManager.Instance.SpawnedEnemies.Remove(enemy);
            // FindObjectsOfType skips inactive objects, so the prefabs under the inactive holder
            // are not found and survive for the next test.
            foreach (var made in UnityEngine.Object.FindObjectsOfType<Component>())
                if ((made is EnemyAI || made is GrabbableObject) && !found.Contains(made)) UnityEngine.Object.Destroy(made.gameObject);
            var list = StartOfRound.Instance.allItemsList.itemsList;
            // Removes only what was appended since the constructor; with nothing added the count
            // is zero and nothing is removed.
            list.RemoveRange(items, list.Count - items);
            Host.Terminal.QuitTerminal();
            Host.Frames(2);
        }

        /// <summary>A prefab as the game keeps it: out of the running scene, copied on Instantiate.</summary>
        static GameObject Prefab(string name, params Type[] parts)
        {
            if (prefabs == null)
            {
                var holder = new GameObject("test prefabs");
                // Inactive, so the components of the prefabs under it do not run, as with the
                // game's own prefabs.
                holder.SetActive(false);
                prefabs = holder.transform;
            }
            var prefab = new GameObject(name, parts);
            // Parented without keeping world position, so the prefab keeps its local origin.
            prefab.transform.SetParent(prefabs, false);
            return prefab;
        }

        /// <summary>An enemy type of the game, with its prefab.</summary>
        static EnemyType Type<T>() where T : EnemyAI
        {
            var type = ScriptableObject.CreateInstance<EnemyType>();
            // The name is the class name, which is why the ButlerEnemyAI class above is named the
            // way it is.
            type.enemyName = typeof(T).Name;
            type.enemyPrefab = Prefab(typeof(T).Name, typeof(NetworkObject), typeof(T));
            // The prefab's component points back to its type, as the game's prefabs do.
            type.enemyPrefab.GetComponent<T>().enemyType = type;
            return type;
        }

        /// <summary>An enemy spawned by the round from its type's prefab, as the game spawns one, on the ground
        /// outside or on the facility's floor below it.</summary>
        static T Enemy<T>(bool outside = false) where T : EnemyAI
        {
            // Spawned at the origin outside, or 60 metres below it inside; the NetworkObject is
            // taken out of the reference that comes back.
            RoundManager.Instance.SpawnEnemyGameObject(outside ? Vector3.zero : Vector3.down * 60f, 0f, -1, Type<T>()).TryGet(out NetworkObject made);
            var enemy = made.GetComponent<T>();
            // Two hit points: a hit of 5 kills outright, while a hit of 1 only wounds, as the
            // reactor test needs for the dog.
            enemy.enemyHP = 2;
            return enemy;
        }

        /// <summary>An item of the game's item list, with its prefab.</summary>
        static Item Item(string name, bool scrap = true, Type kind = null)
        {
            var item = Scrapyard.Find(name);
            // An item already in the list is reused, so repeated calls add no duplicates.
            if (item != null) return item;
            item = ScriptableObject.CreateInstance<Item>();
            item.itemName = name;
            item.isScrap = scrap;
            item.spawnPrefab = Prefab(name, typeof(NetworkObject), kind ?? typeof(GrabbableObject));
            item.spawnPrefab.GetComponent<GrabbableObject>().itemProperties = item;
            // Appended to the game's list, and removed again by Dispose.
            StartOfRound.Instance.allItemsList.itemsList.Add(item);
            return item;
        }

        /// <summary>A piece of an item spawned where the game spawns it, with its value.</summary>
        static GrabbableObject Spawn(Item item, int value, bool aboard)
        {
            // Instantiate puts the copy at the root, away from the inactive holder, so the copy is
            // active and its components run.
            var piece = UnityEngine.Object.Instantiate(item.spawnPrefab).GetComponent<GrabbableObject>();
            piece.NetworkObject.Spawn();
            // Value and place are set after spawning.
            piece.scrapValue = value;
            piece.isInShipRoom = aboard;
            return piece;
        }

        static void Land()
        {
            // Only pulls the lever when not landed, so Land can be called twice; two frames let
            // the landing settle.
            if (!StartOfRound.Instance.shipHasLanded) Host.Pull();
            Host.Frames(2);
        }

        static void Orbit()
        {
            // Only pulls when not in orbit, so every finally block can call it whatever happened.
            if (!StartOfRound.Instance.inShipPhase) Host.Pull();
            Host.Frames(2);
        }

        /// <summary>Installs 26 load of chrome at the ripperdoc (or sells it back).</summary>
        static void Chrome(string verb)
        {
            // Enough credits for all three, so the load always rises by the full 26.
            Host.Terminal.groupCredits = 5000;
            foreach (var ware in new[] { "launcher", "armor", "bloodpump" }) Host.Type(verb + " " + ware);
        }

        static void Seconds(float seconds)
        {
            // Quarter-second steps while t is below the time asked for: Seconds(10f) runs 40
            // frames and Seconds(0.5f) runs 2.
            for (float t = 0; t < seconds; t += 0.25f) EngineHost.RunFrame(0.25f);
        }

        // ---------------------------------------------------------------- quota and bounties

        [Fact]
        public void MeetingTheQuotaWiresACutOfItToTheCrew()
        {
            var time = TimeOfDay.Instance;
            // 140 of 130: the quota is met.
            time.profitQuota = 130;
            time.quotaFulfilled = 140;
            int credits = Host.Terminal.groupCredits;
            time.SetNewProfitQuota();
            // The cut is a percentage of the quota, not of what was delivered, in integer
            // arithmetic: with an amount of 10, 130 * 10 / 100 is 13 credits.
            Assert.Equal(credits + 130 * Sheets.Economy.QuotaPayout.amount / 100, Host.Terminal.groupCredits);
        }

        [Fact]
        public void AKillAfterThePlayersHitPaysItsBountyOnceAndAnUnhitKillPaysNothing()
        {
            Land();
            try
            {
                var time = TimeOfDay.Instance;
                var bug = Enemy<HoarderBugAI>();
                int before = time.quotaFulfilled;
                // A hit of 5 against 2 hit points kills at once.
                bug.HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
                Assert.True(bug.isEnemyDead);
                // The bounty goes to the quota fulfilled, not to the credits, and the bounty line
                // names the kind.
                Assert.Equal(before + Sheets.Bounties.HoardingBug.reward, time.quotaFulfilled);
                Assert.Contains("HOARDING BUG", Bounty.Line);

                // A second kill of the same body must not pay again.
                bug.KillEnemy();                                  // a second call on the same body
                var unhit = Enemy<HoarderBugAI>();
                // Killed on its owner with no player's hit.
                unhit.KillEnemyOnOwnerClient();                   // died with no player's hit
                // Still only the first reward.
                Assert.Equal(before + Sheets.Bounties.HoardingBug.reward, time.quotaFulfilled);

                // Back in orbit, a player's kill pays nothing.
                Orbit();                                          // no bounty outside a round
                var late = Enemy<HoarderBugAI>();
                late.HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
                Assert.True(late.isEnemyDead);
                Assert.Equal(before + Sheets.Bounties.HoardingBug.reward, time.quotaFulfilled);
            }
            finally { Orbit(); }
        }

        [Fact]
        public void KillingAButlerPutsTheCleaverOnTheBlackMarket()
        {
            string unlock = "unlock_" + Sheets.Shop.ShopCleaver.unlock;
            // The unlock count is recorded and cleared, so the cleaver starts locked, and written
            // back at the end.
            int unlocked = Cyberware.GetInt(unlock, 0);
            Cyberware.SetInt(unlock, 0);
            Host.Terminal.groupCredits = 1000;
            Assert.DoesNotContain("CLEAVER", Host.Type("blackmarket").ToUpperInvariant());
            Host.Type("buy cleaver");
            // The buy is refused, so the credits are untouched.
            Assert.Equal(1000, Host.Terminal.groupCredits);   // not for sale yet
            Land();
            try
            {
                // The butler's name matches the cleaver's unlock, so this kill puts it on sale.
                Enemy<ButlerEnemyAI>().HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
            }
            finally { Orbit(); }
            Assert.Contains("CLEAVER", Host.Type("blackmarket").ToUpperInvariant());
            Cyberware.SetInt(unlock, unlocked);
        }

        // ---------------------------------------------------------------- sanity

        [Fact]
        public void ChromeOverTheLimitDrainsSanityOnAMoonAndAKillRefillsIt()
        {
            int load = Psychosis.Load;
            Chrome("buy");
            // The ripperdoc shows the load against the limit, 26 higher after buying.
            Assert.Contains((load + 26) + " / " + Psychosis.Limit, Host.Type("ripperdoc"));
            Land();
            try
            {
                Psychosis.Value = 80f;
                Seconds(10f);
                // Ten seconds of drain at the rate Over times drainPerPoint: with 6 points over
                // and 0.1 a point, 80 falls by 6 to 74.
                Assert.Equal(80f - Psychosis.Over * Sheets.Sanity.Meter.drainPerPoint * 10f, Psychosis.Value, 1);

                float drained = Psychosis.Value;
                // A player's kill gives back the sheet's gain per kill.
                Enemy<HoarderBugAI>().HitEnemyOnLocalClient(5, Vector3.forward, Host.Player);
                Assert.Equal(drained + Sheets.Sanity.Meter.gainPerKill, Psychosis.Value, 1);
            }
            finally { Orbit(); Chrome("sell"); }
            Assert.Contains(load + " / " + Psychosis.Limit, Host.Type("ripperdoc"));
        }

        [Fact]
        public void LowSanityGlitchesHallucinatesAndLaughsThenRunningOutKills()
        {
            Chrome("buy");
            Land();
            try
            {
                // Three points of sanity with chrome over the limit, for 44 frames, is enough for
                // all the effects to show.
                Psychosis.Value = 3f;
                Seconds(11f);
                Assert.True(SanityGlitch.RedNow > 0f && SanityGlitch.GlitchNow > 0f);
                Assert.True(Hallucinate.On);
                Assert.True(Psychosis.LaughVolume > 0f);

                // Just above zero, the drain runs it out within half a second, and the player
                // dies.
                Psychosis.Value = 0.01f;
                Seconds(0.5f);
                Assert.True(Host.Player.isPlayerDead);
            }
            finally
            {
                Orbit();
                // Revived and given back control in orbit, before the chrome is sold and sanity
                // refilled.
                StartOfRound.Instance.ReviveDeadPlayers();
                Host.Player.isPlayerControlled = true;
                Chrome("sell");
                Psychosis.Value = 100f;
            }
            // Three seconds in orbit at full sanity must clear every effect.
            Seconds(3f);
            Assert.False(Hallucinate.On);
            Assert.Equal(0f, Psychosis.LaughVolume);
            Assert.Equal(0f, SanityGlitch.RedNow);
        }

        // ---------------------------------------------------------------- contracts, scrap, compressor

        [Fact]
        public void AContractDoneOnTheMoonPaysInOrbitAndTheHudPanelMovesOn()
        {
            // The contract keys are zeroed, so after Reset the HUD shows the first contract.
            foreach (var key in new[] { "quest_index", "quest_progress", "quest_done" }) Cyberware.SetInt(key, 0);
            Quests.Reset();
            Host.Terminal.QuitTerminal();
            Host.Frames(2);
            var title = GameObject.Find("contract").GetComponent<TMPro.TextMeshProUGUI>();
            Assert.Equal(Sheets.Quests.Q01.title.ToUpperInvariant(), title.text);
            // Scrap worth 30 is aboard when the ship lands and takes off.
            var scrap = Spawn(Item("Bottles"), 30, aboard: true);
            int credits = Host.Terminal.groupCredits;
            Land();
            try
            {
                Host.Frames(2);
                Assert.False(Quests.Done);                        // only decided at take-off
                StartOfRound.Instance.EndGameServerRpc(0);   // the ship takes off
                Host.Frames(2);
                Assert.True(Quests.Done);
                Assert.True(GameObject.Find("contract_done").GetComponent<TMPro.TextMeshProUGUI>().enabled);
                // Done, but not paid while still on the moon.
                Assert.Equal(credits, Host.Terminal.groupCredits);
            }
            finally { Orbit(); }
            Host.Frames(2);
            // Paid in orbit, and the HUD panel has moved on to the second contract.
            Assert.Equal(credits + Sheets.Quests.Q01.reward, Host.Terminal.groupCredits);
            Assert.Equal(Sheets.Quests.Q02.title.ToUpperInvariant(), title.text);
        }

        [Fact]
        public void ScrapAboardIsHandedOverAtDayEndOnlyWhenItMeetsTheQuota()
        {
            var time = TimeOfDay.Instance;
            time.quotaFulfilled = 100;
            // The quota counts scrap already aboard on top of 300, so only the pieces spawned here
            // decide the result.
            time.profitQuota = 300 + Salvage.Aboard().Sum(g => g.scrapValue);
            var bottles = Item("Bottles");
            var first = Spawn(bottles, 150, aboard: true);
            var outside = Spawn(bottles, 500, aboard: false);
            StartOfRound.Instance.PassTimeToNextDay();
            Host.Frames(1);
            // 100 fulfilled plus 150 aboard is 250, short of 300, so nothing is handed over.
            Assert.Equal(100, time.quotaFulfilled);               // 250 of 300: all is kept
            // Unity's == treats a destroyed object as null, so this checks that the bottle still
            // exists.
            Assert.True(first != null);

            var second = Spawn(bottles, 60, aboard: true);
            StartOfRound.Instance.PassTimeToNextDay();
            Host.Frames(1);
            // Adding 60 gives 100 + 150 + 60 = 310 against 300: all the scrap aboard is handed
            // over, 10 over the quota.
            Assert.Equal(time.profitQuota + 10, time.quotaFulfilled);
            Assert.True(first == null && second == null);
            // Scrap outside the ship is never handed over.
            Assert.True(outside != null);
        }

        [Fact]
        public void AChromeCompressorFlownHomeRaisesTheLoadLimit()
        {
            Item("Big bolt");
            int limit = Psychosis.Limit;
            Land();
            try
            {
                // One compressor aboard and one left on the moon 60 metres away; only the first
                // should raise the limit.
                Assert.True(Compressor.HostDrop(Host.Player.transform.position, aboard: true));
                Assert.True(Compressor.HostDrop(new Vector3(0f, 0f, 60f)));   // left on the moon
                Host.Frames(2);
                StartOfRound.Instance.EndGameServerRpc(0);       // the day ends as the ship leaves
                Host.Frames(1);
                StartOfRound.Instance.PassTimeToNextDay();
                // The ship leaves, the day passes, and the round is back in orbit before the limit
                // is read.
                Orbit();
                // Raised by exactly one bonus.
                Assert.Equal(limit + Sheets.Compressor.ChromeCompressor.loadBonus, Psychosis.Limit);
                Assert.Contains(" / " + Psychosis.Limit, Host.Type("ripperdoc"));
            }
            finally { Orbit(); Psychosis.RaiseLimit(limit - Psychosis.Limit); }
        }

        [Fact]
        public void EddiesAreLeftInTheFacilityWhenTheMoonsScrapSpawns()
        {
            Item("Pill bottle");
            var node = new GameObject("AINode");
            var nodes = RoundManager.Instance.insideAINodes;
            // A single inside AI node, where the scrap can spawn; the game's nodes are put back in
            // the finally block.
            RoundManager.Instance.insideAINodes = new[] { node };
            try
            {
                // A sync with no scrap still counts as the moon's scrap spawning.
                Sync(new NetworkObjectReference[0], new int[0]);
                Seconds(4f);
                var eddies = UnityEngine.Object.FindObjectsOfType<GrabbableObject>().Where(g => Scrapyard.OwnName(g) == "Eddies").ToArray();
                // The eddies count and each one's value stay within the sheet's ranges, and every
                // piece is inside the facility.
                Assert.InRange(eddies.Length, Sheets.Scrapitems.Eddies.spawnMin, Sheets.Scrapitems.Eddies.spawnMax);
                Assert.All(eddies, e => Assert.InRange(e.scrapValue, Sheets.Scrapitems.Eddies.minValue, Sheets.Scrapitems.Eddies.maxValue));
                Assert.All(eddies, e => Assert.True(e.isInFactory));
            }
            finally { RoundManager.Instance.insideAINodes = nodes; UnityEngine.Object.Destroy(node); }
        }

        /// <summary>The round tells the clients the values of the scrap it spawned.</summary>
        static void Sync(NetworkObjectReference[] scrap, int[] values)
        {
            // The round's private method, called by reflection; it may change the values array in
            // place.
            typeof(RoundManager).GetMethod("waitForScrapToSpawnToSync", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(RoundManager.Instance, new object[] { scrap, values });
        }

        [Fact]
        public void TheReactorLungHurtsItsCarrierAndBlowsWhenSetDownOutside()
        {
            Item("Apparatus", kind: typeof(LungProp));
            var box = new GameObject("BreakerBox").AddComponent<BreakerBox>();
            var player = Host.Player;
            var row = Sheets.Reactor.Fission;
            (int hp, bool room, bool closed) = (player.health, player.isInHangarShipRoom, StartOfRound.Instance.hangarDoorsClosed);
            Land();
            try
            {
                // Nine seconds of quarter-second frames let the lung spawn.
                Seconds(9f);
                var lung = UnityEngine.Object.FindObjectsOfType<LungProp>().Single();
                // Its value is the sheet's value, capped at valueMax: for example 120 with a cap
                // of 80 gives 80.
                Assert.Equal(Math.Min(row.valueMax, row.value), lung.scrapValue);
                var dog = Enemy<MouthDogAI>(outside: true);
                var crawler = Enemy<CrawlerAI>();
                // A hit of 1 leaves the dog alive but hit by the player, so a bounty would be due
                // if the blast paid one.
                dog.HitEnemyOnLocalClient(1, Vector3.forward, player);
                int quota = TimeOfDay.Instance.quotaFulfilled;

                lung.isLungDocked = false;                        // picked up and carried
                // Marked as carried by the player, on both the lung and the player.
                lung.isHeld = true; lung.playerHeldBy = player; player.currentlyHeldObjectServer = lung;
                int health = player.health;
                Seconds(2.5f);
                // Ten frames of carrying must hurt.
                Assert.True(player.health < health);

                lung.isHeld = false; lung.playerHeldBy = null; player.currentlyHeldObjectServer = null;
                // Inside the ship behind closed doors, the player must survive the blast.
                player.isInHangarShipRoom = true;                 // behind closed doors
                StartOfRound.Instance.hangarDoorsClosed = true;
                // One second past the countdown.
                Seconds(row.countdown + 1f);
                Assert.True(Reactor.Exploded);
                Assert.True(dog.isEnemyDead);
                Assert.False(crawler.isEnemyDead);                // the blast was outside
                Assert.False(player.isPlayerDead);
                Assert.Equal(quota, TimeOfDay.Instance.quotaFulfilled);   // a blast pays no bounty
            }
            finally
            {
                Orbit();
                UnityEngine.Object.Destroy(box.gameObject);
                (player.health, player.isInHangarShipRoom, StartOfRound.Instance.hangarDoorsClosed) = (hp, room, closed);
            }
            // Back in orbit, the reactor no longer counts as exploded.
            Assert.False(Reactor.Exploded);
        }

        [Fact]
        public void OrdersAreHandedOverAtTheFeetOfThePlayerNearestTheTerminal()
        {
            var shovel = Item("Shovel", scrap: false);
            var buyable = Host.Terminal.buyableItemsList;
            bool room = Host.Player.isInHangarShipRoom;
            // Only the shovel can be bought, so order 0 is a shovel and 5 names no item.
            Host.Terminal.buyableItemsList = new[] { shovel };
            Host.Player.isInHangarShipRoom = true;
            // Three orders, of which two are valid, so two shovels arrive and the bad order is
            // dropped.
            Host.Terminal.orderedItemsFromTerminal.AddRange(new[] { 0, 0, 5 });   // 5: no such item
            Host.Terminal.numberOfItemsInDropship = 3;
            Host.Frames(3);
            var got = UnityEngine.Object.FindObjectsOfType<GrabbableObject>().Where(g => g.itemProperties == shovel).ToArray();
            (Host.Terminal.buyableItemsList, Host.Player.isInHangarShipRoom) = (buyable, room);
            Assert.Equal(2, got.Length);
            Assert.All(got, g => Assert.True(g.isInShipRoom));
            // Each shovel lands within a metre of the player, counted as in the ship room.
            Assert.All(got, g => Assert.True(Vector3.Distance(g.transform.position, Host.Player.transform.position) < 1f));
            Assert.Empty(Host.Terminal.orderedItemsFromTerminal);
            Assert.Equal(0, Host.Terminal.numberOfItemsInDropship);
        }

        // ---------------------------------------------------------------- ship upgrades

        [Fact]
        public void TheEntityTrackerListsWhatIsInsideOnceFittedAndLanded()
        {
            // Twenty credits is too few, and tracking without the tracker is refused.
            Host.Terminal.groupCredits = 20;
            Assert.Contains("Not enough credits", Host.Type("buy tracker"));
            Assert.Contains("needs the Entity Tracker", Host.Type("track"));
            Host.Terminal.groupCredits = 1000;
            try
            {
                Assert.Contains("fitted", Host.Type("buy tracker"));
                Assert.Equal(1000 - Sheets.Shop.ShopTracker.price, Host.Terminal.groupCredits);
                // Fitted, but it refuses to track until landed.
                Assert.Contains("Land first", Host.Type("track"));
                Land();
                Enemy<CrawlerAI>();
                Enemy<MouthDogAI>(outside: true);
                string shown = Host.Type("track");
                // The crawler inside is listed; the dog outside is not.
                Assert.Contains("* CrawlerAI", shown);
                Assert.DoesNotContain("MouthDogAI", shown);
            }
            finally { Orbit(); Cyberware.SetInt("ship_" + Sheets.Shipupgrades.EntityTracker.id, 0); }
        }

        [Fact]
        public void ThrustersDoorAndRgbLightsChangeTheShip()
        {
            Host.Terminal.groupCredits = 5000;
            // A door and lights with one lamp of intensity 300, so the upgrades' effects can be
            // read.
            var door = new GameObject("HangarShipDoor").AddComponent<HangarShipDoor>();
            door.doorPowerDuration = 30f;
            var lights = new GameObject("ShipLights").AddComponent<ShipLights>();
            var lamp = new GameObject("Lamp").AddComponent<Light>();
            lamp.intensity = 300f;
            lamp.transform.SetParent(lights.transform);
            var shipLights = StartOfRound.Instance.shipRoomLights;
            StartOfRound.Instance.shipRoomLights = lights;
            // The first dollar amount in the route text is the undiscounted price.
            int price = int.Parse(System.Text.RegularExpressions.Regex.Match(Host.Type("opposition"), @"\$(\d+)").Groups[1].Value);
            try
            {
                Host.Type("buy thrusters");
                Host.Type("buy door");
                Host.Type("buy rgb");
                // The discounted price is rounded up: 100 with a discount of 0.2 gives 80, and 99
                // gives 79.2, so 80.
                Assert.Contains("$" + Mathf.CeilToInt(price * (1f - Sheets.Shipupgrades.FuelThrusters.routeDiscount)) + ".", Host.Type("opposition"));
                Host.Frames(2);
                // The door power lasts the sheet's multiple of 30 seconds.
                Assert.Equal(30f * Sheets.Shipupgrades.DoorMechanism.doorTimes, door.doorPowerDuration);

                lights.SetShipLightsBoolean(false);
                Host.Frames(2);
                // With the RGB lights fitted, lights off means a colour that is not white.
                Assert.NotEqual(Color.white, lamp.color);
                lights.SetShipLightsBoolean(true);
                Host.Frames(1);
                Assert.Equal(Color.white, lamp.color);
                // On again, the lamp is white at its own intensity.
                Assert.Equal(300f, lamp.intensity);               // the cycle's level is not kept
            }
            finally
            {
                // Every ship key is cleared and a frame is run before the lights are restored and
                // destroyed.
                foreach (var upgrade in Sheets.Shipupgrades.All) Cyberware.SetInt("ship_" + upgrade.id, 0);
                Host.Frames(1);
                StartOfRound.Instance.shipRoomLights = shipLights;
                UnityEngine.Object.Destroy(lights.gameObject);
                UnityEngine.Object.Destroy(door.gameObject);
            }
            // With the thrusters gone, the route costs its old price.
            Assert.Contains("$" + price + ".", Host.Type("opposition"));
        }

        // ---------------------------------------------------------------- moons

        [Fact]
        public void ARolledModifierNamesTheMoonAndSwapsItsSpawnsAndScrapValues()
        {
            var level = StartOfRound.Instance.currentLevel;
            var before = level.Enemies;
            // Two kinds at equal rarity in a list of the test's own, so the modifier's swap can be
            // seen.
            var crawler = new SpawnableEnemyWithRarity(Type<CrawlerAI>(), 50);
            var bug = new SpawnableEnemyWithRarity(Type<HoarderBugAI>(), 50);
            var own = new System.Collections.Generic.List<SpawnableEnemyWithRarity> { bug, crawler };
            level.Enemies = own;
            bool spawns = level.spawnEnemiesAndScrap;
            int seed0 = StartOfRound.Instance.randomMapSeed;
            level.spawnEnemiesAndScrap = true;
            Sheets.ModifiersRow row = default;
            try
            {
                // Seeds are tried until Cerberus rolls; if none below 5000 does, row keeps the
                // last roll and the asserts below fail.
                for (int seed = 0; seed < 5000 && row.id != Sheets.Modifiers.Cerberus.id; seed++)
                {
                    StartOfRound.Instance.randomMapSeed = seed;
                    StartOfRound.Instance.SetPlanetsWeather();
                    MoonMods.Of(level, out row);
                }
                // The moon list names the modifier after the moon.
                Assert.Contains("Experimentation (" + Sheets.Modifiers.Cerberus.name + ")", Host.Type("moons"));
                Land();
                Assert.Contains(crawler, level.Enemies);
                // Existing comment aside, landing has swapped in the modifier's list.
                Assert.DoesNotContain(bug, level.Enemies);        // not a kind the modifier lets in
                var bottle = Spawn(Item("Bottles"), 40, aboard: false);
                var values = new[] { 40 };
                Sync(new NetworkObjectReference[] { bottle.NetworkObject }, values);
                // The value is 40 times the facility multiplier times the modifier's scrap factor,
                // rounded: with 1 and 2 that is 80.
                Assert.Equal(Mathf.RoundToInt(40 * Sheets.Scrap.Facility.valueMultiplier * row.scrapTimes), values[0]);
            }
            finally
            {
                Orbit();
                // Orbit, then the moon's modifier is cleared with -1 and the seed and spawn flag
                // are put back.
                MoonMods.Set(level.levelID, -1);
                level.spawnEnemiesAndScrap = spawns;
                StartOfRound.Instance.randomMapSeed = seed0;
            }
            // Orbit puts back the very list the level had, not a copy.
            Assert.Same(own, level.Enemies);
            level.Enemies = before;
        }

        [Fact]
        public void TheMonsterSpawnRateAndQuotaCreepReachTheLevelOnLanding()
        {
            var own = StartOfRound.Instance.currentLevel;
            var level = ScriptableObject.CreateInstance<SelectableLevel>();
            // A level of the test's own, so its numbers can be set freely; the game's level is put
            // back in the finally block.
            level.levelID = 99;
            level.PlanetName = "99 Test";
            StartOfRound.Instance.currentLevel = level;
            var time = TimeOfDay.Instance;
            level.spawnEnemiesAndScrap = true;
            level.maxDaytimeEnemyPowerCount = 5;
            // The spawn chance climbs from 1 at the start of the day to 3 at its end.
            level.enemySpawnChanceThroughoutDay = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 3f));
            int monsters = SpawnRates.GameMonsters.Value;
            float power = RoundManager.Instance.currentMaxInsidePower;
            time.timesFulfilledQuota = 10;
            // 200% monsters doubles the rates, the times 2 below.
            SpawnRates.GameMonsters.Value = 200;
            var creep = Sheets.Quotacreep.Quota;
            // With ratePerQuota 0.05 and maxExtra 1, ten quotas give min(1, 0.5) = 0.5, so times =
            // 1.5 * 2 = 3, and the power count of 5 becomes 15.
            float times = (1f + Mathf.Min(creep.maxExtra, creep.ratePerQuota * 10)) * 2f;
            try
            {
                Land();
                Assert.Equal(Mathf.RoundToInt(5 * times), level.maxDaytimeEnemyPowerCount);
                // The curve's last key is scaled the same way: 3 becomes 9 in that example.
                Assert.Equal(3f * times, level.enemySpawnChanceThroughoutDay.keys[1].value, 3);
                RoundManager.Instance.currentMaxInsidePower = 4f;
                // Refreshing the enemy list scales the inside power too, 4 to 12 in that example.
                RoundManager.Instance.RefreshEnemiesList();
                Assert.Equal(4f * times, RoundManager.Instance.currentMaxInsidePower, 3);
            }
            finally
            {
                // Orbit first, then the monster setting, the inside power and the level are put
                // back.
                Orbit();
                SpawnRates.GameMonsters.Value = monsters;
                RoundManager.Instance.currentMaxInsidePower = power;
                StartOfRound.Instance.currentLevel = own;
            }
        }
    }
}
