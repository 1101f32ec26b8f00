/*
 * Harmony patches hooking the mod into player joining and save resets. When the local player's
 * object connects, it loads implants, modes and psychosis state and attaches the rig, timing the
 * whole setup. Implants are reset after a firing on clients other than the host, and whenever
 * saved game values are reset.
 */
using BepInEx;
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

namespace ChromeCompany
{
    [HarmonyPatch(typeof(PlayerControllerB), "ConnectClientToPlayerObject")]
    internal static class PlayerReadyPatch
    {
        private static void Postfix(PlayerControllerB __instance)
        {
            // Runs only for this machine's own player and not for other players' objects.
            if (__instance != GameNetworkManager.Instance.localPlayerController) return;
            long started = Hitch.Now;
            Cyberware.Load();
            Modes.Load();
            Psychosis.Restore();
            // A menu logo failure is ignored so that the rig still attaches.
            try { MenuLogo.Apply(); } catch { }
            Rig.Instance.Attach(__instance);
            Hitch.Add("joining: weapons and implants set up", started);
        }
    }

    [HarmonyPatch(typeof(StartOfRound), "EndPlayersFiredSequenceClientRpc")]
    internal static class FiredClientsPatch
    {
        private static void Postfix()
        {
            // Only clients reset here; the host is left out.
            if (!Net.IsHost) Cyberware.Reset();
        }
    }

    [HarmonyPatch(typeof(GameNetworkManager), "ResetSavedGameValues")]
    internal static class SaveResetPatch
    {
        private static void Postfix() { Cyberware.Reset(); }
    }
}
