/*
 * Holds the mod's tuning as static tables. Each Row class is a bag of public fields, and each
 * matching static class builds its rows once with object initializers and gathers them in an All
 * array. Rows refer to one another only through plain strings, such as a spawn row's drone naming
 * a drone row's id, so the compiler checks none of those links. Static initializers run in textual
 * order, which is why every All array comes after the rows it lists. The readonly modifiers freeze
 * only the references, so every field stays writable, and a change made through a named row also
 * shows through All because both point at the same object. Every row here leaves verified false,
 * either by setting it or by omitting it.
 */
namespace ChromeCompany.Sheets
{

// One weapon mod's settings. gun ties it to a weapon; delay is the seconds between the shot and the burst.
public class BlastroundsRow
{
    public string id;
    /// <summary>
    /// Kolac uses the same string for id and gun, but the two are separate fields, so renaming one
    /// does not change the other.
    /// </summary>
    public string gun;
    public float delay;
    public float killRange;
    public float damageRange;
    public int playerDamage;
    public float push;
    public int enemyDamage;
    /// <summary>
    /// Three float channels for one colour; Kolac's 1, 0.25 and 0.1 put red well above the other
    /// two.
    /// </summary>
    public float glowR, glowG, glowB;
    /// <summary>
    /// Holds a sound name, not a sound, so a misspelt name still compiles.
    /// </summary>
    public string sndArm;
    public float armVolume;
    public bool verified;
}

/// <summary>
/// Each table follows the same layout: one static readonly field per row, then an All array built
/// from those fields.
/// </summary>
public static class Blastrounds
{
    /// <summary>
    /// The object initializer sets each field after the constructor runs. readonly stops the Kolac
    /// reference from being replaced, but code can still write Kolac.delay and every other field.
    /// </summary>
    public static readonly BlastroundsRow Kolac = new BlastroundsRow
    {
        id = "kolac",
        gun = "kolac",
        delay = 1f,
        killRange = 0f,
        damageRange = 3f,
        playerDamage = 30,
        push = 4f,
        enemyDamage = 8,
        glowR = 1f,
        glowG = 0.25f,
        glowB = 0.1f,
        sndArm = "snd_kolac_arm",
        armVolume = 0.6f,
        verified = false,
    };

    /// <summary>
    /// All is initialized after Kolac because static initializers run top to bottom. If All were
    /// moved above the row field, it would capture a null element.
    /// </summary>
    public static readonly BlastroundsRow[] All = { Kolac };
}

// The monsters behind bounties: each AI class pays its reward when it is killed.
public class BountiesRow
{
    public string id;
    /// <summary>
    /// Holds a class name as an exact string. It is case-sensitive, and the compiler cannot catch a
    /// spelling slip.
    /// </summary>
    public string aiClass;
    public string name;
    /// <summary>
    /// Every one of the 29 rows uses the same 4f, so changing the rule for all bounties means
    /// editing each row.
    /// </summary>
    public float directKill;
    public int reward;
    public bool verified;
}

public static class Bounties
{
    /// <summary>
    /// The id, aiClass and name strings are distinct from row to row across the table. Keep them
    /// unique when adding a row, so that a lookup by any of the three cannot land on two rows.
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
    public static readonly BountiesRow Gunkfish = new BountiesRow { id = "gunkfish", aiClass = "StingrayAI", name = "Backwater Gunkfish", directKill = 4f, reward = 10, verified = false };
    public static readonly BountiesRow CadaverBloom = new BountiesRow { id = "cadaver_bloom", aiClass = "CadaverBloomAI", name = "Cadaver Bloom", directKill = 4f, reward = 40, verified = false };
    public static readonly BountiesRow CyberPsycho = new BountiesRow { id = "cyber_psycho", aiClass = "CyberPsycho", name = "Cyber Psycho", directKill = 4f, reward = 100, verified = false };

    /// <summary>
    /// The four irradiated rows have their own aiClass strings, so they sit apart from the plain
    /// Thumper, Bunker Spider, Eyeless Dog and Forest Keeper rows. Their rewards of 90 and 180 are
    /// well above those rows' 20, 15, 15 and 50.
    /// </summary>
    public static readonly BountiesRow IrradiatedThumper = new BountiesRow { id = "irradiated_thumper", aiClass = "IrradiatedCrawlerAI", name = "Irradiated Thumper", directKill = 4f, reward = 90, verified = false };
    public static readonly BountiesRow IrradiatedSpider = new BountiesRow { id = "irradiated_spider", aiClass = "IrradiatedSandSpiderAI", name = "Irradiated Bunker Spider", directKill = 4f, reward = 90, verified = false };
    public static readonly BountiesRow IrradiatedDog = new BountiesRow { id = "irradiated_dog", aiClass = "IrradiatedMouthDogAI", name = "Irradiated Eyeless Dog", directKill = 4f, reward = 180, verified = false };
    public static readonly BountiesRow IrradiatedGiant = new BountiesRow { id = "irradiated_giant", aiClass = "IrradiatedForestGiantAI", name = "Irradiated Forest Giant", directKill = 4f, reward = 180, verified = false };

    /// <summary>
    /// The last six rows name classes outside the suffix patterns of the first group, such as
    /// SpaceScav and SeekerMine. Old Bird's 200 is the largest reward in the table.
    /// </summary>
    public static readonly BountiesRow OldBird = new BountiesRow { id = "old_bird", aiClass = "RadMechAI", name = "Old Bird", directKill = 4f, reward = 200, verified = false };
    public static readonly BountiesRow SpaceScav = new BountiesRow { id = "space_scav", aiClass = "SpaceScav", name = "Space Scav", directKill = 4f, reward = 20, verified = false };
    public static readonly BountiesRow Netrunner = new BountiesRow { id = "netrunner", aiClass = "Netrunner", name = "Netrunner", directKill = 4f, reward = 80, verified = false };
    public static readonly BountiesRow ScavBoss = new BountiesRow { id = "scav_boss", aiClass = "ScavBoss", name = "Scav Boss", directKill = 4f, reward = 100, verified = false };
    public static readonly BountiesRow ArasakaGriffin = new BountiesRow { id = "arasaka_griffin", aiClass = "ArasakaGriffin", name = "Arasaka Griffin", directKill = 4f, reward = 30, verified = false };
    public static readonly BountiesRow SeekerMine = new BountiesRow { id = "seeker_mine", aiClass = "SeekerMine", name = "Seeker Mine", directKill = 4f, reward = 20, verified = false };


    /// <summary>
    /// Lists all 29 rows in declaration order. A new row has to be added here as well as declared
    /// above, or iterating All will skip it.
    /// </summary>
    public static readonly BountiesRow[] All = { HoardingBug, BunkerSpider, Masked, Thumper, Bracken, EyelessDog, ForestKeeper, Maneater, Nutcracker, SnareFlea, BaboonHawk, TulipSnake, Manticoil, KidnapperFox, GiantSapsucker, Butler, Gunkfish, CadaverBloom, CyberPsycho, IrradiatedThumper, IrradiatedSpider, IrradiatedDog, IrradiatedGiant, OldBird, SpaceScav, Netrunner, ScavBoss, ArasakaGriffin, SeekerMine };
}

// The Canto MK.6 quickhack cyberware: keys, cooldowns, range, screen overlay, effect timings, icons and sounds.
public class CantoRow
{
    public string id;
    public string name;
    /// <summary>
    /// The four key fields hold single letters: Z, C, V and X in the one row. Keep them distinct so
    /// that no two actions share a key.
    /// </summary>
    public string key;
    public string keyShort;
    public string keyOff;
    public string keyControl;
    /// <summary>
    /// Fields that start with control belong to the keyControl action, apart from the general
    /// cooldown further down. The row gives them 120 and 15 against a cooldown of 30.
    /// </summary>
    public float controlCooldown;
    public float controlTime;
    public bool controlHideHud;
    public float controlGlitch;
    public string iconControl;
    public string sndControl;
    public float cooldown;
    public float range;
    public float overlayAlpha;
    public float bandAlpha;
    public float bandTime;
    public float fade;
    /// <summary>
    /// The r, g and b values of 1, 0.12 and 0.1 make a mostly red colour. The alpha fields that
    /// follow are set separately, from 0.05 for bandAlpha up to 0.5 for highlightAlpha.
    /// </summary>
    public float r, g, b;
    public float highlightAlpha;
    public float offTime;
    public float coilOff;
    public int smasherDamage;
    public float jitterTime;
    public float shakeTime;
    public float shakeAmount;
    public float arcTime;
    public float screamVolume;
    public float shortHeard;
    /// <summary>
    /// atlas names one atlas, and the icon fields below (OverLoad, ToggleState) sit next to
    /// iconControl's TakeControl. All of them are plain strings.
    /// </summary>
    public string atlas;
    public string iconShort;
    public string iconOff;
    public string sndOpen;
    public string sndTarget;
    public string sndShort;
    public string sndOff;
    /// <summary>
    /// The scream is split into two sound names, one suffixed _m and one suffixed _f.
    /// </summary>
    public string sndScreamM;
    public string sndScreamF;
    public bool verified;
}

public static class Canto
{
    /// <summary>
    /// Several values such as 120, 30 and 40 are integer literals stored in float fields. C#
    /// converts them implicitly, so 30 and 30f give the same value here.
    /// </summary>
    public static readonly CantoRow CantoMk6 = new CantoRow
    {
        id = "canto_mk6",
        name = "Canto MK.6",
        key = "Z",
        keyShort = "C",
        keyOff = "V",
        keyControl = "X",
        controlCooldown = 120,
        controlTime = 15,
        controlHideHud = true,
        controlGlitch = 0.6f,
        iconControl = "TakeControl",
        sndControl = "snd_canto_off",
        cooldown = 30,
        range = 40,
        overlayAlpha = 0.16f,
        bandAlpha = 0.05f,
        bandTime = 2.6f,
        fade = 0.5f,
        r = 1f,
        g = 0.12f,
        b = 0.1f,
        highlightAlpha = 0.5f,
        offTime = 30,
        coilOff = 10,
        smasherDamage = 8,
        jitterTime = 3,
        shakeTime = 2.2f,
        shakeAmount = 0.02f,
        arcTime = 1.8f,
        screamVolume = 2f,
        shortHeard = 30,
        atlas = "atlas_quickhacks",
        iconShort = "OverLoad",
        iconOff = "ToggleState",
        sndOpen = "snd_canto_open",
        sndTarget = "snd_canto_target",
        sndShort = "snd_canto_short",
        sndOff = "snd_canto_off",
        sndScreamM = "snd_canto_scream_m",
        sndScreamF = "snd_canto_scream_f",
        verified = false,
    };

    /// <summary>
    /// The only row in Canto. Any code that reads All[0] depends on CantoMk6 staying first.
    /// </summary>
    public static readonly CantoRow[] All = { CantoMk6 };
}

// The Cerberus MK-II: a hunter announced by a warning and a countdown, with its movement, senses,
// takedown, taunts, glitches and sounds.
public class CerberusRow
{
    public string id;
    public string name;
    public string viewmodel;
    public float scale;
    public bool lastDay;
    /// <summary>
    /// Three floats declared on one line. In Mk2, fromHour 15 comes before toHour 20, and countdown
    /// is 30.
    /// </summary>
    public float fromHour, toHour, countdown;
    /// <summary>
    /// Text shown as written, with no format placeholders, so braces in these strings would have no
    /// special meaning.
    /// </summary>
    public string tip1Title, tip1Body, countTitle;
    public float spawnDistance, checkFor;
    /// <summary>
    /// Nine floats share one declaration. In an object initializer they are set by name, so their
    /// order here does not matter.
    /// </summary>
    public float wanderSpeed, chaseSpeed, seeRange, seeAngle, hiddenWithin, stillSpeed, nearSense, loseAfter, killRange;
    public float killTime;
    public float takedownBack, takedownScale, takedownLook;
    public string povViewmodel;
    public float chaseFear;
    public float stepEvery;
    public string voice;
    public float voiceRange;
    /// <summary>
    /// Holds "-" in Mk2, so nothing is listed.
    /// </summary>
    public string taunts;             // "-" none
    /// <summary>
    /// Each min and max pair keeps min below max: 5 and 13 for taunts, 4 and 10 for glitches.
    /// Swapping them would invert any range drawn between the two.
    /// </summary>
    public float tauntMin, tauntMax, tauntFor, tauntSize;
    public float glitchMin, glitchMax, glitchFor;
    /// <summary>
    /// Six sound name strings, each starting with snd_cb_ in Mk2.
    /// </summary>
    public string sndMove, sndChase, sndStep, sndAlert, sndKill, sndAppear;
    public bool muffled;
    public bool verified;
}

public static class Cerberus
{
    /// <summary>
    /// tip1Body is one long literal. Editing the warning text needs no other change, because
    /// nothing else in the row repeats it.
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
    /// The table's only row, declared last so that Mk2 is already set when the array is built.
    /// </summary>
    public static readonly CerberusRow[] All = { Mk2 };
}

// The Chrome Compressor: raises the cyberware load limit for the whole crew.
public class CompressorRow
{
    public string id;
    public string name;
    public string likeItem;
    /// <summary>
    /// An int, so the bonus moves the limit only in whole steps. ChromeCompressor adds 2.
    /// </summary>
    public int loadBonus;
    public float height;
    public float width;
    public float r, g, b;
    public float bandR, bandG, bandB;
    /// <summary>
    /// These are composite format placeholders. With 2 and 12 as arguments, tipBody would read
    /// "Cyberware load limit +2 for the whole crew. New limit: 12." A literal brace in the text
    /// would need doubling as {{ or }}.
    /// </summary>
    public string tipTitle, tipBody;  // {0} lift, {1} new limit
    public bool verified;
}

public static class Compressor
{
    /// <summary>
    /// likeItem holds an item's display name, "Big bolt", as a string. r, g and b set a grey, while
    /// the band channels set a yellow.
    /// </summary>
    public static readonly CompressorRow ChromeCompressor = new CompressorRow
    {
        id = "chrome_compressor",
        name = "Chrome Compressor",
        likeItem = "Big bolt",
        loadBonus = 2,
        height = 0.3f,
        width = 0.12f,
        r = 0.55f, g = 0.57f, b = 0.6f,
        bandR = 0.99f, bandG = 0.93f, bandB = 0.04f,
        tipTitle = "CHROME COMPRESSOR INSTALLED",
        tipBody = "Cyberware load limit +{0} for the whole crew. New limit: {1}.",
        verified = false,
    };

    /// <summary>
    /// A single-row table, listed after ChromeCompressor so that the array holds the object and not
    /// null.
    /// </summary>
    public static readonly CompressorRow[] All = { ChromeCompressor };
}

// Cosmetic cyberware models: the ware each belongs to, the bone it rides, its scale, offset, turn and glow.
public class CosmeticsRow
{
    /// <summary>
    /// id is unique per row, while ware repeats. spring_joints has four rows and subdermal_armor
    /// two, so a lookup by ware can return several rows.
    /// </summary>
    public string id;
    public string ware;
    public string model;
    /// <summary>
    /// A bone name string such as Spine_004 or Thigh_L. Several rows share a bone, for example four
    /// on Spine_004.
    /// </summary>
    public string bone;
    public float scale;
    /// <summary>
    /// x, y, z, yaw, pitch and roll are all 0 in every row, so every model sits at its bone with no
    /// offset or turn. scale 15 and glow 4 are likewise the same in all 13 rows.
    /// </summary>
    public float x, y, z;
    public float yaw, pitch, roll;
    public float glow;
    public bool verified;
}

public static class Cosmetics
{
    /// <summary>
    /// No row in this table sets verified, so it takes the bool default of false.
    /// </summary>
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

    /// <summary>
    /// The only row on Spine_003.
    /// </summary>
    public static readonly CosmeticsRow CosBloodpump = new CosmeticsRow
    {
        id = "cos_bloodpump", ware = "blood_pump", model = "Bloodpump",
        bone = "Spine_003", scale = 15, x = 0, y = 0, z = 0, yaw = 0, pitch = 0, roll = 0, glow = 4,
    };

    /// <summary>
    /// The four spring_joints rows differ only in id, model and bone, which covers both thighs and
    /// both shins.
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

    /// <summary>
    /// The two subdermal_armor rows mirror each other on arm_R_upper and arm_L_upper.
    /// </summary>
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
    /// Holds all 13 rows, grouped by line roughly by body area. A row declared above but missing
    /// here would be skipped by anything that walks All.
    /// </summary>
    public static readonly CosmeticsRow[] All =
    {
        CosHeadlamp, CosProcessor, CosBerserk, CosCanto, CosBloodpump,
        CosJointsThighL, CosLauncher, CosJointsShinL, CosJointsThighR, CosHolster, CosJointsShinR,
        CosArmorR, CosArmorL,
    };
}

// Store delivery settings.
public class DeliveryRow
{
    public string id;
    /// <summary>
    /// Store sets both bools to true.
    /// </summary>
    public bool atFeet;
    public float spread;
    public bool podForVehicles;
    public bool verified;
}

public static class Delivery
{
    /// <summary>
    /// A single row whose id is "store". spread is the only numeric setting, at 0.35.
    /// </summary>
    public static readonly DeliveryRow Store = new DeliveryRow
    {
        id = "store", atFeet = true, spread = 0.35f, podForVehicles = true, verified = false,
    };

    /// <summary>
    /// The array holds the one Store row.
    /// </summary>
    public static readonly DeliveryRow[] All = { Store };
}

// The Arasaka drones: flying machines with their movement, senses, guns, sounds and glowing parts.
public class DronesRow
{
    public string id;
    public string name;
    public string viewmodel;
    public float scale;
    /// <summary>
    /// Four names joined by '|' in one string, the same separator EnemiesRow documents for prey.
    /// </summary>
    public string idleClip;
    /// <summary>
    /// Griffin's health of 16 is an int, while most of its other tuning values are floats.
    /// </summary>
    public int health;
    public float cruiseHeight;
    public float cruiseSpeed, chaseSpeed, sightRange, sightAngle, crouchSightRange, stillSpeed;
    public float engageDistance, engageHeight, chargeTime;
    /// <summary>
    /// burst is 10 and shotGap is 0.1 in Griffin, so nine gaps separate a burst's first and last
    /// entries: 9 × 0.1 = 0.9.
    /// </summary>
    public int burst;
    public float shotGap, burstRestMin, burstRestMax, hitChance, spread;
    public int shotDamage;
    public float accel, tilt, moveMin, moveMax;
    /// <summary>
    /// Griffin's pool of 4 equals the largest max in the Dronespawns table, which is Opposition's.
    /// </summary>
    public int pool;
    public float loseAfter;
    public float minClearance;
    public float hitRadius;
    public string sndEngine;
    public float engineVolume, engineRange;
    public string sndCharge;
    public float chargeVolume;
    public string sndFire;
    public float fireVolume, fireRange;
    public bool muffled;
    public string sndAlert;
    public float alertVolume, alertRange;
    public string sndDeath;
    public float chargeRange, deathRange;
    public float dotSize, dotUp;
    public float dotR, dotG, dotB;
    public float dotGlow;
    /// <summary>
    /// A part name string, "griffin_mesh.2" in Griffin, used together with diodeGlow.
    /// </summary>
    public string diodeParts;
    public float diodeGlow;
    public bool verified;
}

public static class Drones
{
    /// <summary>
    /// Sounds are grouped with their volume and range on shared lines. chargeRange and deathRange
    /// sit on the sndDeath line rather than beside their own sound names.
    /// </summary>
    public static readonly DronesRow Griffin = new DronesRow
    {
        id = "griffin",
        name = "Arasaka Griffin",
        viewmodel = "griffin",
        scale = 1,
        idleClip = "idle|hover|fly_idle|stand",
        health = 16,
        cruiseHeight = 14f,
        cruiseSpeed = 3,
        chaseSpeed = 9,
        sightRange = 55,
        sightAngle = 180,
        crouchSightRange = 45,
        stillSpeed = 0.4f,
        engageDistance = 22,
        engageHeight = 9,
        chargeTime = 1,
        burst = 10,
        shotGap = 0.1f,
        burstRestMin = 6,
        burstRestMax = 9,
        hitChance = 0.8f,
        spread = 3,
        shotDamage = 10,
        accel = 7,
        tilt = 14,
        moveMin = 50,
        moveMax = 100,
        pool = 4,
        loseAfter = 5,
        minClearance = 4,
        hitRadius = 1.6f,
        sndEngine = "snd_gf_engine", engineVolume = 0.3f, engineRange = 60,
        sndCharge = "snd_gf_charge", chargeVolume = 0.8f,
        sndFire = "snd_gf_fire", fireVolume = 0.8f, fireRange = 100,
        muffled = true,
        sndAlert = "snd_gf_alert", alertVolume = 0.5f, alertRange = 60,
        sndDeath = "snd_gf_death", chargeRange = 60, deathRange = 60,
        dotSize = 0.05f, dotUp = 0, dotR = 1, dotG = 0.04f, dotB = 0.03f, dotGlow = 10,
        diodeParts = "griffin_mesh.2", diodeGlow = 6,
        verified = false,
    };

    /// <summary>
    /// The one drone row. Dronespawns rows point at it by the string "griffin", which matches its
    /// id.
    /// </summary>
    public static readonly DronesRow[] All = { Griffin };
}

// Which moons see drones: the chance, the most at once and the hours of the day.
public class DronespawnsRow
{
    public string id;
    /// <summary>
    /// The moon's display name as a string, capitalized as in "Experimentation".
    /// </summary>
    public string moon;
    /// <summary>
    /// Every row sets "griffin", which is the id of Drones.Griffin. The link is by string only.
    /// </summary>
    public string drone;
    /// <summary>
    /// chance runs from 0 to 100 across the rows, and max from 0 to 4.
    /// </summary>
    public int chance, max;
    /// <summary>
    /// Each row uses one of two windows: 14 to 20 or 16 to 22.
    /// </summary>
    public float fromHour, toHour;
    public bool verified;
}

public static class Dronespawns
{
    public static readonly DronespawnsRow Experimentation = new DronespawnsRow { id = "experimentation", moon = "Experimentation", drone = "griffin", chance = 20, max = 2, fromHour = 16, toHour = 22, verified = false };
    public static readonly DronespawnsRow Assurance = new DronespawnsRow { id = "assurance", moon = "Assurance", drone = "griffin", chance = 50, max = 3, fromHour = 14, toHour = 20, verified = false };
    public static readonly DronespawnsRow Vow = new DronespawnsRow { id = "vow", moon = "Vow", drone = "griffin", chance = 10, max = 1, fromHour = 16, toHour = 22, verified = false };
    public static readonly DronespawnsRow March = new DronespawnsRow { id = "march", moon = "March", drone = "griffin", chance = 10, max = 1, fromHour = 16, toHour = 22, verified = false };
    public static readonly DronespawnsRow Offense = new DronespawnsRow { id = "offense", moon = "Offense", drone = "griffin", chance = 60, max = 2, fromHour = 14, toHour = 20, verified = false };
    /// <summary>
    /// Adamance, Rend and Dine set both chance and max to 0, but they keep their rows and hour
    /// windows.
    /// </summary>
    public static readonly DronespawnsRow Adamance = new DronespawnsRow { id = "adamance", moon = "Adamance", drone = "griffin", chance = 0, max = 0, fromHour = 14, toHour = 20, verified = false };
    /// <summary>
    /// The only row with chance 100. Its max of 4 is the largest in the table.
    /// </summary>
    public static readonly DronespawnsRow Opposition = new DronespawnsRow { id = "opposition", moon = "Opposition", drone = "griffin", chance = 100, max = 4, fromHour = 14, toHour = 20, verified = false };
    public static readonly DronespawnsRow Rend = new DronespawnsRow { id = "rend", moon = "Rend", drone = "griffin", chance = 0, max = 0, fromHour = 14, toHour = 20, verified = false };
    public static readonly DronespawnsRow Dine = new DronespawnsRow { id = "dine", moon = "Dine", drone = "griffin", chance = 0, max = 0, fromHour = 14, toHour = 20, verified = false };
    public static readonly DronespawnsRow Titan = new DronespawnsRow { id = "titan", moon = "Titan", drone = "griffin", chance = 30, max = 2, fromHour = 14, toHour = 20, verified = false };
    public static readonly DronespawnsRow Artifice = new DronespawnsRow { id = "artifice", moon = "Artifice", drone = "griffin", chance = 50, max = 3, fromHour = 16, toHour = 22, verified = false };

    /// <summary>
    /// Holds all 11 rows in declaration order.
    /// </summary>
    public static readonly DronespawnsRow[] All = { Experimentation, Assurance, Vow, March, Offense, Adamance, Opposition, Rend, Dine, Titan, Artifice };
}

// Starting credits, payouts, dev panel entries and the moon fare cap, with their on-screen texts.
public class EconomyRow
{
    public string id;
    /// <summary>
    /// The meaning of amount depends on the row. It is a credit sum for starter_credits and
    /// quota_payout, 1 or 0 for most dev entries, the code itself for dev_code, and a fare cap for
    /// moon_price_cap, where the row's own text says 0 turns the cap off.
    /// </summary>
    public int amount;
    /// <summary>
    /// Also depends on the row. It holds a save key string for starter_credits, key names such as
    /// Digit0 or LeftBracket for the dev abilities, and "-" where there is none.
    /// </summary>
    public string saveKey;
    public string tipTitle;
    public string tipBody;
    public bool verified;
}

public static class Economy
{
    /// <summary>
    /// saveKey is the only value in the table that looks like a storage name. Changing it would
    /// stop any value already saved under the old name from being found by the new one.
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
    /// The body has one placeholder, so formatting it with 100 gives "E$ 100 wired to the crew
    /// account."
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
    /// The key name Digit0 and the "press 0" in the text are separate strings, so changing one
    /// leaves the other stale.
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
    /// The code lives in amount as an int. tipBody describes it but does not repeat it.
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
    /// The 90 in amount matches the "raised to 90" written into tipBody. The text is not formatted
    /// from the field, so both must be edited together.
    /// </summary>
    public static readonly EconomyRow DevKit = new EconomyRow
    {
        id = "dev_kit", amount = 90, saveKey = "-",
        tipTitle = "DEV KIT",
        tipBody = "free: Pulsar (300 medium rounds in reserve), Burya (30 large rounds), Spring Loaded Joints, Synthetic Lungs, Shock Absorbers, Pain Converter, Compressed Propulsion System, Armor, Blood Pump, Kiroshi, Zetatech, Holster, Stim, Headlamp, Berserk, Canto, Processor, Mantis, Launcher, Amino; cyberware load limit raised to 90",
        verified = false,
    };

    /// <summary>
    /// The row's own text gives the rules: free moons stay free, and 0 turns the cap off.
    /// </summary>
    public static readonly EconomyRow MoonPriceCap = new EconomyRow
    {
        id = "moon_price_cap", amount = 200, saveKey = "-",
        tipTitle = "MOON FARES", tipBody = "the most any moon costs to route to, the game's own and other mods' moons too; free moons stay free; 0 turns the cap off",
        verified = false,
    };

    /// <summary>
    /// Holds all 16 rows in declaration order.
    /// </summary>
    public static readonly EconomyRow[] All = { StarterCredits, QuotaPayout, DevGrant, DevCompressor, DevPsycho, DevEnemies, DevCerberus, DevSmasher, DevUnlock, DevSeeker, DevDrone, DevCode, DevMirror, DevDummy, DevKit, MoonPriceCap };
}

// The hostile bosses: size, health, movement, melee, guns, rockets, prey, voice, sounds and music.
public class EnemiesRow
{
    public string id;
    public string name;
    public string viewmodel;
    public float scale;
    public int health;
    /// <summary>
    /// healthFirst and healthPerKill, and the damage pair below, are all 0 in AdamSmasher,
    /// alongside a fixed health of 270.
    /// </summary>
    public float healthFirst, healthPerKill;
    public float damageFirst, damagePerKill;
    public int spawnHour;
    /// <summary>
    /// Two declarations share this line, one float and one int.
    /// </summary>
    public float spawnDistance; public int reward;
    public float walkSpeed, sprintSpeed, sprintBeyond;
    public float meleeRange; public int meleeDamage; public float meleeCooldown;
    public float shootMin, shootMax;
    public int shootDamage, shootPellets;
    public float shootAccuracy, shootCooldown, aimTime;
    public float rocketCooldown;
    public int rocketDamage;
    public float rocketBlast, rocketPush;
    /// <summary>
    /// rocketBirdVolleys is a float, 1.5 in AdamSmasher, even though its name counts volleys.
    /// </summary>
    public float rocketMin, rocketMax, rocketAim, rocketBirdVolleys;
    /// <summary>
    /// AdamSmasher lists MouthDogAI and ForestGiantAI. Both strings also appear as aiClass values
    /// in Bounties, for Eyeless Dog and Forest Keeper.
    /// </summary>
    public string prey;   // AI class names, '|' separated
    public float preyRange;
    /// <summary>
    /// preyShotsMin 1 and preyShotsMax 2 keep min at or below max.
    /// </summary>
    public int preyShotsMin, preyShotsMax;
    public float preyShotEvery;
    /// <summary>
    /// Six fields on one line. staggerEvery is an int and is 0 in AdamSmasher.
    /// </summary>
    public float birdTruce, dashCooldown, dashSpeed, dashTime; public int staggerEvery; public float voiceEvery;
    public string tipTitle, tipBody, voice;
    public string sndStep;
    public float stepRange;
    public int stepsPerCycle; public float stepOffset;
    /// <summary>
    /// AdamSmasher sets every sound here except sndStun. Because it is left out of the initializer,
    /// it keeps the string default of null, not "-".
    /// </summary>
    public string sndRun, sndDash, sndAim, sndShot, sndMelee, sndEffort, sndPain, sndStun, sndDeath, sndArrive;
    public string musicIdle;
    public float musicIdleVolume;
    public string musicFight;
    public float musicFightVolume;
    /// <summary>
    /// Not set in AdamSmasher, so sndBreach stays null and breachRange stays 0.
    /// </summary>
    public string sndBreach;
    public float breachRange;
    public bool beatSync;
    /// <summary>
    /// At a musicBpm of 90, a beat lasts 60 / 90 ≈ 0.667 seconds. AdamSmasher's shootCooldown of
    /// 2.67, dashCooldown of 5.33 and rocketCooldown of 6.67 come to about 4, 8 and 10 beats.
    /// </summary>
    public float musicBpm, musicIdleFirstBeat, musicFightFirstBeat;
    public bool verified;
}

public static class Enemies
{
    /// <summary>
    /// Related settings are packed onto shared lines in the lower half, such as the step sound with
    /// its range, steps per cycle and offset.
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
    /// The only enemies row. Its id, "adam_smasher", differs from its name, "Adam Smasher".
    /// </summary>
    public static readonly EnemiesRow[] All = { AdamSmasher };
}

// HUD layout and colours: chat, quickslots, terminal, compass, quest text and the blood pump screen.
public class GamehudRow
{
    public string id;
    /// <summary>
    /// Chat and quest positions are ints, while slotX and slotY are floats.
    /// </summary>
    public int chatX, chatY;
    public float chatAboveSlots, chatSize;
    public int chatLines;
    public float chatSeconds;
    public float chatR, chatG, chatB;
    public float slotScale, terminalScroll;
    /// <summary>
    /// Holds a six-character string, "FFFFFF", that is separate from the float channels used
    /// everywhere else in this row.
    /// </summary>
    public string terminalNames;
    public float slotR, slotG, slotB, slotAlpha;
    public bool slotCentre;
    public float slotGap, slotX, slotY;
    public bool compassTint;
    public float compassAlpha;
    public int questX, questY, questW;
    /// <summary>
    /// Two bools on one line, both true in Hud.
    /// </summary>
    public bool hideVisor, hideArms;
    public float questSize;
    public float pumpR, pumpG, pumpB;
    public float pumpShine, pumpShineWidth, pumpShineSpeed;
    public bool verified;
}

public static class Gamehud
{
    /// <summary>
    /// Each line groups one HUD area: chat, then slots and terminal, compass, quest, and the pump.
    /// </summary>
    public static readonly GamehudRow Hud = new GamehudRow
    {
        id = "hud",
        chatX = 30, chatY = 182, chatAboveSlots = 6, chatSize = 15, chatLines = 5, chatSeconds = 12, chatR = 0.98f, chatG = 0.93f, chatB = 0.36f,
        slotScale = 0.7f, terminalScroll = 0.3f, terminalNames = "FFFFFF",
        slotR = 0.37f, slotG = 0.96f, slotB = 1, slotAlpha = 0.4f, slotCentre = false, slotGap = 0, slotX = 30, slotY = 180,
        compassTint = true, compassAlpha = 0.6f,
        questX = 60, questY = 400, questW = 360, hideVisor = true, hideArms = true,
        questSize = 16,
        pumpR = 0.25f, pumpG = 1.0f, pumpB = 0.35f,
        pumpShine = 0.55f, pumpShineWidth = 0.25f, pumpShineSpeed = 0.5f,
        verified = false,
    };

    /// <summary>
    /// The one HUD row.
    /// </summary>
    public static readonly GamehudRow[] All = { Hud };
}

// The game modes: presets for health, prices, sell-back, eclipses, shops, compressors and weather.
public class GamemodesRow
{
    public string id;
    public string name;
    public string label;
    public string blurb;
    public int maxHealth;
    public float extraHealthTimes;
    public float priceTimes;
    /// <summary>
    /// Normal uses -1, Arcade 0 and Hardcore 25, so the field carries a value below zero as well as
    /// percentages.
    /// </summary>
    public int sellPercent;
    public bool eclipsed;
    public bool arcade;
    public bool shopsOpen;
    public bool compressors;
    public bool weather;
    public bool verified;
}

public static class Gamemodes
{
    /// <summary>
    /// Leaves arcade and verified unset, so both default to false.
    /// </summary>
    public static readonly GamemodesRow Normal = new GamemodesRow
    {
        id = "normal", name = "Normal", label = "Normal", blurb = "Chrome Company as it is.",
        maxHealth = 0, extraHealthTimes = 1, priceTimes = 1, sellPercent = -1,
        eclipsed = false, shopsOpen = true, compressors = true, weather = true,
    };

    /// <summary>
    /// The blurb repeats 50, x1.5 and 25% as literal text. Changing maxHealth, priceTimes or
    /// sellPercent leaves the blurb unchanged.
    /// </summary>
    public static readonly GamemodesRow Hardcore = new GamemodesRow
    {
        id = "hardcore", name = "Hardcore", label = "Hardcore",
        blurb = "50 health, prices x1.5, sell back for 25%, every moon Eclipsed.",
        maxHealth = 50, extraHealthTimes = 0.25f, priceTimes = 1.5f, sellPercent = 25,
        eclipsed = true, shopsOpen = true, compressors = true, weather = true,
    };

    /// <summary>
    /// The only mode that sets arcade to true, and the only one that sets shopsOpen, compressors
    /// and weather to false.
    /// </summary>
    public static readonly GamemodesRow Arcade = new GamemodesRow
    {
        id = "arcade", name = "Arcade", label = "Arcade",
        blurb = "Every landing spins for a modifier and a free loadout. No shops, no compressors.",
        maxHealth = 0, extraHealthTimes = 1, priceTimes = 1, sellPercent = 0,
        eclipsed = false, arcade = true, shopsOpen = false, compressors = false, weather = false,
    };

    /// <summary>
    /// Holds the three modes in declaration order: Normal, Hardcore, Arcade.
    /// </summary>
    public static readonly GamemodesRow[] All = { Normal, Hardcore, Arcade };
}
}
