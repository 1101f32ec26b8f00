using System;
using System.Collections;
using System.IO;
using System.Linq;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;

namespace ChromeCompany;

// Runs the mod inside the game by itself and writes what it saw to
// autotest\results.txt beside the mod's data folder, together with screenshots.
// It presses the same buttons a player would, on the running game and with
// a local save of its own.
internal partial class AutoTest : MonoBehaviour
{
    // Throwaway save for the run, so nothing of the real one is touched.
    const string TestSave = "ChromeCompanyTestSave";
    string dir;
    float worst;

    void Start()
    {
        DevLock.Open = true;
        dir = Path.Combine(Path.GetDirectoryName(Content.DataDir), "autotest");
        // Each role gets its own subfolder, so instances run side by side don't delete or
        // overwrite each other's files.
        if (Role.Length > 0) dir = Path.Combine(dir, Role);
        Directory.CreateDirectory(dir);
        // Set before the coroutine starts so real keyboard and mouse input can't mix with the
        // synthesised presses.
        Rig.IgnoreInput = true;      // the buttons here are synthesised
        // Old screenshots and results are cleared so nothing from an earlier run is read as this
        // run's outcome.
        foreach (var f in Directory.GetFiles(dir)) File.Delete(f);
        StartCoroutine(Guarded());
    }

    /// <summary>
    /// C# forbids a yield inside a try that has a catch, so the steps of Run, and of the parts it
    /// yields, are pulled by hand here. An exception is then logged as a FAIL line, and the results
    /// are still written and the game still quits instead of hanging.
    /// </summary>
    IEnumerator Guarded()
    {
        var steps = new System.Collections.Generic.Stack<IEnumerator>();
        steps.Push(Run());
        while (steps.Count > 0)
        {
            object current;
            try
            {
                if (!steps.Peek().MoveNext()) { steps.Pop(); continue; }
                current = steps.Peek().Current;
            }
            catch (Exception x)
            {
                Note("FAIL exception", x.ToString());
                break;
            }
            // A part yielded by Run is stepped here too, so its exceptions are caught as well.
            if (current is IEnumerator part) { steps.Push(part); continue; }
            yield return current;
        }
        // Put the game's time back to normal before the file is written.
        Time.timeScale = 1f;
        // Written once more after the loop, so the file is complete even when Run ended without a
        // final Note.
        File.WriteAllText(Path.Combine(dir, "results.txt"), results.ToString());
        // The real-time wait gives the file and the log a moment before Quit. A scaled wait would
        // also work now that timeScale is back to 1.
        yield return new WaitForSecondsRealtime(1f);
        Application.Quit();
    }

    /// <summary>
    /// Each line rewrites the whole file, so a crash or a hard quit part-way still leaves every
    /// line noted so far.
    /// </summary>
    void Note(string name, object value)
    {
        // Timestamps only when a Role is set, so the per-role files of several instances can be
        // lined up against each other.
        var line = (Role.Length > 0 ? System.DateTime.Now.ToString("HH:mm:ss.f") + "  " : "") + name + " = " + value;
        results.AppendLine(line);
        Plugin.Log.LogInfo("[autotest] " + line);
        File.WriteAllText(Path.Combine(dir, "results.txt"), results.ToString());
    }

    IEnumerator OpticsOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;   // the buttons in this file are synthesised
        var term = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && term != null) term.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2);

        // nothing is bought yet: both do nothing
        Note("optics.before_buying", (rig.Scan.TryStart() ? "scanned (wrong)" : "scan does nothing") + ", " + (rig.EyeLight.Toggle() ? "torch lit (wrong)" : "torch does nothing"));

        // Start the round and wait for the ship to land
        FindObjectOfType<StartMatchLever>().StartGame();
        // Checked once a second. After 90 seconds without landing the run gives up with a FAIL
        // line and doesn't hang.
        for (var waited = 0f; !StartOfRound.Instance.shipHasLanded; )
        {
            yield return new WaitForSecondsRealtime(1);
            if (++waited > 90) { Note("FAIL landing", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(3);
        // Keeps the player alive for the rest of the run, so a monster or a test hit can't end it
        // early.
        StartOfRound.Instance.allowLocalPlayerDeath = false;

        Cyberware.Grant(Sheets.Optics.KiroshiOptics.id);
        Cyberware.Grant(Sheets.Optics.EyeLight.id);
        var cam = player.gameplayCamera.transform;

        // A monster on the far side of a wall, somewhere on the level the
        // run is on now.
        var type = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<CrawlerAI>() != null);
        NavMeshHit inHall = default;
        var placed = false;
        // 24 headings at 15 degrees each cover the full circle. Each heading tries 10, 14 and 18 m
        // out, and the first hit wins.
        for (int a = 0; a < 24 && !placed; a++)
        {
            var heading = Quaternion.Euler(0, a * 15, 0) * Vector3.forward;
            foreach (var d in new[] { 10f, 14f, 18f })
            {
                // Only spots within 4 m of a point on the navmesh count, so the monster can stand
                // there.
                if (!NavMesh.SamplePosition(cam.position + heading * d, out var hit, 4, NavMesh.AllAreas)) continue;
                // A spot counts only if the line from the camera to about chest height is blocked,
                // so the monster is always out of direct sight.
                if (!Physics.Linecast(cam.position, hit.position + Vector3.up * 0.6f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)) continue;
                inHall = hit; placed = true; break;
            }
        }
        if (type == null || !placed) { Note("FAIL optics", "could not place a monster behind a wall"); yield break; }
        RoundManager.Instance.SpawnEnemyGameObject(inHall.position, 0, -1, type);
        yield return new WaitForSecondsRealtime(1.5f);
        var enemy = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is CrawlerAI);
        if (enemy != null)
        {
            // A speed of zero keeps the monster where it was placed, still behind the wall, for
            // the screenshots and the scan.
            enemy.agent.speed = 0;
            cam.rotation = Quaternion.LookRotation(enemy.transform.position + Vector3.up * 0.6f - cam.position);
        }
        // Checked again on the spawned monster itself, because the spawn can land somewhere other
        // than the sampled point.
        var wall = enemy != null && Physics.Linecast(cam.position, enemy.transform.position + Vector3.up * 0.6f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);

        // without the sheet
        yield return new WaitForEndOfFrame();
        yield return Shot("optics_before");

        // take the scan
        var went = rig.Scan.TryStart();
        Note("optics.scan", "started " + went + ", monsters highlighted " + rig.Scan.Highlighted + " of " + RoundManager.Instance.SpawnedEnemies.Count(x => x != null && !x.isEnemyDead)
            + " alive, drawn " + rig.Scan.MaterialInfo + "; test monster " + (enemy != null ? Vector3.Distance(enemy.transform.position, cam.position).ToString("0.0") + " m away, something solid in between: " + wall : "missing"));

        // This is scaled time, unlike the real-time waits elsewhere, so it follows the game clock
        // that the scan runs on.
        yield return new WaitForSeconds(1);
        // look at the monster, so the eyes can get there
        if (enemy != null) cam.rotation = Quaternion.LookRotation(enemy.transform.position + Vector3.up * 0.6f - cam.position);
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        Note("optics.screen_wash", "blend " + rig.Scan.Blend.ToString("0.00") + ", strength " + Sheets.Optics.KiroshiOptics.screenAlpha);
        yield return Shot("optics_scanning");

        // and trying again while it is running
        Note("optics.second_scan_at_once", rig.Scan.TryStart() ? "allowed (wrong)" : "refused");

        // Waits the sheet's full duration so the scan should have ended and cleaned up. Any
        // "ChromeCompany_Scan" objects still counted after this are leftovers.
        yield return new WaitForSeconds(Sheets.Optics.KiroshiOptics.duration);
        Note("optics.after", "still scanning " + rig.Scan.Active + ", copies left in the level "
            + FindObjectsOfType<Transform>().Count(x => x.name == "ChromeCompany_Scan")
            + ", cooldown " + rig.Scan.CooldownLeft.ToString("0") + " s (sheet " + Sheets.Optics.KiroshiOptics.cooldown + ")");
        yield return Shot("optics_after");

        // the torch
        Note("optics.torch_on", rig.EyeLight.Toggle() + ", " + rig.EyeLight.Info);
        // what the torch copied, next to the helmet light it used to copy
        var bulb = player.allHelmetLights != null && player.allHelmetLights.Length > 0 ? player.allHelmetLights[0].GetComponent<UnityEngine.Rendering.HighDefinition.HDAdditionalLightData>() : null;
        Note("optics.headlamp_copies", rig.EyeLight.Copied + "; before this change it copied the helmet light, intensity " + (bulb != null ? bulb.intensity.ToString("0") + " " + bulb.lightUnit : "?"));
        yield return new WaitForSecondsRealtime(0.6f);
        yield return Shot("optics_torch_on");
        Note("optics.torch_off", rig.EyeLight.Toggle() + ", " + rig.EyeLight.Info);
        yield return new WaitForSecondsRealtime(0.4f);
        yield return Shot("optics_torch_off");
    }

    // Buying and selling at the terminal, armor, the quota payout and the holsters.
    IEnumerator RemoveOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;   // the buttons in this file are synthesised
        var term = FindObjectOfType<Terminal>();
        yield return new WaitForSecondsRealtime(2);

        // Nothing held, nothing worn: one failure then says one thing.
        var credits = term.groupCredits;
        // Remembers which shop items the player owned, so they can be put back at the end.
        var had = Sheets.Shop.All.Where(r => r.gives == "item" && Cyberware.Has(r.grants)).Select(r => r.grants).ToList();
        foreach (var r in Sheets.Shop.All) Cyberware.Revoke(r.grants);
        // A fixed 1000 credits makes the numbers below predictable, whatever the save holds.
        term.groupCredits = 1000;

        // A null reply means the shop didn't take the command. The reply is flattened to one line
        // so the result stays one line.
        string Do(string s) { var n = TerminalShop.Handle(term, s); return n == null ? "(not ours)" : n.displayText.Trim().Replace("\n", " | "); }

        Note("skins", Skins.Report);
        Note("remove.not_installed", Do("remove mantis"));
        // 1000 - 150 - 220 - 350 leaves 280 credits.
        Do("mantis"); Do("sandevistan"); Do("launcher");     // 150 + 220 + 350
        Note("remove.after_buying_3", "credits " + term.groupCredits + " (1000 - 150 - 220 - 350 = 280), load " + Psychosis.Load);

        // the blades are drawn before they are sold
        rig.Blades.Toggle();
        yield return new WaitForSecondsRealtime(1.5f);
        // The expected 355 is 280 plus 75, half the mantis price of 150.
        Note("remove.mantis", Do("remove mantis") + "  // owned " + Cyberware.Has("mantis_blades") + ", blades still out " + rig.Blades.Deployed + ", credits " + term.groupCredits + " (355)");
        // The expected 465 is 355 plus 110, half the sandevistan price of 220.
        Note("remove.sandevistan", Do("uninstall sandevistan") + "  // credits " + term.groupCredits + " (465), load " + Psychosis.Load);

        // armor: the same hit without it and with it
        var hp0 = player.health;
        player.DamagePlayer(60, false, true, CauseOfDeath.Unknown, 0, false, default);
        var lostBare = hp0 - player.health;
        // Health is reset after each hit, so both hits start from hp0 and can be compared.
        player.health = hp0;
        Note("armor.buy", Do("armor") + "  // max health " + Cyberware.MaxHealth + ", load " + Psychosis.Load);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Shot("armor_icon");
        player.DamagePlayer(60, false, true, CauseOfDeath.Unknown, 0, false, default);
        Note("armor.hit_60", "took " + (hp0 - player.health) + " of the game's 100 with armor, " + lostBare + " without (expected 20 and 30)");
        player.health = hp0;
        Note("armor.remove", Do("remove armor") + "  // max health " + Cyberware.MaxHealth);

        // the quota: meet it, see what is paid, then put everything back
        var day = TimeOfDay.Instance;
        // Every quota field the payout touches is saved here and restored below, so the save's
        // quota and deadline stay as they were.
        var quota = day.profitQuota;
        var done = day.quotaFulfilled;
        var times = day.timesFulfilledQuota;
        var before = term.groupCredits;
        var until = day.timeUntilDeadline;
        // Filling the quota exactly lets SetNewProfitQuota pay out as if the quota had been met.
        day.quotaFulfilled = quota;
        day.SetNewProfitQuota();
        yield return new WaitForSecondsRealtime(1);
        Note("quota.payout", "quota was " + quota + ", paid " + Bounty.LastQuotaPayout + ", credits " + before + " -> " + term.groupCredits + " (the rest is the game's overtime bonus), new quota " + day.profitQuota);
        day.profitQuota = quota;
        day.quotaFulfilled = done;
        day.timesFulfilledQuota = times;
        day.timeUntilDeadline = until;
        // Refreshes the game's shown quota and deadline after the fields are set back by hand.
        day.UpdateProfitQuotaCurrentTime();

        // holsters: what the weapons take up, and how fast an overloaded player walks
        foreach (var r in Sheets.Shop.All) Cyberware.Revoke(r.grants);
        term.groupCredits = 2000;
        Note("holsters.none", Carry.Used + " / " + Carry.Max + ", speed x" + Carry.MoveSpeed);
        Do("bat"); Do("unity");
        Note("holsters.two", Carry.Used + " / " + Carry.Max + ", over " + Carry.Over + ", speed x" + Carry.MoveSpeed);
        Note("holsters.third_weapon", Do("saratoga").Replace("\r", ""));
        Note("holsters.three", Carry.Used + " / " + Carry.Max + ", over " + Carry.Over + ", speed x" + Carry.MoveSpeed);
        // The blades are bought on top to show they add nothing to the carry count.
        Do("mantis");
        Note("holsters.blades_take_none", Carry.Used + " / " + Carry.Max);

        var from = player.transform.position;
        // Walks forward while overloaded. The return leg below walks backward, so the player ends
        // up near the start.
        yield return Hold(2f, new[] { Key.W });
        var overloaded = Vector3.Distance(from, player.transform.position);
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Shot("holsters_over");
        Note("holsters.buy_system", Do("holster").Replace("\r", ""));
        yield return new WaitForSecondsRealtime(0.5f);
        yield return Shot("holsters_militech");
        Note("holsters.with_system", Carry.Used + " / " + Carry.Max + ", over " + Carry.Over + ", cyberware load " + Psychosis.Load);
        from = player.transform.position;
        yield return Hold(2f, new[] { Key.S });
        var roomy = Vector3.Distance(from, player.transform.position);
        Note("holsters.walked_2s", overloaded.ToString("0.00") + " m overloaded, " + roomy.ToString("0.00") + " m with room (sheet speed x" + Sheets.Holsters.Belt.overSpeed + ")");

        foreach (var r in Sheets.Shop.All) Cyberware.Revoke(r.grants);
        Note("remove.ammo", Do("remove ammo"));
        // a word the shop does not know
        Note("remove.unknown", Do("remove banana"));
        Note("remove.listing", Do("ripperdoc").Replace("\r", ""));

        // gun shop: its listing, its other names, and buying and selling from it
        Note("gunshop.listing", Do("budget arms").Replace("\r", ""));
        Note("gunshop.by_other_words", (Do("gunshop").StartsWith("BUDGET ARMS") ? "gunshop ok" : "gunshop WRONG") + ", " + (Do("guns").StartsWith("BUDGET ARMS") ? "guns ok" : "guns WRONG") + ", " + (Do("budget").StartsWith("BUDGET ARMS") ? "budget ok" : "budget WRONG"));
        Note("gunshop.buy_bat", Do("bat").Replace("\r", ""));
        Note("gunshop.sell_bat", Do("remove bat").Replace("\r", ""));

        // put back what the player had, and lose nothing of the money
        foreach (var r in Sheets.Shop.All) if (r.gives == "item") { if (had.Contains(r.grants)) Cyberware.Grant(r.grants); else Cyberware.Revoke(r.grants); }
        term.groupCredits = credits;
        // The server RPC pushes the restored balance to everyone, not just this client's terminal.
        term.SyncGroupCreditsServerRpc(term.groupCredits, term.numberOfItemsInDropship);

    }

    // The launcher on its own, with six seconds to watch it.
    IEnumerator LauncherOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;   // the buttons in this file are synthesised
        var term = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && term != null) term.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2);

        StartOfRound.Instance.allowLocalPlayerDeath = false;
        // Remembers ownership so the launcher is taken away again only if this test granted it.
        var had = Cyberware.Has(Sheets.Launchers.ProjectileLauncher.id);
        Cyberware.Grant(Sheets.Launchers.ProjectileLauncher.id);

        // Firing the way the player does
        Note("launcher.fire", rig.TryLauncher(false) ?? "fired");

        // Six seconds, with screenshots and a log of what the launcher was
        // doing: when its mesh was seen and when not.
        var t0 = Time.unscaledTime;
        float goneAt = -1;
        int shown = 0, hidden = 0;
        var was = false;
        var states = "";
        var last = "";
        var nextShot = 0f;
        var shots = 0;
        // Polls once per rendered frame for 6 real seconds, counting every change of visibility
        // and state.
        while (Time.unscaledTime - t0 < 6)
        {
            yield return new WaitForEndOfFrame();
            var t = Time.unscaledTime - t0;
            var see = rig.Launcher.Visible;
            if (see && !was) shown++;
            if (!see && was) { hidden++; goneAt = t; }
            was = see;
            var s = rig.Launcher.StateName;
            if (s != last) { states += (states.Length > 0 ? " -> " : "") + t.ToString("0.00") + "s " + s; last = s; }
            // At most 8 shots, at least 0.35 s apart, and only while the mesh is seen. Shots that
            // wait don't stall the timing, which uses unscaled time.
            if (see && t >= nextShot && shots < 8)
            {
                nextShot = t + 0.35f;
                // The name carries the time in hundredths, so t = 1.234 s gives "123".
                yield return Shot("launcher_" + shots++.ToString("00") + "_" + (t * 100).ToString("000"));
            }
        }
        Note("launcher.arm", "came into view " + shown + " time(s), left " + hidden + " time(s), gone at " + goneAt.ToString("0.00") + " s; rockets " + Rocket.Launched);
        Note("launcher.states", states);

        if (!had) Cyberware.Revoke(Sheets.Launchers.ProjectileLauncher.id);
    }

    // The pistol and the bat on their own: drawn, fired or swung, reloaded,
    // and swapped for the blades.
    IEnumerator NewGunsOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;   // the buttons in this file are synthesised
        var term = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && term != null) term.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2);

        // Remembers prior ownership so only what this test granted is revoked at the end.
        var hadUnity = Cyberware.Has(Sheets.Guns.Unity.id);
        var hadBat = Cyberware.Has(Sheets.Weapons.BaseballBat.id);
        Cyberware.Grant(Sheets.Guns.Unity.id);
        Cyberware.Grant(Sheets.Weapons.BaseballBat.id);

        Note("unity.view_model", rig.Unity.HasViewModel);
        rig.Unity.Toggle();
        yield return new WaitForSecondsRealtime(1.5f);
        Note("unity.deployed", rig.Unity.Deployed + " (" + rig.Unity.StateName + "), meshes " + rig.Unity.MeshesDrawn + ", magazine " + rig.Unity.Magazine + " / reserve " + rig.Unity.Reserve);
        yield return Shot("unity_idle");

        var mag = rig.Unity.Magazine;
        // Only the first of the three shots gets a screenshot, taken right after the frame with
        // the muzzle flash.
        for (int i = 0; i < 3; i++) { rig.Unity.TryFire(); yield return new WaitForEndOfFrame(); if (i == 0) yield return Shot("unity_fire"); yield return new WaitForSecondsRealtime(0.3f); }
        Note("unity.fired_3", "magazine " + mag + " -> " + rig.Unity.Magazine + ", shots " + rig.Unity.ShotsFired + ", " + rig.Unity.FlashInfo + ", damage " + Sheets.Guns.Unity.damage);

        Note("unity.reload_started", rig.Unity.TryReload() + " (" + rig.Unity.StateName + ")");
        yield return new WaitForSecondsRealtime(1);
        yield return Shot("unity_reload");
        // Together with the 1 s before, 3.5 s is left for the reload to finish before the magazine
        // is read.
        yield return new WaitForSecondsRealtime(2.5f);
        Note("unity.after_reload", "magazine " + rig.Unity.Magazine + ", reserve " + rig.Unity.Reserve + " (" + rig.Unity.StateName + ")");

        Note("bat.view_model", rig.Bat.HasViewModel);
        rig.Bat.Toggle();
        yield return new WaitForSecondsRealtime(1.5f);
        Note("bat.deployed", rig.Bat.Deployed + " (" + rig.Bat.StateName + "), meshes " + rig.Bat.MeshesDrawn + ", pistol away " + !rig.Unity.Deployed + ", damage " + Sheets.Weapons.BaseballBat.damage + " (blades " + Sheets.Weapons.MantisBlades.damage + ")");
        yield return Shot("bat_idle");

        for (int i = 0; i < 3; i++)
        {
            Note("bat.swing_" + (i + 1), rig.Bat.TrySwing() + " (" + rig.Bat.StateName + ")");
            yield return new WaitForSecondsRealtime(0.12f);
            yield return Shot("bat_swing_" + (i + 1));
            yield return new WaitForSecondsRealtime(1.0f);
        }

        // and swapping with the blades
        rig.Blades.Toggle();
        yield return new WaitForSecondsRealtime(0.3f);
        Note("bat.swapped", "bat away " + !rig.Bat.Deployed + " when another weapon is drawn (blades owned " + Cyberware.Has(Sheets.Weapons.MantisBlades.id) + ")");
        // Both are put away before their ownership is restored, so no weapon is left out.
        rig.Bat.Retract(); rig.Blades.Retract();

        if (!hadUnity) Cyberware.Revoke(Sheets.Guns.Unity.id);
        if (!hadBat) Cyberware.Revoke(Sheets.Weapons.BaseballBat.id);

    }
}
