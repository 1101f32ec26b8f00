/*
 * Holds the single holster row, Belt, with a limit of 2, an overSpeed of 0.12 and its overload
 * tip, listed in All.
 */
namespace ChromeCompany.Sheets
{
    public static class Holsters
    {
        public static readonly HolstersRow Belt = new HolstersRow { id = "belt", limit = 2, overSpeed = 0.12f, tipTitle = "OVERLOADED", tipBody = "Too many weapons for your holsters. Sell one or install more holsters to move freely.", verified = false };
        public static readonly HolstersRow[] All = new HolstersRow[] { Belt };
    }
}
