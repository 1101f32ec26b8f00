/*
 * Runs the Cerberus test as a single coroutine that lands the ship, puts the player on the navmesh
 * near the closest outside node, and waits for CerberusDirector.Mech to appear. It then walks
 * through patrol, pictures, sight checks and the hunt, reading shared static counters on
 * CerberusMech, CerberusHud and Warm and turning CerberusMech.TestHold on and off between phases.
 * TestHold is on while the player is moved around for pictures and sight checks, off for the hunt,
 * and on again at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    internal partial class AutoTest : UnityEngine.MonoBehaviour
    {
        // The Cerberus's own test. Lands the ship, stands the player in the open near the
        // nearest outside node, waits for it to arrive, then shoots the warning, the model,
        // the taunt line and the HUD glitch, checks what it can see, and watches it hunt.
        // The numbers go to the test log.
        private IEnumerator CerberusOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
        {
            // Rig input is turned off before the terminal is left and the lever is pulled, and it
            // is not turned back on in this method.
            Rig.IgnoreInput = true;
            var term = Object.FindObjectOfType<Terminal>();
            // The terminal is quit only when the player is in its menu and a Terminal exists in
            // the scene.
            if (player.inTerminalMenu && term != null) term.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            Note("cerberus.content", "model file there " + CerberusDirector.Available + " (" + CerberusDirector.ModelPath + ")");
            Object.FindObjectOfType<StartMatchLever>().StartGame();
            var t = 0f;
            // Polls once per real second. The check is t > 120, so the failure is logged on the
            // 121st poll without a landing and the test ends there.
            while (!StartOfRound.Instance.shipHasLanded) { yield return new WaitForSecondsRealtime(1f); t += 1f; if (t > 120f) { Note("FAIL landing", "never landed"); yield break; } }
            yield return new WaitForSecondsRealtime(4f);
            StartOfRound.Instance.allowLocalPlayerDeath = false;     // this test never kills anyone

            Note("cerberus.plan", CerberusDirector.Plan);
            // Null nodes are dropped first. First throws on an empty array, so the level needs at
            // least one outside node.
            var picks = RoundManager.Instance.outsideAINodes.Where(n => n != null).ToArray();
            var here = player.transform.position;
            var outside = picks.OrderBy(n => Vector3.Distance(n.transform.position, here)).First().transform.position;
            NavMeshHit hit;
            // Samples every navmesh area within 6 m of a point 2 m above the node. If nothing is
            // found, the raw node position is kept, and the player is put 0.5 m above it.
            if (NavMesh.SamplePosition(outside + Vector3.up * 2f, out hit, 6f, ~0)) outside = hit.position;
            player.TeleportPlayer(outside + Vector3.up * 0.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);

            // The warning. Shot a beat after the start, while it is still fresh.
            Note("warm.before", Warm.Report + "; pictures so far " + Warm.Pictures + ", models built " + Warm.Built);
            // HostWarn is called inside the string, so building this note is what starts the
            // warning.
            Note("cerberus.warn", "started " + CerberusDirector.HostWarn() + ", warnings " + CerberusDirector.Warnings);
            yield return new WaitForSecondsRealtime(1.5f);
            yield return Shot("cerberus_tip1");
            yield return new WaitForSecondsRealtime(12f);
            yield return Shot("cerberus_countdown");

            var worstFrame = 0f;
            var cold = 0f;
            // Waits up to 40 s of scaled time for the mech. Frame lengths only count once the wait
            // passes 28 s, and they are read from unscaled time so the ms figure is wall-clock.
            while (CerberusDirector.Mech == null && cold < 40f)
            {
                yield return null;
                cold += Time.deltaTime;
                if (cold > 28f) worstFrame = Mathf.Max(worstFrame, Time.unscaledDeltaTime);
            }
            // Five more frames are always sampled, so the frames right after arrival are measured
            // even when it arrived before the 28 s mark.
            for (var f = 0; f < 5; f += 1)
            {
                yield return null;
                worstFrame = Mathf.Max(worstFrame, Time.unscaledDeltaTime);
            }

            var mech = CerberusDirector.Mech;
            // A null mech here means 40 s went by with no arrival.
            if (mech == null) { Note("FAIL cerberus", "never arrived"); yield break; }
            Note("cerberus.arrived", CerberusDirector.Last + "; " + mech.Info);

            // worstFrame is in seconds, so a 0.045 s frame is logged as "45 ms".
            Note("warm.at_arrival", "handed over ready-built " + Warm.Handed + ", built on the spot " + Warm.ColdLoads
                + "; longest frame while it arrived " + (worstFrame * 1000f).ToString("0") + " ms");

            player.isInsideFactory = true;            // so the hunt patrols
            var patrolStart = Time.time;
            var nextReport = 0f;
            var lastChecked = 0;
            // Patrols until it has checked two stops or the time runs out.
            while (Time.time - patrolStart < 110f && CerberusMech.Checked < (Plugin.TestOnly == "cerberus2" ? 0 : 2))
            {
                yield return null;
                // Notes each rise in Checked under its new count. If the count jumps by two in one
                // frame, only one note is written.
                if (CerberusMech.Checked > lastChecked) { lastChecked = CerberusMech.Checked; Note("cerberus.patrol_" + lastChecked, "after " + (Time.time - patrolStart).ToString("0") + " s it has checked " + CerberusMech.LastCheck + "; " + mech.Info); }
                // nextReport starts at 0, so the first frame reports as "00s", and after that
                // every 15 s.
                if (Time.time >= nextReport) { nextReport = Time.time + 15f; Note("cerberus.patrol_at_" + (Time.time - patrolStart).ToString("00") + "s", Vector3.Distance(mech.Position, StartOfRound.Instance.middleOfShipNode.position).ToString("0") + " m from the ship, " + mech.Info); }
            }
            Note("cerberus.patrol", "route: " + CerberusMech.RouteInfo + "; stops checked " + CerberusMech.Checked + ", last " + CerberusMech.LastCheck);
            player.isInsideFactory = false;
            // The hold is set before the player is moved around for pictures, so the mech's
            // position stays a fixed reference.
            CerberusMech.TestHold = true;
            yield return new WaitForSeconds(1f);

            var cam = player.gameplayCamera.transform;
            // Three viewpoints, measured from the body's axes: 9 m ahead, 9 m to the right, and
            // 4.5 m ahead plus 2 m right (about 4.9 m away).
            var angles = new[] { new { name = "front", off = mech.Body.transform.forward * 9f }, new { name = "side", off = mech.Body.transform.right * 9f }, new { name = "close", off = mech.Body.transform.forward * 4.5f + mech.Body.transform.right * 2f } };
            for (var i = 0; i < angles.Length; i += 1)
            {
                var o = angles[i];
                var c = mech.Position + o.off;
                NavMeshHit ch;
                // Each viewpoint snaps to navmesh within 5 m. If none is found, the raw offset is
                // used.
                if (NavMesh.SamplePosition(c, out ch, 5f, ~0)) c = ch.position;
                player.TeleportPlayer(c + Vector3.up * 0.4f, false, 0f, false, true);
                // Turns the player toward the mech on the flat plane for 25 frames before each
                // shot. Turning is skipped within 0.1 m, where LookRotation would get a near-zero
                // vector.
                for (var f = 0; f < 25; f += 1)
                {
                    var lk = mech.Position - player.transform.position; lk.y = 0f;
                    if (lk.sqrMagnitude > .01f) player.transform.rotation = Quaternion.LookRotation(lk);
                    yield return null;
                }
                yield return Shot("cerberus_" + o.name);
            }

            // The taunt line, then the HUD's own glitch.
            var mechBounds = new Bounds(mech.Position, Vector3.zero);
            // The box starts as a zero-size box at the mech's position, so with no renderers it
            // reports 0 m in every size. bounded counts the renderers folded in.
            var bounded = 0;
            foreach (var r in mech.Body.GetComponentsInChildren<Renderer>()) { mechBounds.Encapsulate(r.bounds); bounded += 1; }
            var wait = Time.time;
            // Waits at most 16 s for the first taunt line and goes on to the shot either way.
            while (CerberusHud.Taunts == 0 && Time.time - wait < 16f) { yield return null; }
            yield return new WaitForSeconds(1.2f);
            yield return Shot("cerberus_taunt");
            var watch = Time.time;
            // Takes a snapshot of the glitch count so the loop below can wait up to 14 s for it to
            // change.
            var glitches = CerberusHud.Glitches;
            while (CerberusHud.Glitches == glitches && Time.time - watch < 14f) yield return null;
            yield return new WaitForSeconds(0.4f);
            yield return Shot("cerberus_glitch");
            Note("cerberus.glitched", CerberusHud.AllGlitched);
            Note("cerberus.hud", "lines shown " + CerberusHud.Taunts + ", last " + CerberusHud.LastTaunt + "; HUD parts glitched " + CerberusHud.Glitches + ", last " + CerberusHud.LastGlitch);
            Note("cerberus.model", "has model " + mech.HasModel + ", " + bounded + " drawn part(s), stands " + mechBounds.size.y.ToString("0.0") + " m tall, " + mechBounds.size.x.ToString("0.0") + " x " + mechBounds.size.z.ToString("0.0") + " m across; " + mech.Info);

            // Whether it sees the player, standing and crouched, near and far.
            System.Func<float, bool, bool> standIn = (dist, crouch) =>               // sit just inside a sight, at crouch height or standing
            {
                // The lambda always returns true. It sets crouch, places the player dist metres
                // along the body's forward, snaps within 2 m, and lifts them 0.2 m.
                player.isCrouching = crouch;
                var at = mech.Position + mech.Body.transform.forward * dist;
                NavMeshHit h;
                if (NavMesh.SamplePosition(at, out h, 2f, ~0)) at = h.position;
                player.TeleportPlayer(at + Vector3.up * 0.2f, false, 0f, false, true);
                return true;
            };
            // Four cases in order: 25 m standing, 25 m crouched, 11 m crouched, 11 m standing.
            foreach (var rule in new[] { new { m = 25f, c = false }, new { m = 25f, c = true }, new { m = 11f, c = true }, new { m = 11f, c = false } })
            {
                standIn(rule.m, rule.c);
                yield return new WaitForSeconds(1.2f);
                // Crouch is set again after the wait, so it matches the case when Sees is asked.
                player.isCrouching = rule.c;
                var real = Vector3.Distance(mech.Position, player.transform.position);
                // Measures the true distance (snapping can move the player off the intended mark)
                // and a trigger-free line from 2.2 m above the mech to the camera. Both sit beside
                // mech.Sees in the note.
                var clear = !Physics.Linecast(mech.Position + Vector3.up * 2.2f, cam.position,
                    StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);
                Note("cerberus.sees_" + (rule.c ? "crouched_still" : "standing") + "_" + rule.m.ToString("0") + "m",
                    mech.Sees(player) + " (really " + real.ToString("0") + " m away, clear line " + clear
                    + "; sheet: crouched and still is hidden beyond "
                    + ChromeCompany.Sheets.Cerberus.Mk2.hiddenWithin + " m)");
            }
            // Crouch is cleared so the hunt starts with a standing player.
            player.isCrouching = false;

            // Stand the player well ahead of it and let it hunt.
            {
                var at = mech.Position + mech.Body.transform.forward * 30f;
                NavMeshHit h;
                // Snaps the point 30 m ahead to navmesh within 8 m, using a wider radius than the
                // sight checks.
                if (NavMesh.SamplePosition(at, out h, 8f, ~0)) at = h.position;
                player.TeleportPlayer(at + Vector3.up * 0.3f, false, 0f, false, true);
            }
            yield return new WaitForSeconds(0.5f);
            // Fear is read before the hold is released, as the baseline for the summary.
            var fearBefore = StartOfRound.Instance.fearLevel;
            CerberusMech.TestHold = false;            // a player is there; it hunts, as it would

            // Watching it hunt: the speed actually reached, the fear once the chase is on,
            // and pictures of the chase and of the kill.
            var takenBefore = CerberusMech.Taken;            // count the whole run, not just this bit
            // Times are seconds since t0, and -1 marks a phase that has not happened yet.
            var t0 = Time.time;
            var fastest = 0f;
            var chaseBegan = -1f;
            var killBegan = -1f;
            var fearShout = -1f; var chasePictured = false;
            var shotsSoFar = 0;
            while (Time.time - t0 < 45f)
            {
                yield return null;
                // Face it, except while it is killing.
                var face = mech.Position - player.transform.position; face.y = 0f;
                // Facing is skipped during Kill, so the test does not rotate the player while the
                // mech has them.
                if (face.sqrMagnitude > .01f && mech.Now != CerberusMech.State.Kill)
                    player.transform.rotation = Quaternion.LookRotation(face);
                fastest = Mathf.Max(fastest, mech.ShownSpeed);
                if (mech.Now == CerberusMech.State.Chase && chaseBegan < 0f)
                { chaseBegan = Time.time - t0; Note("cerberus.chase_begins", "after " + chaseBegan.ToString("0.0") + " s: " + CerberusMech.LastSight + "; " + mech.Info); }
                // Fear is read once, on the first frame more than 0.2 s after the chase began.
                if (chaseBegan >= 0f && fearShout < 0f && Time.time - t0 > chaseBegan + 0.2f)
                { fearShout = StartOfRound.Instance.fearLevel; }
                // Picture the chase once it is close enough to show.
                if (mech.Now == CerberusMech.State.Chase && !chasePictured && (face.magnitude) < 14f)
                {
                    // The flag is set before the shot yields, so only one chase picture is taken.
                    chasePictured = true;
                    yield return Shot("cerberus_chase");
                }
                if (mech.Now == CerberusMech.State.Kill && killBegan < 0f)
                { killBegan = Time.time - t0; Note("cerberus.kill_begins", "after " + killBegan.ToString("0.0") + " s, " + face.magnitude.ToString("0.0") + " m away; " + mech.Info); }
                // Up to six pictures are taken, the nth one due at killBegan + 0.4 + n·1.4 s; for
                // example, picture 2 is due at 3.2 s. Each Shot yields, so later pictures can land
                // late.
                if (killBegan >= 0f && shotsSoFar < 6 && Time.time - t0 > killBegan + 0.4f + shotsSoFar * 1.4f)
                { yield return Shot("cerberus_pov_" + shotsSoFar++); }
                // Leaves the loop 1.5 s after the sheet's kill time has passed since the kill
                // began. Otherwise the loop ends at 45 s.
                if (killBegan >= 0f && Time.time - t0 > killBegan + ChromeCompany.Sheets.Cerberus.Mk2.killTime + 1.5f) break;
            }

            Note("cerberus.arms", CerberusMech.ArmsInfo);
            Note("cerberus.facts", CerberusMech.FactsLog);
            // Reports whether move input came back and where the camera's local position ended up
            // after the kill view.
            Note("cerberus.pov", CerberusMech.PovInfo + "; moving allowed again " + (!player.disableMoveInput) + ", view back in place " + player.gameplayCamera.transform.localPosition.ToString("0.00"));
            // If no chase began, fearShout stays -1 and is logged as "-1.00". The taken figure is
            // a difference from the count read before the hunt.
            Note("cerberus.summary", "fastest " + fastest.ToString("0.0") + " m/s (sheet chase " + ChromeCompany.Sheets.Cerberus.Mk2.chaseSpeed
                + "); fear " + fearBefore.ToString("0.00") + " -> " + fearShout.ToString("0.00") + " on being chased; taken "
                + (CerberusMech.Taken - takenBefore) + " time(s) (the test keeps the player alive); spotted "
                + CerberusMech.Spotted + ", passed over while hidden " + CerberusMech.HiddenPassed + "; now " + mech.Info);
            // The hold is set again so the mech stays put once the test ends.
            CerberusMech.TestHold = true;
            yield break;
        }
    }
}
