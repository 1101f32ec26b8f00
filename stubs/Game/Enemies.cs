// Stand-in for the game: enemies (EnemyAI and the kinds the plug-in patches or names), their types and
// hit boxes. Hits lower enemyHP and kill at zero; searches, states and places are kept; the AI itself is inert.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;

public class EnemyType : ScriptableObject
{
    public string enemyName;
    public GameObject enemyPrefab;
    public bool isOutsideEnemy;
    public bool canDie = true;
    public bool canBeDestroyed;
    public bool requireNestObjectsToSpawn;
    public GameObject nestSpawnPrefab;
    public AnimationCurve probabilityCurve;
    public AudioClip hitBodySFX;
    public AudioClip[] audioClips;
}

public class AISearchRoutine
{
    public bool inProgress;
}

public class EnemyAINestSpawnObject : MonoBehaviour
{
    public EnemyType enemyType;
}

/// <summary>An enemy's hit box: a hit on it is a hit on the enemy.</summary>
public class EnemyAICollisionDetect : MonoBehaviour, IHittable
{
    public EnemyAI mainScript;

    public bool Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
    {
        if (mainScript == null) return false;
        mainScript.HitEnemyOnLocalClient(force, hitDirection, playerWhoHit, playHitSFX, hitID);
        return true;
    }
}

public class EnemyAI : Unity.Netcode.NetworkBehaviour
{
    public EnemyType enemyType;
    public int enemyHP;
    public bool isEnemyDead;
    public bool isOutside;
    public NavMeshAgent agent;
    public Animator creatureAnimator;
    public AudioSource creatureSFX;
    public AudioSource creatureVoice;
    public Transform eye;
    public Unity.Netcode.NetworkObject thisNetworkObject;
    public GameObject[] allAINodes;
    public int currentBehaviourStateIndex;
    public AISearchRoutine currentSearch;
    public PlayerControllerB targetPlayer;
    public Vector3 destination;
    public bool moveTowardsDestination;
    public bool movingTowardsTargetPlayer;
    public Vector3 serverPosition;
    public bool inSpecialAnimation;
    public float stunNormalizedTimer = -1f;
    public bool ventAnimationFinished;
    private bool inFlyingMode;

    /// <summary>
    /// Start, Update and DoAIInterval are empty here, while in the game they run the enemy's
    /// movement and behaviour, so stub enemies stand still.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Start() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Update() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void DoAIInterval() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void OnCollideWithPlayer(Collider other) { }

    /// <summary>Lowers enemyHP by the force; at zero the enemy is killed.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void HitEnemy(int force = 1, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
    {
        // Unlike the game, whose base HitEnemy only plays hit sounds and leaves each enemy kind to
        // lower its own HP, this base lowers enemyHP itself, so any kind that calls it loses HP
        // here.
        if (isEnemyDead) return;
        enemyHP -= force;
        if (enemyHP <= 0 && (enemyType == null || enemyType.canDie)) KillEnemyOnOwnerClient();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HitEnemyOnLocalClient(int force = 1, Vector3 hitDirection = default, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
    {
        HitEnemy(force, playerWhoHit, playHitSFX, hitID);
    }

    /// <summary>
    /// Only marks the enemy dead here; the game's KillEnemy also stops its AI and movement and can
    /// destroy it, so destroy is ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void KillEnemy(bool destroy = false) { isEnemyDead = true; }

    public void KillEnemyOnOwnerClient(bool overrideDestroy = false) { if (!isEnemyDead) KillEnemy(overrideDestroy); }

    /// <summary>
    /// Calls straight through here; in the game this is a server RPC that runs on the server.
    /// </summary>
    public void KillEnemyServerRpc(bool destroy) { KillEnemyOnOwnerClient(destroy); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartSearch(Vector3 startOfSearch, AISearchRoutine newSearch = null)
    {
        // Only flags the search as running; the game starts a routine that walks the enemy between
        // AI nodes, so nothing moves here.
        currentSearch = newSearch ?? new AISearchRoutine();
        currentSearch.inProgress = true;
    }

    public void StopSearch(AISearchRoutine search, bool clear = true) { if (search != null) search.inProgress = false; }

    public void SwitchToBehaviourState(int stateIndex) { currentBehaviourStateIndex = stateIndex; }

    public void SetEnemyOutside(bool outside = false)
    {
        isOutside = outside;
        if (RoundManager.Instance != null) allAINodes = outside ? RoundManager.Instance.outsideAINodes : RoundManager.Instance.insideAINodes;
    }

    public void SyncPositionToClients() { serverPosition = transform.position; }

    /// <summary>A living, controlled player on the same side of the building's walls (unless overridden).</summary>
    public bool PlayerIsTargetable(PlayerControllerB playerScript, bool cannotBeInShip = false, bool overrideInsideFactoryCheck = false, bool overrideDeadCheck = false)
    {
        if (playerScript == null || !playerScript.isPlayerControlled || playerScript.isPlayerDead) return false;
        if (cannotBeInShip && playerScript.isInHangarShipRoom) return false;
        return overrideInsideFactoryCheck || playerScript.isInsideFactory != isOutside;
    }

    /// <summary>The local player behind the collider, when this living enemy may touch them.</summary>
    public PlayerControllerB MeetsStandardPlayerCollisionConditions(Collider other, bool inKillAnimation = false, bool overrideIsInsideFactoryCheck = false)
    {
        // The game also returns null while the enemy is stunned or before its vent animation has
        // finished; this stub ignores stunNormalizedTimer and ventAnimationFinished.
        if (isEnemyDead || inKillAnimation || other == null) return null;
        PlayerControllerB player = other.GetComponent<PlayerControllerB>();
        if (player == null || GameNetworkManager.Instance == null || player != GameNetworkManager.Instance.localPlayerController) return null;
        return PlayerIsTargetable(player, false, overrideIsInsideFactoryCheck) ? player : null;
    }
}

public class CrawlerAI : EnemyAI
{
    private float agentSpeedWithNegative;
    private float averageVelocity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update() { base.Update(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnCollideWithPlayer(Collider other) { base.OnCollideWithPlayer(other); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HitEnemy(int force = 1, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
    {
        base.HitEnemy(force, playerWhoHit, playHitSFX, hitID);
    }
}

public class JesterAI : EnemyAI
{
    private float noPlayersToChaseTimer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update() { base.Update(); }
}

public class MaskedPlayerEnemy : EnemyAI
{
    public Transform headTiltTarget;
    public GameObject[] maskTypes;
    public MeshRenderer[] maskEyesGlow;
    public Light maskEyesGlowLight;
    private bool running;
    private bool runningRandomly;
    private float staminaTimer;
    private int currentFootstepSurfaceIndex;
    private int previousFootstepClip;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DoAIInterval() { base.DoAIInterval(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnCollideWithPlayer(Collider other) { base.OnCollideWithPlayer(other); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HitEnemy(int force = 1, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
    {
        base.HitEnemy(force, playerWhoHit, playHitSFX, hitID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LookAndRunRandomly() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LookAtFocusedPosition() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayFootstepSound() { }

    private void SetRunningServerRpc(bool setRunning) { running = setRunning; }

    private void TeleportMaskedEnemyAndSync(Vector3 pos, bool setOutside)
    {
        transform.position = pos;
        SetEnemyOutside(setOutside);
    }
}

public class SandSpiderAI : EnemyAI
{
    public Transform meshContainer;
    public Transform abdomen;
    public Transform homeNode;
    public float spiderSpeed;
    public bool navigateMeshTowardsPosition;
    public bool lookingForWallPosition;
    public int maxWebTrapsToPlace;
    public List<SandSpiderWebTrap> webTraps = new List<SandSpiderWebTrap>();
    public AudioClip[] footstepSFX;
    public AudioClip hitSpiderSFX;
    private bool onWall;
    private bool reachedWallPosition;
    private bool watchFromDistance;
    private float chaseTimer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update() { base.Update(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DoAIInterval() { base.DoAIInterval(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnCollideWithPlayer(Collider other) { base.OnCollideWithPlayer(other); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void KillEnemy(bool destroy = false) { base.KillEnemy(destroy); }

    /// <summary>
    /// Always false here, as no web is placed; in the game it places a trap and reports whether it
    /// did.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AttemptPlaceWebTrap() { return false; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TriggerChaseWithPlayer(PlayerControllerB playerScript) { targetPlayer = playerScript; }

    public void SyncMeshContainerPositionToClients() { }
    private void CalculateMeshMovement() { }
    private void CalculateSpiderPathToPosition() { }
}

public class SandSpiderWebTrap : Unity.Netcode.NetworkBehaviour { }

public class SpringManAI : EnemyAI
{
    public float onCooldownPhase;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnCollideWithPlayer(Collider other) { base.OnCollideWithPlayer(other); }

    public void SetCoilheadOnCooldownClientRpc(bool setTrue) { onCooldownPhase = setTrue ? 1f : 0f; }
}

public class RadMechAI : EnemyAI
{
    public Transform gunPoint;
    public Transform torsoContainer;
    public bool aimingGun;
    private AISearchRoutine searchForPlayers = new AISearchRoutine();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DoAIInterval() { base.DoAIInterval(); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FinishedCurrentSearchRoutine() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartFlying() { }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetExplosion(Vector3 explosionPosition, Vector3 forwardRotation) { }

    public void SetAimingGun(bool setAiming) { aimingGun = setAiming; }
    public void ShootGun(Vector3 startPos, Vector3 forward) { }
    public void ShootGunClientRpc(Vector3 startPos, Vector3 forward) { }
}

public class ForestGiantAI : EnemyAI
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HitFromExplosion() { }
}

public class HoarderBugAI : EnemyAI { }

public class MouthDogAI : EnemyAI { }

public class BaboonBirdAI : EnemyAI { }
