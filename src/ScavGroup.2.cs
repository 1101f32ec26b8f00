using System;
using System.Collections.Generic;
using System.Reflection;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    internal class ScavGroup
    {

        private static ScavsRow Row => SpaceScav.Row;

        public readonly List<ulong> Ids = new List<ulong>();
        public readonly List<ScavLook> Members = new List<ScavLook>();
        private readonly HashSet<int> hostile = new HashSet<int>();
        private readonly HashSet<GrabbableObject> givenUp = new HashSet<GrabbableObject>();
        private readonly Dictionary<EnemyAI, float> foePathAt = new Dictionary<EnemyAI, float>();
        private float lastSeen = -100f;
        private float pauseUntil = -1f;

        public bool Peaceful;
        public bool Outside;
        private Vector3 gatherAt;
        private bool hasGather;
        public bool AtShip;
        private bool engaged;
        private bool warning;
        private float warnUntil;
        private float warnReadyAt;
        private float nextChatter;
        private float nextBark;
        private float nextScrapLook;
        private float senseAt;
        private PlayerControllerB warned;
        private ScavLook speaker;
        private Vector3 roamTo;
        private bool hasRoam;
        private float roamSince;

        public bool AllDead
        {
            get
            {
                // Returns false until every id has a member entry, so a group still filling up
                // never counts as wiped out; a null member or one with no Masked counts as dead.
                if (Ids.Count == 0 || Members.Count < Ids.Count) return false;
                foreach (var m in Members)
                    if (m != null && m.Masked != null && !m.Masked.isEnemyDead) return false;
                return true;
            }
        }

        private float WarnRange => Row.warnRange * (Outside ? Row.outsideWarnTimes : 1f);
        private float LeaveRange => Row.leaveRange * (Outside ? Row.outsideWarnTimes : 1f);
        private GameObject[] Nodes(RoundManager round) =>
            round == null ? null : (Outside ? round.outsideAINodes : round.insideAINodes);

        // what this group is doing
        public string Info
        {
            get
            {
                string what = engaged ? "fighting"
                    : warning ? "warning player " + (warned != null ? warned.playerClientId.ToString() : "?")
                    : "on its round";
                return (Peaceful ? (AtShip ? "drifters, at the ship, " : "drifters, ") : "") + what
                   + ", " + Members.Count + " member(s), turned on " + hostile.Count + " player(s)";
            }
        }

        public bool TurnedOn(int player) => hostile.Contains(player);

        public bool Near(Vector3 at, float within)
        {
            foreach (var m in Members)
                if (Alive(m) && Vector3.Distance(m.Masked.transform.position, at) <= within) return true;
            return false;
        }

        // someone got hurt / stole something: they turn on the culprit
        public void Alarm(PlayerControllerB p) => TurnOn(p, Time.time);

        // a member joins the group
        public void Add(ScavLook look)
        {
            if (!Members.Contains(look)) Members.Add(look);
            // A joining member halves the chatter wait, so the group speaks up sooner after it
            // forms.
            nextChatter = Time.time + UnityEngine.Random.Range(Row.chatterMin, Row.chatterMax) * 0.5f;
        }

        private static bool Alive(ScavLook m) =>
            m != null && m.Masked != null && !m.Masked.isEnemyDead && m.Masked.enabled && !m.Zapped;

        // a player counts only if on the same side (indoors / out) as the group
        private bool Valid(PlayerControllerB p) =>
            p != null && p.isPlayerControlled && !p.isPlayerDead && p.isInsideFactory != Outside;

        // can this kind be hurt at all: it overrides HitEnemy
        private static readonly Dictionary<Type, bool> harmable = new Dictionary<Type, bool>();
        private static bool CanBeHurt(EnemyAI e)
        {
            if (e.enemyType == null || !e.enemyType.canDie) return false;
            // The result is cached per concrete type in a static map, so reflection runs once per
            // kind for the whole session.
            if (harmable.TryGetValue(e.GetType(), out var cached)) return cached;
            bool yes;
            try
            {
                var m = e.GetType().GetMethod("HitEnemy",
                    new[] { typeof(int), typeof(PlayerControllerB), typeof(bool), typeof(int) });
                // A kind that inherits the base HitEnemy is treated as one that cannot be hurt, so
                // shooting it would do nothing.
                yes = m != null && m.DeclaringType != typeof(EnemyAI);
            }
            catch (Exception) { yes = true; }
            return harmable[e.GetType()] = yes;
        }

        private static Vector3 Chest(PlayerControllerB p) => p.transform.position + Vector3.up * 1.3f;

        // a clear straight line (no walls, doors, or ships in the way)
        public static bool Clear(Vector3 a, Vector3 b) =>
            !Physics.Linecast(a, b, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore);

        // the floor under a held item, so it goes down rather than straight up
        public static Vector3 FloorUnder(Vector3 from, GrabbableObject item)
        {
            float off = item != null && item.itemProperties != null ? item.itemProperties.verticalOffset : 0f;
            // The ray starts 0.3 m up, so a point resting on the floor still finds that floor. If
            // nothing is hit within 30 m, the start point is kept.
            if (Physics.Raycast(from + Vector3.up * 0.3f, Vector3.down, out var hit, 30f,
                StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                return hit.point + Vector3.up * off;
            return from;
        }

        // inside the view cone
        private bool InFront(ScavLook m, Vector3 point)
        {
            Vector3 to = point - m.Eye;
            to.y = 0f;
            // Height is flattened, so only the direction on the ground counts. A point almost on
            // top of the eye always counts as in front.
            return to.sqrMagnitude < 0.01f || Vector3.Angle(m.Masked.transform.forward, to) <= Row.seeAngle;
        }

        // ================================ TURNING ON ================================

        private void TurnOn(PlayerControllerB p, float now)
        {
            if (p != null) hostile.Add((int)p.playerClientId);
            if (!engaged) Engage(now);
            lastSeen = now;
        }

        private void Engage(float now)
        {
            engaged = true;
            warning = false;
            warned = null;
            lastSeen = now;
            // first bark after a short beat
            nextBark = now + UnityEngine.Random.Range(0.3f, 1.5f);
            foreach (var m in Members)
            {
                if (!Alive(m)) continue;
                m.Fetch = null;
                // The first shot comes soon after engaging, sped up by ShotRate. Example: shotMin
                // 1 and ShotRate 2 give a wait between 0.2 and 0.8 s.
                m.NextShot = now + UnityEngine.Random.Range(0.4f, Row.shotMin + 0.6f) / m.ShotRate;
                m.StillSince = 0f;
                m.Shifting = false;
                if (m.Held != null)
                    SpaceScav.HostHold(m, null, FloorUnder(m.Held.transform.position, m.Held)); // down at his feet
                SpaceScav.HostMode(m, 2);
            }
        }

        private void Calm(float now)
        {
            engaged = false;
            warning = false;
            warned = null;
            hasRoam = false;
            pauseUntil = -1f;
            foreach (var m in Members)
            {
                if (!Alive(m)) continue;
                m.InCover = false;
                m.CoverCycle = false;
                SpaceScav.HostMode(m, 0);
            }
            nextChatter = now + UnityEngine.Random.Range(Row.chatterMin, Row.chatterMax);
            nextScrapLook = now + 1.0f;
        }

        // called when one is hurt; with no attacker given, the nearest monster, or else
        // the nearest player in sight, is taken as the threat
        public void Hurt(ScavLook m, PlayerControllerB by)
            => Hurt(m, by, true);

        // `flinch` false: the group wakes up, but this one does not duck into cover or call out
        public void Hurt(ScavLook m, PlayerControllerB by, bool flinch)
        {
            float now = Time.time;
            StartOfRound round = StartOfRound.Instance;
            Vector3 threat = Vector3.zero;
            bool hasThreat = false;
            if (by == null)
            {
                // This searches 1.5 times enemyRange without needing sight, because whatever hit
                // the scav may be out of view.
                var e = NearestEnemy(m, Row.enemyRange * 1.5f, false);
                if (e != null) { threat = e.transform.position + Vector3.up; hasThreat = true; }
                else
                {
                    // no monster near: the nearest player in sight
                    float best = 40f;
                    foreach (var p in round.allPlayerScripts)
                        if (Valid(p) && Vector3.Distance(p.transform.position, m.Masked.transform.position) < best
                            && Clear(m.Eye, Chest(p))) { best = Vector3.Distance(p.transform.position, m.Masked.transform.position); by = p; }
                }
            }
            if (by != null) { threat = Chest(by); hasThreat = true; }
            // TurnOn also runs with a null attacker. The group engages and lastSeen is refreshed,
            // but no player is added to the hostile set.
            TurnOn(by, now);
            if (m.Boss && by != null) SpaceScav.AlertAll(by); // the boss gets angry, and tells the rest
            if (by != null) SpaceScav.AlertNear(this, m.Masked.transform.position, by); // the ones nearby hear about it

            if (!flinch) return;

            // duck into cover, then take turns popping out to shoot
            m.CoverCycle = true;
            m.InCover = true;
            m.PhaseEnd = now + Row.coverFor;
            // Cover is only looked for when there is a threat position. Without one HasCover is
            // false, and Fight then keeps firing during the "cover" phase.
            m.HasCover = hasThreat && FindCover(m, threat, out m.CoverAt);
            // The hurt line is rate-limited to one every 2.5 s per scav.
            if (now >= m.NextHurtLine) { m.NextHurtLine = now + 2.5f; SpaceScav.HostSay(m, 3); }
        }


        // another spot a short walk away, in range of the target with a clear line to it,
        // and not taken by another scav
        private bool FindShift(ScavLook m, Vector3 aim, Vector3 feet, List<ScavLook> alive, out Vector3 spot)
        {
            spot = m.Masked.transform.position;
            var round = RoundManager.Instance;
            GameObject[] nodes = Nodes(round);
            if (nodes == null) return false;
            Vector3 me = m.Masked.transform.position;
            var options = new List<Vector3>();
            foreach (GameObject node in nodes)
            {
                if (node == null) continue;
                Vector3 s = node.transform.position;
                float from = Vector3.Distance(s, me);
                if (from < Row.shiftMin || from > Row.shiftRange) continue;
                if (Mathf.Abs(s.y - me.y) > 3f) continue;
                float toFoe = Vector3.Distance(s, feet);
                // The node must be 3 m to engageRange from the target's feet, so a scav never
                // shifts right on top of it.
                if (toFoe > Row.engageRange || toFoe < 3f) continue;            // in range...
                if (!Clear(s + Vector3.up * 1.5f, aim)) continue;               // ...and not behind something
                bool taken = false;
                // Any other living scav within 2 m of a node takes it, so shifting scavs do not
                // bunch up.
                foreach (var o in alive) if (o != m && Vector3.Distance(o.Masked.transform.position, s) < 2f) taken = true;
                if (taken) continue;
                options.Add(s);
            }
            if (options.Count == 0) return false;
            spot = options[UnityEngine.Random.Range(0, options.Count)];
            return true;
        }
        // a real wall between it and the thing hitting it: take the nearest such node
        private bool FindCover(ScavLook m, Vector3 threat, out Vector3 spot)
        {
            spot = m.Masked.transform.position;
            float best = float.MaxValue;
            bool found = false;
            RoundManager round = RoundManager.Instance;
            if (Nodes(round) == null) return false;
            Vector3 me = m.Masked.transform.position;
            foreach (GameObject node in Nodes(round))
            {
                if (node == null) continue;
                Vector3 spot2 = node.transform.position;
                float dist = Vector3.Distance(spot2, me);
                // Checking dist >= best lets nodes farther than the best so far be skipped before
                // the costly linecast.
                if (dist > Row.coverSearch || dist >= best) continue;
                if (Mathf.Abs(spot2.y - me.y) > 4f) continue;
                // A clear line from head height means the threat could see it there, so the node
                // gives no cover.
                if (Clear(spot2 + Vector3.up * 1.4f, threat)) continue; // would not be covered
                best = dist; spot = spot2; found = true;
            }
            return found;
        }

        // the nearest monster they may fight, in range (and in sight, if asked)
        private EnemyAI NearestEnemy(ScavLook m, float within, bool needSight)
        {
            RoundManager round = RoundManager.Instance;
            EnemyAI best = null;
            float bestDist = within;
            if (round == null || Peaceful) return null;
            foreach (var foe in round.SpawnedEnemies)
            {
                if (foe == null || foe.isEnemyDead || !foe.enabled || foe.isOutside != Outside) continue;
                if (SpaceScav.Is(foe) || foe.enemyType == null) continue;
                // Row.ignores is a list of type names separated by '|'. Wrapping both sides in '|'
                // makes the match whole-name only, so "Crawler" would not match "CrawlerAI". The
                // match is case-sensitive.
                if (("|" + Row.ignores + "|").IndexOf("|" + foe.GetType().Name + "|", StringComparison.Ordinal) >= 0) continue;
                // a Coil-head already shut down is left alone; other kinds only if they can be hurt
                var spring = foe as SpringManAI;
                // A Coil-head counts as a target only while it is not on cooldown. Every other
                // kind must be able to die and must override HitEnemy.
                if (spring != null ? spring.onCooldownPhase > 0f : !CanBeHurt(foe)) continue;
                float d = Vector3.Distance(foe.transform.position, m.Masked.transform.position);
                if (d >= bestDist) continue;
                if (needSight && !Clear(m.Eye, foe.transform.position + Vector3.up * 0.8f)) continue;
                bestDist = d; best = foe;
            }
            return best;
        }

        // ================================ THE WHOLE THING ================================

        public void Tick(float now)
        {
            StartOfRound round = StartOfRound.Instance;
            var alive = new List<ScavLook>();
            foreach (var m in Members) if (Alive(m)) alive.Add(m);
            if (alive.Count == 0) return;
            int bossAt = alive.FindIndex(x => x.Boss);
            // The boss, if alive, is moved to slot 0 so he always leads. Otherwise the first
            // living member in list order leads, and the leader changes whenever he dies.
            if (bossAt > 0) { var boss = alive[bossAt]; alive.RemoveAt(bossAt); alive.Insert(0, boss); }
            ScavLook leader = alive[0];

            // each scav decides for itself what it sees
            if (now >= senseAt) // five times a second is plenty
            {
                senseAt = now + 0.2f;
                bool saw = false;
                foreach (var m in alive)
                {
                    m.TargetPlayer = null; m.TargetEnemy = null; m.Sees = false;
                    float best = float.MaxValue;
                    foreach (var p in round.allPlayerScripts)
                    {
                        if (!Valid(p) || !hostile.Contains((int)p.playerClientId)) continue;
                        float d = Vector3.Distance(p.transform.position, m.Masked.transform.position);
                        if (d < best) { best = d; m.TargetPlayer = p; }
                    }
                    if (m.TargetPlayer != null)
                        m.Sees = best < Mathf.Max(45f, Row.engageRange * 1.6f) && Clear(m.Eye, Chest(m.TargetPlayer));
                    // A monster is only looked for when no hostile player is known, or when one is
                    // known but unseen and the group is not yet fighting. Once engaged, an unseen
                    // player stays the target, so the scav closes in on him rather than turning to
                    // monsters.
                    if (m.TargetPlayer == null || (!m.Sees && !engaged))
                    {
                        EnemyAI foe = NearestEnemy(m, Row.enemyRange, true);
                        // Clearing TargetPlayer here makes Fight treat this scav as on a monster,
                        // since onPlayer is checked first.
                        if (foe != null) { m.TargetEnemy = foe; m.TargetPlayer = null; m.Sees = true; }
                    }
                    if (m.Sees) saw = true;
                }
                if (saw)
                {
                    lastSeen = now;
                    if (!engaged) Engage(now);
                }
                else if (engaged)
                {
                    bool someone = false;
                    foreach (var p in round.allPlayerScripts)
                        if (Valid(p) && hostile.Contains((int)p.playerClientId)) someone = true;
                    // Calm happens either when no hostile player is left alive on the group's
                    // side, or when no one has been seen for calmAfter seconds. The hostile set
                    // itself is never cleared, so those players are still targets after calming.
                    if (!someone || now - lastSeen > Row.calmAfter) Calm(now);
                }
            }

            if (engaged) { Fight(alive, now); return; }

            // ON ITS ROUND: announce once before opening fire on a trespasser
            if (!warning && now >= warnReadyAt) LookForTrespassers(alive, now);
            if (warning) { Warning(alive, now); return; }

            // outside and late in the day: they all gather by the ship
            if (Outside)
            {
                TimeOfDay tod = TimeOfDay.Instance;
                // Converts the day fraction to minutes since midnight, with the day starting at
                // 6:00 (360). Example: normalizedTimeOfDay 0.5 over 18 hours gives 0.5*60*18+360 =
                // 900 minutes, which is 15:00. A missing TimeOfDay gives 0, so they never gather
                // by the ship.
                float clock = tod != null ? tod.normalizedTimeOfDay * 60f * tod.numberOfHours + 360f : 0f;
                // outsideShipHour is in hours on the same clock, so 17 means 1020 minutes.
                // StandByShip returns early, so once the hour is reached roaming and scrap
                // fetching stop for good.
                if (clock >= Row.outsideShipHour * 60f) { StandByShip(alive, now); return; }
            }

            Round(alive, leader, now);
        }

        // gather at the outside node nearest the ship and stand there facing it
        private void StandByShip(List<ScavLook> alive, float now)
        {
            StartOfRound round = StartOfRound.Instance;
            RoundManager rm = RoundManager.Instance;
            Vector3 ship = round.elevatorTransform != null ? round.elevatorTransform.position : alive[0].Masked.transform.position;
            if (!hasGather)
            {
                // a spot on the ground at the ship
                hasGather = true;
                gatherAt = ship;
                float best = float.MaxValue;
                if (rm != null && rm.outsideAINodes != null)
                    foreach (GameObject node in rm.outsideAINodes)
                    {
                        if (node == null) continue;
                        float d = Vector3.Distance(node.transform.position, ship);
                        if (d < best) { best = d; gatherAt = node.transform.position; }
                    }
                foreach (var m in alive) m.Fetch = null;
            }
            AtShip = true;
            if (now >= nextChatter)
            {
                nextChatter = now + UnityEngine.Random.Range(Row.chatterMin, Row.chatterMax);
                SpaceScav.HostSay(alive[UnityEngine.Random.Range(0, alive.Count)], 0);
            }
            for (int k = 0; k < alive.Count; k++)
            {
                var m = alive[k];
                // a small loose ring around the spot, all facing the ship
                Vector3 at = gatherAt + Quaternion.Euler(0f, k * 140f, 0f) * Vector3.forward * (k == 0 ? 0f : Row.followGap);
                // If there is no navmesh within 3 m, the raw point is kept.
                if (NavMesh.SamplePosition(at, out var hit, 3f, NavMesh.AllAreas)) at = hit.position;
                if (Vector3.Distance(m.Masked.transform.position, at) < 1.2f)
                    m.Drive(m.Masked.transform.position, 0f, ship);
                else
                    m.Drive(at, Row.walkSpeed * 1.2f, null);
            }
        }

        // ON ITS ROUND: anyone inside WARN RANGE *and* in front of a scav gets an announcement;
        // no one and nothing else triggers it.
        private void LookForTrespassers(List<ScavLook> alive, float now)
        {
            foreach (var p in StartOfRound.Instance.allPlayerScripts)
            {
                if (!Valid(p) || hostile.Contains((int)p.playerClientId)) continue;
                ScavLook near = null;
                float best = WarnRange;
                foreach (var m in alive)
                {
                    float d = Vector3.Distance(p.transform.position, m.Masked.transform.position);
                    // The nearest scav that has the player both in its view cone and in clear
                    // sight becomes the speaker.
                    if (d < best && InFront(m, p.transform.position) && Clear(m.Eye, Chest(p))) { best = d; near = m; }
                }
                if (near == null) continue;
                warning = true; warned = p; speaker = near;
                warnUntil = now + Row.warnTime;
                SpaceScav.Warned++;
                foreach (var m in alive) { m.Fetch = null; SpaceScav.HostMode(m, 1); }
                SpaceScav.HostSay(near, 1);
                // Only one player is warned at a time; the first match in player order wins.
                return;
            }
        }

        // ON ITS ROUND but it has warned a player: they all stand still, facing him;
        // walk away past LEAVE RANGE and they go back on their round, get closer than
        // CLOSE RANGE or stay too long and they attack
        private void Warning(List<ScavLook> alive, float now)
        {
            if (!Alive(speaker)) speaker = alive[0];
            // If the warned player died, left or changed sides, the group stands down and waits 1
            // s before it can warn again.
            if (!Valid(warned)) { warning = false; warnReadyAt = now + 1f; foreach (var m in alive) SpaceScav.HostMode(m, 0); return; }

            float neardist = float.MaxValue;
            foreach (var m in alive)
            {
                neardist = Mathf.Min(neardist, Vector3.Distance(warned.transform.position, m.Masked.transform.position));
                m.Drive(m.Masked.transform.position, 0f, warned.transform.position); // facing him, standing there
            }
            // The closeRange check comes before LeaveRange and the timeout, so stepping in always
            // starts a fight.
            if (neardist < Row.closeRange) { TurnOn(warned, now); return; }       // moved too close
            if (neardist > LeaveRange) // walked away: back to the round
            {
                // warnRest stops them from warning the same player again straight away after he
                // backs off.
                warning = false; warned = null; warnReadyAt = now + Row.warnRest;
                foreach (var m in alive) SpaceScav.HostMode(m, 0);
                return;
            }
            if (now >= warnUntil) TurnOn(warned, now); // announcement run out
        }

        // ON TARGET: barks; each scav goes for what it has seen, a player or a monster.
        // It fires only when facing the target, and after standing in one place for a
        // while it moves to another spot and fires from there.
        private void Fight(List<ScavLook> alive, float now)
        {
            if (now >= nextBark)
            {
                nextBark = now + UnityEngine.Random.Range(Row.combatMin, Row.combatMax);
                SpaceScav.HostSay(alive[UnityEngine.Random.Range(0, alive.Count)], 2);
            }
            foreach (var m in alive)
            {
                SpaceScav.HostMode(m, 2);
                bool onPlayer = m.TargetPlayer != null && Valid(m.TargetPlayer);
                bool onFoe = !onPlayer && m.TargetEnemy != null && !m.TargetEnemy.isEnemyDead;
                if (!onPlayer && !onFoe) { m.Drive(m.Masked.transform.position, 0f, null); continue; }

                Vector3 spot = onPlayer ? m.TargetPlayer.transform.position : m.TargetEnemy.transform.position;
                Vector3 aim = onPlayer ? Chest(m.TargetPlayer) : spot + Vector3.up * 0.8f;
                float dist = Vector3.Distance(spot, m.Masked.transform.position);

                // pop out and back: cover and peeking take turns
                if (m.CoverCycle && now >= m.PhaseEnd)
                {
                    // Cover and peek take turns per scav, lasting coverFor and peekFor. A fresh
                    // cover node is found at each switch, so it follows where the target has
                    // moved.
                    m.InCover = !m.InCover;
                    m.PhaseEnd = now + (m.InCover ? Row.coverFor : Row.peekFor);
                    if (m.InCover) m.HasCover = FindCover(m, aim, out m.CoverAt);
                }
                if (m.CoverCycle && m.InCover && m.HasCover)
                {
                    bool there = Vector3.Distance(m.Masked.transform.position, m.CoverAt) < 1.2f;
                    // The facing target is passed only once in cover; while running, a null lets
                    // the agent face along its path.
                    m.Drive(m.CoverAt, there ? 0f : Row.runSpeed, there ? (Vector3?)spot : null); // facing him once in cover
                    m.StillSince = 0f;
                    m.Shifting = false;
                    continue; // in cover: no firing
                }

                // a monster target is drawn in toward this scav
                if (onFoe) Harass(m.TargetEnemy, m, now);

                // already on the way to the spot it picked: getting there is the point
                if (m.Shifting)
                {
                    // A shift ends on arrival within 1.3 m, or after 5 s so a blocked path does
                    // not stall the scav.
                    if (Vector3.Distance(m.Masked.transform.position, m.ShiftTo) < 1.3f || now >= m.ShiftUntil)
                    { m.Shifting = false; m.StillSince = 0f; }
                    else { m.Drive(m.ShiftTo, Row.runSpeed, null); continue; }
                }

                // can it fire from where it is? in sight, in range; otherwise close in
                bool open = m.Sees && Clear(m.Eye, aim) && dist <= Row.engageRange;
                if (!open)
                {
                    m.Drive(spot, Row.runSpeed, null);
                    m.StillSince = 0f;
                    continue;
                }

                // how long has it stood firing from here?
                if (m.StillSince <= 0f) { m.StillSince = now; m.ShiftAfter = Row.shiftAfter * UnityEngine.Random.Range(0.8f, 1.4f); }
                // A shiftAfter of 0 or less turns shifting off.
                if (Row.shiftAfter > 0f && now - m.StillSince > m.ShiftAfter)
                {
                    if (FindShift(m, aim, spot, alive, out m.ShiftTo))
                    {
                        m.Shifting = true;
                        m.ShiftUntil = now + 5f;
                        SpaceScav.Shifts++;
                        m.Drive(m.ShiftTo, Row.runSpeed, null);
                        continue;
                    }
                    // Resetting StillSince waits a full ShiftAfter before trying again, instead of
                    // searching every tick.
                    m.StillSince = now; // nowhere better - give it another few seconds here
                }

                m.Drive(m.Masked.transform.position, 0f, spot); // stand there, turned to the target
                if (now < m.NextShot || m.Masked.stunNormalizedTimer > 0f) continue; // holding fire

                // NextShot is set before the facing check, and that check pushes it 0.25 s later,
                // so a turning scav retries every quarter second.
                m.NextShot = now + UnityEngine.Random.Range(Row.shotMin, Row.shotMax) / m.ShotRate;
                if (m.Gunner) // bursts, then a longer wait
                {
                    // A gunner fires gunnerBurst shots gunnerGap apart, then rests for a random
                    // gunnerEveryMin to gunnerEveryMax. Example: a burst of 3 gives two short
                    // gaps, then one long rest.
                    if (m.BurstLeft <= 0) m.BurstLeft = Row.gunnerBurst;
                    m.BurstLeft--;
                    m.NextShot = now + (m.BurstLeft > 0 ? Row.gunnerGap : UnityEngine.Random.Range(Row.gunnerEveryMin, Row.gunnerEveryMax));
                }

                // not facing where he is firing: do not fire yet
                Vector3 dir = spot - m.Masked.transform.position; dir.y = 0f;
                if (Vector3.Angle(m.Masked.transform.forward, dir) > 35f) { m.NextShot = now + 0.25f; continue; }

                Vector3 from = m.Muzzle;
                // Shots at monsters always hit. Only shots at players roll against hitChance, or
                // gunnerHit for gunners.
                bool hit = onFoe || UnityEngine.Random.value < (m.Gunner ? Row.gunnerHit : Row.hitChance);
                Vector3 to = aim;
                if (!hit) // a miss: off to one side and on past him
                {
                    Vector3 off = Vector3.Cross(Vector3.up, (aim - from).normalized) * (UnityEngine.Random.value < 0.5f ? -1f : 1f);
                    to = aim + off * UnityEngine.Random.Range(0.7f, 1.4f) + Vector3.up * UnityEngine.Random.Range(-0.3f, 0.5f);
                    // A miss is sent past the target to dist+12 m along the offset line, then
                    // stopped at the first wall, so the tracer ends where it strikes.
                    to = from + (to - from).normalized * (dist + 12f);
                    if (Physics.Linecast(from, to, out var end, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                        to = end.point;
                }
                // Only a hit on a player passes a player id; misses and monster shots pass -1.
                SpaceScav.HostShot(m, hit && onPlayer ? (int)m.TargetPlayer.playerClientId : -1, from, to);
                if (hit && onFoe) // a hit on a monster: shut a Coil-head down, hurt anything else
                {
                    var spring = m.TargetEnemy as SpringManAI;
                    try
                    {
                        if (spring != null)
                        {
                            // A Coil-head is never damaged, only shut down, and only when it is
                            // not already shut down.
                            if (spring.onCooldownPhase <= 0f) { spring.SetCoilheadOnCooldownClientRpc(true); SpaceScav.CoilsOff++; }
                        }
                        else
                            m.TargetEnemy.HitEnemyOnLocalClient(Row.enemyDamage);
                    }
                    catch (Exception e) { Plugin.Log.LogWarning("Space Scav shot: " + e.Message); }
                }
            }
        }

        // draw a monster toward this scav, and count a strike when it is in reach. not a
        // Coil-head, a stunned or busy one, or one already on the way to a player
        private void Harass(EnemyAI foe, ScavLook m, float now)
        {
            if (foe == null || foe.isEnemyDead || foe is SpringManAI || foe.agent == null || !foe.agent.enabled || !foe.agent.isOnNavMesh) return;
            if (foe.stunNormalizedTimer > 0f || foe.inSpecialAnimation) return;
            // A monster already chasing a player is left alone, so it is not pulled off him.
            if (foe.targetPlayer != null && foe.movingTowardsTargetPlayer) return;
            Vector3 look = m.Masked.transform.position;
            float gap = Vector3.Distance(foe.transform.position, look);
            // The pull stops at 70% of foeReach, so the monster ends up well inside strike range.
            if (gap > Row.foeReach * 0.7f) // not in reach yet: send it over
            {
                foe.destination = look;
                foe.moveTowardsDestination = true;
                // The monster's speed is only ever raised, to at least foeSpeed. It stays raised
                // after the fight.
                if (foe.agent.speed < Row.foeSpeed) foe.agent.speed = Row.foeSpeed;
                // The path to the monster is recalculated at most every 0.2 s per monster. Entries
                // stay in foePathAt after the monster dies.
                if (!foePathAt.TryGetValue(foe, out float next) || now >= next)
                {
                    foePathAt[foe] = now + 0.2f;
                    foe.agent.SetDestination(look);
                }
            }
            if (gap <= Row.foeReach && now >= m.NextStruck) // in reach: one hit per scav per few seconds
            {
                m.NextStruck = now + Row.foeEvery;
                SpaceScav.Struck++;
                SpaceScav.HostSay(m, 4);
            }
        }

        // in formation: the leader fetches or roams between nodes, the others follow
        // behind and beside him, and one with a fetch goes off to get it
        private void Round(List<ScavLook> alive, ScavLook leader, float now)
        {
            RoundManager round = RoundManager.Instance;

            if (now >= nextChatter)
            {
                nextChatter = now + UnityEngine.Random.Range(Row.chatterMin, Row.chatterMax);
                SpaceScav.HostSay(alive[UnityEngine.Random.Range(0, alive.Count)], 0);
            }

            if (now >= nextScrapLook)
            {
                nextScrapLook = now + 1.5f;
                LookForScrap(alive, now);
            }

            // anyone on a fetch: the leader waits instead of roaming
            bool hasBusy = false;
            foreach (var m in alive)
            {
                if (m.Fetch == null) continue;
                GrabbableObject item = m.Fetch;
                // A fetch ends when someone else holds the item, it reaches the ship, or time runs
                // out. Only a timeout bans the item for good.
                if (item.isHeld || item.isHeldByEnemy || item.isInShipRoom || now > m.FetchUntil)
                {
                    if (now > m.FetchUntil) givenUp.Add(item); // nobody got to it in time: do not try it again
                    m.Fetch = null;
                    continue;
                }
                hasBusy = true;
                Vector3 at = item.transform.position;
                Vector3 toIt = at - m.Masked.transform.position;
                toIt.y = 0f;
                // Pickup needs the item within 1.3 m on the flat and 2.2 m in height, so an item
                // on the floor above is not picked up through the ceiling.
                if (toIt.magnitude < 1.3f && Mathf.Abs(at.y - m.Masked.transform.position.y) < 2.2f)
                {
                    SpaceScav.HostHold(m, item, at);
                    m.Fetch = null;
                }
                else m.Drive(at, Row.walkSpeed * 1.2f, null);
            }

            // the leader: job, or his own roaming
            if (leader.Fetch == null)
            {
                Vector3 at = leader.Masked.transform.position;
                if (hasRoam && Vector3.Distance(at, roamTo) < 1.6f) // got there: pause for a spell
                { hasRoam = false; pauseUntil = now + UnityEngine.Random.Range(Row.pauseMin, Row.pauseMax); }
                // The leader does not start a new roam while anyone is fetching, so the group
                // stays together.
                if (!hasRoam && now >= pauseUntil && !hasBusy && Nodes(round) != null && Nodes(round).Length > 0)
                {
                    // a far-enough ai node they can walk to
                    var path = new NavMeshPath();
                    // Up to 8 random nodes are tried per attempt. Each must be at least 8 m away
                    // and have a complete navmesh path. If all fail, it retries in 1 s.
                    for (int tries = 0; tries < 8 && !hasRoam; tries++)
                    {
                        GameObject node = Nodes(round)[UnityEngine.Random.Range(0, Nodes(round).Length)];
                        if (node == null || Vector3.Distance(node.transform.position, at) < 8f) continue;
                        if (leader.Masked.agent == null || !leader.Masked.agent.isOnNavMesh) continue;
                        if (!leader.Masked.agent.CalculatePath(node.transform.position, path) || path.status != NavMeshPathStatus.PathComplete) continue;
                        roamTo = node.transform.position;
                        hasRoam = true;
                        roamSince = now;
                    }
                    if (!hasRoam) pauseUntil = now + 1f;
                }
                // A roam target is dropped after 60 s so a node that cannot quite be reached does
                // not pin the leader.
                if (hasRoam && now - roamSince > 60f) hasRoam = false; // a node he could not quite reach: give up on it
                if (hasRoam && !hasBusy)
                    leader.Drive(roamTo, Row.walkSpeed, null); // roaming
                else
                    leader.Drive(at, 0f, null);
            }

            // the others: walking staggered behind and beside the leader
            Transform ahead = leader.Masked.transform;
            for (int k = 1; k < alive.Count; k++)
            {
                var m = alive[k];
                if (m.Fetch != null) continue; // busy with their own thing

                // staggered behind and beside: far enough back to leave the leader a clear
                // path, far enough out to either side to not be walked into
                float side = (k % 2 == 1 ? 1f : -1f) * Row.followGap * 0.6f;
                // The integer division pairs followers into rows: k=1 and 2 are one gap back, k=3
                // and 4 two gaps. Odd k go right and even k go left, each 0.6 gap out.
                float back = Row.followGap * ((k + 1) / 2);
                Vector3 spot = ahead.position - ahead.forward * back + ahead.right * side;
                if (NavMesh.SamplePosition(spot, out var hit, 2f, NavMesh.AllAreas)) spot = hit.position;
                else spot = ahead.position;
                float d = Vector3.Distance(m.Masked.transform.position, spot);
                if (d < 0.9f) m.Drive(m.Masked.transform.position, 0f, null); // close enough: stand
                else m.Drive(spot, d > Row.followGap * 3f ? Row.runSpeed : Row.walkSpeed * 1.15f, null);
            }
        }

        // free scrap a scav can see: not held, not in the ship, and not already another scav's fetch
        private void LookForScrap(List<ScavLook> alive, float now)
        {
            bool anyFree = false;
            // The boss and anyone holding or fetching never pick scrap. The costly scene search is
            // skipped when no one is free.
            foreach (var m in alive) if (m.Held == null && m.Fetch == null && !m.Boss) anyFree = true;
            if (!anyFree) return;
            GrabbableObject[] found = UnityEngine.Object.FindObjectsOfType<GrabbableObject>();
            foreach (var m in alive)
            {
                if (m.Held != null || m.Fetch != null || m.Boss) continue;
                GrabbableObject best = null;
                float bestD = Row.scrapSee;
                foreach (var item in found)
                {
                    if (item == null || item.itemProperties == null || !item.itemProperties.isScrap) continue;
                    if (item.isHeld || item.isHeldByEnemy || item.isInShipRoom || item.isInElevator || !item.grabbable) continue;
                    if (item is LungProp) continue; // the apparatus is left alone
                    if (Compressor.Is(item)) continue; // not a compressor
                    if (givenUp.Contains(item)) continue;
                    bool taken = false;
                    // Because each claim is set within this same loop, two scavs never get the
                    // same item in one pass.
                    foreach (var o in alive) if (o.Fetch == item) taken = true;
                    if (taken) continue;
                    float d = Vector3.Distance(item.transform.position, m.Masked.transform.position);
                    if (d >= bestD || !Clear(m.Eye, item.transform.position + Vector3.up * 0.2f)) continue;
                    bestD = d;
                    best = item;
                }
                if (best == null) continue;
                m.Fetch = best;
                // The 14 s limit is checked in Round; on a timeout the item is banned for this
                // group.
                m.FetchUntil = now + 14f; // nobody got to it: give up on it after a while
            }
        }
    }
}
