/*
 * Logs, through Note, how selected scrap items and enemy prefabs are built: renderers, meshes,
 * material colours, textures, lights and named child transforms. It then steers the current level
 * onto a dungeon flow whose name contains a given text, pulls the start lever and waits for
 * landing. After landing it logs the flow actually generated, the notable materials under
 * LevelGenerationRoot and the level's lights grouped by colour. Input is switched off through
 * Rig.IgnoreInput at the start, and problems end the coroutine early with a "FAIL ..." note.
 */
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using DunGen;
using GameNetcodeStuff;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
    /// <summary>
    /// The which text is matched case-insensitively as a substring of dungeon flow names, and the
    /// first match wins; with no match the level keeps its own flow list.
    /// </summary>
    private IEnumerator DumpOnly(Rig rig, PlayerControllerB player, string which)
    {
        Rig.IgnoreInput = true;
        var term = Object.FindObjectOfType<Terminal>();
        // The terminal is left before anything else happens; the waits use realtime so they run
        // the same whatever Time.timeScale is.
        if (player.inTerminalMenu && term != null) term.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2f);

        // Formats one material, reading the _BaseColor and _BaseColorMap properties first and
        // falling back to _Color and _MainTex. A missing colour reads as 0,0,0, and glow is shown
        // only above 0.01; for example "Rust [Lit] colour 0.50,0.40,0.10".
        string Paint(Material material)
        {
            if (material == null) return "none";
            var body = material.HasProperty("_BaseColor") ? material.GetColor("_BaseColor")
                     : material.HasProperty("_Color") ? material.GetColor("_Color") : Color.clear;
            var glow = material.HasProperty("_EmissiveColor") ? material.GetColor("_EmissiveColor") : Color.clear;
            var picture = material.HasProperty("_BaseColorMap") ? material.GetTexture("_BaseColorMap")
                        : material.HasProperty("_MainTex") ? material.GetTexture("_MainTex") : null;
            return material.name + " [" + material.shader.name + "] colour " + body.r.ToString("0.00") + "," +
                   body.g.ToString("0.00") + "," + body.b.ToString("0.00") +
                   (glow.maxColorComponent > 0.01f ? " glow " + glow.r.ToString("0.0") + "," + glow.g.ToString("0.0") + "," + glow.b.ToString("0.0") : "") +
                   (picture != null ? " picture " + picture.name + " " + picture.width + "x" + picture.height : "");
        }

        // The scrap in the game: name and worth.
        Note("dump.scrap_names", string.Join(" | ", StartOfRound.Instance.allItemsList.itemsList
            .Where(i => i != null && i.isScrap).Select(i => i.itemName + " " + i.minValue + "-" + i.maxValue).ToArray()));

        // What each named piece of scrap actually looks like: renderers, meshes, materials and lights.
        foreach (var wanted in new[] { "Metal sheet", "Gold bar", "Chemical jug", "Apparatus" })
        {
            // Item names are compared exactly and case-sensitively, and only the first item with
            // that name is dumped.
            var item = StartOfRound.Instance.allItemsList.itemsList.FirstOrDefault(i => i != null && i.itemName == wanted);
            if (item == null || item.spawnPrefab == null) { Note("dump.item_" + wanted, "NOT FOUND"); continue; }
            // The counter gives each renderer of the item its own key, _0, _1 and so on.
            var parts = 0;
            foreach (var renderer in item.spawnPrefab.GetComponentsInChildren<Renderer>(true))
            {
                // Only a MeshFilter is read, so a skinned renderer gets no mesh details.
                var mesh = renderer.GetComponent<MeshFilter>();
                var shared = mesh != null ? mesh.sharedMesh : null;
                Note("dump.item_" + wanted + "_" + parts++, renderer.name + " (" + renderer.GetType().Name + ", on " +
                    (renderer.transform == item.spawnPrefab.transform ? "root" : renderer.transform.parent.name) + ") scale " +
                    renderer.transform.lossyScale.ToString("0.00") + " rot " + renderer.transform.localEulerAngles.ToString("0") +
                    (shared != null ? " mesh " + shared.name + " centre " + shared.bounds.center.ToString("0.000") + " size " +
                        shared.bounds.size.ToString("0.000") + " readable " + shared.isReadable : "") + " :: " +
                    string.Join(" ;; ", renderer.sharedMaterials.Select(Paint).ToArray()));
            }
            foreach (var light in item.spawnPrefab.GetComponentsInChildren<Light>(true))
            {
                // Every light of an item is written under the same "_light" key.
                Note("dump.item_" + wanted + "_light", light.name + " colour " + light.color + " on " + light.transform.parent.name);
            }
        }

        // For each enemy, find its prefab and write down its materials and colours.
        foreach (var wantedEnemy in new[] { "CrawlerAI", "SandSpiderAI", "MouthDogAI", "ForestGiantAI" })
        {
            // FindObjectsOfTypeAll also returns loaded assets that are not in the scene, and the
            // enemy is matched by the runtime class name of its EnemyAI.
            var match = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(t =>
                t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<EnemyAI>() != null &&
                t.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == wantedEnemy);
            if (match == null) { Note("dump.enemy_" + wantedEnemy, "NOT FOUND"); continue; }
            var ai = match.enemyPrefab.GetComponent<EnemyAI>();
            Note("dump.enemy_" + wantedEnemy, match.enemyName + ", health " + ai.enemyHP + ", renderers: " +
                 string.Join(" ## ", match.enemyPrefab.GetComponentsInChildren<Renderer>(true).Select(r =>
                     r.name + " (" + r.GetType().Name + ") :: " + string.Join(" ;; ", r.sharedMaterials.Select(Paint).ToArray())).ToArray()));
            // Named body parts: eyes, teeth, mouths, jaws, heads, tips, feet and claws.
            var transforms = match.enemyPrefab.GetComponentsInChildren<Transform>(true);
            // The pattern matches anywhere in a name, so "forehead" counts as a head, and the list
            // stops at 70 names.
            Note("dump.enemy_" + wantedEnemy + "_parts", string.Join(", ", transforms
                .Where(t => Regex.IsMatch(t.name, "eye|teeth|tooth|mouth|jaw|head|tip|foot|claw", RegexOptions.IgnoreCase))
                .Select(t => t.name + "<" + (t.parent != null ? t.parent.name : "") + ">" + t.lossyScale.x.ToString("0.0")).Take(70).ToArray()));
            // Bare leaf transforms with no renderer, collider or sound.
            Note("dump.enemy_" + wantedEnemy + "_ends", string.Join(", ", transforms
                .Where(t => t.childCount == 0 && t.GetComponent<Renderer>() == null && t.GetComponent<Collider>() == null && t.GetComponent<AudioSource>() == null)
                .Select(t => t.name + "<" + (t.parent != null ? t.parent.name : "") + ">").Take(70).ToArray()));
            // Colours are written with Color's default ToString format.
            Note("dump.enemy_" + wantedEnemy + "_lights", string.Join(", ", match.enemyPrefab.GetComponentsInChildren<Light>(true)
                .Select(l => l.name + " " + l.color).ToArray()));
        }

        var round = RoundManager.Instance;
        // Writes each flow with its index, which is the number the level's flow list refers to.
        Note("dump.flows", string.Join(" | ", round.dungeonFlowTypes.Select((f, i) =>
            i + "=" + (f.dungeonFlow != null ? f.dungeonFlow.name : "none")).ToArray()));
        // FindIndex returns -1 when no flow name contains which.
        var target = System.Array.FindIndex(round.dungeonFlowTypes, f =>
            f.dungeonFlow != null && f.dungeonFlow.name.IndexOf(which, System.StringComparison.OrdinalIgnoreCase) >= 0);
        var level = StartOfRound.Instance.currentLevel;
        // A single entry with rarity 300 leaves generation only this flow to choose.
        if (target >= 0) level.dungeonFlowTypes = new IntWithRarity[] { new IntWithRarity(target, 300) };
        // The weather is cleared before landing.
        level.currentWeather = LevelWeatherType.None;
        Note("dump.landing", level.PlanetName + " with flow " + target + " (" + which + ")");
        // Pulling the lever through StartGame starts the landing.
        Object.FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        // The loop checks once a second; after the 121st wait the counter reaches 121, passes the
        // 120 limit, and the coroutine stops with a FAIL note.
        while (!StartOfRound.Instance.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(3f);
        // Reads back the flow the generator really used, to check the override took effect; "?"
        // means a link in the chain was null.
        Note("dump.flow_used", round.dungeonGenerator != null && round.dungeonGenerator.Generator != null &&
            round.dungeonGenerator.Generator.DungeonFlow != null ? round.dungeonGenerator.Generator.DungeonFlow.name : "?");

        // GameObject.Find only finds active objects.
        var root = GameObject.Find("LevelGenerationRoot");
        if (root == null) { Note("FAIL dump", "no LevelGenerationRoot"); yield break; }
        var materials = new System.Collections.Generic.Dictionary<Material, System.Collections.Generic.List<Renderer>>();
        // Each material maps to the renderers that use it; a renderer that has the same material
        // in two slots is added twice.
        foreach (var renderer in root.GetComponentsInChildren<Renderer>(true))
            foreach (var material in renderer.sharedMaterials)
                if (material != null)
                    (materials.TryGetValue(material, out var list) ? list : materials[material] = new System.Collections.Generic.List<Renderer>()).Add(renderer);
        // Any material that is yellow by value, glows blue, or is on anything named for a rail, door, catwalk or
        // light gets named, with where it appears.
        var yellowHits = 0;
        // Materials are visited from most used to least used.
        foreach (var pair in materials.OrderByDescending(p => p.Value.Count))
        {
            var m = pair.Key;
            // Without _BaseColor the colour is grey, whose saturation of 0 can never count as
            // yellow.
            var colour = m.HasProperty("_BaseColor") ? m.GetColor("_BaseColor") : Color.grey;
            var glow = m.HasProperty("_EmissiveColor") ? m.GetColor("_EmissiveColor") : Color.black;
            Color.RGBToHSV(colour, out var hue, out var sat, out var val);
            Color.RGBToHSV(glow, out _, out _, out var gval);
            // A hue between 0.08 and 0.2 counts as yellow; for example (1, 0.8, 0) has hue 0.133
            // and saturation 1, so it qualifies.
            var isYellow = sat > 0.3f && hue > 0.08f && hue < 0.2f;
            // Glow counts as blue when its strongest part is over 0.05 and blue is more than 1.2
            // times red; for example (0.1, 0.1, 0.5).
            var isBlue = glow.maxColorComponent > 0.05f && glow.b > glow.r * 1.2f;
            // Only the first renderer's name is checked, together with the material's name.
            var named = Regex.IsMatch(m.name + " " + pair.Value[0].name, "rail|door|yellow|catwalk|light|lamp|bulb|lantern|blue", RegexOptions.IgnoreCase);
            if (!isYellow && !isBlue && !named) continue;
            // The check happens before the increment, so up to 91 notes are written, keyed 01 to
            // 91.
            if (yellowHits++ > 90) break;
            Note("dump.mat_" + yellowHits.ToString("00"), (isYellow ? "YELLOW " : "") + (isBlue ? "BLUEGLOW " : "") + Paint(m) + " x" + pair.Value.Count + " on " +
                string.Join(", ", pair.Value.Select(r => r.name + "<" + (r.transform.parent != null ? r.transform.parent.name : "") + ">").Distinct().Take(4).ToArray()));
        }
        // And the lights, grouped by colour, most common first.
        yellowHits = 0;
        // Colours are rounded to one decimal before grouping, so similar lights share a group.
        foreach (var group in root.GetComponentsInChildren<Light>(true)
            .GroupBy(l => l.color.r.ToString("0.0") + "," + l.color.g.ToString("0.0") + "," + l.color.b.ToString("0.0"))
            .OrderByDescending(g => g.Count()))
        {
            // The counter starts again from zero and caps the output at 25 groups, keyed 01 to 25.
            if (yellowHits++ >= 25) break;
            // Each group lists up to five distinct light names, each as
            // light<parent<grandparent>>.
            Note("dump.light_" + yellowHits.ToString("00"), group.Key + " x" + group.Count() + " on " +
                string.Join(", ", group.Select(l => l.name + "<" + (l.transform.parent != null ? l.transform.parent.name : "") + "<" +
                    (l.transform.parent != null && l.transform.parent.parent != null ? l.transform.parent.parent.name : "") + ">>").Distinct().Take(5).ToArray()));
        }
        // The count is of distinct materials, not of renderers.
        Note("dump.done", materials.Count + " materials under the level");
    }
}
