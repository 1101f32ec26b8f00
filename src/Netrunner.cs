using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Logging;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    /// <summary>
    /// NETRUNNER, a masked enemy that hacks players inside the facility.
    ///
    /// The host rolls once per landing whether one spawns, and places it at a far inside point. Once a
    /// player has been inside for the grace time, a runner can start a hack on them. There are three kinds
    /// (SHORT, SHUTDOWN, SANITY), and a hack only lands if it runs to completion: a dead runner or a dead
    /// target cuts it off.
    /// </summary>
    internal static class Netrunner
    {
        public const int Short = 0;
        public const int Shutdown = 1;
        public const int Sanity = 2;

        private static readonly HashSet<ulong> ids = new HashSet<ulong>();
        private static bool rolled;
        public static string Plan = "not rolled";

        public static int Spawned, Dressed, Hacks, Completed, Cancelled, Shielded;
        public static string LastHack = "none";
        public static string LastPose = "none";
        public static string AlignLog = "";

        public static bool NoGrace;

        public static int Drops;
        public static bool AlwaysDrop;
        private static readonly HashSet<ulong> dropped = new HashSet<ulong>();

        public static NetrunnerRow Row => Sheets.Netrunner.Runner;

        /// <summary>Whether this enemy is one of the runners, by the network id it was marked with.</summary>
        public static bool Is(EnemyAI enemy) =>
            enemy != null && ids.Count > 0 && enemy.NetworkObject != null && ids.Contains(enemy.NetworkObjectId);

        /// <summary>How long a player has been inside, as the host counts it, for the HUD.</summary>
        public static string GraceOf(int player) =>
            firstInside.TryGetValue(player, out float t)
                ? $"{(Time.time - t):0} s inside"
                : "not been inside";

        public static string NameOf(int kind) => kind == Shutdown ? Row.shutdownName : kind == Short ? Row.shortName : Row.sanityName;

        private static MaskedPlayerEnemy Find(ulong id)
        {
            NetworkManager net = NetworkManager.Singleton;
            NetworkObject obj = null;
            if (net == null || net.SpawnManager == null || !net.SpawnManager.SpawnedObjects.TryGetValue(id, out obj) || obj == null)
                return null;
            return obj.GetComponent<MaskedPlayerEnemy>();
        }

        /// <summary>Every spawned runner that is still alive, resolved by id on every machine.</summary>
        public static List<MaskedPlayerEnemy> Living()
        {
            var found = new List<MaskedPlayerEnemy>();
            foreach (ulong id in ids)
            {
                MaskedPlayerEnemy m = Find(id);
                if (m != null && !m.isEnemyDead)
                    found.Add(m);
            }
            return found;
        }

        /// <summary>Whatever was spawned before was not on this ship, so none of it is claimed and a new one may be rolled.</summary>
        public static void Forget()
        {
            ids.Clear();
            rolled = false;
            Plan = "not rolled";
            firstInside.Clear();
            dropped.Clear();
            // The HUD is closed only when a hack was running. Forget with nothing active leaves
            // the HUD alone.
            if (active.Count > 0)
            {
                active.Clear();
                BreachHud.End(false, true);
            }
            DownUntil = -1f;
            draining = false;
            ClearTrace();
        }

        private class Hack
        {
            public ulong Runner;
            public int Player;
            public int Kind;
            public float Start;
            public float End;
        }

        private static readonly List<Hack> active = new List<Hack>();
        private static readonly Dictionary<int, float> firstInside = new Dictionary<int, float>();

        /// <summary>Until when a shutdown hack keeps this player's wares off.</summary>
        public static float DownUntil = -1f;

        /// <summary>Whether a shutdown is in effect right now.</summary>
        public static bool Down => Time.time < DownUntil;

        /// <summary>Whether a ware is off: every ware is, while a shutdown is in effect, except the listed spares.</summary>
        public static bool Off(string ware)
        {
            if (!Down)
                return false;
            // A spare stays on through a shutdown.
            foreach (string keep in Row.shutdownSpares.Split('|'))
                if (keep == ware)
                    return false;
            return true;
        }

        /// <summary>Whether the processor is fitted and not switched off.</summary>
        private static bool Processor => Cyberware.Has(Row.processor) && !Off(Row.processor);

        /// <summary>
        /// Starts the shutdown window and stops what is running: the blades retract unless they are a spare,
        /// and the sandevistan, both scans and the eye light are switched off.
        /// </summary>
        private static void BeginShutdown()
        {
            // The window starts before the Rig checks, so Down holds even when there is no rig to
            // stop.
            DownUntil = Time.time + Row.shutdownTime;
            Rig r = Rig.Instance;
            if (r == null || r.Player == null)
                return;
            try
            {
                // The blades retract only when they are not a spare, because Off returns false for
                // spares.
                if (r.Blades != null && Off(Weapons.MantisBlades.id))
                    r.Blades.Retract();
                if (r.Sandevistan != null && r.Sandevistan.Active)
                    r.Sandevistan.Stop(true);
                if (r.Scan != null)
                    r.Scan.Stop();
                if (r.ScrapScan != null)
                    r.ScrapScan.Stop();
                if (r.EyeLight != null && r.EyeLight.On)
                    r.EyeLight.Toggle();
            }
            catch (System.Exception e)
            {
                Plugin.Log.LogWarning($"Netrunner shutdown: {e.Message}");
            }
        }

        private static bool draining;
        private static float drainUntil;

        /// <summary>Whether a sanity hack is draining right now, so the HUD names it.</summary>
        public static bool Draining => draining;

        /// <summary>
        /// The host decides whether a landing gets one and spawns it; every machine runs the hacks it is told
        /// about and applies the ones aimed at its own player.
        /// </summary>
        public static void Tick()
        {
            StartOfRound sor = StartOfRound.Instance;
            RoundManager rm = RoundManager.Instance;
            if (sor == null || rm == null || sor.inShipPhase)
                return;

            // Rolls only once per landing. rolled stays true until Forget, so a failed spawn is
            // not retried this round. The nodes check waits until the facility's inside points
            // exist.
            if (Net.IsHost && !rolled && sor.shipHasLanded && rm.insideAINodes != null && rm.insideAINodes.Length > 0)
            {
                rolled = true;
                // An unnamed level gives an empty moon name. Named ignores empty entries, so an
                // empty name matches no moon in either list.
                string moon = sor.currentLevel != null ? sor.currentLevel.PlanetName ?? "" : "";
                static bool Named(string names, string moon) =>
                    names.Split('|').Any(n => n.Length > 0 && moon.IndexOf(n, System.StringComparison.OrdinalIgnoreCase) >= 0);
                int roll = Random.Range(0, 100);
                int need = SpawnRates.Chance(Row.chance, SpawnRates.Netrunner);

                // Checked in this order, the never list beats the always list, and both skip the
                // roll. The roll and the need are drawn even when a branch ignores them.
                if (sor.currentLevel == null || !sor.currentLevel.spawnEnemiesAndScrap)
                    Plan = $"no facility on {moon}";
                else if (SpawnRates.Off(SpawnRates.Netrunner))
                    Plan = "switched off in the config";
                else if (Named(Row.neverMoons, moon))
                    Plan = $"never on {moon}";
                else if (Named(Row.alwaysMoons, moon))
                    Plan = $"always on {moon}: {(HostSpawn(SpaceScav.FarInside(rm), Random.Range(0f, 360f)) != ulong.MaxValue ? "spawned" : "FAILED")}";
                else if (roll >= need)
                    Plan = $"rolled {roll} against {need}: not this landing";
                else
                    Plan = $"rolled {roll} against {need}: {(HostSpawn(SpaceScav.FarInside(rm), Random.Range(0f, 360f)) != ulong.MaxValue ? "spawned" : "FAILED")}";
                Plugin.Log.LogInfo("Netrunner: " + Plan);
            }

            // The host notes when each player first went inside, so the grace time can be counted.
            if (Net.IsHost)
            {
                for (int i = 0; i < sor.allPlayerScripts.Length; i++)
                {
                    PlayerControllerB p = sor.allPlayerScripts[i];
                    // Only the first entry is kept, so the grace time counts from the first time a
                    // player went inside. Going out and back does not reset it. Forget clears it.
                    if (p != null && p.isPlayerControlled && !p.isPlayerDead && p.isInsideFactory && !firstInside.ContainsKey(i))
                        firstInside[i] = Time.time;
                }
            }

            PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;

            Hack mine = null;
            // Walks the list backwards so RemoveAt(i) never skips the next hack. Every machine
            // runs this loop, but only the target's own machine applies a finished hack and
            // broadcasts BreachDone.
            for (int i = active.Count - 1; i >= 0; i--)
            {
                Hack h = active[i];
                MaskedPlayerEnemy runner = Find(h.Runner);
                PlayerControllerB target = h.Player >= 0 && h.Player < sor.allPlayerScripts.Length ? sor.allPlayerScripts[h.Player] : null;
                bool mineNow = target != null && target == me;

                // A cut-off check comes before the completion check. If the runner or the target
                // is gone on the very frame the time runs out, the hack counts as cut off and
                // never lands.
                if (runner == null || runner.isEnemyDead || target == null || target.isPlayerDead)
                {
                    // Cut off: the runner or its target is gone.
                    active.RemoveAt(i);
                    Cancelled++;
                    LastHack = $"{NameOf(h.Kind)} on player {h.Player}: cut off";
                    if (mineNow)
                        BreachHud.End(false, false);
                }
                else if (Time.time >= h.End)
                {
                    active.RemoveAt(i);
                    Completed++;
                    LastHack = $"{NameOf(h.Kind)} on player {h.Player}: completed";
                    if (mineNow)
                    {
                        BreachHud.End(true, false);
                        Apply(h.Kind, target);
                        // The victim's machine has already applied the effect. This send only lets
                        // the other machines show the arcs and sound through Done.
                        Net.Send(Net.Kind.BreachDone, h.Player, h.Kind, 0f, target.transform.position);
                    }
                }
                else if (mineNow)
                    mine = h;
            }

            // Traces only the local player's running hack, and only while the processor is fitted
            // and on and the player is alive.
            MaskedPlayerEnemy tracing = mine != null && Processor && me != null && !me.isPlayerDead ? Find(mine.Runner) : null;
            if (tracing != null)
                Trace(me, tracing);
            else
                ClearTrace();

            if (draining)
            {
                // A sanity hack lowers psychosis toward its floor, given as a percent of the full scale, at the
                // configured rate, until the floor or the end of its time is reached.
                float fraction = Psychosis.Fraction;
                // Works out the full psychosis scale from value / fraction. For example, a value
                // of 30 at a fraction of 0.3 gives a scale of 100. When the fraction is near zero
                // the scale falls back to 100 so the division stays finite.
                float scale = fraction > 0.0001f ? Psychosis.Value / fraction : 100f;
                // The floor is a percent of that scale. A sanityFloor of 20 on a scale of 100
                // gives a floor of 20.
                float floor = scale * Row.sanityFloor / 100f;
                if (me == null || me.isPlayerDead || Psychosis.Value <= floor || Time.time >= drainUntil)
                    draining = false;
                else
                    Psychosis.Value = Mathf.Max(floor, Psychosis.Value - scale * Row.sanityRate / 100f * Time.deltaTime);
            }
        }

        /// <summary>
        /// Spawns a runner on the host at a point snapped to the nav mesh and turned toward the most open way,
        /// tells every machine about it and marks it here. Returns ulong.MaxValue if nothing spawned.
        /// </summary>
        public static ulong HostSpawn(Vector3 at, float yaw)
        {
            if (!Net.IsHost || RoundManager.Instance == null)
                return ulong.MaxValue;

            // Snaps to the nav mesh within 4 m. If no mesh is that close, the raw point is kept.
            if (NavMesh.SamplePosition(at, out NavMeshHit on, 4f, NavMesh.AllAreas))
                at = on.position;
            yaw = OpenYaw(at, yaw);

            // ulong.MaxValue means the spawn failed. Callers and Plan test against it, so it must
            // never be marked.
            ulong id = SpaceScav.HostSpawnOne(RoundManager.Instance, null, at, yaw,
                Random.Range(0, SpaceScav.Suits.Length), Random.Range(0, SpaceScav.Voices.Length), 0);
            if (id == ulong.MaxValue)
                return id;
            Spawned++;
            Net.Send(Net.Kind.Spawn, (int)id);
            Mark(id);
            return id;
        }

        /// <summary>How clear the room was ahead of and behind the last spawn, for the HUD.</summary>
        public static string LastRoom = "-";

        /// <summary>
        /// Of sixteen directions, the one with the best mix of clear floor ahead and behind, measured by
        /// raycasts up to six metres.
        /// </summary>
        private static float OpenYaw(Vector3 at, float fallback)
        {
            StartOfRound sor = StartOfRound.Instance;
            if (sor == null)
                return fallback;
            float best = -1f;
            float yaw = fallback;
            float seeFwd = 0f, seeBack = 0f;
            // Casts from 0.7 m up so the floor itself does not stop the rays. A ray that hits
            // nothing counts as the full 6 m.
            Vector3 from = at + Vector3.up * 0.7f;
            for (int i = 0; i < 16; i++)
            {
                float y = i * 22.5f;
                Vector3 dir = Quaternion.Euler(0f, y, 0f) * Vector3.forward;
                float ahead = Physics.Raycast(from, dir, out RaycastHit fw, 6f, sor.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)
                    ? fw.distance : 6f;
                float behind = Physics.Raycast(from, -dir, out RaycastHit bk, 6f, sor.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)
                    ? bk.distance : 6f;
                // Behind is capped lower but weighted 1.5, and ahead is capped at 2.2. The best
                // possible score is 2.2 + 1.8 * 1.5 = 4.9. Beyond those caps, more clear floor
                // adds nothing, so the first of the sixteen directions to reach the cap wins.
                float score = Mathf.Min(ahead, 2.2f) + Mathf.Min(behind, 1.8f) * 1.5f;
                if (score > best) { best = score; yaw = y; seeFwd = ahead; seeBack = behind; }
            }
            LastRoom = $"{seeFwd:0.0} m clear ahead, {seeBack:0.0} m behind";
            return yaw;
        }

        /// <summary>
        /// Starts a hack from this runner against a random player who is inside, past the grace time and not
        /// already being hacked. Returns whether one was started.
        /// </summary>
        public static bool HostStart(ulong runner, int forceKind = -1)
        {
            StartOfRound sor = StartOfRound.Instance;
            if (!Net.IsHost || sor == null)
                return false;

            var candidates = new List<int>();
            for (int i = 0; i < sor.allPlayerScripts.Length; i++)
            {
                PlayerControllerB p = sor.allPlayerScripts[i];
                if (p == null || !p.isPlayerControlled || p.isPlayerDead || !p.isInsideFactory)
                    continue;
                // A player the host never saw inside has no entry and is skipped unless NoGrace is
                // set.
                if (!NoGrace && (!firstInside.TryGetValue(i, out float t) || Time.time - t < Row.hackGrace))
                    continue;
                // One hack per player at a time, but several runners may each hold a hack on
                // different players.
                if (active.Any(h => h.Player == i))
                    continue;
                candidates.Add(i);
            }
            if (candidates.Count == 0)
                return false;

            int player = candidates[Random.Range(0, candidates.Count)];
            // Player and kind travel as one number: player * 10 + kind.
            int packed = player * 10 + (forceKind >= 0 ? forceKind : Random.Range(0, 3));
            Net.Send(Net.Kind.Breach, (int)runner, packed, Row.hackTime);
            Begin(runner, packed, Row.hackTime);
            return true;
        }

        /// <summary>Registers a runner's id on this machine and dresses it once its object exists.</summary>
        public static void Mark(ulong id)
        {
            // A duplicate id returns here, so Spawn messages and the host's own Mark never dress
            // the same runner twice.
            if (!ids.Add(id))
                return;
            if (Rig.Instance != null)
                Rig.Instance.StartCoroutine(Dress(id));
        }

        private static System.Collections.IEnumerator Dress(ulong id)
        {
            // Polls up to 80 times at 0.1 s of real time, so it gives up after about 8 s if the
            // object or its look never appears.
            for (int tries = 0; tries < 80; tries++)
            {
                MaskedPlayerEnemy masked = Find(id);
                ScavLook look = masked != null ? SpaceScav.LookOf(masked) : null;
                if (look != null)
                {
                    // One frame for the engine to finish setting it up, then the runner's look goes on.
                    yield return null;
                    // Checked after the yield frame, because the component may have been added in
                    // the meantime.
                    if (masked.GetComponent<NetrunnerLook>() == null)
                    {
                        try
                        {
                            masked.gameObject.AddComponent<NetrunnerLook>().Begin(masked, look);
                            Dressed++;
                        }
                        catch (System.Exception e)
                        {
                            Plugin.Log.LogWarning("Netrunner: " + e);
                        }
                    }
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        public static void Begin(ulong runner, int packed, float seconds)
        {
            // Unpacks the number HostStart sent: 21 gives player 2, kind 1. The start and end
            // times come from this machine's clock, so each machine ends the hack on its own time.
            var hack = new Hack { Runner = runner, Player = packed / 10, Kind = packed % 10, Start = Time.time, End = Time.time + seconds };
            active.Add(hack);
            Hacks++;
            LastHack = $"{NameOf(hack.Kind)} on player {hack.Player}: begun";

            // Only the targeted player's own machine shows the hack on its HUD.
            PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // Matches playerClientId against the packed index, so the HUD shows only if the client
            // id equals the slot in allPlayerScripts.
            if (me != null && (int)me.playerClientId == hack.Player)
                BreachHud.Show(NameOf(hack.Kind), hack.Start, hack.End);
        }

        private static void Apply(int kind, PlayerControllerB me)
        {
            // Every completed kind shows the short arcs, not only SHORT.
            Arcs.On(me.gameObject, Row.shortArcs);
            if (kind == Short)
            {
                Net.SoundAt(me.transform.position + Vector3.up, Row.sndShort, Row.volume, 30f);
                me.DamagePlayer(Row.shortDamage, true, true, CauseOfDeath.Electrocution);
            }
            else if (kind == Shutdown)
            {
                BeginShutdown();
                BreachHud.Sound(Row.sndShutdown);
            }
            else
            {
                float pct = Psychosis.Fraction * 100f;
                BreachHud.Sound(Row.sndSanity);
                // Already at or below the floor, nothing drains.
                if (pct > Row.sanityFloor)
                {
                    draining = true;
                    drainUntil = Time.time + Row.sanityTime;
                }
            }
        }

        /// <summary>
        /// Applied to a player on a client other than the one whose hack it is: the victim's own machine
        /// already ran it, so here only the arcs and the sound are shown.
        /// </summary>
        public static void Done(int player, int kind, Vector3 at)
        {
            StartOfRound sor = StartOfRound.Instance;
            if (sor == null || player < 0 || player >= sor.allPlayerScripts.Length)
                return;
            var target = sor.allPlayerScripts[player];
            // Returns on the victim's own machine, which already ran Apply when the hack
            // completed. This keeps the effect from playing twice there.
            if (target == null || target == GameNetworkManager.Instance.localPlayerController)
                return;

            Arcs.On(target.gameObject, Row.shortArcs);
            if (kind == Short)
                Net.SoundAt(at + Vector3.up, Row.sndShort, Row.volume, 30f);
        }

        // --- The trace: while a hack runs on this player and the processor is on, the runner is marked
        // through walls and a line points to it. ---
        private static readonly List<GameObject> ghosts = new List<GameObject>();
        private static ulong traced = ulong.MaxValue;
        private static Material paint;
        private static LineRenderer line;

        /// <summary>Whether the line from the player to the runner is up, for the HUD to say so.</summary>
        public static bool Tracing => line != null && line.enabled;

        private static void Trace(PlayerControllerB me, MaskedPlayerEnemy runner)
        {
            if (paint == null)
                paint = OpticsScan.PaintThrough(new Color(Row.r, Row.g, Row.b, 0.75f));

            // Rebuilds the marks when the runner changes or when the ghosts were cleared.
            // Otherwise the same marks are kept across frames.
            if (traced != runner.NetworkObjectId || ghosts.Count == 0)
            {
                ClearTrace();
                traced = runner.NetworkObjectId;
                OpticsScan.MarkInto(runner.gameObject, paint, ghosts);
            }

            if (line == null)
            {
                var go = new GameObject("ChromeCompany_NetrunnerLine");
                line = go.AddComponent<LineRenderer>();
                line.sharedMaterial = paint;
                line.positionCount = 2;
                line.startWidth = 0.035f;
                line.endWidth = 0.035f;
                line.useWorldSpace = true;
                line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                line.receiveShadows = false;
            }
            Transform cam = me.gameplayCamera.transform;
            line.enabled = true;
            // Starts the line a little in front of and below the camera, so it does not start
            // inside the player's view.
            line.SetPosition(0, cam.position + cam.forward * 0.7f - cam.up * 0.4f);
            line.SetPosition(1, runner.transform.position + Vector3.up * 1.1f);
        }

        private static void ClearTrace()
        {
            foreach (GameObject g in ghosts)
                if (g != null)
                    Object.Destroy(g);
            ghosts.Clear();
            traced = ulong.MaxValue;
            if (line != null)
                line.enabled = false;
        }

        /// <summary>
        /// The living runner nearest the crosshair within range and angle, if the processor is fitted and on.
        /// </summary>
        public static EnemyAI CantoTarget(Transform cam)
        {
            if (!Processor || ids.Count == 0)
                return null;
            EnemyAI best = null;
            // Starts from the configured angle, so only runners strictly inside the cone and
            // within range qualify. The narrowest angle wins.
            float bestAngle = Row.cantoAngle;
            foreach (MaskedPlayerEnemy m in Living())
            {
                Vector3 to = m.transform.position + Vector3.up * 1f - cam.position;
                if (to.magnitude > Row.cantoRange)
                    continue;
                float angle = Vector3.Angle(cam.forward, to);
                if (angle < bestAngle) { bestAngle = angle; best = m; }
            }
            return best;
        }

        /// <summary>How many frames the carried weight was lifted off the local player.</summary>
        public static int WeightLifted => NoWeight.Lifted;

        private static bool bodyAboard;
        private static bool watchedBody;

        /// <summary>What the last body check found, for the HUD.</summary>
        public static string BodyNote = "none";

        /// <summary>
        /// While the local player is dead and has a body that matters, notes whether that body is aboard the
        /// ship: lying in it, held by a living player in it, or its grabbable inside it. Once the ship is
        /// leaving, the last reading is kept.
        /// </summary>
        public static void WatchBody(PlayerControllerB me)
        {
            if (me == null || !me.isPlayerDead || Cyberware.WithBody == 0)
            {
                watchedBody = false;
                return;
            }
            StartOfRound sor = StartOfRound.Instance;
            // Once the ship is leaving, the last reading is frozen so a later frame cannot
            // overwrite it before BodyHome settles it.
            if (sor != null && sor.shipIsLeaving && watchedBody)
                return;
            DeadBodyInfo body = me.deadBody;
            if (body == null || body.deactivated)
                return;
            GrabbableObject grab = body.grabBodyObject;
            bool held = grab != null && grab.isHeld && grab.playerHeldBy != null && !grab.playerHeldBy.isPlayerDead
                && (grab.playerHeldBy.isInHangarShipRoom || grab.playerHeldBy.isInElevator);
            // Counts as aboard if the body lies in the ship, a living holder is in the ship or
            // elevator, or the grabbable itself is there.
            bodyAboard = body.isInShip || held || (grab != null && (grab.isInShipRoom || grab.isInElevator));
            watchedBody = true;
        }

        /// <summary>A runner only takes damage from players.</summary>
        [HarmonyPatch(typeof(MaskedPlayerEnemy), "HitEnemy")]
        private static class OnlyPlayers
        {
            [HarmonyPriority(Priority.First)]
            private static bool Prefix(MaskedPlayerEnemy __instance, PlayerControllerB playerWhoHit)
            {
                // Only hits with no player on a runner are blocked. Every other enemy and every
                // player hit goes through untouched.
                if (playerWhoHit != null || !Is(__instance))
                    return true;
                Shielded++;
                return false;
            }
        }

        /// <summary>A runner killed on the host may drop a compressor, once per runner.</summary>
        [HarmonyPatch(typeof(EnemyAI), "KillEnemy")]
        private static class LeavesCompressor
        {
            private static void Postfix(EnemyAI __instance)
            {
                try
                {
                    // dropped.Add fails for an id already handled, so a second KillEnemy on the
                    // same runner does not roll again. The entry is added before the chance roll,
                    // so a failed roll also counts as this runner's one try.
                    if (!Net.IsHost || !Is(__instance) || !dropped.Add(__instance.NetworkObjectId))
                        return;
                    // Drops when the roll is below dropChance. A dropChance of 25 gives about a 25
                    // in 100 chance, and AlwaysDrop skips the roll.
                    if (Random.Range(0, 100) >= Row.dropChance && !AlwaysDrop)
                        return;
                    if (Compressor.HostDrop(__instance.transform.position + Vector3.up * 0.4f, false))
                        Drops++;
                }
                catch (System.Exception e)
                {
                    Plugin.Log.LogWarning("Netrunner compressor: " + e.Message);
                }
            }
        }

        /// <summary>
        /// While an upgrade that removes carried weight is fitted and on, the local player's carry weight is
        /// held at 1 for the length of the update and restored after it.
        /// </summary>
        [HarmonyPatch(typeof(PlayerControllerB), "Update")]
        private static class NoWeight
        {
            public static int Lifted;

            private static void Prefix(PlayerControllerB __instance, out float __state)
            {
                // A state of -1 tells Postfix that nothing was lifted this frame.
                __state = -1f;
                // Only the local player is touched, and only when it is carrying more than the
                // base weight of 1.
                if (__instance.carryWeight <= 1f || GameNetworkManager.Instance == null || __instance != GameNetworkManager.Instance.localPlayerController)
                    return;
                bool lift = false;
                foreach (UpgradesRow row in Sheets.Upgrades.All)
                    if (row.noWeight && Cyberware.Has(row.id) && !Off(row.id))
                        lift = true;
                if (!lift)
                    return;
                __state = __instance.carryWeight;
                __instance.carryWeight = 1f;
                Lifted++;
            }

            private static void Postfix(PlayerControllerB __instance, float __state)
            {
                if (__state >= 0f)
                    __instance.carryWeight = Mathf.Clamp(__state + (__instance.carryWeight - 1f), 1f, 10f);
            }
        }

        /// <summary>Before dead players are revived, settles whether the local player's body came home.</summary>
        [HarmonyPatch(typeof(StartOfRound), "ReviveDeadPlayers")]
        private static class BodyHome
        {
            private static void Prefix()
            {
                try
                {
                    PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
                    if (me == null || !me.isPlayerDead || Cyberware.WithBody == 0)
                        return;
                    WatchBody(me);
                    // When the body was never watched, it counts as not aboard whatever bodyAboard
                    // holds.
                    BodyNote = "aboard " + bodyAboard + (watchedBody ? "" : " (never seen)");
                    Cyberware.ResolveBody(watchedBody && bodyAboard);
                    // Reset after settling, so the next death starts with no reading.
                    watchedBody = false;
                    bodyAboard = false;
                }
                catch (System.Exception e)
                {
                    Plugin.Log.LogWarning("Body recovery: " + e.Message);
                }
            }
        }
    }
}
