/*
 * Pays credit bounties for enemy kills, and a share of the quota when a new quota is set, through
 * Harmony patches on TimeOfDay and EnemyAI. Player hits are timestamped per enemy instance. On the
 * server, while the ship is landed, KillPatch pays a kill only if a hit came within the first
 * bounty row's directKill window and that enemy has not been paid before. A payout adds the
 * matching row's reward to quotaFulfilled, updates Paid and Total, sets Line and ShownAt, and
 * sends a Net message. HostPay pays a class by name through the same row lookup, without the hit
 * or repeat checks.
 */
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    internal static class Bounty
    {
        public static int Paid;
        public static int Total;
        public static string Line = "";
        /// <summary>
        /// Time.unscaledTime of the last Show; -100 lies far more than ShowFor seconds before the
        /// game starts.
        /// </summary>
        public static float ShownAt = -100;
        public const float ShowFor = 3.5f;
        /// <summary>
        /// Instance IDs of enemies already paid, so a second KillEnemy call on the same enemy pays
        /// nothing.
        /// </summary>
        static readonly HashSet<int> paid = new HashSet<int>();

        [HarmonyPatch(typeof(TimeOfDay), nameof(TimeOfDay.SetNewProfitQuota))]
        private static class QuotaMetPatch
        {
            /// <summary>
            /// As a prefix, this runs before the new quota is set, so profitQuota is still the
            /// quota just met.
            /// </summary>
            private static void Prefix(TimeOfDay __instance)
            {
                var cut = Economy.QuotaPayout;
                if (__instance == null || !__instance.IsServer || cut.amount <= 0) return;

                var quota = __instance.profitQuota;
                var terminal = Object.FindObjectOfType<Terminal>();
                // Integer percent; for example, quota 130 and amount 15 give 1950 / 100 = 19
                // credits.
                var pay = quota * cut.amount / 100;
                if (terminal == null || pay <= 0) return;

                terminal.groupCredits += pay;
                // Sends the new credit total and the current dropship item count.
                terminal.SyncGroupCreditsServerRpc(terminal.groupCredits, terminal.numberOfItemsInDropship);
                LastQuotaPayout = pay;
                Plugin.Log.LogInfo($"Quota met: {pay} credits paid.");
                if (HUDManager.Instance != null)
                    HUDManager.Instance.DisplayTip(cut.tipTitle, string.Format(cut.tipBody, pay), false, false, "LC_Tip1");
            }
        }

        /// <summary>
        /// Maps an enemy instance ID to the Time.time of its latest player hit.
        /// </summary>
        static readonly Dictionary<int, float> playerHitAt = new Dictionary<int, float>();

        public static int LastQuotaPayout; // credits paid for the last quota met
        public static int Unpaid; // kills that earned no bounty

        [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.HitEnemy))]
        static class PlayerHitPatch
        {
            static void Prefix(EnemyAI __instance, PlayerControllerB playerWhoHit)
            {
                if (playerWhoHit != null) NotePlayerHit(__instance);
            }
        }

        public static void NotePlayerHit(EnemyAI enemy)
        {
            if (enemy != null) playerHitAt[enemy.GetInstanceID()] = Time.time;
        }

        [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.KillEnemy))]
        static class KillPatch
        {
            static void Postfix(EnemyAI __instance, bool destroy)
            {
                var round = StartOfRound.Instance;
                var time = TimeOfDay.Instance;
                if (__instance == null || round == null || time == null) return;
                if (!round.IsServer) return;
                if (!round.shipHasLanded || round.inShipPhase || round.shipIsLeaving) return;
                // Goes on only if the enemy is marked dead, or is being destroyed and its type
                // allows that.
                if (!__instance.isEnemyDead && !(destroy && __instance.enemyType != null && __instance.enemyType.canBeDestroyed)) return;
                if (Reactor.Blasting) return; // a reactor blast pays no bounty

                // Only a kill a player hit recently pays, and only once per creature.
                if (!playerHitAt.TryGetValue(__instance.GetInstanceID(), out var hitAt) || Time.time - hitAt > Sheets.Bounties.All[0].directKill)
                {
                    // For example, a hit at 10.0 with a directKill of 5 means a kill at 16.0 is 6
                    // seconds later, so it counts here instead.
                    Unpaid++;
                    return;
                }
                if (!paid.Add(__instance.GetInstanceID())) return;

                Quests.HostKill(__instance);

                // The first matching check decides the class; Irradiated.BountyType handles every
                // remaining enemy.
                var cls = CyberPsycho.Is(__instance) ? "CyberPsycho"
                    : Netrunner.Is(__instance) ? "Netrunner"
                    : Seeker.Is(__instance) ? "SeekerMine"
                    : SpaceScav.Is(__instance) ? SpaceScav.BountyType(__instance)
                    : Irradiated.BountyType(__instance);
                BlackMarket.HostKilled(cls);

                // Only the first row whose aiClass matches pays, because of the break; a class
                // with no row pays nothing.
                foreach (var row in Sheets.Bounties.All)
                {
                    if (row.aiClass != cls) continue;
                    time.quotaFulfilled += row.reward;
                    time.UpdateProfitQuotaCurrentTime();
                    Paid++;
                    Total += row.reward;
                    Show(row);
                    // Carries the reward and the row's index in Bounties.All.
                    Net.Send(Net.Kind.Bounty, row.reward, Array.IndexOf(Sheets.Bounties.All, row), 0f, default(Vector3), default(Vector3));
                    break;
                }
            }
        }

        public static void Show(BountiesRow row)
        {
            // For example, reward 250 and name "Netrunner" give "+E$ 250  NETRUNNER".
            Line = $"+E$ {row.reward}  {row.name.ToUpperInvariant()}";
            ShownAt = Time.unscaledTime;
        }

        public static void HostPay(string aiClass)
        {
            var time = TimeOfDay.Instance;
            if (time == null || !Net.IsHost) return;
            foreach (var row in Sheets.Bounties.All)
            {
                if (row.aiClass != aiClass) continue;
                time.quotaFulfilled += row.reward;
                time.UpdateProfitQuotaCurrentTime();
                Paid++;
                Total += row.reward;
                Show(row);
                Net.Send(Net.Kind.Bounty, row.reward, Array.IndexOf(Sheets.Bounties.All, row), 0f, default(Vector3), default(Vector3));
                break;
            }
        }
    }
}
