/*
 * Coroutines on a partial MonoBehaviour that each run one scripted in-game check of suits, the
 * horde and reactor, the door quest, ship upgrades or quota creep. Each one sets up known state
 * such as credits, cleared unlocks or quest position. It then drives the game through terminal
 * words passed to TerminalShop.Handle, teleports, forced camera angles and real-time waits, and
 * records results with Note and screenshots. Notes state the expected value as "wanted" text
 * beside the measured one and do not assert it. Each "FAIL" note is followed by yield break, which
 * ends that coroutine early.
 */
using System;
using System.Collections;
using System.Linq;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
    /// <summary>
    /// Checks the default suit, buys the custom suit through the black market, finds it on the rack
    /// and puts it on. The 500-credit start makes the "450 wanted" check mean a 50-credit purchase.
    /// </summary>
    private IEnumerator SuitsOnly(GameNetcodeStuff.PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        yield return new WaitForSecondsRealtime(3f);
        Terminal terminal = FindObjectOfType<Terminal>();
        terminal.groupCredits = 500;
        // Runs one typed word through TerminalShop.Handle. It returns "(nothing)" when no node
        // comes back; otherwise it returns the display text with carriage returns dropped and
        // newlines turned into " | ", so each note stays on one line.
        Func<string, string> say = (string w) =>
        {
            TerminalNode node = TerminalShop.Handle(terminal, w);
            return node == null ? "(nothing)" : node.displayText.Replace("\r", "").Replace("\n", " | ");
        };
        // mat may be null when there is no player model. Every shader property is tested with
        // HasProperty before it is read, so a missing property prints "?" instead of reading a
        // value that isn't there.
        var mat = player.thisPlayerModel != null ? player.thisPlayerModel.sharedMaterial : null;
        // The suit name comes from indexing the ship's unlockables list by the player's
        // currentSuitID.
        Note("suits.default", "wearing suit " + player.currentSuitID + " (" + StartOfRound.Instance.unlockablesList.unlockables[player.currentSuitID].unlockableName +
                              "), material " + (mat != null ? mat.name : "?") +
                              ", picture " + (mat != null && mat.HasProperty("_BaseColorMap") && mat.GetTexture("_BaseColorMap") != null
                                  ? mat.GetTexture("_BaseColorMap").name : "?") +
                              ", glow " + (mat != null && mat.HasProperty("_EmissiveColor") ? mat.GetColor("_EmissiveColor").ToString("0.00") : "?") +
                              " map " + (mat != null && mat.HasProperty("_EmissiveColorMap") && mat.GetTexture("_EmissiveColorMap") != null) +
                              "; replaced " + CustomSuits.Replaced + ", glowing " + CustomSuits.Glowing);

        // Reference shot: the default suit on its hanger.
        UnlockableSuit defaultSuit = FindObjectsOfType<UnlockableSuit>().FirstOrDefault(s => s.suitID == 0);
        if (defaultSuit != null)
        {
            // The player is put 1.4 m back from the hanger along the flattened player-to-hanger
            // direction and 0.9 m lower. For example, with the player at the origin and the hanger
            // at (3, 1.5, 4), the direction is (0.6, 0, 0.8) and the target is (2.16, 0.6, 2.88).
            // A zero offset normalizes to zero, so only the drop is applied.
            Vector3 hangerAt = defaultSuit.transform.position;
            Vector3 toHanger = hangerAt - player.transform.position; toHanger.y = 0f;
            player.TeleportPlayer(hangerAt - toHanger.normalized * 1.4f + Vector3.down * 0.9f);
            yield return LookShot(player, hangerAt, "suits_default");
        }

        // The listing is checked for "Woodland" before BlackMarket.HostKilled runs, so it can be
        // compared with the listing printed right after that call.
        Note("suits.before", "on the rack: " + string.Join(", ", FindObjectsOfType<UnlockableSuit>()
            .Select(s => StartOfRound.Instance.unlockablesList.unlockables[s.suitID].unlockableName).ToArray()) +
            " || black market lists it: " + say("black market").Contains("Woodland"));

        BlackMarket.HostKilled("ScavBoss");
        Note("suits.unlocked", say("black market"));
        // The first buy uses a short word. The second uses the full suit name after the wait, so
        // the note shows both the new balance and the reply to a repeat purchase.
        Note("suits.buy", say("woodland"));
        yield return new WaitForSecondsRealtime(2f);
        Note("suits.after", "credits " + terminal.groupCredits + " (450 wanted); bought again: " + say("militech woodland suit"));

        // The rack is queried again after the purchase instead of reusing the earlier lookup.
        var suits = FindObjectsOfType<UnlockableSuit>();
        var names = suits.Select(s => StartOfRound.Instance.unlockablesList.unlockables[s.suitID].unlockableName).ToArray();
        Note("suits.rack", CustomSuits.Report + "; on the rack: " + string.Join(", ", names));

        // Matched by unlockable name against Sheets.Suits.Custom1; if no rack entry matches, the
        // coroutine stops with a FAIL note.
        UnlockableSuit mine = suits.FirstOrDefault(s => StartOfRound.Instance.unlockablesList.unlockables[s.suitID].unlockableName == Sheets.Suits.Custom1.name);
        if (mine == null) { Note("FAIL suits", "not on the rack"); yield break; }

        Vector3 at = mine.transform.position;
        Vector3 toSuit = at - player.transform.position; toSuit.y = 0f;
        // Same positioning as for the hanger, but 1.6 m back.
        player.TeleportPlayer(at - toSuit.normalized * 1.6f + Vector3.down * 0.9f);
        yield return LookShot(player, at, "suits_rack");

        // Put it on and check the player's model wears the new suit.
        UnlockableSuit.SwitchSuitForPlayer(player, mine.suitID, true);
        // A one-second wait comes before reading currentSuitID, which is then compared with the
        // rack suit's ID.
        yield return new WaitForSecondsRealtime(1f);
        Note("suits.worn", "the player now wears suit " + player.currentSuitID + " (" + mine.suitID +
                           " wanted), material " + (player.thisPlayerModel != null ? player.thisPlayerModel.sharedMaterial.name : "?"));
    }

    /// <summary>
    /// Lands the ship in clear weather, records the horde schedule and spawns a psycho at a middle
    /// inside node. It waits for that psycho to go outside, then despawns it. Last, it lifts the
    /// docked reactor and checks the horde sound, tip and radiation-silencing counters.
    /// </summary>
    private IEnumerator HordeReactorOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        StartOfRound game = StartOfRound.Instance;
        RoundManager round = RoundManager.Instance;
        // Leaves the terminal first if the player is in its menu.
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);
        game.currentLevel.currentWeather = LevelWeatherType.None; // fair weather
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        // Polls once per real second. waited is incremented before the comparison, so the give-up
        // happens on the 121st check.
        while (!game.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
        }
        // Keeps the local player alive through the enemy and reactor steps that follow.
        game.allowLocalPlayerDeath = false;
        yield return new WaitForSecondsRealtime(4f);

        // Part one: the horde's schedule.
        Note("horde.schedule", Horde.Schedule + " (12:00-22:00, 50% roll)");

        // The node list must hold at least one non-null entry. With 9 nodes, index 9 / 2 = 4 is
        // used.
        GameObject[] nodes = round.insideAINodes.Where(x => x != null).ToArray();
        // Baseline of the WentOut counter; only the difference from it counts exits in this run.
        int out0 = PsychoLook.WentOut;
        CyberPsycho.HostSpawn(nodes[nodes.Length / 2].transform.position);
        yield return new WaitForSecondsRealtime(2f);
        MaskedPlayerEnemy psycho = FindObjectsOfType<MaskedPlayerEnemy>().FirstOrDefault(CyberPsycho.Is);
        Note("psycho.spawned", psycho != null
            ? "health " + psycho.enemyHP + ", outside " + psycho.isOutside + ", tip on screen: " +
              (HUDManager.Instance.tipsPanelHeader != null ? HUDManager.Instance.tipsPanelHeader.text : "?")
            : "none");

        float t0 = Time.time;
        // Stops waiting on the first of these: no psycho was found, it died, the counter moved, or
        // 120 s of Time.time passed.
        while (psycho != null && !psycho.isEnemyDead && PsychoLook.WentOut == out0 && Time.time - t0 < 120f)
        {
            yield return new WaitForSecondsRealtime(1f);
        }

        Note("psycho.left", "went out " + (PsychoLook.WentOut - out0) + " (1 wanted) after " + (Time.time - t0).ToString("0") +
             " s; outside now " + (psycho != null && psycho.isOutside));
        // Removed through the server call so it does not remain for the reactor step.
        if (psycho != null) round.DespawnEnemyOnServer(psycho.NetworkObject);

        // Part two: taking the docked reactor.
        LungProp lung = FindObjectsOfType<LungProp>().FirstOrDefault(l => l != null && l.isLungDocked);
        if (lung == null) { Note("FAIL horde.reactor", "no reactor in its machine on this moon"); yield break; }

        // The player is marked inside before teleporting half a metre above the docked reactor.
        player.isInsideFactory = true;
        player.TeleportPlayer(lung.transform.position + Vector3.up * 0.5f);
        yield return new WaitForSecondsRealtime(1f);
        // Sound count and schedule are captured before pickup so the note can show what the pickup
        // changed.
        int sounds0 = Horde.SoundsPlayed;
        string before = Horde.Schedule;

        // A pickup is simulated by setting isHeld and calling EquipItem, with isHeld cleared one
        // second later. The five-second wait then gives the horde time to respond.
        lung.isHeld = true;
        lung.EquipItem();
        yield return new WaitForSecondsRealtime(1f);
        lung.isHeld = false;
        yield return new WaitForSecondsRealtime(5f);

        Note("horde.reactor", "schedule before " + before + "; " + Horde.LastReport + "; spawn sound played " + (Horde.SoundsPlayed - sounds0) +
             " (1 wanted); tip on screen: " + (HUDManager.Instance.tipsPanelHeader != null ? HUDManager.Instance.tipsPanelHeader.text : "?") +
             "; radiation warnings stopped " + Reactor.Silenced + " (1 wanted)");
    }

    /// <summary>
    /// Resets the door and quest unlocks, buys the door upgrade and photographs the tinted door. It
    /// then forces the last quest to finish to see whether the Kolac appears for sale but stays
    /// unowned, and finally puts the quest state back.
    /// </summary>
    private IEnumerator DoorQuestOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        StartOfRound game = StartOfRound.Instance;
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);
        Func<string, string> say = (string w) =>
        {
            TerminalNode node = TerminalShop.Handle(terminal, w);
            return node == null ? "(nothing)" : node.displayText.Replace("\r", "").Replace("\n", " | ");
        };
        // Door mechanism and all-quests flags are zeroed and kolac is revoked, so the before and
        // after notes start from nothing owned.
        Cyberware.SetInt("ship_door_mechanism", 0);
        Cyberware.SetInt("unlock_AllQuests", 0);
        Cyberware.Revoke("kolac");
        terminal.groupCredits = 2000;
        yield return new WaitForSecondsRealtime(0.5f);

        HangarShipDoor door = FindObjectOfType<HangarShipDoor>();
        // Baseline hold time; after the purchase it is expected to double.
        Note("door.before", "hold " + ShipUpgrades.DoorDuration.ToString("0.0") + " s");

        Vector3 front = door.transform.position + door.transform.forward * 4f;
        front.y = player.transform.position.y;
        Note("door.buy", say("door"));
        yield return new WaitForSecondsRealtime(0.5f);
        Note("door.after", "hold " + ShipUpgrades.DoorDuration.ToString("0.0") + " s (twice wanted); tinted " + ShipUpgrades.DoorParts + " material(s) on " + ShipUpgrades.DoorNames);

        // Stand inside the ship and look at it.
        Transform part = door.shipDoorsAnimator != null ? door.shipDoorsAnimator.transform : door.transform;
        // Searches inactive children too, and picks the first renderer whose name starts with
        // HangarDoorLeft. If none is found, the animator's or door's own position is used.
        Renderer panel = part.GetComponentsInChildren<Renderer>(true).FirstOrDefault(r => r.name.StartsWith("HangarDoorLeft"));
        Vector3 doorAt = panel != null ? panel.bounds.center : part.position;
        // The camera point is 3.5 m from the door toward the middle of the ship, at the player's
        // current height.
        Vector3 away = game.middleOfShipNode.position - doorAt; away.y = 0f;
        Vector3 from = doorAt + away.normalized * 3.5f;
        from.y = player.transform.position.y;
        player.TeleportPlayer(from);
        yield return new WaitForSecondsRealtime(0.4f);
        Vector3 seen = doorAt - player.gameplayCamera.transform.position;
        Vector3 flat = seen; flat.y = 0f;
        // Yaw comes from the flattened view vector. Pitch goes into the private cameraUp field as
        // -asin(y) in degrees, so a target 30° above gives -30. The clamp keeps Asin inside its
        // domain.
        player.transform.rotation = Quaternion.LookRotation(flat);
        Traverse.Create(player).Field("cameraUp").SetValue(-Mathf.Asin(Mathf.Clamp(seen.normalized.y, -1f, 1f)) * Mathf.Rad2Deg);
        yield return new WaitForSecondsRealtime(1f);
        yield return Shot("door_tinted");

        Note("kolac.before", "black market lists the Kolac " + say("black market").Contains("Kolac") + " (false wanted)");

        // Finish the last quest by hand and watch what it unlocks.
        Quests.Index = Sheets.Quests.All.Length - 1;
        // Index is set to the last quest and Done to true, then the private PayAndAdvance runs
        // through reflection. The reward text is read before that call moves the index.
        Quests.Done = true;
        Note("kolac.hud_line", "REWARD line shows " + Sheets.Quests.All[Quests.Index].rewardText);
        Traverse.Create(typeof(Quests)).Method("PayAndAdvance").GetValue();
        yield return new WaitForSecondsRealtime(0.5f);
        string market = say("black market");
        Note("kolac.after", "finished " + Quests.Finished + "; lists the Kolac " + market.Contains("Kolac") + " at $1000 " + market.Contains("$1000") +
             "; owned " + Cyberware.Has("kolac") + " (false wanted); tip " +
             (HUDManager.Instance.tipsPanelBody != null ? HUDManager.Instance.tipsPanelBody.text.Replace("\n", " | ") : "?"));

        // Returns the quest state to the first, unfinished quest.
        Quests.Index = 0;
        Quests.Done = false;
    }

    /// <summary>
    /// Clears every ship upgrade, records the help and ship listings, then buys three upgrades and
    /// checks the repeat-buy and sell replies. It compares route prices before and after, shows the
    /// RGB lights and blood-pump HUD, and then lands with a horde to test the tracker.
    /// </summary>
    private IEnumerator ShipShopOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        StartOfRound game = StartOfRound.Instance;
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);
        Func<string, string> say = (string w) =>
        {
            TerminalNode node = TerminalShop.Handle(terminal, w);
            return node == null ? "(nothing)" : node.displayText.Replace("\r", "").Replace("\n", " | ");
        };
        // Every row in the ship-upgrade sheet is zeroed under the key "ship_" plus its id.
        foreach (var row in Sheets.Shipupgrades.All)
        {
            Cyberware.SetInt("ship_" + row.id, 0);
        }

        // With 1000 credits, the "600 wanted" check means the three purchases together cost 400.
        terminal.groupCredits = 1000;

        // HELP's list as the terminal shows it.
        TerminalNode help = terminal.terminalNodes.allKeywords.First(k => k.word == "help").specialKeywordResult;
        // The private TextPostProcess is called through reflection to get help text as the
        // terminal would render it. A null result becomes "".
        string listing = Traverse.Create(terminal).Method("TextPostProcess", help.displayText, help).GetValue<string>() ?? "";
        // Mathf.Min keeps Substring in range when the trimmed text is shorter than 420 characters.
        Note("ship.help", listing.Trim().Replace("\n", " / ").Substring(0, Mathf.Min(420, listing.Trim().Length)));

        // The list, with nothing owned.
        Note("ship.list", say("ship"));
        string preem = say("preem ship upgrades");
        Note("ship.list_preem", preem.Substring(0, Mathf.Min(40, preem.Length)));
        Note("ship.track_unowned", say("track"));

        // A paid route, then its confirm option.
        TerminalNode route = terminal.terminalNodes.allKeywords.First(k => k.word == "route").compatibleNouns.Select(c => c.result)
            .FirstOrDefault(r => r != null && r.itemCost > 0);
        // Both prices are read before the purchases, so the route note can show old against new.
        // The note expects a quarter off rounded up, e.g. 150 would give 113.
        int regularPrice = ShipUpgrades.CostOf(route);
        // The confirm node is the first option result with buyRerouteToMoon of zero or more; it is
        // null when the route has no options.
        TerminalNode reroute = route != null && route.terminalOptions != null
            ? route.terminalOptions.Select(o => o.result).FirstOrDefault(r => r != null && r.buyRerouteToMoon >= 0) : null;
        int buyReroute = ShipUpgrades.CostOf(reroute);

        // Buy the RGB lights, the tracker and the thrusters.
        Note("ship.buy", say("rgb") + " || " + say("tracker") + " || " + say("thrusters") + " || credits " + terminal.groupCredits + " (600 wanted)");
        // Repeat purchase and sale replies are logged after the three buys.
        Note("ship.again", say("rgb lights"));
        Note("ship.sell", say("sell rgb"));
        Note("ship.route", (route != null ? route.name : "none") + ": " + regularPrice + " -> " + ShipUpgrades.CostOf(route) + ", confirm " +
             buyReroute + " -> " + ShipUpgrades.CostOf(reroute) + " (a quarter off, rounded up)");

        // The RGB lights with the ship lights off, then on again.
        game.shipRoomLights.SetShipLightsOnLocalClientOnly(false);
        // Lights are switched off on this client only, then two seconds pass before the RGB state
        // is read.
        yield return new WaitForSecondsRealtime(2f);
        // Inactive children are included; a sample light of "none" means the animator or its
        // lights are absent.
        Light any = game.shipRoomLights.shipLightsAnimator != null ? game.shipRoomLights.shipLightsAnimator.GetComponentsInChildren<Light>(true).FirstOrDefault() : null;
        Note("ship.rgb", "lights on " + game.shipRoomLights.areLightsOn + "; rgb showing " + ShipUpgrades.RgbShowing + " over " +
             ShipUpgrades.RgbLights + " light(s); one is " + (any != null
                 ? any.color.ToString("0.00") + " enabled " + any.enabled + " intensity " + any.intensity.ToString("0")
                 : "none"));
        // Two shots taken 3 s apart show whether the colour changes over time.
        yield return Shot("ship_rgb_a");
        yield return new WaitForSecondsRealtime(3f);
        yield return Shot("ship_rgb_b");
        // After the lights come back on, the next note checks the RGB display again.
        game.shipRoomLights.SetShipLightsOnLocalClientOnly(true);
        yield return new WaitForSecondsRealtime(1.5f);
        Note("ship.rgb_off", "lights on " + game.shipRoomLights.areLightsOn + "; rgb showing " + ShipUpgrades.RgbShowing + "; one is " +
             (any != null ? any.color.ToString("0.00") : "none"));

        // The blood pump shows on the HUD; check it appears.
        Cyberware.Grant(Sheets.Upgrades.BloodPump.id);
        yield return new WaitForSecondsRealtime(1f);
        Note("ship.pump", "pump look " + Hud.PumpShowing);
        yield return Shot("pump_bar");
        Cyberware.Revoke(Sheets.Upgrades.BloodPump.id);

        // Land and spawn a horde, so the tracker has something to say.
        game.currentLevel.currentWeather = LevelWeatherType.None; // fair weather
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        while (!game.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(3f);
        // A horde is spawned at the player after landing so the second track command has something
        // to report, unlike the one made before any purchase.
        Horde.Spawn(player.transform.position, false);
        yield return new WaitForSecondsRealtime(2f);

        Note("ship.track", say("track"));
        yield return new WaitForSecondsRealtime(1.5f);
        yield return Shot("ship_track_hud");
        Note("ship.track_live", ShipUpgrades.LastTrack);
    }

    /// <summary>
    /// Raises the fulfilled-quota count, lands, and compares the moon's inside spawn curve and
    /// power limits with values saved beforehand. It then resets the quota count.
    /// </summary>
    private IEnumerator QuotaCreepOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        StartOfRound game = StartOfRound.Instance;
        RoundManager round = RoundManager.Instance;
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);
        SelectableLevel level = game.currentLevel;
        // Sampled at 9 hours as a fraction of the day's numberOfHours, e.g. 0.5 for an 18-hour
        // day. This is labelled 3 pm in the note.
        float before3pm = level.enemySpawnChanceThroughoutDay.Evaluate(9f / TimeOfDay.Instance.numberOfHours);
        // Both limits are saved before landing so the note can print old against new.
        int insideMax = level.maxEnemyPowerCount;
        int outsideMax = level.maxOutsideEnemyPowerCount;
        // Set before the lever is pulled and reset to 0 at the end.
        TimeOfDay.Instance.timesFulfilledQuota = 5;
        level.currentWeather = LevelWeatherType.None; // fair weather
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        while (!game.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(2f);

        // 22/3 hours is about 7.33 hours in, labelled 1:20 pm. This value is expected to be 1.1
        // times the earlier 3 pm value, e.g. 0.400 becomes 0.440.
        float now1pm = level.enemySpawnChanceThroughoutDay.Evaluate(22f / 3f / TimeOfDay.Instance.numberOfHours);
        Note("creep.report", QuotaCreep.Report);
        Note("creep.curve", "inside chance at 3 pm before " + before3pm.ToString("0.000") + "; now at 1:20 pm " + now1pm.ToString("0.000") +
             " (" + (before3pm * 1.1f).ToString("0.000") + " wanted)");
        Note("creep.limits", "inside " + insideMax + " -> " + QuotaCreep.InsideLimit.ToString("0.0") + " / round " +
             round.currentMaxInsidePower.ToString("0.0") + ", outside " + outsideMax + " -> " + QuotaCreep.OutsideLimit.ToString("0.0") +
             " (x1.1 wanted, plus any weather bonus)");

        TimeOfDay.Instance.timesFulfilledQuota = 0;
    }
}
