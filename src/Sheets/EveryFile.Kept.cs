/*
 * Static tables of fixed game data. Each of the six static classes declares one readonly row per
 * entry through an object initializer, and each ends with an All array of those rows in
 * declaration order. Nothing in the file computes or changes a value: a row is reached by its
 * named field or through All. C# runs static field initializers top to bottom within a class, so
 * each All array has to stay below the rows it lists. Rows in different tables refer to one
 * another only by matching text, as with the Enemies prey list, which names Bounties aiClass
 * values.
 */
namespace ChromeCompany.Sheets
{

/// <summary>
/// Every bounty row shares directKill 4f and verified false, so rows differ only in id, aiClass,
/// name and reward. Ids are unique lower snake case text.
/// </summary>
public static class Bounties
{
    /// <summary>
    /// aiClass is distinct on every row. For CyberPsycho and the five rows from SpaceScav on, it
    /// equals the field name with no AI suffix, unlike most rows above.
    /// </summary>
    public static readonly BountiesRow HoardingBug = new BountiesRow { id = "hoarding_bug", aiClass = "HoarderBugAI", name = "Hoarding Bug", directKill = 4f, reward = 10, verified = false };
    public static readonly BountiesRow BunkerSpider = new BountiesRow { id = "bunker_spider", aiClass = "SandSpiderAI", name = "Bunker Spider", directKill = 4f, reward = 15, verified = false };
    public static readonly BountiesRow Masked = new BountiesRow { id = "masked", aiClass = "MaskedPlayerEnemy", name = "Masked", directKill = 4f, reward = 15, verified = false };
    public static readonly BountiesRow Thumper = new BountiesRow { id = "thumper", aiClass = "CrawlerAI", name = "Thumper", directKill = 4f, reward = 20, verified = false };
    public static readonly BountiesRow Bracken = new BountiesRow { id = "bracken", aiClass = "FlowermanAI", name = "Bracken", directKill = 4f, reward = 30, verified = false };
    public static readonly BountiesRow EyelessDog = new BountiesRow { id = "eyeless_dog", aiClass = "MouthDogAI", name = "Eyeless Dog", directKill = 4f, reward = 15, verified = false };
    public static readonly BountiesRow ForestKeeper = new BountiesRow { id = "forest_keeper", aiClass = "ForestGiantAI", name = "Forest Keeper", directKill = 4f, reward = 50, verified = false };
    public static readonly BountiesRow Maneater = new BountiesRow { id = "maneater", aiClass = "CaveDwellerAI", name = "Maneater", directKill = 4f, reward = 60, verified = false };
    public static readonly BountiesRow Nutcracker = new BountiesRow { id = "nutcracker", aiClass = "NutcrackerEnemyAI", name = "Nutcracker", directKill = 4f, reward = 25, verified = false };
    public static readonly BountiesRow SnareFlea = new BountiesRow { id = "snare_flea", aiClass = "CentipedeAI", name = "Snare Flea", directKill = 4f, reward = 15, verified = false };
    public static readonly BountiesRow BaboonHawk = new BountiesRow { id = "baboon_hawk", aiClass = "BaboonBirdAI", name = "Baboon Hawk", directKill = 4f, reward = 10, verified = false };
    public static readonly BountiesRow TulipSnake = new BountiesRow { id = "tulip_snake", aiClass = "FlowerSnakeEnemy", name = "Tulip Snake", directKill = 4f, reward = 5, verified = false };
    public static readonly BountiesRow Manticoil = new BountiesRow { id = "manticoil", aiClass = "DoublewingAI", name = "Manticoil", directKill = 4f, reward = 5, verified = false };
    public static readonly BountiesRow KidnapperFox = new BountiesRow { id = "kidnapper_fox", aiClass = "BushWolfEnemy", name = "Kidnapper Fox", directKill = 4f, reward = 30, verified = false };
    public static readonly BountiesRow GiantSapsucker = new BountiesRow { id = "giant_sapsucker", aiClass = "GiantKiwiAI", name = "Giant Sapsucker", directKill = 4f, reward = 40, verified = false };
    public static readonly BountiesRow Butler = new BountiesRow { id = "butler", aiClass = "ButlerEnemyAI", name = "Butler", directKill = 4f, reward = 10, verified = false };
    /// <summary>
    /// Field name, id and display name do not line up here: the field and id are Gunkfish and
    /// gunkfish, but the name is Backwater Gunkfish. Code that looks rows up by name must use the
    /// longer text.
    /// </summary>
    public static readonly BountiesRow Gunkfish = new BountiesRow { id = "gunkfish", aiClass = "StingrayAI", name = "Backwater Gunkfish", directKill = 4f, reward = 10, verified = false };
    public static readonly BountiesRow CadaverBloom = new BountiesRow { id = "cadaver_bloom", aiClass = "CadaverBloomAI", name = "Cadaver Bloom", directKill = 4f, reward = 40, verified = false };
    public static readonly BountiesRow CyberPsycho = new BountiesRow { id = "cyber_psycho", aiClass = "CyberPsycho", name = "Cyber Psycho", directKill = 4f, reward = 100, verified = false };

    /// <summary>
    /// The irradiated rows pay far more than their plain counterparts: 90 against 20 for the
    /// thumper (4.5 times), 90 against 15 for the spider, 180 against 15 for the dog and 180
    /// against 50 for the giant. The giant's name says Forest Giant where the plain row says Forest
    /// Keeper.
    /// </summary>
    public static readonly BountiesRow IrradiatedThumper = new BountiesRow { id = "irradiated_thumper", aiClass = "IrradiatedCrawlerAI", name = "Irradiated Thumper", directKill = 4f, reward = 90, verified = false };
    public static readonly BountiesRow IrradiatedSpider = new BountiesRow { id = "irradiated_spider", aiClass = "IrradiatedSandSpiderAI", name = "Irradiated Bunker Spider", directKill = 4f, reward = 90, verified = false };
    public static readonly BountiesRow IrradiatedDog = new BountiesRow { id = "irradiated_dog", aiClass = "IrradiatedMouthDogAI", name = "Irradiated Eyeless Dog", directKill = 4f, reward = 180, verified = false };
    public static readonly BountiesRow IrradiatedGiant = new BountiesRow { id = "irradiated_giant", aiClass = "IrradiatedForestGiantAI", name = "Irradiated Forest Giant", directKill = 4f, reward = 180, verified = false };

    /// <summary>
    /// At 200, this is the highest reward in the table.
    /// </summary>
    public static readonly BountiesRow OldBird = new BountiesRow { id = "old_bird", aiClass = "RadMechAI", name = "Old Bird", directKill = 4f, reward = 200, verified = false };
    public static readonly BountiesRow SpaceScav = new BountiesRow { id = "space_scav", aiClass = "SpaceScav", name = "Space Scav", directKill = 4f, reward = 20, verified = false };
    public static readonly BountiesRow Netrunner = new BountiesRow { id = "netrunner", aiClass = "Netrunner", name = "Netrunner", directKill = 4f, reward = 80, verified = false };
    public static readonly BountiesRow ScavBoss = new BountiesRow { id = "scav_boss", aiClass = "ScavBoss", name = "Scav Boss", directKill = 4f, reward = 100, verified = false };
    public static readonly BountiesRow ArasakaGriffin = new BountiesRow { id = "arasaka_griffin", aiClass = "ArasakaGriffin", name = "Arasaka Griffin", directKill = 4f, reward = 30, verified = false };
    public static readonly BountiesRow SeekerMine = new BountiesRow { id = "seeker_mine", aiClass = "SeekerMine", name = "Seeker Mine", directKill = 4f, reward = 20, verified = false };


    /// <summary>
    /// Holds all 29 rows, in the order they are declared. A row declared above but left out of this
    /// list is still reachable by its field, yet is missed by anything that walks All. If this
    /// array were moved above the rows, it would capture their fields before assignment (null or
    /// default).
    /// </summary>
    public static readonly BountiesRow[] All = { HoardingBug, BunkerSpider, Masked, Thumper, Bracken, EyelessDog, ForestKeeper, Maneater, Nutcracker, SnareFlea, BaboonHawk, TulipSnake, Manticoil, KidnapperFox, GiantSapsucker, Butler, Gunkfish, CadaverBloom, CyberPsycho, IrradiatedThumper, IrradiatedSpider, IrradiatedDog, IrradiatedGiant, OldBird, SpaceScav, Netrunner, ScavBoss, ArasakaGriffin, SeekerMine };
}

/// <summary>
/// One row per version of this threat; All holds a single entry.
/// </summary>
public static class Cerberus
{
    /// <summary>
    /// Each range pair keeps its lower bound first: fromHour 15 before toHour 20, tauntMin 5 below
    /// tauntMax 13, and glitchMin 4 below glitchMax 10. chaseSpeed 16 is about 4.6 times
    /// wanderSpeed 3.5. taunts holds "-", the same text most Economy rows store in saveKey.
    /// </summary>
    public static readonly CerberusRow Mk2 = new CerberusRow
    {
        id = "mk2",
        name = "Cerberus MK-II",
        viewmodel = "cerberus",
        scale = 1,
        lastDay = false,
        fromHour = 15,
        toHour = 20,
        countdown = 30,
        tip1Title = "NETWATCH ALERT",
        tip1Body = "A rogue AI has escaped from the Cynosure facility and is controlling a Cerberus MK-II. It is headed to your location now.",
        countTitle = "CERBERUS MK-II INBOUND",
        spawnDistance = 90,
        checkFor = 4,
        wanderSpeed = 3.5f,
        chaseSpeed = 16,
        seeRange = 70,
        seeAngle = 75,
        hiddenWithin = 15,
        stillSpeed = 0.3f,
        nearSense = 4,
        loseAfter = 6,
        killRange = 2.6f,
        killTime = 8,
        takedownBack = 1.45f,
        takedownScale = 1,
        takedownLook = 1,
        povViewmodel = "cerberus_pov",
        chaseFear = 1.4f,
        stepEvery = 2.2f,
        voice = "voice_cb_waste",
        voiceRange = 150,
        taunts = "-",
        tauntMin = 5,
        tauntMax = 13,
        tauntFor = 3.2f,
        tauntSize = 17,
        glitchMin = 4,
        glitchMax = 10,
        glitchFor = 2.5f,
        sndMove = "snd_cb_mov",
        sndChase = "snd_cb_chase",
        sndStep = "snd_cb_step",
        sndAlert = "snd_cb_alert",
        sndKill = "snd_cb_kill",
        sndAppear = "snd_cb_appear",
        muffled = true,
        verified = false,
    };

    /// <summary>
    /// Single-entry list of the one row above.
    /// </summary>
    public static readonly CerberusRow[] All = { Mk2 };
}

/// <summary>
/// Thirteen rows, each tying a ware id to a model and a bone. All of them share scale 15, zero
/// position and rotation, and glow 4, so placement differs only by bone. Rows on the same bone
/// therefore get identical offsets: four on Spine_004, and two on each thigh.
/// </summary>
public static class Cosmetics
{
    public static readonly CosmeticsRow CosHeadlamp = new CosmeticsRow
    {
        id = "cos_headlamp", ware = "eye_light", model = "Headlamp",
        bone = "Spine_004", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosProcessor = new CosmeticsRow
    {
        id = "cos_processor", ware = "enhanced_processor", model = "Enhanced Proessor",
        bone = "Spine_004", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosBerserk = new CosmeticsRow
    {
        id = "cos_berserk", ware = "sandevistan", model = "Berserk",
        bone = "Spine_004", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosCanto = new CosmeticsRow
    {
        id = "cos_canto", ware = "canto_mk6", model = "Canto",
        bone = "Spine_004", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosBloodpump = new CosmeticsRow
    {
        id = "cos_bloodpump", ware = "blood_pump", model = "Bloodpump",
        bone = "Spine_003", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    /// <summary>
    /// ware is not unique. spring_joints backs four rows (both thighs and both shins) and
    /// subdermal_armor backs two (CosArmorR and CosArmorL), so one ware can map to several rows.
    /// Only id differs on every row.
    /// </summary>
    public static readonly CosmeticsRow CosJointsThighL = new CosmeticsRow
    {
        id = "cos_joints_thigh_l", ware = "spring_joints", model = "Spring joints thigh L",
        bone = "Thigh_L", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosLauncher = new CosmeticsRow
    {
        id = "cos_launcher", ware = "projectile_launcher", model = "Projectile launcher",
        bone = "Thigh_L", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosJointsShinL = new CosmeticsRow
    {
        id = "cos_joints_shin_l", ware = "spring_joints", model = "Spring joints shin L",
        bone = "Shin_L", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosJointsThighR = new CosmeticsRow
    {
        id = "cos_joints_thigh_r", ware = "spring_joints", model = "Spring joints thigh R",
        bone = "Thigh_R", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosHolster = new CosmeticsRow
    {
        id = "cos_holster", ware = "holster_system", model = "Holster",
        bone = "Thigh_R", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosJointsShinR = new CosmeticsRow
    {
        id = "cos_joints_shin_r", ware = "spring_joints", model = "Spring joints shin R",
        bone = "Shin_R", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosArmorR = new CosmeticsRow
    {
        id = "cos_armor_r", ware = "subdermal_armor", model = "Subdermal armor R",
        bone = "arm_R_upper", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    public static readonly CosmeticsRow CosArmorL = new CosmeticsRow
    {
        id = "cos_armor_l", ware = "subdermal_armor", model = "Subdermal armor L",
        bone = "arm_L_upper", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    /// <summary>
    /// Lists all 13 rows in declaration order, grouped by body area: spine, left leg, right leg,
    /// arms.
    /// </summary>
    public static readonly CosmeticsRow[] All =
    {
        CosHeadlamp, CosProcessor, CosBerserk, CosCanto, CosBloodpump,
        CosJointsThighL, CosLauncher, CosJointsShinL, CosJointsThighR, CosHolster, CosJointsShinR,
        CosArmorR, CosArmorL,
    };
}

/// <summary>
/// The meaning of amount changes from row to row; it is not one unit. The tip bodies show it as
/// credits for starter_credits and quota_payout, 1 on the item and key rows, a code on dev_code, a
/// load limit on dev_kit and a fare ceiling on moon_price_cap.
/// </summary>
public static class Economy
{
    /// <summary>
    /// Only this row's saveKey is neither "-" nor a key name.
    /// </summary>
    public static readonly EconomyRow StarterCredits = new EconomyRow
    {
        id = "starter_credits",
        amount = 440,
        saveKey = "ChromeCompany_StarterCredits",
        tipTitle = "RIPPERDOC ONLINE",
        tipBody = "Starter credits wired. At the ship terminal type RIPPERDOC for cyberware or GUNSHOP for weapons.",
        verified = false,
    };

    /// <summary>
    /// This tip body alone contains a {0} slot, which its text leaves open for the payout figure.
    /// </summary>
    public static readonly EconomyRow QuotaPayout = new EconomyRow
    {
        id = "quota_payout", amount = 100, saveKey = "-",
        tipTitle = "QUOTA MET", tipBody = "E$ {0} wired to the crew account.",
        verified = false,
    };

    public static readonly EconomyRow DevGrant = new EconomyRow
    {
        id = "dev_grant", amount = 5000, saveKey = "-",
        tipTitle = "DEV PANEL", tipBody = "This is for weapon and cyberware testing.",
        verified = false,
    };

    public static readonly EconomyRow DevCompressor = new EconomyRow
    {
        id = "dev_compressor", amount = 1, saveKey = "-",
        tipTitle = "COMPRESSOR", tipBody = "puts a Chrome Compressor on the ship floor by the terminal",
        verified = false,
    };

    /// <summary>
    /// In the ability rows, saveKey holds a key name that matches the key the tip body tells the
    /// player to press. The pairs are Digit0 and 0 here, then Digit9, Digit8, Digit7, LeftBracket
    /// for [ and RightBracket for ]. Changing one without the other makes the text disagree with
    /// the key.
    /// </summary>
    public static readonly EconomyRow DevPsycho = new EconomyRow
    {
        id = "dev_psycho", amount = 1, saveKey = "Digit0",
        tipTitle = "PSYCHO", tipBody = "ability: press 0 on a moon to spawn a Cyber Psycho at a random spot",
        verified = false,
    };

    public static readonly EconomyRow DevEnemies = new EconomyRow
    {
        id = "dev_enemies", amount = 1, saveKey = "Digit9",
        tipTitle = "ENEMIES", tipBody = "ability: press 9 on a moon for a still line-up of the mod's monsters, 9 again to remove it",
        verified = false,
    };

    public static readonly EconomyRow DevCerberus = new EconomyRow
    {
        id = "dev_cerberus", amount = 1, saveKey = "Digit8",
        tipTitle = "CERBERUS", tipBody = "ability: press 8 on a moon to start the Cerberus MK-II warning and countdown",
        verified = false,
    };

    public static readonly EconomyRow DevSmasher = new EconomyRow
    {
        id = "dev_smasher", amount = 1, saveKey = "Digit7",
        tipTitle = "SMASHER", tipBody = "ability: press 7 on a moon to bring Adam Smasher down somewhere outside",
        verified = false,
    };

    /// <summary>
    /// Amount 0 goes with "free" at the start of the tip body; dev_mirror and dev_dummy follow the
    /// same pattern.
    /// </summary>
    public static readonly EconomyRow DevUnlock = new EconomyRow
    {
        id = "dev_unlock", amount = 0, saveKey = "-",
        tipTitle = "UNLOCK", tipBody = "free, opens everything the black market sells for this save (host)",
        verified = false,
    };

    public static readonly EconomyRow DevSeeker = new EconomyRow
    {
        id = "dev_seeker", amount = 1, saveKey = "LeftBracket",
        tipTitle = "SEEKER", tipBody = "ability: press [ on a moon to put a Seeker Mine a few metres in front of you",
        verified = false,
    };

    public static readonly EconomyRow DevDrone = new EconomyRow
    {
        id = "dev_drone", amount = 1, saveKey = "RightBracket",
        tipTitle = "DRONE", tipBody = "ability: press ] on a moon to send a Griffin drone in nearby (outside)",
        verified = false,
    };

    /// <summary>
    /// Here amount is neither a price nor a count: by the tip body, it is the code typed after DEV.
    /// </summary>
    public static readonly EconomyRow DevCode = new EconomyRow
    {
        id = "dev_code", amount = 6193, saveKey = "-",
        tipTitle = "DEV PANEL", tipBody = "the code typed after DEV to open the panel; until then DEV does nothing",
        verified = false,
    };

    public static readonly EconomyRow DevMirror = new EconomyRow
    {
        id = "dev_mirror", amount = 0, saveKey = "-",
        tipTitle = "MIRROR", tipBody = "free, on or off: a camera in the corner shows you your own body and weapon the way other players see it, with keys to line each weapon model up (the keys are listed beside it)",
        verified = false,
    };

    public static readonly EconomyRow DevDummy = new EconomyRow
    {
        id = "dev_dummy", amount = 0, saveKey = "-",
        tipTitle = "DUMMY", tipBody = "free: stands a still copy of your own body a few metres in front of you (only you see it), to test what other players look like; type it again to take it away",
        verified = false,
    };

    /// <summary>
    /// Amount 90 equals the load limit named at the end of the tip body, which also calls the kit
    /// free, so amount here is not a cost.
    /// </summary>
    public static readonly EconomyRow DevKit = new EconomyRow
    {
        id = "dev_kit", amount = 90, saveKey = "-",
        tipTitle = "DEV KIT",
        tipBody = "free: Pulsar (300 medium rounds in reserve), Burya (30 large rounds), Spring Loaded Joints, Synthetic Lungs, Shock Absorbers, Pain Converter, Compressed Propulsion System, Armor, Blood Pump, Kiroshi, Zetatech, Holster, Stim, Headlamp, Berserk, Canto, Processor, Mantis, Launcher, Amino; cyberware load limit raised to 90",
        verified = false,
    };

    /// <summary>
    /// By the tip body, amount caps route fares and 0 turns the cap off. With 200, a moon listed at
    /// 350 would cost 200 and one at 150 stays at 150. Setting amount to 0 therefore removes the
    /// cap rather than making moons free.
    /// </summary>
    public static readonly EconomyRow MoonPriceCap = new EconomyRow
    {
        id = "moon_price_cap", amount = 200, saveKey = "-",
        tipTitle = "MOON FARES", tipBody = "the most any moon costs to route to, the game's own and other mods' moons too; free moons stay free; 0 turns the cap off",
        verified = false,
    };

    /// <summary>
    /// Lists all 16 rows in declaration order.
    /// </summary>
    public static readonly EconomyRow[] All = { StarterCredits, QuotaPayout, DevGrant, DevCompressor, DevPsycho, DevEnemies, DevCerberus, DevSmasher, DevUnlock, DevSeeker, DevDrone, DevCode, DevMirror, DevDummy, DevKit, MoonPriceCap };
}

/// <summary>
/// Its one row links to Bounties only through text: prey is a "|"-separated list naming MouthDogAI
/// and ForestGiantAI, the aiClass values of EyelessDog and ForestKeeper. Renaming either side
/// leaves the other stale.
/// </summary>
public static class Enemies
{
    /// <summary>
    /// Range pairs keep the lower bound first: shootMin 7 below shootMax 30, rocketMin 12 below
    /// rocketMax 45, and preyShotsMin 1 below preyShotsMax 2. At musicBpm 90 one beat lasts 60/90,
    /// about 0.667 s, so shootCooldown 2.67, dashCooldown 5.33 and rocketCooldown 6.67 come to 4, 8
    /// and 10 beats. healthFirst, healthPerKill, damageFirst, damagePerKill and staggerEvery are
    /// all 0.
    /// </summary>
    public static readonly EnemiesRow AdamSmasher = new EnemiesRow
    {
        id = "adam_smasher",
        name = "Adam Smasher",
        viewmodel = "smasher",
        scale = 1.4f,
        health = 270,
        healthFirst = 0,
        healthPerKill = 0,
        damageFirst = 0,
        damagePerKill = 0,
        spawnHour = 20,
        spawnDistance = 45,
        reward = 600,
        walkSpeed = 5.7f,
        sprintSpeed = 15,
        sprintBeyond = 2,
        meleeRange = 3.2f,
        meleeDamage = 46,
        meleeCooldown = 1,
        shootMin = 7,
        shootMax = 30,
        shootDamage = 16,
        shootPellets = 3,
        shootAccuracy = 0.45f,
        shootCooldown = 2.67f,
        aimTime = 0.47f,
        rocketCooldown = 6.67f,
        rocketDamage = 45,
        rocketBlast = 6,
        rocketPush = 12,
        rocketMin = 12,
        rocketMax = 45,
        rocketAim = 0.6f,
        rocketBirdVolleys = 1.5f,
        prey = "MouthDogAI|ForestGiantAI",
        preyRange = 28,
        preyShotsMin = 1, preyShotsMax = 2,
        preyShotEvery = 0.87f,
        birdTruce = 20,
        dashCooldown = 5.33f,
        dashSpeed = 22.5f,
        dashTime = 0.7f,
        staggerEvery = 0,
        voiceEvery = 14,
        tipTitle = "ADAM SMASHER",
        tipBody = "Arasaka's borg has made planetfall. He is hunting you.",
        voice = "voice_smasher",
        sndStep = "snd_sm_step", stepRange = 65, stepsPerCycle = 2, stepOffset = 0,
        sndRun = "snd_sm_run", sndDash = "snd_sm_dash", sndAim = "snd_sm_aim", sndShot = "snd_sm_shot", sndMelee = "snd_sm_melee",
        sndEffort = "snd_sm_effort", sndPain = "snd_sm_pain", sndDeath = "snd_sm_death", sndArrive = "snd_sm_arrive",
        musicIdle = "smasher_idle", musicIdleVolume = 0.2f, musicFight = "smasher_fight", musicFightVolume = 0.3f,
        beatSync = true, musicBpm = 90, musicIdleFirstBeat = 0.14f, musicFightFirstBeat = 0.02f,
        verified = false,
    };

    /// <summary>
    /// One-entry list of the row above.
    /// </summary>
    public static readonly EnemiesRow[] All = { AdamSmasher };
}

/// <summary>
/// Three modes. Each blurb repeats some of its row's numbers as text, so the two need editing
/// together. Hardcore's blurb states 50 health, prices x1.5 and 25% sell-back, matching maxHealth
/// 50, priceTimes 1.5 and sellPercent 25.
/// </summary>
public static class Gamemodes
{
    /// <summary>
    /// Normal and Hardcore leave arcade out of their initializers, so they keep the row type's
    /// default for it; only Arcade sets it. sellPercent takes three distinct values: -1 here, 25 in
    /// Hardcore and 0 in Arcade.
    /// </summary>
    public static readonly GamemodesRow Normal = new GamemodesRow
    {
        id = "normal", name = "Normal", label = "Normal", blurb = "Chrome Company as it is.",
        maxHealth = 0, extraHealthTimes = 1, priceTimes = 1, sellPercent = -1,
        eclipsed = false, shopsOpen = true, compressors = true, weather = true,
    };

    public static readonly GamemodesRow Hardcore = new GamemodesRow
    {
        id = "hardcore", name = "Hardcore", label = "Hardcore",
        blurb = "50 health, prices x1.5, sell back for 25%, every moon Eclipsed.",
        maxHealth = 50, extraHealthTimes = 0.25f, priceTimes = 1.5f, sellPercent = 25,
        eclipsed = true, shopsOpen = true, compressors = true, weather = true,
    };

    /// <summary>
    /// The only row with shopsOpen, compressors and weather all false, in line with the blurb's "No
    /// shops, no compressors".
    /// </summary>
    public static readonly GamemodesRow Arcade = new GamemodesRow
    {
        id = "arcade", name = "Arcade", label = "Arcade",
        blurb = "Every landing spins for a modifier and a free loadout. No shops, no compressors.",
        maxHealth = 0, extraHealthTimes = 1, priceTimes = 1, sellPercent = 0,
        eclipsed = false, arcade = true, shopsOpen = false, compressors = false, weather = false,
    };

    /// <summary>
    /// Lists all three rows in declaration order.
    /// </summary>
    public static readonly GamemodesRow[] All = { Normal, Hardcore, Arcade };
}
}
