using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // A horde: a pile of enemies set loose, so the crew has to fight or run.
    //
    // The host decides it, spawns the whole lot with the game's own spawn call, and tells every
    // copy of the mod to light its own lights, start its music and play the call.
    internal static class Horde
    {
        static Sheets.HordesRow Row { get { return Sheets.Hordes.TestHorde; } }

        // What the realized roll is, as something the debug page can say: the time it is set for, or
        // that this landing has none at all and why - missed, or landed too late.
        public static string Schedule
        {
            get
            {
                if (!rolled) return "not rolled";
                if (releaseAt >= 0) return "set for " + Clock(releaseAt) + (released ? ", released" : ", waiting");
                return missed ? "none this landing (the roll said no)" : "none this landing (landed too late)";
            }
        }

        // Minute of day the horde is set for, or -1.
        public static float ReleaseAt { get { return releaseAt; } }

        // Minutes since midnight on the game's clock: the day starts at 6:00, which is 360.
        static string Clock(float minutes)
        {
            int m = (int)minutes;
            return (m / 60) + ":" + (m % 60).ToString("00");
        }

        static float MinutesNow()
        {
            TimeOfDay t = TimeOfDay.Instance;
            // Day fraction times the day's length in minutes, plus 360 for the 6:00 start; halfway
            // through a 16-hour day gives 480 + 360 = 840, which is 14:00.
            return t.normalizedTimeOfDay * 60f * t.numberOfHours + 360f;
        }

        public static void Tick(PlayerControllerB player, float minutes = -1)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || TimeOfDay.Instance == null || player == null)
                return;
            // Preload runs on every copy, not just the host, so any copy can play the spawn call.
            Preload();

            // Nothing of a horde in orbit - the roll happens after the next landing.
            if (round.inShipPhase)
            {
                // Resetting in orbit is what lets the next landing roll again.
                rolled = false;
                released = false;
                releaseAt = -1f;
                pendingAt = -1f;
                return;
            }

            // Only the host rolls and spawns; the others learn about it through Net.
            if (!round.IsServer || !round.shipHasLanded || round.shipIsLeaving)
                return;
            if (minutes < 0)
                minutes = MinutesNow();

            // The roll happens once per landing, and a horde is one shot: it comes, and the rest of
            // the day is back to normal. It is set for some minute between the row's hours, never
            // before now.
            if (!rolled)
            {
                rolled = true;
                // From 8 to 20 with a landing at minute 600 gives a window of 600 to 1200; landing
                // after the end leaves no horde.
                float from = Mathf.Max(Row.autoFromHour * 60f, minutes);
                float to = Row.autoToHour * 60f;
                releaseAt = from < to ? Random.Range(from, to) : -1f;

                missed = false;
                // Random.Range(0, 100) gives 0 to 99, so a chance of 30 lets the roll through 30
                // times in 100.
                if (releaseAt >= 0 && Random.Range(0, 100) >= SpawnRates.Chance(Row.autoChance, SpawnRates.Horde))
                {
                    releaseAt = -1f;
                    missed = true;
                }
                // A moon's type can say no to hordes outright, for the day.
                if (MoonMods.Blocks(m => m.horde)) releaseAt = -1f;
                Plugin.Log.LogInfo("Horde: " + Schedule + ".");
            }
            // A horde set off by the reactor being taken comes when its delay runs out.
            if (pendingAt >= 0 && Time.time >= pendingAt)
            {
                pendingAt = -1;
                Plugin.Log.LogInfo("Horde: the reactor was taken; it comes now.");
                // The reactor horde uses the place the reactor was taken, not the ticking player,
                // and is not natural, so it never turns the lights red.
                Spawn(pendingFrom, true);
            }

            // The natural one: set by the host, so one crew only ever gets the day's one.
            if (released || releaseAt < 0 || minutes < releaseAt)
                return;
            // Waits while Boss.Nearest returns null, and tries again on later ticks.
            if (Boss.Nearest(player.transform.position, false) == null)
                return;
            // Set before Spawn, so a refused spawn does not retry; the natural horde also needs
            // the reactor horde not to have fired yet.
            released = true;

            Spawn(player.transform.position, true, true);
        }

        // Seconds until a horde held back by the reactor comes, or -1. The debug page says when.
        public static float PendingIn
        {
            get { return pendingAt < 0 ? -1f : pendingAt - Time.time; }
        }

        public static int Spawn(Vector3 playerPosition, bool announce)
        {
            return Spawn(playerPosition, announce, false);
        }

        // Spawns the horde, and gathers together what the test found out about it. Returns how many
        // were spawned; what was asked for and not there goes into the report.
        //
        // "natural" is the day's own go - the host's roll - and it is what can turn the lights red.
        public static int Spawn(Vector3 playerPosition, bool announce, bool natural)
        {
            RoundManager rounds = RoundManager.Instance;
            StartOfRound round = StartOfRound.Instance;
            GameObject[] pointsInside = rounds != null ? rounds.insideAINodes : null;

            // Needs landed, host, at least one inside node and a level that spawns enemies;
            // otherwise nothing is spawned.
            if (round == null || rounds == null || !round.IsServer || !round.shipHasLanded
                || round.inShipPhase || pointsInside == null || pointsInside.Count(p => p != null) == 0
                || rounds.currentLevel == null || !rounds.currentLevel.spawnEnemiesAndScrap)
            {
                LastReport = "refused: not landed on a moon with a facility, or not the host";
                if (announce && HUDManager.Instance != null)
                    HUDManager.Instance.DisplayTip(Row.label, Row.tipRefused, true);
                return 0;
            }

            List<string> missing = new List<string>();
            Dictionary<string, int> perType = new Dictionary<string, int>();
            List<string> notes = new List<string>();
            List<Vector3> crew = new List<Vector3>();
            foreach (PlayerControllerB player in round.allPlayerScripts)
                if (player != null && player.isPlayerControlled && !player.isPlayerDead)
                    crew.Add(player.transform.position);
            // With no living crew, the caller's position is the one spawns keep away from.
            if (crew.Count == 0)
                crew.Add(playerPosition);

            // Inside, and - except on the moons with no outside - outside too.
            int made = Place(Row.inside, pointsInside, crew, missing, perType, notes, "inside")
                     + (Moons.NoOutside ? 0 : Place(
                                Row.outside, rounds.outsideAINodes, crew, missing, perType, notes, "outside"));

            // One line, in the game's own log - what the next debugger will be asking for.
            LastReport = made + " spawned (" + string.Join(", ", perType.Select(p => p.Value + " " + p.Key))
                + ")" + (missing.Count > 0 ? ", not found: " + string.Join(", ", missing) : "")
                + "; " + string.Join("; ", notes);
            Plugin.Log.LogInfo("Horde: " + LastReport);

            // The music comes up first, so the track number can be told to everyone - every
            // copy turns on its own music, and two people's first would not be the same track.
            int track = made > 0 && Row.music ? HordeMusic.Play(GameNetworkManager.Instance.localPlayerController)
                                              : -1;
            // Red lights only for the day's own horde, and only while the reactor is still docked.
            bool red = made > 0 && natural && Row.redLights && ReactorInPlace();

            if (announce && made > 0)
                Arrived(made);
            if (red)
                Redden();
            // Nothing is sent when nothing spawned, so the others stay quiet too.
            if (made > 0)
                Net.Send(Net.Kind.Horde, made, track, red ? 1f : 0f);
            return made;
        }

        // On a copy that did not do the spawning: light the place up, and start the music.
        public static void Announce(int spawned, int track, bool red)
        {
            // The host already did all of this in Spawn.
            if (Net.IsHost)
                return;
            if (red)
                Redden();
            if (Row.music && track >= 0)
                HordeMusic.Play(GameNetworkManager.Instance.localPlayerController, track);
            Arrived(spawned);
        }

        public static void Preload()
        {
            // Loads once per session; "-" means the row has no spawn sound.
            if (loading || Rig.Instance == null || Row.spawnSound == "-")
                return;
            loading = true;
            Rig.Instance.StartCoroutine(Content.LoadVoice(Row.spawnSound, spawnClips));
        }

        // Either a tip on screen, or the spawn call played to a living player inside the facility.
        static void Arrived(int spawned)
        {
            if (Row.notify)
            {
                if (HUDManager.Instance != null)
                    HUDManager.Instance.DisplayTip(Row.tipTitle,
                        string.Format(Row.tipBody, spawned), true);
                return;
            }

            PlayerControllerB local = GameNetworkManager.Instance != null
                ? GameNetworkManager.Instance.localPlayerController : null;
            // The call is heard only by a living local player inside the facility, and only once
            // the clips have loaded.
            if (local == null || local.isPlayerDead || !local.isInsideFactory
                || spawnClips.Count == 0 || HUDManager.Instance == null
                || HUDManager.Instance.UIAudio == null)
                return;

            AudioClip clip = spawnClips[Random.Range(0, spawnClips.Count)];
            // Through the loudspeaker when the row asks for it, otherwise the HUD's own audio.
            if (Row.pa) PaSpeaker().PlayOneShot(clip, Row.spawnVolume);
            else HUDManager.Instance.UIAudio.PlayOneShot(clip, Row.spawnVolume);
            SoundsPlayed++;
        }

        // A flat source on the HUD's mixer group, filtered and echoed so it sounds like a distant,
        // struggling loudspeaker.
        static AudioSource PaSpeaker()
        {
            // Built once and kept across scenes.
            if (pa != null)
                return pa;
            GameObject holder = new GameObject("ChromeCompany_HordePA");
            Object.DontDestroyOnLoad(holder);
            pa = holder.AddComponent<AudioSource>();
            pa.spatialBlend = 0f;
            pa.playOnAwake = false;
            if (HUDManager.Instance != null && HUDManager.Instance.UIAudio != null)
                pa.outputAudioMixerGroup = HUDManager.Instance.UIAudio.outputAudioMixerGroup;
            holder.AddComponent<AudioHighPassFilter>().cutoffFrequency = Row.paLow;
            holder.AddComponent<AudioLowPassFilter>().cutoffFrequency = Row.paHigh;
            holder.AddComponent<AudioDistortionFilter>().distortionLevel = Row.paDistort;
            AudioEchoFilter echo = holder.AddComponent<AudioEchoFilter>();
            echo.delay = Row.paEcho;
            echo.decayRatio = 0.35f;
            echo.wetMix = 0.45f;
            echo.dryMix = 1f;
            return pa;
        }
        static AudioSource pa;

        // Taking the reactor sets the host's clock for a horde after a delay. Later grabs find the
        // horde already released - it comes once.
        public static void ReactorTaken(UnityEngine.Vector3 at)
        {
            StartOfRound round = StartOfRound.Instance;
            if (!Row.reactorHorde || released || round == null || !round.IsServer
                || !round.shipHasLanded || round.inShipPhase)
                return;
            // Marking released here stops the natural horde and any later grab; a second grab
            // returns early.
            released = true;
            pendingAt = UnityEngine.Time.time
                + UnityEngine.Random.Range(Row.reactorDelayMin, Row.reactorDelayMax);
            pendingFrom = at;
            Plugin.Log.LogInfo("Horde: the reactor was taken; it comes in "
                + (pendingAt - UnityEngine.Time.time).ToString("0.0") + " s.");
        }

        static bool ReactorInPlace()
        {
            foreach (LungProp lung in Object.FindObjectsOfType<LungProp>())
                if (lung != null && lung.isLungDocked)
                    return true;
            return false;
        }

        // Every powered facility light, to the row's colour.
        static public int Reddened;

        static void Redden()
        {
            RoundManager rounds = RoundManager.Instance;
            if (rounds == null || rounds.allPoweredLights == null)
                return;

            Color colour = new Color(Row.lightR, Row.lightG, Row.lightB);
            Reddened = 0;
            foreach (Light light in rounds.allPoweredLights)
            {
                if (light == null)
                    continue;
                // A mixed-in temperature overrides it.
                light.useColorTemperature = false;
                light.color = colour;
                Reddened++;
            }
            Plugin.Log.LogInfo("Horde: " + Reddened + " facility light(s) turned red.");
        }

        // Picks somewhere for every member of the horde - each kind asked for, the asked-for number of
        // times, in a random order - away from the whole crew and apart from each other, on a node,
        // nudged to a nearby spot on the navmesh. When there are not enough such nodes the distances
        // are halved and tried again, and if that still falls short, nodes are reused.
        //
        // What it found out is written into "notes", so the test can be asked about afterwards.
        static int Place(string list, GameObject[] nodes, List<Vector3> crew,
                         List<string> missing, Dictionary<string, int> perType,
                         List<string> notes, string area)
        {
            RoundManager rounds = RoundManager.Instance;
            // The same kind can be in the list more than once, and each of them is spawned separately.
            List<EnemyType> wanted = new List<EnemyType>();
            // Which members of the list are the seeker spider, so they are spawned with its own setup
            // rather than as the normal enemy.
            HashSet<int> seekers = new HashSet<int>();
            EnemyType[] all = Resources.FindObjectsOfTypeAll<EnemyType>();
            foreach (string entry in list.Split('|'))
            {
                string[] parts = entry.Split(':');
                string name = parts[0].Trim();
                int n;
                // Entries look like "Name:count"; blank or malformed ones are skipped without
                // being counted as missing.
                if (name.Length == 0 || parts.Length != 2 || !int.TryParse(parts[1], out n))
                    continue;

                if (name == "SeekerMine")
                {
                    EnemyType spider = Seeker.SpiderType();
                    if (spider == null) { missing.Add(name); continue; }
                    // Records the positions in "wanted" that are seekers; these are remapped after
                    // the shuffle.
                    for (int i = 0; i < n; i++) { seekers.Add(wanted.Count); wanted.Add(spider); }
                    continue;
                }

                // Matches the enemy's name ignoring case, or the exact class name of its AI.
                EnemyType enemy = all.FirstOrDefault(t => t != null && t.enemyPrefab != null
                    && (string.Equals(t.enemyName, name, System.StringComparison.OrdinalIgnoreCase)
                        || t.enemyPrefab.GetComponent<EnemyAI>() != null
                        && t.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == name));
                if (enemy == null) { missing.Add(name); continue; }
                for (int i = 0; i < n; i++)
                    wanted.Add(enemy);
            }
            if (wanted.Count == 0)
                return 0;

            System.Func<Vector3, float> fromCrew = p => crew.Min(c => Vector3.Distance(c, p));

            List<int> order = Enumerable.Range(0, wanted.Count).OrderBy(i => Random.value).ToList();
            // isSeeker and wanted are remapped through the same shuffle, so index i still points
            // to the same member.
            List<bool> isSeeker = order.Select(i => seekers.Contains(i)).ToList();
            wanted = order.Select(i => wanted[i]).ToList();
            List<Vector3> ordered = (nodes ?? new GameObject[0]).Where(n => n != null)
                .Select(n => n.transform.position).OrderBy(p => Random.value).ToList();
            List<Vector3> spots = new List<Vector3>();
            float minApart = Row.minApart;
            float safe = Row.minFromPlayer;
            // Each pass halves both distances, but the crew distance never drops below
            // neverCloserThan; the loop ends once the spacing is under 0.5 m.
            while (spots.Count < wanted.Count)
            {
                foreach (Vector3 p in ordered)
                {
                    if (spots.Count >= wanted.Count) break;
                    if (fromCrew(p) < safe) continue;
                    if (spots.Any(s => Vector3.Distance(s, p) < minApart)) continue;
                    spots.Add(p);
                }
                if (minApart < 0.5f) break;
                minApart *= 0.5f;
                safe = Mathf.Max(Row.neverCloserThan, safe * 0.5f);
            }

            // The last resort reuses nodes in turn, still at least neverCloserThan from the crew;
            // if none qualify, fewer are spawned.
            List<Vector3> extra = ordered.Where(p => fromCrew(p) >= Row.neverCloserThan).ToList();
            for (int i = 0; spots.Count < wanted.Count && extra.Count > 0; i++)
                spots.Add(extra[i % extra.Count]);

            // A nearby spot on the navmesh, unless that lands too close to the crew.
            float closest = float.MaxValue, adjacent = float.MaxValue;
            for (int i = 0; i < spots.Count; i++)
            {
                EnemyType enemy = wanted[i];
                Vector3 p = rounds.GetRandomNavMeshPositionInRadius(spots[i], 3f);
                NavMeshHit hit;
                if (NavMesh.SamplePosition(p, out hit, 4f, NavMesh.AllAreas))
                    p = hit.position;
                // If the navmesh nudge moves too near the crew, the raw node position is used
                // instead.
                if (fromCrew(p) < Row.neverCloserThan)
                    p = spots[i];

                string what = enemy.enemyName;
                if (isSeeker[i])
                {
                    Seeker.HostSpawn(rounds, p, Random.Range(0f, 360f));
                    what = "Seeker Mine";
                }
                else
                {
                    Unity.Netcode.NetworkObjectReference made = rounds.SpawnEnemyGameObject(
                        p, UnityEngine.Random.Range(0f, 360f), -1, enemy);
                    // With the reactor gone off, each one comes out irradiated.
                    if (Reactor.Exploded || Reactor.Ambient) Irradiated.HostMark(made);
                }

                int done;
                perType.TryGetValue(what, out done);
                perType[what] = done + 1;
                closest = Mathf.Min(closest, fromCrew(p));
                // Closest pair is measured between nodes, before the nudge, so reused nodes show
                // 0.
                for (int j = i + 1; j < spots.Count; j++)
                    adjacent = Mathf.Min(adjacent, Vector3.Distance(spots[i], spots[j]));
            }

            notes.Add(area + ": " + spots.Count + " of " + wanted.Count + " over " + ordered.Count + " nodes"
                + (spots.Count > 0 ? ", closest to the player " + closest.ToString("0.0") + " m"
                     + (spots.Count > 1 ? ", closest pair " + adjacent.ToString("0.0") + " m" : "") : ""));
            return spots.Count;
        }

        public static string LastReport = "-";

        // Minute of the day the horde is released, or -1.
        static float releaseAt = -1;
        static float pendingAt = -1;
        static bool rolled, released;
        static bool missed;
        static Vector3 pendingFrom;
        public static int SoundsPlayed;
        static bool loading;
        static readonly List<AudioClip> spawnClips = new List<AudioClip>();
    }
}
