namespace ChromeCompany;

using System.Collections.Generic;
using HarmonyLib;
using GameNetcodeStuff;
using UnityEngine;

// A jack in: flip the ship's big breaker and the screen fills with it.
class JackIn : FirstPersonRig
{
    static Sheets.JackinRow Row => Sheets.Jackin.ShipLever;

    /// <summary>Finds the plug-in and unplug clips and binds the cable's parts to the
    /// hand bones they ride.</summary>
    public JackIn(PlayerControllerB player) : base(player, Row.viewmodel, Row.cameraBone,
        new Vector3(Row.headX, Row.headY, Row.headZ))
    {
        // Either clip may come back null. Play refuses to run without plugIn, and Unplug hides at
        // once without plugOut.
        plugIn = Anim("equip");
        plugOut = Anim("unequip");

        // Each cable part follows the bone its name points to (or the left hand), through
        // the bone-to-part transform captured here.
        if (view != null)
        {
            Transform leftHand = view.Bone("LeftHand");
            foreach (Transform mesh in view.Root.GetComponentsInChildren<Transform>(true))
            {
                string named = mesh.name;
                string bone = null;
                // "linkBase01_" is 11 characters long, so a part named "linkBase01_LeftHand" rides
                // the bone "LeftHand".
                if (named.StartsWith("linkBase01_")) bone = named.Substring(11);
                if (bone == null || bone == "JNT" || bone == "null_GRP") continue;

                Transform held = view.Bone(bone) ?? leftHand;
                if (held == null || held == mesh) continue;
                palm.Add(new Transform[] { mesh, held });
                // This is the part's pose in the bone's space, as bound now. LateTick multiplies
                // the bone's current world matrix by it, which keeps the part in the same place
                // relative to that bone.
                palmOffset.Add(held.worldToLocalMatrix * mesh.localToWorldMatrix);
            }
        }
    }

    readonly List<Transform[]> palm = new List<Transform[]>();   // the cable's root, the bone it rides
    readonly List<Matrix4x4> palmOffset = new List<Matrix4x4>();
    readonly Sheets.AnimationsRow? plugIn, plugOut;

    enum State { Hidden, In, Hold, Out }
    State state = State.Hidden;
    float holdUntil;
    bool inSound;

    /// <summary>How many bones the cable is carried on.</summary>
    public int PalmBones => palm.Count;

    /// <summary>Plays the plug-in clip; false if the prefab or the clip isn't there, or the
    /// player is down.</summary>
    public bool Play()
    {
        if (view == null || plugIn == null || player.isPlayerDead) return false;

        Rig rig = Rig.Instance;
        if (rig != null) rig.PutWeaponsAway();

        PlayClip(plugIn, 0f);
        state = State.In;
        inSound = false;
        Played++;

        // An inAt of zero or less sounds at the start. Otherwise Tick plays the sound once, when
        // Progress reaches inAt.
        if (Row.inAt <= 0f) { inSound = true; PlaySound(Row.sndIn, Row.volume); }
        return true;
    }

    public int Played;

    /// <summary>Hides at once, without the unplug.</summary>
    public void HideNow() { state = State.Hidden; }

    public bool Visible => state != State.Hidden;
    public string StateName => state + " " + ClipName;

    /// <summary>Drives the clip and the handoffs.</summary>
    public void Tick()
    {
        if (view == null || state == State.Hidden) return;
        // Death hides the rig at once, with no unplug sound or clip.
        if (player.isPlayerDead) { state = State.Hidden; return; }

        view.Advance(Time.deltaTime, -1f);

        switch (state)
        {
            case State.In:
                if (!inSound && view.Progress >= Row.inAt) { inSound = true; PlaySound(Row.sndIn, Row.volume); }
                if (view.Finished)
                {
                    // Holds on the idle for a while if there is one, then unplugs.
                    if (idle != null && Row.hold > 0f) { PlayIdle(0.05f); holdUntil = Time.time + Row.hold; state = State.Hold; }
                    else Unplug();
                }
                break;

            case State.Hold:
                // The hold counts in scaled game time.
                if (Time.time >= holdUntil) Unplug();
                break;

            case State.Out:
                if (view.Finished) state = State.Hidden;
                break;
        }
    }

    void Unplug()
    {
        // The unplug sound plays even without an unplug clip.
        PlaySound(Row.sndOut, Row.volume);
        if (plugOut != null) { PlayClip(plugOut, 0.05f); state = State.Out; }
        else state = State.Hidden;
    }

    /// <summary>Shows or hides the rig, and moves the cable's parts with the hands after
    /// the animator has posed them.</summary>
    public void LateTick()
    {
        Present(Visible && !player.isPlayerDead);

        if (!Visible) return;
        for (int i = 0; i < palm.Count; i++)
        {
            Matrix4x4 wanted = palm[i][1].localToWorldMatrix * palmOffset[i];
            // Only position and rotation are taken from the matrix, so the part keeps its own
            // scale.
            palm[i][0].SetPositionAndRotation(wanted.GetColumn(3), wanted.rotation);
        }
    }

    /// <summary>Plays the jack in when the ship's lever has actually changed.</summary>
    [HarmonyPatch(typeof(StartMatchLever), nameof(StartMatchLever.LeverAnimation))]
    static class LeverPatch
    {
        /// <summary>
        /// Harmony carries __state from Prefix to Postfix, so only a call that changes
        /// leverHasBeenPulled plays the jack in.
        /// </summary>
        static void Prefix(StartMatchLever __instance, out bool __state) => __state = __instance.leverHasBeenPulled;
        static void Postfix(StartMatchLever __instance, bool __state)
        {
            // An exception here would leave through the game's lever method, so it is logged as a
            // warning instead.
            try
            {
                if (__instance.leverHasBeenPulled == __state) return;   // the lever didn't change
                Rig rig = Rig.Instance;
                if (rig != null && rig.JackIn != null) rig.JackIn.Play();
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Jack in: " + e.Message); }
        }
    }
}
