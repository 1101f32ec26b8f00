using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Logging;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany;

/// <summary>
/// Hostile drones on the moons. The host rolls each landing's drones from the spawn sheet, launches them
/// over the day at outside spots away from the players, and clients mirror the states the host sends.
/// Shots, hits and deaths are played out here on every side.
/// </summary>
static class Drones
{
    private static readonly System.Collections.Generic.Dictionary<int, Drone> all = new System.Collections.Generic.Dictionary<int, Drone>();
    private static bool rolled;
    private static int nextId = 1;

    // The landing's drones are rolled once, then launched as their minute comes.
    private static readonly List<KeyValuePair<float, string>> due = new List<KeyValuePair<float, string>>();
    public static string Plan = "not rolled";

    public static int Spawned, Downed;

    public static int Count => all.Count;
    public static IEnumerable<Drone> All => all.Values;

    /// <summary>
    /// Ready view models per kind, built ahead of time and parked inactive, so a launch takes one
    /// instead of building it.
    /// </summary>
    static readonly Dictionary<string, Queue<ViewModel>> pool = new Dictionary<string, Queue<ViewModel>>();
    public static int Pooled, ColdModels;

    /// <summary>Loads each kind's sounds and fills its view model pool, a little at a time.</summary>
    public static IEnumerator Prewarm()
    {
        foreach (Sheets.DronesRow row in Sheets.Drones.All)
        {
            foreach (string clip in new[] { row.sndEngine, row.sndCharge, row.sndFire, row.sndAlert, row.sndDeath })
            {
                Content.Clips(clip);
                yield return null;
            }
            string path = System.IO.Path.Combine(Content.DataDir, "viewmodel_" + row.viewmodel + ".ccvm");
            if (!System.IO.File.Exists(path)) continue;
            if (!pool.TryGetValue(row.viewmodel, out Queue<ViewModel> queue)) pool[row.viewmodel] = queue = new Queue<ViewModel>();

            while (queue.Count < row.pool)
            {
                ViewModel vm = null;
                try { vm = ViewModel.Load(path, 19, (name, surface) => FirstPersonRig.BuildMaterial(name, surface, null), true); }
                catch (Exception e) { Plugin.Log.LogWarning("Drone pool: " + e.Message); }
                // A failed or empty load stops filling this kind, so one bad file cannot loop
                // forever.
                if (vm == null || vm.Root == null) break;
                vm.Root.SetActive(false);
                // Parked models outlive scene loads, so the pool survives from one landing to the
                // next.
                UnityEngine.Object.DontDestroyOnLoad(vm.Root);
                queue.Enqueue(vm);
                Pooled++;
                // A quarter second apart, so the building is spread out.
                yield return new WaitForSecondsRealtime(0.25f);
            }
        }
    }

    /// <summary>
    /// A pooled view model for a kind. Built cold only if the pool has none, and that is counted.
    /// </summary>
    public static ViewModel TakeModel(Sheets.DronesRow row)
    {
        // Models destroyed while parked are dropped from the queue until a live one is found.
        if (pool.TryGetValue(row.viewmodel, out Queue<ViewModel> queue))
            while (queue.Count > 0)
            {
                ViewModel vm = queue.Dequeue();
                if (vm != null && vm.Root != null)
                {
                    vm.Root.SetActive(true);
                    return vm;
                }
            }
        // Counted so builds done during play, which the pool was meant to prevent, can be seen.
        ColdModels++;
        return Warm.Take(row.viewmodel);
    }

    /// <summary>Unparented and parked for the next drone, or destroyed when the pool is full.</summary>
    public static void GiveBack(Sheets.DronesRow row, ViewModel vm)
    {
        try
        {
            if (vm == null || vm.Root == null) return;
            // Unparented before being parked, so destroying the drone does not also destroy its
            // model.
            vm.Root.transform.SetParent(null, false);
            vm.Root.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(vm.Root);
            if (!pool.TryGetValue(row.viewmodel, out Queue<ViewModel> queue)) pool[row.viewmodel] = queue = new Queue<ViewModel>();
            // The pool never holds more than the sheet's size for a kind; extras are destroyed.
            if (queue.Count < row.pool) queue.Enqueue(vm);
            else UnityEngine.Object.Destroy(vm.Root);
        }
        catch (Exception) { }
    }

    public static int IndexOf(Sheets.DronesRow row)
    {
        for (int i = 0; i < Sheets.Drones.All.Length; i++)
            if (Sheets.Drones.All[i].id == row.id) return i;
        // An unknown row falls back to index 0; this index is what clients decode into a row.
        return 0;
    }

    /// <summary>Removes every drone and forgets the landing's roll.</summary>
    public static void Clear()
    {
        foreach (Drone d in all.Values)
            if (d != null) UnityEngine.Object.Destroy(d.gameObject);
        all.Clear();
        rolled = false;
        due.Clear();
        Plan = "not rolled";
    }

    public static void Tick()
    {
        StartOfRound game = StartOfRound.Instance;
        RoundManager rm = RoundManager.Instance;
        TimeOfDay clock = TimeOfDay.Instance;
        if (game == null || rm == null || clock == null) return;

        // In orbit there are no drones; anything left from the last landing goes.
        if (game.inShipPhase)
        {
            // Also resets the roll, so the next landing rolls again.
            if (all.Count > 0 || rolled) Clear();
            return;
        }
        if (!Net.IsHost || !game.shipHasLanded || game.shipIsLeaving) return;

        // Minutes of the day counted from 6:00. Halfway through an 18-hour day this is 0.5 * 60 *
        // 18 + 360 = 900, meaning 15:00.
        float minuteOfDay = clock.normalizedTimeOfDay * 60f * clock.numberOfHours + 360f;

        // Rolled once after landing: the moon's row, whether any come, how many and at which minutes.
        if (!rolled)
        {
            // Set before rolling, so a moon that gets no drones is not rolled again each tick.
            rolled = true;
            string planet = game.currentLevel != null ? (game.currentLevel.PlanetName ?? "") : "";
            Sheets.DronespawnsRow row = default;
            bool found = false;
            foreach (Sheets.DronespawnsRow r in Sheets.Dronespawns.All)
                if (planet.IndexOf(r.moon, StringComparison.OrdinalIgnoreCase) >= 0) { row = r; found = true; break; }

            // A roll from 0 to 99 that must fall below the chance. A chance of 30 spawns on rolls
            // 0 to 29, and a chance of 100 or more always spawns.
            int roll = UnityEngine.Random.Range(0, 100);
            // The configured rate scales the chance. A moon with no row gets none.
            if (found) row.chance = SpawnRates.Chance(row.chance, SpawnRates.Drones);
            if (!found) Plan = "none on " + planet;
            else if (roll >= row.chance) Plan = planet + ": rolled " + roll + " against " + row.chance + ", none";
            else
            {
                // From one up to the row's max, and at least one when the max is zero or less.
                int count = UnityEngine.Random.Range(1, Mathf.Max(1, row.max) + 1);
                for (int i = 0; i < count; i++)
                    due.Add(new KeyValuePair<float, string>(
                        UnityEngine.Random.Range(Mathf.Max(row.fromHour * 60f, minuteOfDay), Mathf.Max(row.toHour * 60f, minuteOfDay + 1f)),
                        row.drone));
                // Sorted, so the loop below only has to look at the head of the list.
                due.Sort((a, b) => a.Key.CompareTo(b.Key));
                Plan = planet + ": rolled " + roll + " against " + row.chance + ", "
                    + string.Join(", ", due.Select(d => ((int)(d.Key / 60f)) + ":" + ((int)(d.Key % 60f)).ToString("00"))
                        .ToArray());
            }
            Plugin.Log.LogInfo("Drones: " + Plan);
        }

        // Every drone whose minute has come is launched over an outside spot away from the players.
        while (due.Count > 0 && minuteOfDay >= due[0].Key)
        {
            string kind = due[0].Value;
            due.RemoveAt(0);
            // A drone with no outside node to launch from is dropped, not retried.
            if (!FarOutside(out Vector3 away)) continue;
            HostSpawn(kind, away);
        }
    }

    /// <summary>A random outside node more than 45 units from every player, or else the farthest one.</summary>
    public static bool FarOutside(out Vector3 at)
    {
        at = Vector3.zero;
        RoundManager rm = RoundManager.Instance;
        StartOfRound game = StartOfRound.Instance;
        GameObject[] nodes = rm != null && rm.outsideAINodes != null
            ? rm.outsideAINodes.Where(n => n != null).ToArray() : new GameObject[0];
        if (nodes.Length == 0) return false;
        // Distance to the nearest living player; with none it stays at float.MaxValue, so every
        // node counts as far.
        System.Func<Vector3, float> nearest = p =>
        {
            float d = float.MaxValue;
            foreach (PlayerControllerB pl in game.allPlayerScripts)
                if (pl != null && pl.isPlayerControlled && !pl.isPlayerDead)
                    d = Mathf.Min(d, Vector3.Distance(pl.transform.position, p));
            return d;
        };
        GameObject[] far = nodes.Where(n => nearest(n.transform.position) > 45f).ToArray();
        at = far.Length > 0 ? far[UnityEngine.Random.Range(0, far.Length)].transform.position
                            : nodes.OrderByDescending(n => nearest(n.transform.position)).First().transform.position;
        return true;
    }

    public static int HostSpawn(string kind, Vector3 ground)
    {
        if (!Net.IsHost) return -1;
        int id = nextId++;
        Sheets.DronesRow row = RowOf(kind);
        // Launched at the sheet's cruise height above the chosen ground spot.
        if (Make(id, row, ground + Vector3.up * row.cruiseHeight, true) == null) return -1;
        Spawned++;
        return id;
    }

    static Drone Make(int id, Sheets.DronesRow row, Vector3 at, bool authority)
    {
        // An id already known returns the drone it has, so a repeated state does not make a
        // duplicate.
        if (all.ContainsKey(id)) return all[id];
        GameObject gameObject = new GameObject("ChromeCompany_Drone_" + id);
        gameObject.transform.position = at;
        Drone d = gameObject.AddComponent<Drone>();
        if (!d.Begin(id, row, authority)) { UnityEngine.Object.Destroy(gameObject); return null; }
        all[id] = d;
        return d;
    }

    static Sheets.DronesRow RowOf(string id)
    {
        foreach (Sheets.DronesRow r in Sheets.Drones.All) if (r.id == id) return r;
        return Sheets.Drones.Griffin;
    }

    /// <summary>
    /// A drone state from the host. A drone this client has not seen yet is made here, unless the
    /// state says it is already gone.
    /// </summary>
    public static void FromHost(int id, int packed, float yaw, Vector3 at, Vector3 aim)
    {
        if (Net.IsHost) return;
        // A packed state holds the drone's row index times ten plus its state. Packed 23 means row
        // 2, state 3.
        int state = packed % 10;
        int index = packed / 10;
        if (!all.TryGetValue(id, out Drone d) || d == null)
        {
            // A drone first heard of in state 4 is not made, so a late client does not build a
            // drone only to drop it.
            if (state == 4) return;
            Sheets.DronesRow row = index >= 0 && index < Sheets.Drones.All.Length ? Sheets.Drones.All[index] : Sheets.Drones.Griffin;
            d = Make(id, row, at, false);
            if (d == null) return;
        }
        d.FromHost(state, yaw, at, aim);
    }

    public static int Shots, Hits, Hurt;

    /// <summary>
    /// One shot, played out on every side: tracer, impacts and the fire sound, and damage when the
    /// local player is the one hit.
    /// </summary>
    public static void Shot(int id, int victim, Vector3 from, Vector3 to)
    {
        all.TryGetValue(id, out Drone d);
        Sheets.DronesRow row = d != null ? d.Row : Sheets.Drones.Griffin;
        Shots++;
        Fx.Tracer(from, to, 0.05f, 0.08f);
        Impacts.Along(from, to);
        if (d != null) d.FireSound();
        else Net.SoundAt(from, row.sndFire, row.fireVolume, row.fireRange);
        PlayerControllerB mine = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
        // Every side draws the shot, but only the one who was hit takes damage, so it is dealt
        // once.
        if (mine != null && victim == (int)mine.playerClientId && !mine.isPlayerDead)
        {
            Hits++;
            mine.DamagePlayer(row.shotDamage, true, true, CauseOfDeath.Gunshots);
        }
    }

    public static void HostHurt(int id, int force)
    {
        // Only the host applies damage; clients learn the result from the states it sends.
        if (Net.IsHost && all.TryGetValue(id, out Drone d) && d != null) d.TakeHit(force, null);
    }

    public static void Died(int id, Vector3 at)
    {
        if (all.TryGetValue(id, out Drone d) && d != null) d.Fall();
        else Net.SoundAt(at, Sheets.Drones.Griffin.sndDeath, 1f, Sheets.Drones.Griffin.deathRange);
        // Removed even when this side never made the drone, so a later state cannot recreate it.
        all.Remove(id);
    }

    public static string LastClips = "none";
}

/// <summary>Passes hits on the drone's collider on to the drone.</summary>
class DroneHitbox : MonoBehaviour, IHittable
{
    public Drone Owner;
    public bool Hit(int force, Vector3 hitDirection, PlayerControllerB playerWhoHit = null, bool playHitSFX = false, int hitID = -1)
        => Owner != null && Owner.TakeHit(force, playerWhoHit);
}
