// Stand-in for the game: hazards and props on the map (landmines, turrets, doors, triggers) and the
// kinds the plug-in only names. Switches and modes are kept; an explosion hurts the local player and hits
// the enemies in its range.
using System.Runtime.CompilerServices;
using GameNetcodeStuff;
using UnityEngine;

/// <summary>
/// Imitates the map's hazards, and most of them only store a switch or a mode. SpawnExplosion kills
/// or damages only the local player and hits each owned, tracked enemy once. It ignores the effect,
/// force, prefab and car arguments, unlike the game, which can spawn a visible explosion.
/// </summary>
public class Landmine : Unity.Netcode.NetworkBehaviour, IHittable
{
    public bool hasExploded;
    private bool mineActivated = true;
    public AudioSource mineAudio;
    public AudioClip mineTrigger;

    public void ToggleMineServerRpc(bool enable) { mineActivated = enable; }
    public void ExplodeMineServerRpc() { hasExploded = true; }

    public bool Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
    {
        if (!hasExploded) ExplodeMineServerRpc();
        return true;
    }

    /// <summary>The local player dies within killRange and takes nonLethalDamage within damageRange; an enemy this
    /// machine owns within damageRange is hit once.</summary>
    public static void SpawnExplosion(Vector3 explosionPosition, bool spawnExplosionEffect, float killRange, float damageRange,
        int nonLethalDamage = 0, float physicsForce = 0f, GameObject overridePrefab = null, bool goThroughCar = false)
    {
        if (RoundManager.Instance != null)
            foreach (EnemyAI enemy in RoundManager.Instance.SpawnedEnemies.ToArray())
                if (enemy != null && enemy.IsOwner && Vector3.Distance(enemy.transform.position, explosionPosition) < damageRange)
                    enemy.HitEnemyOnLocalClient(1);
        PlayerControllerB player = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
        if (player == null || player.isPlayerDead) return;
        float distance = Vector3.Distance(player.transform.position, explosionPosition);
        if (distance < killRange) player.KillPlayer(Vector3.zero, true, CauseOfDeath.Blast);
        else if (distance < damageRange) player.DamagePlayer(nonLethalDamage, true, true, CauseOfDeath.Blast);
    }
}

public enum TurretMode { Detection, Charging, Firing, Berserk }

public class Turret : Unity.Netcode.NetworkBehaviour
{
    public bool turretActive = true;
    public TurretMode turretMode;
    public Transform turretRod;
    public Transform aimPoint;
    public ParticleSystem bulletParticles;
    public AudioSource mainAudio;
    public AudioSource farAudio;
    public AudioClip firingSFX;
    public AudioClip firingFarSFX;

    private void SwitchTurretMode(int mode) { turretMode = (TurretMode)mode; }
    public void ToggleTurretServerRpc(bool enabled) { turretActive = enabled; }
    public void EnterBerserkModeServerRpc(int playerWhoTriggered) { SwitchTurretMode((int)TurretMode.Berserk); }
}

public class QuicksandTrigger : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnExit(Collider other) { }
}

public class PlayAudioAnimationEvent : MonoBehaviour
{
    public AudioClip audioClip;
}

public class SpikeRoofTrap : Unity.Netcode.NetworkBehaviour { }
public class BreakerBox : Unity.Netcode.NetworkBehaviour { }
public class DoorLock : Unity.Netcode.NetworkBehaviour { }
public class MoldSpreadManager : Unity.Netcode.NetworkBehaviour { }
public class OutOfBoundsTrigger : MonoBehaviour { }
public class KillLocalPlayer : MonoBehaviour { }
public class AudioReverbTrigger : MonoBehaviour { }
public class OccludeAudio : MonoBehaviour { }
public class animatedSun : MonoBehaviour { }
