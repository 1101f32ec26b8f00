/*
 * Handles the Seeker Mine hotkey. It picks a point 6 m ahead on the ground plane once the ship has
 * landed; the host spawns there directly, while a client sends SeekerAsk with 0 for inside and 1
 * for outside. HostSpawn snaps the point to the navmesh, gives the mine a random facing and shows
 * a success or failure tip.
 */
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Asks the host to call a Seeker Mine out in front of you, on a moon you have landed on.
    internal static class DevSeeker
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                // An unparseable or missing binding name falls back to LeftBracket.
                try { return (Key)System.Enum.Parse(typeof(Key), Economy.DevSeeker.saveKey); }
                catch { return Key.LeftBracket; }
            }
        }

        public static void Press(PlayerControllerB player)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || HUDManager.Instance == null || player == null) return;
            if (round.inShipPhase || !round.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }
            Vector3 ahead = player.transform.forward;
            ahead.y = 0f;
            ahead.Normalize();
            // The mine is placed 6 m ahead, much closer than the 25 m used for the drone.
            Vector3 at = player.transform.position + ahead * 6f;
            if (Net.IsHost) HostSpawn(at, player.isInsideFactory);
            else Net.Send(Net.Kind.SeekerAsk, player.isInsideFactory ? 0 : 1, 0, 0f, at, Vector3.zero);
        }

        public static void HostSpawn(Vector3 at, bool inside)
        {
            RoundManager round = RoundManager.Instance;
            if (!Net.IsHost || round == null) return;
            // A point on the navmesh, so the agent can reach the player to hunt them.
            NavMeshHit hit;
            // Snaps to the navmesh within 6 m on any area. If nothing is found, the raw point is
            // used.
            if (NavMesh.SamplePosition(at, out hit, 6f, NavMesh.AllAreas)) at = hit.position;
            // The mine gets a random yaw, and the last argument is true when the request came from
            // outdoors.
            ulong made = Seeker.HostSpawn(round, at, Random.Range(0f, 360f), !inside);
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle,
                    made != ulong.MaxValue ? "Seeker Mine spawned in front of you." : "No Seeker Mine could be spawned here.",
                    false, false, "LC_Tip1");
        }
    }
}
