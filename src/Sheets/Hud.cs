/*
 * Holds a fixed table of Hud rows, one static readonly HudRow per element, each built by an object
 * initializer with an id, a kind (frame, bar, text or icon), an atlas and part name, an anchor
 * code, the numbers x, y, w, h, r, g and b, a shows key, and a verified flag that is false in
 * every row. Nothing here reads or computes anything. The All array at the end gathers every row
 * so that other code can walk the whole set.
 */
namespace ChromeCompany.Sheets
{
    /// <summary>
    /// static readonly stops any field from being reassigned, but the slots of the All array can
    /// still be overwritten at run time, because C# arrays are mutable.
    /// </summary>
    public static class Hud
    {
        /// <summary>
        /// The rows anchored at tl form one group: Clock has y 12, this frame has y 52, and HpBar,
        /// StaminaBar and EddiesText share x 98. HpFrame is the only row in the table whose shows
        /// value is none.
        /// </summary>
        public static readonly HudRow HpFrame = new HudRow { id = "hp_frame", kind = "frame", atlas = "atlas_hpbar", part = "level_frame", anchor = "tl", x = 60, y = 52, w = 30, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "none", verified = false };
        /// <summary>
        /// HpBar and HpText both name health in shows. The part hpbar_0100 is shared by every bar
        /// except StaminaBar: this row, BossBar, CyberBar, SanityBar and HolsterBar.
        /// </summary>
        public static readonly HudRow HpBar = new HudRow { id = "hp_bar", kind = "bar", atlas = "atlas_hpbar", part = "hpbar_0100", anchor = "tl", x = 98, y = 54, w = 380, h = 24, r = 1f, g = 0.38f, b = 0.35f, shows = "health", verified = false };
        /// <summary>
        /// Every text row puts - in part. HpText's x of 486 equals HpBar's x 98 plus its w 380 plus
        /// 8, and IconTendons uses the same 486, so keeping that relation after widening HpBar by n
        /// means moving both rows by n.
        /// </summary>
        public static readonly HudRow HpText = new HudRow { id = "hp_text", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tl", x = 486, y = 46, w = 90, h = 38, r = 1f, g = 0.38f, b = 0.35f, shows = "health", verified = false };
        /// <summary>
        /// StaminaBar shares HpBar's x 98 and w 380, but has h 14 where HpBar has 24, and y 82
        /// where HpBar has 54.
        /// </summary>
        public static readonly HudRow StaminaBar = new HudRow { id = "stamina_bar", kind = "bar", atlas = "atlas_hpbar", part = "stamina_oxygen_bar", anchor = "tl", x = 98, y = 82, w = 380, h = 14, r = 0.37f, g = 0.96f, b = 1f, shows = "stamina", verified = false };
        public static readonly HudRow IconTendons = new HudRow { id = "icon_tendons", kind = "icon", atlas = "atlas_buffs", part = "stamina_regeneration_icon", anchor = "tl", x = 486, y = 78, w = 26, h = 26, r = 0.37f, g = 0.96f, b = 1f, shows = "leg_tendons", verified = false };
        /// <summary>
        /// Four icon rows (this one, IconOptics, IconEyeLight and IconScrap) give part a drawn:
        /// prefix followed by a word, while every other non-text row names a plain part.
        /// </summary>
        public static readonly HudRow IconArmor = new HudRow { id = "icon_armor", kind = "icon", atlas = "atlas_buffs", part = "drawn:shield", anchor = "tl", x = 556, y = 50, w = 28, h = 28, r = 1f, g = 0.38f, b = 0.35f, shows = "subdermal_armor", verified = false };
        public static readonly HudRow EddiesText = new HudRow { id = "eddies_text", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tl", x = 98, y = 102, w = 300, h = 30, r = 0.98f, g = 0.93f, b = 0.36f, shows = "credits", verified = false };
        /// <summary>
        /// The tr rows stack at x 60 with w 420: this title at y 300, JobQuota at 336, JobDeadline
        /// at 366 and BountyFeed at 492. JobTitle is the only row whose shows value starts with
        /// text: followed by fixed wording rather than a plain key.
        /// </summary>
        public static readonly HudRow JobTitle = new HudRow { id = "job_title", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tr", x = 60, y = 300, w = 420, h = 34, r = 0.98f, g = 0.93f, b = 0.36f, shows = "text:EXTERMINATE ALL HOSTILES", verified = false };
        public static readonly HudRow JobQuota = new HudRow { id = "job_quota", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tr", x = 60, y = 336, w = 420, h = 28, r = 0.37f, g = 0.96f, b = 1f, shows = "quota", verified = false };
        public static readonly HudRow JobDeadline = new HudRow { id = "job_deadline", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tr", x = 60, y = 366, w = 420, h = 28, r = 0.37f, g = 0.96f, b = 1f, shows = "deadline", verified = false };
        public static readonly HudRow BountyFeed = new HudRow { id = "bounty_feed", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tr", x = 60, y = 492, w = 420, h = 26, r = 0.35f, g = 0.95f, b = 0.55f, shows = "bounty", verified = false };
        /// <summary>
        /// The br icons at y 50 all have w and h of 64, with x values 60 (IconLauncher), 136, 212,
        /// 288, 364, 440 and 516 (IconOptics), each 76 above the last, so a further icon in this
        /// strip that keeps the step would take x 592. Declaration order does not follow x order:
        /// IconBlades comes first at 364.
        /// </summary>
        public static readonly HudRow IconBlades = new HudRow { id = "icon_blades", kind = "icon", atlas = "atlas_buffs", part = "buff_melee", anchor = "br", x = 364, y = 50, w = 64, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "mantis_blades", verified = false };
        public static readonly HudRow IconSandy = new HudRow { id = "icon_sandy", kind = "icon", atlas = "atlas_buffs", part = "sandevistan_buff_icon", anchor = "br", x = 288, y = 50, w = 64, h = 64, r = 0.37f, g = 0.96f, b = 1f, shows = "sandevistan", verified = false };
        public static readonly HudRow IconOptics = new HudRow { id = "icon_optics", kind = "icon", atlas = "atlas_buffs", part = "drawn:eye", anchor = "br", x = 516, y = 50, w = 64, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "kiroshi_optics", verified = false };
        public static readonly HudRow IconEyeLight = new HudRow { id = "icon_eye_light", kind = "icon", atlas = "atlas_buffs", part = "drawn:flashlight", anchor = "br", x = 440, y = 50, w = 64, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "eye_light", verified = false };
        /// <summary>
        /// BossName and BossBar are the only tc rows. Both have x 0 and w 600, and BossBar's y 98
        /// equals the name's y 60 plus its h 34 plus 4.
        /// </summary>
        public static readonly HudRow BossName = new HudRow { id = "boss_name", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tc", x = 0, y = 60, w = 600, h = 34, r = 1f, g = 0.38f, b = 0.35f, shows = "boss_name", verified = false };
        public static readonly HudRow BossBar = new HudRow { id = "boss_bar", kind = "bar", atlas = "atlas_hpbar", part = "hpbar_0100", anchor = "tc", x = 0, y = 98, w = 600, h = 20, r = 1f, g = 0.38f, b = 0.35f, shows = "boss_health", verified = false };
        public static readonly HudRow IconDash = new HudRow { id = "icon_dash", kind = "icon", atlas = "atlas_buffs", part = "dash", anchor = "br", x = 212, y = 50, w = 64, h = 64, r = 0.37f, g = 0.96f, b = 1f, shows = "dash", verified = false };
        public static readonly HudRow IconStim = new HudRow { id = "icon_stim", kind = "icon", atlas = "atlas_buffs", part = "slot_consumable_hp", anchor = "br", x = 136, y = 50, w = 64, h = 64, r = 0.35f, g = 0.95f, b = 0.55f, shows = "stim", verified = false };
        public static readonly HudRow IconLauncher = new HudRow { id = "icon_launcher", kind = "icon", atlas = "atlas_buffs", part = "grenadation", anchor = "br", x = 60, y = 50, w = 64, h = 64, r = 1f, g = 0.6f, b = 0.25f, shows = "launcher", verified = false };
        /// <summary>
        /// The bl rows come in bar and text pairs that share one shows key and one r, g, b triple:
        /// sanity, cyber_load and holsters. In each pair the text's y is the bar's y plus 18 (36 to
        /// 54, 84 to 102, 132 to 150). Every bar has x 30, w 300 and h 14, and every text has w 420
        /// and h 22.
        /// </summary>
        public static readonly HudRow CyberText = new HudRow { id = "cyber_text", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "bl", x = 30, y = 102, w = 420, h = 22, r = 0.98f, g = 0.93f, b = 0.36f, shows = "cyber_load", verified = false };
        public static readonly HudRow CyberBar = new HudRow { id = "cyber_bar", kind = "bar", atlas = "atlas_hpbar", part = "hpbar_0100", anchor = "bl", x = 30, y = 84, w = 300, h = 14, r = 0.98f, g = 0.93f, b = 0.36f, shows = "cyber_load", verified = false };
        public static readonly HudRow SanityText = new HudRow { id = "sanity_text", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "bl", x = 30, y = 54, w = 420, h = 22, r = 0.75f, g = 0.55f, b = 1f, shows = "sanity", verified = false };
        public static readonly HudRow SanityBar = new HudRow { id = "sanity_bar", kind = "bar", atlas = "atlas_hpbar", part = "hpbar_0100", anchor = "bl", x = 30, y = 36, w = 300, h = 14, r = 0.75f, g = 0.55f, b = 1f, shows = "sanity", verified = false };
        public static readonly HudRow HolsterText = new HudRow { id = "holster_text", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "bl", x = 30, y = 150, w = 420, h = 22, r = 0.37f, g = 0.96f, b = 1f, shows = "holsters", verified = false };
        public static readonly HudRow HolsterBar = new HudRow { id = "holster_bar", kind = "bar", atlas = "atlas_hpbar", part = "hpbar_0100", anchor = "bl", x = 30, y = 132, w = 300, h = 14, r = 0.37f, g = 0.96f, b = 1f, shows = "holsters", verified = false };
        /// <summary>
        /// IconHolsters is the only row on atlas_makers, and it has w 110 and h 26 rather than
        /// equal sides. Its x of 340 is HolsterBar's x 30 plus w 300 plus 10.
        /// </summary>
        public static readonly HudRow IconHolsters = new HudRow { id = "icon_holsters", kind = "icon", atlas = "atlas_makers", part = "militech", anchor = "bl", x = 340, y = 126, w = 110, h = 26, r = 0.37f, g = 0.96f, b = 1f, shows = "holster_system", verified = false };
        /// <summary>
        /// IconScrap reuses the drawn:eye part and the x 516 of IconOptics. It differs in y (132
        /// against 50), in its r, g, b triple and in its shows key.
        /// </summary>
        public static readonly HudRow IconScrap = new HudRow { id = "icon_scrap", kind = "icon", atlas = "atlas_buffs", part = "drawn:eye", anchor = "br", x = 516, y = 132, w = 64, h = 64, r = 0.66f, g = 0.3f, b = 1f, shows = "scrap_scanner", verified = false };
        /// <summary>
        /// IconAmino and IconCanto are the only rows on atlas_quickhacks.
        /// </summary>
        public static readonly HudRow IconAmino = new HudRow { id = "icon_amino", kind = "icon", atlas = "atlas_quickhacks", part = "MemoryWipe", anchor = "br", x = 440, y = 132, w = 64, h = 64, r = 1f, g = 0.5f, b = 0.05f, shows = "amino", verified = false };
        /// <summary>
        /// WeaponName and GunAmmo are the only text rows assigned to atlas_ammo; every other text
        /// row names atlas_hpbar.
        /// </summary>
        public static readonly HudRow WeaponName = new HudRow { id = "weapon_name", kind = "text", atlas = "atlas_ammo", part = "-", anchor = "br", x = 60, y = 310, w = 420, h = 34, r = 1f, g = 0.38f, b = 0.35f, shows = "weapon_name", verified = false };
        /// <summary>
        /// The frame rows on atlas_ammo share anchor br, x 60 and the triple 1, 0.38, 0.35, and
        /// fall into two shapes. WeaponIcon, BatIcon, ErrataIcon, KnifeIcon and CleaverIcon use y
        /// 250, w 372 and h 48. GunIcon, SmgIcon, UnityIcon, SorIcon, CrusherIcon, NueIcon,
        /// LexingtonIcon, TesteraIcon, CopperheadIcon, PulsarIcon, BuryaIcon and KolacIcon use y
        /// 240, w 300 and h 64. Rows within each shape therefore have identical numbers, and each
        /// of their shows keys ends in _icon.
        /// </summary>
        public static readonly HudRow WeaponIcon = new HudRow { id = "weapon_icon", kind = "frame", atlas = "atlas_ammo", part = "cw_mantisblades", anchor = "br", x = 60, y = 250, w = 372, h = 48, r = 1f, g = 0.38f, b = 0.35f, shows = "weapon_icon", verified = false };
        public static readonly HudRow GunIcon = new HudRow { id = "gun_icon", kind = "frame", atlas = "atlas_ammo", part = "8_Malorian_Silverhand", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "gun_icon", verified = false };
        public static readonly HudRow SmgIcon = new HudRow { id = "smg_icon", kind = "frame", atlas = "atlas_ammo", part = "31_Militech_M221_Saratoga", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "smg_icon", verified = false };
        /// <summary>
        /// GunAmmo shares x 60 and w 300 with the y 240 frames. Its y 180 plus h 56 is 236, which
        /// is 4 short of 240.
        /// </summary>
        public static readonly HudRow GunAmmo = new HudRow { id = "gun_ammo", kind = "text", atlas = "atlas_ammo", part = "-", anchor = "br", x = 60, y = 180, w = 300, h = 56, r = 0.37f, g = 0.96f, b = 1f, shows = "gun_ammo", verified = false };
        /// <summary>
        /// The br icons at y 132 use two x values. IconGun, IconSmg, IconUnity, IconSor,
        /// IconCrusher, IconNue, IconLexington, IconTestera, IconCopperhead, IconPulsar, IconBurya
        /// and IconKolac all have x 172, while IconBat, IconErrata, IconKnife and IconCleaver all
        /// have x 284. h is 64 throughout, and w runs from 64 to 84. IconGun alone among the x 172
        /// rows takes its part from atlas_buffs.
        /// </summary>
        public static readonly HudRow IconGun = new HudRow { id = "icon_gun", kind = "icon", atlas = "atlas_buffs", part = "buff_ranged", anchor = "br", x = 172, y = 132, w = 64, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "malorian", verified = false };
        public static readonly HudRow IconSmg = new HudRow { id = "icon_smg", kind = "icon", atlas = "atlas_ammo", part = "Militech_M221_Saratoga", anchor = "br", x = 172, y = 132, w = 72, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "saratoga", verified = false };
        public static readonly HudRow IconUnity = new HudRow { id = "icon_unity", kind = "icon", atlas = "atlas_ammo", part = "constitutional_unity", anchor = "br", x = 172, y = 132, w = 72, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "unity", verified = false };
        /// <summary>
        /// IconBat and BatIcon name the same part. So do the Errata, Crusher, Nue, Lexington,
        /// Testera, Copperhead, Pulsar, Knife, Burya, Cleaver and Kolac icon and frame pairs. The
        /// Gun, Smg, Unity and Sor pairs use different parts for the icon and the frame.
        /// </summary>
        public static readonly HudRow IconBat = new HudRow { id = "icon_bat", kind = "icon", atlas = "atlas_ammo", part = "13_melee_baseball", anchor = "br", x = 284, y = 132, w = 72, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "baseball_bat", verified = false };
        public static readonly HudRow UnityIcon = new HudRow { id = "unity_icon", kind = "frame", atlas = "atlas_ammo", part = "9_Constitutional_Arms_Unity", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "unity_icon", verified = false };
        public static readonly HudRow BatIcon = new HudRow { id = "bat_icon", kind = "frame", atlas = "atlas_ammo", part = "13_melee_baseball", anchor = "br", x = 60, y = 250, w = 372, h = 48, r = 1f, g = 0.38f, b = 0.35f, shows = "bat_icon", verified = false };
        public static readonly HudRow IconErrata = new HudRow { id = "icon_errata", kind = "icon", atlas = "atlas_ammo", part = "7_melee_katana_level_4", anchor = "br", x = 284, y = 132, w = 84, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "errata", verified = false };
        public static readonly HudRow ErrataIcon = new HudRow { id = "errata_icon", kind = "frame", atlas = "atlas_ammo", part = "7_melee_katana_level_4", anchor = "br", x = 60, y = 250, w = 372, h = 48, r = 1f, g = 0.38f, b = 0.35f, shows = "errata_icon", verified = false };
        public static readonly HudRow IconSor = new HudRow { id = "icon_sor", kind = "icon", atlas = "atlas_ammo", part = "midnight_arms_sor_22", anchor = "br", x = 172, y = 132, w = 84, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "sor22", verified = false };
        public static readonly HudRow SorIcon = new HudRow { id = "sor_icon", kind = "frame", atlas = "atlas_ammo", part = "21_Midnight_Arms_SOR_22", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "sor_icon", verified = false };
        public static readonly HudRow IconCrusher = new HudRow { id = "icon_crusher", kind = "icon", atlas = "atlas_ammo", part = "14_Militech_Crusher", anchor = "br", x = 172, y = 132, w = 76, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "crusher", verified = false };
        public static readonly HudRow CrusherIcon = new HudRow { id = "crusher_icon", kind = "frame", atlas = "atlas_ammo", part = "14_Militech_Crusher", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "crusher_icon", verified = false };
        /// <summary>
        /// IconCanto is the only row at y 214. It shares x 516 with IconOptics at y 50 and
        /// IconScrap at y 132, so the three y values step by 82 each.
        /// </summary>
        public static readonly HudRow IconCanto = new HudRow { id = "icon_canto", kind = "icon", atlas = "atlas_quickhacks", part = "BlackwallBreach", anchor = "br", x = 516, y = 214, w = 64, h = 64, r = 1f, g = 0.2f, b = 0.18f, shows = "canto", verified = false };
        public static readonly HudRow IconNue = new HudRow { id = "icon_nue", kind = "icon", atlas = "atlas_ammo", part = "6_Tsunami_Nue", anchor = "br", x = 172, y = 132, w = 72, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "nue", verified = false };
        public static readonly HudRow NueIcon = new HudRow { id = "nue_icon", kind = "frame", atlas = "atlas_ammo", part = "6_Tsunami_Nue", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "nue_icon", verified = false };
        public static readonly HudRow IconLexington = new HudRow { id = "icon_lexington", kind = "icon", atlas = "atlas_ammo", part = "1_Militech_m10AFLexington", anchor = "br", x = 172, y = 132, w = 72, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "lexington", verified = false };
        public static readonly HudRow LexingtonIcon = new HudRow { id = "lexington_icon", kind = "frame", atlas = "atlas_ammo", part = "1_Militech_m10AFLexington", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "lexington_icon", verified = false };
        public static readonly HudRow IconTestera = new HudRow { id = "icon_testera", kind = "icon", atlas = "atlas_ammo", part = "29_Rostovic_DB_2_Testera", anchor = "br", x = 172, y = 132, w = 76, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "testera", verified = false };
        public static readonly HudRow TesteraIcon = new HudRow { id = "testera_icon", kind = "frame", atlas = "atlas_ammo", part = "29_Rostovic_DB_2_Testera", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "testera_icon", verified = false };
        public static readonly HudRow IconCopperhead = new HudRow { id = "icon_copperhead", kind = "icon", atlas = "atlas_ammo", part = "16_Nokota_D5_Copperhead", anchor = "br", x = 172, y = 132, w = 76, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "copperhead", verified = false };
        public static readonly HudRow CopperheadIcon = new HudRow { id = "copperhead_icon", kind = "frame", atlas = "atlas_ammo", part = "16_Nokota_D5_Copperhead", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "copperhead_icon", verified = false };
        public static readonly HudRow IconPulsar = new HudRow { id = "icon_pulsar", kind = "icon", atlas = "atlas_ammo", part = "33_Darra_DS1_Pulsar", anchor = "br", x = 172, y = 132, w = 72, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "pulsar", verified = false };
        public static readonly HudRow PulsarIcon = new HudRow { id = "pulsar_icon", kind = "frame", atlas = "atlas_ammo", part = "33_Darra_DS1_Pulsar", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "pulsar_icon", verified = false };
        /// <summary>
        /// Clock is declared near the end but carries the tl anchor. Its y 12 plus h 30 is 42,
        /// which is 10 short of HpFrame's y 52.
        /// </summary>
        public static readonly HudRow Clock = new HudRow { id = "clock", kind = "text", atlas = "atlas_hpbar", part = "-", anchor = "tl", x = 60, y = 12, w = 220, h = 30, r = 1f, g = 0.38f, b = 0.35f, shows = "clock", verified = false };
        public static readonly HudRow IconKnife = new HudRow { id = "icon_knife", kind = "icon", atlas = "atlas_ammo", part = "24_melee_combat_knife", anchor = "br", x = 284, y = 132, w = 64, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "combat_knife", verified = false };
        public static readonly HudRow KnifeIcon = new HudRow { id = "knife_icon", kind = "frame", atlas = "atlas_ammo", part = "24_melee_combat_knife", anchor = "br", x = 60, y = 250, w = 372, h = 48, r = 1f, g = 0.38f, b = 0.35f, shows = "knife_icon", verified = false };
        public static readonly HudRow IconBurya = new HudRow { id = "icon_burya", kind = "icon", atlas = "atlas_ammo", part = "12_Techtronika_RT_46_Burya", anchor = "br", x = 172, y = 132, w = 72, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "burya", verified = false };
        public static readonly HudRow BuryaIcon = new HudRow { id = "burya_icon", kind = "frame", atlas = "atlas_ammo", part = "12_Techtronika_RT_46_Burya", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "burya_icon", verified = false };
        public static readonly HudRow IconCleaver = new HudRow { id = "icon_cleaver", kind = "icon", atlas = "atlas_ammo", part = "butchers_knife", anchor = "br", x = 284, y = 132, w = 64, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "butchers_cleaver", verified = false };
        public static readonly HudRow CleaverIcon = new HudRow { id = "cleaver_icon", kind = "frame", atlas = "atlas_ammo", part = "butchers_knife", anchor = "br", x = 60, y = 250, w = 372, h = 48, r = 1f, g = 0.38f, b = 0.35f, shows = "cleaver_icon", verified = false };
        public static readonly HudRow IconKolac = new HudRow { id = "icon_kolac", kind = "icon", atlas = "atlas_ammo", part = "Kolac", anchor = "br", x = 172, y = 132, w = 72, h = 64, r = 0.98f, g = 0.93f, b = 0.36f, shows = "kolac", verified = false };
        public static readonly HudRow KolacIcon = new HudRow { id = "kolac_icon", kind = "frame", atlas = "atlas_ammo", part = "Kolac", anchor = "br", x = 60, y = 240, w = 300, h = 64, r = 1f, g = 0.38f, b = 0.35f, shows = "kolac_icon", verified = false };

        /// <summary>
        /// All lists each of the 66 rows once, in declaration order. C# runs static field
        /// initializers in textual order, so a row declared below this array would still be null
        /// when the array is built. A row left out of this list is never reached by code that walks
        /// All.
        /// </summary>
        public static readonly HudRow[] All =
        {
            HpFrame, HpBar, HpText, StaminaBar, IconTendons, IconArmor, EddiesText, JobTitle, JobQuota, JobDeadline, BountyFeed, IconBlades, IconSandy, IconOptics, IconEyeLight, BossName, BossBar, IconDash, IconStim, IconLauncher, CyberText, CyberBar, SanityText, SanityBar, HolsterText, HolsterBar, IconHolsters, IconScrap, IconAmino, WeaponName, WeaponIcon, GunIcon, SmgIcon, GunAmmo, IconGun, IconSmg, IconUnity, IconBat, UnityIcon, BatIcon, IconErrata, ErrataIcon, IconSor, SorIcon, IconCrusher, CrusherIcon, IconCanto, IconNue, NueIcon, IconLexington, LexingtonIcon, IconTestera, TesteraIcon, IconCopperhead, CopperheadIcon, IconPulsar, PulsarIcon, Clock, IconKnife, KnifeIcon, IconBurya, BuryaIcon, IconCleaver, CleaverIcon, IconKolac, KolacIcon
        };
    }
}
