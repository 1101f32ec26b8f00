/*
 * Two coroutines each play one scripted pass through a live round and record what they find
 * through Note and screenshots through Shot. NueOnly clears shop grants, buys the Nue and its
 * rounds at the terminal, lands the ship and draws the gun. It then moves the player onto open
 * ground, fires at a frozen dog, empties and reloads the gun, and reads back Eddies names and HUD
 * figures. QuestOnly zeroes the saved contract keys, flies two landings, and forces Quests.Index
 * to exercise take-off pay, bat kills, metal sheets and bug kills before zeroing the keys again.
 * Both wait in real-time seconds and stop with yield break when landing or take-off times out,
 * which in QuestOnly skips the closing reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany;

/// <summary>
/// Drives one in-world pass through a mod's moment and writes what it saw into
/// the game log. Kept in the plugin on purpose: it is how these builds were
/// checked inside the game, so the next one can be checked the same way.
/// </summary>
internal partial class AutoTest : MonoBehaviour
{
    /// <summary>The Nue only: buy it, draw it on the ship, fire it at a held enemy, reload it.</summary>
    private IEnumerator NueOnly(Rig rig, PlayerControllerB player)
    {
        // Set before anything else and not cleared anywhere in this coroutine.
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();

        // The menu is only quit when the player is in it and a terminal was found.
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        // WaitForSecondsRealtime ignores Time.timeScale, so every pause here is wall-clock time.
        yield return new WaitForSecondsRealtime(2f);

        // Every shop row's grants are revoked first, so the purchase below starts from nothing
        // owned.
        foreach (var row in Sheets.Shop.All)
        {
            Cyberware.Revoke(row.grants);
        }

        // Starting from 1000, the 800 the note expects means the Nue should take 200 credits.
        terminal.groupCredits = 1000;
        var bought = TerminalShop.Handle(terminal, "nue");
        // Handle may return null. Otherwise the node's text is flattened to one log line: carriage
        // returns dropped and each newline shown as " | ".
        Note("nue.buy", (bought == null ? "(nothing)" : bought.displayText.Trim().Replace("\r", "").Replace("\n", " | "))
            + " || credits left " + terminal.groupCredits + " (800 wanted); " + WeaponSlots.Describe
            + "; holsters " + Carry.Used + " / " + Carry.Max);

        var rounds = TerminalShop.Handle(terminal, "nueammo");
        Note("nue.ammo", rounds == null ? "(nothing)" : rounds.displayText.Trim().Replace("\r", "").Replace("\n", " | "));

        // Weather is cleared before the lever is pulled, so this landing has no weather.
        StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        while (!StartOfRound.Instance.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            // The counter grows before the test, so the failure comes on the 121st one-second
            // poll, when waited reaches 121.
            if ((waited += 1f) > 120f)
            {
                Note("FAIL landing", "never landed");
                yield break;
            }
        }
        yield return new WaitForSecondsRealtime(4f);

        // From here the local player cannot die for the rest of the pass.
        StartOfRound.Instance.allowLocalPlayerDeath = false;

        var gun = rig.Nue;
        var cam = player.gameplayCamera.transform;

        Note("nue.view_model", gun.HasViewModel);

        // A snapshot, so the closing note can report how many sounds played during the pass by
        // subtraction.
        var sounds0 = gun.SoundsPlayed;
        gun.Toggle();
        // One frame passes before LastSound is read, catching the draw sound before later sounds
        // replace it.
        yield return null;
        var drawSound = gun.LastSound;
        yield return new WaitForSecondsRealtime(2.0f);

        Note("nue.deployed", gun.Deployed + " (" + gun.StateName + "), meshes " + gun.MeshesDrawn + ", magazine " + gun.Magazine + " / reserve " + gun.Reserve +
            "; sound on drawing " + drawSound + "; " + gun.FlashInfo);
        Note("nue.two_tone", ViewModel.SplitInfo);
        // The bone list is cut to its first 420 characters. BonesLike is called again for each use
        // rather than kept.
        Note("nue.weapon_bones", gun.BonesLike("w:").Length > 420 ? gun.BonesLike("w:").Substring(0, 420) : gun.BonesLike("w:"));
        yield return Shot("nue_idle_ship");

        // Open ground about thirty metres from the ship, facing the clearest way.
        var nodes = RoundManager.Instance.outsideAINodes.Where(x => x != null).ToArray();
        var ship = player.transform.position;
        // Nodes are ranked by how far their distance from the ship misses 30 m. A node at 27 m
        // scores 3 and one at 35 m scores 5, so the 27 m node is chosen.
        var stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 30f)).First().transform.position;
        // The nav mesh is sampled from 2 m above the node, within 6 m. With no hit, the raw node
        // position is kept.
        if (NavMesh.SamplePosition(stand + Vector3.up * 2, out var hit, 6f, NavMesh.AllAreas))
        {
            stand = hit.position;
        }

        player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0, false, true);
        yield return new WaitForSecondsRealtime(1f);

        // The player's flattened facing is the fallback, kept only if no ray finds any clearance
        // above zero.
        var forward = player.transform.forward;
        forward.y = 0f;
        forward.Normalize();
        float free = 0f;
        // 24 directions 15 degrees apart cover the full circle, each cast from 1.5 m above the
        // ground.
        for (int i = 0; i < 24; i++)
        {
            var dir = Quaternion.Euler(0f, i * 15f, 0f) * Vector3.forward;
            // A ray that hits nothing within 40 m counts as 40 m clear.
            float clear = Physics.Raycast(stand + Vector3.up * 1.5f, dir, out var ray, 40f,
                StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)
                ? ray.distance : 40f;
            // The strict comparison keeps the first of equal distances. If several directions are
            // fully clear, the lowest angle wins, starting with world forward at i = 0.
            if (clear > free)
            {
                free = clear;
                forward = dir;
            }
        }

        player.transform.rotation = Quaternion.LookRotation(forward);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Shot("nue_idle");

        // An enemy out that way, held still: an eyeless dog.
        var dogType = Resources.FindObjectsOfTypeAll<EnemyType>()
            .FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<MouthDogAI>() != null);

        // The dog is placed 7 m out along the clearest direction found above.
        RoundManager.Instance.SpawnEnemyGameObject(stand + forward * 7, 0f, -1, dogType);
        yield return new WaitForSecondsRealtime(1.5f);

        // The last MouthDogAI in the spawned list is taken, which is the newest if several dogs
        // are present.
        var target = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is MouthDogAI);
        if (target == null)
        {
            Note("FAIL nue", "no target");
            yield break;
        }

        // Let it stand there rather than wander off while the rounds arrive.
        target.enabled = false;
        if (target.agent != null) target.agent.enabled = false;
        // Health is set to 100, so four hits of 2 each should log 100->98, 98->96, 96->94, 94->92.
        target.enemyHP = 100;

        var detect = target.GetComponentInChildren<EnemyAICollisionDetect>();
        // The aim point is the collision collider's centre when one exists, otherwise 1 m above
        // the enemy's origin.
        var hitShape = detect != null ? detect.GetComponent<Collider>() : null;

        // Four shots, and the damage read from the health each lands on rather
        // than assumed.
        var shots = "";
        int fired = 0;
        for (int i = 0; i < 4; i++)
        {
            // Each shot waits the sheet's fire interval plus 0.15 s, so it should fall outside the
            // cooldown.
            yield return new WaitForSecondsRealtime(Sheets.Guns.Nue.fireInterval + 0.15f);
            yield return new WaitForEndOfFrame();
            cam.rotation = Quaternion.LookRotation(
                (hitShape != null ? hitShape.bounds.center : target.transform.position + Vector3.up) - cam.position);

            // Health is read just before firing and again after the end of the frame, so each pair
            // shows the damage that shot landed.
            var before = target.enemyHP;
            if (gun.TryFire()) { fired++; }
            // Only the first shot is photographed.
            if (i == 0) yield return Shot("nue_fire");
            yield return new WaitForEndOfFrame();
            shots += (i > 0 ? ", " : "") + before + "->" + target.enemyHP;
        }
        Note("nue.shots", fired + " of 4 fired; target health " + shots + " (2 each wanted); tracers " + gun.Tracers + "; shot echo " + gun.LastShotEcho + "; screen shakes " + gun.Shakes);

        // The && short-circuits: if the first call is refused, the second is never tried. Either
        // refusal reports "refused".
        Note("nue.too_soon", "a second shot straight after one: " +
            (gun.TryFire() && gun.TryFire() ? "fired (wrong)" : "refused") + " (sheet interval " + Sheets.Guns.Nue.fireInterval + " s)");

        yield return new WaitForSecondsRealtime(0.6f);
        int guard = 0;
        // guard++ < 12 allows at most 12 attempts, so an empty magazine is reached or the loop
        // gives up.
        while (gun.Magazine > 0 && guard++ < 12)
        {
            gun.TryFire();
            yield return new WaitForSecondsRealtime(Sheets.Guns.Nue.fireInterval + 0.08f);
        }

        Note("nue.empty", "magazine " + gun.Magazine + " (sheet " + Sheets.Guns.Nue.magSize + "), reserve " + gun.Reserve);
        Note("nue.reload_started", gun.TryReload() + " (" + gun.StateName + ")");

        // Three pictures 0.55 s apart sample the reload at about 0.55, 1.1 and 1.65 s, ignoring
        // the time each Shot takes.
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSecondsRealtime(0.55f);
            yield return Shot("nue_reload_" + i);
            Note("nue.reload_frame_" + i, gun.StateName + ", meshes drawn " + gun.MeshesDrawn);
        }
        // Three more seconds for the reload to finish before magazine and reserve are read.
        yield return new WaitForSecondsRealtime(3.0f);
        Note("nue.after_reload", "magazine " + gun.Magazine + " (sheet " + Sheets.Guns.Nue.magSize + "), reserve " + gun.Reserve + " (" + gun.StateName + ")");

        // Sprint over ground and check the bones in view stay where they were
        // told to go.
        gun.TestGait = "sprint";
        // The forced sprint gait holds only for this wait and the screenshot, then is cleared.
        yield return new WaitForSecondsRealtime(0.9f);
        yield return Shot("nue_sprint");
        gun.TestGait = null;

        gun.Retract();
        yield return new WaitForSecondsRealtime(1.5f);

        // Any Eddies lying about: how the collected notice and the scan name them.
        {
            // An Eddy is the first grabbable object that Scrapyard.OwnName names and Compressor.Is
            // rejects.
            var eddy = FindObjectsOfType<GrabbableObject>().FirstOrDefault(x => Scrapyard.OwnName(x) != null && !Compressor.Is(x));
            if (eddy == null)
            {
                Note("eddies.names", "no Eddies on this moon to check (left in the facility: " + Scrapyard.EddiesSpawned + ")");
            }
            else
            {
                // The item is pushed through the collected-scrap notice, and one frame passes so
                // its boxes hold text before being read.
                HUDManager.Instance.AddNewScrapFoundToDisplay(eddy);
                HUDManager.Instance.DisplayNewScrapFound();
                yield return null;

                var scan = eddy.GetComponentInChildren<ScanNodeProperties>();
                // Only notice boxes with non-empty header text are joined into the log line.
                Note("eddies.names", "the collected notice reads: " + string.Join(" | ", HUDManager.Instance.ScrapItemBoxes
                        .Where(x => x != null && x.headerText != null && x.headerText.text.Length > 0).Select(x => x.headerText.text).ToArray()) +
                    "; scan name: " + (scan != null ? scan.headerText : "?") + "; the borrowed item is still called " + eddy.itemProperties.itemName +
                    "; marks said again for late joiners " + Scrapyard.Resent + " time(s)");
            }
        }

        Note("nue.slots", "top of the slots at " + GameHud.SlotTop.ToString("0") + " points up from the bottom-left; chat lines so far " + GameHud.Logged + ", last \"" + GameHud.LastLine + "\"");

        // Two messages in the chat together, then a look at where the slots sit.
        HUDManager.Instance.AddTextToChatOnServer("Test line one for the chat log", -1);
        yield return new WaitForSecondsRealtime(0.4f);
        HUDManager.Instance.AddTextToChatOnServer("And a second, a little longer, to see how two sit together", -1);
        yield return new WaitForSecondsRealtime(0.6f);
        yield return Shot("hud_chat_slots");

        Note("nue.hud", "slots moved up by " + GameHud.SlotRise.ToString("0.0") + " at the last look (0 = settled); slots off centre by " + GameHud.SlotOffset.ToString("0.0") + " canvas units at the last look (0 wanted); compass tinted " + GameHud.CompassTinted + " time(s); jolt weakened on " + Rig.Softened + " frame(s)");

        // !gun.Deployed prints True when the gun is put away.
        Note("nue.put_away", !gun.Deployed + "; sounds played in all " + (gun.SoundsPlayed - sounds0) + ", last " + gun.LastSound);
    }

    /// <summary>
    /// The contracts: walks them through take-off, kills and schematics on the
    /// saved game, and leaves the quest state reset at the end.
    /// </summary>
    private IEnumerator QuestOnly(Rig rig, PlayerControllerB player)
    {
        // As in NueOnly, input is ignored from the start and not restored here.
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2f);

        // Contract state is zeroed both in the save and in memory, so quest.start should report
        // contract 1.
        Cyberware.SetInt("quest_index", 0);
        Cyberware.SetInt("quest_progress", 0);
        Cyberware.SetInt("quest_done", 0);
        Quests.Reset();
        yield return new WaitForSecondsRealtime(0.5f);

        var game = StartOfRound.Instance;
        var round = RoundManager.Instance;

        // Counts moons whose spawnable scrap includes the Metal sheet item, against moons that
        // spawn enemies and scrap and have any scrap listed.
        Note("quest.start", "contract " + (Quests.Index + 1) + " of " + Sheets.Quests.All.Length + ": \"" + Quests.Current.title + "\" for " + Quests.Current.reward +
            "; schematic added to " + Quests.Seeded + " moon(s); moons with it now " + game.levels.Count(l => l != null
                && l.spawnableScrap.Any(s => s.spawnableItem == Scrapyard.Find("Metal sheet"))) + " of " + game.levels.Count(l => l != null
                && l.spawnEnemiesAndScrap && l.spawnableScrap.Count > 0) + " that have scrap; plain scrap worth x" + Sheets.Scrap.Facility.valueMultiplier);

        // The terminal text the contracts bolt onto. Post-processed the same way
        // the game does before drawing it.
        Func<string, string> page = word =>
        {
            // The keyword's specialKeywordResult node is the page shown for that word.
            var keyword = terminal.terminalNodes.allKeywords.FirstOrDefault(k => k != null && k.word == word);
            var node = keyword != null ? keyword.specialKeywordResult : null;
            if (node == null) return "(no page for " + word + ")";
            // TextPostProcess is invoked by reflection through Traverse, and a null result becomes
            // an empty string.
            var text = Traverse.Create(terminal).Method("TextPostProcess", new object[] { node.displayText, node }).GetValue<string>() ?? "";
            text = text.Replace("\r", "").TrimEnd('\n');
            // Long pages keep only their last 330 characters. For a 500-character page, characters
            // 170 to 499 are kept, with "..." in front.
            return text.Length <= 330 ? text.Replace("\n", " | ") : "..." + text.Substring(text.Length - 330).Replace("\n", " | ");
        };
        Note("terminal.moons", page("moons"));
        Note("terminal.help", page("help"));

        // Credits held before the first run, so the change below is the
        // contract's pay.
        int credits0 = terminal.groupCredits;

        // Scrap spawned straight into the ship, as if carried there.
        Func<string, Vector3, GrabbableObject> drop = (itemName, at) =>
        {
            // If the named item is not found, the first one-handed scrap item with a prefab stands
            // in.
            var item = Scrapyard.Find(itemName) ?? game.allItemsList.itemsList.FirstOrDefault(x => x != null && x.isScrap && !x.twoHanded && x.spawnPrefab != null);
            // Parented to the elevator transform so the scrap sits inside the ship and moves with
            // it.
            var spawnedObj = Instantiate(item.spawnPrefab, at, Quaternion.identity, game.elevatorTransform);
            var thing = spawnedObj.GetComponent<GrabbableObject>();
            // Fall time and ship flags are set before the network spawn, then the value is set to
            // 10.
            thing.fallTime = 0f;
            thing.isInShipRoom = true;
            thing.isInElevator = true;
            spawnedObj.GetComponent<Unity.Netcode.NetworkObject>().Spawn();
            thing.SetScrapValue(10);
            return thing;
        };

        game.currentLevel.currentWeather = LevelWeatherType.None;
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        while (!game.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 120f)
            {
                Note("FAIL landing", "never landed");
                yield break;
            }
        }
        // Ten seconds after this landing, against four in NueOnly, before the facility is
        // searched.
        yield return new WaitForSecondsRealtime(10f);
        game.allowLocalPlayerDeath = false;

        // The reactor contract as it stands, against the apparatus in the facility.
        Note("quest.reactor", Quests.ReactorInfo + "; reactors in the facility "
            + FindObjectsOfType<LungProp>().Length + ", worth "
            + string.Join(",", FindObjectsOfType<LungProp>().Select(l => l.scrapValue.ToString()).ToArray()));
        yield return Shot("quest_hud_active");

        // Scrap in the ship, then take-off.
        var inShip = player.transform.position;
        // One Big bolt dropped 0.8 m ahead of the player and 0.5 m up, so the ship holds scrap at
        // take-off.
        drop("Big bolt", inShip + player.transform.forward * 0.8f + Vector3.up * 0.5f);
        yield return new WaitForSecondsRealtime(1f);
        // The ship leaves at once without waiting for players.
        game.EndGameServerRpc(0);
        waited = 0f;
        bool sawDone = false, pictured = false;
        // Polls every half second until orbit, giving up after 90 s, which is 181 polls.
        while (!game.inShipPhase)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            if (Quests.Done) sawDone = true;
            if (sawDone && !pictured)
            {
                // The flash fades over about a second, so this lands while it is
                // still on rather than after.
                pictured = true;
                yield return Shot("quest_hud_completed");
            }
            if ((waited += 0.5f) > 90f)
            {
                Note("FAIL takeoff", "never reached orbit");
                yield break;
            }
        }
        yield return new WaitForSecondsRealtime(4f);

        // The +50 expected is set against credits0 from before take-off.
        Note("quest.first", "marked completed during take-off " + sawDone + " (" + Quests.Last + "); in orbit: contract now " + (Quests.Index + 1) + " \"" + Quests.Current.title +
            "\", credits " + credits0 + " -> " + terminal.groupCredits + " (+50 wanted), paid " + Quests.Paid + " time(s)");

        // Back down for the kills and the sheets.
        waited = 0f;
        // Waits up to 60 s for the lever to become usable, then goes on regardless rather than
        // failing.
        while (FindObjectOfType<StartMatchLever>() == null || !FindObjectOfType<StartMatchLever>().triggerScript.interactable)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 60f) break;
        }
        yield return new WaitForSecondsRealtime(3f);
        game.currentLevel.currentWeather = LevelWeatherType.None;
        FindObjectOfType<StartMatchLever>().StartGame();
        waited = 0f;
        // Five seconds pass before polling starts, and the 120 s landing limit counts only after
        // them.
        yield return new WaitForSecondsRealtime(5f);
        while (!game.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 120f) { Note("FAIL landing 2", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(6f);
        game.allowLocalPlayerDeath = false;

        var nodes = round.outsideAINodes.Where(x => x != null).ToArray();
        var ship = player.transform.position;
        // The kill point is the outside node nearest to 25 m from the ship.
        var stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 25f)).First().transform.position;
        var bugType = Resources.FindObjectsOfTypeAll<EnemyType>()
            .FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<HoarderBugAI>() != null);

        // Every kill reuses the same round, bug type, spot and player, varying only whether a bat
        // blow comes first.
        Func<bool, IEnumerator> killBug = withBat =>
        {
            return KillOne(round, bugType, stand, player, withBat);
        };

        // A kill with nothing swung does not move a bat contract.
        Quests.Index = 3;
        Quests.Progress = 0;
        Quests.Done = false;
        yield return killBug(false);
        // Progress after the plain kill is kept, to compare with the kill after a bat blow.
        int afterPlain = Quests.Progress;
        yield return killBug(true);
        Note("quest.bat", "\"" + Quests.Current.title + "\": a kill with no bat blow counted " + afterPlain + " (0 wanted), one after a bat blow " + Quests.Progress + " (1 wanted)");

        // Two then three sheets in the ship: two is not enough, three is.
        Quests.Index = 6;
        Quests.Progress = 0;
        Quests.Done = false;
        var sheets = new List<GrabbableObject>();
        for (int k = 0; k < 2; k++) sheets.Add(drop("Metal sheet", inShip + new Vector3(0.4f * k, 0.5f, 0.6f)));
        // A 1.6 s wait after each drop gives the count time to pick up the sheets.
        yield return new WaitForSecondsRealtime(1.6f);
        int two = Quests.Progress;

        sheets.Add(drop("Metal sheet", inShip + new Vector3(0.8f, 0.5f, 0.6f)));
        yield return new WaitForSecondsRealtime(1.6f);
        Note("quest.schematics", "\"" + Quests.Current.title + "\": count with two in the ship " + two + ", with three " + Quests.Progress + " (2 and 3 wanted); they are called " + sheets[0].itemProperties.itemName);

        // The sheets are despawned so they do not stay in the ship and count toward later
        // contracts.
        foreach (var s in sheets)
            if (s != null && s.NetworkObject != null) s.NetworkObject.Despawn(true);

        // Three hoarding bugs in turn, counting after each, then orbit with the
        // contract still unpaid and paying afterwards.
        Quests.Index = 1;
        Quests.Progress = 0;
        Quests.Done = false;
        int credits1 = terminal.groupCredits;
        // The count is logged after each of three kills, so progress can be followed kill by kill.
        for (int i = 0; i < 3; i++)
        {
            yield return killBug(false);
            Note("quest.bug_" + (i + 1), Quests.Progress + " of " + Quests.Current.need + ", completed " + Quests.Done);
        }
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Shot("quest_hud_bugs_completed");
        // Completing in the field should not pay, so credits are expected unchanged until orbit.
        Note("quest.bugs_before_orbit", "completed " + Quests.Done + ", still contract " + (Quests.Index + 1) +
            ", credits " + credits1 + " -> " + terminal.groupCredits + " (unchanged wanted: paid in orbit)");

        game.EndGameServerRpc(0);
        waited = 0f;
        while (!game.inShipPhase)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            if ((waited += 0.5f) > 90f) { Note("FAIL takeoff 2", "never reached orbit"); yield break; }
        }
        yield return new WaitForSecondsRealtime(4f);
        // The saved index is read with -1 as the default, so -1 means the key was never written.
        Note("quest.bugs_paid", "in orbit: contract now " + (Quests.Index + 1) + " \"" + Quests.Current.title + "\", credits " + credits1 + " -> " + terminal.groupCredits +
            " (+80 wanted, bounties aside); saved index " + Cyberware.GetInt("quest_index", -1));
        yield return Shot("quest_hud_next");

        // Leave it where it began.
        Cyberware.SetInt("quest_index", 0);
        Cyberware.SetInt("quest_progress", 0);
        Cyberware.SetInt("quest_done", 0);
        Quests.Reset();
    }
}
