using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ChromeCompany
{
    /// <summary>
    /// Coordinates the cyberware we render on the local player:
    /// shows the item he is holding, brings it in/out with the hotkeys.
    /// </summary>
    internal class Rig : MonoBehaviour
    {
        public static Rig Instance;

        public PlayerControllerB Player;
        public Blades Blades;     // Mantis Blades
        public Gun Gun;           // Malorian 3516
        public Gun Smg;           // Saratoga (left hand)
        public Gun Unity;         // M&Y Unity
        public Gun Sor;           // Sor-22
        public Gun Crusher;       // Daemon's Crusher (shotgun)
        public Gun Nue;           // Nue Dolphin PPG-9
        public Gun Lex;           // Lexington 0.44mm
        public Gun Testera;       // Testera-2
        public Gun Copper;        // Copperhead A3
        public Gun Pulsar;        // Pulsar
        public Gun Burya;         // Burya
        public Gun Kolac;         // Kolac O/X
        public Blades Bat;        // Baseball Bat
        public Blades Katana;     // Errata
        public Blades Knife;      // 1-Hander's Combat Knife
        public Blades Cleaver;    // Butcher's Cleaver
        public Hands Hands;       // Flesh Hands
        public Launcher Launcher; // Projectile Launcher
        public Sandevistan Sandevistan;
        public Dash Dash;         // Leg Tendons dash
        public Stim Stim;         // Medi-Gel Stim
        public Stim Amino;        // Aminophore
        public OpticsScan Scan;        // Kiroshi Optics
        public OpticsScan ScrapScan;   // Scrap Scanner
        public Canto Canto;       // Canto MK6
        float healDue;
        public EyeLight EyeLight; // Petscop Eye
        public Hud Hud;
        public BossDirector Bosses;
        public int StartItemsGiven;
        Vector3 lastPosition;
        bool wasDead;
        public int DeathSale;
        public static bool IgnoreInput;
        public int Regenerated;

        /// <summary>Every firearm slot.</summary>
        public Gun[] Guns => new[] { Gun, Smg, Unity, Sor, Crusher, Nue, Lex, Testera, Copper, Pulsar, Burya, Kolac };

        /// <summary>Every blade slot.</summary>
        public Blades[] Melee => new[] { Blades, Bat, Katana, Knife, Cleaver };

        /// <summary>A blade the player is actually holding.</summary>
        public Blades MeleeOut => Blades != null && Blades.Visible ? Blades
            : Bat != null && Bat.Visible ? Bat
            : Katana != null && Katana.Visible ? Katana
            : Knife != null && Knife.Visible ? Knife
            : Cleaver != null && Cleaver.Visible ? Cleaver : null;

        /// <summary>A gun the player is actually holding - Malorian first, then the rest in belt order.</summary>
        public Gun GunOut
        {
            get
            {
                // Guns makes a new array on each read, so calling this every frame allocates every
                // time.
                foreach (Gun g in Guns)
                    if (g != null && g.Visible) return g;
                return null;
            }
        }

        /// <summary>The gun an ammo box belongs to; the Malorian when the id is unknown.</summary>
        public Gun GunFor(string id)
        {
            foreach (Gun g in Guns)
                if (g != null && g.Row.id == id) return g;
            // An unknown id, or a gun slot that is null, falls back to the Malorian, so ammo is
            // never thrown away.
            return Gun;
        }

        void Awake()
        {
            Instance = this;
            StartCoroutine(SettleCamera());
        }

        /// <summary>Calms the body camera the instant it has been written and before it is rendered.</summary>
        System.Collections.IEnumerator SettleCamera()
        {
            // One wait object is reused for every frame so no new one is made each time.
            var end = new WaitForEndOfFrame();
            for (;;)
            {
                // Waiting for the end of the frame runs this after every Update and LateUpdate, so
                // the settle comes last, before rendering.
                yield return end;
                Psychosis.Settle();
            }
        }

        public void Attach(PlayerControllerB player)
        {
            // Frees the arms of an earlier player first, so attaching again does not leave old
            // models in the scene.
            Detach();
            Player = player;
            Blades = new Blades(player, Weapons.MantisBlades);
            Bat = new Blades(player, Weapons.BaseballBat);
            Katana = new Blades(player, Weapons.Errata);
            Knife = new Blades(player, Weapons.CombatKnife);
            Cleaver = new Blades(player, Weapons.ButchersCleaver);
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
            // The Malorian slot is also the fallback that GunFor returns, so it has to be filled
            // whenever Attach runs.
            Gun = new Gun(player, Sheets.Guns.Malorian);
            Smg = new Gun(player, Sheets.Guns.Saratoga);
            Hands = new Hands(player, "hands");
            Launcher = new Launcher(player);
            Sandevistan = new Sandevistan(player);
            Dash = new Dash(player);
            Stim = new Stim(player, Heals.Stim);
            Amino = new Stim(player, Heals.Amino);
            Scan = new OpticsScan(player, Optics.KiroshiOptics);
            ScrapScan = new OpticsScan(player, Optics.ScrapScanner);
            Canto = new Canto(player);
            EyeLight = new EyeLight(player);
            Bosses = new BossDirector(player, this);
            Hud = new Hud(player, this);
            lastPosition = player.transform.position;
            wasDead = player.isPlayerDead;
            starterDueAt = Time.unscaledTime + 4f;
            Plugin.Log.LogInfo("Attached to local player.");
        }

        void Detach()
        {
            // Called with false here and on death, as opposed to any other stop the Sandevistan
            // may have.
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
            if (Bat != null) Bat.Destroy();
            if (Katana != null) Katana.Destroy();
            if (Knife != null) Knife.Destroy();
            if (Cleaver != null) Cleaver.Destroy();
            if (Hands != null) Hands.Destroy();
            if (Launcher != null) Launcher.Destroy();
            if (Hud != null) Hud.Destroy();
            if (Scan != null) Scan.Destroy();
            if (ScrapScan != null) ScrapScan.Destroy();
            if (Canto != null) Canto.Destroy();
            if (EyeLight != null) EyeLight.Destroy();
            if (Bosses != null) Bosses.Destroy();
            // Dash, Stim and Amino have no Destroy call above; they are only let go here.
            Blades = null; Gun = null; Smg = null; Unity = null; Sor = null; Crusher = null; Nue = null; Lex = null; Testera = null; Copper = null; Pulsar = null; Burya = null; Kolac = null; Bat = null; Katana = null; Knife = null; Cleaver = null; Hands = null; Launcher = null; Sandevistan = null; Dash = null; Stim = null; Amino = null; Scan = null; ScrapScan = null; Canto = null; EyeLight = null; Hud = null; Bosses = null;
            Player = null;
        }

        /// <summary>Bring every arm except the newly drawn one down.</summary>
        public void PutAwayOthers(FirstPersonRig drawn)
        {
            // Compared as plain objects, which checks reference identity and avoids any overloaded
            // equality between the different rig types.
            if ((object)drawn != Blades && Blades != null) Blades.Retract();
            if ((object)drawn != Gun && Gun != null) Gun.Retract();
            if ((object)drawn != Smg && Smg != null) Smg.Retract();
            if ((object)drawn != Unity && Unity != null) Unity.Retract();
            if ((object)drawn != Sor && Sor != null) Sor.Retract();
            if ((object)drawn != Crusher && Crusher != null) Crusher.Retract();
            if ((object)drawn != Nue && Nue != null) Nue.Retract();
            if ((object)drawn != Lex && Lex != null) Lex.Retract();
            if ((object)drawn != Testera && Testera != null) Testera.Retract();
            if ((object)drawn != Copper && Copper != null) Copper.Retract();
            if ((object)drawn != Pulsar && Pulsar != null) Pulsar.Retract();
            if ((object)drawn != Burya && Burya != null) Burya.Retract();
            if ((object)drawn != Kolac && Kolac != null) Kolac.Retract();
            if ((object)drawn != Bat && Bat != null) Bat.Retract();
            if ((object)drawn != Katana && Katana != null) Katana.Retract();
            if ((object)drawn != Knife && Knife != null) Knife.Retract();
            if ((object)drawn != Cleaver && Cleaver != null) Cleaver.Retract();
        }

        float starterDueAt = -1f;
        float lastStamina = -1f;

        /// <summary>Whether the player can act right now - alive, in control, not typing or in a menu.</summary>
        public bool CanAct => Player != null && Player.isPlayerControlled && !Player.isPlayerDead
            && !Player.inTerminalMenu && !Player.isTypingChat && !Player.inSpecialInteractAnimation
            && (Player.quickMenuManager == null || !Player.quickMenuManager.isMenuOpen);

        /// <summary>
        /// A fresh key press for our own use, unless input is being ignored.
        /// </summary>
        static bool Pressed(Key key)
        {
            // Key.None is excluded so that an unbound hotkey can never count as pressed.
            return !IgnoreInput && Keyboard.current != null && key != Key.None && Keyboard.current[key].wasPressedThisFrame;
        }

        void Update()
        {
            long hitch = Hitch.Now;
            // The time is added in finally, so a frame that throws is still counted.
            try { Tick(); }
            finally { Hitch.Add("the mod's every-frame work", hitch); }
        }

        /// <summary>
        /// Runs after the game has placed the camera and the characters for this frame,
        /// so the arms are drawn against the body exactly where the body is this frame.
        /// </summary>
        void LateUpdate()
        {
            long hitch = Hitch.Now;
            try { LateTick(); }
            finally { Hitch.Add("the mod's every-frame work (late)", hitch); }
        }

        void Tick()
        {
            Net.Ensure();
            Scrapyard.Tick();
            Reactor.Tick();
            CerberusDirector.Tick(this);
            Warm.Begin();
            Delivery.Tick();
            SpaceScav.Tick();
            Quests.Tick();
            MoonMods.Tick();
            Moons.Tick();
            Netrunner.Tick();
            Seeker.Tick();
            Drones.Tick();
            BlackMarket.Tick();
            ShipUpgrades.Tick();

            if (Player == null)
            {
                // The slots are released when the player is gone; the check on Hud or Blades keeps
                // Detach from running again every frame.
                if (Hud != null || Blades != null) Detach();
                return;
            }

            // Only the frame the player dies runs this: arms go down, scanners and the Sandevistan
            // stop, and implants are sold a single time.
            if (Player.isPlayerDead && !wasDead)
            {
                foreach (Blades blades in Melee) blades.Retract();
                foreach (Gun gun in Guns) gun.Retract();
                if (EyeLight.On) EyeLight.Toggle();
                Scan.Stop();
                ScrapScan.Stop();
                Sandevistan.Stop(false);
                DeathSale = Cyberware.SellAllOnDeath();
            }
            // Kept every frame so the death branch above does not run again while the player stays
            // dead.
            wasDead = Player.isPlayerDead;
            Netrunner.WatchBody(Player);
            // Runs once, about four seconds after attaching; setting it to -1 stops credits and
            // items from being given a second time.
            if (starterDueAt >= 0f && Time.unscaledTime >= starterDueAt)
            {
                starterDueAt = -1f;
                if (Cyberware.GiveStarterCredits(Object.FindObjectOfType<Terminal>()) > 0)
                    HUDManager.Instance.DisplayTip(Economy.StarterCredits.tipTitle, Economy.StarterCredits.tipBody,
                        false, false, "LC_Tip1");
                StartItemsGiven = Cyberware.GiveStartItems(Player);
            }

            bool canAct = CanAct;
            bool bossHeld = TakeControl.Active;
            bool canto = (Canto != null && Canto.Active) || bossHeld;
            // While Canto or a taken-over boss has control, the player's own weapons and keys are
            // shut off.
            bool can = canAct && !canto;

            // Driving the boss: Canto's own keys drive him while he is up, and every other key is his.
            Canto.Tick(canAct && !bossHeld && !Netrunner.Off("canto_mk6"), !bossHeld && Pressed(Plugin.CantoKey.Value),
                canto && Pressed(Canto.ShortKey), canto && Pressed(Canto.OffKey), canto && Pressed(TakeControl.ControlKey));
            TakeControl.Tick();

            // Developer keys - one extra key each, only when owned.
            if (DevPsycho.Owned && can && Pressed(DevPsycho.Key)) DevPsycho.Spawn();
            if (DevShow.Owned && can && Pressed(DevShow.Key)) DevShow.Press(Player);
            if (DevCerberus.Owned && can && Pressed(DevCerberus.Key)) DevCerberus.Press();
            if (DevSmasher.Owned && can && Pressed(DevSmasher.Key)) DevSmasher.Press();
            if (DevSeeker.Owned && can && Pressed(DevSeeker.Key)) DevSeeker.Press(Player);
            if (DevDrone.Owned && can && Pressed(DevDrone.Key)) DevDrone.Press(Player);
            bool fire = !IgnoreInput && Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame;
            // Anything that draws into the hand waits while the launcher is out.
            bool freeHand = !Launcher.Visible;
            Blades.Tick(can, freeHand && !Netrunner.Off(Weapons.MantisBlades.id) && Pressed(Plugin.BladesKey.Value), fire);
            bool held = !IgnoreInput && Mouse.current != null && Mouse.current.leftButton.isPressed;
            bool reload = Pressed(Plugin.ReloadKey.Value);
            // Each waits for its own number key, so several can be out at once.
            Gun.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Malorian.id)), fire, held, reload);
            Smg.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Saratoga.id)), fire, held, reload);
            Unity.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Unity.id)), fire, held, reload);
            Sor.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Sor22.id)), fire, held, reload);
            Crusher.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Crusher.id)), fire, held, reload);
            Nue.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Nue.id)), fire, held, reload);
            Lex.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Lexington.id)), fire, held, reload);
            Testera.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Testera.id)), fire, held, reload);
            Copper.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Copperhead.id)), fire, held, reload);
            Pulsar.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Pulsar.id)), fire, held, reload);
            Burya.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Burya.id)), fire, held, reload);
            Kolac.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Sheets.Guns.Kolac.id)), fire, held, reload);
            Bat.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Weapons.BaseballBat.id)), fire);
            Katana.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Weapons.Errata.id)), fire);
            Knife.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Weapons.CombatKnife.id)), fire);
            Cleaver.Tick(can, freeHand && Pressed(WeaponSlots.KeyFor(Weapons.ButchersCleaver.id)), fire);
            Sandevistan.Tick(can && !Netrunner.Off("sandevistan"));
            if (can && !Netrunner.Off(Upgrades.LegTendons.id) && Pressed(Plugin.DashKey.Value)) TryDash(default(Vector2?));
            if (can && freeHand && Pressed(Plugin.StimKey.Value)) TryStim();
            if (can && freeHand && Pressed(Plugin.AminoKey.Value)) TryStim(Amino);
            if (can && !Netrunner.Off("projectile_launcher") && Pressed(Plugin.LauncherKey.Value)) TryLauncher(true);
            Stim.Tick();
            Amino.Tick();
            Scan.Tick(can && !Netrunner.Off("kiroshi_optics") && Pressed(Plugin.OpticsKey.Value));
            // Unlike most keys, this uses canAct, so the scrap scanner still works while Canto is
            // active.
            ScrapScan.Tick(canAct && !Netrunner.Off("scrap_scanner") && Pressed(Plugin.ScrapKey.Value));
            Regenerate();
            EyeLight.Tick(can && !Netrunner.Off("eye_light") && Pressed(Plugin.EyeLightKey.Value));
            Hands.Tick();
            Launcher.Tick();
            Bosses.Tick();
            Horde.Tick(Player, -1f);
            Psychosis.Tick(Player);
            Worn.Tick(this);
            Skins.Tick();
            ShipTextures.Tick();
            if (Player != null) MenuTheme.ApplyPause(Player.quickMenuManager);
        }

        /// <summary>
        /// Regenerative Cells: quietly builds health back up at a rate set by every
        /// installed implant that names one. Runs on the body's own clock so it does not depend
        /// on any weapon being drawn; a zero rate does nothing and leaves the game untouched.
        /// </summary>
        void Regenerate()
        {
            float rate = 0f;
            foreach (UpgradesRow row in Upgrades.All)
                if (Cyberware.Has(row.id) && !Netrunner.Off(row.id)) rate += row.regenPercent;

            // The bank is cleared whenever healing cannot run, so a fraction saved earlier does
            // not pay out all at once later.
            if (rate <= 0f || Player.isPlayerDead || Player.health >= 100 || Player.health <= 0)
            {
                healDue = 0f;
                return;
            }

            // Health is whole numbers, so the slow trickle is banked here until a point is due.
            healDue += rate * Time.deltaTime;
            if (healDue < 1f) return;

            int due = Mathf.FloorToInt(healDue);
            // Keeps the fraction below one point so it carries into the next frame and the rate is
            // not rounded down.
            healDue -= due;
            // Capped at 100 so that a large banked amount never pushes health past full.
            Player.health = Mathf.Min(100, Player.health + due);
            Regenerated += due;
            if (HUDManager.Instance != null) HUDManager.Instance.UpdateHealthUI(Player.health, false);
            // Pulled back from the edge of dying - no longer bleeding out.
            if (Player.criticallyInjured && Player.health >= 20) Player.MakeCriticallyInjured(false);
        }

        /// <summary>
        /// Inject a stim (a chosen one from the belt), using a charge. False if none left.
        /// </summary>
        public bool TryStim(Stim which = null)
        {
            if (which == null) which = Stim;
            if (!which.TryUse()) return false;
            // The hand carries whichever stim is used, in its own colour.
            Color injector = new Color(which.Row.itemR, which.Row.itemG, which.Row.itemB, 1f);
            // Every arm is tinted, so whichever one plays the heal shows the right injector
            // colour.
            foreach (FirstPersonRig rig in new FirstPersonRig[] { Blades, Bat, Katana, Knife, Cleaver, Gun, Smg, Unity, Sor, Crusher, Nue, Lex, Testera, Copper, Pulsar, Burya, Kolac, Hands })
                if (rig != null) rig.PropTint = injector;
            // A drawn blade goes first, then a gun, then the bare hands, so the heal plays on
            // whatever is visible.
            if (MeleeOut != null) MeleeOut.PlayOnceFor("heal");
            else if (GunOut != null) GunOut.PlayOnceFor("heal");
            else Hands.Act("heal");
            return true;
        }

        /// <summary>
        /// Fire the arm's projectile launcher. Returns a reason when it refused:
        /// "not installed", a tip when a weapon is out, "hands busy", "not ready",
        /// or nothing - which means the shot is on its way.
        /// `tips` shows the player why on the screen.
        /// </summary>
        public string TryLauncher(bool tips)
        {
            LaunchersRow row = Launchers.ProjectileLauncher;
            if (!Cyberware.Has(row.id)) return "not installed";
            // A blade or gun that is out blocks the launcher, and the reason given is the sheet's
            // tip text for that weapon.
            string busy = MeleeOut != null ? row.tipBlades : GunOut != null ? row.tipGun : null;
            if (busy != null)
            {
                if (tips && HUDManager.Instance != null)
                    HUDManager.Instance.DisplayTip(row.name.ToUpperInvariant(), busy, false, false, "LC_Tip1");
                return busy;
            }
            // The launcher needs the hand clear.
            if (Hands.Visible) return "hands busy";
            // A null return means the shot was fired, so callers have to check for null and not
            // for an empty string.
            return Launcher.TryFire() ? null : "not ready";
        }

        /// <summary>Start a leg-tendon dash, properly: animation, an actual lunge, and cooldown.</summary>
        public bool TryDash(Vector2? steer)
        {
            // A null result from Dash means no dash began, and then no arm plays a dodge.
            string started = Dash.TryStart(steer);
            if (started == null) return false;
            Blades.Dodge(started);
            Bat.Dodge(started);
            Katana.Dodge(started);
            Knife.Dodge(started);
            Cleaver.Dodge(started);
            Gun.Dodge(started);
            Smg.Dodge(started);
            Unity.Dodge(started);
            Sor.Dodge(started);
            Crusher.Dodge(started);
            Nue.Dodge(started);
            Lex.Dodge(started);
            Testera.Dodge(started);
            Copper.Dodge(started);
            Pulsar.Dodge(started);
            Burya.Dodge(started);
            Kolac.Dodge(started);
            return true;
        }


        // --- Camera shake can be softened for a while: the shaker is pulled back toward its rest ---
        static float softScale = 1f, softUntil = -1f;
        static Transform shaker;
        static Vector3 shakerRestPos;
        static Quaternion shakerRestRot;
        static bool shakerKnown;
        public static int Softened;

        /// <summary>For a stretch, let only part of the shake through.</summary>
        public static void SoftenShake(float scale, float seconds)
        {
            // Kept between 0 and 1 so the lerp can only damp the shake and never make it larger.
            softScale = Mathf.Clamp01(scale);
            softUntil = Time.unscaledTime + seconds;
        }

        /// <summary>Scale the camera shake back while softening lasts; the whole of it afterwards.</summary>
        static void SoftShakeTick()
        {
            HUDManager h = HUDManager.Instance;
            if (h == null || h.playerScreenShakeAnimator == null) return;
            // The shaker can be replaced when the HUD is rebuilt; its rest pose has to be read
            // again for the new transform.
            if (shaker != h.playerScreenShakeAnimator.transform)
            {
                shaker = h.playerScreenShakeAnimator.transform;
                shakerKnown = false;
            }
            bool soft = Time.unscaledTime < softUntil;
            // The rest pose is read only while no softening is running, so a shake that is already
            // playing is not taken as the rest.
            if (!shakerKnown)
            {
                if (soft) return; // catch its rest, not its shake
                shakerRestPos = shaker.localPosition;
                shakerRestRot = shaker.localRotation;
                shakerKnown = true;
                return;
            }
            if (!soft) return;
            // Pulling toward the rest pose by softScale lets that share through: at 0.3, an offset
            // of 1 shrinks to 0.3, and 0 holds the camera still.
            shaker.localPosition = Vector3.Lerp(shakerRestPos, shaker.localPosition, softScale);
            shaker.localRotation = Quaternion.Slerp(shakerRestRot, shaker.localRotation, softScale);
            Softened++;
        }


        void LateTick()
        {
            if (Player == null) return;
            GameHud.LateTick();
            SoftShakeTick();
            BoostMovement();
            BoostStamina();
            // Runs before the arms are drawn, so the lunge is already in the body position.
            Dash.LateTick();
            // Taken after the dash has moved the body, so the lunge is never scaled by the speed
            // boost on the next frame.
            lastPosition = Player.transform.position;
            // Everything drawn on the body rests on the body position as this frame has it.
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
            ShipUpgrades.LateTick();
            Bat.LateTick();
            Katana.LateTick();
            Knife.LateTick();
            Cleaver.LateTick();
            Hands.LateTick();
            TakeControl.LateTick();
            TakeControl.HostTick();
            // Last, so the shot wins the frame it is fired in.
            Launcher.LateTick();
            Psychosis.LateTick();
            Psychosis.Effects(Player);
            Hud.Tick();
        }

        /// <summary>Move speed from the equipped cyberware, plus our own slip-free boost.</summary>
        void BoostMovement()
        {
            float mult = Blades.MoveSpeed * Bat.MoveSpeed * Katana.MoveSpeed * Knife.MoveSpeed * Cleaver.MoveSpeed
                * Gun.MoveSpeed * Smg.MoveSpeed * Unity.MoveSpeed * Sor.MoveSpeed * Crusher.MoveSpeed
                * Nue.MoveSpeed * Lex.MoveSpeed * Testera.MoveSpeed * Copper.MoveSpeed * Pulsar.MoveSpeed
                * Burya.MoveSpeed * Kolac.MoveSpeed;
            if (Cyberware.Has(Upgrades.LegTendons.id) && !Netrunner.Off(Upgrades.LegTendons.id)) mult *= Upgrades.LegTendons.moveSpeed;
            mult *= Carry.MoveSpeed;

            // The step is measured against the position left at the end of the last late tick, so
            // any change to where lastPosition is written changes what gets boosted.
            Vector3 delta = Player.transform.position - lastPosition;
            delta.y = 0f;
            bool onLadder = Player.isClimbingLadder || Player.inSpecialInteractAnimation;
            // Only a real speed change is applied, away from ladders and special animations, and
            // only for a short step: a horizontal move of 2 units or more in one frame (square 4)
            // is read as a teleport or respawn and is not multiplied.
            if (Mathf.Abs(mult - 1f) > 0.001f && !onLadder && delta.sqrMagnitude < 4f
                && Player.thisController != null && Player.thisController.enabled
                && Player.isPlayerControlled && !Player.isPlayerDead)
            {
                // Adds only the extra share of this frame's own movement on top of what the game
                // already moved: with mult 1.25 and a 0.1 step, the body is pushed a further 0.025
                // the same way.
                Player.thisController.Move(delta * (mult - 1f));
            }
            // Kept here as well as after the dash so that the push just applied is not counted
            // again in the next frame's step.
            lastPosition = Player.transform.position;
        }

        /// <summary>Leg Tendons' stamina regeneration, added on top of what the game gave this frame.</summary>
        void BoostStamina()
        {
            float now = Player.sprintMeter;
            float got = now - lastStamina;
            // Only a small rise counts as regeneration: the first frame (lastStamina below zero),
            // a drain, or a jump of 0.2 or more, such as a refill, is left alone.
            if (lastStamina >= 0f && got > 0f && got < 0.2f && Cyberware.Has(Upgrades.LegTendons.id) && !Netrunner.Off(Upgrades.LegTendons.id) && !Player.isPlayerDead)
            {
                // Scales this frame's gain by the implant's factor less one and caps at a full
                // meter: a gain of 0.01 with a factor of 1.5 adds 0.005 more.
                Player.sprintMeter = now = Mathf.Min(1f, now + got * (Upgrades.LegTendons.staminaRegen - 1f));
            }
            // Stores the boosted value, so next frame's gain is measured from what the player
            // really had.
            lastStamina = now;
        }

        void OnDestroy()
        {
            Detach();
        }
    }
}
