// Stand-in for the game: the player (GameNetcodeStuff.PlayerControllerB), the hittable interface and
// the player's death causes, body and menus. Health, death and teleports work; the rest keeps values.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;

public interface IHittable
{
    bool Hit(int force, Vector3 hitDirection, GameNetcodeStuff.PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1);
}

public enum CauseOfDeath { Unknown, Gravity, Blast, Strangulation, Gunshots, Mauling, Electrocution }

public class DeadBodyInfo : MonoBehaviour
{
    public bool deactivated;
    public GrabbableObject grabBodyObject;
    public bool isInShip;
}

public class QuickMenuManager : MonoBehaviour
{
    public bool isMenuOpen;
    public GameObject menuContainer;
    public GameObject mainButtonsPanel;
    public GameObject settingsPanel;

    public void OpenQuickMenu() { isMenuOpen = true; if (menuContainer != null) menuContainer.SetActive(true); }
    public void EnableUIPanel(GameObject enablePanel) { if (enablePanel != null) enablePanel.SetActive(true); }
}

public class IngamePlayerSettings : MonoBehaviour
{
    public static IngamePlayerSettings Instance;
    public Settings settings = new Settings();

    public class Settings
    {
        public int lookSensitivity;
    }
}

namespace GameNetcodeStuff
{
    public class PlayerControllerB : Unity.Netcode.NetworkBehaviour, IHittable
    {
        public ulong playerClientId;
        public string playerUsername;
        public bool isPlayerControlled;
        public bool isPlayerDead;
        public int health = 100;
        public bool criticallyInjured;
        private bool bleedingHeavily;
        public DeadBodyInfo deadBody;

        public Camera gameplayCamera;
        private float cameraUp;
        public Transform localVisor;
        public Transform thisPlayerBody;
        public Transform serverItemHolder;
        public CharacterController thisController;
        public Animator playerBodyAnimator;
        public AudioSource movementAudio;
        public SkinnedMeshRenderer thisPlayerModel;
        public SkinnedMeshRenderer thisPlayerModelArms;
        public Renderer thisPlayerModelLOD1;
        public Renderer thisPlayerModelLOD2;
        public Light helmetLight;
        public Light[] allHelmetLights;
        public TMPro.TextMeshProUGUI cursorTip;
        public UnityEngine.UI.Scrollbar terminalScrollVertical;
        public QuickMenuManager quickMenuManager;

        public Vector2 moveInputVector;
        public float movementSpeed;
        public float climbSpeed;
        public float jumpForce;
        public float sprintMeter = 1f;
        private float sprintMultiplier;
        private Vector3 walkForce;
        private bool isJumping;
        public bool isFallingFromJump;
        public bool isFallingNoJump;
        public float fallValue;
        public float fallValueUncapped;
        public Vector3 externalForceAutoFade;
        public bool isSprinting;
        public bool isCrouching;
        public bool isClimbingLadder;
        public bool jetpackControls;
        public float carryWeight;
        public float drunkness;
        public float poison;

        public bool disableLookInput;
        public bool disableMoveInput;
        public bool disableInteract;
        public bool inSpecialInteractAnimation;
        public bool playingQuickSpecialAnimation;
        private Coroutine quickSpecialAnimationCoroutine;
        public bool inTerminalMenu;
        public bool isTypingChat;

        public bool isInsideFactory;
        public bool isInHangarShipRoom;
        public bool isInElevator;
        public bool isHoldingObject;
        public GrabbableObject currentlyHeldObjectServer;
        public int currentSuitID;

        /// <summary>Connects this player object to its client; the host's part calls it for the local player.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectClientToPlayerObject()
        {
            isPlayerControlled = true;
            if (GameNetworkManager.Instance != null) GameNetworkManager.Instance.localPlayerController = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update() { }

        /// <summary>Lowers health (a negative number heals); at zero the player is killed.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DamagePlayer(int damageNumber, bool hasDamageSFX = true, bool callRPC = true, CauseOfDeath causeOfDeath = CauseOfDeath.Unknown,
            int deathAnimation = 0, bool fallDamage = false, Vector3 force = default)
        {
            // The game also plays hurt effects and, with callRPC, sends the new health to other
            // clients; here only health changes, so those flags are ignored.
            if (isPlayerDead) return;
            health = health > damageNumber ? health - damageNumber : 0;
            if (health == 0) KillPlayer(force, true, causeOfDeath, deathAnimation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DamagePlayerClientRpc(int damageNumber, int newHealthAmount) { health = newHealthAmount; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void KillPlayer(Vector3 bodyVelocity, bool spawnBody = true, CauseOfDeath causeOfDeath = CauseOfDeath.Unknown,
            int deathAnimation = 0, Vector3 positionOffset = default, bool keepItems = false)
        {
            // Only sets flags and health here; the game also drops held items, spawns a body and
            // switches to spectating, so bodyVelocity, spawnBody and keepItems have no effect.
            if (isPlayerDead) return;
            if (StartOfRound.Instance != null && !StartOfRound.Instance.allowLocalPlayerDeath) return;
            isPlayerDead = true;
            isPlayerControlled = false;
            health = 0;
        }

        public void MakeCriticallyInjured(bool enable)
        {
            criticallyInjured = enable;
            bleedingHeavily = enable;
        }

        public void TeleportPlayer(Vector3 pos, bool withRotation = false, float rot = 0f, bool allowInteractTrigger = false, bool enableController = true)
        {
            transform.position = pos;
            if (withRotation) transform.rotation = Quaternion.Euler(0f, rot, 0f);
        }

        /// <summary>
        /// Always true with no effect here; in the game a hit from another player damages this one.
        /// </summary>
        bool IHittable.Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit, bool playHitSFX, int hitID) { return true; }

        public void DisablePlayerModel(GameObject playerObject, bool enable = false, bool disableLocalArms = false) { }
        public void JumpToFearLevel(float targetFearLevel, bool onlyGoUp = true) { }
        public void IncreaseFearLevelOverTime(float amountMultiplier = 1f, float cap = 1f) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Jump_performed(InputAction.CallbackContext context) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Discard_performed(InputAction.CallbackContext context) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScrollMouse_performed(InputAction.CallbackContext context) { }
    }
}
