namespace ChromeCompany;

using System.Linq;
using HarmonyLib;
using GameNetcodeStuff;
using UnityEngine;
using Object = UnityEngine.Object;

// An underbarrel projectile launcher: a grenade-tipped rocket downrange on the click.
class Launcher : FirstPersonRig
{
    // What the aiming trace of a launch hits.
    internal const int HitMask = 1084754248;
    readonly Sheets.AnimationsRow? fire, lower;
    enum State { Hidden, Firing, Lowering }

    static Sheets.LaunchersRow Row => Sheets.Launchers.ProjectileLauncher;

    /// <summary>Fires the launcher: the round leaves on its contact timing and the clip
    /// plays out. Returns false while busy, cooling down, or down.</summary>
    public bool TryFire()
    {
        if (state != State.Hidden || !Ready || !HandsFree || player.isPlayerDead) return false;

        // The cooldown counts from the trigger, not from when the round leaves.
        readyAt = Time.time + Row.cooldown;
        launched = false;
        loweredSound = false;
        PlaySound(Row.sndEquip, 0.9f * Sheets.Acoustics.Gunshots.handling);   // the raise comes first

        // Without a clip, state stays Hidden and Tick has nothing to drive.
        if (view == null || fire == null) { Launch(); return true; }   // no clip, no animation

        view.SetVisible(Row.ammoPart, true);   // the warhead is in it from here
        PlayClip(fire, 0f);
        state = State.Firing;
        return true;
    }
    readonly Transform muzzle;

    State state = State.Hidden;
    bool launched;
    bool loweredSound;
    // How long a TestHold keeps the clip playing.
    float holdUntil;

    float readyAt;

    /// <summary>What actually went up this session.</summary>
    public int Fired;

    public Launcher(PlayerControllerB player) : base(player, Row.viewmodel, Row.cameraBone,
        new Vector3(Row.headX, Row.headY, Row.headZ))
    {
        fire = Anim("fire");
        lower = null;
        muzzle = view != null ? view.Bone(Row.muzzleBone) : null;
    }

    internal static string AssetOut(string assetId)
    {
        foreach (Sheets.AssetsRow row in Sheets.Assets.All) if (row.id == assetId) return row.@out;
        return assetId;
    }

    /// <summary>Hides at once.</summary>
    public void HideNow() { state = State.Hidden; holdUntil = 0f; }

    /// <summary>The right arm gives way to the weapon in hand.</summary>
    public void HideRightArm(bool hide) => HideArm("_r", hide);

    /// <summary>How far the cooldown has run, from 0 to 1.</summary>
    public float CooldownFraction => Ready ? 1f : 1f - Mathf.Clamp01((readyAt - Time.time) / Mathf.Max(0.01f, Row.cooldown));
    public bool Ready => Time.time >= readyAt;

    /// <summary>
    /// A TestHold keeps the rig shown in unscaled time even while state is Hidden.
    /// </summary>
    public bool Visible => state != State.Hidden || Time.unscaledTime < holdUntil;
    public string StateName => state + " " + ClipName;

    /// <summary>Plays the fire clip from a point in it for a number of seconds without
    /// firing — a test hook.</summary>
    public bool TestHold(float fraction, float seconds)
    {
        // TestHold leaves state, the cooldown and the launch flags untouched, so nothing fires.
        if (view == null || fire == null) return false;
        view.SetVisible(Row.ammoPart, true);
        PlayClip(fire, 0f);
        view.Seek(fraction);
        holdUntil = Time.unscaledTime + seconds;
        return true;
    }

    /// <summary>Drives the clip and the clip's own handoffs.</summary>
    public void Tick()
    {
        if (view == null) return;
        if (state == State.Hidden)
        {
            if (Time.unscaledTime < holdUntil) view.Advance(Time.unscaledDeltaTime, -1f);
            return;
        }
        if (player.isPlayerDead) { state = State.Hidden; return; }

        // Unscaled delta makes the clip and the launch timing run in real time.
        view.Advance(Time.unscaledDeltaTime, -1f);

        if (state == State.Firing)
        {
            // launched makes the round leave only once, when Progress first reaches the clip's
            // hitAt.
            if (!launched && view.Progress >= fire.Value.hitAt) Launch();
            // The lowering sound plays once, at 70% of the fire clip.
            if (!loweredSound && view.Progress >= 0.7f)
            {
                loweredSound = true;
                PlaySound(Row.sndUnequip, 0.8f * Sheets.Acoustics.Gunshots.handling);
            }
            if (view.Finished)
            {
                if (!launched) Launch();   // a clip that ended before its contact still fires
                if (lower != null) { PlayClip(lower, 0.05f); PlaySound(Row.sndUnequip, 0.8f * Sheets.Acoustics.Gunshots.handling); state = State.Lowering; }
                else state = State.Hidden;
            }
        }
        else if (state == State.Lowering)
        {
            if (view.Finished) state = State.Hidden;
        }
    }

    /// <summary>Shows or hides the rig; while a gun or blade is out, the game's own arms
    /// stay hidden.</summary>
    public void LateTick()
    {
        Present(Visible && !player.isPlayerDead);

        Rig rig = Rig.Instance;
        if (rig != null && (rig.GunOut != null || rig.MeleeOut != null) && player.thisPlayerModelArms != null)
            player.thisPlayerModelArms.enabled = false;
    }

    void Launch()
    {
        launched = true;
        Fired++;

        Transform camera = player.gameplayCamera.transform;
        // Without a muzzle bone, the round starts 0.5 ahead of, 0.25 left of and 0.15 below the
        // camera.
        Vector3 from = muzzle != null ? muzzle.position : camera.position + camera.forward * 0.5f - camera.right * 0.25f - camera.up * 0.15f;
        Vector3 to = camera.position + camera.forward * Row.range;
        // RaycastAll returns hits in no set order, so they are sorted to take the nearest one not
        // on the player.
        foreach (RaycastHit hit in Physics.RaycastAll(camera.position, camera.forward, Row.range, HitMask, QueryTriggerInteraction.Ignore).OrderBy(h => h.distance))
        {
            if (hit.collider.transform.IsChildOf(player.transform)) continue;   // point-blank on self
            to = hit.point;
            break;
        }
        // The round aims from the muzzle at the point the camera looks at, or at full range
        // straight ahead when nothing is hit.
        Vector3 direction = (to - from).normalized;
        // A dot under 0.5 is more than 60 degrees off the camera's forward, as when the aim point
        // sits beside or behind the muzzle.
        if (Vector3.Dot(direction, camera.forward) < 0.5f) direction = camera.forward;   // point-blank weirdness

        GameObject warhead = null;
        if (view != null)
        {
            // warhead stays null when there is no view.
            warhead = view.Detach(Row.ammoPart);   // the round leaves the tube
            view.SetVisible(Row.ammoPart, false);
        }
        Rocket.Launch(from, direction, warhead, player);
        PlaySound(Row.sndFire, 1f, Row.fireVolume);
        Net.Send(Net.Kind.Launch, 0, (int)player.playerClientId, 0f, direction, from);

        // The muzzle flash and its light, then the sparks and smoke of the powder going off.
        Fx.Flash(from, direction, Row.flashSize, Content.GlowTexture(AssetOut(Row.flashTexture)));
        Fx.Light(null, from + direction * 0.2f, new Color(1f, 0.7f, 0.4f), Row.flashLight, 12f, 0.12f);
        Fx.Burst(from, direction, 14f, 26, 6f, 16f, 0.02f, 0.05f, 0.35f, new Color(1f, 0.8f, 0.4f, 1f), new Color(1f, 0.3f, 0.05f, 0f), 0.3f, 0f);
        Fx.Burst(from, direction, 25f, 10, 0.5f, 2.5f, 0.15f, 0.3f, 1.1f, new Color(0.6f, 0.6f, 0.6f, 0.5f), new Color(0.3f, 0.3f, 0.3f, 0f), -0.05f, 1.5f);   // powder smoke

        // The noise carries half of noiseRange, so a noiseRange of 40 gives 20.
        if (RoundManager.Instance != null) RoundManager.Instance.PlayAudibleNoise(player.transform.position, Row.noiseRange * 0.5f, 1f, 0, false, 0);
    }
}
