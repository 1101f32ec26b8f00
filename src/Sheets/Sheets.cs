/*
 * Static tuning tables with no methods: each static class groups named static readonly rows of a
 * matching row type, filled by object initializers, and ends with an All array listing those rows
 * in declaration order. Many string fields pack several names joined by |, and many rows put "-"
 * where other rows of the same class hold a name. Rows refer to one another only through strings;
 * for example, the ship rows in Shop name Shipupgrades ids in grants. Every row sets verified =
 * false.
 */
namespace ChromeCompany.Sheets {
    /// <summary>
    /// Sanity has a single row. Against max = 100, its thresholds step down from effectsBelow 80 to
    /// hallucinateBelow 70, then redBelow and glitchBelow at 60, laughBelow 25 and shakeBelow 20,
    /// while blurBelow and gradeBelow sit at 0. The gains are gainPerKill 10, killPlayerGain 50,
    /// landingRefill 20 and afterDeath 50. gainPerDamage, gainPerHit and vignetteMax are 0.
    /// laughFrom 7.2 and laughTo 10.3 bound a 3.1-wide span alongside laughFile and sndLaugh.
    /// </summary>
    public static class Sanity {
        // Tuning for the sanity meter and its screen effects.

        public static readonly SanityRow Meter = new SanityRow {
            id = "meter", limit = 16, max = 100f, drainPerPoint = 0.025f, regenPerSecond = 2f, effectsBelow = 80f, gainPerDamage = 0f, gainPerHit = 0f, gainPerKill = 10f, killPlayerGain = 50f, landingRefill = 20f, afterDeath = 50f, vignetteMax = 0f, vignetteCurve = 1.2f, muffleCutoff = 22000f, blurBelow = 0f, blurStart = 0.6f, blurMax = 2.4f, shakeBelow = 20f, shakeMax = 1.4f, shakeSpeed = 7f, warnTitle = "-", warnBody = "TOO MUCH CHROME INSTALLED. Either uninstall implants or kill hostiles to stay alive", saveKey = "sanity", maskDrain = 5f, gradeBelow = 0f, saturationMax = 400f, contrastMax = 400f, laughBelow = 25f, laughVolume = 0.8f, sndLaugh = "snd_v_laugh", laughFrom = 7.2f, laughTo = 10.3f, laughFile = "sanity_sfx.mp3", redBelow = 60f, redMax = 1f, glitchBelow = 60f, glitchRate = 5f, glitchAberration = 1f, glitchWarp = 0.35f, glitchBars = 7, glitchCalm = 0.12f, hallucinateBelow = 70f, hallucinateAfter = 10f, verified = false
        };

        /// <summary>
        /// Static field initializers run in textual order, so All must stay below the rows it
        /// lists. If it were moved above them, it would capture their default values instead of the
        /// built rows. The field is readonly, but the array's slots can still be overwritten by any
        /// code that holds it.
        /// </summary>
        public static readonly SanityRow[] All = new[] { Meter };
    }

    /// <summary>
    /// Scavboss has one row. followers is 2 and the multipliers are healthTimes 2.4,
    /// fightSpeedTimes 1.5, shotRateTimes 2 and scale 1.2. Eye color (1, 0.05, 0.03) and circuit
    /// color (1, 0.06, 0.04) are both nearly pure red, with eyeGlow 8 and circuitGlow 0.
    /// alertQuietVolume 0.1 is a third of alertVolume 0.3. alertQuietAfter 20 and alertQuietFade 6
    /// sit beside these two volumes.
    /// </summary>
    public static class Scavboss {
        // The Scav boss and its followers.
        public static readonly ScavbossRow Boss = new ScavbossRow {
            id = "boss", name = "Scav Boss", followers = 2, healthTimes = 2.4f, fightSpeedTimes = 1.5f, shotRateTimes = 2f, scale = 1.2f, dropChance = 100, voice = "voice_scavboss", eyeR = 1f, eyeG = 0.05f, eyeB = 0.03f, eyeGlow = 8f, hornLength = 0.24f, hornUp = 0.04f, hornApart = 0.08f, hornR = 0.24f, hornG = 0.24f, hornB = 0.26f, suitGrey = 0.45f, skinFile = "scavboss_skin.png", circuitR = 1f, circuitG = 0.06f, circuitB = 0.04f, circuitGlow = 0f, alertSound = "scavboss_alert", alertVolume = 0.3f, alertQuietVolume = 0.1f, alertQuietAfter = 20f, alertQuietFade = 6f, verified = false
        };

        /// <summary>
        /// Only one row is listed here, so All has length 1. A second boss row must be added both
        /// as a field and to this array, after the field's declaration.
        /// </summary>
        public static readonly ScavbossRow[] All = new[] { Boss };
    }

    /// <summary>
    /// Scavs has one row whose min/max pairs should keep min ≤ max: outside 1..3, group 2..6,
    /// health 16..20, gunnerEvery 5..7, pause 2..6, chatter 5..12, shot 0.9..2.7, combat 4..9,
    /// cover 2..5 and peek 3..5. Its distances rise from closeRange 3.5 through warnRange 9.5,
    /// scrapSee 10, enemyRange 14 and leaveRange 14.5 to alliesRange 25 and engageRange 26. gun
    /// "saratoga", gunAlso "lexington" and weaponDrops "nue|saratoga" are the same strings that
    /// Shop rows use in grants. suits lists four names and voices lists six, each joined by |.
    /// </summary>
    public static class Scavs {
        // Masked hostile humanoids (the Space Scav).

        public static readonly ScavsRow SpaceScav = new ScavsRow {
            id = "space_scav", name = "Space Scav", chance = 40, notMoons = "Embrion", respawnBeforeHour = 17f, respawnAfter = 30f, outsideChance = 30, outsideMin = 1, outsideMax = 3, outsideShipHour = 23f, groupMin = 2, groupMax = 6, maskedSounds = false, gameMaskedRarity = 0, healthFrom = "CrawlerAI", healthTimes = 2f, extraHealth = 3, healthVary = 3, healthAdjust = -1, healthMin = 16, healthMax = 20, gunnerFrom = 3, gunnerBurst = 5, gunnerGap = 0.2f, gunnerHit = 0.5f, gunnerEveryMin = 5f, gunnerEveryMax = 7f, gunnerDamage = 0.7f, gunnerSound = "snd_umbra_fire", oldBirdOneShot = true, firstFrom = 9f, doorClear = 50f, suits = "digital|black|tiger|splatter", maskR = 0.25f, maskG = 0.9f, maskB = 1f, voices = "m05|m02|m08|f06|mm08|fm02", voiceRange = 30f, walkSpeed = 3.2f, runSpeed = 6.5f, followGap = 2.2f, pauseMin = 2f, pauseMax = 6f, chatterMin = 5f, chatterMax = 12f, scrapSee = 10f, warnRange = 9.5f, outsideWarnTimes = 2f, seeAngle = 100f, closeRange = 3.5f, leaveRange = 14.5f, warnTime = 6f, warnRest = 8f, gun = "saratoga", gunSound = "snd_cop_fire", gunVolume = 1.6f, gunAlso = "lexington", alliesRange = 25f, avoidOthers = false, shiftAfter = 5f, shiftMin = 3f, shiftRange = 10f, flinchRest = 5f, flashTime = 0.07f, engageRange = 26f, shotMin = 0.9f, shotMax = 2.7f, shotDamage = 23, hitChance = 0.7f, coverSearch = 16f, coverFor = 4f, peekFor = 3f, combatMin = 4f, combatMax = 9f, enemyRange = 14f, ignores = "BlobAI|HoarderBugAI", enemyDamage = 1, foeSpeed = 4.5f, foeReach = 1.9f, foeEvery = 1.3f, calmAfter = 20f, weaponDropChance = 10, weaponDrops = "nue|saratoga", chaseOutside = true, chaseFor = 120f, coverMin = 2f, coverMax = 5f, peekMin = 3f, peekMax = 5f, verified = false
        };

        /// <summary>
        /// All holds the one SpaceScav row, declared above it so that the row is built before the
        /// array reads it.
        /// </summary>
        public static readonly ScavsRow[] All = new[] { SpaceScav };
    }

    /// <summary>
    /// Scrap has one row. exclude packs two names, key and flashbang, joined by |. valueMultiplier
    /// is 1, so a value of 80 multiplied by it stays 80.
    /// </summary>
    public static class Scrap {
        // Facility scrap settings: value multiplier, excluded names and tooltip.

        public static readonly ScrapRow Facility = new ScrapRow {
            id = "facility", valueMultiplier = 1f, exclude = "key|flashbang", tipTitle = "MILITECH REQUISITION", tipBody = "-", verified = false
        };

        /// <summary>
        /// All holds only Facility, declared above so that its initializer runs first.
        /// </summary>
        public static readonly ScrapRow[] All = new[] { Facility };
    }

    /// <summary>
    /// Scrapitems has five rows. Color channels r, g and b lie between 0 and 1 in every row, and
    /// logoAxis and logoUp are always two different letters. Eddies is the only row whose item is
    /// "+" and whose likeItem names an item. Each of the others names an item and leaves likeItem
    /// as "-". tintMaterial is written with a leading ^ in the four rows that set it.
    /// </summary>
    public static class Scrapitems {
        // Extra scrap item types, each based on a stock item.

        public static readonly ScrapitemsRow ArasakaSchematic = new ScrapitemsRow {
            id = "arasaka_schematic", item = "Metal sheet", likeItem = "-", name = "Arasaka weapon schematic", minValue = 80, maxValue = 80, r = 0.1f, g = 0.28f, b = 0.9f, tintMaterial = "^RustedMetalSheet", metallic = 0.3f, glowMaterial = "-", glowR = 0f, glowG = 0f, glowB = 0f, logo = "atlas_makers/arasaka", logoAxis = "z", logoUp = "y", logoSize = 0.7f, logoAlong = 0f, logoR = 0.85f, logoG = 0.85f, logoB = 0.85f, rarityTimes = 1f, spawnMin = 0, spawnMax = 0, verified = false
        };

        /// <summary>
        /// Eddies is the only row with nonzero spawn counts, spawnMin 2 and spawnMax 5, and its
        /// value range is 30..100. Its logoSize is 0 and its logo is "-", yet logo colors are still
        /// filled in.
        /// </summary>
        public static readonly ScrapitemsRow Eddies = new ScrapitemsRow {
            id = "eddies", item = "+", likeItem = "Pill bottle", name = "Eddies", minValue = 30, maxValue = 100, r = 0.4f, g = 0.62f, b = 0.44f, tintMaterial = "-", metallic = 0.3f, glowMaterial = "-", glowR = 0f, glowG = 0f, glowB = 0f, logo = "-", logoAxis = "z", logoUp = "y", logoSize = 0f, logoAlong = 0f, logoR = 0.75f, logoG = 0.1f, logoB = 0.1f, rarityTimes = 1f, spawnMin = 2, spawnMax = 5, verified = false
        };

        /// <summary>
        /// CarboTitanium has rarityTimes 4, while every other row uses 1. Its tintMaterial
        /// "^GoldMat" and glowMaterial "GoldMat" name the same material, one with the ^ prefix and
        /// one without. Its metallic of 0.85 is the highest in the class.
        /// </summary>
        public static readonly ScrapitemsRow CarboTitanium = new ScrapitemsRow {
            id = "carbo_titanium", item = "Gold bar", likeItem = "-", name = "Arasaka forged carbo-titanium alloy", minValue = 40, maxValue = 110, r = 0.5f, g = 0.52f, b = 0.56f, tintMaterial = "^GoldMat", metallic = 0.85f, glowMaterial = "GoldMat", glowR = 0.45f, glowG = 0.45f, glowB = 0.5f, logo = "-", logoAxis = "z", logoUp = "y", logoSize = 0f, logoAlong = 0f, logoR = 1f, logoG = 1f, logoB = 1f, rarityTimes = 4f, spawnMin = 0, spawnMax = 0, verified = false
        };

        /// <summary>
        /// Chooh2 is the only row with logoAxis "x" and logoUp "z", and its logo uses a "tex:"
        /// prefix, whereas ArasakaSchematic uses a slash-separated path. Its logo color is near
        /// black at 0.08 per channel.
        /// </summary>
        public static readonly ScrapitemsRow Chooh2 = new ScrapitemsRow {
            id = "chooh2", item = "Chemical jug", likeItem = "-", name = "CHOOH2", minValue = 40, maxValue = 100, r = 1f, g = 0.4f, b = 0.08f, tintMaterial = "^YellowChemicalBottle", metallic = 0.3f, glowMaterial = "-", glowR = 0f, glowG = 0f, glowB = 0f, logo = "tex:tex_petrochem", logoAxis = "x", logoUp = "z", logoSize = 0.6f, logoAlong = 0f, logoR = 0.08f, logoG = 0.08f, logoB = 0.08f, rarityTimes = 1f, spawnMin = 0, spawnMax = 0, verified = false
        };

        /// <summary>
        /// FissionReactor sets minValue and maxValue both to -1, where every other row sets
        /// positive values. Its glowR of 7 is the only color value outside the 0..1 range used
        /// elsewhere.
        /// </summary>
        public static readonly ScrapitemsRow FissionReactor = new ScrapitemsRow {
            id = "fission_reactor", item = "Apparatus", likeItem = "-", name = "Fission reactor", minValue = -1, maxValue = -1, r = 0.5f, g = 0.05f, b = 0.05f, tintMaterial = "^Frame", metallic = 0.3f, glowMaterial = "TankLight", glowR = 7f, glowG = 0.3f, glowB = 0.2f, logo = "-", logoAxis = "z", logoUp = "y", logoSize = 0f, logoAlong = 0f, logoR = 1f, logoG = 1f, logoB = 1f, rarityTimes = 1f, spawnMin = 0, spawnMax = 0, verified = false
        };

        /// <summary>
        /// The five rows appear here in the same order as their declarations above. Any row added
        /// to the class must also be added to this array, or code that walks All will not see it.
        /// </summary>
        public static readonly ScrapitemsRow[] All = new[] { ArasakaSchematic, Eddies, CarboTitanium, Chooh2, FissionReactor };
    }

    /// <summary>
    /// Seeker has one row. countMin 1..countMax 2 and fromHour 9..toHour 17 are the pairs to keep
    /// ordered. killRange 5.7 sits just inside damageRange 6, and beepStart 2 is above beepEnd 1
    /// with beepRamp 4. aiClass names "SandSpiderAI", and leg color (0.42, 0.43, 0.45) is a
    /// near-neutral grey.
    /// </summary>
    public static class Seeker {
        // The Seeker Mine.

        public static readonly SeekerRow SeekerMine = new SeekerRow {
            id = "seeker_mine", name = "Seeker Mine", aiClass = "SandSpiderAI", chance = 60, countMin = 1, countMax = 2, fromHour = 9f, toHour = 17f, neverMoons = "-", speedTimes = 1.5f, sightRange = 25f, beepStart = 2f, beepEnd = 1f, beepRamp = 4f, beepVolume = 1f, killRange = 5.7f, damageRange = 6f, damage = 50, push = 0f, blastClear = 0.4f, blastRangeExtra = 50f, blastVolumeTimes = 1.5f, mineSize = 1.3f, legWidth = 0.09f, legR = 0.42f, legG = 0.43f, legB = 0.45f, legMetal = 0.8f, footsteps = "Catwalk", minesShotProof = true, verified = false
        };

        /// <summary>
        /// All holds the single SeekerMine row, which is declared first so that it is built before
        /// this array reads it.
        /// </summary>
        public static readonly SeekerRow[] All = new[] { SeekerMine };
    }

    /// <summary>
    /// Each row's file is "ship_" followed by the row id and ".png"; for example, id "posters"
    /// gives "ship_posters.png". The texture field, by contrast, uses its own mixed-case name. A
    /// new row should keep this file-naming pattern so it matches the other six.
    /// </summary>
    public static class Shiptextures {
        // Ship texture replacements: each row maps a texture name to a file.

        public static readonly ShiptexturesRow Posters = new ShiptexturesRow {
            id = "posters", texture = "posters", file = "ship_posters.png", verified = false
        };

        /// <summary>
        /// Terminal maps texture "ComputerTerminalTexture" to "ship_terminal.png". Here, as in the
        /// other rows, the texture string differs from the id.
        /// </summary>
        public static readonly ShiptexturesRow Terminal = new ShiptexturesRow {
            id = "terminal", texture = "ComputerTerminalTexture", file = "ship_terminal.png", verified = false
        };

        public static readonly ShiptexturesRow Tipsposter = new ShiptexturesRow {
            id = "tipsposter", texture = "TipsPoster2", file = "ship_tipsposter.png", verified = false
        };

        public static readonly ShiptexturesRow Lightswitch = new ShiptexturesRow {
            id = "lightswitch", texture = "LightSwitchTex", file = "ship_lightswitch.png", verified = false
        };

        public static readonly ShiptexturesRow Bunkbeds = new ShiptexturesRow {
            id = "bunkbeds", texture = "BunkBedsTex", file = "ship_bunkbeds.png", verified = false
        };

        /// <summary>
        /// Controlpanel's texture "ControlPanelB" ends in a letter suffix, unlike the other texture
        /// names in this class.
        /// </summary>
        public static readonly ShiptexturesRow Controlpanel = new ShiptexturesRow {
            id = "controlpanel", texture = "ControlPanelB", file = "ship_controlpanel.png", verified = false
        };

        public static readonly ShiptexturesRow Lever = new ShiptexturesRow {
            id = "lever", texture = "LeverSwitchTex", file = "ship_lever.png", verified = false
        };

        /// <summary>
        /// All lists the seven rows in declaration order and must stay below them.
        /// </summary>
        public static readonly ShiptexturesRow[] All = new[] { Posters, Terminal, Tipsposter, Lightswitch, Bunkbeds, Controlpanel, Lever };
    }

    /// <summary>
    /// Shipupgrades has five rows, and each sets one feature away from the shared baseline. That
    /// baseline has rgbCycle, rgbIntensity, trackSeconds, routeDiscount, door color and quotaLoad
    /// at 0, doorTimes at 1 and quotaTip "-". The ids match the grants strings of the five Shop
    /// rows whose store is "ship". Renaming an id here without updating that Shop row breaks the
    /// string link.
    /// </summary>
    public static class Shipupgrades {
        // The ship upgrades sold at the terminal.

        public static readonly ShipupgradesRow RgbLights = new ShipupgradesRow {
            id = "rgb_lights", name = "RGB Lights", rgbCycle = 8f, rgbIntensity = 0.8f, trackSeconds = 0f, routeDiscount = 0f, doorTimes = 1f, doorR = 0f, doorG = 0f, doorB = 0f, quotaLoad = 0, quotaTip = "-", verified = false
        };

        /// <summary>
        /// EntityTracker sets only trackSeconds to 20 and keeps every other field at the baseline.
        /// </summary>
        public static readonly ShipupgradesRow EntityTracker = new ShipupgradesRow {
            id = "entity_tracker", name = "Entity Tracker", rgbCycle = 0f, rgbIntensity = 0f, trackSeconds = 20f, routeDiscount = 0f, doorTimes = 1f, doorR = 0f, doorG = 0f, doorB = 0f, quotaLoad = 0, quotaTip = "-", verified = false
        };

        /// <summary>
        /// FuelThrusters sets routeDiscount to 0.25, the same fraction that the Shop thrusters text
        /// gives as 25%.
        /// </summary>
        public static readonly ShipupgradesRow FuelThrusters = new ShipupgradesRow {
            id = "fuel_thrusters", name = "Fuel Efficient Thrusters", rgbCycle = 0f, rgbIntensity = 0f, trackSeconds = 0f, routeDiscount = 0.25f, doorTimes = 1f, doorR = 0f, doorG = 0f, doorB = 0f, quotaLoad = 0, quotaTip = "-", verified = false
        };

        /// <summary>
        /// DoorMechanism sets doorTimes to 2, the "twice as long" in its Shop text. It is also the
        /// only row with a nonzero door color, (0.45, 0.41, 0.2).
        /// </summary>
        public static readonly ShipupgradesRow DoorMechanism = new ShipupgradesRow {
            id = "door_mechanism", name = "Enhanced Door Mechanism", rgbCycle = 0f, rgbIntensity = 0f, trackSeconds = 0f, routeDiscount = 0f, doorTimes = 2f, doorR = 0.45f, doorG = 0.41f, doorB = 0.2f, quotaLoad = 0, quotaTip = "-", verified = false
        };

        /// <summary>
        /// Accm is the only row with quotaLoad 2 and a real quotaTip. {0} in that text is a
        /// composite-format slot that only a formatting call such as string.Format fills. Any
        /// literal brace added to the text would need doubling to survive such a call.
        /// </summary>
        public static readonly ShipupgradesRow Accm = new ShipupgradesRow {
            id = "accm", name = "ACCM", rgbCycle = 0f, rgbIntensity = 0f, trackSeconds = 0f, routeDiscount = 0f, doorTimes = 1f, doorR = 0f, doorG = 0f, doorB = 0f, quotaLoad = 2, quotaTip = "Your ACCM made you a chrome compressor. +{0} max cyberware load.", verified = false
        };

        /// <summary>
        /// All lists the five upgrades in declaration order.
        /// </summary>
        public static readonly ShipupgradesRow[] All = new[] { RgbLights, EntityTracker, FuelThrusters, DoorMechanism, Accm };
    }

    /// <summary>
    /// Shop rows fall into three shapes. Rows with gives "item" use amount 0 and refund 50; rows
    /// with gives "ammo" use a positive amount and refund 0; rows with gives "ship" use amount 0
    /// and refund 0. Every "blackmarket" row names an unlock, and every other row leaves unlock as
    /// "-". Each id starts with "shop_". Across all rows, every word and every |-separated alias is
    /// distinct, so a new entry must avoid reusing any of them.
    /// </summary>
    public static class Shop {
        // Everything you can buy: one row per thing sold.

        public static readonly ShopRow ShopMantis = new ShopRow {
            id = "shop_mantis", store = "ripperdoc", word = "mantis", alias = "-", unlock = "-", price = 150, grantsSheet = "weapons", grants = "mantis_blades", gives = "item", amount = 0, refund = 50, blurb = "Two blades protruding from your forearms", verified = false
        };

        /// <summary>
        /// ShopSandy is the first blackmarket row. Its unlock, "CyberPsycho", is a name rather than
        /// "-", and its word "berserk" differs from its grants string "sandevistan".
        /// </summary>
        public static readonly ShopRow ShopSandy = new ShopRow {
            id = "shop_sandy", store = "blackmarket", word = "berserk", alias = "-", unlock = "CyberPsycho", price = 110, grantsSheet = "abilities", grants = "sandevistan", gives = "item", amount = 0, refund = 50, blurb = "allows invulnerability to damage for 5 seconds", verified = false
        };

        public static readonly ShopRow ShopMalorian = new ShopRow {
            id = "shop_malorian", store = "blackmarket", word = "malorian", alias = "-", unlock = "AdamSmasher", price = 450, grantsSheet = "guns", grants = "malorian", gives = "item", amount = 0, refund = 50, blurb = "High caliber hand cannon. Uses medium ammo", verified = false
        };

        public static readonly ShopRow ShopLauncher = new ShopRow {
            id = "shop_launcher", store = "ripperdoc", word = "launcher", alias = "-", unlock = "-", price = 300, grantsSheet = "launchers", grants = "projectile_launcher", gives = "item", amount = 0, refund = 50, blurb = "forearm mounted rocket propelled grenade", verified = false
        };

        /// <summary>
        /// ShopJoints is the first row with an alias, "springjoints", alongside its word "joints".
        /// Rows with no alias carry "-" in that field.
        /// </summary>
        public static readonly ShopRow ShopJoints = new ShopRow {
            id = "shop_joints", store = "ripperdoc", word = "joints", alias = "springjoints", unlock = "-", price = 50, grantsSheet = "upgrades", grants = "spring_joints", gives = "item", amount = 0, refund = 50, blurb = "allows evasive dash at the cost of stamina", verified = false
        };

        public static readonly ShopRow ShopLungs = new ShopRow {
            id = "shop_lungs", store = "ripperdoc", word = "lungs", alias = "-", unlock = "-", price = 50, grantsSheet = "upgrades", grants = "synthetic_lungs", gives = "item", amount = 0, refund = 50, blurb = "increase max stamina and stamina regen", verified = false
        };

        public static readonly ShopRow ShopAbsorbers = new ShopRow {
            id = "shop_absorbers", store = "ripperdoc", word = "absorbers", alias = "shock", unlock = "-", price = 80, grantsSheet = "upgrades", grants = "shock_absorbers", gives = "item", amount = 0, refund = 50, blurb = "reduces fall damage to zero", verified = false
        };

        public static readonly ShopRow ShopPain = new ShopRow {
            id = "shop_pain", store = "ripperdoc", word = "converter", alias = "pain", unlock = "-", price = 80, grantsSheet = "upgrades", grants = "pain_converter", gives = "item", amount = 0, refund = 50, blurb = "Generate health upon killing enemy", verified = false
        };

        public static readonly ShopRow ShopPropulsion = new ShopRow {
            id = "shop_propulsion", store = "ripperdoc", word = "propulsion", alias = "doublejump", unlock = "-", price = 80, grantsSheet = "upgrades", grants = "propulsion_system", gives = "item", amount = 0, refund = 50, blurb = "double jump", verified = false
        };

        public static readonly ShopRow ShopArmor = new ShopRow {
            id = "shop_armor", store = "ripperdoc", word = "armor", alias = "-", unlock = "-", price = 125, grantsSheet = "upgrades", grants = "subdermal_armor", gives = "item", amount = 0, refund = 50, blurb = "increases max HP by 50%", verified = false
        };

        public static readonly ShopRow ShopHolsters = new ShopRow {
            id = "shop_holsters", store = "ripperdoc", word = "holster", alias = "-", unlock = "-", price = 90, grantsSheet = "upgrades", grants = "holster_system", gives = "item", amount = 0, refund = 50, blurb = "gives extra room for more or bigger weapons", verified = false
        };

        /// <summary>
        /// ShopScrap is a blackmarket row with unlock "SpaceScav". That string matches the name of
        /// the Scavs.SpaceScav field in this file. It grants from the "optics" sheet, the same
        /// sheet ShopOptics and ShopTorch use.
        /// </summary>
        public static readonly ShopRow ShopScrap = new ShopRow {
            id = "shop_scrap", store = "blackmarket", word = "zetatech", alias = "-", unlock = "SpaceScav", price = 75, grantsSheet = "optics", grants = "scrap_scanner", gives = "item", amount = 0, refund = 50, blurb = "allows you to see scrap and traps through walls", verified = false
        };

        public static readonly ShopRow ShopPump = new ShopRow {
            id = "shop_pump", store = "ripperdoc", word = "bloodpump", alias = "-", unlock = "-", price = 150, grantsSheet = "upgrades", grants = "blood_pump", gives = "item", amount = 0, refund = 50, blurb = "passive healing at a rate of 2% max health every second", verified = false
        };

        public static readonly ShopRow ShopAmino = new ShopRow {
            id = "shop_amino", store = "ripperdoc", word = "amino", alias = "-", unlock = "-", price = 400, grantsSheet = "heals", grants = "amino", gives = "item", amount = 0, refund = 50, blurb = "regain sanity on use.", verified = false
        };

        public static readonly ShopRow ShopStim = new ShopRow {
            id = "shop_stim", store = "ripperdoc", word = "stim", alias = "-", unlock = "-", price = 60, grantsSheet = "heals", grants = "stim", gives = "item", amount = 0, refund = 50, blurb = "restores chunk of health immediately. (recommended)", verified = false
        };

        public static readonly ShopRow ShopOptics = new ShopRow {
            id = "shop_optics", store = "ripperdoc", word = "kiroshi", alias = "-", unlock = "-", price = 125, grantsSheet = "optics", grants = "kiroshi_optics", gives = "item", amount = 0, refund = 50, blurb = "allows you to see entities through walls. (recommended)", verified = false
        };

        public static readonly ShopRow ShopTorch = new ShopRow {
            id = "shop_torch", store = "ripperdoc", word = "headlamp", alias = "-", unlock = "-", price = 40, grantsSheet = "optics", grants = "eye_light", gives = "item", amount = 0, refund = 50, blurb = "Flashlight attatched to your HUGE forehead. Does not need recharged (recomended)", verified = false
        };

        public static readonly ShopRow ShopSaratoga = new ShopRow {
            id = "shop_saratoga", store = "guns", word = "saratoga", alias = "-", unlock = "-", price = 230, grantsSheet = "guns", grants = "saratoga", gives = "item", amount = 0, refund = 50, blurb = "Full auto submachinegun. Uses light ammo.", verified = false
        };

        public static readonly ShopRow ShopUnity = new ShopRow {
            id = "shop_unity", store = "guns", word = "unity", alias = "-", unlock = "-", price = 75, grantsSheet = "guns", grants = "unity", gives = "item", amount = 0, refund = 50, blurb = "Basic pistol. Uses light ammo", verified = false
        };

        public static readonly ShopRow ShopBat = new ShopRow {
            id = "shop_bat", store = "guns", word = "bat", alias = "baseballbat", unlock = "-", price = 100, grantsSheet = "weapons", grants = "baseball_bat", gives = "item", amount = 0, refund = 50, blurb = "Cheap and somewhat effective melee weapon", verified = false
        };

        public static readonly ShopRow ShopKnife = new ShopRow {
            id = "shop_knife", store = "guns", word = "knife", alias = "combatknife", unlock = "-", price = 35, grantsSheet = "weapons", grants = "combat_knife", gives = "item", amount = 0, refund = 50, blurb = "Combat knife. Takes no holster space", verified = false
        };

        public static readonly ShopRow ShopErrata = new ShopRow {
            id = "shop_errata", store = "guns", word = "errata", alias = "-", unlock = "-", price = 200, grantsSheet = "weapons", grants = "errata", gives = "item", amount = 0, refund = 50, blurb = "Thermal bladed katana", verified = false
        };

        public static readonly ShopRow ShopSor = new ShopRow {
            id = "shop_sor", store = "guns", word = "sor22", alias = "-", unlock = "-", price = 400, grantsSheet = "guns", grants = "sor22", gives = "item", amount = 0, refund = 50, blurb = "Semi auto anti material rifle. Uses heavy ammo", verified = false
        };

        public static readonly ShopRow ShopCrusher = new ShopRow {
            id = "shop_crusher", store = "guns", word = "crusher", alias = "-", unlock = "-", price = 400, grantsSheet = "guns", grants = "crusher", gives = "item", amount = 0, refund = 50, blurb = "Semi auto magazine fed shotgun. Uses shotgun ammo", verified = false
        };

        public static readonly ShopRow ShopCanto = new ShopRow {
            id = "shop_canto", store = "blackmarket", word = "canto", alias = "-", unlock = "Netrunner", price = 675, grantsSheet = "canto", grants = "canto_mk6", gives = "item", amount = 0, refund = 50, blurb = "allows use of quickhacks on traps, doors, and a few enemies", verified = false
        };

        public static readonly ShopRow ShopNue = new ShopRow {
            id = "shop_nue", store = "guns", word = "nue", alias = "-", unlock = "-", price = 120, grantsSheet = "guns", grants = "nue", gives = "item", amount = 0, refund = 50, blurb = "Heavier hitting pistol with a slower fire rate. Uses medium ammo", verified = false
        };

        public static readonly ShopRow ShopLexington = new ShopRow {
            id = "shop_lexington", store = "guns", word = "lexington", alias = "-", unlock = "-", price = 100, grantsSheet = "guns", grants = "lexington", gives = "item", amount = 0, refund = 50, blurb = "Full auto pistol. Uses light ammo", verified = false
        };

        /// <summary>
        /// ShopSlaught packs two aliases, "slaughtomatic" and "slaught-o-matic", joined by |. The
        /// hyphens make the second one the only alias containing characters other than letters and
        /// digits.
        /// </summary>
        public static readonly ShopRow ShopSlaught = new ShopRow {
            id = "shop_slaught", store = "guns", word = "slaught", alias = "slaughtomatic|slaught-o-matic", unlock = "-", price = 35, grantsSheet = "guns", grants = "slaught", gives = "item", amount = 0, refund = 50, blurb = "cheapest firearm on the market for a reason, good luck lol. CANNOT BE RELOADED", verified = false
        };

        public static readonly ShopRow ShopTestera = new ShopRow {
            id = "shop_testera", store = "guns", word = "testera", alias = "-", unlock = "-", price = 250, grantsSheet = "guns", grants = "testera", gives = "item", amount = 0, refund = 50, blurb = "Double barrel shotgun. Uses shotgun ammo", verified = false
        };

        public static readonly ShopRow ShopCopperhead = new ShopRow {
            id = "shop_copperhead", store = "guns", word = "copperhead", alias = "-", unlock = "-", price = 350, grantsSheet = "guns", grants = "copperhead", gives = "item", amount = 0, refund = 50, blurb = "Run of the mill full auto assault rifle. Uses medium ammo", verified = false
        };

        /// <summary>
        /// ShopSmallAmmo is the first ammo row: gives "ammo", grantsSheet "ammo", grants "small"
        /// and amount 50. The four ammo rows all cost 75, with amounts of 50, 6, 6 and 30 rounds.
        /// </summary>
        public static readonly ShopRow ShopSmallAmmo = new ShopRow {
            id = "shop_small_ammo", store = "guns", word = "smallammo", alias = "lightammo", unlock = "-", price = 75, grantsSheet = "ammo", grants = "small", gives = "ammo", amount = 50, refund = 0, blurb = "50 rounds for $60.", verified = false
        };

        /// <summary>
        /// ShopShotgunAmmo packs two aliases, "shotgunshells" and "shells", and grants "shotgun"
        /// with amount 6.
        /// </summary>
        public static readonly ShopRow ShopShotgunAmmo = new ShopRow {
            id = "shop_shotgun_ammo", store = "guns", word = "shotgunammo", alias = "shotgunshells|shells", unlock = "-", price = 75, grantsSheet = "ammo", grants = "shotgun", gives = "ammo", amount = 6, refund = 0, blurb = "6 shells for $60.", verified = false
        };

        public static readonly ShopRow ShopLargeAmmo = new ShopRow {
            id = "shop_large_ammo", store = "guns", word = "largeammo", alias = "heavyammo", unlock = "-", price = 75, grantsSheet = "ammo", grants = "large", gives = "ammo", amount = 6, refund = 0, blurb = "6 rounds for $60.", verified = false
        };

        public static readonly ShopRow ShopPulsar = new ShopRow {
            id = "shop_pulsar", store = "blackmarket", word = "pulsar", alias = "-", unlock = "SeekerMine", price = 380, grantsSheet = "guns", grants = "pulsar", gives = "item", amount = 0, refund = 50, blurb = "Full auto bullpup assault rifle. Eats through ammo fast. Uses medium ammo", verified = false
        };

        public static readonly ShopRow ShopMediumAmmo = new ShopRow {
            id = "shop_medium_ammo", store = "guns", word = "mediumammo", alias = "-", unlock = "-", price = 75, grantsSheet = "ammo", grants = "medium", gives = "ammo", amount = 30, refund = 0, blurb = "30 rounds for $60.", verified = false
        };

        public static readonly ShopRow ShopProcessor = new ShopRow {
            id = "shop_processor", store = "ripperdoc", word = "processor", alias = "-", unlock = "-", price = 100, grantsSheet = "upgrades", grants = "enhanced_processor", gives = "item", amount = 0, refund = 50, blurb = "reduces cooldown of Kiroshi Optics, Zetatech Scrap Scanner Optics, and Canto MK.6 Quickhacks by 50%. Faster reloading: every gun reloads 50% faster. Also allows user to see where an enemy quickhack is coming from", verified = false
        };

        /// <summary>
        /// ShopBurya carries three aliases, and its unlock "ScavBoss" is in the same form as the
        /// other blackmarket unlocks.
        /// </summary>
        public static readonly ShopRow ShopBurya = new ShopRow {
            id = "shop_burya", store = "blackmarket", word = "burya", alias = "rt46burya|rt46|techtronikart46burya", unlock = "ScavBoss", price = 500, grantsSheet = "guns", grants = "burya", gives = "item", amount = 0, refund = 50, blurb = "Heavy revolver that deals massive damage.", verified = false
        };

        public static readonly ShopRow ShopCleaver = new ShopRow {
            id = "shop_cleaver", store = "blackmarket", word = "cleaver", alias = "butcherscleaver|butchercleaver|butchersknife", unlock = "ButlerEnemyAI", price = 200, grantsSheet = "weapons", grants = "butchers_cleaver", gives = "item", amount = 0, refund = 50, blurb = "May have been used by local serial killer.", verified = false
        };

        /// <summary>
        /// ShopKolac has the highest item price, 1000, and its unlock "AllQuests" is the only
        /// blackmarket unlock that is not an enemy-style name.
        /// </summary>
        public static readonly ShopRow ShopKolac = new ShopRow {
            id = "shop_kolac", store = "blackmarket", word = "kolac", alias = "rostovickolac|rostovic", unlock = "AllQuests", price = 1000, grantsSheet = "guns", grants = "kolac", gives = "item", amount = 0, refund = 50, blurb = "Rounds lodge in whatever they hit and blow a second later.", verified = false
        };

        /// <summary>
        /// The five ship rows, from here on, use store "ship", grantsSheet "shipupgrades" and gives
        /// "ship". Their grants strings equal the ids of the Shipupgrades rows.
        /// </summary>
        public static readonly ShopRow ShopRgb = new ShopRow {
            id = "shop_rgb", store = "ship", word = "rgb", alias = "rgblights", unlock = "-", price = 50, grantsSheet = "shipupgrades", grants = "rgb_lights", gives = "ship", amount = 0, refund = 0, blurb = "When you flip the light switch off, instead of the lights going out they turn into RGB fading lights.", verified = false
        };

        public static readonly ShopRow ShopTracker = new ShopRow {
            id = "shop_tracker", store = "ship", word = "tracker", alias = "entitytracker", unlock = "-", price = 100, grantsSheet = "shipupgrades", grants = "entity_tracker", gives = "ship", amount = 0, refund = 0, blurb = "When typing [track] into the terminal, it will list what entities are inside the facility on your HUD.", verified = false
        };

        public static readonly ShopRow ShopThrusters = new ShopRow {
            id = "shop_thrusters", store = "ship", word = "thrusters", alias = "fuelefficientthrusters|fuelthrusters|fuel", unlock = "-", price = 250, grantsSheet = "shipupgrades", grants = "fuel_thrusters", gives = "ship", amount = 0, refund = 0, blurb = "Cuts the cost to visit moons by 25% if applicable.", verified = false
        };

        public static readonly ShopRow ShopDoor = new ShopRow {
            id = "shop_door", store = "ship", word = "door", alias = "enhanceddoormechanism|doormechanism|enhanceddoor", unlock = "-", price = 75, grantsSheet = "shipupgrades", grants = "door_mechanism", gives = "ship", amount = 0, refund = 0, blurb = "Allows the door to stay closed twice as long.", verified = false
        };

        /// <summary>
        /// ShopAccm is the most expensive row at 1500, and its single long alias spells out the
        /// acronym in its word.
        /// </summary>
        public static readonly ShopRow ShopAccm = new ShopRow {
            id = "shop_accm", store = "ship", word = "accm", alias = "automaticchromecompressormanufacturer", unlock = "-", price = 1500, grantsSheet = "shipupgrades", grants = "accm", gives = "ship", amount = 0, refund = 0, blurb = "Automatic Chrome Compressor Manufacturer. The ACCM makes you a chrome compressor after completing a quota so you don't have to worry about finding any out in the wild.", verified = false
        };

        /// <summary>
        /// All has 44 entries, one for each row above, in declaration order. The ammo and pulsar
        /// rows are interleaved here just as they are in the declarations.
        /// </summary>
        public static readonly ShopRow[] All = new[] { ShopMantis, ShopSandy, ShopMalorian, ShopLauncher, ShopJoints, ShopLungs, ShopAbsorbers, ShopPain, ShopPropulsion, ShopArmor, ShopHolsters, ShopScrap, ShopPump, ShopAmino, ShopStim, ShopOptics, ShopTorch, ShopSaratoga, ShopUnity, ShopBat, ShopKnife, ShopErrata, ShopSor, ShopCrusher, ShopCanto, ShopNue, ShopLexington, ShopSlaught, ShopTestera, ShopCopperhead, ShopSmallAmmo, ShopShotgunAmmo, ShopLargeAmmo, ShopPulsar, ShopMediumAmmo, ShopProcessor, ShopBurya, ShopCleaver, ShopKolac, ShopRgb, ShopTracker, ShopThrusters, ShopDoor, ShopAccm };
    }

    /// <summary>
    /// Skins has one row, which holds two folder names and the file prefix "suit_". That prefix is
    /// written in the same style as the "ship_" prefix on the Shiptextures files.
    /// </summary>
    public static class Skins {
        // Suit skin folders and file prefix.

        public static readonly SkinsRow Suits = new SkinsRow {
            id = "suits", exportFolder = "export", overrideFolder = "override", prefix = "suit_", verified = false
        };

        /// <summary>
        /// All holds the single Suits row, declared first so that it is built before the array.
        /// </summary>
        public static readonly SkinsRow[] All = new[] { Suits };
    }

    /// <summary>
    /// Slot boxes share w 104 and h 64 and are placed 112 apart in x, from right to left: Melee at
    /// 284, Gun1 at 172 and Gun2 at 60. The step of 112 leaves an 8-unit gap, since 60 + 104 = 164
    /// and the next box starts at 172. Keys run Digit3 to Digit5 in that order, and every row uses
    /// a switchDelay of 0.5.
    /// </summary>
    public static class Slots {
        // The melee and gun slot boxes.

        public static readonly SlotsRow Melee = new SlotsRow {
            id = "melee", kind = "melee", key = "Digit3", x = 284, y = 132, w = 104, h = 64, switchDelay = 0.5f, fullTitle = "MELEE SLOT FULL", fullBody = "You can carry one melee weapon. Sell the one you have first: type SELL or REMOVE and its name.", verified = false
        };

        /// <summary>
        /// Gun1 and Gun2 share kind "gun" and the same fullTitle and fullBody. The two guns that
        /// the text mentions match the count of rows of that kind.
        /// </summary>
        public static readonly SlotsRow Gun1 = new SlotsRow {
            id = "gun_1", kind = "gun", key = "Digit4", x = 172, y = 132, w = 104, h = 64, switchDelay = 0.5f, fullTitle = "GUN SLOTS FULL", fullBody = "You can carry two guns. Sell one first: type SELL or REMOVE and its name.", verified = false
        };

        /// <summary>
        /// Gun2 is the leftmost box, at x 60, bound to Digit5. Adding a third gun slot would need
        /// another x step and a change to the shared fullBody text.
        /// </summary>
        public static readonly SlotsRow Gun2 = new SlotsRow {
            id = "gun_2", kind = "gun", key = "Digit5", x = 60, y = 132, w = 104, h = 64, switchDelay = 0.5f, fullTitle = "GUN SLOTS FULL", fullBody = "You can carry two guns. Sell one first: type SELL or REMOVE and its name.", verified = false
        };

        /// <summary>
        /// All lists Melee first, then the two gun slots in key order.
        /// </summary>
        public static readonly SlotsRow[] All = new[] { Melee, Gun1, Gun2 };
    }
}
