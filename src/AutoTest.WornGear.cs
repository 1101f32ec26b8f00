/*
 * Coroutines for a two-player scripted test, each logging results through Note and setting
 * Rig.IgnoreInput before doing anything else. WornHost and RoleHost wait for the player count to
 * reach one before acting. WornHost then cycles through every worn weapon row, swings the errata
 * blade, fires the projectile launcher and toggles the headlamp, pausing after each step.
 * WornGuest polls counters once a frame (Net.Seen entries, LaunchPose.Shown, EyeLight.OthersLit
 * and the host's entry in Worn.Shown), and notes and photographs the host whenever one changes.
 * RoleHost runs a landed round: it spends credits, shoots a thumper and the guest, fires the
 * launcher, spawns a boss and then a horde.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Gives up with a FAIL note if nobody joins. Otherwise it grants every gun, melee weapon
        /// and the holster, and turns the host toward the first other controlled player so the
        /// guest sees the front of the model.
        /// </summary>
        private IEnumerator WornHost(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            float waited = 0f;
            while (StartOfRound.Instance.connectedPlayersAmount < 1)
            {
                yield return new WaitForSecondsRealtime(1f);
                // The counter rises by one per real second, so the FAIL fires on the 151st poll,
                // when waited becomes 151.
                if ((waited += 1f) > 150f) { Note("FAIL host", "nobody joined"); yield break; }
            }
            yield return new WaitForSecondsRealtime(10f);
            foreach (GunsRow g in Guns.All) Cyberware.Grant(g.id);
            foreach (WeaponsRow m in Weapons.All) Cyberware.Grant(m.id);
            Cyberware.Grant(Upgrades.HolsterSystem.id);
            // If no other controlled player is found, the host keeps its current facing.
            PlayerControllerB other = StartOfRound.Instance.allPlayerScripts.FirstOrDefault(p => p != null && p != player && p.isPlayerControlled);
            if (other != null)
            {
                Vector3 toThem = other.transform.position - player.transform.position;
                // Zeroing the height turns LookRotation into a pure yaw turn, so the host is not
                // tipped up or down.
                toThem.y = 0f;
                player.transform.rotation = Quaternion.LookRotation(toThem);
            }

            foreach (WornRow row in Sheets.Worn.All)
            {
                // Guns are checked before blades, so an id present in both is treated as a gun. A
                // row that matches neither is still waited on and noted, with "out False".
                Gun gun = rig.Guns.FirstOrDefault(g => g.Row.id == row.weapon);
                Blades blade = rig.Melee.FirstOrDefault(m => m.Row.id == row.weapon);
                if (gun != null) gun.Toggle(); else if (blade != null) blade.Toggle();
                // Each row takes 7.5 s in all: 5 s deployed, then 2.5 s after retracting.
                yield return new WaitForSecondsRealtime(5f);
                string body = "";
                // Builds "LayerName=clip " for each animator layer that is playing a clip. Layers
                // with no clip are skipped and the trailing space is trimmed.
                for (int l = 0; l < player.playerBodyAnimator.layerCount; l++)
                {
                    AnimatorClipInfo[] c = player.playerBodyAnimator.GetCurrentAnimatorClipInfo(l);
                    if (c.Length > 0) body += player.playerBodyAnimator.GetLayerName(l) + "=" + c[0].clip.name + " ";
                }
                // && binds tighter than ||, so this reads true if either the found gun or the
                // found blade is deployed.
                Note("worn.host_" + row.weapon, "out " + (gun != null && gun.Deployed || blade != null && blade.Deployed)
                                                + ", pose " + Worn.LastPose + ", body playing " + body.Trim());
                if (gun != null) gun.Retract(); else if (blade != null) blade.Retract();
                yield return new WaitForSecondsRealtime(2.5f);
            }

            // Three swings with the errata blade, then put away.
            Blades errata = rig.Melee.FirstOrDefault(m => m.Row.id == "errata");
            if (errata != null)
            {
                // Blades.Told is snapshotted so the note reports only the sounds sent during these
                // three swings.
                int told = Blades.Told;
                errata.Toggle();
                yield return new WaitForSecondsRealtime(3f);
                // The swings are 1.3 s apart, so three swings span about 3.9 s.
                for (int s = 0; s < 3; s++) { errata.TrySwing(); yield return new WaitForSecondsRealtime(1.3f); }
                Note("swing.host", "told the others " + (Blades.Told - told) + " sound(s)");
                errata.Retract();
                yield return new WaitForSecondsRealtime(3f);
            }

            Cyberware.Grant(Launchers.ProjectileLauncher.id);
            yield return new WaitForSecondsRealtime(1f);
            // The launcher is granted one second earlier. If rig.Launcher is still null, the note
            // logs False without calling TryFire.
            Note("launch.host", "fired " + (rig.Launcher != null && rig.Launcher.TryFire()));
            yield return new WaitForSecondsRealtime(6f);

            // Headlamp lit while the guest looks on, then off again.
            Cyberware.Grant(Optics.EyeLight.id);
            // The lamp is toggled twice, six seconds apart, so the guest's EyeLight.OthersLit
            // check sees it rise and then fall.
            Note("lamp.host_on", rig.EyeLight.Toggle() + ", " + rig.EyeLight.Info);
            yield return new WaitForSecondsRealtime(6f);
            Note("lamp.host_off", rig.EyeLight.Toggle() + ", " + rig.EyeLight.Info);
            yield return new WaitForSecondsRealtime(3f);
            // After everything is put away the pose is reported once more, with the total message
            // count from Net.Sent.
            Note("worn.host_done", "pose after putting everything away: " + Worn.LastPose + ", sent " + Net.Sent);
            yield return new WaitForSecondsRealtime(4f);
        }

        // Faces the host and reports what the host's additions look like from here.
        private IEnumerator WornGuest(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            // The host is taken to be the first entry in allPlayerScripts.
            PlayerControllerB host = StartOfRound.Instance.allPlayerScripts[0];
            Note("worn.guest_joined", "player " + player.playerClientId + ", host "
                + Vector3.Distance(player.transform.position, host.transform.position).ToString("0.0") + " m away");
            // These hold the last value seen for each counter; a mismatch on a later frame is what
            // triggers a note.
            int shownWas = 0, lampsWas = 0, swingsWas = 0, posesWas = 0;
            // pictured starts true, so no picture is taken until the host's shown value has
            // changed at least once.
            float changedAt = -1f;
            float started = Time.unscaledTime;
            bool pictured = true;
            // The loop is bounded at 200 real seconds, and it also ends early when the network
            // connection drops.
            while (Time.unscaledTime - started < 200f)
            {
                yield return null;
                NetworkManager m = NetworkManager.Singleton;
                if (m == null || !m.IsConnectedClient) { Note("worn.guest_disconnected", "the host has gone"); break; }

                Vector3 toThem = host.transform.position - player.transform.position;
                toThem.y = 0f;
                // The turn is skipped when the players are within 0.1 m of each other (squared
                // 0.01), where LookRotation would get a near-zero vector.
                if (toThem.sqrMagnitude > 0.01f) player.transform.rotation = Quaternion.LookRotation(toThem);

                if (Net.Seen[18] != swingsWas)
                {
                    swingsWas = Net.Seen[18];
                    Note("swing.guest_hears_" + swingsWas, "melee sound message " + swingsWas + " arrived, "
                        + FindObjectsOfType<AudioSource>().Count(x => x.name == "ChromeCompany_Sound" && x.isPlaying) + " mod sound(s) playing in the world");
                    // Only on the first sound message, the guest moves 1.6 m in front of the host
                    // and 2.4 m to its left, so later swings are heard from the side.
                    if (swingsWas == 1)
                    {
                        player.TeleportPlayer(host.transform.position + host.transform.forward * 1.6f - host.transform.right * 2.4f, false);
                    }
                }
                if (LaunchPose.Shown != posesWas)
                {
                    posesWas = LaunchPose.Shown;
                    // Polling pauses during this wait and the screenshot. Changes to other
                    // counters are still caught on a later frame, because each counter is compared
                    // with its stored value.
                    yield return new WaitForSecondsRealtime(0.3f);
                    Note("launch.guest_sees", LaunchPose.Last + "; launch messages " + Net.Seen[19]);
                    // Yielding the Shot enumerator runs it to completion before the loop
                    // continues.
                    yield return Shot("launch_pose");
                }
                if (EyeLight.OthersLit != lampsWas)
                {
                    lampsWas = EyeLight.OthersLit;
                    Note("lamp.guest_sees", lampsWas + " other player's headlamp lit, lamp messages received " + Net.Seen[11]);
                    // A picture is taken only when at least one lamp is lit; the drop back to zero
                    // is noted without one.
                    if (lampsWas > 0)
                    {
                        yield return new WaitForSecondsRealtime(1f);
                        yield return Shot("lamp_on_host");
                    }
                }

                // When the host has no entry, show is 0, which is handled the same as an explicit
                // 0.
                Worn.Shown.TryGetValue((int)host.playerClientId, out int show);
                if (show != shownWas)
                {
                    shownWas = show;
                    changedAt = Time.unscaledTime;
                    pictured = false;
                    // A change to 0 is noted straight away and never photographed, because the
                    // picture branch needs show to be non-zero.
                    if (show == 0) Note("worn.guest_sees_nothing", Worn.Describe((int)host.playerClientId));
                }
                // Once it has settled: from the front, then from the right, 2.9 m out
                // so the whole model fits.
                if (!pictured && show != 0 && Time.unscaledTime - changedAt > 2.5f)
                {
                    // pictured is set before the yields, so one settled value produces exactly one
                    // front/side pair even if the loop stays inside this block for many frames.
                    pictured = true;
                    // show is one-based: a value of 3 picks Worn.All[2].
                    WornRow row = Sheets.Worn.All[show - 1];
                    string body = "";
                    for (int l = 0; l < host.playerBodyAnimator.layerCount; l++)
                    {
                        AnimatorClipInfo[] c = host.playerBodyAnimator.GetCurrentAnimatorClipInfo(l);
                        if (c.Length > 0) body += host.playerBodyAnimator.GetLayerName(l) + "=" + c[0].clip.name + " ";
                    }
                    Note("worn.guest_sees_" + row.weapon, Worn.Describe((int)host.playerClientId) + "; host body playing " + body.Trim());
                    foreach (string side in new[] { "front", "side" })
                    {
                        // "front" places the guest along the host's forward axis, and "side" along
                        // its right axis.
                        Vector3 from = side == "front" ? host.transform.forward : host.transform.right;
                        player.TeleportPlayer(host.transform.position + from * 2.9f, false);
                        // For twenty frames the guest re-faces the host after the teleport, so the
                        // camera is aimed before the shot.
                        for (int f = 0; f < 20; f++)
                        {
                            Vector3 face = host.transform.position - player.transform.position;
                            face.y = 0f;
                            if (face.sqrMagnitude > 0.01f) player.transform.rotation = Quaternion.LookRotation(face);
                            yield return null;
                        }
                        yield return Shot("worn_" + row.weapon + "_" + side);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the host's side of a full round. The guest has credits to spend before the lever is
        /// pulled, and the tests run in order A through F once the ship has landed.
        /// </summary>
        private IEnumerator RoleHost(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            // Leaves the terminal first if the host is using it.
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);

            float waited = 0f;
            while (StartOfRound.Instance.connectedPlayersAmount < 1)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 150f) { Note("FAIL host", "nobody joined"); yield break; }
            }
            yield return new WaitForSecondsRealtime(8f);
            PlayerControllerB guest = StartOfRound.Instance.allPlayerScripts
                .FirstOrDefault(p => p != null && p != player && p.isPlayerControlled);
            // A joined count with no matching player object ends the test.
            if (guest == null) { Note("FAIL host", "no second player object"); yield break; }
            Note("host.guest_joined", "players " + (StartOfRound.Instance.connectedPlayersAmount + 1)
                + ", guest is player " + guest.playerClientId
                + ", channel open " + Net.Bound + ", host " + Net.IsHost);

            // Credits for the guest to spend before the ship leaves.
            terminal.groupCredits = 1000;
            // Pushes the 1000 credits to clients together with the current dropship item count.
            // Ten seconds are then given for the guest to shop.
            terminal.SyncGroupCreditsServerRpc(1000, terminal.numberOfItemsInDropship);
            yield return new WaitForSecondsRealtime(10f);
            Note("host.credits_after_guest_shopping", terminal.groupCredits
                + " (1000 less the guest's bat 40 and berserk 110 = 850)");

            Cyberware.Grant(Guns.Unity.id);
            Cyberware.Grant(Launchers.ProjectileLauncher.id);
            // Pulling the lever starts the round; landing is awaited for up to 120 s.
            UnityEngine.Object.FindObjectOfType<StartMatchLever>().StartGame();
            waited = 0f;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(6f);

            // Local death stays off for test A and the sane shot, is switched on only for the
            // psychotic shot, and is switched off again at test C.
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            Transform cam = player.gameplayCamera.transform;

            // A: the Unity against a thumper placed in view.
            rig.Unity.Toggle();
            yield return new WaitForSecondsRealtime(1.5f);
            // The thumper type is found as the EnemyType whose prefab carries a CrawlerAI.
            EnemyType thumperType = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<CrawlerAI>() != null);
            NavMeshHit spot = default; bool found = false;
            // Tries 24 headings, 15° apart, for a full circle. Each sample is 8 m from the camera
            // and snapped to the NavMesh within 3 m, and it is kept only if the line from the
            // camera to 0.6 m above it is clear. The first heading that passes wins: a=6 is 90°
            // right of world forward.
            for (int a = 0; a < 24 && !found; a++)
            {
                Vector3 dir = Quaternion.Euler(0f, a * 15f, 0f) * Vector3.forward;
                if (NavMesh.SamplePosition(cam.position + dir * 8f, out NavMeshHit hit, 3f, NavMesh.AllAreas)
                    && !Physics.Linecast(cam.position, hit.position + Vector3.up * 0.6f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                { spot = hit; found = true; }
            }
            // These are the baselines for the quota and the sent-message count after the thumper
            // fight.
            int quota0 = TimeOfDay.Instance.quotaFulfilled, sent0 = Net.Sent;
            int shots;
            if (thumperType != null && found)
            {
                RoundManager.Instance.SpawnEnemyGameObject(spot.position, 0f, -1, thumperType);
                yield return new WaitForSecondsRealtime(1.5f);
                // The thumper is taken as the last CrawlerAI in the spawned-enemies list, which
                // should be the one just spawned.
                EnemyAI enemy = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is CrawlerAI);
                shots = 0;
                // Held on it and fired at the gun's own rate, eleven shots at most.
                while (enemy != null && !enemy.isEnemyDead && shots < 11)
                {
                    // Speed is zeroed on every pass so the thumper stays where it is aimed at.
                    enemy.agent.speed = 0f;
                    cam.rotation = Quaternion.LookRotation(enemy.transform.position + Vector3.up * 0.5f - cam.position);
                    // Waiting for the end of the frame lets the new camera rotation take effect
                    // before the ray is described and the shot fired.
                    yield return new WaitForEndOfFrame();
                    if (shots < 2) Note("host.A_bullet_path", rig.Unity.DescribeRay()
                        + "; thumper health " + enemy.enemyHP + ", " + Vector3.Distance(cam.position, enemy.transform.position).ToString("0.0")
                        + " m away, magazine " + rig.Unity.Magazine + ", " + rig.Unity.StateName);
                    bool went = rig.Unity.TryFire();
                    // shots is pre-incremented, so detailed notes are written for shots 1 and 2
                    // only. The loop stops at 11 shots or when the enemy dies.
                    if (++shots <= 2) Note("host.A_fired", went + ", thumper health " + enemy.enemyHP
                        + ", hits landed " + rig.Unity.HitsLanded);
                    // The extra 0.1 s keeps each TryFire past the gun's own fire interval.
                    yield return new WaitForSecondsRealtime(Guns.Unity.fireInterval + 0.1f);
                }
                yield return new WaitForSecondsRealtime(1f);
                Note("host.A_shots", shots + " Unity shots, thumper dead " + (enemy == null || enemy.isEnemyDead)
                    + ", quota " + quota0 + " -> " + TimeOfDay.Instance.quotaFulfilled
                    + ", messages sent " + (Net.Sent - sent0));
            }
            else Note("FAIL host.A", "could not place a thumper in view");
            // The reload is attempted whether or not test A ran.
            rig.Unity.TryReload();
            yield return new WaitForSecondsRealtime(3.5f);

            // B: at the guest while sane.  Nothing should land on them.
            int guestHealth = guest.health, hits0 = rig.Unity.HitsLanded;
            cam.rotation = Quaternion.LookRotation(guest.transform.position + Vector3.up * 1.2f - cam.position);
            yield return new WaitForEndOfFrame();
            rig.Unity.TryFire();
            yield return new WaitForSecondsRealtime(1f);
            Note("host.B_sane_shot_at_guest", "psychotic " + Psychosis.Psychotic + ", hits " + (rig.Unity.HitsLanded - hits0)
                + ", guest health " + guestHealth + " -> " + guest.health + " (no hit expected), guest "
                + Vector3.Distance(cam.position, guest.transform.position).ToString("0.0") + " m away");

            // B again: psychotic, with every implant granted, the same shot at the same place.
            foreach (ImplantsRow row in Implants.All) Cyberware.Grant(row.ware);
            Psychosis.Value = 50f;
            StartOfRound.Instance.allowLocalPlayerDeath = true;
            yield return null;
            guestHealth = guest.health; hits0 = rig.Unity.HitsLanded;
            cam.rotation = Quaternion.LookRotation(guest.transform.position + Vector3.up * 1.2f - cam.position);
            yield return new WaitForEndOfFrame();
            Note("host.B_bullet_path", rig.Unity.DescribeRay());
            rig.Unity.TryFire();
            yield return new WaitForSecondsRealtime(1.5f);
            Note("host.B_psychotic_shot_at_guest", "psychotic " + Psychosis.Psychotic + ", hits " + (rig.Unity.HitsLanded - hits0)
                + ", guest health " + guestHealth + " -> " + guest.health);

            // C: the projectile launcher, every other implant revoked.
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            // Every implant except the launcher is revoked, and Psychosis is set to 100 for the
            // rocket test.
            foreach (ImplantsRow row in Implants.All)
                if (row.ware != Launchers.ProjectileLauncher.id) Cyberware.Revoke(row.ware);
            Psychosis.Value = 100f;
            rig.Unity.Retract();
            yield return new WaitForSecondsRealtime(1.2f);

            // Aims behind the host and slightly upward, with a 0.05 upward bias on the reversed
            // forward vector.
            cam.rotation = Quaternion.LookRotation(-player.transform.forward + Vector3.up * 0.05f);
            yield return new WaitForEndOfFrame();
            sent0 = Net.Sent;
            // TryLauncher returns null on success, so a null result is logged as "fired".
            Note("host.C_rocket", rig.TryLauncher(false) ?? "fired");
            yield return new WaitForSecondsRealtime(4f);
            Note("host.C_blast", Rocket.LastBlast + ", messages sent " + (Net.Sent - sent0));

            // D: a boss 16 m ahead, watched from outside and then with the host inside.
            Vector3 fwd = player.transform.forward;
            // Forward is flattened, then normalized, so the boss spawns 16 m ahead on the
            // horizontal plane.
            fwd.y = 0f;
            Note("host.D_boss_spawned", rig.Bosses.Spawn(player.transform.position + fwd.normalized * 16f, false));
            shots = 0;
            // shots is reused as a plain counter here, giving four one-second position notes.
            while (shots < 4) { yield return new WaitForSecondsRealtime(1f); Note("host.D_boss", Where(rig.Bosses.Boss)); shots++; }

            // The host counts as inside the factory for ten seconds, then is set back outside.
            player.isInsideFactory = true;
            shots = 0;
            while (shots < 10)
            {
                yield return new WaitForSecondsRealtime(1f);
                Note("host.D_boss_host_inside", Where(rig.Bosses.Boss)
                    + "; guest health " + guest.health + ", guest dead " + guest.isPlayerDead + ", hits on players "
                    + (rig.Bosses.Boss != null ? rig.Bosses.Boss.HitsOnPlayer : 0));
                shots++;
            }
            player.isInsideFactory = false;

            quota0 = TimeOfDay.Instance.quotaFulfilled;
            int credits0 = terminal.groupCredits;
            // A single 1000-damage hit is dealt only if a boss exists. The quota and credits are
            // compared two seconds later.
            rig.Bosses.Boss?.TakeHit(1000, false);
            yield return new WaitForSecondsRealtime(2f);
            Note("host.D_boss_killed", Where(rig.Bosses.Boss) + "; quota " + quota0 + " -> "
                + TimeOfDay.Instance.quotaFulfilled + ", credits " + credits0 + " -> " + terminal.groupCredits);

            // E: the horde.
            Note("host.E_horde", Horde.Spawn(player.transform.position, true) + " spawned");
            yield return new WaitForSecondsRealtime(2f);
            Note("host.E_music", HordeMusic.State);
            // Up to fourteen seconds for the guest to die.
            credits0 = terminal.groupCredits;
            shots = 0;
            // The loop breaks only once the guest is dead and shots is above 2, so the earliest
            // exit comes after the fourth second. With no death it runs the full fourteen seconds.
            while (shots < 14) { yield return new WaitForSecondsRealtime(1f); if (guest.isPlayerDead && shots > 2) break; shots++; }
            yield return new WaitForSecondsRealtime(3f);
            Note("host.F_guest_death", "guest dead " + guest.isPlayerDead + ", credits " + credits0 + " -> " + terminal.groupCredits
                + ", messages received in all " + Net.Received + ", sent " + Net.Sent);
            yield return new WaitForSecondsRealtime(3f);
        }
    }
}
