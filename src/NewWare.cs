using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// Three implants sold at the ripperdoc: Shock Absorbers (falls no longer hurt), the Pain
    /// Converter (health back on every kill) and the Compressed Propulsion System (a second jump
    /// in mid-air). What each does is read off its upgrades row (noFallDamage, killHeal) and the
    /// moves sheet's double jump; like the other implants, one that a shutdown hack has switched
    /// off does nothing.
    /// </summary>
    internal static class NewWare
    {
        private static Sheets.MovesRow Jump => Sheets.Moves.DoubleJump;

        /// <summary>Jump was pressed in mid-air since the last tick.</summary>
        private static bool asked;
        /// <summary>The second jump is spent until the player is on the ground again.</summary>
        private static bool used;

        private static bool On(string id) => Cyberware.Has(id) && !Netrunner.Off(id);

        /// <summary>The double jump, every frame of the local player's rig.</summary>
        public static void Tick(PlayerControllerB player, bool bodyOk)
        {
            bool grounded = player.thisController != null && player.thisController.isGrounded;
            if (grounded) used = false;
            if (asked && bodyOk && !used && !grounded && On(Jump.needs)
                && !player.isClimbingLadder && !player.jetpackControls && !player.inSpecialInteractAnimation)
            {
                used = true;
                // The rise speed that lifts the player about height metres under standard gravity.
                player.fallValue = player.fallValueUncapped = Mathf.Sqrt(2f * 9.81f * Jump.height);
                AudioClip[] clips = Content.Clips(Jump.sound);
                if (clips.Length > 0 && player.movementAudio != null)
                    player.movementAudio.PlayOneShot(clips[Random.Range(0, clips.Length)], Jump.volume);
                if (RoundManager.Instance != null)
                    RoundManager.Instance.PlayAudibleNoise(player.transform.position, Jump.noiseRange, 0.5f, 0, false, 0);
            }
            asked = false;
        }

        /// <summary>A kill by the local player: every owned implant with a kill heal gives it back, in
        /// shown health.</summary>
        public static void Killed()
        {
            PlayerControllerB player = Rig.Instance != null ? Rig.Instance.Player : null;
            if (player == null || player.isPlayerDead || player.health >= 100) return;
            int heal = 0;
            foreach (Sheets.UpgradesRow row in Sheets.Upgrades.All)
                if (row.killHeal > 0 && On(row.id)) heal += row.killHeal;
            if (heal <= 0) return;
            player.health = Mathf.Min(100, player.health + Mathf.Max(1, Mathf.RoundToInt(heal * 100f / Cyberware.MaxHealth)));
            if (HUDManager.Instance != null) HUDManager.Instance.UpdateHealthUI(player.health, false);
            if (player.criticallyInjured && player.health >= 20) player.MakeCriticallyInjured(false);
        }

        private static bool NoFall()
        {
            foreach (Sheets.UpgradesRow row in Sheets.Upgrades.All)
                if (row.noFallDamage && On(row.id)) return true;
            return false;
        }

        /// <summary>A jump press the game turns down because the player is already off the ground.</summary>
        [HarmonyPatch(typeof(PlayerControllerB), "Jump_performed")]
        private static class AirJump
        {
            private static void Prefix(PlayerControllerB __instance, bool ___isJumping)
            {
                if (Rig.Instance != null && __instance == Rig.Instance.Player
                    && (___isJumping || __instance.isFallingFromJump || __instance.isFallingNoJump))
                    asked = true;
            }
        }

        /// <summary>Fall damage reaches the player as damage caused by gravity (the fourth argument);
        /// pits and death barriers kill outright and are left alone.</summary>
        [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.DamagePlayer))]
        private static class SoftLanding
        {
            private static bool Prefix(PlayerControllerB __instance, CauseOfDeath __3) =>
                __3 != CauseOfDeath.Gravity || Rig.Instance == null || __instance != Rig.Instance.Player || !NoFall();
        }
    }
}
