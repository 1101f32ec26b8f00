/*
 * Keeps a sanity meter for the local player and turns its loss into screen and sound effects. Tick
 * runs the meter each frame: carrying more implant Load than the Limit drains it while the ship is
 * landed, and wearing a haunted mask drains it too. Hits and kills refill it, fed by Harmony
 * patches on enemy hits, enemy deaths and player hits, along with a landing refill and idle
 * regeneration. Effects, Madness and Shake read the eased value `shown` to drive blur, colour
 * grade, laugh and camera shake. Shake is hooked to onBeforeRender, and Settle must undo each
 * shake before the next can run; Save and Restore persist the meter through Cyberware ints.
 */
using HarmonyLib;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Networking;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>
    /// All state is static and belongs to the local player only; other players appear only as hit
    /// victims.
    /// </summary>
    internal static class Psychosis
    {
        /// <summary>
        /// The Sanity row of the Sanity sheet: every number the meter uses.
        /// </summary>
        private static SanityRow Row => ChromeCompany.Sheets.Sanity.Meter;

        /// <summary>
        /// The sanity value, out of the sheet's maximum.
        /// </summary>
        public static float Value = 100f;

        /// <summary>
        /// Time.time of the last frame the local player was seen wearing the mask. Tick treats the
        /// mask as on for 0.25 s after that, and the start value of -100 keeps it off until a real
        /// sighting.
        /// </summary>
        public static float MaskOnAt = -100f;

        /// <summary>
        /// The low-pass cut-off set this frame; HUDManager resets the listener
        /// most of these frames, and the patch re-applies this afterwards.
        /// </summary>
        public static float Cutoff = 22000f;
        /// <summary>
        /// Running total of sanity taken by the mask, added to in step with the mask drain in Tick.
        /// </summary>
        public static float MaskDrained;
        /// <summary>
        /// Running total of sanity actually restored by hits and kills. It is measured after the
        /// clamp to the maximum, so refills wasted at full are not counted.
        /// </summary>
        public static float Gained;
        /// <summary>
        /// Previous-frame landed state, so Tick acts only on the moment of landing or take-off.
        /// </summary>
        private static bool wasLanded;
        /// <summary>
        /// Previous-frame death state, so the after-death floor is applied once per death.
        /// </summary>
        private static bool wasDead;
        /// <summary>
        /// Whether the overload tip has been shown; cleared on landing, Restore and Reset.
        /// </summary>
        private static bool warned;

        /// <summary>
        /// How far past the ceiling the chrome on you weighs.
        /// </summary>
        public static int Over => Mathf.Max(0, Load - Limit);

        /// <summary>
        /// Guards the single subscription of Shake to Application.onBeforeRender.
        /// </summary>
        private static bool hooked;

        /// <summary>
        /// The stored amount the limit has been raised by.
        /// </summary>
        private const string BonusKey = "load_bonus";
        /// <summary>
        /// Limit raise in memory. Restore loads it clamped to at least zero, RaiseLimit adds to it
        /// and Reset zeroes it.
        /// </summary>
        private static int bonus;

        /// <summary>For the diary.</summary>
        public static int PlayerKills;

        /// <summary>
        /// Effect volume and its depth-of-field component, built lazily by BuildBlur on the first
        /// Effects call.
        /// </summary>
        private static Volume volume;
        private static DepthOfField blur;
        /// <summary>
        /// Camera transform Shake rotated this frame, with its rotation before the shake; Settle
        /// uses both to undo it.
        /// </summary>
        private static Transform shaken;
        private static Quaternion steady;

        /// <summary>
        /// Gun-driven camera rock and shake amounts, written elsewhere and decayed in Effects once
        /// 0.12 s pass after GunShakeAt. RockNow, BlurNow and ShakeNow hold this frame's computed
        /// values for readouts.
        /// </summary>
        public static float GunRock;
        public static float GunRockMax;
        public static float RockNow;
        public static float GunShake;
        public static float GunShakeAt;
        public static float BlurNow;
        public static float ShakeNow;

        /// <summary>
        /// Grade, laugh source and clips are created lazily. ownLaughAsked and ownLaughMissing keep
        /// the override file from being loaded more than once or retried after a failure.
        /// </summary>
        private static Grade grade;
        private static AudioSource laugh;
        private static AudioClip laughLoop;
        private static AudioClip ownLaugh;
        private static bool ownLaughAsked;
        private static bool ownLaughMissing;
        public static float GradeSaturation;
        public static float GradeContrast;
        public static float LaughVolume;

        /// <summary>
        /// When set, a hit on a monster counts as yours whoever is named as
        /// the player who hit it.
        /// </summary>
        public static bool CreditBlast;

        /// <summary>
        /// When you last hit a boss.
        /// </summary>
        private static float lastBossHit = -100f;
        /// <summary>
        /// Unity instance ID of each monster you hit, mapped to the unscaled time of your latest
        /// hit. An entry goes only when that monster's KillEnemy reports a death, so monsters that
        /// never die keep theirs.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<int, float> lastHit
            = new System.Collections.Generic.Dictionary<int, float>();

        /// <summary>How soon after your hit a kill counts as yours.</summary>
        private const float KillWindow = 6f;

        /// <summary>Monsters you killed.</summary>
        public static int Kills;


        /// <summary>
        /// Bosses are tracked by one shared timestamp rather than per instance.
        /// </summary>
        public static void NoteBossHit()
        {
            lastBossHit = Time.unscaledTime;
        }

        /// <summary>
        /// Credits the kill if your last boss hit came within KillWindow. For example, a hit at 10
        /// s and a death at 15.5 s gives 5.5 ≤ 6, so it counts. Resetting the timestamp stops a
        /// second death report from crediting again.
        /// </summary>
        public static void BossDied()
        {
            if (Time.unscaledTime - lastBossHit <= KillWindow)
            {
                lastBossHit = -100f;
                GainKill();
            }
        }

        /// <summary>
        /// A later hit on the same monster overwrites the time, which restarts its kill window.
        /// </summary>
        public static void NoteHit(EnemyAI enemy)
        {
            if (enemy != null)
            {
                lastHit[enemy.GetInstanceID()] = Time.unscaledTime;
            }
        }

        /// <summary>
        /// Adds gainPerKill percent of the maximum, capped at the maximum. With max 100,
        /// gainPerKill 10 and Value 95, Value becomes 100 and Gained grows by 5. Each credited kill
        /// also counts in Kills and notifies NewWare.
        /// </summary>
        private static void GainKill()
        {
            float before = Value;
            Value = Mathf.Min(Row.max, Value + Row.max * Row.gainPerKill / 100f);
            Gained += Value - before;
            Kills++;
            NewWare.Killed();
        }

        /// <summary>
        /// Counts your blows on monsters: the prefix opens the kill window and the postfix restores
        /// sanity by the blow's force.
        /// </summary>
        [HarmonyPatch(typeof(EnemyAI), "HitEnemyOnLocalClient")]
        private static class EnemyHitPatch
        {
            /// <summary>
            /// __state records that the monster was alive before the blow, so blows on corpses
            /// neither open a window nor restore anything.
            /// </summary>
            private static void Prefix(EnemyAI __instance, PlayerControllerB playerWhoHit, out bool __state)
            {
                __state = __instance != null && !__instance.isEnemyDead;
                // The kill window starts before the blow lands, since a blow that kills runs
                // KillEnemy inside this call.
                if (__state && GameNetworkManager.Instance != null && (CreditBlast
                    || (playerWhoHit != null && playerWhoHit == GameNetworkManager.Instance.localPlayerController)))
                {
                    NoteHit(__instance);
                }
            }

            /// <summary>
            /// The credit test is repeated here rather than carried over, because __state holds
            /// only whether the target was alive.
            /// </summary>
            private static void Postfix(EnemyAI __instance, int force,
                PlayerControllerB playerWhoHit, bool __state)
            {
                if (!__state || GameNetworkManager.Instance == null)
                {
                    return;
                }

                bool credit = CreditBlast
                    || (playerWhoHit != null
                        && playerWhoHit == GameNetworkManager.Instance.localPlayerController);

                if (credit)
                {
                    // A force of zero or less restores nothing; the prefix started the kill window.
                    Gain(force);
                }
            }
        }

        /// <summary>
        /// Turns a monster death into a kill when your last recorded hit on it falls within
        /// KillWindow.
        /// </summary>
        [HarmonyPatch(typeof(EnemyAI), "KillEnemy")]
        private static class EnemyKilledPatch
        {
            private static void Postfix(EnemyAI __instance, bool destroy)
            {
                if (__instance == null)
                {
                    return;
                }

                // A destroy of a destroyable type counts as a death even if isEnemyDead is not yet
                // set.
                bool died = __instance.isEnemyDead
                    || (destroy && __instance.enemyType != null
                        && __instance.enemyType.canBeDestroyed);

                if (!died || !lastHit.TryGetValue(__instance.GetInstanceID(), out float when))
                {
                    return;
                }

                // The entry is removed before the window check, so a late death still clears a
                // stale hit.
                lastHit.Remove(__instance.GetInstanceID());
                if (Time.unscaledTime - when <= KillWindow)
                {
                    GainKill();
                }
            }
        }

        /// <summary>
        /// A hit on a player settles here on every client, so only the
        /// machine of the player who struck counts it.
        /// </summary>
        private static void PlayerHitPostfix(PlayerControllerB __instance,
            int force, PlayerControllerB playerWhoHit)
        {
            if (GameNetworkManager.Instance == null || playerWhoHit == null
                || playerWhoHit != GameNetworkManager.Instance.localPlayerController)
            {
                return;
            }

            // Hitting yourself or an already dead player restores nothing.
            if (__instance == playerWhoHit || __instance.isPlayerDead)
            {
                return;
            }

            Gain(force);
        }

        /// <summary>
        /// Keeps a held mask from haunting the local player and instead records when it is worn, so
        /// Tick can drain sanity for it.
        /// </summary>
        [HarmonyPatch(typeof(HauntedMaskItem), "Update")]
        private static class MaskPatch
        {
            private static void Prefix(HauntedMaskItem __instance)
            {
                try
                {
                    // Runs before the original Update on every mask, whoever holds it, so the
                    // haunting flag is cleared each frame.
                    __instance.maskIsHaunted = false;

                    PlayerControllerB player = GameNetworkManager.Instance != null
                        ? GameNetworkManager.Instance.localPlayerController
                        : null;

                    if (player == null || __instance.playerHeldBy != player
                        || __instance.isPocketed || player.isPlayerDead)
                    {
                        return;
                    }

                    // maskOn is read through Traverse because it is not public. Any failure here
                    // is swallowed so the mask's own Update still runs.
                    if (Traverse.Create(__instance).Field("maskOn").GetValue<bool>())
                    {
                        MaskOnAt = Time.time;
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// HUDManager applies its screen filters and listener low-pass in this method, so LateTick
        /// runs right after it to reapply the muffle.
        /// </summary>
        [HarmonyPatch(typeof(HUDManager), "UnderwaterScreenFilters")]
        private static class FilterPatch
        {
            private static void Postfix()
            {
                LateTick();
            }
        }

        /// <summary>
        /// The player hit is patched by hand because the target is an explicit interface
        /// implementation named "IHittable.Hit". If it cannot be found or patched, a warning is
        /// logged and player hits simply restore nothing.
        /// </summary>
        internal static void PatchPlayerHit(Harmony harmony)
        {
            try
            {
                System.Reflection.MethodInfo method = AccessTools.Method(
                    typeof(PlayerControllerB), "IHittable.Hit");
                if (method == null)
                {
                    Plugin.Log.LogWarning("Cyberpsychosis: hits on other players are not counted (method not found).");
                    return;
                }

                harmony.Patch(method,
                    postfix: new HarmonyMethod(typeof(Psychosis), "PlayerHitPostfix"));
            }
            catch (System.Exception error)
            {
                Plugin.Log.LogWarning("Cyberpsychosis: hits on other players are not counted: " + error.Message);
            }
        }

        /// <summary>
        /// Players recently attacked, each with the unscaled time of the attack; Tick scores a
        /// player kill if one dies within 4 s.
        /// </summary>
        private static readonly System.Collections.Generic.List<
            System.Collections.Generic.KeyValuePair<PlayerControllerB, float>> attacked
            = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<PlayerControllerB, float>>();

        /// <summary>
        /// Someone laid a hand on a player; if that player dies soon after,
        /// it counts as a player kill.
        /// </summary>
        public static void NoteAttack(GameNetcodeStuff.PlayerControllerB victim)
        {
            if (victim == null || victim.isPlayerDead)
            {
                return;
            }

            // Keeps one entry per victim; a fresh attack restarts that victim's window.
            attacked.RemoveAll(x => x.Key == victim);
            attacked.Add(new System.Collections.Generic.KeyValuePair<PlayerControllerB, float>(
                victim, Time.unscaledTime));
        }

        /// <summary>The Load of a ware, or zero.</summary>
        public static int LoadOf(string ware)
        {
            // Linear search of the implant sheet; the first row with a matching ware wins.
            foreach (ChromeCompany.Sheets.ImplantsRow implant in ChromeCompany.Sheets.Implants.All)
            {
                if (implant.ware == ware)
                {
                    return implant.load;
                }
            }

            return 0;
        }

        /// <summary>
        /// The sum of the Load figures of the ware you have running.
        /// </summary>
        public static int Load
        {
            get
            {
                int total = 0;
                // Sums every sheet row whose ware Cyberware reports as installed, so two rows
                // naming the same ware both count.
                foreach (ImplantsRow implant in Implants.All)
                {
                    if (Cyberware.Has(implant.ware))
                    {
                        total += implant.load;
                    }
                }

                return total;
            }
        }

        /// <summary>
        /// Raises the limit and stores the raise.
        /// </summary>
        public static void RaiseLimit(int by)
        {
            // Persists at once. A negative amount lowers the limit, though Restore clamps a stored
            // negative total to zero.
            bonus += by;
            Cyberware.SetInt(BonusKey, bonus);
        }

        /// <summary>
        /// The limit, with the stored raise added. A limit set by the current
        /// arcade run overrides it.
        /// </summary>
        public static int Limit
        {
            get
            {
                // A positive arcade limit replaces the sheet limit and the bonus entirely;
                // otherwise, for example, a sheet limit of 10 with a bonus of 3 gives 13.
                return ArcadeRun.LoadLimit > 0 ? ArcadeRun.LoadLimit : Row.limit + bonus;
            }
        }

        /// <summary>
        /// How much of the sanity is left, zero to one.
        /// </summary>
        public static float Fraction
        {
            get { return Mathf.Clamp01(Value / Row.max); }
        }

        /// <summary>
        /// Eased copy of Fraction that the visual and audio effects read; Tick moves it and Restore
        /// snaps it.
        /// </summary>
        private static float shown = 1f;

        /// <summary>
        /// How much of the sanity is left, for the picture. It chases the real
        /// value on its own clock, so a killing reads at a glance instead of
        /// landing as a step.
        /// </summary>
        public static float Shown
        {
            get
            {
                return shown;
            }
        }

        /// <summary>
        /// How far your senses have gone, zero to one, measured from the
        /// threshold below which the effects begin.
        /// </summary>
        /// <remarks>
        /// Where the threshold has not been reached this is zero.
        /// </remarks>
        public static float Lost
        {
            get
            {
                float below = Row.effectsBelow / 100f;
                if (below <= 0f)
                {
                    return 0f;
                }

                // Worked example: with effectsBelow 50, below is 0.5; shown at 0.25 gives (0.5 −
                // 0.25) / 0.5 = 0.5. Because it reads `shown`, the muffle and Psychotic lag behind
                // the real value.
                return Mathf.Clamp01((below - shown) / below);
            }
        }

        /// <summary>
        /// True when sanity has gone, and the overload begins.
        /// </summary>
        public static bool Psychotic
        {
            // True on any overload even at full sanity, or once the eased value drops under the
            // effects threshold.
            get { return Over > 0 || Lost > 0f; }
        }

        /// <summary>
        /// Restores the sanity, as far as it is stored save by save.
        /// </summary>
        public static void Restore()
        {
            // With no stored value, the meter starts full. The stored int is clamped to 0..max
            // either way.
            Value = Mathf.Clamp(
                Cyberware.GetInt(Row.saveKey, Mathf.RoundToInt(Row.max)), 0f, Row.max);
            bonus = Mathf.Max(0, Cyberware.GetInt(BonusKey, 0));

            StartOfRound round = StartOfRound.Instance;
            // Taking the current landed state keeps a restore during a landing from triggering the
            // landing refill on the next Tick.
            wasLanded = round != null && round.shipHasLanded && !round.inShipPhase;
            wasDead = false;
            warned = false;
            // Snapping `shown` stops the effects from easing in from whatever the previous save
            // showed.
            shown = Fraction;
        }

        /// <summary>
        /// The new game: the sanity back to full.
        /// </summary>
        public static void Reset()
        {
            // Changes memory only; nothing is written to storage here and `shown` is left to ease
            // on its own.
            Value = Row.max;
            warned = false;
            bonus = 0;
        }

        private static void Save()
        {
            // Stored as a rounded int, so 42.6 is saved as 43 and fractions are lost across loads.
            Cyberware.SetInt(Row.saveKey, Mathf.RoundToInt(Value));
        }

        /// <summary>
        /// You struck something: sanity comes back.
        /// </summary>
        public static void Gain(float damage)
        {
            // Restores a flat share plus a share per point of force. With max 100, gainPerHit 2
            // and gainPerDamage 1.5, a force of 2 gives 2 + 3 = 5, capped at max.
            if (damage <= 0f)
            {
                return;
            }

            float before = Value;
            Value = Mathf.Min(Row.max, Value + Row.max * Row.gainPerHit / 100f
                + damage * Row.gainPerDamage);
            Gained += Value - before;
        }

        /// <summary>
        /// Drains the sanity and, when it is empty, kills you.
        /// </summary>
        /// <remarks>
        /// The Load goes against the Limit only while the ship is landed.
        /// </remarks>
        public static void Tick(PlayerControllerB player)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || player == null)
            {
                return;
            }

            // Landed means touched down and out of the orbit phase; the overload drain and landing
            // refill depend on it.
            bool landed = round.shipHasLanded && !round.inShipPhase;

            // On touchdown, landingRefill percent of max is added, the tip is re-armed and the
            // result saved.
            if (landed && !wasLanded)
            {
                Value = Mathf.Min(Row.max, Value + Row.max * Row.landingRefill / 100f);
                warned = false;
                Save();
            }

            // Saves on take-off so the value reached on the moon persists.
            if (!landed && wasLanded)
            {
                Save();
            }

            wasLanded = landed;

            bool dead = player.isPlayerDead;
            // afterDeath is an absolute floor in sanity units, not a percent, applied once at the
            // moment of death.
            if (dead && !wasDead)
            {
                Value = Mathf.Max(Value, Row.afterDeath);
                Save();
            }

            wasDead = dead;

            // The drain stops while the ship is leaving, while dead or once empty. Its rate is
            // Over × drainPerPoint per second, so a Load of 12 against a Limit of 10 with
            // drainPerPoint 1.5 loses 3 per second.
            if (landed && !round.shipIsLeaving && !dead && Over > 0 && Value > 0f)
            {
                if (!warned)
                {
                    warned = true;
                    // A title of "-" in the sheet turns the tip off while keeping the drain.
                    if (HUDManager.Instance != null && Row.warnTitle != "-")
                    {
                        HUDManager.Instance.DisplayTip(Row.warnTitle, Row.warnBody,
                            isWarning: true, useSave: false, prefsKey: "LC_Tip1");
                    }
                }

                Value -= Over * Row.drainPerPoint * Time.deltaTime;

                if (Value <= 0f)
                {
                    Value = 0f;
                    Plugin.Log.LogInfo("Cyberpsychosis: sanity ran out.");
                    // The position is taken before KillPlayer, and the cyberpsycho is requested
                    // only if the kill actually took effect.
                    Vector3 there = player.transform.position;
                    player.KillPlayer(Vector3.zero, true, CauseOfDeath.Unknown, 0, default);
                    if (player.isPlayerDead)
                    {
                        CyberPsycho.RequestAt(there);
                    }
                }
            }

            // Walks backwards so RemoveAt does not skip entries. Entries over 4 s old or with a
            // destroyed victim are dropped; a victim found dead inside the window counts once as a
            // player kill, whoever finished them.
            for (int i = attacked.Count - 1; i >= 0; i--)
            {
                if (attacked[i].Key == null || Time.unscaledTime - attacked[i].Value > 4f)
                {
                    attacked.RemoveAt(i);
                }
                else if (attacked[i].Key.isPlayerDead)
                {
                    attacked.RemoveAt(i);
                    PlayerKills++;

                    float before = Value;
                    Value = Mathf.Min(Row.max, Value + Row.max * Row.killPlayerGain / 100f);
                    Gained += Value - before;
                }
            }

            // The 0.25 s grace bridges frames where the mask's Update did not report it on. It
            // uses Time.time, matching MaskOnAt.
            bool masked = !dead && Time.time - MaskOnAt < 0.25f;

            if (masked && Value > 0f)
            {
                Value -= Row.maskDrain * Time.deltaTime;
                MaskDrained += Row.maskDrain * Time.deltaTime;
                if (Value <= 0f)
                {
                    Value = 0f;
                    Plugin.Log.LogInfo("Cyberpsychosis: sanity ran out (mask).");
                    Vector3 there = player.transform.position;
                    player.KillPlayer(Vector3.zero, true, CauseOfDeath.Unknown, 0, default);
                    if (player.isPlayerDead)
                    {
                        CyberPsycho.RequestAt(there);
                    }
                }
            }

            // Regeneration runs only when nothing drains: alive, unmasked and at or under the
            // Limit.
            if (!dead && !masked && Over == 0 && Value < Row.max)
            {
                Value = Mathf.Min(Row.max, Value + Row.regenPerSecond * Time.deltaTime);
            }

            // `shown` moves 0.5 per unscaled second, so a drop from 1 to 0.4 takes 1.2 s to show.
            // While dead it heads for 1, clearing the effects.
            shown = Mathf.MoveTowards(shown, dead ? 1f : Fraction, Time.unscaledDeltaTime * 0.5f);
        }

        /// <summary>
        /// Keeps the listener muffled from outside HUDManager.Update, which is
        /// the only place its own easing toward the shared cutoff runs.
        /// </summary>
        public static void LateTick()
        {
            // Eases geometrically from 22000 Hz toward muffleCutoff as Lost rises. With
            // muffleCutoff 500 and Lost 0.5 it gives √(22000 × 500) ≈ 3317 Hz.
            Cutoff = 22000f * Mathf.Pow(Row.muffleCutoff / 22000f, Lost);

            AudioLowPassFilter low = HUDManager.Instance != null
                ? HUDManager.Instance.audioListenerLowPass
                : null;

            // Near-open cutoffs leave the listener filter as the HUD set it.
            if (low == null || Cutoff >= 19000f)
            {
                return;
            }

            low.enabled = true;
            // Taking the minimum keeps any stronger muffle the game applied this frame, such as
            // underwater.
            low.cutoffFrequency = Mathf.Min(low.cutoffFrequency, Cutoff);
        }

        private static void BuildBlur()
        {
            volume = MakeBlur("ChromeCompany_PsychosisBlur", out blur);
            BlurInfo = "built on layer " + volume.gameObject.layer;
        }

        /// <summary>How the blur shows up on the screen, for the debug readout.</summary>
        public static string BlurInfo = "not built";

        /// <summary>
        /// Builds the global effect volume the defocus sits in, on the layer
        /// of the game's insanity filter, with priority 50.
        /// </summary>
        internal static Volume MakeBlur(string name, out DepthOfField blur)
        {
            // The host survives scene loads and shares the insanity filter's layer when the HUD
            // has one. It starts at weight 0 with no far blur, so nothing shows until Effects
            // raises it.
            GameObject host = new GameObject(name);
            Object.DontDestroyOnLoad(host);
            if (HUDManager.Instance != null && HUDManager.Instance.insanityScreenFilter != null)
            {
                host.layer = HUDManager.Instance.insanityScreenFilter.gameObject.layer;
            }

            Volume volume = host.AddComponent<Volume>();
            volume.isGlobal = true;
            volume.priority = 50f;
            volume.weight = 0f;

            VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
            blur = profile.Add<DepthOfField>(false);
            blur.quality.overrideState = true;
            // Quality is pinned to level 0 with its override on; focus is manual with no near
            // blur.
            blur.quality.levelAndOverride = (0, true);
            blur.focusMode.Override(DepthOfFieldMode.Manual);
            blur.nearFocusStart.Override(0f);
            blur.nearFocusEnd.Override(0f);
            blur.farFocusStart.Override(0.4f);
            blur.farFocusEnd.Override(4f);
            blur.farMaxBlur = 0f;
            blur.farSampleCount = 6;
            blur.SetAllOverridesTo(true);

            volume.sharedProfile = profile;
            return volume;
        }

        /// <summary>
        /// Loads the override laugh first so the looped clip can be cut from it; otherwise
        /// LaughLoop would return null and start the load itself. Errors while cutting are only
        /// logged.
        /// </summary>
        public static System.Collections.IEnumerator Prepare()
        {
            yield return LoadOwnLaugh();

            try
            {
                if (laughLoop == null) laughLoop = LaughLoop();
            }
            catch (System.Exception error)
            {
                Plugin.Log.LogWarning("Sanity laugh, ahead: " + error.Message);
            }
        }

        /// <summary>
        /// A value of -1 means unset; zero or more replaces the sheet-driven saturation or
        /// contrast, and a set saturation also forces the grade fully on.
        /// </summary>
        public static float TestSaturation = -1f;
        public static float TestContrast = -1f;

        public static void Effects(PlayerControllerB player)
        {
            // Gun shake and rock decay only after 0.12 s without a new kick. The shake falls 3 per
            // second. The rock falls in proportion to its peak, with a floor of 0.1, so a rock of
            // 2 at GunRockMax 2 falls 6 per second and is gone in about 0.33 s.
            if (Time.unscaledTime - GunShakeAt > 0.12f)
            {
                GunShake = Mathf.MoveTowards(GunShake, 0f, Time.unscaledDeltaTime * 3f);
            }
            if (Time.unscaledTime - GunShakeAt > 0.12f)
            {
                GunRock = Mathf.MoveTowards(GunRock, 0f, Time.unscaledDeltaTime
                    * Mathf.Max(0.1f, GunRockMax) * 3f);
            }

            if (!hooked)
            {
                hooked = true;
                Application.onBeforeRender += Shake;
            }

            Madness(player);

            try
            {
                // Blur strength follows the eased value below blurBelow. The smoothstep over the
                // first 0.07 of the effect fades it in, so with effect 0.035 only half the lerped
                // blur applies.
                if (volume == null) BuildBlur();

                float below = Row.blurBelow / 100f;
                float effect = below <= 0f
                    ? 0f
                    : Mathf.Clamp01((below - shown) / below);
                BlurNow = Mathf.Lerp(Row.blurStart, Row.blurMax, effect)
                    * Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(0f, 0.07f, effect));
                // The volume is switched fully on or off; the strength lives in farMaxBlur.
                volume.weight = effect > 0.001f ? 1f : 0f;
                blur.farMaxBlur = BlurNow;

                // The square root pulls the focus band in quickly at first; it moves from 8–30 m
                // at no effect to 0.4–4 m at full.
                float depth = Mathf.Sqrt(effect);
                blur.farFocusStart.value = Mathf.Lerp(8f, 0.4f, depth);
                blur.farFocusEnd.value = Mathf.Lerp(30f, 4f, depth);
            }
            catch (System.Exception error)
            {
                // Only the first failure is logged, since BlurInfo then starts with "failed:" and
                // no longer matches.
                if (BlurInfo.StartsWith("built") || BlurInfo == "not built")
                {
                    BlurInfo = "failed: " + error.Message;
                    Plugin.Log.LogWarning("Cyberpsychosis blur: " + error.Message);
                }
            }
        }

        /// <summary>
        /// Builds the looping laugh from the override file when present, or else from the sheet's
        /// sound. It returns null while the override is still loading so the caller can try again
        /// on a later frame.
        /// </summary>
        private static AudioClip LaughLoop()
        {
            AudioClip source = null;
            float from = Row.laughFrom;
            float to = Row.laughTo;

            if (Row.laughFile != "-" && !ownLaughMissing)
            {
                if (ownLaugh == null)
                {
                    if (!ownLaughAsked && Rig.Instance != null)
                    {
                        Rig.Instance.StartCoroutine(LoadOwnLaugh());
                    }
                    return null;
                }

                source = ownLaugh;
                from = 0f;
                to = ownLaugh.length;
            }

            if (source == null)
            {
                // Maps the sheet's sound id to its output file through the asset rows, the last
                // match winning; an unmatched id is used as the file name itself.
                string file = Row.sndLaugh;
                foreach (AssetsRow row in Assets.All)
                {
                    if (row.id == Row.sndLaugh) file = row.@out;
                }

                AudioClip[] takes = Content.Clips(file);
                if (takes.Length == 0) return null;
                source = takes[0];
            }

            int channels = source.channels;
            int rate = source.frequency;
            // Converts the window in seconds to sample frames, keeping at least one frame and
            // staying inside the clip.
            int start = Mathf.Clamp(Mathf.RoundToInt(from * rate), 0, source.samples - 1);
            int end = Mathf.Clamp(Mathf.RoundToInt(to * rate), start + 1, source.samples);

            float[] data = new float[source.samples * channels];
            if (!source.GetData(data, 0))
            {
                return source;     // Not readable: play the whole clip instead.
            }

            int length = end - start;
            // Fade length is the smaller of a quarter of the window and 60 ms. For a 2 s window at
            // 44100 Hz, that is min(22050, 2646) = 2646 frames faded in and out so the loop seam
            // does not click. Windows under four frames get edge 0, and both fade branches are
            // then skipped, so there is no division.
            int edge = Mathf.Min(length / 4, Mathf.RoundToInt(0.06f * rate));
            float[] looped = new float[length * channels];
            for (int i = 0; i < length; i++)
            {
                float weight = i < edge ? (float)i / edge
                    : i >= length - edge ? (float)(length - 1 - i) / edge : 1f;

                for (int c = 0; c < channels; c++)
                {
                    // Samples are interleaved by channel, so frame i of channel c sits at i ×
                    // channels + c.
                    looped[i * channels + c] = data[(start + i) * channels + c] * weight;
                }
            }

            AudioClip clip = AudioClip.Create("ChromeCompany_VLaugh", length, channels,
                rate, stream: false);
            clip.SetData(looped, 0);

            Plugin.Log.LogInfo("Sanity: looped from " + from.ToString("0.0") + " s to "
                + to.ToString("0.0") + " s of " + source.name + ".");

            return clip;
        }

        /// <summary>
        /// Sanity's own laugh, read once from the override folder; without it
        /// V's laugh is used.
        /// </summary>
        public static System.Collections.IEnumerator LoadOwnLaugh()
        {
            // Runs at most once per session, and not at all when the sheet names no file.
            if (ownLaughAsked)
            {
                yield break;
            }

            if (Row.laughFile == "-")
            {
                yield break;
            }

            ownLaughAsked = true;

            string path = System.IO.Path.Combine(Content.DataDir ?? "", "override", Row.laughFile);
            if (!System.IO.File.Exists(path))
            {
                ownLaughMissing = true;
                Plugin.Log.LogWarning("Sanity: " + Row.laughFile + " not in the override folder; V's laugh is used.");
                yield break;
            }

            string extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
            // The audio type follows the file extension; anything else is passed as UNKNOWN.
            AudioType type = extension == ".mp3" ? AudioType.MPEG
                : extension == ".ogg" ? AudioType.OGGVORBIS
                : extension == ".wav" ? AudioType.WAV : AudioType.UNKNOWN;

            using (UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(
                       new System.Uri(path).AbsoluteUri, type))
            {
                DownloadHandlerAudioClip handler = (DownloadHandlerAudioClip)request.downloadHandler;
                // Loaded whole and uncompressed so that LaughLoop can read its samples with
                // GetData.
                handler.streamAudio = false;
                handler.compressed = false;

                yield return request.SendWebRequest();

                AudioClip clip = request.result == UnityWebRequest.Result.Success
                    ? DownloadHandlerAudioClip.GetContent(request)
                    : null;

                // A failed or empty load marks the file missing, so LaughLoop falls back to the
                // sheet's sound.
                if (clip == null || clip.samples <= 0)
                {
                    ownLaughMissing = true;
                    Plugin.Log.LogWarning("Sanity: could not read " + Row.laughFile + " (" + request.error + "); V's laugh is used.");
                    yield break;
                }

                clip.name = System.IO.Path.GetFileNameWithoutExtension(path);
                ownLaugh = clip;
                Plugin.Log.LogInfo("Sanity: " + Row.laughFile + " read, "
                    + clip.length.ToString("0.0") + " s.");
            }
        }

        /// <summary>
        /// The glitch, the colour grade and the laugh that come with lost sanity.
        /// </summary>
        private static void Madness(PlayerControllerB player)
        {
            // The glitch gets the eased value and whether the player is absent or dead.
            SanityGlitch.Tick(shown, player == null || player.isPlayerDead);

            try
            {
                float below = Row.gradeBelow / 100f;
                float amount = below <= 0f ? 0f : Mathf.Clamp01((below - shown) / below);
                // The grade is created the first time it is needed and kept afterwards.
                if (amount > 0f && grade == null)
                {
                    grade = new Grade("ChromeCompany_SanityColours", 1000f);
                }

                GradeSaturation = TestSaturation >= 0f ? TestSaturation : Row.saturationMax * amount;
                GradeContrast = TestContrast >= 0f ? TestContrast : Row.contrastMax * amount;

                if (TestSaturation >= 0f)
                {
                    amount = 1f;
                }

                if (grade != null)
                {
                    // Weight is all or nothing; the strength comes from the saturation and
                    // contrast values.
                    grade.Set(amount > 0f ? 1f : 0f, GradeSaturation, GradeContrast,
                        Color.black, 0f);
                }

                float laughFrom = Row.laughBelow / 100f;
                float laughShare = laughFrom <= 0f
                    ? 0f
                    : Mathf.Clamp01((laughFrom - shown) / laughFrom);

                // The laugh volume grows from zero at laughBelow to laughVolume at empty, and is
                // silenced while dead.
                LaughVolume = player == null || player.isPlayerDead ? 0f : Row.laughVolume * laughShare;

                // Stop keeps the source, so the next Play starts the loop from its beginning.
                if (LaughVolume <= 0.001f)
                {
                    if (Psychosis.laugh != null && Psychosis.laugh.isPlaying)
                    {
                        Psychosis.laugh.Stop();
                    }
                }
                else
                {
                    if (Psychosis.laugh == null)
                    {
                        // A 2D source on the gameplay camera, routed through the movement audio's
                        // mixer group when there is one.
                        Psychosis.laugh = player.gameplayCamera.gameObject.AddComponent<AudioSource>();
                        Psychosis.laugh.spatialBlend = 0f;
                        Psychosis.laugh.playOnAwake = false;
                        Psychosis.laugh.loop = false;
                        if (player.movementAudio != null)
                        {
                            Psychosis.laugh.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;
                        }
                    }

                    Psychosis.laugh.volume = LaughVolume;

                    if (!Psychosis.laugh.isPlaying)
                    {
                        // While the override laugh is loading this returns null, so playback is
                        // tried again each frame.
                        if (laughLoop == null) laughLoop = LaughLoop();
                        if (laughLoop != null)
                        {
                            Psychosis.laugh.clip = laughLoop;
                            Psychosis.laugh.loop = true;
                            Psychosis.laugh.Play();
                        }
                    }
                }
            }
            catch (System.Exception error)
            {
                Plugin.Log.LogWarning("Sanity madness: " + error.Message);
            }
        }

        /// <summary>
        /// The camera shudders, just before it goes to the screen; Settle
        /// puts it back.
        /// </summary>
        private static void Shake()
        {
            // Runs before every render. ShakeNow and RockNow read zero on frames that add no
            // offset.
            ShakeNow = 0f;

            Rig rig = Rig.Instance;

            PlayerControllerB player = rig != null
                ? rig.Player
                : null;

            // A non-null `shaken` means the last offset was not settled; shaking again would
            // capture the shaken rotation as the steady one.
            if (player == null || player.isPlayerDead || player.gameplayCamera == null
                || shaken != null)
            {
                return;
            }

            float below = Row.shakeBelow / 100f;
            float amount = Fraction;

            float fromGun = GunShake;
            float fromTime = rig.Sandevistan != null
                ? Sheets.Abilities.Sandevistan.shake * rig.Sandevistan.Blend
                : 0f;

            // Sums the sanity share, the gun shake and the time ability's shake. The sanity share
            // uses the real Fraction, not the eased value: with shakeBelow 30 and Fraction 0.15,
            // it is half of shakeMax.
            float strength = (amount < below
                    ? Row.shakeMax * (1f - amount / below)
                    : 0f)
                + fromGun
                + fromTime;

            RockNow = 0f;
            if (strength <= 0.001f && GunRock <= 0.001f)
            {
                return;
            }

            // The noise speed is 16 while gun shake is active, the ability's own speed while it
            // shakes, or else the sheet's speed.
            float speed = Time.unscaledTime
                * (GunShake > 0.001f ? 16f
                    : fromTime > 0.001f ? Sheets.Abilities.Sandevistan.shakeSpeed
                    : Row.shakeSpeed);
            // Centred Perlin noise gives pitch, yaw and a smaller roll, each roughly within
            // ±strength degrees.
            Vector3 offset = new Vector3(
                Mathf.PerlinNoise(speed, 3.7f) - 0.5f,
                Mathf.PerlinNoise(11.3f, speed) - 0.5f,
                (Mathf.PerlinNoise(speed, speed * 0.7f + 40f) - 0.5f) * 0.6f)
                * 2f * strength;

            if (GunRock > 0.001f)
            {
                // A 5.5 Hz sine on pitch, with a half-rate roll at 0.45 of the amplitude.
                float rock = Time.unscaledTime * 2f * Mathf.PI * 5.5f;
                RockNow = Mathf.Sin(rock) * GunRock;
                offset += new Vector3(-RockNow, 0f, Mathf.Sin(rock * 0.5f + 0.8f) * GunRock * 0.45f);
            }

            // The steady rotation is stored before the offset so Settle can restore it exactly.
            shaken = player.gameplayCamera.transform;
            steady = shaken.localRotation;
            shaken.localRotation = steady * Quaternion.Euler(offset);
            ShakeNow = offset.magnitude;
        }

        public static void Settle()
        {
            // Must run after rendering and before the next Shake, which otherwise skips; clearing
            // `shaken` re-arms it.
            if (shaken != null)
            {
                shaken.localRotation = steady;
            }
            shaken = null;
        }
    }
}
