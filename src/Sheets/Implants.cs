/*
 * Lists fourteen implant rows, each tying a ware key and a display name to an integer load. The
 * loads add up to 79, with LoadCanto highest at 12 and LoadHeadlamp and LoadAmino lowest at 2.
 * Every row has verified false.
 */
namespace ChromeCompany.Sheets
{
    public static class Implants
    {
        /// <summary>
        /// Several ware keys are the same strings that Hud uses in shows, such as kiroshi_optics,
        /// eye_light, mantis_blades, sandevistan and holster_system. projectile_launcher is also
        /// the id of the Launchers row.
        /// </summary>
        public static readonly ImplantsRow LoadOptics = new ImplantsRow { id = "load_optics", ware = "kiroshi_optics", name = "Kiroshi Optics", load = 5, verified = false };
        public static readonly ImplantsRow LoadHeadlamp = new ImplantsRow { id = "load_headlamp", ware = "eye_light", name = "Built-in Headlamp", load = 2, verified = false };
        public static readonly ImplantsRow LoadMantis = new ImplantsRow { id = "load_mantis", ware = "mantis_blades", name = "Mantis Blades", load = 5, verified = false };
        public static readonly ImplantsRow LoadTendons = new ImplantsRow { id = "load_tendons", ware = "leg_tendons", name = "Reinforced Tendons", load = 5, verified = false };
        public static readonly ImplantsRow LoadSandy = new ImplantsRow { id = "load_sandy", ware = "sandevistan", name = "Berserk", load = 8, verified = false };
        public static readonly ImplantsRow LoadLauncher = new ImplantsRow { id = "load_launcher", ware = "projectile_launcher", name = "Projectile Launch System", load = 10, verified = false };
        public static readonly ImplantsRow LoadArmor = new ImplantsRow { id = "load_armor", ware = "subdermal_armor", name = "Subdermal Armor", load = 8, verified = false };
        public static readonly ImplantsRow LoadHolsters = new ImplantsRow { id = "load_holsters", ware = "holster_system", name = "Militech Weapon Holster System", load = 5, verified = false };
        public static readonly ImplantsRow LoadScrap = new ImplantsRow { id = "load_scrap", ware = "scrap_scanner", name = "Zetatech Scrap Scanner Optics", load = 3, verified = false };
        public static readonly ImplantsRow LoadPump = new ImplantsRow { id = "load_pump", ware = "blood_pump", name = "Blood Pump", load = 8, verified = false };
        public static readonly ImplantsRow LoadAmino = new ImplantsRow { id = "load_amino", ware = "amino", name = "Amino Blockers", load = 2, verified = false };
        public static readonly ImplantsRow LoadStim = new ImplantsRow { id = "load_stim", ware = "stim", name = "Healing Stim", load = 3, verified = false };
        public static readonly ImplantsRow LoadCanto = new ImplantsRow { id = "load_canto", ware = "canto_mk6", name = "Canto MK.6", load = 12, verified = false };
        public static readonly ImplantsRow LoadProcessor = new ImplantsRow { id = "load_processor", ware = "enhanced_processor", name = "Enhanced Processor", load = 3, verified = false };

        /// <summary>
        /// All holds the fourteen rows in declaration order. It sits below them so that every field
        /// is already set when the array initializer runs.
        /// </summary>
        public static readonly ImplantsRow[] All =
        {
            LoadOptics, LoadHeadlamp, LoadMantis, LoadTendons, LoadSandy, LoadLauncher, LoadArmor, LoadHolsters, LoadScrap, LoadPump, LoadAmino, LoadStim, LoadCanto, LoadProcessor
        };
    }
}
