using System;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>An optional movement feel for the local player, applied through Harmony patches.
    /// It covers air momentum, an instant jump with a short rise at full force, and no flinch on
    /// damage. Every value is read live from the movement sheet.</summary>
    internal static class Movement
    {
        public static int Boosted;
        public static int InstantJumps;
        public static int AirFrames;

        private static float riseUntil;

        private static Sheets.MovementRow Row { get { return Sheets.Movement.Feel; } }
        public static bool On { get { return Plugin.MovementFeelOn.Value; } }

        /// <summary>
        /// True only while the feel is on and the player is the local, controlled and living one.
        /// </summary>
        private static bool Local(PlayerControllerB player)
        {
            return On && GameNetworkManager.Instance != null
                && player == GameNetworkManager.Instance.localPlayerController
                && player.isPlayerControlled && !player.isPlayerDead;
        }

        [HarmonyPatch(typeof(PlayerControllerB), "Update")]
        private static class UpdatePatch
        {
            /// <summary>
            /// These are static and shared, and only the local player gets past the Local check to
            /// write them.
            /// </summary>
            private static bool wasInAir;
            private static float takeoffForce;
            private static float takeoffSprint;

            private static void Prefix(PlayerControllerB __instance, ref Vector3 ___walkForce,
                ref float ___sprintMultiplier, bool ___isJumping)
            {
                PlayerControllerB player = __instance;
                if (!Local(player))
                {
                    return;
                }

                // Re-stated from the sheet on every Update while the feel is on.
                if (player.jumpForce != Movement.Row.jumpForce)
                {
                    player.jumpForce = Movement.Row.jumpForce;
                }

                // Hold the rise at full jump force until the instant-jump window ends.
                if (___isJumping && UnityEngine.Time.time < Movement.riseUntil)
                {
                    player.fallValue = player.jumpForce;
                    player.fallValueUncapped = player.jumpForce;
                }

                // Leave the game's own movement alone in these states.
                if (player.inSpecialInteractAnimation || player.isClimbingLadder || player.jetpackControls
                    || player.drunkness > 0.3f || player.poison > 0.3f || player.inTerminalMenu
                    || player.isTypingChat
                    || (player.quickMenuManager != null && player.quickMenuManager.isMenuOpen))
                {
                    return;
                }

                bool inAir = player.isFallingFromJump || player.isFallingNoJump || ___isJumping;
                float dt = UnityEngine.Time.deltaTime;
                Vector2 input = player.moveInputVector;
                // A squared length of 0.19 is about 0.436 of full stick, so input shorter than
                // that counts as none.
                Vector3 target = input.sqrMagnitude > 0.19f
                    ? player.transform.right * input.x + player.transform.forward * input.y
                    : Vector3.zero;

                if (inAir && Movement.Row.airMomentum)
                {
                    if (!wasInAir)
                    {
                        takeoffForce = ___walkForce.magnitude;
                        takeoffSprint = ___sprintMultiplier;
                    }

                    // The takeoff speed is kept as a floor. Steering in the air can bend the line of
                    // travel but cannot slow it down.
                    Vector3 force = target == Vector3.zero
                        ? ___walkForce
                        : Vector3.MoveTowards(___walkForce, target * Mathf.Max(1f, takeoffForce),
                            Movement.Row.airAccel * dt);
                    // The floor does not grow over time. With no input and dt = 0.02, it is
                    // takeoffForce + 0.0266 on every frame.
                    float floor = takeoffForce + (target == Vector3.zero ? 1.33f * dt : 0f);
                    // A force under 0.01 long has no direction to scale, so it stays as it is.
                    if (force.magnitude < floor && force.sqrMagnitude > 0.0001f)
                    {
                        force = force.normalized * floor;
                    }
                    ___walkForce = force;

                    // Hold the sprint multiplier at its takeoff value. When not sprinting, the value is
                    // pre-compensated.
                    if (!player.isSprinting && 10f * dt < 0.9f)
                    {
                        ___sprintMultiplier = Mathf.Max(___sprintMultiplier,
                            1f + (takeoffSprint - 1f) / (1f - 10f * dt));
                    }
                    else
                    {
                        ___sprintMultiplier = Mathf.Max(___sprintMultiplier, takeoffSprint);
                    }
                    Movement.AirFrames++;
                }
                else
                {
                    bool airMove = inAir && !Movement.Row.airMomentum;
                    float lerp = airMove ? Movement.Row.airAccel
                        : player.isSprinting ? Movement.Row.sprintAccel : Movement.Row.walkAccel;
                    // A rate of zero or below leaves walkForce untouched.
                    if (lerp > 0f)
                    {
                        // A heavier load slows the change. A carryWeight of 1.5 gives two thirds
                        // of the rate, and weights under 1 count as 1.
                        ___walkForce = Vector3.MoveTowards(___walkForce, target,
                            lerp / Mathf.Max(1f, player.carryWeight) * dt);
                    }
                    if (player.isSprinting && Movement.Row.sprintRamp > 0f)
                    {
                        ___sprintMultiplier = Mathf.Lerp(___sprintMultiplier, 2.25f, Movement.Row.sprintRamp * dt);
                    }
                }

                // The early returns skip this, so wasInAir keeps its last value through those
                // states.
                wasInAir = inAir;
                Movement.Boosted++;
            }
        }

        /// <summary>On a fresh jump, starts the rise at full jump force and opens the short window in
        /// which it is held there.</summary>
        [HarmonyPatch(typeof(PlayerControllerB), "Jump_performed")]
        private static class JumpPatch
        {
            private static void Prefix(bool ___isJumping, out bool __state)
            {
                // Harmony hands __state from prefix to postfix, so the postfix can tell whether a
                // jump was already under way.
                __state = ___isJumping;
            }

            private static void Postfix(PlayerControllerB __instance, bool ___isJumping, bool __state)
            {
                // Only a jump that started during this call is made instant.
                if (__state || !___isJumping || !Movement.Row.instantJump || !Movement.Local(__instance))
                {
                    return;
                }
                __instance.fallValue = __instance.jumpForce;
                __instance.fallValueUncapped = __instance.jumpForce;
                // The full-force rise lasts 0.16 seconds of scaled time.
                Movement.riseUntil = UnityEngine.Time.time + 0.16f;
                Movement.InstantJumps++;
            }
        }

        [HarmonyPatch(typeof(PlayerControllerB), "DamagePlayer")]
        private static class NoFlinchPatch
        {
            private static void Postfix(PlayerControllerB __instance)
            {
                // Any exception from Steady is dropped here, so the damage call still completes.
                try { Movement.Steady(__instance); } catch (Exception) { }
            }
        }

        [HarmonyPatch(typeof(PlayerControllerB), "DamagePlayerClientRpc")]
        private static class NoFlinchSeenPatch
        {
            /// <summary>
            /// The cancel is also applied after the client RPC of the same name.
            /// </summary>
            private static void Postfix(PlayerControllerB __instance) { try { Movement.Steady(__instance); } catch (Exception) { } }
        }

        public static int Steadied;

        private static void Steady(PlayerControllerB player)
        {
            // This does not check On or Local. Any living player is steadied whenever the sheet's
            // flinch is false.
            if (Row.flinch || player == null || player.isPlayerDead)
            {
                return;
            }
            // Cancel the damage animation trigger and the quick special animation coroutine, so the
            // hit does not make the player flinch.
            if (player.playerBodyAnimator != null)
            {
                player.playerBodyAnimator.ResetTrigger("Damage");
            }
            HarmonyLib.Traverse traverse = HarmonyLib.Traverse.Create(player).Field("quickSpecialAnimationCoroutine");
            UnityEngine.Coroutine coroutine = traverse.GetValue<UnityEngine.Coroutine>();
            if (coroutine != null)
            {
                player.StopCoroutine(coroutine);
                // The field is cleared so the stopped coroutine is not stopped a second time.
                traverse.SetValue(null);
            }
            player.playingQuickSpecialAnimation = false;
            Steadied++;
        }
    }
}
