/*
 * Two test coroutines drive a landed round and report what they find through Note lines and Shot
 * screenshots. Both start the same way: they set Rig.IgnoreInput, leave the terminal, pull the
 * lever, wait up to about 90 seconds for the landing, then turn off local player death. PsychoOnly
 * spawns one Cyber Psycho near the player, holds it still, touches it with and without a running
 * Sandevistan, kills it, and inspects and collects the Compressor it leaves. It then undoes the
 * limit change and checks a boss drop and a host-side spawn. SprintOnly puts the player and a
 * psycho at opposite ends of the outside nodes and samples the psycho's speed every quarter
 * second. Shared counters such as CyberPsycho.Kills and Compressor.Dropped are read as before and
 * after differences.
 */
using System;
using System.Collections;
using System.Linq;
using static ChromeCompany.Sheets.Abilities;
using static ChromeCompany.Sheets.Psycho;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    // CHROMETEST=sprint : lands, stands the player at the outside node nearest the ship, spawns a Cyber
    // Psycho at the farthest one, and times when its run starts and how fast it is.
    // CHROMETEST=psycho : isolates the scare. Spawns a Cyber Psycho just ahead of the player (not the whole
    // enemy table) and walks the player into it. Logs its health, touches with and without a running
    // Sandevistan, the bounty, the item a killed one drops and the limit before and after collecting it.
    internal partial class AutoTest : MonoBehaviour
    {
        private IEnumerator PsychoOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            // A player still in the terminal menu is taken out before the lever is pulled, and the
            // null check keeps this from throwing when no Terminal is found.
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            // Each fixed label is passed whole, leading number included, to BossDirector.RowFor,
            // which is called three times per label. The results are joined into one line of the
            // form "label -> id (psycho N%, both)", with ", both" only when the row's flag is set.
            Note("spawns.rows", string.Join("; ", new[] { "56 Vow", "20 Adamance", "61 March", "7 Dine", "41 Experimentation", "220 Assurance", "21 Offense", "85 Rend", "68 Artifice", "8 Titan", "5 Embrion" }.Select(m => m + " -> " + BossDirector.RowFor(m).id + " (psycho " + BossDirector.RowFor(m).psychoChance + "%" + (BossDirector.RowFor(m).both ? ", both" : "") + ")").ToArray()));

            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            // This polls once per real second. Because waited is incremented before the
            // comparison, the test gives up on the 91st poll, when waited reaches 91.
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 90f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(4f);
            // Local death is turned off so that touches that would kill leave the player alive,
            // which the later "kills" notes rely on.
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            Note("spawns.plan", rig.Bosses.Plan);

            // The limit is captured before any Compressor is collected, so that the aboard note
            // can show the limit before and after.
            int limit0 = Psychosis.Limit;
            var cam = player.gameplayCamera.transform;
            // The facing is flattened and captured once, and every later offset uses it: the spawn
            // is 7 m ahead, the player stands 1.5 m short of the psycho, the player stands 1.3 m
            // short of the Compressor, and the boss is 10 m ahead.
            var ahead = player.transform.forward; ahead.y = 0f;
            CyberPsycho.RequestAt(player.transform.position + ahead.normalized * 7f);
            yield return new WaitForSecondsRealtime(2f);

            // This takes the last Masked in the spawned list as the psycho that was just
            // requested.
            var psycho = RoundManager.Instance.SpawnedEnemies.OfType<MaskedPlayerEnemy>().LastOrDefault();
            var prefab = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null);
            // A Masked prefab's base health is read for comparison and reported as -1 when no
            // loaded EnemyType has a Masked prefab.
            int masked = prefab != null ? prefab.enemyPrefab.GetComponent<MaskedPlayerEnemy>().enemyHP : -1;
            Note("psycho.spawn", CyberPsycho.LastSpawn + "; spawned " + CyberPsycho.Spawned + ", dressed " + CyberPsycho.Dressed);
            // The spawn counters are noted before this check, so a failure still records what the
            // spawner reported.
            if (psycho == null) { Note("FAIL psycho", "no Masked in the level"); yield break; }

            var marker = psycho.GetComponentInChildren<ScanNodeProperties>(true);
            Note("psycho.is", "marked " + CyberPsycho.Is(psycho) + ", health " + psycho.enemyHP + " (a Masked has " + masked + ", sheet x" + Sheets.Psycho.CyberPsycho.healthTimes + "), scan name \""
                + (marker != null ? marker.headerText : "none") + "\", eye light on " + (psycho.maskEyesGlowLight != null && psycho.maskEyesGlowLight.enabled) + ", mask pieces " + (psycho.maskTypes != null ? psycho.maskTypes.Length : 0));

            // The agent speed is zeroed before the ten-frame loop below.
            psycho.agent.speed = 0f;
            // Agent speed is zeroed again on each of ten frames because a freshly spawned Masked
            // sets its agent speed again on its first frames, so a single write above would
            // not hold it still for the touch and the screenshot.
            for (int i = 0; i < 10; i++) { psycho.agent.speed = 0f; yield return null; } // a Masked winds its agent back up on the first frames
            yield return new WaitForEndOfFrame();
            // The camera is aimed 2.2 m above the psycho's root.
            cam.rotation = Quaternion.LookRotation(psycho.transform.position + Vector3.up * 2.2f - cam.position);
            yield return Shot("psycho_seen");

            // The player's own collider is what both touches pass in; it may be null, and the note
            // at the second touch reports its type or "none".
            var mine = player.GetComponent<Collider>();
            // The player is teleported onto the spawn line, 1.5 m short of the psycho on the
            // player's side.
            player.TeleportPlayer(psycho.transform.position - ahead.normalized * 1.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(0.5f);
            // This records the player's and the psycho's state just before the touches, so their
            // outcomes can be read against it.
            Note("psycho.touch_setup", "in ship " + player.isInHangarShipRoom + ", doors closed " + StartOfRound.Instance.hangarDoorsClosed + ", vent animation finished " + psycho.ventAnimationFinished + ", targetable " + psycho.PlayerIsTargetable(player) + ", stunned " + (psycho.stunNormalizedTimer >= 0f));
            // The ability is granted before TryStart, so the first touch happens while the
            // Sandevistan is running, and Shrugged shows whether it was shrugged off.
            Cyberware.Grant(Sheets.Abilities.Sandevistan.id);
            rig.Sandevistan.TryStart();
            psycho.OnCollideWithPlayer(mine);
            Note("psycho.touch_in_berserk", "berserk active " + rig.Sandevistan.Active + ", shrugged off " + CyberPsycho.Shrugged + ", kills " + CyberPsycho.Kills + ", player dead " + player.isPlayerDead);
            // The Sandevistan is stopped before the second touch, so this touch is the unprotected
            // one; one kill is expected in total.
            rig.Sandevistan.Stop(false);
            psycho.OnCollideWithPlayer(mine);
            Note("psycho.touch", "kills " + CyberPsycho.Kills + " (1 wanted; the test keeps the player alive), collider used: " + (mine != null ? mine.GetType().Name : "none"));
            // The ability is revoked only after both touches.
            Cyberware.Revoke(Sheets.Abilities.Sandevistan.id);

            // The bounty is measured as the change in quotaFulfilled across the kill and the 2.5 s
            // wait.
            int quota0 = TimeOfDay.Instance.quotaFulfilled;
            psycho.KillEnemy(false);
            yield return new WaitForSecondsRealtime(2.5f);
            Note("psycho.killed", "dead " + psycho.isEnemyDead + ", quota +" + (TimeOfDay.Instance.quotaFulfilled - quota0) + " (100 wanted), notice \"" + Bounty.Line + "\"");

            Note("compressor.drop", Compressor.LastDrop + "; dropped " + Compressor.Dropped + ", shaped " + Compressor.Shaped);
            // This takes the first grabbable object that Compressor.Is accepts; the test stops
            // here if there is none.
            GrabbableObject comp = FindObjectsOfType<GrabbableObject>().FirstOrDefault(x => Compressor.Is(x));
            if (comp == null) { Note("FAIL compressor", "none in the level"); yield break; }
            var cScan = comp.GetComponentInChildren<ScanNodeProperties>(true);
            // The "parts" count is the number of child transforms named ChromeCompany_Compressor.
            Note("compressor.item", "game item " + comp.itemProperties.itemName + ", scan name \"" + (cScan != null ? cScan.headerText : "none")
                + "\", value " + comp.scrapValue + ", parts " + comp.GetComponentsInChildren<Transform>().Count(x => x.name == "ChromeCompany_Compressor") + ", on the ground " + comp.hasHitGround + ", "
                + Vector3.Distance(comp.transform.position, cam.position).ToString("0.0") + " m away");

            yield return new WaitForSecondsRealtime(1f);
            cam.rotation = Quaternion.LookRotation(comp.transform.position - cam.position);
            yield return new WaitForEndOfFrame();
            yield return Shot("compressor_on_ground");
            // The player stands 1.3 m from the Compressor, on the side opposite the captured
            // facing, before the close-up shot.
            player.TeleportPlayer(comp.transform.position + ahead.normalized * -1.3f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(0.6f);
            yield return new WaitForEndOfFrame();
            cam.rotation = Quaternion.LookRotation(comp.transform.position - cam.position);
            yield return Shot("compressor_close");

            // Collected once while it still lies outside, then again once it counts as in the ship room.
            Note("compressor.left_outside", "collected " + Compressor.HostCollect() + ", limit " + Psychosis.Limit);
            // The first HostCollect result is logged inline while the item lies outside; the flag
            // is then set so the second call sees it as being in the ship room.
            comp.isInShipRoom = true;
            int got = Compressor.HostCollect();
            yield return new WaitForSecondsRealtime(1f);
            Note("compressor.aboard", "collected +" + got + ", limit " + limit0 + " -> " + Psychosis.Limit + ", still in the level " + FindObjectsOfType<GrabbableObject>().Count(x => Compressor.Is(x)));
            // If got is 1, the limit returns to limit0 here.
            Psychosis.RaiseLimit(-got); // put it back so the loop measures itself

            Note("compressor.restored", "limit " + Psychosis.Limit);

            // The other source of the item: a killed Smasher drops one.
            int dropped0 = Compressor.Dropped;
            // The boss is spawned 10 m ahead; the null check below skips the kill when Spawn left
            // no Boss.
            rig.Bosses.Spawn(player.transform.position + ahead.normalized * 10f, false);
            if (rig.Bosses.Boss != null)
            {
                // The kill count is saved, the boss is struck with 100000, and after the wait the
                // saved count is written back under Boss.KillsKey, so this kill does not stay
                // recorded.
                int kills0 = Boss.Kills;
                rig.Bosses.Boss.TakeHit(100000, false);
                yield return new WaitForSecondsRealtime(1.5f);
                Cyberware.SetInt(Boss.KillsKey, kills0);
            }
            // Only the drop count's change since dropped0 is reported.
            Note("compressor.from_smasher", "dropped " + (Compressor.Dropped - dropped0) + " (1 wanted)");

            // A second one, spawned the host's way at an outside node.
            int spawned0 = CyberPsycho.Spawned;
            // This uses the middle entry of the unfiltered node array, with integer division: for
            // 9 nodes it takes index 4.
            CyberPsycho.HostSpawn(RoundManager.Instance.outsideAINodes[RoundManager.Instance.outsideAINodes.Length / 2].transform.position);
            yield return new WaitForSecondsRealtime(1.5f);
            Note("psycho.second", "spawned " + (CyberPsycho.Spawned - spawned0) + ", dressed in all " + CyberPsycho.Dressed + "; " + CyberPsycho.LastSpawn);
        }

        // Stands the player at the outside node nearest the ship, spawns a Cyber Psycho at the farthest
        // one, and measures its stalking and its run against Sheets.Psycho.CyberPsycho.
        private IEnumerator SprintOnly(Rig rig, GameNetcodeStuff.PlayerControllerB player)
        {
            // The setup matches PsychoOnly's: input flag, terminal exit, lever, a landing wait of
            // up to 91 polls, then a 4 s pause and no local death.
            Rig.IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 90f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(4f);
            StartOfRound.Instance.allowLocalPlayerDeath = false;

            // Null nodes are dropped here, so both the nearest and the farthest lookups below work
            // on live nodes only.
            var nodes = RoundManager.Instance.outsideAINodes.Where(x => x != null).ToArray();
            // The player's position just after landing is taken as the ship's position.
            var ship = player.transform.position;
            var stand = nodes.OrderBy(x => Vector3.Distance(x.transform.position, ship)).First().transform.position;
            player.TeleportPlayer(stand, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);

            // The spawn point is the node farthest from where the player now stands, which gives
            // the psycho the longest field to cross.
            CyberPsycho.HostSpawn(nodes.OrderByDescending(x => Vector3.Distance(x.transform.position, stand)).First().transform.position);
            yield return new WaitForSecondsRealtime(2f);
            var psycho = RoundManager.Instance.SpawnedEnemies.OfType<MaskedPlayerEnemy>().LastOrDefault();
            // A Masked without PsychoLook counts as no Cyber Psycho, and the failure note carries
            // LastSpawn.
            var look = psycho != null ? psycho.GetComponent<PsychoLook>() : null;
            if (look == null) { Note("FAIL sprint", "no Cyber Psycho: " + CyberPsycho.LastSpawn); yield break; }

            Note("sprint.start", "psycho " + Vector3.Distance(psycho.transform.position, player.transform.position).ToString("0")
                + " m from the player; sheet: first run after " + Sheets.Psycho.CyberPsycho.sprintAfter + " s, runs " + Sheets.Psycho.CyberPsycho.sprintFor
                + " s at " + Sheets.Psycho.CyberPsycho.sprintTimes + "x the player's walking speed (player movementSpeed " + player.movementSpeed + ")");

            var cam = player.gameplayCamera.transform;
            const float watchFor = 85f;
            float t0 = Time.time;
            float nextNote = 0f;
            float nextTip = 0f;
            float peakStalk = 0f;
            float peakSprint = 0f;
            float sprintStarted = -1f;
            float sprintEnded = -1f;
            float run = 0f;
            var last = psycho.transform.position;
            float lastAt = Time.time;
            float speed = 0f;
            // This holds the previous sample's Sprinting flag, so the loop can detect the start
            // and end of each run.
            bool was = false;

            // The player turns towards the Cyber Psycho to keep it in view while it crosses the field.
            while (Time.time - t0 < watchFor)
            {
                // The wait uses scaled time, as Time.time does, so dt is measured on the same
                // clock.
                yield return new WaitForSeconds(0.25f);
                float dt = Time.time - lastAt;
                if (dt > 0f)
                {
                    var moved = Vector3.Distance(psycho.transform.position, last);
                    // The speed is the distance since the last sample divided by the elapsed time;
                    // for example, 1.5 m over 0.25 s gives 6 m/s.
                    speed = moved / dt;
                    // The run distance grows only on samples taken while sprinting.
                    if (look.Sprinting) run += moved;
                }
                last = psycho.transform.position;
                lastAt = Time.time;
                if (look.Sprinting) peakSprint = Mathf.Max(peakSprint, speed);
                else if (sprintStarted < 0f) peakStalk = Mathf.Max(peakStalk, speed);
                // On a rising edge, nextNote is reset so a speed note is written on this same
                // pass.
                if (look.Sprinting && !was)
                {
                    sprintStarted = Time.time - t0;
                    Note("sprint.begins", "at " + sprintStarted.ToString("0.0") + " s after it appeared, " + look.HuntInfo + ", " + Vector3.Distance(psycho.transform.position, player.transform.position).ToString("0") + " m from the player");
                    nextNote = 0f;
                    yield return Shot("sprint_begins");
                }
                if (!look.Sprinting && was)
                {
                    sprintEnded = Time.time - t0;
                    Note("sprint.ends", "at " + sprintEnded.ToString("0.0") + " s (ran for " + (sprintEnded - sprintStarted).ToString("0.0") + " s, covered " + run.ToString("0") + " m), " + look.HuntInfo);
                }
                was = look.Sprinting;

                float at = Time.time - t0;
                var toward = psycho.transform.position + Vector3.up * 1.2f - cam.position;
                // Only the yaw is turned toward the psycho; near-zero vectors are skipped so
                // LookRotation is never given a zero direction.
                if (toward.sqrMagnitude > 0.01f)
                {
                    var flat = toward; flat.y = 0f;
                    if (flat.sqrMagnitude > 0.01f) player.transform.rotation = Quaternion.LookRotation(flat);
                }
                if (at >= nextNote)
                {
                    // Speed notes come every second while the psycho is running and every 5 s
                    // while it is stalking, each keyed by its whole second.
                    nextNote = at + (look.Sprinting ? 1f : 5f);
                    Note("sprint.speed_at_" + at.ToString("00") + "s",
                        (look.Sprinting ? "RUNNING" : "stalking") + ": moving " + speed.ToString("0.0") + " m/s (speed setting "
                        + psycho.agent.speed.ToString("0.0") + "), " + Vector3.Distance(psycho.transform.position, player.transform.position).ToString("0")
                        + " m from the player, heartbeat " + (psycho.GetComponents<AudioSource>().Any(x => x.clip != null && x.clip.name == "ChromeCompany_Heartbeat" && x.isPlaying) ? "playing" : "silent"));
                }
                if (at >= nextTip)
                {
                    // The on-screen tip refreshes every 2.5 s.
                    nextTip = at + 2.5f;
                    HUDManager.Instance.DisplayTip("CYBER PSYCHO " + (look.Sprinting ? "- RUNNING" : "- stalking"),
                        "Speed " + speed.ToString("0.0") + " m/s. " + Vector3.Distance(psycho.transform.position, player.transform.position).ToString("0") + " m away. " + at.ToString("0") + " s since it appeared.", false, false, "LC_Tip1");
                }
                // sprintEnded holds the latest end, so the watch stops 12 s after a run ends, or
                // at 85 s otherwise.
                if (sprintEnded > 0f && at > sprintEnded + 12f) break;
            }
            // The wanted speed uses a 4 m/s floor; for example, a movementSpeed of 4.6 with a
            // sprintTimes of 2 gives 9.2.
            Note("sprint.summary", "fastest while stalking " + peakStalk.ToString("0.0") + " m/s, fastest while running " + peakSprint.ToString("0.0")
                + " m/s (wanted about " + (Mathf.Max(4f, player.movementSpeed) * Sheets.Psycho.CyberPsycho.sprintTimes).ToString("0.0")
                + "); runs " + PsychoLook.Sprints + ", touches that would have killed " + CyberPsycho.Kills + "; now " + look.HuntInfo);
        }
    }
}
