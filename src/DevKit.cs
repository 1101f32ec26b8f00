/*
 * Installs the developer kit. Every installed gun other than Pulsar and Burya is handed back and
 * refunded at its shop price. The two kit guns are then granted with full magazines and their
 * reserves set to fixed targets, followed by the listed cyberware. The cyberware load limit is
 * raised to at least Economy.DevKit.amount, and a summary is left in Last and the log.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Development kit: Pulsar and Burya with full reserves, plus every listed piece of cyberware.
    internal static class DevKit
    {
        private static readonly string[] Wares = { "spring_joints", "synthetic_lungs", "shock_absorbers",
            "pain_converter", "propulsion_system", "subdermal_armor", "blood_pump", "kiroshi_optics",
            "scrap_scanner", "holster_system", "stim", "eye_light", "sandevistan", "canto_mk6",
            "enhanced_processor", "mantis_blades", "projectile_launcher", "amino" };
        private static readonly string[] KitGuns = { "pulsar", "burya" };
        /// <summary>
        /// Parallel to KitGuns by index: 300 for pulsar and 30 for burya.
        /// </summary>
        private static readonly int[] Reserves = { 300, 30 };
        public static string Last = "none";

        public static void Give()
        {
            // Hand back every other installed gun first, refunding its shop price.
            var removed = new List<string>();
            int refund = 0;
            foreach (GunsRow gun in Guns.All)
            {
                bool kit = Array.IndexOf(KitGuns, gun.id) >= 0;
                if (!kit && Cyberware.Has(gun.id))
                {
                    foreach (ShopRow shop in Shop.All)
                        if (shop.gives == "item" && shop.grants == gun.id) refund += shop.price;
                    Gun held = Rig.Instance != null ? Rig.Instance.GunFor(gun.id) : null;
                    // Retracts only when the rig's gun for this id really is this gun, before the
                    // grant is revoked.
                    if (held != null && held.Row.id == gun.id) held.Retract();
                    Cyberware.Revoke(gun.id);
                    removed.Add(gun.name + " handed back");
                }
            }
            if (refund > 0) Net.AddCredits(refund);

            for (int k = 0; k < KitGuns.Length; k++)
            {
                foreach (GunsRow gun in Guns.All)
                {
                    if (gun.id != KitGuns[k]) continue;
                    Cyberware.Grant(gun.id);
                    // Each magazine is set straight to the gun's magSize, so it is full.
                    Cyberware.SetInt("mag_" + gun.id, gun.magSize);
                    if (Rig.Instance != null)
                    {
                        Gun made = Rig.Instance.GunFor(gun.id);
                        if (made != null && made.Row.id == gun.id) made.LoadAmmo();
                    }
                    // The difference targets exactly the reserve amount. For example, holding 120
                    // adds 180; holding more than the target passes a negative amount.
                    AmmoPool.Add(gun.ammo, Reserves[k] - AmmoPool.Get(gun.ammo));
                }
            }
            foreach (string ware in Wares) Cyberware.Grant(ware);
            // Only raises the limit, never lowers it. For example, a limit of 50 with an amount of
            // 80 raises it by 30.
            if (Psychosis.Limit < Economy.DevKit.amount) Psychosis.RaiseLimit(Economy.DevKit.amount - Psychosis.Limit);
            WeaponSlots.Dirty();
            Carry.WarnIfOver();
            Last = "Dev kit installed, free: Pulsar (" + AmmoPool.Get(AmmoPool.Row("medium").id).ToString() +
                " medium in reserve), Burya (" + AmmoPool.Get(AmmoPool.Row("large").id).ToString() +
                " large in reserve) and " + Wares.Length + " pieces of cyberware." +
                (removed.Count > 0 ? " " + string.Join(", ", removed.ToArray()) + " (E$ " + refund + " back)." : "") +
                "\nCyberware load: " + Psychosis.Load + " / " + Psychosis.Limit + ".\nWeapons: " + WeaponSlots.Describe + ".";
            Plugin.Log.LogInfo("Dev kit: " + Last.Replace("\n", " "));
        }
    }
}
