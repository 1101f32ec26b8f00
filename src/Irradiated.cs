/*
 * Marks creatures whose class has a row in the irradiated sheet, then changes how they look, hit,
 * survive and move on every machine. The host marks a fresh spawn in HostMark and sends a message.
 * Mark records the network id in a shared set and starts Dress, which polls until the object
 * exists locally and then adds IrradiatedLook. Harmony patches check that set through Is: two
 * collision prefixes set StrikeTimes, which the DamagePlayer prefix applies and a finalizer
 * resets; a coil-head kill of the local player fires Burst; and a fireproof row blocks explosion
 * hits on a giant.
 */
using System.Collections;
using System.Collections.Generic;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany;

// The irradiated roster.
//
// A creature whose class has a row in the irradiated table can be marked by
// the host; every player then dresses it in the row's colours and glow.

static class Irradiated
{
    /// <summary>
    /// Counters for status display: ids marked, creatures actually dressed, and bursts played on
    /// this machine.
    /// </summary>
    public static int Marked, Dressed, Bursts;
    /// <summary>
    /// Network object ids of marked creatures; filled by Mark, emptied only by Forget.
    /// </summary>
    static readonly HashSet<ulong> ids = new();
    /// <summary>
    /// Human-readable notes on the latest dressing, eye bone and lamp placement, overwritten each
    /// time.
    /// </summary>
    public static string LastDress = "none", LastBone = "-", LastLamp = "-";

    // The damage multiplier of the creature currently striking.
    public static float StrikeTimes = 1f;

    /// <summary>
    /// Linear scan of the sheet; the first row whose aiClass equals the class name wins, so a
    /// duplicate row is never reached.
    /// </summary>
    public static bool RowFor(string aiClass, out IrradiatedRow row)
    {
        // Compared against the runtime type name, e.g. "CrawlerAI", not a display name.
        foreach (var r in Sheets.Irradiated.All)
            if (r.aiClass == aiClass) { row = r; return true; }
        row = default; return false;
    }

    /// <summary>
    /// False for null, for a creature without a NetworkObject, and when nothing is marked.
    /// </summary>
    public static bool Is(EnemyAI? enemy) =>
        enemy != null && enemy.NetworkObject != null && Irradiated.ids.Count > 0 && Irradiated.ids.Contains(enemy.NetworkObjectId);

    // The bounty this creature answers to. A marked creature whose class has
    // an "Irradiated" bounty of its own answers to that one; all others to
    // their class name.
    public static string BountyType(EnemyAI enemy)
    {
        // Example: a marked CrawlerAI returns "IrradiatedCrawlerAI" only if a bounty row has
        // exactly that aiClass; otherwise "CrawlerAI".
        string their = enemy.GetType().Name;
        if (!Irradiated.Is(enemy)) return their;
        foreach (var b in Bounties.All)
            if (b.aiClass == "Irradiated" + their) return "Irradiated" + their;
        return their;
    }

    /// <summary>
    /// Plays the burst locally; the sender calls it directly and others reach it through the
    /// IrradiatedBurst message.
    /// </summary>
    public static void Burst(int playerId, Vector3 at)
    {
        Bursts++;
        // Both float arguments are zero; any exception is swallowed so the sound and body hiding
        // still run.
        try { Landmine.SpawnExplosion(at, true, 0f, 0f); }
        catch (System.Exception) { }
        Net.SoundAt(at, Sheets.Launchers.ProjectileLauncher.sndExplode, 1f, 70f);
        // The body is hidden from a coroutine because it may not exist yet when the burst starts.
        if (Rig.Instance != null) Rig.Instance.StartCoroutine(NoBody(playerId));
    }

    /// <summary>
    /// Polls for the player's dead body up to 30 times at 0.1 s intervals, about three seconds, and
    /// hides the first one found; gives up silently after that.
    /// </summary>
    static IEnumerator NoBody(int playerId)
    {
        var round = StartOfRound.Instance;
        // Ends at once on an out-of-range player index, so a bad id from a message cannot index
        // past allPlayerScripts.
        if (round == null || playerId < 0 || playerId >= round.allPlayerScripts.Length) yield break;
        var player = round.allPlayerScripts[playerId];
        for (int tries = 0; tries < 30; tries++)
        {
            if (player != null && player.deadBody != null)
            {
                player.deadBody.gameObject.SetActive(false);
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    // --- Dressing one -------------------------------------------------------
    // Waits until the creature has spawned on this machine, then dresses it
    // one frame later.

    static IEnumerator Dress(ulong networkId)
    {
        // Up to 50 tries at 0.1 s real time, about five seconds, waiting for the id to appear
        // among this machine's spawned objects; if it never does, or never has a row, nothing is
        // dressed.
        for (int tries = 0; tries < 50; tries++)
        {
            NetworkManager? manager = NetworkManager.Singleton;
            NetworkObject? spawned = null;
            if (manager != null && manager.SpawnManager != null)
                manager.SpawnManager.SpawnedObjects.TryGetValue(networkId, out spawned);
            EnemyAI? enemy = spawned != null ? spawned.GetComponent<EnemyAI>() : null;
            if (enemy != null && Irradiated.RowFor(enemy.GetType().Name, out var row))
            {
                // Waits one more frame once the creature is found, before touching its renderers.
                yield return null;
                // An existing IrradiatedLook means the creature is already dressed, so a repeated
                // Dress never stacks effects.
                if (enemy.GetComponent<IrradiatedLook>() == null)
                {
                    try
                    {
                        enemy.gameObject.AddComponent<IrradiatedLook>().Begin(enemy, row);
                        Dressed++;
                    }
                    catch (System.Exception e)
                    {
                        // A failure leaves the creature partly dressed; it is recorded and logged,
                        // not retried.
                        LastDress = "failed: " + e.Message;
                        Plugin.Log.LogWarning("Irradiated: " + e);
                    }
                }
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    // The host marks a freshly spawned creature that has a row, and tells
    // everyone else to mark it too.
    public static void HostMark(NetworkObjectReference made)
    {
        // Only the host decides, and not while Seeker.Spawning is set; an unresolvable reference
        // is ignored.
        if (!Net.IsHost || Seeker.Spawning || !made.TryGet(out NetworkObject spawned) || spawned == null) return;
        EnemyAI enemy = spawned.GetComponent<EnemyAI>();
        if (enemy == null || !Irradiated.RowFor(enemy.GetType().Name, out _)) return;
        // Tells the other machines first, then marks locally, so the host dresses it through the
        // same Mark path.
        Net.Send(Net.Kind.IrradiatedMark, (int)spawned.NetworkObjectId, 0, 0f, default, default);
        Irradiated.Mark(spawned.NetworkObjectId);
    }

    public static void Mark(ulong id)
    {
        // HashSet.Add returns false for an id already present, so duplicate messages neither count
        // twice nor start a second Dress.
        if (!Irradiated.ids.Add(id)) return;
        Irradiated.Marked++;
        // Without a Rig instance the id is still recorded, so Is and damage scaling work, but no
        // dressing coroutine runs.
        if (Rig.Instance != null) Rig.Instance.StartCoroutine(Irradiated.Dress(id));
    }

    // --- Reading the observation --------------------------------------------

    public static void Forget() => Irradiated.ids.Clear();

    /// <summary>
    /// A marked creature with a row sets its damageTimes; an unmarked one sets 1, so its hit is not
    /// scaled.
    /// </summary>
    static void Begin(EnemyAI enemy) => Irradiated.StrikeTimes =
        Irradiated.Is(enemy) && Irradiated.RowFor(enemy.GetType().Name, out var row) ? row.damageTimes : 1f;

    // On ambient moons every spawn is offered to the host, which decides.
    [HarmonyPatch(typeof(RoundManager), nameof(RoundManager.SpawnEnemyGameObject))]
    static class AmbientPatch
    {
        /// <summary>
        /// Runs after each enemy spawn with the returned reference; errors are logged so the spawn
        /// itself is unaffected.
        /// </summary>
        static void Postfix(NetworkObjectReference __result)
        {
            try
            {
                if (Reactor.Ambient && Net.IsHost)
                    Irradiated.HostMark(__result);
            }
            catch (System.Exception e)
            {
                Plugin.Log.LogWarning("Irradiated moon: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Prefix sets the multiplier for the duration of the collision; the finalizer runs even if the
    /// original throws, so a later unrelated hit is never scaled.
    /// </summary>
    [HarmonyPatch(typeof(CrawlerAI), nameof(CrawlerAI.OnCollideWithPlayer))]
    static class ThumperHit { static void Prefix(CrawlerAI __instance) => Irradiated.Begin(__instance); static void Finalizer() => Irradiated.StrikeTimes = 1f; }

    [HarmonyPatch(typeof(SandSpiderAI), nameof(SandSpiderAI.OnCollideWithPlayer))]
    static class SpiderHit { static void Prefix(SandSpiderAI __instance) => Irradiated.Begin(__instance); static void Finalizer() => Irradiated.StrikeTimes = 1f; }

    // Only the player whose body was taken sends the burst.
    [HarmonyPatch(typeof(SpringManAI), nameof(SpringManAI.OnCollideWithPlayer))]
    static class CoilHit
    {
        /// <summary>
        /// Shared between Prefix and Postfix of the same call: the victim's chest height, one metre
        /// above the feet.
        /// </summary>
        static Vector3 victimAt;
        static void Prefix(out bool __state)
        {
            PlayerControllerB? p = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // State is true only when there is a living local player before the collision.
            __state = p != null && !p.isPlayerDead;
            // Read before the call, which is commonly the one that kills.
            if (__state) victimAt = p.transform.position + Vector3.up;
        }

        static void Postfix(SpringManAI __instance, bool __state)
        {
            PlayerControllerB? p = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // Fires only on an alive-to-dead change of the local player, from a marked coil-head
            // whose row explodes.
            if (!__state || p == null || !p.isPlayerDead ||
                !Irradiated.Is(__instance) || !Irradiated.RowFor("SpringManAI", out var row) || !row.explodes) return;
            // Sends the burst with the local player's client id and plays it here too, since this
            // machine is the one that saw the death.
            Net.Send(Net.Kind.IrradiatedBurst, 1, (int)p.playerClientId, 0f, victimAt, default);
            Irradiated.Burst((int)p.playerClientId, victimAt);
        }
    }

    [HarmonyPatch(typeof(ForestGiantAI), "HitFromExplosion")]
    static class Fireproof
    {
        /// <summary>
        /// Returning false skips the original method, so a marked giant with a fireproof row
        /// ignores explosions; anything else runs normally.
        /// </summary>
        static bool Prefix(ForestGiantAI __instance) =>
            !Irradiated.Is(__instance) || !Irradiated.RowFor("ForestGiantAI", out var row) || !row.fireproof;
    }

    [HarmonyPatch(typeof(PlayerControllerB), nameof(PlayerControllerB.DamagePlayer))]
    static class HarderHit
    {
        /// <summary>
        /// Priority 800 is Harmony's first slot, so this scaling runs before prefixes at normal
        /// priority.
        /// </summary>
        [HarmonyPriority(800)]
        static void Prefix(ref int damageNumber)
        {
            // Any DamagePlayer call made while StrikeTimes is set is scaled. Example: 30 damage at
            // 1.5 gives RoundToInt(45) = 45; at 0.5, 15.
            if (Irradiated.StrikeTimes != 1f)
                damageNumber = Mathf.RoundToInt(damageNumber * Irradiated.StrikeTimes);
        }
    }
}

// Dresses one spawned creature in the colours and the glow its row says,
// raises its health, adds a lamp and a Geiger counter, and speeds it up.
//
//   tintR   multiplies the creature's own colour.
//   glowR   the emissive colour of the glowing parts and the lamp.

class IrradiatedLook : MonoBehaviour
{
    /// <summary>
    /// Set in Begin; LateUpdate does nothing while it is null.
    /// </summary>
    EnemyAI? enemy;
    IrradiatedRow row;
    /// <summary>
    /// -1 until the first owned update, so SpeedNow reads 0 before then.
    /// </summary>
    float applied = -1f;
    public float SpeedNow => Mathf.Max(0f, applied);

    // --- A Geiger counter ---------------------------------------------------
    // Generated here: 44,100 Hz, seed 86, six seconds.
    static AudioClip? geiger;

    /// <summary>
    /// Built once and cached; the fixed seed gives the same clip every time.
    /// </summary>
    static AudioClip Geiger()
    {
        if (geiger != null) return geiger;
        const int len = 44100 * 6;
        var d = new float[len];
        var rng = new System.Random(86);
        float t = 0f;
        while (t < 6f)
        {
            // Swell lies between 0 and 1, so the click rate drifts between 5 and 39 per second.
            float swell = 0.5f + 0.5f * Mathf.Sin(t * 1.9f) * Mathf.Sin(t * 0.7f + 1f);
            // Exponential gaps with that rate place the clicks as a random Poisson-like stream.
            t += (float)(-System.Math.Log(1 - rng.NextDouble()) / (5.0 + 34.0 * swell));
            int at = (int)(t * 44100f);
            float gain = 0.55f + 0.45f * (float)rng.NextDouble();
            // Each click is 90 samples, about 2 ms: decaying noise plus a decaying ring, both
            // scaled by a gain of 0.55 to 1.
            for (int i = 0; i < 90 && at + i < len; i++)
                d[at + i] += gain * ((float)rng.NextDouble() * 2f - 1f) * Mathf.Exp(-i / 14f)
                           + gain * 0.6f * Mathf.Sin(i * 0.9f) * Mathf.Exp(-i / 20f);
        }
        // Overlapping clicks can sum past full scale, so every sample is clamped to [-1, 1].
        for (int i = 0; i < len; i++) d[i] = Mathf.Clamp(d[i], -1f, 1f);
        geiger = AudioClip.Create("ChromeCompany_Geiger", len, 1, 44100, false);
        geiger.SetData(d, 0);
        return geiger;
    }

    static Material? glowMaterial;
    /// <summary>
    /// One template material with a green base colour is made once; each call clones it, so each
    /// creature's emissive colour stays separate.
    /// </summary>
    static Material Glow(Color glow)
    {
        if (glowMaterial == null)
        {
            glowMaterial = new Material(Shader.Find("HDRP/Lit"));
            glowMaterial.SetColor("_BaseColor", new Color(0.1f, 0.9f, 0.15f));
        }
        var m = new Material(glowMaterial);
        m.SetColor("_EmissiveColor", glow);
        return m;
    }

    /// <summary>
    /// Searches every child, inactive included, in hierarchy order; returns the first exact name
    /// match or null.
    /// </summary>
    Transform? Named(string name)
    {
        foreach (var t in enemy!.GetComponentsInChildren<Transform>(true))
            if (t.name == name) return t;
        return null;
    }

    // A sphere that lives on bone 'parent' but sits at a chosen world position.
    void Ball(Transform parent, Vector3 world, float size, Material material)
    {
        var ball = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        // The collider is removed so the glow sphere does not block or trigger anything.
        Destroy(ball.GetComponent<Collider>());
        ball.name = "ChromeCompany_Glow";
        ball.layer = enemy!.gameObject.layer;
        ball.transform.SetParent(parent, worldPositionStays: true);
        ball.transform.position = world;
        // Divide out the parent's scale so the diameter stays in metres.
        Vector3 s = parent.lossyScale;
        // Example: size 0.1 under a parent scaled 2 gives a local scale of 0.05. The 0.0001 floor
        // avoids division by zero on a flattened bone.
        ball.transform.localScale = new Vector3(size / Mathf.Max(0.0001f, Mathf.Abs(s.x)),
                                                size / Mathf.Max(0.0001f, Mathf.Abs(s.y)),
                                                size / Mathf.Max(0.0001f, Mathf.Abs(s.z)));
        ball.GetComponent<Renderer>().sharedMaterial = material;
    }

    public void Begin(EnemyAI enemy, IrradiatedRow row)
    {
        this.enemy = enemy;
        this.row = row;
        Color tint = new Color(row.tintR, row.tintG, row.tintB);
        Color glow = new Color(row.glowR, row.glowG, row.glowB);

        // Health is scaled and rounded, never below 1. Example: 4 at 1.5 gives 6; 3 at 0.1 rounds
        // to 0 and becomes 1.
        enemy.enemyHP = Mathf.Max(1, Mathf.RoundToInt(enemy.enemyHP * row.healthTimes));

        int parts = 0;
        foreach (var r in enemy.GetComponentsInChildren<Renderer>(true))
        {
            // Particles, scan-node renderers, map dots and glow parts added earlier are left
            // uncoloured.
            if (r is ParticleSystemRenderer) continue;
            if (r.GetComponent<ScanNodeProperties>() != null) continue;
            if (r.name.StartsWith("MapDot") || r.name == "ChromeCompany_Glow") continue;
            bool namedPart = row.glow == "teeth" && r.name.StartsWith("Teeth");
            // Reading r.materials gives this renderer its own material instances, so the tint does
            // not leak to other creatures sharing the asset.
            foreach (var m in r.materials)
            {
                if (m == null) continue;
                if (m.HasProperty("_BaseColor"))
                    m.SetColor("_BaseColor", namedPart ? new Color(0.5f, 1f, 0.5f) : tint * m.GetColor("_BaseColor"));
                if (namedPart && m.HasProperty("_EmissiveColor"))
                {
                    m.SetColor("_EmissiveColor", glow);
                    m.EnableKeyword("_EMISSION");
                    m.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;
                    parts++;
                }
            }
        }

        Material glowing = Glow(glow);
        bool fixedEyes = false;
        // Each glow style below adds spheres with the one cloned material; parts counts them for
        // LastDress.
        if (row.glow == "legtips")
        {
            foreach (var t in enemy.GetComponentsInChildren<Transform>(true))
            {
                // A leg tip is any bone named with "_end" whose parent's name contains "Leg" in
                // any case.
                if (!t.name.EndsWith("_end") || t.parent == null) continue;
                if (t.parent.name.IndexOf("Leg", System.StringComparison.OrdinalIgnoreCase) < 0) continue;
                Ball(t, t.position, row.glowSize, glowing);
                parts++;
            }
        }
        else if (row.glow == "jaws")
        {
            // Five spheres per jaw, from a third of the way along from the
            // hinge towards its tip.
            foreach (var t in enemy.GetComponentsInChildren<Transform>(true))
            {
                if (t.name != "UpperJaw" && t.name != "LowerJaw") continue;
                // The jaw's first child serves as its tip; a jaw without children gets no spheres.
                Transform? tip = t.childCount > 0 ? t.GetChild(0) : null;
                if (tip == null) continue;
                for (int i = 0; i < 5; i++)
                {
                    // The five spheres sit at 0.35, 0.51, 0.67, 0.83 and 0.99 of the way from
                    // hinge to tip.
                    Ball(t, Vector3.Lerp(t.position, tip.position, 0.35f + 0.16f * i), row.glowSize, glowing);
                    parts++;
                }
            }
        }
        else if (row.glow == "mouth")
        {
            Transform? jaw = Named(row.glowBone);
            if (jaw != null)
            {
                // Parented to the jaw's parent where there is one, so the sphere stays put while
                // the jaw itself swings.
                Ball(jaw.parent != null ? jaw.parent : jaw, jaw.position, row.glowSize, glowing);
                parts++;
            }
        }
        else if (row.glow == "eyes")
        {
            // Where row.glowBone begins with '@' the eyes are read off that
            // named bone and lifted by eyeUp.
            Transform? eye = enemy.eye != null ? enemy.eye : Named("Eye");
            // A name without '@' that is found still becomes the parent of the eyes, but their
            // position then comes from the eye or the creature.
            Transform? at = Named(row.glowBone.TrimStart('@'));
            if (at != null && row.glowBone.StartsWith("@"))
            {
                fixedEyes = true;
                Irradiated.LastBone = at.name + ", " + (at.position.y - enemy.transform.position.y).ToString("0.00") + " m up";
            }
            // 'auto': the highest bone of any skinned mesh.
            if (at == null && row.glowBone == "auto" && eye != null)
            {
                // Picks the single highest bone across all skinned meshes, and records up to five
                // names from it towards the root for LastBone.
                float topY = float.MinValue;
                List<string> chain = new List<string>();
                foreach (var each in enemy.GetComponentsInChildren<SkinnedMeshRenderer>(true))
                    foreach (var bone in each.bones)
                        if (bone != null && bone.position.y > topY) { topY = bone.position.y; at = bone; }
                if (at != null)
                {
                    fixedEyes = true;
                    for (Transform? t = at; t != null && t != enemy.transform && chain.Count < 5; t = t.parent)
                        chain.Add(t.name);
                }
                Irradiated.LastBone = at != null
                    ? string.Join(" < ", chain.ToArray()) + ", " + (topY - enemy.transform.position.y).ToString("0.00") + " m up"
                    : "none found";
            }
            // Fallback parent: the eye's parent, or the creature itself.
            if (at == null) at = eye != null && eye.parent != null
                ? eye.parent : enemy.transform;
            // Position order: the chosen bone when fixed, else the eye, else one metre above the
            // creature; then shifted by eyeAhead forward and eyeUp up.
            Vector3 centre = (fixedEyes && at != null ? at.position
                             : eye != null ? eye.position
                             : enemy.transform.position + Vector3.up)
                           + enemy.transform.forward * row.eyeAhead + Vector3.up * row.eyeUp;
            // Two spheres, each half of eyeApart to either side: eyeApart 0.3 puts them 0.15 m
            // left and right.
            foreach (float side in new[] { -0.5f, 0.5f })
            {
                Ball(at!, centre + enemy.transform.right * (row.eyeApart * side), row.glowSize, glowing);
                parts++;
            }
        }

        // A light inside the creature; with glow="ground" it hangs at a fixed
        // height above the floor and is brighter.
        bool ground = row.glow == "ground";
        var lamp = new GameObject("ChromeCompany_Glow");
        bool spider = enemy is SandSpiderAI;

        // The largest enabled skinned mesh is taken as the body.
        SkinnedMeshRenderer? body = null;
        foreach (var each in enemy.GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            if (!each.enabled) continue;
            // Compares bounds by squared diagonal; a tie keeps the mesh found first.
            if (body != null && each.bounds.size.sqrMagnitude <= body.bounds.size.sqrMagnitude) continue;
            body = each;
        }
        // Parent choice: the spider's mesh container, else the body's root bone, else the body,
        // else the creature.
        Transform parentBone = spider && ((SandSpiderAI)enemy).meshContainer != null ? ((SandSpiderAI)enemy).meshContainer
                             : body != null && body.rootBone != null ? body.rootBone : body != null ? body.transform : enemy.transform;
        Vector3 anchor = spider && ((SandSpiderAI)enemy).meshContainer != null ? parentBone.position + parentBone.up * 0.5f
                         : body != null ? body.bounds.center : enemy.transform.position + Vector3.up * 1.2f;
        // Ground mode keeps the horizontal anchor but sets the height to 2.5 m above the
        // creature's origin.
        if (ground) anchor = new Vector3(anchor.x, enemy.transform.position.y + 2.5f, anchor.z);

        lamp.transform.position = anchor;
        // Placed first, then parented with world position kept, so it follows the bone from that
        // spot.
        lamp.transform.SetParent(parentBone, worldPositionStays: true);
        Irradiated.LastLamp = parentBone.name + ", " + Vector3.Distance(anchor, enemy.transform.position).ToString("0.0") + " m from its thinking point";
        Light searchlight = lamp.AddComponent<Light>();
        searchlight.type = LightType.Point;
        // The colour is normalised to a maximum channel of 1: glow (0.2, 2, 0.3) becomes (0.1, 1,
        // 0.15), leaving brightness to the intensity.
        searchlight.color = glow / Mathf.Max(0.01f, glow.maxColorComponent);
        searchlight.range = ground ? row.glowSize : 7f;
        HDAdditionalLightData hd = lamp.AddComponent<HDAdditionalLightData>();
        hd.intensity = ground ? 6000f : 250f;
        if (ground) hd.volumetricDimmer = 0f;
        // The lamp counts as a glowing part only in ground mode.
        if (ground) parts++;

        if (row.geiger)
        {
            // On the creature, not the player: the clicks come from where it is.
            var sound = enemy.gameObject.AddComponent<AudioSource>();
            sound.clip = Geiger();
            sound.loop = true;
            sound.playOnAwake = false;
            sound.spatialBlend = 1f;
            sound.rolloffMode = AudioRolloffMode.Linear;
            sound.minDistance = 2f;
            sound.maxDistance = 28f;
            sound.dopplerLevel = 0f;
            sound.volume = 0.7f;
            if (enemy.creatureSFX != null) sound.outputAudioMixerGroup = enemy.creatureSFX.outputAudioMixerGroup;
            // Starts somewhere in the first 90% of the clip, so creatures sharing the clip are
            // unlikely to click in step.
            sound.time = Random.Range(0f, sound.clip.length * 0.9f);
            sound.Play();
        }

        // Every scan node on the creature shows the row's name.
        foreach (var node in enemy.GetComponentsInChildren<ScanNodeProperties>(true))
            node.headerText = row.name;

        Irradiated.LastDress = row.name + ": health " + enemy.enemyHP + ", " + parts + " glowing part(s)";
    }

    // Every frame, on the owner: moves the agent on by the extra share of
    // its own velocity.
    void LateUpdate()
    {
        // Extra movement runs only on the owning machine, for a live creature on the navmesh and
        // not in a special animation.
        if (enemy == null || enemy.isEnemyDead || enemy.agent == null || !enemy.agent.enabled
            || !enemy.agent.isOnNavMesh || !enemy.IsOwner || enemy.inSpecialAnimation) return;
        Vector3 v = enemy.agent.velocity;
        // Recorded even when speedTimes is at most 1, so SpeedNow reports the scaled speed.
        applied = v.magnitude * row.speedTimes;
        // Example: speedTimes 1.5 at 4 m/s adds 0.5 × 4 = 2 m/s, for 6 m/s in all. Speeds under
        // 0.1 m/s are not pushed.
        if (v.sqrMagnitude > 0.01f && row.speedTimes > 1f)
            enemy.agent.Move(v * ((row.speedTimes - 1f) * Time.deltaTime));
    }
}
