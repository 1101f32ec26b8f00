/*
 * Holds fixed tuning tables as code: each static class is one sheet, each public static readonly
 * field is one row built with an object initializer, and each class's All array gathers that
 * sheet's rows. Nothing here computes anything; the values are set during static initialization of
 * each class, before the first access to one of its fields. Rows refer to one another only through
 * matching strings, such as an id or an aiClass name repeated in another sheet, so renaming a
 * string in one row can break such a link without any compile error. Every row in this document
 * sets verified to false.
 */
namespace ChromeCompany.Sheets
{
    /// <summary>
    /// Five rows, one per aiClass; together their aiClass values are the same five names that
    /// Reactor.Fission lists across insideSpawn and outsideSpawn.
    /// </summary>
    public static class Irradiated
    {
        /// <summary>
        /// All five rows share tintR/G/B of 0.45, 1, 0.4 and glowR/G/B of 0.2, 9, 0.3, so changing
        /// that shared colour means editing every row. Thumper has the highest speedTimes in the
        /// sheet at 4.8, twice Spider and Dog at 2.4.
        /// </summary>
        public static readonly IrradiatedRow Thumper = new IrradiatedRow { id = "thumper", aiClass = "CrawlerAI", name = "Irradiated Thumper", speedTimes = 4.8f, healthTimes = 1f, damageTimes = 2f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "jaws", glowBone = "-", glowSize = 0.09f, eyeApart = 0.4f, eyeAhead = 0.15f, eyeUp = 0.1f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = false, verified = false };
        /// <summary>
        /// eyeApart, eyeAhead and eyeUp are all zero here, as in Dog and Coilhead; only Thumper and
        /// Giant give them non-zero values.
        /// </summary>
        public static readonly IrradiatedRow Spider = new IrradiatedRow { id = "spider", aiClass = "SandSpiderAI", name = "Irradiated Bunker Spider", speedTimes = 2.4f, healthTimes = 1f, damageTimes = 2f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "legtips", glowBone = "-", glowSize = 0.12f, eyeApart = 0f, eyeAhead = 0f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = false, verified = false };
        public static readonly IrradiatedRow Dog = new IrradiatedRow { id = "dog", aiClass = "MouthDogAI", name = "Irradiated Eyeless Dog", speedTimes = 2.4f, healthTimes = 1.5f, damageTimes = 1f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "teeth", glowBone = "-", glowSize = 0f, eyeApart = 0f, eyeAhead = 0f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = false, verified = false };
        /// <summary>
        /// Giant is the only row with fireproof true, and its glowSize of 18 is far above the
        /// others, which range from 0 to 0.12.
        /// </summary>
        public static readonly IrradiatedRow Giant = new IrradiatedRow { id = "giant", aiClass = "ForestGiantAI", name = "Irradiated Forest Giant", speedTimes = 2f, healthTimes = 1.5f, damageTimes = 1f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "ground", glowBone = "-", glowSize = 18f, eyeApart = 1.1f, eyeAhead = 0.5f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = true, verified = false };
        /// <summary>
        /// Coilhead is the only row with explodes and geiger set to true, and the only one whose
        /// glow is "-".
        /// </summary>
        public static readonly IrradiatedRow Coilhead = new IrradiatedRow { id = "coilhead", aiClass = "SpringManAI", name = "Irradiated Coil-Head", speedTimes = 1.6f, healthTimes = 1f, damageTimes = 1f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "-", glowBone = "-", glowSize = 0f, eyeApart = 0f, eyeAhead = 0f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = true, geiger = true, fireproof = false, verified = false };

        /// <summary>
        /// C# runs static field initializers in textual order, so All must stay below the rows it
        /// lists; moved above them, it would capture default values (null for reference types). A
        /// new row is not picked up automatically and has to be appended here by hand.
        /// </summary>
        public static readonly IrradiatedRow[] All =
        {
            Thumper, Spider, Dog, Giant, Coilhead
        };
    }

    public static class Jackin
    {
        /// <summary>
        /// Shares cameraBone "Head" and the head offsets 0, 0.04, -0.04 with
        /// Launchers.ProjectileLauncher; nothing links the two rows, so editing one leaves the
        /// other unchanged.
        /// </summary>
        public static readonly JackinRow ShipLever = new JackinRow { id = "ship_lever", viewmodel = "plink", cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, hold = 0.3f, sndIn = "snd_plink_in", inAt = 0f, sndOut = "snd_plink_out", volume = 0.9f, verified = false };

        /// <summary>
        /// Same ordering rule as Irradiated.All: declared after its one row so the initializer sees
        /// a built value.
        /// </summary>
        public static readonly JackinRow[] All =
        {
            ShipLever
        };
    }

    public static class Launchers
    {
        /// <summary>
        /// killRange 1.5 lies inside damageRange 6.5, and bossDamage 24 is lower than playerDamage
        /// 40. The sound fields share the snd_pls_ prefix, and sndExplode "snd_pls_explode" is also
        /// the sound string of Reactor.Fission, so renaming that asset touches both sheets.
        /// </summary>
        public static readonly LaunchersRow ProjectileLauncher = new LaunchersRow { id = "projectile_launcher", name = "Projectile Launch System", key = "F", viewmodel = "launcher", cooldown = 13f, cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, muzzleBone = "launcher_ammo_base", ammoPart = "launcher_ammo", speed = 40f, drop = 2f, range = 90f, radius = 0.12f, killRange = 1.5f, damageRange = 6.5f, playerDamage = 40, bossDamage = 24, enemyTimes = 2f, pushForce = 30f, noiseRange = 60f, sndEquip = "snd_pls_equip", fireVolume = 1.6f, sndFire = "snd_pls_fire", sndUnequip = "snd_pls_unequip", sndExplode = "snd_pls_explode", flashTexture = "tex_muzzle", flashSize = 0.28f, flashLight = 40f, trailLight = 12f, blastLight = 300f, blastLightTime = 0.5f, hudIcon = "icon_launcher", tipBlades = "Retract the Mantis Blades first.", tipGun = "Holster the pistol first.", wornArm = "left", wornFor = 1f, verified = false };

        public static readonly LaunchersRow[] All =
        {
            ProjectileLauncher
        };
    }

    /// <summary>
    /// Rows place pieces under one of three parents by the under string: "HeaderImage",
    /// "MenuContainer", or "-". Theme, Visualizer and Terminal share the colour 0.99, 0.93, 0.04,
    /// which is also the colour of both Modeui rows.
    /// </summary>
    public static class Menu
    {
        /// <summary>
        /// Subtitle and Logo both sit under "HeaderImage"; Subtitle is the only row with a negative
        /// y, at -76.
        /// </summary>
        public static readonly MenuRow Subtitle = new MenuRow { id = "subtitle", kind = "text", text = "-", file = "-", under = "HeaderImage", y = -76f, size = 22f, r = 0.93f, g = 0.2f, b = 0.2f, menuFile = "-", verified = false };
        /// <summary>
        /// Logo is the only menu row whose menuFile is something other than "-".
        /// </summary>
        public static readonly MenuRow Logo = new MenuRow { id = "logo", kind = "logo", text = "-", file = "atlas_makers/militech_l", under = "HeaderImage", y = 0f, size = 1.5f, r = 0.93f, g = 0.12f, b = 0.12f, menuFile = "menu_logo.png", verified = false };
        public static readonly MenuRow Theme = new MenuRow { id = "theme", kind = "theme", text = "-", file = "-", under = "-", y = 0f, size = 1f, r = 0.99f, g = 0.93f, b = 0.04f, menuFile = "-", verified = false };
        public static readonly MenuRow Lettering = new MenuRow { id = "lettering", kind = "lettering", text = "-", file = "-", under = "-", y = 0f, size = 0f, r = 1f, g = 1f, b = 1f, menuFile = "-", verified = false };
        public static readonly MenuRow Background = new MenuRow { id = "background", kind = "image", text = "-", file = "menu_background", under = "MenuContainer", y = 0f, size = 0f, r = 1f, g = 1f, b = 1f, menuFile = "-", verified = false };
        /// <summary>
        /// BackgroundSweep keeps numbers as text in its string fields, "0.5" in text and "0.32" in
        /// file, so a reader has to parse them; its numeric size of 0.32 repeats the file value,
        /// and the two must be edited together if they are to stay equal.
        /// </summary>
        public static readonly MenuRow BackgroundSweep = new MenuRow { id = "background_sweep", kind = "sweep", text = "0.5", file = "0.32", under = "-", y = 7.5f, size = 0.32f, r = 1f, g = 1f, b = 1f, menuFile = "-", verified = false };
        /// <summary>
        /// Visualizer again stores numbers as strings: "48" in text and two space-separated values,
        /// "28 14", in file, alongside numeric y 21 and size 90.
        /// </summary>
        public static readonly MenuRow Visualizer = new MenuRow { id = "visualizer", kind = "wave", text = "48", file = "28 14", under = "MenuContainer", y = 21f, size = 90f, r = 0.99f, g = 0.93f, b = 0.04f, menuFile = "-", verified = false };
        public static readonly MenuRow Terminal = new MenuRow { id = "terminal", kind = "terminal", text = "-", file = "-", under = "-", y = 0f, size = 0f, r = 0.99f, g = 0.93f, b = 0.04f, menuFile = "-", verified = false };
        /// <summary>
        /// Credit is the only row here whose text holds a full sentence; it sits under
        /// "MenuContainer" at y 18 with size 11.
        /// </summary>
        public static readonly MenuRow Credit = new MenuRow { id = "credit", kind = "credit", text = "Cyberpunk assets belong to CD Projekt Red and the Cyberpunk 2077 dev team", file = "-", under = "MenuContainer", y = 18f, size = 11f, r = 1f, g = 1f, b = 1f, menuFile = "-", verified = false };

        /// <summary>
        /// Nine rows in declaration order; kept below them for the initialization-order reason
        /// given at Irradiated.All.
        /// </summary>
        public static readonly MenuRow[] All =
        {
            Subtitle, Logo, Theme, Lettering, Background, BackgroundSweep, Visualizer, Terminal, Credit
        };
    }

    public static class Modeui
    {
        public static readonly ModeuiRow Panel = new ModeuiRow { id = "panel", x = 0.03f, y = 0f, width = 0.4f, size = 1f, blurbSize = 11f, r = 0.99f, g = 0.93f, b = 0.04f, spinFor = 0f, tickFirst = 0f, tickLast = 0f, holdFor = 0f, volume = 0f, verified = false };
        /// <summary>
        /// Panel leaves every timing and volume field at zero, while Reel fills them: spinFor 6,
        /// tickFirst 0.05 below tickLast 0.42, holdFor 3 and volume 0.6.
        /// </summary>
        public static readonly ModeuiRow Reel = new ModeuiRow { id = "reel", x = 0f, y = 60f, width = 900f, size = 46f, blurbSize = 20f, r = 0.99f, g = 0.93f, b = 0.04f, spinFor = 6f, tickFirst = 0.05f, tickLast = 0.42f, holdFor = 3f, volume = 0.6f, verified = false };

        public static readonly ModeuiRow[] All =
        {
            Panel, Reel
        };
    }

    /// <summary>
    /// Four rows with chance values 3, 6, 3 and 6; every row carries the same notMoons string,
    /// "Artifice|Embrion", two names joined by a pipe.
    /// </summary>
    public static class Modifiers
    {
        /// <summary>
        /// AdamSmasher is the only row with a non-negative smasherHour (14) and a smasherDrones
        /// value other than "-", written as "griffin:2", a name and a number joined by a colon.
        /// </summary>
        public static readonly ModifiersRow AdamSmasher = new ModifiersRow { id = "adam_smasher", name = "Adam Smasher", chance = 3, notMoons = "Artifice|Embrion", horde = false, hunters = true, normalScavs = true, gameSpawns = "all", smasherHour = 14f, smasherDrones = "griffin:2", cerberusFrom = -1f, cerberusTo = -1f, scavTimes = "-", bossHour = -1f, drifterGroups = 0, bugKind = "-", bugMax = 0, bugFrom = 0f, bugTo = 0f, alsoKinds = "-", alsoFrom = -1f, alsoTo = -1f, irradiated = false, scrapTimes = 1f, tipTitle = "-", tipBody = "-", refillBelow = 0, refillGroups = 0, refillWait = 0f, huntAfterKills = 0, verified = false };
        /// <summary>
        /// ScavInfested fills fields the other rows leave at -1, 0 or "-": scavTimes holds six
        /// pipe-separated hours rising from 8.5 to 19, bugFrom 8.5 to bugTo 10 and alsoFrom 9 to
        /// alsoTo 16 each start below their end, and alsoKinds pairs each name with a count after a
        /// colon. It is also the only row with gameSpawns "none" and with non-zero refill and
        /// huntAfterKills values.
        /// </summary>
        public static readonly ModifiersRow ScavInfested = new ModifiersRow { id = "scav_infested", name = "Scav Infested", chance = 6, notMoons = "Artifice|Embrion", horde = false, hunters = false, normalScavs = false, gameSpawns = "none", smasherHour = -1f, smasherDrones = "-", cerberusFrom = -1f, cerberusTo = -1f, scavTimes = "8.5|9.5|10.5|14|17|19", bossHour = 9f, drifterGroups = 3, bugKind = "HoarderBugAI", bugMax = 2, bugFrom = 8.5f, bugTo = 10f, alsoKinds = "SandSpiderAI:2|SeekerMine:2", alsoFrom = 9f, alsoTo = 16f, irradiated = false, scrapTimes = 2f, tipTitle = "-", tipBody = "-", refillBelow = 5, refillGroups = 2, refillWait = 30f, huntAfterKills = 4, verified = false };
        /// <summary>
        /// Cerberus is the only row with cerberusFrom and cerberusTo set (10 and 13) and has the
        /// highest scrapTimes at 4; its gameSpawns names three aiClass values that also appear in
        /// the Irradiated sheet.
        /// </summary>
        public static readonly ModifiersRow Cerberus = new ModifiersRow { id = "cerberus", name = "Rogue AI", chance = 3, notMoons = "Artifice|Embrion", horde = false, hunters = false, normalScavs = false, gameSpawns = "MouthDogAI|SandSpiderAI|CrawlerAI", smasherHour = -1f, smasherDrones = "-", cerberusFrom = 10f, cerberusTo = 13f, scavTimes = "-", bossHour = -1f, drifterGroups = 0, bugKind = "-", bugMax = 0, bugFrom = 0f, bugTo = 0f, alsoKinds = "-", alsoFrom = -1f, alsoTo = -1f, irradiated = false, scrapTimes = 4f, tipTitle = "-", tipBody = "-", refillBelow = 0, refillGroups = 0, refillWait = 0f, huntAfterKills = 0, verified = false };
        /// <summary>
        /// Inside Modifiers the simple name Irradiated binds to this field rather than to the
        /// Irradiated sheet class, because C# searches the enclosing class's members first; code in
        /// Modifiers that needs the sheet must write ChromeCompany.Sheets.Irradiated. This is the
        /// only row with horde and irradiated both true.
        /// </summary>
        public static readonly ModifiersRow Irradiated = new ModifiersRow { id = "irradiated", name = "Irradiated", chance = 6, notMoons = "Artifice|Embrion", horde = true, hunters = true, normalScavs = true, gameSpawns = "all", smasherHour = -1f, smasherDrones = "-", cerberusFrom = -1f, cerberusTo = -1f, scavTimes = "-", bossHour = -1f, drifterGroups = 0, bugKind = "-", bugMax = 0, bugFrom = 0f, bugTo = 0f, alsoKinds = "-", alsoFrom = -1f, alsoTo = -1f, irradiated = true, scrapTimes = 1.5f, tipTitle = "-", tipBody = "-", refillBelow = 0, refillGroups = 0, refillWait = 0f, huntAfterKills = 0, verified = false };

        public static readonly ModifiersRow[] All =
        {
            AdamSmasher, ScavInfested, Cerberus, Irradiated
        };
    }

    public static class Monsters
    {
        /// <summary>
        /// Shares id "thumper" and aiClass "CrawlerAI" with Irradiated.Thumper but has speedTimes 2
        /// instead of 4.8, so the id alone does not tell the two rows apart across sheets.
        /// </summary>
        public static readonly MonstersRow Thumper = new MonstersRow { id = "thumper", aiClass = "CrawlerAI", flinchRest = 5f, speedTimes = 2f, irradiated = false, verified = false };

        public static readonly MonstersRow[] All =
        {
            Thumper
        };
    }

    public static class Moons
    {
        /// <summary>
        /// interiors holds two pipe-separated name:number entries, 70 and 30, which total 100.
        /// seekerFrom 16 sits below seekerTo 20, propGroupMin 2 below propGroupMax 4, and
        /// oldBirdFrom and oldBirdTo are both 18. likeMoon and scrapLike name other moons only by
        /// string, so nothing checks them at compile time.
        /// </summary>
        public static readonly MoonsRow Luna = new MoonsRow { id = "luna", name = "37 Opposition", word = "opposition", sunlight = false, sky = "black", price = 100, likeMoon = "Experimentation", scrapLike = "Rend", bundle = "moon_luna", prefab = "Luna_built", scale = 5f, doorOut = 0.3f, mainDoorOut = 0.25f, deathClear = 6f, risk = "B", props = 6, propGroupMin = 2, propGroupMax = 4, propScale = 2f, propSeed = 77, propDoorClear = 12f, propApart = 30f, propLogo = "atlas_makers/arasaka", interiors = "Level1Flow:70|Level2Flow:30", onlyInterior = "GrandArmoryFlow", interiorTileSize = 1f, outsideSpawns = false, seekers = 4, seekerFrom = 16f, seekerTo = 20f, seekersInsideChance = 100, seekersInside = 4, seekerDoorClear = 55f, oldBirdOpen = true, oldBirdDormant = true, listAfter = "Adamance", oldBirdChance = 50, oldBirdCount = 1, oldBirdFrom = 18f, oldBirdTo = 18f, description = "POPULATION: None | CONDITIONS: A landing shelf high inside an abandoned megastructure. | FAUNA: Unknown", shipX = 2.87f, shipZ = -14.22f, shipFloorY = 0.28f, shipDrop = 1.75f, padShiftX = 0f, padShiftZ = 0f, shipFromX = -1f, shipFromZ = 0f, lampMaterial = "hud", glowR = 1f, glowG = 0.05f, glowB = 0.03f, glowStrength = 6f, lampCandela = 25f, lampRange = 12f, barCandela = 1200f, barRange = 110f, brighten = 1f, bakeSize = 700f, bakeHeight = 160f, nodeStart = 12f, nodeRadius = 230f, nodeApart = 12f, verified = false };

        public static readonly MoonsRow[] All =
        {
            Luna
        };
    }

    public static class Movement
    {
        /// <summary>
        /// sprintAccel 16 is above walkAccel 14, and airAccel 5 is the lowest of the three; flinch
        /// is false.
        /// </summary>
        public static readonly MovementRow Feel = new MovementRow { id = "feel", flinch = false, walkAccel = 14f, sprintAccel = 16f, airAccel = 5f, sprintRamp = 5f, jumpForce = 5.45f, instantJump = true, airMomentum = true, verified = false };

        public static readonly MovementRow[] All =
        {
            Feel
        };
    }

    public static class Moves
    {
        /// <summary>
        /// distance 4.5 over time 0.18 works out to 25 per second; both rows in this sheet share
        /// noiseRange 6.
        /// </summary>
        public static readonly MovesRow Dash = new MovesRow { id = "dash", needs = "spring_joints", name = "Dash", key = "Q", distance = 4.5f, time = 0.18f, cooldown = 0.9f, staminaCost = 0.12f, noiseRange = 6f, sound = "snd_dash", volume = 0.9f, height = 1f, hudIcon = "icon_dash", verified = false };
        /// <summary>
        /// DoubleJump sets key and hudIcon to "-" and distance, time, cooldown and staminaCost to
        /// zero; among its movement values, only height (4) is set, with its volume at 0.25 against
        /// Dash's 0.9.
        /// </summary>
        public static readonly MovesRow DoubleJump = new MovesRow { id = "double_jump", needs = "propulsion_system", name = "Double Jump", key = "-", distance = 0f, time = 0f, cooldown = 0f, staminaCost = 0f, noiseRange = 6f, sound = "snd_double_jump", volume = 0.25f, height = 4f, hudIcon = "-", verified = false };

        public static readonly MovesRow[] All =
        {
            Dash, DoubleJump
        };
    }

    /// <summary>
    /// The where field groups rows: one main_menu, one ship_intro, four horde and three boombox, so
    /// where repeats while id stays unique.
    /// </summary>
    public static class Music
    {
        public static readonly MusicRow MainMenu = new MusicRow { id = "main_menu", where = "main_menu", asset = "mus_menu", volume = 0.275f, gap = 0f, fadeOut = 0f, verified = false };
        /// <summary>
        /// ShipIntro is the only row with asset "-" and the only one with a non-zero gap, 0.35.
        /// </summary>
        public static readonly MusicRow ShipIntro = new MusicRow { id = "ship_intro", where = "ship_intro", asset = "-", volume = 0.6f, gap = 0.35f, fadeOut = 0f, verified = false };
        /// <summary>
        /// The four horde rows match in every field but id and asset: volume 0.1, gap 0 and fadeOut
        /// 5.
        /// </summary>
        public static readonly MusicRow Horde = new MusicRow { id = "horde", where = "horde", asset = "mus_rebel_path", volume = 0.1f, gap = 0f, fadeOut = 5f, verified = false };
        public static readonly MusicRow HordeMaelstrom = new MusicRow { id = "horde_maelstrom", where = "horde", asset = "mus_horde_maelstrom", volume = 0.1f, gap = 0f, fadeOut = 5f, verified = false };
        public static readonly MusicRow HordeScavA = new MusicRow { id = "horde_scav_a", where = "horde", asset = "mus_horde_scav_a", volume = 0.1f, gap = 0f, fadeOut = 5f, verified = false };
        public static readonly MusicRow HordeScavB = new MusicRow { id = "horde_scav_b", where = "horde", asset = "mus_horde_scav_b", volume = 0.1f, gap = 0f, fadeOut = 5f, verified = false };
        /// <summary>
        /// The three boombox rows all use volume 1 with gap and fadeOut at zero.
        /// </summary>
        public static readonly MusicRow BoomboxStay = new MusicRow { id = "boombox_stay", where = "boombox", asset = "mus_boombox_stay", volume = 1f, gap = 0f, fadeOut = 0f, verified = false };
        public static readonly MusicRow BoomboxFade = new MusicRow { id = "boombox_fade", where = "boombox", asset = "mus_boombox_fade", volume = 1f, gap = 0f, fadeOut = 0f, verified = false };
        public static readonly MusicRow BoomboxDelicate = new MusicRow { id = "boombox_delicate", where = "boombox", asset = "mus_boombox_delicate", volume = 1f, gap = 0f, fadeOut = 0f, verified = false };

        /// <summary>
        /// Nine rows in declaration order, kept below them so each entry is already built.
        /// </summary>
        public static readonly MusicRow[] All =
        {
            MainMenu, ShipIntro, Horde, HordeMaelstrom, HordeScavA, HordeScavB, BoomboxStay, BoomboxFade, BoomboxDelicate
        };
    }

    public static class Netrunner
    {
        /// <summary>
        /// hackMin 30 is below hackMax 60, and alwaysMoons and neverMoons share no entry.
        /// shutdownSpares is a pipe-separated list of five ids that includes "enhanced_processor",
        /// the same string as the processor field, so renaming it means changing both.
        /// </summary>
        public static readonly NetrunnerRow Runner = new NetrunnerRow { id = "runner", name = "Netrunner", health = 1, alwaysMoons = "Opposition|Artifice|Assurance", neverMoons = "Embrion|Experimentation", chance = 30, hackMin = 30f, hackMax = 60f, hackTime = 10f, hackGrace = 60f, dropChance = 100, title = "BREACH DETECTED", icon = "skull", r = 1f, g = 0.2f, b = 0.18f, shortName = "SHORT CIRCUIT", shortDamage = 50, shortArcs = 3f, shutdownName = "CYBERWARE SHUTDOWN", shutdownTime = 10f, shutdownSpares = "subdermal_armor|amino|stim|holster_system|enhanced_processor", deafenName = "DEAFEN", deafenTime = 15f, sanityName = "SANITY DEPLETER", sanityRate = 5f, sanityTime = 15f, sanityFloor = 15f, sndStart = "snd_nr_start", sndLoop = "snd_nr_loop", sndDone = "snd_nr_done", sndCancel = "snd_nr_cancel", sndShort = "snd_nr_short", sndShutdown = "snd_nr_shutdown", sndDeafen = "snd_nr_sanity", sndSanity = "snd_nr_sanity", volume = 0.8f, processor = "enhanced_processor", cantoRange = 80f, cantoAngle = 6f, recline = 38f, seatHeight = 0.5f, bodyForward = 0f, bodyDown = 0f, chairR = 0.1f, chairG = 0.1f, chairB = 0.12f, screens = 3, screenWide = 0.42f, screenAway = 0.55f, screenR = 1f, screenG = 0.08f, screenB = 0.06f, screenLight = 220f, verified = false };

        public static readonly NetrunnerRow[] All =
        {
            Runner
        };
    }

    public static class Oldbird
    {
        /// <summary>
        /// healthFrom "adam_smasher" equals the id of Modifiers.AdamSmasher, the only row in this
        /// document with that id; renaming that id leaves this string matching nothing here.
        /// </summary>
        public static readonly OldbirdRow OldBird = new OldbirdRow { id = "old_bird", healthFrom = "adam_smasher", healthTimes = 1f, smasherKillTime = 0f, fallTime = 1f, smasherRange = 1000f, smasherHold = 18f, miniScale = 0.19f, verified = false };

        public static readonly OldbirdRow[] All =
        {
            OldBird
        };
    }

    public static class Optics
    {
        /// <summary>
        /// KiroshiOptics is a "scan" row that finds "monsters"; its hazard and special colours are
        /// zero and specialItem is "-".
        /// </summary>
        public static readonly OpticsRow KiroshiOptics = new OpticsRow { id = "kiroshi_optics", name = "Kiroshi Optics", kind = "scan", key = "V", duration = 4f, cooldown = 60f, range = 120f, r = 1f, g = 0.25f, b = 0.2f, alpha = 0.45f, finds = "monsters", hazardR = 0f, hazardG = 0f, hazardB = 0f, specialItem = "-", specialR = 0f, specialG = 0f, specialB = 0f, screenAlpha = 0.2f, likeItem = "-", brightness = 0f, sound = "snd_optics_scan", loopSound = false, hudIcon = "icon_optics", verified = false };
        /// <summary>
        /// EyeLight is the only "light" row and the only one with likeItem set ("Pro-flashlight")
        /// and a non-zero brightness (0.55); its scan fields (duration, cooldown, range and
        /// colours) are all zero.
        /// </summary>
        public static readonly OpticsRow EyeLight = new OpticsRow { id = "eye_light", name = "Built-in Headlamp", kind = "light", key = "Y", duration = 0f, cooldown = 0f, range = 0f, r = 0f, g = 0f, b = 0f, alpha = 0f, finds = "monsters", hazardR = 0f, hazardG = 0f, hazardB = 0f, specialItem = "-", specialR = 0f, specialG = 0f, specialB = 0f, screenAlpha = 0f, likeItem = "Pro-flashlight", brightness = 0.55f, sound = "snd_optics_light", loopSound = false, hudIcon = "icon_eye_light", verified = false };
        /// <summary>
        /// ScrapScanner is the only row with loopSound true, a specialItem ("Apparatus") and a
        /// non-zero hazard colour. It shares sound "snd_optics_scan" and range 120 with
        /// KiroshiOptics but runs for 7 with a 30 cooldown instead of 4 and 60.
        /// </summary>
        public static readonly OpticsRow ScrapScanner = new OpticsRow { id = "scrap_scanner", name = "Zetatech Scrap Scanner Optics", kind = "scan", key = "H", duration = 7f, cooldown = 30f, range = 120f, r = 0.66f, g = 0.3f, b = 1f, alpha = 0.5f, finds = "scrap", hazardR = 1f, hazardG = 0.5f, hazardB = 0.05f, specialItem = "Apparatus", specialR = 0.1f, specialG = 1f, specialB = 0.2f, screenAlpha = 0.2f, likeItem = "-", brightness = 0f, sound = "snd_optics_scan", loopSound = true, hudIcon = "icon_scrap", verified = false };

        public static readonly OpticsRow[] All =
        {
            KiroshiOptics, EyeLight, ScrapScanner
        };
    }

    public static class Psycho
    {
        /// <summary>
        /// Distances rise in order stalkMin 30, stalkMax 100, stalkFar 150; stalkWalk 7.6 is below
        /// stalkRun 14, and restAfterKill 60 is longer than restAfterMiss 45. notMoons holds a
        /// single name, "Orion", with no pipe.
        /// </summary>
        public static readonly PsychoRow CyberPsycho = new PsychoRow { id = "cyber_psycho", name = "The Cyber Psycho", notMoons = "Orion", healthTimes = 4.5f, extraHealth = 6, announce = false, followInside = true, leaveWhenAlone = true, deathAnimation = 1, stagger = false, maskR = 0.02f, maskG = 0.02f, maskB = 0.02f, eyeR = 1f, eyeG = 1f, eyeB = 1f, eyeGlow = 8f, suitGrey = 0.6f, bloodR = 0.36f, bloodG = 0.01f, bloodB = 0.01f, bloodSplats = 30, bloodSize = 0.045f, laughEvery = 9f, laughClip = 1, stalkMin = 30f, stalkMax = 100f, stalkFar = 150f, holdFor = 12f, freezeOutOfSight = true, stalkWalk = 7.6f, stalkRun = 14f, commitFor = 12f, seenWithin = 60f, seenAngle = 65f, creepAfter = 2f, creepStep = 3f, creepMin = 6f, creepRest = 8f, creepCatch = 4f, acceleration = 1000f, turnSpeed = 720f, runAnimAbove = 9f, chaseFear = 1.4f, chaseFearStart = 1f, peekAfter = 4f, peekFor = 2.5f, peekStep = 1.6f, sprintAfter = 45f, sprintFor = 15f, sprintTimes = 4f, restAfterKill = 60f, restAfterMiss = 45f, sprintStepVolume = 1.25f, sprintStepRange = 70f, heartVolume = 0.4f, heartRange = 400f, tipTitle = "MAXTAC ALERT", tipBody = "A cyber psycho has been reported near your position. Proceed with caution.", verified = false };

        public static readonly PsychoRow[] All =
        {
            CyberPsycho
        };
    }

    public static class Quests
    {
        /// <summary>
        /// Rewards never fall in declaration order, from 100 at Q01 to 3000 at Q10, and every quest
        /// sets schematicRarity to 30. kind takes six values here: extract, kill, reactor,
        /// hack_kill, sanity and cerberus.
        /// </summary>
        public static readonly QuestsRow Q01 = new QuestsRow { id = "q01", title = "Extract with a minimum of one scrap", reward = 100, kind = "extract", need = 1, count = false, item = "-", target = "-", weapon = "-", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        /// <summary>
        /// Q02 and Q04 are both kill quests with need 3 and count true; Q02 names a target aiClass,
        /// while Q04 leaves target at "-" and names a weapon instead.
        /// </summary>
        public static readonly QuestsRow Q02 = new QuestsRow { id = "q02", title = "Kill at least 3 hoarding bugs", reward = 160, kind = "kill", need = 3, count = true, item = "-", target = "HoarderBugAI", weapon = "-", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        public static readonly QuestsRow Q03 = new QuestsRow { id = "q03", title = "Extract with an Arasaka Weapon Schematic", reward = 160, kind = "extract", need = 1, count = false, item = "Metal sheet", target = "-", weapon = "-", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        public static readonly QuestsRow Q04 = new QuestsRow { id = "q04", title = "Kill 3 enemies with the combat knife", reward = 220, kind = "kill", need = 3, count = true, item = "-", target = "-", weapon = "combat_knife", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        public static readonly QuestsRow Q05 = new QuestsRow { id = "q05", title = "Detonate the reactor and get to orbit alive", reward = 400, kind = "reactor", need = 1, count = false, item = "-", target = "-", weapon = "-", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        public static readonly QuestsRow Q06 = new QuestsRow { id = "q06", title = "Kill a scav with the short circuit quickhack", reward = 600, kind = "hack_kill", need = 1, count = false, item = "-", target = "-", weapon = "-", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        /// <summary>
        /// need 10 matches the 10% in the title, and count is false, unlike the other quests with
        /// need above 1.
        /// </summary>
        public static readonly QuestsRow Q07 = new QuestsRow { id = "q07", title = "Reach 10% sanity and survive", reward = 600, kind = "sanity", need = 10, count = false, item = "-", target = "-", weapon = "-", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        /// <summary>
        /// Q08 is the first quest to restrict both moon and weather; its weather string "Eclipsed"
        /// is repeated exactly in Q10.
        /// </summary>
        public static readonly QuestsRow Q08 = new QuestsRow { id = "q08", title = "Travel to Embrion while it is eclipsed, extract with at least 1 piece of scrap, and survive", reward = 1000, kind = "extract", need = 1, count = false, item = "-", target = "-", weapon = "-", moon = "Embrion", weather = "Eclipsed", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        public static readonly QuestsRow Q09 = new QuestsRow { id = "q09", title = "Extract from any moon while the Cerberus MK-II is active", reward = 1400, kind = "cerberus", need = 1, count = false, item = "-", target = "-", weapon = "-", moon = "-", weather = "-", afterHour = 0f, schematicRarity = 30, rewardItem = "-", rewardText = "-", verified = false };
        /// <summary>
        /// afterHour 23.5 is 23 hours plus half an hour, the 11:30 pm of the title. Q10 is the only
        /// quest with rewardItem and rewardText set, and its need of 3 comes with count true.
        /// </summary>
        public static readonly QuestsRow Q10 = new QuestsRow { id = "q10", title = "Extract from the moon Artifice while it is eclipsed, past 11:30 pm, with a minimum of 3 scrap items", reward = 3000, kind = "extract", need = 3, count = true, item = "-", target = "-", weapon = "-", moon = "Artifice", weather = "Eclipsed", afterHour = 23.5f, schematicRarity = 30, rewardItem = "kolac", rewardText = "Kolac EAMR", verified = false };

        /// <summary>
        /// Ten quests in declaration order, which is also their order of rising reward.
        /// </summary>
        public static readonly QuestsRow[] All =
        {
            Q01, Q02, Q03, Q04, Q05, Q06, Q07, Q08, Q09, Q10
        };
    }

    public static class Quotacreep
    {
        public static readonly QuotacreepRow Quota = new QuotacreepRow { id = "quota", ratePerQuota = 0.02f, earlierPerQuota = 20f, maxExtra = 1f, maxEarlier = 300f, verified = false };

        public static readonly QuotacreepRow[] All =
        {
            Quota
        };
    }

    public static class Reactor
    {
        /// <summary>
        /// armBody contains {0}, a .NET composite-format placeholder; adding {1} would make
        /// string.Format throw when given only one argument. insideSpawn and outsideSpawn are
        /// pipe-separated name:count pairs, and ambientInside and ambientOutside list the same
        /// names with a count of 1. value 400 is below valueMax 1000.
        /// </summary>
        public static readonly ReactorRow Fission = new ReactorRow { id = "fission", value = 400, valueMax = 1000, holdDamage = 1, quietPickup = true, armNotice = false, holdEvery = 1f, ambientFlash = 1f, ambientFlashFor = 3f, dropOnlyInShip = false, dropTitle = "FISSION REACTOR", dropBody = "Too unstable to put down out here. Carry it into the ship.", alarmVolume = 0.2f, alarmRange = 45f, countdown = 20f, spawnAfter = 60f, insideSpawn = "CrawlerAI:4|SandSpiderAI:4|SpringManAI:2", outsideSpawn = "MouthDogAI:4|ForestGiantAI:2", smasherReturn = 300f, radiationPerSecond = 1, radiationEvery = 3f, ambientInside = "CrawlerAI:1|SandSpiderAI:1|SpringManAI:1", ambientOutside = "MouthDogAI:1|ForestGiantAI:1", ambientEvery = 5f, flash = 0.5f, flashFor = 4f, sound = "snd_pls_explode", soundVolume = 1f, fogR = 0.05f, fogG = 0.26f, fogB = 0.07f, fogDistance = 110f, armTitle = "FISSION REACTOR UNSTABLE", armBody = "Containment lost. Detonation in {0} seconds. Get clear, or get behind closed ship doors.", fledTitle = "ADAM SMASHER HAS FLED", fledBody = "He got clear of the blast. He will be back to finish you later.", verified = false };

        public static readonly ReactorRow[] All =
        {
            Fission
        };
    }

    public static class Reskins
    {
        /// <summary>
        /// Assurance is the only reskin with grey true, a describe text, a sky other than "-",
        /// non-negative disc colours, a doorLightRange of 22 and props of 6.
        /// </summary>
        public static readonly ReskinsRow Assurance = new ReskinsRow { id = "assurance", moon = "Assurance", describe = "Orbiting a blue supergiant star.", grey = true, greyCap = 2048, sky = "black", sunR = 0.54f, sunG = 0.81f, sunB = 0.94f, discR = 1f, discG = 1f, discB = 1f, doorLightR = 1f, doorLightG = 0.05f, doorLightB = 0.03f, doorLightRange = 22f, props = 6, propGroupMin = 2, propGroupMax = 4, propScale = 2f, propSeed = 31, propApart = 30f, propDoorClear = 14f, propShipClear = 24f, propSink = 0.3f, verified = false };
        /// <summary>
        /// Offense and Embrion differ only in id, moon and sun colour; both carry -1 for discR/G/B
        /// and zero for doorLightRange and props.
        /// </summary>
        public static readonly ReskinsRow Offense = new ReskinsRow { id = "offense", moon = "Offense", describe = "-", grey = false, greyCap = 2048, sky = "-", sunR = 1f, sunG = 0.58f, sunB = 0.26f, discR = -1f, discG = -1f, discB = -1f, doorLightR = 1f, doorLightG = 1f, doorLightB = 1f, doorLightRange = 0f, props = 0, propGroupMin = 2, propGroupMax = 4, propScale = 2f, propSeed = 1, propApart = 30f, propDoorClear = 14f, propShipClear = 24f, propSink = 0.3f, verified = false };
        /// <summary>
        /// The moon string "Embrion" also appears in every Modifiers notMoons list and in Netrunner
        /// neverMoons, so renaming it means editing those strings too.
        /// </summary>
        public static readonly ReskinsRow Embrion = new ReskinsRow { id = "embrion", moon = "Embrion", describe = "-", grey = false, greyCap = 2048, sky = "-", sunR = 0.94f, sunG = 0.86f, sunB = 1f, discR = -1f, discG = -1f, discB = -1f, doorLightR = 1f, doorLightG = 1f, doorLightB = 1f, doorLightRange = 0f, props = 0, propGroupMin = 2, propGroupMax = 4, propScale = 2f, propSeed = 1, propApart = 30f, propDoorClear = 14f, propShipClear = 24f, propSink = 0.3f, verified = false };

        /// <summary>
        /// Three rows in declaration order, declared after them as every All array here is.
        /// </summary>
        public static readonly ReskinsRow[] All =
        {
            Assurance, Offense, Embrion
        };
    }
}
