/*
 * Drives the player's body upgrades through the running game, as a player would. Each test calls
 * Ready, then buys or sells through Own and Guns, which type terminal commands and assert that the
 * ownership really changed. It then presses the bound keys and lets time pass with Seconds or
 * Host.Frames before checking the Rig's parts. The constructor records the credits, the sanity and
 * every ammo pool. Dispose sells back whatever was bought, except ammo, and writes those records
 * back, so purchases and pool changes do not carry from one test into the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace ChromeCompany.Tests
{
    /// <summary>The body: weapons, the switch between them, and the implants.</summary>
    public class BodyTests : IDisposable
    {
        /// <summary>
        /// An expression-bodied property reads Rig.Instance on every use, so a test that rebuilds
        /// the rigs by rejoining the player sees the new one, not a stale copy.
        /// </summary>
        static Rig Rig => Rig.Instance;
        static PlayerControllerB Me => Host.Player;
        readonly int credits;
        readonly float sanity;
        /// <summary>
        /// One entry per row of Sheets.Ammo.All, in the same order, so Dispose can pair pools[i]
        /// with Sheets.Ammo.All[i]; a pool the save lacks is read as -1 and written back as -1.
        /// </summary>
        readonly int[] pools;

        /// <summary>Each test starts from the crew's credits, the sanity and the save's ammo it finds.</summary>
        public BodyTests()
        {
            // The game is started before anything is read, so the records below come from a
            // running game.
            Game.Start();
            (credits, sanity) = (Host.Terminal.groupCredits, Psychosis.Value);
            // Each pool is read under the key "pool_" plus the ammo id, the same key Dispose
            // writes back.
            pools = Sheets.Ammo.All.Select(a => Cyberware.GetInt("pool_" + a.id, -1)).ToArray();
        }

        /// <summary>A living player with empty hands and plenty of credits.</summary>
        static void Ready()
        {
            Game.Start();
            // Enough credits that no purchase in a test fails for lack of money, so a refusal can
            // only come from the rule under test.
            Host.Terminal.groupCredits = 100000;
            Me.health = 100;
            // Hands are emptied and two frames pass before the test presses anything, so the first
            // key starts from nothing drawn.
            Rig.PutEverythingAway();
            Host.Frames(2);
        }

        /// <summary>After each test: everything sold back, hands empty, health full, the sound written
        /// gone, and the credits, sanity and ammo as they were.</summary>
        public void Dispose()
        {
            // Only rows whose item is owned are sold, and ammo rows are skipped because ammo is a
            // pool, restored by the loop below rather than sold; selling refunds credits, which is
            // why the credits are written back only after this.
            foreach (var row in Sheets.Shop.All) if (row.gives != "ammo" && Cyberware.Has(row.grants)) Host.Type("sell " + row.word);
            // Selling goes through the terminal, so the player is taken out of it before the rig
            // is touched.
            Host.Terminal.QuitTerminal();
            Rig.PutEverythingAway();
            Me.health = 100;
            // Removes the sound file the Sandevistan test writes; File.Delete does nothing when
            // the file is absent, so tests that wrote none pass through.
            File.Delete(Path.Combine(Content.DataDir, Sheets.Abilities.Sandevistan.sndOn + "_1.wav"));
            for (int i = 0; i < pools.Length; i++) Cyberware.SetInt("pool_" + Sheets.Ammo.All[i].id, pools[i]);
            (Host.Terminal.groupCredits, Psychosis.Value) = (credits, sanity);
            Host.Frames(2);
        }

        /// <summary>
        /// Throws from First when no shop row grants the id, which fails the test at once.
        /// </summary>
        static string Word(string id) => Sheets.Shop.All.First(r => r.grants == id).word;

        /// <summary>Buys or sells at the terminal so that the item is owned or not; black market
        /// goods are put on sale first, as the kill that unlocks them would.</summary>
        static string Own(string id, bool own = true)
        {
            // Already in the wanted state: nothing is typed and the empty string comes back, so
            // calling Own twice in a row is harmless.
            if (Cyberware.Has(id) == own) return "";
            var row = Sheets.Shop.All.First(r => r.grants == id);
            // Rows whose unlock is not "-" are black market goods; the kill is only reported when
            // buying, because selling needs no unlock.
            if (own && row.unlock != "-") BlackMarket.HostKilled(row.unlock);
            // The verb and the row's terminal word make the command, for example "buy " plus the
            // word for the mantis blades.
            string shown = Host.Type((own ? "buy " : "sell ") + row.word);
            Host.Terminal.QuitTerminal();
            // Fails here, next to the purchase, when the terminal refused, rather than later at a
            // confusing assert.
            Assert.Equal(own, Cyberware.Has(id));
            return shown;
        }

        /// <summary>Sells every other gun and buys these.</summary>
        static void Guns(params string[] ids)
        {
            // The others are sold first so that their slots are free before the buying below;
            // buying first could be refused because a slot is full.
            foreach (var g in Sheets.Guns.All) if (!ids.Contains(g.id)) Own(g.id, false);
            foreach (string id in ids) Own(id);
        }

        static void EmptyMeleeSlot()
        {
            // Every melee row is sold, because the body holds only one melee weapon and a test
            // that wants the slot empty cannot know which one is there.
            foreach (var w in Sheets.Weapons.All.Where(w => w.slot == "melee")) Own(w.id, false);
        }

        /// <summary>
        /// Sixty frames to the second, rounded up: Seconds(1) is 60 frames, Seconds(0.5f) is 30 and
        /// Seconds(0.01f) still runs one.
        /// </summary>
        static void Seconds(float s) => Host.Frames(Mathf.CeilToInt(s * 60f));

        /// <summary>A living thing of the level, with a mesh, a few metres ahead.</summary>
        static T Thing<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            // Five metres along world forward from the player, not along the player's facing.
            go.transform.position = Me.transform.position + Vector3.forward * 5f;
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            // T is added last, so by the time Unity runs its Awake inside AddComponent the mesh,
            // renderer and collider are already on the object.
            return go.AddComponent<T>();
        }

        /// <summary>A short silent sound file, for the content folder.</summary>
        static byte[] Wav()
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m);
            // The length after "RIFF" counts the 36 header bytes that follow it plus the 200 data
            // bytes written below.
            w.Write("RIFF".ToCharArray()); w.Write(36 + 200); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            // The 200 data bytes are all zero, which is what makes the sound silent.
            w.Write("data".ToCharArray()); w.Write(200); w.Write(new byte[200]);
            return m.ToArray();
        }

        [Fact]
        public void MantisBladesComeOutOnTheirKeyAndSwing()
        {
            Ready();
            Own(Sheets.Weapons.MantisBlades.id);
            Host.Press(Plugin.BladesKey.Value);
            Seconds(1);
            // The state name is the failure message, so a blade stuck half way shows where it
            // stopped.
            Assert.True(Rig.Blades.Deployed, Rig.Blades.StateName);
            Assert.True(Rig.Blades.TrySwing());
            // A swing must start at once and be over within the next second.
            Assert.StartsWith("Attacking", Rig.Blades.StateName);
            Seconds(1);
            Assert.StartsWith("Idle", Rig.Blades.StateName);
        }

        [Fact]
        public void MeleeSlotKeyDrawsFistsWhenEmptyAndTheBoughtWeaponOtherwise()
        {
            Ready();
            // With no melee weapon owned the first slot key must fall back to the fists.
            EmptyMeleeSlot();
            Host.Press(Plugin.SlotKeys[0].Value);
            Seconds(1);
            Assert.True(Rig.Fists.Deployed, Rig.Fists.StateName);

            // Buying the bat fills the same slot, so the same key now has to put the fists away
            // and draw the bat, which is why two seconds are allowed.
            Own(Sheets.Weapons.BaseballBat.id);
            Host.Press(Plugin.SlotKeys[0].Value);
            Seconds(2);
            Assert.False(Rig.Fists.Visible);
            Assert.True(Rig.Bat.Deployed, Rig.Bat.StateName);
        }

        [Fact]
        public void MeleeRefusals()
        {
            Ready();
            // Blades not installed: the key does nothing.
            Own(Sheets.Weapons.MantisBlades.id, false);
            // The key for blades that are not installed must leave them hidden.
            Host.Press(Plugin.BladesKey.Value);
            Seconds(1);
            Assert.False(Rig.Blades.Visible);
            // One melee weapon only: a second is refused before any credit is spent.
            EmptyMeleeSlot();
            // Errata fills the melee slot, so the knife bought next has nowhere to go.
            Own(Sheets.Weapons.Errata.id);
            int credits = Host.Terminal.groupCredits;
            // Typed directly rather than through Own, because Own would assert that the purchase
            // succeeded.
            string shown = Host.Type("buy " + Word(Sheets.Weapons.CombatKnife.id));
            // The refusal names the full slot by its title from the sheet.
            Assert.Contains(Sheets.Slots.Melee.fullTitle, shown);
            Assert.Equal(credits, Host.Terminal.groupCredits);
            Assert.False(Cyberware.Has(Sheets.Weapons.CombatKnife.id));
        }

        [Fact]
        public void GunSlotDrawsFiresAndReloadsWithAmmoBoughtAtTheTerminal()
        {
            Ready();
            Guns(Sheets.Guns.Unity.id);
            Gun unity = Rig.Unity;
            // The pool and the credits are read before the purchase, so the asserts below measure
            // only what "light ammo 2" added and cost.
            int pool = AmmoPool.Get(unity.Row.ammo), credits = Host.Terminal.groupCredits;
            string shown = Host.Type("light ammo 2");
            // Two packs: for example with 30 rounds a pack the pool grows by 60.
            Assert.Equal(pool + 2 * Sheets.Shop.ShopSmallAmmo.amount, AmmoPool.Get(unity.Row.ammo));
            // The price shown must be exactly the credits taken.
            Assert.Contains("bought for $" + (credits - Host.Terminal.groupCredits), shown);

            Host.Press(WeaponSlots.KeyFor(unity.Row.id));
            Seconds(1);
            Assert.True(unity.Deployed, unity.StateName);
            // Read after drawing, so one click must take exactly one round and count one shot.
            int mag = unity.Magazine, shots = unity.ShotsFired;
            pool = AmmoPool.Get(unity.Row.ammo);
            Host.Click();
            Assert.Equal(mag - 1, unity.Magazine);
            Assert.Equal(shots + 1, unity.ShotsFired);

            Host.Press(Plugin.ReloadKey.Value);
            Seconds(1);
            Assert.Equal(unity.Row.magSize, unity.Magazine);
            // A reload takes from the pool only what the magazine lacks: with magSize 10 and 10
            // loaded before the shot, 9 remain, and the pool gives 10 - 10 + 1 = 1.
            Assert.Equal(pool - (unity.Row.magSize - mag + 1), AmmoPool.Get(unity.Row.ammo));
        }

        [Fact]
        public void GunRefusals()
        {
            Ready();
            // Two gun slots: a third gun is refused before any credit is spent.
            Guns(Sheets.Guns.Unity.id, Sheets.Guns.Lexington.id);
            int credits = Host.Terminal.groupCredits;
            // Unity and Lexington fill both gun slots, so Nue is refused and the message names the
            // first gun slot.
            Assert.Contains(Sheets.Slots.Gun1.fullTitle, Host.Type("buy " + Word(Sheets.Guns.Nue.id)));
            Assert.Equal(credits, Host.Terminal.groupCredits);
            // Ammo for no gun carried is refused.
            foreach (var g in Sheets.Guns.All.Where(g => g.ammo == "shotgun")) Own(g.id, false);
            Assert.Contains("You have no gun that takes", Host.Type("shotgun ammo"));
            Assert.Equal(credits, Host.Terminal.groupCredits);
            // An empty magazine with an empty pool: the trigger clicks dry and nothing reloads.
            Gun lex = Rig.Lex;
            Host.Press(WeaponSlots.KeyFor(lex.Row.id));
            Seconds(1);
            // Adds the negative of the pool, leaving the small pool at zero.
            AmmoPool.Add("small", -AmmoPool.Get("small"));
            // Fires until the magazine is empty, ten frames between tries, and stops after 100
            // tries so a gun that never empties cannot hang the test.
            for (int i = 0; i < 100 && lex.Magazine > 0; i++) { lex.TryFire(); Host.Frames(10); }
            Assert.False(lex.TryFire());
            Assert.False(lex.TryReload());
            Assert.Equal(0, lex.Magazine);
        }

        [Fact]
        public void DrawingAGunWhileTheBladesAreOutWaitsTheSwitchDelay()
        {
            Ready();
            Own(Sheets.Weapons.MantisBlades.id);
            Guns(Sheets.Guns.Unity.id);
            Host.Press(Plugin.BladesKey.Value);
            Seconds(1);
            Assert.True(Rig.Blades.Deployed);

            // The slot the Unity went into decides both the key pressed and the delay read from
            // the slot sheet.
            int slot = WeaponSlots.SlotOf(Sheets.Guns.Unity.id);
            float delay = Sheets.Slots.All[slot].switchDelay;
            Host.Press(Plugin.SlotKeys[slot].Value);
            // The blades go away on the same frame the key is pressed, while the gun is still not
            // shown.
            Assert.False(Rig.Blades.Deployed);
            Assert.False(Rig.Unity.Visible);
            // At 80% of the delay the gun is still hidden and at 120% it is out: with a 0.5 second
            // delay that is 24 frames, then 12 more, 36 frames against the 30 the delay takes.
            Seconds(delay * 0.8f);
            Assert.False(Rig.Unity.Visible);
            Seconds(delay * 0.4f);
            Assert.True(Rig.Unity.Deployed, Rig.Unity.StateName);
        }

        [Fact]
        public void AGunDroppedOnItsKeyCanBePickedUpWithItsMagazine()
        {
            Ready();
            Guns(Sheets.Guns.Unity.id);
            Gun unity = Rig.Unity;
            Host.Press(WeaponSlots.KeyFor(unity.Row.id));
            Seconds(1);
            // One shot leaves the magazine below full, so carrying the count over to the pickup
            // proves the count was kept and not refilled.
            unity.TryFire();
            int mag = unity.Magazine;
            Host.Look(90f);   // down at the feet, where the gun lands with no floor below the stand-in
            // The look is put back in the finally block, so later tests aim level even when an
            // assert here fails.
            try
            {
                Host.Press(Plugin.DropKey.Value);
                Assert.False(Cyberware.Has(unity.Row.id));
                // Dropping removes ownership, and the drop list shows the gun's name with the
                // rounds it held.
                Assert.Contains("unity " + mag, WeaponDrops.Describe);

                Host.Press(Plugin.PickupKey.Value);
                Assert.True(Cyberware.Has(unity.Row.id));
                Assert.Equal(mag, unity.Magazine);
                // Picking it up empties the ground list again.
                Assert.StartsWith("0 on the ground", WeaponDrops.Describe);
            }
            finally { Host.Look(0f); }
        }

        [Fact]
        public void SandevistanBlocksDamageGradesColourAndIsHeardByOthers()
        {
            Ready();
            var row = Sheets.Abilities.Sandevistan;
            // A sound file named after the row's start sound is written into the content folder,
            // so the start has a clip to play; Dispose deletes it.
            File.WriteAllBytes(Path.Combine(Content.DataDir, row.sndOn + "_1.wav"), Wav());
            Own(row.id);
            Host.Press(Plugin.SandevistanKey.Value);
            Assert.True(Rig.Sandevistan.Active);
            Me.DamagePlayer(40);
            // Damage taken while it runs is blocked, so health stays at 100.
            Assert.Equal(100, Me.health);
            Seconds(0.5f);
            // Half a second in, the colour grading has started to move.
            Assert.True(Rig.Sandevistan.SaturationNow > 0f);

            // Another player's start, as the network brings it: played from their body.
            var other = new GameObject("Other").AddComponent<PlayerControllerB>();
            // The id matches the 7 passed to HeardFrom below, which finds the player by it.
            other.playerClientId = 7;
            other.isPlayerControlled = true;
            var all = StartOfRound.Instance.allPlayerScripts;
            // The player list is swapped so the lookup finds the other player; the finally block
            // puts the game's list back even if HeardFrom throws.
            StartOfRound.Instance.allPlayerScripts = new[] { Me, other };
            int heard = Sandevistan.Heard;
            try { Sandevistan.HeardFrom(7, false); }
            finally { StartOfRound.Instance.allPlayerScripts = all; }
            Assert.Equal(heard + 1, Sandevistan.Heard);
            // The sound plays from a child of the other player, heard up to the sheet's hear
            // range.
            Assert.Equal(row.hearRange, other.transform.Find("ChromeCompany_BerserkHeard").GetComponent<AudioSource>().maxDistance);
            UnityEngine.Object.Destroy(other.gameObject);

            // Once the duration has passed, damage lands again.
            Seconds(row.duration);
            Assert.False(Rig.Sandevistan.Active);
            Me.DamagePlayer(40);
            Assert.True(Me.health < 100);
            // Cooling down: the key does nothing.
            Host.Press(Plugin.SandevistanKey.Value);
            // Pressed during the cooldown, the key does not start it again.
            Assert.False(Rig.Sandevistan.Active);
        }

        [Fact]
        public void DashNeedsSpringJointsAndStamina()
        {
            Ready();
            Vector3 start = Me.transform.position;
            Own(Sheets.Upgrades.SpringJoints.id, false);
            Host.Press(Plugin.DashKey.Value);
            Seconds(0.5f);
            // Without the upgrade the dash key must not move the player at all, so positions are
            // compared exactly.
            Assert.Equal(start, Me.transform.position);

            Own(Sheets.Upgrades.SpringJoints.id);
            // A full meter, so stamina cannot be what stops this dash.
            Me.sprintMeter = 1f;
            Host.Press(Plugin.DashKey.Value);
            Seconds(0.5f);
            // Compared to two decimals, because the distance is covered over several frames.
            Assert.Equal(Sheets.Moves.Dash.distance, Vector3.Distance(start, Me.transform.position), 2);
            Assert.Equal(1f - Sheets.Moves.Dash.staminaCost, Me.sprintMeter, 2);

            // Out of breath: no dash.
            Me.TeleportPlayer(start);
            Me.sprintMeter = 0f;
            Seconds(Sheets.Moves.Dash.cooldown);
            Host.Press(Plugin.DashKey.Value);
            Seconds(0.5f);
            Assert.Equal(start, Me.transform.position);
            // The meter is filled again so later tests do not start out of breath.
            Me.sprintMeter = 1f;
        }

        [Fact]
        public void StimHealsWhenHurtNotAtFullHealthAndAminoBlockersRestoreSanity()
        {
            Ready();
            Own(Sheets.Heals.Stim.id);
            Own(Sheets.Heals.Amino.id);
            // Both are filled to their maximum charges, so the counts below start from a known
            // value.
            Rig.Stim.TestRefill();
            Rig.Amino.TestRefill();
            Host.Press(Plugin.StimKey.Value);
            Assert.Equal(Rig.Stim.MaxCharges, Rig.Stim.Charges);     // at full health: refused

            Me.health = 40;
            // The use cooldown is waited out, so only the health rule can refuse the press below.
            Seconds(Sheets.Heals.Stim.useCooldown);
            Host.Press(Plugin.StimKey.Value);
            Assert.True(Me.health > 40);
            // A heal uses exactly one charge.
            Assert.Equal(Rig.Stim.MaxCharges - 1, Rig.Stim.Charges);

            Psychosis.Value = 30f;
            Host.Press(Plugin.AminoKey.Value);
            // Amino blockers set sanity to the meter's maximum, not just higher.
            Assert.Equal(Sheets.Sanity.Meter.max, Psychosis.Value);
        }

        [Fact]
        public void TheLauncherFiresARocketThatExplodes()
        {
            Ready();
            // Before buying, the launcher reports the reason it cannot fire.
            Assert.Equal("not installed", Rig.TryLauncher());
            Own(Sheets.Launchers.ProjectileLauncher.id);
            int fired = Rig.Launcher.Fired, exploded = Rocket.Exploded;
            // A full cooldown passes first, so the launcher is ready whatever state the purchase
            // left it in.
            Seconds(Sheets.Launchers.ProjectileLauncher.cooldown);
            Host.Press(Plugin.LauncherKey.Value);
            Assert.Equal(fired + 1, Rig.Launcher.Fired);
            // Just fired, it reports that it is not ready.
            Assert.Equal("not ready", Rig.TryLauncher());
            // The rocket's flight time is range over speed, plus a second of margin: for example
            // range 50 at speed 25 gives 3 seconds.
            Seconds(Sheets.Launchers.ProjectileLauncher.range / Sheets.Launchers.ProjectileLauncher.speed + 1f);
            Assert.Equal(exploded + 1, Rocket.Exploded);
        }

        [Fact]
        public void KiroshiOpticsMarkEnemiesAndTheScrapScannerScrap()
        {
            Ready();
            var enemy = Thing<EnemyAI>("Enemy");
            // The enemy is added to the round's spawned list, where the scan looks, and removed
            // again in the finally block.
            RoundManager.Instance.SpawnedEnemies.Add(enemy);
            var scrap = Thing<GrabbableObject>("Scrap");
            // The scrap needs item properties with isScrap set, or it would not count as scrap.
            scrap.itemProperties = ScriptableObject.CreateInstance<Item>();
            scrap.itemProperties.isScrap = true;
            try
            {
                Own(Sheets.Optics.KiroshiOptics.id);
                // The processor is installed before the scan, so the cooldown checked below is the
                // halved one.
                Own(Sheets.Upgrades.EnhancedProcessor.id);
                Host.Press(Plugin.OpticsKey.Value);
                Assert.True(Rig.Scan.Active);
                Assert.True(Rig.Scan.Highlighted >= 1);
                // A marked enemy carries a child named "ChromeCompany_Scan".
                Assert.NotNull(enemy.transform.Find("ChromeCompany_Scan"));
                Seconds(Sheets.Optics.KiroshiOptics.duration);
                Assert.False(Rig.Scan.Active);
                // The Enhanced Processor halves the cooldown.
                Assert.Equal(Sheets.Optics.KiroshiOptics.cooldown * 0.5f, Rig.Scan.CooldownLeft, 0);

                Own(Sheets.Optics.ScrapScanner.id);
                Host.Press(Plugin.ScrapKey.Value);
                Assert.True(Rig.ScrapScan.Highlighted >= 1);
                Assert.NotNull(scrap.transform.Find("ChromeCompany_Scan"));
            }
            finally
            {
                RoundManager.Instance.SpawnedEnemies.Remove(enemy);
                UnityEngine.Object.Destroy(enemy.gameObject);
                UnityEngine.Object.Destroy(scrap.gameObject);
            }
        }

        [Fact]
        public void HeadlampTurnsOnAndOffOnItsKey()
        {
            Ready();
            Own(Sheets.Optics.EyeLight.id);
            Host.Press(Plugin.EyeLightKey.Value);
            // The lamp's info is the failure message, so a lamp that does not light shows why.
            Assert.True(Rig.EyeLight.On, Rig.EyeLight.Info);
            Host.Press(Plugin.EyeLightKey.Value);
            Assert.False(Rig.EyeLight.On);
        }

        [Fact]
        public void CantoOpensOnItsKeyOnlyWhenOwnedAndTakesControlOfATurret()
        {
            Ready();
            Own(Sheets.Canto.CantoMk6.id, false);
            Host.Press(Plugin.CantoKey.Value);
            // Not owned, the key must not open Canto.
            Assert.False(Rig.Canto.Active);

            Own(Sheets.Canto.CantoMk6.id);
            // The target is set directly rather than aimed at, so where the turret stands does not
            // matter.
            Rig.Canto.TestReady();
            var turret = Thing<Turret>("Turret");
            Rig.Canto.TestTarget = turret;
            // The phase is recorded and put back in the finally block, because Canto is tried here
            // as if landed.
            bool orbit = StartOfRound.Instance.inShipPhase;
            StartOfRound.Instance.inShipPhase = false;    // landed
            try
            {
                Host.Press(Plugin.CantoKey.Value);
                Assert.True(Rig.Canto.Active);
                Assert.Equal(Canto.Kind.Turret, Rig.Canto.Aimed);
                // Taking control closes Canto and switches the turret off while it is held.
                Host.Press(TakeControl.ControlKey);
                Assert.True(TakeControl.Active);
                Assert.False(Rig.Canto.Active);
                Assert.False(turret.turretActive);

                // Pressing Canto's own key from the sheet, parsed into an input Key, lets go; the
                // turret comes back on and the camera returns to the player.
                Host.Press(Enum.Parse<Key>(Sheets.Canto.CantoMk6.key));    // let go
                Assert.False(TakeControl.Active);
                Assert.True(turret.turretActive);
                Assert.Equal(Me.transform, Me.gameplayCamera.transform.parent);
            }
            finally
            {
                // The finally block ends control and clears the target, so a failed assert does
                // not leave the camera on the turret.
                TakeControl.End("test over");
                Rig.Canto.TestTarget = null;
                StartOfRound.Instance.inShipPhase = orbit;
                UnityEngine.Object.Destroy(turret.gameObject);
            }
        }

        [Fact]
        public void PullingTheShipLeverPlaysTheJackIn()
        {
            Ready();
            // Its view model, with the sheet's clips: plug in, hold, unplug.
            string file = Path.Combine(Content.DataDir, "viewmodel_" + Sheets.Jackin.ShipLever.viewmodel + ".ccvm");
            var w = new BinaryWriter(File.Create(file));
            w.Write("CCV4".ToCharArray()); w.Write(0); w.Write(0);
            var clips = Sheets.Animations.All.Where(a => a.viewmodel == Sheets.Jackin.ShipLever.viewmodel).ToArray();
            // The clip count comes before the records, one record for each of the sheet's
            // animations for this view model.
            w.Write(clips.Length);
            foreach (var a in clips) { w.Write(a.clip); w.Write(0.5f); w.Write(30f); w.Write(1); w.Write(0); }
            w.Close();
            // Done after the file exists, so the rebuilt rig loads it.
            Me.ConnectClientToPlayerObject();               // joining again builds the rigs anew
            Assert.Equal(Me, Rig.Player);

            var lever = new GameObject("Lever").AddComponent<StartMatchLever>();
            try
            {
                int played = Rig.JackIn.Played;
                lever.LeverAnimation();
                // Pulling the lever plays the jack-in once, and it is gone again within two
                // seconds.
                Assert.Equal(played + 1, Rig.JackIn.Played);
                Assert.True(Rig.JackIn.Visible);
                Seconds(2f);
                Assert.False(Rig.JackIn.Visible);
            }
            finally
            {
                UnityEngine.Object.Destroy(lever.gameObject);
                // The file is deleted before rejoining, so later tests get rigs built without it.
                File.Delete(file);
                Me.ConnectClientToPlayerObject();
            }
        }

        [Fact]
        public void BloodPumpHealsOverTime()
        {
            Ready();
            Own(Sheets.Upgrades.BloodPump.id, false);
            Me.health = 50;
            Seconds(3);
            // Without the pump, three seconds pass with no healing at all.
            Assert.Equal(50, Me.health);
            Own(Sheets.Upgrades.BloodPump.id);
            Seconds(3);
            // With it, three seconds must heal between 5 and 7 points; the range allows for frames
            // that do not split evenly.
            Assert.InRange(Me.health, 55, 57);
        }

        [Fact]
        public void SyntheticLungsSlowTheDrainAndSpeedTheRefillOfStamina()
        {
            Ready();
            Own(Sheets.Upgrades.SyntheticLungs.id);
            // One frame at 0.5 first, so the next frame sees the fall to 0.4.
            Me.sprintMeter = 0.5f;
            Host.Frames(1);
            // A fall of 0.1 within a frame, as the game drains it, and the upgrade must give some
            // of it back.
            Me.sprintMeter = 0.4f;                          // the game drains 0.1 in a frame
            Host.Frames(1);
            Assert.True(Me.sprintMeter > 0.4f);
            float now = Me.sprintMeter;
            // The same trick upwards: a rise of 0.1 must be made larger.
            Me.sprintMeter = now + 0.1f;                    // and refills 0.1
            Host.Frames(1);
            Assert.True(Me.sprintMeter > now + 0.1f);
            // Full again, so later tests do not start out of breath.
            Me.sprintMeter = 1f;
        }

        [Fact]
        public void SubdermalArmorTakesLessDamage()
        {
            Ready();
            Own(Sheets.Upgrades.SubdermalArmor.id, false);
            Me.DamagePlayer(30);
            // The damage taken bare is the yardstick for the armoured hit below.
            int bare = 100 - Me.health;
            Me.health = 100;
            Own(Sheets.Upgrades.SubdermalArmor.id);
            Me.DamagePlayer(30);
            // Both amounts are the failure message; the next assert keeps armour from blocking
            // everything.
            Assert.True(100 - Me.health < bare, bare + " then " + (100 - Me.health));
            Assert.True(Me.health < 100);
        }

        [Fact]
        public void EnhancedProcessorReloadsFaster()
        {
            Ready();
            Guns(Sheets.Guns.Unity.id);
            Own(Sheets.Upgrades.EnhancedProcessor.id);
            Gun unity = Rig.Unity;
            Host.Press(WeaponSlots.KeyFor(unity.Row.id));
            Seconds(1);
            // The pool is stocked, so the reload is not cut short by missing ammo.
            AmmoPool.Add(unity.Row.ammo, 100);
            // One fire interval passes, so the shot below is not refused for being too soon.
            Seconds(unity.Row.fireInterval);
            Assert.True(unity.TryFire());
            Host.Press(Plugin.ReloadKey.Value);
            // Twelve frames must be enough to refill the magazine completely.
            Seconds(0.2f);
            Assert.Equal(unity.Row.magSize, unity.Magazine);
        }

        [Fact]
        public void HolsterSystemGivesRoomForMoreWeapons()
        {
            Ready();
            Own(Sheets.Upgrades.HolsterSystem.id, false);
            // Room without the holsters, so the difference must be exactly the sheet's extra
            // holsters.
            int room = Carry.Max;
            Own(Sheets.Upgrades.HolsterSystem.id);
            Assert.Equal(room + Sheets.Upgrades.HolsterSystem.extraHolsters, Carry.Max);
        }

        [Fact]
        public void ShockAbsorbersStopFallDamageOnly()
        {
            Ready();
            Own(Sheets.Upgrades.ShockAbsorbers.id, false);
            Me.DamagePlayer(20, causeOfDeath: CauseOfDeath.Gravity, fallDamage: true);
            Assert.True(Me.health < 100);
            Me.health = 100;
            // Bought by typing, to check the terminal's confirmation.
            Assert.Contains("installed", Host.Type("buy " + Word(Sheets.Upgrades.ShockAbsorbers.id)));
            Me.DamagePlayer(20, causeOfDeath: CauseOfDeath.Gravity, fallDamage: true);
            Assert.Equal(100, Me.health);
            // Damage from another cause still lands, so only falls are stopped.
            Me.DamagePlayer(20, causeOfDeath: CauseOfDeath.Mauling);
            Assert.True(Me.health < 100);
        }

        [Fact]
        public void PainConverterGivesHealthBackForAKill()
        {
            Ready();
            Own(Sheets.Upgrades.PainConverter.id);
            var enemy = Thing<EnemyAI>("Enemy");
            var bystander = Thing<EnemyAI>("Other enemy");
            try
            {
                Me.health = 50;
                bystander.KillEnemy();                      // not the player's kill
                Assert.Equal(50, Me.health);
                // The hit comes from the player before the kill, and that is what makes the kill
                // the player's.
                enemy.HitEnemyOnLocalClient(1, Vector3.forward, Me);
                enemy.KillEnemy();
                Assert.True(Me.health > 50);
            }
            finally { UnityEngine.Object.Destroy(enemy.gameObject); UnityEngine.Object.Destroy(bystander.gameObject); }
        }

        [Fact]
        public void CompressedPropulsionGivesOneJumpInMidAir()
        {
            Ready();
            Own(Sheets.Upgrades.PropulsionSystem.id);
            // The private handler the game binds to the jump input, called by reflection with an
            // empty callback context.
            MethodInfo jump = typeof(PlayerControllerB).GetMethod("Jump_performed", BindingFlags.NonPublic | BindingFlags.Instance);
            Me.thisController.isGrounded = true;
            // One grounded frame first, so the mid-air jump is available as it is after a landing.
            Host.Frames(1);
            Me.thisController.isGrounded = false;
            Me.isFallingFromJump = true;
            try
            {
                Me.fallValue = 0f;
                jump.Invoke(Me, new object[] { default(InputAction.CallbackContext) });
                Host.Frames(1);
                // A jump to height h needs a speed of sqrt(2 g h): for a height of 1 that is
                // sqrt(19.62), about 4.429.
                Assert.Equal(Mathf.Sqrt(2f * 9.81f * Sheets.Moves.DoubleJump.height), Me.fallValue, 3);
                Me.fallValue = 0f;
                jump.Invoke(Me, new object[] { default(InputAction.CallbackContext) });
                Host.Frames(1);
                // The second jump in the same fall gives nothing.
                Assert.Equal(0f, Me.fallValue);             // one only, until landing
            }
            finally { Me.isFallingFromJump = false; Me.thisController.isGrounded = true; Me.fallValue = 0f; Host.Frames(1); }
        }
    }
}
