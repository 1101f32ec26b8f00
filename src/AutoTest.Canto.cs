/*
 * Drives a scripted in-game run of the Canto overlay as a coroutine. It clears owned cyberware,
 * buys Canto at the terminal, lands the ship, and moves the player onto open ground. It then puts
 * a turret, a landmine, a spike trap, a big door, a scav group and two Coil-heads in front of the
 * player, in that fixed order. Each one is forced in as the overlay's target, and the results are
 * recorded through Note and Shot. The real-time waits between steps let spawns, server RPCs and
 * Canto's own frame updates settle before each reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using ChromeCompany.Sheets;

namespace ChromeCompany { internal partial class AutoTest : MonoBehaviour {

    /// <summary>
    /// Runs from purchase to totals in one pass; every test block whose target cannot be placed or
    /// found logs that instead of stopping, but a failed landing ends the run.
    /// </summary>
    private IEnumerator CantoOnly(Rig rig, PlayerControllerB player) {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2f);
        // Revokes what every shop row grants, so the purchase below starts from an empty rig and
        // the logged load and credits reflect Canto alone.
        foreach (var row in Shop.All) Cyberware.Revoke(row.grants);
        // With 2000 credits, the 1500 expected in the note means the purchase should cost 500.
        terminal.groupCredits = 2000;
        TerminalNode buy = TerminalShop.Handle(terminal, "canto");
        Note("canto.buy", (buy == null ? "(nothing)" : buy.displayText.Trim().Replace("\r", "").Replace("\n", " | ")) + " || credits left " + terminal.groupCredits + " (1500 wanted), load " + Psychosis.Load + " (12 wanted), owned " + rig.Canto.Owned);
        // The Malorian is granted only after the purchase note, so its load does not show up in
        // that reading.
        Cyberware.Grant(Guns.Malorian.id);

        StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        // Polls once per second; because waited is pre-incremented, the run gives up on the 121st
        // check.
        while (!StartOfRound.Instance.shipHasLanded) {
            yield return new WaitForSecondsRealtime(1f);
            if (++waited > 120f) { Note("FAIL landing", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(4f);
        // Turned off before any hazard is spawned, so turrets, mines and scavs cannot end the run
        // by killing the player.
        StartOfRound.Instance.allowLocalPlayerDeath = false;

        RoundManager round = RoundManager.Instance;
        Canto canto = rig.Canto;
        GameObject[] nodes = round.outsideAINodes.Where(x => x != null).ToArray();
        Vector3 ship = player.transform.position;
        // Picks the outside AI node whose distance from the ship is nearest 28 m; for example,
        // nodes at 20 m and 30 m score 8 and 2, so the 30 m node wins.
        Vector3 stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 28f)).First().transform.position;
        // Looks for a navmesh point within 6 m of a spot 2 m above the node, and keeps the raw
        // node position if none is found.
        if (NavMesh.SamplePosition(stand + Vector3.up * 2f, out NavMeshHit hit, 6f, -1)) stand = hit.position;
        player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);
        yield return new WaitForSecondsRealtime(1f);
        // Flattens the facing to the ground plane; Cross(up, fwd) then gives the horizontal
        // right-hand direction used to spread hazards sideways.
        Vector3 fwd = player.transform.forward; fwd.y = 0f; fwd.Normalize();
        Vector3 right = Vector3.Cross(Vector3.up, fwd);
        // The gun is drawn before Canto opens so the note below can show what opening the overlay
        // does to the gun state.
        rig.Gun.Toggle();
        yield return new WaitForSecondsRealtime(1.6f);
        canto.Open();
        yield return new WaitForSecondsRealtime(2.5f);
        Note("canto.open", "overlay up " + canto.Active + "; gun state after opening: " + rig.Gun.StateName + "; aimed at " + canto.Aimed);
        yield return Shot("canto_overlay_empty");

        // Gathers each distinct map-hazard prefab from all levels, so place can find a turret or
        // mine even if the current moon does not spawn one.
        List<GameObject> prefabs = StartOfRound.Instance.levels.Where(l => l != null && l.spawnableMapObjects != null)
            .SelectMany(l => l.spawnableMapObjects).Where(m => m != null && m.prefabToSpawn != null)
            .Select(m => m.prefabToSpawn).Distinct().ToList();

        // Takes the first prefab holding the requested component, drops the spot onto ground found
        // within 20 m below a point 5 m up, spawns it on the network facing the player, and
        // returns that component; it returns null when no prefab matches.
        Func<Type, Vector3, Component> place = (type, at) => {
            GameObject prefab = prefabs.FirstOrDefault(p => p.GetComponentInChildren(type) != null);
            if (prefab == null) return null;
            if (Physics.Raycast(at + Vector3.up * 5f, Vector3.down, out RaycastHit grip, 20f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)) at = grip.point;
            GameObject g = UnityEngine.Object.Instantiate(prefab, at, Quaternion.LookRotation(-fwd), round.mapPropsContainer != null ? round.mapPropsContainer.transform : null);
            g.GetComponent<NetworkObject>().Spawn(true);
            return g.GetComponentInChildren(type);
        };
        Func<Component, bool, IEnumerator> use = (what, shortIt) => UseCanto(canto, what, shortIt);

        Turret turret = place(typeof(Turret), stand + fwd * 7f) as Turret;
        yield return new WaitForSecondsRealtime(1f);
        if (turret != null) {
            // Two empty frames give Canto time to take up the forced target before it is read.
            canto.TestTarget = turret;
            yield return null;
            yield return null;
            Note("canto.turret_aim", "aimed at " + canto.Aimed + " (" + canto.AimedName + "); short allowed " + Canto.CanShort(canto.Aimed) + ", off allowed " + Canto.CanOff(canto.Aimed));
            yield return Shot("canto_turret");

            // Turning off is tried first; the note expects 30 s of turn-off recharge and none for
            // short circuit, showing each action has its own timer.
            yield return use.Invoke(turret, false);
            Note("canto.turret_off", canto.Last + ": turret active " + turret.turretActive + " (False wanted); overlay closed " + !canto.Active + "; recharge: turn off " + canto.OffLeft.ToString("0") + " s, short circuit " + canto.ShortLeft.ToString("0") + " s (30 and 0 wanted)");
            // Re-enables the turret, since the turn-off above left it inactive and the short
            // circuit needs a running turret.
            turret.ToggleTurretServerRpc(true);
            yield return new WaitForSecondsRealtime(0.5f);
            yield return use.Invoke(turret, true);
            Note("canto.turret_short", canto.Last + ": mode " + turret.turretMode + " (Berserk wanted)");

            // Faces the turret horizontally so the berserk shot has it in view.
            Vector3 to = turret.transform.position - player.transform.position; to.y = 0f;
            player.transform.rotation = Quaternion.LookRotation(to);
            yield return new WaitForSecondsRealtime(0.5f);
            yield return Shot("canto_turret_berserk");
            Note("canto.arcs", "electricity started " + Arcs.Started + " time(s) so far");
            turret.ToggleTurretServerRpc(false);
        } else Note("canto.turret", "no turret prefab found");

        Landmine mine = place(typeof(Landmine), stand + fwd * 14f + right * 5f) as Landmine;
        yield return new WaitForSecondsRealtime(1f);
        if (mine != null) {
            yield return use.Invoke(mine, false);
            // mineActivated is read through Traverse, which reaches a private field by name.
            Note("canto.mine_off", canto.Last + ": mine live " + Traverse.Create(mine).Field("mineActivated").GetValue<bool>() + " (False wanted)");
            // Rearms the mine so the short circuit acts on a live one; the 1.5 s wait leaves time
            // for the explosion.
            mine.ToggleMineServerRpc(true);
            yield return new WaitForSecondsRealtime(0.5f);
            yield return use.Invoke(mine, true);
            yield return new WaitForSecondsRealtime(1.5f);
            Note("canto.mine_short", canto.Last + ": exploded " + mine.hasExploded + " (True wanted)");
        } else Note("canto.mine", "no landmine prefab found");

        SpikeRoofTrap spikes = place(typeof(SpikeRoofTrap), stand + fwd * 12f - right * 6f) as SpikeRoofTrap;
        yield return new WaitForSecondsRealtime(1f);
        if (spikes != null) {
            canto.TestTarget = spikes;
            // Each target from here on is set and readied before Open, matching UseCanto's order.
            canto.TestReady();
            canto.Open();
            yield return null;
            yield return null;
            // No action is ticked on the spike trap; only the aim and the permissions reported for
            // it are logged before the overlay is closed.
            AimNote("canto.spikes_ignored", canto);
            canto.Close(false);
            canto.TestTarget = null;
            Cyberware.Grant(Optics.ScrapScanner.id);
            // The scrap scan starts with the turret, any mine and the spike trap still placed, so
            // its hazard list can be checked against them.
            rig.ScrapScan.TryStart();
            yield return null;
            Note("zetatech.spikes", "hazards shown by a scrap scan with a spike trap, a turret and maybe mines about: " + rig.ScrapScan.Hazards);
        }

        TerminalAccessibleObject door = FindObjectsOfType<TerminalAccessibleObject>().FirstOrDefault(d => d != null && d.isBigDoor);
        if (door != null) {
            bool open0 = Traverse.Create(door).Field("isDoorOpen").GetValue<bool>();
            canto.TestTarget = door;
            canto.TestReady();
            canto.Open();
            yield return null;
            yield return null;
            AimNote("canto.door_aim", canto);
            // Tick's third flag is the short-circuit press and its fourth the turn-off press, as
            // UseCanto's call passes shortIt and !shortIt in those places.
            canto.Tick(true, false, true, false, false);
            canto.TestTarget = null;
            yield return new WaitForSecondsRealtime(1f);
            Note("canto.door_short", canto.Last + ": open " + open0 + " -> " + Traverse.Create(door).Field("isDoorOpen").GetValue<bool>());
        } else Note("canto.door", "this facility has no sliding door");

        // Quota is sampled before the scav fight, so the later note shows only the reward from
        // this kill.
        int quota0 = TimeOfDay.Instance.quotaFulfilled;
        SpaceScav.HostSpawnGroup(stand + fwd * 9f, 2, true);
        yield return new WaitForSecondsRealtime(2.5f);
        // Keeps scavs that are alive and above y = -80, leaving out any that spawned or fell below
        // the map.
        List<ScavLook> scavs = SpaceScav.AllLooks.Where(s => s.Masked != null && !s.Masked.isEnemyDead && s.Masked.transform.position.y > -80f).ToList();
        if (scavs.Count > 0) {
            ScavLook victim = scavs[0];
            canto.TestTarget = victim.Masked;
            canto.TestReady();
            canto.Open();
            yield return null;
            yield return null;
            AimNote("canto.scav_aim", canto);
            Vector3 toV = victim.Masked.transform.position - player.transform.position; toV.y = 0f;
            player.transform.rotation = Quaternion.LookRotation(toV);
            yield return null;
            yield return Shot("canto_scav_target");
            canto.Tick(true, false, true, false, false);
            canto.TestTarget = null;
            yield return new WaitForSecondsRealtime(1.2f);
            Vector3 face = victim.Masked.transform.position - player.transform.position; face.y = 0f;
            player.transform.rotation = Quaternion.LookRotation(face);
            yield return null;
            yield return Shot("canto_scav_zapped");
            // Moves the player 2.6 m in front of the victim, then re-aims for eight frames because
            // the scav may still be moving.
            player.TeleportPlayer(victim.Masked.transform.position + victim.Masked.transform.forward * 2.6f + Vector3.up * 0.2f, false, 0f, false, true);
            for (int i = 0; i < 8; i++) {
                Vector3 sw = victim.Masked.transform.position - player.transform.position; sw.y = 0f;
                player.transform.rotation = Quaternion.LookRotation(sw);
                yield return null;
            }
            yield return Shot("canto_scav_clutch");
            Note("canto.scav_short", canto.Last + ": shaking " + victim.Zapped + ", still alive " + !victim.Masked.isEnemyDead + "; " + SpaceScav.GroupInfo);
            // Waits one second past the configured jitter time so the shaking has had time to end
            // in death.
            yield return new WaitForSecondsRealtime(Sheets.Canto.CantoMk6.jitterTime + 1f);
            Note("canto.scav_dead", "dead " + victim.Masked.isEnemyDead + " after " + Sheets.Canto.CantoMk6.jitterTime + " s; quota +" + (TimeOfDay.Instance.quotaFulfilled - quota0) + " (20 wanted); " + SpaceScav.GroupInfo);
            // Kills every scav from the group still alive, so they play no part in the Coil-head
            // tests.
            foreach (ScavLook s in scavs) if (!s.Masked.isEnemyDead) s.Masked.KillEnemyOnOwnerClient(false);
        }

        // Searches all loaded EnemyType assets for the one whose prefab carries SpringManAI.
        EnemyType coilType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<SpringManAI>() != null);
        if (coilType != null) {
            round.SpawnEnemyGameObject(stand + fwd * 10f + right * 3f, 0f, -1, coilType);
            yield return new WaitForSecondsRealtime(1.2f);
            SpringManAI coil = round.SpawnedEnemies.LastOrDefault(x => x is SpringManAI && !x.isEnemyDead) as SpringManAI;
            canto.TestTarget = coil;
            canto.TestReady();
            canto.Open();
            yield return null;
            yield return null;
            AimNote("canto.coil_aim", canto);
            canto.Tick(true, false, true, false, false);
            // A plain Coil-head is expected to refuse the short circuit, so the overlay should
            // still be open.
            Note("canto.coil_short_refused", "overlay still up after pressing short circuit on a plain Coil-head: " + canto.Active + " (True wanted)");
            canto.Tick(true, false, false, true, false);
            canto.TestTarget = null;
            yield return new WaitForSecondsRealtime(0.6f);
            Note("canto.coil_off", canto.Last + ": its cooldown " + coil.onCooldownPhase.ToString("0.0") + " s (about " + Sheets.Canto.CantoMk6.coilOff + " wanted)");
            // Despawns the first Coil-head so the LastOrDefault lookup further down can only find
            // the irradiated one.
            if (coil.NetworkObject != null) round.DespawnEnemyOnServer(coil.NetworkObject);
            yield return new WaitForSecondsRealtime(0.5f);

            // The returned reference is kept so this exact Coil-head can be marked irradiated once
            // it exists.
            NetworkObjectReference madeHot = round.SpawnEnemyGameObject(stand + fwd * 16f - right * 2f, 0f, -1, coilType);
            yield return new WaitForSecondsRealtime(0.5f);
            Irradiated.HostMark(madeHot);
            yield return new WaitForSecondsRealtime(1.2f);
            SpringManAI hot = round.SpawnedEnemies.LastOrDefault(x => x is SpringManAI && !x.isEnemyDead) as SpringManAI;
            canto.TestTarget = hot;
            canto.TestReady();
            canto.Open();
            yield return null;
            yield return null;
            AimNote("canto.hotcoil_aim", canto);
            canto.Tick(true, false, true, false, false);
            canto.TestTarget = null;
            yield return new WaitForSecondsRealtime(1.5f);
            // Counts the Coil-head as gone when its reference is null or it is no longer listed
            // among spawned enemies.
            Note("canto.hotcoil_short", canto.Last + ": gone " + (hot == null || !round.SpawnedEnemies.Contains(hot)) + " (True wanted)");
        }

        Note("canto.totals", "opened " + canto.Opened + ", used " + canto.Used + ", host actions " + Canto.HostDone);
    }

    /// <summary>
    /// Logs the same aim and permission details as the turret note, for targets set outside
    /// UseCanto.
    /// </summary>
    private void AimNote(string name, Canto canto) {
        Note(name, "aimed at " + canto.Aimed + " (" + canto.AimedName + "); short allowed " + Canto.CanShort(canto.Aimed) + ", off allowed " + Canto.CanOff(canto.Aimed));
    }

    /// <summary>
    /// Forces Canto onto one target, readies it, opens it, waits two frames, then presses either
    /// short circuit or turn off, and clears the forced target.
    /// </summary>
    private IEnumerator UseCanto(Canto canto, Component what, bool shortIt) {
        canto.TestTarget = what;
        canto.TestReady();
        canto.Open();
        yield return null;
        yield return null;
        canto.Tick(true, false, shortIt, !shortIt, false);
        canto.TestTarget = null;
        // The 0.8 s pause lets the action's effect reach the target before the caller reads its
        // state.
        yield return new WaitForSecondsRealtime(0.8f);
    }

    /// <summary>
    /// Flattens a node's text to one line: null gives "(nothing)", carriage returns are dropped and
    /// newlines become " | ", so "A\r\nB" becomes "A | B".
    /// </summary>
    private static string Said(TerminalNode n) { return n == null ? "(nothing)" : n.displayText.Trim().Replace("\r", "").Replace("\n", " | "); }
}}
