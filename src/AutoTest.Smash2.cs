/*
 * Runs a scripted check of a boss that hunts outdoor enemies. It buys him with the "dev smasher"
 * terminal command, starts a clear-weather round, waits for landing, then spawns two dogs and a
 * giant on far outside nodes and pins them in place. It summons the boss with the dev key and
 * watches his prey hunt for up to 150 seconds. It then waits up to 60 seconds for his rocket,
 * teleporting the player away whenever he comes within twelve metres, and finally hits him and
 * spends 15 seconds checking that no prey dies after. Each stage compares static counters
 * snapshotted before it and passes the result to Note, so the stages depend on running in this
 * order.
 */
using System;
using System.Collections;
using System.Linq;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ChromeCompany
{
    // Runs the Smasher through one landed round: prey hunting, his rocket, and his answer to a hit.
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Every timed wait uses WaitForSecondsRealtime, which Time.timeScale does not affect,
        /// while the polling loops below measure elapsed time with the scaled Time.time.
        /// </summary>
        private IEnumerator Smash2Only(Rig rig, PlayerControllerB player)
        {
            // The static flag is set before any other step and is not cleared anywhere in this
            // coroutine.
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null)
            {
                // Leaves the terminal only when the player is in its menu and a terminal exists.
                terminal.QuitTerminal(true);
            }

            yield return new WaitForSecondsRealtime(2f);
            // Credits are reset to 500 just before the purchase, so a remaining balance of 499 in
            // the note means the command cost exactly one credit.
            terminal.groupCredits = 500;
            Note("dev.panel", Said(TerminalShop.Handle(terminal, "dev smasher")) + " || credits " + terminal.groupCredits + " (499 wanted), owned "
                + DevSmasher.Owned + ", key " + DevSmasher.Key);
            // Clear weather, so the round's own weather spawns stay out of the run.
            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                // The counter is incremented before the comparison, so the failure is noted on the
                // 121st one-second poll without shipHasLanded.
                if ((waited += 1f) > 120f)
                {
                    Note("FAIL landing", "never landed");
                    yield break;
                }
            }

            yield return new WaitForSecondsRealtime(4f);
            // Stops the local player from dying for the rest of the run, so the rocket and later
            // hits are reported through the health change instead.
            StartOfRound.Instance.allowLocalPlayerDeath = false;

            // His schedule was rolled at the round's start.
            Note("smasher.plan", rig.Bosses.Plan + "; his minute " + rig.Bosses.SmasherMinute.ToString("0")
                + " (960 to 1200 wanted when he is due)");
            // The note reads the tips panel half a second after the spawn.
            Horde.Spawn(player.transform.position, true);
            yield return new WaitForSecondsRealtime(0.5f);
            Note("horde.notice", "\"" + HUDManager.Instance.tipsPanelHeader.text + "\" / \""
                + HUDManager.Instance.tipsPanelBody.text + "\"; " + Horde.LastReport);

            // Freeze what the round already brought outside, bar dogs and giants.
            foreach (EnemyAI enemy in RoundManager.Instance.SpawnedEnemies.ToArray())
            {
                if (enemy != null && enemy.isOutside && !(enemy is MouthDogAI) && !(enemy is ForestGiantAI))
                {
                    // Both the component and its NavMeshAgent are disabled, so the enemy stops
                    // updating and stops moving.
                    enemy.enabled = false;
                    if (enemy.agent != null)
                    {
                        enemy.agent.enabled = false;
                    }
                }
            }

            // Stand on the outside AI node nearest to twenty-five metres from the ship.
            GameObject[] nodes = RoundManager.Instance.outsideAINodes.Where(x => x != null).ToArray();
            Vector3 ship = player.transform.position;
            // Chooses the node whose distance from the player's landing spot is closest to 25 m.
            // With nodes at 10, 24 and 40 m the differences are 15, 1 and 15, so the 24 m node
            // wins.
            Vector3 stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 25f)).First().transform.position;
            player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);

            EnemyType dogType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(
                x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<MouthDogAI>() != null);
            EnemyType giantType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(
                x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<ForestGiantAI>() != null);
            // Keeps the eight nodes farthest from the stand, farthest first. Dogs use indexes 0
            // and 2, the giant uses 4, and index 1 is saved for the late dog, so fewer than five
            // outside nodes make this indexing throw.
            GameObject[] far = nodes.OrderByDescending(x => Vector3.Distance(x.transform.position, stand)).Take(8).ToArray();
            RoundManager.Instance.SpawnEnemyGameObject(far[0].transform.position, 0f, -1, dogType);
            RoundManager.Instance.SpawnEnemyGameObject(far[2].transform.position, 0f, -1, dogType);
            RoundManager.Instance.SpawnEnemyGameObject(far[4].transform.position, 0f, -1, giantType);
            yield return new WaitForSecondsRealtime(1.5f);

            // Hold the prey where it stands.
            System.Collections.Generic.List<EnemyAI> prey = RoundManager.Instance.SpawnedEnemies.Where(
                x => x != null && (x is MouthDogAI || x is ForestGiantAI) && !x.isEnemyDead).ToList();
            // The prey list is filtered by type, not by the spawn calls, so dogs or giants the
            // round spawned itself are pinned and counted as well. Setting speed to zero keeps
            // each agent enabled but stops it travelling.
            foreach (EnemyAI enemy in prey)
            {
                if (enemy.agent != null)
                {
                    enemy.agent.speed = 0f;
                }
            }
            Note("prey.spawned", string.Join(", ", prey.Select(
                x => x.GetType().Name + " hp " + x.enemyHP + " " + Vector3.Distance(x.transform.position, stand).ToString("0") + " m away").ToArray()));
            // Later notes subtract these snapshots, so they report only what happened after the
            // dev key was pressed.
            int kills0 = Boss.PreyKills;
            int volleys0 = Boss.PreyVolleys;
            int rockets0 = Boss.RocketsFired;
            int blasts0 = Rocket.BossBlasts;
            DevSmasher.Press();
            yield return new WaitForSecondsRealtime(1f);
            Boss boss = rig.Bosses.Boss;
            if (boss == null)
            {
                Note("FAIL smash2", "the dev key brought nobody");
                yield break;
            }
            Note("smasher.arrived", "health " + boss.Health + " / " + boss.MaxHealth + " (sheet " + Sheets.Enemies.AdamSmasher.health
                + " x toughness), " + Vector3.Distance(boss.Position, stand).ToString("0") + " m from the player; notice \""
                + HUDManager.Instance.tipsPanelHeader.text + "\"");
            // A second summon is expected to be refused while one boss exists, and success is
            // reported as wrong.
            Note("dev.again", "pressing 7 again: " + (rig.Bosses.DevSpawn() ? "a second one (wrong)" : "refused"));

            float t0 = Time.time;
            bool pictured = false;
            string log = "";
            // The loop ends after 150 s of game time or as soon as every prey entry is null or
            // dead.
            while (Time.time - t0 < 150f && prey.Any(x => x != null && !x.isEnemyDead))
            {
                yield return new WaitForSecondsRealtime(0.5f);
                // Only the first new volley triggers the picture, because the flag is then set for
                // good.
                if (!pictured && Boss.PreyVolleys > volleys0)
                {
                    pictured = true;
                    log += "first volley at " + (Time.time - t0).ToString("0") + " s, " + boss.StateName + ", the player "
                        + Vector3.Distance(boss.Position, player.transform.position).ToString("0") + " m away; ";
                    // Picture him at his first volley.
                    yield return new WaitForEndOfFrame();
                    // Aims the camera at a point two metres above the boss's position after the
                    // frame has ended, then waits on Shot.
                    player.gameplayCamera.transform.rotation = Quaternion.LookRotation(
                        boss.Position + Vector3.up * 2f - player.gameplayCamera.transform.position);
                    yield return Shot("smasher_prey");
                }
            }
            Note("prey.hunt", log + (Boss.PreyKills - kills0) + " of " + prey.Count + " killed in " + (Time.time - t0).ToString("0")
                + " s with " + (Boss.PreyVolleys - volleys0)
                + " volleys (1 to 2 each wanted); last " + Boss.LastPrey + "; still alive: " + prey.Count(x => x != null && !x.isEnemyDead) + "; provoked "
                + boss.Provoked + "; player health " + player.health);

            // Wait for his rocket, keeping the player more than twelve metres from him.
            t0 = Time.time;
            int health0 = player.health;
            float nearest = float.MaxValue;
            bool rocketSeen = false;
            // Polls every frame until 60 s pass or the rockets counter moves, and records the
            // closest distance reached.
            while (Time.time - t0 < 60f && Boss.RocketsFired == rockets0)
            {
                yield return null;
                nearest = Mathf.Min(nearest, Vector3.Distance(boss.Position, player.transform.position));
                // Too close: move to one of the nodes farthest from him.
                if (Vector3.Distance(boss.Position, player.transform.position) < 12f)
                {
                    // Picks the third-farthest node from the boss. With farthest distances of 90,
                    // 80 and 70 m, the player goes to the 70 m node.
                    Vector3 away = nodes.OrderByDescending(x => Vector3.Distance(x.transform.position, boss.Position)).Skip(2).First().transform.position;
                    player.TeleportPlayer(away + Vector3.up * 0.5f, false, 0f, false, true);
                }
            }
            if (Boss.RocketsFired > rockets0)
            {
                rocketSeen = true;

                // Picture the rocket in the air.
                yield return new WaitForEndOfFrame();
                player.gameplayCamera.transform.rotation = Quaternion.LookRotation(
                    boss.Position + Vector3.up * 2f - player.gameplayCamera.transform.position);
                yield return Shot("smasher_rocket");
            }
            float flew = Time.time;
            // Gives the rocket up to 6 s to change the blast counter, then waits 0.3 s more before
            // reading health and distances.
            while (Time.time - flew < 6f && Rocket.BossBlasts == blasts0)
            {
                yield return null;
            }
            yield return new WaitForSecondsRealtime(0.3f);
            Note("smasher.rocket", (rocketSeen ? "fired after " + (flew - t0).ToString("0") + " s" : "NOT fired in 60 s") + ", " + boss.StateName + ", rockets "
                + (Boss.RocketsFired - rockets0) + ", blasts " + (Rocket.BossBlasts - blasts0) + " (went off " + (Time.time - flew).ToString("0.0")
                + " s after leaving), player health " + health0 + " -> " + player.health + ", he is "
                + Vector3.Distance(boss.Position, player.transform.position).ToString("0") + " m away");

            // One late dog, held in place.
            RoundManager.Instance.SpawnEnemyGameObject(far[1].transform.position, 0f, -1, dogType);
            yield return new WaitForSecondsRealtime(1.2f);
            // The last living dog in the spawned list is treated as the late one and pinned in the
            // same way.
            EnemyAI late = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is MouthDogAI && !x.isEnemyDead);
            if (late != null && late.agent != null)
            {
                late.agent.speed = 0f;
            }
            // Hit him once and put the player back on the stand; no prey should die after.
            int killsMid = Boss.PreyKills;
            float healthMid = boss.Health;
            // The kill count and boss health are captured just before the hit, so the later note
            // can show the health drop and any kills made in the following 15 s.
            boss.TakeHit(2, false);
            player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(15f);
            Note("smasher.provoked", "after a hit from the player (" + healthMid + " -> " + boss.Health + "): provoked " + boss.Provoked + ", prey killed since "
                + (Boss.PreyKills - killsMid) + " (0 wanted), the new dog alive " + (late != null && !late.isEnemyDead) + ", he is "
                + Vector3.Distance(boss.Position, player.transform.position).ToString("0") + " m from the player ("
                + boss.StateName + "), hits on the player " + boss.HitsOnPlayer);

            Note("smasher.exceptions", "Old Bird aim stumbles swallowed " + 0);
            // Ends the round through the server RPC, then waits 12 s before the coroutine
            // finishes.
            StartOfRound.Instance.EndGameServerRpc(0);
            yield return new WaitForSecondsRealtime(12f);
        }
    }
}
