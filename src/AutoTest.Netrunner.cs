/*
 * Runs one scripted check of the netrunner enemy as a coroutine. It lands a round, spawns a
 * netrunner on the host and moves the player around it with teleports and camera turns. It then
 * starts each hack through Netrunner.HostStart and writes every observation with Note, mostly with
 * the expected value in brackets. The steps must stay in this order, because later ones rely on
 * state that earlier ones leave: the same spawned id, grace switched off, cyberware granted or
 * revoked, and where the player stands. The run ends early if the ship never lands or the
 * netrunner never appears, and the look test ends it after its seat shots.
 */
using BepInEx;
using BepInEx.Bootstrap;
using GameNetcodeStuff;
using HarmonyLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    partial class AutoTest : MonoBehaviour
    {
        // Lands a round, spawns a netrunner near the player, photographs it,
        // then runs each of its hacks and the death sale, noting every result.
        IEnumerator NetrunnerOnly(Rig rig, PlayerControllerB player)
        {
            // Rig input stays ignored while the scripted teleports and camera turns run.
            Rig.IgnoreInput = true;
            // May be null. Every later use of the terminal, including all the credit readings,
            // checks for that and reads 0 instead.
            Terminal terminal = FindObjectOfType<Terminal>();

            StartOfRound game = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;
            // Leaves an open terminal menu before the round is started.
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal();
            // All waits here are real-time, so the timings hold even if Time.timeScale changes
            // during the round.
            yield return new WaitForSecondsRealtime(2f);

            // Clear weather for the day being tested.
            game.currentLevel.currentWeather = (LevelWeatherType)(-1);
            // Starts the round straight through the lever. Landing is then polled once per real
            // second.
            Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            // Gives up after just over 120 s. The test is waited > 120, so the 121st one-second
            // tick writes the failure and ends the coroutine.
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                waited += 1f;
                if (waited > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            // A few more seconds after landing before anything is read.
            yield return new WaitForSecondsRealtime(4f);
            Note("netrunner.plan", game.currentLevel.PlanetName + ": " + Netrunner.Plan);

            // What the game's own clock shows outside
            yield return Shot("hud_clock_outside");
            // A targetAlpha above 0.1 is read as the clock wanting to show, while the canvas alpha
            // is what is actually drawn. Newlines in the clock text are flattened so the note
            // stays on one line.
            Note("hud.clock", "the game's clock would show: "
                + (HUDManager.Instance.Clock.targetAlpha > 0.1f) + ", its alpha "
                + HUDManager.Instance.Clock.canvasGroup.alpha.ToString("0.00")
                + " (0 wanted), reads "
                + HUDManager.Instance.clockNumber.text.Replace("\n", " "));

            // Netrunners already living are cleared first.
            foreach (MaskedPlayerEnemy cleared in Netrunner.Living())
                round.DespawnEnemyOnServer(cleared.NetworkObject);

            // Resolves a network id to its MaskedPlayerEnemy. Returns null when the id is not
            // among the spawned objects or the object is gone. Both netrunners spawned below are
            // looked up this way.
            Func<ulong, MaskedPlayerEnemy> find = id =>
            {
                NetworkObject n;
                return NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(id, out n)
                    && n != null ? n.GetComponent<MaskedPlayerEnemy>() : null;
            };

            // A random inside node as the seat, then the nearest node between
            // 4 and 12 m away with a clear line to it as the place to stand.
            GameObject[] ins = round.insideAINodes.Where(x => x != null).ToArray();
            // Shuffles the nodes by random keys and takes the first. If the level has no inside
            // nodes, First has nothing to return and throws.
            Vector3 seat = ins.OrderBy(x => UnityEngine.Random.value).First().transform.position;
            // The line from 1.6 m above a node to 1 m above the seat must be free of level
            // colliders. Example: clear nodes at 3, 6 and 9 m give the one at 6 m, since 3 is too
            // close. If none qualifies, the point 4 m along world forward from the seat is used
            // without the line check.
            Vector3 stand = ins
                .Select(x => x.transform.position)
                .Where(p => Vector3.Distance(p, seat) > 4f && Vector3.Distance(p, seat) < 12f
                    && !Physics.Linecast(p + Vector3.up * 1.6f, seat + Vector3.up * 1f,
                        game.collidersAndRoomMask, QueryTriggerInteraction.Ignore))
                .OrderBy(p => Vector3.Distance(p, seat))
                .DefaultIfEmpty(seat + Vector3.forward * 4f)
                .First();
            Vector3 facing = stand - seat;
            facing.y = 0; // so it stands, not leans, toward the player
            // If the stand point lies directly above the seat, the flat direction is near zero and
            // LookRotation would get a degenerate vector, so world forward is used instead.
            Quaternion rot = Quaternion.LookRotation(facing.sqrMagnitude > 0.01f ? facing : Vector3.forward);

            // Only the yaw of that rotation is passed, so the netrunner turns toward the stand
            // point.
            ulong id = Netrunner.HostSpawn(seat, rot.eulerAngles.y);
            yield return new WaitForSecondsRealtime(2.5f);
            MaskedPlayerEnemy runner = find(id);
            // After 2.5 s the id must resolve; otherwise the run stops here.
            if (runner == null) { Note("FAIL netrunner.spawn", "not spawned"); yield break; }
            // The player is still outside the factory at this point, so no hack is expected to
            // start.
            Note("netrunner.outside", "a hack with the only player outside: started "
                + Netrunner.HostStart(id) + " (False wanted)");

            // The inside flag is set by hand next to the teleport, so the next hack attempt finds
            // the player indoors. The 0.3 m lift places the player just above the node.
            player.isInsideFactory = true;
            player.TeleportPlayer(stand + Vector3.up * 0.3f);
            yield return new WaitForSecondsRealtime(1.0f);

            // A point light between the player and the seat, so the model is lit.
            GameObject lampGo = new GameObject("ChromeCompany_TestLamp")
            {
                transform = { position = (stand + seat) * 0.5f + Vector3.up * 2.4f }
            };
            Light lamp = lampGo.AddComponent<Light>();
            lamp.type = LightType.Point;
            lamp.range = 30f;
            // HDRP lights need the HDAdditionalLightData component. Its intensity is given in
            // lumens, and its range is set to match the Light's 30 m.
            HDAdditionalLightData hd = lampGo.AddComponent<HDAdditionalLightData>();
            // Brighter for the look test than for the others.
            hd.SetIntensity(Plugin.TestOnly == "netrunnerlook" ? 70f : 8f, LightUnit.Lumen);
            hd.SetRange(30f);

            // The scan names it carries, its pose and whether the gun is shown
            string scans = string.Join("/", runner.GetComponentsInChildren<ScanNodeProperties>(true)
                .Select(n => n.headerText).ToArray());
            // Scan names are gathered from inactive children too. The gun counts as shown only
            // when the named child exists and is itself active, because activeSelf is read and not
            // activeInHierarchy.
            Note("netrunner.look", Netrunner.LastPose + "; health " + runner.enemyHP
                + " (1 wanted); scan name " + scans
                + "; dressed " + Netrunner.Dressed + "; moved "
                + Vector3.Distance(runner.transform.position, seat).ToString("0.00")
                + " m from its seat; gun shown "
                + (runner.transform.Find("ChromeCompany_ScavGun") != null
                    && runner.transform.Find("ChromeCompany_ScavGun").gameObject.activeSelf)
                + " (False wanted)");
            // The camera is aimed 0.9 m above the enemy's root for the front photo.
            yield return LookShot(player, runner.transform.position + Vector3.up * 0.9f,
                "netrunner_front");

            // The same enemy from beside it
            Vector3 side = Vector3.Cross(Vector3.up, facing.normalized) * 3.2f;
            NavMeshHit nh;
            // Crossing up with the flat facing gives a horizontal perpendicular, here 3.2 m to one
            // side. The side shot is skipped if no navmesh lies within 2 m of that point.
            if (NavMesh.SamplePosition(seat + side, out nh, 2f, NavMesh.AllAreas))
            {
                player.TeleportPlayer(nh.position + Vector3.up * 0.3f);
                yield return new WaitForSecondsRealtime(0.8f);
                yield return LookShot(player, runner.transform.position + Vector3.up * 0.9f,
                    "netrunner_side");
            }

            // Back to the stand point, so the later hacks start from the same place whether or not
            // the side shot ran.
            player.TeleportPlayer(stand + Vector3.up * 0.3f);
            yield return new WaitForSecondsRealtime(0.8f);

            // The look test: its room, pose and animator, then shots from
            // several seats around it, and nothing more.
            if (Plugin.TestOnly == "netrunnerlook")
            {
                // From here on, facing is the enemy's own flattened forward rather than the
                // seat-to-stand line, so the seats ring the pose it actually took.
                facing = runner.transform.forward;
                facing.y = 0f;
                Note("netrunner.room", Netrunner.LastRoom);
                yield return new WaitForSecondsRealtime(0.5f);
                Note("netrunner.laid", Netrunner.LastPose);
                Note("netrunner.align", Netrunner.AlignLog + " | anim root "
                    + (runner.creatureAnimator != null
                        ? runner.creatureAnimator.name + " under "
                            + runner.creatureAnimator.transform.parent.name
                            + ", root motion " + runner.creatureAnimator.applyRootMotion
                        : "?"));
                int shot = 0;
                // The offsets are 2.6 m to either side, one diagonal 2.4 m ahead and 1.6 m to the
                // side, and one 3.2 m straight ahead, all measured from the seat.
                Vector3[] seats =
                {
                    Vector3.Cross(Vector3.up, facing.normalized) * 2.6f,
                    -Vector3.Cross(Vector3.up, facing.normalized) * 2.6f,
                    facing.normalized * 2.4f + Vector3.Cross(Vector3.up, facing.normalized) * 1.6f,
                    facing.normalized * 3.2f,
                };
                foreach (Vector3 s in seats)
                {
                    // Each seat needs navmesh within 1.2 m. A miss is skipped and does not advance
                    // the counter, so shot names stay consecutive, e.g. 0, 1, 2 when one seat
                    // fails.
                    if (NavMesh.SamplePosition(seat + s, out nh, 1.2f, NavMesh.AllAreas))
                    {
                        player.TeleportPlayer(nh.position + Vector3.up * 0.3f);
                        yield return new WaitForSecondsRealtime(0.8f);
                        yield return LookShot(player, runner.transform.position + Vector3.up * 0.7f,
                            "netrunner_seat_" + shot++);
                    }
                }
                // The count shows how many of the four seats found navmesh.
                Note("netrunner.seat_shots", shot + " taken");
                // The look test stops here, so none of the hacks below run for it.
                yield break;
            }

            yield return new WaitForSecondsRealtime(0.5f);

            // A hack while the player still has grace
            Note("netrunner.grace", "the player has " + Netrunner.GraceOf((int)player.playerClientId)
                + "; a hack now: started " + Netrunner.HostStart(id) + " (False wanted, "
                + ChromeCompany.Sheets.Netrunner.Runner.hackGrace + " s of grace)");
            // No grace and a drop every time from here on; the player may die
            // for the short, and owns none of the shop's items.
            Netrunner.NoGrace = true;
            // AlwaysDrop matters at the kill further down, where exactly one Chrome Compressor is
            // expected.
            Netrunner.AlwaysDrop = true;
            // Death is allowed only for the short-circuit reading and is switched off again right
            // after it.
            game.allowLocalPlayerDeath = true;
            foreach (Sheets.ShopRow owned in Sheets.Shop.All)
                if (owned.gives == "item") Cyberware.Revoke(owned.grants);

            // Health and the arc counter are taken before the hack, so the note can show what
            // changed.
            int health = player.health;
            int arcs = Arcs.Started;
            // A default hack with grace now off. The notes after it read this hack as a breach
            // popup, then a short.
            bool begun = Netrunner.HostStart(id);
            // The breach is read after 5 s, and the short after a photo and a further 6 s.
            yield return new WaitForSecondsRealtime(5f);
            Note("netrunner.breach", "begun " + begun + "; popup showing " + BreachHud.Showing
                + " with " + BreachHud.LastName + "; HUD parts torn " + BreachHud.PartsTorn
                + "; icon " + BreachHud.IconNote + "; tracing without the processor "
                + Netrunner.Tracing + " (False wanted)");
            yield return Shot("netrunner_breach");
            yield return new WaitForSecondsRealtime(6f);
            Note("netrunner.short", Netrunner.LastHack + "; health " + health + " -> "
                + player.health + " (" + ChromeCompany.Sheets.Netrunner.Runner.shortDamage
                + " of damage wanted, as the game counts it); arcs started "
                + (Arcs.Started - arcs) + "; popup showing " + BreachHud.Showing
                + " (False wanted)");
            // Death is switched off again now that the short's damage has been read.
            game.allowLocalPlayerDeath = false;

            // The shutdown: the bits it may take are granted first.
            Cyberware.Grant(ChromeCompany.Sheets.Weapons.MantisBlades.id);
            // Of the implants granted here, the note expects mantis and optics off, and stim and
            // armor still on.
            Cyberware.Grant("kiroshi_optics");
            Cyberware.Grant("stim");
            Cyberware.Grant("subdermal_armor");

            // The second argument picks a hack other than the default, which the next note reads
            // as the shutdown. The wait covers the same 5 s plus 6 s gap used for the short.
            Netrunner.HostStart(id, 1);
            yield return new WaitForSecondsRealtime(5f + 6f);
            // A scan started for the reading, stopped again after it
            bool scanning = rig.Scan.TryStart();
            // DownUntil minus Time.time gives the seconds left. For example, 25.0 means it ends 25
            // s from now on the game clock.
            Note("netrunner.shutdown", Netrunner.LastHack + "; down " + Netrunner.Down
                + " for " + (Netrunner.DownUntil - Time.time).ToString("0.0")
                + " s more; off: mantis " + Netrunner.Off(ChromeCompany.Sheets.Weapons.MantisBlades.id)
                + ", optics " + Netrunner.Off("kiroshi_optics")
                + ", processor " + Netrunner.Off("enhanced_processor") + " (True wanted); stim "
                + Netrunner.Off("stim") + ", armor " + Netrunner.Off("subdermal_armor")
                + ", amino " + Netrunner.Off("amino") + ", holsters "
                + Netrunner.Off("holster_system") + " (False wanted); max health "
                + Cyberware.MaxHealth);
            // The scan is stopped only if this check started it.
            if (scanning) rig.Scan.Stop();
            // After 10 more seconds the shutdown is expected to be over.
            yield return new WaitForSecondsRealtime(10f);
            Note("netrunner.shutdown_over", "down " + Netrunner.Down + " (False wanted)");

            // Psychosis: sanity filled first, then read just after the hack,
            // 4 s and 6 s on, and once more after the drain ends.
            Psychosis.Value = Psychosis.Fraction > 0 ? Psychosis.Value / Psychosis.Fraction : 100f;
            // The line above divides Value by Fraction to get the full-scale value. For example,
            // Value 30 at Fraction 0.6 becomes 50, filling sanity; a Fraction of 0 falls back to
            // 100. That full value is kept so it can be restored after the drain.
            float full = Psychosis.Value;
            // Hack 2 is read as the sanity drain in the notes below.
            Netrunner.HostStart(id, 2);
            yield return new WaitForSecondsRealtime(5f + 6f);
            // Sanity is sampled as a percentage just after the hack, 4 s later and 6 s later.
            float atDone = Psychosis.Fraction * 100f;
            yield return new WaitForSecondsRealtime(4f);
            float after4 = Psychosis.Fraction * 100f;
            yield return new WaitForSecondsRealtime(2f);
            float after6 = Psychosis.Fraction * 100f;
            // The drain flag is taken at the 6 s mark, before the next wait.
            bool stillDraining = Netrunner.Draining;
            yield return new WaitForSecondsRealtime(6f);
            // The second reading in this note comes 6 s after the 6 s sample.
            Note("netrunner.sanity5", "6 s on " + after6.ToString("0") + "%, draining "
                + stillDraining + " (False wanted: it lasts "
                + ChromeCompany.Sheets.Netrunner.Runner.sanityTime + " s); 6 s later "
                + (Psychosis.Fraction * 100f).ToString("0")
                + "% (higher wanted if the load is within the limit: over by "
                + Psychosis.Over + ")");
            yield return new WaitForSecondsRealtime(1f);
            Note("netrunner.sanity", Netrunner.LastHack + "; sanity just after "
                + atDone.ToString("0") + "%, 4 s on " + after4.ToString("0")
                + "% (about 20 lower wanted), 20 s on "
                + (Psychosis.Fraction * 100f).ToString("0") + "% ("
                + ChromeCompany.Sheets.Netrunner.Runner.sanityFloor
                + " wanted); still draining " + Netrunner.Draining + " (False wanted)");
            // Puts sanity back to the filled value so the later checks start full.
            Psychosis.Value = full;

            // With the processor: tracing from behind a wall, and whether
            // Canto finds it when aimed at and when turned away
            Cyberware.Grant("enhanced_processor");
            Cyberware.Grant("canto_mk6");

            // The reverse of the stand search: nodes 8 to 40 m away whose line to the seat is
            // blocked, nearest first. If none qualifies, the stand point is used, and the wall
            // flag in the note shows whether a blocked spot was really found.
            Vector3 hidden = ins
                .Select(x => x.transform.position)
                .Where(p => Vector3.Distance(p, seat) > 8f && Vector3.Distance(p, seat) < 40f
                    && Physics.Linecast(p + Vector3.up * 1.6f, seat + Vector3.up * 1f,
                        game.collidersAndRoomMask, QueryTriggerInteraction.Ignore))
                .OrderBy(p => Vector3.Distance(p, seat))
                .DefaultIfEmpty(stand)
                .First();
            player.TeleportPlayer(hidden + Vector3.up * 0.3f);
            yield return new WaitForSecondsRealtime(0.8f);
            // The lift counter and the real carry weight are kept. Weight is then set to 2, so the
            // note can show what the game counts during the hack and on how many frames it was
            // lifted.
            int lifted = Netrunner.WeightLifted;
            float carried = player.carryWeight;
            player.carryWeight = 2f;
            Netrunner.HostStart(id);
            yield return new WaitForSecondsRealtime(2f);
            yield return LookShot(player, runner.transform.position + Vector3.up * 1f,
                "netrunner_traced");
            // Points the camera at 1 m above the enemy for the aimed Canto query.
            player.gameplayCamera.transform.rotation = Quaternion.LookRotation(
                runner.transform.position + Vector3.up * 1f
                    - player.gameplayCamera.transform.position);
            EnemyAI cantoAimed = Netrunner.CantoTarget(player.gameplayCamera.transform);
            // Points the camera exactly the opposite way, so the same query runs with the enemy
            // straight behind.
            player.gameplayCamera.transform.rotation = Quaternion.LookRotation(
                -(runner.transform.position - player.gameplayCamera.transform.position));
            EnemyAI cantoTurnedAway = Netrunner.CantoTarget(player.gameplayCamera.transform);
            Note("netrunner.processor", "behind a wall "
                + Vector3.Distance(hidden, seat).ToString("0") + " m off (wall between: "
                + Physics.Linecast(hidden + Vector3.up * 1.6f, seat + Vector3.up * 1f,
                    game.collidersAndRoomMask, QueryTriggerInteraction.Ignore)
                + "); tracing " + Netrunner.Tracing + " (True wanted); Canto finds it when aimed "
                + (cantoAimed != null) + " (True wanted), when turned away "
                + (cantoTurnedAway != null) + " (False wanted); weight: the game counts "
                + player.carryWeight.ToString("0.0") + ", lifted on "
                + (Netrunner.WeightLifted - lifted) + " frame(s)");
            // Restores the player's own carry weight after the reading.
            player.carryWeight = carried;

            // Killed while hacking: the hack is cut off, the popup goes and the bounty pays
            int credits = terminal != null ? terminal.groupCredits : 0;
            int cut = Netrunner.Cancelled;
            // One point of damage from the player. This matches the health of 1 checked in the
            // look note, so the blow is expected to kill mid-hack.
            runner.HitEnemy(1, player, true);
            yield return new WaitForSecondsRealtime(2.5f);
            // The drop count is read 2.5 s after the kill.
            Note("netrunner.compressor", "Chrome Compressors left: " + Netrunner.Drops + " (1 wanted)");
            Note("netrunner.killed", "dead " + runner.isEnemyDead + "; " + Netrunner.LastHack + "; hacks cut off "
                + (Netrunner.Cancelled - cut) + " (1 wanted); popup showing " + BreachHud.Showing
                + ", tracing " + Netrunner.Tracing + " (False wanted); credits " + credits + " -> "
                + (terminal != null ? terminal.groupCredits : 0) + " ("
                + ChromeCompany.Sheets.Bounties.Netrunner.reward + " more wanted); bounty line "
                + Bounty.Line);

            // A second one, struck by nobody and caught in a blast
            ulong second = Netrunner.HostSpawn(stand, 0f);
            yield return new WaitForSecondsRealtime(2.5f);
            MaskedPlayerEnemy other = find(second);
            // If the second netrunner is missing, nothing is noted and the run goes on to the
            // death sale.
            if (other != null)
            {
                // Both the blow and the explosion come from no player. The change in the shielded
                // counter shows how many of them were turned away.
                int shielded = Netrunner.Shielded;
                other.HitEnemy(5, null, true);
                Landmine.SpawnExplosion(other.transform.position + Vector3.up, false, 3f, 4f, 0);
                yield return new WaitForSecondsRealtime(1f);
                Note("netrunner.shielded", "struck by nobody and caught in a blast: dead "
                    + other.isEnemyDead + " (False wanted), health " + other.enemyHP
                    + ", blows turned away " + (Netrunner.Shielded - shielded));
                // This netrunner is removed so it cannot affect the death checks.
                round.DespawnEnemyOnServer(other.NetworkObject);
            }

            // What a death does to what the player owns: sold, then the body
            // saved once and lost once.
            foreach (Sheets.ShopRow owned in Sheets.Shop.All)
                if (owned.gives == "item") Cyberware.Revoke(owned.grants);
            // After the shop items are revoked, exactly armor, processor and pistol are owned, and
            // the note expects two of them to go with the body.
            Cyberware.Grant("subdermal_armor");
            Cyberware.Grant("enhanced_processor");
            Cyberware.Grant(ChromeCompany.Sheets.Guns.Unity.id);
            // Credits are set to a known 1000 before the sale.
            if (terminal != null) terminal.groupCredits = 1000;
            // The sale's return value goes into the note as is.
            int sale = Cyberware.SellAllOnDeath();
            yield return new WaitForSecondsRealtime(0.6f);
            string sold = "sale " + sale + "; with the body "
                + Cyberware.WithBody + " (2 wanted); owns armor "
                + Cyberware.Has("subdermal_armor") + ", pistol " + Cyberware.Has(Sheets.Guns.Unity.id)
                + " (False, False wanted)";
            // true is read as the body being saved: armor and processor come back, the pistol does
            // not.
            Cyberware.ResolveBody(true);
            Note("netrunner.body_saved", sold + " || " + Cyberware.LastBody + "; owns armor "
                + Cyberware.Has("subdermal_armor") + ", processor " + Cyberware.Has("enhanced_processor")
                + " (True, True wanted), pistol " + Cyberware.Has(Sheets.Guns.Unity.id) + " (False wanted)");

            // Credits before the second death, compared after the body is lost.
            int before = terminal != null ? terminal.groupCredits : 0;
            Cyberware.SellAllOnDeath();
            // false is read as the body being lost, so the armor is expected gone.
            Cyberware.ResolveBody(false);
            yield return new WaitForSecondsRealtime(0.8f);
            Note("netrunner.body_lost", Cyberware.LastBody + "; owns armor "
                + Cyberware.Has("subdermal_armor") + " (False wanted); credits " + before + " -> "
                + (terminal != null ? terminal.groupCredits : 0));
            // A last pause before the coroutine finishes.
            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
