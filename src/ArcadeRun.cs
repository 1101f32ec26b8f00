using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;
using Unity.Netcode;
using GameNetcodeStuff;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>Arcade mode's runs: one pick from the sheet's weights
    /// for each landing. The host rolls it in orbit and tells the
    /// others; the lever, or the game's start on the host, begins it.
    ///
    /// The pick makes the landing: the loadout, the modifier row, the
    /// weather (Eclipsed or none), the extra turrets and what the host
    /// spawns on the ground over the day. All of it is taken back once
    /// the ship is in orbit again.</summary>
    internal static class ArcadeRun
    {
        /// <summary>The next landing's pick, rolled by the host and told
        /// to the others; -1 when none.</summary>
        private static int next = -1;
        /// <summary>What this landing is; -1 when off-mode, in orbit, or no run.</summary>
        private static int current = -1;
        /// <summary>Set when the ship actually flies down.</summary>
        private static bool landed;
        /// <summary>The loadout is on, for this landing's level.</summary>
        private static bool given;
        /// <summary>The rest is planned, for this landing's level.</summary>
        private static bool planned;
        /// <summary>The pick's modifier row, built once per run in Begin.</summary>
        private static ModifiersRow made;
        /// <summary>The earliest time the host puts the next due spawn down.</summary>
        private static float nextSpawn;
        /// <summary>Counts kept for the dev panel.</summary>
        public static int Spawned;
        public static int Turrets;
        public static int Runs;
        /// <summary>Sleeping nests put down this landing and not yet used by a spawn.</summary>
        private static int asleep;
        public static int Sleepers;
        public static int JesterKept;
        /// <summary>This landing's spawns still to come, earliest first.</summary>
        private static readonly List<Due> due = new List<Due>();
        public static string Plan = "none";
        public static string Last = "none";

        public static bool Live
            => Modes.Arcade && current >= 0 && current < Sheets.Arcade.All.Length;
        private static ArcadeRow Row => Sheets.Arcade.All[current];
        public static string Current => Live ? Row.name : "none";

        /// <summary>
        /// How many weapons this landing may carry, 0 for no cap: the
        /// pick's own rule, once its loadout has gone out.
        /// </summary>
        public static int LoadLimit => Live && given && Row.load > 0 ? Row.load : 0;

        /// <summary>
        /// The pick's game-clock multiplier, never below 0. Without a
        /// run, 1.0.
        /// </summary>
        public static float GameTimes
            => Live ? Mathf.Max(0f, Row.gameTimes) : 1f;

        /// <summary>
        /// The pick switches its extras off.
        /// </summary>
        public static bool NoExtras => Live && !Row.extras;

        /// <summary>
        /// The loadout of THIS landing has gone out.
        /// </summary>
        public static bool Given => Live && given;

        /// <summary>
        /// The pick turns the Smasher music off.
        /// </summary>
        public static bool NoSmasherMusic => Live && !Row.smasherMusic;

        public static bool Modifier(SelectableLevel level, out ModifiersRow row)
        {
            // made is written out whatever the result. True only while a run is live and only for
            // the level the ship is on now.
            row = made;
            StartOfRound round = StartOfRound.Instance;
            return Live && (UnityEngine.Object)level != (UnityEngine.Object)null
                && (UnityEngine.Object)round != (UnityEngine.Object)null
                && round.currentLevel == level;
        }

        /// <summary>Ready for its next game.</summary>
        public static void Reset()
        {
            next = -1;
            current = -1;
            landed = planned = given = false;
            due.Clear();
            Plan = "none";
        }

        /// <summary>
        /// One pick turned into the modifier its blocks act on: the
        /// sheet row it names, or plain defaults where it names none;
        /// its own id and name, its chance cleared and its moon limit
        /// and tip none, so the ordinary roll can never also pick it.
        /// What the pick switches off is switched off, and its
        /// irradiation put on; anything else stays as the row had it.
        /// </summary>
        private static ModifiersRow Make(ArcadeRow pick)
        {
            // The first row is only a base for the defaults set below when no row matches.
            ModifiersRow row = Sheets.Modifiers.All[0];
            bool found = false;
            foreach (ModifiersRow each in Sheets.Modifiers.All)
            {
                // There is no break, so when several rows share the id, the last one is used.
                if (each.id == pick.modifier)
                {
                    row = each;
                    found = true;
                }
            }
            if (!found)
            {
                row.horde = row.hunters = row.normalScavs = true;
                row.gameSpawns = "all";
                row.smasherHour = row.cerberusFrom = row.cerberusTo = row.bossHour = -1f;
                row.smasherDrones = row.scavTimes = row.bugKind = row.alsoKinds = "-";
                row.drifterGroups = row.bugMax = row.refillBelow = row.refillGroups = row.huntAfterKills = 0;
                row.alsoFrom = row.alsoTo = -1f;
                row.irradiated = false;
                row.scrapTimes = 1f;
            }
            row.id = "arcade_" + pick.id;
            row.name = pick.name;
            // Chance 0, no moon limit and no tip keep the ordinary roll from choosing this row.
            row.chance = 0;
            row.notMoons = row.tipTitle = row.tipBody = "-";
            if (!pick.hunters) row.hunters = false;
            if (!pick.horde) row.horde = false;
            if (!pick.normalScavs) row.normalScavs = false;
            if (pick.gameSpawns != "same") row.gameSpawns = pick.gameSpawns;
            if (pick.irradiated) row.irradiated = true;
            return row;
        }

        /// <summary>A pick by the sheet's weights, or 0 with none.</summary>
        private static int Roll()
        {
            int total = 0;
            foreach (ArcadeRow row in Sheets.Arcade.All) total += Mathf.Max(0, row.weight);
            // When every weight is 0 or below, the first row is the pick.
            if (total <= 0) return 0;
            // Random.Range with ints excludes the upper bound, so pick runs 0..total-1. With
            // weights 2, 0, 3 the total is 5. A pick of 2 passes row 0 (2-2=0), stays 0 through
            // the zero-weight row, and lands on row 2 (0-3<0). A row with weight 0 or below is
            // never picked.
            int pick = UnityEngine.Random.Range(0, total);
            for (int index = 0; index < Sheets.Arcade.All.Length; index++)
            {
                pick -= Mathf.Max(0, Sheets.Arcade.All[index].weight);
                if (pick < 0) return index;
            }
            return 0;
        }

        public static void FromHost(int asked, int now)
        {
            // The host rolls for itself, so the broadcast is ignored there.
            if (Net.IsHost) return;
            // -1 is accepted and clears the next pick. Anything outside the sheet is ignored.
            if (asked >= -1 && asked < Sheets.Arcade.All.Length) next = asked;
            StartOfRound round = StartOfRound.Instance;
            // A trip the host began before this client's ship landed
            // has no lever pull for it to have waited for; starting
            // here, once, is the same thing it would have done.
            if (now >= 0 && now < Sheets.Arcade.All.Length && current < 0 && Modes.Arcade
                && round != (UnityEngine.Object)null && !round.inShipPhase && !landed)
                Begin(now, false);
        }

        private static float nextTell;

        private static void Tell()
        {
            // While bound, Tick sends this again every 3 s, so a peer that joined late still
            // learns the pick.
            nextTell = Time.unscaledTime + 3f;
            Net.Send(Net.Kind.Arcade, next, current);
        }

        /// <summary>Letters and digits only, lower-cased, so what the
        /// host types compares with a sheet's id or name whatever its
        /// spacing and case.</summary>
        private static string Squash(string s)
        {
            StringBuilder letters = new StringBuilder();
            string lower = s.ToLowerInvariant();
            for (int index = 0; index < lower.Length; index++)
            {
                char c = lower[index];
                if (char.IsLetterOrDigit(c)) letters.Append(c);
            }
            return letters.ToString();
        }

        /// <summary>Every pick's sheet id, upper-cased, in sheet order,
        /// for the host's dev panel.</summary>
        public static string DevList
            => string.Join(", ", Sheets.Arcade.All.Select(r => r.id.ToUpperInvariant()).ToArray());

        /// <summary>The dev code's reply: the next landing's pick, by
        /// the name the host types, committed now and told to the
        /// others like the one that was rolled.</summary>
        public static string DevSet(string typed)
        {
            if (!Modes.Arcade) return "This save is not in Arcade mode.";
            if (!Net.IsHost) return "Only the host can pick the arcade modifier.";
            StartOfRound round = StartOfRound.Instance;
            if (round == (UnityEngine.Object)null || !round.inShipPhase || current >= 0)
                return "Pick it in orbit, before the lever is pulled.";
            // "Mantis Blades" and "mantis-blades" both squash to "mantisblades".
            string want = Squash(typed);
            // Text of only spaces or symbols squashes to nothing and gets the list back.
            if (want.Length == 0)
                return "Type DEV ARCADE and one of: " + DevList + ".";
            int found = -1;
            for (int index = 0; index < Sheets.Arcade.All.Length && found < 0; index++)
            {
                if (Squash(Sheets.Arcade.All[index].id) == want
                    || Squash(Sheets.Arcade.All[index].name) == want) found = index;
            }
            // Prefixes are tried only after nothing matched exactly, so an exact match is never
            // shadowed by an earlier row that merely starts with the text. The first such row in
            // sheet order wins.
            for (int index = 0; index < Sheets.Arcade.All.Length && found < 0; index++)
            {
                if (Squash(Sheets.Arcade.All[index].id).StartsWith(want)
                    || Squash(Sheets.Arcade.All[index].name).StartsWith(want)) found = index;
            }
            if (found < 0)
                return "No arcade modifier called " + typed.ToUpperInvariant()
                    + ". There are: " + DevList + ".";
            next = found;
            Tell();
            Plugin.Log.LogInfo("Arcade: next landing set from the dev panel ("
                + Sheets.Arcade.All[found].id + ").");
            return "The next landing's reel will stop on "
                + Sheets.Arcade.All[found].name.ToUpperInvariant() + ".";
        }

        /// <summary>One pick starts here: its modifier and weather go on
        /// for that landing's level, and its loadout follows once the
        /// reel has spun, or at once when there is no reel to show.
        /// The lever and the host's game start call this; a client
        /// also starts off the host's word when it missed the lever.</summary>
        public static void Begin(int pick, bool show)
        {
            // The current check makes this once per landing, whichever of the lever, the game's
            // start or the host's word comes first.
            if (!Modes.Arcade || current >= 0 || pick < 0
                || pick >= Sheets.Arcade.All.Length) return;
            current = pick;
            // The last landing's flags are cleared so this landing gets its own loadout, plan and
            // landing.
            landed = given = planned = false;
            due.Clear();
            Runs++;
            made = Make(Row);
            KeepWeather();
            Last = "picked " + Row.name;
            Plugin.Log.LogInfo("Arcade: " + Row.name + " for this landing.");
            if (Net.IsHost) Tell();
            // With no Rig there is no reel, and the loadout goes out at once.
            if (show && Rig.Instance != (UnityEngine.Object)null)
                ArcadeReel.Play(pick, Give);
            else Give();
        }

        /// <summary>
        /// An eclipsed pick pins the current level's weather to
        /// Eclipsed; any other pick clears it to none.
        /// </summary>
        public static void KeepWeather()
        {
            StartOfRound round = StartOfRound.Instance;
            if (!Live || round == (UnityEngine.Object)null
                || round.currentLevel == (UnityEngine.Object)null) return;
            round.currentLevel.currentWeather = Row.eclipsed
                ? LevelWeatherType.Eclipsed : LevelWeatherType.None;
        }

        /// <summary>
        /// Every frame. The host rolls the next pick in orbit and keeps
        /// telling it; every peer ends the run when the ship is back in
        /// orbit after landing, and the host puts the pick's spawns
        /// down while the ship is on the ground.
        /// </summary>
        public static void Tick()
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == (UnityEngine.Object)null || !Modes.Arcade)
            {
                // Only current and given are cleared here; next and the other flags stay as they
                // were.
                if (current >= 0) { current = -1; given = false; }
                return;
            }
            if (Net.IsHost)
            {
                // A roll happens only when no run is on and nothing is planned. End clears next on
                // the host, so each return to orbit rolls again.
                if (current < 0 && next < 0)
                {
                    next = Roll();
                    Plugin.Log.LogInfo("Arcade: next landing rolled ("
                        + Sheets.Arcade.All[next].id + ").");
                    Tell();
                }
                else if (Net.Bound && Time.unscaledTime >= nextTell) Tell();
            }
            if (current < 0) return;
            // A landing ends when the ship, having landed, is back in
            // its ship phase.
            if (round.shipHasLanded && !round.inShipPhase) landed = true;
            if (landed && round.inShipPhase)
            {
                End();
                return;
            }
            // Spawns go down only on the ground, and stop once the ship starts leaving.
            if (Net.IsHost && round.shipHasLanded && !round.shipIsLeaving)
                HostSpawns();
        }

        /// <summary>
        /// One run is over: everything given is taken back, the host's
        /// next landing will be rolled again, and the mode's weather
        /// is put back.
        /// </summary>
        private static void End()
        {
            // The name is read before current is cleared, since Row indexes by current.
            string pickName = Row.name;
            current = -1;
            landed = given = planned = false;
            due.Clear();
            StripAll("back in orbit after " + pickName);
            if (Net.IsHost) next = -1;
            MoonMods.ModeWeather();
        }

        /// <summary>
        /// What a pick's "gives" names, once each. "all_cyberware" is
        /// every implant's ware plus the mantis blades, which are not
        /// an implant row.
        /// </summary>
        private static IEnumerable<string> Gives(ArcadeRow pick)
        {
            List<string> all = new List<string>();
            // "-" means nothing is given.
            if (pick.gives == "-") return all;
            foreach (string name in pick.gives.Split('|'))
            {
                string token = name.Trim();
                if (token == "all_cyberware")
                {
                    foreach (ImplantsRow row in Sheets.Implants.All)
                    {
                        if (!all.Contains(row.ware)) all.Add(row.ware);
                    }
                    // Added once, even when an implant's ware is already the blades.
                    if (!all.Contains(Sheets.Weapons.MantisBlades.id))
                        all.Add(Sheets.Weapons.MantisBlades.id);
                }
                else if (token.Length > 0 && !all.Contains(token)) all.Add(token);
            }
            return all;
        }

        /// <summary>
        /// The run's loadout: everything held before is revoked, each
        /// thing the pick names is granted, every ammo pool is set to
        /// the pick's own spares or else the given guns' starting
        /// ammo, and each given gun's magazine is filled.
        ///
        /// All of it is taken back the moment the ship is back in orbit.
        /// </summary>
        private static void Give()
        {
            // Both the reel's callback and a direct call reach this; given stops the loadout going
            // out twice.
            if (!Live || given) return;
            given = true;
            ArcadeRow pick = Row;
            // One loadout a landing: whatever was held goes first.
            Cyberware.RevokeAll();
            // The guns among the given names, whose pools and magazines are set below.
            List<GunsRow> bonus = new List<GunsRow>();
            // The pick's own spare rounds, by ammo id.
            Dictionary<string, int> spares = new Dictionary<string, int>();
            if (pick.ammo != "-")
            {
                foreach (string spare in pick.ammo.Split('|'))
                {
                    string[] bits = spare.Split(':');
                    int count;
                    // An entry must be id:count with an integer count. Other entries are ignored,
                    // and a later entry for the same id wins.
                    if (bits.Length == 2 && int.TryParse(bits[1], out count))
                        spares[bits[0].Trim()] = count;
                }
            }
            foreach (string name in Gives(pick))
            {
                Cyberware.Grant(name);
                foreach (GunsRow gun in Sheets.Guns.All)
                {
                    if (gun.id == name) bonus.Add(gun);
                }
            }
            foreach (AmmoRow ammo in Sheets.Ammo.All)
            {
                int pool = 0;
                // A pick's spare count replaces the pool outright. Otherwise two given guns on the
                // same ammo, with starting ammo 30 and 60, give a pool of 90. Ammo that is neither
                // named nor used by a given gun is set to 0.
                if (spares.ContainsKey(ammo.id)) pool = spares[ammo.id];
                else foreach (GunsRow gun in bonus)
                {
                    if (gun.ammo == ammo.id) pool += gun.startAmmo;
                }
                Cyberware.SetInt("pool_" + ammo.id, pool);
            }
            foreach (GunsRow gun in bonus)
                Cyberware.SetInt("mag_" + gun.id, gun.magSize);
            // Runs only after every pool and magazine has been written.
            Cyberware.ReloadAmmo();
            Last = pick.name + ": given "
                + string.Join(", ", Gives(pick).ToArray())
                + (pick.load > 0 ? "; load limit " + pick.load : "");
            Plugin.Log.LogInfo("Arcade: " + Last);
            // The map screen repaints for the new loadout.
            try { if (StartOfRound.Instance != (UnityEngine.Object)null)
                StartOfRound.Instance.SetMapScreenInfoToCurrentLevel(); } catch (Exception) { }
        }

        /// <summary>
        /// Every pick's extras off: the player's weapons are put away,
        /// the sandevistan, the scans and the eye light stopped, and
        /// everything Give handed out through Cyberware revoked.
        /// </summary>
        public static void StripAll(string why)
        {
            Rig rig = Rig.Instance;
            try
            {
                if (rig != (UnityEngine.Object)null && rig.Player != (UnityEngine.Object)null)
                {
                    rig.PutWeaponsAway();
                    if (rig.Sandevistan != null)
                        rig.Sandevistan.Stop(false);
                    if (rig.Scan != null) rig.Scan.Stop();
                    if (rig.ScrapScan != null) rig.ScrapScan.Stop();
                    if (rig.EyeLight != null && rig.EyeLight.On)
                        rig.EyeLight.Toggle();
                }
            }
            catch (Exception error)
            {
                Plugin.Log.LogWarning("Arcade: putting things away: " + error.Message);
            }
            // Revoked even when putting things away threw.
            Cyberware.RevokeAll();
            Plugin.Log.LogInfo("Arcade: everything taken back (" + why + ").");
        }

        private static float MinutesNow()
        {
            TimeOfDay clock = TimeOfDay.Instance;
            // Minutes since midnight, with the day starting at 6:00 (360). With 18 hours in the
            // day and normalizedTimeOfDay 0.5, 0.5 × 60 × 18 + 360 = 900, which is 15:00.
            return clock.normalizedTimeOfDay * 60f * clock.numberOfHours + 360f;
        }

        private static bool Outside(string where)
        {
            RoundManager round = RoundManager.Instance;
            bool can = !Moons.NoOutside && round.outsideAINodes != null
                && round.outsideAINodes.Length > 0;
            bool into = round.insideAINodes != null && round.insideAINodes.Length > 0;
            // True means outside. "out" goes outside whenever outside nodes are usable, and also
            // when there are no inside nodes at all.
            if (where == "out") return can || !into;
            // "in" goes inside whenever there are inside nodes. It goes outside only when there
            // are none and outside is usable.
            if (where == "in") return !into && can;
            // Any other value goes outside only when that is usable, and then half the time unless
            // there are no inside nodes.
            return can && (!into || UnityEngine.Random.value < 0.5f);
        }

        private static Vector3 Point(RoundManager round, bool outside)
        {
            GameObject[] pool = outside ? round.outsideAINodes : round.insideAINodes;
            Vector3 ship = StartOfRound.Instance.middleOfShipNode != (UnityEngine.Object)null
                ? StartOfRound.Instance.middleOfShipNode.position : Vector3.zero;
            Vector3 want = ship;
            // Up to 12 random nodes. An outside pick keeps looking for one over 35 m from the
            // ship, but the last one drawn stands even if closer. With no nodes, the point is the
            // ship's middle, or the origin without one.
            for (int tries = 0; tries < 12 && pool != null && pool.Length > 0; tries++)
            {
                GameObject node = pool[UnityEngine.Random.Range(0, pool.Length)];
                if (node == (UnityEngine.Object)null) continue;
                want = node.transform.position;
                if (!outside || Vector3.Distance(want, ship) > 35f) break;
            }
            NavMeshHit hit;
            // Snapped to the nav mesh within 6 m. When no mesh is found, the unsnapped point
            // stands.
            if (NavMesh.SamplePosition(want, out hit, 6f, NavMesh.AllAreas)) want = hit.position;
            return want;
        }

        /// <summary>The game's own enemy type with this class name,
        /// or null: how a pick's "spawns" names one.</summary>
        private static EnemyType TypeOf(string kind)
        {
            foreach (EnemyType type in ChromeCompany.Live.EnemyTypes)
            {
                if (type == (UnityEngine.Object)null
                    || type.enemyPrefab == (UnityEngine.Object)null
                    || type.enemyPrefab.GetComponent<EnemyAI>() == (UnityEngine.Object)null
                    || type.enemyPrefab.GetComponent<EnemyAI>().GetType().Name != kind) continue;
                return type;
            }
            return null;
        }

        /// <summary>
        /// One thing the pick walks in with: the game's own spawn
        /// path for enemies, and the mod's own host calls for
        /// everything else. False when nothing was put down.
        /// </summary>
        private static bool SpawnOne(RoundManager round, string kind, string where)
        {
            bool outside = Outside(where);
            Vector3 point = Point(round, outside);
            float facing = UnityEngine.Random.Range(0f, 360f);
            bool placed;
            switch (kind)
            {
                case "AdamSmasher":
                    placed = Rig.Instance != (UnityEngine.Object)null && Rig.Instance.Bosses != null
                        && Rig.Instance.Bosses.DevSpawn();
                    break;
                case "CyberPsycho":
                    placed = CyberPsycho.HostSpawn(point);
                    break;
                case "MiniOldBird":
                    // Mini Old Birds always go inside, whatever the entry says.
                    outside = false;
                    placed = MiniBirds.HostSpawn(round, TypeOf("RadMechAI"), Point(round, false), facing);
                    break;
                case "Drone":
                    placed = Drones.HostSpawn(Sheets.Drones.All[0].id, Point(round, true)) >= 0;
                    break;
                case "Horde":
                {
                    Vector3 shipMiddle = StartOfRound.Instance.middleOfShipNode != (UnityEngine.Object)null
                        ? StartOfRound.Instance.middleOfShipNode.position : point;
                    // The horde goes where the player Boss.Nearest returns for the ship's middle
                    // is standing, and is refused when there is none.
                    PlayerControllerB bait = Boss.Nearest(shipMiddle, false);
                    placed = bait != (UnityEngine.Object)null && Horde.Spawn(bait.transform.position, true, true) > 0;
                    break;
                }
                case "SeekerMine":
                    placed = Seeker.HostSpawn(round, point, facing, outside) != ulong.MaxValue;
                    break;
                case "Cerberus":
                    // Counts as placed only when the director is available and its warning goes
                    // out.
                    placed = CerberusDirector.Available && CerberusDirector.HostWarn();
                    break;
                case "Netrunner":
                    placed = Netrunner.HostSpawn(Point(round, false), facing) != ulong.MaxValue;
                    break;
                default:
                {
                    // "Irradiated" + the game's class name: spawned as
                    // the game's own, then marked irradiated.
                    bool irradiated = kind.StartsWith("Irradiated");
                    EnemyType type = TypeOf(irradiated ? kind.Substring("Irradiated".Length) : kind);
                    if (type == (UnityEngine.Object)null)
                    {
                        Plugin.Log.LogWarning("Arcade: the game has no " + kind);
                        return false;
                    }
                    // A kind that nests uses up one of the sleeping nests
                    // put down at landing; without one, the game's need
                    // for a nest is waived for this spawn and put back
                    // a moment later.
                    bool nested = type.nestSpawnPrefab != (UnityEngine.Object)null && asleep > 0;
                    // Only a kind with a nest prefab uses up a sleeper. Once asleep reaches 0, the
                    // rest of that kind spawn through the waiver below.
                    if (nested) asleep--;
                    bool waiving = type.requireNestObjectsToSpawn;
                    if (!nested && waiving) type.requireNestObjectsToSpawn = false;
                    NetworkObjectReference spawned = round.SpawnEnemyGameObject(point, facing, -1, type);
                    // The waiver is put back 1.5 s of real time later by Rig's coroutine, or at
                    // once when there is no Rig. When nothing was waived, the else branch writes
                    // back the value already there.
                    if (!nested && waiving && Rig.Instance != (UnityEngine.Object)null)
                        Rig.Instance.StartCoroutine(Later(1.5f, () => type.requireNestObjectsToSpawn = waiving));
                    else type.requireNestObjectsToSpawn = waiving;
                    if (irradiated) Irradiated.HostMark(spawned);
                    NetworkObject got;
                    placed = spawned.TryGet(out got) && got != (UnityEngine.Object)null;
                    // An enemy put on the other side from its type's own
                    // is told so here and on every peer.
                    if (placed && type.isOutsideEnemy != outside)
                    {
                        // The id goes out cast to int. The host sets the side on its own copy
                        // through Side as well.
                        Net.Send(Net.Kind.Side, (int)got.NetworkObjectId, outside ? 1 : 0, 0f);
                        Side(got.NetworkObjectId, outside);
                    }
                    break;
                }
            }
            // Printed as hours and two-digit minutes, so 900 minutes shows as "15:00".
            Last = kind + (outside ? " outside" : " inside") + (placed ? "" : " (refused)")
                + " at " + (int)(MinutesNow() / 60f) + ":" + ((int)(MinutesNow() % 60f)).ToString("00");
            Plugin.Log.LogInfo("Arcade: " + Last);
            return placed;
        }

        private static IEnumerator Later(float seconds, Action then)
        {
            yield return new WaitForSecondsRealtime(seconds);
            then();
        }

        /// <summary>
        /// The host puts sleeping Old Bird nests down outside, away from
        /// the ship where it can and spread apart as far as it can, then
        /// syncs the game's nest order. How many went down is what the
        /// nesting spawns of this landing can use up.
        /// </summary>
        private static void PlaceSleepers(RoundManager round, int count)
        {
            try
            {
                EnemyType type = TypeOf("RadMechAI");
                GameObject[] nodes = round.outsideAINodes;
                if (type == (UnityEngine.Object)null
                    || type.nestSpawnPrefab == (UnityEngine.Object)null
                    || nodes == null || nodes.Length == 0 || Moons.NoOutside)
                {
                    Plugin.Log.LogWarning("Arcade: no sleeping Old Bird to put down.");
                    return;
                }
                Vector3 ship = StartOfRound.Instance.middleOfShipNode != (UnityEngine.Object)null
                    ? StartOfRound.Instance.middleOfShipNode.position : Vector3.zero;
                // Nodes over 30 m from the ship, in random order. When none is that far, every
                // node is used instead, in array order.
                List<Vector3> roomy = nodes.Where(n => n != (UnityEngine.Object)null
                    && Vector3.Distance(n.transform.position, ship) > 30f).OrderBy(n => UnityEngine.Random.value)
                    .Select(n => n.transform.position).ToList();
                if (roomy.Count == 0)
                    roomy = nodes.Where(n => n != (UnityEngine.Object)null)
                        .Select(n => n.transform.position).ToList();
                List<Vector3> placed = new List<Vector3>();
                // Spacing relaxes from 20 m to 15, 10, 5 and then 0 until enough nests are down.
                // At 0 the 0.01 floor still stops a second nest on a spot already used. Each pass
                // walks the same shuffled list again.
                for (float apart = 20f; placed.Count < count && apart >= 0f; apart -= 5f)
                {
                    foreach (Vector3 at in roomy)
                    {
                        if (placed.Count >= count) break;
                        if (placed.Any(p => Vector3.Distance(p, at) < Mathf.Max(apart, 0.01f))) continue;
                        GameObject nestObject = UnityEngine.Object.Instantiate(type.nestSpawnPrefab, at,
                            Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
                        NetworkObject network = nestObject.GetComponentInChildren<NetworkObject>();
                        EnemyAINestSpawnObject nest = nestObject.GetComponent<EnemyAINestSpawnObject>();
                        // A copy lacking either part is destroyed and its spot skipped.
                        if (network == (UnityEngine.Object)null || nest == (UnityEngine.Object)null)
                        {
                            UnityEngine.Object.Destroy(nestObject);
                            continue;
                        }
                        network.Spawn(true);
                        round.enemyNestSpawnObjects.Add(nest);
                        placed.Add(at);
                    }
                }
                // Sent after all the nests are added, so every peer gets one order for the whole
                // list.
                round.SyncNestSpawnObjectsOrderServerRpc(round.enemyNestSpawnObjects
                    .Where(n => n != (UnityEngine.Object)null && n.GetComponentInChildren<NetworkObject>() != (UnityEngine.Object)null)
                    .Select(n => (NetworkObjectReference)n.GetComponentInChildren<NetworkObject>()).ToArray());
                // Set, not added, so this landing's count replaces any earlier one.
                asleep = placed.Count;
                Sleepers += placed.Count;
                Plugin.Log.LogInfo("Arcade: " + placed.Count + " sleeping Old Bird(s) put down outside.");
            }
            catch (Exception error)
            {
                Plugin.Log.LogWarning("Arcade sleepers: " + error);
            }
        }

        /// <summary>Tells an enemy which side it is on, once it exists
        /// here: tried every 0.1s for up to fifty tries, then set two
        /// frames after it is found.</summary>
        public static void Side(ulong id, bool outside)
        {
            if (Rig.Instance != (UnityEngine.Object)null)
                Rig.Instance.StartCoroutine(SideLater(id, outside));
        }

        private static IEnumerator SideLater(ulong id, bool outside)
        {
            // Up to 50 tries 0.1 s apart, about five seconds. If the enemy never shows up on this
            // peer, nothing is set and nothing is logged.
            for (int tries = 0; tries < 50; tries++)
            {
                NetworkManager manager = NetworkManager.Singleton;
                NetworkObject found = null;
                if (manager != (UnityEngine.Object)null && manager.SpawnManager != null)
                    manager.SpawnManager.SpawnedObjects.TryGetValue(id, out found);
                EnemyAI enemy = found != (UnityEngine.Object)null ? found.GetComponent<EnemyAI>() : null;
                if (enemy != (UnityEngine.Object)null)
                {
                    yield return null;
                    yield return null;
                    try { enemy.SetEnemyOutside(outside); }
                    catch (Exception error) { Plugin.Log.LogWarning("Arcade side: " + error.Message); }
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        /// <summary>
        /// On a landing's first call the pick's spawns are planned,
        /// each at a minute of the day, and its sleepers put down;
        /// after that one due spawn goes down at a time, no closer
        /// than 0.4s apart.
        /// </summary>
        private static void HostSpawns()
        {
            RoundManager round = RoundManager.Instance;
            if (round == (UnityEngine.Object)null || TimeOfDay.Instance == (UnityEngine.Object)null) return;
            float now = MinutesNow();
            if (!planned)
            {
                planned = true;
                ArcadeRow row = Row;
                if (row.spawns != "-")
                {
                    foreach (string each in row.spawns.Split('|'))
                    {
                        // An entry reads kind:from-to:early:late:where. Anything with other than
                        // five parts is logged and skipped.
                        string[] bits = each.Split(':');
                        if (bits.Length != 5)
                        {
                            Plugin.Log.LogWarning("Arcade: spawns entry not understood: " + each);
                            continue;
                        }
                        string[] span = bits[1].Split('-');
                        int from, to;
                        // An unparsable lower count or early hour drops the entry without a log. A
                        // missing or bad upper count or late hour falls back to the lower one.
                        if (!int.TryParse(span[0], out from)) continue;
                        if (span.Length < 2 || !int.TryParse(span[1], out to)) to = from;
                        float early, late;
                        if (!float.TryParse(bits[2], NumberStyles.Float, CultureInfo.InvariantCulture, out early)) continue;
                        if (!float.TryParse(bits[3], NumberStyles.Float, CultureInfo.InvariantCulture, out late)) late = early;
                        // Inclusive at both ends and in either order, so "4-2" gives 2, 3 or 4.
                        int count = UnityEngine.Random.Range(Mathf.Min(from, to), Mathf.Max(from, to) + 1);
                        for (int made = 0; made < count; made++)
                        {
                            float minute = late > early
                                ? UnityEngine.Random.Range(early * 60f, late * 60f) : early * 60f;
                            due.Add(new Due { minute = minute, kind = bits[0].Trim(), where = bits[4].Trim() });
                        }
                    }
                }
                // Kept earliest first so only due[0] needs checking below.
                due.Sort((a, b) => a.minute.CompareTo(b.minute));
                // Cleared before placing, so a skipped or failed PlaceSleepers leaves no nests to
                // use up.
                asleep = 0;
                if (Row.sleepers > 0)
                    PlaceSleepers(round, Row.sleepers);
                Plan = Row.name + ": " + (due.Count == 0 ? "nothing extra"
                    : string.Join(", ", due.GroupBy(d => d.kind + " " + d.where).Select(g => g.Count() + " " + g.Key).ToArray()));
                Plugin.Log.LogInfo("Arcade on landing: " + Plan);
            }
            // One spawn per call and at most one every 0.4 s of scaled game time, so several due
            // at the same minute go out in a short stagger.
            if (due.Count == 0 || Time.time < nextSpawn || now < due[0].minute) return;
            Due pick = due[0];
            // Removed before spawning, so a refused or throwing spawn is not tried again.
            due.RemoveAt(0);
            nextSpawn = Time.time + 0.4f;
            try { if (SpawnOne(round, pick.kind, pick.where)) Spawned++; }
            catch (Exception error) { Plugin.Log.LogWarning("Arcade spawn " + pick.kind + ": " + error.Message); }
        }

        /// <summary>A Jester chasing outside keeps chasing while anyone
        /// alive is still outside the building.</summary>
        [HarmonyPatch(typeof(JesterAI), "Update")]
        private static class OutsideJesterPatch
        {
            private static void Prefix(JesterAI __instance, ref float ___noPlayersToChaseTimer)
            {
                try
                {
                    // This runs for every Jester, in any mode and with or without a run.
                    if (!__instance.isOutside || __instance.isEnemyDead
                        || __instance.currentBehaviourStateIndex != 2
                        || StartOfRound.Instance == (UnityEngine.Object)null) return;
                    foreach (PlayerControllerB player in StartOfRound.Instance.allPlayerScripts)
                    {
                        if (player != (UnityEngine.Object)null && player.isPlayerControlled
                            && !player.isPlayerDead && !player.isInsideFactory)
                        {
                            // JesterKept counts the times the timer had to be pushed back up, not
                            // the frames it was held.
                            if (___noPlayersToChaseTimer < 5f) JesterKept++;
                            ___noPlayersToChaseTimer = 5f;
                            return;
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>The pick's extra turrets, copied from the first
        /// turret hazard any level has, put on the facility's nav mesh
        /// apart from each other and away from the exits.</summary>
        [HarmonyPatch(typeof(RoundManager), "SpawnMapObjects")]
        private static class TurretPatch
        {
            private static void Postfix(RoundManager __instance)
            {
                try
                {
                    if (!Net.IsHost || !Live || Row.turrets <= 0) return;
                    GameObject prefab = null;
                    // The first level in the ship's list with a turret hazard supplies the prefab,
                    // whatever moon this landing is on.
                    foreach (SelectableLevel level in StartOfRound.Instance.levels)
                    {
                        if (level == (UnityEngine.Object)null || level.indoorMapHazards == null) continue;
                        foreach (IndoorMapHazard hazard in level.indoorMapHazards)
                        {
                            if (hazard != null && hazard.hazardType != (UnityEngine.Object)null
                                && hazard.hazardType.prefabToSpawn != (UnityEngine.Object)null
                                && hazard.hazardType.prefabToSpawn.GetComponentInChildren<Turret>(true) != (UnityEngine.Object)null)
                            {
                                prefab = hazard.hazardType.prefabToSpawn;
                                break;
                            }
                        }
                        if (prefab != (UnityEngine.Object)null) break;
                    }
                    if (prefab == (UnityEngine.Object)null)
                    {
                        Plugin.Log.LogWarning("Arcade: no turret to copy.");
                        return;
                    }
                    GameObject[] nodes = GameObject.FindGameObjectsWithTag("AINode");
                    if (nodes == null || nodes.Length == 0) return;
                    GameObject container = GameObject.FindGameObjectWithTag("MapPropsContainer");
                    List<Vector3> exits = UnityEngine.Object.FindObjectsOfType<EntranceTeleport>()
                        .Where(e => e != (UnityEngine.Object)null && !e.isEntranceToBuilding
                            && e.entrancePoint != (UnityEngine.Object)null)
                        .Select(e => e.entrancePoint.position).ToList();
                    List<Vector3> placed = new List<Vector3>();
                    // At most twelve tries per turret, so a cramped facility can end with fewer
                    // than the pick asks for.
                    for (int tries = 0; placed.Count < Row.turrets && tries < Row.turrets * 12; tries++)
                    {
                        // Each try is an AI node moved up to 3 m sideways, then snapped to the nav
                        // mesh within 3 m.
                        Vector3 at = nodes[UnityEngine.Random.Range(0, nodes.Length)].transform.position
                            + new Vector3(UnityEngine.Random.Range(-3f, 3f), 0f, UnityEngine.Random.Range(-3f, 3f));
                        NavMeshHit hit;
                        if (!NavMesh.SamplePosition(at, out hit, 3f, NavMesh.AllAreas)) continue;
                        at = hit.position;
                        // Turrets stay at least 4 m apart and at least 9 m from the building side
                        // of each entrance.
                        if (placed.Any(p => Vector3.Distance(p, at) < 4f)
                            || exits.Any(p => Vector3.Distance(p, at) < 9f)) continue;
                        GameObject turret = UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity,
                            container != (UnityEngine.Object)null ? container.transform : null);
                        turret.transform.eulerAngles = new Vector3(0f,
                            __instance.YRotationThatFacesTheFarthestFromPosition(at + Vector3.up * 0.2f, 25f, 6), 0f);
                        turret.GetComponent<NetworkObject>().Spawn(true);
                        placed.Add(at);
                    }
                    Turrets += placed.Count;
                    Plugin.Log.LogInfo("Arcade: " + placed.Count + " extra turret(s) put in the facility.");
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Arcade turrets: " + error);
                }
            }
        }

        /// <summary>The lever begins the next pick, reel and all.</summary>
        [HarmonyPatch(typeof(StartMatchLever), "SetStartingShipEffects")]
        private static class LeverPatch
        {
            private static void Postfix()
            {
                try
                {
                    // The lever's effects run on every peer. The current check stops a second
                    // Begin when the host's start or the host's word has already begun one.
                    if (Modes.Arcade && current < 0 && next >= 0) Begin(next, true);
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Arcade lever: " + error);
                }
            }
        }

        /// <summary>The host's game start begins the next pick if the
        /// lever has not.</summary>
        [HarmonyPatch(typeof(StartOfRound), "StartGame")]
        private static class StartPatch
        {
            private static void Prefix(StartOfRound __instance)
            {
                try
                {
                    // A prefix, so the pick begins before the game's own start runs. It only fires
                    // in orbit, and is skipped once the lever has begun one.
                    if (Net.IsHost && Modes.Arcade && current < 0 && next >= 0 && __instance.inShipPhase)
                        Begin(next, true);
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Arcade start: " + error);
                }
            }
        }

        /// <summary>One planned spawn: when, what and where.</summary>
        private struct Due
        {
            public float minute;
            public string kind;
            public string where;
        }
    }
}
