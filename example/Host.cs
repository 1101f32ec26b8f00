// The host's part, and no more: what the mod loader and the game do around the plug-in.
// The loader points its config folder at a folder of this machine, creates its root object and adds
// the plug-in (Awake runs). The game shows its main menu, hosts a session (loading the round's scene:
// the round with the local player and the ship's terminal), connects the local player and runs
// frames; typed terminal lines and key presses are passed on.
using System.IO;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.SceneManagement;

public static class Host
{
    public static PlayerControllerB Player;
    public static Terminal Terminal;

    /// <summary>Loads the plug-in and shows the main menu; then the player hosts a game, unless
    /// `host` is false (the self-test hosts by itself).</summary>
    public static void Start(string folder, bool host = true)
    {
        BepInEx.Paths.ConfigPath = Path.Combine(folder, "config");
        ES3.Folder = Path.Combine(folder, "saves");
        Directory.CreateDirectory(BepInEx.Paths.ConfigPath);

        // The mod loader: its root object, with the plug-in.
        var loader = new GameObject("BepInEx_Manager");
        Object.DontDestroyOnLoad(loader);
        loader.AddComponent<ChromeCompany.Plugin>();

        // The game: its managers outlive the scenes; the main menu comes first.
        NetworkManager.Singleton = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        GameNetworkManager.Instance = NetworkManager.Singleton.gameObject.AddComponent<GameNetworkManager>();
        GameNetworkManager.Instance.currentSaveFileName = "LCSaveFile1";
        Object.DontDestroyOnLoad(NetworkManager.Singleton.gameObject);
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "SampleSceneRelay") Round(); };
        EngineHost.LoadScene("MainMenu");
        var menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        menu.MenuAudio = menu.gameObject.AddComponent<AudioSource>();
        Frames(60);
        if (!host) return;
        GameNetworkManager.Instance.StartHost();
        Frames(60);
    }

    /// <summary>The round's scene, which the game loads when a session is hosted: the round with the
    /// local player and the ship's terminal. The objects are filled in while inactive, as a scene's are
    /// before their Awake. Then the local player is connected.</summary>
    static void Round()
    {
        var world = new GameObject("Environment");
        world.SetActive(false);
        HUDManager.Instance = world.AddComponent<HUDManager>();
        TimeOfDay.Instance = world.AddComponent<TimeOfDay>();
        TimeOfDay.Instance.numberOfHours = 18;
        RoundManager.Instance = world.AddComponent<RoundManager>();
        StartOfRound.Instance = world.AddComponent<StartOfRound>();
        var level = ScriptableObject.CreateInstance<SelectableLevel>();
        level.PlanetName = "41 Experimentation";
        level.sceneName = "Level1Experimentation";
        level.spawnEnemiesAndScrap = true;
        StartOfRound.Instance.levels = new[] { level };
        StartOfRound.Instance.currentLevel = level;
        // The ship's suit that the plug-in names: its material with a colour map, as on the rack.
        var orange = new Material(Shader.Find("HDRP/Lit"));
        orange.SetTexture("_BaseColorMap", new Texture2D(4, 4));
        orange.SetColor("_BaseColor", Color.white);
        StartOfRound.Instance.unlockablesList.unlockables.Add(new UnlockableItem { unlockableName = "Orange suit", alreadyUnlocked = true, suitMaterial = orange });
        Player = new GameObject("Player").AddComponent<PlayerControllerB>();
        Player.transform.SetParent(world.transform);
        Player.playerUsername = "Player";
        Player.gameplayCamera = new GameObject("MainCamera", typeof(Camera)).GetComponent<Camera>();
        Player.gameplayCamera.transform.SetParent(Player.transform, false);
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

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++) EngineHost.RunFrame();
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
