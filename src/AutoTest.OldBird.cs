/*
 * Drives scripted in-game checks as Unity coroutines on this behaviour. KillOne spawns one enemy
 * of a given type and hits it until it dies. OldBirdOnly lands the ship in clear weather and moves
 * the local player to an outside AI node. It then spawns a RadMechAI bird and hits it by hand,
 * then spawns a boss beside a second bird to fight it, recording each result through Note and
 * Shot. The bird type's nest requirement is switched off for the spawns and restored before the
 * second-bird failure note and before the final note.
 */
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using static ChromeCompany.Sheets.Enemies;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Spawns one enemy of this type and hits it until it is dead.
        /// </summary>
        private IEnumerator KillOne(RoundManager round, EnemyType type, Vector3 at, PlayerControllerB player, bool withBat)
        {
            // The spawn call hands nothing back here, so the new enemy is looked up in the round's
            // spawned list after a 1.2 s real-time wait.
            round.SpawnEnemyGameObject(at, 0f, -1, type);
            yield return new WaitForSecondsRealtime(1.2f);

            // Takes the newest live enemy of this exact type; if several match, the last one in
            // the list is treated as the new spawn.
            EnemyAI enemy = round.SpawnedEnemies.LastOrDefault(x => x != null && !x.isEnemyDead && x.enemyType == type);
            if (enemy == null)
            {
                // No live match: the routine ends without hitting anything.
                yield break;
            }

            if (withBat)
            {
                // The blow is recorded as a bat hit before any damage lands, and only when withBat
                // is set.
                Quests.NoteBlow(enemy, Weapons.BaseballBat);
            }

            // At most 8 hits of 2 damage each, 0.25 s apart, so up to 16 damage over about 2 s;
            // the loop stops early once the enemy reports dead.
            for (int tap = 0; tap < 8 && !enemy.isEnemyDead; tap++)
            {
                enemy.HitEnemyOnLocalClient(2, Vector3.zero, player, false, -1);
                yield return new WaitForSecondsRealtime(0.25f);
            }

            // A short pause lets the death settle before the caller continues.
            yield return new WaitForSecondsRealtime(0.8f);
        }

        /// <summary>
        /// Lands the ship, kills one Old Bird by hand and lets Adam Smasher fight a second one.
        /// </summary>
        private IEnumerator OldBirdOnly(Rig rig, PlayerControllerB player)
        {
            // take the client off input and out of the terminal.
            Rig.IgnoreInput = true;
            // The terminal is looked up in the scene and quit only when the player is in its menu
            // and one exists.
            Terminal terminal = FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null)
            {
                terminal.QuitTerminal(true);
            }

            // clear weather, pull the lever and wait for the landing.
            yield return new WaitForSecondsRealtime(2f);
            // Weather is cleared before the lever is pulled.
            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            // Polls once per real second; once the count passes 120 with no landing, a failure is
            // noted and the test stops.
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f)
                {
                    Note("FAIL landing", "never landed");
                    yield break;
                }
            }

            yield return new WaitForSecondsRealtime(4f);
            // From here on the local player cannot die during the fights.
            StartOfRound.Instance.allowLocalPlayerDeath = false;

            // place the client near the landing ship, at the game's own outside points.
            RoundManager round = RoundManager.Instance;
            // Null entries are dropped so the distance sorts below never touch a missing node.
            GameObject[] nodes = round.outsideAINodes.Where(x => x != null).ToArray();
            Vector3 ship = player.transform.position;
            // Picks the node whose distance from the player's landed position is nearest 30 m: a
            // node 28 m away scores 2 and beats one 35 m away scoring 5. First throws if no
            // outside nodes exist.
            Vector3 stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 30f)).First().transform.position;
            // Snaps the point onto the navmesh within 6 m of a spot 2 m above it; if none is
            // found, the raw node position is kept.
            if (NavMesh.SamplePosition(stand + Vector3.up * 2f, out NavMeshHit hit, 6f, NavMesh.AllAreas))
            {
                stand = hit.position;
            }

            player.TeleportPlayer(stand + Vector3.up * 0.5f);
            yield return new WaitForSecondsRealtime(1f);

            // The bird type is found among all loaded EnemyType assets by its prefab carrying a
            // RadMechAI component, not by its name.
            EnemyType birdType = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(t => t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<RadMechAI>() != null);
            if (birdType == null)
            {
                Note("FAIL oldbird", "the game has no Old Bird");
                yield break;
            }

            // the nest check is off while the test spawns birds and is put back before the last note.
            bool needsNest = birdType.requireNestObjectsToSpawn;
            birdType.requireNestObjectsToSpawn = false;
            // Spawns at the node whose distance from the stand point is nearest the given metres.
            // It returns the last RadMechAI in the spawned list, which may be null or an older
            // bird.
            System.Func<float, RadMechAI> spawn = metres =>
            {
                Vector3 at = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, stand) - metres)).First().transform.position;
                round.SpawnEnemyGameObject(at, 0f, -1, birdType);
                return round.SpawnedEnemies.OfType<RadMechAI>().LastOrDefault();
            };

            RadMechAI first = spawn(22f);
            Note("oldbird.spawned", "type " + birdType.enemyName + " (prefab " + birdType.enemyPrefab.name + "), returned " + (first != null)
                + ", Old Birds in the world " + FindObjectsOfType<RadMechAI>().Length + ", game list " + round.SpawnedEnemies.Count
                + " (last " + (round.SpawnedEnemies.Count > 0 && round.SpawnedEnemies[round.SpawnedEnemies.Count - 1] != null
                    ? round.SpawnedEnemies[round.SpawnedEnemies.Count - 1].GetType().Name : "null") + ")");

            yield return new WaitForSecondsRealtime(3f);
            Note("oldbird.after_3s", "still there " + (first != null) + ", Old Birds in the world " + FindObjectsOfType<RadMechAI>().Length
                + ", all types with that script: " + string.Join(", ",
                    Resources.FindObjectsOfTypeAll<EnemyType>()
                        .Where(t => t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<RadMechAI>() != null)
                        .Select(t => t.enemyName + "/" + t.enemyPrefab.name).ToArray()));
            // Falls back to any bird present in the scene.
            if (first == null)
            {
                first = FindObjectsOfType<RadMechAI>().FirstOrDefault();
            }

            if (first == null)
            {
                Note("FAIL oldbird", "did not spawn");
                yield break;
            }

            // Baselines for quota and compressor drops, so the later notes report only the change.
            int quota0 = TimeOfDay.Instance.quotaFulfilled;
            int drops0 = Compressor.Dropped;
            Note("oldbird.start", "health " + OldBird.HealthOf(first) + " (Adam Smasher's sheet health " + AdamSmasher.health
                + "), can die by the game's own rules " + first.enemyType.canDie + ", "
                + Vector3.Distance(first.transform.position, player.transform.position).ToString("0") + " m away");

            // Up to 12 hits of 20 damage, 0.4 s apart, each followed by a note of the health left;
            // the loop stops once the bird is down.
            for (int tap = 0; tap < 12 && !OldBird.IsDown(first); tap++)
            {
                first.HitEnemyOnLocalClient(20, Vector3.zero, player, false, -1);
                yield return new WaitForSecondsRealtime(0.4f);
                Note("oldbird.hit_" + (tap + 1), "health left " + OldBird.HealthOf(first).ToString("0") + ", down " + OldBird.IsDown(first));
            }

            // stand 11 m from the bird and look at it.
            Vector3 to = first.transform.position - player.transform.position;
            // Flattening the offset keeps the teleport and the facing horizontal.
            to.y = 0f;
            // Puts the player 11 m back from the bird along the flat line between them, and 0.3 m
            // up.
            player.TeleportPlayer(first.transform.position - to.normalized * 11f + Vector3.up * 0.3f);
            // Re-aims on each of 20 frames so the view follows the bird's current position.
            for (int turn = 0; turn < 20; turn++)
            {
                to = first.transform.position - player.transform.position;
                to.y = 0f;
                player.transform.rotation = Quaternion.LookRotation(to);
                yield return null;
            }

            yield return new WaitForSecondsRealtime(2.2f);
            yield return Shot("oldbird_down");
            // The note puts the measured counts beside the expected ones: one compressor and 200
            // quota.
            Note("oldbird.player_kill", OldBird.Last + "; tilted " + Vector3.Angle(first.transform.up, Vector3.up).ToString("0")
                + " degrees; thinking stopped " + !first.enabled + "; compressors dropped " + (Compressor.Dropped - drops0) + " (1 wanted); quota +"
                + (TimeOfDay.Instance.quotaFulfilled - quota0) + " (200 wanted); notice \"" + Bounty.Line + "\"");

            // a second bird, with Adam Smasher spawned beside it to fight it.
            player.TeleportPlayer(stand + Vector3.up * 0.5f);
            yield return new WaitForSecondsRealtime(0.5f);
            // This stays true through the fight and is reset on both exit paths below.
            player.isInsideFactory = true;
            RadMechAI second = spawn(45f);
            yield return new WaitForSecondsRealtime(2f);
            // The helper takes the last bird in the list, so it can return the first bird; a scene
            // search then looks for any other.
            if (second == null || second == first)
            {
                second = FindObjectsOfType<RadMechAI>().FirstOrDefault(x => x != null && x != first);
            }

            if (second == null)
            {
                birdType.requireNestObjectsToSpawn = needsNest;
                player.isInsideFactory = false;
                Note("FAIL oldbird", "second bird did not spawn");
                yield break;
            }

            // The boss is placed at the node nearest 20 m from the second bird.
            Vector3 bossAt = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, second.transform.position) - 20f)).First().transform.position;
            bool came = rig.Bosses.Spawn(bossAt, false);
            yield return new WaitForSecondsRealtime(1f);
            // A value of -1 marks that no boss was present.
            float bossHealth0 = rig.Bosses.Boss != null ? rig.Bosses.Boss.Health : -1f;
            quota0 = TimeOfDay.Instance.quotaFulfilled;
            drops0 = Compressor.Dropped;
            // The volley baseline, together with the shot flag, triggers one side view and
            // screenshot after the boss first fires.
            int volleys0 = Boss.BirdVolleys;
            bool shot = false;
            Note("oldbird.smasher_start", "Adam Smasher there " + came + ", health " + bossHealth0 + ", "
                + (rig.Bosses.Boss == null ? "?" : Vector3.Distance(rig.Bosses.Boss.Position, second.transform.position).ToString("0"))
                + " m from the second bird");

            // watch the fight from the side once he has fired at the bird.
            float t0 = UnityEngine.Time.time;
            // This loop uses scaled game time, unlike the real-time waits elsewhere. It ends after
            // 70 s or once the second bird is down.
            while (UnityEngine.Time.time - t0 < 70f && !OldBird.IsDown(second))
            {
                yield return null;
                if (!shot && Boss.BirdVolleys > volleys0 && rig.Bosses.Boss != null)
                {
                    shot = true;
                    Vector3 mid = (rig.Bosses.Boss.Position + second.transform.position) * 0.5f;
                    // Crossing up with the boss-to-bird line gives a horizontal perpendicular, so
                    // the player stands 16 m to the side of their midpoint.
                    Vector3 side = Vector3.Cross(Vector3.up, second.transform.position - rig.Bosses.Boss.Position).normalized;
                    player.TeleportPlayer(mid + side * 16f + Vector3.up * 0.5f);
                    for (int turn = 0; turn < 15; turn++)
                    {
                        Vector3 look = mid - player.transform.position;
                        look.y = 0f;
                        player.transform.rotation = Quaternion.LookRotation(look);
                        yield return null;
                    }

                    yield return Shot("oldbird_smasher_fight");
                }
            }

            yield return new WaitForSecondsRealtime(2f);
            // The nest requirement is put back before the final note.
            birdType.requireNestObjectsToSpawn = needsNest;
            Note("oldbird.smasher_kill", "second bird down " + OldBird.IsDown(second) + " after " + (UnityEngine.Time.time - t0).ToString("0")
                + " s; " + OldBird.Last + "; his volleys " + (Boss.BirdVolleys - volleys0) + ", dashes " + Boss.BirdDashes
                + "; his health " + bossHealth0 + " -> " + (rig.Bosses.Boss == null ? "gone" : rig.Bosses.Boss.Health.ToString("0"))
                + "; the bird's behaviour state " + second.currentBehaviourStateIndex + "; compressors dropped " + (Compressor.Dropped - drops0)
                + " (1 wanted); quota +" + (TimeOfDay.Instance.quotaFulfilled - quota0) + " (0 wanted)");
            // Clears the flag set before the second spawn.
            player.isInsideFactory = false;
        }
    }
}
