/*
 * Runs an automated in-game test of the Seeker, a SandSpiderAI spawned through Seeker.HostSpawn,
 * as one coroutine. It leaves the terminal, clears the weather, pulls the lever and waits for
 * landing, then keeps the player alive for the rest of the run. It places a frozen show Seeker
 * outside, writes its bone tree to a file and takes pictures of it from several angles.
 * Plugin.TestOnly then picks the path: "seekerlook" also checks the plan and the horde and stops
 * after the pictures, and "seekerout" tests roaming and a chase outside. Any other value runs the
 * indoor tests: a waiting Seeker, a sighting and chase, one killed outright, and a landmine shot
 * at. Each result goes to Note as the change in a static Seeker counter, and each counter is read
 * just before the step it measures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        private IEnumerator SeekerOnly(Rig rig, PlayerControllerB player)
        {
            // A static flag on Rig, raised before anything else; this coroutine never lowers it,
            // so it stays set after the test ends.
            Rig.IgnoreInput = true;
            Terminal terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;
            if (player.inTerminalMenu && terminal != null) { terminal.QuitTerminal(true); }
            yield return new WaitForSecondsRealtime(2f);
            // The weather is cleared before the lever is pulled, so the landing that follows runs
            // without it.
            game.currentLevel.currentWeather = LevelWeatherType.None;
            UnityEngine.Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            // The wait counts one second of real time per pass and gives up once waited passes
            // 120, on the 121st pass. The yield break ends the whole test, not just this loop.
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(4f);
            // Turned off so that the chases and blasts below cannot end the run by killing the
            // player.
            game.allowLocalPlayerDeath = false;

            // Looks a network id up among the spawned objects. It returns null when the id is
            // absent, when the object is destroyed or when it has no SandSpiderAI. A failed
            // spawn's ulong.MaxValue therefore also yields null. The later steps use the same
            // lookup to check whether a Seeker is still in the world.
            Func<ulong, SandSpiderAI> find = id =>
            {
                NetworkObject no;
                return Unity.Netcode.NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(id, out no) && no != null ? no.GetComponent<SandSpiderAI>() : null;
            };

            // A spot outside, about 18 m from the player.
            Vector3 ahead = player.transform.forward; ahead.y = 0f; ahead.Normalize();
            // Null nodes are dropped. If the level has no outside nodes, the First() call below
            // throws InvalidOperationException.
            GameObject[] outs = round.outsideAINodes.Where(x => x != null).ToArray();
            // Scores each node by how far its distance is from 18 m. A node 15 m off scores 3 and
            // one 20 m off scores 2, so the 20 m node wins.
            Vector3 stand = outs.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, player.transform.position) - 18f)).First().transform.position;
            player.TeleportPlayer(stand + Vector3.up * 0.4f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);
            // ahead was taken from the player's facing before the teleport and flattened to the
            // ground plane. The spawn point is therefore 7.5 m along that heading from the new
            // standing spot.
            Vector3 put = stand + ahead * 7.5f;
            NavMeshHit hit;
            // Snaps the point to the navmesh if a point lies within 4 m. If none does, the raw
            // point is used as it is.
            if (UnityEngine.AI.NavMesh.SamplePosition(put, out hit, 4f, UnityEngine.AI.NavMesh.AllAreas)) { put = hit.position; }
            // A yaw taken from -ahead turns the Seeker back toward the spot where the player
            // stands.
            ulong still = Seeker.HostSpawn(round, put, Quaternion.LookRotation(-ahead).eulerAngles.y);
            Note("seeker.spawn", still != ulong.MaxValue ? "made" : "FAILED");

            if (Plugin.TestOnly == "seekerlook")
            {
                Note("seeker.plan", game.currentLevel.PlanetName + ": " + Seeker.Plan);
                // The Arrived counter is read before the clock jump, so the difference shows only
                // the arrivals the jump caused.
                int arrived0 = Seeker.Arrived;
                SetClock(1026f); yield return new WaitForSecondsRealtime(2.5f);
                Note("seeker.plan_arrived", (Seeker.Arrived - arrived0) + " came by 17:06");
                int dressedBefore = Seeker.Dressed;
                // Dressed is read before the horde spawns, so the later difference counts only the
                // horde's Seeker Mines.
                Note("seeker.horde", Horde.Spawn(player.transform.position, false) + " spawned; " + Horde.LastReport);
                yield return new WaitForSecondsRealtime(2f);
                Note("seeker.horde_dressed", (Seeker.Dressed - dressedBefore) + " Seeker Mine(s) dressed from the horde (2 wanted); in the world: " + Census());
            }

            // The show id is needed by everything that follows, so a failed spawn ends the whole
            // test, indoor parts included.
            if (still == ulong.MaxValue) { yield break; }
            // Frozen at the same point and yaw it was spawned with.
            DevShow.Freeze(still, put, Quaternion.LookRotation(-ahead).eulerAngles.y);
            yield return new WaitForSecondsRealtime(2.5f);
            // Looked up only after the 2.5 s wait.
            SandSpiderAI show = find(still);
            TimeOfDay.Instance.insideLighting = false;
            yield return new WaitForSecondsRealtime(0.6f);
            Note("hud.clock_outside", Hud.ClockNote + " | game clock alpha " + HUDManager.Instance.Clock.canvasGroup.alpha.ToString("0.00"));
            Note("seeker.dress", Seeker.LastDress + " | marked " + Seeker.Marked + ", dressed " + Seeker.Dressed);

            // A frozen show spawn, the player framing it from a few angles for the record: the body, the
            // legs, the scale of it against the player, and whether the mesh still has all its bones.
            if (show != null)
            {
                List<string> legNames = new List<string>();
                foreach (Transform t in show.GetComponentsInChildren<Transform>(true))
                {
                    // Keeps at most 14 transforms whose names contain "leg" in any case, each as
                    // "name<parent". Objects named with the ChromeCompany prefix are skipped.
                    if (t.name.IndexOf("leg", StringComparison.OrdinalIgnoreCase) >= 0 && legNames.Count < 14 && !t.name.StartsWith("ChromeCompany")) { legNames.Add(t.name + "<" + (t.parent != null ? t.parent.name : "-")); }
                }
                Note("seeker.bones", string.Join(", ", legNames.ToArray()));
                // The whole skinned hierarchy, written out whole: which bones, in what order, where they
                // sit and how big they are.
                System.Text.StringBuilder tree = new System.Text.StringBuilder();
                // Holds every transform that any skinned renderer lists as a bone, so the tree
                // dump below can tag those with [BONE].
                HashSet<Transform> used = new HashSet<Transform>();
                foreach (SkinnedMeshRenderer skin in show.GetComponentsInChildren<SkinnedMeshRenderer>(true))
                {
                    tree.AppendLine("SKIN " + skin.name + " root " + (skin.rootBone != null ? skin.rootBone.name : "-") + " bones " + skin.bones.Length + " bounds " + skin.bounds.size);
                    foreach (Transform b in skin.bones) { if (b != null) { used.Add(b); } }
                }
                foreach (Transform t in show.GetComponentsInChildren<Transform>(true))
                {
                    if (t.name.StartsWith("ChromeCompany")) { continue; }
                    // Counts parent steps up to the show's root. The root is depth 0 and a direct
                    // child is depth 1, indented two spaces.
                    int depth = 0; for (Transform p = t; p != null && p != show.transform; p = p.parent) { depth++; }
                    // The position is given in the show's local space, so the numbers do not
                    // depend on where it stands in the level.
                    Vector3 pos = show.transform.InverseTransformPoint(t.position);
                    tree.AppendLine(new string(' ', depth * 2) + t.name + (used.Contains(t) ? " [BONE]" : "") + " at " + pos.ToString("0.00") + " local " + t.localPosition.ToString("0.00") + " scale " + t.lossyScale.x.ToString("0.00") + " : " + string.Join(",", t.GetComponents<Component>().Where(c => c != null && !(c is Transform)).Select(c => c.GetType().Name).ToArray()));
                }
                // Overwritten on each run. The autotest folder must already exist, since
                // File.WriteAllText does not create directories.
                File.WriteAllText(Path.Combine(Content.DataDir, "..", "autotest", "seeker_tree.txt"), tree.ToString());
                Vector3 at = show.meshContainer.position + Vector3.up * 0.3f;
                yield return LookShot(player, at, "seeker_front");
                // Cross(up, ahead) is a level direction at right angles to ahead. This puts the
                // player 6 m to the side of the Seeker for a side view.
                player.TeleportPlayer(put + Vector3.Cross(Vector3.up, ahead) * 6f + Vector3.up * 0.4f, false, 0f, false, true);
                yield return new WaitForSecondsRealtime(0.8f);
                yield return LookShot(player, at, "seeker_side");
                // 2.6 m to the side and 1.5 m past the Seeker along ahead, for a close shot from
                // behind one flank.
                player.TeleportPlayer(put + Vector3.Cross(Vector3.up, ahead) * 2.6f + ahead * 1.5f + Vector3.up * 0.4f, false, 0f, false, true);
                yield return new WaitForSecondsRealtime(0.8f);
                yield return LookShot(player, at, "seeker_close");
                // 2.6 m back from the Seeker toward where the player first stood, for a close
                // front shot.
                player.TeleportPlayer(put - ahead * 2.6f + Vector3.up * 0.4f, false, 0f, false, true);
                yield return new WaitForSecondsRealtime(0.8f);
                yield return LookShot(player, at, "seeker_close2");
                // Removed so the frozen show does not take part in the tests that follow.
                round.DespawnEnemyOnServer(show.NetworkObject);
            }
            yield return new WaitForSecondsRealtime(1f);
            if (Plugin.TestOnly == "seekerlook") { yield break; }

            // Outside: a Seeker spawned more than 35 m off, watched roaming, then the player put in view
            // of it for the chase.
            if (Plugin.TestOnly == "seekerout")
            {
                Vector3 me0 = player.transform.position;
                // Picks the nearest outside node that is more than 35 m from the player. If none
                // is that far, it falls back to the first outside node.
                Vector3 at = outs.Select(x => x.transform.position).Where(p => Vector3.Distance(p, me0) > 35f).OrderBy(p => Vector3.Distance(p, me0)).DefaultIfEmpty(outs[0].transform.position).First();
                // Baselines for the counters, so the notes report only what this Seeker caused.
                int sightings0 = Seeker.Sightings, blasts0 = Seeker.Blasts, pops0 = Seeker.Pops;
                ulong outId = Seeker.HostSpawn(round, at, 0f, true);
                yield return new WaitForSecondsRealtime(2f);
                SandSpiderAI roamer = find(outId);
                if (roamer == null) { Note("FAIL seeker.outside", "not spawned"); yield break; }
                string st = "";
                // Appends one state digit per second, so ten readings give a string such as
                // "0001111111".
                for (int i = 0; i < 10; i++) { yield return new WaitForSecondsRealtime(1f); st += roamer.currentBehaviourStateIndex; }
                Note("seeker.outside", Seeker.LastDress + " | isOutside " + roamer.isOutside + ", points " + (roamer.allAINodes != null ? roamer.allAINodes.Length : 0) + " (" + outs.Length + " outside), state each second " + st + ", webs " + roamer.webTraps.Count + ", moved " + Vector3.Distance(roamer.transform.position, at).ToString("0.0") + " m, on the navmesh " + roamer.agent.isOnNavMesh + ", sightings " + (Seeker.Sightings - sightings0));

                // Now put the player in view of it and wait for the chase.
                Vector3 fs = outs.Select(x => x.transform.position).Where(p => Vector3.Distance(p, roamer.meshContainer.position) > 8f && Vector3.Distance(p, roamer.meshContainer.position) < 20f && !Physics.Linecast(p + Vector3.up * 1.6f, roamer.meshContainer.position + Vector3.up * 0.4f, game.collidersAndRoomMask, QueryTriggerInteraction.Ignore)).OrderBy(p => Vector3.Distance(p, roamer.meshContainer.position)).DefaultIfEmpty(Vector3.zero).First();
                if (fs == Vector3.zero) { Note("seeker.outside_chase", "no point with a view of it"); yield break; }
                player.TeleportPlayer(fs + Vector3.up * 0.4f, false, 0f, false, true);
                float t0 = Time.time;
                // Waits up to 14 s of game time. It stops early once the Seeker is destroyed,
                // which the Unity null check catches, or once it is dead.
                while (Time.time - t0 < 14f && roamer != null && !roamer.isEnemyDead) { yield return null; }
                yield return new WaitForSecondsRealtime(1.5f);
                // The extra 1.5 s wait is subtracted, so the reported time covers only the watch
                // loop.
                Note("seeker.outside_chase", "sightings " + (Seeker.Sightings - sightings0) + ", pops " + (Seeker.Pops - pops0) + ", blasts " + (Seeker.Blasts - blasts0) + " (1, 1, 1 wanted) after " + (Time.time - t0 - 1.5f).ToString("0.0") + " s; Luna plan " + Moons.SeekerPlan);
                yield break;
            }

            // Indoors: a loose Seeker watched while the player is far off, then seen, chasing and touching
            // off; then one killed outright, and last a landmine shot at.
            GameObject[] ins = round.insideAINodes.Where(x => x != null).ToArray();
            // A random inside node becomes the Seeker's home. With no inside nodes, First()
            // throws.
            Vector3 home = ins.OrderBy(x => UnityEngine.Random.value).First().transform.position;
            // The player starts at the nearest node more than 30 m from home, or at the first
            // inside node if none is that far.
            Vector3 e = ins.Select(x => x.transform.position).Where(p => Vector3.Distance(p, home) > 30f).OrderBy(p => Vector3.Distance(p, home)).DefaultIfEmpty(ins[0].transform.position).First();
            // Set before the teleport, so the game counts the player as inside the factory.
            player.isInsideFactory = true;
            player.TeleportPlayer(e + Vector3.up * 0.3f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);
            // Loose spawn, then its state read each second for fourteen seconds.
            int sightings = Seeker.Sightings, beeps = Seeker.Beeps;
            ulong loose = Seeker.HostSpawn(round, home, 0f);
            yield return new WaitForSecondsRealtime(1.5f);
            SandSpiderAI spider = find(loose);
            if (spider == null) { Note("FAIL seeker.loose", "not spawned"); yield break; }
            string states = "";
            for (int i = 0; i < 14; i++) { yield return new WaitForSecondsRealtime(1f); states += spider.currentBehaviourStateIndex; }
            // Reads the private reachedWallPosition field through Harmony's reflection helper.
            bool onWall = Traverse.Create(spider).Field("reachedWallPosition").GetValue<bool>();
            Note("seeker.waits", "state each second " + states + " (1 = making for a wall and waiting there); webs " + spider.webTraps.Count + " (0 wanted); on its wall " + onWall + "; sightings " + (Seeker.Sightings - sightings) + ", beeps " + (Seeker.Beeps - beeps) + " (0 and 0 wanted, the player is " + Vector3.Distance(player.transform.position, spider.transform.position).ToString("0") + " m off); health " + spider.enemyHP + "; a web in the level: " + UnityEngine.Object.FindObjectsOfType<SandSpiderWebTrap>().Length);

            // Now put the player on the furthest node within 7 to 18 m that has a clear view of it, and
            // time the sighting, the beeps and the chase.
            Vector3 body = spider.meshContainer.position;
            // Picks the furthest qualifying node, by ordering on negative distance, between 7 and
            // 18 m with a clear line of sight. This times the sighting from as far off as the
            // range allows.
            Vector3 g = ins.Select(x => x.transform.position).Where(p => Vector3.Distance(p, body) > 7f && Vector3.Distance(p, body) < 18f && !Physics.Linecast(p + Vector3.up * 1.6f, body + Vector3.up * 0.4f, game.collidersAndRoomMask, QueryTriggerInteraction.Ignore)).OrderBy(p => -Vector3.Distance(p, body)).DefaultIfEmpty(Vector3.zero).First();
            if (g == Vector3.zero) { Note("seeker.sight", "no node with a clear view of it; skipped"); }
            else
            {
                player.TeleportPlayer(g + Vector3.up * 0.3f, false, 0f, false, true);
                // A lamp over the player, so the spot is lit.
                GameObject lamp = new GameObject("ChromeCompany_TestLamp"); lamp.transform.position = g + Vector3.up * 2.2f;
                // The lamp is not removed anywhere in this coroutine.
                Light l = lamp.AddComponent<Light>(); l.type = LightType.Point; l.range = 30f;
                UnityEngine.Rendering.HighDefinition.HDAdditionalLightData hd = lamp.AddComponent<UnityEngine.Rendering.HighDefinition.HDAdditionalLightData>();
                // The light uses HDRP, so its intensity and range are set on HDAdditionalLightData
                // with the candela unit.
                hd.SetIntensity(6f, UnityEngine.Rendering.HighDefinition.LightUnit.Candela); hd.SetRange(30f);
                // sawAt stays -1 until state 2 is seen.
                float startDistance = Vector3.Distance(g, body), t0 = Time.time, sawAt = -1f; string st = ""; int heard = Seeker.Beeps;
                float top = 0; bool pictured = false;
                SeekerLook look = spider.GetComponent<SeekerLook>();
                // Sampled each frame for up to 12 s of game time. It ends early if the Seeker is
                // destroyed or dead.
                while (Time.time - t0 < 12f && spider != null && !spider.isEnemyDead)
                {
                    if (sawAt < 0f && spider.currentBehaviourStateIndex == 2) { sawAt = Time.time - t0; }
                    // Each new beep adds its time since the start, so st reads like "3.2 5.0 ".
                    if (Seeker.Beeps != heard) { heard = Seeker.Beeps; st += (Time.time - t0).ToString("0.0") + " "; }
                    if (look != null) { top = Mathf.Max(top, look.SpeedNow); }
                    // Once it has caught sight and is within 6 m, put the camera on it and take the shot.
                    if (!pictured && sawAt >= 0f && Vector3.Distance(spider.meshContainer.position, player.transform.position) < 6f)
                    {
                        // Set before the shot so the picture is taken once. Time spent in LookShot
                        // still counts toward the 12 s.
                        pictured = true;
                        yield return LookShot(player, spider.meshContainer.position + Vector3.up * 0.3f, "seeker_chasing");
                    }
                    yield return null;
                }
                Note("seeker.sight", "seen from " + startDistance.ToString("0.0") + " m; chasing after " + sawAt.ToString("0.00") + " s; beeps at " + st + "s (" + (look != null ? look.BeepName : "?") + "); top speed " + top.ToString("0.0") + " m/s (a spider chases at 4.4); blasts so far " + Seeker.Blasts + ", pops " + Seeker.Pops + "; it is " + (spider == null ? "gone" : spider.isEnemyDead ? "dead" : "alive, " + Vector3.Distance(spider.meshContainer.position, player.transform.position).ToString("0.0") + " m off"));
            }
            yield return new WaitForSecondsRealtime(2f);
            // find(loose) tells whether the waiting Seeker is still a spawned network object after
            // the chase.
            Note("seeker.touch", "blasts " + Seeker.Blasts + ", pops " + Seeker.Pops + " (1 and 1 wanted if it reached the player); still in the world " + (find(loose) != null) + "; player health " + player.health);

            // One more on the node furthest from the player, killed outright: it should blast and be gone.
            int blastsBefore = Seeker.Blasts;
            // Ordered on negative distance, so the spawn goes to the inside node furthest from the
            // player.
            Vector3 flat = ins.Select(x => x.transform.position).OrderBy(p => -Vector3.Distance(p, player.transform.position)).First();
            ulong third = Seeker.HostSpawn(round, flat, 0f);
            yield return new WaitForSecondsRealtime(1.5f);
            SandSpiderAI open = find(third);
            if (open != null)
            {
                // The damage is the current health plus 5, so one hit always goes past zero. With
                // health 5, for example, the hit deals 10.
                int hp = open.enemyHP; open.HitEnemy(hp + 5, player, true);
                yield return new WaitForSecondsRealtime(1.5f);
                Note("seeker.killed", "health was " + hp + "; blasts " + (Seeker.Blasts - blastsBefore) + " (1 wanted); still in the world " + (find(third) != null) + " (False wanted)");
            }

            // A landmine: the nearest live one, or else one laid from a level's prefab, shot at from a
            // clear view; it should not go off.
            Landmine mine = UnityEngine.Object.FindObjectsOfType<Landmine>().Where(m => m != null && !m.hasExploded).OrderBy(m => Vector3.Distance(m.transform.position, player.transform.position)).FirstOrDefault();
            if (mine == null)
            {
                GameObject prototype = null;
                // Walks every level's spawnable map objects and keeps the first prefab that has a
                // Landmine anywhere in its children.
                foreach (SelectableLevel lv in game.levels)
                {
                    if (lv == null || lv.spawnableMapObjects == null) { continue; }
                    foreach (SpawnableMapObject o in lv.spawnableMapObjects)
                    { if (prototype == null && o != null && o.prefabToSpawn != null && o.prefabToSpawn.GetComponentInChildren<Landmine>() != null) { prototype = o.prefabToSpawn; } }
                }
                if (prototype != null)
                {
                    // Laid on the inside node whose distance from the player is closest to 10 m.
                    Vector3 laidAt = ins.Select(x => x.transform.position).OrderBy(p => Mathf.Abs(Vector3.Distance(p, player.transform.position) - 10f)).First();
                    GameObject laid = UnityEngine.Object.Instantiate(prototype, laidAt, Quaternion.identity, round.mapPropsContainer != null ? round.mapPropsContainer.transform : null);
                    // Spawned on the network with Spawn(true), which destroys it with the scene.
                    laid.GetComponent<NetworkObject>().Spawn(true);
                    yield return new WaitForSecondsRealtime(1.5f);
                    // Fetched after the wait, from the children of the new object.
                    mine = laid.GetComponentInChildren<Landmine>();
                }
            }
            if (mine == null) { Note("seeker.mine", "no landmine on this level; rule says shot-proof " + ChromeCompany.Sheets.Seeker.SeekerMine.minesShotProof); }
            else
            {
                // Picks the nearest node more than 5 m from the mine with a clear line from head
                // height to a point 0.15 m above the mine.
                Vector3 at = ins.Select(x => x.transform.position).Where(p => Vector3.Distance(p, mine.transform.position) > 5f && !Physics.Linecast(p + Vector3.up * 1.6f, mine.transform.position + Vector3.up * 0.15f, game.collidersAndRoomMask, QueryTriggerInteraction.Ignore)).OrderBy(p => Vector3.Distance(p, mine.transform.position)).DefaultIfEmpty(Vector3.zero).First();
                if (at == Vector3.zero) { Note("seeker.mine", "no clear view of a landmine; rule says shot-proof " + Seeker.ShotProof(mine)); }
                else
                {
                    player.TeleportPlayer(at + Vector3.up * 0.3f, false, 0f, false, true);
                    yield return new WaitForSecondsRealtime(0.8f);
                    // Grant the Unity gun with ammo and draw it.
                    Cyberware.Grant(Sheets.Guns.Unity.id);
                    WeaponSlots.Dirty();
                    AmmoPool.Add("small", 40);
                    rig.Unity.Toggle();
                    yield return new WaitForSecondsRealtime(2.2f);
                    // Turn the body and the camera on the mine and fire four times.
                    Transform cam = player.gameplayCamera.transform;
                    int fired = 0, tries = 0;
                    // Exactly four tries. fired counts only those where TryFire reports a shot.
                    while (tries < 4)
                    {
                        // The body is turned on yaw alone, since y is zeroed. The camera then gets
                        // the full aim, pitch included, at a point 0.1 m above the mine.
                        Vector3 toMine = mine.transform.position - player.transform.position; toMine.y = 0f;
                        player.transform.rotation = Quaternion.LookRotation(toMine);
                        yield return new WaitForSecondsRealtime(0.4f);
                        // The camera is aimed only after the end of the frame that follows the
                        // body turn, right before TryFire is called.
                        yield return new WaitForEndOfFrame();
                        cam.rotation = Quaternion.LookRotation(mine.transform.position + Vector3.up * 0.1f - cam.position);
                        if (rig.Unity.TryFire()) { fired++; }
                        yield return null;
                        tries++;
                    }
                    yield return new WaitForSecondsRealtime(1.5f);
                    // The distance is measured from the chosen node, not from where the player
                    // actually stands after the teleport.
                    Note("seeker.mine", "fired " + fired + " at a landmine " + Vector3.Distance(at, mine.transform.position).ToString("0.0") + " m off; exploded " + mine.hasExploded + " (False wanted); rule " + Seeker.ShotProof(mine));
                }
            }
            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
