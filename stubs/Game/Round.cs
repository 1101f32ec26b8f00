// Stand-in for the game: the round and the ship (StartOfRound), the level on the moon (RoundManager),
// the day and the quota (TimeOfDay), moons (SelectableLevel) and what spawns on them, suits and
// unlockables. Levels change, the ship lands (its moon's scene loads beside the round's) and leaves (the
// scene and what the round spawned outside the ship go), the day's clock runs while landed, enemies spawn
// from their prefabs, credits, quota and ship states are kept.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Imitates the game's round state. The lever lands the ship by loading the chosen level's scene
/// beside the round's. Leaving waits three seconds, despawns tracked enemies, destroys loose items
/// outside the ship and unloads that scene. Enemies are made from their prefab, put inside or
/// outside by whichever AI node set is nearer, network-spawned and kept in SpawnedEnemies. The day
/// clock runs only while the ship is landed. Many members here are empty or only set a field, so
/// they say nothing about how the game behaves.
/// </summary>
public enum LevelWeatherType { None = -1, Eclipsed }

public class SelectableLevel : ScriptableObject
{
    public int levelID;
    public string PlanetName;
    public string sceneName;
    public string LevelDescription;
    public string riskLevel;
    public LevelWeatherType currentWeather = LevelWeatherType.None;
    public bool overrideWeather;
    public bool spawnEnemiesAndScrap;
    public float factorySizeMultiplier = 1f;
    public IntWithRarity[] dungeonFlowTypes;
    public List<SpawnableEnemyWithRarity> Enemies = new List<SpawnableEnemyWithRarity>();
    public List<SpawnableEnemyWithRarity> OutsideEnemies = new List<SpawnableEnemyWithRarity>();
    public List<SpawnableEnemyWithRarity> DaytimeEnemies = new List<SpawnableEnemyWithRarity>();
    public AnimationCurve enemySpawnChanceThroughoutDay;
    public AnimationCurve outsideEnemySpawnChanceThroughDay;
    public AnimationCurve daytimeEnemySpawnChanceThroughDay;
    public int maxEnemyPowerCount;
    public int maxOutsideEnemyPowerCount;
    public int maxDaytimeEnemyPowerCount;
    public List<SpawnableItemWithRarity> spawnableScrap = new List<SpawnableItemWithRarity>();
    public int minScrap;
    public int maxScrap;
    public SpawnableMapObject[] spawnableMapObjects;
    public IndoorMapHazard[] indoorMapHazards;
}

public class IntWithRarity
{
    public int id;
    public int rarity;
    public IntWithRarity(int id, int rarity) { this.id = id; this.rarity = rarity; }
}

public class SpawnableEnemyWithRarity
{
    public EnemyType enemyType;
    public int rarity;
    public SpawnableEnemyWithRarity(EnemyType enemyType, int rarity) { this.enemyType = enemyType; this.rarity = rarity; }
}

public class SpawnableItemWithRarity
{
    public Item spawnableItem;
    public int rarity;
    public SpawnableItemWithRarity(Item spawnableItem, int rarity) { this.spawnableItem = spawnableItem; this.rarity = rarity; }
}

public class SpawnableMapObject
{
    public GameObject prefabToSpawn;
}

public class IndoorMapHazardType : ScriptableObject
{
    public GameObject prefabToSpawn;
}

public class IndoorMapHazard
{
    public IndoorMapHazardType hazardType;
}

public class IndoorMapType
{
    public DunGen.Graph.DungeonFlow dungeonFlow;
}

public class UnlockableItem
{
    public string unlockableName;
    public bool alreadyUnlocked;
    public bool hasBeenUnlockedByPlayer;
    public bool inStorage;
    public Material suitMaterial;
}

public class UnlockablesList
{
    public List<UnlockableItem> unlockables = new List<UnlockableItem>();
}

public class UnlockableSuit : NetworkBehaviour
{
    public int suitID;

    /// <summary>
    /// Only the player's suit id changes here and playAudio is ignored, unlike the game, which also
    /// puts the suit's material on the player.
    /// </summary>
    public static void SwitchSuitForPlayer(PlayerControllerB player, int suitID, bool playAudio = true) { player.currentSuitID = suitID; }
}

public class FootstepSurface : MonoBehaviour
{
    public string surfaceTag;
    public AudioClip[] clips;
    public AudioClip hitSurfaceSFX;
}

public class ShipLights : NetworkBehaviour
{
    public bool areLightsOn = true;
    public Animator shipLightsAnimator;

    public void SetShipLightsBoolean(bool setLightsOn) { areLightsOn = setLightsOn; }
    public void SetShipLightsOnLocalClientOnly(bool setLightsOn) { areLightsOn = setLightsOn; }
}

public class HangarShipDoor : NetworkBehaviour
{
    public float doorPowerDuration;
    public Animator shipDoorsAnimator;
}

public class InteractTrigger : NetworkBehaviour
{
    public bool interactable = true;
    public bool isLadder;
    public bool usingLadder;
    public float animationWaitTime;
    public Transform topOfLadderPosition;
    public Transform bottomOfLadderPosition;
    public Transform ladderHorizontalPosition;

    public void Interact(Transform playerTransform) { if (isLadder) usingLadder = true; }
    public void CancelLadderAnimation() { usingLadder = false; }
}

public class StartMatchLever : NetworkBehaviour
{
    public bool leverHasBeenPulled;
    public InteractTrigger triggerScript;

    /// <summary>Pulls the lever and lands the ship on the level chosen.</summary>
    public void StartGame()
    {
        leverHasBeenPulled = true;
        SetStartingShipEffects();
        StartOfRound.Instance.StartGame();
    }

    /// <summary>The player pulls (or pushes back) the lever.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LeverAnimation() { leverHasBeenPulled = !leverHasBeenPulled; }

    /// <summary>The lever has moved: pulled, the ship lands; pushed back, it leaves.</summary>
    public void PullLever()
    {
        if (leverHasBeenPulled) StartGame();
        else StartOfRound.Instance.EndGameServerRpc((int)GameNetworkManager.Instance.localPlayerController.playerClientId);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetStartingShipEffects() { }
}

public class EntranceTeleport : NetworkBehaviour
{
    public int entranceId;
    public bool isEntranceToBuilding;
    public Transform entrancePoint;

    /// <summary>Moves the local player to the other side of this entrance (same id, other side).</summary>
    public void TeleportPlayer()
    {
        PlayerControllerB player = GameNetworkManager.Instance.localPlayerController;
        foreach (EntranceTeleport exit in FindObjectsOfType<EntranceTeleport>())
        {
            if (exit.entranceId != entranceId || exit.isEntranceToBuilding == isEntranceToBuilding) continue;
            player.TeleportPlayer(exit.entrancePoint.position);
            player.isInsideFactory = isEntranceToBuilding;
            return;
        }
    }
}

public class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance;

    public PlayerControllerB[] allPlayerScripts;
    public int connectedPlayersAmount;
    public bool allowLocalPlayerDeath = true;
    public SelectableLevel[] levels;
    public SelectableLevel currentLevel;
    public int randomMapSeed;
    public bool inShipPhase = true;
    public bool shipHasLanded;
    public bool shipIsLeaving;
    public bool travellingToNewLevel;
    public bool hangarDoorsClosed;
    public bool isChallengeFile;
    public float fearLevel;
    public AllItemsList allItemsList = new AllItemsList();
    public UnlockablesList unlockablesList = new UnlockablesList();
    public FootstepSurface[] footstepSurfaces;
    public int collidersAndRoomMask;
    public int collidersAndRoomMaskAndDefault;
    public Transform elevatorTransform;
    public Transform middleOfShipNode;
    public Transform shipDoorNode;
    public Transform outsideShipSpawnPosition;
    public Transform propsContainer;
    public Collider shipBounds;
    public Animator shipAnimator;
    public ShipLights shipRoomLights;
    public GameObject explosionPrefab;
    public TMPro.TextMeshProUGUI screenLevelDescription;
    public AudioListener audioListener;
    public AudioSource speakerAudioSource;
    public AudioClip shipIntroSpeechSFX;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start() { }

    /// <summary>Leaves orbit for the current level: the level is loaded and the ship lands.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartGame()
    {
        inShipPhase = false;
        if (RoundManager.Instance != null) RoundManager.Instance.LoadNewLevel(randomMapSeed, currentLevel);
        shipHasLanded = true;
        OnShipLandedMiscEvents();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnShipLandedMiscEvents() { }

    /// <summary>The ship leaves the moon: it takes off, then it is back in orbit, the moon's scene and what
    /// the round spawned outside the ship gone.</summary>
    public void EndGameServerRpc(int playerClientId)
    {
        if (shipHasLanded && !shipIsLeaving) StartCoroutine(ShipLeave());
    }

    IEnumerator ShipLeave()
    {
        shipIsLeaving = true;
        yield return new WaitForSeconds(3f);   // the take-off
        RoundManager round = RoundManager.Instance;
        foreach (EnemyAI enemy in round.SpawnedEnemies.ToArray())
            if (enemy != null && enemy.NetworkObject.IsSpawned) round.DespawnEnemyOnServer(enemy.NetworkObject);
        round.SpawnedEnemies.Clear();
        foreach (GrabbableObject item in FindObjectsOfType<GrabbableObject>())
            if (!item.isInShipRoom && !item.isHeld) Destroy(item.gameObject);
        UnityEngine.EngineHost.UnloadScene(currentLevel.sceneName);
        shipHasLanded = false;
        shipIsLeaving = false;
        inShipPhase = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeLevel(int levelID) { currentLevel = levels[levelID]; }

    public void ChangeLevelServerRpc(int levelID, int newGroupCredits)
    {
        Terminal terminal = FindObjectOfType<Terminal>();
        if (terminal != null) terminal.groupCredits = newGroupCredits;
        ChangeLevel(levelID);
    }

    public void BuyShipUnlockableServerRpc(int unlockableID, int newGroupCredits)
    {
        unlockablesList.unlockables[unlockableID].hasBeenUnlockedByPlayer = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        if (terminal != null) terminal.groupCredits = newGroupCredits;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMapScreenInfoToCurrentLevel()
    {
        if (screenLevelDescription != null && currentLevel != null) screenLevelDescription.text = currentLevel.LevelDescription;
    }

    /// <summary>
    /// Empty in this stub, so no moon's currentWeather changes, unlike the game, which picks random
    /// weather for the moons here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPlanetsWeather(int connectedPlayersOnServer = 0) { }

    /// <summary>Every player is alive again with full health.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReviveDeadPlayers()
    {
        foreach (PlayerControllerB player in allPlayerScripts)
        {
            if (player.isPlayerDead) player.isPlayerControlled = true;
            player.isPlayerDead = false;
            player.health = 100;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PassTimeToNextDay(int connectedPlayersOnServer = 0) { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadShipGrabbableItems() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EndPlayersFiredSequenceClientRpc() { }
}

public class RoundManager : NetworkBehaviour
{
    public static RoundManager Instance;

    public SelectableLevel currentLevel;
    public List<EnemyAI> SpawnedEnemies = new List<EnemyAI>();
    public List<EnemyAINestSpawnObject> enemyNestSpawnObjects = new List<EnemyAINestSpawnObject>();
    public GameObject[] insideAINodes;
    public GameObject[] outsideAINodes;
    public float currentMaxInsidePower;
    public float currentMaxOutsidePower;
    public float scrapValueMultiplier = 1f;
    public int totalScrapValueInLevel;
    public bool dungeonCompletedGenerating;
    public DunGen.RuntimeDungeon dungeonGenerator;
    public IndoorMapType[] dungeonFlowTypes;
    public GameObject mapPropsContainer;
    public Transform spawnedScrapContainer;
    public List<Light> allPoweredLights = new List<Light>();

    /// <summary>Loads the level's scene beside the round's; then the level is ready.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadNewLevel(int randomSeed, SelectableLevel newLevel)
    {
        currentLevel = newLevel;
        UnityEngine.EngineHost.LoadScene(newLevel.sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        GenerateNewLevelClientRpc();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateNewLevelClientRpc() { FinishGeneratingLevel(); }

    /// <summary>The level's AI nodes are gathered by their tags.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FinishGeneratingLevel()
    {
        insideAINodes = GameObject.FindGameObjectsWithTag("AINode");
        outsideAINodes = GameObject.FindGameObjectsWithTag("OutsideAINode");
        dungeonCompletedGenerating = true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnMapObjects() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlotOutEnemiesForNextHour() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnEnemiesOutside() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnDaytimeEnemiesOutside() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnWeedEnemies() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshEnemiesList() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void waitForScrapToSpawnToSync(NetworkObjectReference[] spawnedScrap, int[] scrapValues) { }

    /// <summary>Makes the enemy from its type's prefab at the place, on the side of the AI node nearest to it,
    /// spawns it and counts it among the spawned enemies.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public NetworkObjectReference SpawnEnemyGameObject(Vector3 spawnPosition, float yRot, int enemyNumber, EnemyType enemyType = null)
    {
        if (enemyType == null || enemyType.enemyPrefab == null) return default;
        GameObject made = Instantiate(enemyType.enemyPrefab, spawnPosition, Quaternion.Euler(0f, yRot, 0f));
        float Nearest(GameObject[] nodes)
        {
            float best = float.MaxValue;
            foreach (GameObject node in nodes ?? new GameObject[0])
                if (node != null) best = Mathf.Min(best, Vector3.Distance(node.transform.position, spawnPosition));
            return best;
        }
        EnemyAI enemy = made.GetComponent<EnemyAI>();
        if (enemy != null) enemy.SetEnemyOutside(Nearest(outsideAINodes) < Nearest(insideAINodes));
        NetworkObject network = made.GetComponentInChildren<NetworkObject>();
        network.Spawn(true);
        SpawnedEnemies.Add(enemy);
        return network;
    }

    public void DespawnEnemyOnServer(NetworkObject enemyNetworkObject)
    {
        SpawnedEnemies.Remove(enemyNetworkObject.GetComponent<EnemyAI>());
        enemyNetworkObject.Despawn(true);
    }

    public void SyncNestSpawnObjectsOrderServerRpc(NetworkObjectReference[] nestObjects) { }

    public void PlayAudibleNoise(Vector3 noisePosition, float noiseRange = 10f, float noiseLoudness = 0.5f, int timesPlayedInSameSpot = 0,
        bool noiseIsInsideClosedShip = false, int noiseID = 0) { }

    /// <summary>With no navigation mesh, the position itself.</summary>
    public Vector3 GetRandomNavMeshPositionInRadius(Vector3 pos, float radius = 10f) { return pos; }

    /// <summary>With no walls to measure against, every direction is as far: facing 0.</summary>
    public float YRotationThatFacesTheFarthestFromPosition(Vector3 pos, float maxDistance = 25f, int resolution = 6) { return 0f; }

    /// <summary>The main entrance (id 0) outside or inside; its teleport point or its own position.</summary>
    public static Vector3 FindMainEntrancePosition(bool getTeleportPosition = false, bool getOutsideEntrance = false)
    {
        foreach (EntranceTeleport entrance in FindObjectsOfType<EntranceTeleport>())
        {
            if (entrance.entranceId != 0 || entrance.isEntranceToBuilding != getOutsideEntrance) continue;
            return getTeleportPosition ? entrance.entrancePoint.position : entrance.transform.position;
        }
        return Vector3.zero;
    }
}

public class TimeOfDay : NetworkBehaviour
{
    public static TimeOfDay Instance;

    public int profitQuota;
    public int quotaFulfilled;
    public int timesFulfilledQuota;
    public int daysUntilDeadline;
    public float timeUntilDeadline;
    public float totalTime;
    public float numberOfHours;
    public float currentDayTime;
    public float normalizedTimeOfDay;
    public float globalTime;
    public bool insideLighting;
    public Animator sunAnimator;
    public Light sunDirect;
    public Light sunIndirect;
    public AudioSource TimeOfDayMusic;

    /// <summary>The quota just met is counted and what was sold beyond it carries over.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetNewProfitQuota()
    {
        // Only the count and the carry-over change here; profitQuota and the deadline are left as
        // they were, unlike the game, which raises the quota at this point.
        timesFulfilledQuota++;
        quotaFulfilled = quotaFulfilled > profitQuota ? quotaFulfilled - profitQuota : 0;
    }

    public void UpdateProfitQuotaCurrentTime() { }

    /// <summary>While the ship is landed the day runs: normalizedTimeOfDay from 0 to 1 over totalTime seconds.</summary>
    private void Update()
    {
        if (StartOfRound.Instance == null || !StartOfRound.Instance.shipHasLanded || totalTime <= 0f) return;
        normalizedTimeOfDay = Mathf.Min(1f, normalizedTimeOfDay + Time.deltaTime / totalTime);
        currentDayTime = normalizedTimeOfDay * totalTime;
        globalTime += Time.deltaTime;
    }
}

public class SoundManager : NetworkBehaviour
{
    public AudioSource musicSource;
    public bool playingOutsideMusic;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetOutsideMusicValues() { }
}

public class HostSettings
{
    public string lobbyName;
    public bool isLobbyPublic;
    public string lobbyTag;
    public HostSettings(string name, bool isPublic, string setTag = "") { lobbyName = name; isLobbyPublic = isPublic; lobbyTag = setTag; }
}

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance;

    public PlayerControllerB localPlayerController;
    public string currentSaveFileName;
    public HostSettings lobbyHostSettings;

    /// <summary>Hosts a session and loads the round's scene, as the game's Host button does.</summary>
    public void StartHost()
    {
        NetworkManager.Singleton.StartHost();
        EngineHost.LoadScene("SampleSceneRelay");
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveItemsInShip() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetSavedGameValues() { }
}

public class MenuManager : MonoBehaviour
{
    public bool isInitScene;
    public GameObject hostSettingsPanel;
    public TMPro.TextMeshProUGUI tipTextHostSettings;
    public AudioSource MenuAudio;
    public AudioClip menuMusic;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClickHostButton() { if (hostSettingsPanel != null) hostSettingsPanel.SetActive(true); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ConfirmHostButton() { }
    public void PlayConfirmSFX() { }
    public void StartAClient() { }
}

public class PreInitSceneScript : MonoBehaviour
{
    public void ChooseLaunchOption(bool online) { }
}

public class SaveFileUISlot : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetFileToThis() { }
}
