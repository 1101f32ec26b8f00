using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Two gun slots and one melee slot, each with its own key. Slot 0 holds
    // the melee weapon, slots 1 and 2 the guns.
    //
    // A purchase with no room for it is refused before any credit is spent.
    internal static class WeaponSlots
    {
        /// <summary>
        /// The order matches held: slot 0 is melee, 1 and 2 are guns.
        /// </summary>
        public static readonly SlotsRow[] Rows = new SlotsRow[]
        {
            Slots.Melee, Slots.Gun1, Slots.Gun2
        };

        /// <summary>
        /// Indexed by slot number. Null means the slot is empty.
        /// </summary>
        static readonly string[] held = new string[3];
        static bool dirty = true;

        // Last refund, for the console.
        public static string Last = "none";
        public static int Refunded;

        public static void Dirty() { dirty = true; }

        static bool IsMelee(WeaponsRow w) { return w.slot == "melee"; }

        public static bool IsSlotWeapon(string id)
        {
            GunsRow[] guns = Guns.All;
            for (int i = 0; i < guns.Length; i++)
            {
                if (guns[i].id == id) return true;
            }
            WeaponsRow[] melee = Weapons.All;
            for (int i = 0; i < melee.Length; i++)
            {
                // The first row with this id decides, so a non-melee row gives false.
                if (melee[i].id == id) return IsMelee(melee[i]);
            }
            return false;
        }

        // Worked out again from the save, so a reconnect or a new day keeps
        // each gun in its slot. A gun no longer owned gives its slot up.
        static void Refresh()
        {
            // Cleared first. The table is built from scratch from the stored slot_ numbers, where
            // 0 means none.
            dirty = false;
            held[0] = held[1] = held[2] = null;

            // A gun without a slot of its own takes a free one; with none
            // free it is sold back.
            List<string> overBooked = new List<string>();
            List<string> lost = new List<string>();

            GunsRow[] guns = Guns.All;
            for (int i = 0; i < guns.Length; i++)
            {
                int slot = Cyberware.GetInt("slot_" + guns[i].id, 0);
                if (!Cyberware.Has(guns[i].id))
                {
                    if (slot != 0) Cyberware.SetInt("slot_" + guns[i].id, 0);
                    continue;
                }

                // The first gun in the sheet that claims a slot keeps it. A clash, or a 0, waits
                // for a free one. With three owned guns, two of them on slot 1, the second gets
                // slot 2 and the third is sold back.
                if ((slot == 1 || slot == 2) && held[slot] == null) held[slot] = guns[i].id;
                else overBooked.Add(guns[i].id);
            }
            foreach (string id in overBooked)
            {
                int free = held[1] == null ? 1
                         : held[2] == null ? 2 : 0;
                if (free != 0)
                {
                    held[free] = id;
                    Cyberware.SetInt("slot_" + id, free);
                }
                else
                {
                    lost.Add(id);
                }
            }

            // One melee weapon, whichever the sheet names first.
            WeaponsRow[] melee = Weapons.All;
            for (int i = 0; i < melee.Length; i++)
            {
                if (!IsMelee(melee[i]) || !Cyberware.Has(melee[i].id)) continue;
                if (held[0] == null) held[0] = melee[i].id;
                else lost.Add(melee[i].id);
            }

            foreach (string id in lost)
            {
                // Sold back for its shop price.
                int was = 0;
                ShopRow[] shop = Shop.All;
                for (int i = 0; i < shop.Length; i++)
                {
                    // The last matching shop row sets the price. With none the weapon is still
                    // revoked but nothing is paid.
                    if (shop[i].gives == "item" && shop[i].grants == id) was = shop[i].price;
                }

                Cyberware.Revoke(id);
                try { if (was > 0) Net.AddCredits(was); } catch (Exception) { }

                Refunded++;
                Last = id + " sold back for " + was;
                Plugin.Log.LogInfo("Weapon slots: " + Last + " (no slot for it).");
                try
                {
                    if (HUDManager.Instance != null)
                    {
                        HUDManager.Instance.DisplayTip("WEAPON SLOTS",
                            "You can carry two guns and one melee weapon. " + id.ToUpperInvariant()
                            + " was sold back for E$ " + was + ".",
                            false, false, "LC_Tip1");
                    }
                }
                catch (Exception) { }
            }

            // Cleared again after the revokes above, which leave the sold weapons out of held.
            dirty = false;
        }

        public static string In(int slot)
        {
            if (dirty) Refresh();
            return slot >= 0 && slot < held.Length ? held[slot] : null;
        }

        public static int SlotOf(string id)
        {
            if (dirty) Refresh();
            for (int i = 0; i < held.Length; i++)
            {
                if (held[i] != null && held[i] == id) return i;
            }
            return -1;
        }

        public static Key KeyFor(string id)
        {
            int slot = SlotOf(id);
            return slot >= 0 && Plugin.SlotKeys != null ? Plugin.SlotKeys[slot].Value : Key.None;
        }

        // Whether a purchase has room, and which slot is full when it has
        // not. The credits are not spent when it cannot.
        public static bool CanBuy(ShopRow row, out SlotsRow full)
        {
            // Defaults to the melee row. Anything already owned, or anything not an item, always
            // has room.
            full = Rows[0];
            if (row.gives != "item" || Cyberware.Has(row.grants)) return true;
            if (dirty) Refresh();

            GunsRow[] guns = Guns.All;
            for (int i = 0; i < guns.Length; i++)
            {
                if (guns[i].id != row.grants) continue;
                full = Rows[1];
                return held[1] == null || held[2] == null;
            }

            WeaponsRow[] melee = Weapons.All;
            for (int i = 0; i < melee.Length; i++)
            {
                if (melee[i].id != row.grants || !IsMelee(melee[i])) continue;
                full = Rows[0];
                return held[0] == null;
            }
            // A grant that is neither a gun nor a melee weapon is not slot-bound.
            return true;
        }

        public static bool HasRoomFor(string id)
        {
            if (dirty) Refresh();
            GunsRow[] guns = Guns.All;
            for (int i = 0; i < guns.Length; i++)
            {
                if (guns[i].id == id) return held[1] == null || held[2] == null;
            }
            WeaponsRow[] melee = Weapons.All;
            for (int i = 0; i < melee.Length; i++)
            {
                if (melee[i].id == id && IsMelee(melee[i])) return held[0] == null;
            }
            // Unlike CanBuy, an unknown id has no room.
            return false;
        }

        public static string Describe
        {
            get
            {
                if (dirty) Refresh();
                return "melee " + (held[0] ?? "-") + ", gun 1 " + (held[1] ?? "-") + ", gun 2 " + (held[2] ?? "-");
            }
        }
    }
}
