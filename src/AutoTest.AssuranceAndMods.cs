/*
 * Two scripted test runs that drive a live session and log their findings through Note.
 * AssuranceOnly routes the ship to Assurance, lands it, and reports the sky, the sun rig and the
 * placed props, taking screenshots at set clock times. ModsOnly logs the moon modifier, forces one
 * through the terminal, lands, and then runs a branch chosen by its argument that checks scavs,
 * irradiation, the Cerberus or Adam Smasher. Both take over input through Rig.IgnoreInput, use
 * SetClock to jump the day clock, and finish by sending the ship back to orbit. Census gives both
 * a one-line tally of the live enemies.
 */
using GameNetcodeStuff;
using HarmonyLib;
using System.Collections;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
    /// <summary>
    /// Needs a level whose PlanetName contains "Assurance"; First throws if there is none.
    /// </summary>
    private IEnumerator AssuranceOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        StartOfRound game = StartOfRound.Instance;
        // Leaves the terminal first so that the later teleports and camera shots act on a free
        // player.
        if (player.inTerminalMenu && terminal != null)
            terminal.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2);
        SelectableLevel level = game.levels.First(l => l.PlanetName.Contains("Assurance"));
        game.ChangeLevelServerRpc(level.levelID, terminal.groupCredits);
        yield return new WaitForSecondsRealtime(6);
        // Weather is cleared once routing has settled, so the sky checks see clear conditions.
        level.currentWeather = LevelWeatherType.None;
        Note("assurance.orbit", "orbiting " + game.currentLevel.PlanetName
            + "; monitor: " + game.screenLevelDescription.text.Replace("\n", " / "));
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0f;
        // Polls once a second and gives up after about 150 seconds without a landing, logging the
        // look report instead.
        while (!game.shipHasLanded) {
            yield return new WaitForSecondsRealtime(1);
            if ((waited += 1f) > 150) {
                Note("FAIL landing", "never landed; " + MoonLooks.Report);
                yield break;
            }
        }
        yield return new WaitForSecondsRealtime(4);
        // Stops the local player from dying while being teleported around for the shots.
        game.allowLocalPlayerDeath = false;
        Note("assurance.look", MoonLooks.Report);
        System.Collections.Generic.List<string> sunParts = new System.Collections.Generic.List<string>();
        // Falls back to an empty array when there is no sun animator, so the loop below logs
        // nothing instead of throwing.
        Transform[] ring = TimeOfDay.Instance.sunAnimator != null
            ? TimeOfDay.Instance.sunAnimator.GetComponentsInChildren<Transform>(true)
            : new Transform[0];
        // Each entry reads like "name:TypeA+TypeB", listing every non-Transform component on that
        // child.
        foreach (Transform seat in ring)
            sunParts.Add(seat.name + ":" + string.Join("+", seat.GetComponents<Component>()
                .Where(c => c != null && !(c is Transform)).Select(c => c.GetType().Name).ToArray()));
        Note("assurance.sun", "discs recoloured " + MoonLooks.SunDiscNote
            + " | under the sun animator: " + string.Join("; ", sunParts.ToArray())
            + " | sunlight colour " + (TimeOfDay.Instance.sunDirect != null
            ? TimeOfDay.Instance.sunDirect.color.ToString() : "?"));
        Note("assurance.sun", "direct " + (TimeOfDay.Instance.sunDirect != null
            ? TimeOfDay.Instance.sunDirect.color.ToString() : "-")
            + ", indirect " + (TimeOfDay.Instance.sunIndirect != null
            ? TimeOfDay.Instance.sunIndirect.color.ToString() : "-"));
        // Props are found only by the object name "ChromeCompany_MoonProp".
        GameObject[] props = FindObjectsOfType<Transform>()
            .Where(t => t.name == "ChromeCompany_MoonProp").Select(t => t.gameObject).ToArray();
        EntranceTeleport[] doors = FindObjectsOfType<EntranceTeleport>()
            .Where(e => e.isEntranceToBuilding).ToArray();
        Vector3 ship = game.middleOfShipNode.position;
        // Reports the smallest distance between any prop and any building entrance, the smallest
        // distance from a prop to the ship's middle, and how many props carry a NavMeshObstacle.
        Note("assurance.cover", props.Length + " piece(s)" + (props.Length == 0 ? ""
            : "; nearest to a door " + props.Min(p => doors.Min(d =>
                Vector3.Distance(d.transform.position, p.transform.position))).ToString("0.0")
            + " m, to the ship " + props.Min(p => Vector3.Distance(
                p.transform.position, ship)).ToString("0.0")
            + " m; with carving " + props.Count(p =>
                p.GetComponent<UnityEngine.AI.NavMeshObstacle>() != null)));
        // 720 minutes is noon, so the ground, sky and horizon shots are taken in daylight.
        SetClock(720f);
        yield return new WaitForSecondsRealtime(2);
        player.TeleportPlayer(ship + new Vector3(-14f, 0, 0), false, 0f, false, true);
        yield return new WaitForSecondsRealtime(1);
        // Looks for a navmesh point within 8 m of a spot just beside the ship, across all areas
        // (mask -1), and moves the player onto it if one is found.
        if (UnityEngine.AI.NavMesh.SamplePosition(ship + new Vector3(-16f, -2f, 0), out UnityEngine.AI.NavMeshHit g, 8f, -1)) {
            player.TeleportPlayer(g.position + Vector3.up * 0.3f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1);
        }
        yield return LookShot(player, player.transform.position + new Vector3(-30f, 4, 10), "assurance_ground");
        yield return LookShot(player, player.transform.position + new Vector3(2, 60, 0), "assurance_sky");
        yield return LookShot(player, player.transform.position + new Vector3(60, 25, 60), "assurance_horizon");
        yield return LookShot(player, ship + Vector3.up * 2, "assurance_ship");
        // The entrance with entranceId 0 is the one used as the main door.
        EntranceTeleport main = doors.FirstOrDefault(d => d.entranceId == 0);
        if (main != null && main.entrancePoint != null) {
            // Stands 7 m out along the entrance point's forward direction, lifted 0.3 m so the
            // player does not start inside the ground.
            player.TeleportPlayer(main.entrancePoint.position
                + main.entrancePoint.forward * 7 + Vector3.up * 0.3f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1);
            yield return LookShot(player, main.transform.position + Vector3.up * 2, "assurance_door");
            // 1260 minutes is 9 pm, giving a night shot of the same door before the clock goes
            // back to noon.
            SetClock(1260f);
            yield return new WaitForSecondsRealtime(3);
            yield return LookShot(player, main.transform.position + Vector3.up * 2, "assurance_door_night");
            SetClock(720f);
            yield return new WaitForSecondsRealtime(2);
        }
        if (props.Length > 0)
            {
                // Takes the lowest prop that has a BoxCollider as the subject for the cover shot.
                GameObject post = props.Where(x => x.GetComponent<BoxCollider>() != null)
                    .OrderBy(x => x.transform.position.y).First();
                // The prop's forward direction is flattened onto the horizontal plane so the spot
                // 10 m away stays level with the prop.
                Vector3 along = post.transform.forward;
                along.y = 0;
                along.Normalize();
                Vector3 at = post.transform.position + along * 10;
                // Casts down from 8 m above that spot, up to 30 m, against layer mask 256 only,
                // ignoring triggers; on a hit the player is placed on the ground it found.
                if (Physics.Raycast(at + Vector3.up * 8, Vector3.down, out RaycastHit ray, 30,
                        256, QueryTriggerInteraction.Ignore))
                    at = ray.point;
                player.TeleportPlayer(at + Vector3.up * 0.3f, false, 0f, false, true);
                yield return new WaitForSecondsRealtime(1);
                yield return LookShot(player, post.transform.position, "assurance_cover");
            }
        // Sends the ship back to orbit and waits 14 seconds so the departure finishes before the
        // coroutine returns.
        game.EndGameServerRpc(0);
        yield return new WaitForSecondsRealtime(14);
    }

    /// <summary>
    /// Moves the day clock to a time given in minutes after midnight, on a day that starts at 360
    /// (6 am). For example, with 18 hours and a totalTime of 1080, 720 gives (720 - 360) / 1080 *
    /// 1080 = 360.
    /// </summary>
    private static void SetClock(float minutes)
    {
        TimeOfDay t = TimeOfDay.Instance;
        float to = (minutes - 360f) / (60f * t.numberOfHours) * t.totalTime;
        // globalTime is shifted by the same amount as currentDayTime so the two stay in step.
        t.globalTime += to - t.currentDayTime;
        t.currentDayTime = to;
        // normalizedTimeOfDay is set to match; the line at mods.at_landing turns it back into
        // minutes with the inverse formula.
        t.normalizedTimeOfDay = to / t.totalTime;
    }

    /// <summary>
    /// Returns, for example, "2 Scav, 1 CrawlerAI(out)", or "nothing" when no live enemy is listed.
    /// Null entries are skipped.
    /// </summary>
    private static string Census()
    {
        var counts = new System.Collections.Generic.Dictionary<string, int>();
        foreach (EnemyAI enemy in RoundManager.Instance.SpawnedEnemies)
        {
            if (enemy == null)
                continue;
            // Scavs are grouped under "Scav" whatever their type; enemies outside get the "(out)"
            // suffix, so inside and outside counts stay separate.
            string key = (SpaceScav.Is(enemy) ? "Scav" : enemy.GetType().Name)
                + (enemy.isOutside ? "(out)" : "");
            // TryGetValue leaves n at 0 for a new key, so the first one counts as 1.
            counts.TryGetValue(key, out int n);
            counts[key] = n + 1;
        }
        if (counts.Count == 0)
            return "nothing";
        return string.Join(", ", counts.Select(p => p.Value + " " + p.Key).ToArray());
    }

    /// <summary>
    /// which picks both the modifier forced through the terminal and the branch run after landing.
    /// "scav", "irr" and "cerb" have their own branches, and every other value runs the Adam
    /// Smasher checks.
    /// </summary>
    private IEnumerator ModsOnly(Rig rig, PlayerControllerB player, string which)
    {
        Rig.IgnoreInput = true;
        Terminal terminal = FindObjectOfType<Terminal>();
        StartOfRound game = StartOfRound.Instance;
        if (player.inTerminalMenu && terminal != null)
            terminal.QuitTerminal(true);
        yield return new WaitForSecondsRealtime(2);
        Note("mods.today", MoonMods.LastRoll + " (rolled " + MoonMods.Rolls + " time(s) so far)");
        if (which == "adam") {
            // Rolls weather for 300 made-up days to measure how often each modifier appears, then
            // restores the seed and rolls weather again.
            int seed0 = game.randomMapSeed;
            var seen = new System.Collections.Generic.Dictionary<string, int>();
            int moons = 0, off = 0;
            const int days = 300;
            for (int i = 0; i < days; i++)
            {
                // Each day gets a distinct seed, 1000 plus a multiple of 7919, e.g. day 2 uses
                // 16838.
                game.randomMapSeed = 1000 + i * 7919;
                game.SetPlanetsWeather(0);
                foreach (SelectableLevel level in game.levels)
                    if (level != null && level.spawnEnemiesAndScrap)
                    {
                        // moons counts every moon-day that spawns enemies and scrap, modified or
                        // not, and the percentages below are taken over this count.
                        moons++;
                        if (MoonMods.Of(level, out var r))
                        {
                            seen.TryGetValue(r.name, out int t);
                            seen[r.name] = t + 1;
                            if (level.PlanetName.Contains("Artifice")
                                || level.PlanetName.Contains("Embrion")) off++;
                            // A clash with weather adds 1000 but a clash with a listed moon adds
                            // 1, so one number holds both counts: 2003 means two weather clashes
                            // and three on Artifice or Embrion.
                            if (level.currentWeather != LevelWeatherType.None) off += 1000;
                        }
                    }
            }
            game.randomMapSeed = seed0;
            game.SetPlanetsWeather(0);
            // Percentage is 100 * count / moons; for instance 45 out of 2700 moon-days gives 1.7%.
            Note("mods.odds", "over " + days + " days and " + moons
                + " moon-days: " + string.Join(", ", seen.Select(p =>
                    p.Key + " " + p.Value + " (" + (100f * p.Value / moons).ToString("0.0") + "%)").ToArray())
                + "; on Artifice or Embrion, or together with weather: " + off + " (0 wanted)");
        }
        // "cerb" and any other unknown value map to "rogue".
        string kind = which == "adam" ? "adam" : (which == "scav" ? "scav"
            : (which == "irr" ? "irradiated" : "rogue"));
        // Logs only the third " | "-separated part of the terminal's reply.
        Note("mods.dev", Said(TerminalShop.Handle(terminal, "dev modifier " + kind))
            .Split(new[] { " | " }, System.StringSplitOptions.None)[2]);
        TerminalNode list = terminal.terminalNodes.allKeywords
            .First(k => k.word == "moons").specialKeywordResult;
        // Calls the terminal's TextPostProcess through reflection so the moons list is rendered as
        // the terminal would show it; a null result becomes "".
        string orbit = HarmonyLib.Traverse.Create(terminal)
            .Method("TextPostProcess", new object[] { list.displayText, list }).GetValue<string>() ?? "";
        // Drops everything up to the first space, so "41 Experimentation" becomes
        // "Experimentation"; a name without a space is kept whole, because IndexOf gives -1.
        string own = game.currentLevel.PlanetName.Substring(game.currentLevel.PlanetName.IndexOf(" ") + 1);
        // Keeps only the lines of the rendered moons list that name the current moon.
        Note("mods.terminal", string.Join(" / ", orbit.Split(new[] { "\n" }, System.StringSplitOptions.None)
            .Where(l => l.Contains(own)).ToArray()) + " || monitor: "
            + game.screenLevelDescription.text.Replace("\n", " / "));
        FindObjectOfType<StartMatchLever>().StartGame();
        float waited = 0;
        // Same landing wait as in AssuranceOnly, but it gives up after about 120 seconds.
        while (!game.shipHasLanded) {
            yield return new WaitForSecondsRealtime(1);
            if ((waited += 1) > 120) {
                Note("FAIL landing", "never landed");
                yield break;
            }
        }
        yield return new WaitForSecondsRealtime(4);
        game.allowLocalPlayerDeath = false;
        Note("mods.landed", "weather " + game.currentLevel.currentWeather
            + "; notice \"" + HUDManager.Instance.tipsPanelHeader.text + "\" / \""
            + HUDManager.Instance.tipsPanelBody.text + "\"; plan: " + MoonMods.Plan
            + "; the game may spawn: " + MoonMods.ListsNow
            + "; horde " + Horde.Schedule
            + "; hunters: " + rig.Bosses.Plan
            + "; scavs: " + SpaceScav.Plan
            + "; cerberus: " + CerberusDirector.Plan);
        // Scrap not yet in the ship room; LungProp items are listed apart as the reactor and left
        // out of the totals.
        var left = FindObjectsOfType<GrabbableObject>().Where(g => g != null
            && g.itemProperties != null && g.itemProperties.isScrap
            && !g.isInShipRoom).ToArray();
        var scrap = left.Where(g => !(g is LungProp)).ToArray();
        // The average uses integer division, e.g. 3 pieces worth 100 in all read as 33.
        Note("mods.scrap", scrap.Length + " piece(s) in the facility worth "
            + scrap.Sum(g => g.scrapValue) + " in all, "
            + (scrap.Length == 0 ? "-" : (scrap.Sum(g => g.scrapValue) / scrap.Length).ToString())
            + " each on average, dearest "
            + (scrap.Length == 0 ? "-" : scrap.Max(g => g.scrapValue).ToString())
            + " (" + (scrap.Length == 0 ? "-" : scrap.OrderByDescending(g =>
                g.scrapValue).First().itemProperties.itemName)
            + "); reactor " + string.Join(",", left.Where(g => g is LungProp)
                .Select(g => g.scrapValue.ToString()).ToArray())
            + "; multiplier " + MoonMods.ScrapTimes);
        // Turns the normalized time back into minutes after midnight: 0.5 with 18 hours gives 0.5
        // * 60 * 18 + 360 = 900.
        Note("mods.at_landing", "clock " + (TimeOfDay.Instance.normalizedTimeOfDay * 60
            * TimeOfDay.Instance.numberOfHours + 360).ToString("0") + " min; in the world: " + Census());
        if (which == "scav") {
            // Hours as decimals, so 8.6 is 8:36 and 14.05 is 14:03. Earlier steps wait 6 seconds
            // and later ones 4.
            foreach (float h in new[] { 8.6f, 9.6f, 10.6f, 14.05f, 17.05f, 19.05f })
            {
                SetClock(h * 60f);
                yield return new WaitForSecondsRealtime(h < 11 ? 6 : 4);
                Note("mods.scav_" + h.ToString("0.0"), "groups " + MoonMods.GroupsSpawned
                    + ", drifter groups " + MoonMods.DriftersSpawned
                    + ", bugs " + MoonMods.BugsSpawned + "; game spawners held back " + MoonMods.Blocked
                    + " time(s); last: " + MoonMods.Last + "; in the world: " + Census());
            }
            yield return new WaitForSecondsRealtime(3);
            Note("mods.scav_also", "planned: " + MoonMods.AlsoPlan
                + "; arrived " + MoonMods.AlsoSpawned
                + "; Seeker Mines dressed " + Seeker.Dressed + "; in the world: " + Census());
            Note("mods.minds_before", SpaceScav.GroupCount + " groups: " + SpaceScav.GroupMinds((int)player.playerClientId));
            // Picks the first living scav that is inside the building to provoke.
            ScavLook victim = SpaceScav.AllLooks.FirstOrDefault(l => l != null && l.Masked != null
                && !l.Masked.isEnemyDead && !l.Masked.isOutside);
            if (victim != null)
            {
                // Sorts the distances from the victim to the other living scavs and takes the
                // fourth smallest; with fewer than four others FirstOrDefault gives 0.
                float fourth = SpaceScav.AllLooks.Where(l => l != victim && l.Masked != null
                    && !l.Masked.isEnemyDead).Select(l => Vector3.Distance(l.Masked.transform.position,
                    victim.Masked.transform.position)).OrderBy(x => x).Skip(3).FirstOrDefault();
                // One point of damage on this client only, enough to test whether the victim's
                // group alerts the others.
                victim.Masked.HitEnemyOnLocalClient(1, Vector3.forward, player, false, -1);
                yield return new WaitForSecondsRealtime(1.5f);
                // The allies range shown is the one on the first scav sheet entry.
                Note("mods.minds_after", SpaceScav.GroupMinds((int)player.playerClientId)
                    + "; other groups alerted " + SpaceScav.Alerted + " (allies within " + ChromeCompany.Sheets.Scavs.All[0].alliesRange
                    + " m; the fourth nearest other scav was " + fourth.ToString("0") + " m away)");
            }
        } else if (which == "irr") {
            int irrBefore = player.health;
            int marked0 = Irradiated.Marked;
            float t0 = Time.time;
            // Waits 16 seconds to see ambient irradiation ticks wear down the player's health from
            // the value taken before.
            yield return new WaitForSecondsRealtime(16);
            Note("mods.irr_air", "irradiated from landing " + Reactor.Ambient
                + ", a real blast " + Reactor.Exploded + " (false wanted), haze up " + Reactor.HazeUp
                + "; health " + irrBefore + " -> " + player.health + " in "
                + (Time.time - t0).ToString("0") + " s (" + Reactor.AmbientTicks + " tick(s), one every "
                + ChromeCompany.Sheets.Reactor.Fission.ambientEvery + " s)");
            yield return Shot("mods_irradiated");
            // Looks up the enemy types by their prefab's AI component, because
            // Resources.FindObjectsOfTypeAll also returns loaded assets that are not in the scene.
            var thumper = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null
                && x.enemyPrefab != null && x.enemyPrefab.GetComponent<CrawlerAI>() != null);
            var bug = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null
                && x.enemyPrefab != null && x.enemyPrefab.GetComponent<HoarderBugAI>() != null);
            // Both enemies spawn at the first inside AI node, the bug 2 m to the side, so that
            // Irradiated.Marked can be compared before and after.
            Vector3 place = RoundManager.Instance.insideAINodes[0].transform.position;
            RoundManager.Instance.SpawnEnemyGameObject(place, 0f, -1, thumper);
            RoundManager.Instance.SpawnEnemyGameObject(place + Vector3.right * 2, 0f, -1, bug);
            yield return new WaitForSecondsRealtime(2);
            Note("mods.irr_monsters", "a thumper and a hoarding bug spawned the ordinary way: "
                + (Irradiated.Marked - marked0) + " made irradiated (1 wanted: the thumper; the bug has no "
                + "irradiated kind); last dressed: " + Irradiated.LastDress);
            Note("mods.irr_quest", "reactor contract state unchanged by this: Exploded " + Reactor.Exploded);
        } else if (which == "cerb") {
            int warnings0 = CerberusDirector.Warnings;
            // 594 minutes is 9:54 am, and 781.2 is about 1:01 pm; warnings are counted from the
            // value taken at the start of the branch.
            SetClock(594f);
            yield return new WaitForSecondsRealtime(3);
            Note("mods.cerb_before_10", "warnings " + (CerberusDirector.Warnings - warnings0) + " (0 wanted)");
            SetClock(781.2f);
            yield return new WaitForSecondsRealtime(3);
            Note("mods.cerb_after_1", "warnings " + (CerberusDirector.Warnings - warnings0)
                + " (1 wanted, where this PC has the Cerberus: " + CerberusDirector.Available + ")");
            // Runs the clock to 4 pm and then to 8 pm with 25 seconds at each, letting spawns
            // build up before the census.
            SetClock(960f);
            yield return new WaitForSecondsRealtime(25);
            SetClock(1200f);
            yield return new WaitForSecondsRealtime(25);
            Note("mods.cerb_world", "at 8 pm, in the world: " + Census()
                + "; game spawners held back " + MoonMods.Blocked + " time(s)");
        } else {
            // 834 minutes is 1:54 pm and 841.2 is about 2:01 pm, so the boss is checked just
            // before and just after 2 pm.
            SetClock(834f);
            yield return new WaitForSecondsRealtime(3);
            Note("mods.adam_before_2", "Adam Smasher here: " + (rig.Bosses.Boss != null)
                + " (false wanted)");
            SetClock(841.2f);
            yield return new WaitForSecondsRealtime(4);
            Note("mods.adam_after_2", "Adam Smasher here: " + (rig.Bosses.Boss != null)
                + " (true wanted); horde " + Horde.Schedule + "; drones with him "
                + BossDirector.Escorts + " (2 wanted), flying " + Drones.Count
                + (rig.Bosses.Boss != null && Drones.Count > 0 ? ", nearest "
                + Drones.All.Min(x => Vector3.Distance(x.transform.position,
                    rig.Bosses.Boss.Body.transform.position)).ToString("0") + " m from him" : ""));
            // Removes the boss before leaving so it does not carry into the next round.
            rig.Bosses.Destroy();
        }
        game.EndGameServerRpc(0);
        yield return new WaitForSecondsRealtime(14);
        // Logged after the 14-second wait, once the ship is back in orbit, to show the spawn lists
        // afterwards.
        Note("mods.after", "back in orbit: what the game may spawn: " + MoonMods.ListsNow);
    }
}
