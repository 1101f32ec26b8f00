/*
 * Defines a fixed table of seventeen arcade rounds as static ArcadeRow values, each built with an
 * object initializer that sets the same fields, and gathers them into one array for code that
 * needs to walk the whole table. Fields that hold several values pack them into one string, with
 * entries separated by a pipe, and a lone hyphen stands for an empty value. Every row has weight
 * 1, tipBody "-" and verified false, and only Pacifist sets gameTimes to 2. Nothing here splits,
 * computes or checks these values; the strings are stored exactly as written.
 */
namespace ChromeCompany.Sheets {
    /// <summary>
    /// Each spawns entry holds five colon-separated parts: a name, a count, two numbers and a
    /// placement word. In Bots, for example, "SeekerMine:4-6:10:16:out" has a name, a count, 10, 16
    /// and out. The count is either one number or a hyphenated range such as 4-6. In every row the
    /// second of the two numbers is at least the first, as in 8.5:15, and they can be equal, as in
    /// 14:14. The placement word is in, out or any. Ammo entries pair a kind with an amount, such
    /// as small:300, and gives lists item ids. Modifier is set apart from the irradiated and
    /// eclipsed flags, so Reaper has both a modifier and irradiated set to true.
    /// </summary>
    public static class Arcade {
        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow Stalkers = new ArcadeRow {
            id = "stalkers", name = "Stalkers", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = false, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "CyberPsycho:16:9:17:any", turrets = 0, sleepers = 0, gives = "unity|eye_light|scrap_scanner", ammo = "-", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow ScavRaid = new ArcadeRow {
            id = "scav_raid", name = "Scav Raid", weight = 1, modifier = "scav_infested", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "-", turrets = 0, sleepers = 0, gives = "saratoga|testera|errata|eye_light|kiroshi_optics|stim|subdermal_armor|blood_pump|synthetic_lungs|spring_joints|holster_system", ammo = "small:300|shotgun:20", load = 80, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow Bots = new ArcadeRow {
            id = "bots", name = "BOTS", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "none", hunters = false, horde = false, normalScavs = false, extras = false, smasherMusic = true, gameTimes = 1f, spawns = "RadMechAI:1:10:16:out|SeekerMine:4-6:10:16:out|Drone:4-6:10:16:out|SpringManAI:2-4:10:16:out|SeekerMine:8-12:8.5:15:in|SpringManAI:3-5:8.5:15:in", turrets = 0, sleepers = 0, gives = "canto_mk6|lexington|enhanced_processor|stim|eye_light|shock_absorbers", ammo = "-", load = 25, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow Pacifist = new ArcadeRow {
            id = "pacifist", name = "Pacifist", weight = 1, modifier = "irradiated", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 2f, spawns = "-", turrets = 0, sleepers = 0, gives = "synthetic_lungs|spring_joints|eye_light|stim|propulsion_system", ammo = "-", load = 30, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow Reaper = new ArcadeRow {
            id = "reaper", name = "Reaper's Callin' My Name", weight = 1, modifier = "scav_infested", irradiated = true, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = false, gameTimes = 1f, spawns = "AdamSmasher:1:14:14:out|CyberPsycho:1:10:10:any", turrets = 0, sleepers = 0, gives = "all_cyberware|kolac|copperhead", ammo = "large:40|medium:500", load = 30, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow GanicAndBroke = new ArcadeRow {
            id = "ganic_and_broke", name = "'Ganic and Broke", weight = 1, modifier = "-", irradiated = false, eclipsed = true, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "-", turrets = 0, sleepers = 0, gives = "slaught", ammo = "-", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow BirdWatching = new ArcadeRow {
            id = "bird_watching", name = "Bird Watching", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "RadMechAI:20:9:16:out|MiniOldBird:10:8:11:in", turrets = 0, sleepers = 20, gives = "synthetic_lungs|eye_light|spring_joints|nue|errata", ammo = "-", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow TurretFactory = new ArcadeRow {
            id = "turret_factory", name = "Turret Factory", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "-", turrets = 40, sleepers = 0, gives = "canto_mk6|eye_light|unity|combat_knife", ammo = "-", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow HouseDogs = new ArcadeRow {
            id = "house_dogs", name = "House Dogs", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "MouthDogAI:10:8.5:10:in|MouthDogAI:3:8.5:10:out", turrets = 0, sleepers = 0, gives = "testera|eye_light|baseball_bat|spring_joints|slaught", ammo = "-", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow PestControl = new ArcadeRow {
            id = "pest_control", name = "Pest Control", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "SandSpiderAI:8:8.5:13:in|IrradiatedSandSpiderAI:6:8.5:13:in|HoarderBugAI:30:8.5:13:in", turrets = 0, sleepers = 0, gives = "pulsar|kiroshi_optics|scrap_scanner|eye_light|pain_converter|holster_system|unity|baseball_bat|amino", ammo = "-", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow Johnny = new ArcadeRow {
            id = "johnny", name = "Johnny Silverhand", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "AdamSmasher:1:9:9:out", turrets = 0, sleepers = 0, gives = "malorian|synthetic_lungs|spring_joints|eye_light|blood_pump|subdermal_armor|errata|sandevistan|holster_system", ammo = "medium:500", load = 60, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow RogueAi = new ArcadeRow {
            id = "rogue_ai", name = "Rogue AI", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "Cerberus:1:9.5:9.5:out", turrets = 0, sleepers = 0, gives = "spring_joints|eye_light|lexington|combat_knife|stim|propulsion_system|scrap_scanner", ammo = "-", load = 40, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow Hax = new ArcadeRow {
            id = "hax", name = "Hax", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = false, smasherMusic = true, gameTimes = 1f, spawns = "Netrunner:10:8.5:10:in|SeekerMine:2-3:9:14:in", turrets = 8, sleepers = 0, gives = "canto_mk6|kiroshi_optics|enhanced_processor|unity|eye_light", ammo = "-", load = 25, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow SecurityBreach = new ArcadeRow {
            id = "security_breach", name = "Security Breach", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = false, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "Horde:1:10:10:any|Horde:1:13:13:any|Horde:1:15:15:any|Drone:4-6:10:16:out", turrets = 0, sleepers = 0, gives = "lexington|crusher|subdermal_armor|stim|holster_system|baseball_bat|eye_light", ammo = "small:300|shotgun:30", load = 20, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow DayCare = new ArcadeRow {
            id = "day_care", name = "Day Care", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = false, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "CaveDwellerAI:20:9:13:in", turrets = 0, sleepers = 0, gives = "kiroshi_optics|baseball_bat|nue|stim|eye_light", ammo = "medium:80", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow JesterMaxxing = new ArcadeRow {
            id = "jester_maxxing", name = "Jester Maxxing", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "JesterAI:3:9:11:in|JesterAI:2:11:13:out", turrets = 0, sleepers = 0, gives = "combat_knife|saratoga|eye_light|scrap_scanner|stim|spring_joints|synthetic_lungs|shock_absorbers", ammo = "small:100", load = 20, tipBody = "-", verified = false,
        };

        /// <summary>Minigame catalog with spawn rules, loot, ammo, and station tips.</summary>
        public static readonly ArcadeRow BaboonBeater = new ArcadeRow {
            id = "baboon_beater", name = "Baboon Beater", weight = 1, modifier = "-", irradiated = false, eclipsed = false, gameSpawns = "same", hunters = true, horde = true, normalScavs = true, extras = true, smasherMusic = true, gameTimes = 1f, spawns = "BaboonBirdAI:40:8.5:13:out", turrets = 0, sleepers = 0, gives = "pain_converter|baseball_bat|slaught|eye_light|kiroshi_optics", ammo = "-", load = 0, tipBody = "-", verified = false,
        };

        /// <summary>
        /// Lists every row declared above, once each and in declaration order, seventeen in all. C#
        /// runs static field initializers in textual order, so this array must stay below the rows
        /// it names; if it were moved above them, it would capture null references. A new row is
        /// not picked up automatically and must be added here as well. A row named twice would show
        /// up twice when the array is iterated.
        /// </summary>
        public static readonly ArcadeRow[] All = new[] { Stalkers, ScavRaid, Bots, Pacifist, Reaper, GanicAndBroke, BirdWatching, TurretFactory, HouseDogs, PestControl, Johnny, RogueAi, Hax, SecurityBreach, DayCare, JesterMaxxing, BaboonBeater };
    }
}
