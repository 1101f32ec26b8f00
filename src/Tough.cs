/*
 * Waits two frames after each active monster starts, then multiplies its health by the workbook
 * factor unless Absolute marked it first; instance IDs in done keep this to one pass, and skip
 * holds the exemptions. Two small patches sit alongside: one skips a spider chase aimed at no
 * player, and one scales rocket force on enemies.
 */
using System.Collections;
using System.Collections.Generic;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    // Scales every monster's health by one number the workbook owns, two
    // frames after it starts, and only once per monster.
    internal static class Tough
    {
        /// <summary>
        /// done holds every handled instance ID, scaled or exempt, and nothing here removes them.
        /// </summary>
        private static readonly HashSet<int> done = new HashSet<int>();
        private static readonly HashSet<int> skip = new HashSet<int>();
        public static int Applied;

        public static float Times
        {
            // Floored at 0.05 so a zero or negative setting cannot wipe out health.
            get { return Mathf.Max(0.05f, Sheets.Toughness.Monsters.healthTimes); }
        }

        // A monster that keeps its own health.
        public static void Absolute(EnemyAI enemy)
        {
            // Ignored once the monster was handled, so marking it after scaling changes nothing.
            if (enemy != null && !done.Contains(enemy.GetInstanceID()))
            {
                skip.Add(enemy.GetInstanceID());
            }
        }

        public static string Last = "none";

        private static IEnumerator Later(EnemyAI enemy)
        {
            // Absolute calls made during these two frames still take effect.
            yield return null;
            yield return null;
            if (enemy == null)
            {
                yield break;
            }
            int id = enemy.GetInstanceID();
            if (!done.Add(id))
            {
                yield break;
            }
            if (skip.Remove(id))
            {
                yield break;
            }
            int was = enemy.enemyHP;
            // Mathf.RoundToInt rounds halves to even, so 3 HP at 1.5 gives 4.5 and then 4; the
            // floor of 1 keeps every monster at least 1 HP.
            enemy.enemyHP = Mathf.Max(1, Mathf.RoundToInt(was * Times));
            Applied++;
            Last = enemy.GetType().Name + " " + was + " -> " + enemy.enemyHP;
        }

        [HarmonyPatch(typeof(EnemyAI), "Start")]
        private static class StartPatch
        {
            private static void Postfix(EnemyAI __instance)
            {
                try
                {
                    // Coroutines need an active, enabled component, so inactive monsters are
                    // skipped and never scaled.
                    if (__instance != null && __instance.isActiveAndEnabled)
                    {
                        __instance.StartCoroutine(Tough.Later(__instance));
                    }
                }
                catch (System.Exception problem)
                {
                    Plugin.Log.LogWarning("Toughness: " + problem.Message);
                }
            }
        }
    }

    // A chase with nobody to chase is skipped.
    [HarmonyPatch(typeof(SandSpiderAI), "TriggerChaseWithPlayer")]
    internal static class SpiderNobodyPatch
    {
        public static int Spared;

        private static bool Prefix(PlayerControllerB playerScript)
        {
            if (playerScript != null)
            {
                return true;
            }
            Spared++;
            // Returning false skips the game's chase method.
            return false;
        }
    }

    // While a player's rocket blasts, the force it deals to enemies is
    // scaled by the workbook.
    [HarmonyPatch(typeof(EnemyAI), "HitEnemyOnLocalClient")]
    internal static class RocketForcePatch
    {
        public static int Raised;

        private static void Prefix(ref int force)
        {
            if (!Rocket.PlayerBlasting)
            {
                return;
            }
            // Force 2 at a factor of 1.5 becomes 3, and at least 1 is always kept.
            force = Mathf.Max(1, Mathf.RoundToInt(force * Sheets.Launchers.ProjectileLauncher.enemyTimes));
            Raised++;
        }
    }
}
