/*
 * Three coroutines run scripted in-game checks and record each result as a labelled Note, with
 * Shot used for screenshots. RoleGuest follows a connected player through a round. It waits for
 * credits, buys through TerminalShop.Handle, then polls every quarter second and notes only
 * changes: landing, network counters, quota, credits, health, boss state, horde music and a forced
 * death. SorOnly and KatanaOnly each revoke every shop grant, set credits to 1000, buy one weapon
 * and exercise it. SorOnly fires at a spawned enemy and measures the bolt cycle; KatanaOnly swings
 * the blade and takes a screenshot with the lights off. Each routine sets Rig.IgnoreInput first
 * and needs a Terminal in the scene, since it is used without a null check.
 */
using System.Collections;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
    /// <summary>
    /// Polls shared state and turns each change into one note. Boss, berserk and death steps each
    /// run once, guarded by boolean flags, and a totals note is written however the loop ends.
    /// </summary>
    private IEnumerator RoleGuest(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();
        Note("guest.joined", "player " + player.playerClientId + ", channel open " + Net.Bound
            + ", decides shared things " + Net.IsHost + ", owns "
            + Shop.All.Count(r => r.gives == "item" && Cyberware.Has(r.grants))
            + " items, sanity " + Psychosis.Value.ToString("0"));
        // Waits in half-second steps for at least 900 credits but gives up when the count passes
        // 60 s. After 121 waits, waited is 60.5, so the loop breaks and the purchases below go
        // ahead anyway.
        float waited = 0;
        while (terminal.groupCredits < 900)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            if ((waited += 0.5f) > 60f) break;
        }
        // A null result from Handle is reported as "(not ours)". Otherwise the text is trimmed, CR
        // is dropped and LF becomes " | ", so "A\r\nB" is noted as "A | B" on one line.
        string Buy(string s)
        {
            var n = TerminalShop.Handle(terminal, s);
            return n == null ? "(not ours)" : n.displayText.Trim().Replace("\r", "").Replace("\n", " | ");
        }
        Note("guest.buy_bat", "credits seen " + terminal.groupCredits + "; " + Buy("bat"));
        Note("guest.buy_berserk", Buy("berserk"));
        bool landed = false, bossSeen = false, bossHit = false, musicSeen = false, berserkUsed = false,
             died = false;
        // Baselines for the change checks below. shots and blasts mirror Net.Seen[3] and
        // Net.Seen[4], the counters the totals note labels as shots and blasts.
        int quota = TimeOfDay.Instance.quotaFulfilled, shots = 0, blasts = 0, health = player.health, credits = terminal.groupCredits;
        // berserkAt of -1 means no berserk window is open. nextBossNote limits repeat boss notes
        // to one per second while the state is unchanged.
        float bossSince = 0, musicSince = 0, berserkAt = -1, nextBossNote = 0;
        int healthAtBerserk = 0;
        string bossState = "";
        float started = Time.unscaledTime;
        // Runs for up to 330 s of unscaled real time, so time scaling in the game does not shorten
        // or stretch it.
        while (Time.unscaledTime - started < 330f)
        {
            yield return new WaitForSecondsRealtime(0.25f);
            var nm = Unity.Netcode.NetworkManager.Singleton;
            // Losing the connection ends the polling early, but the totals note after the loop is
            // still written.
            if (nm == null || !nm.IsConnectedClient) { Note("guest.disconnected", "the host has gone"); break; }
            if (!landed && StartOfRound.Instance.shipHasLanded)
            {
                landed = true;
                Note("guest.landed", "sanity " + Psychosis.Value.ToString("0") + ", load " + Psychosis.Load);
            }
            // The assignment inside the note updates the baseline and prints the new count, such
            // as "3 so far", in one step.
            if (Net.Seen[3] != shots)
                Note("guest.shot_seen", (shots = Net.Seen[3]) + " so far");
            if (Net.Seen[4] != blasts)
                Note("guest.blast_seen", (blasts = Net.Seen[4]) + ", " + Vector3.Distance(
                    player.transform.position, StartOfRound.Instance.allPlayerScripts[0].transform.position).ToString("0.0") + " m from the host");
            if (TimeOfDay.Instance.quotaFulfilled != quota)
                Note("guest.quota", quota + " -> " + TimeOfDay.Instance.quotaFulfilled + ", notice \"" + Bounty.Line + "\"");
            // The baseline is refreshed only after the comparison; doing it first would hide every
            // change.
            quota = TimeOfDay.Instance.quotaFulfilled;
            if (terminal.groupCredits != credits)
                Note("guest.credits", credits + " -> " + terminal.groupCredits);
            credits = terminal.groupCredits;
            if (player.health != health)
                Note("guest.health", health + " -> " + player.health + (rig.Sandevistan.Active ? " (BERSERK ACTIVE - wrong)" : ""));
            health = player.health;
            var boss = rig.Bosses.Boss;
            if (boss != null)
            {
                // The first sighting stamps bossSince, which times the hit below, and polling
                // resumes only once the Shot yield completes.
                if (!bossSeen) { bossSeen = true; bossSince = Time.unscaledTime;
                    Note("guest.boss_appeared", "decides " + boss.Authority + ", model " + boss.HasModel + ", " + Where(boss));
                    yield return Shot("guest_boss"); }
                // Notes come on a state change, or otherwise at most once a second. With an
                // unchanged state noted at t, the next note comes on the first quarter-second poll
                // at or after t+1.
                if (boss.StateName != bossState || Time.unscaledTime >= nextBossNote)
                { bossState = boss.StateName; nextBossNote = Time.unscaledTime + 1f;
                    Note("guest.boss", Where(boss) + ", " + Vector3.Distance(boss.Position, player.transform.position).ToString("0.0") + " m from me"); }
                // One test hit, 2.5 s after the boss was first seen and only while it is alive.
                // The 0.6 s wait lets the health shown update before it is compared with the value
                // saved before the hit.
                if (!bossHit && Time.unscaledTime - bossSince > 2.5f && boss.Alive)
                {
                    bossHit = true;
                    float was = boss.Health;
                    boss.TakeHit(5, false);
                    yield return new WaitForSecondsRealtime(0.6f);
                    Note("guest.boss_hit", "hit him for 5: health shown " + was + " -> " + boss.Health + " once the host answered");
                }
                // Berserk starts once, after the first message counted in Net.Seen[6] (labelled
                // boss hurts), and only if the player is alive. The start time and health are
                // saved for the closing note.
                if (!berserkUsed && Net.Seen[6] > 0 && !player.isPlayerDead)
                {
                    berserkUsed = true;
                    berserkAt = Time.unscaledTime; healthAtBerserk = player.health;
                    Note("guest.berserk", "started " + rig.Sandevistan.TryStart() + " at health " + player.health);
                }
            }
            else if (bossSeen && bossState != "gone") { bossState = "gone"; Note("guest.boss", "gone"); }
            // The window lasts the sheet's Sandevistan duration. Resetting berserkAt to -1 means
            // the result is noted only once.
            if (berserkAt > 0 && Time.unscaledTime - berserkAt > Sheets.Abilities.Sandevistan.duration)
            {
                Note("guest.berserk_over", "health " + healthAtBerserk + " -> " + player.health
                    + " during it, hits turned away " + PlayerDamagePatch.Blocked
                    + ", messages BossHurt received " + Net.Seen[6]);
                berserkAt = -1;
            }
            // Horde music sets the start of a 4 s countdown to the scripted death below.
            if (!musicSeen && HordeMusic.Playing) { musicSeen = true; musicSince = Time.unscaledTime;
                Note("guest.horde", "music " + HordeMusic.State); }
            // Four seconds after the music starts, the player is killed once. Credits and owned
            // items are read before the kill and again 2 s later so the death's effects can be
            // compared.
            if (musicSeen && !died && Time.unscaledTime - musicSince > 4f)
            {
                died = true;
                int before = terminal.groupCredits;
                Note("guest.dying", "owns " + Shop.All.Count(r => r.gives == "item" && Cyberware.Has(r.grants))
                    + " items, credits " + before);
                if (!player.isPlayerDead) player.KillPlayer(Vector3.zero);
                yield return new WaitForSecondsRealtime(2f);
                Note("guest.died", "dead " + player.isPlayerDead + ", sale raised " + rig.DeathSale
                    + ", owns " + Shop.All.Count(r => r.gives == "item" && Cyberware.Has(r.grants))
                    + " items, credits " + before + " -> " + terminal.groupCredits
                    + ", music " + HordeMusic.State);
            }
        }
        // The keys 1 to 7 of Net.Seen are read here with their labels, next to the total sent and
        // received.
        Note("guest.totals", "messages received " + Net.Received + " (boss updates "
            + Net.Seen[5] + ", boss hurts " + Net.Seen[6]
            + ", boss voice " + Net.Seen[7]
            + ", quota " + Net.Seen[1] + ", horde " + Net.Seen[2]
            + ", shots " + Net.Seen[3] + ", blasts " + Net.Seen[4] + "), sent " + Net.Sent);
    }

    /// <summary>
    /// A single-player check of the Sor weapon: purchase, holster counts, landing, aim and fire at
    /// a spawned enemy, bolt-cycle hand tracking, fire rate and reload.
    /// </summary>
    private IEnumerator SorOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();
        // Leaves the terminal before the 2 s settle, so the scripted purchases below do not start
        // with the player still in the terminal menu.
        if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal();
        yield return new WaitForSecondsRealtime(2f);
        // Revoking every shop grant first means the holster counts below reflect only what this
        // routine buys.
        foreach (var row in Shop.All) Cyberware.Revoke(row.grants);
        terminal.groupCredits = 1000;
        Note("sor.buy", TerminalShop.Handle(terminal, "sor22").displayText.Trim().Replace("\r", "").Replace("\n", " | "));
        Note("sor.holsters", Carry.Used + " / " + Carry.Max + ", over " + Carry.Over);
        // The bat is bought only to read the holster count with a second item, and it is revoked
        // straight after.
        TerminalShop.Handle(terminal, "bat");
        Note("sor.holsters_with_bat", Carry.Used + " / " + Carry.Max + ", over " + Carry.Over);
        Cyberware.Revoke(Sheets.Weapons.BaseballBat.id);

        var lever = FindObjectOfType<StartMatchLever>();
        lever.StartGame();
        float waited = 0;
        // Polls once a second for landing. Past 90 s it notes a failure and ends the routine.
        while (!StartOfRound.Instance.shipHasLanded)
        {
            yield return new WaitForSecondsRealtime(1f);
            if ((waited += 1f) > 90f) { Note("FAIL landing", "never landed"); yield break; }
        }
        yield return new WaitForSecondsRealtime(3f);
        // Set once landed, so nothing later in the run can kill the local player.
        StartOfRound.Instance.allowLocalPlayerDeath = false;

        Note("sor.view_model", rig.Sor.HasViewModel);
        rig.Sor.Toggle();
        yield return new WaitForSecondsRealtime(1.8f);
        Note("sor.deployed", rig.Sor.Deployed + " (" + rig.Sor.StateName + "), meshes " + rig.Sor.MeshesDrawn
            + ", magazine " + rig.Sor.Magazine + " / reserve " + rig.Sor.Reserve);
        Note("sor.left_forearm_bones", rig.Sor.BonesLike("LeftForeArm"));
        var handBones = rig.Sor.BonesLike("LeftHand");
        // Capped at 600 characters to keep the note bounded.
        Note("sor.left_hand_bones", handBones.Length > 600 ? handBones.Substring(0, 600) : handBones);
        Note("sor.left_roll_bones", rig.Sor.BonesLike("Roll") + " || twist: " + rig.Sor.BonesLike("Twist"));
        Note("sor.wrists", rig.Sor.WristInfo);
        Note("sor.idle_hand", "left hand to Cyberpunk's grip marker: " + rig.Sor.BoneGap("LeftHand", "arm_left_ik") + " cm, turned " + rig.Sor.BoneTurn("LeftHand", "arm_left_ik").ToString("0")
            + " degrees; marker chain: " + rig.Sor.BoneChain("arm_left_ik")
            + "; forearm to hand turn " + rig.Sor.BoneTurn("LeftForeArm", "LeftHand").ToString("0"));
        yield return Shot("sor_idle");

        var camera = player.gameplayCamera.transform;
        // Scans every loaded EnemyType and takes the first whose prefab carries MouthDogAI; null
        // if none is loaded.
        var giantType = Resources.FindObjectsOfTypeAll<EnemyType>()
            .FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<MouthDogAI>() != null);
        var nodes = RoundManager.Instance.outsideAINodes;
        Vector3 at = Vector3.zero;
        bool clear = false;
        // Outside nodes are tried nearest first. Nodes closer than 12 m are skipped, and so is any
        // whose line from the camera to 3 m above it hits a collider in the mask. With nodes at 8,
        // 15 and 20 m, the 8 m node is skipped and the 15 m node is taken if its line is clear.
        foreach (var n in nodes.Where(x => x != null).OrderBy(x => Vector3.Distance(x.transform.position, camera.position)))
        {
            if (Vector3.Distance(n.transform.position, camera.position) < 12f) continue;
            if (Physics.Linecast(camera.position, n.transform.position + Vector3.up * 3f,
                StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)) continue;
            at = n.transform.position; clear = true; break;
        }
        if (giantType == null || !clear)
        {
            Note("FAIL grad", "could not place a forest giant in view");
            yield break;
        }
        // After a 2 s wait, the enemy is taken as the last MouthDogAI in the spawned list, on the
        // assumption that it is this spawn.
        RoundManager.Instance.SpawnEnemyGameObject(at, 0f, -1, giantType);
        yield return new WaitForSecondsRealtime(2f);
        var giant = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is MouthDogAI);
        if (giant == null) { Note("FAIL grad", "giant did not spawn"); yield break; }
        Note("sor.giant_placed", "asked for " + at.ToString("0") + " (" + Vector3.Distance(at, camera.position).ToString("0")
            + " m), he is at " + giant.transform.position.ToString("0") + " (" + Vector3.Distance(giant.transform.position, camera.position).ToString("0")
            + " m), player at " + player.transform.position.ToString("0") + ", camera forward " + camera.forward.ToString("0.00"));

        // At most five attempts; the loop stops sooner once the enemy is dead.
        int hp0 = giant.enemyHP, shots = 0, quota0 = TimeOfDay.Instance.quotaFulfilled;
        while (!giant.isEnemyDead && shots < 5)
        {
            // The agent speed is zeroed before each shot, and every frame during the bolt
            // sampling, so the target stays put while it is aimed at.
            giant.agent.speed = 0;
            var detect = giant.GetComponentInChildren<EnemyAICollisionDetect>();
            var hitShape = detect != null ? detect.GetComponent<Collider>() : null;
            // The camera is aimed after the end-of-frame wait and just before firing. It points at
            // the center of the collision collider's bounds, or at 3 m above the root if there is
            // no collider.
            yield return new WaitForEndOfFrame();
            camera.rotation = Quaternion.LookRotation(
                (hitShape != null ? hitShape.bounds.center : giant.transform.position + Vector3.up * 3f) - camera.position);
            int before = giant.enemyHP;
            Note("sor.aim_" + (shots + 1), "camera forward " + camera.forward.ToString("0.00") + ", wanted "
                + ((hitShape != null ? hitShape.bounds.center : giant.transform.position) - camera.position).normalized.ToString("0.00")
                + ", player controlled " + player.isPlayerControlled + ", in terminal " + player.inTerminalMenu);
            Note("sor.bullet_path_" + (shots + 1), rig.Sor.DescribeRay() + "; hit shape "
                + (hitShape != null ? hitShape.name + " " + hitShape.bounds.size.ToString("0.0") + " enabled " + hitShape.enabled : "none"));
            // shots counts attempts, so a refused TryFire still uses one of the five.
            bool fired = rig.Sor.TryFire(); shots++;
            yield return new WaitForEndOfFrame();

            Note("sor.shot_" + shots, "fired " + fired + ", dog health " + before + " -> " + giant.enemyHP + ", " + Vector3.Distance(camera.position, giant.transform.position).ToString("0") + " m away");
            // The bolt cycle is measured only after the first shot.
            if (shots == 1)
            {
                // The action, watched across one whole cycle: how far the hand strays from where it
                // rests on the grip, whether it ever lets go, and what its knuckles get to while the
                // bolt handle is back. Read continuously, because all of it happens between frames.
                float rest = 0, far = 0, markRest = 0, markFar = 0, handOff = 0, heldFor = 0, heldWorst = 0;
                // BoneGap returns text; if it fails to parse, the rest value stays 0 and later
                // deviations are measured from 0.
                float.TryParse(rig.Sor.BoneGap("LeftHand", "WeaponRight"), out rest);
                float.TryParse(rig.Sor.BoneGap("arm_left_ik", "WeaponRight"), out markRest);
                Note("sor.weapon_bones", rig.Sor.BonesLike("w:"));
                Note("sor.arm", "upper " + rig.Sor.BoneGap("LeftArm", "LeftForeArm") + " cm + fore " + rig.Sor.BoneGap("LeftForeArm", "LeftHand")
                    + " cm; rest: hand in gun space " + rig.Sor.BoneIn("LeftHand", "WeaponRight") + ", marker " + rig.Sor.BoneIn("arm_left_ik", "WeaponRight"));
                string series = ""; float seriesNext = 0f, seriesStart = Time.unscaledTime;
                // Eight windows of 0.35 s, sampled every frame, cover about 2.8 s of frames.
                // Screenshots are taken only after the first four windows, and each one adds time
                // that is not sampled.
                for (int still = 0; still < 8; still++)
                {
                    for (float t = 0; t < 0.35f; t += Time.unscaledDeltaTime)
                    {
                        // Each value keeps its worst case: the largest distance from rest for the
                        // hand and the marker, the largest hand-to-marker gap, and the largest
                        // knuckle-to-handle gap while BoltHeld. With a rest of 4.0 and a reading
                        // of 6.5, far becomes 2.5.
                        if (float.TryParse(rig.Sor.BoneGap("LeftHand", "WeaponRight"), out float d)) far = Mathf.Max(far, Mathf.Abs(d - rest));
                        if (float.TryParse(rig.Sor.BoneGap("arm_left_ik", "WeaponRight"), out float m)) markFar = Mathf.Max(markFar, Mathf.Abs(m - markRest));
                        if (float.TryParse(rig.Sor.BoneGap("LeftHand", "arm_left_ik"), out float o)) handOff = Mathf.Max(handOff, o);
                        giant.agent.speed = 0;
                        if (rig.Sor.BoltHeld) { heldFor += Time.unscaledDeltaTime;
                            if (float.TryParse(rig.Sor.BoneGap("LeftHandMiddle1", "w:handle"), out float k)) heldWorst = Mathf.Max(heldWorst, k); }
                        // The text series gets one entry at most every 0.12 s, while the worst
                        // cases above are still updated every frame.
                        if (Time.unscaledTime >= seriesNext) { seriesNext = Time.unscaledTime + 0.12f;
                            series += " | " + (Time.unscaledTime - seriesStart).ToString("0.00") + "s w" + rig.Sor.BoltWeight.ToString("0.0")
                                + " hand " + rig.Sor.BoneIn("LeftHand", "WeaponRight") + " marker " + rig.Sor.BoneIn("arm_left_ik", "WeaponRight")
                                + " held " + rig.Sor.BoltHeld
                                + " clip-gap " + rig.Sor.BoltGap.ToString("0") + " knuckle-handle " + rig.Sor.BoneGap("LeftHandMiddle1", "w:handle")
                                + " handle " + rig.Sor.BoneIn("w:handle", "WeaponRight"); }
                        yield return null;
                    }
                    if (still < 4) yield return Shot("sor_bolt_" + still);
                }
                Note("sor.bolt_series", series);
                Note("sor.bolt_grip", "hand on the bolt handle for " + heldFor.ToString("0.00")
                    + " s of the cycle; knuckles never more than " + heldWorst.ToString("0.0") + " cm from the handle in that time");
                Note("sor.bolt_marker", "Cyberpunk's grip marker moved up to " + markFar.ToString("0.0") + " cm along the gun during the bolt; the hand was up to "
                    + handOff.ToString("0.0") + " cm away from it");
                Note("sor.bolt_hand", "left hand moved up to " + far.ToString("0.0") + " cm from where "
                    + "it rests on the gun while the bolt was worked (0 = it never let go)");
            }
            // Shots are spaced by the sheet's fire interval plus 0.15 s, so cadence limits do not
            // refuse them.
            yield return new WaitForSecondsRealtime(Sheets.Guns.Sor22.fireInterval + 0.15f);
        }
        yield return new WaitForSecondsRealtime(1f);
        Note("sor.bolt_every_shot", "hand took the bolt handle " + rig.Sor.BoltGrabs + " times and the rack sound played "
            + rig.Sor.BoltSounds + " times in " + rig.Sor.Cycles + " rackings (the same number wanted)");
        // The bounty is the rise in quotaFulfilled since before the first shot.
        Note("sor.giant", "health " + hp0 + ", dead " + giant.isEnemyDead + " after " + shots + " shots (2 wanted: an eyeless dog), bolt worked "
            + rig.Sor.Cycles + " times, tracers " + rig.Sor.Tracers + ", " + rig.Sor.FlashInfo + ", bounty +"
            + (TimeOfDay.Instance.quotaFulfilled - quota0));

        // Cadence: firing again straight after is refused.
        Note("sor.too_soon", "a second shot straight after one: " + (rig.Sor.TryFire() && rig.Sor.TryFire() ? "fired (wrong)" : "refused"));

        // Waits before reloading, then takes a screenshot during the reload and reads magazine and
        // reserve after about 5 s more, comparing them with the sheet's magSize.
        yield return new WaitForSecondsRealtime(1.6f);
        Note("sor.reload_started", rig.Sor.TryReload() + " (" + rig.Sor.StateName + ")");
        yield return new WaitForSecondsRealtime(1.5f);
        yield return Shot("sor_reload");
        yield return new WaitForSecondsRealtime(3.5f);
        Note("sor.after_reload", "magazine " + rig.Sor.Magazine + " (sheet " + Sheets.Guns.Sor22.magSize + "), reserve " + rig.Sor.Reserve + " (" + rig.Sor.StateName + ")");
        // Grants are revoked again so the next routine starts with none.
        foreach (var row in Shop.All) Cyberware.Revoke(row.grants);
    }

    /// <summary>
    /// A single-player check of the Errata blade: purchase, deploy, glow with ship lights on and
    /// off, three swings, then retract.
    /// </summary>
    private IEnumerator KatanaOnly(Rig rig, PlayerControllerB player)
    {
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal();
        yield return new WaitForSecondsRealtime(2f);

        // Same reset as the Sor check: no grants and 1000 credits before the purchase.
        foreach (var row in Shop.All) Cyberware.Revoke(row.grants);
        terminal.groupCredits = 1000;
        Note("errata.buy", TerminalShop.Handle(terminal, "errata").displayText.Trim().Replace("\r", "").Replace("\n", " | "));
        Note("errata.holsters", Carry.Used + " / " + Carry.Max + ", damage " + Sheets.Weapons.Errata.damage + " (blades " + Sheets.Weapons.MantisBlades.damage + ")");

        Note("errata.view_model", rig.Katana.HasViewModel);
        rig.Katana.Toggle();
        yield return new WaitForSecondsRealtime(1.8f);
        Note("errata.glow", rig.Katana.GlowReport);
        Note("errata.deployed", rig.Katana.Deployed + " (" + rig.Katana.StateName + "), meshes " + rig.Katana.MeshesDrawn + ", " + rig.Katana.GlowInfo);
        yield return Shot("errata_idle");
        // Ship lights are turned off only for the dark screenshot and turned back on straight
        // after.
        StartOfRound.Instance.shipRoomLights.SetShipLightsBoolean(false);
        yield return new WaitForSecondsRealtime(1f);
        yield return Shot("errata_dark");
        StartOfRound.Instance.shipRoomLights.SetShipLightsBoolean(true);

        // Each swing gets a screenshot 0.15 s in, then 0.9 s more before the next swing.
        for (int i = 0; i < 3; i++)
        {
            Note("errata.swing_" + (i + 1), rig.Katana.TrySwing() + " (" + rig.Katana.StateName + ")");
            yield return new WaitForSecondsRealtime(0.15f);
            yield return Shot("errata_swing_" + (i + 1));
            yield return new WaitForSecondsRealtime(0.9f);
        }
        rig.Katana.Retract();
        yield return new WaitForSecondsRealtime(1f);
        // The sheath check reads Visible after a 1 s wait following Retract.
        Note("errata.sheathed", "away " + !rig.Katana.Visible);
        foreach (var row in Shop.All) Cyberware.Revoke(row.grants);
    }
}
