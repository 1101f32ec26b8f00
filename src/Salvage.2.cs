using System.Collections;
using System.Collections.Generic;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// Scrap values are raised by the facility row's multiplier when a moon spawns its scrap, except for excluded names, lungs and
    /// what the scrapyard prices itself. At the end of the day, everything lying in the ship room is handed to the company in one go,
    /// but only if it covers what is still missing from the quota.
    /// </summary>
    internal static class Salvage
    {
        public static int Raised;
        public static int Kept;
        private static ChromeCompany.Sheets.ScrapRow Row => ChromeCompany.Sheets.Scrap.Facility;

        /// <summary>
        /// Row.exclude is a '|'-separated list, matched as case-insensitive substrings of the item
        /// name. Blank entries are skipped, so "a||b" or a trailing '|' never matches everything.
        /// </summary>
        static bool Excluded(string itemName)
        {
            foreach (var p in Row.exclude.Split('|'))
                if (p.Trim().Length > 0 && itemName.IndexOf(p.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            return false;
        }

        /// <summary>Scrap lying in the ship room, not held or pocketed, and worth something.</summary>
        public static List<GrabbableObject> Aboard()
        {
            var list = new List<GrabbableObject>();
            foreach (var g in Object.FindObjectsOfType<GrabbableObject>())
            {
                // Only unheld, unpocketed scrap in the ship room with a positive value counts
                // toward the handover.
                if (g == null || g.itemProperties == null || !g.itemProperties.isScrap) continue;
                if (!g.isInShipRoom || g.isHeld || g.isPocketed) continue;
                if (g.scrapValue <= 0) continue;
                list.Add(g);
            }
            return list;
        }

        /// <summary>
        /// Host only. If the scrap in the ship room covers the rest of the quota, it is counted toward it and removed; otherwise it stays.
        /// Returns the value handed over, or zero.
        /// </summary>
        public static int TryHandover()
        {
            try
            {
                var round = StartOfRound.Instance;
                var time = TimeOfDay.Instance;
                // Only the host hands over scrap, and never in a challenge file.
                if (round == null || time == null || !round.IsServer || round.isChallengeFile) return 0;

                var all = Aboard();
                int value = 0;
                foreach (var g in all) value += g.scrapValue;

                // This is all or nothing. With quota 1000 and 700 fulfilled, 250 aboard gives 950
                // and is kept, while 300 reaches 1000 and is handed over.
                if (value <= 0 || time.quotaFulfilled + value < time.profitQuota)
                {
                    LastHandover = "kept: E$ " + value + " aboard, quota " + time.quotaFulfilled + " / " + time.profitQuota;
                    return 0;
                }

                time.quotaFulfilled += value;
                time.UpdateProfitQuotaCurrentTime();
                foreach (var g in all)
                {
                    // Spawned network objects are despawned so every client loses them. Anything
                    // else is only destroyed locally.
                    var no = g.GetComponent<Unity.Netcode.NetworkObject>();
                    if (no != null && no.IsSpawned) no.Despawn(true);
                    else Object.Destroy(g.gameObject);
                }

                LastHandover = all.Count + " piece(s) worth E$ " + value + " handed over; quota now " + time.quotaFulfilled + " / " + time.profitQuota;
                Plugin.Log.LogInfo("Salvage: " + LastHandover);
                Net.Send(Net.Kind.Handover, value, -2, 0f);
                Announce(value);
                return value;
            }
            catch (System.Exception e)
            {
                Plugin.Log.LogWarning("Salvage handover: " + e.Message);
                return 0;
            }
        }

        /// <summary>Shows the handover tip a few seconds later.</summary>
        public static void Announce(int value)
        {
            if (Rig.Instance != null)
                Rig.Instance.StartCoroutine(Later(value));
        }

        static IEnumerator Later(int value)
        {
            // Realtime wait, so a changed time scale does not stretch the delay.
            yield return new WaitForSecondsRealtime(6f);
            // A tip body of "-" turns the tip off. It is checked after the wait.
            if (Row.tipBody == "-") yield break;
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Row.tipTitle, string.Format(Row.tipBody, value), false, false, "LC_Tip1");
        }

        public static string LastHandover = "none";

        /// <summary>Host: the game just worked out which scrap this moon carries and what each piece is worth.</summary>
        [HarmonyPatch(typeof(RoundManager), "waitForScrapToSpawnToSync")]
        static class ValuePatch
        {
            static void Prefix(Unity.Netcode.NetworkObjectReference[] spawnedScrap, int[] scrapValues)
            {
                try
                {
                    // Reset on every spawn, so the log line counts this moon only.
                    Raised = 0;
                    Kept = 0;
                    if (spawnedScrap == null || scrapValues == null) return;

                    // Walks only as far as the shorter array. Extra values are left untouched.
                    for (int i = 0; i < spawnedScrap.Length && i < scrapValues.Length; i++)
                    {
                        Unity.Netcode.NetworkObject no;
                        GrabbableObject g = spawnedScrap[i].TryGet(out no) && no != null
                            ? no.GetComponent<GrabbableObject>() : null;
                        string itemName = g != null && g.itemProperties != null ? g.itemProperties.itemName : "";

                        // A value priced by the scrapyard replaces the game's one and skips both
                        // multipliers.
                        if (Scrapyard.Value(g, out int theirs))
                        {
                            scrapValues[i] = theirs;
                            Kept++;
                            continue;
                        }
                        // Lungs ignore the moon factor. Excluded items get only the moon factor.
                        // With value 40, row multiplier 1.5 and moon factor 2, a normal piece
                        // becomes 120 and an excluded one 80.
                        float times = g is LungProp ? 1f : MoonMods.ScrapTimes;
                        if (Excluded(itemName))
                        {
                            if (times != 1f) scrapValues[i] = Mathf.RoundToInt(scrapValues[i] * times);
                            Kept++;
                            continue;
                        }

                        scrapValues[i] = Mathf.RoundToInt(scrapValues[i] * Row.valueMultiplier * times);
                        Raised++;
                    }
                    // Runs after every value in the array has been settled.
                    Scrapyard.HostScatter();
                    Plugin.Log.LogInfo("Scrap: " + Raised + " piece(s) worth x" + Row.valueMultiplier + ", " + Kept + " left as they were.");
                }
                catch (System.Exception e)
                {
                    Plugin.Log.LogWarning("Scrap values: " + e.Message);
                }
            }
        }

        /// <summary>Host only: the company books the day as the ship moves on to the next one.</summary>
        [HarmonyPatch(typeof(StartOfRound), "PassTimeToNextDay")]
        static class DayEndPatch
        {
            static void Prefix()
            {
                // As a prefix, both run before the game moves on to the next day, collector first.
                Compressor.HostCollect();
                Salvage.TryHandover();
            }
        }
    }
}
