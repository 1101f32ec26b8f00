/*
 * Runs a scripted test of the Apparatus reactor and the restyled scrap as one coroutine, passing
 * each finding to Note under a dotted key and taking pictures with Shot. It reports on the menu,
 * the intro speech and the scrap renames, forces the interior and weather on the current level,
 * pulls the start lever and waits for landing. Next it sets showpieces out near an outside node,
 * films each one up close from three angles, then arms the Apparatus and follows the blast, the
 * radiation and the irradiated monsters. Reactor and Irradiated static counters are read at each
 * stage, and allowLocalPlayerDeath stays false except during the radiation window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        IEnumerator ReactorOnly(Rig rig, PlayerControllerB player)
        {
            // Input stays ignored for the rest of the run, because nothing in this method sets it
            // back.
            Rig.IgnoreInput = true;

            var term = FindObjectOfType<Terminal>();
            // The terminal is closed only when the player is in its menu and a Terminal exists in
            // the scene.
            if (player.inTerminalMenu && term != null) { term.QuitTerminal(true); }

            yield return new WaitForSecondsRealtime(2f);
            Note("menu.backdrop", MenuBackdrop.Report);

            var sor = StartOfRound.Instance;
            var round = RoundManager.Instance;

            var speech = StartOfRound.Instance.shipIntroSpeechSFX;
            // When there is no intro clip this reports "none" and does not read the speaker state.
            Note("intro.speech", speech == null ? "none" : "clip " + speech.name + ", " + speech.length.ToString("0.0") + " s, " + speech.channels + " channel(s), " +
                speech.frequency + " Hz; speaker playing now " + StartOfRound.Instance.speakerAudioSource.isPlaying);
            Note("scrap.redress", Scrapyard.Report + "; names now: " + string.Join(" | ", Sheets.Scrapitems.All.Where(r => r.item != "+")
                .Select(r => r.item + " -> " + (Scrapyard.Find(r.item) != null ? Scrapyard.Find(r.item).itemName : "MISSING")).ToArray()));

            // the facility interior and clear weather on the current moon.
            var forced = sor.currentLevel;
            // FindIndex gives -1 when no flow is named Level1Flow, and then the level keeps its
            // own flow list. Otherwise that flow, with rarity 300, becomes the level's only entry.
            var index = Array.FindIndex(round.dungeonFlowTypes, f => f.dungeonFlow != null && f.dungeonFlow.name == "Level1Flow");
            if (index >= 0) { forced.dungeonFlowTypes = new IntWithRarity[] { new IntWithRarity(index, 300) }; }
            forced.currentWeather = LevelWeatherType.None;
            var gold = Scrapyard.Find("Gold bar");
            // Lists each level whose spawnable scrap contains the gold bar, with the rarity of the
            // first matching entry, or "?" when the gold bar item is not found.
            Note("scrap.gold_rarity", gold == null ? "?" : string.Join(", ", sor.levels.Where(l => l != null && l.spawnableScrap.Any(e => e.spawnableItem == gold))
                .Select(l => l.PlanetName + " " + l.spawnableScrap.First(e => e.spawnableItem == gold).rarity).ToArray()));

            FindObjectOfType<StartMatchLever>().StartGame();
            var waited = 0f;
            // Polls once per real second. Because waited is incremented before the check, the run
            // fails on the 121st poll, about 121 s after the lever.
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            // Waits a further 10 s after landing before reading spawned scrap.
            yield return new WaitForSecondsRealtime(10f);

            // Keeps the local player alive from here on, apart from the 5.2 s radiation window
            // further down.
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            // Only items that Scrapyard.RowFor matches are listed, capped at the first 14 found.
            Note("scrap.values", string.Join(" | ", FindObjectsOfType<GrabbableObject>().Where(g => Scrapyard.RowFor(g.itemProperties, out _))
                .Select(g => g.itemProperties.itemName + " $" + g.scrapValue).Take(14).ToArray()));
            // An eddy is any grabbable that has a descendant named ChromeCompany_Eddies, inactive
            // children included.
            Note("scrap.eddies", "left in the facility " + Scrapyard.EddiesSpawned + ", dressed " + Scrapyard.EddiesDressed + ": " +
                string.Join(", ", FindObjectsOfType<GrabbableObject>().Where(g => g.GetComponentsInChildren<Transform>(true).Any(t => t.name == "ChromeCompany_Eddies"))
                .Select(g => "$" + g.scrapValue + " \"" + g.GetComponentInChildren<ScanNodeProperties>().headerText + "\"").ToArray()));
            Note("interior", Scrapyard.Interior);
            var nodes = round.outsideAINodes.Where(x => x != null).ToArray();
            var ship = player.transform.position;
            // Picks the outside node whose distance from the player is nearest to 30. For example,
            // nodes at 12 and 41 score 18 and 11, so the one at 41 wins.
            var stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 30f)).First().transform.position;
            // Searches up to 6 units around a point 2 units above the node; when no navmesh point
            // is found, the raw node position is used.
            if (NavMesh.SamplePosition(stand + Vector3.up * 2f, out var near, 6f, NavMesh.AllAreas)) { stand = near.position; }
            player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1.5f);
            // Forward and right are read after the 1.5 s settle, so the layout follows the
            // player's facing after the teleport.
            var forward = player.transform.forward;
            var right = player.transform.right;

            var eddy = FindObjectsOfType<GrabbableObject>().FirstOrDefault(g => g.GetComponentsInChildren<Transform>(true).Any(t => t.name == "ChromeCompany_Eddies"));
            var shown = new List<GrabbableObject>();
            var showpieces = new[] { "Metal sheet", "Chemical jug", "Gold bar", "Apparatus" };
            for (var n = 0; n < showpieces.Length; n++)
            {
                var item = Scrapyard.Find(showpieces[n]);
                if (item == null) { continue; }
                // n - 1.5 centres the four slots: offsets -1.65, -0.55, 0.55 and 1.65 along right,
                // 2.2 ahead and 0.9 up. An item that is not found leaves its slot empty.
                var spot = stand + forward * 2.2f + right * (n - 1.5f) * 1.1f + Vector3.up * 0.9f;
                var piece = Instantiate(item.spawnPrefab, spot, Quaternion.identity, round.spawnedScrapContainer);
                // fallTime is zeroed before Spawn, so the piece starts with its fall not yet
                // finished; the close-up loop later sets it to 1 along with the landed flags.
                piece.GetComponent<GrabbableObject>().fallTime = 0f;
                piece.GetComponent<NetworkObject>().Spawn();
                shown.Add(piece.GetComponent<GrabbableObject>());
            }
            if (eddy != null)
            {
                eddy.transform.position = stand + forward * 1.3f + Vector3.up * 0.6f;
                // The fall start is stored in parent-local space when the eddy has a parent, the
                // same convention the close-up loop uses.
                eddy.startFallingPosition = eddy.transform.parent != null ? eddy.transform.parent.InverseTransformPoint(eddy.transform.position) : eddy.transform.position;
                eddy.FallToGround();
                shown.Add(eddy);
            }

            yield return new WaitForSecondsRealtime(2.5f);

            Note("scrap.logos", Scrapyard.Logos + " put on; last: " + Scrapyard.LastLogo);
            var eyes = player.gameplayCamera.transform;
            var shotNo = 0;
            foreach (var g in shown)
            {
                if (g == null) { continue; }
                // The return spot is 6 units behind the item along the player's facing, so each
                // item is moved back out of the way once filmed.
                var keep = g.transform.position + player.transform.forward * -6f;
                var keepRot = g.transform.rotation;
                // Logs activity, layer, whether the camera's culling mask includes that layer, and
                // per-renderer mesh and material details, so a missing item in a picture can be
                // told apart from one that was never drawn.
                Note("scrap.see_" + shotNo, g.itemProperties.itemName + ": active " + g.gameObject.activeInHierarchy + ", layer " +
                    LayerMask.LayerToName(g.gameObject.layer) + ", camera sees layer " + ((player.gameplayCamera.cullingMask & (1 << g.gameObject.layer)) != 0) + "; " +
                    string.Join(" ;; ", g.GetComponentsInChildren<Renderer>(true)
                    .Select(r => r.name + " on=" + r.enabled + " act=" + r.gameObject.activeInHierarchy + " layer=" + LayerMask.LayerToName(r.gameObject.layer) +
                    " mesh=" + (r.GetComponent<MeshFilter>() != null && r.GetComponent<MeshFilter>().sharedMesh != null) + " mats=" +
                    string.Join(",", r.sharedMaterials.Select(m => m == null ? "NULL" : m.name + "/" + m.shader.name).ToArray())).ToArray()));
                for (var view = 0; view < 3; view++)
                {
                    // View 0 faces the item toward the camera, view 1 adds a 90° yaw and view 2 a
                    // 90° pitch.
                    var turn = Quaternion.LookRotation(-eyes.forward, Vector3.up) * (view == 1 ? Quaternion.Euler(0, 90, 0) : view == 2 ? Quaternion.Euler(90, 0, 0) : Quaternion.identity);
                    // For 12 frames the item is pinned in front of the eyes, with its fall fields
                    // set to the same point as landed, so the pose holds until the shot.
                    for (var f = 0; f < 12; f++)
                    {
                        // The Apparatus and anything restyled from Metal sheet are held at 1.5
                        // units instead of 0.9.
                        var onHand = g is LungProp || Scrapyard.Original(g.itemProperties) == "Metal sheet";
                        var spot = eyes.position + eyes.forward * (onHand ? 1.5f : 0.9f);
                        var local = g.transform.parent != null ? g.transform.parent.InverseTransformPoint(spot) : spot;
                        g.fallTime = 1f;
                        g.hasHitGround = true;
                        g.reachedFloorTarget = true;
                        g.targetFloorPosition = local;
                        g.startFallingPosition = local;
                        g.transform.position = spot;
                        g.transform.rotation = turn;
                        yield return new WaitForEndOfFrame();
                    }
                    // The position and visibility line is written only for the first view of each
                    // item.
                    if (view == 0) { Note("scrap.where_" + shotNo, "item " + g.transform.position.ToString("0.0") + ", camera " + eyes.position.ToString("0.0") +
                        ", seen " + string.Join(",", g.GetComponentsInChildren<Renderer>(true).Select(r => r.isVisible ? "1" : "0").ToArray())); }
                    // shotNo rises once per view, so the first item gives scrap_00 to scrap_02 and
                    // the next starts at scrap_03. Skipped null items use no numbers.
                    yield return Shot("scrap_" + shotNo++.ToString("00"));
                }
                // The return point is converted to parent space and written to the fall fields as
                // well, so the item stays at keep.
                var back = g.transform.parent != null ? g.transform.parent.InverseTransformPoint(keep) : keep;
                g.targetFloorPosition = back;
                g.startFallingPosition = back;
                g.transform.position = keep;
                g.transform.rotation = keepRot;
                yield return null;
            }

            // A test-only value of "scrap2" ends the run after the scrap pictures.
            if (Plugin.TestOnly == "scrap2") { yield break; }

            player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(0.5f);
            var type = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(t => t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<MouthDogAI>() != null);
            // Both dogs spawn at the outside node farthest from the stand, the second one 3 units
            // along world +x.
            var far = nodes.OrderByDescending(x => Vector3.Distance(x.transform.position, stand)).First().transform.position;
            if (type != null)
            {
                round.SpawnEnemyGameObject(far, 0f, -1, type);
                round.SpawnEnemyGameObject(far + Vector3.right * 3f, 0f, -1, type);
            }
            var lung = shown.OfType<LungProp>().FirstOrDefault();
            // The Apparatus must be one of the showpieces spawned above, or the run stops here.
            if (lung == null) { Note("FAIL reactor", "no Apparatus"); yield break; }
            var hpBefore = player.health;

            Reactor.TestCarry(lung);
            yield return new WaitForSecondsRealtime(3f);
            Note("reactor.armed", "armed " + Reactor.Armed + ", can be picked up " + lung.grabbable + ", clock " +
                (FindObjectOfType<ReactorClock>() != null ? "\"" + FindObjectOfType<ReactorClock>().GetComponent<TextMeshPro>().text + "\"" : "none"));

            var dir = lung.transform.position - player.transform.position;
            dir.y = 0;
            // Places the player 2.5 units back from the Apparatus on a level line through it.
            // dir.y is cleared so the offset has no height.
            player.TeleportPlayer(lung.transform.position - dir.normalized * 2.5f + Vector3.up * 0.3f, false, 0f, false, true);
            // Re-aims the player at the Apparatus for 15 frames before the countdown shot.
            for (var view = 0; view < 15; view++)
            {
                dir = lung.transform.position - player.transform.position;
                dir.y = 0;
                player.transform.rotation = Quaternion.LookRotation(dir);
                yield return null;
            }
            yield return Shot("reactor_countdown");
            waited = 0;
            // Polls every 0.1 s of scaled time for up to 30 s. The reported time adds a fixed 3.5
            // s for the wait after arming.
            while (Reactor.Blasts == 0 && waited < 30) { yield return new WaitForSeconds(0.1f); waited += 0.1f; }
            Note("reactor.blast", "went off after " + (waited + 3.5f).ToString("0.0") + " s; " + Reactor.Last + "; ordinary monsters left alive outside " +
                round.SpawnedEnemies.Count(e => e != null && !e.isEnemyDead && e.isOutside) + "; flash " + HUDManager.Instance.flashFilter.ToString("0.00") +
                "; haze " + Reactor.HazeUp + "; this player outside, would die: " + (!player.isInHangarShipRoom && !player.isInsideFactory));

            yield return new WaitForSeconds(1f);
            yield return Shot("reactor_flash");
            // Health is sampled right before death is allowed, so the 5.2 s difference covers only
            // the radiation taken in that window.
            var hpRad = player.health;
            StartOfRound.Instance.allowLocalPlayerDeath = true;
            yield return new WaitForSeconds(5.2f);
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            Note("reactor.radiation_5s", "health " + hpRad + " -> " + player.health);
            yield return new WaitForSeconds(1f);
            // The total health change is shown next to the sheet's per-second radiation rate for
            // comparison.
            Note("reactor.after_7s", "flash " + HUDManager.Instance.flashFilter.ToString("0.00") + ", health " + hpBefore + " -> " + player.health +
                " (sheet -" + Sheets.Reactor.Fission.radiationPerSecond + "/s)");
            yield return Shot("reactor_haze");

            // one monster per irradiated kind, spawned in front of the player.
            foreach (var kind in Sheets.Irradiated.All)
            {
                // Each kind is matched by the exact class name of the prefab's EnemyAI, and the
                // first match is used.
                var t = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<EnemyAI>() != null
                    && x.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == kind.aiClass);
                if (t == null) { Note("irradiated." + kind.id, "no such monster"); continue; }
                // Forest giants spawn 13 units ahead instead of 5.
                var dist = kind.aiClass == "ForestGiantAI" ? 13f : 5f;
                var spot = player.transform.position + player.transform.forward * dist;
                if (NavMesh.SamplePosition(spot, out var at, 6f, NavMesh.AllAreas)) { spot = at.position; }
                // Adding 180° to the player's yaw makes the monster spawn facing the player.
                var net = round.SpawnEnemyGameObject(spot, player.transform.eulerAngles.y + 180f, -1, t);
                Irradiated.HostMark(net);
                // If the reference does not resolve, ai stays null: the player is not turned and
                // the report shows "?".
                net.TryGet(out var obj);
                var ai = obj != null ? obj.GetComponent<EnemyAI>() : null;
                yield return new WaitForSeconds(1.2f);
                if (ai != null)
                {
                    var to = ai.transform.position - player.transform.position;
                    to.y = 0;
                    // The turn is skipped within 0.1 units horizontally (sqrMagnitude 0.01),
                    // because LookRotation of a zero vector has no direction.
                    if (to.sqrMagnitude > .01f) { player.transform.rotation = Quaternion.LookRotation(to); }
                    yield return null;
                }
                yield return Shot("irradiated_" + kind.id);
                var look = ai != null ? ai.GetComponent<IrradiatedLook>() : null;
                Note("irradiated." + kind.id, Irradiated.LastDress + "; eyes on " + Irradiated.LastBone + "; ticking " + (ai != null && ai.GetComponents<AudioSource>().Any(x => x.clip != null && x.clip.name == "ChromeCompany_Geiger" && x.isPlaying)) +
                    "; scan name \"" + (ai != null && ai.GetComponentInChildren<ScanNodeProperties>() != null ? ai.GetComponentInChildren<ScanNodeProperties>().headerText : "?") +
                    "\"; speed now " + (look != null ? look.SpeedNow.ToString("0.0") : "?") + "; bounty type " + (ai != null ? Irradiated.BountyType(ai) : "?"));
                // Reactor.Blasting is raised around the despawn, and only spawned network objects
                // are despawned. Exceptions are swallowed so that the flag is still lowered.
                if (ai != null) { Reactor.Blasting = true; try { if (ai.thisNetworkObject != null && ai.thisNetworkObject.IsSpawned) { round.DespawnEnemyOnServer(ai.thisNetworkObject); } } catch (Exception) { } Reactor.Blasting = false; }
                yield return new WaitForSeconds(0.5f);
            }

            waited = 0;
            // Waits up to 70 one-second polls for Reactor.Spawned to go above zero, then 2 s more
            // before counting the arrivals.
            while (Reactor.Spawned == 0 && waited < 70) { yield return new WaitForSeconds(1f); waited++; }
            yield return new WaitForSeconds(2f);
            // Lists every IrradiatedLook in the scene with the AI type, HP and current speed of
            // its monster.
            Note("reactor.aftermath", "arrived " + Reactor.Spawned + " (sheet: " + Sheets.Reactor.Fission.outsideSpawn + "), marked " + Irradiated.Marked + ", dressed " +
                Irradiated.Dressed + ": " + string.Join(", ", FindObjectsOfType<IrradiatedLook>().Select(l => l.GetComponent<EnemyAI>().GetType().Name + " hp " +
                l.GetComponent<EnemyAI>().enemyHP + " speed " + l.SpeedNow.ToString("0.0")).ToArray()));
            // Reports the full health change since just before the Apparatus was armed.
            Note("reactor.health_end", hpBefore + " -> " + player.health);
        }
    }
}
