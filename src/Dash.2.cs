using GameNetcodeStuff;
using System;
using System.Linq;
using UnityEngine;

namespace ChromeCompany
{
    // A short burst of movement along the ground, set by the dash row of moves.csv.
    internal class Dash
    {
        static readonly Sheets.MovesRow Row = Sheets.Moves.Dash;
        readonly PlayerControllerB player;
        readonly AudioSource audio; // on the camera, for the dash sound
        Vector3 direction;
        float left; // time left of the running dash

        public bool Active { get { return left > 0; } }
        public int Count; // how many dashes this round [stat:dashes]
        /// <summary>
        /// A row needing "-" means the dash comes without any upgrade.
        /// </summary>
        public static bool Owned { get { return Sheets.Moves.Dash.needs == "-" || Cyberware.Has(Sheets.Moves.Dash.needs); } }

        public Dash(PlayerControllerB player)
        {
            this.player = player;
            // The source is on the camera and fully 2D, so the local player hears the dash at full
            // volume wherever they are.
            audio = player.gameplayCamera.gameObject.AddComponent<AudioSource>(); // flat, not positional
            audio.spatialBlend = 0;
            audio.playOnAwake = false;
            if (player.movementAudio != null) audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
        }

        float readyAt; // the second after which another may go [dash]

        // 0 right after a dash, 1 once another may go [dash]
        public float CooldownFraction { get { return 1 - Mathf.Clamp01((readyAt - Time.unscaledTime) / Row.cooldown); } }

        // go if owned, not running, not used too soon, not dead, and the stamina is there [dash]
        public string TryStart(Vector2? steer)
        {
            if (!Owned || Active || Time.unscaledTime < readyAt || player.isPlayerDead || player.sprintMeter < Row.staminaCost) return null;
            Vector2 chosen = steer ?? player.moveInputVector; // a given steer wins over the walking input
            // A stick pushed less than 0.2 counts as standing still.
            if (chosen.sqrMagnitude < 0.04f) chosen = Vector2.up; // standing still, it goes wherever you look
            chosen.Normalize();
            direction = player.transform.right * chosen.x + player.transform.forward * chosen.y; // relative to the body's facing
            // Flattening after mixing keeps the dash level even if the body is tilted.
            direction.y = 0;
            direction.Normalize();
            left = Row.time;
            // Unscaled time keeps the cooldown running through time-scale changes.
            readyAt = Time.unscaledTime + Row.cooldown;
            player.sprintMeter = Mathf.Max(0, player.sprintMeter - Row.staminaCost);
            Count++;
            var clips = Content.Clips(Row.sound);
            if (clips.Length > 0) audio.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], 0.9f);
            // The dash is heard by enemies within noiseRange.
            if (RoundManager.Instance != null) RoundManager.Instance.PlayAudibleNoise(player.transform.position, Row.noiseRange, 0.5f, 0);
            // The returned direction name tells a caller the dash started; null means it was
            // refused.
            return Mathf.Abs(chosen.x) > Mathf.Abs(chosen.y) ? (chosen.x > 0 ? "right" : "left") : (chosen.y >= 0 ? "fwd" : "back");
        }

        // called in LateUpdate: moves the body on while the dash lasts [dash]
        public void LateTick()
        {
            if (!Active) return;
            // The last frame moves only for the time that remains, so the total distance stays at
            // Row.distance. For example, 0.2s with 0.05s left moves a quarter of the frame's step.
            float dt = Mathf.Min(Time.unscaledDeltaTime, left);
            left -= Time.unscaledDeltaTime;
            if (player.thisController == null || !player.thisController.enabled || player.isPlayerDead || !player.isPlayerControlled) { left = 0; return; }
            player.thisController.Move(direction * (Row.distance / Row.time) * dt); // through the controller, so walls stop it
        }
    }
}
