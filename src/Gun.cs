/*
 * Runs a first-person firearm whose clips, timings, sounds and damage all come from one GunsRow. A
 * five-state machine moves on in Tick: Toggle and Retract start the equip and unequip clips,
 * TryFire and TryReload act only from Idle, and the end of each clip, measured by timer against
 * clipLength, moves to the next state. TryFire spends rounds, plays effects, and calls Shoot,
 * which traces pellets, groups them by body and deals damage. Tick also blends the left arm toward
 * the grip, a lowered sprint pose or the bolt handle. The magazine is kept through Cyberware and
 * the reserve in the shared AmmoPool, and LateTick presents the rig after Tick has posed it.
 */
using ChromeCompany.Sheets;
using System;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    internal class Gun : FirstPersonRig
    {
        /// <summary>
        /// Hidden leads to Equipping and then Idle, Idle goes to Reloading and back, and
        /// Unequipping returns to Hidden; only Idle accepts fire, reload and the cycle clip.
        /// </summary>
        private enum State { Hidden, Equipping, Idle, Reloading, Unequipping }

        public readonly GunsRow Row;

        /// <summary>
        /// Layer mask used by both DescribeRay and Shoot; triggers are included there through
        /// QueryTriggerInteraction.Collide.
        /// </summary>
        private const int HitMask = 1084754248;

        private State state = State.Hidden;
        /// <summary>
        /// Unscaled time before which TryFire refuses, covering both live and dry pulls.
        /// </summary>
        private float nextShotAt;
        /// <summary>
        /// Seconds since Begin; divided by clipLength in Tick to give the 0 to 1 progress that ends
        /// each clip.
        /// </summary>
        private float timer;
        private float clipLength;

        /// <summary>
        /// One-shot flags for the reload's timed events, cleared in TryReload so each sound and the
        /// ammo transfer happen once per reload.
        /// </summary>
        private bool magOutDone;
        private bool magInDone;
        private bool slideDone;
        private bool loaded;
        private bool emptyReload;

        private MuzzleFlash flash;
        private Transform muzzleBone;
        public int Tracers;

        private Transform gripBone;
        /// <summary>
        /// Wrist pose held in the grip bone's local space, measured once at the idle pose.
        /// </summary>
        private Vector3 gripPosition;
        private Quaternion gripRotation;
        private float gripWeight;

        private Transform gunSpace;
        private Transform gripMarker;
        private Vector3 spaceToGunPosition;
        private Quaternion spaceToGunRotation = Quaternion.identity;

        // The left hand on the bolt handle while the action cycles.
        private const string BoltHandle = "w:handle";
        /// <summary>
        /// Gap thresholds in centimetres, since BoltGap is metres times 100: weight starts at 24,
        /// is full at 10, and the hand grabs under 16. BoltLetGo is seconds, and also the shortest
        /// gap between dry clicks.
        /// </summary>
        private const float BoltFar = 24f;
        private const float BoltNear = 10f;
        private const float BoltGrab = 16f;
        private const float BoltLetGo = 0.4f;
        private Transform boltMarker;
        private float boltWeight;
        private bool boltHeld;
        private bool boltMeasured;
        private bool boltHasMoved;
        private bool boltDone;
        /// <summary>
        /// Handle position in WeaponRight's space at its first reading; boltHomeFor counts seconds
        /// the handle has sat there since it last moved.
        /// </summary>
        private Vector3 boltHome;
        private float boltHomeFor;
        public int BoltSounds;
        public int BoltGrabs;
        public float BoltGap;
        /// <summary>
        /// When set, the bolt grab logic still runs but the arm is not pulled to the handle.
        /// </summary>
        public bool BoltFree;

        /// <summary>
        /// Below zero means no cycle clip is waiting; cyclingUntil is when the current cycle clip
        /// ends.
        /// </summary>
        private float cycleAt = -1f;
        private float cyclingUntil = -1f;
        public int Cycles;
        public int Shakes;
        public int Rocks;

        private float armDown;
        private float kickNow;
        /// <summary>
        /// Highest kick seen so far, never reset in this class.
        /// </summary>
        public float KickMost;

        public int ShotsFired;
        public int HitsLanded;
        public int LastDamage;

        // Damage left over from rounding down, carried into the next hit.
        private float owed;

        /// <summary>
        /// Null where the row has no clip for that role; ClipTime then falls back to half a second.
        /// </summary>
        private readonly AnimationsRow? equip, unequip, reload, reloadEmpty, fire, cycle;

        public int Magazine { get; private set; }
        /// <summary>
        /// Read from a pool keyed by ammo type, so guns sharing Row.ammo share one reserve.
        /// </summary>
        public int Reserve => AmmoPool.Get(Row.ammo);
        public bool Deployed => state != State.Hidden && state != State.Unequipping;
        public bool Visible => state != State.Hidden;
        public string StateName => state + " " + ClipName;
        // A row may have the left arm kept out of its draw.
        public bool LeftOffForDraw => Row.hideLeftOnDraw && state == State.Equipping;
        /// <summary>
        /// Full speed, 1, whenever the gun is hidden or being put away.
        /// </summary>
        public float MoveSpeed => Deployed ? Row.moveSpeed : 1f;
        public string FlashInfo => flash != null ? flash.Fired + " flashes, Cyberpunk texture " + flash.HasTexture : "no muzzle joint";

        public float GripWeight => gripWeight;
        /// <summary>
        /// Minus one when there is no view model to measure.
        /// </summary>
        public float GripGap => view != null ? ViewModel.LastReachGap : -1f;
        protected override float PitchUp => Row.pitch;

        public float BoltWeight => boltWeight;
        public bool BoltHeld => boltHeld;
        public float ArmDownNow => armDown;
        public float KickNow => kickNow;
        /// <summary>
        /// Feeds the current recoil into the base rig's pose, so it fades as Tick decays kickNow.
        /// </summary>
        protected override float KickBack => kickNow;

        private bool Cycling => Time.unscaledTime < cyclingUntil;
        /// <summary>
        /// True only for rows set to "down", only in Idle, and only while the sprint pose is on.
        /// </summary>
        private bool ArmDown => Row.sprintArm == "down" && state == State.Idle && sprintPose;

        // The gun's per-row offset for the hand on the bolt, in centimetres along the camera.
        private Vector3 BoltNudge
        {
            get
            {
                Transform cam = player.gameplayCamera.transform;
                // Row values are centimetres, so boltRight 2 becomes 0.02 m along the camera's
                // right.
                return (cam.right * Row.boltRight + cam.up * Row.boltUp + cam.forward * Row.boltForward) * 0.01f;
            }
        }

        public Gun(PlayerControllerB player, GunsRow row)
            : base(player, row.viewmodel, row.cameraBone, new Vector3(row.headX, row.headY, row.headZ))
        {
            Row = row;
            equip = Anim("equip");
            unequip = Anim("unequip");
            reload = Anim("reload");
            reloadEmpty = Anim("reload_empty");
            fire = Anim("fire");
            cycle = Anim("cycle");

            // Restores the saved magazine, or a full magSize when nothing was saved.
            LoadAmmo();

            AnimationsRow? idle = Anim("idle");
            // A leftHandGrip of "-" means the row has no grip, which leaves gripBone null and
            // turns the grip IK off.
            Transform grip = view != null && Row.leftHandGrip != "-" ? view.Bone(Row.leftHandGrip) : null;
            Transform wrist = view != null ? view.Bone("LeftHand") : null;

            if (grip != null && wrist != null && idle.HasValue)
            {
                // Measured at the idle pose, so the left hand can be held to the grip later.
                view.Play(idle.Value.clip, true, 1f, 0f);
                // A zero step applies the idle clip to the bones before they are read.
                view.Advance(0f);
                // Stored relative to the grip so Tick can rebuild a world target from wherever the
                // grip has moved.
                gripPosition = grip.InverseTransformPoint(wrist.position);
                gripRotation = Quaternion.Inverse(grip.rotation) * wrist.rotation;
                gripBone = grip;

                gunSpace = view.Bone("arms_gun_space");
                gripMarker = view.Bone("arm_left_ik");
                if (gunSpace != null && gripMarker != null)
                {
                    // Solves for the transform that carries the marker's pose in gun space onto
                    // the measured wrist pose: spaceToGunRotation times markRotation gives
                    // gripRotation, and the marker position mapped through it plus
                    // spaceToGunPosition gives gripPosition.
                    Vector3 markPosition = gunSpace.InverseTransformPoint(gripMarker.position);
                    Quaternion markRotation = Quaternion.Inverse(gunSpace.rotation) * gripMarker.rotation;
                    spaceToGunRotation = gripRotation * Quaternion.Inverse(markRotation);
                    spaceToGunPosition = gripPosition - spaceToGunRotation * markPosition;
                }
                else
                {
                    // Both bones are needed, so gunSpace is cleared if either is missing.
                    gunSpace = null;
                }
            }

            Transform muzzle = view != null ? view.Bone(Row.muzzleBone) : null;
            muzzleBone = muzzle;
            if (muzzle != null)
            {
                // When the rig root sits on layer 0, the flash takes the player's arms layer
                // instead, if the arms exist.
                int layer = root.layer == 0 && player.thisPlayerModelArms != null
                    ? player.thisPlayerModelArms.gameObject.layer : root.layer;
                flash = new MuzzleFlash(muzzle, layer, Row);
            }
        }

        public void LoadAmmo()
        {
            // Saved per gun under "mag_" plus the row id.
            Magazine = Cyberware.GetInt("mag_" + Row.id, Row.magSize);
        }

        private void SaveAmmo()
        {
            Cyberware.SetInt("mag_" + Row.id, Magazine);
        }

        public void AddReserve(int rounds)
        {
            AmmoPool.Add(Row.ammo, rounds);
        }

        private float ClipTime(AnimationsRow? anim)
        {
            // Clip length divided by its speed, with speed floored at 0.01; a 2 s clip at speed 2
            // lasts 1 s.
            if (view == null || anim == null) return 0.5f;
            return view.DurationOf(anim.Value.clip) / Mathf.Max(0.01f, anim.Value.speed);
        }

        private void Begin(State next, AnimationsRow? anim, float blend)
        {
            state = next;
            timer = 0f;
            // Floored at 0.05 s so the progress division in Tick stays finite.
            clipLength = Mathf.Max(0.05f, ClipTime(anim));
            PlayClip(anim, blend);
        }

        public void Toggle()
        {
            // Does nothing unless the gun's implant is owned.
            if (!Cyberware.Has(Row.id)) return;

            if (!Deployed)
            {
                if (!HandsFree)
                {
                    HUDManager.Instance.DisplayTip(Row.name, "Your hands are full. Switch to an empty slot first.", false, false, "LC_Tip1");
                    return;
                }

                // Other rigs are put away first, then the equip clip starts with no blend.
                Rig.Instance.PutAwayOthers(this);
                Begin(State.Equipping, equip, 0f);
                PlaySound(Row.sndEquip, 0.9f * Sheets.Acoustics.Gunshots.handling);
            }
            else
            {
                Retract();
            }
        }

        public void Retract()
        {
            // Does nothing when already hidden or unequipping, so the sound and save run once per
            // put-away.
            if (!Deployed) return;

            Begin(State.Unequipping, unequip, Row.blend);
            PlaySound(Row.sndUnequip, 0.9f * Sheets.Acoustics.Gunshots.handling);
            SaveAmmo();
        }

        public void HideNow()
        {
            // Jumps straight to Hidden with no clip and no save.
            state = State.Hidden;
        }

        public bool TryFire()
        {
            if (state != State.Idle || Time.unscaledTime < nextShotAt) return false;
            // Set before the ammo check, so a dry pull is paced too.
            nextShotAt = Time.unscaledTime + Row.fireInterval;

            int cost = Mathf.Max(1, Row.roundsPerShot);
            if (Magazine < cost)
            {
                // A dry pull waits at least 0.4 s, so an automatic with the trigger held clicks at
                // that pace, for example not every 0.1 s, and then tries a reload, which fails on
                // an empty reserve.
                nextShotAt = Time.unscaledTime + Mathf.Max(Row.fireInterval, BoltLetGo);
                PlaySound(Row.sndDry, 0.8f);
                TryReload();
                return false;
            }

            Magazine -= cost;
            ShotsFired++;
            if (view != null && fire != null) view.PlayOnce(fire.Value.clip, fire.Value.speed);

            // Schedules the cycle clip, which Tick plays once the delay has passed.
            if (Row.cycleAfter > 0f) cycleAt = Time.unscaledTime + Row.cycleAfter;
            PlayShot(Row.sndFire, 1f, Row.fireVolume, Row.bassCut);
            if (flash != null) flash.Fire();

            if (Row.shakeRamp > 0f)
            {
                // Shake grows by shakeRamp per shot, capped at shakeMax.
                Psychosis.GunShake = Mathf.Min(Row.shakeMax, Psychosis.GunShake + Row.shakeRamp);
                Psychosis.GunShakeAt = Time.unscaledTime;
            }
            if (Row.kick > 0f)
            {
                // Recoil stacks per shot but is capped at 1.6 times Row.kick; with kick 1 the
                // shots give 1, then 1.6.
                kickNow = Mathf.Min(Row.kick * 1.6f, kickNow + Row.kick);
                KickMost = Mathf.Max(KickMost, kickNow);
            }
            if (Row.rock > 0f)
            {
                Psychosis.GunRockMax = Row.rock;
                // Automatic fire banks only a little per shot, so holding the trigger
                // reaches a steady offset instead of climbing out of frame.
                Psychosis.GunRock = Mathf.Min(Row.rock, Psychosis.GunRock + Row.rock * (Row.auto ? 0.3f : 0.6f));
                Psychosis.GunShakeAt = Time.unscaledTime;
                Rocks++;
            }

            if (Row.shake > 0 && HUDManager.Instance != null)
            {
                // A shake of 2 or more is big, 1 is small.
                HUDManager.Instance.ShakeCamera(Row.shake >= 2 ? ScreenShakeType.Big : ScreenShakeType.Small);
                Shakes++;
            }
            // A shakeTimes below 1 softens the shake; above 1 it raises GunShake to at least
            // (shakeTimes − 1) × 2, so 1.5 gives 1; exactly 1 does neither.
            if (Row.shake > 0 && Row.shakeTimes < 1f) Rig.SoftenShake(Row.shakeTimes, 0.8f);
            if (Row.shake > 0 && Row.shakeTimes > 1f)
            {
                Psychosis.GunShake = Mathf.Max(Psychosis.GunShake, (Row.shakeTimes - 1f) * 2f);
                Psychosis.GunShakeAt = Time.unscaledTime;
            }

            Shoot();
            return true;
        }

        public bool TryReload()
        {
            // Refused outside Idle, with a full magazine, or with no reserve.
            if (state != State.Idle || Magazine >= Row.magSize || Reserve <= 0) return false;

            magOutDone = magInDone = slideDone = loaded = false;

            // A gun that racks only from empty skips the slide while a round is left.
            if (Row.slideEmptyOnly && Magazine >= Mathf.Max(1, Row.roundsPerShot))
                slideDone = true;
            // The empty-reload clip is used only when the magazine can't pay for a shot and the
            // row has such a clip.
            emptyReload = Magazine < Mathf.Max(1, Row.roundsPerShot) && reloadEmpty != null;
            Begin(State.Reloading, emptyReload ? reloadEmpty : reload, Row.blend);
            // The implants' reload factor (the Enhanced Processor's 0.5) shortens the reload, clip and all.
            clipLength *= Cyberware.ReloadTimes;
            AnimationsRow? clip = emptyReload ? reloadEmpty : reload;
            // Clip speed is divided by the same factor that scaled clipLength, so animation and
            // timings end together; a factor of 0.5 at speed 1 plays at 2.
            if (view != null && clip != null) view.SetSpeed(clip.Value.speed / Cyberware.ReloadTimes);
            return true;
        }

        /// <summary>
        /// Runs once a frame in this order: input, forced retract, firing, the pending cycle,
        /// reload, recoil decay, locomotion, clip advance, then the grip, sprint-arm and bolt
        /// reaches, which act on the freshly advanced pose, and last the state timer.
        /// </summary>
        public void Tick(bool canAct, bool togglePressed, bool firePressed, bool fireHeld, bool reloadPressed)
        {
            if (canAct && togglePressed) Toggle();
            // The gun is put away when the hands are taken or the player dies, even without input.
            if (Deployed && (!HandsFree || player.isPlayerDead)) Retract();

            // Automatic rows keep firing while held; nextShotAt in TryFire sets the rate.
            if (canAct && (firePressed || (Row.auto && fireHeld)))
                TryFire();

            if (cycleAt > 0f && Time.unscaledTime >= cycleAt)
            {
                // Cleared first, so a cycle that comes due outside Idle is dropped, not delayed.
                cycleAt = -1f;
                if (state == State.Idle && view != null && cycle != null)
                {
                    view.PlayOnce(cycle.Value.clip, cycle.Value.speed);
                    Cycles++;
                    // Without a bolt handle bone the slide sound plays at the start of the cycle;
                    // with one, the bolt block plays it when the handle moves.
                    if (view.Bone(BoltHandle) == null) { PlaySound(Row.sndSlide, 0.9f * Sheets.Acoustics.Gunshots.handling); BoltSounds++; }

                    // Disarm the grab for the new cycle.
                    boltHeld = false; boltHasMoved = false; boltDone = false; boltHomeFor = 0f;
                    // Cycle length is clip duration over speed, with speed floored at 0.1.
                    cyclingUntil = Time.unscaledTime + view.DurationOf(cycle.Value.clip) / Mathf.Max(0.1f, cycle.Value.speed);
                }
            }

            if (canAct && reloadPressed) TryReload();

            float dt = Time.unscaledDeltaTime;

            // The kick settles first, so this frame's pose gets the remainder only.
            if (kickNow > 0f)
                kickNow = Mathf.MoveTowards(kickNow, 0f, dt * Mathf.Max(0.001f, Row.kick) * 9f);

            if (state != State.Hidden)
            {
                Locomotion(state == State.Idle);
            }

            // Advanced before any Reach call, so the IK corrects this frame's sampled pose.
            if (view != null) view.Advance(dt);

            if (gripBone != null && state != State.Hidden)
            {
                // The hand holds the grip only in Idle with no prop action, no cycle, no lowered
                // arm, and, for "free" rows, no sprint. At 8 per second it blends fully in 0.125
                // s.
                float target = state == State.Idle && !ActingWithProp && !Cycling && !ArmDown && (Row.sprintArm != "free" || !sprintPose) ? 1f : 0f;
                gripWeight = Mathf.MoveTowards(gripWeight, target, dt * 8f);
                view.Reach(
                    "LeftArm",
                    "LeftForeArm",
                    "LeftHand",
                    gripBone.TransformPoint(gripPosition),
                    gripBone.rotation * gripRotation,
                    gripWeight);
            }

            // Opt-in per gun: the left arm drops while sprinting.
            if (Row.sprintArm == "down" && view != null && state != State.Hidden)
            {
                // Blends at 4 per second, a quarter second end to end, eased by SmoothStep below.
                armDown = Mathf.MoveTowards(armDown, ArmDown ? 1f : 0f, dt * 4f);
                Transform hand = view.Bone("LeftHand");
                if (armDown > 0f && hand != null)
                {
                    // Defined relative to the camera, not the world, so a turn in
                    // place leaves it where it is.
                    Transform cam = player.gameplayCamera.transform;
                    // In metres: 0.85 below the camera, 0.32 to its left and 0.08 ahead.
                    Vector3 down = cam.position - cam.up * 0.85f - cam.right * 0.32f + cam.forward * 0.08f;
                    view.Reach("LeftArm", "LeftForeArm", "LeftHand", down, hand.rotation, Mathf.SmoothStep(0f, 1f, armDown));
                }
            }
            else armDown = 0f;

            // The left hand takes the bolt handle while the action cycles.
            if (view != null && state != State.Hidden && (Cycling || boltWeight > 0f))
            {
                // Looked up again each frame until found, then kept.
                if (boltMarker == null) boltMarker = view.Bone(BoltHandle);
                Transform wrist = view.Bone("LeftHand");
                Transform knuckle = view.Bone("LeftHandMiddle1");
                Transform weapon = view.Bone("WeaponRight");

                if (boltMarker != null && wrist != null && knuckle != null && weapon != null)
                {
                    // Measured in the weapon bone's space, so moving the whole gun doesn't count
                    // as the handle moving.
                    Vector3 measured = weapon.InverseTransformPoint(boltMarker.position);
                    if (!boltMeasured)
                    {
                        // The first reading is taken as the handle's home.
                        boltMeasured = true;
                        boltHome = measured;
                    }

                    // Movement of more than 8 mm from home counts as the handle leaving.
                    bool moved = Vector3.Distance(measured, boltHome) > 0.008f;
                    BoltGap = Vector3.Distance(knuckle.position, boltMarker.position) * 100f;
                    // A cycle counts only in Idle, so starting a reload or put-away releases the
                    // hand.
                    bool cycling = Cycling && state == State.Idle;

                    // The slide leaving its home under a live clip is what the sound follows.
                    if (moved && !boltHasMoved && cycling)
                    {
                        PlaySound(Row.sndSlide, 0.9f * Sheets.Acoustics.Gunshots.handling);
                        BoltSounds++;
                    }
                    // boltHasMoved stays set for the cycle, so the slide sound plays once.
                    if (moved) { boltHasMoved = true; boltHomeFor = 0f; }
                    else boltHomeFor += dt;

                    // Within a cycle the hand grabs once the knuckle is under 16 cm from the
                    // handle, lets go after the handle has moved and then rested home for over 0.4
                    // s, and boltDone blocks a second grab until the next cycle.
                    if (!cycling)
                    {
                        boltHeld = false; boltHasMoved = false; boltDone = false;
                    }
                    else if (!boltHeld && !boltDone && BoltGap < BoltGrab)
                    {
                        boltHeld = true;
                        BoltGrabs++;
                    }
                    else if (boltHeld && boltHasMoved && boltHomeFor > BoltLetGo)
                    {
                        boltHeld = false;
                        boltDone = true;
                    }

                    // Before the grab, weight follows the gap: 17 cm gives InverseLerp(24, 10, 17)
                    // = 0.5.
                    float target = !cycling || boltDone ? 0f
                                 : boltHeld ? 1f
                                 : Mathf.InverseLerp(BoltFar, BoltNear, BoltGap);
                    boltWeight = Mathf.MoveTowards(boltWeight, target, dt * 7f);

                    // The wrist target is shifted back by the wrist-to-knuckle offset so the
                    // knuckle, not the wrist, lands on the handle, then nudged by the row.
                    if (boltWeight > 0f && !BoltFree)
                        view.Reach("LeftArm", "LeftForeArm", "LeftHand",
                            boltMarker.position - (knuckle.position - wrist.position) + BoltNudge,
                            wrist.rotation, boltWeight);
                }
                else boltWeight = 0f;
            }

            timer += dt;
            float t = Mathf.Clamp01(timer / clipLength);

            switch (state)
            {
                case State.Equipping:
                    if (t >= 1f) { state = State.Idle; PlayIdle(Row.blend); }
                    break;

                case State.Reloading:
                    // Event times are fractions of the clip; the empty-reload times apply only
                    // when set to zero or more. magOutAt 0.3 on a 2 s clip plays at 0.6 s.
                    if (!magOutDone && t >= (emptyReload && Row.emptyMagOutAt >= 0f ? Row.emptyMagOutAt : Row.magOutAt))
                    { magOutDone = true; PlaySound(Row.sndMagOut, 0.9f); }

                    if (!magInDone && t >= (emptyReload && Row.emptyMagInAt >= 0f ? Row.emptyMagInAt : Row.magInAt))
                    { magInDone = true; PlaySound(Row.sndMagIn, 0.9f); }

                    // Already set when TryReload skipped the rack.
                    if (!slideDone && t >= Row.slideAt) { slideDone = true; PlaySound(Row.sndSlide, 0.9f * Sheets.Acoustics.Gunshots.handling); }

                    if (!loaded && t >= Row.reloadAt)
                    {
                        loaded = true;
                        // Takes what fits and what the reserve still holds: magSize 30, Magazine 5
                        // and reserve 12 give 12, leaving 17.
                        int take = Mathf.Min(Row.magSize - Magazine, Reserve);
                        Magazine += take;
                        AmmoPool.Add(Row.ammo, -take);
                        SaveAmmo();
                    }

                    if (t >= 1f) { state = State.Idle; PlayIdle(Row.blend); }
                    break;

                case State.Unequipping:
                    if (t >= 1f) state = State.Hidden;
                    break;
            }
        }

        public void LateTick()
        {
            // Called after Tick so the presented pose includes this frame's IK.
            Present(Visible);
            if (flash != null) flash.LateTick(player.gameplayCamera.transform, Visible);
        }

        // What the ray hits, nearest eight, for logging.
        public string DescribeRay()
        {
            Transform cam = player.gameplayCamera.transform;

            // The same ray as an unspread pellet, with every hit sorted by distance.
            var hits = Physics.RaycastAll(cam.position, cam.forward, Row.range, HitMask, QueryTriggerInteraction.Collide).OrderBy(h => h.distance);

            return string.Join("; ", hits.Take(8).Select(h =>
                h.distance.ToString("0.0") + "m " + h.transform.name + " L" + h.transform.gameObject.layer +
                (h.collider.isTrigger ? " trigger" : "") + (h.transform.GetComponent<IHittable>() != null ? " hittable" : "")).ToArray());
        }

        // One trigger pull. Pellets scatter inside the cone, and walls and props
        // stop each pellet, nearest first.
        private void Shoot()
        {
            Transform cam = player.gameplayCamera.transform;

            // At least one pellet; hits are gathered per body in struck before any damage is
            // dealt.
            int pellets = Mathf.Max(1, Row.pellets);
            var struck = new Dictionary<object, Struck>();

            // Only the tracers start here; every ray starts at the camera.
            Vector3 origin = muzzleBone != null ? muzzleBone.position
                : cam.position + cam.forward * 0.6f - cam.up * 0.1f + cam.right * 0.1f;

            // The blast round for this gun, or below zero for a normal round.
            int blastIndex = BlastRound.For(Row);

            for (int p = 0; p < pellets; p++)
            {
                Vector3 direction = cam.forward;

                if (Row.spread > 0f)
                {
                    // A point in a disc of radius tan(spread), one unit ahead, keeps each pellet
                    // within the spread angle; 5 degrees gives a radius of about 0.087.
                    Vector2 disc = UnityEngine.Random.insideUnitCircle * Mathf.Tan(Row.spread * Mathf.Deg2Rad);
                    Vector3 bent = cam.forward + cam.right * disc.x + cam.up * disc.y;
                    direction = bent.normalized;
                }

                RaycastHit[] hits = Physics.RaycastAll(cam.position, direction, Row.range, HitMask, QueryTriggerInteraction.Collide);
                // With nothing to stop it, the pellet ends at full range.
                Vector3 end = cam.position + direction * Row.range;
                Transform attachTo = null;
                bool committed = false;

                // Nearest first. A solid collider on the map or prop layers stops the
                // round, so something behind it isn't hit.
                foreach (RaycastHit h in hits.OrderBy(h => h.distance))
                {
                    int layer = h.transform.gameObject.layer;

                    if (layer == 8 || layer == 11)
                    {
                        if (!h.collider.isTrigger)
                        {
                            // Lifted 3 cm off the surface along its normal; triggers on these
                            // layers are passed through.
                            end = h.point + h.normal * 0.03f;
                            attachTo = h.collider.transform;
                            committed = true;

                            Impacts.At(h.point, h.normal, h.collider);

                            break;
                        }
                        continue;
                    }

                    IHittable target;
                    // Colliders with no IHittable don't stop the pellet.
                    if (!h.transform.TryGetComponent(out target)) continue;

                    if (h.transform == player.transform) continue;
                    if (Seeker.ShotProof(target)) continue;

                    // Other players count only while psychotic, and only while alive.
                    PlayerControllerB other = h.transform.GetComponent<PlayerControllerB>();
                    if (other != null && (!Psychosis.Psychotic || other.isPlayerDead)) continue;

                    EnemyAICollisionDetect detect = h.transform.GetComponent<EnemyAICollisionDetect>();
                    if (detect != null && (detect.mainScript == null || detect.mainScript.isEnemyDead)) continue;
                    // An enemy is keyed by its script, anything else by the hittable.
                    object strikeKey = detect != null ? (object)detect.mainScript : (object)target;

                    Struck entry;
                    if (!struck.TryGetValue(strikeKey, out entry))
                        struck[strikeKey] = entry = new Struck { Hittable = target, Detect = detect, Way = direction };
                    entry.Pellets++;

                    end = h.point;
                    attachTo = h.collider.transform;
                    committed = true;

                    Impacts.OnEnemy(h.collider, h.point, h.normal);

                    break;
                }

                // A blast round lodges only where a pellet was stopped, and is sent to the other
                // clients.
                if (blastIndex >= 0 && committed)
                {
                    BlastRound.Lodge(Blastrounds.All[blastIndex], end, attachTo, player);
                    Net.Send(Net.Kind.Blast, 4, blastIndex, 0f, end, Vector3.zero);
                }

                if (Row.tracerTime > 0f)
                {
                    // Starts 0.3 m out from the muzzle toward the end point.
                    Vector3 drawnFrom = origin + (end - origin).normalized * 0.3f;
                    Vector3 drawnTo = end;
                    if (Row.tracerSpread > 0f)
                        drawnTo += UnityEngine.Random.insideUnitSphere * Mathf.Tan(Row.tracerSpread * Mathf.Deg2Rad) * Vector3.Distance(drawnFrom, end);
                    // A shot into something right at the muzzle draws no tracer.
                    if (Vector3.Distance(drawnFrom, end) > 1f)
                    {
                        Fx.Tracer(drawnFrom, drawnTo, Row.tracerWidth, Row.tracerTime);
                        Tracers++;
                    }

                    // Sent even when no tracer was drawn locally; the flag is 1 for every pellet
                    // after the first.
                    Net.Send(Net.Kind.Shot, Array.IndexOf(Guns.All, Row), p != 0 ? 1 : 0, 0f, drawnFrom, drawnTo);
                }
            }

            // One hit per body per pull, scaled by the share of pellets that struck it.
            // The fraction lost to rounding down is carried into the next hit.
            foreach (Struck entry in struck.Values)
            {
                // Damage 10 with 3 of 8 pellets gives 3.75: 3 is dealt and 0.75 owed, so the next
                // body with 3 pellets gets 4.5, deals 4 and owes 0.5. The 0.0001 keeps values such
                // as 3.9999 from dropping to 3.
                float exact = Row.damage * entry.Pellets / pellets + owed;
                int whole = Mathf.FloorToInt(exact + 0.0001f);
                owed = Mathf.Max(0f, exact - whole);

                try
                {
                    PlayerControllerB hitPlayer = (entry.Hittable as UnityEngine.Component) != null
                        ? (entry.Hittable as UnityEngine.Component).GetComponent<PlayerControllerB>() : null;
                    if (hitPlayer != null) Psychosis.NoteAttack(hitPlayer);

                    // A false return means the hit wasn't taken.
                    bool ok = entry.Hittable.Hit(whole, entry.Way, player, true, 5);

                    // When the hittable doesn't take the hit, an enemy is hit through its script.
                    if (!ok && entry.Detect != null)
                    {
                        entry.Detect.mainScript.HitEnemyOnLocalClient(whole, entry.Way, player, true, 5);
                        ok = true;
                    }

                    if (ok)
                    {
                        HitsLanded++;
                        LastDamage = whole;
                    }
                }
                catch (Exception e)
                {
                    // A failing target is logged and skipped; the other bodies still take their
                    // hits.
                    Plugin.Log.LogWarning("Shot failed: " + e.Message);
                }
            }

            // One noise per pull, after all pellets, heard from the shooter's position.
            if (RoundManager.Instance != null)
                RoundManager.Instance.PlayAudibleNoise(player.transform.position, Row.noiseRange, 1f, 0, false, 0);
        }

        public override void Destroy()
        {
            // The magazine is saved before the rig is torn down.
            SaveAmmo();
            base.Destroy();
        }

        // A hittable and the pellets that struck it in one pull.
        private class Struck
        {
            public IHittable Hittable;
            public EnemyAICollisionDetect Detect;
            public int Pellets;
            public Vector3 Way;
        }
    }
}
