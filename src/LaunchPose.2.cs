/*
 * Briefly overrides a remote player's arm pose after a launch. Show resolves the player and the
 * hand named by ProjectileLauncher.wornArm, replaces any pose still stored for that id, and spawns
 * a standalone object carrying this component. Its LateUpdate runs after animation and blends the
 * upper arm and forearm toward the stored aim. The object destroys itself once wornFor seconds
 * pass, the player dies or the hand is missing.
 */
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // Briefly turns a remote player's arm toward the launch direction.
    internal class LaunchPose : MonoBehaviour
    {
        public static int Shown;
        public static string Last = "none";
        /// <summary>
        /// Holds the latest pose per player id. Entries stay after a pose destroys itself; Unity's
        /// overloaded null comparison then reports them as null, which Show checks before
        /// destroying.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<int, LaunchPose> poses
            = new System.Collections.Generic.Dictionary<int, LaunchPose>();

        private PlayerControllerB player;
        private Transform hand;
        private Vector3 aim;
        private float age;

        // One pose per player; a newer launch replaces the older one. The local player is skipped.
        public static void Show(int playerId, Vector3 direction)
        {
            var ship = StartOfRound.Instance;
            if (ship == null || playerId < 0 || playerId >= ship.allPlayerScripts.Length) return;
            var target = ship.allPlayerScripts[playerId];
            if (target == null || target == GameNetworkManager.Instance.localPlayerController) return;
            if (poses.TryGetValue(playerId, out var old) && old != null) Destroy(old.gameObject);
            var pose = new GameObject("ChromeCompany_LaunchPose").AddComponent<LaunchPose>();
            pose.player = target;
            // A direction shorter than 0.1 (squared length 0.01) falls back to the player's
            // forward, so a near-zero vector is never normalized.
            pose.aim = direction.sqrMagnitude > 0.01f ? direction.normalized : target.transform.forward;
            Transform holder = target.serverItemHolder;
            Transform arm = holder != null && holder.parent != null ? holder.parent : holder;
            Transform search = arm;
            for (int i = 0; i < 8 && search != null && WornView.Find(search, "hand.L") == null; i++) search = search.parent;
            if (search == null) search = target.transform;
            // For "right" the hand found from serverItemHolder is used; otherwise the left hand.
            // If no bone is found, hand stays null and the first LateUpdate destroys the pose.
            pose.hand = Sheets.Launchers.ProjectileLauncher.wornArm == "right" ? arm : WornView.Find(search, "hand.L");
            poses[playerId] = pose;
            Shown++;
            Last = "player " + playerId + ", " + Sheets.Launchers.ProjectileLauncher.wornArm + " arm "
                + (pose.hand != null ? pose.hand.name : "not found");
        }

        private void LateUpdate()
        {
            float span = Sheets.Launchers.ProjectileLauncher.wornFor;
            age += Time.deltaTime;
            if (player == null || player.isPlayerDead || hand == null || age >= span)
            {
                Destroy(gameObject);
                return;
            }
            // Example with a one-second span: at age 0.04 engage is 0.5; at age 0.825 release is
            // SmoothStep of 0.5, also 0.5; in between both are 1. Spans under 0.35 start with
            // release already below 1.
            float engage = Mathf.Clamp01(age / 0.08f);
            float release = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01((span - age) / 0.35f));
            float blend = engage * release;
            Transform forearm = hand.parent;
            Transform upper = forearm != null ? forearm.parent : null;
            if (upper == null) return;
            // The upper arm turns first so the forearm and hand move with it, and the forearm
            // direction is then measured from those updated positions.
            Vector3 down = forearm.position - upper.position;
            if (down.sqrMagnitude > 0.0001f)
                upper.rotation = Quaternion.Slerp(upper.rotation, Quaternion.FromToRotation(down.normalized, aim) * upper.rotation, blend);
            down = hand.position - forearm.position;
            if (down.sqrMagnitude > 0.0001f)
                forearm.rotation = Quaternion.Slerp(forearm.rotation, Quaternion.FromToRotation(down.normalized, aim) * forearm.rotation, blend);
        }
    }
}
