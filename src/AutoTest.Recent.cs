/*
 * A coroutine drives a scripted in-game check and records each finding as a labelled line through
 * Note, taking screenshots through Shot. It first buys and sells weapons through the terminal to
 * test slot rules, then starts the round, waits for landing and moves the player about 25 m from
 * the ship. From there it draws and fires the crusher, compares bounty payouts for a hoarding bug
 * dying alone against one killed by the player, and watches surface drifters warn and fight. It
 * ends by placing an indoor scav group opposite a Coil-head and then a Jester. Most stages read
 * counters first and report the difference afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using GameNetcodeStuff;
using ChromeCompany.Sheets;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
    /// <summary>
    /// Runs as a coroutine, so it only advances when started with StartCoroutine; every yield below
    /// is a real-time or one-frame pause.
    /// </summary>
    private IEnumerator RecentOnly(Rig rig, PlayerControllerB player)
    {
        // Static flag set once at the start; this method never clears it.
        Rig.IgnoreInput = true;

        Terminal terminal = FindObjectOfType<Terminal>();
        // Leaves the terminal menu first; the 2 s real-time wait then lets the quit settle before
        // shop calls.
        if (player.inTerminalMenu && terminal != null)
            terminal.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2f);

        // Revoking every shop row's grants empties the slots, so "slots.empty" and the purchase
        // sequence start from a known state.
        foreach (ShopRow row in Shop.All)
            Cyberware.Revoke(row.grants);
        // A fixed balance keeps purchases from failing for lack of credits, so a zero charge below
        // reflects slot rules rather than money.
        terminal.groupCredits = 5000;

        // Feeds a word to TerminalShop.Handle as if typed and flattens the reply into one line:
        // carriage returns are dropped, newlines become " | ", and a null node reads "(nothing)".
        Func<string, string> say = word =>
        {
            TerminalNode n = TerminalShop.Handle(terminal, word);
            return n == null ? "(nothing)"
                : n.displayText.Trim().Replace("\r", "").Replace("\n", " | ");
        };
        // Cuts replies to 150 characters: a 200-character reply keeps its first 150.
        Func<string, string> oneLine = s => s.Length > 150 ? s.Substring(0, 150) : s;

        // Weapon slots at the terminal.
        Note("slots.empty", WeaponSlots.Describe);
        // Order matters: crusher and then malorian fill the gun slots, so the third gun, sor22,
        // should be turned away.
        Note("slots.buy_crusher", oneLine(say("crusher")) + " || " + WeaponSlots.Describe);
        Note("slots.buy_malorian", oneLine(say("malorian")) + " || " + WeaponSlots.Describe);
        // The charge is the balance before minus the balance after. For example, 4200 before and
        // 4200 after gives 0, the wanted result.
        int creditsBeforeThird = terminal.groupCredits;
        Note("slots.buy_third_gun", oneLine(say("sor22")) + " || charged "
            + (creditsBeforeThird - terminal.groupCredits) + " (0 wanted) || " + WeaponSlots.Describe);
        Note("slots.buy_bat", oneLine(say("bat")) + " || " + WeaponSlots.Describe);
        // Same check for melee: bat takes the melee slot, so errata should cost nothing.
        int creditsBeforeMelee = terminal.groupCredits;
        Note("slots.buy_second_melee", oneLine(say("errata")) + " || charged "
            + (creditsBeforeMelee - terminal.groupCredits) + " (0 wanted)");
        // Reports the key assigned to each weapon id, including sor22, alongside holster use.
        Note("slots.keys", "crusher on " + WeaponSlots.KeyFor(Guns.Crusher.id).ToString()
            + ", malorian on " + WeaponSlots.KeyFor(Guns.Malorian.id).ToString()
            + ", bat on " + WeaponSlots.KeyFor(Weapons.BaseballBat.id).ToString()
            + ", sor22 on " + WeaponSlots.KeyFor(Guns.Sor22.id).ToString()
            + "; holsters " + Carry.Used + " / " + Carry.Max);
        // Selling the crusher must not shift the malorian out of the second gun slot.
        Note("slots.sell_first", oneLine(say("remove crusher")) + " || " + WeaponSlots.Describe
            + " (malorian should stay in gun 2)");
        Note("slots.rebuy", oneLine(say("crusher")) + " || " + WeaponSlots.Describe);

        // Land on a clear day.
        StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
        FindObjectOfType<StartMatchLever>().StartGame();
        // Polls once per real second. Past 120 s it notes a failure and yield break ends the
        // coroutine, skipping every later stage.
        float waited = 0f;
        while (!StartOfRound.Instance.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            waited += 1f;
            if (waited > 120f)
            {
                Note("FAIL landing", "never landed");
                yield break;
            }
        }
        yield return new WaitForSecondsRealtime(5f);
        // Local death is disabled for every remaining stage.
        StartOfRound.Instance.allowLocalPlayerDeath = false;

        RoundManager round = RoundManager.Instance;
        Note("recent.plans", "hunters: " + rig.Bosses.Plan + " || scavs: " + SpaceScav.Plan
            + " || drifters: " + SpaceScav.OutsidePlan + " || days to deadline "
            + TimeOfDay.Instance.daysUntilDeadline.ToString());

        // Stand about 25 m from the ship.
        GameObject[] outsideNodes = round.outsideAINodes.Where(x => x != null).ToArray();
        // The player's position right after landing serves as the ship reference for later
        // distances.
        Vector3 ship = player.transform.position;
        // Picks the outside node whose distance from the ship is nearest 25 m. Nodes at 18 m and
        // 31 m score 7 and 6, so the 31 m node wins.
        Vector3 stand = outsideNodes
            .OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 25f))
            .First().transform.position;
        // Snaps to the navmesh within 6 m of a point 2 m above the node; otherwise the raw node
        // position is kept.
        if (NavMesh.SamplePosition(stand + Vector3.up * 2f, out NavMeshHit standHit, 6f, -1))
            stand = standHit.position;
        player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);
        yield return new WaitForSecondsRealtime(1f);

        // The crusher: drawing, firing, sprinting.
        Gun gun = rig.Crusher;
        // Baseline so the note counts only sounds played by drawing.
        int sounds0 = gun.SoundsPlayed;
        gun.Toggle();
        // One frame lets LastSound reflect the Toggle before it is read.
        yield return null;
        string drawSound = gun.LastSound;
        yield return new WaitForSecondsRealtime(2f);
        Note("crusher.drawn", gun.Deployed.ToString() + " (" + gun.StateName + "), meshes " + gun.MeshesDrawn
            + ", magazine " + gun.Magazine + "/" + gun.Reserve + "; sound on drawing: " + drawSound
            + " (" + (gun.SoundsPlayed - sounds0) + " played)");
        yield return Shot("recent_crusher_hud");

        // Fires once, then waits a frame before reading the echo, tremble, tracers and flash.
        gun.TryFire();
        yield return null;
        Note("crusher.shot", "echo " + gun.LastShotEcho + " (outdoors wanted), tremble "
            + Psychosis.GunShake.ToString("0.00") + ", tracers " + gun.Tracers.ToString() + " (7 pellets), "
            + gun.FlashInfo);
        yield return Shot("recent_crusher_fire");
        yield return new WaitForSecondsRealtime(1f);

        // Forcing the sprint gait for 0.8 s should lower the left arm; clearing it to null and
        // waiting again should raise it back to 0.
        gun.TestGait = "sprint";
        yield return new WaitForSecondsRealtime(0.8f);
        Note("crusher.sprint_arm", "left arm lowered " + gun.ArmDownNow.ToString("0.00") + " (1 = fully down)");
        yield return Shot("recent_crusher_sprint");
        gun.TestGait = null;
        yield return new WaitForSecondsRealtime(0.8f);
        Note("crusher.after_sprint", "left arm lowered " + gun.ArmDownNow.ToString("0.00") + " (0 wanted)");
        gun.Retract();
        yield return new WaitForSecondsRealtime(1.2f);

        // Bounty: a hoarding bug dying on its own pays nothing, one killed by the player does.
        EnemyType bugType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x =>
            x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<HoarderBugAI>() != null);
        if (bugType != null)
        {
            int quota0 = TimeOfDay.Instance.quotaFulfilled;
            int unpaid0 = Bounty.Unpaid;
            round.SpawnEnemyGameObject(stand + player.transform.forward * 6f, 0f, -1, bugType);
            yield return new WaitForSecondsRealtime(1.2f);
            // Takes the last spawned hoarding bug and kills it with no player involved; afterOther
            // then splits the quota gain between the two cases.
            EnemyAI bug = round.SpawnedEnemies.LastOrDefault(x => x is HoarderBugAI);
            if (bug != null)
            {
                bug.KillEnemyOnOwnerClient(false);
                yield return new WaitForSecondsRealtime(1f);
            }
            int afterOther = TimeOfDay.Instance.quotaFulfilled;

            round.SpawnEnemyGameObject(stand + player.transform.forward * 6f, 0f, -1, bugType);
            yield return new WaitForSecondsRealtime(1.2f);
            // Excludes dead bugs so the first corpse is not picked again.
            EnemyAI bug2 = round.SpawnedEnemies.LastOrDefault(x => x is HoarderBugAI && !x.isEnemyDead);
            // Up to six hits of force 2, 0.3 s apart, stopping as soon as the bug dies.
            for (int i = 0; i < 6 && bug2 != null && !bug2.isEnemyDead; i++)
            {
                bug2.HitEnemyOnLocalClient(2, Vector3.zero, player, false, -1);
                yield return new WaitForSecondsRealtime(0.3f);
            }
            yield return new WaitForSecondsRealtime(1f);
            Note("bounty.direct", "died with no player hit: quota +" + (afterOther - quota0)
                + " (0 wanted), counted unpaid " + (Bounty.Unpaid - unpaid0)
                + "; killed by the player: quota +" + (TimeOfDay.Instance.quotaFulfilled - afterOther)
                + ", notice \"" + Bounty.Line + "\"");
        }

        // Drifters on the surface.
        if (!SpaceScav.AllLooks.Any(s => s.Masked != null && s.Masked.transform.position.y > -80f))
        {
            // Spawns drifters only when none stand above y = -80. That height separates the
            // surface from inside throughout this method.
            bool spawned = SpaceScav.HostSpawnDrifters();
            Note("drifters.spawned_for_test", spawned.ToString() + ", " + SpaceScav.Last);
        }
        yield return new WaitForSecondsRealtime(3f);

        List<ScavLook> drifters = SpaceScav.AllLooks
            .Where(s => s.Masked != null && !s.Masked.isEnemyDead && s.Masked.transform.position.y > -80f)
            .ToList();
        Note("drifters.found", drifters.Count + " on the surface, "
            + (drifters.Count <= 0 ? ""
                : Vector3.Distance(drifters[0].Masked.transform.position, ship).ToString("0") + " m from the ship")
            + "; " + SpaceScav.GroupInfo);

        if (drifters.Count > 0)
        {
            // Records the leader's start, waits 8 s, and reports how far it moved plus each
            // drifter's state.
            Vector3 start0 = drifters[0].Masked.transform.position;
            yield return new WaitForSecondsRealtime(8f);
            Note("drifters.round", "leader moved "
                + Vector3.Distance(start0, drifters[0].Masked.transform.position).ToString("0.0") + " m in 8 s; "
                + string.Join(" / ", drifters.Select(s => s.State).ToArray()));

            int warned0 = SpaceScav.Warned;
            int shots0 = SpaceScav.Shots;
            int hits0 = SpaceScav.Hits;

            // Stand in front of the leader, facing it.
            Transform leader = drifters[0].Masked.transform;
            // Targets a point 6 m ahead along the leader's facing, snapped to the navmesh within 4
            // m, so the player appears in its view.
            Vector3 front = leader.position + leader.forward * 6f;
            if (NavMesh.SamplePosition(front, out NavMeshHit frontHit, 4f, -1))
                front = frontHit.position;
            player.TeleportPlayer(front + Vector3.up * 0.3f, false, 0f, false, true);
            float t0 = Time.time;
            // For 3.5 s the player is turned every frame to face the leader on the horizontal
            // plane. y is zeroed to avoid pitch, and the length guard skips LookRotation when the
            // two are within 0.1 m.
            while (Time.time - t0 < 3.5f)
            {
                Vector3 look = leader.position - player.transform.position;
                look.y = 0f;
                if (look.sqrMagnitude > 0.01f)
                    player.transform.rotation = Quaternion.LookRotation(look);
                yield return null;
            }
            yield return Shot("recent_drifter_warning");
            Note("drifters.warning", "warned " + (SpaceScav.Warned - warned0) + " time(s); " + SpaceScav.GroupInfo
                + "; said " + string.Join(", ", drifters.Select(s => s.LastLine).ToArray()));

            t0 = Time.time;
            bool pictured = false;
            while (Time.time - t0 < 12f)
            {
                Vector3 look = leader.position - player.transform.position;
                look.y = 0f;
                if (look.sqrMagnitude > 0.01f)
                    player.transform.rotation = Quaternion.LookRotation(look);
                yield return null;
                // One screenshot, taken once at least two shots have been fired since the
                // baseline.
                if (!pictured && SpaceScav.Shots > shots0 + 1)
                {
                    pictured = true;
                    yield return Shot("recent_drifter_fight");
                }
                // Health is topped back to 100 whenever it drops below 30, so the 12 s fight can
                // run to the end.
                if (player.health < 30)
                    player.health = 100;
            }
            Note("drifters.fight", SpaceScav.GroupInfo + "; shots " + (SpaceScav.Shots - shots0)
                + ", hits " + (SpaceScav.Hits - hits0)
                + "; shot sounds " + Acoustics.Shots.ToString() + " (indoors " + Acoustics.Indoors.ToString()
                + ", muffled " + Acoustics.Muffled.ToString() + "), last " + Acoustics.Last);

            // Kills every tracked drifter so they cannot interfere with the indoor stages.
            foreach (ScavLook drifter in drifters)
                drifter.Masked.KillEnemyOnOwnerClient(false);
            yield return new WaitForSecondsRealtime(1f);
        }

        player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);

        // Inside: two nodes 6-11 m apart in clear sight, closest to 8 m.
        Vector3[] insideNodes = round.insideAINodes.Where(x => x != null).Select(x => x.transform.position).ToArray();
        // Both ends default to the first inside node if no pair qualifies.
        Vector3 groupAt = insideNodes[0];
        Vector3 enemyAt = insideNodes[0];
        float best = float.MaxValue;
        // Checks every ordered pair of nodes. A pair is kept only if its ends are 6–11 m apart,
        // within 1 m of height, and in clear sight at 1.5 m. The pair nearest 8 m wins: 7.5 m
        // scores 0.5 and beats 10 m at 2. Strict less-than keeps the first pair found on ties.
        foreach (Vector3 from in insideNodes)
        {
            foreach (Vector3 to in insideNodes)
            {
                float distance = Vector3.Distance(from, to);
                if (distance < 6f || distance > 11f || Mathf.Abs(from.y - to.y) > 1f)
                    continue;
                if (ScavGroup.Clear(from + Vector3.up * 1.5f, to + Vector3.up * 1.5f)
                    && Mathf.Abs(distance - 8f) < best)
                {
                    best = Mathf.Abs(distance - 8f);
                    groupAt = from;
                    enemyAt = to;
                }
            }
        }

        foreach (ScavLook look in SpaceScav.AllLooks)
        {
            // Despawns any living scav already inside, so only the new group is counted.
            if (look.Masked != null && !look.Masked.isEnemyDead && look.Masked.NetworkObject != null
                && look.Masked.transform.position.y <= -80f)
                round.DespawnEnemyOnServer(look.Masked.NetworkObject);
        }
        yield return new WaitForSecondsRealtime(0.5f);

        int coils0 = SpaceScav.CoilsOff;
        int shotsIn0 = SpaceScav.Shots;
        // Spawns a group of three at one end of the chosen pair; the Coil-head goes at the other
        // end.
        bool groupSpawned = SpaceScav.HostSpawnGroup(groupAt, 3);
        Note("inside.group", groupSpawned.ToString() + ", " + SpaceScav.Last);

        // Coil-head and Jester types are found the same way as the hoarding bug.
        EnemyType coilType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x =>
            x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<SpringManAI>() != null);
        EnemyType jesterType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x =>
            x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<JesterAI>() != null);
        yield return new WaitForSecondsRealtime(2f);

        SpringManAI coil = null;
        if (coilType != null)
        {
            round.SpawnEnemyGameObject(enemyAt, 0f, -1, coilType);
            yield return new WaitForSecondsRealtime(1f);
            coil = round.SpawnedEnemies.LastOrDefault(x => x is SpringManAI) as SpringManAI;
        }
        float c0 = Time.time;
        // Waits up to 20 s, ending early once CoilsOff changes from its baseline; the note reports
        // the elapsed time.
        while (Time.time - c0 < 20f && SpaceScav.CoilsOff == coils0)
            yield return null;
        Note("inside.coil", coil == null ? "no Coil-head in this game"
            : "switched off " + (SpaceScav.CoilsOff - coils0) + " time(s) after "
              + (Time.time - c0).ToString("0.0") + " s and " + (SpaceScav.Shots - shotsIn0)
              + " shot(s); its cooldown now " + coil.onCooldownPhase.ToString("0") + " s; " + SpaceScav.GroupInfo);
        yield return new WaitForSecondsRealtime(4f);
        Note("inside.after_coil", SpaceScav.GroupInfo
            + " (on its round wanted: nothing left to shoot); shots since " + (SpaceScav.Shots - shotsIn0));
        // Removes the Coil-head before the Jester test.
        if (coil != null && coil.NetworkObject != null)
            round.DespawnEnemyOnServer(coil.NetworkObject);

        // An enemy that cannot be killed should not be shot at.
        if (jesterType != null)
        {
            int jesterShots0 = SpaceScav.Shots;
            ScavLook inside = SpaceScav.AllLooks.FirstOrDefault(s =>
                s.Masked != null && !s.Masked.isEnemyDead && s.Masked.transform.position.y <= -80f);
            // Places the Jester 4 m ahead of the first living indoor scav, or at enemyAt if none
            // is found. Any rise in Shots over the next 8 s counts against the group.
            Vector3 jesterAt = inside != null
                ? inside.Masked.transform.position + inside.Masked.transform.forward * 4f
                : enemyAt;
            round.SpawnEnemyGameObject(jesterAt, 0f, -1, jesterType);
            yield return new WaitForSecondsRealtime(8f);
            Note("inside.unkillable", "a Jester 4 m in front of them for 8 s: shots "
                + (SpaceScav.Shots - jesterShots0) + " (0 wanted); " + SpaceScav.GroupInfo);
        }
    }
}
