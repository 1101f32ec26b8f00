using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany;

/// <summary>
/// What the Smasher's body is to the game: a thing it can hit. Whatever the game strikes the body
/// with goes on to the boss; a blow not dealt by the local player does not feed that player's
/// meter.
/// </summary>
internal class BossThreat : MonoBehaviour, IHittable
{
    public Boss Owner;

    public bool Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1) =>
        Owner != null && Owner.TakeHit(force, playerWhoHit == null || Rig.Instance == null || playerWhoHit != Rig.Instance.Player);
}
