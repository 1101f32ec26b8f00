using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HarmonyLib;
using Unity.AI.Navigation;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    // The mod's own moon (the Luna row of the moons sheet). Its level is a copy of the game's
    // moon it is like, renamed and given the row's text, scrap and interiors; it shares that
    // moon's scene, which is covered over on landing by the built shelf from the moon's bundle
    // (or a blank slab where the bundle is missing): pad, doors, lamps, kill box, roaming
    // points and cover. The terminal routes to it through TerminalShop, and on the ground the
    // host rolls its outside Seeker Mines and its sleeping Old Birds.
    internal static class Moons
    {
        private static Sheets.MoonsRow Row => Sheets.Moons.Luna;

        public static SelectableLevel Level;
        public static string Report = "not landed on yet";
        public static string ScrapNote = "-", InteriorNote = "-", PropNote = "-";
        public static string SeekerPlan = "not rolled", BirdPlan = "not rolled";
        public static Vector3 PadGround, MainDoor, FireExit;
        public static int Lamps, NodesPlaced;
        /// <summary>How far a piece of cover is let into the ground under it.</summary>
        public static float GroundSink = 0.06f;
        /// <summary>Set by the self-test: the next landing's Old Bird roll always succeeds.</summary>
        public static bool TestForceBird;

        /// <summary>The ship is at (or bound for) this moon.</summary>
        public static bool OnIt => Level != null && StartOfRound.Instance != null && StartOfRound.Instance.currentLevel == Level;
        /// <summary>On this moon the game spawns nothing outside.</summary>
        public static bool NoOutside => OnIt && !Row.outsideSpawns;
        /// <summary>A level could be made: the moon it is like was found.</summary>
        public static bool Available => Level != null;
        /// <summary>The level is in the game's list of moons, so a route by number reaches it.</summary>
        public static bool Registered => Level != null && StartOfRound.Instance != null
            && StartOfRound.Instance.levels != null && Array.IndexOf(StartOfRound.Instance.levels, Level) >= 0;
        /// <summary>The planet's name after its number: "Opposition".</summary>
        public static string ShortName => Row.name.Substring(Row.name.IndexOf(' ') + 1);
        public static string ListAfter => Row.listAfter;
        /// <summary>The moon's line in the MOONS catalogue, with its weather as the game writes it.</summary>
        public static string CatalogueLine => !Registered ? null
            : "* " + ShortName + ((int)Level.currentWeather != -1 ? " (" + Level.currentWeather + ")" : "");

        private static GameObject prefab;
        private static bool hooked, planned;
        private static TerminalNode asked, going;
        private static readonly List<float> seekers = new List<float>();
        private static readonly List<EnemyAINestSpawnObject> nests = new List<EnemyAINestSpawnObject>();
        private static float birdsAt = -1f;

        // ----- warm-up: the built moon read from its bundle ahead of the first landing -----

        public static IEnumerator Prepare()
        {
            string file = Path.Combine(Content.DataDir ?? "", Row.bundle + ".bundle");
            if (prefab != null || !File.Exists(file)) yield break;
            var load = AssetBundle.LoadFromFileAsync(file);
            yield return load;
            // Prefabs are matched by name; a bundle without the row's prefab leaves the blank slab.
            if (load.assetBundle != null)
                prefab = load.assetBundle.LoadAllAssets<GameObject>().FirstOrDefault(p => p.name == Row.prefab);
            Plugin.Log.LogInfo("Moons: " + Row.bundle + (prefab != null ? " read" : " holds no " + Row.prefab) + ".");
        }

        // ----- the level -----

        /// <summary>
        /// Normal priority puts this ahead of LevelLoaderCompat's Relist (Priority.Last), which adds
        /// the level to the new list and numbers it.
        /// </summary>
        [HarmonyPatch(typeof(StartOfRound), "Awake")]
        private static class MakePatch
        {
            static void Postfix(StartOfRound __instance)
            {
                try { Make(__instance); }
                catch (Exception e) { Report = "failed: " + e.Message; Plugin.Log.LogWarning("Moons: " + e); }
            }
        }

        private static SelectableLevel Find(StartOfRound round, string name)
        {
            return round.levels.FirstOrDefault(l => l != null && l != Level && l.PlanetName != null
                && l.PlanetName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static void Make(StartOfRound round)
        {
            if (!hooked) { hooked = true; SceneManager.sceneLoaded += Landed; }
            // Made once a session; each new lobby's list gets the same level back from Relist.
            if (Level != null || round.levels == null) return;
            SelectableLevel like = Find(round, Row.likeMoon);
            if (like == null) { Report = "no " + Row.likeMoon + " to make it from"; return; }
            // A copy keeps the like moon's scene, time, enemies and hazards.
            Level = Object.Instantiate(like);
            Level.name = Row.id;
            Level.PlanetName = Row.name;
            Level.LevelDescription = Row.description.Replace(" | ", "\n");
            Level.riskLevel = Row.risk;
            // With no outside spawns the game has no outside enemies to put nests down for.
            if (!Row.outsideSpawns) Level.OutsideEnemies = new List<SpawnableEnemyWithRarity>();
            SelectableLevel scrap = Find(round, Row.scrapLike);
            if (scrap != null)
            {
                Level.minScrap = scrap.minScrap;
                Level.maxScrap = scrap.maxScrap;
                Level.spawnableScrap = scrap.spawnableScrap;
            }
            ScrapNote = "scrap like " + (scrap != null ? scrap.PlanetName : Row.scrapLike + " (not found, " + Row.likeMoon + "'s kept)")
                + ": " + Level.minScrap + "-" + Level.maxScrap + " pieces of " + Level.spawnableScrap.Count + " kind(s)";
            Plugin.Log.LogInfo("Moons: " + Row.name + " made from " + like.PlanetName + "; " + ScrapNote + ".");
        }

        /// <summary>
        /// The row's interiors by weight, or the only interior alone when that one is installed.
        /// Ids are places in the game's list of interiors, so they are looked up on each landing.
        /// </summary>
        private static void Interiors(RoundManager rounds)
        {
            if (rounds == null || rounds.dungeonFlowTypes == null) return;
            Func<string, int> at = name => Array.FindIndex(rounds.dungeonFlowTypes, f => f.dungeonFlow != null && f.dungeonFlow.name == name);
            int only = at(Row.onlyInterior);
            List<IntWithRarity> list = new List<IntWithRarity>();
            if (only >= 0) list.Add(new IntWithRarity(only, 100));
            else
                foreach (string[] part in Row.interiors.Split('|').Select(p => p.Split(':')))
                    if (at(part[0]) >= 0) list.Add(new IntWithRarity(at(part[0]), int.Parse(part[1])));
            if (list.Count > 0) Level.dungeonFlowTypes = list.ToArray();
            Level.factorySizeMultiplier = Row.interiorTileSize;
            InteriorNote = list.Count == 0 ? "none of " + Row.interiors + " found, " + Row.likeMoon + "'s kept"
                : only >= 0 ? Row.onlyInterior + " only" : Row.interiors + " (" + Row.onlyInterior + " not installed)";
        }

        // ----- the terminal -----

        /// <summary>
        /// The moon's word (or "route" and its word), three letters at least, asks the price the way
        /// the game's own route does: a -2 node priced for the ship's upgrades, whose confirm
        /// option carries the moon's number.
        /// </summary>
        public static TerminalNode Route(Terminal terminal, string[] words)
        {
            int at = words[0] == "route" ? 1 : 0;
            if (!Registered || words.Length <= at || words[at].Length < 3 || !Row.word.StartsWith(words[at])) return null;
            if (asked == null)
            {
                asked = ScriptableObject.CreateInstance<TerminalNode>();
                going = ScriptableObject.CreateInstance<TerminalNode>();
                asked.name = Row.word + "Route";
                going.name = Row.word + "RouteConfirm";
                asked.itemCost = going.itemCost = Row.price;
                asked.buyRerouteToMoon = -2;
                asked.clearPreviousText = true;
                asked.maxCharactersToType = 25;
                asked.terminalOptions = new[] { new CompatibleNoun { noun = terminal.terminalNodes.allKeywords.FirstOrDefault(k => k.word == "confirm"), result = going } };
            }
            asked.displayPlanetInfo = going.buyRerouteToMoon = Level.levelID;
            asked.displayText = "The cost to route to " + Level.PlanetName + " is $" + ShipUpgrades.CostOf(asked) + ". Risk level: " + Row.risk
                + ".\n\n" + Level.LevelDescription + "\n\nPlease CONFIRM or DENY.\n\n";
            return asked;
        }

        public static bool AwaitingConfirm(Terminal terminal)
        {
            return asked != null && terminal.currentNode == asked;
        }

        /// <summary>Pays from the crew's credits and sends the ship, as the game's terminal does.</summary>
        public static TerminalNode Confirm(Terminal terminal, Func<string, TerminalNode> node)
        {
            StartOfRound round = StartOfRound.Instance;
            int cost = ShipUpgrades.CostOf(going);
            if (round.currentLevel == Level) return node("The autopilot ship is already orbiting this moon!");
            if (!round.inShipPhase || round.travellingToNewLevel) return node("The ship must be in orbit, and not on its way, to be routed.");
            if (terminal.groupCredits < cost) return node("You do not have enough credits to go to this moon.\n" + Level.PlanetName + " costs $" + cost + " and the crew has $" + terminal.groupCredits + ".");
            terminal.groupCredits -= cost;
            round.ChangeLevelServerRpc(Level.levelID, terminal.groupCredits);
            return node("Routing autopilot to " + Level.PlanetName + ".\nYour new balance is $" + terminal.groupCredits + ".\n\nPlease enjoy your flight.");
        }

        // ----- the landing: the like moon's scene covered over by the built one -----

        private static void Landed(Scene scene, LoadSceneMode mode)
        {
            if (!OnIt || scene.name != Level.sceneName) return;
            try { Build(scene); }
            catch (Exception e) { Report = "failed: " + e.Message; Plugin.Log.LogWarning("Moons: " + e); }
        }

        private static bool Door(Component c) => c.GetComponentInParent<EntranceTeleport>() != null;

        private static void Build(Scene scene)
        {
            float began = Time.realtimeSinceStartup;
            Interiors(RoundManager.Instance);
            // The like moon's outside is hidden, all but its doors.
            foreach (GameObject top in scene.GetRootGameObjects().Where(r => r.name == "Environment" || r.name == "OutOfBoundsTerrain"))
            {
                foreach (Renderer r in top.GetComponentsInChildren<Renderer>(true)) if (!Door(r)) r.enabled = false;
                foreach (Collider c in top.GetComponentsInChildren<Collider>(true)) if (!Door(c)) c.enabled = false;
                foreach (Terrain t in top.GetComponentsInChildren<Terrain>(true)) t.enabled = false;
                foreach (Light l in top.GetComponentsInChildren<Light>(true)) if (l.type != LightType.Directional) l.enabled = false;
            }
            GameObject root = new GameObject("ChromeCompany_Moon");
            SceneManager.MoveGameObjectToScene(root, scene);
            // The pad's ground is the ship's floor less its drop, under the ship's spot.
            PadGround = new Vector3(Row.shipX + Row.padShiftX, Row.shipFloorY - Row.shipDrop, Row.shipZ + Row.padShiftZ);
            root.transform.position = PadGround;
            GameObject built;
            if (prefab != null)
            {
                built = Object.Instantiate(prefab, root.transform, false);
                built.transform.localScale = Vector3.one * Row.scale;
            }
            else
            {
                // No art: a blank slab of the baked size, its top at the pad, on the ground layer.
                built = GameObject.CreatePrimitive(PrimitiveType.Cube);
                built.layer = 8;
                built.transform.SetParent(root.transform, false);
                built.transform.localPosition = Vector3.down * 0.5f;
                built.transform.localScale = new Vector3(Row.bakeSize, 1f, Row.bakeSize);
                built.GetComponent<Renderer>().sharedMaterial = Paint(0);
            }
            Transform[] marks = built.GetComponentsInChildren<Transform>(true);

            // The doors to the marks of the same name (on the slab, 40 m out), each letting out
            // its row's distance in front.
            int moved = 0;
            foreach (EntranceTeleport door in Object.FindObjectsOfType<EntranceTeleport>().Where(e => e.gameObject.scene == scene && e.isEntranceToBuilding))
            {
                bool main = door.entranceId == 0;
                Transform mark = marks.FirstOrDefault(t => t.name == (main ? "MainDoor" : "FireExit"));
                Vector3 at = mark != null ? mark.position : PadGround + (main ? new Vector3(0f, 0f, 40f) : new Vector3(-40f, 0f, 0f));
                Quaternion facing = mark != null ? mark.rotation : Quaternion.LookRotation(Vector3.ProjectOnPlane(PadGround - at, Vector3.up));
                door.transform.SetPositionAndRotation(at, facing);
                Vector3 letOut = at + facing * Vector3.forward * (main ? Row.mainDoorOut : Row.doorOut) * Row.scale;
                if (door.entrancePoint != null) door.entrancePoint.position = letOut;
                if (main) MainDoor = letOut; else FireExit = letOut;
                moved++;
            }

            // Lamp marks become lamps in the row's glow, bar marks (BB) the long flood lights.
            Lamps = 0;
            Color glow = new Color(Row.glowR, Row.glowG, Row.glowB, 1f);
            foreach (Transform mark in marks.Where(t => t != null && (t.name.StartsWith("EB") || t.name.StartsWith("LAB") || t.name.StartsWith("BB"))))
            {
                bool bar = mark.name.StartsWith("BB");
                GameObject lamp = new GameObject("ChromeCompany_MoonLamp");
                lamp.transform.SetParent(root.transform, false);
                lamp.transform.position = mark.position;
                Light light = lamp.AddComponent<Light>();
                light.type = LightType.Point;
                light.color = glow;
                light.range = bar ? Row.barRange : Row.lampRange;
                lamp.AddComponent<HDAdditionalLightData>().SetIntensity((bar ? Row.barCandela : Row.lampCandela) * Row.brighten, LightUnit.Candela);
                Object.Destroy(mark.gameObject);
                Lamps++;
            }
            foreach (Renderer r in built.GetComponentsInChildren<Renderer>(true))
                foreach (Material m in r.sharedMaterials)
                    if (m != null && m.name.Contains(Row.lampMaterial) && m.HasProperty("_EmissiveColor")) m.SetColor("_EmissiveColor", glow * Row.glowStrength);

            // Below the shelf, the row's clearance down, a box that kills whoever falls into it.
            GameObject fall = new GameObject("ChromeCompany_MoonDeath");
            fall.transform.SetParent(root.transform, false);
            fall.transform.localPosition = Vector3.down * (Row.deathClear + Row.bakeHeight * 0.5f);
            fall.transform.localScale = new Vector3(Row.bakeSize, Row.bakeHeight, Row.bakeSize);
            fall.AddComponent<BoxCollider>().isTrigger = true;
            fall.AddComponent<MoonDeath>();

            if (!Row.sunlight) root.AddComponent<MoonNoSun>();
            if (Row.sky == "black")
            {
                // As MoonLooks does it: a global volume naming no sky.
                Volume volume = root.AddComponent<Volume>();
                volume.isGlobal = true;
                volume.priority = 90f;
                volume.weight = 1f;
                volume.sharedProfile = ScriptableObject.CreateInstance<VolumeProfile>();
                volume.sharedProfile.Add<VisualEnvironment>().skyType.Override(0);
            }

            // The like moon's walkable ground goes; the built one is baked in the row's box.
            foreach (NavMeshSurface old in Object.FindObjectsOfType<NavMeshSurface>().Where(s => s.gameObject.scene == scene)) old.RemoveData();
            NavMeshSurface surface = root.AddComponent<NavMeshSurface>();
            surface.collectObjects = CollectObjects.Volume;
            surface.useGeometry = NavMeshCollectGeometry.PhysicsColliders;
            surface.size = new Vector3(Row.bakeSize, Row.bakeHeight, Row.bakeSize);
            surface.BuildNavMesh();

            // Roaming points in rings round the pad, from nodeStart out to nodeRadius, nodeApart
            // apart, each on walkable ground and none on another's spot.
            foreach (GameObject old in GameObject.FindGameObjectsWithTag("OutsideAINode").Where(n => n.scene == scene)) old.tag = "Untagged";
            List<GameObject> nodes = new List<GameObject>();
            for (float r = Row.nodeStart; r <= Row.nodeRadius; r += Row.nodeApart)
                for (float a = 0f; a < 360f; a += Row.nodeApart / r * Mathf.Rad2Deg)
                {
                    if (!NavMesh.SamplePosition(PadGround + Quaternion.Euler(0f, a, 0f) * Vector3.forward * r, out NavMeshHit hit, Row.nodeApart * 0.5f, NavMesh.AllAreas)
                        || nodes.Any(n => Vector3.Distance(n.transform.position, hit.position) < Row.nodeApart * 0.5f)) continue;
                    GameObject node = new GameObject("ChromeCompany_MoonNode") { tag = "OutsideAINode" };
                    node.transform.SetParent(root.transform, false);
                    node.transform.position = hit.position;
                    nodes.Add(node);
                }
            NodesPlaced = nodes.Count;
            if (RoundManager.Instance != null) RoundManager.Instance.outsideAINodes = nodes.ToArray();

            // Cover, in groups at roaming points clear of the doors, the pad and each other; the
            // built moon's colliders are pushed to physics first, so the ground rays see them.
            Physics.SyncTransforms();
            GameObject props = new GameObject("ChromeCompany_MoonProps");
            props.transform.SetParent(root.transform, false);
            System.Random random = new System.Random(Row.propSeed);
            List<Vector3> placed = new List<Vector3>();
            for (int tries = 0; tries < Row.props * 300 && placed.Count < Row.props && nodes.Count > 0; tries++)
            {
                Vector3 at = nodes[random.Next(0, nodes.Count)].transform.position;
                float turn = (float)random.NextDouble() * 360f;
                int count = random.Next(Row.propGroupMin, Row.propGroupMax + 1), colour = random.Next(0, PropColourCount);
                if (Vector3.Distance(at, MainDoor) < Row.propDoorClear || Vector3.Distance(at, FireExit) < Row.propDoorClear
                    || Vector3.Distance(at, PadGround) < Row.nodeStart + 3.2f * Row.propScale || placed.Any(p => Vector3.Distance(p, at) < Row.propApart)) continue;
                placed.Add(at);
                BuildGroup(props.transform, at, turn, random, Row.propScale, count, colour, 256, true);
            }
            PropNote = placed.Count + " of " + Row.props + " group(s), " + props.transform.childCount + " piece(s), at least " + Row.propDoorClear + " m from the doors";

            Report = (prefab != null ? Row.bundle + "/" + Row.prefab : "blank slab (no " + Row.bundle + " art)") + " at pad ground " + PadGround.y.ToString("0.00")
                + ", " + moved + " door(s) moved, " + Lamps + " lamp(s), " + NodesPlaced + " roaming point(s), " + PropNote + "; took "
                + (Time.realtimeSinceStartup - began).ToString("0.00") + " s";
            Plugin.Log.LogInfo("Moons: " + Report + ".");
        }

        // ----- cover -----

        private static readonly Color[] paints = { new Color(0.3f, 0.3f, 0.29f), new Color(0.5f, 0.08f, 0.06f), new Color(0.15f, 0.21f, 0.25f), new Color(0.4f, 0.35f, 0.16f) };
        private static readonly Material[] painted = new Material[4];
        public static int PropColourCount => paints.Length;

        private static Material Paint(int colour)
        {
            if (painted[colour] == null)
            {
                painted[colour] = new Material(Shader.Find("HDRP/Lit"));
                painted[colour].SetColor("_BaseColor", paints[colour]);
            }
            return painted[colour];
        }

        /// <summary>
        /// A group of crates and barrels in one colour round a spot: the first in the middle, the
        /// rest about it, each set on the ground found under it (the mask's layers) and let
        /// GroundSink into it; with carve, monsters' paths go round them.
        /// </summary>
        public static void BuildGroup(Transform parent, Vector3 at, float turn, System.Random random, float scale, int count, int colour, int ground, bool carve)
        {
            for (int i = 0; i < count; i++)
            {
                bool barrel = random.Next(0, 3) == 0;
                Vector3 size = barrel ? new Vector3(0.6f, 0.45f, 0.6f) * scale : new Vector3(1.2f, 0.8f, 0.8f) * scale;
                Vector3 spot = at + Quaternion.Euler(0f, turn + i * 360f / count, 0f) * Vector3.forward * (i == 0 ? 0f : 1.1f * scale);
                if (Physics.Raycast(spot + Vector3.up * 3f * scale, Vector3.down, out RaycastHit hit, 6f * scale, ground, QueryTriggerInteraction.Ignore)) spot.y = hit.point.y;
                GameObject piece = GameObject.CreatePrimitive(barrel ? PrimitiveType.Cylinder : PrimitiveType.Cube);
                piece.name = "ChromeCompany_MoonProp";
                piece.layer = 8;
                piece.transform.SetParent(parent, true);
                // A cylinder is two units tall at scale one, a cube one.
                piece.transform.SetPositionAndRotation(spot + Vector3.up * ((barrel ? size.y * 2f : size.y) * 0.5f - GroundSink),
                    Quaternion.Euler(0f, turn + random.Next(-15, 16), 0f));
                piece.transform.localScale = size;
                piece.GetComponent<Renderer>().sharedMaterial = Paint(colour);
                if (carve) piece.AddComponent<NavMeshObstacle>().carving = true;
            }
        }

        // ----- on the ground: the host's Seeker Mines and Old Birds -----

        private static string Clock(float minutes) => (int)(minutes / 60f) + ":" + ((int)(minutes % 60f)).ToString("00");

        public static void Tick()
        {
            LevelLoaderCompat.Tick();
            StartOfRound round = StartOfRound.Instance;
            RoundManager rounds = RoundManager.Instance;
            TimeOfDay clock = TimeOfDay.Instance;
            if (round == null || round.inShipPhase) { planned = false; seekers.Clear(); nests.Clear(); birdsAt = -1f; return; }
            if (!OnIt || !round.shipHasLanded || round.shipIsLeaving || !Net.IsHost || rounds == null || clock == null) return;
            // Minutes since midnight.
            float now = clock.normalizedTimeOfDay * 60f * clock.numberOfHours + 360f;
            try
            {
                if (!planned) { planned = true; Plan(round, rounds, now); }
                while (seekers.Count > 0 && now >= seekers[0])
                {
                    seekers.RemoveAt(0);
                    // Outside, at a roaming point the row's distance clear of both doors.
                    Vector3[] spots = rounds.outsideAINodes.Where(n => n != null && Vector3.Distance(n.transform.position, MainDoor) > Row.seekerDoorClear
                        && Vector3.Distance(n.transform.position, FireExit) > Row.seekerDoorClear).Select(n => n.transform.position).ToArray();
                    if (spots.Length > 0) Seeker.HostSpawn(rounds, spots[UnityEngine.Random.Range(0, spots.Length)], UnityEngine.Random.Range(0f, 360f), true);
                }
                if (birdsAt >= 0f && now >= birdsAt)
                {
                    birdsAt = -1f;
                    // Each sleeping bird wakes where it slept, and its nest goes.
                    foreach (EnemyAINestSpawnObject nest in nests.Where(n => n != null))
                    {
                        rounds.SpawnEnemyGameObject(nest.transform.position, nest.transform.eulerAngles.y, -1, nest.enemyType);
                        rounds.enemyNestSpawnObjects.Remove(nest);
                        nest.GetComponentInChildren<NetworkObject>().Despawn(true);
                    }
                    nests.Clear();
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Moons, on the ground: " + e.Message); }
        }

        private static void Plan(StartOfRound round, RoundManager rounds, float now)
        {
            // The row's Seeker Mines, each at a minute between seekerFrom and seekerTo (from now
            // on, if the landing is late).
            for (int i = 0; i < Mathf.RoundToInt(Row.seekers * SpawnRates.Times(SpawnRates.SeekerMines)); i++)
                seekers.Add(UnityEngine.Random.Range(Mathf.Max(Row.seekerFrom * 60f, now), Mathf.Max(Row.seekerTo * 60f, now + 1f)));
            seekers.Sort();
            SeekerPlan = seekers.Count + " outside at " + string.Join(", ", seekers.Select(Clock).ToArray());

            int roll = UnityEngine.Random.Range(0, 100), chance = SpawnRates.Chance(Row.oldBirdChance, SpawnRates.OldBirds);
            string rolled = TestForceBird ? "forced by the test" : "rolled " + roll + " against " + chance;
            EnemyType bird = Live.EnemyTypes.FirstOrDefault(t => t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<RadMechAI>() != null);
            if (!Row.oldBirdOpen) BirdPlan = "no Old Birds on " + Row.name;
            else if (!TestForceBird && roll >= chance) BirdPlan = rolled + ": none this landing";
            else if (bird == null || bird.nestSpawnPrefab == null || rounds.outsideAINodes == null) BirdPlan = rolled + ", but there is no Old Bird nest to put down";
            else
            {
                // Nests at roaming points over 30 m from the ship; a dormant bird sleeps until a
                // minute between oldBirdFrom and oldBirdTo, any other wakes at once.
                Vector3 ship = round.middleOfShipNode.position;
                foreach (GameObject node in rounds.outsideAINodes.Where(n => n != null && Vector3.Distance(n.transform.position, ship) > 30f)
                    .OrderBy(n => UnityEngine.Random.value).Take(Row.oldBirdCount))
                {
                    GameObject nestObject = Object.Instantiate(bird.nestSpawnPrefab, node.transform.position, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
                    nestObject.GetComponentInChildren<NetworkObject>().Spawn(true);
                    EnemyAINestSpawnObject nest = nestObject.GetComponent<EnemyAINestSpawnObject>();
                    nests.Add(nest);
                    rounds.enemyNestSpawnObjects.Add(nest);
                }
                // As ArcadeRun does: every peer gets one order for the game's whole list of nests.
                rounds.SyncNestSpawnObjectsOrderServerRpc(rounds.enemyNestSpawnObjects.Where(n => n != null)
                    .Select(n => (NetworkObjectReference)n.GetComponentInChildren<NetworkObject>()).ToArray());
                birdsAt = Row.oldBirdDormant ? Mathf.Max(UnityEngine.Random.Range(Row.oldBirdFrom * 60f, Row.oldBirdTo * 60f), now) : now;
                BirdPlan = rolled + ": " + nests.Count + " asleep, waking at " + Clock(birdsAt);
            }
            Plugin.Log.LogInfo("Moons: Seeker Mines " + SeekerPlan + "; Old Birds " + BirdPlan + ".");
        }
    }
}
