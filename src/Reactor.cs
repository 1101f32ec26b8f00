/*
 * Runs the reactor lung on every client and on the host. Harmony patches set its value, silence
 * the pickup warning and refuse drops outside the ship. Tick, on each call, hurts whoever holds a
 * lung, and once Blast or Irradiate has set Exploded or Ambient it also hurts the local player on
 * a timer. On the host, Tick arms a lung that was carried and then set down outside the ship, and
 * blasts it when its deadline passes. HostArm and HostBlast send a network message and then run
 * Arm and Blast locally. All of the day's state is cleared when the round returns to the ship
 * phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // The reactor lung. It is valuable scrap that hurts anyone holding it.
    // Once carried and set down outside the ship it counts down and blows,
    // and the moon it blows on stays irradiated for the rest of the day.
    internal static class Reactor
    {
        /// <summary>
        /// Every tuning value in this class is read through this row.
        /// </summary>
        static ReactorRow Row { get { return ChromeCompany.Sheets.Reactor.Fission; } }

        /// <summary>
        /// Set by Blast. While it is set, Tick deals radiationPerSecond to the local player once a
        /// second, until the ship phase clears it.
        /// </summary>
        public static bool Exploded;

        // Set while the blast goes through the monsters.
        public static bool Blasting;
        /// <summary>
        /// Network ids of lungs seen held or pocketed since they last rested in the ship or
        /// elevator. Only a lung in this set can be armed. Add returns false for an id already
        /// present, so Tick calls Horde.ReactorTaken only on the first pickup.
        /// </summary>
        static readonly HashSet<ulong> carried = new HashSet<ulong>();
        /// <summary>
        /// Counters for reporting. Killed and Removed are never reset, so Last shows totals across
        /// all blasts.
        /// </summary>
        public static int Armed, Blasts, Killed, Removed, Spawned;

        /// <summary>
        /// Host scans for lungs at most every 0.2 s, not every frame.
        /// </summary>
        static float nextLook;
        // Host only. Each armed lung and the time it goes off.
        static readonly Dictionary<ulong, float> armed = new Dictionary<ulong, float>();

        /// <summary>
        /// The global fog volume. Haze creates it once and Tick destroys it in the ship phase.
        /// </summary>
        static Volume haze;
        /// <summary>
        /// nextTick is when radiation next hurts. flashUntil is when the flash filter stops being
        /// forced up.
        /// </summary>
        static float nextTick, flashUntil;
        public static int AmbientTicks, AmbientFlashes;
        public static int HoldHurts;
        /// <summary>
        /// Pushed ahead whenever no lung is held, so a fresh pickup waits a full interval before
        /// the first hit.
        /// </summary>
        static float nextHoldHurt;
        public static string Last = "none";

        public static bool HazeUp { get { return haze != null; } }
        public static bool Ambient { get; private set; }

        // The game's radiation warning on pickup, silenced when the sheet says so.
        [HarmonyPatch(typeof(HUDManager), "RadiationWarningHUD")]
        static class QuietPickup
        {
            /// <summary>
            /// Returning false skips the game's method, so no warning shows, and each skip is
            /// counted.
            /// </summary>
            static bool Prefix()
            {
                if (Row.quietPickup) Silenced++;
                return !Row.quietPickup;
            }
        }
        public static int Silenced;

        // The lung's value comes from the sheet, scaled by the moon's scrap
        // multiplier and capped.
        [HarmonyPatch(typeof(LungProp), "Start")]
        static class ValuePatch
        {
            public static int Set;
            static void Postfix(LungProp __instance)
            {
                try
                {
                    // Worked example: value 100 with ScrapTimes 1.5 gives 150, capped to 120 if
                    // valueMax is 120. A value of 0 leaves the game's own price alone, and an
                    // equal value causes no call.
                    int v = Mathf.Min(Row.valueMax, Mathf.RoundToInt(Row.value * MoonMods.ScrapTimes));
                    if (Row.value > 0 && __instance.scrapValue != v) { __instance.SetScrapValue(v); Set++; }
                }
                catch (Exception e) { Plugin.Log.LogWarning("Reactor value: " + e.Message); }
            }
        }

        // The lung can only be put down in the ship.
        [HarmonyPatch(typeof(PlayerControllerB), "Discard_performed")]
        static class DropPatch
        {
            public static int Refused;
            static float toldAt = -10f;
            /// <summary>
            /// A Harmony prefix where returning false cancels the drop. Any of these lets the drop
            /// through: the rule off, another player, not holding a lung, or standing in the ship
            /// room. Any exception also lets it through.
            /// </summary>
            static bool Prefix(PlayerControllerB __instance)
            {
                try
                {
                    if (!Row.dropOnlyInShip)
                        return true;
                    if (GameNetworkManager.Instance == null || __instance != GameNetworkManager.Instance.localPlayerController)
                        return true;
                    if (!(__instance.currentlyHeldObjectServer is LungProp) || __instance.isInHangarShipRoom)
                        return true;
                    Refused++;
                    // The tip shows at most once per 4 s of unscaled time. toldAt starts at -10,
                    // so the first refusal always shows it.
                    if (Time.unscaledTime - toldAt > 4f && HUDManager.Instance != null)
                    {
                        toldAt = Time.unscaledTime;
                        HUDManager.Instance.DisplayTip(Row.dropTitle, Row.dropBody, true);
                    }
                    return false;
                }
                catch (Exception) { return true; }
            }
        }

        public static bool IsArmed(LungProp lung)
        {
            // armed is filled only on the host by HostArm, so this is false on other clients.
            return lung != null && lung.NetworkObject != null && armed.ContainsKey(lung.NetworkObjectId);
        }

        static bool Landed
        {
            get
            {
                StartOfRound r = StartOfRound.Instance;
                // Arming, blasting and the Aftermath spawns all require this.
                return r != null && r.shipHasLanded && !r.inShipPhase && !r.shipIsLeaving;
            }
        }

        // Counts the lung as carried and takes it off its dock.
        public static void TestCarry(LungProp lung)
        {
            // This meets both conditions Tick checks before arming, so the host's next scan arms
            // the lung once it rests outside the ship.
            carried.Add(lung.NetworkObjectId);
            lung.isLungDocked = false;
        }

        public static void Irradiate()
        {
            // Runs once per day. Later calls return until Tick clears Ambient in the ship phase.
            if (Ambient) return;
            Ambient = true;
            // The first ambient hit comes ambientEvery seconds from now.
            nextTick = Time.time + Row.ambientEvery;
            Haze();
            if (Row.ambientFlash > 0f && Row.ambientFlashFor > 0f)
            {
                flashUntil = Time.time + Row.ambientFlashFor;
                // While flashUntil lasts, Tick uses this level instead of Row.flash. Blast sets it
                // back to -1.
                flashLevel = Row.ambientFlash;
                AmbientFlashes++;
                AudioClip[] c = Content.Clips(AssetOut(Row.sound));
                if (c.Length > 0)
                {
                    GameObject go = new GameObject("ChromeCompany_IrradiatedLanding");
                    AudioSource a = go.AddComponent<AudioSource>();
                    a.spatialBlend = 0f; a.priority = 0;
                    a.PlayOneShot(c[0], Row.soundVolume);
                    // The temporary sound object is destroyed half a second after its clip ends.
                    UnityEngine.Object.Destroy(go, c[0].length + 0.5f);
                }
            }
            Plugin.Log.LogInfo("Reactor: the moon is irradiated from landing.");
        }

        /// <summary>
        /// Works in stages, in order: the ship-phase reset, then the flash, hold damage and
        /// radiation for the local player, then (host only) the lung scan and the expired
        /// countdowns.
        /// </summary>
        public static void Tick()
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null) return;
            if (round.inShipPhase)
            {
                // The reset runs only when something is set, so Irradiated.Forget is not called on
                // every call in orbit.
                if (Exploded || Ambient || carried.Count > 0 || armed.Count > 0)
                {
                    Exploded = false; Ambient = false;
                    carried.Clear(); armed.Clear();
                    Irradiated.Forget();
                }
                if (haze != null) { UnityEngine.Object.Destroy(haze.gameObject); haze = null; }
                return;
            }
            PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;

            if (Time.time < flashUntil && HUDManager.Instance != null)
                HUDManager.Instance.flashFilter = Mathf.Max(HUDManager.Instance.flashFilter, flashLevel >= 0f ? flashLevel : Row.flash);

            // The local player must be alive, controlled and holding a lung. Each hit is at least
            // 0.1 s apart.
            if (Row.holdDamage > 0 && me != null && me.isPlayerControlled && !me.isPlayerDead && me.currentlyHeldObjectServer is LungProp && !round.inShipPhase)
            {
                if (Time.time >= nextHoldHurt)
                {
                    nextHoldHurt = Time.time + Mathf.Max(0.1f, Row.holdEvery);
                    HoldHurts++;
                    me.DamagePlayer(Row.holdDamage, false, true);
                }
            }
            else nextHoldHurt = Time.time + Mathf.Max(0.1f, Row.holdEvery);

            if ((Exploded || Ambient) && me != null && me.isPlayerControlled && !me.isPlayerDead && Time.time >= nextTick)
            {
                // After a blast, hits come every second. Ambient hits come every ambientEvery
                // seconds, with a floor of 0.2 s, so 0.1 gives a hit every 0.2 s. Both cases deal
                // radiationPerSecond per hit.
                nextTick = Time.time + (Exploded ? 1f : Mathf.Max(0.2f, Row.ambientEvery));
                if (!Exploded) AmbientTicks++;
                me.DamagePlayer(Row.radiationPerSecond, false, true);
            }

            if (!Net.IsHost) return;
            // A leaving ship drops every pending deadline, so nothing goes off after takeoff.
            if (round.shipIsLeaving) { armed.Clear(); return; }
            if (!Landed) return;
            if (Time.time >= nextLook)
            {
                nextLook = Time.time + 0.2f;
                foreach (LungProp lung in UnityEngine.Object.FindObjectsOfType<LungProp>())
                {
                    // Each spawned lung falls into one case. If held or pocketed, it joins
                    // carried. If resting in the ship or elevator, it leaves carried and must be
                    // carried out again. If resting elsewhere, and carried, unarmed and undocked,
                    // it is armed.
                    if (lung == null || lung.NetworkObject == null || !lung.NetworkObject.IsSpawned) continue;
                    ulong id = lung.NetworkObjectId;
                    if (lung.isHeld || lung.isPocketed || lung.playerHeldBy != null)
                    {
                        if (carried.Add(id) && !lung.isInShipRoom && !lung.isInElevator)
                            Horde.ReactorTaken(lung.transform.position);
                    }
                    else if (lung.isInShipRoom || lung.isInElevator) carried.Remove(id);
                    else if (carried.Contains(id) && !armed.ContainsKey(id) && !lung.isLungDocked) HostArm(lung);
                }
            }
            // Armed lungs whose time is up go off.
            List<ulong> done = null;
            // Expired ids are collected first and removed after the loop, since removing from a
            // Dictionary while enumerating it throws.
            foreach (KeyValuePair<ulong, float> kv in armed)
            {
                if (Time.time >= kv.Value) { if (done == null) done = new List<ulong>(); done.Add(kv.Key); }
            }
            if (done != null) foreach (ulong id in done) { armed.Remove(id); HostBlast(id); }
        }

        static void HostArm(LungProp lung)
        {
            ulong id = lung.NetworkObjectId;
            // armed holds an absolute deadline. With a countdown of 10 at Time.time 50, the lung
            // goes off once Time.time reaches 60.
            armed[id] = Time.time + Row.countdown;
            Net.Send(Net.Kind.ReactorArm, (int)id, 0, Row.countdown, default(Vector3), default(Vector3));
            Arm(id, Row.countdown);
        }

        // A clock on the lung itself, so everyone watching can see what is
        // about to go off. The lung can't be picked up again.
        public static void Arm(ulong id, float seconds)
        {
            // The lung is looked up by id among spawned objects. If it is not found, only the
            // counter and the tip happen.
            Armed++;
            NetworkManager nm = NetworkManager.Singleton;
            NetworkObject no = null;
            if (nm != null && nm.SpawnManager != null) nm.SpawnManager.SpawnedObjects.TryGetValue(id, out no);
            GrabbableObject item = no != null ? no.GetComponent<GrabbableObject>() : null;
            if (item != null)
            {
                // ReactorClock clears grabbable again every frame while it runs.
                item.grabbable = false;
                GameObject go = new GameObject("ChromeCompany_ReactorClock");
                go.AddComponent<ReactorClock>().Begin(item, seconds);
            }
            if (Row.armNotice && HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Row.armTitle, Row.armBody.Replace("{0}", seconds.ToString("0")), true);
        }

        static void HostBlast(ulong id)
        {
            NetworkManager nm = NetworkManager.Singleton;
            NetworkObject no = null;
            if (nm != null && nm.SpawnManager != null) nm.SpawnManager.SpawnedObjects.TryGetValue(id, out no);
            GrabbableObject item = no != null ? no.GetComponent<GrabbableObject>() : null;
            // The id has already left armed. If the lung is missing, the ship has left, or the
            // lung is held again, nothing goes off. A held lung stays in carried, so Tick re-arms
            // it once it is set down outside.
            if (item == null || !Landed) return;
            if (item.isHeld || item.playerHeldBy != null) return;          // carried again: no
            Vector3 at = item.transform.position;
            // A blast point below y -80 counts as inside. Only monsters on that side are swept,
            // and players are matched by isInsideFactory.
            bool inside = at.y < -80f;

            carried.Remove(id);
            // A failed despawn is logged and the blast goes on.
            try { no.Despawn(true); } catch (Exception e) { Plugin.Log.LogWarning("Reactor: " + e.Message); }

            // Every monster on the side of the blast dies or is removed.
            RoundManager rm = RoundManager.Instance;
            ChromeCompany.Rig rig = Rig.Instance;
            // Blasting is true only during the sweep. finally resets it even if something throws.
            Blasting = true;
            try
            {
                // Iterates over a copy, so kills and despawns that change SpawnedEnemies don't
                // disturb the loop.
                foreach (EnemyAI e in new List<EnemyAI>(rm.SpawnedEnemies))
                {
                    if (e == null || e.isEnemyDead) continue;
                    // Equal values mean the other side. For example, an inside blast (true) skips
                    // a monster whose isOutside is true.
                    if (e.isOutside == inside) continue;                   // the other half of the map
                    try
                    {
                        // There are three outcomes, each in its own try. RadMechAI goes through
                        // OldBird.HostKill. A monster that can die is killed directly by its owner
                        // or through the server RPC. Anything else is despawned.
                        if (e is RadMechAI)
                        {
                            OldBird.HostKill((RadMechAI)e, 2);
                            Killed++;
                        }
                        else if (e.enemyType != null && e.enemyType.canDie)
                        {
                            if (e.IsOwner) e.KillEnemyOnOwnerClient();
                            else e.KillEnemyServerRpc(false);
                            Killed++;
                        }
                        else if (e.thisNetworkObject != null && e.thisNetworkObject.IsSpawned)
                        {
                            rm.DespawnEnemyOnServer(e.thisNetworkObject);  // can't die: just removed
                            Removed++;
                        }
                    }
                    catch (Exception x) { Plugin.Log.LogWarning("Reactor, " + e.name + ": " + x.Message); }
                }
            }
            finally { Blasting = false; }

            // An outside blast gives the Smasher his chance to flee.
            bool smasherFled = !inside && rig != null && rig.Bosses != null && rig.Bosses.HostFlee(Row.smasherReturn);
            // inside and smasherFled travel as 0 or 1. Blast then runs the same effects on the
            // host.
            Net.Send(Net.Kind.ReactorBlast, inside ? 1 : 0, smasherFled ? 1 : 0, 0f, at, default(Vector3));
            Blast(inside, smasherFled, at);
            if (rig != null) rig.StartCoroutine(Aftermath(inside));
            // Uses the cumulative Killed and Removed.
            Last = (inside ? "inside" : "outside") + " at " + at.ToString("0") + ": killed " + Killed + ", removed " + Removed + (smasherFled ? ", Adam Smasher fled" : "");
            Plugin.Log.LogInfo("Reactor: " + Last);
        }

        static float flashLevel = -1f;
        public static void Blast(bool inside, bool smasherFled, Vector3 at)
        {
            // Exploded makes Tick hurt the local player, starting one second from now. The flash
            // lasts flashFor at Row.flash, because flashLevel -1 selects Row.flash.
            Blasts++;
            Exploded = true;
            nextTick = Time.time + 1f;
            flashUntil = Time.time + Row.flashFor;
            flashLevel = -1f;

            // The mine's explosion effect, with no range and no damage.
            try { Landmine.SpawnExplosion(at, true, 0f, 0f, 0, 0f); }
            catch (Exception) { }

            AudioClip[] clips = Content.Clips(AssetOut(Row.sound));
            if (clips.Length > 0)
            {
                GameObject go = new GameObject("ChromeCompany_ReactorBlast");
                AudioSource a = go.AddComponent<AudioSource>();
                a.spatialBlend = 0f; a.priority = 0;
                a.PlayOneShot(clips[0], Row.soundVolume);
                UnityEngine.Object.Destroy(go, clips[0].length + 0.5f);
            }
            // and the screen and the shake, everywhere
            if (HUDManager.Instance != null) HUDManager.Instance.ShakeCamera(ScreenShakeType.VeryStrong);

            ChromeCompany.Rig rig = Rig.Instance;
            if (smasherFled && rig != null && rig.Bosses != null)
            {
                rig.Bosses.Fled();
                if (HUDManager.Instance != null && rig != null)
                    rig.StartCoroutine(Later(4f, () => HUDManager.Instance.DisplayTip(Row.fledTitle, Row.fledBody)));
            }
            // Does nothing if Irradiate already raised the haze.
            Haze();
            PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            StartOfRound round = StartOfRound.Instance;
            if (me == null || round == null || !me.isPlayerControlled || me.isPlayerDead) return;
            // In the ship room the player dies only with the hangar doors open. Anywhere else,
            // they die only when their inside or outside side matches the blast.
            if (me.isInHangarShipRoom ? round.hangarDoorsClosed : me.isInsideFactory != inside) return;
            // The player is thrown away from the blast point at 6 units plus 4 upward.
            me.KillPlayer((me.transform.position - at).normalized * 6f + Vector3.up * 4f, true, CauseOfDeath.Blast);
        }

        static IEnumerator Later(float seconds, Action what)
        {
            yield return new WaitForSeconds(seconds);
            // An exception from the delayed action is swallowed, for example if the HUD is gone by
            // then.
            try { what(); } catch (Exception) { }
        }

        // The asset's "out" name from the sheet, or the id itself.
        static string AssetOut(string id)
        {
            // A linear search where the first matching id wins. With no match, the id is used as
            // the name.
            foreach (AssetsRow a in Assets.All) if (a.id == id) return a.@out;
            return id;
        }

        static void Haze()
        {
            if (haze != null) return;
            GameObject go = new GameObject("ChromeCompany_ReactorHaze");
            haze = go.AddComponent<Volume>();
            // A single global volume at priority 60 and full weight, so it wins over volumes of
            // lower priority.
            haze.isGlobal = true; haze.priority = 60f; haze.weight = 1f;
            VolumeProfile p = ScriptableObject.CreateInstance<VolumeProfile>();
            Fog fog = p.Add<Fog>(false);
            Color col = new Color(Row.fogR, Row.fogG, Row.fogB, 1f);
            fog.enabled.Override(true);
            fog.colorMode.Override(FogColorMode.ConstantColor);
            fog.color.Override(col); fog.tint.Override(col);
            // Albedo is three times the fog colour. fogDistance sets meanFreePath, and a shorter
            // path gives denser fog.
            fog.albedo.Override(new Color(Row.fogR * 3f, Row.fogG * 3f, Row.fogB * 3f, 1f));
            fog.meanFreePath.Override(Row.fogDistance);
            fog.enableVolumetricFog.Override(true);
            haze.sharedProfile = p;
        }

        static IEnumerator Aftermath(bool inside)
        {
            // After the wait, it checks again that the ship is still down and the moon allows
            // outside spawns.
            yield return new WaitForSeconds(Row.spawnAfter);
            RoundManager rm = RoundManager.Instance;
            // On the ground, on a moon the file lets through, with a map.
            if (!Landed || rm == null) yield break;
            if (!inside && Moons.NoOutside) yield break;
            GameObject[] nodes = inside ? rm.insideAINodes : rm.outsideAINodes;
            if (nodes == null || nodes.Length == 0) yield break;
            // The spec is name:count pairs separated by pipes, matched against EnemyAI class
            // names. For example, "TypeName:2" spawns two. A malformed pair, or a name the game
            // lacks, is skipped.
            foreach (string part in (inside ? Row.insideSpawn : Row.outsideSpawn).Split('|'))
            {
                string[] f = part.Split(':');
                int n;
                if (f.Length != 2 || !int.TryParse(f[1], out n)) continue;
                EnemyType et = null;
                foreach (EnemyType cand in Resources.FindObjectsOfTypeAll<EnemyType>())
                {
                    if (cand != null && cand.enemyPrefab != null && cand.enemyPrefab.GetComponent<EnemyAI>() != null &&
                        cand.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == f[0]) { et = cand; break; }
                }
                if (et == null) { Plugin.Log.LogWarning("Reactor: the game has no " + f[0]); continue; }
                for (int i = 0; i < n; i++)
                {
                    // Each monster goes to a random node, snapped to the navmesh within 6 units
                    // when possible, with a random yaw, and is marked by Irradiated.HostMark.
                    GameObject node = nodes[UnityEngine.Random.Range(0, nodes.Length)];
                    if (node == null) continue;
                    Vector3 pos = node.transform.position;
                    NavMeshHit hit;
                    if (UnityEngine.AI.NavMesh.SamplePosition(pos, out hit, 6f, -1)) pos = hit.position;
                    Irradiated.HostMark(rm.SpawnEnemyGameObject(pos, UnityEngine.Random.Range(0f, 360f), -1, et));
                    Spawned++;
                }
            }
            // Spawned is cumulative, so this logs the day's running total.
            Plugin.Log.LogInfo("Reactor: " + Spawned + " irradiated monster(s) have arrived " + (inside ? "inside" : "outside") + ".");
        }
    }

    // A countdown above an armed lung, with a flashing red light and a beep
    // for each second.
    class ReactorClock : MonoBehaviour
    {
        GrabbableObject item;
        float endsAt;
        /// <summary>
        /// Starts above any real second, so the first frame always beeps.
        /// </summary>
        int lastSecond = int.MaxValue;
        TextMeshPro text;
        Light lamp;
        AudioSource alarm;
        /// <summary>
        /// One clip shared by every clock.
        /// </summary>
        static AudioClip alarmClip;
        public static int Alarms;

        // Two tones, one after the other, built once.
        static AudioClip AlarmClip()
        {
            // Built once and cached. These are mono 44100 Hz samples: the first 0.17 s at 1180 Hz,
            // the rest at 880 Hz, each a mix of square and sine. Each tone fades in over 0.008 s
            // and out over its last 0.03 s, and the envelope is zero beyond 0.17 s into a tone.
            if (alarmClip != null) return alarmClip;
            int n = 14994;
            float[] d = new float[n];
            for (int i = 0; i < n; i++)
            {
                float t = i / 44100f;
                float f = t < 0.17f ? 1180f : 880f;
                float u = t < 0.17f ? t : t - 0.17f;
                float wave = Mathf.Sign(Mathf.Sin(6.2831853f * f * t)) * 0.45f + Mathf.Sin(6.2831853f * f * t) * 0.55f;
                float env = Mathf.Clamp01(u / 0.008f) * Mathf.Clamp01((0.17f - u) / 0.03f);
                d[i] = wave * env * 0.8f;
            }
            alarmClip = AudioClip.Create("ChromeCompany_ReactorAlarm", n, 1, 44100, false);
            alarmClip.SetData(d, 0);
            return alarmClip;
        }

        public void Begin(GrabbableObject item, float seconds)
        {
            this.item = item;
            // The deadline is kept locally, apart from the host's dictionary.
            endsAt = Time.time + seconds;
            text = gameObject.AddComponent<TextMeshPro>();
            text.alignment = TextAlignmentOptions.Center;
            text.fontSize = 4f;
            text.color = new Color(1f, 0.15f, 0.1f, 1f);
            text.font = Content.Font(text.font);
            ((RectTransform)transform).sizeDelta = new Vector2(4f, 1.2f);
            GameObject lit = new GameObject("light");
            lit.transform.SetParent(transform, false);
            lamp = lit.AddComponent<Light>();
            lamp.type = LightType.Point; lamp.color = new Color(1f, 0.1f, 0.05f); lamp.range = 9f;
            // The light starts dark, and LateUpdate drives its HDRP intensity.
            lit.AddComponent<HDAdditionalLightData>().intensity = 0f;

            // The beeps come off the lung, in 3D, out to the range in the
            // sheet, through the game's own mixer group.
            alarm = gameObject.AddComponent<AudioSource>();
            alarm.playOnAwake = false; alarm.spatialBlend = 1f;
            // Loudness falls linearly from 4 units out to alarmRange. With doppler off, the pitch
            // stays fixed.
            alarm.rolloffMode = AudioRolloffMode.Linear; alarm.minDistance = 4f;
            alarm.maxDistance = ChromeCompany.Sheets.Reactor.Fission.alarmRange;
            alarm.dopplerLevel = 0f;
            GameNetcodeStuff.PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // Borrows the local player's movement mixer group when there is one.
            if (me != null && me.movementAudio != null) alarm.outputAudioMixerGroup = me.movementAudio.outputAudioMixerGroup;
        }

        // Follows the lung and faces the camera; one beep per displayed
        // second, and the light flashes faster in the last five.
        void LateUpdate()
        {
            // The clock removes itself when the lung is gone, 3 s after zero, or in the ship
            // phase.
            if (item == null) { UnityEngine.Object.Destroy(gameObject); return; }
            float left = endsAt - Time.time;
            if (left <= -3f || (StartOfRound.Instance != null && StartOfRound.Instance.inShipPhase))
            {
                UnityEngine.Object.Destroy(gameObject); return;
            }
            item.grabbable = false;
            transform.position = item.transform.position + Vector3.up * 0.9f;
            Camera cam = GameNetworkManager.Instance != null && GameNetworkManager.Instance.localPlayerController != null
                ? GameNetworkManager.Instance.localPlayerController.gameplayCamera : null;
            // Points from the camera through the label, so the text reads facing the viewer.
            if (cam != null) transform.rotation = Quaternion.LookRotation(transform.position - cam.transform.position);
            // Shows whole seconds above five and tenths below. A negative time shows as 0.
            text.text = Mathf.Max(0f, left).ToString(left < 5f ? "0.0" : "0");

            // Rounding up gives a beep each time the shown whole second drops. For example, 9.99
            // gives 10 and beeps, then 8.99 gives 9 and beeps. There are no beeps after zero.
            int sec = Mathf.CeilToInt(left);
            if (left > 0f && sec < lastSecond)
            {
                lastSecond = sec;
                if (alarm != null) { alarm.PlayOneShot(AlarmClip(), ChromeCompany.Sheets.Reactor.Fission.alarmVolume); Alarms++; }
            }

            float rate = left < 5f ? 6f : 2f;
            HDAdditionalLightData l = lamp.GetComponent<HDAdditionalLightData>();
            // Intensity swings between 0 and 600 along a sine. Rate 2 gives one cycle per second,
            // and rate 6 gives three per second in the last five seconds.
            if (l != null) l.intensity = 600f * (0.5f + 0.5f * Mathf.Sin(Time.time * rate * Mathf.PI));
        }
    }
}
