using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ChromeCompany
{
    /// <summary>
    /// Sandevistan cyberware. Pressing the key gives a forward dash and a colour grade for a limited time, then a cooldown
    /// before it will start again. Starting and stopping it is heard by other players near the one using it.
    /// </summary>
    internal class Sandevistan
    {
        public static int Heard;
        public bool Active { get; private set; }

        /// <summary>
        /// Both times use unscaled time, so a changed time scale does not stretch the run or the
        /// cooldown.
        /// </summary>
        float endsAt;
        float readyAt;

        readonly PlayerControllerB player;
        readonly AudioSource audio;
        Grade grade;

        public float Blend { get; private set; }

        public Sandevistan(PlayerControllerB player)
        {
            this.player = player;
            // A 2D source on the user's own camera. Others hear a positioned copy through
            // HeardFrom.
            audio = player.gameplayCamera.gameObject.AddComponent<AudioSource>();
            audio.spatialBlend = 0f;
            audio.playOnAwake = false;
            if (player.movementAudio != null)
                audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
        }

        /// <summary>Seconds left before it will start again; zero when it can start now.</summary>
        public float CooldownLeft => Active ? 0f : System.Math.Max(0f, readyAt - Time.unscaledTime);

        /// <summary>0 when it is spent, 1 when it is ready. It empties while it is running and refills while it cools, so the bar on the screen means the same thing either way.</summary>
        public float CooldownFraction => Active ? Mathf.Clamp01((endsAt - Time.unscaledTime) / Row.duration)
                                                : 1f - Mathf.Clamp01(CooldownLeft / Row.cooldown);

        public bool TryStart()
        {
            // It starts only when idle, installed, cooled down and alive.
            if (Active || !Cyberware.Has(Row.id) || Time.unscaledTime < readyAt || player.isPlayerDead) return false;
            Active = true;
            endsAt = Time.unscaledTime + Row.duration;
            Vector3 fwd = player.gameplayCamera.transform.forward;
            // The dash is flattened to horizontal. Looking straight up or down leaves a zero
            // vector, so no push is applied.
            fwd.y = 0f;
            player.externalForceAutoFade += fwd.normalized * Row.dashForce;
            Play(Row.sndOn);
            Net.Send(Net.Kind.Sandevistan, 0, (int)player.playerClientId);
            return true;
        }

        public void Stop(bool startCooldown)
        {
            if (!Active) return;
            Active = false;
            // Stop(false) ends the run silently, with no cooldown and no message to others.
            if (startCooldown)
            {
                readyAt = Time.unscaledTime + Row.cooldown;
                Play(Row.sndOff);
                Net.Send(Net.Kind.Sandevistan, 1, (int)player.playerClientId);
            }
        }

        public void Tick(bool canAct)
        {
            float dt = Time.unscaledDeltaTime;

            if (canAct && !Rig.IgnoreInput && Keyboard.current != null && Plugin.SandevistanKey.Value != Key.None
                && Keyboard.current[Plugin.SandevistanKey.Value].wasPressedThisFrame)
                TryStart();

            if (Active)
            {
                if (Time.unscaledTime >= endsAt || player.isPlayerDead || !player.isPlayerControlled)
                    Stop(true);
            }

            // Blend follows the state, so the screen eases out instead of snapping.
            Blend = Mathf.MoveTowards(Blend, Active ? 1f : 0f, dt * 4f);
            // Blend moves 4 per second, so a full fade takes a quarter second. Once the grade
            // exists it is set every tick, so it also eases back to zero.
            Saturate();
        }

        /// <summary>The current colour grade in percent: positive is richer, negative washes out. Zero with no grade.</summary>
        public float SaturationNow => grade == null || grade.Weight <= 0f ? 0f : (grade.SaturationFactor - 1f) * 100f * grade.Weight;
        public float ContrastNow => grade == null || grade.Weight <= 0f ? 0f : (grade.ContrastFactor - 1f) * 100f * grade.Weight;

        void Saturate()
        {
            if (grade == null)
            {
                if (Blend <= 0f) return;
                // The grade is created only once Blend first rises above zero.
                grade = new Grade("ChromeCompany_BerserkColours", 1001f);
            }
            grade.Set(Blend, Row.saturation, Row.contrast, new Color(Row.vignetteR, Row.vignetteG, Row.vignetteB), Row.vignette);
        }

        public void LateTick()
        {
            // Adds to the field of view every frame in proportion to Blend. This uses scaled frame
            // time, unlike the rest.
            if (Blend > 0f)
                player.gameplayCamera.fieldOfView += Row.fovKick * Blend * Time.deltaTime * 6f;
        }

        /// <summary>Another player's Sandevistan starting or stopping, played from their body so it is heard nearby.</summary>
        public static void HeardFrom(int clientId, bool off)
        {
            var round = StartOfRound.Instance;
            if (round == null) return;

            PlayerControllerB source = null;
            // When several players match, the last one wins. Only controlled players qualify.
            foreach (var p in round.allPlayerScripts)
                if (p != null && (int)p.playerClientId == clientId && p.isPlayerControlled)
                    source = p;
            // The user already heard their own sound through Play.
            if (source == null || source == GameNetworkManager.Instance.localPlayerController) return;

            var clips = Content.Clips(off ? Row.sndOff : Row.sndOn);
            if (clips.Length == 0) return;
            var clip = clips[Random.Range(0, clips.Length)];

            var holder = new GameObject("ChromeCompany_BerserkHeard");
            holder.transform.SetParent(source.transform, false);
            // The sound is placed 1.4 units above the player's origin.
            holder.transform.localPosition = Vector3.up * 1.4f;
            var src = holder.AddComponent<AudioSource>();
            src.spatialBlend = 1f;
            // Linear rolloff makes it silent past hearRange.
            src.rolloffMode = AudioRolloffMode.Linear;
            src.minDistance = 1f;
            src.maxDistance = Row.hearRange;
            src.dopplerLevel = 0f;
            if (source.movementAudio != null)
                src.outputAudioMixerGroup = source.movementAudio.outputAudioMixerGroup;
            src.PlayOneShot(clip, 0.9f);
            // The holder is kept half a second past the clip so the sound is not cut off.
            Object.Destroy(holder, clip.length + 0.5f);
            Heard++;
        }

        void Play(string assetId)
        {
            var clips = Content.Clips(assetId);
            if (clips.Length != 0) audio.PlayOneShot(clips[Random.Range(0, clips.Length)], 0.9f);
        }

        static readonly ChromeCompany.Sheets.AbilitiesRow Row = ChromeCompany.Sheets.Abilities.Sandevistan;
    }
}
