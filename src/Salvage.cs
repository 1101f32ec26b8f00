/*
 * Raises the value of each piece of scrap spawned on a moon, and at day's end hands scrap left in
 * the ship over to the quota. The value patch edits the values array in place, index by index,
 * before the game syncs it. A value from Scrapyard replaces the synced one. Excluded names get
 * only the moon's multiplier, and the rest get the sheet's multiplier times the moon's. At day's
 * end the host runs the compressor collection first and then the hand-over, which is all or
 * nothing and is followed six seconds later by a tip.
 */
using System.Collections;
using System.Collections.Generic;
using BepInEx.Logging;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany
{
    // Scrap values for the whole moon arrive in one array right before clients
    // read them, so each piece is raised here, once. The objects and their
    // values are two parallel arrays joined by one index.
    internal static class Salvage
    {
        /// <summary>
        /// A property, so Scrap.Facility is read anew on every use rather than held.
        /// </summary>
        private static ScrapRow Row => Scrap.Facility;
        public static int Raised, Kept;

        [HarmonyPatch(typeof(RoundManager), "waitForScrapToSpawnToSync")]
        private static class ValuePatch
        {
            private static void Prefix(NetworkObjectReference[] spawnedScrap, int[] scrapValues)
            {
                try
                {
                    // The counters are reset before the null check, so they always describe the
                    // latest sync only.
                    Raised = 0; Kept = 0;
                    if (spawnedScrap == null || scrapValues == null) return;
                    // Stops at the shorter array, so any unmatched tail of the longer one is left
                    // untouched.
                    for (var i = 0; i < spawnedScrap.Length && i < scrapValues.Length; i++)
                    {
                        // An unresolved reference leaves gob null and the name empty, and an empty
                        // name never matches an exclude word.
                        var ok = spawnedScrap[i].TryGet(out var netObj, null) && netObj != null;
                        var gob = ok ? netObj.GetComponent<GrabbableObject>() : null;
                        var name = gob != null && gob.itemProperties != null ? gob.itemProperties.itemName : "";

                        // The Scrapyard value goes in as it is, without either multiplier, and the
                        // piece counts as kept.
                        if (Scrapyard.Value(gob, out var value)) { scrapValues[i] = value; Kept++; continue; }
                        // The moon's own multiplier; the apparatus is left out of it.
                        var moonTimes = gob is LungProp ? 1f : MoonMods.ScrapTimes;

                        // Excluded items keep their value, bar the moon's multiplier.
                        if (Excluded(name))
                        {
                            // For example, 40 on a moon with a multiplier of 1.5 becomes 60.
                            if (moonTimes != 1f) scrapValues[i] = Mathf.RoundToInt(scrapValues[i] * moonTimes);
                            Kept++;
                            continue;
                        }

                        // For example, 30 with a sheet multiplier of 2 and a moon multiplier of
                        // 1.5 becomes 90.
                        scrapValues[i] = Mathf.RoundToInt(scrapValues[i] * Row.valueMultiplier * moonTimes);
                        Raised++;
                    }
                    // Once every value is settled.
                    Scrapyard.HostScatter();
                    Plugin.Log.LogInfo("Scrap: " + Raised + " piece(s) worth x" + Row.valueMultiplier + ", " + Kept + " left as they were.");
                }
                catch (System.Exception e) { Plugin.Log.LogWarning("Scrap values: " + e.Message); }
            }
        }

        [HarmonyPatch(typeof(StartOfRound), "PassTimeToNextDay")]
        private static class DayEndPatch
        {
            private static void Prefix()
            {
                // The compressor collection runs before the pile is counted.
                Compressor.HostCollect();
                TryHandover();
            }
        }

        // The host's hand-over: scrap resting in the ship is counted toward the
        // quota once, then taken out of the world.
        public static string LastHandover = "none";
        public static List<GrabbableObject> Aboard()
        {
            var pile = new List<GrabbableObject>();
            foreach (var g in Live.Items)
            {
                if (g == null || g.itemProperties == null || !g.itemProperties.isScrap) continue;
                // Only loose scrap in the ship room with a positive value counts.
                if (!g.isInShipRoom || g.isHeld || g.isPocketed || g.scrapValue <= 0) continue;
                pile.Add(g);
            }
            return pile;
        }

        public static int TryHandover()
        {
            try
            {
                var ship = StartOfRound.Instance;
                var time = TimeOfDay.Instance;
                // Only the host hands over, and never on a challenge file.
                if (ship == null || time == null || !ship.IsServer || ship.isChallengeFile) return 0;

                var pile = Aboard();
                var value = 0;
                foreach (var g in pile) value += g.scrapValue;
                // All or nothing: with a quota of 300 and 200 already fulfilled, 80 aboard (280)
                // is kept, while 120 aboard (320) is handed over whole.
                if (value <= 0 || time.quotaFulfilled + value < time.profitQuota)
                {
                    LastHandover = "kept: E$ " + value + " aboard, quota "
                        + time.quotaFulfilled + " / " + time.profitQuota;
                    return 0;
                }

                time.quotaFulfilled += value;
                time.UpdateProfitQuotaCurrentTime();

                foreach (var g in pile)
                {
                    // Spawned network objects are despawned, and anything else is destroyed
                    // locally.
                    var no = g.GetComponent<NetworkObject>();
                    if (no != null && no.IsSpawned) no.Despawn();
                    else Object.Destroy(g.gameObject);
                }

                LastHandover = pile.Count + " piece(s) worth E$ " + value
                    + " handed over; quota now " + time.quotaFulfilled + " / " + time.profitQuota;
                Plugin.Log.LogInfo("Salvage: " + LastHandover);
                Net.Send(Net.Kind.Salvage, value, -2, 0f, Vector3.zero, Vector3.zero);
                Announce(value);
                return value;
            }
            catch (System.Exception e)
            {
                Plugin.Log.LogWarning("Salvage handover: " + e.Message);
                return 0;
            }
        }

        // Six seconds after the hand-over, says so once.
        public static void Announce(int value)
        {
            // No tip is shown if Rig.Instance is missing.
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Later(value));
        }

        private static IEnumerator Later(int value)
        {
            yield return new WaitForSecondsRealtime(6f);
            // A tip body of "-" turns the tip off; otherwise the body is a format string and {0}
            // becomes the value.
            if (Row.tipBody == "-") yield break;
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Row.tipTitle,
                    string.Format(Row.tipBody, value), false, false, "LC_Tip1");
        }

        // Items whose name holds a word of the sheet's exclude list keep their
        // value, bar the moon's multiplier.
        private static bool Excluded(string itemName)
        {
            // Words are split on '|', and blank ones are skipped; a match is a case-insensitive
            // substring anywhere in the name.
            foreach (var word in Row.exclude.Split('|'))
                if (word.Trim().Length > 0 && itemName.IndexOf(word.Trim(),
                    System.StringComparison.OrdinalIgnoreCase) >= 0) return true;
            return false;
        }
    }
}
