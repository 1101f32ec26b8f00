/*
 * Runs a scripted check of the custom moon as a coroutine. It routes to the moon through the
 * terminal, lands, and probes the ground with raycasts, printing a character map around the pad.
 * It then checks roaming nodes, entrances and lamps, teleports the player through both doors and
 * spawns an enemy to test navmesh paths. Last come the kill box, props and a night view, before
 * returning to orbit. Findings go out through Note and pictures through LookShot, with real-time
 * waits between steps so each state settles before it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        // --- Luna: landing, the map from the ship, the interior, the nodes, the lamps, the kill box ---
        IEnumerator LunaOnly(Rig rig, PlayerControllerB player)
        {
            // Set before the first wait, so the flag is already in place for every teleport and
            // shot below; nothing in this coroutine sets it back.
            Rig.IgnoreInput = true;
            // step out of the terminal first if it is still open
            Terminal terminal = Object.FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            // The terminal is closed only when the player is in its menu and one was found; the
            // two-second real-time wait follows either way, unaffected by time scale.
            if (player.inTerminalMenu && terminal != null)
                terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            Note("luna.registered", Moons.Registered + "; available " + Moons.Available);
            // With no registered level there is nothing to route to, so the run logs a failure and
            // stops before any routing.
            if (Moons.Level == null)
            {
                Note("FAIL luna", "no moon");
                yield break;
            }
            // the route from a player's side: the catalogue lists where the moon is going to be,
            // and a normal route leads there
            TerminalNode info = TerminalShop.Handle(terminal, "opposition");
            Note("luna.route", info == null ? "(nothing)"
                : info.displayText.Trim().Replace("\n", " | ") + " || planet info " + info.displayPlanetInfo
                    + ", cost " + info.itemCost + ", options "
                    + string.Join(", ", info.terminalOptions.Select(o => o.noun.word + "->" + (o.result != null ? o.result.name + " (moon " + o.result.buyRerouteToMoon + ")" : "-")).ToArray()));
            // First throws if no keyword named moons exists. The text goes through the terminal's
            // private TextPostProcess via Harmony's Traverse, and a null result becomes an empty
            // string; only lines starting with an asterisk are kept.
            TerminalNode moons = terminal.terminalNodes.allKeywords.First(k => k.word == "moons").specialKeywordResult;
            string note = Traverse.Create(terminal).Method("TextPostProcess", moons.displayText, moons).GetValue<string>() ?? "";
            Note("luna.catalogue", string.Join(" / ", note.Split(new[] { "\n" }, StringSplitOptions.None)
                .Where(l => l.StartsWith("*")).Select(l => l.Trim()).ToArray()));
            // and off we go, from space: orbit first, then the doors close and we land
            game.ChangeLevelServerRpc(Moons.Level.levelID, terminal.groupCredits);
            yield return new WaitForSecondsRealtime(6f);
            Note("luna.orbit", "orbiting " + game.currentLevel.PlanetName + " (id " + game.currentLevel.levelID
                + "); monitor: " + game.screenLevelDescription.text.Replace("\n", " / "));
            // Pulling the lever starts the landing. The loop polls once per real-time second and
            // gives up after 150 polls: on the 151st pass waited becomes 151, which is greater
            // than 150, so the failure is logged with Moons.Report.
            Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 150f) { Note("FAIL landing", "never landed; " + Moons.Report); yield break; }
            }
            // The landing settles for four more seconds before health and the kill box counter are
            // read. Local death is switched off only after this reading, so the landing itself ran
            // with dying allowed.
            yield return new WaitForSecondsRealtime(4f);
            Note("luna.alive", "after landing with dying left on: dead " + player.isPlayerDead + ", health " + player.health
                + ", killing box fired " + MoonDeath.Deaths + " time(s) (0 wanted)");
            game.allowLocalPlayerDeath = false;
            Note("luna.built", Moons.Report);
            Note("luna.interior", Moons.InteriorNote + "; this landing: " + (RoundManager.Instance.dungeonGenerator != null && RoundManager.Instance.dungeonGenerator.Generator.DungeonFlow != null ? RoundManager.Instance.dungeonGenerator.Generator.DungeonFlow.name : "?")
                + "; on the game's list: " + string.Join(", ", RoundManager.Instance.dungeonFlowTypes.Select((t, i) => i + "=" + (t.dungeonFlow != null ? t.dungeonFlow.name : "-")).ToArray())
                + "; the moon's own list: " + string.Join(", ", Moons.Level.dungeonFlowTypes.Select(t => t.id + " x" + t.rarity).ToArray()));
            Vector3 ship = game.middleOfShipNode.position;
            // where can a walker actually stand, from the middle of the ship out to the road
            string row = "";
            // Eight fixed offsets from the ship's middle. Each ray starts six metres above its
            // point and looks down sixty metres, ignoring triggers and hitting only layers in mask
            // 256. A hit records height, collider name and tag.
            foreach (Vector3 off in new[] { new Vector3(0, 0, -9), new Vector3(0, 0, 9), new Vector3(-16, 0, 0), new Vector3(16, 0, 0),
                new Vector3(-30, 0, 0), new Vector3(0, 0, -25), new Vector3(0, 0, 25), new Vector3(30, 0, 0) })
            {
                row += " | " + off.ToString("0") + ": " + (Physics.Raycast(ship + off + Vector3.up * 6f, Vector3.down, out RaycastHit down, 60f, 256, QueryTriggerInteraction.Ignore)
                    ? down.point.y.ToString("0.00") + " on " + down.collider.name + " (" + down.collider.tag + ")" : "nothing");
            }
            Note("luna.ground", "ship floor " + game.elevatorTransform.position.y.ToString("0.00") + ", pad ground " + Moons.PadGround.y.ToString("0.00") + row);
            // and the same down from there - what is in the way, and where it tops the pad at
            for (int z = 14; z >= -14; z--)
            {
                string line = "";
                for (int x = -18; x <= 18; x++)
                {
                    Vector3 p = new Vector3(Moons.PadGround.x + x * 6f, Moons.PadGround.y, Moons.PadGround.z + z * 6f);
                    char c = ' ';
                    // Hits on the ship door or on anything under the Environment_ship root leave
                    // the cell blank, so the ship never shows as terrain.
                    if (Physics.Raycast(p + Vector3.up * 5f, Vector3.down, out RaycastHit h, 40f, 256, QueryTriggerInteraction.Ignore)
                        && h.collider.GetComponentInParent<HangarShipDoor>() == null
                        && h.collider.transform.root.name != "Environment_ship")
                    {
                        float d = h.point.y - Moons.PadGround.y;
                        // Within 0.6 m of pad height gives '#', higher gives '+', lower gives '-';
                        // for example, a hit 1.2 m above the pad gives '+'. A collider in the
                        // SampleSceneRelay scene overrides all three with 'S'.
                        c = Mathf.Abs(d) < 0.6f ? '#' : d > 0 ? '+' : '-';
                        if (h.collider.gameObject.scene.name == "SampleSceneRelay") c = 'S';
                    }
                    // Door marks use horizontal distance only and override the ground mark. A 4.3
                    // m radius is just over half a cell's diagonal (6·√2/2 ≈ 4.24), so the cell
                    // nearest a door is always marked; where both doors are close, 'F' is written
                    // last and wins.
                    if (Vector3.Distance(new Vector3(p.x, 0, p.z), new Vector3(Moons.MainDoor.x, 0, Moons.MainDoor.z)) < 4.3f) c = 'M';
                    if (Vector3.Distance(new Vector3(p.x, 0, p.z), new Vector3(Moons.FireExit.x, 0, Moons.FireExit.z)) < 4.3f) c = 'F';
                    // A roaming node within 3 m on both x and z turns only a level '#' cell into
                    // 'o'; nodes on raised, lowered, door or blank cells stay unmarked.
                    if (RoundManager.Instance.outsideAINodes.Any(n => Mathf.Abs(n.transform.position.x - p.x) < 3f && Mathf.Abs(n.transform.position.z - p.z) < 3f)
                        && (c == '#')) c = 'o';
                    line += c;
                }
                Note("luna.map_" + (14 - z).ToString("00"), "[" + line + "]");
            }
            // the very step at the ship door: is the way out actually there to be walked?
            Note("luna.door_clear", "from the step outside the ship door to the nearest lamp post: "
                + Object.FindObjectsOfType<Light>().Where(l => l.name == "ChromeCompany_MoonLamp" && l.range < 100f)
                    .Min(l => Vector2.Distance(new Vector2(l.transform.position.x, l.transform.position.z),
                        new Vector2(game.outsideShipSpawnPosition.position.x, game.outsideShipSpawnPosition.position.z))).ToString("0.0")
                + " m; ground under that step "
                + (Physics.Raycast(game.outsideShipSpawnPosition.position + new Vector3(-2.5f, 1f, 0f), Vector3.down, out RaycastHit step, 30f, 256, QueryTriggerInteraction.Ignore)
                    ? step.point.y.ToString("0.00") + " on " + step.collider.name : "nothing"));
            // The lamp list here cuts at range 50 rather than 100, so it can name fewer lamps than
            // the distance check above considered.
            Note("luna.ship_door", "door node " + (game.shipDoorNode != null ? game.shipDoorNode.position.ToString("0.0") : "-")
                + "; outside the door " + (game.outsideShipSpawnPosition != null ? game.outsideShipSpawnPosition.position.ToString("0.0") : "-")
                + "; ship bounds " + game.shipBounds.bounds.min.ToString("0.0") + " to " + game.shipBounds.bounds.max.ToString("0.0")
                + "; lamp posts at " + string.Join(" ", Object.FindObjectsOfType<Light>().Where(l => l.name == "ChromeCompany_MoonLamp" && l.range < 50f)
                    .Select(l => l.transform.position.ToString("0.0")).ToArray()));
            GameObject[] nodes = RoundManager.Instance.outsideAINodes;
            // Min and Max need at least one outside node; the height span shows how far the
            // roaming points rise or drop relative to each other.
            Note("luna.nodes", nodes.Length + " roaming points, " + Moons.NodesPlaced + " distinct; nearest to the ship "
                + nodes.Min(n => Vector3.Distance(n.transform.position, ship)).ToString("0") + " m, farthest "
                + nodes.Max(n => Vector3.Distance(n.transform.position, ship)).ToString("0") + " m; heights "
                + nodes.Min(n => n.transform.position.y).ToString("0.0") + " to " + nodes.Max(n => n.transform.position.y).ToString("0.0"));
            // The entrances are gathered once and reused by the door loop below; the game's own
            // main-entrance lookup is logged alongside for comparison.
            EntranceTeleport[] doors = Object.FindObjectsOfType<EntranceTeleport>();
            Note("luna.doors", string.Join(" | ", doors.Select(e => e.name + " id " + e.entranceId + (e.isEntranceToBuilding ? " outside" : " inside")
                + " at " + e.transform.position.ToString("0.0") + " steps out at " + (e.entrancePoint != null ? e.entrancePoint.position.ToString("0.0") : "-")).ToArray())
                + "; main entrance by the game's own reckoning " + RoundManager.FindMainEntrancePosition(false, true).ToString("0.0"));
            // the player put down on the pad: inside the hull, and outside the ramp with the ship in view
            player.TeleportPlayer(ship + Vector3.up * 0.3f);
            yield return new WaitForSecondsRealtime(0.8f);
            yield return LookShot(player, ship + new Vector3(-20f, 2f, 0f), "luna_from_ship_west");
            // outside the ship door
            if (game.shipDoorNode != null)
            {
                // The spot is four metres along x from the ship's middle at the elevator's height,
                // so the player stands at ship-floor level whatever the terrain below.
                player.TeleportPlayer(new Vector3(ship.x + 4f, game.elevatorTransform.position.y + 0.3f, ship.z));
                yield return new WaitForSecondsRealtime(0.6f);
                yield return LookShot(player, game.shipDoorNode.position + Vector3.up * 1.2f, "luna_out_the_door");
            }
            // and on the ground next to the pad, looking at it
            Vector3 padSide = Moons.PadGround + new Vector3(0f, 0.3f, -11f);
            NavMeshHit nav;
            // The spot 11 m toward -z of the pad is snapped to the navmesh within 6 m when
            // possible, and nav.hit in the next note shows whether it was. padSide is reused later
            // as the target of every path test and as the return point after the kill box.
            if (UnityEngine.AI.NavMesh.SamplePosition(padSide, out nav, 6f, -1)) padSide = nav.position;
            player.TeleportPlayer(padSide + Vector3.up * 0.3f);
            yield return new WaitForSecondsRealtime(1f);
            Note("luna.beside_ship", "player at " + player.transform.position.ToString("0.0") + ", grounded " + player.thisController.isGrounded
                + ", walkable ground found there " + nav.hit);
            yield return LookShot(player, ship + Vector3.up * 2f, "luna_ship_from_ground");
            yield return LookShot(player, player.transform.position + new Vector3(-30f, 14f, -10f), "luna_look_up_1");
            yield return LookShot(player, player.transform.position + new Vector3(0f, 40f, 5f), "luna_look_straight_up");
            // both doors, from both sides: out, and back in where the game will let a body back in
            foreach (var pair in new[] { new KeyValuePair<string, Vector3>("main", Moons.MainDoor), new KeyValuePair<string, Vector3>("fire", Moons.FireExit) })
            {
                player.TeleportPlayer(pair.Value + Vector3.up * 0.3f);
                yield return new WaitForSecondsRealtime(1f);
                // First throws if the scene has no outside entrance.
                EntranceTeleport door = doors.Where(e => e.isEntranceToBuilding).OrderBy(e => Vector3.Distance(e.transform.position, pair.Value)).First();
                // The offset is flattened to the ground plane. If the stored point is within 0.1 m
                // of the door (squared length 0.01), world forward is used instead, so normalizing
                // never acts on a near-zero vector.
                Vector3 fromTheDoor = pair.Value - door.transform.position;
                fromTheDoor.y = 0;
                fromTheDoor = fromTheDoor.sqrMagnitude > 0.01f ? fromTheDoor.normalized : Vector3.forward;
                // stood four metres in FRONT of the door, where the ground is walkable again,
                // and the door looked at from there: was it actually something you can get into,
                // and was the trigger on
                player.TeleportPlayer(pair.Value + fromTheDoor * 4f + Vector3.up * 0.3f);
                yield return new WaitForSecondsRealtime(0.8f);
                Note("luna.door_" + pair.Key, "stood " + Vector3.Distance(player.transform.position, door.transform.position).ToString("0.0") + " m in front at " + player.transform.position.ToString("0.0")
                    + ", grounded " + player.thisController.isGrounded + "; door " + door.name + " trigger on " + door.GetComponent<InteractTrigger>().enabled);
                yield return LookShot(player, door.transform.position, "luna_door_" + pair.Key);
                // Entry uses the door's own teleport. The inside door is matched by entranceId; if
                // none matches, the player stays inside and the probes below run from there.
                door.TeleportPlayer();
                yield return new WaitForSecondsRealtime(1.5f);
                string inside = player.transform.position.ToString("0") + " inside " + player.isInsideFactory;
                EntranceTeleport exit = doors.FirstOrDefault(e => !e.isEntranceToBuilding && e.entranceId == door.entranceId);
                if (exit != null)
                {
                    exit.TeleportPlayer();
                    yield return new WaitForSecondsRealtime(1.5f);
                }
                string clear = "";
                // Four horizontal rays at chest height, six metres each, give the distance to the
                // first solid thing in each direction, or 'clear'.
                foreach (Vector3 dir in new[] { player.transform.forward, -player.transform.forward, player.transform.right, -player.transform.right })
                {
                    clear += (Physics.Raycast(player.transform.position + Vector3.up * 1.2f, dir, out RaycastHit hit, 6f, 256, QueryTriggerInteraction.Ignore)
                        ? hit.distance.ToString("0.0") : "clear") + " ";
                }
                // and back outside, which is where it ended: clear of it, with something still
                // to walk towards as well
                Note("luna.out_" + pair.Key, "stepping out: inside solid " + Physics.CheckSphere(player.transform.position + Vector3.up * 1.2f, 0.3f, 256, QueryTriggerInteraction.Ignore)
                    + "; to the nearest thing ahead / behind / right / left: " + clear + "m; the door is "
                    + Vector3.Distance(player.transform.position, door.transform.position).ToString("0.0")
                    + " m away, " + (Vector3.Dot(player.transform.forward, (player.transform.position - door.transform.position).normalized) > 0 ? "behind the player" : "IN FRONT of the player"));
                yield return LookShot(player, player.transform.position + player.transform.forward * 6f + Vector3.up * 1.5f, "luna_out_" + pair.Key);
                yield return LookShot(player, door.transform.position, "luna_back_at_" + pair.Key);
                // The text in inside was captured before the exit teleport, so this note contrasts
                // the indoor arrival with where the exit put the player, and how far that is from
                // the door's stored outdoor point.
                Note("luna.through_" + pair.Key, "in: " + inside + "; out again: " + player.transform.position.ToString("0.0") + " inside " + player.isInsideFactory
                    + ", " + Vector3.Distance(player.transform.position, pair.Value).ToString("0.0") + " m from where the door lets out, grounded " + player.thisController.isGrounded);
            }
            // a dog, set loose at the farthest roaming point: can it walk to the pad and up into
            // the ship? Afterwards it is switched off
            EnemyType mdog = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<MouthDogAI>() != null);
            // The enemy type is the first loaded EnemyType whose prefab carries MouthDogAI. It is
            // spawned at the outside node farthest from the ship, and after 1.5 s the newest
            // MouthDogAI in the spawned list is taken as that dog.
            Vector3 far = nodes.OrderByDescending(n => Vector3.Distance(n.transform.position, ship)).First().transform.position;
            RoundManager.Instance.SpawnEnemyGameObject(far, 0f, -1, mdog);
            yield return new WaitForSecondsRealtime(1.5f);
            MouthDogAI spawned = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is MouthDogAI) as MouthDogAI;
            if (spawned != null)
            {
                // Three checks are made: whether the ship's middle lies on navmesh within 3 m,
                // whether the dog can path to padSide, and whether it can path to the sampled ship
                // floor. A true CalculatePath can still be partial, which is why cross.status and
                // its corner count are logged.
                NavMeshPath cross = new NavMeshPath();
                NavMeshHit onShip;
                bool onFloor = UnityEngine.AI.NavMesh.SamplePosition(ship, out onShip, 3f, -1);
                bool walks = spawned.agent != null && spawned.agent.isOnNavMesh && UnityEngine.AI.NavMesh.CalculatePath(spawned.transform.position, padSide, -1, cross);
                bool upOntoIt = onFloor && UnityEngine.AI.NavMesh.CalculatePath(spawned.transform.position, onShip.position, -1, new NavMeshPath());
                Note("luna.monster", "a dog " + Vector3.Distance(far, ship).ToString("0") + " m out: on walkable ground " + (spawned.agent != null && spawned.agent.isOnNavMesh)
                    + ", path to beside the ship " + (walks ? cross.status + " (" + cross.corners.Length + " corners)" : "none")
                    + "; the ship's floor is walkable ground " + onFloor + (onFloor ? " at " + onShip.position.ToString("0.0") : "")
                    + ", a path up into it exists " + upOntoIt);
                // Disabling the AI component stops its updates; the dog object stays in the scene.
                spawned.enabled = false;
            }
            // the kill box: the player put inside it, with dying switched off
            int deaths = MoonDeath.Deaths;
            game.allowLocalPlayerDeath = false;
            MoonDeath box = Object.FindObjectOfType<MoonDeath>();
            Note("luna.death_box", box == null ? "MISSING" : "at " + box.transform.position.ToString("0.0") + " size "
                + box.transform.lossyScale.ToString("0.0") + ", top " + (box.transform.position.y + box.transform.lossyScale.y * 0.5f).ToString("0.0")
                + " (pad ground " + Moons.PadGround.y.ToString("0.0") + "), layer " + box.gameObject.layer);
            if (box != null)
            {
                // The player is put at the box's centre, then returned to padSide so the prop
                // checks start from the ground.
                player.TeleportPlayer(box.transform.position);
                yield return new WaitForSecondsRealtime(1f);
                Note("luna.death_touch", "player put inside it: the box fired " + (MoonDeath.Deaths - deaths) + " time(s) (1 wanted; the test has dying switched off)");
                player.TeleportPlayer(padSide + Vector3.up * 0.3f);
                yield return new WaitForSecondsRealtime(0.5f);
            }
            // the pieces lying around the doors, and then what a player sees standing behind one
            Note("luna.props", Moons.PropNote);
            // Props are found by name across all transforms; the door distances, path tests and
            // prop shots run only when at least one exists.
            GameObject[] props = Object.FindObjectsOfType<Transform>().Where(t => t.name == "ChromeCompany_MoonProp").Select(t => t.gameObject).ToArray();
            if (props.Length > 0)
            {
                Note("luna.props_near_doors", "nearest piece to the main entrance " + props.Min(g => Vector3.Distance(g.transform.position, Moons.MainDoor)).ToString("0.0")
                    + " m, to the fire exit " + props.Min(g => Vector3.Distance(g.transform.position, Moons.FireExit)).ToString("0.0")
                    + " m, to the ship " + props.Min(g => Vector3.Distance(g.transform.position, game.middleOfShipNode.position)).ToString("0.0")
                    + " m; a monster can still walk from the main entrance to the ship: " + UnityEngine.AI.NavMesh.CalculatePath(Moons.MainDoor, padSide, -1, new NavMeshPath())
                    + ", from the fire exit: " + UnityEngine.AI.NavMesh.CalculatePath(Moons.FireExit, padSide, -1, new NavMeshPath()));
                // The clock is set here for the prop shots and set again, to 1230, before the
                // night shots.
                SetClock(720f);
                int propShot = 0;
                // Up to four props are chosen: the first two with a box collider below 3 m above
                // pad ground, then the first two with a capsule collider; a prop carrying both
                // colliders can be chosen twice.
                foreach (GameObject g in props.Where(x => x.GetComponent<BoxCollider>() != null && x.transform.position.y < Moons.PadGround.y + 3f).Take(2)
                    .Concat(props.Where(x => x.GetComponent<CapsuleCollider>() != null).Take(2)))
                {
                    Vector3 fwd = g.transform.forward; fwd.y = 0;
                    fwd = fwd.sqrMagnitude > 0.01f ? fwd.normalized : Vector3.forward;
                    // The viewpoint is nine metres along the prop's flattened forward, first at
                    // pad height plus 0.3. If ground is hit within 8 m below a point 3 m higher,
                    // the viewpoint drops to 0.2 m above that ground.
                    Vector3 behind = g.transform.position + fwd * 9f;
                    behind.y = Moons.PadGround.y + 0.3f;
                    if (Physics.Raycast(behind + Vector3.up * 3f, Vector3.down, out RaycastHit ground, 8f, 256, QueryTriggerInteraction.Ignore))
                        behind.y = ground.point.y + 0.2f;
                    player.TeleportPlayer(behind);
                    yield return new WaitForSecondsRealtime(0.8f);
                    // A temporary 14 m point light at 8 candela is placed half a metre above the
                    // camera for each shot and destroyed right after it, so no test light builds
                    // up.
                    GameObject lampHolder = new GameObject("TestLamp");
                    lampHolder.transform.position = player.gameplayCamera.transform.position + Vector3.up * 0.5f;
                    Light lamp = lampHolder.AddComponent<Light>();
                    lamp.type = UnityEngine.LightType.Point;
                    lamp.range = 14f;
                    lampHolder.AddComponent<UnityEngine.Rendering.HighDefinition.HDAdditionalLightData>()
                        .SetIntensity(8f, UnityEngine.Rendering.HighDefinition.LightUnit.Candela);
                    yield return LookShot(player, g.transform.position, "luna_prop_" + propShot++);
                    UnityEngine.Object.Destroy(lampHolder);
                }
            }
            // Counts the transforms that still carry any of the four marker names.
            Note("luna.lamps", Moons.Lamps + " lamp(s); markers left in the scene: "
                + Object.FindObjectsOfType<Transform>().Count(t => t.name == "EB1" || t.name == "EB2" || t.name == "LAB1" || t.name == "BB1"));
            // and at night, in the dark, with the lanterns and the stars
            SetClock(1230f);
            yield return new WaitForSecondsRealtime(3f);
            yield return LookShot(player, ship + Vector3.up * 2f, "luna_night_ship");
            yield return LookShot(player, Moons.MainDoor + Vector3.up * 1f, "luna_night_doors");
            // and back to orbit
            game.EndGameServerRpc(0);
            yield return new WaitForSecondsRealtime(14f);
            Note("luna.after", "back in orbit over " + game.currentLevel.PlanetName + ", in ship phase " + game.inShipPhase);
        }
    }
}
