/*
 * Schedules and runs one mech appearance per landing. Tick is called every frame with the Rig:
 * while the ship is in orbit or leaving it tears everything down, and once landed the host turns
 * Verdict into a random warning minute, calls HostWarn at that minute and HostArrive when the
 * countdown runs out. Warn starts the on-screen countdown on the host and on each client that
 * receives the warning message. Clients build their mech from the host's state messages in
 * FromHost. All state is static and lives across frames; the per-landing plan is reset only during
 * ship phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

namespace ChromeCompany
{
    /// <summary>
    /// The whole Cerberus arc. On each landing the host rolls whether
    /// and when it comes, warns with a tip and a countdown, and then
    /// brings the mech in outside, near the nearest living player.
    ///
    /// The host decides when. Everything after that is the mech's
    /// own business.
    /// </summary>
    internal static class CerberusDirector
    {
        /// <summary>
        /// planned marks that this landing's roll is done, and due that the warning is still
        /// pending; both are cleared only in ship phase, so a leaving ship does not roll again
        /// before orbit.
        /// </summary>
        private static bool planned, due;
        /// <summary>
        /// In the same minutes-of-day scale as MinutesNow.
        /// </summary>
        private static float dueMinute;
        public static string Plan = "not rolled";
        public static string Last = "none";
        /// <summary>
        /// Counters only ever grow here; nothing resets them.
        /// </summary>
        public static int Warnings, Arrivals;
        /// <summary>
        /// -1 means undecided: planning waits until this is zero or more, and only 1 makes the mech
        /// due. Tick resets it to -1 in ship phase.
        /// </summary>
        public static int Verdict = -1;

        /// <summary>
        /// The countdown overlay, created by BuildClock only while a countdown runs and destroyed
        /// when it ends or the ship leaves.
        /// </summary>
        private static GameObject clock;
        private static TextMeshProUGUI clockText;

        /// <summary>
        /// Never reset, so the voice load starts once per session; the loaded clips fill the list,
        /// and Speak plays the first one if there is any.
        /// </summary>
        private static bool voicesAsked;
        private static readonly List<AudioClip> voice = new List<AudioClip>();

        /// <summary>
        /// Both are Time.time seconds, with -1 meaning none pending; the checks use &gt; 0.
        /// </summary>
        private static float arriveAt = -1f;
        private static float countEnds = -1f;

        private static Sheets.CerberusRow Row
        {
            get { return Sheets.Cerberus.Mk2; }
        }

        /// <summary>The mech on this landing, if there is one.</summary>
        public static CerberusMech Mech { get; private set; }

        // ------------------------------------------------------------------
        // The model and the voice
        // ------------------------------------------------------------------

        private static string AssetOut(string id)
        {
            // Returns the out value of the first asset row with this id, or the id itself when no
            // row matches.
            foreach (Sheets.AssetsRow a in Sheets.Assets.All)
                if (a.id == id) return a.@out;
            return id;
        }

        public static string ModelPath
        {
            get { return System.IO.Path.Combine(Content.DataDir, "viewmodel_" + Row.viewmodel + ".ccvm"); }
        }

        /// <summary>
        /// A real body in the file, not just any file with the name on
        /// it.
        /// </summary>
        public static bool Available
        {
            get
            {
                try
                {
                    // A file of 400000 bytes or less counts as absent; any IO exception also gives
                    // false.
                    return System.IO.File.Exists(ModelPath) &&
                           new System.IO.FileInfo(ModelPath).Length > 400000;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
        }

        // ------------------------------------------------------------------
        // The exhibit
        // ------------------------------------------------------------------
        //
        // A standing copy of the mech, placed and turned by the caller.
        // The planner runs alongside it, so nothing has to stop while
        // it is up.

        private static CerberusMech exhibit;

        public static bool HasExhibit
        {
            get { return exhibit != null; }
        }

        public static void Exhibit(Vector3 at, float yaw)
        {
            // Any earlier exhibit is destroyed first, so at most one stands at a time; nothing is
            // built without a Rig.
            ClearExhibit();
            Rig rig = Rig.Instance;
            if (rig == null) return;

            exhibit = new CerberusMech(rig.Player, at, false);
            exhibit.Stand(at, yaw);
        }

        public static void ClearExhibit()
        {
            if (exhibit != null)
            {
                exhibit.Destroy();
                exhibit = null;
            }
        }

        private static float MinutesNow()
        {
            TimeOfDay tod = TimeOfDay.Instance;
            // Minutes since midnight with the day starting at 360 (6:00). With 18 hours and a
            // normalized time of 0.5: 0.5 × 60 × 18 = 540, plus 360 gives 900, which is 15:00.
            // Returns 0 when there is no TimeOfDay.
            return tod == null ? 0f : tod.normalizedTimeOfDay * 60f * tod.numberOfHours + 360f;
        }

        // ------------------------------------------------------------------
        // The clock and the plan
        // ------------------------------------------------------------------

        public static void Tick(Rig rig)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || rig == null) return;

            // The voice load is started on the first tick that has a Rig.
            if (!voicesAsked)
            {
                voicesAsked = true;
                rig.StartCoroutine(Content.LoadVoice(AssetOut(Row.voice), voice));
            }

            // Teardown runs while in orbit or leaving, but the plan flags and Verdict reset only
            // in ship phase.
            if (round.inShipPhase || round.shipIsLeaving)
            {
                if (Mech != null) { Mech.Destroy(); Mech = null; }
                ClearExhibit();
                CerberusHud.Remove();
                if (clock != null) { GameObject.Destroy(clock); clock = null; }
                if (round.inShipPhase) { planned = false; due = false; Verdict = -1; }
                arriveAt = countEnds = -1f;
                return;
            }
            if (!round.shipHasLanded) return;

            // --- host: roll once, then spring the warning on time
            if (Net.IsHost)
            {
                // Rolls once per landing, and only after Verdict is decided.
                if (!planned && Verdict >= 0)
                {
                    planned = true;
                    // The mech is due only with a usable model and a Verdict of 1.
                    due = Available && Verdict == 1;
                    Sheets.ModifiersRow m;
                    // A moon modifier with cerberusFrom >= 0 replaces the sheet's hour window.
                    bool use = MoonMods.Current(out m) && m.cerberusFrom >= 0f;
                    // The window start is clamped to now so the warning is never in the past. With
                    // a window of hours 8 to 14 at 10:00, from = max(480, 600) = 600, to = 840.
                    float from = Mathf.Max((use ? m.cerberusFrom : Row.fromHour) * 60f, MinutesNow());
                    float to = (use ? m.cerberusTo : Row.toHour) * 60f;
                    // An empty or already passed window makes the warning due at once.
                    dueMinute = to > from ? Random.Range(from, to) : MinutesNow();
                    // The time reads as the hour and a zero-padded minute: 765.4 gives "12:45".
                    Plan = Available
                        ? "the spawns roll" + (due
                            ? ": warning at " + ((int)(dueMinute / 60f)) + ":" + ((int)(dueMinute % 60f)).ToString("00")
                            : ": not this landing")
                        : "no Cerberus content on this PC";
                    Plugin.Log.LogInfo("Cerberus: " + Plan);
                }
                // One-shot: clearing due keeps HostWarn from firing every frame afterwards.
                if (due && MinutesNow() >= dueMinute)
                {
                    due = false;
                    HostWarn();
                }
                if (arriveAt > 0f && Time.time >= arriveAt)
                {
                    arriveAt = -1f;
                    HostArrive();
                }
            }

            // --- the countdown
            if (countEnds > 0f)
            {
                // Seconds shown are rounded up: 4.2 left shows "05", so 0 is never shown while
                // time remains.
                float left = countEnds - Time.time;
                if (left <= 0f)
                {
                    countEnds = -1f;
                    if (clock != null) { GameObject.Destroy(clock); clock = null; }
                }
                else
                {
                    // Built on demand, which also rebuilds the clock after a teardown.
                    if (clock == null) BuildClock();
                    clockText.text = Row.countTitle + "\n" + Mathf.CeilToInt(left).ToString("00");
                }
            }

            // --- the mech itself
            if (Mech != null)
            {
                Mech.Tick();
                // The HUD is ensured every frame while the mech exists.
                CerberusHud.Ensure();
            }
            if (exhibit != null) exhibit.Tick();
        }

        /// <summary>The warning tip and the clock, sent to everyone.</summary>
        public static bool HostWarn()
        {
            // Refused off the host, while a mech exists, or while an arrival is already scheduled,
            // so repeated calls cannot stack countdowns; the return value says whether a warning
            // started.
            if (!Net.IsHost || Mech != null || arriveAt > 0f) return false;
            arriveAt = Time.time + Row.countdown;
            // Clients are told first, then the host shows the same tip and countdown.
            Net.Send(Net.Kind.CerberusWarn, 0, 0, Row.countdown, Vector3.zero, Vector3.zero);
            Warn(Row.countdown);
            return true;
        }

        /// <summary>
        /// Shared by host and clients; the countdown end is in local Time.time.
        /// </summary>
        public static void Warn(float seconds)
        {
            Warnings++;
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Row.tip1Title, Row.tip1Body, true, false, "LC_Tip1");
            countEnds = Time.time + seconds;
        }

        private static void BuildClock()
        {
            // A screen overlay canvas at sorting order 40, scaled from 1280x720, with the text
            // centred 120 units below the top edge.
            clock = new GameObject("ChromeCompany_CerberusClock");
            Canvas canvas = clock.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 40;
            CanvasScaler scaler = clock.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1280f, 720f);

            GameObject go = new GameObject("text", typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(clock.transform, false);
            rt.anchorMax = new Vector2(0.5f, 1f);
            rt.anchorMin = new Vector2(0.5f, 1f);
            rt.pivot = new Vector2(0.5f, 1f);
            rt.anchoredPosition = new Vector2(0f, -120f);
            rt.sizeDelta = new Vector2(700f, 110f);

            clockText = go.AddComponent<TextMeshProUGUI>();
            clockText.font = Content.Font(clockText.font);
            clockText.alignment = TextAlignmentOptions.Center;
            clockText.fontSize = 34f;
            clockText.color = new Color(1f, 0.16f, 0.1f, 1f);
            clockText.raycastTarget = false;
        }

        // ------------------------------------------------------------------
        // The arrival
        // ------------------------------------------------------------------

        /// <summary>
        /// Host only. The outside node nearest the spawn distance from
        /// the nearest player, preferring open sky overhead.
        /// </summary>
        private static void HostArrive()
        {
            StartOfRound round = StartOfRound.Instance;
            RoundManager rm = RoundManager.Instance;
            Rig rig = Rig.Instance;
            // Conditions are checked again because the ship may have begun leaving during the
            // countdown.
            if (round == null || rm == null || rig == null || !round.shipHasLanded || round.shipIsLeaving) return;

            GameNetcodeStuff.PlayerControllerB target = Boss.Nearest(
                round.middleOfShipNode != null ? round.middleOfShipNode.position : rig.Player.transform.position, true);
            // Falls back to the local player when no target is found.
            Vector3 pos = target != null ? target.transform.position : rig.Player.transform.position;

            // If there are no outside nodes, the mech comes down on the target's own position.
            Vector3 best = pos;
            float bestScore = float.MaxValue;
            if (rm.outsideAINodes != null)
                foreach (GameObject node in rm.outsideAINodes)
                {
                    if (node == null) continue;
                    // Score is how far a node misses the spawn distance: with a spawn distance of
                    // 40, a node 55 m away scores 15. Cover within 1.9 to 3.6 m overhead adds
                    // 1000, and anything within 12 m above adds 200, so open nodes win unless
                    // their distance misses by that much more.
                    float score = Mathf.Abs(Vector3.Distance(node.transform.position, pos) - Row.spawnDistance);
                    Vector3 p = node.transform.position;
                    // Under a ledge or the ship.
                    if (Physics.CheckCapsule(p + Vector3.up * 1.9f, p + Vector3.up * 3.6f,
                            1.5f, round.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                        score += 1000f;
                    else if (Physics.Raycast(p + Vector3.up * 2f, Vector3.up, 12f,
                            round.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                        score += 200f;
                    if (score < bestScore) { bestScore = score; best = node.transform.position; }
                }
            // Snaps to the NavMesh within 12 m; otherwise the node's own position is kept.
            if (NavMesh.SamplePosition(best, out NavMeshHit hit, 12f, NavMesh.AllAreas))
                best = hit.position;

            Mech = new CerberusMech(rig.Player, best, true);
            Arrivals++;
            Last = "arrived at " + best.ToString("0") + ", " +
                   Vector3.Distance(best, pos).ToString("0") + " m from a player; model " + Mech.HasModel;
            Plugin.Log.LogInfo("Cerberus: " + Last);

            // Clients get the spawn state before the host plays the arrival locally.
            Net.Send(Net.Kind.CerberusState, Mech.Packed, -1, Mech.Yaw, best, new Vector3(1f, 0f, 0f));
            Arrived(best);
        }

        /// <summary>Thunder at the touchdown and its voice.</summary>
        public static void Arrived(Vector3 at)
        {
            // A sound over a 200 m range, then the voice in a coroutine on the Rig.
            Net.SoundAt(at, Row.sndAppear, 1f, 200f);
            if (Rig.Instance != null)
                Rig.Instance.StartCoroutine(Speak(at));
        }

        private static IEnumerator Speak(Vector3 at)
        {
            GameObject speaker = new GameObject("ChromeCompany_CerberusVoice");
            AudioSource source = speaker.AddComponent<AudioSource>();
            // The speaker sits 2 m above the touchdown, and is parented to the body when present
            // so the voice follows the mech.
            speaker.transform.position = at + Vector3.up * 2f;
            if (Mech != null && Mech.Body != null)
            {
                speaker.transform.SetParent(Mech.Body.transform, false);
                speaker.transform.localPosition = Vector3.up * 2f;
            }
            // Fully 3D, with linear falloff from 10 m out to the row's voice range.
            source.spatialBlend = 1f;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.minDistance = 10f;
            source.maxDistance = Row.voiceRange;
            source.dopplerLevel = 0f;
            source.priority = 0;
            GameNetcodeStuff.PlayerControllerB local = GameNetworkManager.Instance != null
                ? GameNetworkManager.Instance.localPlayerController : null;
            if (local != null && local.movementAudio != null)
                source.outputAudioMixerGroup = local.movementAudio.outputAudioMixerGroup;
            // The voice waits 0.6 s after the arrival sound.
            yield return new WaitForSeconds(0.6f);
            float end = 0.5f;
            if (voice.Count > 0) { source.PlayOneShot(voice[0], 1f); end += voice[0].length; }
            // The speaker is removed half a second after the clip ends, or after 0.5 s if no clip
            // loaded.
            GameObject.Destroy(speaker, end);
        }

        // ------------------------------------------------------------------
        // Clients
        // ------------------------------------------------------------------

        public static void FromHost(int packed, int targetId, float yaw, Vector3 position, bool arrived)
        {
            Rig rig = Rig.Instance;
            StartOfRound round = StartOfRound.Instance;
            // Ignored on the host and in ship phase.
            if (rig == null || round == null || round.inShipPhase || Net.IsHost) return;

            // The first message builds the mech; arrival effects play only when the message is
            // flagged as the arrival, so a client that joins late gets the body without the
            // thunder.
            if (Mech == null)
            {
                Mech = new CerberusMech(rig.Player, position, false);
                if (arrived) Arrived(position);
            }
            // Every message, the first included, then applies the host's state.
            Mech.FromHost(packed, targetId, yaw, position);
        }
    }
}
