/*
 * Keeps one shared round count per ammunition kind under "pool_" plus the kind in Cyberware's
 * integer store. Get builds a missing pool once from owned guns. Add changes it but never below
 * zero. Empty zeroes each listed kind, Used checks ownership, and Row finds the kind's row.
 */
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    internal static class AmmoPool
    {
        public static int Get(string kind)
        {
            int n = Cyberware.GetInt("pool_" + kind, -1);
            if (n >= 0) return n;
            n = 0;
            // Each owned gun of this kind adds its stored reserve, or its starting ammo if none is
            // stored, with negatives counted as zero.
            foreach (var g in Guns.All) if (g.ammo == kind && Cyberware.Has(g.id)) n += Mathf.Max(0, Cyberware.GetInt("reserve_" + g.id, g.startAmmo));
            Cyberware.SetInt("pool_" + kind, n);      // migrate from the per-gun model
            return n;
        }

        public static void Add(string kind, int rounds) { Cyberware.SetInt("pool_" + kind, Mathf.Max(0, Get(kind) + rounds)); }

        /// <summary>Sets every ammunition pool to zero.</summary>
        public static void Empty() { foreach (var a in Ammo.All) Cyberware.SetInt("pool_" + a.id, 0); }

        public static bool Used(string kind) { foreach (var g in Guns.All) if (g.ammo == kind && Cyberware.Has(g.id)) return true; return false; }

        public static AmmoRow Row(string kind)
        {
            foreach (var a in Ammo.All) if (a.id == kind) return a;
            // Unknown kinds fall back to the first ammo row.
            return Ammo.All[0];
        }
    }
}
