using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using HarmonyLib;
using BepInEx.Logging;
using GameNetcodeStuff;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // A sanity pool. While landed, implants over the load limit draw it down, and so does the
    // worn mask; when it runs out the player dies. As it falls the screen blurs, loses colour
    // and shakes, the sound muffles and a laugh plays. Within the limit and off the mask it comes back.
    internal static class Psychosis
    {
        static SanityRow Row => Sheets.Sanity.Meter;
        public static float Value = 100f;

        // Mask sanity: each client stamps MaskOnAt while its own mask is worn.
        public static float MaskDrained;     // total drained off the mask
        public static float Gained;          // total refilled (all sources)
        public static float MaskOnAt = -100f;

        // Edges for landing, leaving and death.
        static bool wasLanded;
        static bool wasDead;
        static bool warned;

        // Extra load limit, kept in the save.
        static int bonus;
        const string BonusKey = "load_bonus";
        public static int PlayerKills;
        public static int Limit => Row.limit + bonus;
        public static void RaiseLimit(int by)
        {
            bonus += by;
            // Written to the save straight away, so the raise survives a quit.
            Cyberware.SetInt(BonusKey, bonus);
        }

        // Total load of the implants installed.
        public static int Load
        {
            get
            {
                int s = 0;
                foreach (var r in Sheets.Implants.All)
                    if (Cyberware.Has(r.ware)) s += r.load;
                return s;
            }
        }
        /// <summary>
        /// Never negative: a load at or under the limit gives 0.
        /// </summary>
        public static int Over => Mathf.Max(0, Load - Limit);
        public static float Fraction => Mathf.Clamp01(Value / Row.max);

        // The smoothed fraction, for the HUD.
        static float shown = 1f;
        public static float Shown => shown;

        // How far below the effects threshold the shown value sits: 1 at zero, 0 at the threshold and above.
        public static float Lost
        {
            get
            {
                float t = Row.effectsBelow / 100f;
                // The t > 0 guard avoids dividing by zero when the threshold is 0. With
                // effectsBelow 40 and shown 0.1: (0.4 - 0.1) / 0.4 = 0.75.
                return t > 0f ? Mathf.Clamp01((t - shown) / t) : 0f;
            }
        }

        // Psychotic: over the limit, or below the effects threshold.
        public static bool Psychotic => Over > 0 || Lost > 0f;

        // Remembers a live player you hit, for the kill credit in Tick.
        public static void NoteAttack(PlayerControllerB victim)
        {
            if (victim == null || victim.isPlayerDead) return;
            attacked.RemoveAll(x => x.Key == victim);
            attacked.Add(new KeyValuePair<PlayerControllerB, float>(victim, Time.unscaledTime));
        }

        // The load of one implant, 0 if it is not on the sheet.
        public static int LoadOf(string ware)
        {
            foreach (var r in Sheets.Implants.All)
                if (r.ware == ware) return r.load;
            return 0;
        }

        public static void Restore()
        {
            // A stored value outside 0..max is clamped. Without a save, the bar starts full.
            Value = Mathf.Clamp(Cyberware.GetInt(Row.saveKey, Mathf.RoundToInt(Row.max)), 0f, Row.max);
            bonus = Mathf.Max(0, Cyberware.GetInt(BonusKey, 0));
            StartOfRound s = StartOfRound.Instance;
            wasLanded = s != null && s.shipHasLanded && !s.inShipPhase;
            wasDead = false;
            warned = false;
            // Starting shown at the real fraction stops the bar sliding down from full after
            // loading.
            shown = Fraction; // start the bar where it lands
        }

        public static void Reset()
        {
            Value = Row.max;
            warned = false;
            // Nothing is written to the save here; the next Save or SetInt stores these values.
            bonus = 0;
        }

        static void Save() => Cyberware.SetInt(Row.saveKey, Mathf.RoundToInt(Value));

        // START: A hit lands. Refill by what it did. Called from the patches below on every
        // enemy hit the local player lands and every hit they land on another player.
        public static void Gain(float damage)
        {
            if (damage <= 0f) return;
            float before = Value;
            // A flat share of max plus a per-damage part, capped at max. With max 100, gainPerHit
            // 2, gainPerDamage 1.5 and damage 2: 2 + 3 = 5.
            Value = Mathf.Min(Row.max, Value + Row.max * Row.gainPerHit / 100f + damage * Row.gainPerDamage);
            // Only what was actually added after the cap is counted.
            Gained += Value - before;
        }
        // END: A hit lands.

        // What ticks once a frame on the player's own client:
        // refill on landing, drain over the limit or under the mask, regen otherwise.
        public static void Tick(PlayerControllerB player)
        {
            StartOfRound s = StartOfRound.Instance;
            if (s == null || player == null) return;
            bool landed = s.shipHasLanded && !s.inShipPhase;

            // START: Charge -- arriving, death.
            if (landed && !wasLanded)
            {
                Value = Mathf.Min(Row.max, Value + Row.max * Row.landingRefill / 100f);
                warned = false;
                Save();
            }
            // The value is stored on each landing and leaving edge, not every frame.
            if (!landed && wasLanded) Save(); // leaving saves
            wasLanded = landed;

            bool dead = player.isPlayerDead;
            if (dead && !wasDead)
            {
                // Death only ever raises sanity to afterDeath, never lowers it.
                Value = Mathf.Max(Value, Row.afterDeath);
                Save();
            }
            wasDead = dead;

            // Value > 0 keeps this from running again once sanity has hit zero, so the kill is
            // attempted once per fall.
            if (landed && !s.shipIsLeaving && !dead && Over > 0 && Value > 0f)
            {
                if (!warned)
                {
                    warned = true;
                    if (HUDManager.Instance != null)
                        HUDManager.Instance.DisplayTip(Row.warnTitle, Row.warnBody, true, false, "LC_Tip1");
                }

                // Drain scales with how far over the limit you are. Over 3 and drainPerPoint 0.5
                // lose 1.5 a second.
                Value -= Over * Row.drainPerPoint * Time.deltaTime;
                if (Value <= 0f)
                {
                    Value = 0f;
                    Plugin.Log.LogInfo("Cyberpsychosis: sanity ran out.");
                    Vector3 at = player.transform.position;
                    player.KillPlayer(Vector3.zero, true, CauseOfDeath.Unknown);
                    // Checked again because KillPlayer may not take effect. Only a death that
                    // happened is recorded.
                    if (player.isPlayerDead) CyberPsycho.RequestAt(at); // record which of you went mad
                }
            }

            // Players you hit recently who have since died count as kills.
            for (int i = attacked.Count - 1; i >= 0; i--)
                if (attacked[i].Key == null || Time.unscaledTime - attacked[i].Value > 4f) attacked.RemoveAt(i);
                else if (attacked[i].Key.isPlayerDead)
                {
                    attacked.RemoveAt(i);
                    PlayerKills++;
                    float u = Value;
                    Value = Mathf.Min(Row.max, Value + Row.max * Row.killPlayerGain / 100f);
                    Gained += Value - u;
                }

            // The mask: it bites while it is worn (MaskPatch stamps MaskOnAt every frame it is on).
            bool worn = !dead && Time.time - MaskOnAt < 0.25f;
            if (worn && Value > 0f)
            {
                Value -= Row.maskDrain * Time.deltaTime;
                MaskDrained += Row.maskDrain * Time.deltaTime;
                if (Value <= 0f)
                {
                    Value = 0f;
                    Plugin.Log.LogInfo("Cyberpsychosis: sanity ran out (mask).");
                    Vector3 at = player.transform.position;
                    player.KillPlayer(Vector3.zero, true, CauseOfDeath.Unknown);
                    if (player.isPlayerDead) CyberPsycho.RequestAt(at);
                }
            }

            // nothing drawing it down and out of the mask: it comes back
            if (!dead && !worn && Over == 0 && !Netrunner.Draining && Value < Row.max)
                Value = Mathf.Min(Row.max, Value + Row.regenPerSecond * Time.deltaTime);

            // The HUD value moves at most 0.5 a second in unscaled time, so a full bar to empty
            // takes 2 s. While dead it heads back to 1, which clears every effect.
            shown = Mathf.MoveTowards(shown, dead ? 1f : Fraction, Time.unscaledDeltaTime * 0.5f);
        }

        // Runs after the game has done the same (HUDManager.UnderwaterScreenFilters), so
        // the muffle it puts on is pulled back rather than fought over.
        public static void LateTick()
        {
            // An exponential ramp from 22000 Hz down to muffleCutoff. With muffleCutoff 1000 and
            // Lost 0.5 it gives about 4690 Hz, and with Lost 0 it gives 22000.
            Cutoff = 22000f * Mathf.Pow(Row.muffleCutoff / 22000f, Lost);
            var low = HUDManager.Instance != null ? HUDManager.Instance.audioListenerLowPass : null;
            // At 19000 Hz or above the filter is left alone, so the game keeps control of it.
            if (low == null || Cutoff >= 19000f) return;
            low.enabled = true;
            // Min keeps a lower cutoff the game already set, such as underwater, instead of
            // raising it.
            low.cutoffFrequency = Mathf.Min(low.cutoffFrequency, Cutoff);
        }

        public static float Cutoff = 22000f;
        static Volume volume;
        static DepthOfField blur;
        public static string BlurInfo = "not built";
        public static float BlurNow;

        static void BuildBlur()
        {
            volume = MakeBlur("ChromeCompany_PsychosisBlur", out blur);
            BlurInfo = "built on layer " + volume.gameObject.layer;
        }

        // A global volume holding only a depth-of-field blur, off until its weight is raised.
        internal static Volume MakeBlur(string name, out DepthOfField blur)
        {
            var go = new GameObject(name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            if (HUDManager.Instance != null && HUDManager.Instance.insanityScreenFilter != null)
                go.layer = HUDManager.Instance.insanityScreenFilter.gameObject.layer; // seen by the gameplay camera and the HUD camera
            var v = go.AddComponent<Volume>();
            v.isGlobal = true;
            v.priority = 50f;  // above the game's own volumes
            v.weight = 0f;
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();
            blur = profile.Add<DepthOfField>(false);
            blur.quality.overrideState = true;
            blur.quality.levelAndOverride = (0, true);          // the lowest quality level
            blur.focusMode.Override(DepthOfFieldMode.Manual);
            blur.nearFocusStart.Override(0f); blur.nearFocusEnd.Override(0f); // nothing near the camera blurs
            blur.farFocusStart.Override(0.4f); blur.farFocusEnd.Override(4f); // a smooth ramp, Effects moves this pair
            blur.farMaxBlur = 0f;
            blur.farSampleCount = 6;
            // Runs after the field setup above, so every setting of the profile counts as an
            // override.
            blur.SetAllOverridesTo(true);
            v.sharedProfile = profile;
            return v;
        }

        static AudioSource laugh;
        static AudioClip laughLoop;

        // Cuts the laugh's loop out of its clip between the sheet's from and to,
        // faded in and out at the ends.
        static AudioClip LaughLoop()
        {
            string path = Row.sndLaugh;
            foreach (var r in Sheets.Assets.All) if (r.id == Row.sndLaugh) path = r.@out;
            var clips = Content.Clips(path);
            if (clips.Length == 0) return null;
            var src = clips[0];
            int ch = src.channels, hz = src.frequency;
            // from is kept inside the clip, and to is at least from + 1, so the loop length n is
            // never below 1.
            int from = Mathf.Clamp(Mathf.RoundToInt(Row.laughFrom * hz), 0, src.samples - 1);
            int to = Mathf.Clamp(Mathf.RoundToInt(Row.laughTo * hz), from + 1, src.samples);
            var all = new float[src.samples * ch];
            if (!src.GetData(all, 0)) return src; // whole of it — no trim, better than nothing
            int n = to - from;
            // The fade is capped at a quarter of the loop so the two fades never overlap. At 48000
            // Hz it is 2880 samples. With a fade of 0, neither branch below applies and the gain
            // stays 1.
            int fade = Mathf.Min(n / 4, Mathf.RoundToInt(0.06f * hz));  // fade over the first/last 0.06 seconds
            var data = new float[n * ch];
            for (int i = 0; i < n; i++)
            {
                // The first sample gets gain 0 and the last sample gets gain 0, so the loop seam
                // does not click.
                float g = i < fade ? (float)i / fade : i >= n - fade ? (float)(n - 1 - i) / fade : 1f;
                for (int c = 0; c < ch; c++) data[i * ch + c] = all[(from + i) * ch + c] * g;
            }
            var clip = AudioClip.Create("ChromeCompany_VLaugh", n, ch, hz, false);
            clip.SetData(data, 0);
            Plugin.Log.LogInfo("Sanity: V's laugh looped from " + Row.laughFrom + " s to " + Row.laughTo + " s of " + src.name + ".");
            return clip;
        }

        public static void Prepare()
        {
            // Builds the loop ahead of time. A failure is only logged, and Madness tries again
            // when the laugh is first needed.
            try { if (laughLoop == null) laughLoop = LaughLoop(); }
            catch (Exception e) { Plugin.Log.LogWarning("Sanity laugh, ahead: " + e.Message); }
        }

        // Called every frame.
        public static void Effects(PlayerControllerB player)
        {
            // Recoil eases only after 0.12 s without a shot. From 1, it reaches 0 in a third of a
            // second.
            if (Time.unscaledTime - GunShakeAt > 0.12f)
                GunShake = Mathf.MoveTowards(GunShake, 0f, Time.unscaledDeltaTime * 3f); // recoil eases as you stop firing
            if (Time.unscaledTime - GunShakeAt > 0.12f)
                GunRock = Mathf.MoveTowards(GunRock, 0f, Time.unscaledDeltaTime * Mathf.Max(0.1f, GunRockMax) * 3f);
            // Subscribed once. A second subscription would tilt twice per render.
            if (!hooked)
            {
                hooked = true;
                Application.onBeforeRender += Shake;
            }

            Madness(player); // grade + laugh first — independent of the blur

            try
            {
                if (volume == null) BuildBlur();

                float t = Row.blurBelow / 100f;
                float sick = t <= 0f ? 0f : Mathf.Clamp01((t - shown) / t);
                // SmoothStep fades the blur in over the first 0.07 of sickness. At sick 0.035 it
                // is half of the lerped amount.
                BlurNow = Mathf.Lerp(Row.blurStart, Row.blurMax, sick)          // what you see lies: out of focus
                        * Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(0f, 0.07f, sick)); // eased in, so a small dip doesn't blur you

                // The volume is off entirely while sanity is above the blur threshold.
                volume.weight = sick > 0.001f ? 1f : 0f;
                blur.farMaxBlur = BlurNow;
                // The ramp toward the camera: sanity low and you are already out of it.
                float ramp = Mathf.Sqrt(sick);
                blur.farFocusStart.value = Mathf.Lerp(8f, 0.4f, ramp);
                blur.farFocusEnd.value = Mathf.Lerp(30f, 4f, ramp);
            }
            catch (Exception e)
            {
                // Only the first failure is logged. After BlurInfo reads "failed: …" the same
                // error stays quiet.
                if (BlurInfo.StartsWith("built") || BlurInfo == "not built")
                {
                    BlurInfo = "failed: " + e.Message;
                    Plugin.Log.LogWarning("Cyberpsychosis blur: " + e.Message);
                }
            }
        }

        // START: The colour, going into black and white. All client-side, its own colour volume.
        static Grade grade;               // its own volume
        public static float GradeSaturation, GradeContrast;
        public static float TestSaturation = -1f, TestContrast = -1f; // the debug force, -1 to let sanity drive it

        // START: The laugh.
        public static float LaughVolume;
        public static bool CreditBlast; // while set, every enemy hit counts as yours
        static void Madness(PlayerControllerB player)
        {
            try
            {
                float g = Row.gradeBelow / 100f;
                float sick = g <= 0f ? 0f : Mathf.Clamp01((g - shown) / g);
                if (sick > 0f && grade == null)
                    grade = new Grade("ChromeCompany_SanityColours", 1000f); // just above the blur's own at 50
                GradeSaturation = TestSaturation >= 0f ? TestSaturation : Row.saturationMax * sick;
                GradeContrast = TestContrast >= 0f ? TestContrast : Row.contrastMax * sick;
                // A forced saturation keeps the grade volume at full weight even while sanity is
                // high.
                if (TestSaturation >= 0f) sick = 1f; // forced: keep the volume up
                if (grade != null) grade.Set(sick > 0f ? 1f : 0f, GradeSaturation, GradeContrast,
                                             Color.black, 0f);

                float l = Row.laughBelow / 100f;
                float lsick = l <= 0f ? 0f : Mathf.Clamp01((l - shown) / l);
                // The dead hear no laugh, and LaughVolume falls to 0, which stops it below.
                LaughVolume = player == null || player.isPlayerDead ? 0f : Row.laughVolume * lsick;
                if (LaughVolume <= 0.001f)
                {
                    if (laugh != null && laugh.isPlaying) laugh.Stop();
                    return;
                }
                if (laugh == null)
                {
                    // Made once on the gameplay camera and reused afterwards.
                    laugh = player.gameplayCamera.gameObject.AddComponent<AudioSource>(); // in your head
                    laugh.spatialBlend = 0f; // heard directly
                    laugh.playOnAwake = false;
                    laugh.loop = false;
                    if (player.movementAudio != null) laugh.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup; // the player's own mixer group
                }
                laugh.volume = LaughVolume;
                if (!laugh.isPlaying)
                {
                    if (laughLoop == null) laughLoop = LaughLoop();
                    if (laughLoop != null)
                    {
                        laugh.clip = laughLoop;
                        laugh.loop = true;
                        laugh.Play();
                    }
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Sanity madness: " + e.Message); }
        }
        // END: The laugh.
        // END: The colour, going into black and white.

        static Transform shaken;
        static Quaternion steady;
        static bool hooked;
        // The gun's own, piled on top: firing knocks the sight around.
        public static float GunRock;     // amplitude in degrees, set by V's shot
        public static float GunRockMax;  // the most any shot has left (the debug reads against it)
        public static float RockNow;     // the part of the shake the gun is doing, last frame's (debug)
        public static float ShakeNow;    // how far off it rendered, last frame's (debug)
        public static float GunShake;    // V's own gun: the screen, not the sight
        public static float GunShakeAt;  // when it last fired, for the shake to settle once it has stopped

        // Before each render: tilts the camera by how low sanity is, plus the gun's shake and rock
        // and the Sandevistan's; Settle puts it back.
        static void Shake()
        {
            ShakeNow = 0f;
            Rig rig = Rig.Instance;
            PlayerControllerB player = rig != null ? rig.Player : null;
            // While shaken is set, the last tilt has not been undone by Settle. Tilting again
            // would store the tilted rotation as steady, and the camera would drift for good.
            if (player == null || player.isPlayerDead || player.gameplayCamera == null || shaken != null) return;
            float below = Row.shakeBelow / 100f;
            float f = Fraction;
            float sande = rig.Sandevistan != null ? Sheets.Abilities.Sandevistan.shake * rig.Sandevistan.Blend : 0f;
            // With shakeBelow 30 and sanity at 15 %, this gives half of shakeMax. The gun's shake
            // and the Sandevistan's are added on top.
            float amount = (f < below ? Row.shakeMax * (1f - f / below) : 0f) + GunShake + sande;
            RockNow = 0f;
            if (amount <= 0.001f && GunRock <= 0.001f) return;
            float t = Time.unscaledTime * (GunShake > 0.001f ? 16f : sande > 0.001f ? Sheets.Abilities.Sandevistan.shakeSpeed : Row.shakeSpeed);
            Vector3 tilt = new Vector3(Mathf.PerlinNoise(t, 3.7f) - 0.5f,
                                       Mathf.PerlinNoise(11.3f, t) - 0.5f,
                                       (Mathf.PerlinNoise(t, t * 0.7f + 40f) - 0.5f) * 0.6f) * 2f * amount;
            if (GunRock > 0.001f)
            {
                // The rock pitches at 5.5 cycles a second and rolls at half that rate, at 0.45 of
                // the amplitude.
                float phase = Time.unscaledTime * 2f * Mathf.PI * 5.5f;
                RockNow = Mathf.Sin(phase) * GunRock;
                tilt += new Vector3(-RockNow, 0f, Mathf.Sin(phase * 0.5f + 0.8f) * GunRock * 0.45f);
            }
            shaken = player.gameplayCamera.transform;
            // The untilted rotation is kept so Settle can put back exactly this, whatever the tilt
            // was.
            steady = shaken.localRotation;
            shaken.localRotation = steady * Quaternion.Euler(tilt);
            ShakeNow = tilt.magnitude;
        }

        // Puts the camera back where Shake found it.
        public static void Settle()
        {
            if (shaken != null) shaken.localRotation = steady;
            shaken = null;
        }

        // Enemy kills: credited when an enemy you hit recently dies.
        public static int Kills; // running total of kills, for the debug read-out
        const float KillWindow = 6f;
        static readonly Dictionary<int, float> lastHit = new Dictionary<int, float>();
        static float lastBossHit = -100f;
        // Every enemy hit the local player lands refills by its force and marks the enemy for a kill.
        [HarmonyPatch(typeof(EnemyAI), "HitEnemyOnLocalClient")]
        static class EnemyHitPatch
        {
            // START: An enemy is hit.
            static void Prefix(EnemyAI __instance, out bool __state)
            {
                // Captured before the hit runs, so a hit that kills the enemy still counts: by the
                // postfix it is already dead.
                __state = __instance != null && !__instance.isEnemyDead;
            }
            static void Postfix(EnemyAI __instance, int force, PlayerControllerB playerWhoHit, bool __state)
            {
                if (!__state || GameNetworkManager.Instance == null) return;
                if (Psychosis.CreditBlast || (playerWhoHit != null && playerWhoHit == GameNetworkManager.Instance.localPlayerController))
                {
                    Psychosis.Gain(force);
                    Psychosis.NoteHit(__instance);
                }
            }
            // END: An enemy is hit.
        }
        // A marked enemy that dies within the kill window counts as a kill.
        [HarmonyPatch(typeof(EnemyAI), "KillEnemy")]
        static class EnemyKilledPatch
        {
            // START: An enemy is killed.
            static void Postfix(EnemyAI __instance, bool destroy)
            {
                if (__instance == null) return;
                // A destroyed enemy of a destroyable type counts as a kill even when it is not
                // flagged dead.
                if (!(__instance.isEnemyDead || (destroy && __instance.enemyType != null && __instance.enemyType.canBeDestroyed)))
                    return;
                float t;
                if (!Psychosis.lastHit.TryGetValue(__instance.GetInstanceID(), out t)) return;
                // Removed before crediting, so one enemy gives at most one kill.
                Psychosis.lastHit.Remove(__instance.GetInstanceID());
                if (Time.unscaledTime - t <= KillWindow) Psychosis.GainKill();
            }
            // END: An enemy is killed.
        }

        public static void NoteHit(EnemyAI enemy)
        {
            if (enemy != null) lastHit[enemy.GetInstanceID()] = Time.unscaledTime;
        }

        public static void NoteBossHit()
        {
            lastBossHit = Time.unscaledTime;
        }

        // Credited once, if the boss was hit within the kill window.
        public static void BossDied()
        {
            if (Time.unscaledTime - lastBossHit > KillWindow) return;
            // Reset so a second call for the same death gives nothing.
            lastBossHit = -100f;
            GainKill();
        }

        static void GainKill()
        {
            float before = Value;
            Value = Mathf.Min(Row.max, Value + Row.max * Row.gainPerKill / 100f);
            Gained += Value - before;
            Kills++;
        }

        // Players you have hit recently, for the kill credit in Tick.
        static readonly List<KeyValuePair<PlayerControllerB, float>> attacked = new List<KeyValuePair<PlayerControllerB, float>>();

        public static void PatchPlayerHit(HarmonyLib.Harmony harmony)
        {
            try
            {
                // The explicit interface implementation is looked up by its qualified name.
                var orig = AccessTools.Method(typeof(PlayerControllerB), "IHittable.Hit");
                if (orig == null) { Plugin.Log.LogWarning("Cyberpsychosis: hits on other players are not counted (method not found)."); return; }
                harmony.Patch(orig, postfix: new HarmonyMethod(typeof(Psychosis), nameof(PlayerHitPostfix)));
            }
            catch (Exception e) { Plugin.Log.LogWarning("Cyberpsychosis: hits on other players are not counted: " + e.Message); }
        }

        // A hit you land on another live player refills the same as a hit on an enemy.
        static void PlayerHitPostfix(PlayerControllerB __instance, int force, PlayerControllerB playerWhoHit)
        {
            // The postfix runs for every player's hit on every client. Only the local player's
            // hits refill here.
            if (GameNetworkManager.Instance == null || playerWhoHit == null || playerWhoHit != GameNetworkManager.Instance.localPlayerController) return; // only yours, even on everyone's
            if (__instance == playerWhoHit || __instance.isPlayerDead) return; // not yourself, and not a dead one
            Gain(force); // your own hit, same rate as an enemy
        }

        // Held-mask sanity: the game's own haunting is switched off here, and each client
        // polls the local player's own mask every frame: while it is held, not pocketed and
        // its toggle is on, MaskOnAt is stamped for Tick to drain.
        [HarmonyPatch(typeof(HauntedMaskItem), "Update")]
        static class MaskPatch
        {
            static void Prefix(HauntedMaskItem __instance)
            {
                try
                {
                    // Cleared every frame, so the game's own mask haunting never runs alongside
                    // this drain.
                    __instance.maskIsHaunted = false; // the drain here is ours
                    var player = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
                    if (player == null || __instance.playerHeldBy != player || __instance.isPocketed || player.isPlayerDead) return;
                    if (Traverse.Create(__instance).Field("maskOn").GetValue<bool>())
                        Psychosis.MaskOnAt = Time.time;
                }
                catch (Exception) { } // never let the poll hit the game's own frame
            }
        }
        [HarmonyPatch(typeof(HUDManager), "UnderwaterScreenFilters")]
        static class FilterPatch
        {
            static void Postfix() { Psychosis.LateTick(); }
        }
    }
}
