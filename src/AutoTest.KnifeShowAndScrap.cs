/*
 * Three coroutine passes drive the rig's knife, rifle, katana, amino, Bloodpump and scrap scanner
 * through scripted steps. Each result goes to Note under a dotted key, and Shot captures
 * screenshots. Every pass sets Rig.IgnoreInput, closes the terminal if the player has it open,
 * then waits two real-time seconds before changing any grants. Buying goes through
 * TerminalShop.Handle with typed words, and each effect is read back from the rig, Cyberware,
 * Psychosis, Salvage and the sheets. Each note compares what it read with the wanted figure
 * written beside it.
 */
using System.Collections;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
    // ---- Knife ----
    /// <summary>
    /// Buys the knife, then shows the whole knife: what buying it charged, that it took no
    /// holster room, the blade drawn and idle, three swings, and the blade put away.
    /// </summary>
    private IEnumerator KnifeOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        // The terminal is closed only when the player is in its menu and one was found; otherwise
        // the pass goes straight on to the wait.
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);

        // Revokes every shop row's grant, so the knife purchase below starts from nothing owned.
        foreach (ShopRow row in Shop.All)
        {
            Cyberware.Revoke(row.grants);
        }

        // Credits are set to 1000 so the note can check the charge: 965 left means the buy took
        // 35.
        terminal.groupCredits = 1000;
        // Read before the purchase so the holster note can show that Carry.Used did not move.
        int usedBefore = Carry.Used;
        // The terminal reply is flattened to one line: trimmed, carriage returns dropped, and line
        // feeds turned into " | ".
        Note("knife.buy", TerminalShop.Handle(terminal, "knife").displayText.Trim().Replace("\r", "").Replace("\n", " | ")
            + $" || credits {terminal.groupCredits} (965 wanted)");
        Note("knife.holsters", $"{Carry.Used} / {Carry.Max} (was {usedBefore}, unchanged wanted), " +
            $"damage {Weapons.CombatKnife.damage}");
        Note("knife.view_model", rig.Knife.HasViewModel);

        // Toggle draws the blade, and 1.8 s later Deployed, StateName and MeshesDrawn are read for
        // the idle note and screenshot.
        rig.Knife.Toggle();
        yield return new WaitForSecondsRealtime(1.8f);
        Note("knife.deployed", $"{rig.Knife.Deployed} ({rig.Knife.StateName}), meshes {rig.Knife.MeshesDrawn}");
        yield return Shot("knife_idle");

        // Each of the three swings records TrySwing's result and state at once, shoots 0.15 s
        // later mid-swing, then waits 0.9 s before the next.
        for (int i = 0; i < 3; i++)
        {
            Note($"knife.swing_{i + 1}", $"{rig.Knife.TrySwing()} ({rig.Knife.StateName})");
            yield return new WaitForSecondsRealtime(0.15f);
            yield return Shot($"knife_swing_{i + 1}");
            yield return new WaitForSecondsRealtime(0.9f);
        }

        rig.Knife.Retract();
        yield return new WaitForSecondsRealtime(1f);
        // Visible is negated, so "away True" means the blade is no longer shown.
        Note("knife.sheathed", $"away {!rig.Knife.Visible}");

        // The same revoke as at the start, which also takes back the knife bought in this pass.
        foreach (ShopRow row in Shop.All)
        {
            Cyberware.Revoke(row.grants);
        }
    }

    /// <summary>
    /// The rifle and katana walk-through, slow: draws the rifle and holds it still for a
    /// shot, fires three times watching the bolt work, walks and sprints with it, reloads
    /// and puts it away. Then the same for the katana: drawn and held still, three cuts,
    /// walked and sprinted with, and swung with the lights off to see the glow.
    /// What the walk-through grants is put back down at the end.
    /// </summary>
    private IEnumerator ShowOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);

        // What was already owned is kept; only what the walk-through adds goes at the end.
        System.Collections.Generic.List<string> had = Shop.All
            .Where(r => r.gives == "item" && Cyberware.Has(r.grants))
            .Select(r => r.grants).ToList();

        // The final loop revokes only rows whose gives is "item", so whether these grants are
        // taken back depends on their shop rows.
        Cyberware.Grant(Guns.Sor22.id);
        Cyberware.Grant(Weapons.Errata.id);
        Cyberware.Grant(Upgrades.HolsterSystem.id);
        StartOfRound.Instance.allowLocalPlayerDeath = false;

        // A caption helper: every call shows a HUD tip with the same fixed flags and the "LC_Tip1"
        // sound argument.
        System.Action<string, string> say = (title, body) =>
            HUDManager.Instance.DisplayTip(title, body, false, false, "LC_Tip1");

        say("SOR-22", "Drawing the rifle, then holding it still.");
        rig.Sor.Toggle();
        yield return new WaitForSecondsRealtime(5f);
        yield return Shot("show_sor_hold");

        for (int i = 0; i < 3; i++)
        {
            say("SOR-22", $"Shot {i + 1} of 3, then the recoil.");
            yield return new WaitForSecondsRealtime(1f);
            rig.Sor.TryFire();
            // After each shot, six screenshots 0.45 s apart follow the bolt for about 2.7 s of
            // waiting, plus the time each Shot takes.
            for (int capture = 0; capture < 6; capture++)
            {
                yield return new WaitForSecondsRealtime(0.45f);
                yield return Shot($"show_sor_bolt_{i + 1}_{capture}");
            }
            yield return new WaitForSecondsRealtime(1.5f);
        }

        say("SOR-22", "Walking and sprinting with it.");
        // Hold is given a duration and keys: A, then D, then each again with LeftShift, for 2, 2,
        // 2.5 and 2.5 s.
        yield return Hold(2f, Key.A);
        yield return Hold(2f, Key.D);
        yield return Hold(2.5f, Key.A, Key.LeftShift);
        yield return Hold(2.5f, Key.D, Key.LeftShift);

        say("SOR-22", "Reloading.");
        yield return new WaitForSecondsRealtime(1f);
        // The reload gets 6.5 s before the caption and Retract that follow.
        rig.Sor.TryReload();
        yield return new WaitForSecondsRealtime(6.5f);
        say("SOR-22", "Putting it away.");
        rig.Sor.Retract();
        yield return new WaitForSecondsRealtime(2.5f);

        say("ERRATA", "Drawing the katana, then holding it still.");
        rig.Katana.Toggle();
        yield return new WaitForSecondsRealtime(5f);
        yield return Shot("show_errata_hold");

        say("ERRATA", "Three cuts in a row.");
        yield return new WaitForSecondsRealtime(1f);
        // The cuts are spaced 0.6 s apart (0.25 s to the screenshot, then 0.35 s), plus the time
        // each Shot takes.
        for (int i = 0; i < 3; i++)
        {
            rig.Katana.TrySwing();
            yield return new WaitForSecondsRealtime(0.25f);
            yield return Shot($"show_errata_cut_{i + 1}");
            yield return new WaitForSecondsRealtime(0.35f);
        }

        yield return new WaitForSecondsRealtime(2f);
        say("ERRATA", "Walking and sprinting with it.");
        yield return Hold(2f, Key.A);
        yield return Hold(2.5f, Key.D, Key.LeftShift);

        say("ERRATA", "Lights off, to see the glow.");
        // Ship lights go off for a 4 s settle, a screenshot and two swings 1.2 s apart, and are
        // switched back on before the katana is put away.
        StartOfRound.Instance.shipRoomLights.SetShipLightsBoolean(false);
        yield return new WaitForSecondsRealtime(4f);
        yield return Shot("show_errata_dark");

        for (int i = 0; i < 2; i++)
        {
            rig.Katana.TrySwing();
            yield return new WaitForSecondsRealtime(1.2f);
        }
        StartOfRound.Instance.shipRoomLights.SetShipLightsBoolean(true);

        say("ERRATA", "Putting it away. End of the walk-through.");
        rig.Katana.Retract();
        yield return new WaitForSecondsRealtime(3f);

        // One summary note built from the rig's own counters: the rifle's Cycles and WristInfo and
        // the katana's GlowReport.
        Note("show.done", $"grad bolt worked {rig.Sor.Cycles} times, wrists {rig.Sor.WristInfo}, " +
            $"errata glow {rig.Katana.GlowReport}");

        // Only what the walk-through added is put back down.
        foreach (var row in Shop.All)
        {
            // Only item rows missing from the list taken at the start are revoked, so an item
            // owned before the walk-through stays owned.
            if (row.gives == "item" && !had.Contains(row.grants))
            {
                Cyberware.Revoke(row.grants);
            }
        }
    }

    /// <summary>
    /// Buys the scrap scanner, the Bloodpump and the amino and checks what each does,
    /// the prices and the regeneration with and without the armor; then lands, hands the
    /// scrap over against the quota and closes it, and runs the scan outside and again
    /// inside the facility beside the nearest piece.
    /// </summary>
    private IEnumerator ScrapOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);

        foreach (var row in Shop.All)
        {
            Cyberware.Revoke(row.grants);
        }

        // Helper for typing a word into the shop. Handle returning null gives "(not ours)";
        // otherwise the reply is flattened to one line as in the knife pass.
        System.Func<string, string> type = s =>
        {
            TerminalNode line = TerminalShop.Handle(terminal, s);
            return line == null ? "(not ours)"
                : line.displayText.Trim().Replace("\r", "").Replace("\n", " | ");
        };

        // The big buys first: the scrap scanner, then the Bloodpump.
        int credits0 = terminal.groupCredits;
        Note("dev.panel", type("dev"));
        Note("dev.money", type("dev money"));
        yield return new WaitForSecondsRealtime(0.5f);
        // Read 0.5 s after "dev money", so the credit change can be compared with
        // Economy.DevGrant.amount.
        Note("dev.credits", $"{credits0} -> {terminal.groupCredits} (+{Economy.DevGrant.amount} wanted)");
        Note("scrap.buy", type("zetatech"));
        Note("pump.buy", type("bloodpump"));
        // The wanted load is 11, written in the note as 3 + 8.
        Note("pump.load", $"cyberware load {Psychosis.Load} (3 + 8)");

        // The amino does nothing before it is bought, and nothing at full sanity.
        Note("amino.before_buying", rig.TryStim(rig.Amino) ? "used (wrong)" : "does nothing");
        Note("amino.buy", type("amino"));
        // At sanity 100 the stim must refuse, and the note shows that Charges did not drop.
        Psychosis.Value = 100f;
        Note("amino.at_full_sanity", rig.TryStim(rig.Amino) ? "used (wrong)"
            : $"refused, dose kept: {rig.Amino.Charges}");

        // From sanity 35 a real dose is taken. The note reports the new sanity, the doses left,
        // the recharge against the sheet value, and the hand display.
        Psychosis.Value = 35f;
        bool used = rig.TryStim(rig.Amino);
        Note("amino.use", $"{used}, sanity 35 -> {Psychosis.Value:0}, doses left {rig.Amino.Charges}, " +
            $"recharge {rig.Amino.RechargeLeft:0} s (sheet {Heals.Amino.rechargeTime}), " +
            $"bare arms showing {rig.Hands.Visible}, " +
            $"injector tint {rig.Hands.PropTint}");
        yield return new WaitForSecondsRealtime(0.45f);
        yield return Shot("amino_injecting");
        Note("amino.glow", $"screen pulse {rig.Amino.FxBlend:0.00} in " +
            $"{Heals.Amino.fxR}, {Heals.Amino.fxG}, {Heals.Amino.fxB}");
        // Sanity is set back to 35 so that a second refusal can only come from the recharge, not
        // from full sanity.
        Psychosis.Value = 35f;
        Note("amino.second_at_once", rig.TryStim(rig.Amino) ? "used (wrong)" : "refused while recharging");
        // Sanity is restored to 100, and the amino is revoked before the regeneration checks.
        Psychosis.Value = 100f;
        yield return new WaitForSecondsRealtime(2f);
        Cyberware.Revoke(Heals.Amino.id);

        Note("prices", string.Join(", ", Shop.All.Select(r => $"{r.word} {r.price}"))
            + $"; launcher recharge {Launchers.ProjectileLauncher.cooldown} s; " +
              $"mantis damage {Weapons.MantisBlades.damage}");

        // 5 seconds at 2% a second.
        player.health = 40;
        rig.Regenerated = 0;
        // This wait is scaled game time. Five seconds at 2% a second is +10, so 40 should become
        // 50; with MaxHealth 100, the HUD also shows 50.
        yield return new WaitForSeconds(5f);
        Note("pump.5s", $"health 40 -> {player.health} of the game's 100 (+10 wanted at 2% a second); " +
            $"shown on the HUD as {Mathf.RoundToInt(player.health * Cyberware.MaxHealth / 100f)} / {Cyberware.MaxHealth}");

        // Held with the armor: the larger maximum, and the same 2% a second of it.
        Cyberware.Grant(Upgrades.SubdermalArmor.id);
        // With the armor, MaxHealth grows, but the game's health should still rise by 10. For
        // example, at MaxHealth 150, 50 would show as 75 / 150.
        player.health = 40;
        yield return new WaitForSeconds(5f);
        Note("pump.5s_with_armor", $"health 40 -> {player.health} of the game's 100; shown as " +
            $"{Mathf.RoundToInt(player.health * Cyberware.MaxHealth / 100f)} / {Cyberware.MaxHealth}" +
            " (the same 2% a second of the larger maximum)");

        // At 100, two more seconds should leave health unchanged.
        player.health = 100;
        yield return new WaitForSeconds(2f);
        Note("pump.full", $"stays at {player.health} when full");
        Cyberware.Revoke(Upgrades.SubdermalArmor.id);

        // The quota's close: the scrap aboard is handed over against the quota, and the
        // quota then moves on.
        FindObjectOfType<StartMatchLever>().StartGame();
        // Polls once a real second. Waited is bumped before the test, so on the 91st failed poll
        // it logs FAIL and ends the pass before the final revoke.
        float waited = 0f;
        while (!StartOfRound.Instance.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 90f) { Note("FAIL landing", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(4f);

        StartOfRound.Instance.allowLocalPlayerDeath = false;

        // Scrap with a positive value that is not in the ship room; the value checks and the quota
        // fill below use this list.
        System.Collections.Generic.List<GrabbableObject> pieces = FindObjectsOfType<GrabbableObject>()
            .Where(x => x.itemProperties != null && x.itemProperties.isScrap
                && !x.isInShipRoom && x.scrapValue > 0).ToList();
        // Each piece's value is divided by the middle of its min–max range times the round
        // multiplier, floored at 1. For example, min 40, max 80 and multiplier 1 give 60, so a
        // value of 90 counts as 1.5. An empty list gives 0.
        float meanMult = pieces.Count > 0
            ? pieces.Average(x => x.scrapValue / Mathf.Max(1f,
                (x.itemProperties.minValue + x.itemProperties.maxValue) * 0.5f
                    * RoundManager.Instance.scrapValueMultiplier))
            : 0f;
        // Counts pieces worth more than maxValue times the round multiplier.
        int aboveTop = pieces.Count(x => x.scrapValue
            > x.itemProperties.maxValue * RoundManager.Instance.scrapValueMultiplier);
        Note("salvage.values", $"{Salvage.Raised} pieces raised, {Salvage.Kept} left alone; " +
            $"on average {meanMult:0.00} times the middle of the game's own range" +
            $" (sheet x{Scrap.Facility.valueMultiplier}), {aboveTop} of {pieces.Count} above" +
            $" the game's own top value; total on the moon E$ {pieces.Sum(x => x.scrapValue)}");

        TimeOfDay day = TimeOfDay.Instance;
        int credits0b = terminal.groupCredits;

        // An empty ship: nothing to pay in.
        Note("salvage.empty_ship", $"{Salvage.TryHandover()} handed over ({Salvage.LastHandover})");

        // A full ship: pieces aboard until the quota is covered.
        int carried = 0, n = 0;
        // The quota is checked before adding, so the last piece can overshoot. For quota 130 and
        // values 60, 50, 40, the total goes 60, 110, 150, with n 3. If the list runs out first,
        // carried stays below the quota.
        foreach (GrabbableObject x in pieces)
        {
            if (carried >= day.profitQuota)
            {
                break;
            }
            x.isInShipRoom = true;
            carried += x.scrapValue;
            n++;
        }
        // The handover runs once the chosen pieces are flagged isInShipRoom, and the level is
        // recounted after a second.
        int handed = Salvage.TryHandover();
        yield return new WaitForSecondsRealtime(1f);

        Note("salvage.full_ship", $"{n} pieces worth E$ {carried} aboard against a quota of" +
            $" {day.profitQuota}: handed over {handed} ({Salvage.LastHandover}); pieces" +
            $" still in the level {FindObjectsOfType<GrabbableObject>().Count(x => x.itemProperties != null && x.itemProperties.isScrap)} of {pieces.Count}");

        // Closed by hand instead of by the day, through the game's own SetNewProfitQuota.
        int quotaWas = day.profitQuota;
        // The game's own quota step is called directly; the note compares credits before and after
        // it.
        day.SetNewProfitQuota();
        yield return new WaitForSecondsRealtime(2f);
        Note("salvage.quota_closed", $"quota {quotaWas} -> new quota {day.profitQuota}, " +
            $"credits {credits0b} -> {terminal.groupCredits} (the quota's {quotaWas} plus the" +
            $" game's overtime bonus)");
        yield return new WaitForSecondsRealtime(5f);
        yield return Shot("salvage_notice");

        // Outdoor scrap and hazard totals, read before the scan, so the note can say how many of
        // each were highlighted.
        int scrap = FindObjectsOfType<GrabbableObject>().Count(x =>
            x.itemProperties != null && x.itemProperties.isScrap && !x.isInShipRoom);
        int mines = FindObjectsOfType<Landmine>().Length, turrets = FindObjectsOfType<Turret>().Length;

        // Looking toward the main entrance, so the shots show what the scan lights up.
        Transform cam = player.gameplayCamera.transform;
        // The camera aims 2 m above the main entrance position.
        Vector3 door = RoundManager.FindMainEntrancePosition(true, true);
        cam.rotation = Quaternion.LookRotation(door + Vector3.up * 2f - cam.position);

        yield return Shot("scrap_before");

        // TryStart's result is noted along with the highlight and hazard counts read right after
        // it.
        bool started = rig.ScrapScan.TryStart();
        Note("scrap.scan", $"started {started}, scrap highlighted {rig.ScrapScan.Highlighted} of {scrap} on the moon," +
            $" mines and turrets {rig.ScrapScan.Hazards} of {mines + turrets}" +
            $" ({mines} mines, {turrets} turrets), range {ChromeCompany.Sheets.Optics.ScrapScanner.range}" +
            $" m, drawn {rig.ScrapScan.MaterialInfo}");
        yield return new WaitForSeconds(1.2f);
        yield return Shot("scrap_scanning");

        // Waits the sheet's scan duration in scaled time, then reads Active, counts transforms
        // named "ChromeCompany_Scan", and reads the recharge left.
        yield return new WaitForSeconds(ChromeCompany.Sheets.Optics.ScrapScanner.duration);
        Note("scrap.after", $"still scanning {rig.ScrapScan.Active}," +
            $" copies left {FindObjectsOfType<Transform>().Count(x => x.name == "ChromeCompany_Scan")}," +
            $" recharge {rig.ScrapScan.CooldownLeft:0} s (sheet {ChromeCompany.Sheets.Optics.ScrapScanner.cooldown})");

        // Inside the facility beside the lowest piece, turned toward it so the screenshot
        // shows the highlight on it.
        GrabbableObject lowest = FindObjectsOfType<GrabbableObject>()
            .Where(x => x.itemProperties != null && x.itemProperties.isScrap && !x.isInShipRoom)
            .OrderBy(x => x.transform.position.y).FirstOrDefault();
        // The piece picked is the one with the lowest y, not the closest. The spot is 6 m along
        // world forward from it, snapped to the navmesh within 8 m when a sample is found,
        // otherwise used as is.
        if (lowest != null)
        {
            Vector3 spot = lowest.transform.position + Vector3.forward * 6f;
            if (NavMesh.SamplePosition(spot, out NavMeshHit hit, 8f, -1))
            {
                spot = hit.position;
            }
            player.TeleportPlayer(spot, false, 0f, false, true);
            // The player is marked as inside the facility right after the teleport.
            player.isInsideFactory = true;
            yield return new WaitForSecondsRealtime(1.5f);
            // A new OpticsScan for the player replaces the one used outside, so this scan starts
            // on a fresh instance rather than the recharging one.
            rig.ScrapScan = new OpticsScan(player, ChromeCompany.Sheets.Optics.ScrapScanner);
            yield return null;
            cam.rotation = Quaternion.LookRotation(lowest.transform.position - cam.position);
            rig.ScrapScan.TryStart();
            yield return new WaitForSeconds(1.2f);
            // The camera is aimed at the piece again after the 1.2 s wait and before the
            // end-of-frame wait, so the note's distance and the screenshot use that view.
            cam.rotation = Quaternion.LookRotation(lowest.transform.position - cam.position);
            yield return new WaitForEndOfFrame();
            Note("scrap.inside", $"scrap highlighted {rig.ScrapScan.Highlighted}, hazards {rig.ScrapScan.Hazards};" +
                $" nearest piece {lowest.itemProperties.itemName}" +
                $" {Vector3.Distance(cam.position, lowest.transform.position):0.0} m away;" +
                $" screen tint {rig.ScrapScan.Blend:0.0}");
            yield return Shot("scrap_inside");
        }

        // Every row's grant is revoked, including anything owned when the pass began.
        foreach (ChromeCompany.Sheets.ShopRow row in ChromeCompany.Sheets.Shop.All)
        {
            Cyberware.Revoke(row.grants);
        }
    }
}
