using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ChromeCompany
{
    internal class Rig : MonoBehaviour
    {
        public static Rig Instance;

        public GameNetcodeStuff.PlayerControllerB Player;
        public Blades Blades;                          // Mantis Blades
        public Gun
            Gun,
            Smg,
            Unity,
            Sor,
            Crusher,
            Nue,
            Lex,
            Testera,
            Copper,
            Pulsar,
            Burya,
            Kolac,
            Slaught;
        public Blades
            Bat, Katana, Knife, Fists, Cleaver;         // the knives, blades and fists
        public Hands Hands;
        public Launcher Launcher;
        public JackIn JackIn;
        public Sandevistan Sandevistan;
        public Dash Dash;
        public Stim Stim;
        public Stim Amino;                        // the berserk implant's own shot
        public OpticsScan Scan;
        public OpticsScan ScrapScan;                   // the scrap scanner's own echoes
        public Canto Canto;
        private float healDue;
        public EyeLight EyeLight;
        public Hud Hud;
        public BossDirector Bosses;
        // how many starting items were handed out
        public int StartItemsGiven;
        Vector3 lastPosition;
        bool wasDead;
        // credits left behind by the last body that died
        public int DeathSale;

        // two-stage switches: while one arm is being holstered, the others
        // must wait (nothing is drawn); then the new one comes out.
        FirstPersonRig switchingTo;
        float switchAt;
        System.Action switchThen;

        // the body has been taken over; the player cannot act
        public static bool Seized;
        // while set, no key or button reaches the weapons
        public static bool IgnoreInput;

        // how much health the regenerative implants have healed, in whole points
        public int Regenerated;

        // the rigs on their hands, for the keys that simply mean out or away
        public Gun[] Guns
        {
            get
            {
                // A new array on every read. Its order matters: GunOut returns the first visible
                // gun, and GunFor returns the first matching id.
                return new Gun[] { Gun, Smg, Unity, Sor, Crusher, Nue, Lex, Testera,
                    Copper, Pulsar, Burya, Kolac, Slaught };
            }
        }
        public Blades[] Melee
        {
            get { return new Blades[] { Blades, Bat, Katana, Knife, Cleaver, Fists }; }
        }

        // the melee one in the hands, if any
        public Blades MeleeOut
        {
            get
            {
                // If several melee rigs are visible, this order decides which one counts.
                return Blades != null && Blades.Visible ? Blades :
                    Bat != null && Bat.Visible ? Bat :
                    Katana != null && Katana.Visible ? Katana :
                    Knife != null && Knife.Visible ? Knife :
                    Fists != null && Fists.Visible ? Fists :
                    Cleaver != null && Cleaver.Visible ? Cleaver : null;
            }
        }

        // the gun one in the hands, if any
        public Gun GunOut
        {
            get
            {
                foreach (Gun g in Guns)
                    if (g != null && g.Visible) return g;
                return null;
            }
        }

        // the rig of a given row from the sheet, or the plain pistol
        public Gun GunFor(string id)
        {
            foreach (Gun g in Guns)
                if (g != null && g.Row.id == id) return g;
            // An id that matches no gun falls back to the pistol, which is null before Attach.
            return Gun;
        }

        private void Awake()
        {
            Instance = this;
            StartCoroutine(SettleCamera());
        }

        // settles the restless camera once a frame, at end of frame
        System.Collections.IEnumerator SettleCamera()
        {
            WaitForEndOfFrame end = new WaitForEndOfFrame();
            while (true)
            {
                // WaitForEndOfFrame resumes after the frame's cameras have rendered, so the camera
                // is settled after each frame is drawn. The loop ends when this object is
                // destroyed or deactivated.
                yield return end;
                Psychosis.Settle();
            }
        }

        public void Attach(GameNetcodeStuff.PlayerControllerB player)
        {
            // Detach first, so attaching to another player destroys the previous rigs before the
            // new ones replace them.
            Detach();
            Player = player;
            Blades = new Blades(player, Sheets.Weapons.MantisBlades);
            Bat = new Blades(player, Sheets.Weapons.BaseballBat);
            Katana = new Blades(player, Sheets.Weapons.Errata);
            Knife = new Blades(player, Sheets.Weapons.CombatKnife);
            Fists = new Blades(player, Sheets.Weapons.Fists);
            Cleaver = new Blades(player, Sheets.Weapons.ButchersCleaver);
            Unity = new Gun(player, Sheets.Guns.Unity);
            Sor = new Gun(player, Sheets.Guns.Sor22);
            Crusher = new Gun(player, Sheets.Guns.Crusher);
            Nue = new Gun(player, Sheets.Guns.Nue);
            Lex = new Gun(player, Sheets.Guns.Lexington);
            Testera = new Gun(player, Sheets.Guns.Testera);
            Copper = new Gun(player, Sheets.Guns.Copperhead);
            Pulsar = new Gun(player, Sheets.Guns.Pulsar);
            Burya = new Gun(player, Sheets.Guns.Burya);
            Kolac = new Gun(player, Sheets.Guns.Kolac);
            Slaught = new Gun(player, Sheets.Guns.Slaught);
            Gun = new Gun(player, Sheets.Guns.Malorian);
            Smg = new Gun(player, Sheets.Guns.Saratoga);
            Hands = new Hands(player, "hands");
            Launcher = new Launcher(player);
            JackIn = new JackIn(player);
            Sandevistan = new Sandevistan(player);
            Dash = new Dash(player);
            Stim = new Stim(player, Sheets.Heals.Stim);
            Amino = new Stim(player, Sheets.Heals.Amino);
            Scan = new OpticsScan(player, Sheets.Optics.KiroshiOptics);
            ScrapScan = new OpticsScan(player, Sheets.Optics.ScrapScanner);
            Canto = new Canto(player);
            EyeLight = new EyeLight(player);
            Bosses = new BossDirector(player, this);
            Hud = new Hud(player, this);
            lastPosition = player.transform.position;
            wasDead = player.isPlayerDead;
            // the starting credits and items come a few seconds in
            starterDueAt = Time.unscaledTime + 4f;
            Plugin.Log.LogInfo("Attached to local player.");
        }

        private void Detach()
        {
            // The Sandevistan is stopped before the rigs go. Dash, Stim and Amino are only set to
            // null below.
            if (Sandevistan != null) Sandevistan.Stop(false);
            if (Blades != null) Blades.Destroy();
            if (Gun != null) Gun.Destroy();
            if (Smg != null) Smg.Destroy();
            if (Unity != null) Unity.Destroy();
            if (Sor != null) Sor.Destroy();
            if (Crusher != null) Crusher.Destroy();
            if (Nue != null) Nue.Destroy();
            if (Lex != null) Lex.Destroy();
            if (Testera != null) Testera.Destroy();
            if (Copper != null) Copper.Destroy();
            if (Pulsar != null) Pulsar.Destroy();
            if (Burya != null) Burya.Destroy();
            if (Kolac != null) Kolac.Destroy();
            if (Slaught != null) Slaught.Destroy();
            if (Bat != null) Bat.Destroy();
            if (Katana != null) Katana.Destroy();
            if (Knife != null) Knife.Destroy();
            if (Fists != null) Fists.Destroy();
            if (Cleaver != null) Cleaver.Destroy();
            if (Hands != null) Hands.Destroy();
            if (Launcher != null) Launcher.Destroy();
            if (JackIn != null) JackIn.Destroy();
            if (Hud != null) Hud.Destroy();
            if (Scan != null) Scan.Destroy();
            if (ScrapScan != null) ScrapScan.Destroy();
            if (Canto != null) Canto.Destroy();
            if (EyeLight != null) EyeLight.Destroy();
            if (Bosses != null) Bosses.Destroy();
            Blades = null; Bat = null; Katana = null; Knife = null; Fists = null; Cleaver = null;
            Gun = null; Smg = null; Unity = null; Sor = null; Crusher = null; Nue = null; Lex = null;
            Testera = null; Copper = null; Pulsar = null; Burya = null; Kolac = null; Slaught = null;
            Hands = null; Launcher = null; Sandevistan = null; Dash = null; Stim = null; Amino = null;
            Scan = null; ScrapScan = null; Canto = null; EyeLight = null; Hud = null; Bosses = null;
            Player = null;
        }

        // put every arm away, except 'drawn'
        public void PutAwayOthers(FirstPersonRig drawn)
        {
            if (drawn != Blades && Blades != null) Blades.Retract();
            if (drawn != Gun && Gun != null) Gun.Retract();
            if (drawn != Smg && Smg != null) Smg.Retract();
            if (drawn != Unity && Unity != null) Unity.Retract();
            if (drawn != Sor && Sor != null) Sor.Retract();
            if (drawn != Crusher && Crusher != null) Crusher.Retract();
            if (drawn != Nue && Nue != null) Nue.Retract();
            if (drawn != Lex && Lex != null) Lex.Retract();
            if (drawn != Testera && Testera != null) Testera.Retract();
            if (drawn != Copper && Copper != null) Copper.Retract();
            if (drawn != Pulsar && Pulsar != null) Pulsar.Retract();
            if (drawn != Burya && Burya != null) Burya.Retract();
            if (drawn != Kolac && Kolac != null) Kolac.Retract();
            if (drawn != Slaught && Slaught != null) Slaught.Retract();
            if (drawn != Bat && Bat != null) Bat.Retract();
            if (drawn != Katana && Katana != null) Katana.Retract();
            if (drawn != Knife && Knife != null) Knife.Retract();
            if (drawn != Fists && Fists != null) Fists.Retract();
            if (drawn != Cleaver && Cleaver != null) Cleaver.Retract();
        }

        // starts a weapon switch if another arm is showing: the others are put away
        // first and 'then' runs when the switch delay has passed. returns true when
        // the switch should hold off this frame (started, or still in progress).
        public bool SwitchFirst(FirstPersonRig drawn, string id, System.Action then)
        {
            // already being switched to and the wait is over - go ahead
            if (switchingTo == drawn && Time.unscaledTime >= switchAt)
            {
                switchingTo = null;
                return false;
            }

            bool any = false;
            // Only other arms still Showing count, so if every other arm is already away the draw
            // goes ahead at once.
            foreach (Gun g in Guns) if (g != null && g != drawn && g.Showing) any = true;
            foreach (Blades b in Melee) if (b != null && b != drawn && b.Showing) any = true;
            if (!any)
            {
                switchingTo = null;
                return false;
            }

            int slot = WeaponSlots.SlotOf(id);
            Sheets.SlotsRow[] all = Sheets.Slots.All;
            // A slot outside the sheet, such as -1 for an id with no slot, uses row 0's delay, so
            // the sheet must have at least one row.
            float delay = slot >= 0 && slot < all.Length ? all[slot].switchDelay : all[0].switchDelay;
            // A zero or negative delay means no wait: the draw goes ahead at once, and the others
            // are not put away here.
            if (delay <= 0f) return false;

            PutAwayOthers(drawn);
            // Only the first call for an arm sets the deadline and the action. Pressing again
            // during the wait neither restarts the timer nor replaces 'then'.
            if (switchingTo != drawn)
            {
                switchingTo = drawn;
                switchAt = Time.unscaledTime + delay;
                switchThen = then;
            }
            return true;
        }

        // a weapon drawn by its key while another arm is still showing waits out the
        // switch delay first; SwitchTick draws it then
        bool Draw(bool pressed, Gun g) { return pressed && (g.Deployed || !SwitchFirst(g, g.Row.id, g.Toggle)); }
        bool Draw(bool pressed, Blades b) { return pressed && (b.Deployed || !SwitchFirst(b, b.Row.id, b.Toggle)); }

        void SwitchTick()
        {
            if (switchingTo == null || Time.unscaledTime < switchAt) return;
            // The action is taken and cleared before it runs, so it fires at most once per switch.
            System.Action then = switchThen;
            switchThen = null;
            // A switch whose player died or went away during the wait is dropped without drawing
            // anything.
            if (Player == null || Player.isPlayerDead || then == null)
            {
                switchingTo = null;
                return;
            }
            // switchingTo is still set while 'then' runs. If 'then' calls SwitchFirst for the same
            // arm, that call sees the wait as over and goes ahead instead of starting a new one.
            then();
            switchingTo = null;
        }

        // can the player act - holding a weapon or quickslot - right now?
        public bool CanAct
        {
            get
            {
                // A missing quick menu manager counts as a closed menu.
                return Player != null && Player.isPlayerControlled && !Player.isPlayerDead &&
                    !Player.inTerminalMenu && !Player.isTypingChat && !Player.inSpecialInteractAnimation &&
                    (Player.quickMenuManager == null || !Player.quickMenuManager.isMenuOpen) &&
                    !Seized;
            }
        }

        // every weapon and the launcher hidden at once
        public void PutWeaponsAway()
        {
            foreach (Blades b in Melee) if (b != null) b.HideNow();
            foreach (Gun g in Guns) if (g != null) g.HideNow();
            if (Launcher != null) Launcher.HideNow();
        }

        // ...and the rest: the jack-in, the eye light and both scans
        public void PutEverythingAway()
        {
            foreach (Blades b in Melee) if (b != null) b.HideNow();
            foreach (Gun g in Guns) if (g != null) g.HideNow();
            if (Launcher != null) Launcher.HideNow();
            if (JackIn != null) JackIn.HideNow();
            // Toggle flips the light, so it is only called while the light is on.
            if (EyeLight != null && EyeLight.On) EyeLight.Toggle();
            Scan.Stop();
            ScrapScan.Stop();
        }


        private static bool Pressed(Key key)
        {
            // Key.None never counts as pressed, so an unbound key does nothing. IgnoreInput
            // silences every key read through here.
            return !IgnoreInput && Keyboard.current != null && key != Key.None && Keyboard.current[key].wasPressedThisFrame;
        }

        // The mod's two entry points onto the frame - everything that costs the
        // frame anything runs under one of these, and each stage that has a name
        // of its own opens one inside.
        private void Update()
        {
            long t0 = Hitch.Now;
            // The finally records the time even when Tick throws; the exception still goes on to
            // Unity.
            try { Tick(); }
            finally { Hitch.Add("the mod's every-frame work", t0); }
        }

        private void LateUpdate()
        {
            long t0 = Hitch.Now;
            try { LateTick(); }
            finally { Hitch.Add("the mod's every-frame work (late)", t0); }
        }

        void Tick()
        {
            long t0 = Hitch.Now;
            // These shared systems tick whether or not a local player is attached.
            Net.Ensure();
            Hitch.Mark(ref t0, "network");
            Scrapyard.Tick();
            Hitch.Mark(ref t0, "scrap");
            Reactor.Tick();
            Hitch.Mark(ref t0, "reactor");
            CerberusDirector.Tick(this);
            Hitch.Mark(ref t0, "cerberus");
            Warm.Begin();
            Delivery.Tick();
            Hitch.Mark(ref t0, "delivery");
            SpaceScav.Tick();
            Hitch.Mark(ref t0, "space scavs");
            Quests.Tick();
            Hitch.Mark(ref t0, "contracts");
            MoonMods.Tick();
            Hitch.Mark(ref t0, "moon modifier");
            Moons.Tick();
            Hitch.Mark(ref t0, "opposition");
            Netrunner.Tick();
            Hitch.Mark(ref t0, "netrunner");
            Seeker.Tick();
            Hitch.Mark(ref t0, "seeker mines");
            Drones.Tick();
            Hitch.Mark(ref t0, "drones");
            BlackMarket.Tick();
            ShipUpgrades.Tick();
            Modes.Tick();
            ArcadeRun.Tick();
            WeaponDrops.Housekeeping();
            ScavBossAlarm.Tick();
            Hitch.Mark(ref t0, "shops, floor weapons, alarm");
            if (Player == null)
            {
                // Unity's == also reports a destroyed player as null, so the rigs are torn down
                // when the player object goes away. Checking Hud and Blades makes Detach run once
                // rather than every frame after.
                if (Hud != null || Blades != null) Detach();
                return;
            }
            SwitchTick();
            Hitch.Mark(ref t0, "weapon switch");

            // dying puts every weapon away
            if (Player.isPlayerDead && !wasDead)
            {
                // These calls have no null checks and rely on Attach having filled every field.
                // wasDead holds last frame's state, so this runs only on the frame of death.
                foreach (Blades b in Melee) b.Retract();
                foreach (Gun g in Guns) g.Retract();
                if (EyeLight.On) EyeLight.Toggle();
                Scan.Stop();
                ScrapScan.Stop();
                Sandevistan.Stop(false);
                DeathSale = Cyberware.SellAllOnDeath();
            }
            wasDead = Player.isPlayerDead;

            Netrunner.WatchBody(Player);

            // the starter credits and items: a few seconds in, so the terminal exists
            if (starterDueAt >= 0f && Time.unscaledTime >= starterDueAt)
            {
                starterDueAt = -1f;
                if (Cyberware.GiveStarterCredits(Object.FindObjectOfType<Terminal>()) > 0)
                    HUDManager.Instance.DisplayTip(Sheets.Economy.StarterCredits.tipTitle, Sheets.Economy.StarterCredits.tipBody, false, false, "LC_Tip1");
                StartItemsGiven = Cyberware.GiveStartItems(Player);
            }

            bool ok = CanAct;
            bool taken = TakeControl.Active;
            bool canto = (Canto != null && Canto.Active) || taken;
            // while the deck is active or the body is taken over, the body's own
            // keys do nothing
            bool bodyOk = ok && !canto;
            // Canto is given the plain 'ok', not bodyOk, so the deck can still be worked while it
            // is active. Its own key is ignored while the body is taken over. The short, off and
            // control keys only count while the deck or the takeover is active.
            Canto.Tick(ok && !taken && !Netrunner.Off("canto_mk6"),
                !taken && Pressed(Plugin.CantoKey.Value),
                canto && Pressed(ChromeCompany.Canto.ShortKey),
                canto && Pressed(ChromeCompany.Canto.OffKey),
                canto && Pressed(TakeControl.ControlKey));
            TakeControl.Tick();
            if (DevPsycho.Owned && bodyOk && Pressed(DevPsycho.Key)) DevPsycho.Spawn();
            if (DevShow.Owned && bodyOk && Pressed(DevShow.Key)) DevShow.Press(Player);
            if (DevCerberus.Owned && bodyOk && Pressed(DevCerberus.Key)) DevCerberus.Press();
            if (DevSmasher.Owned && bodyOk && Pressed(DevSmasher.Key)) DevSmasher.Press();
            if (DevSeeker.Owned && bodyOk && Pressed(DevSeeker.Key)) DevSeeker.Press(Player);
            if (DevDrone.Owned && bodyOk && Pressed(DevDrone.Key)) DevDrone.Press(Player);
            Hitch.Mark(ref t0, "death, starter items, deck, dev keys");

            // The mouse is read directly, so it is gated on IgnoreInput here as well.
            bool click = !IgnoreInput && Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame;
            // While the launcher is up, no weapon can be drawn and no stim used.
            bool free = !Launcher.Visible;

            // Retract is called every frame the state lasts, before the weapons tick, so nothing
            // stays drawn until it ends.
            if (Player.isClimbingLadder || Player.inTerminalMenu || Player.inSpecialInteractAnimation)
            {
                // the body is doing something we don't want to fight - put everything away
                foreach (Blades b in Melee) if (b != null) b.Retract();
                foreach (Gun g in Guns) if (g != null) g.Retract();
            }

            Blades.Tick(bodyOk, free && !Netrunner.Off(Sheets.Weapons.MantisBlades.id) && Pressed(Plugin.BladesKey.Value), click);

            bool held = !IgnoreInput && Mouse.current != null && Mouse.current.leftButton.isPressed;
            bool reload = Pressed(Plugin.ReloadKey.Value);
            Gun.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Malorian.id)), Gun), click, held, reload);
            Smg.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Saratoga.id)), Smg), click, held, reload);
            Unity.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Unity.id)), Unity), click, held, reload);
            Sor.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Sor22.id)), Sor), click, held, reload);
            Crusher.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Crusher.id)), Crusher), click, held, reload);
            Nue.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Nue.id)), Nue), click, held, reload);
            Lex.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Lexington.id)), Lex), click, held, reload);
            Testera.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Testera.id)), Testera), click, held, reload);
            Copper.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Copperhead.id)), Copper), click, held, reload);
            Pulsar.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Pulsar.id)), Pulsar), click, held, reload);
            Burya.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Burya.id)), Burya), click, held, reload);
            Kolac.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Kolac.id)), Kolac), click, held, reload);
            Slaught.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Slaught.id)), Slaught), click, held, reload);
            Bat.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Weapons.BaseballBat.id)), Bat), click);
            Katana.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Weapons.Errata.id)), Katana), click);
            Knife.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Weapons.CombatKnife.id)), Knife), click);
            Cleaver.Tick(bodyOk, Draw(bodyOk && free && Pressed(WeaponSlots.KeyFor(Sheets.Weapons.ButchersCleaver.id)), Cleaver), click);

            // the fists come out on the key of any empty weapon slot
            bool punchKeys = false;
            // A slot key counts for the fists only when that slot is empty. Plugin.SlotKeys needs
            // at least as many entries as WeaponSlots.Rows.
            for (int i = 0; i < WeaponSlots.Rows.Length; i++)
                if (WeaponSlots.In(i) == null && Pressed(Plugin.SlotKeys[i].Value)) punchKeys = true;
            // The fists also need the game's own hands to be empty.
            Fists.Tick(bodyOk, Draw(bodyOk && free && punchKeys && !Player.isHoldingObject && Player.currentlyHeldObjectServer == null, Fists), click);

            // bare fists while sprinting with nothing else out, gone again once
            // the sprint has stopped
            bool fistsWork = bodyOk && free && !Player.isHoldingObject && Player.currentlyHeldObjectServer == null &&
                GunOut == null && !Hands.Visible && switchingTo == null &&
                (MeleeOut == null || (MeleeOut == Fists && Fists.AutoShown));
            // The last time sprinting was seen. The fists stay for 0.1 s after it, so a brief
            // break in the sprint does not put them away and draw them again.
            if (fistsWork && Fists.SprintingNow) fistSprintSeen = Time.unscaledTime;
            Fists.AutoSprint(fistsWork && (Fists.SprintingNow || (Fists.AutoShown && Time.unscaledTime - fistSprintSeen < 0.1f)));
            WeaponDrops.Tick(this, bodyOk);
            Hitch.Mark(ref t0, "weapons");

            Sandevistan.Tick(bodyOk && !Netrunner.Off("sandevistan"));
            if (bodyOk && !Netrunner.Off(Sheets.Upgrades.SpringJoints.id) && Pressed(Plugin.DashKey.Value)) TryDash(null);
            NewWare.Tick(Player, bodyOk);
            if (bodyOk && free && Pressed(Plugin.StimKey.Value)) TryStim();
            if (bodyOk && free && Pressed(Plugin.AminoKey.Value)) TryStim(Amino);
            if (bodyOk && !Netrunner.Off("projectile_launcher") && Pressed(Plugin.LauncherKey.Value)) TryLauncher(true);
            Stim.Tick();
            Amino.Tick();
            Scan.Tick(bodyOk && !Netrunner.Off("kiroshi_optics") && Pressed(Plugin.OpticsKey.Value));
            // Uses 'ok' rather than bodyOk, so the scrap scanner still answers while the deck is
            // active or the body is taken over.
            ScrapScan.Tick(ok && !Netrunner.Off("scrap_scanner") && Pressed(Plugin.ScrapKey.Value));
            Regenerate();
            EyeLight.Tick(bodyOk && !Netrunner.Off("eye_light") && Pressed(Plugin.EyeLightKey.Value));
            Hands.Tick();
            Launcher.Tick();
            JackIn.Tick();
            ShareArms();
            Hitch.Mark(ref t0, "cyberware");
            Bosses.Tick();
            SmasherMusic.Tick(this);
            Hitch.Mark(ref t0, "adam smasher");
            Horde.Tick(Player);
            Hitch.Mark(ref t0, "horde");
            Psychosis.Tick(Player);
            Hallucinate.Tick(Player);
            Hitch.Mark(ref t0, "sanity");
            Worn.Tick(this);
            WornWare.Tick(this);
            WornMirror.Tick(this);
            Skins.Tick();
            ShipTextures.Tick();
            if (Player != null) MenuTheme.ApplyPause(Player.quickMenuManager);
            Hitch.Mark(ref t0, "looks");
        }

        // The regenerative components: the mod's own tick, calling into the
        // player's health rather than fighting the damage system. One
        // fractional accumulator for all components - they share one rate.
        void Regenerate()
        {
            float rate = 0f;
            foreach (Sheets.UpgradesRow u in Sheets.Upgrades.All)
            {
                if (Cyberware.Has(u.id) && !Netrunner.Off(u.id))
                    rate += u.regenPercent;
            }
            if (rate <= 0f || Player.isPlayerDead || Player.health >= 100 || Player.health <= 0)
            {
                // Full health, death or no regen throws away any partial point, so healing starts
                // again from zero the next time it applies.
                healDue = 0f;
                return;
            }
            // Time.deltaTime is scaled time, so healing follows the game's time scale, unlike the
            // unscaled timers elsewhere in this class.
            healDue += rate * Time.deltaTime;
            if (healDue < 1f) return;
            // Only whole points reach health, and the fraction carries over. At a summed rate of
            // 2.5 per second and 60 frames a second, each frame adds about 0.042, so a point lands
            // about every 24 frames.
            int whole = Mathf.FloorToInt(healDue);
            healDue -= whole;
            Player.health = Mathf.Min(100, Player.health + whole);
            Regenerated += whole;
            if (HUDManager.Instance != null) HUDManager.Instance.UpdateHealthUI(Player.health, false);
            // Healing to 20 or more clears the critically injured state the game set.
            if (Player.criticallyInjured && Player.health >= 20) Player.MakeCriticallyInjured(false);
        }

        // Uses the stim, or the berserk implant's amino when given; the way it
        // runs is identical, only the sheet row it reads differs. Every rig's
        // prop takes the item's tint, and the arm in hand plays the heal.
        // Returns true when the use began.
        public bool TryStim(Stim which = null)
        {
            if (which == null) which = Stim;
            // Nothing is tinted or animated when the item could not be used.
            if (!which.TryUse()) return false;
            // Every rig's prop is tinted, including the ones not in hand.
            Color tint = new Color(which.Row.itemR, which.Row.itemG, which.Row.itemB, 1f);
            foreach (FirstPersonRig r in new FirstPersonRig[] { Blades, Bat, Katana, Knife, Fists, Cleaver,
                Gun, Smg, Unity, Sor, Crusher, Nue, Lex, Testera, Copper, Pulsar, Burya, Kolac, Slaught,
                Hands })
            {
                if (r != null) r.PropTint = tint;
            }
            // The heal plays on the melee arm first, then on a gun, and on the bare hands when
            // nothing is out.
            if (MeleeOut != null) MeleeOut.PlayOnceFor("heal");
            else if (GunOut != null) GunOut.PlayOnceFor("heal");
            else Hands.Act("heal");
            return true;
        }

        // shoot the launcher: returns why it could not, or null when it did.
        public string TryLauncher(bool tips = false)
        {
            // Checked in this order, so an uninstalled launcher reports "not installed" even when
            // the hands are busy.
            if (!Cyberware.Has(Sheets.Launchers.ProjectileLauncher.id)) return "not installed";
            if (Hands.Visible) return "hands busy";
            if (!Launcher.TryFire()) return "not ready";
            return null;
        }

        // while the launcher is held up, the weapon in the other hand drops its
        // left arm and the launcher drops its right one, so they don't cross.
        void ShareArms()
        {
            bool use = Launcher != null && Launcher.Visible;
            FirstPersonRig main = MeleeOut ?? (FirstPersonRig)GunOut;
            foreach (Gun g in Guns)
                if (g != null) g.HideLeftArm((use && g == main) || g.LeftOffForDraw);
            foreach (Blades b in Melee)
                if (b != null) b.HideLeftArm(use && b == main);
            // The launcher keeps its right arm when nothing else is in hand.
            if (Launcher != null) Launcher.HideRightArm(use && main != null);
        }

        // returns true only when a roll actually started this call; then every
        // weapon plays its dodge in the rolled direction.
        public bool TryDash(System.Nullable<Vector2> steer)
        {
            string rolled = Dash.TryStart(steer);
            // A null from TryStart means no roll began, so no weapon plays a dodge.
            if (rolled == null) return false;
            Blades.Dodge(rolled); Bat.Dodge(rolled); Katana.Dodge(rolled); Knife.Dodge(rolled); Fists.Dodge(rolled); Cleaver.Dodge(rolled);
            Gun.Dodge(rolled); Smg.Dodge(rolled); Unity.Dodge(rolled); Sor.Dodge(rolled); Crusher.Dodge(rolled); Nue.Dodge(rolled);
            Lex.Dodge(rolled); Testera.Dodge(rolled); Copper.Dodge(rolled); Pulsar.Dodge(rolled); Burya.Dodge(rolled); Kolac.Dodge(rolled); Slaught.Dodge(rolled);
            return true;
        }

        // --- screen shake -------------------------------------------------------
        //
        // The game's own screen shake, scaled down toward its resting pose for a
        // while when asked.
        static float softScale = 1f, softUntil = -1f;
        static Transform shaker;
        static Vector3 shakerRestPos;
        static Quaternion shakerRestRot;
        static bool shakerKnown;
        public static int Softened;                    // how often it was applied

        // scales the next 'seconds' of screen shake down to 'scale', every frame
        public static void SoftenShake(float scale, float seconds)
        {
            // Clamped to 0..1: 0 holds the shaker at rest and 1 leaves the shake untouched. A new
            // call replaces any softening still running.
            softScale = Mathf.Clamp01(scale);
            softUntil = Time.unscaledTime + seconds;
        }

        // Runs once a frame in the late pass: records the shaker's resting pose
        // while no softening is on, and while one is on pulls the shake back
        // toward that pose by the scale.
        static void SoftShakeTick()
        {
            HUDManager hud = HUDManager.Instance;
            if (hud == null || hud.playerScreenShakeAnimator == null) return;
            if (shaker != hud.playerScreenShakeAnimator.transform)
            {
                shaker = hud.playerScreenShakeAnimator.transform;
                shakerKnown = false;
            }
            bool active = Time.unscaledTime < softUntil;
            // The rest pose is only recorded on a frame with no softening running, because a pose
            // read mid-shake would be the shake itself. A new shaker transform forgets the old
            // pose and waits for such a frame.
            if (!shakerKnown)
            {
                if (active) return;                     // too late to call this the rest
                shakerRestPos = shaker.localPosition;
                shakerRestRot = shaker.localRotation;
                shakerKnown = true;
                return;
            }
            if (!active) return;
            // Lerp from the rest pose keeps only softScale of the shake's offset. With a scale of
            // 0.25, a shake that moved the shaker 0.4 from rest is left at 0.1. The clamp in
            // SoftenShake means this never amplifies the shake.
            shaker.localPosition = Vector3.Lerp(shakerRestPos, shaker.localPosition, softScale);
            shaker.localRotation = Quaternion.Slerp(shakerRestRot, shaker.localRotation, softScale);
            Softened++;
        }

        void LateTick()
        {
            if (Player == null) return;
            GameHud.LateTick();
            SoftShakeTick();             // push it back down once the game's settled
            BoostMovement();
            BoostStamina();
            Dash.LateTick();
            // Read after Dash.LateTick so the dash's own movement this frame is not taken for
            // walking and boosted on the next frame.
            lastPosition = Player.transform.position;
            Sandevistan.LateTick();
            Blades.LateTick();
            Gun.LateTick();
            Smg.LateTick();
            Unity.LateTick();
            Sor.LateTick();
            Crusher.LateTick();
            Nue.LateTick();
            Lex.LateTick();
            Testera.LateTick();
            Copper.LateTick();
            Pulsar.LateTick();
            Burya.LateTick();
            Kolac.LateTick();
            Slaught.LateTick();
            ShipUpgrades.LateTick();
            Bat.LateTick();
            Katana.LateTick();
            Knife.LateTick();
            Fists.LateTick();
            Cleaver.LateTick();
            Hands.LateTick();
            WeaponDrops.LateTick(this, CanAct && !TakeControl.Active);
            TakeControl.LateTick();
            TakeControl.HostTick();
            Launcher.LateTick();
            JackIn.LateTick();
            Psychosis.LateTick();                     // restless camera drift
            Psychosis.Effects(Player);
            Hud.Tick();
        }

        // Every arm's move speed, the implants' and the carry weight's multiply
        // together; the difference from normal speed is added to the ground
        // movement made since the last frame.
        void BoostMovement()
        {
            // Every arm's MoveSpeed is multiplied in, drawn or not. So is each owned implant that
            // is not switched off, and the carry weight.
            float baseMult = Blades.MoveSpeed * Bat.MoveSpeed * Katana.MoveSpeed * Knife.MoveSpeed * Fists.MoveSpeed * Cleaver.MoveSpeed
                * Gun.MoveSpeed * Smg.MoveSpeed * Unity.MoveSpeed * Sor.MoveSpeed * Crusher.MoveSpeed * Nue.MoveSpeed * Lex.MoveSpeed
                * Testera.MoveSpeed * Copper.MoveSpeed * Pulsar.MoveSpeed * Burya.MoveSpeed * Kolac.MoveSpeed * Slaught.MoveSpeed;
            foreach (Sheets.UpgradesRow u in Sheets.Upgrades.All)
                if (u.moveSpeed != 1f && Cyberware.Has(u.id) && !Netrunner.Off(u.id)) baseMult *= u.moveSpeed;
            baseMult *= Carry.MoveSpeed;                // over-capacity slows

            Vector3 delta = Player.transform.position - lastPosition;
            // Vertical movement is dropped, so falls and jumps keep their normal speed.
            delta.y = 0f;
            bool animating = Player.isClimbingLadder || Player.inSpecialInteractAnimation;
            // A move of 2 units or more in one frame (sqrMagnitude 4) counts as a teleport and is
            // not scaled. Ladders and interact animations move the body themselves and are left
            // alone.
            if (Mathf.Abs(baseMult - 1f) > 0.001f && !animating && delta.sqrMagnitude < 4f &&
                Player.thisController != null && Player.thisController.enabled && Player.isPlayerControlled && !Player.isPlayerDead)
            {
                // The extra step is the frame's ground movement times (multiplier - 1). Walking
                // 0.1 with a multiplier of 1.2 adds 0.02; with 0.8 it takes back 0.02.
                Player.thisController.Move(delta * (baseMult - 1f));
            }
            // Read after the boost so the added step is not seen as movement and boosted again
            // next frame.
            lastPosition = Player.transform.position;
        }

        // The implants' stamina regen and max multipliers: the change in the
        // sprint meter since the last frame is scaled - a gain by the regen
        // multiplier, a drain by the max one.
        float lastStamina = -1f;

        void BoostStamina()
        {
            float now = Player.sprintMeter;
            float delta = now - lastStamina;
            float regen = 1f, max = 1f;
            foreach (Sheets.UpgradesRow u in Sheets.Upgrades.All)
            {
                if (((u.staminaRegen != 1f) || (u.maxStamina != 1f)) && Cyberware.Has(u.id) && !Netrunner.Off(u.id))
                {
                    regen *= u.staminaRegen;
                    max *= u.maxStamina;
                }
            }
            // lastStamina starts at -1, so the first frame only records the meter.
            if (lastStamina >= 0f && !Player.isPlayerDead)
            {
                // Changes of 0.2 or more in one frame are treated as the game setting the meter
                // outright and are left unscaled.
                if (delta > 0f && delta < 0.2f && regen != 1f)
                    Player.sprintMeter = now = Mathf.Min(1f, now + delta * (regen - 1f));
                else if (delta < 0f && delta > -0.2f && max > 1f)
                    Player.sprintMeter = now = Mathf.Clamp01(now - delta * (1f - 1f / max));
            }
            // The value kept is the one after scaling, so next frame's delta measures only the
            // game's own change.
            lastStamina = now;
        }

        void OnDestroy()
        {
            Detach();
        }

        float fistSprintSeen = -10f;
        float starterDueAt = -1f;               // when the starting credits are given, -1 done
    }
}
