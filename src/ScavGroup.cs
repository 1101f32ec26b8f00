using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Unity.AI.Navigation;
using Unity.Netcode;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using DunGen;
using TMPro;
using Random = UnityEngine.Random;

namespace ChromeCompany
{
    internal class ScavGroup
    {
        public readonly List<ulong> Ids = new List<ulong>();
        public readonly List<ScavLook> Members = new List<ScavLook>();
        /// <summary>
        /// Members not yet spawned. While above zero the group never counts as all dead.
        /// </summary>
        public int Pending;
        public bool Peaceful;
        public bool Outside;
        public bool AtShip;
        bool engaged;
        bool hasGather;
        Vector3 gatherAt;
        float nextChatter;
        float nextBark;
        float nextScrapLook;
        float senseAt;
        bool hasRoam;
        float roamSince;
        float doorPickAt;
        EntranceTeleport crossDoor;
        EntranceTeleport crossExit;
        readonly HashSet<int> hostile = new HashSet<int>(); // the player ids the group has marked; this survives them going outside
        readonly HashSet<GrabbableObject> givenUp = new HashSet<GrabbableObject>();
        float lastSeen = -100f;
        float pauseUntil = -1f;
        float chaseFrom = -100f;
        float crossSince = -1f;                       // when the current crossing started; -1 = idle
        readonly HashSet<ScavLook> crossed = new HashSet<ScavLook>(); // who has already been moved across
        readonly Dictionary<EnemyAI, float> foePathAt = new Dictionary<EnemyAI, float>(); // when each group foe last re-pathed toward the scavs
        // Some enemies cannot be harmed at all. Asked once per enemy type, by checking whether it
        // overrides the base HitEnemy, never by a hardcoded list, so an addon enemy is caught exactly
        // like a vanilla one.
        static readonly Dictionary<Type, bool> harmable = new Dictionary<Type, bool>();
        static bool CanBeHurt(EnemyAI e)
        {
            if (e.enemyType == null || !e.enemyType.canDie) return false;
            bool hurts;
            var t = e.GetType();
            // Only the enemy type is cached, not whether it can die, so canDie is checked fresh
            // each time before the cache.
            if (harmable.TryGetValue(t, out hurts)) return hurts;
            try
            {
                // Looks for the exact four-argument HitEnemy signature. Any override counts as
                // harmable, and a lookup that throws counts as harmable too.
                var m = t.GetMethod("HitEnemy", new[] { typeof(int), typeof(PlayerControllerB), typeof(bool), typeof(int) });
                hurts = m != null && m.DeclaringType != typeof(EnemyAI);
            }
            catch (Exception) { hurts = true; }
            return harmable[t] = hurts;
        }
        static EntranceTeleport[] doors;
        static float doorsAt = -100f;

        static ChromeCompany.Sheets.ScavsRow Row => SpaceScav.Row;

        // Every scav in a group is dead. Pending ones do not count - they have not been spawned yet,
        // so the count cannot be trusted until they have.
        public bool AllDead
        {
            get
            {
                // A group with no ids, or with fewer members than ids, is never all dead. A null
                // member or one without Masked counts as dead.
                if (Pending > 0 || Ids.Count == 0 || Members.Count < Ids.Count) return false;
                foreach (var m in Members)
                    if (m != null && m.Masked != null && !m.Masked.isEnemyDead) return false;
                return true;
            }
        }

        /// <summary>
        /// With warnRange 10 and outsideWarnTimes 2, the group warns from 20 away outside.
        /// </summary>
        float WarnRange => Row.warnRange * (Outside ? Row.outsideWarnTimes : 1f);
        float LeaveRange => Row.leaveRange * (Outside ? Row.outsideWarnTimes : 1f);

        // Which node set the group roams and navigates - they are inside, or they have come out.
        GameObject[] Nodes(RoundManager round) => round == null ? null : (Outside ? round.outsideAINodes : round.insideAINodes);

        public string Info => (Peaceful ? AtShip ? "drifters, at the ship, " : "drifters, " : "") + (engaged ? "fighting" : warning ? "warning player " + (warned != null ? warned.playerClientId.ToString() : "?") : "on its round")
            + ", " + Members.Count + " member(s), turned on " + hostile.Count + " player(s)";

        public bool TurnedOn(int player) => hostile.Contains(player);

        // Any of the group close to a point.
        public bool Near(Vector3 at, float within)
        {
            foreach (var m in Members)
                if (Alive(m) && Vector3.Distance(m.Masked.transform.position, at) <= within) return true;
            return false;
        }

        // Turns the group on a player, as if it had been attacked by them.
        public void Alarm(PlayerControllerB p) { TurnOn(p, Time.time); }

        public void Add(ScavLook look)
        {
            if (!Members.Contains(look)) Members.Add(look);
            // The first chatter after joining comes at half the usual delay. With chatterMin 10
            // and chatterMax 20 it is 5 to 10 seconds.
            nextChatter = Time.time + Random.Range(Row.chatterMin, Row.chatterMax) * 0.5f;
        }

        static bool Alive(ScavLook m)
        {
            // A zapped scav is treated as out of the group's doings, like a dead one.
            return m != null && m.Masked != null && !m.Masked.isEnemyDead && m.Masked.enabled && !m.Zapped;
        }

        // A player the group can reach: controlled, alive, and on the same side of the doors as the group.
        bool Valid(PlayerControllerB p) { return p != null && p.isPlayerControlled && !p.isPlayerDead && p.isInsideFactory != Outside; }

        // Where a shot from a scav threatens - enough body to count, not the toes.
        static Vector3 Chest(PlayerControllerB p) { return p.transform.position + Vector3.up * 1.3f; }

        // Sight check, ignoring triggers.
        public static bool Clear(Vector3 a, Vector3 b)
        {
            return !Physics.Linecast(a, b, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);
        }

        // Where a dropped item lands - the floor under it, raised by the item's own offset.
        public static Vector3 FloorUnder(Vector3 from, GrabbableObject item)
        {
            RaycastHit hit;
            float low = item != null && item.itemProperties != null ? item.itemProperties.verticalOffset : 0f;
            // The ray starts 0.3 above the point so an item resting on the floor still finds it.
            // With no floor within 30 units the point is returned unchanged.
            if (Physics.Raycast(from + Vector3.up * 0.3f, Vector3.down, out hit, 30f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                return hit.point + Vector3.up * low;
            return from;
        }

        // Whether a point is within the scav's view angle.
        bool InFront(ScavLook m, Vector3 point)
        {
            var to = point - m.Eye;
            to.y = 0f;
            // A point within 0.1 units counts as in front, since a zero vector has no angle.
            // seeAngle is measured to either side of forward.
            return to.sqrMagnitude < 0.01f || Vector3.Angle(m.Masked.transform.forward, to) <= Row.seeAngle;
        }

        // Marks a player as hostile and starts the fight.
        void TurnOn(PlayerControllerB p, float now)
        {
            // A null player still engages the group but marks no one and leaves the chase
            // allowance as it was.
            if (p != null) { hostile.Add((int)p.playerClientId); chaseFrom = now; }
            if (!engaged) Engage(now);
            lastSeen = now; // a fresh case of having been seen, whoever it was
        }

        void Engage(float now)
        {
            engaged = true;
            warning = false; warned = null;
            lastSeen = now;
            nextBark = now + Random.Range(0.3f, 1.5f); // one of them shouts when it starts, not all at once
            foreach (var m in Members)
            {
                if (!Alive(m)) continue;
                m.Fetch = null;                                  // nothing stops to pick scrap up in a fight
                // With shotMin 1 and ShotRate 2, the first shot comes 0.2 to 0.8 seconds in,
                // spreading the group's opening shots.
                m.NextShot = now + Random.Range(0.4f, Row.shotMin + 0.6f) / m.ShotRate; // and never in the same frame
                m.StillSince = 0f;
                m.Shifting = false;
                m.CoverCycle = true;
                // Combined with HasCover false and CoverWanted true, this makes Fight search for
                // cover once from where each scav stands when the fight opens.
                m.InCover = true;       // a group opens up from cover
                m.HasCover = false;
                m.CoverWanted = true;   // cover is looked for afresh
                m.PhaseEnd = now + Random.Range(Row.coverMin, Row.coverMax);
                if (m.Held != null) SpaceScav.HostHold(m, null, FloorUnder(m.Held.transform.position, m.Held)); // whatever it holds is dropped rather than carried into a fight
                SpaceScav.HostMode(m, SpaceScav.Combat);
            }
        }

        void Calm(float now)
        {
            engaged = false;
            warning = false; warned = null;
            hasRoam = false; pauseUntil = -1f;
            foreach (var m in Members)
                if (Alive(m))
                {
                    m.InCover = false; m.CoverCycle = false;
                    SpaceScav.HostMode(m, SpaceScav.Idle);
                }
            nextChatter = now + Random.Range(Row.chatterMin, Row.chatterMax);
            nextScrapLook = now + 1f; // looks for scrap again shortly after it goes quiet
        }

        // A scav was hurt. Whatever hurt it - a player, a mine, a turret, an enemy that does not
        // identify itself - it turns on that player, or on whoever is close by, and takes cover.
        public void Hurt(ScavLook m, PlayerControllerB by) { Hurt(m, by, true); }

        // flinch false: the group is turned on the attacker, but the scav does not run for cover.
        public void Hurt(ScavLook m, PlayerControllerB by, bool flinch)
        {
            float now = Time.time;
            StartOfRound game = StartOfRound.Instance;
            Vector3 at = Vector3.zero;
            bool hasAt = false;
            if (by == null)
            {
                // what hurt it - an enemy, probably - may not identify its attacker, so look for one
                EnemyAI threat = NearestEnemy(m, Row.enemyRange * 1.5f, false);
                if (threat != null) { at = threat.transform.position + Vector3.up; hasAt = true; }
                else
                {
                    // Only players within 40 units and in clear sight are blamed. The nearest of
                    // those wins.
                    float best = 40f;
                    foreach (var p in game.allPlayerScripts)
                        if (Valid(p) && Vector3.Distance(p.transform.position, m.Masked.transform.position) < best && Clear(m.Eye, Chest(p)))
                        {
                            best = Vector3.Distance(p.transform.position, m.Masked.transform.position);
                            by = p;
                        }
                }
            }

            if (by != null) { at = Chest(by); hasAt = true; }
            // Runs even when no attacker was found, so the group still engages without marking
            // anyone.
            TurnOn(by, now);

            if (m.Boss && by != null) SpaceScav.AlertAll(by);            // shot the boss - every group knows
            if (by != null) SpaceScav.AlertNear(this, m.Masked.transform.position, by); // and the groups nearby are on it
            if (!flinch) return;                                         // joined, but cover is not taken
            m.CoverCycle = true;
            m.InCover = true;
            m.PhaseEnd = now + Random.Range(Row.coverMin, Row.coverMax);
            // With no threat position there is no cover; Fight then skips the cover branch until
            // the next cover phase searches again.
            m.HasCover = hasAt && FindCover(m, at, out m.CoverAt); // take cover from where it came
            // The hurt line is said at most once every 2.5 seconds per scav, however often it is
            // hit.
            if (now >= m.NextHurtLine) { m.NextHurtLine = now + 2.5f; SpaceScav.HostSay(m, SpaceScav.Hurt); }
        }

        // Somewhere new to fire from: a node within the shift range, within engage range of the target
        // but not on top of it, with a clear line to the aim point, and not crowding another member.
        bool FindShift(ScavLook m, Vector3 aim, Vector3 feet, List<ScavLook> alive, out Vector3 spot)
        {
            spot = m.Masked.transform.position;
            RoundManager round = RoundManager.Instance;
            GameObject[] nodes = Nodes(round);
            if (nodes == null) return false;
            Vector3 o = m.Masked.transform.position;
            var nearby = new List<Vector3>();
            foreach (var n in nodes)
            {
                if (n == null) continue;
                var at = n.transform.position;
                float d = Vector3.Distance(at, o);
                // Node between shiftMin and shiftRange away, and within 3 units up or down so it
                // stays on about the same floor.
                if (d < Row.shiftMin || d > Row.shiftRange || Mathf.Abs(at.y - o.y) > 3f) continue;
                if (Vector3.Distance(at, feet) > Row.engageRange || Vector3.Distance(at, feet) < 3f) continue; // in range, not on top of it
                if (!Clear(at + Vector3.up * 1.5f, aim)) continue;                                              // must have a clear line to the target
                bool taken = false;
                foreach (var other in alive)
                    if (other != m && Vector3.Distance(other.Masked.transform.position, at) < 2f) { taken = true; break; }
                if (!taken) nearby.Add(at);
            }
            if (nearby.Count == 0) return false;
            // A random fitting node rather than the nearest, so members do not keep choosing the
            // same spot.
            spot = nearby[Random.Range(0, nearby.Count)];
            return true;
        }

        bool FindCover(ScavLook m, Vector3 threat, out Vector3 spot)
        {
            spot = m.Masked.transform.position;
            float best = float.MaxValue;
            bool found = false;
            RoundManager round = RoundManager.Instance;
            if (Nodes(round) == null) return false;
            Vector3 o = m.Masked.transform.position;
            foreach (var n in Nodes(round))
            {
                if (n == null) continue;
                var at = n.transform.position;
                float d = Vector3.Distance(at, o);
                // The nearest hidden node within coverSearch and 4 units up or down wins; nodes no
                // nearer than the best so far are skipped before the sight ray.
                if (d > Row.coverSearch || d >= best || Mathf.Abs(at.y - o.y) > 4f) continue;
                if (Clear(at + Vector3.up * 1.4f, threat)) continue; // must be hidden from the threat
                best = d; spot = at; found = true;
            }
            return found;
        }

        // The nearest enemy worth shooting at - alive, on the group's side, hurtable and not on the ignore list.
        EnemyAI NearestEnemy(ScavLook m, float within, bool needSight)
        {
            RoundManager round = RoundManager.Instance;
            EnemyAI best = null;
            float bestD = within;
            if (round == null) return null;
            if (Peaceful) return null; // drifters never engage enemies
            foreach (var e in round.SpawnedEnemies)
            {
                if (e == null || e.isEnemyDead || !e.enabled || e.isOutside != Outside || e.enemyType == null || SpaceScav.Is(e)) continue;
                var coil = e as SpringManAI;
                // A Coil Head is never passed to CanBeHurt. It is kept while off cooldown because
                // the fight answers it with a cooldown instead of damage.
                if (coil != null ? coil.onCooldownPhase > 0f : !CanBeHurt(e)) continue; // a Coil Head on cooldown is skipped - and so is anything that cannot be hurt at all
                // Both sides are wrapped in pipes so only whole type names match. An ignore entry
                // "Foo" does not catch a type named "FooBar". The match is ordinal and
                // case-sensitive.
                if (("|" + Row.ignores + "|").IndexOf("|" + e.GetType().Name + "|", StringComparison.Ordinal) >= 0) continue;
                float d = Vector3.Distance(e.transform.position, m.Masked.transform.position);
                if (d >= bestD) continue;
                if (needSight && !Clear(m.Eye, e.transform.position + Vector3.up * 0.8f)) continue;
                bestD = d; best = e;
            }
            return best;
        }

        public void Tick(float now)
        {
            StartOfRound game = StartOfRound.Instance;
            var alive = new List<ScavLook>();
            foreach (var m in Members) if (Alive(m)) alive.Add(m);
            if (alive.Count == 0) return;
            // Hunted ids are added to this group's own set every tick, so they stay marked here
            // even after the hunt ends elsewhere.
            foreach (int hunt in SpaceScav.Hunted) hostile.Add(hunt); // players hunted by any group are hostile to this one too

            // The boss, if alive, leads the group.
            int boss = alive.FindIndex(x => x.Boss);
            // Index 0 is already the leader and -1 means no boss, so the boss is only moved when
            // it sits further down.
            if (boss > 0) { var b = alive[boss]; alive.RemoveAt(boss); alive.Insert(0, b); }
            var leader = alive[0];

            // Who is visible, and whether any of them are hostile.
            if (now >= senseAt)
            {
                senseAt = now + 0.2f; // sensing loops every group member; the group does not need it every frame
                bool saw = false;
                foreach (var m in alive)
                {
                    m.TargetPlayer = null; m.TargetEnemy = null; m.Sees = false;
                    float best = float.MaxValue;
                    foreach (var p in game.allPlayerScripts)
                    {
                        if (!Valid(p) || !hostile.Contains((int)p.playerClientId)) continue;
                        float d = Vector3.Distance(p.transform.position, m.Masked.transform.position);
                        if (d < best) { best = d; m.TargetPlayer = p; }
                    }
                    // The sight distance is at least 45. With engageRange 20 it is max(45, 32) =
                    // 45; with engageRange 40 it is 64.
                    if (m.TargetPlayer != null) m.Sees = best < Mathf.Max(45f, Row.engageRange * 1.6f) && Clear(m.Eye, Chest(m.TargetPlayer));

                    // An engaged group keeps its unseen hostile player. Only with no hostile
                    // player, or out of a fight, does an enemy in sight take over.
                    if (m.TargetPlayer == null || (!m.Sees && !engaged))
                    {
                        var foe = NearestEnemy(m, Row.enemyRange, true);
                        if (foe != null) { m.TargetEnemy = foe; m.TargetPlayer = null; m.Sees = true; } // an enemy in sight takes the place of an unseen player
                    }

                    if (m.Sees) saw = true;
                    // Only sight of a player renews the chase allowance; sighting an enemy does
                    // not.
                    if (m.Sees && m.TargetPlayer != null) chaseFrom = now;
                }
                if (saw)
                {
                    lastSeen = now;
                    if (!engaged) Engage(now);
                }
                else if (engaged)
                {
                    bool any = false;
                    foreach (var p in game.allPlayerScripts)
                        if (Valid(p) && hostile.Contains((int)p.playerClientId)) any = true;
                    // The group calms when no hostile player is reachable, or none has been seen
                    // for calmAfter seconds. Either way it stays engaged while a hunted player is
                    // on its side.
                    if (!any || now - lastSeen > Row.calmAfter) { if (!HuntedHere(game)) Calm(now); } // lost sight long enough - calms unless a hunted player is still about
                }

                // A hunted player on this side engages the group even when none of them can see
                // the player.
                if (!engaged && HuntedHere(game)) Engage(now); // a hunted player is within reach - still on the hunt
            }

            // When the hunted has cleared off, the group follows it out through the doors.
            PlayerControllerB away = HostileAway(game, leader, now);
            // Following or waiting at a door overrides fighting, warning and roaming for this
            // tick.
            if (away != null)
            {
                if (Peaceful) WaitAtDoor(alive, away, now); // a drifter does not go after anyone - it holds by the door until they come back
                else Cross(alive, away, now);
                return;
            }
            else if (crossSince >= 0f) { crossSince = -1f; crossed.Clear(); } // they came back while we were on our way

            if (engaged) { Fight(alive, now); return; }

            // Looks for a player to warn, unless it has warned recently.
            if (!warning && now >= warnReadyAt)
            {
                LookForTrespassers(alive, now);
            }

            if (warning) { Warning(alive, now); return; }
            // Outside, in the morning, a drifter stops roaming and stands by where the ship is, waiting
            // for whoever the loot is for.
            if (Outside && Peaceful)
            {
                TimeOfDay tod = TimeOfDay.Instance;
                // Minutes since midnight; the clock starts at 360 (6:00).
                // With normalizedTimeOfDay 0.5 and 18 hours in the day it is 0.5*60*18+360 = 900,
                // or 15:00, compared against outsideShipHour*60.
                float minutes = tod != null ? tod.normalizedTimeOfDay * 60f * tod.numberOfHours + 360f : 0f;
                if (minutes >= Row.outsideShipHour * 60f) { StandByShip(alive, now); return; }
            }
            Round(alive, leader, now);
        }

        // Every door in the build, refreshed now and then rather than searched for every frame.
        public static EntranceTeleport[] Doors()
        {
            // The search runs again when a cached door is destroyed. An empty result is searched
            // again at most once every 5 seconds.
            if (doors == null || (doors.Length == 0 && Time.time - doorsAt > 5f) || System.Array.Exists(doors, d => d == null))
            {
                doors = UnityEngine.Object.FindObjectsOfType<EntranceTeleport>();
                doorsAt = Time.time;
            }
            return doors;
        }

        // Walks each scav toward its point the way ThinkPatch does on the game's AI timer: the destination
        // goes to the agent and the position is synced.
        public static void Walk(Dictionary<MaskedPlayerEnemy, Vector3> to)
        {
            foreach (var p in to)
                if (p.Key.agent != null && p.Key.agent.enabled && p.Key.agent.isOnNavMesh) { p.Key.destination = p.Value; p.Key.agent.SetDestination(p.Value); p.Key.SyncPositionToClients(); }
        }

        // The other half of a door - the same door, seen from the other side.
        static EntranceTeleport PairOf(EntranceTeleport door)
        {
            foreach (var x in Doors())
                if (x != null && x != door && x.entranceId == door.entranceId && x.isEntranceToBuilding != door.isEntranceToBuilding)
                    return x;
            return null;
        }

        // Where a door is - its entrance point if it has one, else the door itself.
        static Vector3 Spot(EntranceTeleport d) { return d.entrancePoint != null ? d.entrancePoint.position : d.transform.position; }

        bool HuntedHere(StartOfRound game)
        {
            foreach (var p in game.allPlayerScripts)
                if (Valid(p) && SpaceScav.IsHunted((int)p.playerClientId)) return true;
            return false;
        }

        // The nearest hostile player now on the other side of the doors, while the chase allowance
        // lasts or while they are hunted. None if chasing outside is off, the ship is leaving, or a
        // hostile player is still in reach. A dead player is never chased.
        PlayerControllerB HostileAway(StartOfRound game, ScavLook leader, float now)
        {
            if (!Row.chaseOutside || game.shipIsLeaving || hostile.Count == 0) return null;
            bool hold = now - chaseFrom <= Row.chaseFor;
            PlayerControllerB nearest = null;
            float best = float.MaxValue;
            foreach (var p in game.allPlayerScripts)
            {
                if (p == null || !p.isPlayerControlled || p.isPlayerDead) continue;              // dead, always
                if (!hostile.Contains((int)p.playerClientId)) continue;
                // Any hostile player still reachable cancels the crossing at once, even if another
                // hostile player is further away on the other side.
                if (Valid(p)) return null;                                // back in reach - nothing to cross for
                if (!hold && !SpaceScav.IsHunted((int)p.playerClientId)) continue; // past the allowance - nothing to cross for
                float d = Vector3.Distance(p.transform.position, leader.Masked.transform.position);
                if (d < best) { best = d; nearest = p; }
            }
            return nearest;
        }

        // Picked when the crossing starts rather than every frame. Both doors chosen together and
        // kept together: first door gets the group there, second door gets it out, so a door without
        // a matching other side is not used at all. A door with a complete path is preferred.
        void PickDoor(ScavLook leader, PlayerControllerB target)
        {
            EntranceTeleport chosen = null, chosenExit = null;
            float bestScore = float.MaxValue;
            bool bestPath = false;
            var path = new NavMeshPath();
            foreach (var d in Doors())
            {
                // Only doors whose isEntranceToBuilding equals Outside are kept, which is the half
                // on the group's own side. Its pair is the half it comes out of.
                if (d == null || d.isEntranceToBuilding != Outside) continue; // through, not into
                var exit = PairOf(d);
                if (exit == null) continue;
                // The score is the leader's walk to this door plus the distance from its other
                // side to the target. A door 30 away whose exit is 10 from the player (40) beats
                // one 10 away whose exit is 50 from them (60).
                float score = Vector3.Distance(leader.Masked.transform.position, Spot(d)) + Vector3.Distance(Spot(exit), target.transform.position);
                bool ok = leader.Masked.agent != null && leader.Masked.agent.isOnNavMesh
                          && leader.Masked.agent.CalculatePath(Spot(d), path) && path.status == NavMeshPathStatus.PathComplete;
                // Operator precedence reads this as (ok && !bestPath) || (ok == bestPath && score
                // < bestScore). A door with a complete path always beats one without, and lower
                // score decides only between doors of the same kind.
                if (ok && !bestPath || (ok == bestPath && score < bestScore)) { bestScore = score; chosen = d; chosenExit = exit; bestPath = ok; }
            }
            crossDoor = chosen;
            crossExit = chosenExit;
        }

        // Takes the group to the door and moves each one through to the other side as it arrives;
        // those already across hold and face the hunted. Once all are across, the group is on the
        // other side.
        void Cross(List<ScavLook> alive, PlayerControllerB target, float now)
        {
            if (crossSince < 0f) { crossSince = now; crossed.Clear(); doorPickAt = 0f; foreach (var o in alive) { o.Fetch = null; o.InCover = false; o.CoverCycle = false; o.Shifting = false; SpaceScav.HostMode(o, SpaceScav.Combat); } }
            // The door pair is only re-chosen while nobody is across. Once one scav has been
            // teleported the pair is fixed, so the rest land on the same side.
            if (now >= doorPickAt || crossDoor == null) { doorPickAt = now + 3f; if (crossed.Count == 0) PickDoor(alive[0], target); } // re-picked now and then until anyone is across
            if (crossDoor == null || crossExit == null) { foreach (var m in alive) m.Drive(m.Masked.transform.position, 0f, null); return; }
            var inDoor = Spot(crossDoor);
            var outDoor = Spot(crossExit);
            // After 30 seconds every scav not yet across is teleported, wherever it stands.
            bool stuck = now - crossSince > 30f; // taking too long - everyone is moved across
            int n = 0;
            foreach (var m in alive)
            {
                n++;
                if (crossed.Contains(m)) { m.Drive(m.Masked.transform.position, 0f, target.transform.position); continue; } // through - holds with the rest, faces the hunted
                var toDoor = inDoor - m.Masked.transform.position;
                toDoor.y = 0f;
                bool atDoor = toDoor.magnitude < 2f && Mathf.Abs(inDoor.y - m.Masked.transform.position.y) < 3f;
                if (atDoor || stuck)
                {
                    // Each scav is put at its own angle, n*97 degrees. The first to cross lands
                    // 0.3 from the exit, later ones 1.1 from it, so they do not stack.
                    Vector3 spot = outDoor + Quaternion.Euler(0f, n * 97f, 0f) * Vector3.forward * (crossed.Count == 0 ? 0.3f : 1.1f); // the first lands by the exit, the rest spread around it
                    UnityEngine.AI.NavMeshHit hit;
                    // If no navmesh point lies within 3 units, the unsnapped spot is used as is.
                    if (UnityEngine.AI.NavMesh.SamplePosition(spot, out hit, 3f, -1)) spot = hit.position;
                    // Outside still holds the old side here; it flips only once everyone is
                    // across, so !Outside names the side being moved to.
                    SpaceScav.HostTeleport(m, spot, !Outside);
                    crossed.Add(m);
                }
                else m.Drive(inDoor, Row.runSpeed, null);
            }
            // The group changes sides only when every living member is across. One that dies
            // mid-crossing drops out of alive and no longer holds it back.
            foreach (var m in alive) if (!crossed.Contains(m)) return;
            Outside = !Outside;
            crossed.Clear();
            crossSince = -1f; hasGather = false; hasRoam = false; AtShip = false;
            senseAt = 0f; // re-sense at once instead of skipping a beat at the end of the move
            chaseFrom = now; // a hunt fresh on the other side gets the full allowance
            SpaceScav.Crossings++;
            Plugin.Log.LogInfo("Space Scav: a group followed player " + target.playerClientId + (Outside ? " outside" : " back inside") + " through door " + crossDoor.entranceId + ".");
            // Cleared only after the log line, which still reads crossDoor.
            crossDoor = crossExit = null;
        }

        // Drifters do not follow: they wait in an arc by the door whose other side is nearest to where
        // the player went, facing it, until the player comes back.
        void WaitAtDoor(List<ScavLook> alive, PlayerControllerB target, float now)
        {
            // This shares crossDoor and doorPickAt with Cross. The door is re-chosen every 4
            // seconds by whose other side is nearest the player, with no path check.
            if (now >= doorPickAt || crossDoor == null)
            {
                doorPickAt = now + 4f;
                crossDoor = null;
                float best = float.MaxValue;
                foreach (var d in Doors())
                {
                    if (d == null || d.isEntranceToBuilding != Outside) continue;
                    var e = PairOf(d);
                    if (e == null) continue;
                    float far = Vector3.Distance(Spot(e), target.transform.position);
                    if (far < best) { best = far; crossDoor = d; }
                }
            }
            if (crossDoor == null) { foreach (var m in alive) m.Drive(m.Masked.transform.position, 0f, null); return; }
            var doorSpot = Spot(crossDoor);
            for (int i = 0; i < alive.Count; i++)
            {
                var m = alive[i];
                SpaceScav.HostMode(m, SpaceScav.Combat);
                // The arc sits 7 units behind the door (its yaw plus 180), members spaced 35
                // degrees apart and centred. Three members stand at -35, 0 and +35.
                var spot = doorSpot + Quaternion.Euler(0f, crossDoor.transform.eulerAngles.y + 180f + (i - (alive.Count - 1) * 0.5f) * 35f, 0f) * Vector3.forward * 7f;
                UnityEngine.AI.NavMeshHit hit;
                if (UnityEngine.AI.NavMesh.SamplePosition(spot, out hit, 4f, -1)) spot = hit.position;
                if (Vector3.Distance(m.Masked.transform.position, spot) < 1.5f) m.Drive(m.Masked.transform.position, 0f, doorSpot); // in place - waits facing the door
                else m.Drive(spot, Row.runSpeed, null);
            }
        }

        // Morning on the moon: the drifters stop and stand in the open by the ship, huddled, waiting
        // for whoever the loot is for. They gather around the outside node nearest the ship, spread
        // a little rather than stacking on one spot.
        void StandByShip(List<ScavLook> alive, float now)
        {
            StartOfRound game = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;
            Vector3 ship = game.elevatorTransform != null ? game.elevatorTransform.position : alive[0].Masked.transform.position;
            // The gather point is chosen once per stay outside; crossing clears hasGather, so it
            // is chosen again next time.
            if (!hasGather)
            {
                hasGather = true;
                gatherAt = ship;
                float best = float.MaxValue;
                if (round != null && round.outsideAINodes != null)
                    foreach (var node in round.outsideAINodes)
                    {
                        if (node == null) continue;
                        float d = Vector3.Distance(node.transform.position, ship);
                        if (d < best) { best = d; gatherAt = node.transform.position; }
                    }
                foreach (var m in alive) m.Fetch = null; // they have a job now - nothing stops midway for scrap
            }
            AtShip = true;
            if (now >= nextChatter)
            {
                nextChatter = now + Random.Range(Row.chatterMin, Row.chatterMax);
                SpaceScav.HostSay(alive[Random.Range(0, alive.Count)], SpaceScav.Idle); // the odd word
            }
            for (int i = 0; i < alive.Count; i++)
            {
                var m = alive[i];
                // The first member stands on the gather node. The others sit followGap away at
                // steps of 140 degrees, so neighbours do not line up.
                var spot = gatherAt + Quaternion.Euler(0f, i * 140f, 0f) * Vector3.forward * (i == 0 ? 0f : Row.followGap);
                UnityEngine.AI.NavMeshHit hit;
                if (UnityEngine.AI.NavMesh.SamplePosition(spot, out hit, 3f, -1)) spot = hit.position;
                if (Vector3.Distance(m.Masked.transform.position, spot) < 1.2f) m.Drive(m.Masked.transform.position, 0f, ship); // settled - faces the ship, does not drift
                else m.Drive(spot, Row.walkSpeed * 1.2f, null);
            }
        }

        bool warning = false;
        float warnUntil = 0f;
        float warnReadyAt = 0f;
        PlayerControllerB warned;
        ScavLook speaker;

        // Warns the first player in view and within warning range who is not yet hostile.
        void LookForTrespassers(List<ScavLook> alive, float now)
        {
            foreach (var p in StartOfRound.Instance.allPlayerScripts)
            {
                // Players are taken in allPlayerScripts order. The first one seen is warned, not
                // the nearest, and an already-hostile player is never warned.
                if (!Valid(p) || hostile.Contains((int)p.playerClientId)) continue;
                ScavLook seer = null;
                float best = WarnRange;
                foreach (var m in alive)
                {
                    float d = Vector3.Distance(p.transform.position, m.Masked.transform.position);
                    // The speaker is the nearest member that can see the player within the warning
                    // range.
                    if (d < best && InFront(m, p.transform.position) && Clear(m.Eye, Chest(p))) { best = d; seer = m; }
                }
                if (seer == null) continue;

                warning = true;
                warned = p;
                speaker = seer;
                warnUntil = now + Row.warnTime;
                SpaceScav.Warned++;
                foreach (var m in alive) { m.Fetch = null; SpaceScav.HostMode(m, SpaceScav.Warn); }
                SpaceScav.HostSay(seer, SpaceScav.Warn);
                return;
            }
        }

        // The group holds and faces the warned player: too close and it attacks, out of range and it
        // stands down, and once the warning runs out it attacks.
        void Warning(List<ScavLook> alive, float now)
        {
            if (!Alive(speaker)) speaker = alive[0];
            // A warned player who dies, leaves control or goes through the doors ends the warning.
            // There is a 1 second rest instead of warnRest.
            if (!Valid(warned))
            {
                warning = false;
                warnReadyAt = now + 1f;
                foreach (var m in alive) SpaceScav.HostMode(m, SpaceScav.Idle);
                return;
            }

            float nearest = float.MaxValue;
            foreach (var m in alive)
            {
                nearest = Mathf.Min(nearest, Vector3.Distance(warned.transform.position, m.Masked.transform.position));
                m.Drive(m.Masked.transform.position, 0f, warned.transform.position);
            }

            // Coming within closeRange attacks at once, without waiting for the warning to run
            // out.
            if (nearest < Row.closeRange) { TurnOn(warned, now); return; }

            // Left the range - the warning stands down, with a rest before another one can warn.
            if (nearest > LeaveRange)
            {
                warning = false;
                warned = null;
                warnReadyAt = now + Row.warnRest;
                foreach (var m in alive) SpaceScav.HostMode(m, SpaceScav.Idle);
                return;
            }

            if (now >= warnUntil) TurnOn(warned, now);
        }

        // Draws an enemy onto the scav: it is pathed toward the scav, and when in reach it counts as
        // striking it.
        void Harass(EnemyAI foe, ScavLook m, float now)
        {
            if (foe == null || foe.isEnemyDead || foe is SpringManAI || foe.agent == null || !foe.agent.enabled || !foe.agent.isOnNavMesh) return; // Coil Heads and enemies without a working agent are left alone

            // Stunned or mid-animation: left alone.
            if (foe.stunNormalizedTimer > 0f || foe.inSpecialAnimation) return;
            // Already chasing a player - left to it.
            if (foe.targetPlayer != null && foe.movingTowardsTargetPlayer) return;

            var feet = m.Masked.transform.position;
            float trueDist = Vector3.Distance(foe.transform.position, feet);
            // Pathing only starts beyond 70% of the reach. With foeReach 2, a foe closer than 1.4
            // is not re-pathed.
            if (trueDist > Row.foeReach * 0.7f)
            {
                foe.destination = feet;
                foe.moveTowardsDestination = true;
                // at least fast enough to keep up
                if (foe.agent.speed < Row.foeSpeed) foe.agent.speed = Row.foeSpeed;
                // A foe with no entry reads 0, so it is pathed on the first call.
                float last; foePathAt.TryGetValue(foe, out last);
                if (now >= last)
                {
                    foePathAt[foe] = now + 0.2f; // re-pathing every frame is the expensive part, not movement
                    foe.agent.SetDestination(feet); // the navmesh does the getting around obstacles, not a guess at a straight line
                }
            }
            // No damage is applied here. A strike is counted and the scav speaks, at most once
            // every foeEvery seconds.
            if (trueDist <= Row.foeReach && now >= m.NextStruck)
            {
                m.NextStruck = now + Row.foeEvery;
                SpaceScav.Struck++;
                SpaceScav.HostSay(m, SpaceScav.StruckLine);
            }
        }

        // Each scav fights its own target, taking turns between cover and the open, moving to a new
        // spot when it has stood still too long.
        void Fight(List<ScavLook> alive, float now)
        {
            if (now >= nextBark)
            {
                nextBark = now + Random.Range(Row.combatMin, Row.combatMax);
                SpaceScav.HostSay(alive[Random.Range(0, alive.Count)], SpaceScav.Combat); // the group barks, rather than one voice every time
            }

            foreach (var m in alive)
            {
                SpaceScav.HostMode(m, SpaceScav.Combat);
                bool haveTarget = m.TargetPlayer != null && Valid(m.TargetPlayer);
                bool haveEnemy = !haveTarget && m.TargetEnemy != null && !m.TargetEnemy.isEnemyDead;
                if (!haveTarget && !haveEnemy) { m.Drive(m.Masked.transform.position, 0f, null); continue; }
                Vector3 at = haveTarget ? m.TargetPlayer.transform.position : m.TargetEnemy.transform.position;
                Vector3 aim = haveTarget ? Chest(m.TargetPlayer) : at + Vector3.up * 0.8f;
                float dist = Vector3.Distance(at, m.Masked.transform.position);

                // Turns between cover and peeking out on its own timer.
                if (m.CoverCycle && now >= m.PhaseEnd)
                {
                    m.InCover = !m.InCover;
                    m.PhaseEnd = now + (m.InCover ? Random.Range(Row.coverMin, Row.coverMax) : Random.Range(Row.peekMin, Row.peekMax));
                    // Each return to cover picks fresh cover hidden from the current aim point.
                    if (m.InCover) m.HasCover = FindCover(m, aim, out m.CoverAt);
                }

                // Cover is looked for afresh once after the fight starts, from where it now stands.
                if (m.CoverCycle && m.InCover && m.CoverWanted) { m.CoverWanted = false; m.HasCover = FindCover(m, aim, out m.CoverAt); }

                // Heading for cover, or holding it facing the target.
                if (m.CoverCycle && m.InCover && m.HasCover)
                {
                    bool there = Vector3.Distance(m.Masked.transform.position, m.CoverAt) < 1.2f;
                    // It faces the target only once in cover; on the way there it faces where it
                    // runs.
                    m.Drive(m.CoverAt, there ? 0f : Row.runSpeed, there ? (Vector3?)at : null);
                    m.StillSince = 0f; m.Shifting = false;
                    continue;
                }

                // Only done out of cover; while in cover the enemy is not drawn in.
                if (haveEnemy) Harass(m.TargetEnemy, m, now); // draws the enemy in while it fights it

                // Moving to a new spot to fire from, until there or out of time.
                if (m.Shifting)
                {
                    if (Vector3.Distance(m.Masked.transform.position, m.ShiftTo) < 1.3f || now >= m.ShiftUntil) { m.Shifting = false; m.StillSince = 0f; }
                    else { m.Drive(m.ShiftTo, Row.runSpeed, null); continue; }
                }

                bool sees = m.Sees && Clear(m.Eye, aim);
                if (!sees || dist > Row.engageRange) { m.Drive(at, Row.runSpeed, null); m.StillSince = 0f; continue; } // too far to be in line - closes the gap first

                // With shiftAfter 5 a scav holds 4 to 7 seconds before looking for a new spot.
                if (m.StillSince <= 0f) { m.StillSince = now; m.ShiftAfter = Row.shiftAfter * Random.Range(0.8f, 1.4f); } // some hold longer than others before deciding to move
                // A shiftAfter of 0 turns shifting off.
                if (Row.shiftAfter > 0f && now - m.StillSince > m.ShiftAfter)
                {
                    if (FindShift(m, aim, at, alive, out m.ShiftTo)) { m.Shifting = true; m.ShiftUntil = now + 5f; SpaceScav.Shifts++; m.Drive(m.ShiftTo, Row.runSpeed, null); continue; }
                    m.StillSince = now; // nowhere to go - try again after another while instead of retrying every frame
                }

                m.Drive(m.Masked.transform.position, 0f, at); // rooted in place, but still faced at the target
                if (now < m.NextShot || m.Masked.stunNormalizedTimer > 0f) continue;
                m.NextShot = now + Random.Range(Row.shotMin, Row.shotMax) / m.ShotRate; // each scav at its own rate

                // Gunners fire in bursts with a pause between them
                if (m.Gunner)
                {
                    if (m.BurstLeft <= 0) m.BurstLeft = Row.gunnerBurst;
                    m.BurstLeft--;
                    // This overrides the delay above for gunners. With gunnerBurst 3, the first
                    // two shots are gunnerGap apart and the third is followed by the longer
                    // gunnerEvery pause.
                    m.NextShot = now + (m.BurstLeft > 0 ? Row.gunnerGap : Random.Range(Row.gunnerEveryMin, Row.gunnerEveryMax));
                }

                // Does not fire at something it is not facing.
                Vector3 to = at - m.Masked.transform.position;
                to.y = 0f;
                // The 35 degree check comes after NextShot is set, so the shot is put off 0.25
                // seconds and tried again.
                if (Vector3.Angle(m.Masked.transform.forward, to) > 35f) { m.NextShot = now + 0.25f; continue; }

                var muzzle = m.Muzzle;
                // Shots at enemies always hit; only shots at players roll against the hit chance.
                bool hit = haveEnemy || Random.value < (m.Gunner ? Row.gunnerHit : Row.hitChance);
                Vector3 end = aim;
                if (!hit)
                {
                    // A miss goes past the target, to one side, and stops at whatever it hits.
                    var side = Vector3.Cross(Vector3.up, (aim - muzzle).normalized) * (Random.value < 0.5f ? -1f : 1f);
                    var dir = (aim + side * Random.Range(0.7f, 1.4f) + Vector3.up * Random.Range(-0.3f, 0.5f) - muzzle).normalized;
                    // A miss flies 12 units past the target's distance and is clipped at the first
                    // collider in the way.
                    end = muzzle + dir * (dist + 12f);
                    RaycastHit blocked;
                    if (Physics.Linecast(muzzle, end, out blocked, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)) end = blocked.point;
                }

                // -1 is passed when no player was hit: a miss, or a shot at an enemy.
                SpaceScav.HostShot(m, haveTarget && hit ? (int)m.TargetPlayer.playerClientId : -1, muzzle, end);
                if (hit && haveEnemy)
                {
                    // A Coil Head is put on cooldown; anything else takes direct damage.
                    var coil = m.TargetEnemy as SpringManAI;
                    try
                    {
                        if (coil != null)
                        {
                            // A Coil Head already on cooldown is left alone and is not counted
                            // again.
                            if (coil.onCooldownPhase <= 0f) { coil.SetCoilheadOnCooldownClientRpc(true); SpaceScav.CoilsOff++; }
                        }
                        else
                            m.TargetEnemy.HitEnemyOnLocalClient(Row.enemyDamage);
                    }
                    catch (Exception e) { Plugin.Log.LogWarning("Space Scav shot: " + e.Message); }
                }
            }
        }

        // Out of a fight: chatter, pick up scrap, and walk the round with the leader in front.
        void Round(List<ScavLook> alive, ScavLook leader, float now)
        {
            RoundManager round = RoundManager.Instance;
            if (now >= nextChatter)
            {
                nextChatter = now + Random.Range(Row.chatterMin, Row.chatterMax);
                SpaceScav.HostSay(alive[Random.Range(0, alive.Count)], SpaceScav.Idle);
            }
            if (now >= nextScrapLook) { nextScrapLook = now + 1.5f; LookForScrap(alive, now); } // not every tick

            // Scavs fetching scrap go and pick it up; the leader does not roam off while any of them are.
            bool carrying = false;
            foreach (var m in alive)
            {
                if (m.Fetch == null) continue;
                var g = m.Fetch;
                // Scrap that someone else holds or that is in the ship is dropped quietly. Scrap
                // that ran out of time is given up for good, since nothing in this class clears
                // givenUp.
                if (g.isHeld || g.isHeldByEnemy || g.isInShipRoom || now > m.FetchUntil)
                {
                    if (now > m.FetchUntil) givenUp.Add(g);
                    m.Fetch = null;
                    continue;
                }
                carrying = true;
                var at = g.transform.position;
                var to = at - m.Masked.transform.position; to.y = 0f;
                // Picked up within 1.3 units across and 2.2 up or down; a floor above or below
                // does not count.
                if (to.magnitude < 1.3f && Mathf.Abs(at.y - m.Masked.transform.position.y) < 2.2f) { SpaceScav.HostHold(m, g, at); m.Fetch = null; }
                else m.Drive(at, Row.walkSpeed * 1.2f, null);
            }

            // Only the leader picks where to go; the rest follow it
            if (leader.Fetch == null)
            {
                Vector3 o = leader.Masked.transform.position;
                if (hasRoam && Vector3.Distance(o, roamTo) < 1.6f) { hasRoam = false; pauseUntil = now + Random.Range(Row.pauseMin, Row.pauseMax); }
                if (!hasRoam && now >= pauseUntil && !carrying && Nodes(round) != null && Nodes(round).Length > 0)
                {
                    var path = new NavMeshPath();
                    // Up to 8 random nodes are tried. Each must be at least 8 units off and
                    // reachable by a complete path.
                    for (int tries = 0; tries < 8 && !hasRoam; tries++)
                    {
                        var node = Nodes(round)[Random.Range(0, Nodes(round).Length)];
                        if (node == null || Vector3.Distance(node.transform.position, o) < 8f) continue;
                        if (leader.Masked.agent != null && leader.Masked.agent.isOnNavMesh && leader.Masked.agent.CalculatePath(node.transform.position, path) && path.status == NavMeshPathStatus.PathComplete)
                        {
                            roamTo = node.transform.position;
                            hasRoam = true;
                            roamSince = now;
                        }
                    }
                    // Nowhere reachable found - try again in a moment.
                    if (!hasRoam) pauseUntil = now + 1f;
                }
                // A roam target not reached in 60 seconds is dropped and a new one chosen.
                if (hasRoam && now - roamSince > 60f) hasRoam = false;
                if (hasRoam && !carrying) leader.Drive(roamTo, Row.walkSpeed, null);
                else leader.Drive(o, 0f, null);
            }

            // Followers hold a loose line behind the leader
            var ahead = leader.Masked.transform;
            for (int i = 1; i < alive.Count; i++)
            {
                var m = alive[i];
                if (m.Fetch != null) continue; // free to go and get something rather than trail along
                // Alternating sides, a gap further back for every pair.
                float side = (i % 2 == 1 ? 1f : -1f) * Row.followGap * 0.6f;
                // The integer division pairs followers by rank. With followGap 2, follower 1 is 2
                // back and 1.2 right, follower 2 is 2 back and 1.2 left, and follower 3 is 4 back
                // and 1.2 right.
                float rank = Row.followGap * ((i + 1) / 2);
                var goal = ahead.position - ahead.forward * rank + ahead.right * side;
                NavMeshHit hit;
                if (NavMesh.SamplePosition(goal, out hit, 2f, -1)) goal = hit.position; else goal = ahead.position; // off the mesh - head for the leader instead of aiming at nothing
                float dist = Vector3.Distance(m.Masked.transform.position, goal);
                if (dist < 0.9f) m.Drive(m.Masked.transform.position, 0f, null);
                else m.Drive(goal, dist > Row.followGap * 3f ? Row.runSpeed : Row.walkSpeed * 1.15f, null);
            }
        }

        // Each free scav that is not the boss picks the nearest scrap in sight that nobody else is after.
        void LookForScrap(List<ScavLook> alive, float now)
        {
            bool spare = false;
            // Stops early when every member is busy, skipping the scan of every item.
            foreach (var x in alive) if (x.Held == null && x.Fetch == null && !x.Boss) spare = true;
            if (!spare) return;
            var items = Live.Items;
            foreach (var m in alive)
            {
                if (m.Held != null || m.Fetch != null || m.Boss) continue;
                GrabbableObject best = null;
                float scan = Row.scrapSee;
                foreach (var g in items)
                {
                    if (g == null || g.itemProperties == null || !g.itemProperties.isScrap || g.isHeld || g.isHeldByEnemy || g.isInShipRoom || g.isInElevator || !g.grabbable || g is LungProp || Compressor.Is(g) || givenUp.Contains(g)) continue;
                    bool taken = false;
                    // Two members never go after the same item.
                    foreach (var other in alive) if (other.Fetch == g) taken = true;
                    if (taken) continue;
                    float d = Vector3.Distance(g.transform.position, m.Masked.transform.position);
                    // The range shrinks to each closer find, so the sight ray is cast only for
                    // items nearer than the best so far.
                    if (d >= scan || !Clear(m.Eye, g.transform.position + Vector3.up * 0.2f)) continue;
                    scan = d;
                    best = g;
                }
                // A fetch not finished in 14 seconds is given up.
                if (best != null) { m.Fetch = best; m.FetchUntil = now + 14f; }
            }
        }

        Vector3 roamTo;
    }
}
