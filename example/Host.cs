// The host's part, and no more: what the mod loader and the game do around the plug-in.
// The loader points its config folder at a folder of this machine, creates its root object and adds
// the plug-in (Awake runs). The game shows its main menu, and the player hosts through the host panel
// (the Host button, a save file, a game mode, Confirm), which loads the round's scene: the round with
// the local player, the ship's terminal and lever. The local player is connected and frames run; typed
// terminal lines, key presses and clicks, the lever and the main entrance are passed on. A landing
// loads the moon's scene beside the round's.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameNetcodeStuff;
using Unity.AI.Navigation;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.SceneManagement;

public static class Host
{
    public static PlayerControllerB Player;
    public static Terminal Terminal;
    public static StartMatchLever Lever;

    /// <summary>Loads the plug-in and shows the main menu; then the player hosts a game, unless
    /// `host` is false (the self-test hosts by itself), picking the named game mode on the host panel
    /// when one is given.</summary>
    public static void Start(string folder, bool host = true, string mode = null)
    {
        BepInEx.Paths.ConfigPath = Path.Combine(folder, "config");
        ES3.Folder = Path.Combine(folder, "saves");
        Directory.CreateDirectory(BepInEx.Paths.ConfigPath);

        // A scene's objects are there before anyone hears it loaded.
        MenuManager menu = null;
        SceneManager.sceneLoaded += (scene, loaded) =>
        {
            if (scene.name == "MainMenu") menu = MainMenu();
            else if (scene.name == "SampleSceneRelay") Round();
            else if (StartOfRound.Instance != null && scene.name == StartOfRound.Instance.currentLevel.sceneName) Moon(scene);
        };

        // The mod loader: its root object, with the plug-in.
        var loader = new GameObject("BepInEx_Manager");
        Object.DontDestroyOnLoad(loader);
        loader.AddComponent<ChromeCompany.Plugin>();

        // The game: its managers outlive the scenes; the main menu comes first.
        NetworkManager.Singleton = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        GameNetworkManager.Instance = NetworkManager.Singleton.gameObject.AddComponent<GameNetworkManager>();
        Object.DontDestroyOnLoad(NetworkManager.Singleton.gameObject);
        EngineHost.LoadScene("MainMenu");
        Frames(60);
        if (!host) return;
        // The Host button, the first save file, the mode's button when one is named, Confirm.
        menu.ClickHostButton();
        GameNetworkManager.Instance.currentSaveFileName = "LCSaveFile1";
        menu.hostSettingsPanel.AddComponent<SaveFileUISlot>().SetFileToThis();
        if (mode != null)
            menu.hostSettingsPanel.GetComponentsInChildren<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == "mode_" + mode)?.onClick.Invoke();
        menu.ConfirmHostButton();
        GameNetworkManager.Instance.StartHost();
        Frames(60);
    }

    /// <summary>The main menu's scene: its canvas with the menu's container, and the host panel in it,
    /// shown by the Host button.</summary>
    static MenuManager MainMenu()
    {
        var menu = new GameObject("Canvas", typeof(Canvas)).AddComponent<MenuManager>();
        menu.MenuAudio = menu.gameObject.AddComponent<AudioSource>();
        var container = new GameObject("MenuContainer", typeof(RectTransform));
        container.transform.SetParent(menu.transform, false);
        menu.hostSettingsPanel = new GameObject("HostSettingsContainer", typeof(RectTransform));
        menu.hostSettingsPanel.transform.SetParent(container.transform, false);
        menu.hostSettingsPanel.SetActive(false);
        return menu;
    }

    /// <summary>The round's scene, which the game loads when a session is hosted: the round with the
    /// local player, the ship's terminal and lever, and the moons with the enemy types they spawn. The
    /// objects are filled in while inactive, as a scene's are before their Awake. Then the local player
    /// is connected.</summary>
    static void Round()
    {
        var world = new GameObject("Environment");
        world.SetActive(false);
        HUDManager.Instance = world.AddComponent<HUDManager>();
        HUDManager.Instance.tipsPanelHeader = new GameObject("TipsHeader").AddComponent<TMPro.TextMeshProUGUI>();
        HUDManager.Instance.tipsPanelBody = new GameObject("TipsBody").AddComponent<TMPro.TextMeshProUGUI>();
        HUDManager.Instance.tipsPanelHeader.transform.SetParent(world.transform);
        HUDManager.Instance.tipsPanelBody.transform.SetParent(world.transform);
        TimeOfDay.Instance = world.AddComponent<TimeOfDay>();
        TimeOfDay.Instance.numberOfHours = 18;
        TimeOfDay.Instance.totalTime = 18 * 60f;   // a minute an hour
        RoundManager.Instance = world.AddComponent<RoundManager>();
        StartOfRound.Instance = world.AddComponent<StartOfRound>();
        var level = ScriptableObject.CreateInstance<SelectableLevel>();
        level.PlanetName = "41 Experimentation";
        level.sceneName = "Level1Experimentation";
        level.spawnEnemiesAndScrap = true;
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(world.transform);
        foreach (var (name, outside, ai) in new (string, bool, System.Type)[] {
            ("Masked", false, typeof(MaskedPlayerEnemy)), ("Bunker Spider", false, typeof(SandSpiderAI)), ("Crawler", false, typeof(CrawlerAI)),
            ("Spring", false, typeof(SpringManAI)), ("Jester", false, typeof(JesterAI)), ("Hoarding bug", false, typeof(HoarderBugAI)),
            ("RadMech", true, typeof(RadMechAI)), ("MouthDog", true, typeof(MouthDogAI)), ("ForestGiant", true, typeof(ForestGiantAI)),
            ("Baboon hawk", true, typeof(BaboonBirdAI)) })
        {
            var type = ScriptableObject.CreateInstance<EnemyType>();
            type.enemyName = name;
            type.isOutsideEnemy = outside;
            type.enemyPrefab = new GameObject(name, typeof(NetworkObject), typeof(BoxCollider), ai);
            type.enemyPrefab.transform.SetParent(prefabs.transform);
            var enemy = type.enemyPrefab.GetComponent<EnemyAI>();
            enemy.enemyType = type;
            enemy.enemyHP = 3;
            if (enemy is MaskedPlayerEnemy) Body(enemy.transform);
            if (enemy is RadMechAI)
            {
                // The Old Birds, which the game's rules never let die, sleep in nests until they wake.
                type.canDie = false;
                type.nestSpawnPrefab = new GameObject("RadMechNest", typeof(NetworkObject), typeof(EnemyAINestSpawnObject));
                type.nestSpawnPrefab.transform.SetParent(prefabs.transform);
                type.nestSpawnPrefab.GetComponent<EnemyAINestSpawnObject>().enemyType = type;
            }
            (outside ? level.OutsideEnemies : level.Enemies).Add(new SpawnableEnemyWithRarity(type, 1));
        }
        StartOfRound.Instance.levels = new[] { level };
        StartOfRound.Instance.currentLevel = level;
        // The ship's suit that the plug-in names: its material with a colour map, as on the rack.
        StartOfRound.Instance.unlockablesList.unlockables.Add(new UnlockableItem { unlockableName = "Orange suit", alreadyUnlocked = true, suitMaterial = Suit() });
        var ship = new GameObject("HangarShip");
        ship.transform.SetParent(world.transform);
        StartOfRound.Instance.elevatorTransform = ship.transform;
        StartOfRound.Instance.middleOfShipNode = new GameObject("MiddleOfShip").transform;
        StartOfRound.Instance.middleOfShipNode.SetParent(ship.transform);
        Lever = new GameObject("StartGameLever").AddComponent<StartMatchLever>();
        Lever.transform.SetParent(ship.transform);
        Player = new GameObject("Player").AddComponent<PlayerControllerB>();
        Player.transform.SetParent(world.transform);
        Player.playerUsername = "Player";
        Player.thisPlayerModel = Body(Player.transform);
        Player.gameplayCamera = new GameObject("MainCamera", typeof(Camera)).GetComponent<Camera>();
        Player.gameplayCamera.transform.SetParent(Player.transform, false);
        Player.gameplayCamera.transform.localPosition = Vector3.up * 1.6f;   // at eye height
        Player.movementAudio = Player.gameObject.AddComponent<AudioSource>();
        Player.helmetLight = new GameObject("HelmetLight").AddComponent<Light>();
        Player.helmetLight.transform.SetParent(Player.gameplayCamera.transform, false);
        Player.thisController = Player.gameObject.AddComponent<CharacterController>();
        Player.playerBodyAnimator = Player.gameObject.AddComponent<Animator>();
        StartOfRound.Instance.allPlayerScripts = new[] { Player };
        Terminal = new GameObject("Terminal").AddComponent<Terminal>();
        Terminal.transform.SetParent(world.transform);
        Terminal.screenText = Terminal.gameObject.AddComponent<TMPro.TMP_InputField>();
        Terminal.terminalUIScreen = new GameObject("TerminalScreen").AddComponent<Canvas>();
        Terminal.terminalUIScreen.transform.SetParent(Terminal.transform);
        Terminal.terminalLight = new GameObject("TerminalLight").AddComponent<Light>();
        Terminal.terminalLight.transform.SetParent(Terminal.transform);
        Terminal.terminalNodes = new TerminalNodesList { allKeywords = new[] {
            Keyword("help", ">MOONS\nTo see the list of moons the autopilot can route to.\n\n>STORE\nTo see the company store's selection of useful items.\n"),
            Keyword("moons", "Welcome to the exomoons catalogue.\n\n* The Company Building\n* Experimentation\n") } };
        Terminal.groupCredits = 60;
        world.SetActive(true);
        Player.ConnectClientToPlayerObject();
    }

    /// <summary>The body the players and the Masked wear: a suited, skinned mesh over its skeleton.</summary>
    static SkinnedMeshRenderer Body(Transform owner)
    {
        var model = new GameObject("ScavengerModel").transform;
        model.SetParent(owner, false);
        var bones = new Dictionary<string, Transform> { ["metarig"] = new GameObject("metarig").transform };
        bones["metarig"].SetParent(model, false);
        foreach (var (bone, parent, x, y) in new[] {
            ("spine", "metarig", 0f, 0.9f), ("spine.001", "spine", 0f, 0.15f), ("spine.002", "spine.001", 0f, 0.15f),
            ("spine.003", "spine.002", 0f, 0.15f), ("spine.004", "spine.003", 0f, 0.2f),
            ("upper_arm.L", "spine.003", -0.2f, 0f), ("forearm.L", "upper_arm.L", -0.25f, 0f), ("hand.L", "forearm.L", -0.25f, 0f),
            ("upper_arm.R", "spine.003", 0.2f, 0f), ("forearm.R", "upper_arm.R", 0.25f, 0f), ("hand.R", "forearm.R", 0.25f, 0f),
            ("thigh.L", "spine", -0.1f, -0.05f), ("shin.L", "thigh.L", 0f, -0.45f), ("thigh.R", "spine", 0.1f, -0.05f), ("shin.R", "thigh.R", 0f, -0.45f) })
        {
            bones[bone] = new GameObject(bone).transform;
            bones[bone].SetParent(bones[parent], false);
            bones[bone].localPosition = new Vector3(x, y, 0f);
        }
        var skin = new GameObject("LOD1").AddComponent<SkinnedMeshRenderer>();
        skin.transform.SetParent(model, false);
        skin.sharedMesh = BodyMesh;
        skin.rootBone = bones["metarig"];
        skin.bones = bones.Values.ToArray();
        skin.sharedMaterial = Suit();
        return skin;
    }

    /// <summary>A suit's material: a colour map under a white base colour.</summary>
    static Material Suit()
    {
        var suit = new Material(Shader.Find("HDRP/Lit"));
        suit.SetTexture("_BaseColorMap", new Texture2D(4, 4));
        suit.SetColor("_BaseColor", Color.white);
        return suit;
    }

    static readonly Mesh BodyMesh = new Mesh { name = "Body", bounds = new Bounds(Vector3.up, new Vector3(0.6f, 2f, 0.4f)) };

    /// <summary>The moon's scene, which the game loads beside the round's as the ship lands: its ground,
    /// baked walkable, with its outside AI nodes and the main entrance; below, the facility with its
    /// inside AI nodes and the entrance's inner side.</summary>
    static void Moon(Scene scene)
    {
        Entrance(Ground(scene, "Environment", Vector3.zero, 200f, "OutsideAINode"), new Vector3(0f, 0f, 60f), true);
        Entrance(Ground(scene, "Facility", Vector3.down * 60f, 80f, "AINode"), new Vector3(0f, 0f, -30f), false);
    }

    /// <summary>A square of ground, baked walkable, with AI nodes of the tag 20 m apart on it.</summary>
    static Transform Ground(Scene scene, string name, Vector3 at, float size, string nodeTag)
    {
        var root = new GameObject(name);
        SceneManager.MoveGameObjectToScene(root, scene);
        root.transform.position = at;
        var ground = new GameObject("Ground", typeof(BoxCollider));
        ground.transform.SetParent(root.transform, false);
        ground.GetComponent<BoxCollider>().size = new Vector3(size, 1f, size);
        ground.transform.localPosition = Vector3.down * 0.5f;
        var surface = root.AddComponent<NavMeshSurface>();
        surface.size = new Vector3(size, 10f, size);
        surface.BuildNavMesh();
        for (float x = 10f - size / 2f; x < size / 2f; x += 20f)
            for (float z = 10f - size / 2f; z < size / 2f; z += 20f)
            {
                var node = new GameObject(nodeTag) { tag = nodeTag };
                node.transform.SetParent(root.transform, false);
                node.transform.localPosition = new Vector3(x, 0f, z);
            }
        return root.transform;
    }

    /// <summary>One side of the main entrance (id 0), letting out 2 m in front of it.</summary>
    static void Entrance(Transform part, Vector3 at, bool outside)
    {
        var door = new GameObject(outside ? "EntranceTeleportA" : "EntranceTeleportB").AddComponent<EntranceTeleport>();
        door.transform.SetParent(part, false);
        door.transform.localPosition = at;
        door.isEntranceToBuilding = outside;
        door.entrancePoint = new GameObject("EntrancePoint").transform;
        door.entrancePoint.SetParent(door.transform, false);
        door.entrancePoint.localPosition = (outside ? Vector3.back : Vector3.forward) * 2f;
    }

    /// <summary>Types a line into the terminal as the player does, and gives what it then shows.</summary>
    public static string Type(string line)
    {
        if (!Terminal.terminalInUse) Terminal.BeginUsingTerminal();
        Terminal.screenText.text += "\n\n" + line;
        Terminal.textAdded = line.Length;
        Terminal.OnSubmit();
        EngineHost.RunFrame();
        return Terminal.screenText.text;
    }

    /// <summary>Steps away from the terminal and holds a key down for one frame.</summary>
    public static void Press(Key key)
    {
        if (Terminal.terminalInUse) Terminal.QuitTerminal();
        InputSystem.QueueStateEvent(Keyboard.current, new KeyboardState(key));
        EngineHost.RunFrame();
        InputSystem.QueueStateEvent(Keyboard.current, new KeyboardState());
        EngineHost.RunFrame();
    }

    /// <summary>Steps away from the terminal and holds the left mouse button down for one frame.</summary>
    public static void Click()
    {
        if (Terminal.terminalInUse) Terminal.QuitTerminal();
        InputSystem.QueueStateEvent(Mouse.current, new MouseState { buttons = 1 });
        EngineHost.RunFrame();
        InputSystem.QueueStateEvent(Mouse.current, new MouseState());
        EngineHost.RunFrame();
    }

    /// <summary>Tilts the view, as moving the mouse does: degrees below the horizon (negative above).</summary>
    public static void Look(float degrees)
    {
        Player.gameplayCamera.transform.localRotation = Quaternion.Euler(degrees, 0f, 0f);
        EngineHost.RunFrame();
    }

    /// <summary>Pulls the ship's lever as the player does, then waits for the ship to land or to be back
    /// in orbit.</summary>
    public static void Pull()
    {
        if (Terminal.terminalInUse) Terminal.QuitTerminal();
        Lever.LeverAnimation();
        Lever.PullLever();
        for (int i = 0; i < 600 && StartOfRound.Instance.shipIsLeaving; i++) EngineHost.RunFrame();
    }

    /// <summary>Goes through the main entrance as the player does: in from outside, out from inside.</summary>
    public static void Door()
    {
        if (Terminal.terminalInUse) Terminal.QuitTerminal();
        Object.FindObjectsOfType<EntranceTeleport>().FirstOrDefault(e => e.entranceId == 0 && e.isEntranceToBuilding != Player.isInsideFactory)?.TeleportPlayer();
        EngineHost.RunFrame();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++) EngineHost.RunFrame();
    }

    static readonly Dictionary<TMPro.TMP_Text, string> shown = new Dictionary<TMPro.TMP_Text, string>();

    /// <summary>What the screen shows that changed since the last look: the tip the game's HUD was
    /// asked to display (then taken down) and each HUD text that came up or changed.</summary>
    public static List<string> Screen()
    {
        var lines = new List<string>();
        var hud = HUDManager.Instance;
        if (hud != null && (hud.tipsPanelHeader.text != "" || hud.tipsPanelBody.text != ""))
        {
            lines.Add("tip: " + hud.tipsPanelHeader.GetParsedText() + " | " + hud.tipsPanelBody.GetParsedText());
            hud.tipsPanelHeader.text = hud.tipsPanelBody.text = "";
        }
        foreach (var text in Object.FindObjectsOfType<TMPro.TextMeshProUGUI>())
        {
            if (hud != null && (text == hud.tipsPanelHeader || text == hud.tipsPanelBody)) continue;
            string now = text.isActiveAndEnabled ? text.GetParsedText().Trim() : "";
            if (shown.TryGetValue(text, out string was) && was == now) continue;
            shown[text] = now;
            if (now != "") lines.Add("screen: " + now);
        }
        return lines;
    }

    static TerminalKeyword Keyword(string word, string text)
    {
        var keyword = ScriptableObject.CreateInstance<TerminalKeyword>();
        keyword.word = word;
        keyword.specialKeywordResult = ScriptableObject.CreateInstance<TerminalNode>();
        keyword.specialKeywordResult.displayText = text;
        keyword.specialKeywordResult.clearPreviousText = true;
        return keyword;
    }
}
