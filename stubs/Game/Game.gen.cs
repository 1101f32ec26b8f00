// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
public partial class AISearchRoutine
{
    public bool inProgress;
}
public partial class AllItemsList
{
    public global::System.Collections.Generic.List<global::Item> itemsList;
}
public partial class AudioReverbTrigger : global::UnityEngine.MonoBehaviour
{
}
public partial class BoomboxItem : global::GrabbableObject
{
    public global::UnityEngine.AudioClip[] musicAudios;
    public void Start() {  }
}
public partial class BreakerBox : global::Unity.Netcode.NetworkBehaviour
{
}
public partial class BuyableVehicle : global::Unity.Netcode.NetworkBehaviour
{
    public int creditsWorth;
}
public enum CauseOfDeath { Blast, Electrocution, Gravity, Gunshots, Mauling, Strangulation, Unknown }
public partial class CompatibleNoun
{
    public global::TerminalKeyword noun;
    public global::TerminalNode result;
}
public partial class CrawlerAI : global::EnemyAI
{
    public float agentSpeedWithNegative;
    public float averageVelocity;
    public void HitEnemy() {  }
    public void OnCollideWithPlayer() {  }
    public void Update() {  }
}
public partial class DeadBodyInfo : global::UnityEngine.MonoBehaviour
{
    public bool deactivated;
    public global::GrabbableObject grabBodyObject;
    public bool isInShip;
}
public partial class DoorLock : global::Unity.Netcode.NetworkBehaviour
{
}
public partial class EnemyAI : global::Unity.Netcode.NetworkBehaviour
{
    public global::UnityEngine.AI.NavMeshAgent agent;
    public global::UnityEngine.GameObject[] allAINodes;
    public global::UnityEngine.Animator creatureAnimator;
    public global::UnityEngine.AudioSource creatureSFX;
    public int currentBehaviourStateIndex;
    public global::AISearchRoutine currentSearch;
    public global::UnityEngine.Vector3 destination;
    public int enemyHP;
    public global::EnemyType enemyType;
    public global::UnityEngine.Transform eye;
    public void HitEnemy(int a0, global::GameNetcodeStuff.PlayerControllerB playerWhoHit = default, bool a2 = default) {  }
    public void HitEnemyOnLocalClient(int force, global::UnityEngine.Vector3 a1 = default, global::GameNetcodeStuff.PlayerControllerB playerWhoHit = default, bool a3 = default, int a4 = default) {  }
    public bool inFlyingMode;
    public bool inSpecialAnimation;
    public bool isEnemyDead;
    public bool isOutside;
    public void KillEnemy(bool destroy) {  }
    public void KillEnemyOnOwnerClient(bool a0 = default) {  }
    public void KillEnemyServerRpc() {  }
    public global::GameNetcodeStuff.PlayerControllerB MeetsStandardPlayerCollisionConditions(global::UnityEngine.Collider a0, bool a1, bool a2) { return default; }
    public bool moveTowardsDestination;
    public bool movingTowardsTargetPlayer;
    public void OnCollideWithPlayer(global::UnityEngine.Collider a0) {  }
    public bool PlayerIsTargetable(global::GameNetcodeStuff.PlayerControllerB a0) { return default; }
    public global::UnityEngine.Vector3 serverPosition;
    public void SetEnemyOutside(bool a0) {  }
    public void Start() {  }
    public void StartSearch() {  }
    public void StopSearch(global::AISearchRoutine a0) {  }
    public float stunNormalizedTimer;
    public void SwitchToBehaviourState(int a0) {  }
    public void SyncPositionToClients() {  }
    public global::GameNetcodeStuff.PlayerControllerB targetPlayer;
    public global::Unity.Netcode.NetworkObject thisNetworkObject;
    public void Update() {  }
    public bool ventAnimationFinished;
}
public partial class EnemyAICollisionDetect : global::UnityEngine.MonoBehaviour
{
    public void Hit() {  }
    public global::EnemyAI mainScript;
}
public partial class EnemyAINestSpawnObject : global::UnityEngine.MonoBehaviour
{
    public global::EnemyType enemyType;
}
public partial class EnemyType : global::UnityEngine.ScriptableObject
{
    public global::UnityEngine.AudioClip[] audioClips;
    public bool canBeDestroyed;
    public bool canDie;
    public string enemyName;
    public global::UnityEngine.GameObject enemyPrefab;
    public global::UnityEngine.AudioClip hitBodySFX;
    public bool isOutsideEnemy;
    public global::UnityEngine.GameObject nestSpawnPrefab;
    public global::UnityEngine.AnimationCurve probabilityCurve;
    public bool requireNestObjectsToSpawn;
}
public partial class EntranceTeleport : global::Unity.Netcode.NetworkBehaviour
{
    public int entranceId;
    public global::UnityEngine.Transform entrancePoint;
    public bool isEntranceToBuilding;
    public void TeleportPlayer() {  }
}
public partial class FlashlightItem : global::GrabbableObject
{
    public global::UnityEngine.Light flashlightBulb;
}
public partial class FootstepSurface : global::UnityEngine.MonoBehaviour
{
    public global::UnityEngine.AudioClip[] clips;
    public global::UnityEngine.AudioClip hitSurfaceSFX;
    public string surfaceTag;
}
public partial class ForestGiantAI : global::EnemyAI
{
    public void HitFromExplosion() {  }
}
public partial class GameNetworkManager : global::UnityEngine.MonoBehaviour
{
    public string currentSaveFileName;
    public static global::GameNetworkManager Instance;
    public global::HostSettings lobbyHostSettings;
    public global::GameNetcodeStuff.PlayerControllerB localPlayerController;
    public void ResetSavedGameValues() {  }
    public void SaveItemsInShip() {  }
    public void StartHost() {  }
}
public partial class GrabbableObject : global::Unity.Netcode.NetworkBehaviour
{
    public void EquipItem() {  }
    public float fallTime;
    public void FallToGround() {  }
    public bool grabbable;
    public bool hasHitGround;
    public bool isHeld;
    public bool isHeldByEnemy;
    public bool isInElevator;
    public bool isInFactory;
    public bool isInShipRoom;
    public bool isPocketed;
    public global::Item itemProperties;
    public global::GameNetcodeStuff.PlayerControllerB playerHeldBy;
    public bool reachedFloorTarget;
    public int scrapValue;
    public void SetScrapValue(int a0) {  }
    public void Start() {  }
    public global::UnityEngine.Vector3 startFallingPosition;
    public global::UnityEngine.Vector3 targetFloorPosition;
}
public partial class HUDElement
{
    public global::UnityEngine.CanvasGroup canvasGroup;
    public float targetAlpha;
}
public partial class HUDManager : global::Unity.Netcode.NetworkBehaviour
{
    public void AddChatMessage(string chatMessage = default, string nameOfUserWhoTyped = default) {  }
    public void AddNewScrapFoundToDisplay() {  }
    public void AddTextToChatOnServer(string a0, int a1) {  }
    public global::UnityEngine.AudioLowPassFilter audioListenerLowPass;
    public void ChangeControlTipMultiple(bool holdingItem = default) {  }
    public global::HUDElement Chat;
    public global::TMPro.TMP_InputField chatTextField;
    public global::HUDElement Clock;
    public global::TMPro.TextMeshProUGUI clockNumber;
    public global::UnityEngine.UI.RawImage compassImage;
    public global::TMPro.TextMeshProUGUI[] controlTipLines;
    public void DisplayNewScrapFound() {  }
    public void DisplayTip(object a0, object a1) {  }
    public void DisplayTip(object a0, string a1) {  }
    public void DisplayTip(string a0, string a1) {  }
    public void DisplayTip(string a0, string a1, bool a2) {  }
    public void DisplayTip(string a0, string a1, bool a2, bool a3) {  }
    public void DisplayTip(object a0, string a1, bool a2, bool a3, string a4) {  }
    public void DisplayTip(string a0, string a1, bool a2, bool a3, string a4) {  }
    public float flashFilter;
    public void HideHUD(bool a0) {  }
    public global::UnityEngine.Rendering.Volume insanityScreenFilter;
    public static global::HUDManager Instance;
    public global::HUDElement Inventory;
    public global::UnityEngine.UI.Image[] itemSlotIconFrames;
    public global::System.Collections.Generic.List<global::GrabbableObject> itemsToBeDisplayed;
    public global::HUDElement PlayerInfo;
    public global::UnityEngine.Animator playerScreenShakeAnimator;
    public void RadiationWarningHUD() {  }
    public global::ScrapItemHUDDisplay[] ScrapItemBoxes;
    public void ShakeCamera(global::ScreenShakeType a0) {  }
    public global::TMPro.TextMeshProUGUI tipsPanelBody;
    public global::TMPro.TextMeshProUGUI tipsPanelHeader;
    public global::UnityEngine.AudioSource UIAudio;
    public void UnderwaterScreenFilters() {  }
    public void UpdateHealthUI(int a0, bool a1) {  }
    public global::TMPro.TextMeshProUGUI weightCounter;
}
public partial class HangarShipDoor : global::Unity.Netcode.NetworkBehaviour
{
    public float doorPowerDuration;
    public global::UnityEngine.Animator shipDoorsAnimator;
}
public partial class HauntedMaskItem : global::GrabbableObject
{
    public bool maskIsHaunted;
    public bool maskOn;
    public void Update() {  }
}
public partial class HoarderBugAI : global::EnemyAI
{
}
public partial class HostSettings
{
}
public partial interface IHittable
{
    bool Hit(int force, global::UnityEngine.Vector3 hitDirection, global::GameNetcodeStuff.PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1);
}
public partial class IndoorMapHazard
{
    public global::IndoorMapHazardType hazardType;
}
public partial class IndoorMapHazardType : global::UnityEngine.ScriptableObject
{
    public global::UnityEngine.GameObject prefabToSpawn;
}
public partial class IndoorMapType
{
    public global::DunGen.Graph.DungeonFlow dungeonFlow;
}
public partial class IngamePlayerSettings : global::UnityEngine.MonoBehaviour
{
    public static global::IngamePlayerSettings Instance;
    public global::IngamePlayerSettings.Settings settings;
    public partial class Settings
    {
        public int lookSensitivity;
    }
}
public partial class IntWithRarity
{
}
public partial class InteractTrigger : global::Unity.Netcode.NetworkBehaviour
{
    public float animationWaitTime;
    public global::UnityEngine.Transform bottomOfLadderPosition;
    public void CancelLadderAnimation() {  }
    public void Interact() {  }
    public bool interactable;
    public bool isLadder;
    public global::UnityEngine.Transform ladderHorizontalPosition;
    public global::UnityEngine.Transform topOfLadderPosition;
    public bool usingLadder;
}
public partial class Item : global::UnityEngine.ScriptableObject
{
    public int creditsWorth;
    public string grabAnim;
    public bool isScrap;
    public string itemName;
    public int maxValue;
    public int minValue;
    public global::UnityEngine.GameObject spawnPrefab;
    public bool twoHanded;
    public bool twoHandedAnimation;
    public float verticalOffset;
}
public partial class ItemDropship : global::Unity.Netcode.NetworkBehaviour
{
    public void Update() {  }
}
public partial class JesterAI : global::EnemyAI
{
    public float noPlayersToChaseTimer;
    public void Update() {  }
}
public partial class KillLocalPlayer : global::UnityEngine.MonoBehaviour
{
}
public partial class Landmine : global::Unity.Netcode.NetworkBehaviour
{
    public void ExplodeMineServerRpc() {  }
    public bool hasExploded;
    public bool mineActivated;
    public global::UnityEngine.AudioSource mineAudio;
    public global::UnityEngine.AudioClip mineTrigger;
    public static void SpawnExplosion(global::UnityEngine.Vector3 a0, bool a1, float a2, float a3, int a4 = default, float a5 = default, object a6 = default, bool a7 = default) {  }
    public void ToggleMineServerRpc(bool a0) {  }
}
public enum LevelWeatherType { Eclipsed, None }
public partial class LungProp : global::GrabbableObject
{
    public bool isLungDocked;
    public void Start() {  }
}
public partial class MaskedPlayerEnemy : global::EnemyAI
{
    public int currentFootstepSurfaceIndex;
    public void DoAIInterval() {  }
    public global::UnityEngine.Transform headTiltTarget;
    public void HitEnemy(bool playHitSFX = default, global::GameNetcodeStuff.PlayerControllerB playerWhoHit = default) {  }
    public void LookAndRunRandomly() {  }
    public void LookAtFocusedPosition() {  }
    public global::UnityEngine.MeshRenderer[] maskEyesGlow;
    public global::UnityEngine.Light maskEyesGlowLight;
    public global::UnityEngine.GameObject[] maskTypes;
    public void OnCollideWithPlayer(global::UnityEngine.Collider other = default) {  }
    public void PlayFootstepSound() {  }
    public int previousFootstepClip;
    public bool running;
    public bool runningRandomly;
    public object SetRunningServerRpc() { return default; }
    public float staminaTimer;
    public object TeleportMaskedEnemyAndSync() { return default; }
}
public partial class MenuManager : global::UnityEngine.MonoBehaviour
{
    public void ClickHostButton() {  }
    public void ConfirmHostButton() {  }
    public global::UnityEngine.GameObject hostSettingsPanel;
    public bool isInitScene;
    public global::UnityEngine.AudioSource MenuAudio;
    public global::UnityEngine.AudioClip menuMusic;
    public void PlayConfirmSFX() {  }
    public void Start() {  }
    public void StartAClient() {  }
    public global::TMPro.TextMeshProUGUI tipTextHostSettings;
}
public partial class MoldSpreadManager : global::Unity.Netcode.NetworkBehaviour
{
}
public partial class MouthDogAI : global::EnemyAI
{
}
public partial class OccludeAudio : global::UnityEngine.MonoBehaviour
{
}
public partial class OutOfBoundsTrigger : global::UnityEngine.MonoBehaviour
{
}
public partial class PlayAudioAnimationEvent : global::UnityEngine.MonoBehaviour
{
    public global::UnityEngine.AudioClip audioClip;
}
public partial class PreInitSceneScript : global::UnityEngine.MonoBehaviour
{
    public void ChooseLaunchOption() {  }
}
public partial class QuickMenuManager : global::UnityEngine.MonoBehaviour
{
    public void EnableUIPanel() {  }
    public bool isMenuOpen;
    public global::UnityEngine.GameObject mainButtonsPanel;
    public global::UnityEngine.GameObject menuContainer;
    public void OpenQuickMenu() {  }
    public global::UnityEngine.GameObject settingsPanel;
}
public partial class QuicksandTrigger : global::UnityEngine.MonoBehaviour
{
    public void OnExit(global::UnityEngine.Collider other = default) {  }
}
public partial class RadMechAI : global::EnemyAI
{
    public bool aimingGun;
    public void DoAIInterval() {  }
    public void FinishedCurrentSearchRoutine() {  }
    public global::UnityEngine.Transform gunPoint;
    public global::AISearchRoutine searchForPlayers;
    public void SetAimingGun() {  }
    public void SetExplosion() {  }
    public void ShootGun() {  }
    public void ShootGunClientRpc() {  }
    public void StartFlying() {  }
    public global::UnityEngine.Transform torsoContainer;
}
public partial class RoundManager : global::Unity.Netcode.NetworkBehaviour
{
    public global::System.Collections.Generic.List<global::UnityEngine.Light> allPoweredLights;
    public global::SelectableLevel currentLevel;
    public float currentMaxInsidePower;
    public float currentMaxOutsidePower;
    public void DespawnEnemyOnServer(global::Unity.Netcode.NetworkObject a0 = default) {  }
    public bool dungeonCompletedGenerating;
    public global::IndoorMapType[] dungeonFlowTypes;
    public global::DunGen.RuntimeDungeon dungeonGenerator;
    public global::System.Collections.Generic.List<global::EnemyAINestSpawnObject> enemyNestSpawnObjects;
    public static global::UnityEngine.Vector3 FindMainEntrancePosition(bool a0 = default, bool a1 = default) { return default; }
    public void FinishGeneratingLevel() {  }
    public void GenerateNewLevelClientRpc() {  }
    public global::UnityEngine.Vector3 GetRandomNavMeshPositionInRadius(global::UnityEngine.Vector3 a0, float a1) { return default; }
    public global::UnityEngine.GameObject[] insideAINodes;
    public static global::RoundManager Instance;
    public void LoadNewLevel(global::SelectableLevel newLevel = default) {  }
    public global::UnityEngine.GameObject mapPropsContainer;
    public global::UnityEngine.GameObject[] outsideAINodes;
    public void PlayAudibleNoise(global::UnityEngine.Vector3 a0, float a1, float a2 = default, int a3 = default, bool a4 = default, int a5 = default) {  }
    public void PlotOutEnemiesForNextHour() {  }
    public void RefreshEnemiesList() {  }
    public float scrapValueMultiplier;
    public void SpawnDaytimeEnemiesOutside() {  }
    public global::System.Collections.Generic.List<global::EnemyAI> SpawnedEnemies;
    public global::UnityEngine.Transform spawnedScrapContainer;
    public void SpawnEnemiesOutside() {  }
    public global::Unity.Netcode.NetworkObjectReference SpawnEnemyGameObject(global::UnityEngine.Vector3 a0, float a1, int a2, global::EnemyType a3) { return default; }
    public void SpawnMapObjects() {  }
    public void SpawnWeedEnemies() {  }
    public void SyncNestSpawnObjectsOrderServerRpc() {  }
    public int totalScrapValueInLevel;
    public void waitForScrapToSpawnToSync(int[] scrapValues = default, global::Unity.Netcode.NetworkObjectReference[] spawnedScrap = default) {  }
    public float YRotationThatFacesTheFarthestFromPosition() { return default; }
}
public partial class SandSpiderAI : global::EnemyAI
{
    public global::UnityEngine.Transform abdomen;
    public void AttemptPlaceWebTrap() {  }
    public object CalculateMeshMovement() { return default; }
    public object CalculateSpiderPathToPosition() { return default; }
    public object chaseTimer;
    public void DoAIInterval() {  }
    public global::UnityEngine.AudioClip[] footstepSFX;
    public global::UnityEngine.AudioClip hitSpiderSFX;
    public global::UnityEngine.Transform homeNode;
    public void KillEnemy() {  }
    public bool lookingForWallPosition;
    public int maxWebTrapsToPlace;
    public global::UnityEngine.Transform meshContainer;
    public bool navigateMeshTowardsPosition;
    public void OnCollideWithPlayer(global::UnityEngine.Collider other = default) {  }
    public object onWall;
    public object reachedWallPosition;
    public float spiderSpeed;
    public void SyncMeshContainerPositionToClients() {  }
    public void TriggerChaseWithPlayer(global::GameNetcodeStuff.PlayerControllerB playerScript = default) {  }
    public void Update() {  }
    public bool watchFromDistance;
    public global::System.Collections.Generic.List<global::SandSpiderWebTrap> webTraps;
}
public partial class SandSpiderWebTrap : global::Unity.Netcode.NetworkBehaviour
{
}
public partial class SaveFileUISlot : global::UnityEngine.MonoBehaviour
{
    public void SetFileToThis() {  }
}
public partial class ScanNodeProperties : global::UnityEngine.MonoBehaviour
{
    public string headerText;
    public int scrapValue;
    public string subText;
}
public partial class ScrapItemHUDDisplay
{
    public global::TMPro.TextMeshProUGUI headerText;
}
public enum ScreenShakeType { Big, Long, Small, VeryStrong }
public partial class SelectableLevel : global::UnityEngine.ScriptableObject
{
    public global::LevelWeatherType currentWeather;
    public global::System.Collections.Generic.List<global::SpawnableEnemyWithRarity> DaytimeEnemies;
    public global::UnityEngine.AnimationCurve daytimeEnemySpawnChanceThroughDay;
    public global::IntWithRarity[] dungeonFlowTypes;
    public global::System.Collections.Generic.List<global::SpawnableEnemyWithRarity> Enemies;
    public global::UnityEngine.AnimationCurve enemySpawnChanceThroughoutDay;
    public float factorySizeMultiplier;
    public global::IndoorMapHazard[] indoorMapHazards;
    public string LevelDescription;
    public int levelID;
    public int maxDaytimeEnemyPowerCount;
    public int maxEnemyPowerCount;
    public int maxOutsideEnemyPowerCount;
    public int maxScrap;
    public int minScrap;
    public global::System.Collections.Generic.List<global::SpawnableEnemyWithRarity> OutsideEnemies;
    public global::UnityEngine.AnimationCurve outsideEnemySpawnChanceThroughDay;
    public bool overrideWeather;
    public string PlanetName;
    public string sceneName;
    public global::SpawnableMapObject[] spawnableMapObjects;
    public global::System.Collections.Generic.List<global::SpawnableItemWithRarity> spawnableScrap;
    public bool spawnEnemiesAndScrap;
}
public partial class ShipLights : global::Unity.Netcode.NetworkBehaviour
{
    public bool areLightsOn;
    public void SetShipLightsBoolean(bool a0) {  }
    public void SetShipLightsOnLocalClientOnly(bool a0) {  }
    public global::UnityEngine.Animator shipLightsAnimator;
}
public partial class SoundManager : global::Unity.Netcode.NetworkBehaviour
{
    public global::UnityEngine.AudioSource musicSource;
    public bool playingOutsideMusic;
    public void SetOutsideMusicValues() {  }
}
public partial class SpawnableEnemyWithRarity
{
    public global::EnemyType enemyType;
    public int rarity;
}
public partial class SpawnableItemWithRarity
{
    public int rarity;
    public global::Item spawnableItem;
}
public partial class SpawnableMapObject
{
    public global::UnityEngine.GameObject prefabToSpawn;
}
public partial class SpikeRoofTrap : global::Unity.Netcode.NetworkBehaviour
{
}
public partial class SpringManAI : global::EnemyAI
{
    public void OnCollideWithPlayer() {  }
    public float onCooldownPhase;
    public void SetCoilheadOnCooldownClientRpc(bool a0) {  }
}
public partial class StartMatchLever : global::Unity.Netcode.NetworkBehaviour
{
    public void LeverAnimation() {  }
    public bool leverHasBeenPulled;
    public void SetStartingShipEffects() {  }
    public void StartGame() {  }
    public global::InteractTrigger triggerScript;
}
public partial class StartOfRound : global::Unity.Netcode.NetworkBehaviour
{
    public global::AllItemsList allItemsList;
    public bool allowLocalPlayerDeath;
    public global::GameNetcodeStuff.PlayerControllerB[] allPlayerScripts;
    public global::UnityEngine.AudioListener audioListener;
    public void Awake() {  }
    public void BuyShipUnlockableServerRpc(int a0, int a1) {  }
    public void ChangeLevel(ref int levelID) {  }
    public void ChangeLevelServerRpc(object a0, int a1) {  }
    public void ChangeLevelServerRpc(int a0, int a1) {  }
    public int collidersAndRoomMask;
    public int collidersAndRoomMaskAndDefault;
    public int connectedPlayersAmount;
    public global::SelectableLevel currentLevel;
    public global::UnityEngine.Transform elevatorTransform;
    public void EndGameServerRpc(int a0) {  }
    public void EndPlayersFiredSequenceClientRpc() {  }
    public global::UnityEngine.GameObject explosionPrefab;
    public float fearLevel;
    public global::FootstepSurface[] footstepSurfaces;
    public bool hangarDoorsClosed;
    public bool inShipPhase;
    public static global::StartOfRound Instance;
    public bool isChallengeFile;
    public global::SelectableLevel[] levels;
    public void LoadShipGrabbableItems() {  }
    public global::UnityEngine.Transform middleOfShipNode;
    public void OnShipLandedMiscEvents() {  }
    public global::UnityEngine.Transform outsideShipSpawnPosition;
    public void PassTimeToNextDay() {  }
    public global::UnityEngine.Transform propsContainer;
    public int randomMapSeed;
    public void ReviveDeadPlayers() {  }
    public global::TMPro.TextMeshProUGUI screenLevelDescription;
    public void SetMapScreenInfoToCurrentLevel() {  }
    public void SetPlanetsWeather(int a0) {  }
    public global::UnityEngine.Animator shipAnimator;
    public global::UnityEngine.Collider shipBounds;
    public global::UnityEngine.Transform shipDoorNode;
    public bool shipHasLanded;
    public global::UnityEngine.AudioClip shipIntroSpeechSFX;
    public bool shipIsLeaving;
    public global::ShipLights shipRoomLights;
    public global::UnityEngine.AudioSource speakerAudioSource;
    public void Start() {  }
    public void StartGame() {  }
    public global::UnlockablesList unlockablesList;
}
public partial class Terminal : global::Unity.Netcode.NetworkBehaviour
{
    public void BeginUsingTerminal() {  }
    public global::Item[] buyableItemsList;
    public global::BuyableVehicle[] buyableVehicles;
    public global::TerminalNode currentNode;
    public string currentText;
    public int groupCredits;
    public void LoadNewNode(global::TerminalNode node) {  }
    public void LoadNewNodeIfAffordable(global::TerminalNode node = default) {  }
    public int numberOfItemsInDropship;
    public void OnSubmit() {  }
    public global::System.Collections.Generic.List<int> orderedItemsFromTerminal;
    public void ParsePlayerSentence() {  }
    public void PlayTerminalAudioServerRpc(int a0) {  }
    public void QuitTerminal(bool a0 = default) {  }
    public global::TMPro.TMP_InputField screenText;
    public void Start() {  }
    public void SyncGroupCreditsClientRpc() {  }
    public void SyncGroupCreditsServerRpc(int a0, int a1) {  }
    public bool terminalInUse;
    public global::UnityEngine.Light terminalLight;
    public global::TerminalNodesList terminalNodes;
    public global::UnityEngine.Canvas terminalUIScreen;
    public int textAdded;
    public object TextPostProcess(global::TerminalNode node = default) { return default; }
}
public partial class TerminalAccessibleObject : global::Unity.Netcode.NetworkBehaviour
{
    public bool isBigDoor;
    public bool isDoorOpen;
    public void SetDoorOpenServerRpc() {  }
}
public partial class TerminalKeyword : global::UnityEngine.ScriptableObject
{
    public global::CompatibleNoun[] compatibleNouns;
    public global::TerminalNode specialKeywordResult;
    public string word;
}
public partial class TerminalNode : global::UnityEngine.ScriptableObject
{
    public int buyRerouteToMoon;
    public bool clearPreviousText;
    public int displayPlanetInfo;
    public string displayText;
    public int itemCost;
    public int maxCharactersToType;
    public global::CompatibleNoun[] terminalOptions;
}
public partial class TerminalNodesList
{
    public global::TerminalKeyword[] allKeywords;
}
public partial class TimeOfDay : global::Unity.Netcode.NetworkBehaviour
{
    public float currentDayTime;
    public int daysUntilDeadline;
    public float globalTime;
    public bool insideLighting;
    public static global::TimeOfDay Instance;
    public float normalizedTimeOfDay;
    public float numberOfHours;
    public int profitQuota;
    public int quotaFulfilled;
    public void SetNewProfitQuota() {  }
    public global::UnityEngine.Animator sunAnimator;
    public global::UnityEngine.Light sunDirect;
    public global::UnityEngine.Light sunIndirect;
    public global::UnityEngine.AudioSource TimeOfDayMusic;
    public int timesFulfilledQuota;
    public float timeUntilDeadline;
    public float totalTime;
    public void UpdateProfitQuotaCurrentTime() {  }
}
public partial class Turret : global::Unity.Netcode.NetworkBehaviour
{
    public global::UnityEngine.Transform aimPoint;
    public global::UnityEngine.ParticleSystem bulletParticles;
    public void EnterBerserkModeServerRpc() {  }
    public global::UnityEngine.AudioSource farAudio;
    public global::UnityEngine.AudioClip firingFarSFX;
    public global::UnityEngine.AudioClip firingSFX;
    public global::UnityEngine.AudioSource mainAudio;
    public object SwitchTurretMode() { return default; }
    public void ToggleTurretServerRpc(bool a0) {  }
    public bool turretActive;
    public object turretMode;
    public global::UnityEngine.Transform turretRod;
}
public partial class UnlockableItem
{
    public bool alreadyUnlocked;
    public bool hasBeenUnlockedByPlayer;
    public bool inStorage;
    public global::UnityEngine.Material suitMaterial;
    public string unlockableName;
}
public partial class UnlockableSuit : global::Unity.Netcode.NetworkBehaviour
{
    public int suitID;
    public static void SwitchSuitForPlayer(global::GameNetcodeStuff.PlayerControllerB a0, int a1, bool a2) {  }
}
public partial class UnlockablesList
{
    public global::System.Collections.Generic.List<global::UnlockableItem> unlockables;
}
public partial class animatedSun : global::UnityEngine.MonoBehaviour
{
}
namespace GameNetcodeStuff
{
    public partial class PlayerControllerB : global::Unity.Netcode.NetworkBehaviour, global::IHittable
    {
        public global::UnityEngine.Light[] allHelmetLights;
        public object bleedingHeavily;
        public object cameraUp;
        public float carryWeight;
        public float climbSpeed;
        public void ConnectClientToPlayerObject() {  }
        public bool criticallyInjured;
        public global::GrabbableObject currentlyHeldObjectServer;
        public int currentSuitID;
        public global::TMPro.TextMeshProUGUI cursorTip;
        public void DamagePlayer(int a0, bool a1, ref int damageNumber) {  }
        public void DamagePlayer(int a0, bool a1, bool a2, ref int damageNumber) {  }
        public void DamagePlayer(int a0, bool a1, bool a2, global::CauseOfDeath a3, ref int damageNumber) {  }
        public void DamagePlayer(int a0, bool a1, bool a2, global::CauseOfDeath a3, int a4, bool a5, object a6, ref int damageNumber) {  }
        public void DamagePlayer(int a0, bool a1, bool a2, global::CauseOfDeath a3, int a4, bool a5, global::UnityEngine.Vector3 a6, ref int damageNumber) {  }
        public void DamagePlayerClientRpc() {  }
        public global::DeadBodyInfo deadBody;
        public bool disableInteract;
        public bool disableLookInput;
        public bool disableMoveInput;
        public void DisablePlayerModel(global::UnityEngine.GameObject a0, bool a1, bool a2) {  }
        public void Discard_performed() {  }
        public float drunkness;
        public global::UnityEngine.Vector3 externalForceAutoFade;
        public float fallValue;
        public float fallValueUncapped;
        public global::UnityEngine.Camera gameplayCamera;
        public int health;
        public global::UnityEngine.Light helmetLight;
        bool global::IHittable.Hit(int force, global::UnityEngine.Vector3 hitDirection, global::GameNetcodeStuff.PlayerControllerB playerWhoHit, bool playHitSFX, int hitID) { return false; }
        public void IncreaseFearLevelOverTime() {  }
        public bool inSpecialInteractAnimation;
        public bool inTerminalMenu;
        public bool isClimbingLadder;
        public bool isCrouching;
        public bool isFallingFromJump;
        public bool isFallingNoJump;
        public bool isHoldingObject;
        public bool isInElevator;
        public bool isInHangarShipRoom;
        public bool isInsideFactory;
        public bool isJumping;
        public bool isPlayerControlled;
        public bool isPlayerDead;
        public bool isSprinting;
        public bool isTypingChat;
        public bool jetpackControls;
        public void Jump_performed() {  }
        public float jumpForce;
        public void JumpToFearLevel() {  }
        public void KillPlayer(global::UnityEngine.Vector3 a0) {  }
        public void KillPlayer(global::UnityEngine.Vector3 a0, bool a1, global::CauseOfDeath a2) {  }
        public void KillPlayer(global::UnityEngine.Vector3 a0, bool a1, global::CauseOfDeath a2, int a3) {  }
        public void KillPlayer(global::UnityEngine.Vector3 a0, bool a1, global::CauseOfDeath a2, int a3, object a4) {  }
        public void KillPlayer(global::UnityEngine.Vector3 a0, bool a1, global::CauseOfDeath a2, int a3, global::UnityEngine.Vector3 a4, bool a5) {  }
        public global::UnityEngine.Transform localVisor;
        public void MakeCriticallyInjured(bool a0) {  }
        public global::UnityEngine.Vector2 moveInputVector;
        public global::UnityEngine.AudioSource movementAudio;
        public float movementSpeed;
        public global::UnityEngine.Animator playerBodyAnimator;
        public ulong playerClientId;
        public string playerUsername;
        public bool playingQuickSpecialAnimation;
        public float poison;
        public global::QuickMenuManager quickMenuManager;
        public object quickSpecialAnimationCoroutine;
        public void ScrollMouse_performed(global::UnityEngine.InputSystem.InputAction.CallbackContext context = default) {  }
        public global::UnityEngine.Transform serverItemHolder;
        public float sprintMeter;
        public float sprintMultiplier;
        public void TeleportPlayer() {  }
        public void TeleportPlayer(global::UnityEngine.Vector3 a0) {  }
        public void TeleportPlayer(global::UnityEngine.Vector3 a0, bool a1) {  }
        public void TeleportPlayer(object a0, bool a1, float a2, bool a3, bool a4) {  }
        public void TeleportPlayer(global::UnityEngine.Vector3 a0, bool a1, int a2, bool a3, bool a4) {  }
        public void TeleportPlayer(global::UnityEngine.Vector3 a0, bool a1, float a2, bool a3, bool a4) {  }
        public void TeleportPlayer(object a0, bool withRotation, int a2, bool a3, bool a4) {  }
        public global::UnityEngine.UI.Scrollbar terminalScrollVertical;
        public global::UnityEngine.CharacterController thisController;
        public global::UnityEngine.Transform thisPlayerBody;
        public global::UnityEngine.SkinnedMeshRenderer thisPlayerModel;
        public global::UnityEngine.SkinnedMeshRenderer thisPlayerModelArms;
        public global::UnityEngine.Renderer thisPlayerModelLOD1;
        public global::UnityEngine.Renderer thisPlayerModelLOD2;
        public void Update() {  }
        public global::UnityEngine.Vector3 walkForce;
    }
}
