/*
 * A coroutine records one round's level layout through Note under "dump.*" keys. With input
 * ignored and any open terminal closed, it logs the level list and the ship's orbit pose. It then
 * clears the weather, pulls the start lever and samples the ship's descent until it lands or two
 * minutes pass. Next it probes the ground, walks the level scene two levels deep, and lists
 * entrances, tagged objects, navmesh data, chosen component types, sun objects and layer names.
 * Finally it ends the round. PathOf turns transforms into readable hierarchy paths for most of
 * these notes.
 */
using System;
using System.Collections;
using System.Linq;
using BepInEx;
using DunGen;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        private IEnumerator DumpSceneOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound sor = StartOfRound.Instance;
            // The terminal is quit only when the player is in its menu and a Terminal exists in
            // the scene.
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            // Realtime waits ignore Time.timeScale, unlike the Time.time sampling loop below.
            yield return new WaitForSecondsRealtime(2f);
            // Every level is listed as "id=PlanetName/sceneName" after the current one.
            Note("dump.level", $"{sor.currentLevel.PlanetName} scene {sor.currentLevel.sceneName} id {sor.currentLevel.levelID} of {sor.levels.Length}: " +
                string.Join(", ", sor.levels.Select(l => $"{l.levelID}={l.PlanetName}/{l.sceneName}")));
            Note("dump.ship_orbit", $"elevator {sor.elevatorTransform.position:0.00} rot {sor.elevatorTransform.eulerAngles:0}; ship root {sor.elevatorTransform.root.name}; " +
                $"shipAnimator on {(sor.shipAnimator != null ? sor.shipAnimator.name + " at " + sor.shipAnimator.transform.position.ToString("0.00") : "-")}");
            // The current level's weather is set to None before the lever starts the game.
            sor.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            // follow the ship down, one sample every 1.5 s, for two minutes at most
            float t0 = Time.time;
            string path = "";
            // The loop stops when the ship lands or 120 s of scaled time pass, whichever comes
            // first; on timeout the rest of the dump still runs.
            for (float next = 0f; !sor.shipHasLanded && Time.time - t0 < 120f;)
            {
                yield return null;
                // Because next starts at 0, the first sample comes on the first frame; later ones
                // fall at 1.5, 3.0, and so on, giving at most 80 samples (0 to 118.5 s).
                if (Time.time - t0 >= next)
                {
                    // Adding to next keeps a fixed 1.5 s grid. After a 4 s stall, next moves only
                    // from 0 to 1.5, so the missed samples are taken on the following frames, one
                    // per frame.
                    next += 1.5f;
                    path += $" | {Time.time - t0:0.0}s {sor.elevatorTransform.position:0.0} yaw {sor.elevatorTransform.eulerAngles.y:0}";
                }
            }
            // Each entry starts with " | ", so the note begins with a separator.
            Note("dump.ship_path", path);
            yield return new WaitForSecondsRealtime(3f);
            Note("dump.ship_landed", $"elevator {sor.elevatorTransform.position:0.00} rot {sor.elevatorTransform.eulerAngles:0}; middle of ship {sor.middleOfShipNode.position:0.00}; player {player.transform.position:0.00}; ship bounds {(sor.shipBounds != null ? sor.shipBounds.bounds.center.ToString("0.0") + " size " + sor.shipBounds.bounds.size.ToString("0.0") : "-")}");
            // what is under the middle of the ship
            if (Physics.Raycast(sor.middleOfShipNode.position, Vector3.down, out RaycastHit hit, 50f, 2305, QueryTriggerInteraction.Ignore))
                Note("dump.ground_under_ship", $"{hit.point:0.00} on {hit.collider.name} layer {hit.collider.gameObject.layer}");
            // and around it, 8, 14 and 20 m out in each direction
            foreach (float r in new[] { 8f, 14f, 20f })
                foreach (Vector3 dir in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right })
                    if (Physics.Raycast(sor.middleOfShipNode.position + dir * r + Vector3.up * 10f, Vector3.down, out hit, 80f, 2305, QueryTriggerInteraction.Ignore))
                        Note("dump.ground_" + r + "_" + dir, $"{hit.point:0.0} on {hit.collider.name} L{hit.collider.gameObject.layer}");

            // the whole level scene, once per round: roots with their components and children
            Scene sc = SceneManager.GetSceneByName(sor.currentLevel.sceneName);
            Note("dump.scene", $"{sc.name} loaded {sc.isLoaded}, roots {sc.rootCount}");
            // d is post-incremented in the root's key, so that root's children use d - 1 to carry
            // the same index.
            int d = 0;
            foreach (GameObject root in sc.GetRootGameObjects())
            {
                Note("dump.root_" + d++, $"{root.name} [{Comps(root)}] active {root.activeSelf} at {root.transform.position:0} tag {root.tag} L{root.layer} children {root.transform.childCount}");
                int k = 0;
                foreach (Transform c in root.transform)
                {
                    // Only the first 14 grandchildren of each child are named, with "(off)" for
                    // inactive ones and their own child counts; deeper levels are not walked.
                    string names = string.Join("; ", c.Cast<Transform>().Take(14).Select(g => g.name + (g.gameObject.activeSelf ? "" : "(off)") + " [" + Comps(g.gameObject) + "] x" + g.childCount));
                    Note("dump.root_" + (d - 1) + "_" + k++, $"{c.name}{(c.gameObject.activeSelf ? "" : "(off)")} [{Comps(c.gameObject)}] at {c.position:0} tag {c.tag} L{c.gameObject.layer} children {c.childCount} :: {names}");
                }
            }
            // and everything Unity knows about entrances (warps and doors alike)
            foreach (EntranceTeleport et in FindObjectsOfType<EntranceTeleport>())
                Note("dump.entrance", $"{et.name} id {et.entranceId} toBuilding {et.isEntranceToBuilding} at {et.transform.position:0.0} rot {et.transform.eulerAngles:0} entrancePoint {(et.entrancePoint != null ? et.entrancePoint.position.ToString("0.0") + " yaw " + et.entrancePoint.eulerAngles.y.ToString("0") : "-")} path {PathOf(et.transform)} comps {Comps(et.gameObject)} scene {et.gameObject.scene.name}");

            // the level's AI nodes: where the outside ones are and how far they reach
            GameObject[] aiNodes = GameObject.FindGameObjectsWithTag("OutsideAINode");
            // The spread is the largest distance from any outside AI node to the middle-of-ship
            // node, or "-" when there are none.
            Note("dump.ai_nodes", $"{aiNodes.Length} outside, first {(aiNodes.Length > 0 ? aiNodes[0].name + " " + PathOf(aiNodes[0].transform) + " [" + Comps(aiNodes[0]) + "] L" + aiNodes[0].layer : "-")}; spread {(aiNodes.Length > 0 ? aiNodes.Max(o => Vector3.Distance(o.transform.position, sor.middleOfShipNode.position)).ToString("0") + " m from the ship at most" : "-")}");
            foreach (string tag in new[] { "SpawnDenialPoint", "ItemShipLandingNode", "OutsideLevelNavMesh", "Tree", "CaveNode" })
            {
                GameObject[] hits = new GameObject[0];
                // An undefined tag makes the lookup throw, and the catch then leaves the empty
                // array, so the note records 0.
                try { hits = GameObject.FindGameObjectsWithTag(tag); } catch (Exception) { /* tag not defined - the lookup throws on those */ }
                Note("dump.tag_" + tag, hits.Length + (hits.Length > 0 ? ": " + PathOf(hits[0].transform) + " [" + Comps(hits[0]) + "] at " + hits[0].transform.position.ToString("0.0") : ""));
            }
            foreach (NavMeshSurface s in FindObjectsOfType<NavMeshSurface>())
            {
                Note("dump.surface", PathOf(s.transform) + " agent " + s.agentTypeID + " collect " + s.collectObjects + " geometry " + s.useGeometry + " mask " + s.layerMask.value + " data " + (s.navMeshData != null) + " scene " + s.gameObject.scene.name);
            }
            // the baked navmesh as a whole, and the settings of agent 0
            var tri = NavMesh.CalculateTriangulation();
            // Vertices with y above -50 are counted as outside. The agent figures are read from
            // the settings with ID 0.
            Note("dump.navmesh", tri.vertices.Length + " vertices in all; outside (y > -50): " + tri.vertices.Count(v => v.y > -50f) +
                "; agent 0 radius " + NavMesh.GetSettingsByID(0).agentRadius + " height " + NavMesh.GetSettingsByID(0).agentHeight +
                " climb " + NavMesh.GetSettingsByID(0).agentClimb + " slope " + NavMesh.GetSettingsByID(0).agentSlope + "; settings count " + NavMesh.GetSettingsCount());
            // bound triggers, sun controllers and other level components, wherever Unity has them
            foreach (Type tp in new[] { typeof(OutOfBoundsTrigger), typeof(KillLocalPlayer), typeof(AudioReverbTrigger), typeof(animatedSun), typeof(ItemDropship), typeof(DunGen.RuntimeDungeon), typeof(Volume), typeof(UnityEngine.Terrain), typeof(MoldSpreadManager), typeof(InteractTrigger) })
            {
                // The typed results come back as plain Objects. Each listed type is a Component,
                // so the casts below reach its transform. Only the first 8 are named, but the
                // count covers all of them.
                var all = FindObjectsOfType(tp);
                Note("dump.type_" + tp.Name, all.Length + ": " + string.Join("; ", all.Take(8).Select(o => PathOf(((Component)(object)o).transform) + " at " + ((Component)(object)o).transform.position.ToString("0") + " (" + ((Component)(object)o).gameObject.scene.name + ")")));
            }
            // The direct and indirect sun paths are noted only when the sun animator exists;
            // otherwise the note is "none".
            Note("dump.sun", TimeOfDay.Instance.sunAnimator != null ? PathOf(TimeOfDay.Instance.sunAnimator.transform) + "; direct " + (TimeOfDay.Instance.sunDirect != null ? PathOf(TimeOfDay.Instance.sunDirect.transform) : "-") + "; indirect " + (TimeOfDay.Instance.sunIndirect != null ? PathOf(TimeOfDay.Instance.sunIndirect.transform) : "-") : "none");
            // Layers 0 through 31 are listed by index and name, skipping those with empty names.
            Note("dump.layers", string.Join(", ", Enumerable.Range(0, 32).Where(i => LayerMask.LayerToName(i).Length > 0).Select(i => i + "=" + LayerMask.LayerToName(i))));

            // leave - the ship flies off
            sor.EndGameServerRpc(0);
            // The 12 s realtime wait lets the departure play out before the coroutine returns.
            yield return new WaitForSecondsRealtime(12f);
        }

        /// <summary>
        /// Walks the parent chain, prepending each name. For example, Door under Entrance under Env
        /// gives "Env/Entrance/Door". Only the local t is reassigned, and the scene name is not
        /// included.
        /// </summary>
        private static string PathOf(Transform t)
        {
            string p = t.name;
            while (t.parent != null) { t = t.parent; p = t.name + "/" + p; }
            return p;
        }
    }
}
