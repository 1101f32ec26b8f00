/*
 * Host-side coroutines that exercise the take-control feature end to end and log each result
 * through Note. The two game-driven tests share the same steps: leave the terminal, clear the
 * weather, pull the lever, wait for landing, then grant the CantoMk6 cyberware. Each control step
 * spawns or finds a target and calls rig.Canto.TestReady, then DoControl. It steers through the
 * static TakeControl.TestAim, TestMove and TestFire fields, reads the counters as a before/after
 * difference, and calls TakeControl.End. TakeControl.TestDriven, Rig.IgnoreInput and
 * StartOfRound.allowLocalPlayerDeath are static or shared flags that these tests switch.
 * DevUnlockOnly instead sends typed shop commands to the terminal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using DunGen;
using DunGen.Graph;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    // Control tests, run host-side: the host owns the spawns and the control.
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Runs sections a through d one after another. A missing target only logs a FAIL note, and
        /// the next section still runs. Only a landing timeout ends the whole run early, and it
        /// does so before TestDriven or any spawn is touched.
        /// </summary>
        IEnumerator ControlOnly(Rig rig, PlayerControllerB p)
        {
            // This is set before anything moves, and this method never sets it back.
            Rig.IgnoreInput = true;
            var term = Object.FindObjectOfType<Terminal>();
            var sor = StartOfRound.Instance;
            var round = RoundManager.Instance;
            if (p.inTerminalMenu && term != null) term.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            // The weather is cleared before StartGame, so the level lands with no weather.
            sor.currentLevel.currentWeather = LevelWeatherType.None;
            Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            // Checks once per real second. The counter reaches 121 before the check passes 120, so
            // the run gives up after about 121 seconds.
            while (!sor.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                waited += 1f;
                if (waited > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            // With local death off, blasts and rockets near the host cannot kill it during these
            // sections. ControlKillOnly turns it on instead.
            sor.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(4f);
            Cyberware.Grant(Sheets.Canto.CantoMk6.id);
            // This is the camera's parent before any takeover. Later notes compare against it to
            // show the camera went back after End.
            var camHome = p.gameplayCamera.transform.parent;
            // This stays on for every section and is cleared only once the turret section is done.
            TakeControl.TestDriven = true;

            // (a) a Griffin, host-spawned 18 m outside.
            var outs = round.outsideAINodes.Where(x => x != null).ToArray();
            Vector3 me0 = p.transform.position;
            // Picks the outside node whose distance from the starting spot is closest to d. With
            // nodes at 10, 17 and 25 m, outAt(18f) gives the 17 m node, since its gap is 1. me0 is
            // captured once, so later calls still measure from the start, even after the teleport.
            Func<float, Vector3> outAt = d => outs.Select(x => x.transform.position).OrderBy(q => Mathf.Abs(Vector3.Distance(q, me0) - d)).First();
            // Resolves a network object id to its EnemyAI. It yields null when the id is not
            // spawned or the object has no EnemyAI.
            Func<ulong, EnemyAI> byId = id =>
                NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(id, out var no) && no != null ? no.GetComponent<EnemyAI>() : null;
            // Drones.HostSpawn returns an int id. The drone is found a second later by matching it
            // in Drones.All.
            int droneId = Drones.HostSpawn("griffin", outAt(18f));
            yield return new WaitForSecondsRealtime(1f);
            var drone = Drones.All.FirstOrDefault(x => x.Id == droneId);
            if (drone != null)
            {
                rig.Canto.TestReady();
                rig.Canto.DoControl(drone, Canto.Kind.Drone);
                Note("control.drone_start", $"{TakeControl.Last}; active {TakeControl.Active}, camera on {p.gameplayCamera.transform.parent.name}, cooldown {rig.Canto.ControlLeft:0} s");
                // The screenshot is taken 0.18 s after control starts, so it catches the moment
                // right after the takeover.
                yield return new WaitForSecondsRealtime(0.18f);
                yield return Shot("control_glitch");
                TakeControl.TestAim(drone.transform.forward);
                yield return new WaitForSecondsRealtime(1f);
                yield return Shot("control_drone");
                // W = forward, held two seconds; then fire.
                Vector3 p0 = drone.transform.position;
                TakeControl.TestMove = new Vector3(0f, 0.3f, 1f);
                yield return new WaitForSecondsRealtime(2f);
                TakeControl.TestMove = Vector3.zero;
                // Shots are counted as a difference across the fire window, so anything fired
                // earlier is excluded.
                int shots0 = TakeControl.HostShots;
                TakeControl.TestFire = true;
                yield return new WaitForSecondsRealtime(1.2f);
                TakeControl.TestFire = false;
                // Distance flown is set against moveSpeed. If moveSpeed were 5, about 10 m would
                // match the two seconds held.
                Note("control.drone", $"flew {Vector3.Distance(p0, drone.transform.position):0.0} m in 2 s ({ChromeCompany.Sheets.Takecontrol.Drone.moveSpeed} m/s), shots {TakeControl.HostShots - shots0}, host {TakeControl.HostLast}, view {Vector3.Distance(TakeControl.ViewAt, drone.transform.position):0.0} m from it");
                TakeControl.End("test");
                // Half a second passes before the camera, look input and controlled state are read
                // back.
                yield return new WaitForSecondsRealtime(0.5f);
                Note("control.drone_end", $"glitches {TakeControl.Glitches} (2 wanted); {TakeControl.Last}; camera back on {p.gameplayCamera.transform.parent == camHome}, look input {!p.disableLookInput}, host {TakeControl.HostLast}, drone controlled {drone.Controlled}");
                // Drone removal is cleanup, not gameplay.
                Object.Destroy(drone.gameObject);
            }
            else Note("FAIL control.drone", "no drone");

            // (b) a Seeker, outside: walked forward, then detonated.
            ulong seekId = Seeker.HostSpawn(round, outAt(14f), 0f, true);
            yield return new WaitForSecondsRealtime(2f);
            var seek = byId(seekId);
            if (seek != null)
            {
                rig.Canto.TestReady();
                rig.Canto.DoControl(seek, Canto.Kind.SeekerMine);
                TakeControl.TestAim(seek.transform.forward);
                Vector3 p0 = seek.transform.position;
                // The SandSpiderAI mesh container is tracked apart from the agent transform, so
                // the note can report the body and the agent distances separately.
                Vector3 mesh0 = ((SandSpiderAI)seek).meshContainer.position;
                TakeControl.TestMove = new Vector3(0f, 0f, 1f);
                yield return new WaitForSecondsRealtime(2.5f);
                TakeControl.TestMove = Vector3.zero;
                yield return Shot("control_seeker");
                // A destroyed Unity object compares equal to null, so a seeker already gone is
                // logged as "(gone)" instead of being measured.
                Note("control.seeker", $"body walked {(seek == null ? "(gone)" : Vector3.Distance(mesh0, ((SandSpiderAI)seek).meshContainer.position).ToString("0.0"))} m, agent {(seek == null ? "(gone)" : Vector3.Distance(p0, seek.transform.position).ToString("0.0"))} m in 2.5 s, held {TakeControl.HostControlled(seek)}, steps {TakeControl.HostSteps}");
                // One blast is expected, and the detonation should also leave control, which is
                // why Active is logged with false wanted.
                int blasts0 = Seeker.Blasts;
                TakeControl.TestFire = true;
                yield return new WaitForSecondsRealtime(1.5f);
                TakeControl.TestFire = false;
                Note("control.seeker_bomb", $"blasts {Seeker.Blasts - blasts0} (1 wanted), still in control {TakeControl.Active} ({false} wanted): {TakeControl.Last}, camera back {p.gameplayCamera.transform.parent == camHome}");
                // End is called only if control is still active, so a detonation that already
                // ended it is not ended a second time.
                if (TakeControl.Active) TakeControl.End("test");
            }
            else Note("FAIL control.seeker", "no seeker");

            // (b2) a Seeker inside the facility, walked under control.
            {
                // The block scope keeps this section's names apart from the outer ones.
                var round2 = RoundManager.Instance;
                var inNodes = round2.insideAINodes.Where(x => x != null).ToArray();
                // Spawns at the middle entry of the inside node list, without the extra true
                // argument used for the outside spawns.
                ulong inId = Seeker.HostSpawn(round2, inNodes[inNodes.Length / 2].transform.position, 0f);
                yield return new WaitForSecondsRealtime(14f);
                var seekIn = byId(inId);
                if (seekIn != null)
                {
                    var sp = (SandSpiderAI)seekIn;
                    // The onWall field is read by name through Harmony's Traverse. The state and
                    // onWall reading are taken before control starts, so the note can compare
                    // them.
                    string before = $"state {sp.currentBehaviourStateIndex}, on wall {Traverse.Create(sp).Field("onWall").GetValue<bool>()}";
                    rig.Canto.TestReady();
                    rig.Canto.DoControl(seekIn, Canto.Kind.SeekerMine);
                    TakeControl.TestAim(sp.meshContainer.forward);
                    Vector3 mesh0 = sp.meshContainer.position;
                    TakeControl.TestMove = new Vector3(0f, 0f, 1f);
                    yield return new WaitForSecondsRealtime(3f);
                    TakeControl.TestMove = Vector3.zero;
                    yield return Shot("control_seeker_inside");
                    Note("control.seeker_inside", $"{before} before; body moved {Vector3.Distance(mesh0, sp.meshContainer.position):0.0} m in 3 s, agent moved, state now {sp.currentBehaviourStateIndex}");
                    TakeControl.End("test");
                    yield return new WaitForSecondsRealtime(0.5f);
                    // The seeker is despawned through the server only after End and the
                    // half-second wait.
                    round2.DespawnEnemyOnServer(seekIn.NetworkObject);
                }
                else Note("FAIL control.seeker_inside", "none");
            }

            // (b3) a Seeker detonated straight through the host path.
            ulong seek2 = Seeker.HostSpawn(round, outAt(20f), 0f, true);
            yield return new WaitForSecondsRealtime(2f);
            int blastsBefore = Seeker.Blasts;
            // This path calls Canto.HostDo directly, with no DoControl and no steering. It checks
            // that a single call yields one blast.
            Canto.HostDo(6, seek2, (int)p.playerClientId);
            yield return new WaitForSecondsRealtime(1f);
            Note("control.seeker_short", $"blasts {Seeker.Blasts - blastsBefore} (1 wanted); sound {Seeker.BoomInfo}");

            // (c) the Old Bird: walked forward, then fires its rockets.
            EnemyType birdType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(
                t => t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<RadMechAI>() != null);
            if (birdType != null)
            {
                bool nest = birdType.requireNestObjectsToSpawn;
                // The nest requirement is lowered only for this one spawn. The flag lives on the
                // shared EnemyType, so it is put back right after the spawn to keep later natural spawns
                // unchanged.
                birdType.requireNestObjectsToSpawn = false;
                round.SpawnEnemyGameObject(outAt(28f), 0f, -1, birdType);
                yield return new WaitForSecondsRealtime(1f);
                birdType.requireNestObjectsToSpawn = nest;
                // Takes the first live RadMechAI found in the scene, which is not necessarily the
                // one just spawned.
                var bird = Object.FindObjectsOfType<RadMechAI>().FirstOrDefault(x => !x.isEnemyDead);
                float birdWaited = 0f;
                // Waits in half-second steps while it is in a special animation, for at most 12 s.
                // The time waited is reported in the note.
                while (bird != null && bird.inSpecialAnimation && birdWaited < 12f) { yield return new WaitForSecondsRealtime(.5f); birdWaited += .5f; }
                if (bird != null)
                {
                    rig.Canto.TestReady();
                    rig.Canto.DoControl(bird, Canto.Kind.OldBird);
                    TakeControl.TestAim(bird.transform.forward);
                    yield return new WaitForSecondsRealtime(1f);
                    yield return Shot("control_oldbird");
                    Vector3 mesh0 = bird.transform.position;
                    TakeControl.TestMove = new Vector3(0f, 0f, 1f);
                    yield return new WaitForSecondsRealtime(5f);
                    TakeControl.TestMove = Vector3.zero;
                    // Rockets are counted through HostShots, the same counter the drone section
                    // uses.
                    int shots0 = TakeControl.HostShots;
                    TakeControl.TestFire = true;
                    yield return new WaitForSecondsRealtime(1.5f);
                    TakeControl.TestFire = false;
                    yield return Shot("control_oldbird_fire");
                    Note("control.oldbird", $"walked {Vector3.Distance(mesh0, bird.transform.position):0.0} m in 5 s, state {bird.currentBehaviourStateIndex}, rockets {TakeControl.HostShots - shots0}, held {TakeControl.HostControlled(bird)}, waited {birdWaited} s for it to land");
                    TakeControl.End("test");
                    yield return new WaitForSecondsRealtime(0.5f);
                    Note("control.oldbird_end", $"held {TakeControl.HostControlled(bird)} ({false} wanted), camera back {p.gameplayCamera.transform.parent == camHome}");
                    round.DespawnEnemyOnServer(bird.NetworkObject);
                }
                else Note("FAIL control.oldbird", "none appeared");
            }

            // (d) a turret inside, with a clear 7-12 m line to a Thumper.
            var insideNodes = round.insideAINodes.Where(x => x != null).ToArray();
            // Both points start on the first inside node, and fitT holds the best gap error found
            // so far.
            Vector3 tA = insideNodes[0].transform.position, tB = tA;
            float fitT = float.MaxValue;
            // Every ordered pair is tried, so each matching pair is checked twice, once in each
            // direction.
            foreach (var a in insideNodes) foreach (var b in insideNodes)
            {
                float gap = Vector3.Distance(a.transform.position, b.transform.position);
                if (gap < 7f || gap > 12f) continue;
                if (Mathf.Abs(a.transform.position.y - b.transform.position.y) > 0.8f) continue;
                // The line check runs from 1.2 m above the turret point to 0.8 m above the target
                // point.
                if (!ScavGroup.Clear(a.transform.position + Vector3.up * 1.2f, b.transform.position + Vector3.up * 0.8f)) continue;
                // Of the pairs that pass every filter, this keeps the one whose gap is closest to
                // 9 m. If none passes, fitT stays float.MaxValue and tA and tB both stay on the
                // first node, so the control.turret note reports "clear line False" with a 0 m gap.
                if (Mathf.Abs(gap - 9f) < fitT) { fitT = Mathf.Abs(gap - 9f); tA = a.transform.position; tB = b.transform.position; }
            }
            // The turret prefab is taken from the levels' spawnable map objects.
            Turret turret = null;
            // The first spawnable map object across all levels whose prefab has a Turret in its
            // children is used.
            GameObject turPrefab = null;
            foreach (var sel in sor.levels)
            {
                if (sel == null || sel.spawnableMapObjects == null) continue;
                foreach (var sm in sel.spawnableMapObjects)
                    if (turPrefab == null && sm != null && sm.prefabToSpawn != null && sm.prefabToSpawn.GetComponentInChildren<Turret>() != null)
                        turPrefab = sm.prefabToSpawn;
            }
            if (turPrefab != null)
            {
                // Places the turret on tA facing tB, with the direction flattened onto the
                // horizontal plane. It is parented under the map props container when there is
                // one.
                var laid = Object.Instantiate(turPrefab, tA,
                    Quaternion.LookRotation(Vector3.ProjectOnPlane(tB - tA, Vector3.up)),
                    round.mapPropsContainer != null ? round.mapPropsContainer.transform : null);
                laid.GetComponent<NetworkObject>().Spawn(true);
                yield return new WaitForSecondsRealtime(1.5f);
                // The Turret component is looked up 1.5 s after the network spawn.
                turret = laid.GetComponentInChildren<Turret>();
            }
            if (turret != null)
            {
                // The player is marked inside before being teleported 3 m behind the turret and
                // 0.3 m up.
                p.isInsideFactory = true;
                p.TeleportPlayer(turret.transform.position - turret.transform.forward * 3f + Vector3.up * 0.3f);
                yield return new WaitForSecondsRealtime(1f);
                // A Thumper as the target, held still with its AI and agent off.
                EnemyType th = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<CrawlerAI>() != null);
                Vector3 thumpAt = tB;
                UnityEngine.AI.NavMeshHit thumpHit;
                // Snaps the target point onto the NavMesh within 5 m. If no point is found, tB is
                // used as it stands.
                if (UnityEngine.AI.NavMesh.SamplePosition(thumpAt, out thumpHit, 5f, NavMesh.AllAreas)) thumpAt = thumpHit.position;
                round.SpawnEnemyGameObject(thumpAt, 0f, -1, th);
                yield return new WaitForSecondsRealtime(1f);
                // The last live Thumper in the spawned list is taken as the one just made.
                var thumper = round.SpawnedEnemies.OfType<CrawlerAI>().LastOrDefault(x => !x.isEnemyDead);
                if (thumper != null)
                {
                    // With the script and the agent off, the Thumper stays a still target for the
                    // aim.
                    thumper.enabled = false;
                    if (thumper.agent != null) thumper.agent.enabled = false;
                }
                rig.Canto.TestReady();
                rig.Canto.DoControl(turret, Canto.Kind.Turret);
                // Falls back to 1 m above the turret when it has no aimPoint. The aim is a
                // direction from the muzzle to 0.7 m above the Thumper.
                Vector3 muzzle = turret.aimPoint != null ? turret.aimPoint.position : turret.transform.position + Vector3.up;
                if (thumper != null) TakeControl.TestAim(thumper.transform.position + Vector3.up * .7f - muzzle);
                yield return new WaitForSecondsRealtime(0.8f);
                int hp0 = thumper != null ? thumper.enemyHP : -1;
                // The turret uses the Shots counter, not HostShots.
                int s0 = TakeControl.Shots;
                // Fire is held for 0.4 s, then through the screenshot, then 2.6 s more, which
                // comes to about 3 s plus the capture time.
                TakeControl.TestFire = true;
                yield return new WaitForSecondsRealtime(0.4f);
                yield return Shot("control_turret");
                yield return new WaitForSecondsRealtime(2.6f);
                TakeControl.TestFire = false;
                // A pair that passed the filters has a gap of 7 to 12 m, so fitT is at most 3. The
                // flag reads true only when such a pair was found.
                Note("control.turret", $"clear line {fitT < 100f}, {Vector3.Distance(tA, tB):0} m; shots {TakeControl.Shots - s0} in 3 s, thumper {hp0} -> {(thumper != null ? thumper.enemyHP + (thumper.isEnemyDead ? " (dead)" : "") : "none")}, turret script off {!turret.enabled}");
                TakeControl.End("test");
                yield return new WaitForSecondsRealtime(0.5f);
                // After End, the turret script should be enabled again. The Started and Ended
                // counters are logged alongside it.
                Note("control.turret_end", $"turret script back on {turret.enabled}, camera back {p.gameplayCamera.transform.parent == camHome}, started {TakeControl.Started}, ended {TakeControl.Ended}");
            }
            else Note("FAIL control.turret", "no turret on this level");
            // Cleared only here, so it stays on through every section that follows the landing.
            TakeControl.TestDriven = false;
        }
        // The dev unlock, run through the terminal shop as typed commands.
        IEnumerator DevUnlockOnly()
        {
            // Sends the shop commands "black market", "dev unlock", then "black market" again, so
            // the listing is logged before and after the unlock.
            var terminal = Object.FindObjectOfType<Terminal>();
            yield return new WaitForSecondsRealtime(2f);
            // Runs one typed command through TerminalShop.Handle and flattens its text for the
            // log. "A\r\nB" becomes "A | B", and a null node becomes "(nothing)".
            Func<string, string> sh = w =>
            {
                var node = TerminalShop.Handle(terminal, w);
                return node == null ? "(nothing)" : node.displayText.Replace("\r", "").Replace("\n", " | ");
            };
            Note("devunlock.before", sh("black market"));
            Note("devunlock.command", sh("dev unlock"));
            Note("devunlock.after", sh("black market"));
        }
        // A controlled Seeker detonated next to the player's own body, with
        // local death allowed: records the distance, health and death state.
        IEnumerator ControlKillOnly(Rig rig, PlayerControllerB p)
        {
            // Uses the same preamble as ControlOnly, but leaves allowLocalPlayerDeath alone until
            // the seeker is confirmed.
            Rig.IgnoreInput = true;
            var term = Object.FindObjectOfType<Terminal>();
            var sor = StartOfRound.Instance;
            var round = RoundManager.Instance;
            if (p.inTerminalMenu && term != null) term.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            sor.currentLevel.currentWeather = LevelWeatherType.None;
            Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!sor.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                waited += 1f;
                if (waited > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(4f);
            Cyberware.Grant(ChromeCompany.Sheets.Canto.CantoMk6.id);
            var outs = round.outsideAINodes.Where(x => x != null).ToArray();
            Vector3 me0 = p.transform.position;
            // The seeker is placed at the outside node closest to 40 m from the player's starting
            // spot.
            Vector3 at = outs.Select(x => x.transform.position).OrderBy(q => Mathf.Abs(Vector3.Distance(q, me0) - 40f)).First();
            ulong id = Seeker.HostSpawn(round, at, 0f, true);
            yield return new WaitForSecondsRealtime(2f);
            NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(id, out var no);
            var seek = no != null ? no.GetComponent<SandSpiderAI>() : null;
            // Ends before TestDriven or local death is switched on, so nothing needs resetting on
            // this path.
            if (seek == null) { Note("FAIL controlkill", "no seeker"); yield break; }
            // Death is allowed only for this blast, and both flags are cleared again at the end.
            sor.allowLocalPlayerDeath = true;
            TakeControl.TestDriven = true;
            rig.Canto.TestReady();
            rig.Canto.DoControl(seek, Canto.Kind.SeekerMine);
            TakeControl.TestAim(seek.meshContainer.forward);
            TakeControl.TestMove = new Vector3(0f, 0f, 1f);
            yield return new WaitForSecondsRealtime(1f);
            TakeControl.TestMove = Vector3.zero;
            // The blast point is the body's position after the one-second walk, taken before fire
            // is pressed.
            Vector3 blastAt = seek.meshContainer.position;
            int hp0 = p.health;
            TakeControl.TestFire = true;
            yield return new WaitForSecondsRealtime(0.5f);
            TakeControl.TestFire = false;
            yield return new WaitForSecondsRealtime(3f);
            // Logged three seconds after firing, so the health and death state have had time to
            // settle.
            Note("controlkill", $"body {Vector3.Distance(p.transform.position, blastAt):0} m from the blast; health {hp0} -> {p.health}, dead {p.isPlayerDead}; {TakeControl.Last}; {TakeControl.KillNote}");
            sor.allowLocalPlayerDeath = false;
            TakeControl.TestDriven = false;
        }
    }
}
