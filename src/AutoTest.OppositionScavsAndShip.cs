/*
 * Automated in-game test runs, each a coroutine that drives the game and records its findings
 * through Note and Shot. Most runs share one sequence: turn off input, leave the terminal if it is
 * open, start the match with the lever, and poll shipHasLanded once a second until a timeout. They
 * then stop the local player from dying and move the clock or spawn enemies, sampling object
 * counts after each step. Worst keeps its result in the shared field worst. ShipTexturesOnly
 * either takes screenshots of the ship or writes every ship and poster texture to PNG files.
 */
using System;
using System.Collections;
using System.Linq;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;
using Unity.AI.Navigation;
using static ChromeCompany.Sheets.Scavs;
namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Resets worst, then yields one frame at a time until the given real time has passed.
        /// Because it uses realtimeSinceStartup and unscaledDeltaTime, time scaling does not change
        /// the result. For frames of 0.016, 0.05 and 0.02 s, worst ends at 0.05.
        /// </summary>
        IEnumerator Worst(float seconds)
        {
            // The longest frame over the given time, from the clock.
            this.worst = 0f;
            float t0 = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - t0 < seconds)
            {
                yield return null;
                // This is read after the yield, so it is the length of the frame that just ended,
                // including the last one that crosses the time limit.
                if (Time.unscaledDeltaTime > this.worst)
                    this.worst = Time.unscaledDeltaTime;
            }
        }

        IEnumerator OppoBirdOnly(Rig rig, PlayerControllerB player)
        {
            // The opposition moon with a bird forced: route cost, landing,
            // the sleeping bird, its waking, and how it roams.
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            // The terminal is left before anything else happens so the later level change and
            // lever pull act on the running game.
            if (player.inTerminalMenu && terminal != null)
                terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            // Without the moon's level there is no levelID to route to, so the run ends with a
            // FAIL note.
            if (Moons.Level == null) { Note("FAIL oppo", "no moon"); yield break; }
            TerminalNode route = TerminalShop.Handle(terminal, "opposition");
            // A null node is written as "(nothing)". Newlines in the display text become " | " so
            // the note stays on one line.
            Note("oppo.route_cost", route == null ? "(nothing)"
                : route.itemCost + " (100 wanted); " + route.displayText.Trim().Replace("\n", " | "));
            TerminalNode catalogue = terminal.terminalNodes.allKeywords
                .First(k => k.word == "moons").specialKeywordResult;
            // The moons catalogue is run through the terminal's private TextPostProcess via
            // Harmony's Traverse, which gives the text a player would see. A null result becomes
            // an empty string.
            string text = Traverse.Create(terminal)
                .Method("TextPostProcess", catalogue.displayText, catalogue).GetValue<string>() ?? "";
            Note("oppo.catalogue", text.Replace("\n", " / "));

            // The bird is forced before the level change and the landing, so it is set when the
            // moon loads. The current group credits are passed along unchanged, and there is a 6 s
            // wait before the lever.
            Moons.TestForceBird = true;
            game.ChangeLevelServerRpc(Moons.Level.levelID, terminal.groupCredits);
            yield return new WaitForSecondsRealtime(6f);
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                // The loop waits one second per check and gives up after 150 checks, adding
                // Moons.Report to the FAIL note.
                if ((waited += 1f) > 150f) { Note("FAIL landing", "never landed; " + Moons.Report); yield break; }
            }
            game.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(6f);

            // The scrap on the ground, next to Rend's numbers
            var jewels = FindObjectsOfType<GrabbableObject>()
                .Where(g => g.itemProperties != null && g.itemProperties.isScrap && !g.isInShipRoom && !g.isInElevator)
                .ToList();
            // Loose scrap excludes items in the ship room or the elevator. The count and total
            // value are shown next to the min-max scrap of the first level whose name contains
            // "Rend", or "?" if there is none.
            var rend = game.levels.FirstOrDefault(l => l.PlanetName.Contains("Rend"));
            Note("oppo.scrap", Moons.ScrapNote
                + " || Rend " + (rend != null ? rend.minScrap + "-" + rend.maxScrap : "?")
                + " || landed with " + jewels.Count + " pieces worth " + jewels.Sum(g => g.scrapValue));

            // Nest spawn objects are counted as sleeping birds and RadMechAI instances as awake
            // ones.
            var nests = FindObjectsOfType<EnemyAINestSpawnObject>();
            Note("oppo.landed", Moons.BirdPlan + " || Old Birds awake "
                + FindObjectsOfType<RadMechAI>().Length + " (0 wanted), asleep " + nests.Length + " (1 wanted)");
            // With no nest the run stops here quietly, and the landing note already shows the 0.
            if (nests.Length == 0)
                yield break;

            // The bird asleep in its nest, seen from a distance.
            Vector3 site = nests[0].transform.position;
            // This is a horizontal unit vector from the player toward the first nest, and the
            // stand point lies 22 m back along it. With the player at (0,0,0) and the nest at
            // (30,5,40), from is (0.6,0,0.8) and stand is (16.8,5,22.4).
            Vector3 from = (site - player.transform.position); from.y = 0f; from = from.normalized;
            Vector3 stand = site - from * 22f;
            // The point is snapped to the navmesh within 10 m. If nothing is found there, the raw
            // point is kept.
            if (NavMesh.SamplePosition(stand, out var stood, 10f, NavMesh.AllAreas))
                stand = stood.position;
            player.TeleportPlayer(stand + Vector3.up * 0.4f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);
            // This sets yaw only, toward the nest, ignoring height difference. The camera's -8
            // degree pitch tilts the view slightly upward.
            player.transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(site - stand, Vector3.up));
            player.gameplayCamera.transform.localEulerAngles = new Vector3(-8f, 0f, 0f);
            yield return new WaitForSecondsRealtime(1f);
            yield return Shot("oppo_bird_asleep");

            // At 17:30 the bird is still asleep.
            SetClock(17.5f * 60f);
            yield return new WaitForSecondsRealtime(3f);
            Note("oppo.at_1730", "awake " + FindObjectsOfType<RadMechAI>().Length + " (0 wanted), asleep "
                + FindObjectsOfType<EnemyAINestSpawnObject>().Length);

            // At 18:03 it is awake
            SetClock(18f * 60f + 3f);
            yield return new WaitForSecondsRealtime(4f);
            // This array is captured once and reused below, both for the kill test and for the
            // roaming samples.
            var birds = FindObjectsOfType<RadMechAI>();
            Note("oppo.at_1803", Moons.BirdPlan + " || awake " + birds.Length + " (1 wanted), asleep "
                + FindObjectsOfType<EnemyAINestSpawnObject>().Length + " (0 wanted)"
                + (birds.Length == 0 ? "" : ", " + Vector3.Distance(birds[0].transform.position, site).ToString("0.0") + " m from where it slept"));
            yield return Shot("oppo_bird_woken");

            // The kill test runs only when TestOnly is "oppokill" and a bird woke. It ends the
            // run, so the roaming check does not follow.
            if (Plugin.TestOnly == "oppokill" && birds.Length != 0)
            {
                // Spawn drifters and explode the bird's shot on one of them.
                SpaceScav.HostSpawnDrifters();
                yield return new WaitForSecondsRealtime(3f);
                // Only drifters that are alive and outdoors count, since the bird is outside.
                var spawned = SpaceScav.AllLooks.Where(s => s.Masked != null && !s.Masked.isEnemyDead && s.Masked.isOutside).ToList();
                if (spawned.Count == 0) { Note("FAIL oppo.kill", "no drifter"); yield break; }
                var victim = spawned[0].Masked;
                // Health and the BirdKills counter are read first, so the later difference shows
                // what this one explosion did.
                int hp = victim.enemyHP;
                int before = SpaceScav.BirdKills;
                // The explosion is placed half a metre above the victim's position.
                birds[0].SetExplosion(victim.transform.position + Vector3.up * 0.5f, Vector3.forward);
                yield return new WaitForSecondsRealtime(2f);
                Note("oppo.kill", "drifter health " + hp + " -> " + victim.enemyHP + ", dead " + victim.isEnemyDead
                    + " (true wanted), one-shots " + (SpaceScav.BirdKills - before));
                // A second drifter, if any, is left alone for 20 s to see whether the bird kills
                // it on its own.
                MaskedPlayerEnemy other = spawned.Count > 1 ? spawned[1].Masked : null;
                yield return new WaitForSecondsRealtime(20f);
                Note("oppo.kill_natural", "other drifter " + (other == null ? "none"
                    : "dead " + other.isEnemyDead + ", " + Vector3.Distance(other.transform.position, birds[0].transform.position).ToString("0") + " m from the bird")
                    + "; bird state " + birds[0].currentBehaviourStateIndex + ", one-shots in all " + SpaceScav.BirdKills);
                yield break;
            }

            // With the player in the ship, watch how the awake bird roams.
            player.TeleportPlayer(game.middleOfShipNode.position + Vector3.up * 0.3f, false, 0f, false, true);
            // The teleport alone does not set this flag, so it is set by hand to place the player
            // inside the ship.
            player.isInHangarShipRoom = true;
            // This is the baseline for the swallowed AI error counter, so each roam note shows
            // only the errors counted since this point.
            int swallowed0 = OldBird.AimPatch.Swallowed;
            // The loop takes up to four 6 s samples. It stops early if the bird was destroyed,
            // using Unity's overloaded null check.
            for (int i = 0; i < 4 && birds.Length != 0 && birds[0] != null; i++)
            {
                var b = birds[0];
                Vector3 p0 = b.transform.position;
                yield return new WaitForSecondsRealtime(6f);
                var ag = b.agent;
                // Each note gives distance moved, behaviour state, search status and the agent's
                // navmesh and path fields. Nodes reads -1 when allAINodes is null.
                Note("oppo.roam_" + i, "moved " + Vector3.Distance(b.transform.position, p0).ToString("0.0")
                    + " m in 6 s, state " + b.currentBehaviourStateIndex + ", searching "
                    + (b.currentSearch != null && b.currentSearch.inProgress)
                    + ", agent " + (ag == null ? "none" : "on " + ag.enabled + " navmesh " + ag.isOnNavMesh + " stopped " + ag.isStopped
                        + " speed " + ag.speed.ToString("0.0") + " vel " + ag.velocity.magnitude.ToString("0.0")
                        + " path " + ag.hasPath + " " + ag.pathStatus + " left " + ag.remainingDistance.ToString("0.0")
                        + " to " + ag.destination.ToString("0"))
                    + ", nodes " + (b.allAINodes != null ? b.allAINodes.Length : -1)
                    + ", AI errors " + (OldBird.AimPatch.Swallowed - swallowed0) + " last " + OldBird.AimPatch.LastSwallowed);
            }
        }

        IEnumerator ScavTimeOnly(PlayerControllerB player)
        {
            // The 0848 and 0900 checks, with the player already out on the
            // ground.
            Rig.IgnoreInput = true;
            // Drifter spawning is forced before the lever is pulled, so it applies to this
            // landing.
            SpaceScav.TestForce = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            if (player.inTerminalMenu && terminal != null)
                terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            // No weather: this is a timing check
            game.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            game.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(3f);

            // This counts living drifters that are indoors, which is the number the timing checks
            // look at.
            Func<int> inside = () => SpaceScav.AllLooks.Count(s => s.Masked != null && !s.Masked.isEnemyDead && !s.Masked.isOutside);
            Func<string> clock = () => {
                // This converts to minutes since midnight, with the day starting at 6:00 (360
                // minutes). At normalized 0.25 with 18 hours, 0.25 * 60 * 18 + 360 = 630, shown as
                // "10:30".
                float t = TimeOfDay.Instance.normalizedTimeOfDay * 60f * TimeOfDay.Instance.numberOfHours + 360f;
                return ((int)(t / 60f)).ToString() + ":" + ((int)(t % 60f)).ToString("00");
            };

            Note("scavtime.landed", clock() + "; " + SpaceScav.Plan + "; inside " + inside() + " (0 wanted)");
            // 8 * 60 + 48 = 528 minutes is 8:48, so no drifter should be inside yet.
            SetClock(8f * 60f + 48f);
            yield return new WaitForSecondsRealtime(3f);
            Note("scavtime.at_0848", clock() + "; inside " + inside() + " (0 wanted)");

            // 9 * 60 + 3 = 543 minutes is 9:03.
            SetClock(9f * 60f + 3f);
            yield return new WaitForSecondsRealtime(4f);
            // The distance to the nearest door is reported beside the sheet's doorClear value as
            // the wanted minimum.
            Note("scavtime.at_0903", clock() + "; " + SpaceScav.Plan + "; inside " + inside()
                + " (2-6 wanted), nearest door " + SpaceScav.LastDoorDistance.ToString("0")
                + " m (" + Sheets.Scavs.SpaceScav.doorClear + "+ wanted)");
        }

        IEnumerator ThumperSpeedOnly(PlayerControllerB player)
        {
            // Put a Thumper at the farthest node in sight of the player and
            // time it on the way in, vanilla and as tweaked.
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;
            if (player.inTerminalMenu && terminal != null)
                terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            game.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!game.shipHasLanded) { yield return new WaitForSecondsRealtime(1f); if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; } }
            game.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(3f);

            // The Thumper type is the first loaded EnemyType whose prefab carries a CrawlerAI.
            // FindObjectsOfTypeAll also searches assets that are not in the scene.
            EnemyType thumper = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(e => e != null && e.enemyPrefab != null && e.enemyPrefab.GetComponent<CrawlerAI>() != null);
            GameObject[] nodes = round.insideAINodes.Where(x => x != null).ToArray();
            // There are two passes. TestTimes 1 is reported as "vanilla" and -1 as "sheet", and it
            // is left at -1 afterwards.
            foreach (float times in new[] { 1f, -1f })
            {
                MonsterTweaks.TestTimes = times;
                Vector3 from = nodes[0].transform.position;
                Vector3 spawn = from;
                float far = 0f;
                foreach (var n in nodes)
                {
                    float d = Vector3.Distance(n.transform.position, from);
                    if (d > far && d < 45f && Mathf.Abs(n.transform.position.y - from.y) < 1f
                        && !Physics.Linecast(from + Vector3.up, n.transform.position + Vector3.up, game.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                    { far = d; spawn = n.transform.position; }
                }

                // The player is marked as inside before the teleport, because the start node is an
                // inside AI node.
                player.isInsideFactory = true;
                player.TeleportPlayer(from + Vector3.up * 0.3f, false, 0f, false, true);
                yield return new WaitForSecondsRealtime(1f);
                round.SpawnEnemyGameObject(spawn, 0f, -1, thumper);
                yield return new WaitForSecondsRealtime(0.5f);
                // After half a second, the newest living CrawlerAI in the spawned list is taken as
                // the one just made.
                var c = round.SpawnedEnemies.OfType<CrawlerAI>().LastOrDefault(x => !x.isEnemyDead);
                if (c == null) { Note("FAIL thumper", "none"); yield break; }

                float top = 0f, t0 = Time.time;
                Vector3 last = c.transform.position; float lastT = Time.time;
                while (Time.time - t0 < 8f && c != null && Vector3.Distance(c.transform.position, player.transform.position) > 2.5f)
                {
                    yield return new WaitForSeconds(0.25f);
                    // Speed is distance over elapsed time, sampled every 0.25 s of game time, with
                    // a 0.01 s floor to avoid dividing by zero. For example, 1.5 m in 0.25 s gives
                    // 6 m/s. The loop ends after 8 s, within 2.5 m of the player, or if the
                    // Thumper is gone.
                    float v = Vector3.Distance(c.transform.position, last) / Mathf.Max(0.01f, Time.time - lastT);
                    last = c.transform.position; lastT = Time.time;
                    top = Mathf.Max(top, v);
                }
                // The elapsed time is reported even when the loop ended at the 8 s limit rather
                // than on reaching the player.
                Note("thumper.speed_" + (times < 0f ? "sheet" : "vanilla"),
                    "top speed " + top.ToString("0.0") + " m/s, reached the player in "
                    + (Time.time - t0).ToString("0.0") + " s over " + far.ToString("0") + " m");
                // The Thumper is killed so the second pass starts with no leftover enemy.
                if (c != null) c.KillEnemyOnOwnerClient(true);
                yield return new WaitForSecondsRealtime(1f);
            }
            MonsterTweaks.TestTimes = -1f;
        }

        IEnumerator ShipTexturesOnly()
        {
            yield return new WaitForSecondsRealtime(3f);
            if (Plugin.TestOnly == "shiplook")
            {
                // Screenshots of the terminal and the posters
                var player = GameNetworkManager.Instance.localPlayerController;
                var term = FindObjectOfType<Terminal>();
                Note("shiplook", ShipTextures.Report);
                // In front of the terminal, facing it
                player.TeleportPlayer(term.transform.position - term.transform.forward * -2.2f + Vector3.up * 0.1f, false, 0f, false, true);
                yield return new WaitForSecondsRealtime(1f);
                player.transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(
                    term.transform.position - player.transform.position, Vector3.up));
                player.gameplayCamera.transform.localEulerAngles = Vector3.zero;
                yield return new WaitForSecondsRealtime(1f);
                yield return Shot("ship_terminal");

                // The posters, from a few metres away.
                var mark = FindObjectsOfType<Renderer>().FirstOrDefault(r =>
                    r.sharedMaterials.Any(m => m != null && m.name.StartsWith("Posters")));
                if (mark != null)
                {
                    var b = mark.bounds; var p = b.center;
                    // This is the horizontal direction from the ship's origin to the posters'
                    // centre. The player stands 3 m back along it, at their current height, and
                    // then turns to face the centre.
                    Vector3 from = Vector3.ProjectOnPlane(p - GameObject.Find("Environment/HangarShip").transform.position, Vector3.up);
                    Vector3 n = from.normalized;
                    player.TeleportPlayer(new Vector3(p.x, player.transform.position.y, p.z) - n * 3.0f, false, 0f, false, true);
                    yield return new WaitForSecondsRealtime(1f);
                    player.transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(p - player.transform.position, Vector3.up));
                    player.gameplayCamera.transform.localEulerAngles = Vector3.zero;
                    yield return new WaitForSecondsRealtime(1f);
                    yield return Shot("ship_posters");
                }
                yield break;
            }
            // Every texture the ship and the posters draw with, written out
            // as it sits in the game, with which object uses each one as what
            var ship = GameObject.Find("Environment/HangarShip") ?? GameObject.Find("HangarShip");
            if (ship == null) { Note("FAIL shiptex", "no ship"); yield break; }

            // The output folder sits beside the data directory, in its parent.
            string dir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Content.DataDir), "ship-textures");
            System.IO.Directory.CreateDirectory(dir);
            // This maps each texture to its written file name, so a texture shared by several
            // materials is written once but logged for every use.
            var done = new System.Collections.Generic.Dictionary<Texture, string>();
            var log = new System.Text.StringBuilder();
            // Posters outside the ship's hierarchy are added too
            var found = new System.Collections.Generic.List<Renderer>(ship.GetComponentsInChildren<Renderer>(true));
            foreach (var r in FindObjectsOfType<Renderer>(true))
                if (!found.Contains(r) && (r.name.IndexOf("poster", StringComparison.OrdinalIgnoreCase) >= 0
                    || r.sharedMaterials.Any(m => m != null && m.name.IndexOf("poster", StringComparison.OrdinalIgnoreCase) >= 0)))
                    found.Add(r);
            foreach (var r in found)
                foreach (var m in r.sharedMaterials)
                {
                    if (m == null || m.shader == null) continue;
                    foreach (string prop in m.GetTexturePropertyNames())
                    {
                        Texture t = m.GetTexture(prop);
                        // Textures narrower than 8 px and anything that is not a Texture2D, such
                        // as render textures, are skipped.
                        if (t == null || t.width < 8 || !(t is Texture2D)) continue;
                        if (!done.TryGetValue(t, out var file))
                        {
                            // In the file name, characters other than letters, digits, '_' and '-'
                            // become '_', so "Poster Main.1" gives "Poster_Main_1.png". A clash
                            // gets _2, _3 and so on, and an empty name becomes "unnamed".
                            file = t.name;
                            var sb = new System.Text.StringBuilder();
                            foreach (char c in file)
                                sb.Append(char.IsLetterOrDigit(c) || c == '_' || c == '-' ? c : '_');
                            file = (sb.Length > 0 ? sb.ToString() : "unnamed") + ".png";
                            for (int i = 2; done.ContainsValue(file); i++) file = sb + "_" + i + ".png";

                            // The texture is copied through a temporary GPU render texture, so its
                            // pixels are read back without reading the source texture directly.
                            // Properties named with Normal or Mask use linear conversion so their
                            // data is not gamma-corrected. All others use sRGB.
                            var blitable = RenderTexture.GetTemporary(t.width, t.height, 0, RenderTextureFormat.ARGB32,
                                prop.Contains("Normal") || prop.Contains("Mask") ? RenderTextureReadWrite.Linear : RenderTextureReadWrite.sRGB);
                            var previous = RenderTexture.active;
                            Graphics.Blit(t, blitable);
                            RenderTexture.active = blitable;
                            var copy = new Texture2D(t.width, t.height, TextureFormat.RGBA32, false);
                            copy.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0); copy.Apply();
                            // The previous active render texture is restored and the temporary one
                            // released before writing, so later rendering is unaffected.
                            RenderTexture.active = previous;
                            RenderTexture.ReleaseTemporary(blitable);
                            System.IO.File.WriteAllBytes(System.IO.Path.Combine(dir, file), copy.EncodeToPNG());
                            // The readback copy is destroyed once encoded, so it is not kept after
                            // its PNG is written.
                            UnityEngine.Object.Destroy(copy);
                            done[t] = file;
                        }
                        // Each use gets one log line: renderer | material | property | file (width
                        // x height).
                        log.Append(r.name).Append(" | ").Append(m.name).Append(" | ").Append(prop)
                           .Append(" | ").Append(file).Append(" (").Append(t.width).Append("x").Append(t.height).Append(")\n");
                    }
                }
            // The usage log is written once, after all textures, beside the PNG files.
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "_which_object_uses_what.txt"), log.ToString());
            Note("shiptex", done.Count + " texture(s) written to " + dir + "; " + ShipTextures.Report);
        }
    }
}
