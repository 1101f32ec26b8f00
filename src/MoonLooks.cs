using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

namespace ChromeCompany;

/// <summary>The reskin sheet's per-moon looks. Depending on the row, a moon's outside materials go grey and the lamps
/// by its doors take one colour. Its sky can go black, and its sun and sun discs take the row's colours. Groups of
/// cover can be put down on it. The row's note is also added to the moon's description.</summary>
static class MoonLooks
{
    /// <summary>
    /// Set on the first StartOfRound.Awake, so a later Awake (a new lobby) does not add OnScene to
    /// sceneLoaded a second time and apply every look twice.
    /// </summary>
    static bool hooked;

    /// <summary>Hooks the scene loads once, and adds each row's note to the description of every moon whose name
    /// contains the row's moon.</summary>
    [HarmonyPatch(typeof(StartOfRound), "Awake")]
    static class DescribePatch
    {
        /// <summary>
        /// Low priority runs this after other postfixes on Awake, so the descriptions it adds to
        /// are the ones they have already set.
        /// </summary>
        [HarmonyPriority(Priority.Low)]
        static void Postfix(StartOfRound __instance)
        {
            try
            {
                if (!hooked)
                {
                    hooked = true;
                    SceneManager.sceneLoaded += OnScene;
                }
                foreach (var row in Sheets.Reskins.All)
                {
                    // A row whose note is "-" adds no note, though its other looks still apply on
                    // the scene load.
                    if (row.describe == "-")
                    {
                        continue;
                    }
                    foreach (var level in __instance.levels)
                    {
                        // A match is a case-blind substring, so a row's moon name can match
                        // several levels, and each of those gets the note.
                        if (level == null || level.PlanetName is null || level.PlanetName.IndexOf(row.moon, StringComparison.OrdinalIgnoreCase) < 0)
                        {
                            continue;
                        }
                        if (level == Moons.Level)
                        {
                            continue;
                        }
                        var text = level.LevelDescription ?? "";
                        // The note is added only once per level, so a later Awake on the same
                        // levels does not add it again.
                        if (text.Contains(row.describe))
                        {
                            continue;
                        }
                        var at = text.IndexOf("CONDITIONS:", StringComparison.OrdinalIgnoreCase);
                        // With a "CONDITIONS:" heading, the note goes just after it on the same
                        // line. Without one, it becomes a new last line, with trailing newlines
                        // trimmed first so no blank line sits between.
                        level.LevelDescription = at < 0 ? text.TrimEnd('\n') + "\n" + row.describe : text.Insert(at + "CONDITIONS:".Length, " " + row.describe);
                    }
                }
            }
            catch (Exception ex)
            {
                Plugin.Log.LogWarning("Moon looks: " + ex);
            }
        }
    }
    /// <summary>Applies the looks when the current moon's own scene loads.</summary>
    static void OnScene(Scene scene, LoadSceneMode mode)
    {
        try
        {
            var round = StartOfRound.Instance;
            // sceneLoaded also fires for the ship, the menus and additive scenes. Only the scene
            // named by the current level gets the looks, and none while Moons.OnIt holds.
            if (round == null || round.currentLevel == null || Moons.OnIt || scene.name != round.currentLevel.sceneName)
            {
                return;
            }
            foreach (var row in Sheets.Reskins.All)
            {
                // Every row whose moon appears in the planet name is applied, in sheet order. Two
                // matching rows both run, and the later one's counts end up in Report.
                if (round.currentLevel.PlanetName is string planetName && planetName.IndexOf(row.moon, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Apply(scene, row);
                }
            }
        }
        catch (Exception ex)
        {
            // Report keeps the failure until the next look is applied, so a half-applied scene
            // shows here.
            Report = "failed: " + ex.Message;
            Plugin.Log.LogWarning("Moon looks: " + ex);
        }
    }
    /// <summary>What the last application did.</summary>
    public static string Report = "not applied";

    /// <summary>Words in a property's or a picture's name that mark it as something other than colour: such pictures
    /// are left as they are.</summary>
    static readonly string[] NotColour = { "normal", "mask", "bump", "height", "emissi", "detail", "_nrm", "_n.", "rough", "metal", "occlusion", "specular", "noise", "flow", "lut", "ramp", "distort" };
    static void Apply(Scene scene, Sheets.ReskinsRow row)
    {
        Applied++;
        // The counts are per application, so Report describes only this scene. Applied and
        // SunDiscs carry on across loads.
        Groups = DoorLamps = GreyTextures = Greyed = 0;
        var began = Time.realtimeSinceStartup;
        var roots = scene.GetRootGameObjects();
        // Only the moon's outside roots are greyed.
        var outside = roots.Where(r => r.name is "Environment" or "OutOfBoundsTerrain").ToArray();
        // The entrances in this scene that lead inside.
        var doors = UnityEngine.Object.FindObjectsOfType<EntranceTeleport>().Where(e => e.gameObject.scene == scene && e.isEntranceToBuilding).ToArray();
        if (row.grey)
        {
            // Each material and each picture is greyed once, however many renderers share it.
            var materials = new Dictionary<Material, Material>();
            var pictures = new Dictionary<Texture, Texture>();
            foreach (var root in outside)
            {
                foreach (var renderer in root.GetComponentsInChildren<Renderer>(true))
                {
                    // Particles, lines and trails are left in colour, and so are their shared
                    // materials.
                    if (renderer is ParticleSystemRenderer or LineRenderer or TrailRenderer)
                    {
                        continue;
                    }
                    var among = renderer.sharedMaterials;
                    var changed = false;
                    for (var at = 0; at < among.Length; at++)
                    {
                        if (among[at] == null)
                        {
                            continue;
                        }
                        if (!materials.TryGetValue(among[at], out var copy))
                        {
                            copy = GreyOf(among[at], pictures, row.greyCap);
                            materials[among[at]] = copy;
                            Greyed++;
                        }
                        among[at] = copy;
                        changed = true;
                    }
                    // The loop also replaces entries that are already grey copies, so changed is
                    // true whenever the renderer has any material at all.
                    if (changed) // an assignment is a new array each time, so only where there is something to change
                    {
                        renderer.sharedMaterials = among;
                    }
                }
            }
            GreyTextures = pictures.Count;
        }
        // Every non-directional lamp within the row's range of an entrance takes the door colour. So does every bright
        // glowing material there, with its glow map cleared so the colour is one.
        if (row.doorLightRange > 0f && doors.Length > 0)
        {
            var to = new Color(row.doorLightR, row.doorLightG, row.doorLightB, 1f);
            foreach (var root in roots)
            {
                foreach (var light in root.GetComponentsInChildren<Light>(true))
                {
                    // Directional lights are skipped, so the sun is never caught by the door
                    // range. A lamp counts when it is within range of any door.
                    if (light.type != LightType.Directional && doors.Any(d => Vector3.Distance(d.transform.position, light.transform.position) <= row.doorLightRange))
                    {
                        light.useColorTemperature = false; // the moon's temperature would turn the new colour straight back to where it was
                        light.color = to;
                        DoorLamps++;
                    }
                }
                foreach (var glow in root.GetComponentsInChildren<Renderer>(true))
                {
                    // Nearness is measured to the centre of the renderer's bounds, so a large mesh
                    // whose centre is far off is left alone even if part of it is by a door.
                    if (glow is ParticleSystemRenderer || !doors.Any(d => Vector3.Distance(d.transform.position, glow.bounds.center) <= row.doorLightRange))
                    {
                        continue;
                    }
                    var among = glow.sharedMaterials;
                    var changed = false;
                    for (var at = 0; at < among.Length; at++)
                    {
                        if (among[at] == null || !among[at].HasProperty("_EmissiveColor"))
                        {
                            continue;
                        }
                        var was = among[at].GetColor("_EmissiveColor");
                        // Example: a glow of (0.1, 0.15, 0.05) has a maximum of 0.15, so it is
                        // skipped.
                        if (was.maxColorComponent < 0.2f)
                        {
                            continue; // already dark: a lit lamp's glow is much brighter than this
                        }
                        // Each renderer gets its own new copy, so renderers that shared one
                        // glowing material now each hold a separate one.
                        var copy = new Material(among[at]); // the glow's own colour map: blanked, so the colour is one
                        // The glow keeps its old strength. For example, a glow peaking at 4 with a
                        // door colour of (1, 0.5, 0) becomes (4, 2, 0).
                        copy.SetColor("_EmissiveColor", to * was.maxColorComponent);
                        if (copy.HasProperty("_EmissiveColorMap"))
                        {
                            copy.SetTexture("_EmissiveColorMap", null);
                        }
                        among[at] = copy;
                        changed = true;
                    }
                    if (changed)
                    {
                        glow.sharedMaterials = among;
                    }
                }
            }
        }
        var rig = new GameObject("ChromeCompany_MoonLook");
        // Moving the rig into the moon's scene means it, along with its volume and MoonSun, is
        // unloaded with that scene and does not follow into the next one.
        SceneManager.MoveGameObjectToScene(rig, scene);
        if (row.sky == "black")
        {
            // A global volume holding only the visual environment, with no sky type, so the sky goes black.
            var volume = rig.AddComponent<Volume>();
            volume.isGlobal = true;
            // The high priority lets this volume win over the moon's own global volumes wherever
            // both set the sky type.
            volume.priority = 90f;
            volume.weight = 1f;
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();
            // Sky type 0 names no sky, so HDRP draws none.
            profile.Add<UnityEngine.Rendering.HighDefinition.VisualEnvironment>().skyType.Override(0);
            volume.sharedProfile = profile;
        }
        // A negative red in the row means the sun lights are left to the game. The same holds for
        // the disc colour below.
        if (row.sunR >= 0f)
        {
            var sun = rig.AddComponent<MoonSun>();
            sun.Colour = new Color(row.sunR, row.sunG, row.sunB, 1f);
        }
        // The moon's own sun discs, found by name. Each has several possible colour properties, so every known one is tried.
        if (row.discR >= 0f)
        {
            var disc = new Color(row.discR, row.discG, row.discB, 1f);
            var names = new List<string>();
            foreach (var root in scene.GetRootGameObjects())
            {
                foreach (var renderer in root.GetComponentsInChildren<Renderer>(true))
                {
                    // Any renderer with "sun" anywhere in its name counts, whatever the case.
                    if (renderer.name.IndexOf("sun", StringComparison.OrdinalIgnoreCase) < 0 || renderer is ParticleSystemRenderer)
                    {
                        continue;
                    }
                    // renderer.materials gives the renderer its own instances, so only these suns
                    // change and not other users of the same material.
                    foreach (var material in renderer.materials)
                    {
                        if (material == null)
                        {
                            continue;
                        }
                        foreach (var property in new[] { "_UnlitColor", "_BaseColor", "_Color", "_TintColor" })
                        {
                            if (material.HasProperty(property))
                            {
                                var was = material.GetColor(property);
                                material.SetColor(property, new Color(disc.r, disc.g, disc.b, was.a)); // keep the falloff's own alpha
                            }
                        }
                        // the glow keeps its own brightness where that is above 1
                        if (material.HasProperty("_EmissiveColor"))
                        {
                            var was = material.GetColor("_EmissiveColor");
                            // Example: a glow peaking at 0.5 is raised to full disc colour (×1),
                            // while one peaking at 3 stays three times the disc colour.
                            var peak = Mathf.Max(1f, was.maxColorComponent);
                            material.SetColor("_EmissiveColor", disc * peak);
                        }
                    }
                    SunDiscs++;
                    if (names.Count < 5)
                    {
                        names.Add(renderer.name + " (" + (renderer.sharedMaterial != null && renderer.sharedMaterial.shader != null ? renderer.sharedMaterial.shader.name : "?") + ")");
                    }
                }
            }
            SunDiscNote = SunDiscs + ": " + string.Join(", ", names.ToArray());
        }
        if (row.props > 0)
        {
            PlaceCover(scene, row, doors);
        }
        Report = row.moon + ": " + Greyed + " material(s) made grey (" + GreyTextures + " picture(s)), " + DoorLamps + " lamp(s) by the doors recoloured, sky " + row.sky + ", sun " + (row.sunR >= 0f ? "recoloured" : "left") + ", " + Groups + " of " + row.props + " group(s) of cover; took " + (Time.realtimeSinceStartup - began).ToString("0.00") + " s";
        Plugin.Log.LogInfo("Moon looks: " + Report);
    }
    static Material GreyOf(Material from, Dictionary<Texture, Texture> pictures, int cap)
    {
        var grey = new Material(from);
        try
        {
            var shader = from.shader;
            for (int n = shader.GetPropertyCount(), i = 0; i < n; i++)
            {
                var name = shader.GetPropertyName(i);
                var lower = name.ToLowerInvariant();
                var kind = shader.GetPropertyType(i);
                if (kind == ShaderPropertyType.Color && !lower.Contains("emissi"))
                {
                    // One brightness for all three, never a change of hue, and the glow left to its own colour.
                    var colour = from.GetColor(name);
                    // Color.grayscale weights the channels by brightness, so for example pure red
                    // (1, 0, 0) becomes about 0.3 grey, not 0.33.
                    var luminance = colour.grayscale;
                    grey.SetColor(name, new Color(luminance, luminance, luminance, colour.a));
                }
                else if (kind == ShaderPropertyType.Texture)
                {
                    var picture = from.GetTexture(name) as Texture2D;
                    // A picture is skipped when either its property name or the picture's own name
                    // carries a NotColour word, so normal maps or masks under odd property names
                    // are still kept.
                    if (picture == null || NotColour.Any(w => lower.Contains(w)) || NotColour.Any(w => (picture.name ?? "").ToLowerInvariant().Contains(w)))
                    {
                        continue;
                    }
                    // A failed picture is stored as null too, so it is not tried again. The
                    // material then keeps the original.
                    if (!pictures.TryGetValue(picture, out var greyPicture))
                    {
                        greyPicture = GreyPicture(picture, cap);
                        pictures[picture] = greyPicture;
                    }
                    if (greyPicture != null)
                    {
                        grey.SetTexture(name, greyPicture);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Moon looks, " + from.name + ": " + ex.Message);
        }
        return grey;
    }
    /// <summary>One picture as grey: drawn through the GPU, halved until it fits the cap, and read back. Nothing is
    /// stored as a file, so no asset is changed.</summary>
    static Texture GreyPicture(Texture2D from, int cap)
    {
        RenderTexture temporary = null;
        var wasActive = RenderTexture.active;
        try
        {
            var width = from.width;
            var height = from.height;
            // A cap of 0 or below keeps the full size. Example: 4096×1024 with a cap of 1024
            // becomes 1024×256, and the aspect is kept.
            while (cap > 0 && (width > cap || height > cap))
            {
                width = Mathf.Max(1, width / 2);
                height = Mathf.Max(1, height / 2);
            }
            // An sRGB target, so the values read back are in the same colour space as the source.
            temporary = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
            Graphics.Blit(from, temporary);
            RenderTexture.active = temporary;
            var grey = new Texture2D(width, height, TextureFormat.RGBA32, true, false)
            {
                name = from.name + "_grey",
                wrapMode = from.wrapMode,
                filterMode = from.filterMode,
                anisoLevel = from.anisoLevel,
            };
            // ReadPixels copies from RenderTexture.active, so it must follow the line above. The
            // finally block puts back what was active before.
            grey.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
            var pixels = grey.GetPixels32();
            for (var i = 0; i < pixels.Length; i++)
            {
                // Weights out of 256 (77 + 150 + 29 = 256), so white stays 255. Example: (255, 0,
                // 0) gives 76.
                var brightness = (byte)((pixels[i].r * 77 + pixels[i].g * 150 + pixels[i].b * 29) >> 8); // photometric, not straight thirds
                pixels[i].r = brightness;
                pixels[i].g = brightness;
                pixels[i].b = brightness;
            }
            grey.SetPixels32(pixels);
            grey.Apply(true, true); // mips again after the re-lighting, and let go of the CPU's copy
            return grey;
        }
        catch (Exception ex)
        {
            Plugin.Log.LogWarning("Moon looks, picture " + from.name + ": " + ex.Message);
            return null; // the material keeps its own picture
        }
        finally
        {
            RenderTexture.active = wasActive;
            if (temporary != null)
            {
                RenderTexture.ReleaseTemporary(temporary);
            }
        }
    }
    /// <summary>Puts down up to the row's number of groups of cover near the moon's outside nodes. Each group needs flat
    /// ground and open space above it. It also keeps clear of the ship, the doors and the other groups.</summary>
    static void PlaceCover(Scene scene, Sheets.ReskinsRow row, EntranceTeleport[] doors)
    {
        // Placement needs the outside AI nodes. A scene without any gets no cover, and Groups
        // stays 0.
        var nodes = GameObject.FindGameObjectsWithTag("OutsideAINode").Where(n => n != null && n.scene == scene).ToArray();
        if (nodes.Length == 0)
        {
            return;
        }
        var parent = new GameObject("ChromeCompany_MoonProps");
        SceneManager.MoveGameObjectToScene(parent, scene);
        // A fixed seed gives the same groups in the same places on every load, as long as the
        // nodes and the ground are unchanged.
        var random = new System.Random(row.propSeed);
        var placed = new List<Vector3>();
        var scale = Mathf.Max(0.2f, row.propScale);
        var reach = 3.2f * scale;
        // The ship's spot is read from the Luna row, whichever moon this is. Distances are
        // measured flat on x and z.
        var ship = new Vector3(Sheets.Moons.Luna.shipX, 0f, Sheets.Moons.Luna.shipZ);
        // At most 300 tries per wanted group, so steep or crowded moons end with fewer groups
        // instead of looping forever.
        for (var tries = 0; tries < row.props * 300 && Groups < row.props; tries++)
        {
            var node = nodes[random.Next(0, nodes.Length)].transform.position;
            var angle = (float)random.NextDouble() * Mathf.PI * 2f;
            // Each spot is reach + 2 to reach + 7 metres from its node. For example, at scale 1
            // that is 5.2 to 10.2 metres.
            var distance = reach + 2f + (float)random.NextDouble() * 5f;
            var at = node + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * distance;
            var turn = (float)random.NextDouble() * 360f;
            var count = random.Next(row.propGroupMin, row.propGroupMax + 1);
            // Every random draw happens before any check that can fail, so each try uses the same
            // amount of the sequence.
            var colour = random.Next(0, Moons.PropColourCount);
            if (!NavMesh.SamplePosition(at, out var onMesh, 5f, NavMesh.AllAreas))
            {
                continue;
            }
            at = onMesh.position;
            // Layer mask 256 is the one layer the ground is cast against. A normal's y of 0.93
            // allows a slope of about 21 degrees.
            if (!Physics.Raycast(at + Vector3.up * 4f, Vector3.down, out var ground, 10f, 256, QueryTriggerInteraction.Ignore) || ground.normal.y < 0.93f)
            {
                continue; // no ground under it, or too steep
            }
            var flat = new Vector3(at.x, 0f, at.z);
            if (Vector3.Distance(flat, ship) < row.propShipClear + reach
                || doors.Any(d => Vector3.Distance(new Vector3(d.transform.position.x, 0f, d.transform.position.z), flat) < row.propDoorClear + reach)
                || placed.Any(p => Vector3.Distance(p, at) < row.propApart))
            {
                continue;
            }
            // the ground all around must be near the height of the middle
            var level = true;
            foreach (var offset in new[] { new Vector3(reach, 0f, 0f), new Vector3(-reach, 0f, 0f), new Vector3(0f, 0f, reach), new Vector3(0f, 0f, -reach) })
            {
                // Each side probe at reach in the four directions must land within 1.1 m of the
                // middle's height.
                if (!Physics.Raycast(at + offset + Vector3.up * 6f, Vector3.down, out var side, 14f, 256, QueryTriggerInteraction.Ignore) || Mathf.Abs(side.point.y - ground.point.y) > 1.1f)
                {
                    level = false;
                    break;
                }
            }
            // The sphere sits one half-reach plus 1.6 m above the ground, so low ground cover does
            // not block a spot but anything in the group's space does.
            if (!level || Physics.CheckSphere(ground.point + Vector3.up * (reach * 0.5f + 1.6f), reach * 0.5f, 33556736, QueryTriggerInteraction.Ignore))
            {
                continue;
            }
            at = ground.point;
            placed.Add(at);
            Groups++;
            // The sink depth is set only for this one build, then put back to the default that
            // other builders expect.
            Moons.GroundSink = row.propSink;
            Moons.BuildGroup(parent.transform, at, turn, random, scale, count, colour, 256, true);
            Moons.GroundSink = 0.06f;
        }
        // The new colliders are pushed to physics at once, so raycasts made this frame already see
        // them.
        Physics.SyncTransforms();
    }
    /// <summary>How many materials were made grey.</summary>
    public static int Greyed;

    /// <summary>How many pictures in those materials were made grey, each once.</summary>
    public static int GreyTextures;

    /// <summary>How many lamps by a moon's doors were recoloured.</summary>
    public static int DoorLamps;

    /// <summary>How many groups of cover were put down.</summary>
    public static int Groups;

    /// <summary>How many scene loads a moon's looks were applied on.</summary>
    public static int Applied;

    /// <summary>How many sun discs were recoloured, with the first few by name and shader.</summary>
    public static string SunDiscNote = "none";

    /// <summary>How many of the moon's own sun discs were given their colours.</summary>
    public static int SunDiscs;
}

/// <summary>Holds the sun lights at one colour while this is in the scene. Everything else about them is left to
/// the game.</summary>
class MoonSun : MonoBehaviour
{
    /// <summary>The colour the suns stay.</summary>
    public Color Colour = Color.white;

    /// <summary>Sets the colour again every frame, after the game has set its own.</summary>
    void LateUpdate()
    {
        var day = TimeOfDay.Instance;
        if (day == null)
        {
            return;
        }
        // The game sets these lights' colours itself during the day. Doing it again in LateUpdate
        // runs after that, so the row's colour is what gets drawn.
        Light[] lights = { day.sunDirect, day.sunIndirect };
        foreach (var light in lights)
        {
            if (light == null)
            {
                continue;
            }
            light.useColorTemperature = false; // its temperature would turn the colour straight back
            // The colour is written only when it differs, so a steady frame costs no set.
            if (light.color != Colour)
            {
                light.color = Colour;
            }
        }
    }
}

/// <summary>Crawler tweaks. A hit within the sheet's rest time of the last one does not stagger it, and it can be
/// made to move faster than normal.</summary>
static class MonsterTweaks
{
    static Sheets.MonstersRow Thumper => Sheets.Monsters.Thumper;

    /// <summary>When each crawler was last hit, by instance.</summary>
    static readonly Dictionary<int, float> hitAt = new Dictionary<int, float>();

    /// <summary>How many hits staggered as usual.</summary>
    public static int Staggers;

    /// <summary>When zero or more, the number of times its speed every crawler moves at, in place of the sheet's.</summary>
    public static float TestTimes = -1f;

    /// <summary>Faster: beside its normal speed, so a value of 1 is the game's own and nothing is done.</summary>
    [HarmonyPatch(typeof(CrawlerAI), "Update")]
    static class ThumperSpeedPatch
    {
        static void Postfix(CrawlerAI __instance)
        {
            var scale = TestTimes >= 0f ? TestTimes : Thumper.speedTimes;
            // Only the owner moves the agent, since the other clients follow its synced position.
            // At or below 1 nothing is done, so this never slows a crawler.
            if (scale <= 1f || __instance.isEnemyDead || __instance.agent == null || !__instance.agent.enabled || !__instance.agent.isOnNavMesh || !__instance.IsOwner || __instance.inSpecialAnimation)
            {
                return;
            }
            if (Irradiated.Is(__instance))
            {
                return;
            }
            // moved on by the extra share of its own velocity, and not at all while it stands still
            var step = __instance.agent.velocity;
            if (step.sqrMagnitude > 0.01f)
            {
                // Adding (scale − 1) times its velocity each frame adds to the agent's own step.
                // For example, at 1.5 a crawler at 6 m/s gains 3 m/s.
                __instance.agent.Move(step * ((scale - 1f) * Time.deltaTime));
            }
        }
    }

    /// <summary>How many hits were spared the stagger.</summary>
    public static int Spared;

    [HarmonyPatch(typeof(CrawlerAI), "HitEnemy")]
    static class ThumperHitPatch
    {
        static void Prefix(CrawlerAI __instance, out Before __state)
        {
            __state = new Before();
            try
            {
                // With no rest time, a dead crawler or an excluded irradiated one, Spare stays
                // false, so the hit staggers as usual and is counted as a stagger.
                if (Thumper.flinchRest <= 0f || __instance.isEnemyDead || (!Thumper.irradiated && Irradiated.Is(__instance)))
                {
                    return;
                }
                var id = __instance.GetInstanceID();
                // The first hit on a crawler is never spared, and every hit restarts the rest
                // time, so steady hits keep being spared.
                __state.Spare = hitAt.TryGetValue(id, out var before) && Time.time - before < Thumper.flinchRest;
                hitAt[id] = Time.time;
                var access = Traverse.Create(__instance);
                __state.Speed = __instance.agent == null ? 0f : __instance.agent.speed;
                // These are read before HitEnemy runs, so the postfix can put back whatever the
                // hit changed.
                __state.Negative = access.Field("agentSpeedWithNegative").GetValue<float>();
                __state.Average = access.Field("averageVelocity").GetValue<float>();
            }
            catch (Exception)
            {
                __state.Spare = false; // and the blow itself is not stayed
            }
        }

        static void Postfix(CrawlerAI __instance, Before __state)
        {
            try
            {
                // A hit that was not spared counts as a stagger even when the prefix returned
                // early.
                if (__state is null || !__state.Spare)
                {
                    Staggers++;
                    return;
                }
                if (__instance.isEnemyDead)
                {
                    return;
                }
                var access = Traverse.Create(__instance);
                if (__instance.agent != null)
                {
                    __instance.agent.speed = __state.Speed;
                }
                access.Field("agentSpeedWithNegative").SetValue(__state.Negative);
                access.Field("averageVelocity").SetValue(__state.Average);
                if (__instance.creatureAnimator != null)
                {
                    // Clearing the trigger stops the hurt animation that HitEnemy queued. The
                    // damage itself still lands.
                    __instance.creatureAnimator.ResetTrigger("HurtEnemy");
                }
                Spared++;
            }
            catch (Exception)
            {
            }
        }
    }

    class Before
    {
        /// <summary>Whether the hit is spared the stagger: inside the rest time.</summary>
        public bool Spare;
        /// <summary>What HitEnemy did to the speed, undone when the hit is spared.</summary>
        public float Speed, Negative, Average;
    }
}
