using ChromeCompany.Sheets;
using static ChromeCompany.Sheets.Launchers;
using GameNetcodeStuff;
using System.Collections.Generic;
using UnityEngine;

namespace ChromeCompany
{
    // Turns another player's arm toward the shot for a moment after they fire a
    // shoulder launcher.
    //
    // The arm's two upper bones are turned after the animation has run, so the
    // rest of the body keeps walking and aiming as the game has it, and what the
    // hand holds swings with the arm.
    //
    // Every player's copy of this is local to their own machine, and it changes
    // nothing about the game itself.
    internal class LaunchPose : MonoBehaviour
    {
        public static int Shown;

        /// <summary>
        /// One pose per player id. An entry may point at a pose that has already ended, which the
        /// null check in Show lets through.
        /// </summary>
        static readonly Dictionary<int, LaunchPose> poses = new Dictionary<int, LaunchPose>();

        PlayerControllerB player;
        Transform hand;
        Vector3 aim;
        float age;

        public static string Last = "none";

        /// <summary>
        /// Ignores an id outside allPlayerScripts, and ignores the local player. A new shot
        /// replaces that player's running pose instead of stacking a second one on it.
        /// </summary>
        public static void Show(int playerId, Vector3 direction)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || playerId < 0 || playerId >= round.allPlayerScripts.Length) return;
            PlayerControllerB player = round.allPlayerScripts[playerId];
            if (player == null || player == GameNetworkManager.Instance.localPlayerController) return; // own view keeps its own animation

            LaunchPose old;
            if (poses.TryGetValue(playerId, out old) && old != null) Object.Destroy(old.gameObject); // one shot at a time

            LaunchPose pose = new GameObject("ChromeCompany_LaunchPose").AddComponent<LaunchPose>();
            pose.player = player;
            // Below a length of 0.1 (a squared length of 0.01) the direction is too short to use,
            // so the body's forward is used instead.
            pose.aim = direction.sqrMagnitude > 0.01f ? direction.normalized : player.transform.forward;

            Transform item = player.serverItemHolder;
            // The right arm is taken from above the item holder; the left one is found by
            // its hand bone, searching up from there.
            Transform shoulder = item != null && item.parent != null ? item.parent : item;
            Transform scan = shoulder;
            // Climbs at most eight parents, looking for the one that holds "hand.L".
            for (int i = 0; i < 8 && scan != null && WornView.Find(scan, "hand.L") == null; i++)
                scan = scan.parent;
            if (scan == null) scan = player.transform;
            // "right" takes the item holder's parent as the hand, and any other value takes the
            // left hand. The two bones above the hand are the ones turned.
            pose.hand = ProjectileLauncher.wornArm == "right" ? shoulder : WornView.Find(scan, "hand.L");

            poses[playerId] = pose;
            Shown++;
            Last = "player " + playerId + ", " + ProjectileLauncher.wornArm + " arm "
                + (pose.hand != null ? pose.hand.name : "not found");
        }

        /// <summary>
        /// LateUpdate runs after the Animator has posed the bones for the frame. The turn therefore
        /// lays over this frame's pose and is redone every frame, so nothing builds up.
        /// </summary>
        void LateUpdate()
        {
            // With wornFor at 1 s, the weight reaches 1 at 0.08 s, holds until 0.65 s, then eases
            // down to 0 at 1 s.
            float duration = ProjectileLauncher.wornFor;
            age += Time.deltaTime;
            if (player == null || player.isPlayerDead || hand == null || age >= duration)
            {
                Object.Destroy(gameObject);
                return;
            }

            // Quick into the aim, held over the firing, eased back to where the
            // animation had it at the end.
            float weight = Mathf.Clamp01(age / 0.08f) * Mathf.SmoothStep(0f, 1f, Mathf.Clamp01((duration - age) / 0.35f));

            // Two bones, each turned so its own end of the limb points along the shot.
            Transform elbow = hand.parent;
            Transform shoulder = elbow != null ? elbow.parent : null;
            if (shoulder == null) return;

            // The shoulder is turned first, which moves the elbow and the hand, so the elbow's
            // direction is measured only afterwards.
            Vector3 to = elbow.position - shoulder.position;
            // Bones closer together than 0.01 give no usable direction and are left as animated.
            if (to.sqrMagnitude > 0.0001f)
                shoulder.rotation = Quaternion.Slerp(shoulder.rotation, Quaternion.FromToRotation(to.normalized, aim) * shoulder.rotation, weight);
            to = hand.position - elbow.position;
            if (to.sqrMagnitude > 0.0001f)
                elbow.rotation = Quaternion.Slerp(elbow.rotation, Quaternion.FromToRotation(to.normalized, aim) * elbow.rotation, weight);
        }
    }
}
