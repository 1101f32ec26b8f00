/*
 * Works out which owned weapon sits in each slot and caches it in held until Dirty marks it stale;
 * In, SlotOf, KeyFor, CanBuy and Describe rebuild it first when stale. Refresh clears the slots
 * and keeps each owned gun in its stored slot 1 or 2 if that slot is still empty. It puts the
 * remaining guns in the first free gun slot and saves that choice, and gives slot 0 to the first
 * owned melee weapon in sheet order. Anything left over is revoked, refunded and announced with a
 * tip.
 */
using System.Collections.Generic;

namespace ChromeCompany
{
    // The three weapon slots: one melee weapon and two guns. A gun keeps the slot it was
    // given; an owned weapon with no free slot is taken back and its shop price refunded
    internal static class WeaponSlots
    {
        public static readonly Sheets.SlotsRow[] Rows = { Sheets.Slots.Melee, Sheets.Slots.Gun1, Sheets.Slots.Gun2 };
        /// <summary>
        /// Index 0 holds the melee weapon id and 1 and 2 the gun ids; null means the slot is empty.
        /// </summary>
        private static readonly string[] held = new string[3];
        /// <summary>
        /// Starts true so the first read builds the slots.
        /// </summary>
        private static bool dirty = true;
        public static int Refunded;
        public static string Last = "none";

        public static void Dirty()
        {
            dirty = true;
        }

        private static bool IsMelee(Sheets.WeaponsRow w)
        {
            return w.slot == "melee";
        }

        public static bool IsSlotWeapon(string id)
        {
            foreach (Sheets.GunsRow g in Sheets.Guns.All) if (g.id == id) return true;
            // A listed weapon counts only when its slot is melee; guns are checked first, so an id
            // in both lists counts as a gun.
            foreach (Sheets.WeaponsRow w in Sheets.Weapons.All) if (w.id == id) return IsMelee(w);
            return false;
        }

        private static void Refresh()
        {
            dirty = false;
            held[0] = held[1] = held[2] = null;
            List<string> guns = new List<string>();
            List<string> gone = new List<string>();
            foreach (Sheets.GunsRow g in Sheets.Guns.All)
            {
                int slot = Cyberware.GetInt("slot_" + g.id, 0);
                // A gun no longer owned has its stored slot reset to 0, so it claims no slot when
                // bought again.
                if (!Cyberware.Has(g.id)) { if (slot != 0) Cyberware.SetInt("slot_" + g.id, 0); continue; }
                // When two guns store the same slot, the one earlier in the sheet keeps it and the
                // later one joins the unplaced list, as does any stored value other than 1 or 2.
                if (slot == 1 || slot == 2) { if (held[slot] == null) { held[slot] = g.id; continue; } }
                guns.Add(g.id);
            }
            foreach (string id in guns)
            {
                // a gun with no free slot is sold back
                int away = held[1] == null ? 1 : held[2] == null ? 2 : 0;
                // Example: gun A stored in slot 1 and guns B and C unplaced; B gets slot 2, and C
                // finds none and is sold back.
                if (away == 0) { gone.Add(id); continue; }
                held[away] = id;
                Cyberware.SetInt("slot_" + id, away);
            }
            foreach (Sheets.WeaponsRow w in Sheets.Weapons.All)
                if (IsMelee(w) && Cyberware.Has(w.id))
                {
                    if (held[0] == null) held[0] = w.id; else gone.Add(w.id);
                }
            foreach (string id in gone)
            {
                int price = 0;
                foreach (Sheets.ShopRow row in Sheets.Shop.All)
                    if (row.gives == "item" && row.grants == id) price = row.price;
                Cyberware.Revoke(id);
                // A failed credit is ignored so the rest of the list is still handled.
                try { if (price > 0) Net.AddCredits(price); } catch (System.Exception) { }
                Refunded++;
                Last = id + " sold back for " + price;
                Plugin.Log.LogInfo("Weapon slots: " + Last + " (no slot for it).");
                try { if (HUDManager.Instance != null) HUDManager.Instance.DisplayTip("WEAPON SLOTS", "You can carry two guns and one melee weapon. " + id.ToUpperInvariant() + " was sold back for E$ " + price + ".", false, false, "LC_Tip1"); } catch (System.Exception) { }
            }
            dirty = false;
        }

        public static string In(int slot)
        {
            if (dirty) Refresh();
            // An out-of-range slot gives null rather than throwing.
            return slot < 0 || slot >= 3 ? null : held[slot];
        }

        public static int SlotOf(string id)
        {
            if (dirty) Refresh();
            for (int i = 0; i < 3; i++) if (held[i] != null && held[i] == id) return i;
            return -1;
        }

        public static UnityEngine.InputSystem.Key KeyFor(string id)
        {
            int slot = SlotOf(id);
            // A weapon in no slot, or no key list, gives Key.None; SlotKeys is indexed by slot
            // number.
            return slot >= 0 && Plugin.SlotKeys != null ? Plugin.SlotKeys[slot].Value : UnityEngine.InputSystem.Key.None;
        }

        public static bool CanBuy(Sheets.ShopRow row, out Sheets.SlotsRow full)
        {
            full = Rows[0];
            // Non-item rows and weapons already owned never block a purchase, so the Rows[0] set
            // above is then only a placeholder.
            if (row.gives != "item" || Cyberware.Has(row.grants)) return true;
            if (dirty) Refresh();
            foreach (Sheets.GunsRow g in Sheets.Guns.All)
                if (g.id == row.grants) { full = Rows[1]; return held[1] == null || held[2] == null; }
            foreach (Sheets.WeaponsRow w in Sheets.Weapons.All)
                if (w.id == row.grants && IsMelee(w)) { full = Rows[0]; return held[0] == null; }
            return true;
        }

        public static string Describe
        {
            get { if (dirty) Refresh(); return "melee " + (held[0] ?? "-") + ", gun 1 " + (held[1] ?? "-") + ", gun 2 " + (held[2] ?? "-"); }
        }
    }
}
