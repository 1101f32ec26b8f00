/*
 * Runs the mod's in-game self-test as one long coroutine. It waits for the main menu, records menu
 * diagnostics and screenshots, and then either joins another instance as a guest or hosts a fresh
 * test save. On the host, a named Plugin.TestOnly hands control to one focused test coroutine;
 * otherwise it walks the whole feature list in a fixed order: shop, blades, dash, stim, pistol,
 * SMG, launcher, tendons, movement, horde, bounties, boss and Sandevistan. Readings go out through
 * Note as key/value pairs and images through Shot, each taken after a timed wait so the game has
 * reacted. Later steps rely on state left by earlier ones, such as the terminal, granted
 * cyberware, and health and credits written directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace ChromeCompany {
        internal partial class AutoTest : MonoBehaviour {
                /// <summary>
                /// Coroutine that drives the whole self-test from start to finish. Most waits use
                /// WaitForSecondsRealtime, so changes to Time.timeScale do not stretch them; the
                /// only exceptions are the two stamina waits further down. Each of the four polling
                /// loops (main menu, host player, guest join, landing) ends the run with a FAIL
                /// note and yield break when its limit runs out. Later failures, such as no enemy
                /// or no boss, are only noted, and the run carries on.
                /// </summary>
                private System.Collections.IEnumerator Run() {
                        // Recorded before any waiting, so this shows whether content had loaded by
                        // the time the coroutine started.
                        Note("content_ready", Content.Ready);

                        // Counts loop passes rather than measuring time. Each pass waits one real
                        // second, so the count tracks seconds closely enough for the timeout.
                        float waited = 0f;
                        // Stays in the loop until a MenuManager exists, it is not flagged as the
                        // init scene, and the active scene is "MainMenu". All three must hold at
                        // once.
                        while (Object.FindObjectOfType<MenuManager>() == null || Object.FindObjectOfType<MenuManager>().isInitScene ||
                               UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenu") {
                                // The pre-init screen can sit waiting for a launch choice, so the
                                // loop picks one for it once it has waited long enough.
                                var init = Object.FindObjectOfType<PreInitSceneScript>();
                                // With waited checked before the increment, the first attempt
                                // comes on the fifth pass (waited 4 > 3), about four seconds in.
                                // Any exception is swallowed so the retry on the next pass still
                                // happens. The argument is true only when Role is an empty string.
                                if (init != null && waited > 3f) { try { init.ChooseLaunchOption(Role.Length == 0); } catch { } }
                                // One real second between checks of the scene state.
                                yield return new WaitForSecondsRealtime(1f);
                                // After 91 passes, roughly a minute and a half, the run stops for
                                // good with a FAIL note.
                                if (++waited > 90f) { Note("FAIL main_menu", "never reached"); yield break; }
                        }

                        // Gives the menu four real seconds to settle before its reports are read
                        // and any screenshot is taken.
                        yield return new WaitForSecondsRealtime(4f);
                        // Menu reports are noted in the order subtitle, background, logo.
                        Note("menu.subtitle", MenuSubtitle.Report);
                        Note("menu.background", MenuBackdrop.Report);
                        Note("menu.logo", MenuLogo.Report);
                        // Diagnostics only for the pausemenu test. The same TestOnly value sends
                        // the host to PauseMenuOnly further down.
                        if (Plugin.TestOnly == "pausemenu") {
                                // Takes the first TMP_Text whose text contains "Credits".
                                // FindObjectsOfType gives no particular order, so with several
                                // matches the one picked is not fixed.
                                var lab = FindObjectsOfType<TMPro.TMP_Text>().FirstOrDefault(x => x.text.Contains("Credits"));
                                if (lab != null) {
                                        // fontSharedMaterial is the shared material, so the values
                                        // read here are the ones every label using it shows.
                                        var mat = lab.fontSharedMaterial;
                                        var sb = new System.Text.StringBuilder();
                                        // Walks every shader property and keeps only the
                                        // Color-typed ones, writing each as name=value with a
                                        // trailing space.
                                        for (int i = 0; i < mat.shader.GetPropertyCount(); i++)
                                                if (mat.shader.GetPropertyType(i) == UnityEngine.Rendering.ShaderPropertyType.Color)
                                                        sb.Append(mat.shader.GetPropertyName(i) + "=" + mat.GetColor(mat.shader.GetPropertyName(i)) + " ");
                                        // The vertex colour is read only when textInfo exists and
                                        // holds more than two characters; otherwise "?" is
                                        // written. The component list covers the label and all its
                                        // children, by type name.
                                        Note("menu.label_material", mat.shader.name + " keywords " + string.Join(",", mat.shaderKeywords) + " | " + sb +
                                                " | vertex color of first char " + (lab.textInfo != null && lab.textInfo.characterCount > 2
                                                        ? lab.textInfo.characterInfo[2].color.ToString() : "?") + " | children " +
                                                string.Join(",", lab.GetComponentsInChildren<Component>().Select(c => c.GetType().Name).ToArray()));
                                }
                        }
                        // Runs a second time for pausemenu, this time after the frame has been
                        // drawn.
                        if (Plugin.TestOnly == "pausemenu") {
                                // the same label again at the end of the frame, and its mesh
                                var lab2 = FindObjectsOfType<TMPro.TMP_Text>().FirstOrDefault(x => x.text.Contains("Credits"));
                                if (lab2 != null) {
                                        // Waiting for end of frame lets TextMeshPro and the canvas
                                        // finish their updates before the mesh and renderer
                                        // colours are read.
                                        yield return new WaitForEndOfFrame();
                                        // meshInfo[0] is the first sub-mesh of the label's text.
                                        var mi = lab2.textInfo.meshInfo[0];
                                        // The vertex colour at index 8 is read only when colors32
                                        // holds more than eight entries, else "?". The Animator
                                        // lookup runs up the parents and reports its name and
                                        // update mode, or "none".
                                        Note("menu.end_of_frame", "color " + lab2.color + ", mesh vertex " + (mi.colors32 != null && mi.colors32.Length > 8 ? mi.colors32[8].ToString() : "?") +
                                                ", canvas mesh " + lab2.canvasRenderer.GetColor() +
                                                ", animator " + (lab2.GetComponentInParent<Animator>() != null
                                                        ? lab2.GetComponentInParent<Animator>().name + " " + lab2.GetComponentInParent<Animator>().updateMode : "none") +
                                                ", havePropsChanged " + lab2.havePropertiesChanged);
                                }
                        }
                        // Third pausemenu block: lists labels that sit under a Button.
                        if (Plugin.TestOnly == "pausemenu") {
                                // At most six button labels, each with its text, colour, canvas
                                // colour, gradient flag, material face colour (if the material has
                                // _FaceColor), material name and override-tags flag, joined with "
                                // || ".
                                Note("menu.labels", string.Join(" || ", FindObjectsOfType<TMPro.TMP_Text>().Where(x => x.GetComponentInParent<Button>() != null).Take(6)
                                        .Select(x => x.name + " \"" + x.text + "\" color " + x.color + " drawn " + x.canvasRenderer.GetColor()
                                                + " gradient " + x.enableVertexGradient + " face "
                                                + (x.fontSharedMaterial != null && x.fontSharedMaterial.HasProperty("_FaceColor")
                                                        ? x.fontSharedMaterial.GetColor("_FaceColor").ToString() : "?")
                                                + " mat " + (x.fontSharedMaterial != null ? x.fontSharedMaterial.name : "-")
                                                + " override " + x.overrideColorTags).ToArray()));
                        }
                        // Combines the theme report with the three counters MenuThemeKeeper keeps,
                        // so a single note shows how often the menu was restyled.
                        Note("menu.theme", MenuTheme.Report + "; recoloured " + MenuThemeKeeper.Recoloured + " times, labels blackened "
                                + MenuThemeKeeper.Blackened + ", plates added " + MenuThemeKeeper.Plates);
                        {
                                // the loading screen, shown for a moment over the main menu
                                var loading = FindObjectsOfType<Transform>(true).FirstOrDefault(x => x.name == "LoadingScreen");
                                // Shown only for the capture. The null check lets the run go on
                                // without it.
                                if (loading != null) loading.gameObject.SetActive(true);
                                // One and a half seconds so the screen is fully drawn before the
                                // shot.
                                yield return new WaitForSecondsRealtime(1.5f);
                                yield return Shot("00_loading_screen");
                                // Switched off again so the main-menu shot below shows the menu
                                // itself.
                                if (loading != null) loading.gameObject.SetActive(false);
                        }
                        // Half a second after hiding the loading screen, so it is gone from the
                        // next frame captured.
                        yield return new WaitForSecondsRealtime(0.5f);
                        yield return Shot("00_main_menu");
                        // Looks up MenuManager again, since the one from the wait loop was never
                        // kept.
                        var menuAudio = Object.FindObjectOfType<MenuManager>().MenuAudio;
                        // Reports "nothing playing" when there is no audio source or no clip.
                        // Otherwise it gives the clip name, length, play state, position and
                        // volume.
                        Note("music.main_menu", menuAudio == null || menuAudio.clip == null ? "nothing playing"
                                : "clip " + menuAudio.clip.name + ", " + menuAudio.clip.length.ToString("0") + " s long, playing " + menuAudio.isPlaying
                                        + ", at " + menuAudio.time.ToString("0.0") + " s, volume " + menuAudio.volume.ToString("0.00"));

                        // With TestMenuOnly set, the run dumps the menu theme and stops here,
                        // before any host or guest setup.
                        if (Plugin.TestMenuOnly) Note("menu.dump", MenuTheme.Dump());
                        if (Plugin.TestMenuOnly) yield break;

                        // Guest branch: this instance joins a host started by another instance,
                        // then runs the guest half of the chosen script and ends.
                        if (Role == "guest") {
                                // give the host time to open its lobby, then join, retrying a few times
                                yield return new WaitForSecondsRealtime(25f);
                                // Up to six attempts, skipped as soon as a local player exists.
                                // Each attempt calls StartAClient and then polls once a second for
                                // up to 20 seconds. The longest wait is about 25 + 6 × 20 = 145
                                // seconds.
                                for (int attempt = 0; attempt < 6 && Rig.Instance.Player == null; attempt++) {
                                        Note("guest.join_attempt", attempt + 1);
                                        var mm = Object.FindObjectOfType<MenuManager>();
                                        // If no MenuManager is found, that attempt makes no call
                                        // and just waits out its 20 seconds.
                                        if (mm != null) mm.StartAClient();
                                        for (float t = 0; t < 20f && Rig.Instance.Player == null; t++) yield return new WaitForSecondsRealtime(1f);
                                }
                                // All six attempts passed without a player, so the guest stops
                                // with a FAIL note.
                                if (Rig.Instance.Player == null) { Note("FAIL guest", "never joined the host"); yield break; }
                                // Six more seconds after joining, before the guest script starts.
                                yield return new WaitForSecondsRealtime(6f);
                                // Script "worn" runs WornGuest; any other value runs RoleGuest.
                                // Both get the same rig and player.
                                if (Script == "worn") yield return WornGuest(Rig.Instance, Rig.Instance.Player);
                                else yield return RoleGuest(Rig.Instance, Rig.Instance.Player);
                                yield break;
                        }
                        // The host always plays on the dedicated test save file.
                        GameNetworkManager.Instance.currentSaveFileName = TestSave;
                        // Deleting the save first means keys checked later, such as the
                        // starter-credit flag and ChromeCompany_Owned, are written by this run and
                        // not left over from an earlier one.
                        if (ES3.FileExists(TestSave)) ES3.DeleteFile(TestSave);
                        // Lobby name "Chrome Company self-test", passed as HostSettings' second
                        // argument false and an empty third.
                        GameNetworkManager.Instance.lobbyHostSettings = new HostSettings("Chrome Company self-test", false, "");
                        // Starts hosting. The loop below then waits for both the local player and
                        // StartOfRound to exist.
                        GameNetworkManager.Instance.StartHost();

                        // The same counter is reused, starting again from zero for this wait.
                        waited = 0;
                        // Both must exist: the rest of the run reads the player through
                        // Rig.Instance and the round through StartOfRound.Instance.
                        while (Rig.Instance.Player == null || StartOfRound.Instance == null) {
                                yield return new WaitForSecondsRealtime(1f);
                                // After 91 one-second passes without a player, the host stops with
                                // a FAIL note.
                                if (++waited > 90f) { Note("FAIL host", "never got a player"); yield break; }
                        }
                        // Eight more seconds so the ship and its objects are in place before
                        // anything is read.
                        yield return new WaitForSecondsRealtime(8f);

                        // Kept in locals; every step below works through this one rig and player.
                        var rig = Rig.Instance;
                        var player = rig.Player;
                        // Marks the point where the host has a player, before any scenario starts.
                        Note("hooks.player_ready", true);

                        // Host half of a two-instance run, the partner of the guest branch above.
                        // Script chooses between the worn pair and the role pair.
                        if (Role == "host") {
                                if (Script == "worn") yield return WornHost(rig, player);
                                else yield return RoleHost(rig, player);
                                yield break;
                        }

                        // Single-test dispatch: each TestOnly value runs one coroutine and ends
                        // the run. Checks go top to bottom and the first match wins, so the order
                        // matters wherever values overlap.
                        if (Plugin.TestOnly == "smg") { yield return SmgOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "optics") { yield return OpticsOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "remove") { yield return RemoveOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "launcher") { yield return LauncherOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "newguns") { yield return NewGunsOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "unity") { yield return UnityOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "mp") { yield return MultiplayerOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "sor") { yield return SorOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "katana") { yield return KatanaOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "knife") { yield return KnifeOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "show") { yield return ShowOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "scrap") { yield return ScrapOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "psycho") { yield return PsychoOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "sprint") { yield return SprintOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "stalk") { yield return StalkOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "chase") { yield return ChaseOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "oldbird") { yield return OldBirdOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "quest") { yield return QuestOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "nue") { yield return NueOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "guns2") { yield return Guns2Only(rig, player); yield break; }
                        if (Plugin.TestOnly == "smash2") { yield return Smash2Only(rig, player); yield break; }
                        if (Plugin.TestOnly == "rocket") { yield return RocketOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "looks") { yield return LooksOnly(rig, player); yield break; }
                        // Some coroutines serve more than one name, such as drone and dronedot.
                        // Any distinction between them is left to the coroutine.
                        if (Plugin.TestOnly == "drone" || Plugin.TestOnly == "dronedot") { yield return DroneOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "words") { yield return WordsOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "netrunner" || Plugin.TestOnly == "netrunnerlook") { yield return NetrunnerOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "seeker" || Plugin.TestOnly == "seekerlook" || Plugin.TestOnly == "seekerout") { yield return SeekerOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "sync") { yield return SyncOnly(rig, player); yield break; }
                        // "dumpscene" is matched exactly here, before the general "dump" prefix
                        // check further down, so it never reaches DumpOnly.
                        if (Plugin.TestOnly == "dumpscene") { yield return DumpSceneOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "luna") { yield return LunaOnly(rig, player); yield break; }
                        // A few tests take only the player, and DevUnlockOnly and ShipTexturesOnly
                        // take nothing.
                        if (Plugin.TestOnly == "scavtime") { yield return ScavTimeOnly(player); yield break; }
                        if (Plugin.TestOnly == "thumperspeed") { yield return ThumperSpeedOnly(player); yield break; }
                        // The pausemenu run gets here after the three menu diagnostic blocks above
                        // have already run.
                        if (Plugin.TestOnly == "pausemenu") { yield return PauseMenuOnly(player); yield break; }
                        if (Plugin.TestOnly == "scavboss") { yield return ScavBossOnly(player); yield break; }
                        if (Plugin.TestOnly == "control") { yield return ControlOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "devunlock") { yield return DevUnlockOnly(); yield break; }
                        if (Plugin.TestOnly == "controlkill") { yield return ControlKillOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "suits") { yield return SuitsOnly(player); yield break; }
                        if (Plugin.TestOnly == "hordereactor") { yield return HordeReactorOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "burya") { yield return BuryaOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "doorquest") { yield return DoorQuestOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "shipshop") { yield return ShipShopOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "quotacreep") { yield return QuotaCreepOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "hordelights") { yield return HordeLightsOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "sanityfx") { yield return SanityFxOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "berserk") { yield return BerserkOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "cleaverkolac") { yield return CleaverKolacOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "gunner") { yield return GunnerOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "questsanity") { yield return QuestSanityOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "psywarn") { yield return PsyWarnOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "shiptex" || Plugin.TestOnly == "shiplook") { yield return ShipTexturesOnly(); yield break; }
                        if (Plugin.TestOnly == "oppobird" || Plugin.TestOnly == "oppokill") { yield return OppoBirdOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "assurance") { yield return AssuranceOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "doorsize") { yield return DoorSizeOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "bundles") { yield return BundlesOnly(rig, player); yield break; }
                        // Prefix match: everything after "mods_" is passed on, so "mods_abc" calls
                        // ModsOnly with "abc". The null check is needed because StartsWith cannot
                        // be called on null, unlike the == comparisons.
                        if (Plugin.TestOnly != null && Plugin.TestOnly.StartsWith("mods_")) { yield return ModsOnly(rig, player, Plugin.TestOnly.Substring(5)); yield break; }
                        if (Plugin.TestOnly == "canto") { yield return CantoOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "impacts") { yield return ImpactsOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "recent") { yield return RecentOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "crusher") { yield return CrusherOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "scav") { yield return ScavOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "cerberus" || Plugin.TestOnly == "cerberus2") { yield return CerberusOnly(rig, player); yield break; }
                        if (Plugin.TestOnly == "reactor" || Plugin.TestOnly == "scrap2") { yield return ReactorOnly(rig, player); yield break; }
                        // Any other value starting with "dump" goes to DumpOnly with "Level" plus
                        // the rest, so "dump7" gives "Level7". Exact names above that start with
                        // "dump", like dumpscene, are caught first.
                        if (Plugin.TestOnly != null && Plugin.TestOnly.StartsWith("dump")) { yield return DumpOnly(rig, player, "Level" + Plugin.TestOnly.Substring(4)); yield break; }
                        if (Plugin.TestOnly == "psychosis") { yield return PsychosisOnly(rig, player); yield break; }

                        // the ship's intro speech
                        var music = StartOfRound.Instance.shipIntroSpeechSFX;
                        // Reports "none" when no intro clip is set; otherwise gives its name,
                        // length and whether the ship speaker is playing.
                        Note("music.ship_intro", music == null ? "none"
                                : "clip " + music.name + ", " + music.length.ToString("0.0") + " s, speaker playing "
                                        + StartOfRound.Instance.speakerAudioSource.isPlaying);
                        // Records the save file name actually in use, to show the test save took
                        // effect.
                        Note("save_file", GameNetworkManager.Instance.currentSaveFileName);

                        // First shot inside the ship, with the HUD.
                        yield return Shot("01_ship_hud");
                        // This terminal is used by every shop and credit check below, including
                        // the boss bounty at the end.
                        var terminal = Object.FindObjectOfType<Terminal>();

                        // the starter credit, granted once per save
                        Note("economy.starter_credits",
                                "crew has " + terminal.groupCredits + " (vanilla start 60 + "
                                        + ChromeCompany.Sheets.Economy.StarterCredits.amount + "), flag saved " +
                                        ES3.KeyExists(ChromeCompany.Sheets.Economy.StarterCredits.saveKey, TestSave));
                        // Granting again is meant to do nothing the second time, and the call's
                        // return value is what gets noted.
                        Note("economy.given_twice", Cyberware.GiveStarterCredits(terminal));

                        // a Pro Flashlight somewhere in the ship
                        var found = FindObjectsOfType<GrabbableObject>().FirstOrDefault(g =>
                                g.itemProperties != null && g.itemProperties.itemName == ChromeCompany.Sheets.Startitems.ProFlashlight.itemName);
                        // Prints false for in-ship and leaves out the distance when no flashlight
                        // was found.
                        Note("startitems.pro_flashlight", "given " + rig.StartItemsGiven + ", in ship " +
                                (found != null && found.isInShipRoom) + (found != null ? ", " + Vector3.Distance(found.transform.position, player.transform.position).ToString("0.0") + " m from the player" : ""));
                        // A second GiveStartItems call, noted in the same way as the credit check.
                        Note("startitems.given_twice", Cyberware.GiveStartItems(player));

                        // 500 credits for the ripperdoc listing, so that reply does not depend on
                        // what the crew happened to have.
                        terminal.groupCredits = 500;

                        // The reply's newlines become " | " so each reply stays on a single note
                        // line.
                        Note("terminal.reply_ripperdoc", Submit(terminal, "ripperdoc").Replace("\n", " | "));
                        // Sends "mantis" straight to TerminalShop.Handle with the terminal
                        // returned by WithCredits(terminal, 10), and takes the displayText from
                        // the result.
                        Note("terminal.reply_poor", TerminalShop.Handle(WithCredits(terminal, 10), "mantis").displayText.Replace("\n", " | "));

                        // Reset to exactly 1000 so the expected balance after the purchases can be
                        // worked out below.
                        terminal.groupCredits = 1000;
                        // Large ammo is ordered once before the Malorian is bought and once after.
                        Note("terminal.reply_ammo_early", Submit(terminal, "large ammo").Replace("\n", " | "));
                        Note("terminal.reply_mantis", Submit(terminal, "mantis").Replace("\n", " | "));
                        Note("terminal.reply_sandevistan", Submit(terminal, "sandevistan").Replace("\n", " | "));
                        Note("terminal.reply_malorian", Submit(terminal, "malorian").Replace("\n", " | "));
                        Note("terminal.reply_ammo", Submit(terminal, "large ammo").Replace("\n", " | "));
                        // The expectation subtracts mantis, Sandevistan, Malorian and a single
                        // large-ammo price, so the early ammo order is expected to cost nothing.
                        // For example, with prices 300, 400, 200 and 50, the expected balance is
                        // 50.
                        Note("shop.credits_after", terminal.groupCredits + " (expected " + (
                                1000 - ChromeCompany.Sheets.Shop.ShopMantis.price - ChromeCompany.Sheets.Shop.ShopSandy.price -
                                ChromeCompany.Sheets.Shop.ShopMalorian.price - ChromeCompany.Sheets.Shop.ShopLargeAmmo.price) + ")");
                        // The expected reserve likewise counts only one ammo pack on top of the
                        // Malorian's start ammo, so only the order placed after owning the gun
                        // should add rounds.
                        Note("shop.owns_malorian", Cyberware.Has(ChromeCompany.Sheets.Guns.Malorian.id) + ", reserve " + rig.Gun.Reserve + " (expected "
                                + (ChromeCompany.Sheets.Guns.Malorian.startAmmo + ChromeCompany.Sheets.Shop.ShopLargeAmmo.amount) + ")");
                        Note("shop.owns_mantis", Cyberware.Has(ChromeCompany.Sheets.Weapons.MantisBlades.id));
                        Note("shop.owns_sandevistan", Cyberware.Has(ChromeCompany.Sheets.Abilities.Sandevistan.id));
                        // Tried before the stim has been granted, so a successful use is marked as
                        // wrong.
                        Note("heals.stim_before_buying", (rig.TryStim() ? "used (wrong)" : "does nothing") + ", owned " + rig.Stim.Owned);
                        // Granted here so the stim checks further down can use it.
                        Cyberware.Grant(ChromeCompany.Sheets.Heals.Stim.id);

                        // the save, read straight off disk rather than from the running game
                        Note("save.key_written", ES3.KeyExists("ChromeCompany_Owned", TestSave) ? ES3.Load<string>("ChromeCompany_Owned", TestSave, "") : "(missing)");
                        // For every sheet asset of kind "sound", prints its id and how many clips
                        // Content.Clips returns for its @out entry.
                        Note("assets.clips", string.Join(", ", ChromeCompany.Sheets.Assets.All.Where(a => a.kind == "sound").Select(a => a.id + ":" + Content.Clips(a.@out).Length).ToArray()));

                        // Leaves the terminal if the shop calls left the player in it. The 2.5
                        // second wait gives the quit time to finish.
                        if (player.inTerminalMenu) terminal.QuitTerminal();
                        yield return new WaitForSecondsRealtime(2.5f);
                        Note("left_terminal", !player.inTerminalMenu);

                        yield return Shot("01b_hud");

                        // the blades: out, idle, swinging
                        Note("blades.view_model", rig.Blades.HasViewModel);
                        // Toggling brings the blades out. The shots at 0.3 s and after a further
                        // 1.2 s catch the equip part-way through and at rest.
                        rig.Blades.Toggle();
                        yield return new WaitForSecondsRealtime(0.3f);
                        yield return Shot("02a_equipping");
                        yield return new WaitForSecondsRealtime(1.2f);
                        Note("blades.deployed", rig.Blades.Deployed + " (" + rig.Blades.StateName + ")");
                        yield return Shot("02b_idle");

                        // switching the player model off, then on again, and the blades drawn across it
                        int drawnBefore = rig.Blades.MeshesDrawn;
                        // Called with only the player object, so the method's default arguments
                        // apply.
                        player.DisablePlayerModel(player.gameObject);
                        int drawnOff = rig.Blades.MeshesDrawn;
                        // One frame and then end of frame, so the blades' drawing has run under
                        // the new model state before the third count is taken.
                        yield return null;
                        yield return new WaitForEndOfFrame();
                        // Expects the third count to match the one before the call, showing the
                        // blades are still drawn after the model switch.
                        Note("blades.shown_after_death_switch_off", "drawn " + drawnBefore + " -> " + drawnOff + " -> " + rig.Blades.MeshesDrawn + " (expected back to " + drawnBefore + ")");
                        // The same call with both extra arguments set to true, as the second half
                        // of the off/on pair.
                        player.DisablePlayerModel(player.gameObject, true, true);

                        Note("blades.lethal_arms_hidden", rig.Blades.LethalArmsHidden);
                        Note("blades.move_speed", rig.Blades.MoveSpeed + " (sheet " + ChromeCompany.Sheets.Weapons.MantisBlades.moveSpeed + ")");
                        // TestGait forces each gait in turn. Each is given 0.9 s to settle and
                        // then shot twice, 0.25 s apart, to catch movement between frames.
                        foreach (var gait in new [] { "walk", "sprint", "still" }) {
                                rig.Blades.TestGait = gait;
                                yield return new WaitForSecondsRealtime(0.9f);
                                Note("blades.gait_" + gait, rig.Blades.StateName);
                                yield return Shot("02c_" + gait + "_a");
                                yield return new WaitForSecondsRealtime(0.25f);
                                yield return Shot("02c_" + gait + "_b");
                        }
                        // Cleared so the blades go back to their normal gait choice.
                        rig.Blades.TestGait = null;

                        // Two swings. Shots come at about 0.12 s and 0.22 s in, and the 1.6 s wait
                        // lets each swing finish before the next starts.
                        for (int i = 0; i < 2; i++) {
                                Note("blades.swing_" + (i + 1), rig.Blades.TrySwing() + " (" + rig.Blades.StateName + ")");
                                yield return new WaitForSecondsRealtime(0.12f);
                                yield return Shot("03_attack" + (i + 1) + "_a");
                                yield return new WaitForSecondsRealtime(0.1f);
                                yield return Shot("03_attack" + (i + 1) + "_b");
                                yield return new WaitForSecondsRealtime(1.6f);
                        }

                        // dash, pointed every way, with a capture mid-charge
                        Cyberware.Grant(ChromeCompany.Sheets.Upgrades.LegTendons.id);
                        // Forward, right, back and left in turn. Only the forward dash gets a
                        // mid-dash shot, taken 0.06 s after starting.
                        foreach (var way in new [] { Vector2.up, Vector2.right, Vector2.down, Vector2.left }) {
                                var from = player.transform.position;
                                float staminaBefore = player.sprintMeter;
                                bool started = rig.TryDash(way);
                                yield return new WaitForSecondsRealtime(0.06f);
                                if (way.y > 0) yield return Shot("04b_dash");
                                yield return new WaitForSecondsRealtime(1.1f);
                                // distances travelled right and forward, not just the size of the move
                                Vector3 moved = player.transform.InverseTransformDirection(player.transform.position - from);
                                // The label comes from the input vector: positive y is forward,
                                // negative y is back, positive x is right, and anything else is
                                // left.
                                Note("moves.dash " + (way.y > 0 ? "forward" : way.y < 0 ? "back" : way.x > 0 ? "right" : "left"),
                                        started + ", moved right " + moved.x.ToString("0.0") + " forward " + moved.z.ToString("0.0") +
                                        " m (sheet " + ChromeCompany.Sheets.Moves.Dash.distance + "), stamina used " + (staminaBefore - player.sprintMeter).ToString("0.00"));
                        }
                        // Two dashes in the same frame. If the first is refused, && skips the
                        // second call, and the note still reads "second refused by cooldown".
                        Note("moves.dash_twice_at_once", rig.TryDash(Vector2.up) && rig.TryDash(Vector2.up) ? "allowed (wrong)" : "second refused by cooldown");
                        // A pause to let the dash cooldown run out before the stim tests.
                        yield return new WaitForSecondsRealtime(1.2f);

                        // stim: refused at full health, used once hurt
                        Note("heals.stim_at_full_health", rig.TryStim() ? "used (wrong)" : "refused, charges " + rig.Stim.Charges + " / " + rig.Stim.MaxCharges);
                        // Health is set straight to 30. The 1.1 s wait comes before the first try.
                        player.health = 30;
                        yield return new WaitForSecondsRealtime(1.1f);
                        bool firstStim = rig.TryStim();
                        // The syringe report and shots are taken 0.55 s into the stim, and again
                        // 0.25 s later.
                        yield return new WaitForSecondsRealtime(0.55f);
                        Note("heals.syringe_blades", rig.Blades.PropReport("heal", "LeftHand"));
                        yield return Shot("04c_stim_blades");
                        yield return new WaitForSecondsRealtime(0.25f);
                        yield return Shot("04c_stim_blades_later");
                        // The sheet heal is scaled to the game's 100-point health by 100 /
                        // maxHealth, added to 30 and capped at 100. With heal 50 and maxHealth 200
                        // that is 30 + 25, so 55 is expected.
                        Note("heals.stim_first", firstStim + ", health 30 -> " + player.health + " (expected "
                                + Mathf.Min(100, 30 + Mathf.RoundToInt(ChromeCompany.Sheets.Heals.Stim.heal * 100f / ChromeCompany.Sheets.Survival.PlayerHealth.maxHealth))
                                + "), charges " + rig.Stim.Charges);
                        // A second use from 10 health, one more charge spent.
                        player.health = 10;
                        yield return new WaitForSecondsRealtime(1.1f);
                        Note("heals.stim_second", rig.TryStim() + ", health 10 -> " + player.health + ", charges " + rig.Stim.Charges);
                        // A third try from 10 health expects no charges left. The note shows how
                        // far the next charge has recharged, as a whole percent.
                        player.health = 10;
                        yield return new WaitForSecondsRealtime(1.1f);
                        Note("heals.stim_when_empty", rig.TryStim()
                                ? "used (wrong)" : "refused, health stays " + player.health + ", next charge " + Mathf.RoundToInt(100f * rig.Stim.RechargeFraction) + "% ready");

                        // with the blades put away
                        rig.Blades.Retract();
                        yield return new WaitForSecondsRealtime(1.2f);
                        // TestRefill restores charges so this try is not refused for being empty.
                        rig.Stim.TestRefill();
                        player.health = 30;
                        bool bareStim = rig.TryStim();
                        yield return new WaitForSecondsRealtime(0.55f);
                        Note("heals.stim_empty_hands", bareStim + ", bare arms showing " + rig.Hands.Visible + ", model loaded " + rig.Hands.HasViewModel + ", screen glow " + rig.Stim.FxBlend.ToString("0.00"));
                        Note("heals.syringe_empty_hands", rig.Hands.PropReport("heal", "LeftHand"));
                        yield return Shot("04d_stim_empty_hands");
                        yield return new WaitForSecondsRealtime(0.25f);
                        yield return Shot("04d_stim_empty_hands_later");

                        // 1.5 s later the syringe should be put away, the arms hidden, and the
                        // screen glow faded.
                        yield return new WaitForSecondsRealtime(1.5f);
                        Note("heals.syringe_put_away", rig.Hands.PropReport("heal", "LeftHand"));
                        Note("heals.stim_arms_gone_after", (!rig.Hands.Visible) + ", screen glow " + rig.Stim.FxBlend.ToString("0.00"));

                        // the syringe's travel, held at several points of the push
                        foreach (float at in new [] { 0.20f, 0.35f, 0.50f, 0.65f, 0.80f }) {
                                rig.Hands.TestHold("heal", at, 1f);
                                yield return new WaitForSecondsRealtime(0.3f);
                                yield return Shot("04e_syringe_" + Mathf.RoundToInt(at * 100f).ToString("00"));
                                yield return new WaitForSecondsRealtime(0.6f);
                        }
                        // Charges refilled and blades brought out again, so the pistol section
                        // starts from a known state.
                        rig.Stim.TestRefill();
                        rig.Blades.Toggle();
                        yield return new WaitForSecondsRealtime(1.5f);
                        // Full health again before the pistol tests.
                        player.health = 100;

                        // the pistol
                        Note("gun.view_model", rig.Gun.HasViewModel);
                        // Toggling the pistol is expected to put the blades away, which the
                        // deployed note checks.
                        rig.Gun.Toggle();
                        yield return new WaitForSecondsRealtime(0.35f);
                        yield return Shot("05a_gun_equipping");
                        yield return new WaitForSecondsRealtime(1.3f);
                        Note("gun.deployed", rig.Gun.Deployed + " (" + rig.Gun.StateName + "), blades away " + !rig.Blades.Deployed);
                        yield return Shot("05b_gun_idle");

                        // Three shots. The flash is shot straight after the first and the recoil
                        // 0.08 s after the second. The 0.5 s gaps keep the shots spaced out.
                        for (int i = 0; i < 3; i++) {
                                Note("gun.shot_" + (i + 1), rig.Gun.TryFire() + ", magazine " + rig.Gun.Magazine);
                                if (i == 0) yield return Shot("05c_gun_flash");
                                yield return new WaitForSecondsRealtime(0.08f);
                                if (i == 1) yield return Shot("05c_gun_recoil");
                                yield return new WaitForSecondsRealtime(0.5f);
                        }
                        Note("gun.muzzle_flash", rig.Gun.FlashInfo);

                        // the syringe coming off the left hand while the arm is up for a gun, and put away
                        rig.Stim.TestRefill();
                        player.health = 30;
                        bool gunStim = rig.TryStim();
                        yield return new WaitForSecondsRealtime(0.55f);
                        Note("heals.stim_with_pistol", gunStim + " (" + rig.Gun.StateName + ")");
                        Note("heals.syringe_pistol", rig.Gun.PropReport("heal", "LeftHand"));
                        yield return Shot("05c_stim_pistol");
                        yield return new WaitForSecondsRealtime(0.25f);
                        yield return Shot("05c_stim_pistol_later");
                        yield return new WaitForSecondsRealtime(1.3f);
                        // Health back to full after the pistol stim shots.
                        player.health = 100;

                        // Reload shots are taken 0.8 s and 1.5 s in. Magazine and reserve are read
                        // once about 3.7 s have passed.
                        Note("gun.reload_started", rig.Gun.TryReload() + " (" + rig.Gun.StateName + ")");
                        yield return new WaitForSecondsRealtime(0.8f);
                        yield return Shot("05d_gun_reload_a");
                        yield return new WaitForSecondsRealtime(0.7f);
                        yield return Shot("05e_gun_reload_b");
                        yield return new WaitForSecondsRealtime(2.2f);
                        Note("gun.after_reload", "magazine " + rig.Gun.Magazine + ", reserve " + rig.Gun.Reserve + " (" + rig.Gun.StateName + ")");
                        // The same forced-gait pass as for the blades, with one shot per gait.
                        foreach (var gait in new [] { "walk", "sprint", "still" }) {
                                rig.Gun.TestGait = gait;
                                yield return new WaitForSecondsRealtime(0.9f);
                                Note("gun.gait_" + gait, rig.Gun.StateName);
                                yield return Shot("05f_gun_" + gait);
                        }
                        rig.Gun.TestGait = null;

                        // Bringing the blades back should put the pistol away.
                        rig.Blades.Toggle();
                        yield return new WaitForSecondsRealtime(1.5f);
                        Note("blades.redeployed", rig.Blades.Deployed + ", gun away " + !rig.Gun.Deployed);

                        // the landing
                        Object.FindObjectOfType<StartMatchLever>().StartGame();
                        waited = 0;
                        // Up to 151 one-second passes before the run stops with a FAIL note.
                        while (!StartOfRound.Instance.shipHasLanded) {
                                yield return new WaitForSecondsRealtime(1f);
                                if (++waited > 150f) { Note("FAIL landing", "ship never landed"); yield break; }
                        }
                        // Four seconds after landing before the planet name is read and enemies
                        // are spawned.
                        yield return new WaitForSecondsRealtime(4f);
                        Note("landed_on", StartOfRound.Instance.currentLevel.PlanetName);

                        // Prefers the Hoarding bug. If none is loaded, it falls back to the first
                        // EnemyType that has a prefab.
                        EnemyType type = Resources.FindObjectsOfTypeAll<EnemyType>()
                                .FirstOrDefault(x => x.enemyName == "Hoarding bug");
                        if (type == null) type = Resources.FindObjectsOfTypeAll<EnemyType>()
                                .FirstOrDefault(x => x.enemyPrefab != null);
                        var cam = player.gameplayCamera.transform;
                        // Camera forward flattened to the ground, so the spawn point is 1.5 m
                        // ahead at the player's height whatever the camera pitch.
                        Vector3 f = cam.forward; f.y = 0; f.Normalize();
                        Vector3 spot = player.transform.position + f * 1.5f;
                        // RoundManager.SpawnEnemyGameObject at that spot, with the chosen type.
                        RoundManager.Instance.SpawnEnemyGameObject(spot, 0, -1, type);
                        yield return new WaitForSecondsRealtime(1.5f);
                        // Takes whichever EnemyAI is nearest to the player, assumed to be the one
                        // just spawned.
                        var enemy = Object.FindObjectsOfType<EnemyAI>()
                                .OrderBy(e => Vector3.Distance(e.transform.position, player.transform.position)).FirstOrDefault();
                        if (enemy == null) Note("FAIL enemy", "none spawned");
                        else {
                                Note("enemy.name", enemy.enemyType.enemyName);
                                Note("enemy.hp_before", enemy.enemyHP);
                                // Up to four swings, stopping early once the enemy is dead.
                                for (int i = 0; i < 4 && !enemy.isEnemyDead; i++) {
                                        // facing the body, which is where the ray goes
                                        var hip = enemy.transform.position + Vector3.up * 0.5f - cam.position;
                                        player.transform.rotation = Quaternion.LookRotation(new Vector3(hip.x, 0, hip.z));
                                        // bottom of the sweep, by which time the blade is down on the mesh
                                        rig.Blades.TrySwing();
                                        // The first swing is shot 0.3 s in. The 1.6 s wait lets it
                                        // land and end before HP is read.
                                        yield return new WaitForSecondsRealtime(0.3f);
                                        if (i == 0) yield return Shot("04_slash_enemy");
                                        yield return new WaitForSecondsRealtime(1.6f);
                                        Note("enemy.hp_after_swing_" + (i + 1), enemy.enemyHP + (enemy.isEnemyDead ? " dead" : ""));
                                }
                                Note("hooks.hit_enemy hits_landed", rig.Blades.HitsLanded);
                        }

                        // and the gun, into one spawned a few metres off
                        rig.Gun.Toggle();
                        yield return new WaitForSecondsRealtime(1.6f);
                        // Forward is taken again because the swings above turned the player.
                        f = cam.forward; f.y = 0; f.Normalize();
                        RoundManager.Instance.SpawnEnemyGameObject(
                                player.transform.position + f * 4f, 0, -1, type);
                        yield return new WaitForSecondsRealtime(1.5f);
                        // Only living enemies count here, so the one killed with the blades is
                        // passed over.
                        var target = Object.FindObjectsOfType<EnemyAI>()
                                .Where(e => !e.isEnemyDead)
                                .OrderBy(e => Vector3.Distance(e.transform.position, player.transform.position)).FirstOrDefault();
                        if (target == null) Note("FAIL gun enemy", "none spawned");
                        else {
                                Note("gun.enemy_hp_before", target.enemyHP);
                                // Up to three shots. Each points the camera itself 0.4 m above the
                                // target's origin, pitch included, before firing.
                                for (int i = 0; i < 3 && !target.isEnemyDead; i++) {
                                        cam.rotation = Quaternion.LookRotation(
                                                target.transform.position + Vector3.up * 0.4f - cam.position);
                                        rig.Gun.TryFire();
                                        if (i == 0) yield return Shot("06_gun_enemy");
                                        yield return new WaitForSecondsRealtime(0.6f);
                                        Note("gun.enemy_hp_after_shot_" + (i + 1), target.enemyHP + (target.isEnemyDead ? " dead" : ""));
                                }
                                // Hits against shots fired, both as the gun counts them.
                                Note("gun.hits_landed", rig.Gun.HitsLanded + " of " + rig.Gun.ShotsFired + " shots");
                        }

                        // DamagePlayer(40) should take 40 × 100 / maxHealth from the game's
                        // health. With maxHealth 200, 20 is expected.
                        int healthBefore = player.health;
                        player.DamagePlayer(40, false, true);
                        Note("survival.player_health", "a 40 hit took " + (healthBefore - player.health) + " (expected "
                                + Mathf.RoundToInt(4000f / ChromeCompany.Sheets.Survival.PlayerHealth.maxHealth) + ")");
                        // Health restored straight after the damage check.
                        player.health = 100;

                        f = player.transform.forward; f.y = 0; f.Normalize();

                        // The SMG is granted and pistol and blades put away, so toggling it starts
                        // from empty hands.
                        Cyberware.Grant(ChromeCompany.Sheets.Guns.Saratoga.id);
                        rig.Gun.Retract();
                        rig.Blades.Retract();
                        yield return new WaitForSecondsRealtime(1.5f);

                        Note("smg.view_model", rig.Smg.HasViewModel);
                        rig.Smg.Toggle();
                        yield return new WaitForSecondsRealtime(0.4f);
                        yield return Shot("05g_smg_equipping");
                        yield return new WaitForSecondsRealtime(1.2f);
                        Note("smg.deployed", rig.Smg.Deployed + " (" + rig.Smg.StateName + "), pistol away " + !rig.Gun.Deployed + ", meshes " + rig.Smg.MeshesDrawn);
                        yield return Shot("05h_smg_idle");

                        // Lists the bone chains under arm_left_ik and LeftHand.
                        Note("smg.left_hand_chain", rig.Smg.BoneChain("arm_left_ik") + " || " + rig.Smg.BoneChain("LeftHand"));
                        foreach (var gait in new [] { "still", "walk", "sprint" }) {
                                rig.Smg.TestGait = gait;
                                // read every frame for a while, keeping the largest gap
                                float worst = 0;
                                for (float t = 0; t < 1.5f; t += Time.unscaledDeltaTime) {
                                        if (float.TryParse(rig.Smg.BoneGap("LeftHand", "w:trigger"), out var g)) worst = Mathf.Max(worst, g);
                                        yield return null;
                                }
                                // The other three gaps are single readings taken when sampling
                                // ends.
                                Note("smg.left_hand_" + gait, "hand to its target: up to " + worst.ToString("0.0") +
                                        " cm; target to gun trigger " + rig.Smg.BoneGap("arm_left_ik", "w:trigger") + " cm, hand to gun trigger "
                                        + rig.Smg.BoneGap("LeftHand", "w:trigger") + " cm, target to right hand "
                                        + rig.Smg.BoneGap("arm_left_ik", "RightHand") + " cm (" + rig.Smg.StateName + ")");
                                // Only the sprint gait gets a shot.
                                if (gait == "sprint") yield return Shot("05h_smg_sprint");
                        }
                        rig.Smg.TestGait = null;
                        yield return new WaitForSecondsRealtime(0.5f);

                        // Magazine before holding fire, to count rounds spent.
                        int smgBefore = rig.Smg.Magazine;
                        // Calls Tick every frame for one second of unscaled time, with the same
                        // flag set each frame.
                        for (float t = 0; t < 1f; t += Time.unscaledDeltaTime) {
                                rig.Smg.Tick(true, false, false, true, false);
                                yield return null;
                        }
                        // The most the sheet allows in a second is floor(1 / fireInterval). With
                        // an interval of 0.08, that is 12 rounds.
                        Note("smg.held_one_second", "fired " + (smgBefore - rig.Smg.Magazine) + " rounds (sheet allows "
                                + Mathf.FloorToInt(1f / ChromeCompany.Sheets.Guns.Saratoga.fireInterval)
                                + "), magazine " + rig.Smg.Magazine + ", " + rig.Smg.FlashInfo);

                        // the shake, built up by firing, then what is left of it after letting go
                        Psychosis.GunShake = 0f;
                        string shakeTimes = ""; float peakShake = 0f;
                        // Fires for 1.6 s, tracking the peak shake each frame.
                        for (float t = 0; t < 1.6f; t += Time.unscaledDeltaTime) {
                                rig.Smg.Tick(true, false, false, true, false);
                                peakShake = Mathf.Max(peakShake, Psychosis.GunShake);
                                // A sample is logged on each frame where t crosses a multiple of
                                // 0.4. The first frame is always logged, because t - dt is below
                                // zero, which floors to -1 against 0.
                                if (Mathf.FloorToInt(t / 0.4f) != Mathf.FloorToInt((t - Time.unscaledDeltaTime) / 0.4f))
                                        shakeTimes += t.ToString("0.0") + "s " + Psychosis.GunShake.ToString("0.00") + " deg, ";
                                yield return null;
                        }
                        // The 0.7 s wait after letting go shows how much shake is left.
                        yield return new WaitForSecondsRealtime(0.7f);
                        Note("smg.shake_builds", shakeTimes + "peak " + peakShake.ToString("0.00") +
                                " (sheet max " + ChromeCompany.Sheets.Guns.Saratoga.shakeMax + "), 0.7 s after letting go "
                                + Psychosis.GunShake.ToString("0.00") + "; magazine left " + rig.Smg.Magazine);

                        // Reloads first and waits 3.5 s, so the firing shot has a full magazine.
                        rig.Smg.TryReload();
                        yield return new WaitForSecondsRealtime(3.5f);
                        rig.Smg.TryFire();
                        // End of frame before the shot, so the flash from TryFire is drawn in it.
                        yield return new WaitForEndOfFrame();
                        yield return Shot("05i_smg_firing");
                        // A second reload started straight after that shot. Its result is noted,
                        // and shots are taken 1.2 s in and after a further 2.2 s.
                        Note("smg.reload_started", rig.Smg.TryReload() + " (" + rig.Smg.StateName + ")");
                        yield return new WaitForSecondsRealtime(1.2f);
                        yield return Shot("05j_smg_reload");
                        yield return new WaitForSecondsRealtime(2.2f);
                        Note("smg.after_reload", "magazine " + rig.Smg.Magazine + ", reserve " + rig.Smg.Reserve + " (" + rig.Smg.StateName + ")");

                        // Toggling the pistol should put the SMG away, and the pistol is then put
                        // away too.
                        rig.Gun.Toggle();
                        yield return new WaitForSecondsRealtime(1.5f);
                        Note("smg.swapped_for_pistol", "pistol out " + rig.Gun.Deployed + ", smg away " + !rig.Smg.Deployed);
                        rig.Gun.Retract();
                        yield return new WaitForSecondsRealtime(1f);

                        // the rocket launcher
                        Cyberware.Grant(ChromeCompany.Sheets.Launchers.ProjectileLauncher.id);
                        rig.Gun.Retract();
                        yield return new WaitForSecondsRealtime(1.5f);
                        if (!rig.Blades.Deployed) rig.Blades.Toggle();
                        yield return new WaitForSecondsRealtime(1.5f);
                        // TryLauncher returns null when it fires and a reason when it refuses, so
                        // ?? marks a shot with blades out as wrong.
                        Note("launchers.refused_with_blades", (rig.TryLauncher() ?? "fired (wrong)") + "; rockets " + Rocket.Launched);
                        rig.Blades.Retract();
                        yield return new WaitForSecondsRealtime(1.5f);
                        // Blades retracted first, so the view model and mesh count are read with
                        // empty hands.
                        Note("launchers.view_model", rig.Launcher.HasViewModel + ", meshes " + rig.Launcher.MeshesDrawn);

                        // Each held pose is shot 0.3 s after TestHold. Names carry the fraction as
                        // two digits, so 0.10 gives 06a_launcher_10.
                        foreach (float at in new [] { 0.10f, 0.25f, 0.40f, 0.60f, 0.85f }) {
                                rig.Launcher.TestHold(at, 1f);
                                yield return new WaitForSecondsRealtime(0.3f);
                                yield return Shot("06a_launcher_" + Mathf.RoundToInt(at * 100f).ToString("00"));
                                yield return new WaitForSecondsRealtime(0.8f);
                        }

                        // Health before the launch, to see whether the blast hurt the player.
                        int healthBeforeRocket = player.health;
                        Note("launchers.fire", (rig.TryLauncher() ?? "fired") + ", cooling down " + !rig.Launcher.Ready);
                        float rocketWait = 0;
                        // Polls each frame until a rocket is counted or two seconds pass. Because
                        // of &&, time is only added while nothing has launched.
                        while (Rocket.Launched == 0 && (rocketWait += Time.unscaledDeltaTime) < 2f)
                                yield return null;
                        // Waits for end of frame before the shot, so the rocket just launched is
                        // drawn.
                        yield return new WaitForEndOfFrame();
                        yield return Shot("06a_launcher_fired");
                        // Fired right after the first, so a refusal from the cooldown is expected.
                        Note("launchers.second_shot_at_once", rig.TryLauncher() ?? "fired (wrong)");
                        // Four seconds for flight and blast before the rocket counts and the
                        // player's health are read.
                        yield return new WaitForSecondsRealtime(4f);
                        Note("launchers.rocket", "launched " + Rocket.Launched + ", exploded " + Rocket.Exploded + ", " + Rocket.LastBlast +
                                "; arm away " + !rig.Launcher.Visible + "; player health " + healthBeforeRocket + " -> " + player.health
                                + (player.isPlayerDead ? " DEAD" : ""));
                        player.health = 100;

                        // leg tendons, measured by the stamina won back with and without them
                        StartOfRound.Instance.allowLocalPlayerDeath = false;
                        Note("terminal.reply_tendons", Submit(terminal, "tendons").Replace("\n", " | "));
                        // Stamina is set to 0.3 and read back after two seconds, once with the
                        // tendons and once without. This uses scaled WaitForSeconds, unlike the
                        // other waits.
                        player.sprintMeter = 0.3f;
                        yield return new WaitForSeconds(2f);
                        float withUpgrade = player.sprintMeter - 0.3f;
                        Cyberware.Revoke(ChromeCompany.Sheets.Upgrades.LegTendons.id);
                        player.sprintMeter = 0.3f;
                        yield return new WaitForSeconds(2f);
                        float withoutUpgrade = player.sprintMeter - 0.3f;
                        Cyberware.Grant(ChromeCompany.Sheets.Upgrades.LegTendons.id);
                        // The ratio divides the gain with by the gain without, for example 0.2 /
                        // 0.1 = 2.00. It prints "?" when the gain without is zero or below, which
                        // avoids dividing by it.
                        Note("upgrades.leg_tendons", "owned " + Cyberware.Has(ChromeCompany.Sheets.Upgrades.LegTendons.id) + ", stamina back in 2 s: " + withUpgrade.ToString("0.000")
                                + " with, " + withoutUpgrade.ToString("0.000") + " without (ratio " + (withoutUpgrade > 0 ? (withUpgrade / withoutUpgrade).ToString("0.00") : "?") + ", sheet " + ChromeCompany.Sheets.Upgrades.LegTendons.staminaRegen + ")");

                        // movement, with the feel off, on, and with the tendons
                        Rig.IgnoreInput = true;
                        var outsideSpot = player.transform.position;
                        var outsideFacing = player.transform.rotation;

                        // off first, or the first number is the mod's own
                        Plugin.MovementFeelOn.Value = false;
                        // Jump force is set to 5 before any check, and the movement.feel note
                        // reads it again afterwards.
                        player.jumpForce = 5f;
                        // Tendon ownership is saved so it can be put back as it was after the
                        // checks.
                        bool hadTendons = Cyberware.Has(ChromeCompany.Sheets.Upgrades.LegTendons.id);
                        Cyberware.Revoke(ChromeCompany.Sheets.Upgrades.LegTendons.id);
                        // MovementChecks runs three times, with feel off, feel on, and feel on
                        // with tendons, followed by a ladder check with both.
                        yield return MovementChecks(player, "lethal_company");
                        Plugin.MovementFeelOn.Value = true;
                        yield return MovementChecks(player, "cyberpunk_feel");
                        Cyberware.Grant(ChromeCompany.Sheets.Upgrades.LegTendons.id);
                        yield return MovementChecks(player, "with_tendons");
                        yield return LadderCheck(player, "feel_and_tendons");
                        // Revokes the tendons only if they were not owned before these checks.
                        if (!hadTendons) Cyberware.Revoke(ChromeCompany.Sheets.Upgrades.LegTendons.id);

                        Note("movement.feel", "on " + Movement.On + ", frames boosted " + Movement.Boosted + ", jump force " + player.jumpForce + " (sheet " + ChromeCompany.Sheets.Movement.Feel.jumpForce + ")");

                        // a horde, released by its own schedule
                        int enemiesBefore = RoundManager.Instance.SpawnedEnemies.Count;
                        Note("hordes.schedule", Horde.Schedule + " (window " + ChromeCompany.Sheets.Hordes.TestHorde.autoFromHour + ":00-"
                                + ChromeCompany.Sheets.Hordes.TestHorde.autoToHour + ":00)");
                        // When a release time is scheduled, Tick is driven just before, just after
                        // and well after it. Otherwise the horde is spawned directly at the
                        // player.
                        if (Horde.ReleaseAt > 0f) {
                                Horde.Tick(player, Horde.ReleaseAt - 1f);
                                // The counts are cumulative from enemiesBefore. Readings of 0, 5
                                // and 5 mean nothing came early, the horde came on time, and it
                                // was not released twice.
                                int early = RoundManager.Instance.SpawnedEnemies.Count - enemiesBefore;
                                Horde.Tick(player, Horde.ReleaseAt + 1f);
                                int onTime = RoundManager.Instance.SpawnedEnemies.Count - enemiesBefore;
                                Horde.Tick(player, Horde.ReleaseAt + 30f);
                                Note("hordes.auto_release", "a minute early +" + early + ", a minute late +" + onTime + ", again later +"
                                        + (RoundManager.Instance.SpawnedEnemies.Count - enemiesBefore) + "; " + Horde.Schedule);
                        } else Horde.Spawn(player.transform.position, true);
                        // 1.5 s for spawns to settle before the horde report and total count are
                        // read.
                        yield return new WaitForSecondsRealtime(1.5f);
                        Note("hordes.test_horde", Horde.LastReport + "; enemies in the level " + enemiesBefore + " -> "
                                + RoundManager.Instance.SpawnedEnemies.Count);
                        Note("music.horde", HordeMusic.State);
                        yield return Shot("06b_horde_label");

                        // The bounty, on whatever was spawned here.
                        int quotaBefore = TimeOfDay.Instance.quotaFulfilled;
                        int expectedBounty = 0; var killedKinds = new System.Collections.Generic.List<string>();
                        // Takes one living enemy of each class from the spawn list, grouped by AI
                        // type name.
                        foreach (var e in RoundManager.Instance.SpawnedEnemies.Where(x => x != null && !x.isEnemyDead)
                                        .GroupBy(x => x.GetType().Name).Select(g => g.First()).ToArray()) {
                                // Adds the reward of every bounty row whose aiClass matches, so if
                                // a class appears in several rows their rewards add up.
                                foreach (var row in ChromeCompany.Sheets.Bounties.All) if (row.aiClass == e.GetType().Name) expectedBounty += row.reward;
                                killedKinds.Add(e.GetType().Name);
                                // Kills each chosen enemy on the owner client, with a 0.4 s gap
                                // between kills.
                                e.KillEnemyOnOwnerClient();
                                yield return new WaitForSecondsRealtime(0.4f);
                        }
                        yield return new WaitForSecondsRealtime(1f);
                        // Compares the quota rise with the summed expected reward, and adds the
                        // payout count from Bounty.
                        Note("bounties.quota", "killed " + string.Join(", ", killedKinds) + "; quota " + quotaBefore + " -> "
                                + TimeOfDay.Instance.quotaFulfilled + " (expected +" + expectedBounty + "), bounties paid " + Bounty.Paid);
                        yield return Shot("06c_bounty");

                        // despawn whatever is left
                        foreach (var e in RoundManager.Instance.SpawnedEnemies.ToArray())
                                if (e != null && e.NetworkObject != null && e.NetworkObject.IsSpawned) e.NetworkObject.Despawn(true);
                        // The list is cleared, so no entries remain for what was despawned.
                        RoundManager.Instance.SpawnedEnemies.Clear();

                        // back where he stood, facing the same way
                        player.TeleportPlayer(outsideSpot);
                        player.transform.rotation = outsideFacing;
                        yield return new WaitForSecondsRealtime(1.5f);
                        f = player.transform.forward; f.y = 0; f.Normalize();

                        // the night boss, held still for his silhouette
                        Note("boss.spawned", rig.Bosses.Spawn(player.transform.position + f * 5f, true) + ", voice lines loaded " + rig.Bosses.VoiceLines);
                        var boss = rig.Bosses.Boss;
                        if (boss == null) Note("FAIL boss", "did not spawn");
                        else {
                        Note("boss.model", boss.HasModel + ", health " + boss.Health + " / " + boss.MaxHealth);
                        // TestFreeze holds the boss still for the standing shot. It is released
                        // before the moving shot 1.2 s later.
                        boss.TestFreeze = true;
                        // Turns the player toward the boss on the flat, without tilting.
                        player.transform.rotation = Quaternion.LookRotation(new Vector3(boss.Position.x - player.transform.position.x, 0, boss.Position.z - player.transform.position.z));
                        yield return new WaitForSecondsRealtime(1.5f);
                        Note("boss.photo_distance", Vector3.Distance(boss.Position, player.transform.position).ToString("0.0") + " m");
                        yield return Shot("07a_boss_standing");
                        boss.TestFreeze = false;
                        yield return new WaitForSecondsRealtime(1.2f);
                        yield return Shot("07a_boss_moving");

                        // the gun, at him
                        float distBefore = Vector3.Distance(boss.Position, player.transform.position);
                        for (int i = 0; i < 3; i++) {
                                // Each shot aims the camera 1.4 m above the boss's position.
                                cam.rotation = Quaternion.LookRotation(boss.Position + Vector3.up * 1.4f - cam.position);
                                rig.Gun.TryFire();
                                yield return new WaitForSecondsRealtime(0.5f);
                        }
                        // Expects the maximum health less three pistol hits from the sheet. With
                        // 1000 and 50 damage, that is 850.
                        Note("boss.health_after_3_shots", boss.Health + " (expected " + (boss.MaxHealth - 3f * ChromeCompany.Sheets.Guns.Malorian.damage) + ")");
                        yield return new WaitForSecondsRealtime(2.5f);

                        // closing on him, and the hits he throws back at the player
                        player.transform.rotation = Quaternion.LookRotation(new Vector3(boss.Position.x - player.transform.position.x, 0, boss.Position.z - player.transform.position.z));
                        yield return Shot("07b_boss_closing");
                        yield return new WaitForSecondsRealtime(7f);
                        // The closing distance is before minus now, so a positive number means he
                        // came nearer.
                        Note("boss.fight", "state " + boss.StateName + ", moved " + (distBefore - Vector3.Distance(boss.Position, player.transform.position)).ToString("0.0") +
                                " m closer, hits on player " + boss.HitsOnPlayer + ", player health " + player.health + (player.isPlayerDead ? " dead" : ""));
                        player.transform.rotation = Quaternion.LookRotation(new Vector3(boss.Position.x - player.transform.position.x, 0, boss.Position.z - player.transform.position.z));
                        // Health is restored so the fight shot and kill are not affected by hits
                        // taken.
                        player.health = 100;
                        yield return Shot("07c_boss_fighting");

                        // the kill: the death, and the eddies dropped for it
                        int creditsBefore = terminal.groupCredits;
                        // A 100000 hit is far above any health shown here, so this kills him in
                        // one go.
                        boss.TakeHit(100000, false);
                        yield return new WaitForSecondsRealtime(1.5f);
                        Note("boss.killed", "dead " + !boss.Alive + ", bounty " + (terminal.groupCredits - creditsBefore) + " (expected " + ChromeCompany.Sheets.Enemies.AdamSmasher.reward + ")");
                        // The dead body is shot at 1.5 s and again about 6 s later.
                        yield return Shot("07d_boss_dead");
                        yield return new WaitForSecondsRealtime(6f);
                        yield return Shot("07e_boss_dead_later");
                        }
                        // Health is restored only if the player is alive.
                        if (!player.isPlayerDead) player.health = 100;

                        // Position before starting, to measure how far the Sandevistan moved the
                        // player.
                        var before = player.transform.position;
                        Note("sandevistan.started", rig.Sandevistan.TryStart());
                        yield return new WaitForSecondsRealtime(1.5f);
                        // Time.timeScale is expected to stay 1 while the Sandevistan is active.
                        Note("berserk.active", rig.Sandevistan.Active + ", time scale " + Time.timeScale + " (stays 1)");
                        Note("sandevistan.dash_metres", Vector3.Distance(before, player.transform.position).ToString("0.00"));
                        yield return Shot("05_sandevistan");
                        // Waits the sheet's full duration, so the readings below come after it has
                        // ended.
                        yield return new WaitForSecondsRealtime(ChromeCompany.Sheets.Abilities.Sandevistan.duration);

                        Note("sandevistan.time_scale_after", Time.timeScale);
                        Note("sandevistan.cooldown_left", rig.Sandevistan.CooldownLeft.ToString("0.0"));
                        yield return Shot("06_cooldown");
                        // The last note of a full run, reached only when no step stopped it.
                        Note("done", true);
                }
        }
}
