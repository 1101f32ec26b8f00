/*
 * Defines a fixed table of animation rows. Each row is a public static readonly field built with
 * an object initializer that sets the same twelve fields: id, viewmodel, clip, rigClip, role,
 * mask, maskAlso, additive, loop, speed, hitAt and verified. Rows are grouped by viewmodel. Clip
 * names and roles repeat from group to group, so within this table only id is distinct for each
 * row. String columns that have no value hold "-" rather than null or an empty string. The All
 * array at the end collects every row in declaration order, for callers that iterate over the
 * table instead of naming a field.
 */
using UnityEngine;

namespace ChromeCompany.Sheets
{
    /// <summary>
    /// A static class, so it cannot be instantiated and holds nothing but its static fields. The
    /// runtime runs the field initializers below once, in textual order, when the type is first
    /// initialized. The All array at the bottom depends on that order: if it were moved above the
    /// rows it references, it would capture their default values instead of the built rows.
    /// </summary>
    public static class Animations
    {
        /// <summary>
        /// The first mantis row; mantis ids use the anim_ prefix. Rows without a positive hit time
        /// carry hitAt -1. That integer literal converts implicitly to the same floating type that
        /// the attack rows fill with values such as 0.22f.
        /// </summary>
        public static readonly AnimationsRow AnimEquip = new AnimationsRow {
            id = "anim_equip", viewmodel = "mantis", clip = "melee_equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Every idle row in the table loops and is not additive. The mantis sway row, further
        /// down, uses a different clip, add_melee_idle, and is additive.
        /// </summary>
        public static readonly AnimationsRow AnimIdle = new AnimationsRow {
            id = "anim_idle", viewmodel = "mantis", clip = "melee_idlepose", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// All four mantis attack steps share speed 1.15 and hitAt 0.22, and only id and clip
        /// change between steps. Retuning the combo therefore means editing all four rows.
        /// </summary>
        public static readonly AnimationsRow AnimAttack1 = new AnimationsRow {
            id = "anim_attack_1", viewmodel = "mantis", clip = "combo_attack_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.15f, hitAt = 0.22f, verified = false
        };

        /// <summary>
        /// The second combo step; its clip follows the combo_attack_0N pattern that all four mantis
        /// steps use.
        /// </summary>
        public static readonly AnimationsRow AnimAttack2 = new AnimationsRow {
            id = "anim_attack_2", viewmodel = "mantis", clip = "combo_attack_02", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.15f, hitAt = 0.22f, verified = false
        };

        /// <summary>
        /// Mantis keeps the name combo_attack_03 for its third step. Bat, katana, knife, fists and
        /// cleaver name their third step final_attack_03 instead.
        /// </summary>
        public static readonly AnimationsRow AnimAttack3 = new AnimationsRow {
            id = "anim_attack_3", viewmodel = "mantis", clip = "combo_attack_03", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.15f, hitAt = 0.22f, verified = false
        };

        /// <summary>
        /// Mantis is the only viewmodel here with a fourth attack row; every other melee group,
        /// smasher included, stops at three.
        /// </summary>
        public static readonly AnimationsRow AnimAttack4 = new AnimationsRow {
            id = "anim_attack_4", viewmodel = "mantis", clip = "combo_attack_04", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.15f, hitAt = 0.22f, verified = false
        };

        /// <summary>
        /// Like its equip counterpart, this row plays once at speed 1, is not additive, and leaves
        /// rigClip and both mask columns at "-".
        /// </summary>
        public static readonly AnimationsRow AnimUnequip = new AnimationsRow {
            id = "anim_unequip", viewmodel = "mantis", clip = "melee_unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Melee groups sprint with melee_sprint_loop, while gun groups use idlepose_sprint. Both
        /// kinds loop, and neither is additive.
        /// </summary>
        public static readonly AnimationsRow AnimSprint = new AnimationsRow {
            id = "anim_sprint", viewmodel = "mantis", clip = "melee_sprint_loop", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sway rows pair additive with loop. Melee groups take their sway from add_melee_idle, and
        /// gun groups take it from add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow AnimSway = new AnimationsRow {
            id = "anim_sway", viewmodel = "mantis", clip = "add_melee_idle", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// First-person walk rows are additive. The cerberus and smasher walk rows, by contrast,
        /// set additive to false.
        /// </summary>
        public static readonly AnimationsRow AnimWalk = new AnimationsRow {
            id = "anim_walk", viewmodel = "mantis", clip = "add_walk_melee_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// This ends the first mantis block. Mantis has no run row, matching the other melee
        /// groups. Its heal and four dodge rows are declared later, after PlsFire, and All keeps
        /// that same split order.
        /// </summary>
        public static readonly AnimationsRow AnimJog = new AnimationsRow {
            id = "anim_jog", viewmodel = "mantis", clip = "add_jog_melee_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the malorian block. Its ids use the gun_ prefix rather than the viewmodel name,
        /// so looking up rows by prefix and by viewmodel gives different keys.
        /// </summary>
        public static readonly AnimationsRow GunEquip = new AnimationsRow {
            id = "gun_equip", viewmodel = "malorian", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Gun groups idle on idlepose_shoulder. The same clip name recurs in every gun viewmodel,
        /// so clip alone never identifies a row.
        /// </summary>
        public static readonly AnimationsRow GunIdle = new AnimationsRow {
            id = "gun_idle", viewmodel = "malorian", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Reload and reload_empty are separate roles. For malorian each has its own clip, reload
        /// and empty_reload, and both play once at speed 1.
        /// </summary>
        public static readonly AnimationsRow GunReload = new AnimationsRow {
            id = "gun_reload", viewmodel = "malorian", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The partner of GunReload; the two rows differ only in id, clip and role.
        /// </summary>
        public static readonly AnimationsRow GunReloadEmpty = new AnimationsRow {
            id = "gun_reload_empty", viewmodel = "malorian", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Malorian unequip uses the plain clip name unequip. The melee groups use melee_unequip
        /// for the same role.
        /// </summary>
        public static readonly AnimationsRow GunUnequip = new AnimationsRow {
            id = "gun_unequip", viewmodel = "malorian", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Gun sprint is a looping full clip. The additive run row further down is a separate role
        /// and does not replace it.
        /// </summary>
        public static readonly AnimationsRow GunSprint = new AnimationsRow {
            id = "gun_sprint", viewmodel = "malorian", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Fire rows in the gun groups are the only rows whose rigClip is not "-"; here it is
        /// recoil_shoulder. The recoil clip is additive and plays once.
        /// </summary>
        public static readonly AnimationsRow GunFire = new AnimationsRow {
            id = "gun_fire", viewmodel = "malorian", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Gun sway is additive and looping, with add_idle_shoulder as its clip. This is the same
        /// clip name every gun group uses for sway.
        /// </summary>
        public static readonly AnimationsRow GunSway = new AnimationsRow {
            id = "gun_sway", viewmodel = "malorian", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Gun groups walk on add_walk_weapon_0, where melee groups use add_walk_melee_0. The _0
        /// suffix is part of the stored clip name.
        /// </summary>
        public static readonly AnimationsRow GunWalk = new AnimationsRow {
            id = "gun_walk", viewmodel = "malorian", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Jog follows the same pattern as walk, using add_jog_weapon_0 for gun groups and
        /// add_jog_melee_0 for melee groups.
        /// </summary>
        public static readonly AnimationsRow GunJog = new AnimationsRow {
            id = "gun_jog", viewmodel = "malorian", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The role run appears only in gun groups. Its clip, add_sprint_weapon_0, is additive and
        /// looping, unlike the full idlepose_sprint row.
        /// </summary>
        public static readonly AnimationsRow GunRun = new AnimationsRow {
            id = "gun_run", viewmodel = "malorian", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Each dodge row is additive and plays once. In every dodge row of this table, the
        /// direction suffix in the role matches the suffix in the clip name.
        /// </summary>
        public static readonly AnimationsRow GunDodgeFwd = new AnimationsRow {
            id = "gun_dodge_fwd", viewmodel = "malorian", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Backward dodge: the suffix _back appears in both the role and the clip.
        /// </summary>
        public static readonly AnimationsRow GunDodgeBack = new AnimationsRow {
            id = "gun_dodge_back", viewmodel = "malorian", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Left dodge. It differs from the other three malorian dodge rows only in its id, clip and
        /// role suffix.
        /// </summary>
        public static readonly AnimationsRow GunDodgeLeft = new AnimationsRow {
            id = "gun_dodge_left", viewmodel = "malorian", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The right dodge completes the four-way set that most gun groups declare. Kolac is the
        /// exception and declares only the back direction.
        /// </summary>
        public static readonly AnimationsRow GunDodgeRight = new AnimationsRow {
            id = "gun_dodge_right", viewmodel = "malorian", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Gun heal rows set mask to LeftShoulder, the only mask value in the table other than "-".
        /// maskAlso stays "-" here, as it does in every row.
        /// </summary>
        public static readonly AnimationsRow GunHeal = new AnimationsRow {
            id = "gun_heal", viewmodel = "malorian", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The hands viewmodel appears in this row only. Unlike the gun heal rows, it leaves mask
        /// at "-", though it shares the clip injector_01.
        /// </summary>
        public static readonly AnimationsRow HandsHeal = new AnimationsRow {
            id = "hands_heal", viewmodel = "hands", clip = "injector_01", rigClip = "-", role = "heal", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the saratoga block, which uses the smg_ id prefix. Its rows copy the malorian
        /// values field for field, apart from id and viewmodel.
        /// </summary>
        public static readonly AnimationsRow SmgEquip = new AnimationsRow {
            id = "smg_equip", viewmodel = "saratoga", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The same idle clip name as malorian. The viewmodel column is what separates the two
        /// rows.
        /// </summary>
        public static readonly AnimationsRow SmgIdle = new AnimationsRow {
            id = "smg_idle", viewmodel = "saratoga", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Saratoga reload plays at speed 1, the same as malorian. Lexington is the only gun group
        /// that slows its reloads to 0.85.
        /// </summary>
        public static readonly AnimationsRow SmgReload = new AnimationsRow {
            id = "smg_reload", viewmodel = "saratoga", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The empty-magazine variant, using clip empty_reload and the distinct role reload_empty.
        /// </summary>
        public static readonly AnimationsRow SmgReloadEmpty = new AnimationsRow {
            id = "smg_reload_empty", viewmodel = "saratoga", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Plays once and is not additive, like every other equip and unequip row in the table.
        /// </summary>
        public static readonly AnimationsRow SmgUnequip = new AnimationsRow {
            id = "smg_unequip", viewmodel = "saratoga", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// A looping, non-additive sprint on idlepose_sprint, identical in values to GunSprint.
        /// </summary>
        public static readonly AnimationsRow SmgSprint = new AnimationsRow {
            id = "smg_sprint", viewmodel = "saratoga", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Additive one-shot recoil with rigClip recoil_shoulder at speed 1. Only the crusher fire
        /// row differs from this pattern, with a speed of 1.5.
        /// </summary>
        public static readonly AnimationsRow SmgFire = new AnimationsRow {
            id = "smg_fire", viewmodel = "saratoga", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Additive looping sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow SmgSway = new AnimationsRow {
            id = "smg_sway", viewmodel = "saratoga", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Additive walk, sharing add_walk_weapon_0 with every other gun group.
        /// </summary>
        public static readonly AnimationsRow SmgWalk = new AnimationsRow {
            id = "smg_walk", viewmodel = "saratoga", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Additive jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow SmgJog = new AnimationsRow {
            id = "smg_jog", viewmodel = "saratoga", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The additive run row, separate from the full sprint row declared above it.
        /// </summary>
        public static readonly AnimationsRow SmgRun = new AnimationsRow {
            id = "smg_run", viewmodel = "saratoga", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Forward dodge: additive, one-shot, with matching fwd suffixes in role and clip.
        /// </summary>
        public static readonly AnimationsRow SmgDodgeFwd = new AnimationsRow {
            id = "smg_dodge_fwd", viewmodel = "saratoga", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Backward dodge on add_kereznikov_back.
        /// </summary>
        public static readonly AnimationsRow SmgDodgeBack = new AnimationsRow {
            id = "smg_dodge_back", viewmodel = "saratoga", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Left dodge on add_kereznikov_left.
        /// </summary>
        public static readonly AnimationsRow SmgDodgeLeft = new AnimationsRow {
            id = "smg_dodge_left", viewmodel = "saratoga", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Right dodge on add_kereznikov_right.
        /// </summary>
        public static readonly AnimationsRow SmgDodgeRight = new AnimationsRow {
            id = "smg_dodge_right", viewmodel = "saratoga", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Heal restricted to LeftShoulder through mask, with the same injector_01 clip as every
        /// heal row.
        /// </summary>
        public static readonly AnimationsRow SmgHeal = new AnimationsRow {
            id = "smg_heal", viewmodel = "saratoga", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The only fire row that is not additive and has no rig clip. It is also the only fire row
        /// with a hitAt above -1, at 0.2. The launcher viewmodel appears in no other row, and the
        /// id prefix pls_ does not match it.
        /// </summary>
        public static readonly AnimationsRow PlsFire = new AnimationsRow {
            id = "pls_fire", viewmodel = "launcher", clip = "cw_action_quick", rigClip = "-", role = "fire", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = 0.2f, verified = false
        };

        /// <summary>
        /// The mantis heal row, declared apart from the first mantis block. Like HandsHeal it
        /// leaves mask at "-", while the bat, katana, knife, fists and cleaver heal rows use
        /// LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow AnimHeal = new AnimationsRow {
            id = "anim_heal", viewmodel = "mantis", clip = "injector_01", rigClip = "-", role = "heal", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The mantis dodge rows repeat the gun dodge values: additive, one-shot, speed 1, with the
        /// shared add_kereznikov clips.
        /// </summary>
        public static readonly AnimationsRow AnimDodgeFwd = new AnimationsRow {
            id = "anim_dodge_fwd", viewmodel = "mantis", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Mantis backward dodge.
        /// </summary>
        public static readonly AnimationsRow AnimDodgeBack = new AnimationsRow {
            id = "anim_dodge_back", viewmodel = "mantis", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Mantis left dodge.
        /// </summary>
        public static readonly AnimationsRow AnimDodgeLeft = new AnimationsRow {
            id = "anim_dodge_left", viewmodel = "mantis", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Mantis right dodge, the last of the four directions for mantis.
        /// </summary>
        public static readonly AnimationsRow AnimDodgeRight = new AnimationsRow {
            id = "anim_dodge_right", viewmodel = "mantis", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the cerberus block, with ids prefixed cb_. Its clip names drop the add_ and
        /// melee_ prefixes, but its roles reuse the names from the first-person groups.
        /// </summary>
        public static readonly AnimationsRow CbIdle = new AnimationsRow {
            id = "cb_idle", viewmodel = "cerberus", clip = "idle_stand", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cerberus walk is a full clip, not additive. walk_0 keeps the _0 suffix seen in the
        /// additive walk clip names.
        /// </summary>
        public static readonly AnimationsRow CbWalk = new AnimationsRow {
            id = "cb_walk", viewmodel = "cerberus", clip = "walk_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// At 2.5 this is the highest speed in the table. Every other cerberus row keeps speed 1.
        /// </summary>
        public static readonly AnimationsRow CbSprint = new AnimationsRow {
            id = "cb_sprint", viewmodel = "cerberus", clip = "sprint_0", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 2.5f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Role taunt is shared with SmTaunt even though the clip names differ. The row plays once.
        /// </summary>
        public static readonly AnimationsRow CbLook = new AnimationsRow {
            id = "cb_look", viewmodel = "cerberus", clip = "look_around", rigClip = "-", role = "taunt", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// An attack-role row that keeps hitAt -1. The melee attack rows all carry a positive
        /// hitAt.
        /// </summary>
        public static readonly AnimationsRow CbKill = new AnimationsRow {
            id = "cb_kill", viewmodel = "cerberus", clip = "finisher_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Shares clip, role and values with CbKill. Only id and viewmodel, cerberus_pov, set it
        /// apart.
        /// </summary>
        public static readonly AnimationsRow CbpovKill = new AnimationsRow {
            id = "cbpov_kill", viewmodel = "cerberus_pov", clip = "finisher_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the smasher block, with ids prefixed sm_. Its idle clip name idle_stand matches
        /// the cerberus idle clip.
        /// </summary>
        public static readonly AnimationsRow SmIdle = new AnimationsRow {
            id = "sm_idle", viewmodel = "smasher", clip = "idle_stand", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Smasher walk runs at speed 1.5, above the 1.1 of its own sprint row. Like cerberus walk,
        /// it is not additive.
        /// </summary>
        public static readonly AnimationsRow SmWalk = new AnimationsRow {
            id = "sm_walk", viewmodel = "smasher", clip = "walk_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1.5f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Smasher sprint at 1.1. It shares clip name sprint_0 with CbSprint, which runs at 2.5.
        /// </summary>
        public static readonly AnimationsRow SmSprint = new AnimationsRow {
            id = "sm_sprint", viewmodel = "smasher", clip = "sprint_0", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1.1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The smasher melee steps share speed 1.95 and hitAt 0.5. That hitAt is the largest in the
        /// table, against 0.22 to 0.3 for the first-person melee rows.
        /// </summary>
        public static readonly AnimationsRow SmMelee1 = new AnimationsRow {
            id = "sm_melee_1", viewmodel = "smasher", clip = "melee_combo_01_p1_from_idle", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.95f, hitAt = 0.5f, verified = false
        };

        /// <summary>
        /// The second smasher step, with the same speed and hitAt as the first.
        /// </summary>
        public static readonly AnimationsRow SmMelee2 = new AnimationsRow {
            id = "sm_melee_2", viewmodel = "smasher", clip = "melee_combo_02_p1_from_idle", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.95f, hitAt = 0.5f, verified = false
        };

        /// <summary>
        /// The third and last smasher step; there is no fourth.
        /// </summary>
        public static readonly AnimationsRow SmMelee3 = new AnimationsRow {
            id = "sm_melee_3", viewmodel = "smasher", clip = "melee_combo_03_p1_from_idle", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.95f, hitAt = 0.5f, verified = false
        };

        /// <summary>
        /// Role shoot is used here only, and is distinct from the fire role of the first-person gun
        /// rows. It plays once at speed 1.5.
        /// </summary>
        public static readonly AnimationsRow SmShoot = new AnimationsRow {
            id = "sm_shoot", viewmodel = "smasher", clip = "shoot", rigClip = "-", role = "shoot", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.5f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The only row with role dash. It plays once at speed 1.5.
        /// </summary>
        public static readonly AnimationsRow SmDash = new AnimationsRow {
            id = "sm_dash", viewmodel = "smasher", clip = "dash_foward_long", rigClip = "-", role = "dash", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.5f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Shares role taunt with CbLook and plays once at speed 1.
        /// </summary>
        public static readonly AnimationsRow SmTaunt = new AnimationsRow {
            id = "sm_taunt", viewmodel = "smasher", clip = "sandevistan_activation_taunt_01", rigClip = "-", role = "taunt", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The only row with role stagger; its clip is named smashed.
        /// </summary>
        public static readonly AnimationsRow SmStagger = new AnimationsRow {
            id = "sm_stagger", viewmodel = "smasher", clip = "smashed", rigClip = "-", role = "stagger", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The only row with role death. It does not loop, so it plays once.
        /// </summary>
        public static readonly AnimationsRow SmDeath = new AnimationsRow {
            id = "sm_death", viewmodel = "smasher", clip = "death_front_head_idle", rigClip = "-", role = "death", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the unity block. Its values repeat the malorian block field for field, apart from
        /// id and viewmodel.
        /// </summary>
        public static readonly AnimationsRow UnityEquip = new AnimationsRow {
            id = "unity_equip", viewmodel = "unity", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity idle on idlepose_shoulder, looping and not additive.
        /// </summary>
        public static readonly AnimationsRow UnityIdle = new AnimationsRow {
            id = "unity_idle", viewmodel = "unity", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow UnityReload = new AnimationsRow {
            id = "unity_reload", viewmodel = "unity", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity empty reload on clip empty_reload.
        /// </summary>
        public static readonly AnimationsRow UnityReloadEmpty = new AnimationsRow {
            id = "unity_reload_empty", viewmodel = "unity", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity unequip: one-shot, not additive.
        /// </summary>
        public static readonly AnimationsRow UnityUnequip = new AnimationsRow {
            id = "unity_unequip", viewmodel = "unity", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow UnitySprint = new AnimationsRow {
            id = "unity_sprint", viewmodel = "unity", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity fire: additive recoil, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow UnityFire = new AnimationsRow {
            id = "unity_fire", viewmodel = "unity", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity sway, additive and looping.
        /// </summary>
        public static readonly AnimationsRow UnitySway = new AnimationsRow {
            id = "unity_sway", viewmodel = "unity", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow UnityWalk = new AnimationsRow {
            id = "unity_walk", viewmodel = "unity", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow UnityJog = new AnimationsRow {
            id = "unity_jog", viewmodel = "unity", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity run, additive on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow UnityRun = new AnimationsRow {
            id = "unity_run", viewmodel = "unity", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity forward dodge.
        /// </summary>
        public static readonly AnimationsRow UnityDodgeFwd = new AnimationsRow {
            id = "unity_dodge_fwd", viewmodel = "unity", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity backward dodge.
        /// </summary>
        public static readonly AnimationsRow UnityDodgeBack = new AnimationsRow {
            id = "unity_dodge_back", viewmodel = "unity", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity left dodge.
        /// </summary>
        public static readonly AnimationsRow UnityDodgeLeft = new AnimationsRow {
            id = "unity_dodge_left", viewmodel = "unity", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity right dodge.
        /// </summary>
        public static readonly AnimationsRow UnityDodgeRight = new AnimationsRow {
            id = "unity_dodge_right", viewmodel = "unity", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unity heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow UnityHeal = new AnimationsRow {
            id = "unity_heal", viewmodel = "unity", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the bat block. Bat is the one melee group besides mantis that declares dodge
        /// rows.
        /// </summary>
        public static readonly AnimationsRow BatEquip = new AnimationsRow {
            id = "bat_equip", viewmodel = "bat", clip = "melee_equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat idle uses the shared melee_idlepose clip.
        /// </summary>
        public static readonly AnimationsRow BatIdle = new AnimationsRow {
            id = "bat_idle", viewmodel = "bat", clip = "melee_idlepose", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat attacks share speed 1.5 and hitAt 0.3. Mantis uses 1.15 and 0.22 for the same role.
        /// </summary>
        public static readonly AnimationsRow BatAttack1 = new AnimationsRow {
            id = "bat_attack_1", viewmodel = "bat", clip = "combo_attack_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.5f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The second bat step, with the same speed and hitAt as the first.
        /// </summary>
        public static readonly AnimationsRow BatAttack2 = new AnimationsRow {
            id = "bat_attack_2", viewmodel = "bat", clip = "combo_attack_02", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.5f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The third bat step switches to final_attack_03, where mantis keeps the combo_ naming.
        /// </summary>
        public static readonly AnimationsRow BatAttack3 = new AnimationsRow {
            id = "bat_attack_3", viewmodel = "bat", clip = "final_attack_03", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.5f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// Bat unequip on melee_unequip.
        /// </summary>
        public static readonly AnimationsRow BatUnequip = new AnimationsRow {
            id = "bat_unequip", viewmodel = "bat", clip = "melee_unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat sprint on melee_sprint_loop, looping and not additive.
        /// </summary>
        public static readonly AnimationsRow BatSprint = new AnimationsRow {
            id = "bat_sprint", viewmodel = "bat", clip = "melee_sprint_loop", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat sway on add_melee_idle.
        /// </summary>
        public static readonly AnimationsRow BatSway = new AnimationsRow {
            id = "bat_sway", viewmodel = "bat", clip = "add_melee_idle", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat walk on add_walk_melee_0.
        /// </summary>
        public static readonly AnimationsRow BatWalk = new AnimationsRow {
            id = "bat_walk", viewmodel = "bat", clip = "add_walk_melee_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat jog, additive and looping. Bat has no run row.
        /// </summary>
        public static readonly AnimationsRow BatJog = new AnimationsRow {
            id = "bat_jog", viewmodel = "bat", clip = "add_jog_melee_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat forward dodge, sharing the add_kereznikov clip names with the gun groups.
        /// </summary>
        public static readonly AnimationsRow BatDodgeFwd = new AnimationsRow {
            id = "bat_dodge_fwd", viewmodel = "bat", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat backward dodge.
        /// </summary>
        public static readonly AnimationsRow BatDodgeBack = new AnimationsRow {
            id = "bat_dodge_back", viewmodel = "bat", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat left dodge.
        /// </summary>
        public static readonly AnimationsRow BatDodgeLeft = new AnimationsRow {
            id = "bat_dodge_left", viewmodel = "bat", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat right dodge.
        /// </summary>
        public static readonly AnimationsRow BatDodgeRight = new AnimationsRow {
            id = "bat_dodge_right", viewmodel = "bat", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Bat heal, masked to LeftShoulder, unlike the mantis heal row.
        /// </summary>
        public static readonly AnimationsRow BatHeal = new AnimationsRow {
            id = "bat_heal", viewmodel = "bat", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the katana block. Katana declares no dodge or run rows.
        /// </summary>
        public static readonly AnimationsRow KatanaEquip = new AnimationsRow {
            id = "katana_equip", viewmodel = "katana", clip = "melee_equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Katana idle on melee_idlepose.
        /// </summary>
        public static readonly AnimationsRow KatanaIdle = new AnimationsRow {
            id = "katana_idle", viewmodel = "katana", clip = "melee_idlepose", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Katana attacks run at speed 2, the fastest of the first-person attack rows, with hitAt
        /// 0.3.
        /// </summary>
        public static readonly AnimationsRow KatanaAttack1 = new AnimationsRow {
            id = "katana_attack_1", viewmodel = "katana", clip = "combo_attack_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 2f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The second katana step, with the same values as the first.
        /// </summary>
        public static readonly AnimationsRow KatanaAttack2 = new AnimationsRow {
            id = "katana_attack_2", viewmodel = "katana", clip = "combo_attack_02", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 2f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The third katana step, on final_attack_03.
        /// </summary>
        public static readonly AnimationsRow KatanaAttack3 = new AnimationsRow {
            id = "katana_attack_3", viewmodel = "katana", clip = "final_attack_03", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 2f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// Katana unequip on melee_unequip.
        /// </summary>
        public static readonly AnimationsRow KatanaUnequip = new AnimationsRow {
            id = "katana_unequip", viewmodel = "katana", clip = "melee_unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Katana sprint on melee_sprint_loop.
        /// </summary>
        public static readonly AnimationsRow KatanaSprint = new AnimationsRow {
            id = "katana_sprint", viewmodel = "katana", clip = "melee_sprint_loop", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Katana sway on add_melee_idle.
        /// </summary>
        public static readonly AnimationsRow KatanaSway = new AnimationsRow {
            id = "katana_sway", viewmodel = "katana", clip = "add_melee_idle", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Katana walk on add_walk_melee_0.
        /// </summary>
        public static readonly AnimationsRow KatanaWalk = new AnimationsRow {
            id = "katana_walk", viewmodel = "katana", clip = "add_walk_melee_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Katana jog on add_jog_melee_0.
        /// </summary>
        public static readonly AnimationsRow KatanaJog = new AnimationsRow {
            id = "katana_jog", viewmodel = "katana", clip = "add_jog_melee_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Katana heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow KatanaHeal = new AnimationsRow {
            id = "katana_heal", viewmodel = "katana", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the block whose ids use sor_ while the viewmodel column reads sor22. A lookup by
        /// id prefix and a lookup by viewmodel therefore use different strings.
        /// </summary>
        public static readonly AnimationsRow SorEquip = new AnimationsRow {
            id = "sor_equip", viewmodel = "sor22", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow SorIdle = new AnimationsRow {
            id = "sor_idle", viewmodel = "sor22", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow SorReload = new AnimationsRow {
            id = "sor_reload", viewmodel = "sor22", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor empty reload on empty_reload.
        /// </summary>
        public static readonly AnimationsRow SorReloadEmpty = new AnimationsRow {
            id = "sor_reload_empty", viewmodel = "sor22", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow SorUnequip = new AnimationsRow {
            id = "sor_unequip", viewmodel = "sor22", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow SorSprint = new AnimationsRow {
            id = "sor_sprint", viewmodel = "sor22", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow SorFire = new AnimationsRow {
            id = "sor_fire", viewmodel = "sor22", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow SorSway = new AnimationsRow {
            id = "sor_sway", viewmodel = "sor22", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow SorWalk = new AnimationsRow {
            id = "sor_walk", viewmodel = "sor22", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow SorJog = new AnimationsRow {
            id = "sor_jog", viewmodel = "sor22", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow SorRun = new AnimationsRow {
            id = "sor_run", viewmodel = "sor22", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor forward dodge.
        /// </summary>
        public static readonly AnimationsRow SorDodgeFwd = new AnimationsRow {
            id = "sor_dodge_fwd", viewmodel = "sor22", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor backward dodge.
        /// </summary>
        public static readonly AnimationsRow SorDodgeBack = new AnimationsRow {
            id = "sor_dodge_back", viewmodel = "sor22", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor left dodge.
        /// </summary>
        public static readonly AnimationsRow SorDodgeLeft = new AnimationsRow {
            id = "sor_dodge_left", viewmodel = "sor22", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor right dodge.
        /// </summary>
        public static readonly AnimationsRow SorDodgeRight = new AnimationsRow {
            id = "sor_dodge_right", viewmodel = "sor22", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Sor heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow SorHeal = new AnimationsRow {
            id = "sor_heal", viewmodel = "sor22", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the crusher block, whose ids are prefixed crush_.
        /// </summary>
        public static readonly AnimationsRow CrushEquip = new AnimationsRow {
            id = "crush_equip", viewmodel = "crusher", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow CrushIdle = new AnimationsRow {
            id = "crush_idle", viewmodel = "crusher", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow CrushReload = new AnimationsRow {
            id = "crush_reload", viewmodel = "crusher", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher empty reload on empty_reload.
        /// </summary>
        public static readonly AnimationsRow CrushReloadEmpty = new AnimationsRow {
            id = "crush_reload_empty", viewmodel = "crusher", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow CrushUnequip = new AnimationsRow {
            id = "crush_unequip", viewmodel = "crusher", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow CrushSprint = new AnimationsRow {
            id = "crush_sprint", viewmodel = "crusher", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The only fire row with a speed other than 1, at 1.5. Its other values match the other
        /// gun fire rows.
        /// </summary>
        public static readonly AnimationsRow CrushFire = new AnimationsRow {
            id = "crush_fire", viewmodel = "crusher", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1.5f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow CrushSway = new AnimationsRow {
            id = "crush_sway", viewmodel = "crusher", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow CrushWalk = new AnimationsRow {
            id = "crush_walk", viewmodel = "crusher", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow CrushJog = new AnimationsRow {
            id = "crush_jog", viewmodel = "crusher", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow CrushRun = new AnimationsRow {
            id = "crush_run", viewmodel = "crusher", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher forward dodge.
        /// </summary>
        public static readonly AnimationsRow CrushDodgeFwd = new AnimationsRow {
            id = "crush_dodge_fwd", viewmodel = "crusher", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher backward dodge.
        /// </summary>
        public static readonly AnimationsRow CrushDodgeBack = new AnimationsRow {
            id = "crush_dodge_back", viewmodel = "crusher", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher left dodge.
        /// </summary>
        public static readonly AnimationsRow CrushDodgeLeft = new AnimationsRow {
            id = "crush_dodge_left", viewmodel = "crusher", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher right dodge.
        /// </summary>
        public static readonly AnimationsRow CrushDodgeRight = new AnimationsRow {
            id = "crush_dodge_right", viewmodel = "crusher", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Crusher heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow CrushHeal = new AnimationsRow {
            id = "crush_heal", viewmodel = "crusher", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the nue block. Its values repeat the malorian pattern apart from id and
        /// viewmodel.
        /// </summary>
        public static readonly AnimationsRow NueEquip = new AnimationsRow {
            id = "nue_equip", viewmodel = "nue", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow NueIdle = new AnimationsRow {
            id = "nue_idle", viewmodel = "nue", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow NueReload = new AnimationsRow {
            id = "nue_reload", viewmodel = "nue", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue empty reload on empty_reload.
        /// </summary>
        public static readonly AnimationsRow NueReloadEmpty = new AnimationsRow {
            id = "nue_reload_empty", viewmodel = "nue", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow NueUnequip = new AnimationsRow {
            id = "nue_unequip", viewmodel = "nue", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow NueSprint = new AnimationsRow {
            id = "nue_sprint", viewmodel = "nue", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow NueFire = new AnimationsRow {
            id = "nue_fire", viewmodel = "nue", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow NueSway = new AnimationsRow {
            id = "nue_sway", viewmodel = "nue", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow NueWalk = new AnimationsRow {
            id = "nue_walk", viewmodel = "nue", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow NueJog = new AnimationsRow {
            id = "nue_jog", viewmodel = "nue", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow NueRun = new AnimationsRow {
            id = "nue_run", viewmodel = "nue", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue forward dodge.
        /// </summary>
        public static readonly AnimationsRow NueDodgeFwd = new AnimationsRow {
            id = "nue_dodge_fwd", viewmodel = "nue", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue backward dodge.
        /// </summary>
        public static readonly AnimationsRow NueDodgeBack = new AnimationsRow {
            id = "nue_dodge_back", viewmodel = "nue", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue left dodge.
        /// </summary>
        public static readonly AnimationsRow NueDodgeLeft = new AnimationsRow {
            id = "nue_dodge_left", viewmodel = "nue", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue right dodge.
        /// </summary>
        public static readonly AnimationsRow NueDodgeRight = new AnimationsRow {
            id = "nue_dodge_right", viewmodel = "nue", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Nue heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow NueHeal = new AnimationsRow {
            id = "nue_heal", viewmodel = "nue", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the lexington block, whose ids use the lex_ prefix.
        /// </summary>
        public static readonly AnimationsRow LexEquip = new AnimationsRow {
            id = "lex_equip", viewmodel = "lexington", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow LexIdle = new AnimationsRow {
            id = "lex_idle", viewmodel = "lexington", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington reloads at 0.85. Apart from the fists attack rows at 0.5, the two lexington
        /// reload rows are the only ones below speed 1.
        /// </summary>
        public static readonly AnimationsRow LexReload = new AnimationsRow {
            id = "lex_reload", viewmodel = "lexington", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 0.85f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The empty reload matches the 0.85 of the plain reload, so both reload paths share one
        /// speed.
        /// </summary>
        public static readonly AnimationsRow LexReloadEmpty = new AnimationsRow {
            id = "lex_reload_empty", viewmodel = "lexington", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 0.85f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington unequip at speed 1.
        /// </summary>
        public static readonly AnimationsRow LexUnequip = new AnimationsRow {
            id = "lex_unequip", viewmodel = "lexington", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow LexSprint = new AnimationsRow {
            id = "lex_sprint", viewmodel = "lexington", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington fire at speed 1, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow LexFire = new AnimationsRow {
            id = "lex_fire", viewmodel = "lexington", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow LexSway = new AnimationsRow {
            id = "lex_sway", viewmodel = "lexington", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow LexWalk = new AnimationsRow {
            id = "lex_walk", viewmodel = "lexington", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow LexJog = new AnimationsRow {
            id = "lex_jog", viewmodel = "lexington", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow LexRun = new AnimationsRow {
            id = "lex_run", viewmodel = "lexington", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington forward dodge.
        /// </summary>
        public static readonly AnimationsRow LexDodgeFwd = new AnimationsRow {
            id = "lex_dodge_fwd", viewmodel = "lexington", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington backward dodge.
        /// </summary>
        public static readonly AnimationsRow LexDodgeBack = new AnimationsRow {
            id = "lex_dodge_back", viewmodel = "lexington", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington left dodge.
        /// </summary>
        public static readonly AnimationsRow LexDodgeLeft = new AnimationsRow {
            id = "lex_dodge_left", viewmodel = "lexington", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington right dodge.
        /// </summary>
        public static readonly AnimationsRow LexDodgeRight = new AnimationsRow {
            id = "lex_dodge_right", viewmodel = "lexington", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lexington heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow LexHeal = new AnimationsRow {
            id = "lex_heal", viewmodel = "lexington", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the block whose ids use test_ while the viewmodel column reads testera.
        /// </summary>
        public static readonly AnimationsRow TestEquip = new AnimationsRow {
            id = "test_equip", viewmodel = "testera", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow TestIdle = new AnimationsRow {
            id = "test_idle", viewmodel = "testera", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Both testera reload rows name the same clip, empty_reload. Only id and role tell them
        /// apart.
        /// </summary>
        public static readonly AnimationsRow TestReload = new AnimationsRow {
            id = "test_reload", viewmodel = "testera", clip = "empty_reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Shares its clip with TestReload, above. Here the role is reload_empty.
        /// </summary>
        public static readonly AnimationsRow TestReloadEmpty = new AnimationsRow {
            id = "test_reload_empty", viewmodel = "testera", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow TestUnequip = new AnimationsRow {
            id = "test_unequip", viewmodel = "testera", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow TestSprint = new AnimationsRow {
            id = "test_sprint", viewmodel = "testera", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow TestFire = new AnimationsRow {
            id = "test_fire", viewmodel = "testera", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow TestSway = new AnimationsRow {
            id = "test_sway", viewmodel = "testera", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow TestWalk = new AnimationsRow {
            id = "test_walk", viewmodel = "testera", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow TestJog = new AnimationsRow {
            id = "test_jog", viewmodel = "testera", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow TestRun = new AnimationsRow {
            id = "test_run", viewmodel = "testera", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera forward dodge.
        /// </summary>
        public static readonly AnimationsRow TestDodgeFwd = new AnimationsRow {
            id = "test_dodge_fwd", viewmodel = "testera", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera backward dodge.
        /// </summary>
        public static readonly AnimationsRow TestDodgeBack = new AnimationsRow {
            id = "test_dodge_back", viewmodel = "testera", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera left dodge.
        /// </summary>
        public static readonly AnimationsRow TestDodgeLeft = new AnimationsRow {
            id = "test_dodge_left", viewmodel = "testera", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera right dodge.
        /// </summary>
        public static readonly AnimationsRow TestDodgeRight = new AnimationsRow {
            id = "test_dodge_right", viewmodel = "testera", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Testera heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow TestHeal = new AnimationsRow {
            id = "test_heal", viewmodel = "testera", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the copperhead block, with ids prefixed cop_.
        /// </summary>
        public static readonly AnimationsRow CopEquip = new AnimationsRow {
            id = "cop_equip", viewmodel = "copperhead", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow CopIdle = new AnimationsRow {
            id = "cop_idle", viewmodel = "copperhead", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow CopReload = new AnimationsRow {
            id = "cop_reload", viewmodel = "copperhead", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead empty reload on empty_reload.
        /// </summary>
        public static readonly AnimationsRow CopReloadEmpty = new AnimationsRow {
            id = "cop_reload_empty", viewmodel = "copperhead", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow CopUnequip = new AnimationsRow {
            id = "cop_unequip", viewmodel = "copperhead", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow CopSprint = new AnimationsRow {
            id = "cop_sprint", viewmodel = "copperhead", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow CopFire = new AnimationsRow {
            id = "cop_fire", viewmodel = "copperhead", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow CopSway = new AnimationsRow {
            id = "cop_sway", viewmodel = "copperhead", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow CopWalk = new AnimationsRow {
            id = "cop_walk", viewmodel = "copperhead", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow CopJog = new AnimationsRow {
            id = "cop_jog", viewmodel = "copperhead", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow CopRun = new AnimationsRow {
            id = "cop_run", viewmodel = "copperhead", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead forward dodge.
        /// </summary>
        public static readonly AnimationsRow CopDodgeFwd = new AnimationsRow {
            id = "cop_dodge_fwd", viewmodel = "copperhead", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead backward dodge.
        /// </summary>
        public static readonly AnimationsRow CopDodgeBack = new AnimationsRow {
            id = "cop_dodge_back", viewmodel = "copperhead", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead left dodge.
        /// </summary>
        public static readonly AnimationsRow CopDodgeLeft = new AnimationsRow {
            id = "cop_dodge_left", viewmodel = "copperhead", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead right dodge.
        /// </summary>
        public static readonly AnimationsRow CopDodgeRight = new AnimationsRow {
            id = "cop_dodge_right", viewmodel = "copperhead", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Copperhead heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow CopHeal = new AnimationsRow {
            id = "cop_heal", viewmodel = "copperhead", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the pulsar block, with ids prefixed pul_.
        /// </summary>
        public static readonly AnimationsRow PulEquip = new AnimationsRow {
            id = "pul_equip", viewmodel = "pulsar", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow PulIdle = new AnimationsRow {
            id = "pul_idle", viewmodel = "pulsar", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow PulReload = new AnimationsRow {
            id = "pul_reload", viewmodel = "pulsar", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar empty reload on empty_reload.
        /// </summary>
        public static readonly AnimationsRow PulReloadEmpty = new AnimationsRow {
            id = "pul_reload_empty", viewmodel = "pulsar", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow PulUnequip = new AnimationsRow {
            id = "pul_unequip", viewmodel = "pulsar", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow PulSprint = new AnimationsRow {
            id = "pul_sprint", viewmodel = "pulsar", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow PulFire = new AnimationsRow {
            id = "pul_fire", viewmodel = "pulsar", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow PulSway = new AnimationsRow {
            id = "pul_sway", viewmodel = "pulsar", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow PulWalk = new AnimationsRow {
            id = "pul_walk", viewmodel = "pulsar", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow PulJog = new AnimationsRow {
            id = "pul_jog", viewmodel = "pulsar", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow PulRun = new AnimationsRow {
            id = "pul_run", viewmodel = "pulsar", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar forward dodge.
        /// </summary>
        public static readonly AnimationsRow PulDodgeFwd = new AnimationsRow {
            id = "pul_dodge_fwd", viewmodel = "pulsar", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar backward dodge.
        /// </summary>
        public static readonly AnimationsRow PulDodgeBack = new AnimationsRow {
            id = "pul_dodge_back", viewmodel = "pulsar", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar left dodge.
        /// </summary>
        public static readonly AnimationsRow PulDodgeLeft = new AnimationsRow {
            id = "pul_dodge_left", viewmodel = "pulsar", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar right dodge.
        /// </summary>
        public static readonly AnimationsRow PulDodgeRight = new AnimationsRow {
            id = "pul_dodge_right", viewmodel = "pulsar", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Pulsar heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow PulHeal = new AnimationsRow {
            id = "pul_heal", viewmodel = "pulsar", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the knife block. Like katana, it declares no dodge or run rows.
        /// </summary>
        public static readonly AnimationsRow KnifeEquip = new AnimationsRow {
            id = "knife_equip", viewmodel = "knife", clip = "melee_equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Knife idle on melee_idlepose.
        /// </summary>
        public static readonly AnimationsRow KnifeIdle = new AnimationsRow {
            id = "knife_idle", viewmodel = "knife", clip = "melee_idlepose", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Knife attacks keep speed 1 with hitAt 0.3, the same pair that the cleaver attack rows
        /// use.
        /// </summary>
        public static readonly AnimationsRow KnifeAttack1 = new AnimationsRow {
            id = "knife_attack_1", viewmodel = "knife", clip = "combo_attack_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The second knife step, with the same values as the first.
        /// </summary>
        public static readonly AnimationsRow KnifeAttack2 = new AnimationsRow {
            id = "knife_attack_2", viewmodel = "knife", clip = "combo_attack_02", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The third knife step, on final_attack_03.
        /// </summary>
        public static readonly AnimationsRow KnifeAttack3 = new AnimationsRow {
            id = "knife_attack_3", viewmodel = "knife", clip = "final_attack_03", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// Knife unequip on melee_unequip.
        /// </summary>
        public static readonly AnimationsRow KnifeUnequip = new AnimationsRow {
            id = "knife_unequip", viewmodel = "knife", clip = "melee_unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Knife sprint on melee_sprint_loop.
        /// </summary>
        public static readonly AnimationsRow KnifeSprint = new AnimationsRow {
            id = "knife_sprint", viewmodel = "knife", clip = "melee_sprint_loop", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Knife sway on add_melee_idle.
        /// </summary>
        public static readonly AnimationsRow KnifeSway = new AnimationsRow {
            id = "knife_sway", viewmodel = "knife", clip = "add_melee_idle", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Knife walk on add_walk_melee_0.
        /// </summary>
        public static readonly AnimationsRow KnifeWalk = new AnimationsRow {
            id = "knife_walk", viewmodel = "knife", clip = "add_walk_melee_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Knife jog on add_jog_melee_0.
        /// </summary>
        public static readonly AnimationsRow KnifeJog = new AnimationsRow {
            id = "knife_jog", viewmodel = "knife", clip = "add_jog_melee_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Knife heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow KnifeHeal = new AnimationsRow {
            id = "knife_heal", viewmodel = "knife", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the fists block, a melee group without dodge or run rows.
        /// </summary>
        public static readonly AnimationsRow FistsEquip = new AnimationsRow {
            id = "fists_equip", viewmodel = "fists", clip = "melee_equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Fists idle on melee_idlepose.
        /// </summary>
        public static readonly AnimationsRow FistsIdle = new AnimationsRow {
            id = "fists_idle", viewmodel = "fists", clip = "melee_idlepose", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Speed 0.5 is the lowest in the table, and hitAt 0.12 is the smallest positive hitAt; all
        /// three fists steps share both values.
        /// </summary>
        public static readonly AnimationsRow FistsAttack1 = new AnimationsRow {
            id = "fists_attack_1", viewmodel = "fists", clip = "combo_attack_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 0.5f, hitAt = 0.12f, verified = false
        };

        /// <summary>
        /// The second fists step, with the same speed and hitAt as the first.
        /// </summary>
        public static readonly AnimationsRow FistsAttack2 = new AnimationsRow {
            id = "fists_attack_2", viewmodel = "fists", clip = "combo_attack_02", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 0.5f, hitAt = 0.12f, verified = false
        };

        /// <summary>
        /// The third fists step, on final_attack_03.
        /// </summary>
        public static readonly AnimationsRow FistsAttack3 = new AnimationsRow {
            id = "fists_attack_3", viewmodel = "fists", clip = "final_attack_03", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 0.5f, hitAt = 0.12f, verified = false
        };

        /// <summary>
        /// Fists unequip at speed 1, twice the speed value of the fists attacks.
        /// </summary>
        public static readonly AnimationsRow FistsUnequip = new AnimationsRow {
            id = "fists_unequip", viewmodel = "fists", clip = "melee_unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Fists sprint on melee_sprint_loop.
        /// </summary>
        public static readonly AnimationsRow FistsSprint = new AnimationsRow {
            id = "fists_sprint", viewmodel = "fists", clip = "melee_sprint_loop", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Fists sway on add_melee_idle.
        /// </summary>
        public static readonly AnimationsRow FistsSway = new AnimationsRow {
            id = "fists_sway", viewmodel = "fists", clip = "add_melee_idle", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Fists walk on add_walk_melee_0.
        /// </summary>
        public static readonly AnimationsRow FistsWalk = new AnimationsRow {
            id = "fists_walk", viewmodel = "fists", clip = "add_walk_melee_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Fists jog on add_jog_melee_0.
        /// </summary>
        public static readonly AnimationsRow FistsJog = new AnimationsRow {
            id = "fists_jog", viewmodel = "fists", clip = "add_jog_melee_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Fists heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow FistsHeal = new AnimationsRow {
            id = "fists_heal", viewmodel = "fists", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the burya block. Its values repeat the malorian pattern apart from id and
        /// viewmodel.
        /// </summary>
        public static readonly AnimationsRow BuryaEquip = new AnimationsRow {
            id = "burya_equip", viewmodel = "burya", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow BuryaIdle = new AnimationsRow {
            id = "burya_idle", viewmodel = "burya", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow BuryaReload = new AnimationsRow {
            id = "burya_reload", viewmodel = "burya", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya empty reload on empty_reload.
        /// </summary>
        public static readonly AnimationsRow BuryaReloadEmpty = new AnimationsRow {
            id = "burya_reload_empty", viewmodel = "burya", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow BuryaUnequip = new AnimationsRow {
            id = "burya_unequip", viewmodel = "burya", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow BuryaSprint = new AnimationsRow {
            id = "burya_sprint", viewmodel = "burya", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow BuryaFire = new AnimationsRow {
            id = "burya_fire", viewmodel = "burya", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow BuryaSway = new AnimationsRow {
            id = "burya_sway", viewmodel = "burya", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow BuryaWalk = new AnimationsRow {
            id = "burya_walk", viewmodel = "burya", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow BuryaJog = new AnimationsRow {
            id = "burya_jog", viewmodel = "burya", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow BuryaRun = new AnimationsRow {
            id = "burya_run", viewmodel = "burya", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya forward dodge.
        /// </summary>
        public static readonly AnimationsRow BuryaDodgeFwd = new AnimationsRow {
            id = "burya_dodge_fwd", viewmodel = "burya", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya backward dodge.
        /// </summary>
        public static readonly AnimationsRow BuryaDodgeBack = new AnimationsRow {
            id = "burya_dodge_back", viewmodel = "burya", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya left dodge.
        /// </summary>
        public static readonly AnimationsRow BuryaDodgeLeft = new AnimationsRow {
            id = "burya_dodge_left", viewmodel = "burya", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya right dodge.
        /// </summary>
        public static readonly AnimationsRow BuryaDodgeRight = new AnimationsRow {
            id = "burya_dodge_right", viewmodel = "burya", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Burya heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow BuryaHeal = new AnimationsRow {
            id = "burya_heal", viewmodel = "burya", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the cleaver block, a melee group without dodge or run rows.
        /// </summary>
        public static readonly AnimationsRow CleaverEquip = new AnimationsRow {
            id = "cleaver_equip", viewmodel = "cleaver", clip = "melee_equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cleaver idle on melee_idlepose.
        /// </summary>
        public static readonly AnimationsRow CleaverIdle = new AnimationsRow {
            id = "cleaver_idle", viewmodel = "cleaver", clip = "melee_idlepose", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cleaver attacks use speed 1 and hitAt 0.3, the same as the knife attacks.
        /// </summary>
        public static readonly AnimationsRow CleaverAttack1 = new AnimationsRow {
            id = "cleaver_attack_1", viewmodel = "cleaver", clip = "combo_attack_01", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The second cleaver step, with the same values as the first.
        /// </summary>
        public static readonly AnimationsRow CleaverAttack2 = new AnimationsRow {
            id = "cleaver_attack_2", viewmodel = "cleaver", clip = "combo_attack_02", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// The third cleaver step, on final_attack_03.
        /// </summary>
        public static readonly AnimationsRow CleaverAttack3 = new AnimationsRow {
            id = "cleaver_attack_3", viewmodel = "cleaver", clip = "final_attack_03", rigClip = "-", role = "attack", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = 0.3f, verified = false
        };

        /// <summary>
        /// Cleaver unequip on melee_unequip.
        /// </summary>
        public static readonly AnimationsRow CleaverUnequip = new AnimationsRow {
            id = "cleaver_unequip", viewmodel = "cleaver", clip = "melee_unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cleaver sprint on melee_sprint_loop.
        /// </summary>
        public static readonly AnimationsRow CleaverSprint = new AnimationsRow {
            id = "cleaver_sprint", viewmodel = "cleaver", clip = "melee_sprint_loop", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cleaver sway on add_melee_idle.
        /// </summary>
        public static readonly AnimationsRow CleaverSway = new AnimationsRow {
            id = "cleaver_sway", viewmodel = "cleaver", clip = "add_melee_idle", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cleaver walk on add_walk_melee_0.
        /// </summary>
        public static readonly AnimationsRow CleaverWalk = new AnimationsRow {
            id = "cleaver_walk", viewmodel = "cleaver", clip = "add_walk_melee_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cleaver jog on add_jog_melee_0.
        /// </summary>
        public static readonly AnimationsRow CleaverJog = new AnimationsRow {
            id = "cleaver_jog", viewmodel = "cleaver", clip = "add_jog_melee_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Cleaver heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow CleaverHeal = new AnimationsRow {
            id = "cleaver_heal", viewmodel = "cleaver", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the kolac block, a gun group with one dodge row instead of four.
        /// </summary>
        public static readonly AnimationsRow KolacEquip = new AnimationsRow {
            id = "kolac_equip", viewmodel = "kolac", clip = "equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac idle on idlepose_shoulder.
        /// </summary>
        public static readonly AnimationsRow KolacIdle = new AnimationsRow {
            id = "kolac_idle", viewmodel = "kolac", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac reload at speed 1.
        /// </summary>
        public static readonly AnimationsRow KolacReload = new AnimationsRow {
            id = "kolac_reload", viewmodel = "kolac", clip = "reload", rigClip = "-", role = "reload", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac empty reload on empty_reload.
        /// </summary>
        public static readonly AnimationsRow KolacReloadEmpty = new AnimationsRow {
            id = "kolac_reload_empty", viewmodel = "kolac", clip = "empty_reload", rigClip = "-", role = "reload_empty", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac unequip, plays once.
        /// </summary>
        public static readonly AnimationsRow KolacUnequip = new AnimationsRow {
            id = "kolac_unequip", viewmodel = "kolac", clip = "unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow KolacSprint = new AnimationsRow {
            id = "kolac_sprint", viewmodel = "kolac", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow KolacFire = new AnimationsRow {
            id = "kolac_fire", viewmodel = "kolac", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow KolacSway = new AnimationsRow {
            id = "kolac_sway", viewmodel = "kolac", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow KolacWalk = new AnimationsRow {
            id = "kolac_walk", viewmodel = "kolac", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow KolacJog = new AnimationsRow {
            id = "kolac_jog", viewmodel = "kolac", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow KolacRun = new AnimationsRow {
            id = "kolac_run", viewmodel = "kolac", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The only kolac dodge row. A search for kolac with role dodge_fwd, dodge_left or
        /// dodge_right finds no match in this table.
        /// </summary>
        public static readonly AnimationsRow KolacDodgeBack = new AnimationsRow {
            id = "kolac_dodge_back", viewmodel = "kolac", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Kolac heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow KolacHeal = new AnimationsRow {
            id = "kolac_heal", viewmodel = "kolac", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Starts the slaught block. Its equip, unequip and throw clips are the only clip names in
        /// the table that contain a colon-separated prefix.
        /// </summary>
        public static readonly AnimationsRow SlaughtEquip = new AnimationsRow {
            id = "slaught_equip", viewmodel = "slaught", clip = "slaught_unity_anims:equip", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught idle uses the plain idlepose_shoulder name. Slaught declares no reload or
        /// reload_empty rows.
        /// </summary>
        public static readonly AnimationsRow SlaughtIdle = new AnimationsRow {
            id = "slaught_idle", viewmodel = "slaught", clip = "idlepose_shoulder", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Unequip uses the same slaught_unity_anims: prefix as SlaughtEquip.
        /// </summary>
        public static readonly AnimationsRow SlaughtUnequip = new AnimationsRow {
            id = "slaught_unequip", viewmodel = "slaught", clip = "slaught_unity_anims:unequip", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught sprint on idlepose_sprint.
        /// </summary>
        public static readonly AnimationsRow SlaughtSprint = new AnimationsRow {
            id = "slaught_sprint", viewmodel = "slaught", clip = "idlepose_sprint", rigClip = "-", role = "sprint", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught fire, additive, with rigClip recoil_shoulder.
        /// </summary>
        public static readonly AnimationsRow SlaughtFire = new AnimationsRow {
            id = "slaught_fire", viewmodel = "slaught", clip = "add_recoil_single_shot_shoulder", rigClip = "recoil_shoulder", role = "fire", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught sway on add_idle_shoulder.
        /// </summary>
        public static readonly AnimationsRow SlaughtSway = new AnimationsRow {
            id = "slaught_sway", viewmodel = "slaught", clip = "add_idle_shoulder", rigClip = "-", role = "sway", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught walk on add_walk_weapon_0.
        /// </summary>
        public static readonly AnimationsRow SlaughtWalk = new AnimationsRow {
            id = "slaught_walk", viewmodel = "slaught", clip = "add_walk_weapon_0", rigClip = "-", role = "walk", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught jog on add_jog_weapon_0.
        /// </summary>
        public static readonly AnimationsRow SlaughtJog = new AnimationsRow {
            id = "slaught_jog", viewmodel = "slaught", clip = "add_jog_weapon_0", rigClip = "-", role = "jog", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught run on add_sprint_weapon_0.
        /// </summary>
        public static readonly AnimationsRow SlaughtRun = new AnimationsRow {
            id = "slaught_run", viewmodel = "slaught", clip = "add_sprint_weapon_0", rigClip = "-", role = "run", mask = "-", maskAlso = "-", additive = true, loop = true, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught forward dodge.
        /// </summary>
        public static readonly AnimationsRow SlaughtDodgeFwd = new AnimationsRow {
            id = "slaught_dodge_fwd", viewmodel = "slaught", clip = "add_kereznikov_fwd", rigClip = "-", role = "dodge_fwd", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught backward dodge.
        /// </summary>
        public static readonly AnimationsRow SlaughtDodgeBack = new AnimationsRow {
            id = "slaught_dodge_back", viewmodel = "slaught", clip = "add_kereznikov_back", rigClip = "-", role = "dodge_back", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught left dodge.
        /// </summary>
        public static readonly AnimationsRow SlaughtDodgeLeft = new AnimationsRow {
            id = "slaught_dodge_left", viewmodel = "slaught", clip = "add_kereznikov_left", rigClip = "-", role = "dodge_left", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught right dodge.
        /// </summary>
        public static readonly AnimationsRow SlaughtDodgeRight = new AnimationsRow {
            id = "slaught_dodge_right", viewmodel = "slaught", clip = "add_kereznikov_right", rigClip = "-", role = "dodge_right", mask = "-", maskAlso = "-", additive = true, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Slaught heal, masked to LeftShoulder.
        /// </summary>
        public static readonly AnimationsRow SlaughtHeal = new AnimationsRow {
            id = "slaught_heal", viewmodel = "slaught", clip = "injector_01", rigClip = "-", role = "heal", mask = "LeftShoulder", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The only row with role throw. Its clip carries a prefix, slaught_throw_anims:, that
        /// differs from the one on the slaught equip clips.
        /// </summary>
        public static readonly AnimationsRow SlaughtThrow = new AnimationsRow {
            id = "slaught_throw", viewmodel = "slaught", clip = "slaught_throw_anims:throw_quick_default", rigClip = "-", role = "throw", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1f, hitAt = -1, verified = false
        };

        /// <summary>
        /// The plink rows all run at speed 1.2, a value no other row uses. This one takes role
        /// equip with clip plugin_start.
        /// </summary>
        public static readonly AnimationsRow PlinkIn = new AnimationsRow {
            id = "plink_in", viewmodel = "plink", clip = "plugin_start", rigClip = "-", role = "equip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.2f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Role idle with a looping clip, plugin_loop, so it fits between PlinkIn and PlinkOut.
        /// </summary>
        public static readonly AnimationsRow PlinkHold = new AnimationsRow {
            id = "plink_hold", viewmodel = "plink", clip = "plugin_loop", rigClip = "-", role = "idle", mask = "-", maskAlso = "-", additive = false, loop = true, speed = 1.2f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Role unequip at speed 1.2. This is the last row declared before All.
        /// </summary>
        public static readonly AnimationsRow PlinkOut = new AnimationsRow {
            id = "plink_out", viewmodel = "plink", clip = "plugin_end", rigClip = "-", role = "unequip", mask = "-", maskAlso = "-", additive = false, loop = false, speed = 1.2f, hitAt = -1, verified = false
        };

        /// <summary>
        /// Lists the rows in the same order as their declarations above, with the mantis heal and
        /// dodge rows after PlsFire, as they are declared. Because static initializers run in
        /// textual order, this array must stay below every row it names. A row added above and left
        /// out of this list can still be reached by name, but not through All. The array is
        /// readonly only as a reference, so its elements can still be replaced.
        /// </summary>
        public static readonly AnimationsRow[] All = new AnimationsRow[] {
            AnimEquip, AnimIdle, AnimAttack1, AnimAttack2, AnimAttack3, AnimAttack4, AnimUnequip, AnimSprint, AnimSway, AnimWalk, AnimJog, GunEquip, GunIdle, GunReload, GunReloadEmpty, GunUnequip, GunSprint, GunFire, GunSway, GunWalk, GunJog, GunRun, GunDodgeFwd, GunDodgeBack, GunDodgeLeft, GunDodgeRight, GunHeal, HandsHeal, SmgEquip, SmgIdle, SmgReload, SmgReloadEmpty, SmgUnequip, SmgSprint, SmgFire, SmgSway, SmgWalk, SmgJog, SmgRun, SmgDodgeFwd, SmgDodgeBack, SmgDodgeLeft, SmgDodgeRight, SmgHeal, PlsFire, AnimHeal, AnimDodgeFwd, AnimDodgeBack, AnimDodgeLeft, AnimDodgeRight, CbIdle, CbWalk, CbSprint, CbLook, CbKill, CbpovKill, SmIdle, SmWalk, SmSprint, SmMelee1, SmMelee2, SmMelee3, SmShoot, SmDash, SmTaunt, SmStagger, SmDeath, UnityEquip, UnityIdle, UnityReload, UnityReloadEmpty, UnityUnequip, UnitySprint, UnityFire, UnitySway, UnityWalk, UnityJog, UnityRun, UnityDodgeFwd, UnityDodgeBack, UnityDodgeLeft, UnityDodgeRight, UnityHeal, BatEquip, BatIdle, BatAttack1, BatAttack2, BatAttack3, BatUnequip, BatSprint, BatSway, BatWalk, BatJog, BatDodgeFwd, BatDodgeBack, BatDodgeLeft, BatDodgeRight, BatHeal, KatanaEquip, KatanaIdle, KatanaAttack1, KatanaAttack2, KatanaAttack3, KatanaUnequip, KatanaSprint, KatanaSway, KatanaWalk, KatanaJog, KatanaHeal, SorEquip, SorIdle, SorReload, SorReloadEmpty, SorUnequip, SorSprint, SorFire, SorSway, SorWalk, SorJog, SorRun, SorDodgeFwd, SorDodgeBack, SorDodgeLeft, SorDodgeRight, SorHeal, CrushEquip, CrushIdle, CrushReload, CrushReloadEmpty, CrushUnequip, CrushSprint, CrushFire, CrushSway, CrushWalk, CrushJog, CrushRun, CrushDodgeFwd, CrushDodgeBack, CrushDodgeLeft, CrushDodgeRight, CrushHeal, NueEquip, NueIdle, NueReload, NueReloadEmpty, NueUnequip, NueSprint, NueFire, NueSway, NueWalk, NueJog, NueRun, NueDodgeFwd, NueDodgeBack, NueDodgeLeft, NueDodgeRight, NueHeal, LexEquip, LexIdle, LexReload, LexReloadEmpty, LexUnequip, LexSprint, LexFire, LexSway, LexWalk, LexJog, LexRun, LexDodgeFwd, LexDodgeBack, LexDodgeLeft, LexDodgeRight, LexHeal, TestEquip, TestIdle, TestReload, TestReloadEmpty, TestUnequip, TestSprint, TestFire, TestSway, TestWalk, TestJog, TestRun, TestDodgeFwd, TestDodgeBack, TestDodgeLeft, TestDodgeRight, TestHeal, CopEquip, CopIdle, CopReload, CopReloadEmpty, CopUnequip, CopSprint, CopFire, CopSway, CopWalk, CopJog, CopRun, CopDodgeFwd, CopDodgeBack, CopDodgeLeft, CopDodgeRight, CopHeal, PulEquip, PulIdle, PulReload, PulReloadEmpty, PulUnequip, PulSprint, PulFire, PulSway, PulWalk, PulJog, PulRun, PulDodgeFwd, PulDodgeBack, PulDodgeLeft, PulDodgeRight, PulHeal, KnifeEquip, KnifeIdle, KnifeAttack1, KnifeAttack2, KnifeAttack3, KnifeUnequip, KnifeSprint, KnifeSway, KnifeWalk, KnifeJog, KnifeHeal, FistsEquip, FistsIdle, FistsAttack1, FistsAttack2, FistsAttack3, FistsUnequip, FistsSprint, FistsSway, FistsWalk, FistsJog, FistsHeal, BuryaEquip, BuryaIdle, BuryaReload, BuryaReloadEmpty, BuryaUnequip, BuryaSprint, BuryaFire, BuryaSway, BuryaWalk, BuryaJog, BuryaRun, BuryaDodgeFwd, BuryaDodgeBack, BuryaDodgeLeft, BuryaDodgeRight, BuryaHeal, CleaverEquip, CleaverIdle, CleaverAttack1, CleaverAttack2, CleaverAttack3, CleaverUnequip, CleaverSprint, CleaverSway, CleaverWalk, CleaverJog, CleaverHeal, KolacEquip, KolacIdle, KolacReload, KolacReloadEmpty, KolacUnequip, KolacSprint, KolacFire, KolacSway, KolacWalk, KolacJog, KolacRun, KolacDodgeBack, KolacHeal, SlaughtEquip, SlaughtIdle, SlaughtUnequip, SlaughtSprint, SlaughtFire, SlaughtSway, SlaughtWalk, SlaughtJog, SlaughtRun, SlaughtDodgeFwd, SlaughtDodgeBack, SlaughtDodgeLeft, SlaughtDodgeRight, SlaughtHeal, SlaughtThrow, PlinkIn, PlinkHold, PlinkOut
        };
    }
}
