/*
 * Runs in-game checks of the sanity meter and its effects, the SMG and stim, and player walking,
 * jumping and ladder climbing. Each check is a coroutine that sets game state, waits in real or
 * scaled time, and records each measured value beside the sheet value it should match through
 * Note, with screenshots saved into dir by Shot. The three test coroutines take the rig and the
 * local player, set IgnoreInput, close an open terminal, then go through their stages in a fixed
 * order. The psychosis and sanity tests change the static Psychosis meter and implants, and they
 * save the sanity value to put back at the end. MovementChecks and LadderCheck press keys by
 * feeding built keyboard states through Hold.
 */
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using static ChromeCompany.Rig;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Stages run in order: implant load, regeneration within the limit, reading over the limit
        /// before landing, the landing refill, drain, combat gains, the effect ramp, and near-zero
        /// sanity. If the ship has not landed after 90 seconds, the coroutine returns before the
        /// final restore, so the implants and sanity stay as the test left them.
        /// </summary>
        private IEnumerator PsychosisOnly(Rig rig, PlayerControllerB player)
        {
            IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            // The terminal is quit only when the player is in its menu and one exists. The
            // real-time wait after it lets the view settle whatever the time scale.
            if (player.inTerminalMenu && terminal != null)
            {
                terminal.QuitTerminal(true);
            }
            yield return new WaitForSecondsRealtime(2f);

            // Leave the hand as it was found: remember what it carried and the
            // level it held, and put both back when the test is done.
            var had = Implants.All.Where(r => Cyberware.Has(r.ware)).Select(r => r.ware).ToList();
            // Kept as a float for the restore at the end, where it is also stored rounded through
            // SetInt.
            var savedValue = Psychosis.Value;

            // Nothing installed.
            foreach (var row in Implants.All)
            {
                // Every implant is revoked first, so the first load reading is taken from an empty
                // baseline.
                Cyberware.Revoke(row.ware);
            }
            Note("psychosis.load_none", $"{Psychosis.Load} / {Psychosis.Limit}, over {Psychosis.Over}");

            // Three implants.
            Cyberware.Grant("kiroshi_optics");
            Cyberware.Grant("mantis_blades");
            Cyberware.Grant("sandevistan");
            // The bracketed sum is fixed text to compare with the measured load, not a
            // calculation. The expected load is 18.
            Note("psychosis.load_at_limit", $"{Psychosis.Load} / {Psychosis.Limit}, over {Psychosis.Over} (5 + 5 + 8)");

            Psychosis.Value = 50f;
            // This is scaled time, so the expected gain is 2 × regenPerSecond. With a
            // regenPerSecond of 1, sanity should read 52.
            yield return new WaitForSeconds(2f);
            Note("psychosis.regen_within_limit_2s", "sanity 50 -> " + Psychosis.Value.ToString("0.00")
                + " (sheet +" + (2f * Sanity.Meter.regenPerSecond).ToString() + ")");

            // Everything installed.
            foreach (var row in Implants.All)
            {
                // After this loop every implant is installed. The restore at the end relies on
                // that: it only has to revoke the ones that were not held at the start.
                Cyberware.Grant(row.ware);
            }
            Note("psychosis.load_all", $"{Psychosis.Load} / {Psychosis.Limit}, over {Psychosis.Over}");

            Psychosis.Value = 60f;
            yield return new WaitForSeconds(3f);
            // The reading after 3 s is logged against 60, the value sanity keeps if it does not
            // move before landing.
            Note("psychosis.orbit_3s", "sanity " + Psychosis.Value.ToString("0.00") + " (60 if frozen)");

            // Landing refills some sanity.
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                waited += 1f;
                // The check is strictly greater than, so the failure is noted on the 91st poll.
                if (waited > 90f)
                {
                    Note("FAIL landing", "never landed");
                    yield break;
                }
            }
            // Dying is switched off for the rest of the test.
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            yield return null;
            // Two frames pass so the landing's change to sanity has been applied before it is
            // read.
            yield return null;
            Note("psychosis.on_landing", "sanity " + Psychosis.Value.ToString("0.00")
                + " (60 + 20 refill, less a moment of drain)");

            // Over the limit, sanity drains.
            var before = Psychosis.Value;
            yield return new WaitForSeconds(4f);
            // The expected loss is Over × drainPerPoint × 4 s. For example, Over 10 and
            // drainPerPoint 0.1 give 4.00.
            Note("psychosis.drain_4s", (before - Psychosis.Value).ToString("0.00")
                + " lost; sheet says " + (Psychosis.Over * Sanity.Meter.drainPerPoint * 4f).ToString("0.00"));

            yield return new WaitForSecondsRealtime(2f);
            yield return Shot("psychosis_80");

            // Hitting and killing something hands some back. The hit is
            // measured on its own so the gain is what the kill itself is worth.
            var cam = player.gameplayCamera.transform;
            // FindObjectsOfTypeAll also returns assets that are not in the scene, so the crawler
            // type is found even when none is spawned.
            var type = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x =>
                x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<CrawlerAI>() != null);
            // The spawn point is the navmesh point nearest to 12 m in front of the player,
            // searched within 10 m. If there is no such point or no crawler type, the whole combat
            // section is skipped with no note.
            if (type != null && NavMesh.SamplePosition(player.transform.position + player.transform.forward * 12f,
                out NavMeshHit hit, 10f, NavMesh.AllAreas))
            {
                RoundManager.Instance.SpawnEnemyGameObject(hit.position, 0f, -1, type);
                yield return new WaitForSecondsRealtime(1.5f);
                // LastOrDefault picks the crawler added most recently, which is taken to be the
                // one just spawned.
                var enemy = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is CrawlerAI);
                var hitbox = enemy != null ? enemy.GetComponentInChildren<EnemyAICollisionDetect>() : null;
                if (hitbox != null)
                {
                    var was = Psychosis.Value;
                    // The gain is read right after the call with no yield, so it covers the
                    // 2-damage hit only, with no passing drain.
                    hitbox.Hit(2, cam.forward, player, true, 5);
                    Note("psychosis.hit_monster_2_damage", "sanity +" + (Psychosis.Value - was).ToString("0.00")
                        + " for the hit alone (sheet " + Sanity.Meter.gainPerHit.ToString() + ")");
                    was = Psychosis.Value;
                    enemy.KillEnemy(true);
                    // One frame passes after the kill before the gain is read.
                    yield return null;
                    Note("psychosis.kill", "sanity +" + (Psychosis.Value - was).ToString("0.00")
                        + " for the kill (sheet " + Sanity.Meter.gainPerKill + "), kills counted " + Psychosis.Kills);

                    // A kill the player did not make pays nothing.
                    RoundManager.Instance.SpawnEnemyGameObject(hit.position, 0f, -1, type);
                    yield return new WaitForSecondsRealtime(1.5f);
                    // The alive filter skips the crawler killed above. If none is found, the
                    // reading still spans one frame and shows only drain.
                    var victim = RoundManager.Instance.SpawnedEnemies
                        .LastOrDefault(x => x is CrawlerAI && !x.isEnemyDead);
                    was = Psychosis.Value;
                    if (victim != null)
                    {
                        victim.KillEnemy(true);
                    }
                    yield return null;
                    Note("psychosis.kill_by_nobody", "sanity +" + (Psychosis.Value - was).ToString("0.00")
                        + " (0 expected, less a moment of drain)");
                }
                else
                {
                    Note("FAIL psychosis", "no monster to hit");
                }
            }

            // The ramp: each stage, what the view shows, and a shot of it. Long
            // enough for the blur to reach its new level.
            foreach (var sanity in new float[] { 82f, 72f, 68f, 60f, 45f, 20f })
            {
                Psychosis.Value = sanity;
                yield return new WaitForSecondsRealtime(1.2f);
                // The label uses the float's default text, so 82 becomes
                // "psychosis.effects_at_82".
                Note("psychosis.effects_at_" + sanity.ToString(),
                    $"blur {Psychosis.BlurNow:0.00}, muffle {Psychosis.Cutoff:0} Hz, effect strength " + Psychosis.Lost.ToString("0.00"));
                yield return Shot("psychosis_" + sanity.ToString());
            }

            // Low sanity: the sound is muffled and the view trembles.
            Psychosis.Value = 40f;
            yield return new WaitForSecondsRealtime(3f);
            Note("psychosis.at_40", "muffled to " + Psychosis.Cutoff.ToString("0")
                + " Hz; game filter on " + HUDManager.Instance.audioListenerLowPass.enabled
                + " at " + HUDManager.Instance.audioListenerLowPass.cutoffFrequency.ToString("0") + " Hz");
            Note("psychosis.at_40_view", $"blur {Psychosis.BlurNow:0.00} ({Psychosis.BlurInfo}), tremble {Psychosis.ShakeNow:0.00} deg (none above " + Sanity.Meter.shakeBelow.ToString() + "%)");
            yield return Shot("psychosis_40");

            // A single intermediate reading between the 40 and 5 stages.
            Psychosis.Value = 15f;
            yield return new WaitForSecondsRealtime(1f);
            Note("psychosis.at_15_view", "tremble " + Psychosis.ShakeNow.ToString("0.00") + " deg");

            Psychosis.Value = 5f;
            yield return new WaitForSecondsRealtime(3f);
            Note("psychosis.at_5", "muffled to " + Psychosis.Cutoff.ToString("0")
                + " Hz; game filter on " + HUDManager.Instance.audioListenerLowPass.enabled
                + " at " + HUDManager.Instance.audioListenerLowPass.cutoffFrequency.ToString("0") + " Hz");
            float most = 0f;
            var rest = player.gameplayCamera.transform.localRotation;
            // The largest shake over 60 frames is kept, since one frame's value can miss the peak.
            for (int frame = 0; frame < 60; frame++)
            {
                yield return null;
                most = Mathf.Max(most, Psychosis.ShakeNow);
            }
            // The camera's local rotation is compared with its rotation before the 60 frames to
            // show any turn left behind by the tremble.
            Note("psychosis.at_5_view", $"blur {Psychosis.BlurNow:0.00}, tremble up to {most:0.00} deg over 60 frames (sheet max "
                + Sanity.Meter.shakeMax + "); camera drifted " + Quaternion.Angle(rest, player.gameplayCamera.transform.localRotation).ToString("0.000")
                + " deg (0 if nothing builds up)");
            yield return Shot("psychosis_05");

            // Near zero, with dying switched off.
            Psychosis.Value = 0.05f;
            yield return new WaitForSeconds(1f);
            Note("psychosis.at_zero", "sanity " + Psychosis.Value.ToString("0.00")
                + ", player dead " + player.isPlayerDead + " (the test switches dying off)");

            // Put the hand back exactly as it was found.
            foreach (var row in Implants.All)
            {
                // Everything was granted earlier, so revoking what was not in had leaves exactly
                // the starting set.
                if (!had.Contains(row.ware))
                {
                    Cyberware.Revoke(row.ware);
                }
            }
            Psychosis.Value = savedValue;
            // The saved value is stored rounded to an int. For example, 67.6 is stored as 68.
            Cyberware.SetInt(Sanity.Meter.saveKey, Mathf.RoundToInt(savedValue));
            Note("psychosis.restored", "load " + Psychosis.Load + ", sanity " + Psychosis.Value.ToString("0"));
        }

        /// <summary>
        /// The sanity effects at each level: the red and the glitch bursts, the colour grade, the
        /// laugh and the hallucinated masks, then all of them gone again at full sanity. The
        /// sanity value found at the start is put back at the end.
        /// </summary>
        private IEnumerator SanityFxOnly(Rig rig, PlayerControllerB player)
        {
            IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null)
            {
                terminal.QuitTerminal(true);
            }
            yield return new WaitForSecondsRealtime(2f);
            var savedValue = Psychosis.Value;
            var meter = Sanity.Meter;
            // Sanity runs from full down to 5 and then back to 99, so the last stage checks that
            // the effects clear again.
            foreach (var level in new float[] { 100f, 50f, 20f, 5f, 99f })
            {
                // The burst count is taken before each hold, so the difference in the note counts
                // only the bursts at this level.
                var bursts = SanityGlitch.Bursts;
                // Held every frame, so regeneration can't lift it while the picture catches up
                // and the hallucinations wait out their seconds below the threshold.
                for (float t = 0f; t < meter.hallucinateAfter + 2f; t += Time.unscaledDeltaTime)
                {
                    Psychosis.Value = level;
                    yield return null;
                }
                Note("sanityfx.at_" + level.ToString(), $"shown {Psychosis.Shown:0.00}; red {SanityGlitch.RedNow:0.00} (below {meter.redBelow}%)"
                    + $"; glitch {SanityGlitch.GlitchNow:0.00}, {SanityGlitch.Bursts - bursts} bursts (below {meter.glitchBelow}%)"
                    + $"; grade saturation {Psychosis.GradeSaturation:0}; laugh {Psychosis.LaughVolume:0.00} (below {meter.laughBelow}%)"
                    + $"; hallucinating {Hallucinate.On}, {Hallucinate.Shown} mask(s) (below {meter.hallucinateBelow}% for {meter.hallucinateAfter} s)");
                yield return Shot("sanityfx_" + level.ToString());
            }
            // Only the in-memory value is put back here. Unlike the psychosis test, nothing is
            // written through SetInt.
            Psychosis.Value = savedValue;
            Note("sanityfx.restored", "sanity " + Psychosis.Value.ToString("0"));
        }

        /// <summary>
        /// The refusals are checked first, before anything is granted, then tendons alone, then the
        /// gun and stim. Reordering the grants would invalidate the "before buying" notes.
        /// </summary>
        private IEnumerator SmgOnly(Rig rig, PlayerControllerB player)
        {
            IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null)
            {
                terminal.QuitTerminal(true);
            }
            yield return new WaitForSecondsRealtime(2.5f);
            // The expected amount is written as sheet bonus plus 60. "?" is shown when there is no
            // terminal to read credits from.
            Note("economy.start", $"crew credits {(terminal != null ? terminal.groupCredits.ToString() : "?")} (sheet bonus {Economy.StarterCredits.amount} + the game's 60)");

            // Verbs refuse before the verb's own part is built; buying it is enough.
            player.health = 30;
            Note("heals.stim_before_buying",
                (rig.TryStim() ? "used (wrong)" : "does nothing") + ", owned " + rig.Stim.Owned +
                ", launcher owned " + Cyberware.Has(Launchers.ProjectileLauncher.id));
            Note("moves.dash_before_tendons",
                (rig.TryDash(Vector2.up) ? "dashed (wrong)" : "does nothing") + ", owned " + Dash.Owned);
            yield return Shot("smg_hud_nothing_bought");
            Cyberware.Grant(Upgrades.LegTendons.id);
            // A short wait after the grant, then the same dash must now succeed. The 0.6 s after
            // it lets the dash finish before the gun is set up.
            yield return new WaitForSecondsRealtime(0.3f);
            Note("moves.dash_with_tendons", rig.TryDash(Vector2.up) ? "dashed" : "did nothing (wrong)");
            yield return new WaitForSecondsRealtime(0.6f);

            // Health is back to full so the later stim check starts from a known value.
            player.health = 100;
            Cyberware.Grant(Guns.Saratoga.id);
            Cyberware.Grant(Heals.Stim.id);

            rig.Smg.Toggle();
            // 1.6 s is allowed for the gun to come out before its state is read.
            yield return new WaitForSecondsRealtime(1.6f);
            Note("smg.deployed", rig.Smg.Deployed + " (" + rig.Smg.StateName + ")");
            Transform hand = null;

            // Standing, walking and sprinting: each gait is sampled while it is
            // held, for how far the left hand comes off its place on the gun.
            foreach (var gait in new[] { "still", "walk", "sprint" })
            {
                // Each gait is forced through TestGait for 1.5 s, and TestGait is cleared after
                // the loop.
                rig.Smg.TestGait = gait;
                float maxGap = 0f, maxTurn = 0f, before = 0f, beforeTurn = 0f;
                for (float t = 0f; t < 1.5f; t += Time.unscaledDeltaTime)
                {
                    // before keeps the largest gap and turn the view model reports for the posed
                    // hand. maxGap and maxTurn measure the hand against the gun.
                    before = Mathf.Max(before, ViewModel.LastReachGap);
                    beforeTurn = Mathf.Max(beforeTurn, ViewModel.LastReachTurn);
                    // BoneGap returns text. Samples that do not parse are skipped, so if none
                    // parse, maxGap stays 0.
                    if (float.TryParse(rig.Smg.BoneGap("LeftHand", "w:trigger"), out var gap))
                    {
                        maxGap = Mathf.Max(maxGap, gap);
                    }
                    maxTurn = Mathf.Max(maxTurn, rig.Smg.BoneTurn("LeftHand", "WeaponRight"));
                    yield return null;
                }
                Note("smg.left_hand_" + gait, "as posed, up to " + before.ToString("0.0")
                    + " cm and " + beforeTurn.ToString("0") + " degrees off its place on the gun;"
                    + " after the reach, hand to gun trigger up to " + maxGap.ToString("0.0")
                    + " cm, turned " + maxTurn.ToString("0.0") + " degrees from the gun;"
                    + " now " + rig.Smg.BoneGap("LeftHand", "w:trigger") + " cm (" + rig.Smg.StateName + ")");
                yield return new WaitForEndOfFrame();
                yield return Shot("smg_" + gait);
            }
            rig.Smg.TestGait = null;

            // Firing, and a shot of the tracers.
            yield return new WaitForSecondsRealtime(0.6f);
            // The gun is ticked every frame for half a real second with the same arguments as the
            // shake burst below, then fires once.
            for (float s = 0f; s < 0.5f; s += Time.unscaledDeltaTime)
            {
                rig.Smg.Tick(true, false, false, true, false);
                yield return null;
            }
            rig.Smg.TryFire();
            yield return new WaitForEndOfFrame();
            // The capture is taken directly instead of through Shot, so the 0.4 s pause is skipped
            // and the reload starts sooner.
            ScreenCapture.CaptureScreenshot(Path.Combine(dir, "smg_tracer.png"));

            // Reload: the hand should leave the gun for a fresh magazine. It is
            // sampled throughout, with a shot partway through.
            yield return new WaitForSecondsRealtime(0.3f);
            // The result is kept for the reload note, which is written only after the shake test.
            bool reloading = rig.Smg.TryReload();
            float farthest = 0f;
            for (float s = 0f; s < 2.7f; s += Time.unscaledDeltaTime)
            {
                if (float.TryParse(rig.Smg.BoneGap("LeftHand", "w:trigger"), out var gap))
                {
                    farthest = Mathf.Max(farthest, gap);
                }
                // The window is 1.5 frames wide starting at 1.2 s, so about one frame is captured.
                // At 0.016 s per frame, the window runs from 1.2 s to 1.224 s.
                if (s > 1.2f && s < 1.2f + Time.unscaledDeltaTime * 1.5f)
                {
                    yield return new WaitForEndOfFrame();
                    ScreenCapture.CaptureScreenshot(Path.Combine(dir, "smg_reload.png"));
                }
                yield return null;
            }
            Note("smg.tracers", rig.Smg.Tracers.ToString() + " drawn for " + rig.Smg.ShotsFired + " shots");

            // The gun shakes while it is fired, and lets go of it when it is not.
            // A burst, sampled as it burns rather than after it.
            yield return new WaitForSecondsRealtime(3.5f);
            // GunShake is zeroed so the peak and the samples come from this burst alone.
            Psychosis.GunShake = 0f;
            string builds = "";
            float peak = 0f;
            int startMagazine = rig.Smg.Magazine;
            // next moves forward 0.4 s each time it is reached, so over 1.6 s the log gets samples
            // at about 0, 0.4, 0.8 and 1.2 s.
            for (float t = 0f, next = 0f; t < 1.6f; t += Time.unscaledDeltaTime)
            {
                rig.Smg.Tick(true, false, false, true, false);
                peak = Mathf.Max(peak, Psychosis.GunShake);
                if (t >= next)
                {
                    next += 0.4f;
                    builds += t.ToString("0.0") + "s " + Psychosis.GunShake.ToString("0.00") + " deg, ";
                }
                yield return null;
            }
            // The final shake is read 0.8 s after ticking stops, to show whether it falls off.
            yield return new WaitForSecondsRealtime(0.8f);
            Note("smg.shake_builds", builds + "peak " + peak.ToString("0.00") + " (sheet max " + Guns.Saratoga.shakeMax + "), 0.8 s after letting go " + Psychosis.GunShake.ToString("0.00") + "; fired " + (startMagazine - rig.Smg.Magazine) + " rounds; Malorian shake setting " + Guns.Malorian.shake);

            Note("smg.reload", "started " + reloading + "; the hand gets as far as " + farthest.ToString("0.0")
                + " cm from the trigger (it should leave the gun to change the magazine)");

            // A stim while the gun is out.
            yield return new WaitForSecondsRealtime(0.6f);
            // The stim is refilled and health dropped to 30, so the stim has a use while the gun
            // is out.
            rig.Stim.TestRefill();
            player.health = 30;
            rig.TryStim();
            yield return new WaitForSecondsRealtime(0.7f);
            Note("smg.stim_mid", "hand to gun trigger " + rig.Smg.BoneGap("LeftHand", "w:trigger")
                + " cm (should be well away from the gun), " + rig.Smg.PropReport("heal", "LeftHand"));
            yield return Shot("smg_stim");
            if (hand == null)
            {
                yield return null;
            }
        }

        /// <summary>
        /// A key is held by queuing a keyboard state with the given keys every frame, then queuing
        /// an empty state to release them. Nothing happens when no keyboard is present. Time is
        /// scaled, and the first frame counts after its yield. Callers either yield on it to wait
        /// or start it as its own coroutine to measure alongside.
        /// </summary>
        private IEnumerator Hold(float seconds, params Key[] keys)
        {
            var k = Keyboard.current;
            if (k == null)
            {
                yield break;
            }
            float t = 0f;
            while (t < seconds)
            {
                InputSystem.QueueStateEvent(k, new KeyboardState(keys));
                yield return null;
                t += Time.deltaTime;
            }
            InputSystem.QueueStateEvent(k, new KeyboardState());
            yield return null;
        }

        private IEnumerator MovementChecks(PlayerControllerB player, string tag)
        {
            var w = Key.W;
            var space = Key.Space;
            var shift = Key.LeftShift;
            // Each movement check starts from this spot and returns to it by teleport.
            var home = player.transform.position;

            // Walking for a second.
            var start = player.transform.position;
            yield return Hold(1f, w);
            // The straight-line distance, so any sideways drift counts toward the distance walked.
            var walked = Vector3.Distance(start, player.transform.position);
            player.TeleportPlayer(home, false, 0f, false, true);
            yield return new WaitForSeconds(0.6f);

            // Jumping: height, and whether it re-rises mid-air.
            float floor = player.transform.position.y, top = floor, firstRise = -1f;
            var jumpClock = 0f;
            int dips = 0;
            float lastY = floor;
            bool rising = true;
            // Started alongside so the frame loop measures the whole jump while the 0.1 s press
            // runs.
            StartCoroutine(Hold(0.1f, space));
            for (float t = 0f; t < 1.6f; t += Time.deltaTime)
            {
                float y = player.transform.position.y;
                // The take-off time is the first frame more than 0.02 m above the start height.
                if (firstRise < 0f && y > floor + 0.02f)
                {
                    firstRise = jumpClock;
                }
                // The 0.0005 m margins ignore jitter. A re-rise counts only when the player climbs
                // again after falling and is more than 0.05 m above the floor.
                if (rising && y < lastY - 0.0005f)
                {
                    rising = false;
                }
                else if (!rising && y > lastY + 0.0005f && y > floor + 0.05f)
                {
                    dips++;
                    rising = true;
                }
                top = Mathf.Max(top, y);
                lastY = y;
                jumpClock += Time.deltaTime;
                yield return null;
            }
            var jump = $"top {top - floor:0.00} m, left the ground after {(firstRise < 0f ? "never" : firstRise.ToString("0.00") + " s")}, re-rises in the air {dips}";
            player.TeleportPlayer(home, false, 0f, false, true);
            yield return new WaitForSeconds(0.6f);

            // Sprinting, then jumping while still sprinting; the horizontal
            // speed is read just after take-off and again in the air.
            yield return Hold(1.2f, w, shift);
            StartCoroutine(Hold(0.1f, space, w, shift));
            yield return new WaitForSeconds(0.12f);
            // Samples are taken at about 0.12, 0.22, 0.30 and 0.40 s after the press, in scaled
            // time.
            var a0 = player.transform.position;
            yield return new WaitForSeconds(0.1f);
            var a1 = player.transform.position;
            yield return new WaitForSeconds(0.08f);
            var a2 = player.transform.position;
            yield return new WaitForSeconds(0.1f);
            var a3 = player.transform.position;
            // Heights are zeroed so only horizontal speed is measured. Each speed is distance over
            // 0.1 s, so 0.6 m gives 6.0 m/s.
            a3.y = 0f; a2.y = 0f; a1.y = 0f; a0.y = 0f;
            string sprintJump = $"speed just after take-off {Vector3.Distance(a0, a1) / 0.1f:0.0} m/s, still in the air 0.2 s later with no keys {Vector3.Distance(a2, a3) / 0.1f:0.0} m/s";

            Note($"movement.{tag}", $"walked {walked:0.00} m in 1 s; jump: {jump}; sprint jump: {sprintJump}");
            player.TeleportPlayer(home, false, 0f, false, true);
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Picks the tallest interactable ladder that has both a top and a bottom position, and
        /// notes the case where none exists.
        /// </summary>
        private IEnumerator LadderCheck(PlayerControllerB player, string tag)
        {
            var w = Key.W;
            var home = player.transform.position;
            var ladder = FindObjectsOfType<InteractTrigger>()
                .Where(x => x.isLadder && x.interactable
                    && x.bottomOfLadderPosition != null && x.topOfLadderPosition != null)
                .OrderByDescending(x => x.topOfLadderPosition.position.y - x.bottomOfLadderPosition.position.y)
                .FirstOrDefault();
            if (ladder == null)
            {
                Note($"ladder.{tag}", "no ladder on this moon");
                player.TeleportPlayer(home, false, 0f, false, true);
                yield break;
            }

            player.isInHangarShipRoom = false;
            player.isInsideFactory = false;
            var foot = ladder.bottomOfLadderPosition.position;
            var axis = ladder.ladderHorizontalPosition != null ? ladder.ladderHorizontalPosition.position : ladder.transform.position;
            // The player is placed 0.4 m above the ladder's foot, on its horizontal position when
            // one is set, or otherwise on the ladder's own position.
            player.TeleportPlayer(new Vector3(axis.x, foot.y + 0.4f, axis.z), false, 0f, false, true);
            yield return new WaitForSeconds(0.8f);
            ladder.Interact(player.thisPlayerBody);
            // The wait covers the ladder's mount animation plus 0.6 s before checking that the
            // player is on.
            yield return new WaitForSeconds(ladder.animationWaitTime + 0.6f);
            bool on = player.isClimbingLadder;
            float y0 = player.transform.position.y;
            yield return Hold(1.5f, w);
            // Height gained over the 1.5 s of holding W, to compare with the game's climbSpeed.
            float climbed = player.transform.position.y - y0;
            yield return new WaitForSeconds(0.5f);
            Note($"ladder.{tag}", $"{ladder.name}, height {(ladder.topOfLadderPosition.position.y - foot.y):0.0} m, got on {on}, climbed {climbed:0.00} m in 1.5 s (game speed {player.climbSpeed} m/s), still on {player.isClimbingLadder}, controller {player.thisController.enabled}");
            // The ladder animation is cancelled only when the ladder is still in use, before the
            // player is sent back home.
            if (ladder.usingLadder)
            {
                ladder.CancelLadderAnimation();
            }
            yield return new WaitForSeconds(1.5f);
            player.TeleportPlayer(home, false, 0f, false, true);
            yield return new WaitForSeconds(0.6f);
        }

        // A screenshot of the game as it is drawn that frame, named after the
        // case it shows, and left on disk for looking at rather than asserted.
        private IEnumerator Shot(string name)
        {
            yield return new WaitForEndOfFrame();
            ScreenCapture.CaptureScreenshot(Path.Combine(dir, name + ".png"));
            // The pause after the capture gives every screenshot the same real-time gap before the
            // next step changes the scene.
            yield return new WaitForSecondsRealtime(0.4f);
        }
    }
}
