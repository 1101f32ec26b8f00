/*
 * Measures the interior of a landed moon and reads content bundles from disk, writing every
 * finding through Note under keys that start with "size." or "bundles.". DoorSizeOnly closes the
 * terminal if it is open, pulls the lever in clear weather, and waits for landing. It then notes
 * the sizes of the player controller, the monster navigation agent, the doorways, the doors, the
 * entrances and the rooms, and finally asks the server to end the round. BundlesOnly opens each
 * bundle file in turn, summarises its contents and unloads it before opening the next. Size and
 * Around are the shared helpers that turn renderer bounds into text, and LookShot aims the player
 * before calling Shot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DunGen;
using DunGen.Graph;

namespace ChromeCompany
{
    partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Turns the runner toward something and takes a picture.
        /// </summary>
        IEnumerator LookShot(PlayerControllerB player, Vector3 at, string name)
        {
            // The direction is flattened to the horizontal so the body only turns sideways. A
            // target closer than 0.1 m horizontally (squared length 0.01) is skipped, because
            // LookRotation of a near-zero vector has no usable heading.
            Vector3 d = at - player.gameplayCamera.transform.position;
            d.y = 0f;
            if (d.sqrMagnitude > 0.01f)
                player.transform.rotation = Quaternion.LookRotation(d);
            // The camera's full aim, including pitch, is applied only after 0.6 s of real time and
            // the end of a frame. It is measured from the camera's position at that moment, not
            // from where the camera was at the start.
            yield return new WaitForSecondsRealtime(0.6f);
            yield return new WaitForEndOfFrame();
            player.gameplayCamera.transform.rotation =
                Quaternion.LookRotation(at - player.gameplayCamera.transform.position);
            // LookShot finishes only when Shot has finished.
            yield return Shot(name);
        }

        /// <summary>One-off measuring pass after landing: the moon, the runner, the doorways, the doors and the rooms.</summary>
        IEnumerator DoorSizeOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;

            // Leave the terminal before pulling the lever.
            var term = UnityEngine.Object.FindObjectOfType<Terminal>();
            var start = StartOfRound.Instance;
            // The terminal is quit only when the player is in its menu and a Terminal object
            // exists in the scene.
            if (player.inTerminalMenu && term != null)
                term.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            // Clear weather for the measuring.
            start.currentLevel.currentWeather = LevelWeatherType.None;
            // Weather is forced to None on the current level before the lever starts the game, so
            // the landing happens in the cleared weather.
            UnityEngine.Object.FindObjectOfType<StartMatchLever>().StartGame();

            // Polls once per real second. After more than 150 seconds without shipHasLanded it
            // notes a failure and ends the coroutine without ending the round.
            float waited = 0f;
            while (!start.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                waited += 1f; if (waited > 150f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(4f);

            // The interior name falls back to "?" when either the dungeon generator or its flow is
            // null.
            Note("size.moon", start.currentLevel.PlanetName + ", interior " +
                ((RoundManager.Instance.dungeonGenerator != null) &&
                 (RoundManager.Instance.dungeonGenerator.Generator.DungeonFlow != null)
                    ? RoundManager.Instance.dungeonGenerator.Generator.DungeonFlow.name : "?") +
                ", size multiplier " + start.currentLevel.factorySizeMultiplier);

            // The runner's body, and the monsters' navigation agent.
            Note("size.player", "controller height " + player.thisController.height.ToString("0.00") +
                ", radius " + player.thisController.radius.ToString("0.00") +
                ", step " + player.thisController.stepOffset.ToString("0.00") +
                ", slope " + player.thisController.slopeLimit.ToString("0") +
                "; eyes " + (player.gameplayCamera.transform.position - player.transform.position).y.ToString("0.00") +
                " m above the feet; monsters: radius " + NavMesh.GetSettingsByID(0).agentRadius +
                ", height " + NavMesh.GetSettingsByID(0).agentHeight + ", step " +
                NavMesh.GetSettingsByID(0).agentClimb);

            // Doorways: every socket size, and the floor the doorway is placed above.
            var ways = UnityEngine.Object.FindObjectsOfType<Doorway>();
            // Doorways are grouped by socket name plus width and height, so each distinct socket
            // appears once with a count. For example, three doorways sharing a 2.00 x 3.00 socket
            // give one entry ending in "(3)". Doorways without a socket fall into a "none ?"
            // group.
            Note("size.doorways", ways.Length + " doorways; socket sizes (width x height): " +
                string.Join(", ", ways.GroupBy(w => (w.Socket != null ? w.Socket.name : "none") + " " +
                    (w.Socket != null ? w.Socket.Size.x.ToString("0.00") + " x " + w.Socket.Size.y.ToString("0.00") : "?"))
                .Select(g => g.Key + " (" + g.Count() + ")").ToArray()));
            // Only the first 12 doorways are checked. The ray starts 0.5 m above the origin and
            // reaches 6 m down on layer mask 256, ignoring triggers. Subtracting 0.5 gives the
            // origin's height above the hit, so a hit at a distance of 0.5 reads 0.00, and a miss
            // reads "?".
            Note("size.doorway_floor", "doorway origin above the floor under it: " + string.Join(", ",
                ways.Take(12).Select(w => {
                    RaycastHit hit;
                    return Physics.Raycast(w.transform.position + Vector3.up * 0.5f, Vector3.down, out hit, 6f,
                                           256, QueryTriggerInteraction.Ignore)
                        ? (hit.distance - 0.5f).ToString("0.00") : "?";
                }).ToArray()));

            // The doors themselves: objects found by name below the surface,
            // measured whole.
            foreach (string doorName in new[] { "SteelDoor", "BigDoor", "FancyDoor", "MineDoor", "Door" })
            {
                // Keeps a transform only if its name starts with the door name and its parent's
                // name does not, so only the top of a chain of same-named objects counts. It also
                // requires the transform to sit below y = -100. At most three are kept, which is
                // why the note says "N+ found".
                var objs = UnityEngine.Object.FindObjectsOfType<Transform>()
                    .Where(t => t.name.StartsWith(doorName) && t.parent != null &&
                                !t.parent.name.StartsWith(doorName) && t.position.y < -100f)
                    .Take(3).ToArray();
                // A door name with no matches produces no note at all.
                if (objs.Length == 0) continue;
                Note("size.door_" + doorName, objs.Length + "+ found; whole thing (x by y by z, world) " +
                    string.Join(" | ", objs.Select(t => t.name + ": " + Size(Around(t.gameObject)) +
                        " scale " + t.lossyScale.x.ToString("0.00")).ToArray()));
            }

            // Locked doors: the biggest mesh is taken as the door leaf; then
            // the entrances inside the building.
            foreach (var lock_ in UnityEngine.Object.FindObjectsOfType<DoorLock>().Take(3))
            {
                // The largest mesh is ranked by height times the larger horizontal extent, so a
                // thin panel scores by its face. For example, a renderer 2.5 high, 1.2 wide and
                // 0.1 deep scores 3.0. "?" is shown when the lock has no MeshRenderer.
                var big = lock_.GetComponentsInChildren<MeshRenderer>()
                    .OrderByDescending(r => r.bounds.size.y * Mathf.Max(r.bounds.size.x, r.bounds.size.z))
                    .FirstOrDefault();
                Note("size.door_leaf", PathOf(lock_.transform) + ": the door leaf itself " +
                    (big != null ? big.name + " " + Size(big.bounds) : "?"));
            }
            // Only entrances with isEntranceToBuilding false are noted. The trigger box is the
            // BoxCollider's world bounds, and "seen" is the renderer extent from Around.
            foreach (var e in UnityEngine.Object.FindObjectsOfType<EntranceTeleport>()
                         .Where(x => !x.isEntranceToBuilding))
            {
                Note("size.entrance_" + e.entranceId, e.name + ": trigger box " +
                    (e.GetComponent<BoxCollider>() != null
                        ? Size(e.GetComponent<BoxCollider>().bounds) : "?") + ", seen " + Size(Around(e.gameObject)) +
                    ", its room " + (e.transform.parent != null ? e.transform.parent.name : "-"));
            }

            // The rooms: counts by kind, then floor to ceiling and wall to
            // wall at the dungeon's own AI nodes.
            var tiles = UnityEngine.Object.FindObjectsOfType<Tile>();
            // Rooms are grouped by name with "(Clone)" removed, and the Bounds of the first room
            // in each group stands for the whole group.
            Note("size.tiles", tiles.Length + " rooms; kinds: " + string.Join(", ",
                tiles.GroupBy(t => t.name.Replace("(Clone)", "")).Select(g =>
                    g.Key + " x" + g.Count() + " [" + Size(g.First().Bounds) + "]").ToArray()));
            // measured is increased only for nodes that pass both vertical casts, so the
            // size.space_ keys run 1, 2, 3 with no gaps.
            int measured = 0;
            foreach (var n in RoundManager.Instance.insideAINodes
                         .Where(x => x != null).Take(40))
            {
                // The probe point is 1 m above the node. A node is skipped unless the 30 m cast up
                // and the 5 m cast down both hit. Floor to ceiling is the sum of the two
                // distances, for example 2.1 + 1.0 = 3.10.
                Vector3 p = n.transform.position + Vector3.up * 1f;
                RaycastHit up, down;
                if (!Physics.Raycast(p, Vector3.up, out up, 30f, 256, QueryTriggerInteraction.Ignore)) continue;
                if (!Physics.Raycast(p, Vector3.down, out down, 5f, 256, QueryTriggerInteraction.Ignore)) continue;
                RaycastHit r1, r2, r3, r4;
                // Each horizontal span is reported only when both opposite 40 m casts hit;
                // otherwise that span reads "open".
                bool a = Physics.Raycast(p, Vector3.right, out r1, 40f, 256, QueryTriggerInteraction.Ignore);
                bool b = Physics.Raycast(p, Vector3.left, out r2, 40f, 256, QueryTriggerInteraction.Ignore);
                bool f = Physics.Raycast(p, Vector3.forward, out r3, 40f, 256, QueryTriggerInteraction.Ignore);
                bool bk = Physics.Raycast(p, Vector3.back, out r4, 40f, 256, QueryTriggerInteraction.Ignore);
                var tile = n.GetComponentInParent<Tile>() != null
                    ? n.GetComponentInParent<Tile>().name.Replace("(Clone)", "") : "?";
                // The post-increment means the first note is size.space_1. Counting carries on
                // past 14, so all measurable nodes among the first 40 are still cast, but only 14
                // are noted.
                if (measured++ < 14)
                    Note("size.space_" + measured, tile + ": floor to ceiling " +
                        (up.distance + down.distance).ToString("0.00") + ", wall to wall " +
                        (a && b ? (r1.distance + r2.distance).ToString("0.0") : "open") + " by " +
                        (f && bk ? (r3.distance + r4.distance).ToString("0.0") : "open"));
            }

            // Done: the host ends the round at once.
            start.EndGameServerRpc(0);
            // The 12 s real-time wait keeps the coroutine running after the end-of-round request
            // has been sent.
            yield return new WaitForSecondsRealtime(12f);
        }

        /// <summary>Opens every content bundle in the additional mods folder, smallest first, and notes what it holds.</summary>
        IEnumerator BundlesOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            yield return new WaitForSecondsRealtime(2f);
            // The folder is "additional mods" beside the parent of Content.DataDir, resolved to a
            // full path. If it does not exist, the coroutine stops right after noting that.
            string root = Path.GetFullPath(Path.Combine(Content.DataDir, "..", "additional mods"));
            Note("bundles.root", root + " exists " + Directory.Exists(root));
            if (!Directory.Exists(root)) yield break;

            // The search covers subfolders too, and files are sorted by byte length, smallest
            // first.
            foreach (string file in Directory.GetFiles(root, "*.lethalbundle", SearchOption.AllDirectories)
                         .OrderBy(f => new FileInfo(f).Length))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                // The coroutine yields until the asynchronous load completes. A null bundle is
                // noted as "would not open", and the loop moves on to the next file.
                var req = AssetBundle.LoadFromFileAsync(file);
                yield return req;
                AssetBundle bundle = req.assetBundle;
                if (bundle == null)
                {
                    Note("bundles." + name, "would not open");
                    continue;
                }

                // info is set only at the end of each branch. If anything throws, the catch
                // therefore adds the failure text to an empty string.
                string info = "";
                try
                {
                    // Scene bundles list only their scene paths; none of their assets are loaded
                    // here.
                    if (bundle.isStreamedSceneAssetBundle)
                    {
                        info = "SCENES: " + string.Join(", ", bundle.GetAllScenePaths());
                    }
                    else
                    {
                        string[] names = bundle.GetAllAssetNames();
                        DungeonFlow[] flows = bundle.LoadAllAssets<DungeonFlow>();
                        SelectableLevel[] levels = bundle.LoadAllAssets<SelectableLevel>();
                        GameObject[] prefabs = bundle.LoadAllAssets<GameObject>();
                        ScriptableObject[] data = bundle.LoadAllAssets<ScriptableObject>();
                        UnityEngine.Object[] all = bundle.LoadAllAssets();
                        // unreadable counts null entries among everything loaded from the bundle.
                        int unreadable = all.Count(o => o == null);
                        int networked = prefabs.Count(p => p != null && p.GetComponent<NetworkObject>() != null);
                        int rooms = prefabs.Count(p => p != null && p.GetComponent<Tile>() != null);

                        // Scripts that no longer resolve show up as null components.
                        int missing = 0;
                        int scripts = 0;
                        var missingOn = new List<string>();
                        // Walks every transform of each prefab, inactive ones included. scripts
                        // counts every component, Transforms among them, and a null entry marks a
                        // component whose script could not be resolved.
                        foreach (var prefab in prefabs)
                        {
                            if (prefab == null) continue;
                            foreach (var t in prefab.GetComponentsInChildren<Transform>(true))
                            {
                                foreach (var c in t.GetComponents<Component>())
                                {
                                    scripts++;
                                    if (c == null)
                                    {
                                        missing++;
                                        // Keeps at most six distinct prefab names as examples of
                                        // where components are missing.
                                        if (missingOn.Count < 6 && !missingOn.Contains(prefab.name))
                                            missingOn.Add(prefab.name);
                                    }
                                }
                            }
                        }

                        EnemyType[] enemies = bundle.LoadAllAssets<EnemyType>();
                        Item[] items = bundle.LoadAllAssets<Item>();
                        // ScriptableObjects are counted by runtime type name, giving entries such
                        // as "Item x3".
                        string[] kinds = data.Where(o => o != null)
                            .GroupBy(o => o.GetType().Name)
                            .Select(g => g.Key + " x" + g.Count()).ToArray();

                        // Only the file names of the first four assets are shown. Each interior
                        // shows its minimum and maximum length, plus its counts of lines and
                        // nodes.
                        info = names.Length + " named assets (" +
                            string.Join(", ", names.Take(4).Select(n => Path.GetFileName(n)).ToArray()) + "...); " +
                            all.Length + " objects, " + unreadable + " unreadable; interiors: " +
                            string.Join(", ", flows.Select(f => f.name + " [length " + f.Length.Min + "-" +
                                f.Length.Max + ", " + f.Lines.Count + " line(s), " + f.Nodes.Count + " node(s)]").ToArray()) +
                            "; moons: " +
                            string.Join(", ", levels.Select(l => l.PlanetName + " scene " + l.sceneName +
                                " id " + l.levelID).ToArray()) +
                            "; " + prefabs.Length + " prefabs (" + rooms + " rooms, " + networked +
                            " networked); scripts on prefabs: " + scripts + ", of which missing " + missing +
                            (missingOn.Count > 0 ? " (e.g. on " + string.Join(", ", missingOn.ToArray()) + ")" : "") +
                            "; monsters " + string.Join(",", enemies.Select(en => en.enemyName).ToArray()) +
                            "; items " + items.Length + "; data objects: " + string.Join(", ", kinds);
                    }
                }
                catch (Exception ex)
                {
                    info = info + " FAILED: " + ex.Message;
                }
                Note("bundles." + name, info);
                // Unload(true) also destroys the objects loaded from the bundle. Waiting on
                // UnloadUnusedAssets frees them before the next, larger file opens.
                bundle.Unload(true);
                yield return Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// Formats all three world-space extents to two decimals.
        /// </summary>
        static string Size(Bounds b) => b.size.x.ToString("0.00") + " x " +
                                        b.size.y.ToString("0.00") + " x " + b.size.z.ToString("0.00");

        /// <summary>What a prefab's pieces cover: renderers only, in the world, so a length can be weighed.</summary>
        static Bounds Around(GameObject g)
        {
            // Only enabled renderers are used, and particle renderers are left out. Starting from
            // the first renderer's bounds keeps the object's origin out of the box, and with no
            // renderers the result is a zero-size box at the object's position.
            var rs = g.GetComponentsInChildren<Renderer>()
                .Where(r => r.enabled && !(r is ParticleSystemRenderer)).ToArray();
            if (rs.Length == 0) return new Bounds(g.transform.position, Vector3.zero);
            var b = rs[0].bounds;
            foreach (var r in rs) b.Encapsulate(r.bounds);
            return b;
        }
    }
}
