using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>Keeps both vanilla sun lights, direct and indirect, switched off. The check runs every
    /// frame, so a light that gets turned back on is switched off again.</summary>
    internal class MoonNoSun : MonoBehaviour
    {
        /// <summary>
        /// LateUpdate runs after every Update in the frame, so a sun switched back on during Update
        /// is off again before rendering.
        /// </summary>
        private void LateUpdate()
        {
            TimeOfDay time = TimeOfDay.Instance;
            // Without a TimeOfDay instance there is no sun to switch off this frame.
            if (time == null)
            {
                return;
            }
            Light[] suns = { time.sunDirect, time.sunIndirect };
            foreach (Light sun in suns)
            {
                if (sun != null && sun.enabled)
                {
                    sun.enabled = false;
                }
            }
        }
    }

    /// <summary>A trigger that kills the local player who enters it. The death is a fall death, and a
    /// body is left behind.</summary>
    internal class MoonDeath : MonoBehaviour
    {
        public static int Deaths;

        private void OnTriggerEnter(Collider other)
        {
            PlayerControllerB player = other.GetComponent<PlayerControllerB>();
            // Only the local player's own copy is killed, and never one already dead, so each
            // death is counted once.
            if (player == null || GameNetworkManager.Instance == null
                || player != GameNetworkManager.Instance.localPlayerController
                || player.isPlayerDead)
            {
                return;
            }
            Deaths++;
            player.KillPlayer(Vector3.down * 8f, spawnBody: true, CauseOfDeath.Gravity);
        }
    }
}
