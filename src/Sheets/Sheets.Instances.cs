/*
 * Defines the fixed rows of several sheets: each static class declares one static readonly field
 * per row, filled by an object initialiser, and ends with an All array naming those fields. Static
 * field initialisers run in source order, so All, placed last, is built from rows that are already
 * filled; declared above them it would pick up unset values. Fields an initialiser leaves out keep
 * the row type's default. Every row in this file sets verified to false.
 */
namespace ChromeCompany.Sheets {
    /// <summary>
    /// Spawn rules grouped by moon: each row's moons field is one string with names joined by '|',
    /// and every row sets the same hour windows, psycho 15f to 20f and smasher 16f to 20f, spans of
    /// five and four hours.
    /// </summary>
    public static class Spawns {
        /// <summary>
        /// PsychoMoons names four moons and sets psychoChance to 95 with cerberusChance 0; both and
        /// neither are false.
        /// </summary>
        public static readonly SpawnsRow PsychoMoons =
            new SpawnsRow {
                id = "psycho_moons",
                moons = "Vow|March|Rend|Adamance",
                psychoChance = 95,
                cerberusChance = 0,
                both = false,
                neither = false,
                psychoFromHour = 15f,
                psychoToHour = 20f,
                smasherFromHour = 16f,
                smasherToHour = 20f,
                verified = false
            };

        /// <summary>
        /// SmasherMoons names five moons and sets both chances to 0 with both flags false, so
        /// beyond its moon list it differs from Titan only in the neither flag.
        /// </summary>
        public static readonly SpawnsRow SmasherMoons =
            new SpawnsRow {
                id = "smasher_moons",
                moons = "Experimentation|Assurance|Offense|Embrion|Dine",
                psychoChance = 0,
                cerberusChance = 0,
                both = false,
                neither = false,
                psychoFromHour = 15f,
                psychoToHour = 20f,
                smasherFromHour = 16f,
                smasherToHour = 20f,
                verified = false
            };

        /// <summary>
        /// Titan is the only row with neither set to true; both chances are 0 and its moons string
        /// holds a single name with no '|' separator.
        /// </summary>
        public static readonly SpawnsRow Titan =
            new SpawnsRow {
                id = "titan",
                moons = "Titan",
                psychoChance = 0,
                cerberusChance = 0,
                both = false,
                neither = true,
                psychoFromHour = 15f,
                psychoToHour = 20f,
                smasherFromHour = 16f,
                smasherToHour = 20f,
                verified = false
            };

        /// <summary>
        /// Artifice is the only row with both set to true, and pairs it with psychoChance 100, the
        /// highest chance in this class.
        /// </summary>
        public static readonly SpawnsRow Artifice =
            new SpawnsRow {
                id = "artifice",
                moons = "Artifice",
                psychoChance = 100,
                cerberusChance = 0,
                both = true,
                neither = false,
                psychoFromHour = 15f,
                psychoToHour = 20f,
                smasherFromHour = 16f,
                smasherToHour = 20f,
                verified = false
            };

        /// <summary>
        /// Elsewhere puts '*' in moons instead of a name list, with psychoChance 45, under half the
        /// 95 given to PsychoMoons.
        /// </summary>
        public static readonly SpawnsRow Elsewhere =
            new SpawnsRow {
                id = "elsewhere",
                moons = "*",
                psychoChance = 45,
                cerberusChance = 0,
                both = false,
                neither = false,
                psychoFromHour = 15f,
                psychoToHour = 20f,
                smasherFromHour = 16f,
                smasherToHour = 20f,
                verified = false
            };

        /// <summary>
        /// All lists the five spawn rows in declaration order with Elsewhere last, so a loop over
        /// it meets every named-moon row before the '*' row.
        /// </summary>
        public static readonly SpawnsRow[] All = new SpawnsRow[] {
            PsychoMoons,
            SmasherMoons,
            Titan,
            Artifice,
            Elsewhere
        };
    }

    /// <summary>
    /// Start-item sheet: one named row and an All array holding only it.
    /// </summary>
    public static class Startitems {
        /// <summary>
        /// ProFlashlight sets count to 1 and carries three spellings of one item: the snake_case
        /// id, the hyphenated itemName and a saveKey prefixed with ChromeCompany_Start_.
        /// </summary>
        public static readonly StartitemsRow ProFlashlight =
            new StartitemsRow {
                id = "pro_flashlight",
                itemName = "Pro-flashlight",
                count = 1,
                saveKey = "ChromeCompany_Start_ProFlashlight",
                verified = false
            };

        /// <summary>
        /// All has exactly one element, so a loop over it handles ProFlashlight alone; another
        /// start item needs both a field above and an entry here.
        /// </summary>
        public static readonly StartitemsRow[] All = new StartitemsRow[] {
            ProFlashlight
        };
    }

    /// <summary>
    /// Suit rows: each gives a likeSuit, a texture file name and glow settings; the custom rows put
    /// '-' in replaces and glowFile and zero every glow number.
    /// </summary>
    public static class Suits {
        /// <summary>
        /// Custom1 is free, points likeSuit at 'Orange suit', loads suit_custom_1.png, and has '-'
        /// for replaces and glowFile with all four glow numbers at 0f.
        /// </summary>
        public static readonly SuitsRow Custom1 =
            new SuitsRow {
                id = "custom_1",
                name = "Militech Woodland Suit",
                free = true,
                likeSuit = "Orange suit",
                file = "suit_custom_1.png",
                replaces = "-",
                glowFile = "-",
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                glowStrength = 0f,
                verified = false
            };

        /// <summary>
        /// Standard is the only suit whose replaces names a suit, the same 'Orange suit' as its
        /// likeSuit, and the only one with a glow file and non-zero glow: colour (1, 0.85, 0.05) at
        /// strength 6.
        /// </summary>
        public static readonly SuitsRow Standard =
            new SuitsRow {
                id = "standard",
                name = "Standard Suit",
                free = true,
                likeSuit = "Orange suit",
                file = "suit_default.png",
                replaces = "Orange suit",
                glowFile = "suit_default_emission.png",
                glowR = 1f,
                glowG = 0.85f,
                glowB = 0.05f,
                glowStrength = 6f,
                verified = false
            };

        /// <summary>
        /// Custom2 matches Custom1 field for field except id, name and file, which points at
        /// suit_custom_2.png.
        /// </summary>
        public static readonly SuitsRow Custom2 =
            new SuitsRow {
                id = "custom_2",
                name = "Samurai Suit",
                free = true,
                likeSuit = "Orange suit",
                file = "suit_custom_2.png",
                replaces = "-",
                glowFile = "-",
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                glowStrength = 0f,
                verified = false
            };

        /// <summary>
        /// All keeps declaration order, so Standard sits at index 1, between the two custom suits,
        /// rather than first.
        /// </summary>
        public static readonly SuitsRow[] All = new SuitsRow[] {
            Custom1,
            Standard,
            Custom2
        };
    }

    /// <summary>
    /// Survival sheet holding a single row that sets only maxHealth.
    /// </summary>
    public static class Survival {
        /// <summary>
        /// PlayerHealth sets maxHealth to 200; SubdermalArmor's extraHealth of 100 further down is
        /// half this figure.
        /// </summary>
        public static readonly SurvivalRow PlayerHealth =
            new SurvivalRow {
                id = "player_health",
                maxHealth = 200,
                verified = false
            };

        /// <summary>
        /// All wraps the lone PlayerHealth row, so its length is 1.
        /// </summary>
        public static readonly SurvivalRow[] All = new SurvivalRow[] {
            PlayerHealth
        };
    }

    /// <summary>
    /// Rows for controllable units, each with movement, eye offsets, firing, look and overlay
    /// settings; crosshair is a string, not an enum, so the compiler will not catch a misspelt
    /// value.
    /// </summary>
    public static class Takecontrol {
        /// <summary>
        /// Turret has canMove false with both speeds 0, fires every 0.21f for damage 2 out to range
        /// 50f, and sits its eye at eyeUp 0.3f and eyeForward 0.4f with pitchMax 50f.
        /// </summary>
        public static readonly TakecontrolRow Turret =
            new TakecontrolRow {
                id = "turret",
                name = "TURRET",
                canMove = false,
                moveSpeed = 0f,
                riseSpeed = 0f,
                eyeUp = 0.3f,
                eyeForward = 0.4f,
                fireEvery = 0.21f,
                damage = 2,
                range = 50f,
                pitchMax = 50f,
                lookSpeed = 1f,
                scanlines = true,
                crosshair = "red",
                crossThick = 2f,
                mono = false,
                scanAlpha = 0.07f,
                bandAlpha = 0.06f,
                verified = false
            };

        /// <summary>
        /// Drone is the only row with a negative eyeUp, -0.15f; its fireEvery of 0.12f is about 57%
        /// of the turret's 0.21f, and its range of 90f is 1.8 times the turret's 50f.
        /// </summary>
        public static readonly TakecontrolRow Drone =
            new TakecontrolRow {
                id = "drone",
                name = "GRIFFIN DRONE",
                canMove = true,
                moveSpeed = 9f,
                riseSpeed = 5f,
                eyeUp = -0.15f,
                eyeForward = 1f,
                fireEvery = 0.12f,
                damage = 2,
                range = 90f,
                pitchMax = 70f,
                lookSpeed = 1f,
                scanlines = true,
                crosshair = "red",
                crossThick = 2f,
                mono = false,
                scanAlpha = 0.07f,
                bandAlpha = 0.06f,
                verified = false
            };

        /// <summary>
        /// Oldbird sets canMove true with moveSpeed and riseSpeed 0, and fireEvery 0.55f with
        /// damage and range 0; it is the only row with mono true, and pairs scanlines false with a
        /// black crosshair 6f thick, three times the others' 2f.
        /// </summary>
        public static readonly TakecontrolRow Oldbird =
            new TakecontrolRow {
                id = "oldbird",
                name = "OLD BIRD",
                canMove = true,
                moveSpeed = 0f,
                riseSpeed = 0f,
                eyeUp = 1.2f,
                eyeForward = 2f,
                fireEvery = 0.55f,
                damage = 0,
                range = 0f,
                pitchMax = 50f,
                lookSpeed = 1f,
                scanlines = false,
                crosshair = "black",
                crossThick = 6f,
                mono = true,
                scanAlpha = 0.07f,
                bandAlpha = 0.06f,
                verified = false
            };

        /// <summary>
        /// Seeker moves at 6f with riseSpeed 0, has fireEvery, damage and range all at 0, and uses
        /// 'none' for its crosshair; its pitchMax of 60f lies between the turret's 50f and the
        /// drone's 70f.
        /// </summary>
        public static readonly TakecontrolRow Seeker =
            new TakecontrolRow {
                id = "seeker",
                name = "SEEKER MINE",
                canMove = true,
                moveSpeed = 6f,
                riseSpeed = 0f,
                eyeUp = 0.7f,
                eyeForward = 0.3f,
                fireEvery = 0f,
                damage = 0,
                range = 0f,
                pitchMax = 60f,
                lookSpeed = 1f,
                scanlines = false,
                crosshair = "none",
                crossThick = 2f,
                mono = false,
                scanAlpha = 0.07f,
                bandAlpha = 0.06f,
                verified = false
            };

        /// <summary>
        /// All holds the four rows in declaration order; lookSpeed 1f, scanAlpha 0.07f and
        /// bandAlpha 0.06f are identical across all four, so only the other fields set them apart.
        /// </summary>
        public static readonly TakecontrolRow[] All = new TakecontrolRow[] {
            Turret,
            Drone,
            Oldbird,
            Seeker
        };
    }

    /// <summary>
    /// Toughness sheet holding a single Monsters row.
    /// </summary>
    public static class Toughness {
        /// <summary>
        /// Monsters sets only healthTimes, to 2f, beside its id and verified flag.
        /// </summary>
        public static readonly ToughnessRow Monsters =
            new ToughnessRow {
                id = "monsters",
                healthTimes = 2f,
                verified = false
            };

        /// <summary>
        /// All wraps only Monsters.
        /// </summary>
        public static readonly ToughnessRow[] All = new ToughnessRow[] {
            Monsters
        };
    }

    /// <summary>
    /// Upgrade rows: most spell out all eleven value fields beside id, name and verified, and most
    /// differ from a shared set of values in one or two fields.
    /// </summary>
    public static class Upgrades {
        /// <summary>
        /// Unlike the other rows, this initializer omits reloadTimes, maxStamina, noFallDamage and
        /// killHeal, so those hold whatever default UpgradesRow gives them instead of the values
        /// the others write out; its staminaRegen is 1.75f.
        /// </summary>
        public static readonly UpgradesRow LegTendons = new UpgradesRow { id = "leg_tendons", name = "Reinforced Tendons", moveSpeed = 1f, staminaRegen = 1.75f, extraHealth = 0, extraHolsters = 0, regenPercent = 0f, noWeight = false, cooldownTimes = 1f, verified = false };

        /// <summary>
        /// SpringJoints holds the shared values throughout: 1f for moveSpeed, staminaRegen,
        /// cooldownTimes, reloadTimes and maxStamina, 0 for the rest and false for both flags.
        /// </summary>
        public static readonly UpgradesRow SpringJoints =
            new UpgradesRow {
                id = "spring_joints",
                name = "Spring Loaded Joints",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 0,
                extraHolsters = 0,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1f,
                noFallDamage = false,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// SyntheticLungs raises staminaRegen and maxStamina together to 1.5f and is the only row
        /// that sets maxStamina above 1f.
        /// </summary>
        public static readonly UpgradesRow SyntheticLungs =
            new UpgradesRow {
                id = "synthetic_lungs",
                name = "Synthetic Lungs",
                moveSpeed = 1f,
                staminaRegen = 1.5f,
                extraHealth = 0,
                extraHolsters = 0,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1.5f,
                noFallDamage = false,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// ShockAbsorbers differs from the shared values only in noFallDamage, and is the single
        /// row that sets it true.
        /// </summary>
        public static readonly UpgradesRow ShockAbsorbers =
            new UpgradesRow {
                id = "shock_absorbers",
                name = "Shock Absorbers",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 0,
                extraHolsters = 0,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1f,
                noFallDamage = true,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// PainConverter differs only in killHeal, set to 10; every other row that names killHeal
        /// sets it to 0.
        /// </summary>
        public static readonly UpgradesRow PainConverter =
            new UpgradesRow {
                id = "pain_converter",
                name = "Pain Converter",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 0,
                extraHolsters = 0,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1f,
                noFallDamage = false,
                killHeal = 10,
                verified = false
            };

        /// <summary>
        /// PropulsionSystem holds exactly the same values as SpringJoints apart from id and name.
        /// </summary>
        public static readonly UpgradesRow PropulsionSystem =
            new UpgradesRow {
                id = "propulsion_system",
                name = "Compressed Propulsion System",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 0,
                extraHolsters = 0,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1f,
                noFallDamage = false,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// SubdermalArmor differs only in extraHealth, 100, half of PlayerHealth's maxHealth of
        /// 200.
        /// </summary>
        public static readonly UpgradesRow SubdermalArmor =
            new UpgradesRow {
                id = "subdermal_armor",
                name = "Subdermal Armor",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 100,
                extraHolsters = 0,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1f,
                noFallDamage = false,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// HolsterSystem differs only in extraHolsters, 4, the only non-zero extraHolsters in the
        /// sheet.
        /// </summary>
        public static readonly UpgradesRow HolsterSystem =
            new UpgradesRow {
                id = "holster_system",
                name = "Militech Weapon Holster System",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 0,
                extraHolsters = 4,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1f,
                noFallDamage = false,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// BloodPump differs only in regenPercent, 2f, the only non-zero regenPercent in the sheet.
        /// </summary>
        public static readonly UpgradesRow BloodPump =
            new UpgradesRow {
                id = "blood_pump",
                name = "Blood Pump",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 0,
                extraHolsters = 0,
                regenPercent = 2f,
                noWeight = false,
                cooldownTimes = 1f,
                reloadTimes = 1f,
                maxStamina = 1f,
                noFallDamage = false,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// EnhancedProcessor halves both cooldownTimes and reloadTimes to 0.5f, the only values
        /// under 1f written in either field.
        /// </summary>
        public static readonly UpgradesRow EnhancedProcessor =
            new UpgradesRow {
                id = "enhanced_processor",
                name = "Enhanced Processor",
                moveSpeed = 1f,
                staminaRegen = 1f,
                extraHealth = 0,
                extraHolsters = 0,
                regenPercent = 0f,
                noWeight = false,
                cooldownTimes = 0.5f,
                reloadTimes = 0.5f,
                maxStamina = 1f,
                noFallDamage = false,
                killHeal = 0,
                verified = false
            };

        /// <summary>
        /// All lists nine rows in declaration order, starting at SpringJoints; code that loops over
        /// it reaches only these nine, so a row must be added here as well as declared above to be
        /// seen that way.
        /// </summary>
        public static readonly UpgradesRow[] All = new UpgradesRow[] {
            SpringJoints,
            SyntheticLungs,
            ShockAbsorbers,
            PainConverter,
            PropulsionSystem,
            SubdermalArmor,
            HolsterSystem,
            BloodPump,
            EnhancedProcessor
        };
    }

    /// <summary>
    /// Weapon rows: each gives a key and slot, a viewmodel name, a holster number, hit numbers,
    /// head-camera offsets, timing, sound and icon names, and glow settings, with '-' where a row
    /// names nothing.
    /// </summary>
    public static class Weapons {
        /// <summary>
        /// MantisBlades is the only row with a key other than '-' ('X') and with moveSpeed above 1f
        /// (1.3f); its damage of 17 is the highest, 8.5 times the 2 of Fists and CombatKnife.
        /// </summary>
        public static readonly WeaponsRow MantisBlades =
            new WeaponsRow {
                id = "mantis_blades",
                name = "Mantis Blades",
                key = "X",
                slot = "-",
                viewmodel = "mantis",
                holster = 0,
                damage = 17,
                range = 2.3f,
                radius = 0.45f,
                noiseRange = 12f,
                moveSpeed = 1.3f,
                cameraBone = "Head",
                headX = 0f,
                headY = 0.04f,
                headZ = -0.04f,
                chainAt = 0.38f,
                blend = 0.08f,
                sndEquip = "snd_equip",
                sndUnequip = "snd_unequip",
                sndSwing = "snd_whoosh",
                sndHitFlesh = "snd_hit_flesh",
                sndHitSurface = "snd_hit_metal",
                glowMesh = "-",
                glowSubmesh = -1,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                glowStrength = 0f,
                glowLight = 0f,
                hudIcon = "icon_blades",
                heardWithin = 30f,
                hitVolume = 0.45f,
                swingVolume = 0.45f,
                verified = false
            };

        /// <summary>
        /// BaseballBat is the only row with holster 1 and uses snd_bat_hit for both sndHitFlesh and
        /// sndHitSurface; its range 2.6f and radius 0.5f sit between the knife's 2.2f and 0.4f and
        /// Errata's 2.8f and 0.5f.
        /// </summary>
        public static readonly WeaponsRow BaseballBat =
            new WeaponsRow {
                id = "baseball_bat",
                name = "Baby Boomer",
                key = "-",
                slot = "melee",
                viewmodel = "bat",
                holster = 1,
                damage = 6,
                range = 2.6f,
                radius = 0.5f,
                noiseRange = 14f,
                moveSpeed = 1f,
                cameraBone = "Head",
                headX = 0f,
                headY = 0.04f,
                headZ = -0.04f,
                chainAt = 0.55f,
                blend = 0.08f,
                sndEquip = "snd_bat_equip",
                sndUnequip = "snd_bat_unequip",
                sndSwing = "snd_bat_swing",
                sndHitFlesh = "snd_bat_hit",
                sndHitSurface = "snd_bat_hit",
                glowMesh = "-",
                glowSubmesh = -1,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                glowStrength = 0f,
                glowLight = 0f,
                hudIcon = "icon_bat",
                heardWithin = 30f,
                hitVolume = 0.45f,
                swingVolume = 0.45f,
                verified = false
            };

        /// <summary>
        /// Errata is the only weapon with glow: glowMesh names katana_blade, colour (1, 0.06, 0.03)
        /// at strength 14 with glowLight 60, while glowSubmesh stays -1 as in every row; it has
        /// holster 2 and the longest range, 2.8f.
        /// </summary>
        public static readonly WeaponsRow Errata =
            new WeaponsRow {
                id = "errata",
                name = "Errata",
                key = "-",
                slot = "melee",
                viewmodel = "katana",
                holster = 2,
                damage = 8,
                range = 2.8f,
                radius = 0.5f,
                noiseRange = 12f,
                moveSpeed = 1f,
                cameraBone = "Head",
                headX = 0f,
                headY = 0.04f,
                headZ = -0.04f,
                chainAt = 0.5f,
                blend = 0.08f,
                sndEquip = "snd_katana_equip",
                sndUnequip = "snd_katana_unequip",
                sndSwing = "snd_katana_swing",
                sndHitFlesh = "snd_katana_hit",
                sndHitSurface = "snd_hit_metal",
                glowMesh = "katana_blade",
                glowSubmesh = -1,
                glowR = 1f,
                glowG = 0.06f,
                glowB = 0.03f,
                glowStrength = 14f,
                glowLight = 60f,
                hudIcon = "icon_errata",
                heardWithin = 30f,
                hitVolume = 0.45f,
                swingVolume = 0.45f,
                verified = false
            };

        /// <summary>
        /// CombatKnife shares damage 2, range 2.2f, radius 0.4f, noiseRange 10f and chainAt 0.42f
        /// with Fists, but has the melee slot, its own sound names and an icon.
        /// </summary>
        public static readonly WeaponsRow CombatKnife =
            new WeaponsRow {
                id = "combat_knife",
                name = "Combat Knife",
                key = "-",
                slot = "melee",
                viewmodel = "knife",
                holster = 0,
                damage = 2,
                range = 2.2f,
                radius = 0.4f,
                noiseRange = 10f,
                moveSpeed = 1f,
                cameraBone = "Head",
                headX = 0f,
                headY = 0.04f,
                headZ = -0.04f,
                chainAt = 0.42f,
                blend = 0.08f,
                sndEquip = "snd_knife_equip",
                sndUnequip = "snd_knife_unequip",
                sndSwing = "snd_knife_swing",
                sndHitFlesh = "snd_knife_hit",
                sndHitSurface = "snd_hit_metal",
                glowMesh = "-",
                glowSubmesh = -1,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                glowStrength = 0f,
                glowLight = 0f,
                hudIcon = "icon_knife",
                heardWithin = 30f,
                hitVolume = 0.45f,
                swingVolume = 0.45f,
                verified = false
            };

        /// <summary>
        /// Fists has '-' for sndEquip, sndUnequip and hudIcon and is the only row with hitVolume
        /// and swingVolume at 0.4f instead of 0.45f; like MantisBlades its slot is '-'.
        /// </summary>
        public static readonly WeaponsRow Fists =
            new WeaponsRow {
                id = "fists",
                name = "Fists",
                key = "-",
                slot = "-",
                viewmodel = "fists",
                holster = 0,
                damage = 2,
                range = 2.2f,
                radius = 0.4f,
                noiseRange = 10f,
                moveSpeed = 1f,
                cameraBone = "Head",
                headX = 0f,
                headY = 0.04f,
                headZ = -0.04f,
                chainAt = 0.42f,
                blend = 0.08f,
                sndEquip = "-",
                sndUnequip = "-",
                sndSwing = "snd_fist_swing",
                sndHitFlesh = "snd_fist_hit",
                sndHitSurface = "snd_fist_hit_surface",
                glowMesh = "-",
                glowSubmesh = -1,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                glowStrength = 0f,
                glowLight = 0f,
                hudIcon = "-",
                heardWithin = 30f,
                hitVolume = 0.4f,
                swingVolume = 0.4f,
                verified = false
            };

        /// <summary>
        /// ButchersCleaver reuses snd_knife_unequip for sndUnequip while its other sounds are
        /// cleaver names; its damage of 4 is double the knife's 2, and its range 2.3f and radius
        /// 0.45f match MantisBlades.
        /// </summary>
        public static readonly WeaponsRow ButchersCleaver =
            new WeaponsRow {
                id = "butchers_cleaver",
                name = "Butcher's Cleaver",
                key = "-",
                slot = "melee",
                viewmodel = "cleaver",
                holster = 0,
                damage = 4,
                range = 2.3f,
                radius = 0.45f,
                noiseRange = 12f,
                moveSpeed = 1f,
                cameraBone = "Head",
                headX = 0f,
                headY = 0.04f,
                headZ = -0.04f,
                chainAt = 0.42f,
                blend = 0.08f,
                sndEquip = "snd_cleaver_equip",
                sndUnequip = "snd_knife_unequip",
                sndSwing = "snd_cleaver_swing",
                sndHitFlesh = "snd_cleaver_hit",
                sndHitSurface = "snd_hit_metal",
                glowMesh = "-",
                glowSubmesh = -1,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                glowStrength = 0f,
                glowLight = 0f,
                hudIcon = "icon_cleaver",
                heardWithin = 30f,
                hitVolume = 0.45f,
                swingVolume = 0.45f,
                verified = false
            };

        /// <summary>
        /// All lists the six weapons in declaration order; every row shares cameraBone 'Head', head
        /// offsets (0, 0.04, -0.04), blend 0.08f and heardWithin 30f.
        /// </summary>
        public static readonly WeaponsRow[] All = new WeaponsRow[] {
            MantisBlades,
            BaseballBat,
            Errata,
            CombatKnife,
            Fists,
            ButchersCleaver
        };
    }

    /// <summary>
    /// Worn rows pair a weapon id with a shape, a likeItem, reach, length and pitch, base, grip and
    /// glow channels, and a model with scale, yaw, pitch, roll and x, y, z offsets; rows with model
    /// '-' keep scale 0.1f and zero offsets.
    /// </summary>
    public static class Worn {
        /// <summary>
        /// WornMalorian is the only 'heavy_pistol' shape and the only row whose grip has a high red
        /// channel, 0.5 against 0.04 for green and blue; its length of 0.24f exceeds the 0.2f to
        /// 0.21f of the plain pistols but not WornBurya's 0.27f.
        /// </summary>
        public static readonly WornRow WornMalorian =
            new WornRow {
                id = "worn_malorian",
                weapon = "malorian",
                shape = "heavy_pistol",
                likeItem = "-",
                arms = "-",
                reach = 0.12f,
                length = 0.24f,
                pitch = 0f,
                r = 0.39f,
                g = 0.395f,
                b = 0.41f,
                gripR = 0.5f,
                gripG = 0.04f,
                gripB = 0.04f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "malorian",
                modelScale = 0.1102f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = -0.01f,
                modelY = -0.21f,
                modelZ = 0.11f,
                verified = false
            };

        /// <summary>
        /// WornUnity uses the shared 'unity and nue' model at scale 0.1f with offsets (0, -0.21,
        /// 0.08); WornSlaught below repeats every value except id and weapon.
        /// </summary>
        public static readonly WornRow WornUnity =
            new WornRow {
                id = "worn_unity",
                weapon = "unity",
                shape = "pistol",
                likeItem = "-",
                arms = "-",
                reach = 0.12f,
                length = 0.2f,
                pitch = 0f,
                r = 0.2f,
                g = 0.2f,
                b = 0.22f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "unity and nue",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = -0.21f,
                modelZ = 0.08f,
                verified = false
            };

        /// <summary>
        /// WornSlaught copies WornUnity field for field apart from id and weapon, so both share one
        /// shape, colour set, model and placement.
        /// </summary>
        public static readonly WornRow WornSlaught =
            new WornRow {
                id = "worn_slaught",
                weapon = "slaught",
                shape = "pistol",
                likeItem = "-",
                arms = "-",
                reach = 0.12f,
                length = 0.2f,
                pitch = 0f,
                r = 0.2f,
                g = 0.2f,
                b = 0.22f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "unity and nue",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = -0.21f,
                modelZ = 0.08f,
                verified = false
            };

        /// <summary>
        /// WornSaratoga is an 'smg' with likeItem 'Shotgun', zero reach and length 0.45f, the same
        /// size and colours as WornPulsar; the two differ in model, scale, yaw and offsets.
        /// </summary>
        public static readonly WornRow WornSaratoga =
            new WornRow {
                id = "worn_saratoga",
                weapon = "saratoga",
                shape = "smg",
                likeItem = "Shotgun",
                arms = "-",
                reach = 0f,
                length = 0.45f,
                pitch = 0f,
                r = 0.14f,
                g = 0.14f,
                b = 0.16f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "saratoga",
                modelScale = 0.1091f,
                modelYaw = -80f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0.02f,
                modelY = -0.17f,
                modelZ = 0.17f,
                verified = false
            };

        /// <summary>
        /// WornSor is the longest rifle after WornKolac, 0.95f against 1.05f, and names no model,
        /// so its scale and placement fields sit at 0.1f and zeros.
        /// </summary>
        public static readonly WornRow WornSor =
            new WornRow {
                id = "worn_sor",
                weapon = "sor22",
                shape = "rifle",
                likeItem = "Shotgun",
                arms = "-",
                reach = 0f,
                length = 0.95f,
                pitch = 0f,
                r = 0.13f,
                g = 0.13f,
                b = 0.14f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "-",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = 0f,
                modelZ = 0f,
                verified = false
            };

        /// <summary>
        /// WornBat tilts by pitch 55f like WornErrata, WornKnife and WornCleaver, and its weapon
        /// matches the id of Weapons.BaseballBat; its modelRoll of -80f is the steepest roll here.
        /// </summary>
        public static readonly WornRow WornBat =
            new WornRow {
                id = "worn_bat",
                weapon = "baseball_bat",
                shape = "bat",
                likeItem = "-",
                arms = "-",
                reach = 0.07f,
                length = 0.8f,
                pitch = 55f,
                r = 0.6f,
                g = 0.62f,
                b = 0.66f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "bat",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = -80f,
                modelX = 0.01f,
                modelY = -0.15f,
                modelZ = -0.23f,
                verified = false
            };

        /// <summary>
        /// WornErrata is the only worn row with glow, (6, 0.4, 0.2), about six to seven times each
        /// channel of the Errata weapon row's glow colour (1, 0.06, 0.03).
        /// </summary>
        public static readonly WornRow WornErrata =
            new WornRow {
                id = "worn_errata",
                weapon = "errata",
                shape = "katana",
                likeItem = "-",
                arms = "-",
                reach = 0.07f,
                length = 0.9f,
                pitch = 55f,
                r = 0.1f,
                g = 0.1f,
                b = 0.11f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 6f,
                glowG = 0.4f,
                glowB = 0.2f,
                model = "katana",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = -70f,
                modelX = -0.01f,
                modelY = -0.18f,
                modelZ = -0.14f,
                verified = false
            };

        /// <summary>
        /// WornMantis is the only row with arms set ('forward') and with likeItem 'Apparatus'; its
        /// reach of 0.39f is over three times the pistols' 0.12f, and its pitch of 20f sits below
        /// the 55f of the blade rows.
        /// </summary>
        public static readonly WornRow WornMantis =
            new WornRow {
                id = "worn_mantis",
                weapon = "mantis_blades",
                shape = "blades",
                likeItem = "Apparatus",
                arms = "forward",
                reach = 0.39f,
                length = 0.55f,
                pitch = 20f,
                r = 0.36f,
                g = 0.38f,
                b = 0.4f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "mantis",
                modelScale = 0.1102f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = -20f,
                modelX = 0.01f,
                modelY = -0.12f,
                modelZ = 0.04f,
                verified = false
            };

        /// <summary>
        /// WornCrusher is a rifle with likeItem 'Shotgun' and length 0.75f, using the crusher model
        /// at scale 0.1215f, 21.5% larger than the 0.1f rows, yawed -80f with roll -5f.
        /// </summary>
        public static readonly WornRow WornCrusher =
            new WornRow {
                id = "worn_crusher",
                weapon = "crusher",
                shape = "rifle",
                likeItem = "Shotgun",
                arms = "-",
                reach = 0f,
                length = 0.75f,
                pitch = 0f,
                r = 0.2f,
                g = 0.21f,
                b = 0.22f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "crusher",
                modelScale = 0.1215f,
                modelYaw = -80f,
                modelPitch = 0f,
                modelRoll = -5f,
                modelX = 0.01f,
                modelY = -0.18f,
                modelZ = 0.13f,
                verified = false
            };

        /// <summary>
        /// WornNue shares the 'unity and nue' model with WornUnity, WornSlaught and WornLexington
        /// but scales it to 0.1215f and lowers it to y -0.27f, against their 0.1f and -0.21f.
        /// </summary>
        public static readonly WornRow WornNue =
            new WornRow {
                id = "worn_nue",
                weapon = "nue",
                shape = "pistol",
                likeItem = "-",
                arms = "-",
                reach = 0.12f,
                length = 0.21f,
                pitch = 0f,
                r = 0.16f,
                g = 0.17f,
                b = 0.19f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "unity and nue",
                modelScale = 0.1215f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = -0.27f,
                modelZ = 0.1f,
                verified = false
            };

        /// <summary>
        /// WornLexington matches WornUnity except for id, weapon and length, which is 0.21f instead
        /// of 0.2f.
        /// </summary>
        public static readonly WornRow WornLexington =
            new WornRow {
                id = "worn_lexington",
                weapon = "lexington",
                shape = "pistol",
                likeItem = "-",
                arms = "-",
                reach = 0.12f,
                length = 0.21f,
                pitch = 0f,
                r = 0.2f,
                g = 0.2f,
                b = 0.22f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "unity and nue",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = -0.21f,
                modelZ = 0.08f,
                verified = false
            };

        /// <summary>
        /// WornTestera is a rifle with likeItem 'Shotgun' and length 0.6f that names no model, so
        /// like WornSor its placement fields stay at scale 0.1f with zero offsets.
        /// </summary>
        public static readonly WornRow WornTestera =
            new WornRow {
                id = "worn_testera",
                weapon = "testera",
                shape = "rifle",
                likeItem = "Shotgun",
                arms = "-",
                reach = 0f,
                length = 0.6f,
                pitch = 0f,
                r = 0.2f,
                g = 0.21f,
                b = 0.22f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "-",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = 0f,
                modelZ = 0f,
                verified = false
            };

        /// <summary>
        /// WornCopperhead shares WornCrusher's colours (0.2, 0.21, 0.22) and grip; its modelX of
        /// 0.07f is second only to WornKolac's 0.09f, with yaw -70f.
        /// </summary>
        public static readonly WornRow WornCopperhead =
            new WornRow {
                id = "worn_copperhead",
                weapon = "copperhead",
                shape = "rifle",
                likeItem = "Shotgun",
                arms = "-",
                reach = 0f,
                length = 0.7f,
                pitch = 0f,
                r = 0.2f,
                g = 0.21f,
                b = 0.22f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "copperhead",
                modelScale = 0.1102f,
                modelYaw = -70f,
                modelPitch = 0f,
                modelRoll = -5f,
                modelX = 0.07f,
                modelY = -0.18f,
                modelZ = 0.19f,
                verified = false
            };

        /// <summary>
        /// WornPulsar has the largest modelScale of any row, 0.1276f, and a yaw of -75f, between
        /// WornSaratoga's -80f and the -70f of WornCopperhead and WornKolac.
        /// </summary>
        public static readonly WornRow WornPulsar =
            new WornRow {
                id = "worn_pulsar",
                weapon = "pulsar",
                shape = "smg",
                likeItem = "Shotgun",
                arms = "-",
                reach = 0f,
                length = 0.45f,
                pitch = 0f,
                r = 0.14f,
                g = 0.14f,
                b = 0.16f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "pulsar",
                modelScale = 0.1276f,
                modelYaw = -75f,
                modelPitch = 0f,
                modelRoll = -5f,
                modelX = 0.02f,
                modelY = -0.2f,
                modelZ = 0.2f,
                verified = false
            };

        /// <summary>
        /// WornKnife's weapon matches the id of Weapons.CombatKnife, and it reuses the 'katana'
        /// shape at length 0.18f, exactly one fifth of WornErrata's 0.9f.
        /// </summary>
        public static readonly WornRow WornKnife =
            new WornRow {
                id = "worn_knife",
                weapon = "combat_knife",
                shape = "katana",
                likeItem = "-",
                arms = "-",
                reach = 0.07f,
                length = 0.18f,
                pitch = 55f,
                r = 0.55f,
                g = 0.56f,
                b = 0.58f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "knife",
                modelScale = 0.1102f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = -70f,
                modelX = 0.02f,
                modelY = -0.2f,
                modelZ = -0.13f,
                verified = false
            };

        /// <summary>
        /// WornBurya is the longest pistol shape at 0.27f, against 0.2f to 0.24f for the others,
        /// and names no model, keeping scale 0.1f and zero offsets.
        /// </summary>
        public static readonly WornRow WornBurya =
            new WornRow {
                id = "worn_burya",
                weapon = "burya",
                shape = "pistol",
                likeItem = "-",
                arms = "-",
                reach = 0.12f,
                length = 0.27f,
                pitch = 0f,
                r = 0.16f,
                g = 0.17f,
                b = 0.19f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "-",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = 0f,
                modelZ = 0f,
                verified = false
            };

        /// <summary>
        /// WornCleaver's weapon matches the id of Weapons.ButchersCleaver; its grip colour (0.12,
        /// 0.08, 0.05) differs from the (0.05, 0.05, 0.06) most rows share, and it names no model.
        /// </summary>
        public static readonly WornRow WornCleaver =
            new WornRow {
                id = "worn_cleaver",
                weapon = "butchers_cleaver",
                shape = "katana",
                likeItem = "-",
                arms = "-",
                reach = 0.07f,
                length = 0.22f,
                pitch = 55f,
                r = 0.5f,
                g = 0.5f,
                b = 0.52f,
                gripR = 0.12f,
                gripG = 0.08f,
                gripB = 0.05f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "-",
                modelScale = 0.1f,
                modelYaw = -90f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = 0f,
                modelZ = 0f,
                verified = false
            };

        /// <summary>
        /// WornKolac is the longest worn row at 1.05f and the only rifle with non-zero reach,
        /// 0.12f, the same as the pistols; its modelX of 0.09f is the largest here.
        /// </summary>
        public static readonly WornRow WornKolac =
            new WornRow {
                id = "worn_kolac",
                weapon = "kolac",
                shape = "rifle",
                likeItem = "Shotgun",
                arms = "-",
                reach = 0.12f,
                length = 1.05f,
                pitch = 0f,
                r = 0.2f,
                g = 0.21f,
                b = 0.2f,
                gripR = 0.05f,
                gripG = 0.05f,
                gripB = 0.06f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "kolac",
                modelScale = 0.1215f,
                modelYaw = -70f,
                modelPitch = 0f,
                modelRoll = -5f,
                modelX = 0.09f,
                modelY = -0.26f,
                modelZ = 0.08f,
                verified = false
            };

        /// <summary>
        /// WornFists is the only row with likeItem 'Jetpack' and zeroes every size, colour and
        /// angle value, including modelYaw, which every other row sets negative.
        /// </summary>
        public static readonly WornRow WornFists =
            new WornRow {
                id = "worn_fists",
                weapon = "fists",
                shape = "fists",
                likeItem = "Jetpack",
                arms = "-",
                reach = 0f,
                length = 0f,
                pitch = 0f,
                r = 0f,
                g = 0f,
                b = 0f,
                gripR = 0f,
                gripG = 0f,
                gripB = 0f,
                glowR = 0f,
                glowG = 0f,
                glowB = 0f,
                model = "-",
                modelScale = 0.1f,
                modelYaw = 0f,
                modelPitch = 0f,
                modelRoll = 0f,
                modelX = 0f,
                modelY = 0f,
                modelZ = 0f,
                verified = false
            };

        /// <summary>
        /// All lists the nineteen worn rows in declaration order; the weapon values baseball_bat,
        /// errata, mantis_blades, combat_knife, butchers_cleaver and fists match ids in Weapons.
        /// </summary>
        public static readonly WornRow[] All = new WornRow[] {
            WornMalorian,
            WornUnity,
            WornSlaught,
            WornSaratoga,
            WornSor,
            WornBat,
            WornErrata,
            WornMantis,
            WornCrusher,
            WornNue,
            WornLexington,
            WornTestera,
            WornCopperhead,
            WornPulsar,
            WornKnife,
            WornBurya,
            WornCleaver,
            WornKolac,
            WornFists
        };
    }
}
