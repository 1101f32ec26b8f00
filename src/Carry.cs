using UnityEngine;

namespace ChromeCompany
{
    // How much chrome fits on a player.
    //
    // The belt holster sets the base limit; gear rows can add to it.
    // Past the limit nothing stops you. You just move at the belt's
    // over-limit speed.
    internal static class Carry
    {
        /// <summary>
        /// The base limit and the over-limit speed always come from the belt row, whatever holster
        /// the player has.
        /// </summary>
        private static Sheets.HolstersRow Row
        {
            get { return Sheets.Holsters.Belt; }
        }

        // Holster points in use by the guns and weapons the player has.
        public static int Used
        {
            get
            {
                // A gun and a weapon row with the same id would both count, since the two sheets
                // are summed separately.
                int n = 0;
                foreach (Sheets.GunsRow g in Sheets.Guns.All)
                    if (Cyberware.Has(g.id))
                        n += g.holster;
                foreach (Sheets.WeaponsRow w in Sheets.Weapons.All)
                    if (Cyberware.Has(w.id))
                        n += w.holster;
                return n;
            }
        }

        public static int Max
        {
            get
            {
                // Upgrades only add on top of the belt limit; with no upgrades owned, Max is the
                // belt limit alone.
                int n = Row.limit;
                foreach (Sheets.UpgradesRow g in Sheets.Upgrades.All)
                    if (Cyberware.Has(g.id))
                        n += g.extraHolsters;
                return n;
            }
        }

        public static bool Over
        {
            // Strictly greater: carrying exactly Max points is still within the limit.
            get { return Used > Max; }
        }

        // 1 unless the player is carrying too much chrome.
        public static float MoveSpeed
        {
            get { return Over ? Row.overSpeed : 1f; }
        }

        // Shows the over-limit tip, only while the player is over
        // their holster limit.
        public static void WarnIfOver()
        {
            // Called repeatedly, this shows the tip again each time while over; nothing here
            // limits how often.
            if (Over && HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Row.tipTitle, Row.tipBody,
                                               true, false, "LC_Tip1");
        }
    }
}
