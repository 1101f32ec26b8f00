/*
 * Three test coroutines on the partial AutoTest component drive a running game and record what
 * they find through Note, with screenshots through Shot and LookShot. WordsOnly feeds typed words
 * to TerminalShop.Handle, then checks the terminal's text colour tags and scroll sizes. DroneOnly
 * and RocketOnly both pull the lever, wait for landing and stand the player about 25 m from the
 * ship. DroneOnly spawns a drone, paces the player in front of it and then shoots it with the Nue;
 * RocketOnly summons a boss, watches two rocket rounds and then spawns reactor props. Static
 * counters are read before each step and reported as differences, so only that step's counts are
 * reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HarmonyLib;
using GameNetcodeStuff;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Clears the cyberware granted by every shop row whose gives is "item", and sets credits
        /// to 20000, so each word is handled with none of those owned and credits to spare.
        /// </summary>
        IEnumerator WordsOnly(Rig rig, PlayerControllerB player)
        {
            // Set first in each of these coroutines and never reset by them, so it stays set after
            // they end.
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            yield return new WaitForSecondsRealtime(2f);
            // The terminal is looked up before the 2 s wait but only checked after it; a missing
            // terminal gives a FAIL note and ends the test.
            if (terminal == null) { Note("FAIL words", "no terminal"); yield break; }
            foreach (Sheets.ShopRow row in Sheets.Shop.All)
                if (row.gives == "item") Cyberware.Revoke(row.grants);
            terminal.groupCredits = 20000;
            // Mixes full names, short forms ("shells", "m221 saratoga"), trailing counts ("light
            // ammo 2"), sell words and the game's own words such as moons, help and scan.
            string[] words = new[] {
                "mantis blades", "kiroshi optics", "subdermal armor", "enhanced processor",
                "militech weapon holster system", "militech m221 saratoga", "m221 saratoga", "nokota d5 copperhead",
                "malorian arms 3516", "tsunami nue", "midnight arms sor-22", "rostovic db-2 testera",
                "baseball bat", "light ammo", "light ammo 2", "heavy ammo", "shotgun shells",
                "shotgun shells 3", "shells", "medium ammo 2", "small ammo",
                "sell mantis blades", "sell kiroshi optics", "moons", "store", "help",
                "pro flashlight", "scan" };
            foreach (string word in words)
            {
                TerminalNode node = TerminalShop.Handle(terminal, word);
                // A null node means the mod did not take the word. Otherwise only the text before
                // the first " | " in Said(node) is kept, so "bought it | 100 left" becomes "bought
                // it", and the next line cuts it to 110 characters.
                string said = node == null ? "(left to the game)" : Said(node).Split(new[] { " | " }, StringSplitOptions.None)[0];
                // The key swaps spaces for underscores, so "light ammo 2" is noted as
                // "words.light_ammo_2".
                Note("words." + word.Replace(" ", "_"), said.Length > 110 ? said.Substring(0, 110) : said);
            }
            // The terminal is opened before these pages are loaded, so LoadNewNode draws them on
            // the screen that Shot captures.
            terminal.BeginUsingTerminal();
            yield return new WaitForSecondsRealtime(1.5f);
            terminal.LoadNewNode(TerminalShop.Handle(terminal, "budget arms"));
            yield return new WaitForSecondsRealtime(1f);
            yield return Shot("terminal_guns");
            terminal.LoadNewNode(TerminalShop.Handle(terminal, "ripperdoc"));
            yield return new WaitForSecondsRealtime(1f);
            yield return Shot("terminal_ripperdoc");
            TMPro.TMP_Text shown = terminal.screenText != null ? terminal.screenText.textComponent : null;
            string text = terminal.screenText != null ? terminal.screenText.text : "";
            // Index of the first white colour tag, or -1, in which case the example part of the
            // note is left out.
            int tag = text.IndexOf("<color=#FFFFFF>");
            // The example takes at most 60 characters from the tag and no more than remain: in 100
            // characters with the tag at 70, it takes 30. GetParsedText is TextMeshPro's text with
            // tags removed, so comparing it with the raw text shows whether the tags are read as
            // markup.
            Note("words.colour", "rich text on the screen: " + (shown != null && shown.richText)
                + "; white name tags in the text: " + System.Text.RegularExpressions.Regex.Matches(text, "<color=#FFFFFF>").Count
                + (tag >= 0 ? "; e.g. " + text.Substring(tag, Math.Min(60, text.Length - tag)).Replace("\n", " ") : "")
                + "; what is drawn starts: " + (shown != null ? shown.GetParsedText().Substring(0, Math.Min(80, shown.GetParsedText().Length)).Replace("\n", " ") : "?"));
            // The ripperdoc page is loaded again after the terminal is quit, and the scroll sizes
            // below are taken from that load.
            terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(1f);
            terminal.LoadNewNode(TerminalShop.Handle(terminal, "ripperdoc"));
            yield return new WaitForSecondsRealtime(1f);
            // Searches every ScrollRect under the bar's root, inactive ones included, for one
            // whose vertical scrollbar is the player's terminal bar; if several match, the last
            // one wins.
            Scrollbar bar = player.terminalScrollVertical;
            ScrollRect scroll = null;
            if (bar != null)
                foreach (ScrollRect s in bar.transform.root.GetComponentsInChildren<ScrollRect>(true))
                    if (s.verticalScrollbar == bar) scroll = s;
            if (scroll == null || scroll.content == null)
                Note("words.scroll", "no scroll view found for the terminal's bar (bar " + (bar != null) + ")");
            else
            {
                // Uses the viewport's height, or the ScrollRect's own rect if it has no viewport.
                // With content 900 tall on a 300 screen, extra is 600, the game figure extra/3 is
                // 200, which is 67% of a screen, and a terminalScroll of 0.25 gives the mod 75.
                // Mathf.Max(1, screen) keeps a zero-height screen from dividing by zero.
                float screen = (scroll.viewport != null ? scroll.viewport : (RectTransform)scroll.transform).rect.height;
                float extra = scroll.content.rect.height - screen;
                Note("words.scroll", "the cyberware list: screen " + screen.ToString("0") + " tall, "
                    + extra.ToString("0") + " more hidden; the game moves " + (extra / 3).ToString("0")
                    + " a notch (" + ((extra / 3) / Mathf.Max(1, screen) * 100).ToString("0")
                    + "% of a screen), the mod " + (screen * Sheets.Gamehud.Hud.terminalScroll).ToString("0")
                    + " (" + (Sheets.Gamehud.Hud.terminalScroll * 100).ToString("0") + "%)");
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }

        IEnumerator DroneOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;
            // Leaves the terminal first if the player is in it.
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            game.currentLevel.currentWeather = (LevelWeatherType)(-1);
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0;
            // Polls once per real second; after more than 120 polls without landing it notes FAIL
            // and stops.
            while (!game.shipHasLanded) { yield return new WaitForSecondsRealtime(1f); if ((waited += 1f) > 120) { Note("FAIL landing", "never landed"); yield break; } }
            yield return new WaitForSecondsRealtime(4f);
            // Turned off only after landing, so the player survives the drone's fire for the rest
            // of the test.
            game.allowLocalPlayerDeath = false;
            Note("drone.plan", Drones.Plan + " | warm-up: " + Warm.Report);
            GameObject[] nodes = round.outsideAINodes.Where(x => x != null).ToArray();
            // Picks the outside node whose distance from the player is nearest 25 m: nodes at 10,
            // 24 and 40 m miss by 15, 1 and 15, so the 24 m node is chosen.
            Vector3 stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, player.transform.position) - 25f)).First().transform.position;
            player.TeleportPlayer(stand + Vector3.up * 0.4f);
            yield return new WaitForSecondsRealtime(1f);
            // Forward is flattened, so both drones spawn 30 m straight ahead at the height of the
            // standing spot.
            Vector3 ahead = player.transform.forward; ahead.y = 0f; ahead.Normalize();
            // Standing still, then walking: walking has to make it notice
            // a player it saw standing.
            int stillBefore = Drone.StillIgnored;
            int sid = Drones.HostSpawn("griffin", stand + ahead * 30f);
            Drone still = Drones.All.FirstOrDefault(x => x.Id == sid);
            yield return new WaitForSecondsRealtime(3f);
            // State after 3 s of standing still; the note expects 0.
            string whileStill = still != null ? "state " + still.State : "none";
            Vector3 p0 = player.transform.position;
            float w0 = Time.time;
            // The player is moved by teleport each frame at 1.5 m/s along the flattened forward,
            // about 3 m in 2 s.
            while (Time.time - w0 < 2f)
            {
                player.TeleportPlayer(p0 + ahead * ((Time.time - w0) * 1.5f) + Vector3.up * 0.1f);
                yield return null;
            }
            yield return new WaitForSecondsRealtime(0.6f);
            Note("drone.stealth", "standing still 3 s: " + whileStill + " (0 wanted), unseen checks "
                + (Drone.StillIgnored - stillBefore) + "; after walking 2 s: state "
                + (still != null ? still.State.ToString() : "none") + " (1-3 wanted)");
            // The first drone is removed so the timed spawn and the later counts belong to the
            // second drone alone.
            if (still != null) Destroy(still.gameObject);
            yield return new WaitForSecondsRealtime(0.5f);
            // HostSpawn is timed with real time in milliseconds, so the cost of building the drone
            // shows up in the note.
            float now = Time.realtimeSinceStartup;
            int id = Drones.HostSpawn("griffin", stand + ahead * 30f);
            Note("drone.pool", Drones.Pooled + " drone model(s) built ahead");
            Note("drone.spawn", "id " + id + " in " + ((Time.realtimeSinceStartup - now) * 1000f).ToString("0") + " ms (cold models " + Drones.ColdModels + ")");
            Drone drone = Drones.All.FirstOrDefault(x => x.Id == id);
            // Walks in a line back and forth in front of the drone.
            Vector3 pace = player.transform.position; float paceAt = Time.time;
            // PingPong(t * 1.2, 2) runs 0 to 2 and back, so the player paces 2 m from where they
            // stood: at 1 s they are 1.2 m out, at 2 s PingPong(2.4, 2) puts them at 1.6 m.
            Action walk = () => player.TeleportPlayer(pace + ahead * Mathf.PingPong((Time.time - paceAt) * 1.2f, 2f) + Vector3.up * 0.05f);
            if (drone == null) { Note("FAIL drone", "not made"); yield break; }

            // With TestOnly set to "dronedot", the Drone component is switched off so the drone
            // stays where it is placed. It is shown 3 m ahead of the camera and then 9 m ahead,
            // facing the player, and the test ends there.
            if (Plugin.TestOnly == "dronedot")
            {
                drone.enabled = false;
                yield return new WaitForSecondsRealtime(0.5f);
                Note("drone.dot", Drone.DotInfo);
                p0 = player.gameplayCamera.transform.position;
                Vector3 ahead2 = player.transform.forward; ahead2.y = 0f; ahead2.Normalize();
                drone.transform.position = p0 + ahead2 * 3f + Vector3.up * 0.4f;
                drone.transform.rotation = Quaternion.LookRotation(-ahead2);
                yield return LookShot(player, drone.transform.position, "drone_dot");

                // and from further off
                drone.transform.position = p0 + ahead2 * 9f + Vector3.up * 1.5f;
                yield return LookShot(player, drone.transform.position, "drone_dot_far");
                yield break;
            }

            w0 = Time.time;
            // 1.5 s of pacing before the state is read.
            while (Time.time - w0 < 1.5f) { walk(); yield return null; }
            Note("drone.found", "state " + drone.State + " (1-3 wanted: it has seen the player), "
                + Vector3.Distance(drone.transform.position, player.transform.position).ToString("0") + " m off, "
                + (drone.transform.position.y - player.transform.position.y).ToString("0") + " m up; renderers "
                + drone.GetComponentsInChildren<Renderer>().Count(r => r.enabled));
            yield return LookShot(player, drone.transform.position, "drone_near");

            // chase it, then fight bursts
            int shots = Drones.Shots, hits = Drones.Hits;
            float t0 = Time.time; string states = ""; float tick = 0f;
            while (Time.time - t0 < 9f)
            {
                walk();
                // Appends one state every 0.25 s, about 36 entries over the 9 s.
                if (Time.time >= tick) { tick = Time.time + 0.25f; states += drone.State.ToString(); }
                yield return null;
            }
            Note("drone.fight", "states every 0.25 s " + states + "; shots in 9 s " + (Drones.Shots - shots)
                + " (bursts of " + ChromeCompany.Sheets.Drones.Griffin.burst + "), landing on the player " + (Drones.Hits - hits)
                + "; moved round between bursts " + drone.Moves + " time(s); health " + drone.Health);
            yield return LookShot(player, drone.transform.position, "drone_fight");

            // shoot it down
            Cyberware.Grant(ChromeCompany.Sheets.Guns.Nue.id);
            WeaponSlots.Dirty();
            AmmoPool.Add("medium", 30);
            rig.Nue.Toggle();
            yield return new WaitForSecondsRealtime(2.2f);
            Transform cam = player.gameplayCamera.transform;
            int fired = 0, downed = Drones.Downed;
            string ranges = "";
            // At most six tries; it stops early once the drone object is gone or its State becomes
            // 4.
            for (int i = 0; i < 6 && drone != null && drone.State != 4; i++)
            {
                // The body turns only in the flat plane. The camera is aimed straight at the drone
                // after the end of the frame, right before TryFire, so the shot uses that aim.
                Vector3 toIt = drone.transform.position - player.transform.position; toIt.y = 0f;
                player.transform.rotation = Quaternion.LookRotation(toIt);
                yield return new WaitForEndOfFrame();
                cam.rotation = Quaternion.LookRotation(drone.transform.position - cam.position);
                if (rig.Nue.TryFire())
                {
                    fired++;
                    // Logs the range and the name of whatever a raycast along the camera's aim
                    // hits within 200 m with the given layer mask, or "->nothing".
                    ranges += Vector3.Distance(cam.position, drone.transform.position).ToString("0") + "m"
                        + (Physics.Raycast(cam.position, cam.forward, out RaycastHit hit, 200f, 1084754248, QueryTriggerInteraction.Ignore)
                            ? "->" + hit.collider.name : "->nothing") + " ";
                }
                // Each try waits the Nue's fire interval plus 0.1 s, so it comes after the gun's
                // interval has passed.
                yield return new WaitForSecondsRealtime(ChromeCompany.Sheets.Guns.Nue.fireInterval + 0.1f);
            }
            yield return new WaitForSecondsRealtime(0.5f);
            Note("drone.bounty", Bounty.Line);
            Note("drone.sparks", "metal marks on monsters " + Impacts.OnEnemies + ", last " + Impacts.Last
                + "; impact sounds " + Impacts.Sounds);
            Note("drone.shot_down", "shots at " + ranges + "(Nue range " + ChromeCompany.Sheets.Guns.Nue.range
                + "); Nue shots fired " + fired + "; downed " + (Drones.Downed - downed)
                + " (1 wanted after 4); hurt " + Drones.Hurt + " time(s)");
            yield return Shot("drone_down");
            yield return new WaitForSecondsRealtime(2f);
        }

        // The boss's rocket and the reactor.
        IEnumerator RocketOnly(Rig rig, PlayerControllerB player)
        {
            // RocketOnly lands and places the player the same way DroneOnly does, except that the
            // 25 m is measured from the ship position saved after landing.
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            StartOfRound.Instance.currentLevel.currentWeather = (LevelWeatherType)(-1);
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0;
            while (!StartOfRound.Instance.shipHasLanded) { yield return new WaitForSecondsRealtime(1f); if ((waited += 1f) > 120) { Note("FAIL landing", "never landed"); yield break; } }
            yield return new WaitForSecondsRealtime(4f);
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            GameObject[] nodes = RoundManager.Instance.outsideAINodes.Where(x => x != null).ToArray();
            Vector3 ship = player.transform.position;
            Vector3 stand = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 25f)).First().transform.position;
            player.TeleportPlayer(stand + Vector3.up * 0.5f);
            yield return new WaitForSecondsRealtime(1f);
            // Presses the smasher as its owner; one second later the boss is read from rig.Bosses,
            // and null gives a FAIL note.
            DevSmasher.Owned = true;
            DevSmasher.Press();
            yield return new WaitForSecondsRealtime(1f);
            Boss boss = rig.Bosses.Boss;
            if (boss == null) { Note("FAIL rocket", "nobody came"); yield break; }

            // Two rounds: standing still, and walking off while it is in
            // the air.
            for (int round = 0; round < 2; round++)
            {
                // Snapshots per round, so each round reports only its own rocket and blast.
                int rocketsBefore = Boss.RocketsFired, blastsBefore = Rocket.BossBlasts;
                float start = Time.time;
                int healthBefore = player.health;
                StartOfRound.Instance.allowLocalPlayerDeath = false;
                // Waits up to 70 s for a rocket. Whenever the boss is within 9 m, the player is
                // moved to the node whose distance from the boss is nearest 30 m.
                while (Time.time - start < 70f && Boss.RocketsFired == rocketsBefore)
                {
                    yield return null;
                    // the player gets put back a node at a time while the
                    // boss comes too close
                    if (Vector3.Distance(boss.Position, player.transform.position) < 9f)
                    {
                        Vector3 back = nodes.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, boss.Position) - 30f)).First().transform.position;
                        player.TeleportPlayer(back + Vector3.up * 0.5f);
                    }
                }
                float firedFrom = Vector3.Distance(boss.Position, player.transform.position);
                Vector3 stoodAt = player.transform.position;
                float flew = Time.time;
                // Death is allowed only while the rocket flies, and health is read again here, so
                // the note shows only the blast's damage.
                StartOfRound.Instance.allowLocalPlayerDeath = true;
                healthBefore = player.health;
                // Waits up to 6 s for the blast. In the walking round, CharacterController.Move
                // pushes the player sideways at 6 m/s, so up to about 36 m.
                while (Time.time - flew < 6f && Rocket.BossBlasts == blastsBefore)
                {
                    yield return null;
                    if (round == 1) player.thisController.Move(player.transform.right * 6f * Time.deltaTime);
                }
                yield return new WaitForSecondsRealtime(0.4f);
                // The blast delay subtracts the extra 0.4 s wait: with flew at 100 and the note at
                // 103.4, it reads 3.0 s.
                Note("rocket." + (round == 0 ? "standing" : "walking"),
                    (Boss.RocketsFired > rocketsBefore ? "fired after " + (flew - start).ToString("0") + " s from " + firedFrom.ToString("0") + " m (" + Boss.LastRocket + ")" : "NOT fired")
                    + "; it went off " + (Rocket.BossBlasts > blastsBefore ? (Time.time - 0.4f - flew).ToString("0.0") + " s later, " + Vector3.Distance(Rocket.LastBossBlast, stoodAt).ToString("0.0") + " m from where the player stood and " + Vector3.Distance(Rocket.LastBossBlast, player.transform.position).ToString("0.0") + " m from where they are" : "never")
                    + "; player health " + healthBefore + " -> " + player.health + " (dead " + player.isPlayerDead + "); his health " + boss.Health);
                // Health is put back to 100 so the second round starts full.
                player.health = 100;
            }
            // The boss is removed before the reactor checks.
            rig.Bosses.Destroy();
            Note("reactor.sheet", "drop only in ship " + ChromeCompany.Sheets.Reactor.Fission.dropOnlyInShip + " (false wanted), alarm volume " + ChromeCompany.Sheets.Reactor.Fission.alarmVolume + " (0.28 wanted)");

            // The reactor's prefab comes from the item catalogue.
            Item lungItem = StartOfRound.Instance.allItemsList.itemsList.Find(i => i != null && i.spawnPrefab != null && i.spawnPrefab.GetComponent<LungProp>() != null);
            if (lungItem == null) Note("FAIL reactor", "no reactor item");
            else
            {
                Vector3 inShip = StartOfRound.Instance.middleOfShipNode.position;
                for (int round = 0; round < 2; round++)
                {
                    // Round 0 places the prop in the middle of the ship, parented to the elevator,
                    // with its in-ship flags set; round 1 places it at the outside spot with no
                    // parent and the flags off.
                    Vector3 at = round == 0 ? inShip + Vector3.up * 0.5f : stand + Vector3.up * 0.5f;
                    GameObject made = UnityEngine.Object.Instantiate(lungItem.spawnPrefab, at, Quaternion.identity, round == 0 ? StartOfRound.Instance.elevatorTransform : null);
                    LungProp lung = made.GetComponent<LungProp>();
                    lung.fallTime = 0f;
                    lung.isInElevator = lung.isInShipRoom = round == 0;
                    // Spawned over the network with destroyWithScene false.
                    made.GetComponent<Unity.Netcode.NetworkObject>().Spawn(false);
                    yield return new WaitForSecondsRealtime(1f);
                    // The alarm count is taken before the carry test, so the note reports only
                    // alarms in the following 3.5 s.
                    int alarms = ReactorClock.Alarms;
                    Reactor.TestCarry(lung);
                    yield return new WaitForSecondsRealtime(3.5f);
                    Note("reactor." + (round == 0 ? "in_ship" : "outside"),
                        "let go of " + (round == 0 ? "inside the ship" : "outside") + ": armed " + Reactor.IsArmed(lung) + " (" + (round == 0 ? "false" : "true") + " wanted), alarm sounded "
                        + (ReactorClock.Alarms - alarms) + " time(s) in 3.5 s");
                }
            }
            // end the round, so the next one starts from the lobby
            StartOfRound.Instance.EndGameServerRpc(0);
            // Waits 12 s after ending the round before the coroutine finishes.
            yield return new WaitForSecondsRealtime(12f);
        }
    }
}
