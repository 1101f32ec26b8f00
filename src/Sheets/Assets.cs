/*
 * Defines a fixed table of asset rows as static readonly fields of Assets and gathers them into
 * the All array, in the order they are declared, so the whole set can be walked as one array. Each
 * row pairs an id with a kind (mesh, anims, sound, voice, music, atlas, texture or font), a source
 * string, an output name, numeric variant and take values, a usedBy tag and a verified flag. Mesh,
 * anims, atlas, texture, font and voice sources are written as regular expressions over
 * backslash-separated paths, while sound and music sources are plain names. Static initializers
 * run top to bottom, so all rows exist before All is built from them.
 */
namespace ChromeCompany.Sheets
{
    /// <summary>
    /// As a static class, Assets is never instantiated. Its fields are set once by the type's
    /// static initializer, in source order, before first use. readonly stops a field from being
    /// pointed at a different row. It does not by itself stop the members of the row it holds from
    /// being changed.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// The first row shows the layout the rest repeat: id is the field name in snake case, and
        /// source is regex text. In a regular C# literal, each \\\\ becomes two backslash
        /// characters, which a regex reads as one literal backslash, and \\. becomes \. for a
        /// literal dot. With no leading ^, any folder prefix is accepted. The trailing $ pins the
        /// match to the end of the file name, so a path ending mantisblade_right.mesh matches while
        /// one ending mantisblade_right_blade.mesh does not.
        /// </summary>
        public static readonly AssetsRow MeshMantisArmR = new AssetsRow {
            id = "mesh_mantis_arm_r",
            kind = "mesh",
            source = "entities\\\\meshes\\\\a0_003_ma__mantisblade_right\\.mesh$",
            @out = "mantis_arm_r",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow MeshMantisMechR = new AssetsRow {
            id = "mesh_mantis_mech_r",
            kind = "mesh",
            source = "entities\\\\meshes\\\\a0_003_ma__mantisblade_right_mechanisms\\.mesh$",
            @out = "mantis_mech_r",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// All three right-side stems share one prefix, and the blade file is told apart only by
        /// _blade directly before the escaped dot. If the dot were left bare, it would accept any
        /// single character, so a name like right_bladeXmesh would also match.
        /// </summary>
        public static readonly AssetsRow MeshMantisBladeR = new AssetsRow {
            id = "mesh_mantis_blade_r",
            kind = "mesh",
            source = "entities\\\\meshes\\\\a0_003_ma__mantisblade_right_blade\\.mesh$",
            @out = "mantis_blade_r",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Left-side twin of the right arm row. The two patterns differ only in left versus right,
        /// so a path ending mantisblade_left.mesh matches here and never matches the right-hand
        /// row.
        /// </summary>
        public static readonly AssetsRow MeshMantisArmL = new AssetsRow {
            id = "mesh_mantis_arm_l",
            kind = "mesh",
            source = "entities\\\\meshes\\\\a0_003_ma__mantisblade_left\\.mesh$",
            @out = "mantis_arm_l",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// As on the right side, the $ anchor keeps the left arm pattern off this file: after left,
        /// that pattern needs \.mesh immediately, but the file continues with _mechanisms.
        /// </summary>
        public static readonly AssetsRow MeshMantisMechL = new AssetsRow {
            id = "mesh_mantis_mech_l",
            kind = "mesh",
            source = "entities\\\\meshes\\\\a0_003_ma__mantisblade_left_mechanisms\\.mesh$",
            @out = "mantis_mech_l",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Closes the six mantis mesh rows, three per side. All six carry usedBy rigparts, as do
        /// the anims rows that follow, while the sound rows further down carry their own dotted
        /// tags.
        /// </summary>
        public static readonly AssetsRow MeshMantisBladeL = new AssetsRow {
            id = "mesh_mantis_blade_l",
            kind = "mesh",
            source = "entities\\\\meshes\\\\a0_003_ma__mantisblade_left_blade\\.mesh$",
            @out = "mantis_blade_l",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow AnimsBody = new AssetsRow {
            id = "anims_body",
            kind = "anims",
            source = "animations\\\\cyberware\\\\mantisblade\\\\pma_mantisblade\\.anims$",
            @out = "anims_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Differs from the body anims pattern only in the cw_ versus pma_ prefix of the file name.
        /// Both files sit in the same folder, and each pattern needs its own prefix right after the
        /// last backslash, so neither matches the other file.
        /// </summary>
        public static readonly AssetsRow AnimsCyberware = new AssetsRow {
            id = "anims_cyberware",
            kind = "anims",
            source = "animations\\\\cyberware\\\\mantisblade\\\\cw_mantisblade\\.anims$",
            @out = "anims_cyberware",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow AnimsLauncherBody = new AssetsRow {
            id = "anims_launcher_body",
            kind = "anims",
            source = "animations\\\\cyberware\\\\launcher\\\\pma_launcher\\.anims$",
            @out = "anims_launcher_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// The _ma near the end of the file name is literal pattern text, so a file named
        /// cw_launcher.anims without it would not match this row.
        /// </summary>
        public static readonly AssetsRow AnimsLauncherCw = new AssetsRow {
            id = "anims_launcher_cw",
            kind = "anims",
            source = "animations\\\\cyberware\\\\launcher\\\\cw_launcher_ma\\.anims$",
            @out = "anims_launcher_cw",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow MeshLauncherShells = new AssetsRow {
            id = "mesh_launcher_shells",
            kind = "mesh",
            source = "a0_006__launcher\\\\entities\\\\meshes\\\\a0_006_ma__launcher_shells\\.mesh$",
            @out = "launcher_shells",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow MeshLauncherMech = new AssetsRow {
            id = "mesh_launcher_mech",
            kind = "mesh",
            source = "a0_006__launcher\\\\entities\\\\meshes\\\\a0_006_ma__launcher_mechanisms\\.mesh$",
            @out = "launcher_mech",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// One of six launcher mesh rows that share a folder prefix and differ only in the last
        /// word of the stem before \.mesh$.
        /// </summary>
        public static readonly AssetsRow MeshLauncherMuscles = new AssetsRow {
            id = "mesh_launcher_muscles",
            kind = "mesh",
            source = "a0_006__launcher\\\\entities\\\\meshes\\\\a0_006_ma__launcher_muscles\\.mesh$",
            @out = "launcher_muscles",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Because \.mesh$ follows the stem directly, a file ending launcher_upperarm_x.mesh would
        /// not match. Only the exact upperarm stem does.
        /// </summary>
        public static readonly AssetsRow MeshLauncherUpperarm = new AssetsRow {
            id = "mesh_launcher_upperarm",
            kind = "mesh",
            source = "a0_006__launcher\\\\entities\\\\meshes\\\\a0_006_ma__launcher_upperarm\\.mesh$",
            @out = "launcher_upperarm",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow MeshLauncherAmmo = new AssetsRow {
            id = "mesh_launcher_ammo",
            kind = "mesh",
            source = "a0_006__launcher\\\\entities\\\\meshes\\\\a0_006_ma__launcher_ammo_fire\\.mesh$",
            @out = "launcher_ammo",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow MeshLauncherFragment = new AssetsRow {
            id = "mesh_launcher_fragment",
            kind = "mesh",
            source = "a0_006__launcher\\\\entities\\\\meshes\\\\a0_006_ma__launcher_fragment_fire\\.mesh$",
            @out = "launcher_fragment",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// First sound row. Its source is a plain name with no backslashes, escaped dots or
        /// anchors, unlike the path patterns above. usedBy here is a dotted group.name pair, not
        /// the rigparts tag the mesh and anims rows carry.
        /// </summary>
        public static readonly AssetsRow SndPlsEquip = new AssetsRow {
            id = "snd_pls_equip",
            kind = "sound",
            source = "w_cyb_launcher_equip_fast",
            @out = "snd_pls_equip",
            variant = 0,
            take = -1,
            usedBy = "launchers.projectile_launcher",
            verified = false,
        };
        /// <summary>
        /// Fire sound of the same four-row set. All four share one usedBy tag, which is what ties
        /// them together; their ids only share the snd_pls_ prefix.
        /// </summary>
        public static readonly AssetsRow SndPlsFire = new AssetsRow {
            id = "snd_pls_fire",
            kind = "sound",
            source = "w_cyb_launcher_fire",
            @out = "snd_pls_fire",
            variant = 0,
            take = -1,
            usedBy = "launchers.projectile_launcher",
            verified = false,
        };
        /// <summary>
        /// The unequip name ends in _fast like the equip name, while the fire name has no such
        /// ending. Each source is an exact name, so the endings cannot be dropped.
        /// </summary>
        public static readonly AssetsRow SndPlsUnequip = new AssetsRow {
            id = "snd_pls_unequip",
            kind = "sound",
            source = "w_cyb_launcher_unequip_fast",
            @out = "snd_pls_unequip",
            variant = 0,
            take = -1,
            usedBy = "launchers.projectile_launcher",
            verified = false,
        };
        /// <summary>
        /// Explosion sound grouped under the launcher tag although its name starts with a different
        /// family prefix. The grouping comes from usedBy, not from the source text.
        /// </summary>
        public static readonly AssetsRow SndPlsExplode = new AssetsRow {
            id = "snd_pls_explode",
            kind = "sound",
            source = "w_expl_frag_grenade_explosion",
            @out = "snd_pls_explode",
            variant = 0,
            take = -1,
            usedBy = "launchers.projectile_launcher",
            verified = false,
        };
        public static readonly AssetsRow MeshArmL = new AssetsRow {
            id = "mesh_arm_l",
            kind = "mesh",
            source = "player_man_average\\\\arms_hq\\\\a0_000_pma_base_hq__l\\.mesh$",
            @out = "arm_l",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Right-arm twin of the row above. The double underscore before r is literal, so a file
        /// ending in a single underscore followed by r.mesh would not match.
        /// </summary>
        public static readonly AssetsRow MeshArmR = new AssetsRow {
            id = "mesh_arm_r",
            kind = "mesh",
            source = "player_man_average\\\\arms_hq\\\\a0_000_pma_base_hq__r\\.mesh$",
            @out = "arm_r",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// First handgun mesh. The base stem ends base1_01, and the $ after \.mesh keeps this
        /// pattern off any longer base1_01_something file.
        /// </summary>
        public static readonly AssetsRow MeshGun = new AssetsRow {
            id = "mesh_gun",
            kind = "mesh",
            source = "malorian_silverhand\\\\entities\\\\meshes\\\\w_handgun__malorian_silverhand__base1_01\\.mesh$",
            @out = "gun",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine mesh; compare mag_std_01 here with mag_stdr_01 in the next row. This
        /// pattern needs an underscore right after std, so it cannot match the stdr file, and the
        /// next pattern needs an r there. As a result, each magazine file matches exactly one of
        /// the two rows.
        /// </summary>
        public static readonly AssetsRow MeshGunMag = new AssetsRow {
            id = "mesh_gun_mag",
            kind = "mesh",
            source = "malorian_silverhand\\\\entities\\\\meshes\\\\w_handgun__malorian_silverhand__mag_std_01\\.mesh$",
            @out = "gun_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow MeshGunMagNew = new AssetsRow {
            id = "mesh_gun_mag_new",
            kind = "mesh",
            source = "malorian_silverhand\\\\entities\\\\meshes\\\\w_handgun__malorian_silverhand__mag_stdr_01\\.mesh$",
            @out = "gun_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims for this handgun use a pma_w_ file prefix, while the weapon and magazine
        /// anims rows below use w_. That keeps all three files distinct inside one folder.
        /// </summary>
        public static readonly AssetsRow AnimsGunBody = new AssetsRow {
            id = "anims_gun_body",
            kind = "anims",
            source = "handgun\\\\malorian_silverhand\\\\pma_w_handgun__malorian_silverhand\\.anims$",
            @out = "anims_gun_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims file whose stem ends base1, echoing the base1_01 mesh name. The pattern
        /// requires \.anims immediately after base1.
        /// </summary>
        public static readonly AssetsRow AnimsGunWeapon = new AssetsRow {
            id = "anims_gun_weapon",
            kind = "anims",
            source = "handgun\\\\malorian_silverhand\\\\w_handgun__malorian_silverhand__base1\\.anims$",
            @out = "anims_gun_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// The magazine anims stem ends mag_std with no _01, unlike the magazine mesh. The pattern
        /// follows the anims file name, not the mesh one.
        /// </summary>
        public static readonly AssetsRow AnimsGunMag = new AssetsRow {
            id = "anims_gun_mag",
            kind = "anims",
            source = "handgun\\\\malorian_silverhand\\\\w_handgun__malorian_silverhand__mag_std\\.anims$",
            @out = "anims_gun_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// SMG base mesh. The sight and stock rows below share this stem and add a suffix, and the
        /// $ anchor keeps this base row from matching those longer names.
        /// </summary>
        public static readonly AssetsRow MeshSmg = new AssetsRow {
            id = "mesh_smg",
            kind = "mesh",
            source = "militech_saratoga\\\\entities\\\\meshes\\\\w_smg__militech_saratoga__base1_01\\.mesh$",
            @out = "smg",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Worked trace: a path ending base1_01_ironsight_01.mesh fails the base row, which needs
        /// .mesh right after base1_01, and passes this one.
        /// </summary>
        public static readonly AssetsRow MeshSmgSight = new AssetsRow {
            id = "mesh_smg_sight",
            kind = "mesh",
            source = "militech_saratoga\\\\entities\\\\meshes\\\\w_smg__militech_saratoga__base1_01_ironsight_01\\.mesh$",
            @out = "smg_sight",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Stock piece, matched the same way as the sight, through its _stock_01 suffix after
        /// base1_01.
        /// </summary>
        public static readonly AssetsRow MeshSmgStock = new AssetsRow {
            id = "mesh_smg_stock",
            kind = "mesh",
            source = "militech_saratoga\\\\entities\\\\meshes\\\\w_smg__militech_saratoga__base1_01_stock_01\\.mesh$",
            @out = "smg_stock",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine. It is split from the next row by std versus stdr, exactly as with the
        /// handgun magazines.
        /// </summary>
        public static readonly AssetsRow MeshSmgMag = new AssetsRow {
            id = "mesh_smg_mag",
            kind = "mesh",
            source = "militech_saratoga\\\\entities\\\\meshes\\\\w_smg__militech_saratoga__mag_std_01\\.mesh$",
            @out = "smg_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        public static readonly AssetsRow MeshSmgMagNew = new AssetsRow {
            id = "mesh_smg_mag_new",
            kind = "mesh",
            source = "militech_saratoga\\\\entities\\\\meshes\\\\w_smg__militech_saratoga__mag_stdr_01\\.mesh$",
            @out = "smg_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// SMG anims patterns carry a longer folder chain that starts at weapon. Each extra named
        /// folder and backslash must appear in that order, which makes the match stricter than a
        /// pattern starting at the last folder.
        /// </summary>
        public static readonly AssetsRow AnimsSmgBody = new AssetsRow {
            id = "anims_smg_body",
            kind = "anims",
            source = "weapon\\\\firearms\\\\smg\\\\militech_saratoga\\\\pma_w_smg__militech_saratoga\\.anims$",
            @out = "anims_smg_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims for the SMG. It shares a folder with the body anims and differs from it by
        /// the w_ prefix and the base1 stem.
        /// </summary>
        public static readonly AssetsRow AnimsSmgWeapon = new AssetsRow {
            id = "anims_smg_weapon",
            kind = "anims",
            source = "weapon\\\\firearms\\\\smg\\\\militech_saratoga\\\\w_smg__militech_saratoga__base1\\.anims$",
            @out = "anims_smg_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims with the mag_std stem; the last of the three SMG anims rows.
        /// </summary>
        public static readonly AssetsRow AnimsSmgMag = new AssetsRow {
            id = "anims_smg_mag",
            kind = "anims",
            source = "weapon\\\\firearms\\\\smg\\\\militech_saratoga\\\\w_smg__militech_saratoga__mag_std\\.anims$",
            @out = "anims_smg_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// First of seven SMG sound rows (fire, equip, unequip, mag out, mag in, slide, dry)
        /// sharing one usedBy tag. Several later weapons repeat this seven-row set with the same id
        /// suffixes.
        /// </summary>
        public static readonly AssetsRow SndSmgFire = new AssetsRow {
            id = "snd_smg_fire",
            kind = "sound",
            source = "w_gun_smg_power_saratoga_fire_single",
            @out = "snd_smg_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.saratoga",
            verified = false,
        };
        /// <summary>
        /// Equip sound. Its source differs from the fire row only in the trailing word, so a
        /// one-word slip would point at a different name.
        /// </summary>
        public static readonly AssetsRow SndSmgEquip = new AssetsRow {
            id = "snd_smg_equip",
            kind = "sound",
            source = "w_gun_smg_power_saratoga_equip",
            @out = "snd_smg_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.saratoga",
            verified = false,
        };
        /// <summary>
        /// Unequip sound under the same tag; the id suffix _unequip stays fixed across weapons even
        /// where the source wording varies.
        /// </summary>
        public static readonly AssetsRow SndSmgUnequip = new AssetsRow {
            id = "snd_smg_unequip",
            kind = "sound",
            source = "w_gun_smg_power_saratoga_unequip",
            @out = "snd_smg_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.saratoga",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound. It is paired with the mag-in row below, and both are tied to the SMG
        /// tag.
        /// </summary>
        public static readonly AssetsRow SndSmgMagOut = new AssetsRow {
            id = "snd_smg_mag_out",
            kind = "sound",
            source = "w_gun_smg_power_saratoga_mag_out",
            @out = "snd_smg_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.saratoga",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound; the id pair _mag_out/_mag_in recurs for each gun set below.
        /// </summary>
        public static readonly AssetsRow SndSmgMagIn = new AssetsRow {
            id = "snd_smg_mag_in",
            kind = "sound",
            source = "w_gun_smg_power_saratoga_mag_in",
            @out = "snd_smg_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.saratoga",
            verified = false,
        };
        /// <summary>
        /// The slide row's source ends handle_release. Across the weapons, the common id suffix
        /// _slide covers sources ending handle_release, slide_release, handle_close, handle_pull or
        /// close.
        /// </summary>
        public static readonly AssetsRow SndSmgSlide = new AssetsRow {
            id = "snd_smg_slide",
            kind = "sound",
            source = "w_gun_smg_power_saratoga_handle_release",
            @out = "snd_smg_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.saratoga",
            verified = false,
        };
        /// <summary>
        /// Dry-fire row, closing the seven SMG sound rows.
        /// </summary>
        public static readonly AssetsRow SndSmgDry = new AssetsRow {
            id = "snd_smg_dry",
            kind = "sound",
            source = "w_gun_smg_power_saratoga_dry_fire",
            @out = "snd_smg_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.saratoga",
            verified = false,
        };
        /// <summary>
        /// The mantis sound ids carry no weapon word (snd_equip, snd_unequip, snd_whoosh). Other
        /// weapons use snd_ plus a short weapon prefix, so these bare ids belong to this one tag.
        /// </summary>
        public static readonly AssetsRow SndEquip = new AssetsRow {
            id = "snd_equip",
            kind = "sound",
            source = "w_cyb_mantis_equip",
            @out = "snd_equip",
            variant = 0,
            take = -1,
            usedBy = "weapons.mantis_blades",
            verified = false,
        };
        /// <summary>
        /// Unequip sound for the mantis tag; it pairs with the equip row above.
        /// </summary>
        public static readonly AssetsRow SndUnequip = new AssetsRow {
            id = "snd_unequip",
            kind = "sound",
            source = "w_cyb_mantis_unequip",
            @out = "snd_unequip",
            variant = 0,
            take = -1,
            usedBy = "weapons.mantis_blades",
            verified = false,
        };
        /// <summary>
        /// Swing sound. The source ends _medium, which is part of the exact name.
        /// </summary>
        public static readonly AssetsRow SndWhoosh = new AssetsRow {
            id = "snd_whoosh",
            kind = "sound",
            source = "w_cyb_mantis_whoosh_medium",
            @out = "snd_whoosh",
            variant = 0,
            take = -1,
            usedBy = "weapons.mantis_blades",
            verified = false,
        };
        /// <summary>
        /// Flesh-impact sound. The next row is its metal counterpart, so the two differ only in the
        /// last word of the source.
        /// </summary>
        public static readonly AssetsRow SndHitFlesh = new AssetsRow {
            id = "snd_hit_flesh",
            kind = "sound",
            source = "w_cyb_mantis_impact_flesh",
            @out = "snd_hit_flesh",
            variant = 0,
            take = -1,
            usedBy = "weapons.mantis_blades",
            verified = false,
        };
        /// <summary>
        /// Metal-impact sound; the last of five rows under the mantis tag.
        /// </summary>
        public static readonly AssetsRow SndHitMetal = new AssetsRow {
            id = "snd_hit_metal",
            kind = "sound",
            source = "w_cyb_mantis_impact_metal",
            @out = "snd_hit_metal",
            variant = 0,
            take = -1,
            usedBy = "weapons.mantis_blades",
            verified = false,
        };
        /// <summary>
        /// On/off pair for an ability tag, completed by the off row below. Two rows much further
        /// down, with unrelated source names, reuse this same usedBy tag.
        /// </summary>
        public static readonly AssetsRow SndSandyOn = new AssetsRow {
            id = "snd_sandy_on",
            kind = "sound",
            source = "time_dilation_sandevistan_enter",
            @out = "snd_sandy_on",
            variant = 0,
            take = -1,
            usedBy = "abilities.sandevistan",
            verified = false,
        };
        /// <summary>
        /// Exit sound that pairs with the enter sound above. _enter and _exit are the only
        /// difference between the two sources.
        /// </summary>
        public static readonly AssetsRow SndSandyOff = new AssetsRow {
            id = "snd_sandy_off",
            kind = "sound",
            source = "time_dilation_sandevistan_exit",
            @out = "snd_sandy_off",
            variant = 0,
            take = -1,
            usedBy = "abilities.sandevistan",
            verified = false,
        };
        /// <summary>
        /// No other row in the table uses this usedBy tag, so it holds a single sound.
        /// </summary>
        public static readonly AssetsRow SndDash = new AssetsRow {
            id = "snd_dash",
            kind = "sound",
            source = "lcm_dash",
            @out = "snd_dash",
            variant = 0,
            take = -1,
            usedBy = "moves.dash",
            verified = false,
        };
        public static readonly AssetsRow MeshSyringe = new AssetsRow {
            id = "mesh_syringe",
            kind = "mesh",
            source = "int_medical_002__syringe\\\\int_medical_002__syringe_(handle|container)\\.mesh$",
            @out = "syringe",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Consumable anims. The usedBy is rigparts, the same tag as the mesh rows, not the heal
        /// tag used by the sounds below.
        /// </summary>
        public static readonly AssetsRow AnimsConsumables = new AssetsRow {
            id = "anims_consumables",
            kind = "anims",
            source = "animations\\\\items\\\\player\\\\consumable\\\\pma_consumables\\.anims$",
            @out = "anims_consumables",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of five sound rows under one heal tag: two effect sounds, an injector sound, and
        /// empty and ready cues.
        /// </summary>
        public static readonly AssetsRow SndHealFxOn = new AssetsRow {
            id = "snd_heal_fx_on",
            kind = "sound",
            source = "vfx_fullscreen_cyberware_heal_activate",
            @out = "snd_heal_fx_on",
            variant = 0,
            take = -1,
            usedBy = "heals.stim",
            verified = false,
        };
        /// <summary>
        /// Deactivate counterpart of the activate row above; the two sources differ only in their
        /// last word.
        /// </summary>
        public static readonly AssetsRow SndHealFxOff = new AssetsRow {
            id = "snd_heal_fx_off",
            kind = "sound",
            source = "vfx_fullscreen_cyberware_heal_deactivate",
            @out = "snd_heal_fx_off",
            variant = 0,
            take = -1,
            usedBy = "heals.stim",
            verified = false,
        };
        /// <summary>
        /// Injector sound whose source is a short two-word name. Sound sources vary freely in
        /// length and shape because they are matched as whole names, not paths.
        /// </summary>
        public static readonly AssetsRow SndStim = new AssetsRow {
            id = "snd_stim",
            kind = "sound",
            source = "it_injector",
            @out = "snd_stim",
            variant = 0,
            take = -1,
            usedBy = "heals.stim",
            verified = false,
        };
        /// <summary>
        /// Empty cue. With the ready cue below, it shares an injector name stem and differs in the
        /// last word.
        /// </summary>
        public static readonly AssetsRow SndStimEmpty = new AssetsRow {
            id = "snd_stim_empty",
            kind = "sound",
            source = "ui_inhaler_injector_empty",
            @out = "snd_stim_empty",
            variant = 0,
            take = -1,
            usedBy = "heals.stim",
            verified = false,
        };
        /// <summary>
        /// Ready cue, the last row under the heal tag.
        /// </summary>
        public static readonly AssetsRow SndStimReady = new AssetsRow {
            id = "snd_stim_ready",
            kind = "sound",
            source = "ui_inhaler_injector_recharged",
            @out = "snd_stim_ready",
            variant = 0,
            take = -1,
            usedBy = "heals.stim",
            verified = false,
        };
        /// <summary>
        /// Sound under an optics tag; the next row uses a different optics tag. Each tag names a
        /// different pairing even though both ids start with snd_optics_.
        /// </summary>
        public static readonly AssetsRow SndOpticsScan = new AssetsRow {
            id = "snd_optics_scan",
            kind = "sound",
            source = "ui_focus_mode_scanning_loop_start",
            @out = "snd_optics_scan",
            variant = 0,
            take = -1,
            usedBy = "optics.kiroshi_optics",
            verified = false,
        };
        /// <summary>
        /// The only row under its usedBy tag, even though its id prefix matches the row above.
        /// </summary>
        public static readonly AssetsRow SndOpticsLight = new AssetsRow {
            id = "snd_optics_light",
            kind = "sound",
            source = "dev_flashlight_on_off",
            @out = "snd_optics_light",
            variant = 0,
            take = -1,
            usedBy = "optics.eye_light",
            verified = false,
        };
        /// <summary>
        /// Start of the seven handgun sound rows, which follow the same fire/equip/unequip/mag
        /// out/mag in/slide/dry layout as the SMG set.
        /// </summary>
        public static readonly AssetsRow SndGunFire = new AssetsRow {
            id = "snd_gun_fire",
            kind = "sound",
            source = "w_gun_pistol_power_silverhand_fire",
            @out = "snd_gun_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        /// <summary>
        /// Equip sound for the handgun tag; the source uses the same power-family wording as the
        /// fire row.
        /// </summary>
        public static readonly AssetsRow SndGunEquip = new AssetsRow {
            id = "snd_gun_equip",
            kind = "sound",
            source = "w_gun_pistol_power_silverhand_equip",
            @out = "snd_gun_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        /// <summary>
        /// Unequip sound for the handgun.
        /// </summary>
        public static readonly AssetsRow SndGunUnequip = new AssetsRow {
            id = "snd_gun_unequip",
            kind = "sound",
            source = "w_gun_pistol_power_silverhand_unequip",
            @out = "snd_gun_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound; it pairs with the next row.
        /// </summary>
        public static readonly AssetsRow SndGunMagOut = new AssetsRow {
            id = "snd_gun_mag_out",
            kind = "sound",
            source = "w_gun_pistol_power_silverhand_mag_out",
            @out = "snd_gun_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound for the handgun.
        /// </summary>
        public static readonly AssetsRow SndGunMagIn = new AssetsRow {
            id = "snd_gun_mag_in",
            kind = "sound",
            source = "w_gun_pistol_power_silverhand_mag_in",
            @out = "snd_gun_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends handle_release, like the SMG slide source.
        /// </summary>
        public static readonly AssetsRow SndGunSlide = new AssetsRow {
            id = "snd_gun_slide",
            kind = "sound",
            source = "w_gun_pistol_power_silverhand_handle_release",
            @out = "snd_gun_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        /// <summary>
        /// Dry-fire row for the handgun tag. The source name is taken as written, since sound
        /// sources are whole names.
        /// </summary>
        public static readonly AssetsRow SndGunDry = new AssetsRow {
            id = "snd_gun_dry",
            kind = "sound",
            source = "w_gun_pistol_power_unity_dry_fire",
            @out = "snd_gun_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        public static readonly AssetsRow MeshSmasher = new AssetsRow {
            id = "mesh_smasher",
            kind = "mesh",
            source = "boss\\\\adam_smasher\\\\(t0_001_mm_body__adam_smasher|h0_001_mm_c__adam_smasher\\\\h0_001_mm_c__adam_smasher|t0_020_mm_legs__adam_smasher|t0_004_mm_arms__adam_smasher|t0_005_mm_weapons__adam_smasher|t0_007_mm_launcher__adam_smasher|t0_003_mm_armor__adam_smasher|t0_002_mm_armor__adam_smasher_(back_[lr]|chest_[lr]|collar|pipe_[lr]|shoulder_[lr]|somach_low|stomach_mid_[lr]|stomach_up_[lr])|h0_001_mm_c__adam_smasher_cables)\\.mesh$",
            @out = "smasher",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Locomotion anims from a shotgun subfolder. This row and the next share that folder and
        /// differ only in locomotion versus action.
        /// </summary>
        public static readonly AssetsRow AnimsSmLoco = new AssetsRow {
            id = "anims_sm_loco",
            kind = "anims",
            source = "adam_smasher\\\\shotgun\\\\mm_adam_smasher_shotgun_locomotion_combat\\.anims$",
            @out = "anims_sm_loco",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Action anims. The folder chain ends in shotgun\ just as in the row above, so the file
        /// stem is the only distinction.
        /// </summary>
        public static readonly AssetsRow AnimsSmAction = new AssetsRow {
            id = "anims_sm_action",
            kind = "anims",
            source = "adam_smasher\\\\shotgun\\\\mm_adam_smasher_shotgun_action_combat\\.anims$",
            @out = "anims_sm_action",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Reaction anims come from an unarmed subfolder rather than shotgun. The pattern names
        /// that folder, so the same file name under shotgun would not match.
        /// </summary>
        public static readonly AssetsRow AnimsSmReact = new AssetsRow {
            id = "anims_sm_react",
            kind = "anims",
            source = "adam_smasher\\\\unarmed\\\\mm_adam_smasher_unarmed_reaction_base\\.anims$",
            @out = "anims_sm_react",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Defeated anims from a third subfolder named broken. These four rows each name their
        /// folder explicitly.
        /// </summary>
        public static readonly AssetsRow AnimsSmDead = new AssetsRow {
            id = "anims_sm_dead",
            kind = "anims",
            source = "adam_smasher\\\\broken\\\\mm_adam_smasher_broken_reaction_defeated\\.anims$",
            @out = "anims_sm_dead",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// [0-9a-f]+ takes one or more characters from 0–9 and lowercase a–f. This one row can
        /// therefore match any number of .wem files sharing the prefix, as long as the tail is
        /// written in those characters. As written, uppercase A–F would not match.
        /// </summary>
        public static readonly AssetsRow VoiceSmasher = new AssetsRow {
            id = "voice_smasher",
            kind = "voice",
            source = "en-us\\\\vo\\\\smasher_vs_vset_smasher_f_[0-9a-f]+\\.wem$",
            @out = "voice_smasher",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Music sources are plain strings, not paths. This one holds two names joined by a colon,
        /// and no regex syntax appears in it.
        /// </summary>
        public static readonly AssetsRow MusMenu = new AssetsRow {
            id = "mus_menu",
            kind = "music",
            source = "mus_mainmenu_play:main_menu",
            @out = "mus_menu",
            variant = 0,
            take = -1,
            usedBy = "music.main_menu",
            verified = false,
        };
        /// <summary>
        /// Music source in the form name@digits. The @ and digits are literal text here. The fourth
        /// music row uses the same name before @ with a different number, so the number is what
        /// separates them.
        /// </summary>
        public static readonly AssetsRow MusRebelPath = new AssetsRow {
            id = "mus_rebel_path",
            kind = "music",
            source = "mus_q001_scav_START_silent@631507284",
            @out = "mus_rebel_path",
            variant = 0,
            take = -1,
            usedBy = "music.horde",
            verified = false,
        };
        /// <summary>
        /// Another name@digits source, with its own horde usedBy tag. Each horde music row carries
        /// a distinct tag.
        /// </summary>
        public static readonly AssetsRow MusHordeMaelstrom = new AssetsRow {
            id = "mus_horde_maelstrom",
            kind = "music",
            source = "mus_q003_maelstrom_START_silent@488781133",
            @out = "mus_horde_maelstrom",
            variant = 0,
            take = -1,
            usedBy = "music.horde_maelstrom",
            verified = false,
        };
        /// <summary>
        /// Shares the exact text before @ with the rebel-path row above, so the digits after @ are
        /// all that keep the two sources apart.
        /// </summary>
        public static readonly AssetsRow MusHordeScavA = new AssetsRow {
            id = "mus_horde_scav_a",
            kind = "music",
            source = "mus_q001_scav_START_silent@211616000",
            @out = "mus_horde_scav_a",
            variant = 0,
            take = -1,
            usedBy = "music.horde_scav_a",
            verified = false,
        };
        /// <summary>
        /// Horde music under a tag ending _b, the partner of the _a row above. The name before @
        /// differs from that row's.
        /// </summary>
        public static readonly AssetsRow MusHordeScavB = new AssetsRow {
            id = "mus_horde_scav_b",
            kind = "music",
            source = "mus_ep1_ow_scav_START_silent@339391609",
            @out = "mus_horde_scav_b",
            variant = 0,
            take = -1,
            usedBy = "music.horde_scav_b",
            verified = false,
        };
        /// <summary>
        /// Boombox sources use a forward slash (radio/...) and no escapes, unlike the backslash
        /// path patterns. usedBy is the bare word music with no dotted part.
        /// </summary>
        public static readonly AssetsRow MusBoomboxStay = new AssetsRow {
            id = "mus_boombox_stay",
            kind = "music",
            source = "radio/mus_radio_05_pop_i_want_to_stay_at_your_house",
            @out = "mus_boombox_stay",
            variant = 0,
            take = -1,
            usedBy = "music",
            verified = false,
        };
        /// <summary>
        /// Second boombox row under the same bare music tag. A third joins it near the end of the
        /// table.
        /// </summary>
        public static readonly AssetsRow MusBoomboxFade = new AssetsRow {
            id = "mus_boombox_fade",
            kind = "music",
            source = "radio/mus_radio_01_att_rock_never_fade_away",
            @out = "mus_boombox_fade",
            variant = 0,
            take = -1,
            usedBy = "music",
            verified = false,
        };
        /// <summary>
        /// Start of ten sound rows under one enemy tag: step, run, dash, aim, shot, melee, effort,
        /// pain, death and arrive.
        /// </summary>
        public static readonly AssetsRow SndSmStep = new AssetsRow {
            id = "snd_sm_step",
            kind = "sound",
            source = "nme_boss_smasher_lcm_walk",
            @out = "snd_sm_step",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Run sound for the enemy tag; the source ends _sprint while the id says run.
        /// </summary>
        public static readonly AssetsRow SndSmRun = new AssetsRow {
            id = "snd_sm_run",
            kind = "sound",
            source = "nme_boss_smasher_lcm_sprint",
            @out = "snd_sm_run",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Dash sound. The source ends _dash_long, and the whole string is matched as one name.
        /// </summary>
        public static readonly AssetsRow SndSmDash = new AssetsRow {
            id = "snd_sm_dash",
            kind = "sound",
            source = "nme_boss_smasher_lcm_sandevistan_dash_long",
            @out = "snd_sm_dash",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Aim sound taken from a weapon-family name under the same enemy tag.
        /// </summary>
        public static readonly AssetsRow SndSmAim = new AssetsRow {
            id = "snd_sm_aim",
            kind = "sound",
            source = "nme_boss_smasher_wpn_shotgun_aim",
            @out = "snd_sm_aim",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Shot sound. Its source begins with the w_gun family prefix used by player gun sounds,
        /// yet its usedBy keeps it with the enemy rows.
        /// </summary>
        public static readonly AssetsRow SndSmShot = new AssetsRow {
            id = "snd_sm_shot",
            kind = "sound",
            source = "w_gun_npc_shotgun_smasher_fire_single",
            @out = "snd_sm_shot",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Melee sound. The source ends stomp_light, and the id just says melee.
        /// </summary>
        public static readonly AssetsRow SndSmMelee = new AssetsRow {
            id = "snd_sm_melee",
            kind = "sound",
            source = "nme_boss_smasher_melee_stomp_light",
            @out = "snd_sm_melee",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Effort vocal. Its source and the pain row's source share a prefix and differ in the rest
        /// of the name.
        /// </summary>
        public static readonly AssetsRow SndSmEffort = new AssetsRow {
            id = "snd_sm_effort",
            kind = "sound",
            source = "ono_smasher_attack_long",
            @out = "snd_sm_effort",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Pain vocal under the enemy tag.
        /// </summary>
        public static readonly AssetsRow SndSmPain = new AssetsRow {
            id = "snd_sm_pain",
            kind = "sound",
            source = "ono_smasher_pain_short",
            @out = "snd_sm_pain",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Death sound, still grouped by usedBy with the other enemy sounds.
        /// </summary>
        public static readonly AssetsRow SndSmDeath = new AssetsRow {
            id = "snd_sm_death",
            kind = "sound",
            source = "nme_boss_smasher_fbk_death",
            @out = "snd_sm_death",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// Arrival sound whose source name has a different family prefix; the shared usedBy tag is
        /// what groups it with the nine rows above.
        /// </summary>
        public static readonly AssetsRow SndSmArrive = new AssetsRow {
            id = "snd_sm_arrive",
            kind = "sound",
            source = "q005_sc_07_smasher_appears",
            @out = "snd_sm_arrive",
            variant = 0,
            take = -1,
            usedBy = "enemies.adam_smasher",
            verified = false,
        };
        /// <summary>
        /// (xbm|inkatlas) lets one atlas row match two files with the same stem: hpbar_anim.xbm and
        /// hpbar_anim.inkatlas. The shared \. and $ apply to both alternatives.
        /// </summary>
        public static readonly AssetsRow AtlasHpbar = new AssetsRow {
            id = "atlas_hpbar",
            kind = "atlas",
            source = "gui\\\\widgets\\\\healthbar\\\\hpbar_anim\\.(xbm|inkatlas)$",
            @out = "atlas_hpbar",
            variant = 0,
            take = -1,
            usedBy = "hud",
            verified = false,
        };
        /// <summary>
        /// Buff atlas, matched the same way, under the same hud tag as the other atlas rows.
        /// </summary>
        public static readonly AssetsRow AtlasBuffs = new AssetsRow {
            id = "atlas_buffs",
            kind = "atlas",
            source = "gui\\\\widgets\\\\healthbar\\\\atlas_buffinfo\\.(xbm|inkatlas)$",
            @out = "atlas_buffs",
            variant = 0,
            take = -1,
            usedBy = "hud",
            verified = false,
        };
        /// <summary>
        /// Ammo-counter atlas in its own widget folder. Both of its file extensions match through
        /// the same group.
        /// </summary>
        public static readonly AssetsRow AtlasAmmo = new AssetsRow {
            id = "atlas_ammo",
            kind = "atlas",
            source = "gui\\\\widgets\\\\ammo_counter\\\\atlas_ammo_counter\\.(xbm|inkatlas)$",
            @out = "atlas_ammo",
            variant = 0,
            take = -1,
            usedBy = "hud",
            verified = false,
        };
        /// <summary>
        /// (_uhd)? makes the suffix optional and (xbm|inkatlas) picks the extension, so four names
        /// match: dpad_hint.xbm, dpad_hint.inkatlas, dpad_hint_uhd.xbm and dpad_hint_uhd.inkatlas.
        /// </summary>
        public static readonly AssetsRow AtlasDpad = new AssetsRow {
            id = "atlas_dpad",
            kind = "atlas",
            source = "gui\\\\widgets\\\\dpad_hint\\\\dpad_hint(_uhd)?\\.(xbm|inkatlas)$",
            @out = "atlas_dpad",
            variant = 0,
            take = -1,
            usedBy = "hud",
            verified = false,
        };
        /// <summary>
        /// Texture row. The pattern has an fx folder whose name starts with an underscore, matched
        /// literally. usedBy ties the texture to a gun tag, not to hud.
        /// </summary>
        public static readonly AssetsRow TexMuzzle = new AssetsRow {
            id = "tex_muzzle",
            kind = "texture",
            source = "fx\\\\_textures\\\\fire\\\\fx_muzzle_flash_round_01_2x2_d\\.xbm$",
            @out = "tex_muzzle",
            variant = 0,
            take = -1,
            usedBy = "guns.malorian",
            verified = false,
        };
        /// <summary>
        /// Second texture row, under a scrapitems tag. The long folder chain must match in order
        /// before the file name.
        /// </summary>
        public static readonly AssetsRow TexPetrochem = new AssetsRow {
            id = "tex_petrochem",
            kind = "texture",
            source = "surfaces\\\\textures\\\\decals\\\\brands\\\\textures\\\\construction_petrochem_logo_01\\.xbm$",
            @out = "tex_petrochem",
            variant = 0,
            take = -1,
            usedBy = "scrapitems.chooh2",
            verified = false,
        };
        /// <summary>
        /// After the fixed prefix, (?![^\\]*shadowmesh) is a negative lookahead: it scans forward
        /// to the next backslash and fails if shadowmesh appears there. [^\\]+ then takes the rest
        /// of the name without crossing a backslash, so subfolders are excluded. Trace: a file
        /// ending __body_01.mesh matches, while one ending __body_shadowmesh.mesh fails at the
        /// lookahead.
        /// </summary>
        public static readonly AssetsRow MeshCerberus = new AssetsRow {
            id = "mesh_cerberus",
            kind = "mesh",
            source = "mch_005__militech_cerberus\\\\entities\\\\meshes\\\\mch_005__militech_cerberus__(?![^\\\\]*shadowmesh)[^\\\\]+\\.mesh$",
            @out = "cerberus",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Anims under a custom folder. This row and the next differ only by _2 at the end of the
        /// stem, and the $ after \.anims keeps each to its own file.
        /// </summary>
        public static readonly AssetsRow AnimsCbLoco = new AssetsRow {
            id = "anims_cb_loco",
            kind = "anims",
            source = "custom\\\\cerberus\\\\mch_005__militech_cerberus_locomotion\\.anims$",
            @out = "anims_cb_loco",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Second locomotion file. Without the $ anchor the first pattern still could not take this
        /// file, because it needs \.anims directly after locomotion.
        /// </summary>
        public static readonly AssetsRow AnimsCbLoco2 = new AssetsRow {
            id = "anims_cb_loco2",
            kind = "anims",
            source = "custom\\\\cerberus\\\\mch_005__militech_cerberus_locomotion_2\\.anims$",
            @out = "anims_cb_loco2",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Action anims in the same custom folder.
        /// </summary>
        public static readonly AssetsRow AnimsCbAction = new AssetsRow {
            id = "anims_cb_action",
            kind = "anims",
            source = "custom\\\\cerberus\\\\mch_005__militech_cerberus_action\\.anims$",
            @out = "anims_cb_action",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Takedown sync anims with an mch_ prefix. The next row's file has the same ending with a
        /// pma_ prefix.
        /// </summary>
        public static readonly AssetsRow AnimsCbTakedown = new AssetsRow {
            id = "anims_cb_takedown",
            kind = "anims",
            source = "custom\\\\cerberus\\\\mch_005__militech_cerberus_takedown_sync\\.anims$",
            @out = "anims_cb_takedown",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// The pma_ variant of the takedown file. Because the pattern requires the pma_ prefix
        /// right after the last backslash, the mch_ file above is excluded.
        /// </summary>
        public static readonly AssetsRow AnimsCbPov = new AssetsRow {
            id = "anims_cb_pov",
            kind = "anims",
            source = "custom\\\\cerberus\\\\pma_005__militech_cerberus_takedown_sync\\.anims$",
            @out = "anims_cb_pov",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Voice row naming one fixed .wem file, with no alternation or character class, so exactly
        /// one file name can match.
        /// </summary>
        public static readonly AssetsRow VoiceCbReality = new AssetsRow {
            id = "voice_cb_reality",
            kind = "voice",
            source = "en-us\\\\vo\\\\haunted_weapon_q305_f_2fcd4c2fc942f000\\.wem$",
            @out = "voice_cb_reality",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Second single-file voice row under the same usedBy tag. The two patterns differ only in
        /// the fixed hex tail.
        /// </summary>
        public static readonly AssetsRow VoiceCbWaste = new AssetsRow {
            id = "voice_cb_waste",
            kind = "voice",
            source = "en-us\\\\vo\\\\haunted_weapon_q305_f_2faadf84317e1000\\.wem$",
            @out = "voice_cb_waste",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Start of seven sound rows sharing the usedBy tag of the two voice rows above, so that
        /// tag spans two kinds.
        /// </summary>
        public static readonly AssetsRow SndCbMov = new AssetsRow {
            id = "snd_cb_mov",
            kind = "sound",
            source = "q305_cerberus_mov",
            @out = "snd_cb_mov",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Chase movement sound; the source extends the previous name with _chase.
        /// </summary>
        public static readonly AssetsRow SndCbChase = new AssetsRow {
            id = "snd_cb_chase",
            kind = "sound",
            source = "q305_cerberus_mov_chase",
            @out = "snd_cb_chase",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Alert sound, taken from a name ending _glitch.
        /// </summary>
        public static readonly AssetsRow SndCbAlert = new AssetsRow {
            id = "snd_cb_alert",
            kind = "sound",
            source = "q305_cerberus_pre_attack_glitch",
            @out = "snd_cb_alert",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Kill sound under the same tag.
        /// </summary>
        public static readonly AssetsRow SndCbKill = new AssetsRow {
            id = "snd_cb_kill",
            kind = "sound",
            source = "q305_cerberus_kill",
            @out = "snd_cb_kill",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Footstep sound. The source ends _fs while the id uses step.
        /// </summary>
        public static readonly AssetsRow SndCbStep = new AssetsRow {
            id = "snd_cb_step",
            kind = "sound",
            source = "q305_cerberus_fs",
            @out = "snd_cb_step",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Reappear sound. The source starts with a different word but keeps the shared tag.
        /// </summary>
        public static readonly AssetsRow SndCbAppear = new AssetsRow {
            id = "snd_cb_appear",
            kind = "sound",
            source = "q305_inner_bunker_cerberus_reappears",
            @out = "snd_cb_appear",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// Roaming sound taken from a scanner-start name; the last row under this tag.
        /// </summary>
        public static readonly AssetsRow SndCbRoam = new AssetsRow {
            id = "snd_cb_roam",
            kind = "sound",
            source = "q305_cerberus_scanner_start",
            @out = "snd_cb_roam",
            variant = 0,
            take = -1,
            usedBy = "cerberus",
            verified = false,
        };
        /// <summary>
        /// The only font row. Its pattern ends \.fnt$ and names a bold face file.
        /// </summary>
        public static readonly AssetsRow FontRaj = new AssetsRow {
            id = "font_raj",
            kind = "font",
            source = "gui\\\\fonts\\\\raj\\\\raj-bold\\.fnt$",
            @out = "font_raj",
            variant = 0,
            take = -1,
            usedBy = "hud",
            verified = false,
        };
        /// <summary>
        /// Handgun base mesh in its own folder. The magazine rows below point into another folder,
        /// so the two patterns do not share a prefix.
        /// </summary>
        public static readonly AssetsRow MeshUnity = new AssetsRow {
            id = "mesh_unity",
            kind = "mesh",
            source = "constitutional_unity\\\\entities\\\\meshes\\\\w_handgun__constitutional_unity__base1_01\\.mesh$",
            @out = "unity",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine mesh. Its std/stdr split with the next row works as for the earlier
        /// magazines.
        /// </summary>
        public static readonly AssetsRow MeshUnityMag = new AssetsRow {
            id = "mesh_unity_mag",
            kind = "mesh",
            source = "constitutional_liberty\\\\entities\\\\meshes\\\\w_handgun__constitutional_liberty__mag_std_01\\.mesh$",
            @out = "unity_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh-magazine mesh picked out by stdr.
        /// </summary>
        public static readonly AssetsRow MeshUnityMagNew = new AssetsRow {
            id = "mesh_unity_mag_new",
            kind = "mesh",
            source = "constitutional_liberty\\\\entities\\\\meshes\\\\w_handgun__constitutional_liberty__mag_stdr_01\\.mesh$",
            @out = "unity_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims with a pma_w_ prefix, paired with the weapon and magazine anims below.
        /// </summary>
        public static readonly AssetsRow AnimsUnityBody = new AssetsRow {
            id = "anims_unity_body",
            kind = "anims",
            source = "handgun\\\\constitutional_unity\\\\pma_w_handgun__constitutional_unity\\.anims$",
            @out = "anims_unity_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsUnityWeapon = new AssetsRow {
            id = "anims_unity_weapon",
            kind = "anims",
            source = "handgun\\\\constitutional_unity\\\\w_handgun__constitutional_unity__base1\\.anims$",
            @out = "anims_unity_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims ending mag_std. This set has no dry-fire sound row below it, only six
        /// sounds.
        /// </summary>
        public static readonly AssetsRow AnimsUnityMag = new AssetsRow {
            id = "anims_unity_mag",
            kind = "anims",
            source = "handgun\\\\constitutional_unity\\\\w_handgun__constitutional_unity__mag_std\\.anims$",
            @out = "anims_unity_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// First of six sound rows for this handgun tag: fire, equip, unequip, mag out, mag in and
        /// slide.
        /// </summary>
        public static readonly AssetsRow SndUnityFire = new AssetsRow {
            id = "snd_unity_fire",
            kind = "sound",
            source = "w_gun_pistol_power_unity_fire_single",
            @out = "snd_unity_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.unity",
            verified = false,
        };
        /// <summary>
        /// Equip sound for this handgun.
        /// </summary>
        public static readonly AssetsRow SndUnityEquip = new AssetsRow {
            id = "snd_unity_equip",
            kind = "sound",
            source = "w_gun_pistol_power_unity_equip",
            @out = "snd_unity_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.unity",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndUnityUnequip = new AssetsRow {
            id = "snd_unity_unequip",
            kind = "sound",
            source = "w_gun_pistol_power_unity_unequip",
            @out = "snd_unity_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.unity",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndUnityMagOut = new AssetsRow {
            id = "snd_unity_mag_out",
            kind = "sound",
            source = "w_gun_pistol_power_unity_mag_out",
            @out = "snd_unity_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.unity",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndUnityMagIn = new AssetsRow {
            id = "snd_unity_mag_in",
            kind = "sound",
            source = "w_gun_pistol_power_unity_mag_in",
            @out = "snd_unity_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.unity",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends slide_release, not handle_release, yet the id keeps the common
        /// _slide suffix.
        /// </summary>
        public static readonly AssetsRow SndUnitySlide = new AssetsRow {
            id = "snd_unity_slide",
            kind = "sound",
            source = "w_gun_pistol_power_unity_slide_release",
            @out = "snd_unity_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.unity",
            verified = false,
        };
        /// <summary>
        /// Bat handle mesh. This row and the next share the grip1_01 stem and differ in the ending,
        /// handle versus normal_base.
        /// </summary>
        public static readonly AssetsRow MeshBatHandle = new AssetsRow {
            id = "mesh_bat_handle",
            kind = "mesh",
            source = "club_2h\\\\baseball_bat\\\\entities\\\\meshes\\\\w_club_2h__baseball_bat__grip1_01_handle\\.mesh$",
            @out = "bat_handle",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Bat base mesh. The normal_base ending must sit directly before \.mesh.
        /// </summary>
        public static readonly AssetsRow MeshBatBase = new AssetsRow {
            id = "mesh_bat_base",
            kind = "mesh",
            source = "club_2h\\\\baseball_bat\\\\entities\\\\meshes\\\\w_club_2h__baseball_bat__grip1_01_normal_base\\.mesh$",
            @out = "bat_base",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Two-handed blunt body anims, the only anims row for the bat.
        /// </summary>
        public static readonly AssetsRow AnimsBatBody = new AssetsRow {
            id = "anims_bat_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\two_handed_blunt\\\\pma_two_handed_blunt\\.anims$",
            @out = "anims_bat_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of four bat sounds: equip, unequip, swing and hit. There are no magazine or dry
        /// rows.
        /// </summary>
        public static readonly AssetsRow SndBatEquip = new AssetsRow {
            id = "snd_bat_equip",
            kind = "sound",
            source = "w_melee_baton_equip",
            @out = "snd_bat_equip",
            variant = 0,
            take = -1,
            usedBy = "weapons.baseball_bat",
            verified = false,
        };
        /// <summary>
        /// Unequip sound paired with the equip row above.
        /// </summary>
        public static readonly AssetsRow SndBatUnequip = new AssetsRow {
            id = "snd_bat_unequip",
            kind = "sound",
            source = "w_melee_baton_unequip",
            @out = "snd_bat_unequip",
            variant = 0,
            take = -1,
            usedBy = "weapons.baseball_bat",
            verified = false,
        };
        /// <summary>
        /// Swing sound, taken from a generic blunt whoosh name.
        /// </summary>
        public static readonly AssetsRow SndBatSwing = new AssetsRow {
            id = "snd_bat_swing",
            kind = "sound",
            source = "w_melee_blunt_whoosh_fast",
            @out = "snd_bat_swing",
            variant = 0,
            take = -1,
            usedBy = "weapons.baseball_bat",
            verified = false,
        };
        /// <summary>
        /// Hit sound, taken from a generic blunt metal-impact name.
        /// </summary>
        public static readonly AssetsRow SndBatHit = new AssetsRow {
            id = "snd_bat_hit",
            kind = "sound",
            source = "w_melee_blunt_impact_metal",
            @out = "snd_bat_hit",
            variant = 0,
            take = -1,
            usedBy = "weapons.baseball_bat",
            verified = false,
        };
        /// <summary>
        /// Icon atlas under the hud tag. (xbm|inkatlas) lets it match both files with this stem.
        /// </summary>
        public static readonly AssetsRow AtlasMakers = new AssetsRow {
            id = "atlas_makers",
            kind = "atlas",
            source = "gui\\\\common\\\\icons\\\\weapon_manufacturers\\.(xbm|inkatlas)$",
            @out = "atlas_makers",
            variant = 0,
            take = -1,
            usedBy = "hud",
            verified = false,
        };
        /// <summary>
        /// Second icon atlas, matched the same way.
        /// </summary>
        public static readonly AssetsRow AtlasQuickhacks = new AssetsRow {
            id = "atlas_quickhacks",
            kind = "atlas",
            source = "gui\\\\common\\\\icons\\\\quickhacks_icons\\.(xbm|inkatlas)$",
            @out = "atlas_quickhacks",
            variant = 0,
            take = -1,
            usedBy = "hud",
            verified = false,
        };
        /// <summary>
        /// Katana mesh with the _thermal stem. The base row further down ends grip1_01\.mesh$ and
        /// so cannot match this longer name.
        /// </summary>
        public static readonly AssetsRow MeshKatana = new AssetsRow {
            id = "mesh_katana",
            kind = "mesh",
            source = "katana_lvl4\\\\entities\\\\meshes\\\\w_katana__common__grip1_01_thermal\\.mesh$",
            @out = "katana",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Katana body anims, the only anims row for this blade.
        /// </summary>
        public static readonly AssetsRow AnimsKatanaBody = new AssetsRow {
            id = "anims_katana_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\katana\\\\pma_katana\\.anims$",
            @out = "anims_katana_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of four katana sounds under one weapons tag.
        /// </summary>
        public static readonly AssetsRow SndKatanaEquip = new AssetsRow {
            id = "snd_katana_equip",
            kind = "sound",
            source = "w_melee_katana_equip",
            @out = "snd_katana_equip",
            variant = 0,
            take = -1,
            usedBy = "weapons.errata",
            verified = false,
        };
        /// <summary>
        /// Unequip sound for the katana.
        /// </summary>
        public static readonly AssetsRow SndKatanaUnequip = new AssetsRow {
            id = "snd_katana_unequip",
            kind = "sound",
            source = "w_melee_katana_unequip",
            @out = "snd_katana_unequip",
            variant = 0,
            take = -1,
            usedBy = "weapons.errata",
            verified = false,
        };
        /// <summary>
        /// Swing sound; its source ends _whoosh.
        /// </summary>
        public static readonly AssetsRow SndKatanaSwing = new AssetsRow {
            id = "snd_katana_swing",
            kind = "sound",
            source = "w_melee_katana_whoosh",
            @out = "snd_katana_swing",
            variant = 0,
            take = -1,
            usedBy = "weapons.errata",
            verified = false,
        };
        /// <summary>
        /// Hit sound; its source ends _impact_flesh.
        /// </summary>
        public static readonly AssetsRow SndKatanaHit = new AssetsRow {
            id = "snd_katana_hit",
            kind = "sound",
            source = "w_melee_katana_impact_flesh",
            @out = "snd_katana_hit",
            variant = 0,
            take = -1,
            usedBy = "weapons.errata",
            verified = false,
        };
        /// <summary>
        /// Base katana mesh. It was declared after the sounds, and it sits in All at that same
        /// later position.
        /// </summary>
        public static readonly AssetsRow MeshKatanaBase = new AssetsRow {
            id = "mesh_katana_base",
            kind = "mesh",
            source = "katana_lvl4\\\\entities\\\\meshes\\\\w_katana__common__grip1_01\\.mesh$",
            @out = "katana_base",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Rifle base mesh. The stock row below shares this stem and adds _stock_01.
        /// </summary>
        public static readonly AssetsRow MeshSor = new AssetsRow {
            id = "mesh_sor",
            kind = "mesh",
            source = "midnight_sor22\\\\entities\\\\meshes\\\\w_rifle_precision__midnight_sor22__base1_01\\.mesh$",
            @out = "sor",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Worked trace: a file ending base1_01_stock_01.mesh fails the base row, since .mesh does
        /// not follow base1_01, and matches here.
        /// </summary>
        public static readonly AssetsRow MeshSorStock = new AssetsRow {
            id = "mesh_sor_stock",
            kind = "mesh",
            source = "midnight_sor22\\\\entities\\\\meshes\\\\w_rifle_precision__midnight_sor22__base1_01_stock_01\\.mesh$",
            @out = "sor_stock",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine; the std/stdr split with the next row applies.
        /// </summary>
        public static readonly AssetsRow MeshSorMag = new AssetsRow {
            id = "mesh_sor_mag",
            kind = "mesh",
            source = "midnight_sor22\\\\entities\\\\meshes\\\\w_rifle_precision__midnight_sor22__mag_std_01\\.mesh$",
            @out = "sor_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh-magazine mesh picked out by stdr.
        /// </summary>
        public static readonly AssetsRow MeshSorMagNew = new AssetsRow {
            id = "mesh_sor_mag_new",
            kind = "mesh",
            source = "midnight_sor22\\\\entities\\\\meshes\\\\w_rifle_precision__midnight_sor22__mag_stdr_01\\.mesh$",
            @out = "sor_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims. The folder chain starts at firearms, not at animations.
        /// </summary>
        public static readonly AssetsRow AnimsSorBody = new AssetsRow {
            id = "anims_sor_body",
            kind = "anims",
            source = "firearms\\\\rifle_precision\\\\midnight_sor22\\\\pma_w_rifle_precision_midnight_sor22\\.anims$",
            @out = "anims_sor_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsSorWeapon = new AssetsRow {
            id = "anims_sor_weapon",
            kind = "anims",
            source = "firearms\\\\rifle_precision\\\\midnight_sor22\\\\w_rifle_precision__midnight_sor22__base1\\.anims$",
            @out = "anims_sor_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims ending mag_std.
        /// </summary>
        public static readonly AssetsRow AnimsSorMag = new AssetsRow {
            id = "anims_sor_mag",
            kind = "anims",
            source = "firearms\\\\rifle_precision\\\\midnight_sor22\\\\w_rifle_precision__midnight_sor22__mag_std\\.anims$",
            @out = "anims_sor_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven rifle sounds in the usual fire/equip/unequip/mag/slide/dry order.
        /// </summary>
        public static readonly AssetsRow SndSorFire = new AssetsRow {
            id = "snd_sor_fire",
            kind = "sound",
            source = "w_gun_rifle_power_sor22_fire",
            @out = "snd_sor_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.sor22",
            verified = false,
        };
        /// <summary>
        /// Equip sound for the rifle.
        /// </summary>
        public static readonly AssetsRow SndSorEquip = new AssetsRow {
            id = "snd_sor_equip",
            kind = "sound",
            source = "w_gun_rifle_power_sor22_equip",
            @out = "snd_sor_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.sor22",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndSorUnequip = new AssetsRow {
            id = "snd_sor_unequip",
            kind = "sound",
            source = "w_gun_rifle_power_sor22_unequip",
            @out = "snd_sor_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.sor22",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndSorMagOut = new AssetsRow {
            id = "snd_sor_mag_out",
            kind = "sound",
            source = "w_gun_rifle_power_sor22_mag_out",
            @out = "snd_sor_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.sor22",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndSorMagIn = new AssetsRow {
            id = "snd_sor_mag_in",
            kind = "sound",
            source = "w_gun_rifle_power_sor22_mag_in",
            @out = "snd_sor_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.sor22",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends handle_release.
        /// </summary>
        public static readonly AssetsRow SndSorSlide = new AssetsRow {
            id = "snd_sor_slide",
            kind = "sound",
            source = "w_gun_rifle_power_sor22_handle_release",
            @out = "snd_sor_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.sor22",
            verified = false,
        };
        /// <summary>
        /// Dry-fire sound, closing the rifle set.
        /// </summary>
        public static readonly AssetsRow SndSorDry = new AssetsRow {
            id = "snd_sor_dry",
            kind = "sound",
            source = "w_gun_rifle_power_sor22_dry_fire",
            @out = "snd_sor_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.sor22",
            verified = false,
        };
        /// <summary>
        /// \\w+ becomes \w+, one or more letters, digits or underscores, so the middle of the file
        /// name can be any run of those, underscores included. After _f_, a group of nine fixed ids
        /// lists the accepted files, and \.wem$ ends the name. A file matches only when its tail is
        /// one of those nine ids; any other id with the same prefix is skipped.
        /// </summary>
        public static readonly AssetsRow VoiceScavM05Idle = new AssetsRow {
            id = "voice_scav_m05_idle",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_05_enus_30_\\w+_f_(1a56bc700969e004|1a56bc701c69e004|1a56bc701e69e004|1a56bc702169e004|1a56bc702469e004|1a56bc703d69e004|1a56bc704b69e004|1a56bc704e69e004|1a56bc702069e004)\\.wem$",
            @out = "voice_scav_m05_idle",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Same voice prefix as the row above with four listed ids. Each id is an exact string, so
        /// one changed character drops that file from this row.
        /// </summary>
        public static readonly AssetsRow VoiceScavM05Warn = new AssetsRow {
            id = "voice_scav_m05_warn",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_05_enus_30_\\w+_f_(1a56bc700d69e004|1a56bc703b69e004|1efa267a73522000|1a56bc701269e004)\\.wem$",
            @out = "voice_scav_m05_warn",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Combat set of twelve listed ids for this voice. They share the _f_ lead-in and the
        /// \.wem$ ending.
        /// </summary>
        public static readonly AssetsRow VoiceScavM05Combat = new AssetsRow {
            id = "voice_scav_m05_combat",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_05_enus_30_\\w+_f_(1a56bc702c69e004|1a56bc702f69e004|1a56bc703a69e004|1a56bc701a69e004|1efa267a8f522004|1efa267aa8522004|1efa267ab4522004|1efa267ad0522004|1efa267ad6522004|1efa267b07522004|1efa267b0e522004|1efa267b01522004)\\.wem$",
            @out = "voice_scav_m05_combat",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Hurt set of five ids. With idle, warn and combat above, this voice has four rows, told
        /// apart only by their id lists.
        /// </summary>
        public static readonly AssetsRow VoiceScavM05Hurt = new AssetsRow {
            id = "voice_scav_m05_hurt",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_05_enus_30_\\w+_f_(1a56bc705369e004|1efa267a57522004|1efa267a89522004|1efa267a94522000|1a56bc703669e004)\\.wem$",
            @out = "voice_scav_m05_hurt",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Second voice prefix, with rus_40 in place of enus_30. Eleven ids are listed for idle.
        /// </summary>
        public static readonly AssetsRow VoiceScavM02Idle = new AssetsRow {
            id = "voice_scav_m02_idle",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_02_rus_40_\\w+_f_(1a52a8a29e69e004|1a52a8a29f69e004|1a52a8a2bd69e004|1a52a8a2cb69e004|1a52a8a2cf69e004|1a52a8a2d169e004|1a52a8a2d269e004|1efa226622522004|1efa226641522004|1efa22664f522000|1a52a8a2ca69e004)\\.wem$",
            @out = "voice_scav_m02_idle",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Warn set of five ids for the second voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavM02Warn = new AssetsRow {
            id = "voice_scav_m02_warn",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_02_rus_40_\\w+_f_(1a52a8a28a69e004|1a52a8a28e69e004|1a52a8a29069e004|1a52a8a29869e000|1a52a8a2bb69e004)\\.wem$",
            @out = "voice_scav_m02_warn",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Combat set of twelve ids for the second voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavM02Combat = new AssetsRow {
            id = "voice_scav_m02_combat",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_02_rus_40_\\w+_f_(1a52a8a2ac69e004|1a52a8a2ad69e004|1a52a8a2c469e004|1a52a8a2c669e004|1efa226665522000|1efa22666a522004|1efa2266a8522004|1efa2266ae522004|1efa2266b5522004|1efa2266f2522000|1efa2266f9522004|1efa226701522004)\\.wem$",
            @out = "voice_scav_m02_combat",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Hurt set of four ids, the shortest list for this voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavM02Hurt = new AssetsRow {
            id = "voice_scav_m02_hurt",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_02_rus_40_\\w+_f_(1a52a8a2b769e004|1efa22662e522004|1a52a8a29a69e004|1efa22663b522004)\\.wem$",
            @out = "voice_scav_m02_hurt",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Third voice prefix, rus_30. Eleven ids are listed for idle.
        /// </summary>
        public static readonly AssetsRow VoiceScavM08Idle = new AssetsRow {
            id = "voice_scav_m08_idle",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_08_rus_30_\\w+_f_(1a56ff046869e004|1a56ff046969e004|1a56ff046c69e004|1a56ff046d69e004|1a56ff047569e004|1a56ff048969e004|1a56ff049669e004|1a56ff049969e004|1a56ff049a69e004|1a56ff049c69e004|1b2fc1051570a000)\\.wem$",
            @out = "voice_scav_m08_idle",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Warn set of five ids for the third voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavM08Warn = new AssetsRow {
            id = "voice_scav_m08_warn",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_08_rus_30_\\w+_f_(1a56ff046469e004|1a56ff046169e004|1a56ff045e69e004|1efa2a989a522004|1a56ff045a69e004)\\.wem$",
            @out = "voice_scav_m08_warn",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Combat set of twelve ids for the third voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavM08Combat = new AssetsRow {
            id = "voice_scav_m08_combat",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_08_rus_30_\\w+_f_(1a56ff047a69e004|1a56ff047b69e004|1a56ff047e69e004|1a56ff048f69e004|1efa2a98ba522004|1efa2a98c0522004|1efa2a98cb522004|1efa2a98f4522004|1efa2a98f8522004|1efa2a98fd522004|1efa2a991f522004|1efa2a9925522000)\\.wem$",
            @out = "voice_scav_m08_combat",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Hurt set of five ids for the third voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavM08Hurt = new AssetsRow {
            id = "voice_scav_m08_hurt",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_m_08_rus_30_\\w+_f_(1a56ff048669e004|1a56ff049369e004|1efa2a987d522004|1efa2a988f522004|1efa2a9917522004)\\.wem$",
            @out = "voice_scav_m08_hurt",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Fourth voice, whose prefix uses f_06. Eight ids are listed for idle.
        /// </summary>
        public static readonly AssetsRow VoiceScavF06Idle = new AssetsRow {
            id = "voice_scav_f06_idle",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_f_06_enus_30_\\w+_f_(1a5858308669e004|1a5858308869e004|1a5858309369e004|1a585830b669e004|1a585830ba69e004|1a585830bd69e004|1a585830b069e004|1a585830b569e004)\\.wem$",
            @out = "voice_scav_f06_idle",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Warn set of six ids for the fourth voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavF06Warn = new AssetsRow {
            id = "voice_scav_f06_warn",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_f_06_enus_30_\\w+_f_(1a5858307469e004|1a5858307569e004|1a5858307069e004|1a5858307e69e004|1efa1e39a6522004|1a5858307969e004)\\.wem$",
            @out = "voice_scav_f06_warn",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Combat set of thirteen ids, the longest list for this voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavF06Combat = new AssetsRow {
            id = "voice_scav_f06_combat",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_f_06_enus_30_\\w+_f_(1a5858307d69e004|1a5858308a69e004|1a5858309a69e004|1a5858309e69e004|1efa1e39ba522004|1efa1e39c1522004|1efa1e39c7522000|1efa1e39d4522004|1efa1e3a15522004|1efa1e3a1c522004|1efa1e3a23522004|1efa1e3a5c522004|1efa1e3a6b522004)\\.wem$",
            @out = "voice_scav_f06_combat",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Hurt set of six ids, ending this block of sixteen voice rows.
        /// </summary>
        public static readonly AssetsRow VoiceScavF06Hurt = new AssetsRow {
            id = "voice_scav_f06_hurt",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_scv_f_06_enus_30_\\w+_f_(1a585830b269e004|1efa1e3988522000|1efa1e3999522004|1a5858309569e004|1a5858309769e004|1efa1e3a2b522004)\\.wem$",
            @out = "voice_scav_f06_hurt",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Revolver base mesh with a long folder chain starting at weapons. The inside row below
        /// adds _inside to the same stem.
        /// </summary>
        public static readonly AssetsRow MeshCrush = new AssetsRow {
            id = "mesh_crush",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\militech_crusher\\\\entities\\\\meshes\\\\w_revolver__militech_crusher__base1_01\\.mesh$",
            @out = "crush",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Worked trace: a path ending base1_01_inside.mesh fails the base row and passes here,
        /// because this pattern requires _inside before \.mesh.
        /// </summary>
        public static readonly AssetsRow MeshCrushInside = new AssetsRow {
            id = "mesh_crush_inside",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\militech_crusher\\\\entities\\\\meshes\\\\w_revolver__militech_crusher__base1_01_inside\\.mesh$",
            @out = "crush_inside",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine. Its stdr partner is declared further down, after the sounds.
        /// </summary>
        public static readonly AssetsRow MeshCrushMag = new AssetsRow {
            id = "mesh_crush_mag",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\militech_crusher\\\\entities\\\\meshes\\\\w_revolver__militech_crusher__mag_std_01\\.mesh$",
            @out = "crush_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims. The chain starts at animations and repeats the weapon-family folders.
        /// </summary>
        public static readonly AssetsRow AnimsCrushBody = new AssetsRow {
            id = "anims_crush_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\revolver\\\\militech_crusher\\\\pma_w_revolver__militech_crusher\\.anims$",
            @out = "anims_crush_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsCrushWeapon = new AssetsRow {
            id = "anims_crush_weapon",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\revolver\\\\militech_crusher\\\\w_revolver__militech_crusher__base1\\.anims$",
            @out = "anims_crush_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims ending mag_std.
        /// </summary>
        public static readonly AssetsRow AnimsCrushMag = new AssetsRow {
            id = "anims_crush_mag",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\revolver\\\\militech_crusher\\\\w_revolver__militech_crusher__mag_std\\.anims$",
            @out = "anims_crush_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven revolver sounds, whose sources use a revol_ family word.
        /// </summary>
        public static readonly AssetsRow SndCrushFire = new AssetsRow {
            id = "snd_crush_fire",
            kind = "sound",
            source = "w_gun_revol_power_crusher_fire_single",
            @out = "snd_crush_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.crusher",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndCrushEquip = new AssetsRow {
            id = "snd_crush_equip",
            kind = "sound",
            source = "w_gun_revol_power_crusher_equip",
            @out = "snd_crush_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.crusher",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndCrushUnequip = new AssetsRow {
            id = "snd_crush_unequip",
            kind = "sound",
            source = "w_gun_revol_power_crusher_unequip",
            @out = "snd_crush_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.crusher",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndCrushMagOut = new AssetsRow {
            id = "snd_crush_mag_out",
            kind = "sound",
            source = "w_gun_revol_power_crusher_mag_out",
            @out = "snd_crush_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.crusher",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndCrushMagIn = new AssetsRow {
            id = "snd_crush_mag_in",
            kind = "sound",
            source = "w_gun_revol_power_crusher_mag_in",
            @out = "snd_crush_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.crusher",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends handle_release.
        /// </summary>
        public static readonly AssetsRow SndCrushSlide = new AssetsRow {
            id = "snd_crush_slide",
            kind = "sound",
            source = "w_gun_revol_power_crusher_handle_release",
            @out = "snd_crush_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.crusher",
            verified = false,
        };
        /// <summary>
        /// Dry-fire sound, ending the revolver set.
        /// </summary>
        public static readonly AssetsRow SndCrushDry = new AssetsRow {
            id = "snd_crush_dry",
            kind = "sound",
            source = "w_gun_revol_power_crusher_dry_fire",
            @out = "snd_crush_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.crusher",
            verified = false,
        };
        /// <summary>
        /// stdr magazine mesh declared after the sound rows. Its place in All follows that
        /// position, so declaration order and All order still agree.
        /// </summary>
        public static readonly AssetsRow MeshCrushMagNew = new AssetsRow {
            id = "mesh_crush_mag_new",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\militech_crusher\\\\entities\\\\meshes\\\\w_revolver__militech_crusher__mag_stdr_01\\.mesh$",
            @out = "crush_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Bullet-impact sound. Each of the three impact rows has its own usedBy tag (metal,
        /// concrete, soil) instead of one shared tag.
        /// </summary>
        public static readonly AssetsRow SndBulMetal = new AssetsRow {
            id = "snd_bul_metal",
            kind = "sound",
            source = "w_bul_hit_metal_hard",
            @out = "snd_bul_metal",
            variant = 0,
            take = -1,
            usedBy = "impacts.metal",
            verified = false,
        };
        /// <summary>
        /// Concrete impact. The tag's second part matches the surface word in the id.
        /// </summary>
        public static readonly AssetsRow SndBulConcrete = new AssetsRow {
            id = "snd_bul_concrete",
            kind = "sound",
            source = "w_bul_hit_concrete",
            @out = "snd_bul_concrete",
            variant = 0,
            take = -1,
            usedBy = "impacts.concrete",
            verified = false,
        };
        /// <summary>
        /// Dirt impact whose tag ends soil while the id says dirt. The tag and the id are set
        /// independently.
        /// </summary>
        public static readonly AssetsRow SndBulDirt = new AssetsRow {
            id = "snd_bul_dirt",
            kind = "sound",
            source = "w_bul_hit_dirt",
            @out = "snd_bul_dirt",
            variant = 0,
            take = -1,
            usedBy = "impacts.soil",
            verified = false,
        };
        /// <summary>
        /// Start of six sounds under one tag, taken from unrelated name families: scanning, short
        /// circuit, reset, two screams and a target cue.
        /// </summary>
        public static readonly AssetsRow SndCantoOpen = new AssetsRow {
            id = "snd_canto_open",
            kind = "sound",
            source = "ui_focus_mode_scanning_open",
            @out = "snd_canto_open",
            variant = 0,
            take = -1,
            usedBy = "canto.canto_mk6",
            verified = false,
        };
        /// <summary>
        /// Short-circuit sound under the same tag.
        /// </summary>
        public static readonly AssetsRow SndCantoShort = new AssetsRow {
            id = "snd_canto_short",
            kind = "sound",
            source = "w_expl_blackwall_shortcircuit",
            @out = "snd_canto_short",
            variant = 0,
            take = -1,
            usedBy = "canto.canto_mk6",
            verified = false,
        };
        /// <summary>
        /// Off sound taken from a reset name.
        /// </summary>
        public static readonly AssetsRow SndCantoOff = new AssetsRow {
            id = "snd_canto_off",
            kind = "sound",
            source = "quickhack_system_reset",
            @out = "snd_canto_off",
            variant = 0,
            take = -1,
            usedBy = "canto.canto_mk6",
            verified = false,
        };
        /// <summary>
        /// Male scream. The next row differs only in the trailing _m versus _f.
        /// </summary>
        public static readonly AssetsRow SndCantoScreamM = new AssetsRow {
            id = "snd_canto_scream_m",
            kind = "sound",
            source = "w_blackwall_haunted_gun_burnout_scream_short_m",
            @out = "snd_canto_scream_m",
            variant = 0,
            take = -1,
            usedBy = "canto.canto_mk6",
            verified = false,
        };
        /// <summary>
        /// Female scream; with the row above, a pair told apart by one letter.
        /// </summary>
        public static readonly AssetsRow SndCantoScreamF = new AssetsRow {
            id = "snd_canto_scream_f",
            kind = "sound",
            source = "w_blackwall_haunted_gun_burnout_scream_short_f",
            @out = "snd_canto_scream_f",
            variant = 0,
            take = -1,
            usedBy = "canto.canto_mk6",
            verified = false,
        };
        /// <summary>
        /// Target cue from a scanning name, the last of the six rows.
        /// </summary>
        public static readonly AssetsRow SndCantoTarget = new AssetsRow {
            id = "snd_canto_target",
            kind = "sound",
            source = "ui_focus_mode_scanning_possible",
            @out = "snd_canto_target",
            variant = 0,
            take = -1,
            usedBy = "canto.canto_mk6",
            verified = false,
        };
        /// <summary>
        /// Handgun base mesh with sight, magazine and, further down, front-diode rows sharing its
        /// stem.
        /// </summary>
        public static readonly AssetsRow MeshNue = new AssetsRow {
            id = "mesh_nue",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\tsunami_nue\\\\entities\\\\meshes\\\\w_handgun__tsunami_nue__base1_01\\.mesh$",
            @out = "nue",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Sight piece. The _sight suffix after base1_01 sets it apart from the base row.
        /// </summary>
        public static readonly AssetsRow MeshNueSight = new AssetsRow {
            id = "mesh_nue_sight",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\tsunami_nue\\\\entities\\\\meshes\\\\w_handgun__tsunami_nue__base1_01_sight\\.mesh$",
            @out = "nue_sight",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine.
        /// </summary>
        public static readonly AssetsRow MeshNueMag = new AssetsRow {
            id = "mesh_nue_mag",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\tsunami_nue\\\\entities\\\\meshes\\\\w_handgun__tsunami_nue__mag_std_01\\.mesh$",
            @out = "nue_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh-magazine mesh picked out by stdr.
        /// </summary>
        public static readonly AssetsRow MeshNueMagNew = new AssetsRow {
            id = "mesh_nue_mag_new",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\tsunami_nue\\\\entities\\\\meshes\\\\w_handgun__tsunami_nue__mag_stdr_01\\.mesh$",
            @out = "nue_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims for this handgun.
        /// </summary>
        public static readonly AssetsRow AnimsNueBody = new AssetsRow {
            id = "anims_nue_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\handgun\\\\tsunami_nue\\\\pma_w_handgun__tsunami_nue\\.anims$",
            @out = "anims_nue_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsNueWeapon = new AssetsRow {
            id = "anims_nue_weapon",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\handgun\\\\tsunami_nue\\\\w_handgun__tsunami_nue__base1\\.anims$",
            @out = "anims_nue_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims ending mag_std.
        /// </summary>
        public static readonly AssetsRow AnimsNueMag = new AssetsRow {
            id = "anims_nue_mag",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\handgun\\\\tsunami_nue\\\\w_handgun__tsunami_nue__mag_std\\.anims$",
            @out = "anims_nue_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven handgun sounds. The fire source uses a different family word from the
        /// other six, which is why sources are written per row.
        /// </summary>
        public static readonly AssetsRow SndNueFire = new AssetsRow {
            id = "snd_nue_fire",
            kind = "sound",
            source = "w_gun_revol_power_nova_fire",
            @out = "snd_nue_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.nue",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndNueEquip = new AssetsRow {
            id = "snd_nue_equip",
            kind = "sound",
            source = "w_gun_pistol_power_nue_equip",
            @out = "snd_nue_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.nue",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndNueUnequip = new AssetsRow {
            id = "snd_nue_unequip",
            kind = "sound",
            source = "w_gun_pistol_power_nue_unequip",
            @out = "snd_nue_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.nue",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndNueMagOut = new AssetsRow {
            id = "snd_nue_mag_out",
            kind = "sound",
            source = "w_gun_pistol_power_nue_mag_out",
            @out = "snd_nue_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.nue",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndNueMagIn = new AssetsRow {
            id = "snd_nue_mag_in",
            kind = "sound",
            source = "w_gun_pistol_power_nue_mag_in",
            @out = "snd_nue_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.nue",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends slide_release.
        /// </summary>
        public static readonly AssetsRow SndNueSlide = new AssetsRow {
            id = "snd_nue_slide",
            kind = "sound",
            source = "w_gun_pistol_power_nue_slide_release",
            @out = "snd_nue_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.nue",
            verified = false,
        };
        /// <summary>
        /// Dry-fire sound.
        /// </summary>
        public static readonly AssetsRow SndNueDry = new AssetsRow {
            id = "snd_nue_dry",
            kind = "sound",
            source = "w_gun_pistol_power_nue_dry_fire",
            @out = "snd_nue_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.nue",
            verified = false,
        };
        /// <summary>
        /// Front-diode mesh declared after the sounds. The suffix _diode_front on the base1_01 stem
        /// keeps it apart from the base and sight rows.
        /// </summary>
        public static readonly AssetsRow MeshNueDiodeFront = new AssetsRow {
            id = "mesh_nue_diode_front",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\tsunami_nue\\\\entities\\\\meshes\\\\w_handgun__tsunami_nue__base1_01_diode_front\\.mesh$",
            @out = "nue_diode_front",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Handgun base mesh. Its stdr magazine row and magazine anims row are declared further
        /// down, after a shotgun block.
        /// </summary>
        public static readonly AssetsRow MeshLex = new AssetsRow {
            id = "mesh_lex",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\militech_lexington\\\\entities\\\\meshes\\\\w_handgun__militech_lexington__base1_01\\.mesh$",
            @out = "lex",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine mesh.
        /// </summary>
        public static readonly AssetsRow MeshLexMag = new AssetsRow {
            id = "mesh_lex_mag",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\militech_lexington\\\\entities\\\\meshes\\\\w_handgun__militech_lexington__mag_std_01\\.mesh$",
            @out = "lex_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims for this handgun.
        /// </summary>
        public static readonly AssetsRow AnimsLexBody = new AssetsRow {
            id = "anims_lex_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\handgun\\\\militech_lexington\\\\pma_w_handgun__militech_lexington\\.anims$",
            @out = "anims_lex_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsLexWeapon = new AssetsRow {
            id = "anims_lex_weapon",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\handgun\\\\militech_lexington\\\\w_handgun__militech_lexington__base1\\.anims$",
            @out = "anims_lex_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven sounds for this handgun tag.
        /// </summary>
        public static readonly AssetsRow SndLexFire = new AssetsRow {
            id = "snd_lex_fire",
            kind = "sound",
            source = "w_gun_pistol_power_lexington_fire_single",
            @out = "snd_lex_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.lexington",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndLexEquip = new AssetsRow {
            id = "snd_lex_equip",
            kind = "sound",
            source = "w_gun_pistol_power_lexington_equip",
            @out = "snd_lex_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.lexington",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndLexUnequip = new AssetsRow {
            id = "snd_lex_unequip",
            kind = "sound",
            source = "w_gun_pistol_power_lexington_unequip",
            @out = "snd_lex_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.lexington",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndLexMagOut = new AssetsRow {
            id = "snd_lex_mag_out",
            kind = "sound",
            source = "w_gun_pistol_power_lexington_mag_out",
            @out = "snd_lex_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.lexington",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndLexMagIn = new AssetsRow {
            id = "snd_lex_mag_in",
            kind = "sound",
            source = "w_gun_pistol_power_lexington_mag_in",
            @out = "snd_lex_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.lexington",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends handle_close.
        /// </summary>
        public static readonly AssetsRow SndLexSlide = new AssetsRow {
            id = "snd_lex_slide",
            kind = "sound",
            source = "w_gun_pistol_power_lexington_handle_close",
            @out = "snd_lex_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.lexington",
            verified = false,
        };
        /// <summary>
        /// The dry sound's source ends _trigger, not dry_fire, while the id keeps _dry.
        /// </summary>
        public static readonly AssetsRow SndLexDry = new AssetsRow {
            id = "snd_lex_dry",
            kind = "sound",
            source = "w_gun_pistol_power_lexington_trigger",
            @out = "snd_lex_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.lexington",
            verified = false,
        };
        public static readonly AssetsRow MeshTest = new AssetsRow {
            id = "mesh_test",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\shotgun_dual\\\\rostovic_testera\\\\entities\\\\meshes\\\\w_shotgun_dual__rostovic_testera__base1_01\\.mesh$",
            @out = "test",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims for the shotgun.
        /// </summary>
        public static readonly AssetsRow AnimsTestBody = new AssetsRow {
            id = "anims_test_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\shotgun_dual\\\\rostovic_testera\\\\pma_w_shotgun_dual__rostovic_testera\\.anims$",
            @out = "anims_test_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsTestWeapon = new AssetsRow {
            id = "anims_test_weapon",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\shotgun_dual\\\\rostovic_testera\\\\w_shotgun_dual__rostovic_testera__base1\\.anims$",
            @out = "anims_test_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven shotgun sounds.
        /// </summary>
        public static readonly AssetsRow SndTestFire = new AssetsRow {
            id = "snd_test_fire",
            kind = "sound",
            source = "w_gun_shotgun_power_testera_fire",
            @out = "snd_test_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.testera",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndTestEquip = new AssetsRow {
            id = "snd_test_equip",
            kind = "sound",
            source = "w_gun_shotgun_power_testera_equip",
            @out = "snd_test_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.testera",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndTestUnequip = new AssetsRow {
            id = "snd_test_unequip",
            kind = "sound",
            source = "w_gun_shotgun_power_testera_unequip",
            @out = "snd_test_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.testera",
            verified = false,
        };
        /// <summary>
        /// The mag-out slot here takes a source ending _open.
        /// </summary>
        public static readonly AssetsRow SndTestMagOut = new AssetsRow {
            id = "snd_test_mag_out",
            kind = "sound",
            source = "w_gun_shotgun_power_testera_open",
            @out = "snd_test_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.testera",
            verified = false,
        };
        /// <summary>
        /// The mag-in slot takes a source ending shell_in_double.
        /// </summary>
        public static readonly AssetsRow SndTestMagIn = new AssetsRow {
            id = "snd_test_mag_in",
            kind = "sound",
            source = "w_gun_shotgun_power_testera_shell_in_double",
            @out = "snd_test_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.testera",
            verified = false,
        };
        /// <summary>
        /// The slide slot takes a source ending _close.
        /// </summary>
        public static readonly AssetsRow SndTestSlide = new AssetsRow {
            id = "snd_test_slide",
            kind = "sound",
            source = "w_gun_shotgun_power_testera_close",
            @out = "snd_test_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.testera",
            verified = false,
        };
        /// <summary>
        /// Dry-fire sound, ending the shotgun sounds.
        /// </summary>
        public static readonly AssetsRow SndTestDry = new AssetsRow {
            id = "snd_test_dry",
            kind = "sound",
            source = "w_gun_shotgun_power_testera_dry_fire",
            @out = "snd_test_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.testera",
            verified = false,
        };
        /// <summary>
        /// Magazine anims whose pattern has no weapon-specific folder: it ends in handgun\ followed
        /// by a generic w_handgun__mag_std file name, so any such file under a handgun folder
        /// matches.
        /// </summary>
        public static readonly AssetsRow AnimsLexMag = new AssetsRow {
            id = "anims_lex_mag",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\handgun\\\\w_handgun__mag_std\\.anims$",
            @out = "anims_lex_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// stdr magazine mesh for the handgun above, declared apart from its other rows.
        /// </summary>
        public static readonly AssetsRow MeshLexMagNew = new AssetsRow {
            id = "mesh_lex_mag_new",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\handgun\\\\militech_lexington\\\\entities\\\\meshes\\\\w_handgun__militech_lexington__mag_stdr_01\\.mesh$",
            @out = "lex_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Receiver mesh whose stem ends rcv1_01.
        /// </summary>
        public static readonly AssetsRow MeshTestRcv = new AssetsRow {
            id = "mesh_test_rcv",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\shotgun_dual\\\\rostovic_satara\\\\entities\\\\meshes\\\\w_shotgun_dual__rostovic_satara__rcv1_01\\.mesh$",
            @out = "test_rcv",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims from the same sibling folder as the receiver and shell meshes.
        /// </summary>
        public static readonly AssetsRow AnimsTestMag = new AssetsRow {
            id = "anims_test_mag",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\shotgun_dual\\\\rostovic_satara\\\\w_shotgun_dual__rostovic_satara__mag_std\\.anims$",
            @out = "anims_test_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Left shell mesh: the stem ends mag_std_01_left_01, and the right row differs only in
        /// right.
        /// </summary>
        public static readonly AssetsRow MeshTestShellL = new AssetsRow {
            id = "mesh_test_shell_l",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\shotgun_dual\\\\rostovic_satara\\\\entities\\\\meshes\\\\w_shotgun_dual__rostovic_satara__mag_std_01_left_01\\.mesh$",
            @out = "test_shell_l",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Right shell mesh, the twin of the left row.
        /// </summary>
        public static readonly AssetsRow MeshTestShellR = new AssetsRow {
            id = "mesh_test_shell_r",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\shotgun_dual\\\\rostovic_satara\\\\entities\\\\meshes\\\\w_shotgun_dual__rostovic_satara__mag_std_01_right_01\\.mesh$",
            @out = "test_shell_r",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Receiver anims with a generic shotgun_dual file name and no model folder, so the pattern
        /// starts matching at the weapon class folder.
        /// </summary>
        public static readonly AssetsRow AnimsTestRcv = new AssetsRow {
            id = "anims_test_rcv",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\shotgun_dual\\\\w_shotgun_dual__rcv1\\.anims$",
            @out = "anims_test_rcv",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh left shell: stdr in place of std, plus left_01.
        /// </summary>
        public static readonly AssetsRow MeshTestShellNewL = new AssetsRow {
            id = "mesh_test_shell_new_l",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\shotgun_dual\\\\rostovic_satara\\\\entities\\\\meshes\\\\w_shotgun_dual__rostovic_satara__mag_stdr_01_left_01\\.mesh$",
            @out = "test_shell_new_l",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh right shell. With the three rows above, this gives four shell meshes: std and
        /// stdr, each with left and right.
        /// </summary>
        public static readonly AssetsRow MeshTestShellNewR = new AssetsRow {
            id = "mesh_test_shell_new_r",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\shotgun_dual\\\\rostovic_satara\\\\entities\\\\meshes\\\\w_shotgun_dual__rostovic_satara__mag_stdr_01_right_01\\.mesh$",
            @out = "test_shell_new_r",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Assault-rifle base mesh. The receiver, rail and stock rows below carry their own stems.
        /// </summary>
        public static readonly AssetsRow MeshCop = new AssetsRow {
            id = "mesh_cop",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\entities\\\\meshes\\\\w_rifle_assault__nokota_copperhead__base1_01\\.mesh$",
            @out = "cop",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine.
        /// </summary>
        public static readonly AssetsRow MeshCopMag = new AssetsRow {
            id = "mesh_cop_mag",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\entities\\\\meshes\\\\w_rifle_assault__nokota_copperhead__mag_std_01\\.mesh$",
            @out = "cop_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh-magazine mesh picked out by stdr.
        /// </summary>
        public static readonly AssetsRow MeshCopMagNew = new AssetsRow {
            id = "mesh_cop_mag_new",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\entities\\\\meshes\\\\w_rifle_assault__nokota_copperhead__mag_stdr_01\\.mesh$",
            @out = "cop_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Receiver mesh ending rcv1_01. The rail and stock rows extend this stem, and \.mesh$
        /// keeps this row off their files.
        /// </summary>
        public static readonly AssetsRow MeshCopRcv = new AssetsRow {
            id = "mesh_cop_rcv",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\entities\\\\meshes\\\\w_rifle_assault__nokota_copperhead__rcv1_01\\.mesh$",
            @out = "cop_rcv",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Worked trace: a file ending rcv1_01_rail_01.mesh fails the receiver row and matches
        /// here.
        /// </summary>
        public static readonly AssetsRow MeshCopRail = new AssetsRow {
            id = "mesh_cop_rail",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\entities\\\\meshes\\\\w_rifle_assault__nokota_copperhead__rcv1_01_rail_01\\.mesh$",
            @out = "cop_rail",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Stock mesh that extends the receiver stem with _stock_01. Unlike the earlier stock rows,
        /// it hangs off rcv1_01, not base1_01.
        /// </summary>
        public static readonly AssetsRow MeshCopStock = new AssetsRow {
            id = "mesh_cop_stock",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\entities\\\\meshes\\\\w_rifle_assault__nokota_copperhead__rcv1_01_stock_01\\.mesh$",
            @out = "cop_stock",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims with the full folder chain for this rifle.
        /// </summary>
        public static readonly AssetsRow AnimsCopBody = new AssetsRow {
            id = "anims_cop_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\pma_w_rifle_assault__nokota_copperhead\\.anims$",
            @out = "anims_cop_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsCopWeapon = new AssetsRow {
            id = "anims_cop_weapon",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\rifle_assault\\\\nokota_copperhead\\\\w_rifle_assault__nokota_copperhead__base1\\.anims$",
            @out = "anims_cop_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims with a generic rifle_assault file name and no model folder.
        /// </summary>
        public static readonly AssetsRow AnimsCopMag = new AssetsRow {
            id = "anims_cop_mag",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\rifle_assault\\\\w_rifle_assault__mag_std\\.anims$",
            @out = "anims_cop_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Receiver anims, also generic for the weapon class.
        /// </summary>
        public static readonly AssetsRow AnimsCopRcv = new AssetsRow {
            id = "anims_cop_rcv",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\rifle_assault\\\\w_rifle_assault__rcv1\\.anims$",
            @out = "anims_cop_rcv",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven rifle sounds.
        /// </summary>
        public static readonly AssetsRow SndCopFire = new AssetsRow {
            id = "snd_cop_fire",
            kind = "sound",
            source = "w_gun_rifle_power_copperhead_fire_single",
            @out = "snd_cop_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.copperhead",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndCopEquip = new AssetsRow {
            id = "snd_cop_equip",
            kind = "sound",
            source = "w_gun_rifle_power_copperhead_equip",
            @out = "snd_cop_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.copperhead",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndCopUnequip = new AssetsRow {
            id = "snd_cop_unequip",
            kind = "sound",
            source = "w_gun_rifle_power_copperhead_unequip",
            @out = "snd_cop_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.copperhead",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndCopMagOut = new AssetsRow {
            id = "snd_cop_mag_out",
            kind = "sound",
            source = "w_gun_rifle_power_copperhead_mag_out",
            @out = "snd_cop_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.copperhead",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndCopMagIn = new AssetsRow {
            id = "snd_cop_mag_in",
            kind = "sound",
            source = "w_gun_rifle_power_copperhead_mag_in",
            @out = "snd_cop_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.copperhead",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends handle_pull.
        /// </summary>
        public static readonly AssetsRow SndCopSlide = new AssetsRow {
            id = "snd_cop_slide",
            kind = "sound",
            source = "w_gun_rifle_power_copperhead_handle_pull",
            @out = "snd_cop_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.copperhead",
            verified = false,
        };
        /// <summary>
        /// Dry-fire sound, ending this rifle set.
        /// </summary>
        public static readonly AssetsRow SndCopDry = new AssetsRow {
            id = "snd_cop_dry",
            kind = "sound",
            source = "w_gun_rifle_power_copperhead_dry_fire",
            @out = "snd_cop_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.copperhead",
            verified = false,
        };
        /// <summary>
        /// SMG base mesh for a second SMG model, in its own folder chain.
        /// </summary>
        public static readonly AssetsRow MeshPul = new AssetsRow {
            id = "mesh_pul",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\smg\\\\darra_pulsar\\\\entities\\\\meshes\\\\w_smg__darra_pulsar__base1_01\\.mesh$",
            @out = "pul",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine.
        /// </summary>
        public static readonly AssetsRow MeshPulMag = new AssetsRow {
            id = "mesh_pul_mag",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\smg\\\\darra_pulsar\\\\entities\\\\meshes\\\\w_smg__darra_pulsar__mag_std_01\\.mesh$",
            @out = "pul_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh-magazine mesh picked out by stdr.
        /// </summary>
        public static readonly AssetsRow MeshPulMagNew = new AssetsRow {
            id = "mesh_pul_mag_new",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\smg\\\\darra_pulsar\\\\entities\\\\meshes\\\\w_smg__darra_pulsar__mag_stdr_01\\.mesh$",
            @out = "pul_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims.
        /// </summary>
        public static readonly AssetsRow AnimsPulBody = new AssetsRow {
            id = "anims_pul_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\smg\\\\darra_pulsar\\\\pma_w_smg__darra_pulsar\\.anims$",
            @out = "anims_pul_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsPulWeapon = new AssetsRow {
            id = "anims_pul_weapon",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\smg\\\\darra_pulsar\\\\w_smg__darra_pulsar__base1\\.anims$",
            @out = "anims_pul_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims ending mag_std.
        /// </summary>
        public static readonly AssetsRow AnimsPulMag = new AssetsRow {
            id = "anims_pul_mag",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\smg\\\\darra_pulsar\\\\w_smg__darra_pulsar__mag_std\\.anims$",
            @out = "anims_pul_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven SMG sounds. The fire source comes from a different name family than the
        /// other six; a later fire row shares this usedBy tag.
        /// </summary>
        public static readonly AssetsRow SndPulFire = new AssetsRow {
            id = "snd_pul_fire",
            kind = "sound",
            source = "w_gun_rifle_power_kyubi_fire_single",
            @out = "snd_pul_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndPulEquip = new AssetsRow {
            id = "snd_pul_equip",
            kind = "sound",
            source = "w_gun_smg_power_pulsar_equip",
            @out = "snd_pul_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndPulUnequip = new AssetsRow {
            id = "snd_pul_unequip",
            kind = "sound",
            source = "w_gun_smg_power_pulsar_unequip",
            @out = "snd_pul_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndPulMagOut = new AssetsRow {
            id = "snd_pul_mag_out",
            kind = "sound",
            source = "w_gun_smg_power_pulsar_mag_out",
            @out = "snd_pul_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndPulMagIn = new AssetsRow {
            id = "snd_pul_mag_in",
            kind = "sound",
            source = "w_gun_smg_power_pulsar_mag_in",
            @out = "snd_pul_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends handle_release.
        /// </summary>
        public static readonly AssetsRow SndPulSlide = new AssetsRow {
            id = "snd_pul_slide",
            kind = "sound",
            source = "w_gun_smg_power_pulsar_handle_release",
            @out = "snd_pul_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// Dry-fire sound.
        /// </summary>
        public static readonly AssetsRow SndPulDry = new AssetsRow {
            id = "snd_pul_dry",
            kind = "sound",
            source = "w_gun_smg_power_pulsar_dry_fire",
            @out = "snd_pul_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// Fifth voice prefix, starting gang_mls, under the same scavs tag as the earlier voice
        /// rows. Ten ids are listed for idle, with the same \w+ and _f_ structure.
        /// </summary>
        public static readonly AssetsRow VoiceScavMm08Idle = new AssetsRow {
            id = "voice_scav_mm08_idle",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_m_08_enus_30_\\w+_f_(19474ae4bb588004|19474ae4be588000|19474ae4c3588004|19474ae4c5588004|19474ae4d0588004|19474ae4fe588004|19474ae505588004|19474ae4b7588004|19474ae4a2588004|19474ae4a0588004)\\.wem$",
            @out = "voice_scav_mm08_idle",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Warn set of five ids for the fifth voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavMm08Warn = new AssetsRow {
            id = "voice_scav_mm08_warn",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_m_08_enus_30_\\w+_f_(19474ae4ab588004|19474ae4ad588004|19474ae4b0588004|19474ae4a5588004|1ef9193f39522004)\\.wem$",
            @out = "voice_scav_mm08_warn",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Combat set of twelve ids for the fifth voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavMm08Combat = new AssetsRow {
            id = "voice_scav_mm08_combat",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_m_08_enus_30_\\w+_f_(19474ae4b2588004|19474ae4c8588004|19474ae4cd588000|1ef9193f1b522004|1ef9193f52522004|1ef9193f59522004|1ef9193f66522004|1ef9193f73522004|1ef9193fa3522004|1ef9193fac522004|1ef9193fdb522004|1ef9193fd6522004)\\.wem$",
            @out = "voice_scav_mm08_combat",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Hurt set of six ids for the fifth voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavMm08Hurt = new AssetsRow {
            id = "voice_scav_mm08_hurt",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_m_08_enus_30_\\w+_f_(19474ae4e3588004|19474ae4e4588004|19474ae4e9588004|19474ae506588004|1ef9193fe5522000|1ef9193f2e522004)\\.wem$",
            @out = "voice_scav_mm08_hurt",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Sixth voice, with enus_25 in its prefix. Nine ids are listed. Some ids differ from ones
        /// in the warn row below only in their last characters, so each must be copied exactly.
        /// </summary>
        public static readonly AssetsRow VoiceScavFm02Idle = new AssetsRow {
            id = "voice_scav_fm02_idle",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_f_02_enus_25_\\w+_f_(194c6c486d69e004|194c6c486e69e004|194c6c487d69e004|194c6c487e69e004|194c6c488169e004|194c6c48ae69e004|194c6c48b269e004|194c6c487b69e010|1ef90602c5522004)\\.wem$",
            @out = "voice_scav_fm02_idle",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Warn set of six ids. Two of them share their first twelve characters with other listed
        /// ids and differ only in the ending.
        /// </summary>
        public static readonly AssetsRow VoiceScavFm02Warn = new AssetsRow {
            id = "voice_scav_fm02_warn",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_f_02_enus_25_\\w+_f_(194c6c487069e004|194c6c487069e010|194c6c487469e004|194c6c487569e004|194c6c487769e010|1ef90602fb522000)\\.wem$",
            @out = "voice_scav_fm02_warn",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Combat set of thirteen ids for the sixth voice.
        /// </summary>
        public static readonly AssetsRow VoiceScavFm02Combat = new AssetsRow {
            id = "voice_scav_fm02_combat",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_f_02_enus_25_\\w+_f_(194c6c487769e004|194c6c488469e004|194c6c488569e004|194c6c488b69e004|194c6c488c69e004|194c6c488e69e004|194c6c489169e004|194c6c48b469e004|1ef9060310522004|1ef906031d522000|1ef9060333522004|1ef906038d522004|1ef9060359522004)\\.wem$",
            @out = "voice_scav_fm02_combat",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Hurt set of six ids. This is the last voice row; the scavs tag now covers twenty-four
        /// voice rows.
        /// </summary>
        public static readonly AssetsRow VoiceScavFm02Hurt = new AssetsRow {
            id = "voice_scav_fm02_hurt",
            kind = "voice",
            source = "en-us\\\\vo\\\\gang_mls_f_02_enus_25_\\w+_f_(1ef90602d0522004|1ef90602d6522004|1ef90602eb522000|194c6c489a69e004|194c6c489869e004|1ef90602ef522004)\\.wem$",
            @out = "voice_scav_fm02_hurt",
            variant = 0,
            take = -1,
            usedBy = "scavs",
            verified = false,
        };
        /// <summary>
        /// Start of seven sounds under one bare tag with no dotted part.
        /// </summary>
        public static readonly AssetsRow SndNrLoop = new AssetsRow {
            id = "snd_nr_loop",
            kind = "sound",
            source = "nme_netrunner_static_lp",
            @out = "snd_nr_loop",
            variant = 0,
            take = -1,
            usedBy = "netrunner",
            verified = false,
        };
        /// <summary>
        /// Completion sound.
        /// </summary>
        public static readonly AssetsRow SndNrDone = new AssetsRow {
            id = "snd_nr_done",
            kind = "sound",
            source = "w_cyb_quick_hack_succeed",
            @out = "snd_nr_done",
            variant = 0,
            take = -1,
            usedBy = "netrunner",
            verified = false,
        };
        /// <summary>
        /// Cancel sound taken from an access-denied name.
        /// </summary>
        public static readonly AssetsRow SndNrCancel = new AssetsRow {
            id = "snd_nr_cancel",
            kind = "sound",
            source = "ui_hacking_access_denied",
            @out = "snd_nr_cancel",
            variant = 0,
            take = -1,
            usedBy = "netrunner",
            verified = false,
        };
        /// <summary>
        /// Start sound; its source shares a prefix with the completion sound.
        /// </summary>
        public static readonly AssetsRow SndNrStart = new AssetsRow {
            id = "snd_nr_start",
            kind = "sound",
            source = "w_cyb_quick_hack_init",
            @out = "snd_nr_start",
            variant = 0,
            take = -1,
            usedBy = "netrunner",
            verified = false,
        };
        /// <summary>
        /// Short-circuit sound.
        /// </summary>
        public static readonly AssetsRow SndNrShort = new AssetsRow {
            id = "snd_nr_short",
            kind = "sound",
            source = "quickhack_shortcircuit",
            @out = "snd_nr_short",
            variant = 0,
            take = -1,
            usedBy = "netrunner",
            verified = false,
        };
        /// <summary>
        /// Shutdown sound taken from a malfunction name.
        /// </summary>
        public static readonly AssetsRow SndNrShutdown = new AssetsRow {
            id = "snd_nr_shutdown",
            kind = "sound",
            source = "quickhack_cyberware_malfunction",
            @out = "snd_nr_shutdown",
            variant = 0,
            take = -1,
            usedBy = "netrunner",
            verified = false,
        };
        /// <summary>
        /// The last of the seven sounds under this tag.
        /// </summary>
        public static readonly AssetsRow SndNrSanity = new AssetsRow {
            id = "snd_nr_sanity",
            kind = "sound",
            source = "quickhack_cyberpsychosis",
            @out = "snd_nr_sanity",
            variant = 0,
            take = -1,
            usedBy = "netrunner",
            verified = false,
        };
        /// <summary>
        /// A group of seven alternatives lets one row match seven mesh files that share the av_
        /// folder and file prefix. An example is the one ending _body_01.mesh. Names outside the
        /// list, even with the same prefix, do not match.
        /// </summary>
        public static readonly AssetsRow MeshGriffin = new AssetsRow {
            id = "mesh_griffin",
            kind = "mesh",
            source = "av_militech_griffin\\\\entities\\\\meshes\\\\av_militech_griffin_(body_01|wing_l_01|wing_r_01|body_arasaka_sticker_01|wing_l_arasaka_sticker|wing_r_arasaka_sticker|body_diodes_01)\\.mesh$",
            @out = "griffin",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Anims file with the same stem as its folder, so the pattern repeats the name on both
        /// sides of the backslash.
        /// </summary>
        public static readonly AssetsRow AnimsGriffin = new AssetsRow {
            id = "anims_griffin",
            kind = "anims",
            source = "av_militech_griffin\\\\av_militech_griffin\\.anims$",
            @out = "anims_griffin",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of six sounds under a drones tag: engine, charge, fire, alert, beep and death.
        /// </summary>
        public static readonly AssetsRow SndGfEngine = new AssetsRow {
            id = "snd_gf_engine",
            kind = "sound",
            source = "dev_drone_griffin_default_engines_loop",
            @out = "snd_gf_engine",
            variant = 0,
            take = -1,
            usedBy = "drones",
            verified = false,
        };
        /// <summary>
        /// Charge sound.
        /// </summary>
        public static readonly AssetsRow SndGfCharge = new AssetsRow {
            id = "snd_gf_charge",
            kind = "sound",
            source = "dev_drone_griffin_default_weapon_charge",
            @out = "snd_gf_charge",
            variant = 0,
            take = -1,
            usedBy = "drones",
            verified = false,
        };
        /// <summary>
        /// Fire sound. The source ends _voice_01, which is part of the exact name.
        /// </summary>
        public static readonly AssetsRow SndGfFire = new AssetsRow {
            id = "snd_gf_fire",
            kind = "sound",
            source = "dev_drone_griffin_default_wea_rifle_fire_single_voice_01",
            @out = "snd_gf_fire",
            variant = 0,
            take = -1,
            usedBy = "drones",
            verified = false,
        };
        /// <summary>
        /// Alert sound taken from a combat-enter name.
        /// </summary>
        public static readonly AssetsRow SndGfAlert = new AssetsRow {
            id = "snd_gf_alert",
            kind = "sound",
            source = "dev_drone_griffin_default_sgn_combat_enter",
            @out = "snd_gf_alert",
            variant = 0,
            take = -1,
            usedBy = "drones",
            verified = false,
        };
        /// <summary>
        /// Idle beep sound.
        /// </summary>
        public static readonly AssetsRow SndGfBeep = new AssetsRow {
            id = "snd_gf_beep",
            kind = "sound",
            source = "dev_drone_griffin_default_sgn_idle_beep",
            @out = "snd_gf_beep",
            variant = 0,
            take = -1,
            usedBy = "drones",
            verified = false,
        };
        /// <summary>
        /// Death sound whose source comes from another drone family; usedBy still groups it here.
        /// </summary>
        public static readonly AssetsRow SndGfDeath = new AssetsRow {
            id = "snd_gf_death",
            kind = "sound",
            source = "dev_drone_wyvern_default_destruction",
            @out = "snd_gf_death",
            variant = 0,
            take = -1,
            usedBy = "drones",
            verified = false,
        };
        /// <summary>
        /// Knife mesh. The pattern starts at melee, with no weapons folder before it.
        /// </summary>
        public static readonly AssetsRow MeshKnife = new AssetsRow {
            id = "mesh_knife",
            kind = "mesh",
            source = "melee\\\\knife\\\\combat\\\\entities\\\\meshes\\\\w_knife__combat__grip1_01\\.mesh$",
            @out = "knife",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Knife body anims.
        /// </summary>
        public static readonly AssetsRow AnimsKnifeBody = new AssetsRow {
            id = "anims_knife_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\knife\\\\pma_knife\\.anims$",
            @out = "anims_knife_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of four knife sounds. The equip source ends _first_equip_02.
        /// </summary>
        public static readonly AssetsRow SndKnifeEquip = new AssetsRow {
            id = "snd_knife_equip",
            kind = "sound",
            source = "w_melee_knife_first_equip_02",
            @out = "snd_knife_equip",
            variant = 0,
            take = -1,
            usedBy = "weapons.combat_knife",
            verified = false,
        };
        /// <summary>
        /// The unequip slot takes a source ending additional_handling.
        /// </summary>
        public static readonly AssetsRow SndKnifeUnequip = new AssetsRow {
            id = "snd_knife_unequip",
            kind = "sound",
            source = "w_melee_knife_additional_handling",
            @out = "snd_knife_unequip",
            variant = 0,
            take = -1,
            usedBy = "weapons.combat_knife",
            verified = false,
        };
        /// <summary>
        /// Swing sound.
        /// </summary>
        public static readonly AssetsRow SndKnifeSwing = new AssetsRow {
            id = "snd_knife_swing",
            kind = "sound",
            source = "w_melee_knife_whoosh_normal",
            @out = "snd_knife_swing",
            variant = 0,
            take = -1,
            usedBy = "weapons.combat_knife",
            verified = false,
        };
        /// <summary>
        /// Hit sound taken from an npc stab name.
        /// </summary>
        public static readonly AssetsRow SndKnifeHit = new AssetsRow {
            id = "snd_knife_hit",
            kind = "sound",
            source = "w_melee_npc_knife_stab",
            @out = "snd_knife_hit",
            variant = 0,
            take = -1,
            usedBy = "weapons.combat_knife",
            verified = false,
        };
        /// <summary>
        /// Revolver base mesh. Sight, diode and two magazine rows follow with their own stems.
        /// </summary>
        public static readonly AssetsRow MeshBurya = new AssetsRow {
            id = "mesh_burya",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\techtronika_burya\\\\entities\\\\meshes\\\\w_revolver__techtronika_burya__base1_01\\.mesh$",
            @out = "burya",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Sight mesh. Its stem ends _ironsights, plural, so the pattern needs that exact spelling.
        /// </summary>
        public static readonly AssetsRow MeshBuryaSight = new AssetsRow {
            id = "mesh_burya_sight",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\techtronika_burya\\\\entities\\\\meshes\\\\w_revolver__techtronika_burya__base1_01_ironsights\\.mesh$",
            @out = "burya_sight",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Diode mesh, set apart from the base row by _diode.
        /// </summary>
        public static readonly AssetsRow MeshBuryaDiode = new AssetsRow {
            id = "mesh_burya_diode",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\techtronika_burya\\\\entities\\\\meshes\\\\w_revolver__techtronika_burya__base1_01_diode\\.mesh$",
            @out = "burya_diode",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine.
        /// </summary>
        public static readonly AssetsRow MeshBuryaMag = new AssetsRow {
            id = "mesh_burya_mag",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\techtronika_burya\\\\entities\\\\meshes\\\\w_revolver__techtronika_burya__mag_std_01\\.mesh$",
            @out = "burya_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh-magazine mesh picked out by stdr.
        /// </summary>
        public static readonly AssetsRow MeshBuryaMagNew = new AssetsRow {
            id = "mesh_burya_mag_new",
            kind = "mesh",
            source = "weapons\\\\firearms\\\\revolver\\\\techtronika_burya\\\\entities\\\\meshes\\\\w_revolver__techtronika_burya__mag_stdr_01\\.mesh$",
            @out = "burya_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims.
        /// </summary>
        public static readonly AssetsRow AnimsBuryaBody = new AssetsRow {
            id = "anims_burya_body",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\revolver\\\\techtronika_burya\\\\pma_w_revolver__techtronika_burya\\.anims$",
            @out = "anims_burya_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsBuryaWeapon = new AssetsRow {
            id = "anims_burya_weapon",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\revolver\\\\techtronika_burya\\\\w_revolver__techtronika_burya__base1\\.anims$",
            @out = "anims_burya_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims ending mag_std.
        /// </summary>
        public static readonly AssetsRow AnimsBuryaMag = new AssetsRow {
            id = "anims_burya_mag",
            kind = "anims",
            source = "animations\\\\weapon\\\\firearms\\\\revolver\\\\techtronika_burya\\\\w_revolver__techtronika_burya__mag_std\\.anims$",
            @out = "anims_burya_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of seven revolver sounds whose sources use a revol_tech family word.
        /// </summary>
        public static readonly AssetsRow SndBuryaFire = new AssetsRow {
            id = "snd_burya_fire",
            kind = "sound",
            source = "w_gun_revol_tech_burya_fire",
            @out = "snd_burya_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.burya",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndBuryaEquip = new AssetsRow {
            id = "snd_burya_equip",
            kind = "sound",
            source = "w_gun_revol_tech_burya_equip",
            @out = "snd_burya_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.burya",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndBuryaUnequip = new AssetsRow {
            id = "snd_burya_unequip",
            kind = "sound",
            source = "w_gun_revol_tech_burya_unequip",
            @out = "snd_burya_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.burya",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndBuryaMagOut = new AssetsRow {
            id = "snd_burya_mag_out",
            kind = "sound",
            source = "w_gun_revol_tech_burya_mag_out",
            @out = "snd_burya_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.burya",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndBuryaMagIn = new AssetsRow {
            id = "snd_burya_mag_in",
            kind = "sound",
            source = "w_gun_revol_tech_burya_mag_in",
            @out = "snd_burya_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.burya",
            verified = false,
        };
        /// <summary>
        /// The slide slot takes a source ending _close.
        /// </summary>
        public static readonly AssetsRow SndBuryaSlide = new AssetsRow {
            id = "snd_burya_slide",
            kind = "sound",
            source = "w_gun_revol_tech_burya_close",
            @out = "snd_burya_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.burya",
            verified = false,
        };
        /// <summary>
        /// The dry slot takes a source ending _trigger.
        /// </summary>
        public static readonly AssetsRow SndBuryaDry = new AssetsRow {
            id = "snd_burya_dry",
            kind = "sound",
            source = "w_gun_revol_tech_burya_trigger",
            @out = "snd_burya_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.burya",
            verified = false,
        };
        /// <summary>
        /// An extra fire sound under the same usedBy tag as the second SMG's seven sounds, giving
        /// that tag eight sound rows.
        /// </summary>
        public static readonly AssetsRow SndUmbraFire = new AssetsRow {
            id = "snd_umbra_fire",
            kind = "sound",
            source = "w_gun_smg_power_umbra_fire_single",
            @out = "snd_umbra_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.pulsar",
            verified = false,
        };
        /// <summary>
        /// Long-blade mesh; a single mesh row, with no anims row of its own.
        /// </summary>
        public static readonly AssetsRow MeshCleaver = new AssetsRow {
            id = "mesh_cleaver",
            kind = "mesh",
            source = "melee\\\\blade_long\\\\butchers_knife\\\\entities\\\\meshes\\\\w_blade_long__butchers_knife__grip1_01\\.mesh$",
            @out = "cleaver",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of three cleaver sounds: equip, swing and hit. This set has no unequip row.
        /// </summary>
        public static readonly AssetsRow SndCleaverEquip = new AssetsRow {
            id = "snd_cleaver_equip",
            kind = "sound",
            source = "w_melee_detail_butchers_knife",
            @out = "snd_cleaver_equip",
            variant = 0,
            take = -1,
            usedBy = "weapons.butchers_cleaver",
            verified = false,
        };
        /// <summary>
        /// Swing sound taken from a heavy machete whoosh name.
        /// </summary>
        public static readonly AssetsRow SndCleaverSwing = new AssetsRow {
            id = "snd_cleaver_swing",
            kind = "sound",
            source = "w_melee_machete_whoosh_heavy",
            @out = "snd_cleaver_swing",
            variant = 0,
            take = -1,
            usedBy = "weapons.butchers_cleaver",
            verified = false,
        };
        /// <summary>
        /// Hit sound taken from a generic blade cut name.
        /// </summary>
        public static readonly AssetsRow SndCleaverHit = new AssetsRow {
            id = "snd_cleaver_hit",
            kind = "sound",
            source = "w_melee_blade_cut",
            @out = "snd_cleaver_hit",
            variant = 0,
            take = -1,
            usedBy = "weapons.butchers_cleaver",
            verified = false,
        };
        /// <summary>
        /// Precision-rifle base mesh; the handle row below extends its stem.
        /// </summary>
        public static readonly AssetsRow MeshKolac = new AssetsRow {
            id = "mesh_kolac",
            kind = "mesh",
            source = "rifle_precision\\\\rostovic_kolac\\\\entities\\\\meshes\\\\w_rifle_precision__rostovic_kolac__base1_01\\.mesh$",
            @out = "kolac",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Handle mesh. Its _handle suffix after base1_01 keeps it apart from the base row.
        /// </summary>
        public static readonly AssetsRow MeshKolacHandle = new AssetsRow {
            id = "mesh_kolac_handle",
            kind = "mesh",
            source = "rifle_precision\\\\rostovic_kolac\\\\entities\\\\meshes\\\\w_rifle_precision__rostovic_kolac__base1_01_handle\\.mesh$",
            @out = "kolac_handle",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Standard magazine.
        /// </summary>
        public static readonly AssetsRow MeshKolacMag = new AssetsRow {
            id = "mesh_kolac_mag",
            kind = "mesh",
            source = "rifle_precision\\\\rostovic_kolac\\\\entities\\\\meshes\\\\w_rifle_precision__rostovic_kolac__mag_std_01\\.mesh$",
            @out = "kolac_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Fresh-magazine mesh picked out by stdr.
        /// </summary>
        public static readonly AssetsRow MeshKolacMagNew = new AssetsRow {
            id = "mesh_kolac_mag_new",
            kind = "mesh",
            source = "rifle_precision\\\\rostovic_kolac\\\\entities\\\\meshes\\\\w_rifle_precision__rostovic_kolac__mag_stdr_01\\.mesh$",
            @out = "kolac_mag_new",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Body anims. The folder chain starts at firearms.
        /// </summary>
        public static readonly AssetsRow AnimsKolacBody = new AssetsRow {
            id = "anims_kolac_body",
            kind = "anims",
            source = "firearms\\\\rifle_precision\\\\rostovic_kolac\\\\pma_w_rifle_precision__rostovic_kolac\\.anims$",
            @out = "anims_kolac_body",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Weapon anims ending base1.
        /// </summary>
        public static readonly AssetsRow AnimsKolacWeapon = new AssetsRow {
            id = "anims_kolac_weapon",
            kind = "anims",
            source = "firearms\\\\rifle_precision\\\\rostovic_kolac\\\\w_rifle_precision__rostovic_kolac__base1\\.anims$",
            @out = "anims_kolac_weapon",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Magazine anims ending mag_std.
        /// </summary>
        public static readonly AssetsRow AnimsKolacMag = new AssetsRow {
            id = "anims_kolac_mag",
            kind = "anims",
            source = "firearms\\\\rifle_precision\\\\rostovic_kolac\\\\w_rifle_precision__rostovic_kolac__mag_std\\.anims$",
            @out = "anims_kolac_mag",
            variant = 0,
            take = -1,
            usedBy = "rigparts",
            verified = false,
        };
        /// <summary>
        /// Start of the usual seven sound rows for this rifle. An eighth, arming row follows with a
        /// different tag.
        /// </summary>
        public static readonly AssetsRow SndKolacFire = new AssetsRow {
            id = "snd_kolac_fire",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_fire",
            @out = "snd_kolac_fire",
            variant = 0,
            take = -1,
            usedBy = "guns.kolac",
            verified = false,
        };
        /// <summary>
        /// Equip sound.
        /// </summary>
        public static readonly AssetsRow SndKolacEquip = new AssetsRow {
            id = "snd_kolac_equip",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_equip",
            @out = "snd_kolac_equip",
            variant = 0,
            take = -1,
            usedBy = "guns.kolac",
            verified = false,
        };
        /// <summary>
        /// Unequip sound.
        /// </summary>
        public static readonly AssetsRow SndKolacUnequip = new AssetsRow {
            id = "snd_kolac_unequip",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_unequip",
            @out = "snd_kolac_unequip",
            variant = 0,
            take = -1,
            usedBy = "guns.kolac",
            verified = false,
        };
        /// <summary>
        /// Magazine-out sound.
        /// </summary>
        public static readonly AssetsRow SndKolacMagOut = new AssetsRow {
            id = "snd_kolac_mag_out",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_mag_out",
            @out = "snd_kolac_mag_out",
            variant = 0,
            take = -1,
            usedBy = "guns.kolac",
            verified = false,
        };
        /// <summary>
        /// Magazine-in sound.
        /// </summary>
        public static readonly AssetsRow SndKolacMagIn = new AssetsRow {
            id = "snd_kolac_mag_in",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_mag_in",
            @out = "snd_kolac_mag_in",
            variant = 0,
            take = -1,
            usedBy = "guns.kolac",
            verified = false,
        };
        /// <summary>
        /// The slide sound ends handle_release.
        /// </summary>
        public static readonly AssetsRow SndKolacSlide = new AssetsRow {
            id = "snd_kolac_slide",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_handle_release",
            @out = "snd_kolac_slide",
            variant = 0,
            take = -1,
            usedBy = "guns.kolac",
            verified = false,
        };
        /// <summary>
        /// Dry-fire sound.
        /// </summary>
        public static readonly AssetsRow SndKolacDry = new AssetsRow {
            id = "snd_kolac_dry",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_dry_fire",
            @out = "snd_kolac_dry",
            variant = 0,
            take = -1,
            usedBy = "guns.kolac",
            verified = false,
        };
        /// <summary>
        /// Arming sound whose usedBy uses a blastrounds group instead of the guns group, so it is
        /// not grouped with the seven rows above.
        /// </summary>
        public static readonly AssetsRow SndKolacArm = new AssetsRow {
            id = "snd_kolac_arm",
            kind = "sound",
            source = "w_gun_rifle_power_kolac_trigger",
            @out = "snd_kolac_arm",
            variant = 0,
            take = -1,
            usedBy = "blastrounds.kolac",
            verified = false,
        };
        /// <summary>
        /// On sound under the same ability tag as the enter/exit pair much earlier, bringing that
        /// tag to four rows.
        /// </summary>
        public static readonly AssetsRow SndBerserkOn = new AssetsRow {
            id = "snd_berserk_on",
            kind = "sound",
            source = "w_cyb_berserker_activate",
            @out = "snd_berserk_on",
            variant = 0,
            take = -1,
            usedBy = "abilities.sandevistan",
            verified = false,
        };
        /// <summary>
        /// Off sound, paired with the on row above.
        /// </summary>
        public static readonly AssetsRow SndBerserkOff = new AssetsRow {
            id = "snd_berserk_off",
            kind = "sound",
            source = "w_cyb_berserker_deactivate",
            @out = "snd_berserk_off",
            variant = 0,
            take = -1,
            usedBy = "abilities.sandevistan",
            verified = false,
        };
        /// <summary>
        /// Third boombox music row. It uses the same forward-slash form and the bare music tag as
        /// the other two.
        /// </summary>
        public static readonly AssetsRow MusBoomboxDelicate = new AssetsRow {
            id = "mus_boombox_delicate",
            kind = "music",
            source = "radio/mus_radio_05_pop_delicate_weapon",
            @out = "mus_boombox_delicate",
            variant = 0,
            take = -1,
            usedBy = "music",
            verified = false,
        };
        /// <summary>
        /// The one row that sets variant 1 and take 1. Every other row in the table sets variant 0
        /// and take -1.
        /// </summary>
        public static readonly AssetsRow SndVLaugh = new AssetsRow {
            id = "snd_v_laugh",
            kind = "sound",
            source = "ui_gmpl_perk_edgerunner",
            @out = "snd_v_laugh",
            variant = 1,
            take = 1,
            usedBy = "sanity.meter",
            verified = false,
        };

        /// <summary>
        /// All is written out by hand with 336 entries, one per field above, in declaration order.
        /// A new row must also be listed here or All will not contain it. The array must stay below
        /// the fields: static initializers run in textual order, so an earlier All would capture
        /// rows not yet assigned. readonly fixes only the array reference; its elements can still
        /// be replaced.
        /// </summary>
        public static readonly AssetsRow[] All = new[] {
            MeshMantisArmR,
            MeshMantisMechR,
            MeshMantisBladeR,
            MeshMantisArmL,
            MeshMantisMechL,
            MeshMantisBladeL,
            AnimsBody,
            AnimsCyberware,
            AnimsLauncherBody,
            AnimsLauncherCw,
            MeshLauncherShells,
            MeshLauncherMech,
            MeshLauncherMuscles,
            MeshLauncherUpperarm,
            MeshLauncherAmmo,
            MeshLauncherFragment,
            SndPlsEquip,
            SndPlsFire,
            SndPlsUnequip,
            SndPlsExplode,
            MeshArmL,
            MeshArmR,
            MeshGun,
            MeshGunMag,
            MeshGunMagNew,
            AnimsGunBody,
            AnimsGunWeapon,
            AnimsGunMag,
            MeshSmg,
            MeshSmgSight,
            MeshSmgStock,
            MeshSmgMag,
            MeshSmgMagNew,
            AnimsSmgBody,
            AnimsSmgWeapon,
            AnimsSmgMag,
            SndSmgFire,
            SndSmgEquip,
            SndSmgUnequip,
            SndSmgMagOut,
            SndSmgMagIn,
            SndSmgSlide,
            SndSmgDry,
            SndEquip,
            SndUnequip,
            SndWhoosh,
            SndHitFlesh,
            SndHitMetal,
            SndSandyOn,
            SndSandyOff,
            SndDash,
            MeshSyringe,
            AnimsConsumables,
            SndHealFxOn,
            SndHealFxOff,
            SndStim,
            SndStimEmpty,
            SndStimReady,
            SndOpticsScan,
            SndOpticsLight,
            SndGunFire,
            SndGunEquip,
            SndGunUnequip,
            SndGunMagOut,
            SndGunMagIn,
            SndGunSlide,
            SndGunDry,
            MeshSmasher,
            AnimsSmLoco,
            AnimsSmAction,
            AnimsSmReact,
            AnimsSmDead,
            VoiceSmasher,
            MusMenu,
            MusRebelPath,
            MusHordeMaelstrom,
            MusHordeScavA,
            MusHordeScavB,
            MusBoomboxStay,
            MusBoomboxFade,
            SndSmStep,
            SndSmRun,
            SndSmDash,
            SndSmAim,
            SndSmShot,
            SndSmMelee,
            SndSmEffort,
            SndSmPain,
            SndSmDeath,
            SndSmArrive,
            AtlasHpbar,
            AtlasBuffs,
            AtlasAmmo,
            AtlasDpad,
            TexMuzzle,
            TexPetrochem,
            MeshCerberus,
            AnimsCbLoco,
            AnimsCbLoco2,
            AnimsCbAction,
            AnimsCbTakedown,
            AnimsCbPov,
            VoiceCbReality,
            VoiceCbWaste,
            SndCbMov,
            SndCbChase,
            SndCbAlert,
            SndCbKill,
            SndCbStep,
            SndCbAppear,
            SndCbRoam,
            FontRaj,
            MeshUnity,
            MeshUnityMag,
            MeshUnityMagNew,
            AnimsUnityBody,
            AnimsUnityWeapon,
            AnimsUnityMag,
            SndUnityFire,
            SndUnityEquip,
            SndUnityUnequip,
            SndUnityMagOut,
            SndUnityMagIn,
            SndUnitySlide,
            MeshBatHandle,
            MeshBatBase,
            AnimsBatBody,
            SndBatEquip,
            SndBatUnequip,
            SndBatSwing,
            SndBatHit,
            AtlasMakers,
            AtlasQuickhacks,
            MeshKatana,
            AnimsKatanaBody,
            SndKatanaEquip,
            SndKatanaUnequip,
            SndKatanaSwing,
            SndKatanaHit,
            MeshKatanaBase,
            MeshSor,
            MeshSorStock,
            MeshSorMag,
            MeshSorMagNew,
            AnimsSorBody,
            AnimsSorWeapon,
            AnimsSorMag,
            SndSorFire,
            SndSorEquip,
            SndSorUnequip,
            SndSorMagOut,
            SndSorMagIn,
            SndSorSlide,
            SndSorDry,
            VoiceScavM05Idle,
            VoiceScavM05Warn,
            VoiceScavM05Combat,
            VoiceScavM05Hurt,
            VoiceScavM02Idle,
            VoiceScavM02Warn,
            VoiceScavM02Combat,
            VoiceScavM02Hurt,
            VoiceScavM08Idle,
            VoiceScavM08Warn,
            VoiceScavM08Combat,
            VoiceScavM08Hurt,
            VoiceScavF06Idle,
            VoiceScavF06Warn,
            VoiceScavF06Combat,
            VoiceScavF06Hurt,
            MeshCrush,
            MeshCrushInside,
            MeshCrushMag,
            AnimsCrushBody,
            AnimsCrushWeapon,
            AnimsCrushMag,
            SndCrushFire,
            SndCrushEquip,
            SndCrushUnequip,
            SndCrushMagOut,
            SndCrushMagIn,
            SndCrushSlide,
            SndCrushDry,
            MeshCrushMagNew,
            SndBulMetal,
            SndBulConcrete,
            SndBulDirt,
            SndCantoOpen,
            SndCantoShort,
            SndCantoOff,
            SndCantoScreamM,
            SndCantoScreamF,
            SndCantoTarget,
            MeshNue,
            MeshNueSight,
            MeshNueMag,
            MeshNueMagNew,
            AnimsNueBody,
            AnimsNueWeapon,
            AnimsNueMag,
            SndNueFire,
            SndNueEquip,
            SndNueUnequip,
            SndNueMagOut,
            SndNueMagIn,
            SndNueSlide,
            SndNueDry,
            MeshNueDiodeFront,
            MeshLex,
            MeshLexMag,
            AnimsLexBody,
            AnimsLexWeapon,
            SndLexFire,
            SndLexEquip,
            SndLexUnequip,
            SndLexMagOut,
            SndLexMagIn,
            SndLexSlide,
            SndLexDry,
            MeshTest,
            AnimsTestBody,
            AnimsTestWeapon,
            SndTestFire,
            SndTestEquip,
            SndTestUnequip,
            SndTestMagOut,
            SndTestMagIn,
            SndTestSlide,
            SndTestDry,
            AnimsLexMag,
            MeshLexMagNew,
            MeshTestRcv,
            AnimsTestMag,
            MeshTestShellL,
            MeshTestShellR,
            AnimsTestRcv,
            MeshTestShellNewL,
            MeshTestShellNewR,
            MeshCop,
            MeshCopMag,
            MeshCopMagNew,
            MeshCopRcv,
            MeshCopRail,
            MeshCopStock,
            AnimsCopBody,
            AnimsCopWeapon,
            AnimsCopMag,
            AnimsCopRcv,
            SndCopFire,
            SndCopEquip,
            SndCopUnequip,
            SndCopMagOut,
            SndCopMagIn,
            SndCopSlide,
            SndCopDry,
            MeshPul,
            MeshPulMag,
            MeshPulMagNew,
            AnimsPulBody,
            AnimsPulWeapon,
            AnimsPulMag,
            SndPulFire,
            SndPulEquip,
            SndPulUnequip,
            SndPulMagOut,
            SndPulMagIn,
            SndPulSlide,
            SndPulDry,
            VoiceScavMm08Idle,
            VoiceScavMm08Warn,
            VoiceScavMm08Combat,
            VoiceScavMm08Hurt,
            VoiceScavFm02Idle,
            VoiceScavFm02Warn,
            VoiceScavFm02Combat,
            VoiceScavFm02Hurt,
            SndNrLoop,
            SndNrDone,
            SndNrCancel,
            SndNrStart,
            SndNrShort,
            SndNrShutdown,
            SndNrSanity,
            MeshGriffin,
            AnimsGriffin,
            SndGfEngine,
            SndGfCharge,
            SndGfFire,
            SndGfAlert,
            SndGfBeep,
            SndGfDeath,
            MeshKnife,
            AnimsKnifeBody,
            SndKnifeEquip,
            SndKnifeUnequip,
            SndKnifeSwing,
            SndKnifeHit,
            MeshBurya,
            MeshBuryaSight,
            MeshBuryaDiode,
            MeshBuryaMag,
            MeshBuryaMagNew,
            AnimsBuryaBody,
            AnimsBuryaWeapon,
            AnimsBuryaMag,
            SndBuryaFire,
            SndBuryaEquip,
            SndBuryaUnequip,
            SndBuryaMagOut,
            SndBuryaMagIn,
            SndBuryaSlide,
            SndBuryaDry,
            SndUmbraFire,
            MeshCleaver,
            SndCleaverEquip,
            SndCleaverSwing,
            SndCleaverHit,
            MeshKolac,
            MeshKolacHandle,
            MeshKolacMag,
            MeshKolacMagNew,
            AnimsKolacBody,
            AnimsKolacWeapon,
            AnimsKolacMag,
            SndKolacFire,
            SndKolacEquip,
            SndKolacUnequip,
            SndKolacMagOut,
            SndKolacMagIn,
            SndKolacSlide,
            SndKolacDry,
            SndKolacArm,
            SndBerserkOn,
            SndBerserkOff,
            MusBoomboxDelicate,
            SndVLaugh,
        };
    }
}
