/*
 * Keeps the set of bought upgrade ids in memory and mirrors it to the host's ES3 save as one
 * comma-joined string, alongside prefixed integer values that a guest keeps in memory instead.
 * Load rebuilds the set after a save is loaded, and the cooldown and health properties read it. On
 * death, SellAllOnDeath refunds weapons and moves ripperdoc parts into a pending list. ResolveBody
 * later either puts those parts back or refunds them. Starter credits and start items are handed
 * out on the server once per save, each tracked by its own save key.
 */
using GameNetcodeStuff;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Unity.Netcode;

namespace ChromeCompany
{
    // Everything bought, kept with the save (keys ChromeCompany_Owned, ChromeCompany_n_*).
    // On death weapons are sold back; ripperdoc parts stay with the body and come back
    // only if the body does. Only the host's save keeps them: a guest starts with nothing.
    internal static class Cyberware
    {
        const string SaveKey = "ChromeCompany_Owned"; // comma-separated Unlockable ids
        const string NumberPrefix = "ChromeCompany_n_";
        const string OldStarterKey = "ChromeCompany_StarterGiven"; // before csv numbers [starter]
        const int OldStarterAmount = 400;
        /// <summary>
        /// Read on every call, so each read and write goes to whichever save file is current at
        /// that moment.
        /// </summary>
        private static string File { get { return GameNetworkManager.Instance.currentSaveFileName; } }
        private static bool Guest { get { return !Net.IsHost; } }
        /// <summary>
        /// A set, so granting an id that is already owned changes nothing and skips the save.
        /// </summary>
        private static readonly HashSet<string> owned = new HashSet<string>();
        /// <summary>
        /// Collects each prefixed key read or written this session, so Reset knows which keys to
        /// delete; keys not touched since start-up are not in it.
        /// </summary>
        private static readonly List<string> numberKeys = new List<string>(); // saved values [n_]
        private static readonly Dictionary<string, int> guestNumbers = new Dictionary<string, int>();
        /// <summary>
        /// Ripperdoc ids taken out of owned at death, waiting for ResolveBody to keep or refund
        /// them.
        /// </summary>
        private static readonly List<string> withBody = new List<string>(); // parts worn out the door [body]
        public static string LastBody = "none";

        public static bool Has(string id) { return owned.Contains(id); }

        // every bought upgrade that changes the cooldown, multiplied together
        public static float CooldownTimes
        {
            get
            {
                // Multiplies the cooldownTimes of owned rows that Netrunner has not switched off;
                // rows at exactly 1 are skipped. For example 0.8 and 0.5 give 0.4.
                float times = 1;
                foreach (Sheets.UpgradesRow row in Sheets.Upgrades.All)
                    if (row.cooldownTimes != 1 && owned.Contains(row.id) && !Netrunner.Off(row.id)) times *= row.cooldownTimes;
                // Floor at 0.05: five owned rows of 0.5 would give 0.03125, which becomes 0.05.
                return Mathf.Max(0.05f, times);
            }
        }

        public static int MaxHealth
        {
            get
            {
                // Base health plus extraHealth of each owned row, with no Netrunner check; base
                // 100 with rows of +25 and +50 gives 175.
                int health = Sheets.Survival.PlayerHealth.maxHealth;
                foreach (Sheets.UpgradesRow row in Sheets.Upgrades.All)
                    if (owned.Contains(row.id)) health += row.extraHealth;
                return health;
            }
        }

        // once it is known whether the body came home: the parts are kept or refunded [body]
        public static int WithBody { get { return withBody.Count; } }
        public static void ResolveBody(bool saved)
        {
            if (withBody.Count == 0) return;
            // The count is taken before the loop because the list is cleared afterwards.
            int refund = 0, items = withBody.Count;
            foreach (string id in withBody)
            {
                // The body flag is zeroed in both branches, so Load will not restore this part
                // again.
                SetInt("body_" + id, 0); // the key never outlives the night
                if (saved)
                {
                    owned.Add(id);
                }
                else
                {
                    // Sums price * refund / 100 in integer division over each item row granting
                    // the id: price 333 at refund 50 gives 166.
                    foreach (Sheets.ShopRow row in Sheets.Shop.All)
                        if (row.gives == "item" && row.grants == id) refund += row.price * row.refund / 100;
                }
            }
            withBody.Clear();
            Save();
            WeaponSlots.Dirty();
            LastBody = saved ? items + " piece(s) kept: the body came home" : items + " piece(s) sold for " + refund + ": the body was left behind";
            Plugin.Log.LogInfo("Body: " + LastBody + ".");
            // Credits are paid after the save and log, and a failure here only logs a warning.
            try { if (!saved && refund > 0) Net.AddCredits(refund); }
            catch (Exception e) { Plugin.Log.LogWarning("Body: " + e.Message); }
        }

        public static void Grant(string id) { if (owned.Add(id)) { Save(); WeaponSlots.Dirty(); } }
        public static void Revoke(string id) { if (owned.Remove(id)) { Save(); WeaponSlots.Dirty(); } }

        // called after every save load; a guest starts with nothing installed [mp]
        public static void Load()
        {
            owned.Clear();
            guestNumbers.Clear(); // numbers the old save took in must not come along
            WeaponSlots.Dirty();
            // A guest returns before any save is read, so its owned set stays empty.
            if (Guest) { Plugin.Log.LogInfo("Cyberware: joined as a guest, starting with nothing installed."); return; }
            try
            {
                if (ES3.FileExists(File) && ES3.KeyExists(SaveKey, File))
                {
                    // Empty pieces from splitting are skipped, so an empty saved string installs
                    // nothing.
                    foreach (string id in ES3.Load<string>(SaveKey, File, "").Split(','))
                        if (id.Length > 0) owned.Add(id);
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Could not load cyberware from the save: " + e.Message); }
            withBody.Clear();
            // A ripperdoc part whose body_ flag is still 1 in the save goes back into owned and
            // has its flag zeroed; owned itself is written on the next Save.
            foreach (Sheets.ShopRow row in Sheets.Shop.All)
                if (row.gives == "item" && row.store == "ripperdoc" && GetInt("body_" + row.grants, 0) == 1)
                {
                    owned.Add(row.grants);
                    SetInt("body_" + row.grants, 0);
                }
            Plugin.Log.LogInfo("Cyberware installed: " + (owned.Count == 0 ? "none" : string.Join(", ", owned)));
        }

        // numbers kept in the save file; a guest keeps them in memory only [n_]
        public static int GetInt(string name, int fallback)
        {
            // A guest reads the in-memory map only, never the host's file.
            if (Guest)
            {
                int valueG;
                return guestNumbers.TryGetValue(name, out valueG) ? valueG : fallback;
            }
            try
            {
                string key = NumberPrefix + name;
                if (!numberKeys.Contains(key)) numberKeys.Add(key);
                // The file and the key are both checked, so a missing file returns the fallback
                // without an error.
                return ES3.FileExists(File) && ES3.KeyExists(key, File) ? ES3.Load<int>(key, File, fallback) : fallback;
            }
            catch (Exception e) { Plugin.Log.LogWarning("Could not read " + name + ": " + e.Message); return fallback; }
        }

        public static void SetInt(string name, int value)
        {
            if (Guest) { guestNumbers[name] = value; return; }
            try
            {
                string key = NumberPrefix + name;
                if (!numberKeys.Contains(key)) numberKeys.Add(key);
                ES3.Save<int>(key, value, File);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Could not save " + name + ": " + e.Message); }
        }

        // back to stock: nothing installed, quests and psychosis reset, saved numbers,
        // starter credits and start items cleared, every gun reloaded [full]
        public static void Reset()
        {
            // Clears memory first, so the Save below writes an empty owned list for the host.
            owned.Clear();
            withBody.Clear();
            guestNumbers.Clear();
            WeaponSlots.Dirty();
            Quests.Reset();
            Save();
            Psychosis.Reset();
            // A guest has no saved keys to delete, so it only reloads guns.
            if (Guest) { ReloadAmmo(); return; }
            try
            {
                // Deletes the prefixed keys recorded this session, then the starter-credit keys,
                // then each start-item key, so credits and items are given again.
                foreach (string key in numberKeys)
                    if (ES3.KeyExists(key, File)) ES3.DeleteKey(key, File);
                foreach (string key in new[] { Sheets.Economy.StarterCredits.saveKey, OldStarterKey })
                    if (ES3.KeyExists(key, File)) ES3.DeleteKey(key, File);
                foreach (Sheets.StartitemsRow row in Sheets.Startitems.All)
                    if (ES3.KeyExists(row.saveKey, File)) ES3.DeleteKey(row.saveKey, File);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Could not reset saved values: " + e.Message); }
            ReloadAmmo();
        }

        private static void ReloadAmmo() // every gun back to a full magazine
        {
            // Does nothing until the local rig and its player exist.
            if (Rig.Instance == null || Rig.Instance.Player == null) return;
            foreach (Gun gun in Rig.Instance.Guns) if (gun != null) gun.LoadAmmo();
        }

        // a dead runner's weapons are sold back for their refund share; ripperdoc parts go
        // with the body (body_<id>=1) until ResolveBody; magazines are refilled [death]
        public static int SellAllOnDeath()
        {
            int refund = 0, sold = 0;
            foreach (Sheets.ShopRow row in Sheets.Shop.All)
            {
                // Only item rows whose granted id is currently owned are handled.
                if (row.gives != "item" || !owned.Contains(row.grants)) continue;
                if (row.store == "ripperdoc")
                {
                    // The part leaves owned but is flagged body_<id>=1 in numbers, so a reload
                    // before ResolveBody restores it.
                    withBody.Add(row.grants); // parts worn out the door: the body keeps them to morning
                    owned.Remove(row.grants);
                    SetInt("body_" + row.grants, 1);
                    continue;
                }
                // Same integer share as in ResolveBody: price 200 at 40 gives 80.
                refund += row.price * row.refund / 100;
                sold++;
                owned.Remove(row.grants);
            }
            // Each gun's saved magazine is set to its full size, and the ammo pool is emptied,
            // whether or not anything was sold.
            foreach (Sheets.GunsRow gun in Sheets.Guns.All) SetInt("mag_" + gun.id, gun.magSize);
            AmmoPool.Empty();
            ReloadAmmo();
            WeaponSlots.Dirty();
            // With nothing sold and no parts carried, returns before Save and without paying or
            // showing a tip.
            if (sold == 0 && withBody.Count == 0) return 0;
            Save();
            try
            {
                // Credits are added only when a Terminal exists and the refund is positive; the
                // tip shows only if a weapon was sold.
                if (UnityEngine.Object.FindObjectOfType<Terminal>() != null && refund > 0) Net.AddCredits(refund);
                if (HUDManager.Instance != null && sold > 0)
                    HUDManager.Instance.DisplayTip("FLATLINED", "Your weapons were sold for E$ " + refund + ".", false, false, "LC_Tip1");
            }
            catch (Exception e) { Plugin.Log.LogWarning("Could not pay out the death sale: " + e.Message); }
            Plugin.Log.LogInfo("Died: " + sold + " item(s) sold for " + refund + ".");
            return refund;
        }

        // topped up once per save, on the server, to the starter amount [join]
        public static int GiveStarterCredits(Terminal terminal)
        {
            Sheets.EconomyRow row = Sheets.Economy.StarterCredits;
            try
            {
                if (terminal == null || !terminal.IsServer) return 0;
                int given = 0;
                if (ES3.FileExists(File))
                {
                    // The old flag counts as 400 already given. With an amount of 500, that leaves
                    // 100 to add.
                    if (ES3.KeyExists(row.saveKey, File)) given = ES3.Load<int>(row.saveKey, File, 0);
                    else if (ES3.KeyExists(OldStarterKey, File)) given = OldStarterAmount;
                }
                int missing = row.amount - given;
                // Zero or negative means nothing is owed, so a lowered amount never takes credits
                // away.
                if (missing <= 0) return 0;
                terminal.groupCredits += missing;
                // The new total is pushed through the terminal's server RPC along with the
                // dropship item count.
                terminal.SyncGroupCreditsServerRpc(terminal.groupCredits, terminal.numberOfItemsInDropship);
                // Stores the full amount, so a second call finds missing = 0.
                ES3.Save<int>(row.saveKey, row.amount, File);
                Plugin.Log.LogInfo("Starter credits given: " + missing);
                return missing;
            }
            catch (Exception e) { Plugin.Log.LogWarning("Could not give starter credits: " + e.Message); return 0; }
        }

        // for every startitems.csv row not yet received in this save, new copies of it are
        // placed in the ship; each is spawned on the server [start]
        public static int GiveStartItems(PlayerControllerB player)
        {
            int given = 0;
            try
            {
                StartOfRound round = StartOfRound.Instance;
                if (round == null || !round.IsServer || player == null) return 0;
                foreach (Sheets.StartitemsRow row in Sheets.Startitems.All)
                {
                    // A row whose key is already in the save was received before and is skipped.
                    if (ES3.FileExists(File) && ES3.KeyExists(row.saveKey, File)) continue;
                    var row1 = row;
                    Item itemType = round.allItemsList.itemsList.Find(i => i != null && i.itemName == row1.itemName);
                    // An unknown item is skipped without saving its key, so it is tried again on
                    // the next call.
                    if (itemType == null || itemType.spawnPrefab == null)
                    {
                        Plugin.Log.LogWarning("Start item not found in the game: " + row.itemName);
                        continue;
                    }
                    for (int i = 0; i < row.count; i++)
                    {
                        // Copies stand 0.8 ahead and 0.6 up, each 0.25 further right: the third
                        // copy (i = 2) is 0.5 to the right.
                        Vector3 position = player.transform.position + player.transform.forward * 0.8f + Vector3.up * 0.6f + player.transform.right * (0.25f * i);
                        GameObject gameObject = UnityEngine.Object.Instantiate(itemType.spawnPrefab, position, Quaternion.identity, round.elevatorTransform);
                        GrabbableObject grabbable = gameObject.GetComponent<GrabbableObject>();
                        grabbable.fallTime = 0f;
                        grabbable.isInShipRoom = true;
                        grabbable.isInElevator = true;
                        NetworkObject networkObject = gameObject.GetComponent<NetworkObject>();
                        // Spawned on the network first, then parented to the ship transform with
                        // its world position kept.
                        networkObject.Spawn();
                        networkObject.TrySetParent(gameObject.transform.parent, true);
                        given++;
                    }
                    // Marked received only after all its copies are spawned.
                    ES3.Save<bool>(row.saveKey, true, File);
                    Plugin.Log.LogInfo("Start item given: " + row.itemName);
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Could not give start items: " + e.Message); }
            return given;
        }

        private static void Save()
        {
            // A guest never writes to the save file.
            if (Guest) return;
            try { ES3.Save<string>(SaveKey, string.Join(",", owned), File); }
            catch (Exception e) { Plugin.Log.LogWarning("Could not save cyberware: " + e.Message); }
        }
    }
}
