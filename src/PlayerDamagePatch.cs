using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany;

/// <summary>
/// While the Sandevistan is active the local player takes no damage. Otherwise the damage is scaled
/// to the cyberware health total.
/// </summary>
[HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.DamagePlayer))]
internal static class PlayerDamagePatch
{
    public static int Blocked;

    private static bool Prefix(PlayerControllerB __instance, ref int damageNumber)
    {
        // Only damage to the local rig's player is changed; zero or negative damage, such as
        // healing, goes through as it is.
        if (Rig.Instance == null || __instance != Rig.Instance.Player || damageNumber <= 0) return true;
        if (Rig.Instance.Sandevistan != null && Rig.Instance.Sandevistan.Active) { Blocked++; return false; }
        // Scales so that MaxHealth points of cyberware health match the usual 100, at least 1:
        // with MaxHealth 200, 30 damage becomes 15.
        damageNumber = Mathf.Max(1, Mathf.RoundToInt(damageNumber * 100f / Cyberware.MaxHealth));
        return true;
    }
}
