/*
 * Turns chosen sand spiders into stationary mines that explode when killed or touched. Each call
 * to Tick on the host rolls once per landing whether mines arrive inside and at which minutes,
 * then spawns each one when its time passes; HostSpawn announces the new network id, and Mark
 * records it in the shared id set and starts Dress to attach SeekerLook. The Harmony patches
 * consult that set through Is: marked spiders place no webs, a player touch kills the mine on the
 * host, and every kill gives one blast, after which the host despawns the body. Forget clears the
 * sets and the roll so the next landing rolls again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany;

// A sand spider that stands still, watches whoever comes near and explodes
// when it is killed or touched by a player. It never spins webs.
internal static class Seeker
{
    /// <summary>
    /// True only while HostSpawn is inside SpawnEnemyGameObject; the finally resets it even if the
    /// spawn throws.
    /// </summary>
    public static bool    Spawning;
    /// <summary>
    /// Network ids of every spider marked as a mine on this machine; Is and HostPop both require
    /// membership.
    /// </summary>
    private static readonly HashSet<ulong> ids = new HashSet<ulong>();
    /// <summary>
    /// Ids that have already exploded, so repeated KillEnemy calls give one blast per mine.
    /// </summary>
    private static readonly HashSet<ulong> blown = new HashSet<ulong>();
    /// <summary>
    /// Ids whose touch was already handled here, so continued contact sends at most one pop.
    /// </summary>
    private static readonly HashSet<ulong> popped = new HashSet<ulong>();
    /// <summary>
    /// Forget does not reset these counters, so they accumulate across landings.
    /// </summary>
    public static int     Marked, Dressed, Blasts, Pops, Sightings, Beeps;
    public static string  LastDress = "none";

    /// <summary>
    /// The Count check skips the id lookup when no mines exist, and a missing NetworkObject gives
    /// false instead of reading its id.
    /// </summary>
    public static bool Is(EnemyAI enemy)
    {
        return enemy != null && ids.Count > 0 && enemy.NetworkObject != null && ids.Contains(enemy.NetworkObjectId);
    }

    /// <summary>
    /// Only the id sets, the roll and the schedule are reset; counters, Arrived, LastDress and
    /// BoomInfo keep their values.
    /// </summary>
    public static void Forget()
    {
        ids.Clear(); blown.Clear(); popped.Clear();
        rolled = false;
        due.Clear(); Plan = "not rolled";
    }

    /// <summary>
    /// Counts scheduled arrivals whose HostSpawn returned a real id rather than ulong.MaxValue.
    /// </summary>
    public static int Arrived;

    /// <summary>
    /// Read on every access, so each use sees the current Sheets value.
    /// </summary>
    public static Sheets.SeekerRow Row
    {
        get { return Sheets.Seeker.SeekerMine; }
    }

    // Rolled once per landing: whether mines come inside and at which minutes.
    private static bool rolled;
    public static string Plan = "not rolled";
    /// <summary>
    /// Arrival times in minutes since midnight, kept sorted so Tick only has to look at the front.
    /// </summary>
    private static readonly List<float> due = new List<float>();

    /// <summary>
    /// Nothing happens until the host has landed and inside AI nodes exist, so the roll waits for
    /// the facility to be ready; for example normalizedTimeOfDay 0.5 with 18 hours gives
    /// 0.5*60*18+360 = 900, which is 15:00.
    /// </summary>
    public static void Tick()
    {
        StartOfRound round = StartOfRound.Instance;
        RoundManager rounds = RoundManager.Instance;
        TimeOfDay clock = TimeOfDay.Instance;
        if (!Net.IsHost || round == null || rounds == null || clock == null) return;
        if (round.inShipPhase || !round.shipHasLanded || round.shipIsLeaving) return;
        if (rounds.insideAINodes == null || rounds.insideAINodes.Length == 0) return;

        // Minutes since midnight.
        float now = clock.normalizedTimeOfDay * 60f * clock.numberOfHours + 360f;

        // Set first, so a landing rolls only once even when the plan is "none".
        if (!rolled)
        {
            rolled = true;
            string moon = round.currentLevel != null ? round.currentLevel.PlanetName ?? "" : "";
            // Entries are separated by '|' and matched as case-insensitive substrings of the
            // planet name; empty entries and "-" are skipped, and an empty moon name matches
            // nothing.
            bool neverHere = Row.neverMoons.Split('|').Any(n =>
                n.Length > 0 && n != "-" && moon.IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0);

            // Mines come only when roll < chance, so chance 25 succeeds on rolls 0 to 24; 0 never
            // succeeds and 100 or more always does.
            int roll = UnityEngine.Random.Range(0, 100);
            int chance = Row.chance;
            int count = Row.countMax;
            // A negative Luna value means the row's own chance and count stay in use; the Luna
            // count is never below countMin.
            if (Moons.OnIt && Sheets.Moons.Luna.seekersInsideChance >= 0)
            {
                chance = Sheets.Moons.Luna.seekersInsideChance;
                count = Mathf.Max(Row.countMin, Sheets.Moons.Luna.seekersInside);
            }
            chance = SpawnRates.Chance(chance, SpawnRates.SeekerMines);

            // The checks run in this order, and Plan records whichever one stopped the roll.
            if (round.currentLevel == null || !round.currentLevel.spawnEnemiesAndScrap)
                Plan = "no facility on " + moon;
            else if (neverHere)
                Plan = "never on " + moon;
            else if (roll >= chance)
                Plan = "rolled " + roll + " against " + chance + ": none this landing";
            else
            {
                // The int upper bound is exclusive, hence count + 1: min 1 and max 3 yield 1, 2 or
                // 3 mines.
                int n = UnityEngine.Random.Range(Row.countMin, count + 1);
                for (int i = 0; i < n; i++)
                    due.Add(UnityEngine.Random.Range(Mathf.Max(Row.fromHour * 60f, now), Mathf.Max(Row.toHour * 60f, now + 1f)));
                due.Sort();
                // A time of 845.7 minutes prints as "14:05".
                Plan = "rolled " + roll + " against " + chance + ": " + string.Join(", ",
                    due.Select(t => ((int)(t / 60f)).ToString() + ":" + ((int)(t % 60f)).ToString("00")).ToArray());
            }
            Plugin.Log.LogInfo("Seeker Mine: " + Plan);
        }

        // Every time already passed spawns in the same call; removal comes before the try, so a
        // failed arrival is dropped rather than retried.
        while (due.Count > 0 && now >= due[0])
        {
            due.RemoveAt(0);
            try
            {
                // Deep inside the facility, not by the main entrance.
                Vector3 at = SpaceScav.FarInside(rounds);
                NavMeshHit hit;
                // Snaps to the nearest navmesh point within 4 units; if none is found the
                // unsnapped point is used.
                if (NavMesh.SamplePosition(at, out hit, 4f, NavMesh.AllAreas)) at = hit.position;
                if (HostSpawn(rounds, at, UnityEngine.Random.Range(0f, 360f)) != ulong.MaxValue) Arrived++;
            }
            catch (Exception e) { Plugin.Log.LogWarning("Seeker Mine arrival: " + e.Message); }
        }
    }

    /// <summary>
    /// Matches on the runtime class name of the prefab's EnemyAI against Row.aiClass and returns
    /// the first hit; null makes HostSpawn fail.
    /// </summary>
    public static EnemyType SpiderType()
    {
        foreach (EnemyType t in Resources.FindObjectsOfTypeAll<EnemyType>())
            if (t != null && t.enemyPrefab != null
                && t.enemyPrefab.GetComponent<EnemyAI>() != null
                && t.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == Row.aiClass)
                return t;
        return null;
    }

    public static ulong HostSpawn(RoundManager round, Vector3 at, float yaw)
    {
        return HostSpawn(round, at, yaw, false);
    }

    /// <summary>
    /// Returns ulong.MaxValue when not host, when no spider type is found or when the spawned
    /// reference cannot be resolved; an exception from the spawn itself still propagates.
    /// </summary>
    public static ulong HostSpawn(RoundManager round, Vector3 at, float yaw, bool outside)
    {
        EnemyType type = SpiderType();
        if (!Net.IsHost || round == null || type == null) return ulong.MaxValue;

        Spawning = true;
        NetworkObjectReference r;
        try { r = round.SpawnEnemyGameObject(at, yaw, -1, type); }
        finally { Spawning = false; }

        NetworkObject no;
        if (!r.TryGet(out no, null) || no == null) return ulong.MaxValue;

        // Announces the new mine with outside sent as 1 or 0, then the host marks it locally.
        Net.Send(Net.Kind.SeekerBorn, (int)no.NetworkObjectId, outside ? 1 : 0, 0f, Vector3.zero, Vector3.zero);
        Mark(no.NetworkObjectId, outside);
        return no.NetworkObjectId;
    }

    // Runs on every machine: the spawned spider gets its look component here.
    public static void Mark(ulong id, bool outside)
    {
        // A repeated id returns here, so a duplicate announcement starts no second Dress; without
        // Rig.Instance the id is marked but never dressed.
        if (!ids.Add(id)) return;
        Marked++;
        if (Rig.Instance != null) Rig.Instance.StartCoroutine(Dress(id, outside));
    }

    /// <summary>
    /// Polls up to 50 times at 0.1 s real time, about 5 s, for the object to spawn locally, then
    /// gives up silently.
    /// </summary>
    private static System.Collections.IEnumerator Dress(ulong id, bool outside)
    {
        for (int tries = 0; tries < 50; tries++)
        {
            NetworkManager nm = NetworkManager.Singleton;
            NetworkObject no = null;
            if (nm != null && nm.SpawnManager != null) nm.SpawnManager.SpawnedObjects.TryGetValue(id, out no);
            SandSpiderAI spider = no != null ? no.GetComponent<SandSpiderAI>() : null;

            if (spider != null)
            {
                // Waits one more frame; the SeekerLook check after it keeps a second Dress from
                // adding a duplicate component.
                yield return null;
                if (spider.GetComponent<SeekerLook>() == null)
                {
                    try
                    {
                        spider.gameObject.AddComponent<SeekerLook>().Begin(spider);
                        Dressed++;
                        if (outside)
                        {
                            spider.SetEnemyOutside(true);
                            // The nearest outside node becomes its home.
                            Transform best = null;
                            // Stays float.MaxValue when no node exists, and LastDress then prints
                            // that value.
                            float d = float.MaxValue;
                            if (spider.allAINodes != null)
                                foreach (GameObject p in spider.allAINodes)
                                {
                                    if (p == null) continue;
                                    float g = Vector3.Distance(p.transform.position, spider.transform.position);
                                    if (g < d) { d = g; best = p.transform; }
                                }
                            if (best != null) spider.homeNode = best;
                            // Appended rather than replaced, so LastDress grows with every outside
                            // mine until a failure overwrites it.
                            LastDress = LastDress + "; outside, nest " + d.ToString("0") + " m off among " + (spider.allAINodes != null ? spider.allAINodes.Length : 0) + " point(s)";
                        }
                    }
                    catch (Exception e)
                    {
                        LastDress = "failed: " + e.Message;
                        Plugin.Log.LogWarning("Seeker Mine: " + e);
                    }
                }
                yield break;
            }
            // Not spawned on this machine yet; try again shortly.
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    public static bool ShotProof(IHittable hit)
    {
        // True only when the row enables it and the hit target is a Landmine.
        return Row.minesShotProof && hit is Landmine;
    }

    public static void HostPop(ulong id)
    {
        NetworkManager nm = NetworkManager.Singleton;
        NetworkObject no = null;
        // Non-hosts, unknown ids, non-mines and already dead enemies are all ignored.
        if (!Net.IsHost || nm == null || nm.SpawnManager == null) return;
        if (!nm.SpawnManager.SpawnedObjects.TryGetValue(id, out no) || no == null) return;

        EnemyAI enemy = no.GetComponent<EnemyAI>();
        if (enemy == null || enemy.isEnemyDead || !ids.Contains(id)) return;

        Pops++;
        // Through the enemy's own death RPCs so the kill reaches everyone.
        if (enemy.IsOwner) enemy.KillEnemyOnOwnerClient(false);
        else enemy.KillEnemyServerRpc(false);
    }

    /// <summary>
    /// Adds only the visible and audible explosion; the damage comes from SpawnExplosion in the
    /// KillEnemy postfix.
    /// </summary>
    private static void Boom(Vector3 at)
    {
        StartOfRound round = StartOfRound.Instance;
        RoundManager rounds = RoundManager.Instance;
        if (round == null || round.explosionPrefab == null) return;

        GameObject clone = UnityEngine.Object.Instantiate(round.explosionPrefab, at, Quaternion.Euler(-90f, 0f, 0f),
            rounds != null && rounds.mapPropsContainer != null ? rounds.mapPropsContainer.transform : null);

        // Louder and farther reaching; volume above full is played again as a one-shot.
        var solo = new List<KeyValuePair<AudioSource, float>>();
        var info = new List<string>();
        foreach (AudioSource a in clone.GetComponentsInChildren<AudioSource>(true))
        {
            info.Add(a.maxDistance.ToString("0") + "->" + (a.maxDistance + Row.blastRangeExtra).ToString("0")
                + " m at " + a.volume.ToString("0.00"));
            a.maxDistance += Row.blastRangeExtra;
            // Volume 0.8 with blastVolumeTimes 2 gives v = 1.6, so the source plays at 1 and an
            // extra one-shot adds the remaining 0.6.
            float v = a.volume * Row.blastVolumeTimes;
            a.volume = Mathf.Min(1f, v);
            if (v > 1f && a.clip != null) solo.Add(new KeyValuePair<AudioSource, float>(a, v - 1f));
        }
        // The one-shots are played after activation because isActiveAndEnabled is false while the
        // clone is inactive.
        clone.SetActive(true);
        foreach (KeyValuePair<AudioSource, float> k in solo)
            if (k.Key.isActiveAndEnabled) k.Key.PlayOneShot(k.Key.clip, k.Value);

        BoomInfo = string.Join(", ", info.ToArray()) + (solo.Count > 0 ? "; doubled " + solo.Count : "");
    }

    // Removes the dead body after the blast.
    private static System.Collections.IEnumerator Clear(NetworkObject what)
    {
        // Uses scaled time with a floor of 0.1 s, unlike the real-time polling in Dress, and
        // despawns only if the body is still spawned.
        yield return new WaitForSeconds(Mathf.Max(0.1f, Row.blastClear));
        try
        {
            if (what != null && what.IsSpawned && RoundManager.Instance != null)
                RoundManager.Instance.DespawnEnemyOnServer(what);
        }
        catch (Exception e) { Plugin.Log.LogWarning("Seeker Mine clear: " + e.Message); }
    }

    public static string BoomInfo = "none";

    [HarmonyPatch(typeof(SandSpiderAI), "AttemptPlaceWebTrap")]
    private static class NoWebs
    {
        private static bool Prefix(SandSpiderAI __instance, ref bool __result)
        {
            // Other spiders run the original; for a mine the original is skipped and the result
            // reports no web placed.
            if (!Is(__instance)) return true;
            __result = false;
            return false;
        }
    }

    // Touching a player sets it off instead of the spider's usual attack.
    [HarmonyPatch(typeof(SandSpiderAI), "OnCollideWithPlayer")]
    private static class Touch
    {
        /// <summary>
        /// Runs before other prefixes, and returning false keeps the original attack from running
        /// for any mine.
        /// </summary>
        [HarmonyPriority(Priority.First)]
        private static bool Prefix(SandSpiderAI __instance, Collider other)
        {
            if (!Is(__instance)) return true;

            if (__instance.isEnemyDead || __instance.GetComponent<SeekerLook>() == null) return false;
            // A null result means the contact is not a valid player collision.
            if (__instance.MeetsStandardPlayerCollisionConditions(other, false, false) == null) return false;

            ulong id = __instance.NetworkObjectId;
            if (!popped.Add(id)) return false;
            // A non-host sends SeekerPop to the host instead of killing directly.
            if (Net.IsHost) HostPop(id);
            else Net.Send(Net.Kind.SeekerPop, (int)id, 0, 0f, Vector3.zero, Vector3.zero);
            return false;
        }
    }

    // Any death of a mine is the blast, once per mine.
    [HarmonyPatch(typeof(SandSpiderAI), "KillEnemy")]
    private static class GoesOff
    {
        /// <summary>
        /// Runs after every KillEnemy on whichever machine executes it; the blown set limits each
        /// mine to one blast, placed half a unit above its mesh.
        /// </summary>
        private static void Postfix(SandSpiderAI __instance)
        {
            try
            {
                if (!Is(__instance)) return;
                if (!blown.Add(__instance.NetworkObjectId)) return;
                Blasts++;

                Vector3 at = (__instance.meshContainer != null ? __instance.meshContainer.position : __instance.transform.position) + Vector3.up * 0.5f;
                SeekerLook look = __instance.GetComponent<SeekerLook>();
                if (look != null) look.Gone();

                Landmine.SpawnExplosion(at, false, Row.killRange, Row.damageRange, Row.damage, Row.push);
                Boom(at);

                // Only the host schedules the despawn of the body.
                if (Net.IsHost && Rig.Instance != null)
                    Rig.Instance.StartCoroutine(Clear(__instance.NetworkObject));
            }
            catch (Exception e) { Plugin.Log.LogWarning("Seeker Mine blast: " + e.Message); }
        }
    }
}
