using System;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany;

// A short burst of movement: it drives your local CharacterController for a moment.
internal class Dash
{
    /// <summary>
    /// Row is read once, when the class is first used.
    /// </summary>
    private static readonly Sheets.MovesRow Row = Sheets.Moves.Dash;

    public static bool Owned
    {
        // "-" means the dash needs no upgrade.
        get { return Sheets.Moves.Dash.needs == "-" || Cyberware.Has(Sheets.Moves.Dash.needs); }
    }

    private readonly PlayerControllerB player;
    private readonly AudioSource audio;
    private Vector3 direction;
    private float left;
    private float readyAt;

    // how many times it has been used
    public int Count;

    public bool Active { get { return left > 0f; } }

    // 0 right after a dash, 1 when it is ready again
    public float CooldownFraction
    {
        // Example: with a cooldown of 2 and 0.5 s left, the fraction is 1 - 0.25 = 0.75.
        get { return 1f - Mathf.Clamp01((readyAt - Time.unscaledTime) / Row.cooldown); }
    }

    public Dash(PlayerControllerB player)
    {
        this.player = player;
        // This is a separate 2D source on the camera, so only this player hears it at full volume.
        // It uses the movement mixer group, so the same volume settings apply.
        audio = player.gameplayCamera.gameObject.AddComponent<AudioSource>();
        audio.spatialBlend = 0f;
        audio.playOnAwake = false;
        if (player.movementAudio != null)
        {
            audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
        }
    }

    // Returns the direction it went in ("fwd", "back", "left", "right"), or null when
    // nothing happened. Starts only when the cooldown is over and there is stamina
    // to spend.
    public string TryStart(Vector2? steer)
    {
        // Unscaled time, so the game's time scale does not stretch the cooldown.
        if (!Owned || Active || Time.unscaledTime < readyAt || player.isPlayerDead || player.sprintMeter < Row.staminaCost)
        {
            return null;
        }
        // the keys say where you are going, the look does not: a dash by button only
        // could only ever come out the way the body was facing
        Vector2 steering = steer ?? player.moveInputVector;
        // Input shorter than 0.2 counts as none, and the dash goes forward.
        if (steering.sqrMagnitude < 0.04f)
        {
            steering = Vector2.up;
        }
        steering.Normalize();
        direction = player.transform.right * steering.x + player.transform.forward * steering.y;
        // The direction is flattened and normalised again, so the dash stays level. Example:
        // steering (1,1) becomes (0.707, 0.707).
        direction.y = 0f;
        direction.Normalize();
        left = Row.time;
        readyAt = Time.unscaledTime + Row.cooldown;
        player.sprintMeter = Mathf.Max(0f, player.sprintMeter - Row.staminaCost);
        Count++;
        AudioClip[] picked = Content.Clips(Row.sound);
        if (picked.Length > 0)
        {
            audio.PlayOneShot(picked[UnityEngine.Random.Range(0, picked.Length)], Row.volume);
        }
        if (RoundManager.Instance != null)
        {
            RoundManager.Instance.PlayAudibleNoise(player.transform.position, Row.noiseRange, 0.5f, 0, false, 0);
        }
        // Equal axes go to forward or back. Example: (0.7, 0.7) gives "fwd".
        return Mathf.Abs(steering.x) > Mathf.Abs(steering.y) ? (steering.x > 0f ? "right" : "left") : (steering.y >= 0f ? "fwd" : "back");
    }

    // Move AFTER the controller's own Update, so nothing erases it that same frame.
    public void LateTick()
    {
        if (!Active)
        {
            return;
        }
        // The last step is clamped to the time left, so the total travel equals Row.distance.
        // Example: 4 over 0.2 s moves at 20 per second.
        float step = Mathf.Min(Time.unscaledDeltaTime, left);
        left -= Time.unscaledDeltaTime;
        if (player.thisController == null || !player.thisController.enabled || player.isPlayerDead || !player.isPlayerControlled)
        {
            // The dash ends at once, and the rest of the distance is dropped.
            left = 0f;
            return;
        }
        player.thisController.Move(direction * (Row.distance / Row.time) * step);
    }
}
