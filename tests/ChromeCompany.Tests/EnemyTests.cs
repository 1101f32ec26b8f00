/*
 * These tests exercise the plug-in's enemies and events on the one shared game, using the static
 * Moon helper for each landing. A test starts the game, usually saves and changes some spawn-rate
 * settings, and buys dev tools in orbit. It then lands with Moon.Land, waits with Moon.Until or a
 * fixed Host.Frames count, and asserts on the plug-in's static counters and plan strings. Because
 * those counters live on across tests, each one is read before the action and compared as a
 * difference. Each finally block puts the settings back and then calls Moon.Leave, which undoes
 * the landing and drops the dev tools.
 */
using System;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using Xunit;

namespace ChromeCompany.Tests
{
    /// <summary>The moon the ship lands on through the host's part: the enemy types on its lists, the dev
    /// tools, the HUD's tip, and the ship landing and leaving by the lever.</summary>
    static class Moon
    {
        /// <summary>
        /// routed is the level that was current when Land ran; added is the clone Land made for a
        /// named moon. Leave returns to routed, removes added, and then nulls both.
        /// </summary>
        static SelectableLevel routed, added;
        /// <summary>
        /// The normalized time of day found at the landing, which Leave puts back.
        /// </summary>
        static float clock;

        /// <summary>The enemy type on the moons' lists whose prefab carries T.</summary>
        public static EnemyType Enemy<T>() where T : EnemyAI => Live.Type(t => t.enemyPrefab.GetComponent<T>() != null);

        /// <summary>One of the type made by the game's own spawning, at a place.</summary>
        public static T Spawn<T>(EnemyType type, Vector3 at) where T : EnemyAI
        {
            // The yaw is 0. If the reference cannot be resolved, made stays null and the next line
            // throws instead of returning null.
            RoundManager.Instance.SpawnEnemyGameObject(at, 0f, -1, type).TryGet(out var made);
            return made.GetComponent<T>();
        }

        /// <summary>Opens the dev panel at the ship's terminal and buys one of its tools; the crew's
        /// credits and the panel's lock are put back as they were.</summary>
        public static string Dev(string tool)
        {
            // The crew's credits and the panel's lock are saved first so they can be put back
            // after the purchase.
            int credits = Host.Terminal.groupCredits;
            bool open = DevLock.Open;
            // Makes sure there is enough to pay. For example, 40 credits become 100 for the
            // purchase and go back to 40 afterwards, whatever the tool cost.
            Host.Terminal.groupCredits = Math.Max(credits, 100);   // the tools cost a credit or so
            // Typing the dev code opens the panel; the tool can only be bought after that.
            Host.Type("dev " + Sheets.Economy.DevCode.amount);
            // Keeps the terminal's reply to the purchase, for tests that check it. What is bought
            // (DevPsycho.Owned and the rest) stays until Leave clears it.
            string shown = Host.Type("dev " + tool);
            Host.Terminal.groupCredits = credits;
            // Closes the panel again if it was closed before, so later tests see the lock as they
            // left it.
            DevLock.Open = open;
            return shown;
        }

        /// <summary>The tip the HUD shows last, on the game's tip panel.</summary>
        public static string Tip
        {
            // Tests clear this before a key press, so any text found afterwards came from that
            // press.
            get => HUDManager.Instance.tipsPanelBody.text;
            set => HUDManager.Instance.tipsPanelBody.text = value;
        }

        /// <summary>Lands, by the ship's lever, on the moon named (one with a facility, added to the game's
        /// moons until the ship leaves), or on the one routed to, at the start of the day.</summary>
        public static void Land(string planet = null)
        {
            var start = StartOfRound.Instance;
            // Recorded before any clone is made, so Leave returns to the moon the ship was routed
            // to, not to the added one.
            routed = start.currentLevel;
            if (planet != null)
            {
                // The clone copies the routed level's setup under the new name. Its ID is the
                // array's current length, so with 9 levels it gets ID 9, which is its index after
                // Append.
                var level = UnityEngine.Object.Instantiate(routed);
                level.PlanetName = planet;
                level.levelID = start.levels.Length;
                start.levels = start.levels.Append(level).ToArray();
                start.currentLevel = added = level;
            }
            clock = TimeOfDay.Instance.normalizedTimeOfDay;
            // The landing starts at the beginning of the day; the old value is kept in clock for
            // Leave.
            TimeOfDay.Instance.normalizedTimeOfDay = 0f;
            // The lever pull lands the ship, and two frames let the landing take effect before the
            // test goes on.
            Host.Pull();
            Host.Frames(2);
        }

        /// <summary>Runs frames of a tenth of a second until the test holds, for at most the seconds given.</summary>
        public static bool Until(Func<bool> test, float seconds)
        {
            // The test is checked before each 0.1 s frame, so a condition that already holds costs
            // no frames. With seconds = 2 it runs at most 20 frames.
            for (float t = 0f; t < seconds && !test(); t += 0.1f) EngineHost.RunFrame(0.1f);
            // Checked once more, so a condition that comes true on the last frame still counts.
            return test();
        }

        /// <summary>The ship leaves by the lever, and the moon added goes; the player is back whole at the
        /// start, the clock back where the landing found it, and the dev tools bought are given up.</summary>
        public static void Leave()
        {
            var start = StartOfRound.Instance;
            // The lever is pulled only while landed, so Leave after a test that never landed does
            // not start a landing.
            if (!start.inShipPhase) Host.Pull();
            // Without an earlier Land, routed is null and the current level is kept.
            start.currentLevel = routed ?? start.currentLevel;
            // When no moon was added, added is null and every real level is kept.
            start.levels = start.levels.Where(l => l != added).ToArray();
            // The clock is put back only after a Land, because clock is meaningless otherwise.
            if (routed != null) TimeOfDay.Instance.normalizedTimeOfDay = clock;
            // Both are cleared so that a second Leave, or a later test, cannot restore stale
            // levels.
            added = routed = null;
            start.ReviveDeadPlayers();
            Host.Player.transform.position = Vector3.zero;
            Host.Player.isInsideFactory = false;
            // Dev tools bought with Moon.Dev are given up here, so a key press in the next test
            // does nothing until that test buys the tool again.
            DevPsycho.Owned = DevSmasher.Owned = DevCerberus.Owned = DevSeeker.Owned = DevDrone.Owned = false;
            Host.Frames(2);
        }
    }

    public class EnemyTests
    {
        /// <summary>The game's Old Birds, which its own rules never let die.</summary>
        static EnemyType OldBirds() => Moon.Enemy<RadMechAI>();

        [Fact]
        public void ScavGroupComesOnTheClockDressedAndTakesAnOrder()
        {
            Game.Start();
            // painted is a running counter; it is not restored, only compared. The two rates are
            // put back in finally.
            int rate = SpawnRates.SpaceScavs.Value, drifters = SpawnRates.ScavDrifters.Value, painted = ScavLook.SuitsPainted;
            // A rate of 1000 makes the group come on this landing, and drifters are off for the
            // run.
            SpawnRates.SpaceScavs.Value = 1000;
            SpawnRates.ScavDrifters.Value = 0;
            try
            {
                Moon.Land();
                Host.Door();
                // Up to 600 s means at most 6000 frames of the day's clock.
                Assert.True(Moon.Until(() => SpaceScav.AllLooks.Count > 0, 600f));   // the day's clock reaches their hour
                Host.Frames(120);
                var looks = SpaceScav.AllLooks;
                // The group's size falls within the row's minimum and maximum.
                Assert.InRange(looks.Count, SpaceScav.Row.groupMin, SpaceScav.Row.groupMax);
                // Exactly one suit is painted for each member of the group.
                Assert.Equal(painted + looks.Count, ScavLook.SuitsPainted);
                var first = looks[0].Masked.transform;
                // Five units along the first member's facing.
                Host.Player.transform.position = first.position + first.forward * 5f;   // in front of the group
                Host.Frames(60);
                // After 60 frames, no member of the group is still in SpaceScav.Idle.
                Assert.All(looks, l => Assert.NotEqual(SpaceScav.Idle, l.Mode));
                Assert.All(looks, l => Assert.InRange(l.Masked.enemyHP, SpaceScav.Row.healthMin, SpaceScav.Row.healthMax));   // not scaled again
            }
            finally { SpawnRates.SpaceScavs.Value = rate; SpawnRates.ScavDrifters.Value = drifters; Moon.Leave(); }
        }

        [Fact]
        public void OldBirdGoesDownPastItsHealthOnTheHostAndOnAClient()
        {
            Game.Start();
            var type = OldBirds();
            Moon.Land();
            // A second client, ID 1, is connected so the damage runs on a host that has a client;
            // it is disconnected before Leave.
            var net = NetworkManager.Singleton;
            net.ConnectClient(1);
            try
            {
                var bird = Moon.Spawn<RadMechAI>(type, new Vector3(30f, 0f, 0f));
                float full = OldBird.HealthOf(bird);
                // The count of OldBirdDown messages seen so far, so that exactly one more can be
                // expected.
                int seen = Net.Seen[(int)Net.Kind.OldBirdDown];
                // Leaves exactly 1 health; for example, 300 full health minus 299 leaves 1. The
                // bird must still be up at this point.
                OldBird.HostDamage(bird, full - 1f, 0);
                Assert.False(bird.isEnemyDead);
                Assert.Equal(1f, OldBird.HealthOf(bird));
                // Two more damage takes it past zero. It must then be dead, marked down, and
                // disabled, and exactly one OldBirdDown message must have been sent.
                OldBird.HostDamage(bird, 2f, 0);
                Assert.True(bird.isEnemyDead && OldBird.IsDown(bird) && !bird.enabled);
                Assert.Equal(seen + 1, Net.Seen[(int)Net.Kind.OldBirdDown]);

                // The host's word alone downs a bird on a client.
                var other = Moon.Spawn<RadMechAI>(type, new Vector3(40f, 0f, 0f));
                Net.Send(Net.Kind.OldBirdDown, (int)other.NetworkObjectId, 0, 0f, Vector3.forward);
                Assert.True(other.isEnemyDead && OldBird.IsDown(other) && !other.enabled);
            }
            finally { net.DisconnectClient(1); Moon.Leave(); }
        }

        [Fact]
        public void DevPsychoComesDressedAndPicksWhereToStalk()
        {
            Game.Start();
            var type = Moon.Enemy<MaskedPlayerEnemy>();
            // The tool is bought in orbit before landing, because a press in orbit only shows a
            // tip (see DevCallersWaitForALanding).
            Moon.Dev("psycho");
            Moon.Land();
            try
            {
                // All three are running counters, compared as differences after the key press.
                int painted = PsychoLook.SuitsPainted, picks = PsychoLook.Picks, dressed = CyberPsycho.Dressed;
                Host.Press(DevPsycho.Key);   // outside, on the player's side, at any outside node
                Host.Frames(2);
                Assert.Equal(dressed + 1, CyberPsycho.Dressed);
                Assert.Equal(painted + 1, PsychoLook.SuitsPainted);
                // The first choice of where to stalk must come within 10 s.
                Assert.True(Moon.Until(() => PsychoLook.Picks > picks, 10f));
                var row = Sheets.Psycho.CyberPsycho;   // the Masked's health times the row's, not scaled again
                // The expected health is the prefab's enemyHP times healthTimes, rounded, plus
                // extraHealth. For example, 4 × 2.5 = 10, plus 5, gives 15. Single also requires
                // that exactly one psycho was spawned.
                Assert.Equal(Mathf.RoundToInt(type.enemyPrefab.GetComponent<EnemyAI>().enemyHP * row.healthTimes) + row.extraHealth,
                    RoundManager.Instance.SpawnedEnemies.Single(CyberPsycho.Is).enemyHP);
            }
            finally { Moon.Leave(); }
        }

        [Fact]
        public void NetrunnerBreachShowsItsPopUpAndEndsIt()
        {
            Game.Start();
            Moon.Land("220 Assurance");   // a moon that always has one
            try
            {
                var runner = Sheets.Netrunner.Runner;
                int completed = Netrunner.Completed;
                // Being inside is what lets a breach happen.
                Host.Player.isInsideFactory = true;
                // The two waits run back to back, so the second one's window starts hackGrace − 1
                // seconds after the player went inside.
                Assert.False(Moon.Until(() => BreachHud.Showing, runner.hackGrace - 1f));   // not in her first minute inside
                Assert.True(Moon.Until(() => BreachHud.Showing, runner.hackMax + 2f));
                // The pop-up carries one of the runner's three hack names.
                Assert.Contains(BreachHud.LastName, new[] { runner.shortName, runner.shutdownName, runner.sanityName });
                // The breach must end within hackTime plus a second, and count once as completed.
                Assert.True(Moon.Until(() => !BreachHud.Showing, runner.hackTime + 1f));
                Assert.Equal(completed + 1, Netrunner.Completed);
            }
            finally { Moon.Leave(); }
        }

        [Fact]
        public void ArcadeReelStopsOnThePickAndGivesIt()
        {
            Game.Start();
            var reel = Sheets.Modeui.Reel;
            // The last entry on the arcade list is the pick. given counts callbacks; shown keeps
            // the reel's second text as it was when the prize was given.
            int pick = Sheets.Arcade.All.Length - 1, given = 0;
            string shown = null;
            // The callback reads the reel's text while the reel still exists, because the reel
            // object is destroyed later.
            ArcadeReel.Play(pick, () =>
            {
                given++;
                shown = GameObject.Find("ChromeCompany_ArcadeReel").GetComponentsInChildren<TMPro.TextMeshProUGUI>()[1].text;
            });
            Host.Frames(2);
            Assert.NotNull(GameObject.Find("ChromeCompany_ArcadeReel"));
            // Nothing is given while the reel is still spinning in its first frames.
            Assert.Equal(0, given);
            // Twice spinFor is the limit for the reel to stop and give the prize.
            Assert.True(Moon.Until(() => given > 0, reel.spinFor * 2f));
            // The reel stops on the pick, and its name is shown in upper case.
            Assert.Equal(Sheets.Arcade.All[pick].name.ToUpperInvariant(), shown);
            // The reel is removed within holdFor plus a second, and the callback has run exactly
            // once.
            Assert.True(Moon.Until(() => GameObject.Find("ChromeCompany_ArcadeReel") == null, reel.holdFor + 1f));
            Assert.Equal(1, given);
        }

        [Fact]
        public void DevCerberusWarnsThenArrivesAndTauntsOnTheHud()
        {
            Game.Start();
            Moon.Dev("cerberus");
            Moon.Land();
            try
            {
                // All three are running counters, compared as differences.
                int warnings = CerberusDirector.Warnings, arrivals = CerberusDirector.Arrivals, taunts = CerberusHud.Taunts;
                // The press gives the warning at once, but no mech appears until the countdown
                // ends.
                Host.Press(DevCerberus.Key);
                Assert.Equal(warnings + 1, CerberusDirector.Warnings);
                Assert.Null(CerberusDirector.Mech);
                // The countdown plus two seconds is the limit for the mech to arrive.
                Assert.True(Moon.Until(() => CerberusDirector.Mech != null, Sheets.Cerberus.Mk2.countdown + 2f));
                Assert.Equal(arrivals + 1, CerberusDirector.Arrivals);
                // A taunt must show within tauntMax plus a second of the arrival.
                Assert.True(Moon.Until(() => CerberusHud.Taunts > taunts, Sheets.Cerberus.Mk2.tauntMax + 1f));
            }
            finally { Moon.Leave(); }
            // Leaving takes the mech away.
            Assert.Null(CerberusDirector.Mech);
        }

        [Fact]
        public void DevDroneSendsAGriffinInAndOrbitTakesItAway()
        {
            Game.Start();
            Moon.Dev("drone");
            Moon.Land();
            // Read before the try, so the finally block and the assertion after it see the same
            // baseline.
            int spawned = Drones.Spawned;
            try
            {
                Host.Press(DevDrone.Key);
                Assert.Equal(spawned + 1, Drones.Spawned);
                // Count is the number of drones alive now, unlike Spawned, which keeps growing
                // across tests.
                Assert.Equal(1, Drones.Count);
            }
            finally { Moon.Leave(); }
            // Leaving the moon removes every drone.
            Assert.Equal(0, Drones.Count);
        }

        [Fact]
        public void DevSeekerPutsADressedMineAheadOfThePlayer()
        {
            Game.Start();
            Moon.Dev("seeker");
            Moon.Land();
            try
            {
                int dressed = Seeker.Dressed;
                // The player is inside when the key is pressed.
                Host.Player.isInsideFactory = true;
                Host.Press(DevSeeker.Key);
                Host.Frames(10);
                // The mine is a SandSpiderAI, and there must be exactly one spawned enemy of that
                // kind.
                var mine = RoundManager.Instance.SpawnedEnemies.OfType<SandSpiderAI>().Single();
                Assert.True(Seeker.Is(mine));
                Assert.NotNull(mine.GetComponent<SeekerLook>());
                Assert.Equal(dressed + 1, Seeker.Dressed);
                // With a precision of 1, both values are rounded to one decimal place before
                // comparing, so the mine must be about 6 units away (5.95 up to just under 6.05).
                Assert.Equal(6f, Vector3.Distance(Host.Player.transform.position, mine.transform.position), 1);
            }
            finally { Moon.Leave(); }
        }

        [Fact]
        public void HordeComesOnItsHourWithTheKindsTheGameHas()
        {
            Game.Start();
            int rate = SpawnRates.Horde.Value;
            // A rate of 1000 makes the horde come on this landing; the old rate is put back in
            // finally.
            SpawnRates.Horde.Value = 1000;
            Moon.Land("56 Vow");
            try
            {
                // The player is placed 20 units along x from the first inside AI node.
                Host.Player.transform.position = RoundManager.Instance.insideAINodes[0].transform.position + new Vector3(20f, 0f, 0f);
                Func<int> crawlers = () => RoundManager.Instance.SpawnedEnemies.OfType<CrawlerAI>().Count();
                Host.Frames(2);
                // At the start of the day no crawlers have spawned.
                Assert.Equal(0, crawlers());
                TimeOfDay.Instance.normalizedTimeOfDay = 0.95f;   // 23:06, past the last hour it can come
                Host.Frames(2);
                Assert.Equal(6, crawlers());
                Assert.Equal(5, RoundManager.Instance.SpawnedEnemies.OfType<HoarderBugAI>().Count());
                Assert.StartsWith("21 spawned", Horde.LastReport);   // 6 + 5 + 5 + 2 Seeker Mines inside, 3 outside
                Host.Frames(2);
                Assert.Equal(6, crawlers());   // one horde a landing
            }
            finally { SpawnRates.Horde.Value = rate; Moon.Leave(); }
        }

        [Fact]
        public void IrradiatedMoonMarksAndDressesWhatTheGameSpawns()
        {
            Game.Start();
            var type = Moon.Enemy<CrawlerAI>();
            // The modifier is set in orbit, before landing, and cleared in finally after Leave.
            Assert.Contains("now has the Irradiated modifier", Moon.Dev("modifier irradiated"));
            Moon.Land();
            try
            {
                // The moon's ambient reactor effect is on while the modifier holds.
                Assert.True(Reactor.Ambient);
                int dressed = Irradiated.Dressed;
                var crawler = Moon.Spawn<CrawlerAI>(type, new Vector3(0f, 0f, 30f));
                Assert.True(Irradiated.Is(crawler));
                // The look is added a little after the spawn, so the test waits up to 2 s for it.
                Assert.True(Moon.Until(() => crawler.GetComponent<IrradiatedLook>() != null, 2f));
                Assert.Equal(dressed + 1, Irradiated.Dressed);
                // The dress report starts with the Thumper row's name.
                Assert.StartsWith(Sheets.Irradiated.Thumper.name + ": health", Irradiated.LastDress);
            }
            finally { Moon.Leave(); Moon.Dev("modifier none"); }
            // Leaving and clearing the modifier turn the ambient effect off again.
            Assert.False(Reactor.Ambient);
        }

        [Fact]
        public void DevSmasherBringsAdamSmasherDownWithHisMusicOnce()
        {
            Game.Start();
            Moon.Dev("smasher");
            Moon.Land();
            // Kept before the try so the boss slot can still be checked after Leave.
            var bosses = Rig.Instance.Bosses;
            try
            {
                Host.Press(DevSmasher.Key);
                var boss = bosses.Boss;
                Assert.True(boss != null && boss.Alive);
                // His music must be in one of its two states within 2 s.
                Assert.True(Moon.Until(() => SmasherMusic.Last == "idle" || SmasherMusic.Last == "fight", 2f));
                // A second press must not bring a second boss; the same one stays.
                Host.Press(DevSmasher.Key);
                Assert.Same(boss, bosses.Boss);
            }
            finally { Moon.Leave(); }
            // Leaving clears the boss.
            Assert.Null(bosses.Boss);
        }

        [Fact]
        public void DevCallersWaitForALanding()
        {
            Game.Start();
            // All five tools are bought in orbit, and the ship never lands in this test.
            foreach (var tool in new[] { "smasher", "cerberus", "drone", "seeker", "psycho" }) Moon.Dev(tool);
            int warnings = CerberusDirector.Warnings, drones = Drones.Spawned;
            try
            {
                foreach (var key in new[] { DevSmasher.Key, DevCerberus.Key, DevDrone.Key, DevSeeker.Key, DevPsycho.Key })
                {
                    // The tip is cleared before each press, so each key's own tip is what gets
                    // checked.
                    Moon.Tip = "";
                    Host.Press(key);
                    Assert.Equal("Land on a moon first.", Moon.Tip);
                }
                // None of the presses did anything: no boss, no warning, no drone, no spawned
                // enemy.
                Assert.Null(Rig.Instance.Bosses.Boss);
                Assert.Equal(warnings, CerberusDirector.Warnings);
                Assert.Equal(drones, Drones.Spawned);
                Assert.Empty(RoundManager.Instance.SpawnedEnemies);
            }
            finally { Moon.Leave(); }
        }

        [Fact]
        public void MoonsAndSettingsThatSayNoKeepScavsNetrunnersAndPsychosAway()
        {
            Game.Start();
            // SpaceScavs is raised to 1000 for the first landing. The second landing saves and
            // zeroes the other rates as well, and restores all three in its finally.
            int scavs = SpawnRates.SpaceScavs.Value;
            SpawnRates.SpaceScavs.Value = 1000;
            Moon.Land("5 Embrion");
            try
            {
                // Even at a rate of 1000, this moon rules out both scavs and netrunners.
                Assert.Equal("never on 5 Embrion", SpaceScav.Plan);
                Assert.Equal("never on 5 Embrion", Netrunner.Plan);
            }
            finally { Moon.Leave(); }

            int netrunners = SpawnRates.Netrunner.Value, drifters = SpawnRates.ScavDrifters.Value;
            // The chained assignment sets all three settings to 0.
            SpawnRates.SpaceScavs.Value = SpawnRates.ScavDrifters.Value = SpawnRates.Netrunner.Value = 0;
            Moon.Land("220 Assurance");
            try
            {
                Assert.EndsWith("against 0: not this landing", SpaceScav.Plan);
                Assert.Equal("switched off in the config", Netrunner.Plan);
                // Noon on the day's clock passes with no scav looks.
                TimeOfDay.Instance.normalizedTimeOfDay = 0.5f;
                Host.Frames(2);
                Assert.Empty(SpaceScav.AllLooks);
            }
            finally { SpawnRates.SpaceScavs.Value = scavs; SpawnRates.Netrunner.Value = netrunners; SpawnRates.ScavDrifters.Value = drifters; Moon.Leave(); }

            Moon.Land("61 Orion");
            try
            {
                int barred = CyberPsycho.Barred, spawned = CyberPsycho.Spawned;
                // The spawn is refused on this moon: Barred counts up and Spawned does not.
                Assert.False(CyberPsycho.HostSpawn(Vector3.zero));
                Assert.Equal(barred + 1, CyberPsycho.Barred);
                Assert.Equal(spawned, CyberPsycho.Spawned);
            }
            finally { Moon.Leave(); }
        }

        [Fact]
        public void OppositionPlansNoSeekerMinesOrOldBirdsWhenTheSettingsSayNone()
        {
            Game.Start();
            var round = StartOfRound.Instance;
            var home = round.currentLevel;
            int mines = SpawnRates.SeekerMines.Value, birds = SpawnRates.OldBirds.Value;
            SpawnRates.SeekerMines.Value = SpawnRates.OldBirds.Value = 0;
            // Set before Land, so Land records this moon as routed. This is why home is put back
            // only after Leave, which would otherwise route back to Moons.Level.
            round.currentLevel = Moons.Level;
            Moon.Land();
            try
            {
                // With both settings at 0, the plans report no seeker mines outside and no Old
                // Birds this landing.
                Assert.StartsWith("0 outside", Moons.SeekerPlan);
                Assert.EndsWith("against 0: none this landing", Moons.BirdPlan);
            }
            finally { SpawnRates.SeekerMines.Value = mines; SpawnRates.OldBirds.Value = birds; Moon.Leave(); round.currentLevel = home; }
        }

        [Fact]
        public void OldBirdPaysItsBountyOnlyForAPlayersKill()
        {
            Game.Start();
            var type = OldBirds();
            var tod = TimeOfDay.Instance;
            // The quota fulfilled before this test, put back in finally after the bounties it
            // pays.
            int found = tod.quotaFulfilled;
            Moon.Land();
            try
            {
                var bySmasher = Moon.Spawn<RadMechAI>(type, new Vector3(30f, 0f, 0f));
                var byNobody = Moon.Spawn<RadMechAI>(type, new Vector3(35f, 0f, 0f));
                var byPlayer = Moon.Spawn<RadMechAI>(type, new Vector3(40f, 0f, 0f));
                // full is cast to int for HitEnemy's integer damage.
                int quota = tod.quotaFulfilled, full = (int)OldBird.HealthOf(byPlayer);
                // The last argument is 1 here, where the player's hits use 0.
                OldBird.HostDamage(bySmasher, full, 1);
                // A game hit with no player named.
                byNobody.HitEnemy(full);
                Assert.True(OldBird.IsDown(bySmasher) && OldBird.IsDown(byNobody));
                // Neither of the first two kills paid a bounty.
                Assert.Equal(quota, tod.quotaFulfilled);

                // Zero and negative damage must change nothing. Health is 1 after full − 1, so
                // neither call healed or hurt the bird.
                OldBird.HostDamage(byPlayer, 0f, 0);
                OldBird.HostDamage(byPlayer, -5f, 0);
                byPlayer.HitEnemy(full - 1, Host.Player);   // the game's hit, from a player's weapon
                Assert.Equal(1f, OldBird.HealthOf(byPlayer));
                Assert.Equal(quota, tod.quotaFulfilled);
                // Five more damage takes the bird past zero, and the bounty is paid once.
                byPlayer.HitEnemy(5, Host.Player);
                Assert.True(byPlayer.isEnemyDead && OldBird.IsDown(byPlayer));
                Assert.Equal(quota + Sheets.Bounties.OldBird.reward, tod.quotaFulfilled);
                byPlayer.HitEnemy(5, Host.Player);   // down already: no second bounty
                Assert.Equal(quota + Sheets.Bounties.OldBird.reward, tod.quotaFulfilled);
            }
            finally { Moon.Leave(); tod.quotaFulfilled = found; }
        }

        [Fact]
        public void BossRocketDownsAnOldBirdAsTheSmashersOnce()
        {
            Game.Start();
            var type = OldBirds();
            Moon.Land();
            try
            {
                var bird = Moon.Spawn<RadMechAI>(type, new Vector3(30f, 0f, 0f));
                // The rocket starts range units above the bird, so it goes off at the end of its
                // range.
                float full = OldBird.HealthOf(bird), range = Sheets.Launchers.ProjectileLauncher.range;
                // Straight down onto the bird, going off at the end of its range.
                Rocket.BossLaunch(new Vector3(30f, range, 0f), Vector3.down, full / 2f, false);
                // 180 frames let the rocket fly and go off.
                Host.Frames(180);
                Assert.Equal(full / 2f, OldBird.HealthOf(bird));   // the game's blast on it is not a second hit
                // The second rocket brings the damage to the bird's full health.
                Rocket.BossLaunch(new Vector3(30f, range, 0f), Vector3.down, full / 2f, false);
                Host.Frames(180);
                Assert.True(OldBird.IsDown(bird));
                // The report starts with the bird's network ID and names the Smasher.
                Assert.StartsWith("Old Bird " + bird.NetworkObjectId + " downed by Adam Smasher", OldBird.Last);
            }
            finally { Moon.Leave(); }
        }
    }
}
