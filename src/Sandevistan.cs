using System;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ChromeCompany
{
    // The Sandevistan, local side:
    //   key press                  -> effect on, a dash along the view
    //   timer ends, death, no body -> effect off, cooldown, the host is told
    //   every frame                -> colours and field of view follow the blend
    // Other players hear it switch on and off where the user stands.
    internal class Sandevistan
    {
        private static readonly AbilitiesRow Row = Abilities.Sandevistan;

        private readonly PlayerControllerB player;
        private readonly AudioSource audio;
        private float endsAt;
        private float readyAt;
        private Grade grade;
        public static int Heard;

        public bool Active { get; private set; }
        public float Blend { get; private set; }                  // 0..1, eased - the colours bleed in and out

        public Sandevistan(PlayerControllerB player)
        {
            this.player = player;
            // The source sits on the player's own camera.
            audio = player.gameplayCamera.gameObject.AddComponent<AudioSource>();
            audio.spatialBlend = 0f;                         // heard by the one using it
            audio.playOnAwake = false;
            // It uses the movement audio's mixer group, so the game's volume settings apply to it.
            if (player.movementAudio != null) audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
        }

        /// <summary>
        /// All timing uses unscaled time, so pausing or slowing the game does not stretch the
        /// effect or the cooldown.
        /// </summary>
        public float CooldownLeft => Active ? 0f : Mathf.Max(0f, readyAt - Time.unscaledTime);
        /// <summary>
        /// While active, this counts down the time left; with a duration of 5 and 2 s left it reads
        /// 0.4. Otherwise it climbs from 0 to 1 as the cooldown runs out.
        /// </summary>
        public float CooldownFraction => Active ? Mathf.Clamp01((endsAt - Time.unscaledTime) / Row.duration)
                                                : 1f - Mathf.Clamp01(CooldownLeft / Row.cooldown);

        public bool TryStart()
        {
            // The dash needs the implant, an expired cooldown and a living player, and it cannot
            // be restarted while running.
            if (Active || !Cyberware.Has(Row.id) || Time.unscaledTime < readyAt || player.isPlayerDead) return false;
            Active = true;
            endsAt = Time.unscaledTime + Row.duration;

            // the dash: an impulse along where it is looking, levelled out
            var cam = player.gameplayCamera.transform.forward;
            // The view is flattened so looking up or down neither launches the player nor drives
            // them into the floor. Looking straight down normalizes to zero, giving no dash.
            cam.y = 0f;
            player.externalForceAutoFade += cam.normalized * Row.dashForce;

            Play(Row.sndOn);
            // Value 0 means on; Stop sends 1 for off.
            Net.Send(Net.Kind.Berserk, 0, (int)player.playerClientId, 0f, Vector3.zero, Vector3.zero);
            return true;
        }

        public void Stop(bool startCooldown)
        {
            if (!Active) return;
            Active = false;
            // Stop(false) ends the effect silently: no cooldown, no sound, and other players are
            // not told.
            if (!startCooldown) return;
            readyAt = Time.unscaledTime + Row.cooldown;

            Play(Row.sndOff);
            Net.Send(Net.Kind.Berserk, 1, (int)player.playerClientId, 0f, Vector3.zero, Vector3.zero);
        }

        public void Tick(bool canAct)
        {
            // Keys are left alone while input is meant for something else.
            if (canAct && !Rig.IgnoreInput && Keyboard.current != null
                && Plugin.SandevistanKey.Value != Key.None
                && Keyboard.current[Plugin.SandevistanKey.Value].wasPressedThisFrame) TryStart();

            if (Active)
            {
                if (Time.unscaledTime >= endsAt || player.isPlayerDead || !player.isPlayerControlled)
                    Stop(true);
            }
            // At 4 per second, the blend takes a quarter of a second to go fully in or out.
            Blend = Mathf.MoveTowards(Blend, Active ? 1f : 0f, Time.unscaledDeltaTime * 4f);
            Saturate();
        }

        // The saturation and contrast the grade applies right now, in percent.
        public float SaturationNow => grade != null && grade.Weight > 0f
            ? (grade.SaturationFactor - 1f) * 100f * grade.Weight : 0f;
        /// <summary>
        /// A factor of 1.3 at weight 0.5 reads as 15.
        /// </summary>
        public float ContrastNow => grade != null && grade.Weight > 0f
            ? (grade.ContrastFactor - 1f) * 100f * grade.Weight : 0f;

        private void Saturate()
        {
            // The grade is only made once the effect first bleeds in.
            if (grade == null)
            {
                // No grade exists until the blend first rises above zero.
                if (Blend <= 0f) return;
                grade = new Grade("ChromeCompany_BerserkColours", 1001f);
            }
            grade.Set(Blend, Row.saturation, Row.contrast,
                      new Color(Row.vignetteR, Row.vignetteG, Row.vignetteB, 1f), Row.vignette);
        }

        // After the camera has been written for the frame - the FOV kick rides on top of
        // whatever it was set to.
        public void LateTick()
        {
            if (Blend <= 0f) return;
            // This is added each frame. With a kick of 10 at blend 1 and 60 fps, it adds 1 degree
            // per frame on top of the value written that frame.
            player.gameplayCamera.fieldOfView += Row.fovKick * Blend * Time.deltaTime * 6f;
        }

        // Another player's Sandevistan, heard where they stand.
        public static void HeardFrom(int clientId, bool off)
        {
            var ship = StartOfRound.Instance;
            if (ship == null) return;
            PlayerControllerB who = null;
            // If several players match, the last one wins.
            foreach (var p in ship.allPlayerScripts)
                if (p != null && (int)p.playerClientId == clientId && p.isPlayerControlled) who = p;
            // The one who switched it on has already heard it.
            if (who == null || who == GameNetworkManager.Instance.localPlayerController) return;
            var clips = Content.Clips(off ? Row.sndOff : Row.sndOn);
            if (clips.Length == 0) return;

            var spot = new GameObject("ChromeCompany_BerserkHeard");
            spot.transform.SetParent(who.transform, false);
            // The sound plays 1.4 units above the player's origin and follows them.
            spot.transform.localPosition = Vector3.up * 1.4f;
            var source = spot.AddComponent<AudioSource>();
            source.spatialBlend = 1f;
            // Linear rolloff makes it silent at the sheet's hear range.
            source.rolloffMode = AudioRolloffMode.Linear;
            source.minDistance = 1f;
            source.maxDistance = Row.hearRange;
            source.dopplerLevel = 0f;
            if (who.movementAudio != null) source.outputAudioMixerGroup = who.movementAudio.outputAudioMixerGroup;
            var pick = clips[UnityEngine.Random.Range(0, clips.Length)];
            source.PlayOneShot(pick, 0.9f);
            // The object is removed half a second after its clip ends.
            UnityEngine.Object.Destroy(spot, pick.length + 0.5f);
            Heard++;
        }
        private void Play(string assetId)
        {
            var clips = Content.Clips(assetId);
            if (clips.Length > 0) audio.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], 0.9f);
        }
    }
}
