using ChromeCompany;

using BepInEx.Logging;
using HarmonyLib;
using System;
using UnityEngine;
using GameNetcodeStuff;

namespace ChromeCompany
{
    // A handful of tiny stock-game bugs. Each fix is one patch and a count
    // of how often it stepped in.
    internal static class GameFixes
    {
        /// <summary>
        /// Counts skipped exits since load. Nothing in this class resets it.
        /// </summary>
        public static int WaterExitsSkipped;

        /// <summary>
        /// The target is named by string, so a renamed stock method leaves nothing to patch.
        /// </summary>
        [HarmonyPatch(typeof(QuicksandTrigger), "OnExit")]
        static class WaterExitPatch
        {
            // Skip the stock exit when a collider tagged "Player" leaves the
            // water but carries no PlayerControllerB; otherwise the stock
            // method runs as usual.
            static bool Prefix(Collider other)
            {
                try
                {
                    if (other != null && other.CompareTag("Player")
                        && other.gameObject.GetComponent<PlayerControllerB>() == null)
                    {
                        WaterExitsSkipped++;
                        // Returning false from a Harmony prefix skips the stock OnExit entirely.
                        return false;
                    }
                }
                catch (Exception) { /* on any doubt, run the stock method */ }
                return true;
            }
        }
    }
}
