/*
 * Holds the ammunition types as four static rows, each giving an id, display name and unit word,
 * and lists them in All in declaration order. Code that indexes All depends on that order, which
 * places Shotgun before Large and Medium.
 */
namespace ChromeCompany.Sheets
{
    public sealed class AmmoRow
    {
        public string id;
        public string name;
        /// <summary>
        /// No row sets d or tag, so both are null in every row shown.
        /// </summary>
        public string d;
        public string tag;
        public string unit;
        public bool verified;
    }

    /// <summary>
    /// Ammunition types.
    /// </summary>
    public static class Ammo
    {
        /// <summary>
        /// Rounds and shells are the only unit words used; Shotgun is the only row with shells.
        /// </summary>
        public static readonly AmmoRow Small = new AmmoRow{id = "small", name = "Light ammo", unit = "rounds", verified = false};
        public static readonly AmmoRow Shotgun = new AmmoRow{id = "shotgun", name = "Shotgun ammo", unit = "shells", verified = false};
        public static readonly AmmoRow Large = new AmmoRow{id = "large", name = "Heavy ammo", unit = "rounds", verified = false};
        public static readonly AmmoRow Medium = new AmmoRow{id = "medium", name = "Medium ammo", unit = "rounds", verified = false};

        /// <summary>The full table.</summary>
        public static readonly AmmoRow[] All = new AmmoRow[]{Small, Shotgun, Large, Medium};
    }
}
