using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany;

/// <summary>
/// A collider on the boss that passes the hits it takes on to the boss.
/// </summary>
internal class BossHitbox : MonoBehaviour, IHittable
{
    public Boss Owner;

    /// <summary>Hands the force of any hit to the owner, if there is one.</summary>
    public bool Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1) =>
        Owner != null && Owner.TakeHit(force, false);
}
