/*
 * Keeps the set of owned upgrade and item ids and a family of named integers, saved by the host in
 * the ES3 save file under one comma-joined key and a shared key prefix, while a guest keeps its
 * numbers only in memory and saves nothing. The combined cooldown, reload and health values are
 * worked out from the sheet rows of whatever is owned. On death SellAllOnDeath refunds ordinary
 * items and moves implants into a body list with a saved flag; ResolveBody later either gives them
 * back or refunds them, and Load restores any implant whose flag is still set. Starter credits and
 * start items are handed out once per save by the host, and Reset clears all of it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany;

internal static class Cyberware
{
    /// <summary>
    /// Ids from the upgrade and shop rows; being a set, granting an id twice has no effect.
    /// </summary>
    private static readonly HashSet<string> owned = new HashSet<string>();
    private const string SaveKey = "ChromeCompany_Owned";
    private const string NumberPrefix = "ChromeCompany_n_";
    /// <summary>
    /// Every prefixed key read or written since the game started; Reset deletes only the keys
    /// recorded here.
    /// </summary>
    private static readonly List<string> numberKeys = new List<string>();

    // A guest does not write to the host's save: its numbers are kept in memory instead.
    private static readonly Dictionary<string, int> guestNumbers = new Dictionary<string, int>();
    /// <summary>
    /// True whenever this machine is not the host.
    /// </summary>
    private static bool Guest { get { return !Net.IsHost; } }
    /// <summary>
    /// Read fresh on each use, so it follows whichever save file is current.
    /// </summary>
    private static string File { get { return GameNetworkManager.Instance.currentSaveFileName; } }

    // implants left with the body until it is known whether the body came home
    private static readonly List<string> withBody = new List<string>();
    /// <summary>
    /// Summary text for the last body outcome; "none" until ResolveBody handles a body.
    /// </summary>
    public static string LastBody = "none";

    public static bool Has(string id)
    {
        return owned.Contains(id);
    }

    // the product of the cooldown factors of every owned upgrade that is not switched
    // off; never below 0.05
    public static float CooldownTimes
    {
        get
        {
            // Rows with a factor of exactly 1 would not change the product and are skipped. For
            // example, two owned upgrades at 0.8 and 0.5 give 0.4; with 0.2 and 0.2 the 0.04 is
            // raised to the floor of 0.05.
            float times = 1f;
            foreach (Sheets.UpgradesRow row in Sheets.Upgrades.All)
            {
                if (row.cooldownTimes != 1f && owned.Contains(row.id) && !Netrunner.Off(row.id))
                {
                    times *= row.cooldownTimes;
                }
            }
            return Mathf.Max(0.05f, times);
        }
    }

    // same rule as the cooldown, kept between 0.1 and 4
    public static float ReloadTimes
    {
        get
        {
            // Worked the same way; for example, 0.5 and 0.1 give 0.05, which is raised to 0.1, and
            // 3 and 2 give 6, which is cut to 4.
            float times = 1f;
            foreach (Sheets.UpgradesRow row in Sheets.Upgrades.All)
            {
                if (row.reloadTimes != 1f && owned.Contains(row.id) && !Netrunner.Off(row.id))
                {
                    times *= row.reloadTimes;
                }
            }
            return Mathf.Clamp(times, 0.1f, 4f);
        }
    }

    public static int MaxHealth
    {
        get
        {
            // Summed over every owned row without the Netrunner.Off check that the cooldown and
            // reload use; Modes.MaxHealth combines it with the base health from the survival
            // sheet.
            int extra = 0;
            foreach (Sheets.UpgradesRow row in Sheets.Upgrades.All)
            {
                if (owned.Contains(row.id))
                {
                    extra += row.extraHealth;
                }
            }
            return Modes.MaxHealth(Sheets.Survival.PlayerHealth.maxHealth, extra);
        }
    }

    public static int WithBody
    {
        get { return withBody.Count; }
    }

    // On death the bought items are sold back for their refund; implants stay with the
    // body instead. Magazines and the ammo pool are emptied.
    public static int SellAllOnDeath()
    {
        int credits = 0;
        int sold = 0;
        foreach (Sheets.ShopRow row in Sheets.Shop.All)
        {
            // Only shop rows that give an item the player currently owns are sold or left with the
            // body.
            if (row.gives != "item" || !owned.Contains(row.grants))
            {
                continue;
            }
            // an implant stays with the body rather than being sold (see ResolveBody)
            if (row.store == "ripperdoc")
            {
                // The implant leaves the owned set and is flagged in the save, so Load can install
                // it again if the game ends before ResolveBody runs.
                withBody.Add(row.grants);
                owned.Remove(row.grants);
                SetInt("body_" + row.grants, 1);
                continue;
            }
            credits += Modes.Refund(row);
            sold++;
            owned.Remove(row.grants);
        }
        foreach (Sheets.GunsRow gun in Sheets.Guns.All)
        {
            // Each gun's stored mag_ number is set back to its magSize, and ReloadAmmo below makes
            // the guns read the new values.
            SetInt("mag_" + gun.id, gun.magSize);
        }
        AmmoPool.Empty();
        ReloadAmmo();
        WeaponSlots.Dirty();
        // Nothing was sold and no implant was left, so nothing changed: no save and no payout.
        if (sold == 0 && withBody.Count == 0)
        {
            return 0;
        }
        // Saved before the payout, so the changed ownership is kept even if paying out throws.
        Save();
        try
        {
            // Credits are paid only when a Terminal exists in the scene.
            if (UnityEngine.Object.FindObjectOfType<Terminal>() != null && credits > 0)
            {
                Net.AddCredits(credits);
            }
            if (HUDManager.Instance != null && sold > 0 && credits > 0)
            {
                HUDManager.Instance.DisplayTip("FLATLINED", "Your weapons were sold for E$ " + credits + ".", false, false, "LC_Tip1");
            }
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not pay out the death sale: " + ex.Message);
        }
        Plugin.Log.LogInfo("Died: " + sold + " item(s) sold for " + credits + ".");
        return credits;
    }

    // A save marked with the older flag has already had this many starter credits
    private const string OldStarterKey = "ChromeCompany_StarterGiven";
    /// <summary>
    /// The old flag holds no amount, so a save carrying it counts as having received this many.
    /// </summary>
    private const int OldStarterAmount = 400;

    public static int GiveStarterCredits(Terminal terminal)
    {
        Sheets.EconomyRow economy = Sheets.Economy.StarterCredits;
        try
        {
            // One payout, on the host.
            if (terminal == null || !terminal.IsServer)
            {
                return 0;
            }
            // Credits already given. Example: with economy.amount at 600 and only the old flag
            // present, had is 400 and 200 are paid; the new key then stores 600, so the next call
            // pays nothing.
            int had = 0;
            if (ES3.FileExists(File))
            {
                if (ES3.KeyExists(economy.saveKey, File))
                {
                    had = ES3.Load(economy.saveKey, File, 0);
                }
                else if (ES3.KeyExists(OldStarterKey, File))
                {
                    had = OldStarterAmount;
                }
            }
            int missing = economy.amount - had;
            if (missing <= 0)
            {
                return 0;
            }
            // The credits are synced to the clients first, and the full amount is recorded only
            // afterwards.
            terminal.groupCredits += missing;
            terminal.SyncGroupCreditsServerRpc(terminal.groupCredits, terminal.numberOfItemsInDropship);
            ES3.Save(economy.saveKey, economy.amount, File);
            Plugin.Log.LogInfo("Starter credits given: " + missing);
            return missing;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not give starter credits: " + ex.Message);
            return 0;
        }
    }

    public static int GiveStartItems(PlayerControllerB player)
    {
        int given = 0;
        try
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || !round.IsServer || player == null)
            {
                return 0;
            }
            foreach (Sheets.StartitemsRow row in Sheets.Startitems.All)
            {
                // Each row is given once per save, keyed by its saveKey; when the save file does
                // not exist yet, the row is given.
                if (ES3.FileExists(File) && ES3.KeyExists(row.saveKey, File))
                {
                    continue;
                }
                Item template = round.allItemsList.itemsList.Find(i => i != null && i.itemName == row.itemName);
                if (template == null || template.spawnPrefab == null)
                {
                    Plugin.Log.LogWarning("Start item not found in the game: " + row.itemName);
                    continue;
                }
                for (int copy = 0; copy < row.count; copy++)
                {
                    // Copies are spread sideways 0.25 apart; copy 2, for example, sits 0.5 to the
                    // right, 0.8 ahead and 0.6 up from the player.
                    Vector3 spot = player.transform.position + player.transform.forward * 0.8f + Vector3.up * 0.6f
                        + player.transform.right * (0.25f * copy);
                    // Parented to the elevator transform and flagged as in the ship room and
                    // elevator, so the item counts as lying inside the ship.
                    GameObject instance = UnityEngine.Object.Instantiate(template.spawnPrefab, spot, Quaternion.identity, round.elevatorTransform);
                    GrabbableObject grabbable = instance.GetComponent<GrabbableObject>();
                    grabbable.fallTime = 0f;
                    grabbable.isInShipRoom = true;
                    grabbable.isInElevator = true;
                    Unity.Netcode.NetworkObject network = instance.GetComponent<Unity.Netcode.NetworkObject>();
                    // Spawned over the network first, then parented again with its world position
                    // kept.
                    network.Spawn(false);
                    network.TrySetParent(instance.transform.parent, true);
                    given++;
                }
                // The marker is written only after every copy of the row is spawned, so a row that
                // throws partway through is tried again on the next call.
                ES3.Save(row.saveKey, true, File);
                Plugin.Log.LogInfo("Start item given: " + row.itemName);
            }
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not give start items: " + ex.Message);
        }
        return given;
    }

    public static void Load()
    {
        // Cleared before the guest check, so a guest always starts with nothing owned and no
        // in-memory numbers.
        owned.Clear();
        guestNumbers.Clear();
        WeaponSlots.Dirty();
        if (Guest)
        {
            Plugin.Log.LogInfo("Cyberware: joined as a guest, starting with nothing installed.");
            return;
        }
        try
        {
            if (ES3.FileExists(File) && ES3.KeyExists(SaveKey, File))
            {
                // Split on the commas that Save joins with; the empty string given when the key is
                // absent splits into one empty piece, which is skipped.
                foreach (string id in ES3.Load(SaveKey, File, "").Split(','))
                {
                    if (id.Length > 0) owned.Add(id);
                }
            }
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not load cyberware from the save: " + ex.Message);
        }
        // the old leg_tendons upgrade became two upgrades
        if (owned.Remove("leg_tendons"))
        {
            owned.Add(Sheets.Upgrades.SpringJoints.id);
            owned.Add(Sheets.Upgrades.SyntheticLungs.id);
            Save();
        }

        // implants that were left with a body are installed again
        withBody.Clear();
        foreach (Sheets.ShopRow row in Sheets.Shop.All)
        {
            if (row.gives == "item" && row.store == "ripperdoc" && GetInt("body_" + row.grants, 0) == 1)
            {
                owned.Add(row.grants);
                SetInt("body_" + row.grants, 0);
            }
        }

        Plugin.Log.LogInfo("Cyberware installed: " + (owned.Count == 0 ? "none" : string.Join(", ", owned)));
    }

    // The implants left with the body come back when the body was saved, and are sold
    // for their refund when it was not.
    public static void ResolveBody(bool saved)
    {
        // No implant is waiting on a body, so there is nothing to keep or sell.
        if (withBody.Count == 0)
        {
            return;
        }
        int sold = 0;
        // Counted before the list is cleared, for the summary below.
        int count = withBody.Count;
        foreach (string id in withBody)
        {
            // The flag is cleared either way, so Load will not install the implant again.
            SetInt("body_" + id, 0);
            if (saved)
            {
                owned.Add(id);
                continue;
            }
            // Every shop row that gives this id adds its refund, so two such rows would pay twice.
            foreach (Sheets.ShopRow row in Sheets.Shop.All)
            {
                if (row.gives == "item" && row.grants == id)
                {
                    sold += Modes.Refund(row);
                }
            }
        }
        withBody.Clear();
        Save();
        WeaponSlots.Dirty();
        LastBody = saved ? count + " piece(s) kept: the body came home" : count + " piece(s) sold for " + sold + ": the body was left behind";
        Plugin.Log.LogInfo("Body: " + LastBody + ".");
        try
        {
            // Credits are paid only when the body was left behind and the refund is above zero; a
            // failure is only logged.
            if (!saved && sold > 0)
            {
                Net.AddCredits(sold);
            }
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Body: " + ex.Message);
        }
    }

    public static void Grant(string id)
    {
        // Add returns false for an id already owned, so the save is written only on a real change.
        if (owned.Add(id))
        {
            Save();
            WeaponSlots.Dirty();
        }
    }

    public static void RevokeAll()
    {
        // Clears gear, body flags, magazines and the ammo pool, but leaves the starter markers and
        // the other saved numbers in place, unlike Reset.
        owned.Clear();
        foreach (string id in withBody)
        {
            SetInt("body_" + id, 0);
        }
        withBody.Clear();
        foreach (Sheets.GunsRow gun in Sheets.Guns.All)
        {
            SetInt("mag_" + gun.id, gun.magSize);
        }
        AmmoPool.Empty();
        Save();
        WeaponSlots.Dirty();
        ReloadAmmo();
    }

    public static void Revoke(string id)
    {
        if (owned.Remove(id))
        {
            Save();
            WeaponSlots.Dirty();
        }
    }

    public static void Reset()
    {
        owned.Clear();
        withBody.Clear();
        guestNumbers.Clear();
        WeaponSlots.Dirty();
        Quests.Reset();
        WeaponDrops.HostClear();
        // The empty owned list is saved before the keys are deleted below; Save itself does
        // nothing for a guest.
        Save();
        Psychosis.Reset();
        if (Guest)
        {
            // a guest has nothing saved to delete
            ReloadAmmo();
            return;
        }
        try
        {
            // Only keys recorded since the game started are deleted; a number never read or
            // written in this session stays in the save.
            foreach (string key in numberKeys)
            {
                if (ES3.KeyExists(key, File))
                {
                    ES3.DeleteKey(key, File);
                }
            }
            // Both starter markers are removed, so GiveStarterCredits pays the full amount again.
            foreach (string key in new[] { Sheets.Economy.StarterCredits.saveKey, OldStarterKey })
            {
                if (ES3.KeyExists(key, File))
                {
                    ES3.DeleteKey(key, File);
                }
            }
            foreach (Sheets.StartitemsRow row in Sheets.Startitems.All)
            {
                if (ES3.KeyExists(row.saveKey, File))
                {
                    ES3.DeleteKey(row.saveKey, File);
                }
            }
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not reset saved values: " + ex.Message);
        }
        ReloadAmmo();
    }

    // Every gun of the local rig loads its ammo again, so changed numbers take effect.
    public static void ReloadAmmo()
    {
        // With no local rig or player there are no guns to reload.
        if (Rig.Instance == null || Rig.Instance.Player == null)
        {
            return;
        }
        foreach (Gun gun in Rig.Instance.Guns)
        {
            if (gun != null)
            {
                gun.LoadAmmo();
            }
        }
    }

    public static int GetInt(string name, int fallback)
    {
        // A guest's numbers live only in memory and are lost when Load or Reset clears them.
        if (Guest)
        {
            int stored;
            return guestNumbers.TryGetValue(name, out stored) ? stored : fallback;
        }
        try
        {
            string key = NumberPrefix + name;
            // Recorded so that Reset can delete the key later.
            if (!numberKeys.Contains(key)) numberKeys.Add(key);
            // A missing file or key gives the fallback; an exception from ES3 is logged and also
            // gives the fallback.
            return ES3.FileExists(File) && ES3.KeyExists(key, File)
                ? ES3.Load(key, File, fallback)
                : fallback;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not read " + name + ": " + ex.Message);
            return fallback;
        }
    }

    public static void SetInt(string name, int value)
    {
        if (Guest)
        {
            guestNumbers[name] = value;
            return;
        }
        try
        {
            string key = NumberPrefix + name;
            if (!numberKeys.Contains(key)) numberKeys.Add(key);
            // The key is recorded before the write, so Reset will find it even if the write fails.
            ES3.Save(key, value, File);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not save " + name + ": " + ex.Message);
        }
    }

    private static void Save()
    {
        if (Guest)
        {
            // a guest's gear is its own: the host's save must not hold it
            return;
        }
        try
        {
            // Written as one comma-joined string, matching the split in Load.
            ES3.Save(SaveKey, string.Join(",", owned), File);
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Could not save cyberware: " + ex.Message);
        }
    }
}
