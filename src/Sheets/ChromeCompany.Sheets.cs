/*
 * Holds fixed tuning data as static lookup tables. Each nested static class exposes one readonly
 * field per row, built with an object initializer, plus an All array of those rows. Nothing here
 * computes a value: callers either name a row field directly or walk All. Static field
 * initializers in a class run in textual order on first access, so each All array is declared
 * after its rows; placed earlier, it would capture nulls. Every row sets verified to false, many
 * string columns hold '-', and several hold lists joined by '|'.
 */
namespace ChromeCompany.Sheets {
    /// <summary>
    /// One-row table: Meter is the only entry, so walking All yields exactly one row, with id
    /// 'meter'.
    /// </summary>
    public static class Sanity {
        /// <summary>
        /// max is 100, and every Below threshold lies inside it in falling order: effectsBelow 80,
        /// gradeBelow 75, laughBelow 25, shakeBelow 20. blurBelow, vignetteMax, gainPerDamage and
        /// gainPerHit are 0, while gainPerKill is 10 and killPlayerGain is 50. The paired columns
        /// are ordered low to high: laughFrom 7.2 before laughTo 10.3, and blurStart 0.6 below
        /// blurMax 2.4. Keep those orders if you retune.
        /// </summary>
        public static readonly SanityRow Meter = new SanityRow() { id = "meter", limit = 20, max = 100F, drainPerPoint = 0.025F, regenPerSecond = 2F, effectsBelow = 80F, gainPerDamage = 0F, gainPerHit = 0F, gainPerKill = 10F, killPlayerGain = 50F, landingRefill = 20F, afterDeath = 50F, vignetteMax = 0F, vignetteCurve = 1.2F, muffleCutoff = 22000F, blurBelow = 0F, blurStart = 0.6F, blurMax = 2.4F, shakeBelow = 20F, shakeMax = 1.4F, shakeSpeed = 7F, warnTitle = "WARNING", warnBody = "TOO MUCH CHROME INSTALLED. Either uninstall implants or kill hostiles to stay alive", saveKey = "sanity", maskDrain = 5F, gradeBelow = 75F, saturationMax = 400F, contrastMax = 400F, laughBelow = 25F, laughVolume = 0.8F, sndLaugh = "snd_v_laugh", laughFrom = 7.2F, laughTo = 10.3F, verified = false };
        /// <summary>
        /// readonly fixes only the array reference. Any code that can reach All can still reassign
        /// its slot, which would change what later readers of All see while Meter itself stays the
        /// same.
        /// </summary>
        public static readonly SanityRow[] All = new SanityRow[] { Meter };
    }

    /// <summary>
    /// Single-row table; Boss is the only entry.
    /// </summary>
    public static class Scavboss {
        /// <summary>
        /// The Times columns are factors: health 2.4, fight speed 1.5, shot rate 2, with scale 1.2.
        /// dropChance is 100, the highest value any chance column in this file takes. Eye, horn and
        /// circuit colours are split into R, G and B float columns between 0 and 1. Their glow
        /// strengths sit in separate columns: eyeGlow 8 and circuitGlow 0.
        /// </summary>
        public static readonly ScavbossRow Boss = new ScavbossRow() { id = "boss", name = "Scav Boss", followers = 2, healthTimes = 2.4F, fightSpeedTimes = 1.5F, shotRateTimes = 2F, scale = 1.2F, dropChance = 100, voice = "voice_scavboss", eyeR = 1F, eyeG = 0.05F, eyeB = 0.03F, eyeGlow = 8F, hornLength = 0.24F, hornUp = 0.04F, hornApart = 0.08F, hornR = 0.24F, hornG = 0.24F, hornB = 0.26F, suitGrey = 0.45F, skinFile = "scavboss_skin.png", circuitR = 1F, circuitG = 0.06F, circuitB = 0.04F, circuitGlow = 0F, verified = false };
        public static readonly ScavbossRow[] All = new ScavbossRow[] { Boss };
    }

    /// <summary>
    /// Single-row table; SpaceScav is its only entry. suits, voices and ignores are '|'-joined
    /// lists with four, six and two entries, so adding one means adding a '|' and a name. gun
    /// 'saratoga' and gunAlso 'lexington' are the same strings as two grants values in the Shop
    /// table.
    /// </summary>
    public static class Scavs {
        /// <summary>
        /// Range pairs are separate columns, and each is ordered low to high: groupMin 2 to
        /// groupMax 6, outsideMin 1 to 3, healthMin 16 to 20, gunnerEveryMin 5 to 7, pauseMin 2 to
        /// 6, chatterMin 5 to 12, shotMin 0.9 to 2.7, combatMin 4 to 9. The distance columns nest:
        /// closeRange 3.5 is below warnRange 9.5, which is below leaveRange 14.5. healthAdjust is
        /// the only negative number in the row.
        /// </summary>
        public static readonly ScavsRow SpaceScav = new ScavsRow() { id = "space_scav", name = "Space Scav", chance = 40, notMoons = "Embrion", respawnBeforeHour = 17F, respawnAfter = 30F, outsideChance = 30, outsideMin = 1, outsideMax = 3, outsideShipHour = 23F, groupMin = 2, groupMax = 6, maskedSounds = false, gameMaskedRarity = 0, healthFrom = "CrawlerAI", healthTimes = 2F, extraHealth = 3, healthVary = 3, healthAdjust = -1, healthMin = 16, healthMax = 20, gunnerFrom = 3, gunnerBurst = 5, gunnerGap = 0.2F, gunnerHit = 0.5F, gunnerEveryMin = 5F, gunnerEveryMax = 7F, gunnerDamage = 0.7F, gunnerSound = "snd_umbra_fire", oldBirdOneShot = true, firstFrom = 9F, doorClear = 50F, suits = "digital|black|tiger|splatter", maskR = 0.25F, maskG = 0.9F, maskB = 1F, voices = "m05|m02|m08|f06|mm08|fm02", voiceRange = 30F, walkSpeed = 3.2F, runSpeed = 6.5F, followGap = 2.2F, pauseMin = 2F, pauseMax = 6F, chatterMin = 5F, chatterMax = 12F, scrapSee = 10F, warnRange = 9.5F, outsideWarnTimes = 2F, seeAngle = 100F, closeRange = 3.5F, leaveRange = 14.5F, warnTime = 6F, warnRest = 8F, gun = "saratoga", gunSound = "snd_cop_fire", gunVolume = 1.6F, gunAlso = "lexington", alliesRange = 25F, avoidOthers = false, shiftAfter = 5F, shiftMin = 3F, shiftRange = 10F, flinchRest = 5F, flashTime = 0.07F, engageRange = 26F, shotMin = 0.9F, shotMax = 2.7F, shotDamage = 23, hitChance = 0.7F, coverSearch = 16F, coverFor = 4F, peekFor = 3F, combatMin = 4F, combatMax = 9F, enemyRange = 14F, ignores = "BlobAI|HoarderBugAI", enemyDamage = 1, foeSpeed = 4.5F, foeReach = 1.9F, foeEvery = 1.3F, calmAfter = 20F, verified = false };
        /// <summary>
        /// Lists the one row. readonly here guards only the array reference, not the slot.
        /// </summary>
        public static readonly ScavsRow[] All = new ScavsRow[] { SpaceScav };
    }

    /// <summary>
    /// Single-row table; Facility is the only entry.
    /// </summary>
    public static class Scrap {
        /// <summary>
        /// exclude is a '|'-joined list of two entries. tipBody is '-' while tipTitle carries text.
        /// </summary>
        public static readonly ScrapRow Facility = new ScrapRow() { id = "facility", valueMultiplier = 1F, exclude = "key|flashbang", tipTitle = "MILITECH REQUISITION", tipBody = "-", verified = false };
        public static readonly ScrapRow[] All = new ScrapRow[] { Facility };
    }

    /// <summary>
    /// Five rows that share one column set. Many colour, glow and logo columns are 0 or '-' in rows
    /// that leave them unset. Colour channels are floats, mostly between 0 and 1.
    /// </summary>
    public static class Scrapitems {
        /// <summary>
        /// minValue equals maxValue at 80, the only row whose value range collapses to a single
        /// number. tintMaterial starts with '^', as in three of the other four rows. logo is a path
        /// with a '/', unlike the 'tex:' form in Chooh2.
        /// </summary>
        public static readonly ScrapitemsRow ArasakaSchematic = new ScrapitemsRow() { id = "arasaka_schematic", item = "Metal sheet", likeItem = "-", name = "Arasaka weapon schematic", minValue = 80, maxValue = 80, r = 0.1F, g = 0.28F, b = 0.9F, tintMaterial = "^RustedMetalSheet", metallic = 0.3F, glowMaterial = "-", glowR = 0F, glowG = 0F, glowB = 0F, logo = "atlas_makers/arasaka", logoAxis = "z", logoUp = "y", logoSize = 0.7F, logoAlong = 0F, logoR = 0.85F, logoG = 0.85F, logoB = 0.85F, rarityTimes = 1F, spawnMin = 0, spawnMax = 0, verified = false };
        /// <summary>
        /// The only row with item '+', the only one whose likeItem is not '-', and the only one
        /// with non-zero spawn counts: spawnMin 2 to spawnMax 5. tintMaterial and glowMaterial are
        /// both '-'.
        /// </summary>
        public static readonly ScrapitemsRow Eddies = new ScrapitemsRow() { id = "eddies", item = "+", likeItem = "Pill bottle", name = "Eddies", minValue = 30, maxValue = 100, r = 0.4F, g = 0.62F, b = 0.44F, tintMaterial = "-", metallic = 0.3F, glowMaterial = "-", glowR = 0F, glowG = 0F, glowB = 0F, logo = "-", logoAxis = "z", logoUp = "y", logoSize = 0F, logoAlong = 0F, logoR = 0.75F, logoG = 0.1F, logoB = 0.1F, rarityTimes = 1F, spawnMin = 2, spawnMax = 5, verified = false };
        /// <summary>
        /// rarityTimes is 4, the only row not at 1. glowMaterial 'GoldMat' is the tintMaterial
        /// string without its leading '^'. metallic 0.85 is the highest in the table.
        /// </summary>
        public static readonly ScrapitemsRow CarboTitanium = new ScrapitemsRow() { id = "carbo_titanium", item = "Gold bar", likeItem = "-", name = "Arasaka forged carbo-titanium alloy", minValue = 40, maxValue = 110, r = 0.5F, g = 0.52F, b = 0.56F, tintMaterial = "^GoldMat", metallic = 0.85F, glowMaterial = "GoldMat", glowR = 0.45F, glowG = 0.45F, glowB = 0.5F, logo = "-", logoAxis = "z", logoUp = "y", logoSize = 0F, logoAlong = 0F, logoR = 1F, logoG = 1F, logoB = 1F, rarityTimes = 4F, spawnMin = 0, spawnMax = 0, verified = false };
        /// <summary>
        /// The logo uses a 'tex:' prefix. logoAxis 'x' with logoUp 'z' makes this the only row that
        /// does not use the 'z' and 'y' pair.
        /// </summary>
        public static readonly ScrapitemsRow Chooh2 = new ScrapitemsRow() { id = "chooh2", item = "Chemical jug", likeItem = "-", name = "CHOOH2", minValue = 40, maxValue = 100, r = 1F, g = 0.4F, b = 0.08F, tintMaterial = "^YellowChemicalBottle", metallic = 0.3F, glowMaterial = "-", glowR = 0F, glowG = 0F, glowB = 0F, logo = "tex:tex_petrochem", logoAxis = "x", logoUp = "z", logoSize = 0.6F, logoAlong = 0F, logoR = 0.08F, logoG = 0.08F, logoB = 0.08F, rarityTimes = 1F, spawnMin = 0, spawnMax = 0, verified = false };
        /// <summary>
        /// minValue and maxValue are both -1, the only negative values in this table. glowR is 7,
        /// well above 1, while the other glow channels stay below 1.
        /// </summary>
        public static readonly ScrapitemsRow FissionReactor = new ScrapitemsRow() { id = "fission_reactor", item = "Apparatus", likeItem = "-", name = "Fission reactor", minValue = -1, maxValue = -1, r = 0.5F, g = 0.05F, b = 0.05F, tintMaterial = "^Frame", metallic = 0.3F, glowMaterial = "TankLight", glowR = 7F, glowG = 0.3F, glowB = 0.2F, logo = "-", logoAxis = "z", logoUp = "y", logoSize = 0F, logoAlong = 0F, logoR = 1F, logoG = 1F, logoB = 1F, rarityTimes = 1F, spawnMin = 0, spawnMax = 0, verified = false };
        /// <summary>
        /// Same order as the declarations above. A row left out of this array is still reachable by
        /// its field but is skipped by any walk over All.
        /// </summary>
        public static readonly ScrapitemsRow[] All = new ScrapitemsRow[] { ArasakaSchematic, Eddies, CarboTitanium, Chooh2, FissionReactor };
    }

    /// <summary>
    /// Single-row table; SeekerMine is the only entry.
    /// </summary>
    public static class Seeker {
        /// <summary>
        /// The pairs are ordered: fromHour 9 comes before toHour 17, countMin 1 is at most countMax
        /// 2, and beepStart 2 is above beepEnd 1. killRange 5.7 lies inside damageRange 6. aiClass
        /// and footsteps are plain strings, and neverMoons is '-'.
        /// </summary>
        public static readonly SeekerRow SeekerMine = new SeekerRow() { id = "seeker_mine", name = "Seeker Mine", aiClass = "SandSpiderAI", chance = 60, countMin = 1, countMax = 2, fromHour = 9F, toHour = 17F, neverMoons = "-", speedTimes = 1.5F, sightRange = 25F, beepStart = 2F, beepEnd = 1F, beepRamp = 4F, beepVolume = 1F, killRange = 5.7F, damageRange = 6F, damage = 50, push = 0F, blastClear = 0.4F, blastRangeExtra = 50F, blastVolumeTimes = 1.5F, mineSize = 1.3F, legWidth = 0.09F, legR = 0.42F, legG = 0.43F, legB = 0.45F, legMetal = 0.8F, footsteps = "Catwalk", minesShotProof = true, verified = false };
        public static readonly SeekerRow[] All = new SeekerRow[] { SeekerMine };
    }

    /// <summary>
    /// Seven rows, each pairing a texture name with a file. Every file follows 'ship_' + id +
    /// '.png'; for example, id 'lever' gives 'ship_lever.png'. A new row should keep that pattern
    /// to match the others.
    /// </summary>
    public static class Shiptextures {
        /// <summary>
        /// texture and id differ in case and spelling in most rows. Here both are 'posters', while
        /// Terminal pairs id 'terminal' with 'ComputerTerminalTexture'.
        /// </summary>
        public static readonly ShiptexturesRow Posters = new ShiptexturesRow() { id = "posters", texture = "posters", file = "ship_posters.png", verified = false };
        public static readonly ShiptexturesRow Terminal = new ShiptexturesRow() { id = "terminal", texture = "ComputerTerminalTexture", file = "ship_terminal.png", verified = false };
        public static readonly ShiptexturesRow Tipsposter = new ShiptexturesRow() { id = "tipsposter", texture = "TipsPoster2", file = "ship_tipsposter.png", verified = false };
        public static readonly ShiptexturesRow Lightswitch = new ShiptexturesRow() { id = "lightswitch", texture = "LightSwitchTex", file = "ship_lightswitch.png", verified = false };
        public static readonly ShiptexturesRow Bunkbeds = new ShiptexturesRow() { id = "bunkbeds", texture = "BunkBedsTex", file = "ship_bunkbeds.png", verified = false };
        public static readonly ShiptexturesRow Controlpanel = new ShiptexturesRow() { id = "controlpanel", texture = "ControlPanelB", file = "ship_controlpanel.png", verified = false };
        public static readonly ShiptexturesRow Lever = new ShiptexturesRow() { id = "lever", texture = "LeverSwitchTex", file = "ship_lever.png", verified = false };
        /// <summary>
        /// Seven entries in declaration order.
        /// </summary>
        public static readonly ShiptexturesRow[] All = new ShiptexturesRow[] { Posters, Terminal, Tipsposter, Lightswitch, Bunkbeds, Controlpanel, Lever };
    }

    /// <summary>
    /// Four rows share every column. A row sets only its own columns and leaves the rest at neutral
    /// values: 0 everywhere, except doorTimes, which stays at 1 outside DoorMechanism.
    /// </summary>
    public static class Shipupgrades {
        /// <summary>
        /// Only row with non-zero rgbCycle (8) and rgbIntensity (0.8).
        /// </summary>
        public static readonly ShipupgradesRow RgbLights = new ShipupgradesRow() { id = "rgb_lights", name = "RGB Lights", rgbCycle = 8F, rgbIntensity = 0.8F, trackSeconds = 0F, routeDiscount = 0F, doorTimes = 1F, doorR = 0F, doorG = 0F, doorB = 0F, verified = false };
        /// <summary>
        /// Only row with non-zero trackSeconds (20).
        /// </summary>
        public static readonly ShipupgradesRow EntityTracker = new ShipupgradesRow() { id = "entity_tracker", name = "Entity Tracker", rgbCycle = 0F, rgbIntensity = 0F, trackSeconds = 20F, routeDiscount = 0F, doorTimes = 1F, doorR = 0F, doorG = 0F, doorB = 0F, verified = false };
        /// <summary>
        /// routeDiscount 0.25 is the only non-zero discount. As a fraction it is the same 25%
        /// stated in the ShopThrusters blurb.
        /// </summary>
        public static readonly ShipupgradesRow FuelThrusters = new ShipupgradesRow() { id = "fuel_thrusters", name = "Fuel Efficient Thrusters", rgbCycle = 0F, rgbIntensity = 0F, trackSeconds = 0F, routeDiscount = 0.25F, doorTimes = 1F, doorR = 0F, doorG = 0F, doorB = 0F, verified = false };
        /// <summary>
        /// doorTimes 2 is the only value other than 1, and the only row that sets a door colour.
        /// </summary>
        public static readonly ShipupgradesRow DoorMechanism = new ShipupgradesRow() { id = "door_mechanism", name = "Enhanced Door Mechanism", rgbCycle = 0F, rgbIntensity = 0F, trackSeconds = 0F, routeDiscount = 0F, doorTimes = 2F, doorR = 0.45F, doorG = 0.41F, doorB = 0.2F, verified = false };
        /// <summary>
        /// The ids of these four rows are exactly the grants strings of the four Shop rows with
        /// gives 'ship'. Renaming an id here without changing that row breaks the textual match.
        /// </summary>
        public static readonly ShipupgradesRow[] All = new ShipupgradesRow[] { RgbLights, EntityTracker, FuelThrusters, DoorMechanism };
    }

    /// <summary>
    /// 38 rows, each with a distinct id and a distinct word. store takes four values (ripperdoc,
    /// blackmarket, guns, ship), and gives takes three (item, ammo, ship). alias is '-' or a
    /// '|'-joined list of extra words. The blurb prices for ammo say $60 while price is 75, so
    /// blurb text and price are set independently.
    /// </summary>
    public static class Shop {
        /// <summary>
        /// Every row with gives 'item' has amount 0 and refund 50, as here.
        /// </summary>
        public static readonly ShopRow ShopMantis = new ShopRow() { id = "shop_mantis", store = "ripperdoc", word = "mantis", alias = "-", unlock = "-", price = 100, grantsSheet = "weapons", grants = "mantis_blades", gives = "item", amount = 0, refund = 50, blurb = "Two blades protruding from your forearms", verified = false };
        /// <summary>
        /// unlock holds a name rather than '-' in every blackmarket row and in no other row. This
        /// row is the first of those eight.
        /// </summary>
        public static readonly ShopRow ShopSandy = new ShopRow() { id = "shop_sandy", store = "blackmarket", word = "berserk", alias = "-", unlock = "CyberPsycho", price = 110, grantsSheet = "abilities", grants = "sandevistan", gives = "item", amount = 0, refund = 50, blurb = "allows invulnerability to damage for 5 seconds", verified = false };
        public static readonly ShopRow ShopMalorian = new ShopRow() { id = "shop_malorian", store = "blackmarket", word = "malorian", alias = "-", unlock = "AdamSmasher", price = 450, grantsSheet = "guns", grants = "malorian", gives = "item", amount = 0, refund = 50, blurb = "High caliber hand cannon. Uses medium ammo", verified = false };
        public static readonly ShopRow ShopLauncher = new ShopRow() { id = "shop_launcher", store = "ripperdoc", word = "launcher", alias = "-", unlock = "-", price = 300, grantsSheet = "launchers", grants = "projectile_launcher", gives = "item", amount = 0, refund = 50, blurb = "forearm mounted rocket propelled grenade", verified = false };
        public static readonly ShopRow ShopTendons = new ShopRow() { id = "shop_tendons", store = "ripperdoc", word = "tendons", alias = "-", unlock = "-", price = 100, grantsSheet = "upgrades", grants = "leg_tendons", gives = "item", amount = 0, refund = 50, blurb = "faster stamina recovery and allows the use of evasive dash. (recommended)", verified = false };
        public static readonly ShopRow ShopArmor = new ShopRow() { id = "shop_armor", store = "ripperdoc", word = "armor", alias = "-", unlock = "-", price = 125, grantsSheet = "upgrades", grants = "subdermal_armor", gives = "item", amount = 0, refund = 50, blurb = "increases max HP by 50%", verified = false };
        public static readonly ShopRow ShopHolsters = new ShopRow() { id = "shop_holsters", store = "ripperdoc", word = "holster", alias = "-", unlock = "-", price = 100, grantsSheet = "upgrades", grants = "holster_system", gives = "item", amount = 0, refund = 50, blurb = "gives extra room for more or bigger weapons", verified = false };
        public static readonly ShopRow ShopScrap = new ShopRow() { id = "shop_scrap", store = "blackmarket", word = "zetatech", alias = "-", unlock = "SpaceScav", price = 75, grantsSheet = "optics", grants = "scrap_scanner", gives = "item", amount = 0, refund = 50, blurb = "allows you to see scrap and traps through walls", verified = false };
        public static readonly ShopRow ShopPump = new ShopRow() { id = "shop_pump", store = "ripperdoc", word = "bloodpump", alias = "-", unlock = "-", price = 150, grantsSheet = "upgrades", grants = "blood_pump", gives = "item", amount = 0, refund = 50, blurb = "passive healing at a rate of 2% max health every second", verified = false };
        public static readonly ShopRow ShopAmino = new ShopRow() { id = "shop_amino", store = "ripperdoc", word = "amino", alias = "-", unlock = "-", price = 400, grantsSheet = "heals", grants = "amino", gives = "item", amount = 0, refund = 50, blurb = "regain sanity on use.", verified = false };
        public static readonly ShopRow ShopStim = new ShopRow() { id = "shop_stim", store = "ripperdoc", word = "stim", alias = "-", unlock = "-", price = 60, grantsSheet = "heals", grants = "stim", gives = "item", amount = 0, refund = 50, blurb = "restores chunk of health immediately. (recommended)", verified = false };
        public static readonly ShopRow ShopOptics = new ShopRow() { id = "shop_optics", store = "ripperdoc", word = "kiroshi", alias = "-", unlock = "-", price = 125, grantsSheet = "optics", grants = "kiroshi_optics", gives = "item", amount = 0, refund = 50, blurb = "allows you to see entities through walls. (recommended)", verified = false };
        public static readonly ShopRow ShopTorch = new ShopRow() { id = "shop_torch", store = "ripperdoc", word = "headlamp", alias = "-", unlock = "-", price = 40, grantsSheet = "optics", grants = "eye_light", gives = "item", amount = 0, refund = 50, blurb = "Flashlight attatched to your HUGE forehead. Does not need recharged (recomended)", verified = false };
        public static readonly ShopRow ShopSaratoga = new ShopRow() { id = "shop_saratoga", store = "guns", word = "saratoga", alias = "-", unlock = "-", price = 230, grantsSheet = "guns", grants = "saratoga", gives = "item", amount = 0, refund = 50, blurb = "Full auto submachinegun. Uses light ammo.", verified = false };
        public static readonly ShopRow ShopUnity = new ShopRow() { id = "shop_unity", store = "guns", word = "unity", alias = "-", unlock = "-", price = 75, grantsSheet = "guns", grants = "unity", gives = "item", amount = 0, refund = 50, blurb = "Basic pistol. Uses light ammo", verified = false };
        /// <summary>
        /// A single alias with no '|', unlike the multi-entry aliases further down.
        /// </summary>
        public static readonly ShopRow ShopBat = new ShopRow() { id = "shop_bat", store = "guns", word = "bat", alias = "baseballbat", unlock = "-", price = 100, grantsSheet = "weapons", grants = "baseball_bat", gives = "item", amount = 0, refund = 50, blurb = "Cheap and somewhat effective melee weapon", verified = false };
        public static readonly ShopRow ShopKnife = new ShopRow() { id = "shop_knife", store = "guns", word = "knife", alias = "combatknife", unlock = "-", price = 35, grantsSheet = "weapons", grants = "combat_knife", gives = "item", amount = 0, refund = 50, blurb = "Combat knife. Takes no holster space", verified = false };
        public static readonly ShopRow ShopErrata = new ShopRow() { id = "shop_errata", store = "guns", word = "errata", alias = "-", unlock = "-", price = 200, grantsSheet = "weapons", grants = "errata", gives = "item", amount = 0, refund = 50, blurb = "Thermal bladed katana", verified = false };
        public static readonly ShopRow ShopSor = new ShopRow() { id = "shop_sor", store = "guns", word = "sor22", alias = "-", unlock = "-", price = 400, grantsSheet = "guns", grants = "sor22", gives = "item", amount = 0, refund = 50, blurb = "Semi auto anti material rifle. Uses heavy ammo", verified = false };
        public static readonly ShopRow ShopCrusher = new ShopRow() { id = "shop_crusher", store = "guns", word = "crusher", alias = "-", unlock = "-", price = 400, grantsSheet = "guns", grants = "crusher", gives = "item", amount = 0, refund = 50, blurb = "Semi auto magazine fed shotgun. Uses shotgun ammo", verified = false };
        public static readonly ShopRow ShopCanto = new ShopRow() { id = "shop_canto", store = "blackmarket", word = "canto", alias = "-", unlock = "Netrunner", price = 675, grantsSheet = "canto", grants = "canto_mk6", gives = "item", amount = 0, refund = 50, blurb = "allows use of quickhacks on traps, doors, and a few enemies", verified = false };
        public static readonly ShopRow ShopNue = new ShopRow() { id = "shop_nue", store = "guns", word = "nue", alias = "-", unlock = "-", price = 120, grantsSheet = "guns", grants = "nue", gives = "item", amount = 0, refund = 50, blurb = "Heavier hitting pistol with a slower fire rate. Uses medium ammo", verified = false };
        public static readonly ShopRow ShopLexington = new ShopRow() { id = "shop_lexington", store = "guns", word = "lexington", alias = "-", unlock = "-", price = 100, grantsSheet = "guns", grants = "lexington", gives = "item", amount = 0, refund = 50, blurb = "Full auto pistol. Uses light ammo", verified = false };
        public static readonly ShopRow ShopTestera = new ShopRow() { id = "shop_testera", store = "guns", word = "testera", alias = "-", unlock = "-", price = 250, grantsSheet = "guns", grants = "testera", gives = "item", amount = 0, refund = 50, blurb = "Double barrel shotgun. Uses shotgun ammo", verified = false };
        public static readonly ShopRow ShopCopperhead = new ShopRow() { id = "shop_copperhead", store = "guns", word = "copperhead", alias = "-", unlock = "-", price = 380, grantsSheet = "guns", grants = "copperhead", gives = "item", amount = 0, refund = 50, blurb = "Run of the mill full auto assault rifle. Uses medium ammo", verified = false };
        /// <summary>
        /// Ammo rows invert the item pattern: amount is positive and refund is 0. All four cost 75,
        /// but amounts differ: 50 small, 6 shotgun, 6 large, 30 medium.
        /// </summary>
        public static readonly ShopRow ShopSmallAmmo = new ShopRow() { id = "shop_small_ammo", store = "guns", word = "smallammo", alias = "lightammo", unlock = "-", price = 75, grantsSheet = "ammo", grants = "small", gives = "ammo", amount = 50, refund = 0, blurb = "50 rounds for $60.", verified = false };
        /// <summary>
        /// Two aliases joined by '|', so this row answers to three words in total: word plus the
        /// two aliases.
        /// </summary>
        public static readonly ShopRow ShopShotgunAmmo = new ShopRow() { id = "shop_shotgun_ammo", store = "guns", word = "shotgunammo", alias = "shotgunshells|shells", unlock = "-", price = 75, grantsSheet = "ammo", grants = "shotgun", gives = "ammo", amount = 6, refund = 0, blurb = "6 shells for $60.", verified = false };
        public static readonly ShopRow ShopLargeAmmo = new ShopRow() { id = "shop_large_ammo", store = "guns", word = "largeammo", alias = "heavyammo", unlock = "-", price = 75, grantsSheet = "ammo", grants = "large", gives = "ammo", amount = 6, refund = 0, blurb = "6 rounds for $60.", verified = false };
        public static readonly ShopRow ShopPulsar = new ShopRow() { id = "shop_pulsar", store = "blackmarket", word = "pulsar", alias = "-", unlock = "SeekerMine", price = 350, grantsSheet = "guns", grants = "pulsar", gives = "item", amount = 0, refund = 50, blurb = "Full auto bullpup assault rifle. Eats through ammo fast. Uses medium ammo", verified = false };
        /// <summary>
        /// Declared after ShopPulsar, so the four ammo rows are not contiguous in declarations or
        /// in All.
        /// </summary>
        public static readonly ShopRow ShopMediumAmmo = new ShopRow() { id = "shop_medium_ammo", store = "guns", word = "mediumammo", alias = "-", unlock = "-", price = 75, grantsSheet = "ammo", grants = "medium", gives = "ammo", amount = 30, refund = 0, blurb = "30 rounds for $60.", verified = false };
        public static readonly ShopRow ShopProcessor = new ShopRow() { id = "shop_processor", store = "ripperdoc", word = "processor", alias = "-", unlock = "-", price = 100, grantsSheet = "upgrades", grants = "enhanced_processor", gives = "item", amount = 0, refund = 50, blurb = "reduces cooldown of Kiroshi Optics, Zetatech Scrap Scanner Optics, and Canto MK.6 Quickhacks by 50%. Also allows user to see where an enemy quickhack is coming from", verified = false };
        /// <summary>
        /// Three aliases; with word, four strings refer to this row.
        /// </summary>
        public static readonly ShopRow ShopBurya = new ShopRow() { id = "shop_burya", store = "blackmarket", word = "burya", alias = "rt46burya|rt46|techtronikart46burya", unlock = "ScavBoss", price = 500, grantsSheet = "guns", grants = "burya", gives = "item", amount = 0, refund = 50, blurb = "Heavy revolver that deals massive damage.", verified = false };
        public static readonly ShopRow ShopCleaver = new ShopRow() { id = "shop_cleaver", store = "blackmarket", word = "cleaver", alias = "butcherscleaver|butchercleaver|butchersknife", unlock = "ButlerEnemyAI", price = 200, grantsSheet = "weapons", grants = "butchers_cleaver", gives = "item", amount = 0, refund = 50, blurb = "May have been used by local serial killer.", verified = false };
        public static readonly ShopRow ShopKolac = new ShopRow() { id = "shop_kolac", store = "blackmarket", word = "kolac", alias = "rostovickolac|rostovic", unlock = "AllQuests", price = 1000, grantsSheet = "guns", grants = "kolac", gives = "item", amount = 0, refund = 50, blurb = "Rounds lodge in whatever they hit and blow a second later.", verified = false };
        /// <summary>
        /// Ship rows use grantsSheet 'shipupgrades', gives 'ship', amount 0 and refund 0. grants
        /// equals an id in the Shipupgrades table.
        /// </summary>
        public static readonly ShopRow ShopRgb = new ShopRow() { id = "shop_rgb", store = "ship", word = "rgb", alias = "rgblights", unlock = "-", price = 50, grantsSheet = "shipupgrades", grants = "rgb_lights", gives = "ship", amount = 0, refund = 0, blurb = "When you flip the light switch off, instead of the lights going out they turn into RGB fading lights.", verified = false };
        public static readonly ShopRow ShopTracker = new ShopRow() { id = "shop_tracker", store = "ship", word = "tracker", alias = "entitytracker", unlock = "-", price = 100, grantsSheet = "shipupgrades", grants = "entity_tracker", gives = "ship", amount = 0, refund = 0, blurb = "When typing [track] into the terminal, it will list what entities are inside the facility on your HUD.", verified = false };
        public static readonly ShopRow ShopThrusters = new ShopRow() { id = "shop_thrusters", store = "ship", word = "thrusters", alias = "fuelefficientthrusters|fuelthrusters|fuel", unlock = "-", price = 250, grantsSheet = "shipupgrades", grants = "fuel_thrusters", gives = "ship", amount = 0, refund = 0, blurb = "Cuts the cost to visit moons by 25% if applicable.", verified = false };
        public static readonly ShopRow ShopDoor = new ShopRow() { id = "shop_door", store = "ship", word = "door", alias = "enhanceddoormechanism|doormechanism|enhanceddoor", unlock = "-", price = 75, grantsSheet = "shipupgrades", grants = "door_mechanism", gives = "ship", amount = 0, refund = 0, blurb = "Allows the door to stay closed twice as long.", verified = false };
        /// <summary>
        /// All 38 rows in declaration order. A row added above but not here stays reachable by
        /// field name and is missed by any loop over All.
        /// </summary>
        public static readonly ShopRow[] All = new ShopRow[] { ShopMantis, ShopSandy, ShopMalorian, ShopLauncher, ShopTendons, ShopArmor, ShopHolsters, ShopScrap, ShopPump, ShopAmino, ShopStim, ShopOptics, ShopTorch, ShopSaratoga, ShopUnity, ShopBat, ShopKnife, ShopErrata, ShopSor, ShopCrusher, ShopCanto, ShopNue, ShopLexington, ShopTestera, ShopCopperhead, ShopSmallAmmo, ShopShotgunAmmo, ShopLargeAmmo, ShopPulsar, ShopMediumAmmo, ShopProcessor, ShopBurya, ShopCleaver, ShopKolac, ShopRgb, ShopTracker, ShopThrusters, ShopDoor };
    }

    /// <summary>
    /// Single-row table; Suits is the only entry.
    /// </summary>
    public static class Skins {
        /// <summary>
        /// prefix 'suit_' matches the start of every file name in the Suits table below, such as
        /// 'suit_custom_1.png'.
        /// </summary>
        public static readonly SkinsRow Suits = new SkinsRow() { id = "suits", exportFolder = "export", overrideFolder = "override", prefix = "suit_", verified = false };
        public static readonly SkinsRow[] All = new SkinsRow[] { Suits };
    }

    /// <summary>
    /// Three rows that share y 132, width 104 and height 64. x steps down by 112 per row (284, 172,
    /// 60), which is width 104 plus an 8 gap. Keys run Digit3, Digit4, Digit5.
    /// </summary>
    public static class Slots {
        /// <summary>
        /// The only row with kind 'melee', so its full-slot message differs from the two gun rows.
        /// </summary>
        public static readonly SlotsRow Melee = new SlotsRow() { id = "melee", kind = "melee", key = "Digit3", x = 284, y = 132, w = 104, h = 64, fullTitle = "MELEE SLOT FULL", fullBody = "You can carry one melee weapon. Sell the one you have first: type SELL or REMOVE and its name.", verified = false };
        public static readonly SlotsRow Gun1 = new SlotsRow() { id = "gun_1", kind = "gun", key = "Digit4", x = 172, y = 132, w = 104, h = 64, fullTitle = "GUN SLOTS FULL", fullBody = "You can carry two guns. Sell one first: type SELL or REMOVE and its name.", verified = false };
        /// <summary>
        /// Same kind and same title and body as Gun1; the two differ only in id, key and x.
        /// </summary>
        public static readonly SlotsRow Gun2 = new SlotsRow() { id = "gun_2", kind = "gun", key = "Digit5", x = 60, y = 132, w = 104, h = 64, fullTitle = "GUN SLOTS FULL", fullBody = "You can carry two guns. Sell one first: type SELL or REMOVE and its name.", verified = false };
        /// <summary>
        /// Order is Melee, Gun1, Gun2, which runs x from largest to smallest.
        /// </summary>
        public static readonly SlotsRow[] All = new SlotsRow[] { Melee, Gun1, Gun2 };
    }

    /// <summary>
    /// Five rows keyed by '|'-joined moon names in the moons column. The hour columns are the same
    /// in every row: psycho 15 to 20, smasher 16 to 20. cerberusChance is 0 in every row.
    /// </summary>
    public static class Spawns {
        /// <summary>
        /// psychoChance 95 is the highest value below 100 in this table. both and neither are
        /// false.
        /// </summary>
        public static readonly SpawnsRow PsychoMoons = new SpawnsRow() { id = "psycho_moons", moons = "Vow|March|Rend|Adamance", psychoChance = 95, cerberusChance = 0, both = false, neither = false, psychoFromHour = 15F, psychoToHour = 20F, smasherFromHour = 16F, smasherToHour = 20F, verified = false };
        /// <summary>
        /// psychoChance is 0, with both and neither false.
        /// </summary>
        public static readonly SpawnsRow SmasherMoons = new SpawnsRow() { id = "smasher_moons", moons = "Experimentation|Assurance|Offense|Embrion|Dine", psychoChance = 0, cerberusChance = 0, both = false, neither = false, psychoFromHour = 15F, psychoToHour = 20F, smasherFromHour = 16F, smasherToHour = 20F, verified = false };
        /// <summary>
        /// The only row with neither true. No row sets both and neither together.
        /// </summary>
        public static readonly SpawnsRow Titan = new SpawnsRow() { id = "titan", moons = "Titan", psychoChance = 0, cerberusChance = 0, both = false, neither = true, psychoFromHour = 15F, psychoToHour = 20F, smasherFromHour = 16F, smasherToHour = 20F, verified = false };
        /// <summary>
        /// The only row with both true, and the only one with psychoChance 100.
        /// </summary>
        public static readonly SpawnsRow Artifice = new SpawnsRow() { id = "artifice", moons = "Artifice", psychoChance = 100, cerberusChance = 0, both = true, neither = false, psychoFromHour = 15F, psychoToHour = 20F, smasherFromHour = 16F, smasherToHour = 20F, verified = false };
        /// <summary>
        /// moons is '*', the only entry that is not a moon name. psychoChance is 45.
        /// </summary>
        public static readonly SpawnsRow Elsewhere = new SpawnsRow() { id = "elsewhere", moons = "*", psychoChance = 45, cerberusChance = 0, both = false, neither = false, psychoFromHour = 15F, psychoToHour = 20F, smasherFromHour = 16F, smasherToHour = 20F, verified = false };
        /// <summary>
        /// Elsewhere comes last in All, after every row that names its moons.
        /// </summary>
        public static readonly SpawnsRow[] All = new SpawnsRow[] { PsychoMoons, SmasherMoons, Titan, Artifice, Elsewhere };
    }

    /// <summary>
    /// Single-row table; ProFlashlight is the only entry.
    /// </summary>
    public static class Startitems {
        /// <summary>
        /// saveKey is a long prefixed string, unlike Sanity's short 'sanity', so the two keys do
        /// not collide. count is 1.
        /// </summary>
        public static readonly StartitemsRow ProFlashlight = new StartitemsRow() { id = "pro_flashlight", itemName = "Pro-flashlight", count = 1, saveKey = "ChromeCompany_Start_ProFlashlight", verified = false };
        public static readonly StartitemsRow[] All = new StartitemsRow[] { ProFlashlight };
    }

    /// <summary>
    /// Three rows. All have free true and likeSuit 'Orange suit'.
    /// </summary>
    public static class Suits {
        public static readonly SuitsRow Custom1 = new SuitsRow() { id = "custom_1", name = "Militech Woodland Suit", free = true, likeSuit = "Orange suit", file = "suit_custom_1.png", replaces = "-", glowFile = "-", glowR = 0F, glowG = 0F, glowB = 0F, glowStrength = 0F, verified = false };
        /// <summary>
        /// The only row whose replaces is not '-'. Its value equals its own likeSuit. It is also
        /// the only row with a glowFile, a glow colour and a non-zero glowStrength (6).
        /// </summary>
        public static readonly SuitsRow Standard = new SuitsRow() { id = "standard", name = "Standard Suit", free = true, likeSuit = "Orange suit", file = "suit_default.png", replaces = "Orange suit", glowFile = "suit_default_emission.png", glowR = 1F, glowG = 0.85F, glowB = 0.05F, glowStrength = 6F, verified = false };
        public static readonly SuitsRow Custom2 = new SuitsRow() { id = "custom_2", name = "Samurai Suit", free = true, likeSuit = "Orange suit", file = "suit_custom_2.png", replaces = "-", glowFile = "-", glowR = 0F, glowG = 0F, glowB = 0F, glowStrength = 0F, verified = false };
        /// <summary>
        /// Declaration order puts Standard between the two custom rows, and All keeps that order.
        /// </summary>
        public static readonly SuitsRow[] All = new SuitsRow[] { Custom1, Standard, Custom2 };
    }

    /// <summary>
    /// Single-row table; PlayerHealth is the only entry.
    /// </summary>
    public static class Survival {
        /// <summary>
        /// maxHealth is an integer, 200, unlike the float tuning columns used in most other tables.
        /// </summary>
        public static readonly SurvivalRow PlayerHealth = new SurvivalRow() { id = "player_health", maxHealth = 200, verified = false };
        public static readonly SurvivalRow[] All = new SurvivalRow[] { PlayerHealth };
    }

}
