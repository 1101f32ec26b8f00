/*
 * Runs a scripted in-game check of the crusher shotgun, from purchase through firing, reloading
 * and putting it away, and records each result with Note under a key such as "crusher.shot_3".
 * CrusherOnly revokes every shop grant, buys the crusher at the terminal, starts a clear-weather
 * round, moves the player to open ground and checks the draw and put-away sounds of every other
 * weapon. It then spawns a frozen target and hands each distance to ShootCrusher, which moves the
 * target, aims the camera, fires once and notes the damage. CrusherOnly shares the gun, target,
 * stand point and facing with each ShootCrusher call and runs the calls one after another.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using GameNetcodeStuff;
using Unity.Netcode;
using BepInEx;
using ChromeCompany.Sheets;
using static ChromeCompany.Sheets.Guns;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
       
        private IEnumerator CrusherOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            var term = UnityEngine.Object.FindObjectOfType<Terminal>();
            // The terminal is only closed when the player is actually in its menu; the two-second
            // wait gives the exit time to settle before shopping.
            if (player.inTerminalMenu && term != null)
            {
                term.QuitTerminal(true);
            }
            yield return new WaitForSecondsRealtime(2f);

            // Revoking every shop row's grants first means the purchase below starts with no
            // cyberware and a known holster count.
            foreach (var row in Shop.All)
            {
                Cyberware.Revoke(row.grants);
            }
            // Credits are set to a fixed 1000 so the note can compare what is left after buying
            // against the 725 it expects.
            term.groupCredits = 1000;
            Note("crusher.buy", TerminalShop.Handle(term, "crusher").displayText.Trim().Replace("\r", "")
                .Replace("\n", " | ") + " || credits left " + term.groupCredits + " (725 wanted)");
            Note("crusher.holsters", Carry.Used + " / " + Carry.Max + ", over " + Carry.Over);

            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            UnityEngine.Object.FindObjectOfType<StartMatchLever>().StartGame();
            var waited = 0f;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                // The counter grows by one per one-second poll, so the check gives up after about
                // 121 seconds without landing.
                if ((waited += 1f) > 120f)
                {
                    Note("FAIL landing", "never landed");
                    yield break;
                }
            }
            yield return new WaitForSecondsRealtime(4f);
            // Local death is switched off for the rest of the run, so the spawned target cannot
            // end the check early.
            StartOfRound.Instance.allowLocalPlayerDeath = false;

            var spots = RoundManager.Instance.outsideAINodes
                .Where(x => x != null).ToArray();
            var ship = player.transform.position;
            // The node chosen is the one whose distance from the ship is closest to 30 m; for
            // nodes at 10, 28 and 45 m the scores are 20, 2 and 15, so the 28 m node wins.
            var stand = spots.OrderBy(x =>
                Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 30f))
                .First().transform.position;
            // The point is snapped to the navmesh within 6 m of a spot 2 m above the node; if
            // nothing is found the node's own position is used.
            if (NavMesh.SamplePosition(
                    stand + Vector3.up * 2f, out var spot, 6f, NavMesh.AllAreas))
                stand = spot.position;
            player.TeleportPlayer(stand + Vector3.up * 0.5f);
            yield return new WaitForSecondsRealtime(1f);

            var gun = rig.Crusher;
            var cam = player.gameplayCamera.transform;

            // Every other gun and every melee weapon: sounds on drawing and on putting away
            foreach (var g in rig.Guns)
            {
                // The crusher is skipped here and deployed on its own below.
                if (g == gun)
                    continue;
                Cyberware.Grant(g.Row.id);
                // SoundsPlayed is snapshotted so that drew counts only the sounds from one frame
                // after Toggle, while the final count covers both drawing and putting away.
                var n0 = g.SoundsPlayed;
                g.Toggle();
                yield return null;
                var onDraw = g.LastSound;
                var drew = g.SoundsPlayed - n0;
                yield return new WaitForSecondsRealtime(1.6f);
                g.Retract();
                yield return new WaitForSecondsRealtime(1.5f);
                Note("draw_sound." + g.Row.id, "sounds on drawing " + drew +
                    " (" + onDraw + "), then on putting away: " +
                    g.LastSound + "; " + (g.SoundsPlayed - n0) + " in all");
                // Each weapon is revoked again once tested, so only one extra weapon is ever
                // granted at a time.
                Cyberware.Revoke(g.Row.id);
            }
            foreach (var m in rig.Melee)
            {
                if (m == null)
                    continue;
                Cyberware.Grant(m.Row.id);
                var n0 = m.SoundsPlayed;
                m.Toggle();
                yield return null;
                var onDraw = m.LastSound;
                var drew = m.SoundsPlayed - n0;
                yield return new WaitForSecondsRealtime(1.6f);
                m.Retract();
                yield return new WaitForSecondsRealtime(1.5f);
                Note("draw_sound." + m.Row.id, "sounds on drawing " + drew +
                    " (" + onDraw + "), then on putting away: " +
                    m.LastSound + "; " + (m.SoundsPlayed - n0) + " in all");
                Cyberware.Revoke(m.Row.id);
            }
            Note("crusher.view_model", gun.HasViewModel);

            gun.Toggle();
            yield return new WaitForSecondsRealtime(2f);
            Note("crusher.deployed", gun.Deployed + " (" +
                gun.StateName + "), meshes " + gun.MeshesDrawn +
                ", magazine " + gun.Magazine + " / reserve " + gun.Reserve + "; " +
                gun.FlashInfo + "; weapon bones: " +
                (gun.BonesLike("w:").Length > 500
                    ? gun.BonesLike("w:").Substring(0, 500)
                    : gun.BonesLike("w:")));
            Note("crusher.left_hand", "left hand to the gun's carrier bone " +
                gun.BoneGap("LeftHand", "WeaponRight") + " cm");
            yield return Shot("crusher_idle");

            var prefab = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(x => x != null && x.enemyPrefab != null &&
                    x.enemyPrefab.GetComponent<MouthDogAI>() != null);

            // Stand facing the most open way, so that no wall is in the way
            var fwd = player.transform.forward;
            fwd.y = 0f;
            fwd.Normalize();
            var bestRun = 0f;
            // The sweep casts 24 rays 15 degrees apart, covering the full circle at chest height,
            // each up to 40 m; a ray that hits nothing counts as the full 40 m. Because only a
            // strictly longer run replaces the best, ties keep the earlier angle, and the player's
            // own facing survives only if every ray hits at zero distance.
            for (var a = 0; a < 24; a++)
            {
                var d = Quaternion.Euler(0f, a * 15f, 0f) * Vector3.forward;
                var run = Physics.Raycast(stand + Vector3.up * 1.5f, d,
                    out var wall, 40f, StartOfRound.Instance.collidersAndRoomMaskAndDefault,
                    QueryTriggerInteraction.Ignore)
                    ? wall.distance : 40f;
                if (run > bestRun)
                {
                    bestRun = run;
                    fwd = d;
                }
            }

            // The target is spawned 5 m out along the most open direction found.
            RoundManager.Instance.SpawnEnemyGameObject(stand + fwd * 5f, 0f, -1, prefab);
            yield return new WaitForSecondsRealtime(1.5f);
            // The last dog in the spawned list is taken as the one just created.
            var dog = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is MouthDogAI);
            if (dog == null)
            {
                Note("FAIL tact", "no target");
                yield break;
            }
            // For the shooting drills the target is fixed in one place:
            // a target that wanders off would misplace the shots
            dog.enabled = false;
            if (dog.agent != null)
                dog.agent.enabled = false;

            var shotNo = 0;
            // shotNo is increased before it is passed, so the shots are numbered from 1; the
            // drills below are 4 m with a picture, then 4, 9, 14 and 22 m.
            IEnumerator ShootAt(float metres, bool picture) =>
                ShootCrusher(gun, player, dog, stand, fwd, metres, picture, ++shotNo);

            Note("crusher.clear_run", bestRun.ToString("0") +
                " m of open ground in the direction used");
            yield return ShootAt(4f, true);
            yield return ShootAt(4f, false);
            yield return ShootAt(9f, false);
            yield return ShootAt(14f, false);
            yield return ShootAt(22f, false);

            Note("crusher.sounds", "the gun's speaker: " + gun.SoundsPlayed +
                " sounds so far, last " + gun.LastSound +
                "; fire volume " + Crusher.fireVolume +
                ", louder copies made " + Content.Clips(Crusher.sndFire, Crusher.fireVolume).Length +
                " (first is " +
                (Content.Clips(Crusher.sndFire, Crusher.fireVolume).Length > 0
                    ? Content.Clips(Crusher.sndFire, Crusher.fireVolume)[0].name : "none") +
                "); view tremble after the shot " +
                Psychosis.GunShake.ToString("0.00"));
            // The && stops at the first refusal, so the second TryFire runs only if the first
            // fired, and either refusal gives "refused".
            Note("crusher.too_soon", "a second shot straight after one: " +
                (gun.TryFire() && gun.TryFire() ? "fired (wrong)" : "refused"));
            Note("crusher.pump", "pump worked " + gun.Cycles + " times in " +
                gun.ShotsFired + " shots, pump sound " + gun.BoltSounds +
                " times; screen shakes " + gun.Shakes);

            yield return new WaitForSecondsRealtime(1.3f);
            // Each attempt waits a tenth of a second longer than the fire interval so no shot is
            // turned away for coming too soon, and the loop ends once the magazine reads zero.
            while (gun.Magazine > 0)
            {
                gun.TryFire();
                yield return new WaitForSecondsRealtime(Crusher.fireInterval + 0.1f);
            }
            Note("crusher.empty", "magazine " + gun.Magazine + ", reserve " + gun.Reserve);
            Note("crusher.reload_started", gun.TryReload() + " (" +
                gun.StateName + ")");
            yield return new WaitForSecondsRealtime(1.2f);
            // The picture is taken 1.2 s into the reload, then another 4 s pass before the
            // magazine is compared with the sheet size.
            yield return Shot("crusher_reload");
            yield return new WaitForSecondsRealtime(4f);
            Note("crusher.after_reload", "magazine " + gun.Magazine + " (sheet " +
                Crusher.magSize + "), reserve " + gun.Reserve +
                " (" + gun.StateName + ")");
            gun.Retract();
            yield return new WaitForSecondsRealtime(1.5f);
            Note("crusher.put_away", !gun.Deployed);
        }

        private IEnumerator ShootCrusher(Gun gun, PlayerControllerB player,
            EnemyAI dog, Vector3 stand, Vector3 fwd, float metres, bool picture, int shotNo)
        {
            var cam = player.gameplayCamera.transform;

            // The target is placed the given distance along the facing and dropped onto whatever
            // surface a 20 m ray from 6 m above finds; with no hit it keeps the stand point's
            // height.
            var place = stand + fwd * metres;
            if (Physics.Raycast(place + Vector3.up * 6f, Vector3.down, out var floor,
                    20f, StartOfRound.Instance.collidersAndRoomMaskAndDefault,
                    QueryTriggerInteraction.Ignore))
                place = floor.point;
            // Both the transform and serverPosition are set, and health is reset to 100, so every
            // shot starts from the same place and health.
            dog.transform.position = place;
            dog.serverPosition = place;
            dog.enemyHP = 100;
            player.transform.rotation = Quaternion.LookRotation(fwd);
            // Waiting longer than the fire interval lets the previous shot's interval pass before
            // this one.
            yield return new WaitForSecondsRealtime(Crusher.fireInterval + 0.5f);

            // Aim at the centre of the target's hit shape, or a metre above its feet
            var hitShape = dog.GetComponentInChildren<EnemyAICollisionDetect>()?.GetComponent<Collider>();
            // The hit shape's bounds are read one frame end after the target was moved.
            yield return new WaitForEndOfFrame();
            var aim = hitShape != null ? hitShape.bounds.center
                : dog.transform.position + Vector3.up;
            cam.rotation = Quaternion.LookRotation(aim - cam.position);

            // Health, tracer and pump counts are snapshotted so the note and the pump frames
            // report only what this one shot changed.
            var before = dog.enemyHP;
            var tracers = gun.Tracers;
            var cycles = gun.Cycles;
            var fired = gun.TryFire();

            if (picture)
                yield return Shot("crusher_fire");
            yield return new WaitForEndOfFrame();

            // The distance is measured from the camera to the aim point, so it differs slightly
            // from the metres asked for.
            Note("crusher.shot_" + shotNo, "fired " + fired + " at " +
                Vector3.Distance(cam.position, aim).ToString("0.0") + " m (range " +
                Crusher.range + "): target health " + before + " -> " + dog.enemyHP +
                " (full pattern is " + Crusher.damage +
                "), tracers drawn " + (gun.Tracers - tracers) + " of " + Crusher.pellets +
                " pellets; target's hit shape " +
                (hitShape != null ? hitShape.bounds.size.ToString("0.0") : "none"));

            if (picture)
            {
                // Where the forend and the left hand sit shortly after the shot,
                // and then again while pumping
                var series = "";
                var s0 = Time.unscaledTime;
                // First a tenth of a second of unscaled time passes, then four samples are taken
                // about 0.01 s apart.
                while (Time.unscaledTime - s0 < 0.1f)
                    yield return null;
                for (var k = 0; k < 4; k++)
                {
                    series += " | " + (Time.unscaledTime - s0).ToString("0.00") + "s forend " +
                        gun.BoneIn("w:foreend", "WeaponRight") + " hand " +
                        gun.BoneIn("LeftHand", "WeaponRight");
                    yield return new WaitForSecondsRealtime(0.01f);
                }
                Note("crusher.pump_series_start", series);
                // Three pictures follow at roughly 0.14 s steps; "pumping" is true once the pump
                // count has risen since before this shot.
                for (var k = 0; k < 3; k++)
                {
                    yield return new WaitForSecondsRealtime(0.14f);
                    yield return Shot("crusher_pump_" + k);
                    Note("crusher.pump_frame_" + k, "pumping " + (gun.Cycles > cycles) +
                        " at " + (Time.unscaledTime - s0).ToString("0.00") + " s, forend " +
                        gun.BoneIn("w:foreend", "WeaponRight") + ", left hand " +
                        gun.BoneIn("LeftHand", "WeaponRight"));
                }
            }
        }
    }
}
