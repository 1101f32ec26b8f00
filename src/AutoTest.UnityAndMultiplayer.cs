/*
 * Two coroutines drive scripted checks of the mod from inside a running game. Each records
 * findings with Note and screenshots with Shot. Each one turns rig input off, leaves the terminal,
 * saves the credit balance and sets up ownership with Cyberware, then buys through TerminalShop.
 * It then pulls the start lever, waits up to about 90 seconds for the ship to land and turns local
 * death off before exercising its feature. On success it puts credits and ownership back; a
 * failure note with yield break skips that restore. A static helper formats a boss's state as one
 * line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Runs the Unity sidearm through its full cycle: it should not draw while unowned, then it
        /// is bought with ammo, kills a frozen crawler, is emptied and reloaded, is put away by the
        /// Saratoga key, and is finally holstered.
        /// </summary>
        private IEnumerator UnityOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal();
            // Real-time waits are used throughout, so the pauses stay the same length even while
            // Time.timeScale is changed by the Sandevistan check.
            yield return new WaitForSecondsRealtime(2f);

            // Ownership is forced off here, so the Toggle below should leave the gun undeployed;
            // the note says "drawn (wrong)" if it deploys anyway.
            bool had = Cyberware.Has(Guns.Unity.id);
            int credits = terminal.groupCredits;
            Cyberware.Revoke(Guns.Unity.id);
            rig.Unity.Toggle();
            yield return new WaitForSecondsRealtime(0.5f);
            Note("unity.before_buying", rig.Unity.Deployed ? "drawn (wrong)" : "does nothing");

            // Setting the balance to 500 lets both purchases go through whatever the save held.
            // Each reply is flattened to one line, with line breaks shown as " | ".
            terminal.groupCredits = 500;
            Note("unity.buy", TerminalShop.Handle(terminal, "unity").displayText.Trim().Replace("\r", "").Replace("\n", " | "));
            Note("unity.buy_ammo", TerminalShop.Handle(terminal, "unityammo").displayText.Trim().Replace("\r", "").Replace("\n", " | "));
            UnityEngine.Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            // Polls once per real second; once waited passes 90 without shipHasLanded, the check
            // below gives up.
            while (!StartOfRound.Instance.shipHasLanded && waited <= 90f) { yield return new WaitForSecondsRealtime(1f); waited += 1f; }
            if (waited > 90f) { Note("FAIL landing", "never landed"); yield break; }
            yield return new WaitForSecondsRealtime(3f);
            StartOfRound.Instance.allowLocalPlayerDeath = false;

            // The draw, then the bullet. The monster is placed on the navmesh
            // somewhere around the camera with a clear line of sight.
            rig.Unity.Toggle();
            yield return new WaitForSecondsRealtime(1.5f);
            Note("unity.deployed", rig.Unity.Deployed + " (" + rig.Unity.StateName + "), meshes " + rig.Unity.MeshesDrawn + ", magazine " + rig.Unity.Magazine + " / reserve " + rig.Unity.Reserve);
            Transform cam = player.gameplayCamera.transform;
            // Resources.FindObjectsOfTypeAll also returns assets that are loaded but not in the
            // scene, so the crawler type can be found even if none has spawned yet.
            EnemyType prefab = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<CrawlerAI>() != null);
            NavMeshHit spot = default; bool placed = false;
            // Tries 24 world-space headings 15 degrees apart, for example i = 6 gives 90 degrees,
            // which is world +X. For each heading it snaps a point 9 m from the camera onto the
            // navmesh within 3 m. The first snapped point that has a clear line from the camera to
            // 0.6 m above it is kept; trigger colliders are ignored.
            for (int i = 0; i < 24 && !placed; i++)
            {
                Vector3 dir = Quaternion.Euler(0f, i * 15f, 0f) * Vector3.forward;
                if (NavMesh.SamplePosition(cam.position + dir * 9f, out NavMeshHit found, 3f, NavMesh.AllAreas)
                    && !Physics.Linecast(cam.position, found.position + Vector3.up * 0.6f,
                        StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                { spot = found; placed = true; }
            }
            if (prefab == null || !placed) { Note("FAIL unity", "could not place a monster in view"); yield break; }
            RoundManager.Instance.SpawnEnemyGameObject(spot.position, 0f, -1, prefab);
            yield return new WaitForSecondsRealtime(1.5f);
            // The spawn call's result is not kept, so after 1.5 s the enemy is taken as the last
            // CrawlerAI in SpawnedEnemies.
            EnemyAI enemy = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is CrawlerAI);
            if (enemy == null) { Note("FAIL unity", "monster did not spawn"); yield break; }
            enemy.agent.speed = 0f;

            // Starting health and quota are captured before any shot, so the kill note can report
            // the totals and the bounty as a difference.
            int hp0 = enemy.enemyHP, shots = 0, quota0 = TimeOfDay.Instance.quotaFulfilled;
            _ = Psychosis.Value;
            // Fires at most 10 shots and stops early on death. Speed is set to zero again on every
            // pass and the camera re-aimed 0.5 m above the enemy's pivot, so every shot uses fresh
            // aim.
            while (!enemy.isEnemyDead && shots < 10)
            {
                enemy.agent.speed = 0f;
                cam.rotation = Quaternion.LookRotation(enemy.transform.position + Vector3.up * 0.5f - cam.position);
                yield return new WaitForEndOfFrame();
                int before = enemy.enemyHP;
                if (shots == 0) Note("unity.bullet_path", rig.Unity.DescribeRay());
                bool fired = rig.Unity.TryFire(); shots++;
                yield return new WaitForEndOfFrame();
                // Only the first shot is photographed and described, with health before and after,
                // the sheet damage and the distance.
                if (shots == 1)
                {
                    yield return Shot("unity_shot_at_monster");
                    Note("unity.first_shot", "fired " + fired + ", monster health " + before + " -> " + enemy.enemyHP
                        + " (damage " + Guns.Unity.damage + "), " + Vector3.Distance(cam.position, enemy.transform.position).ToString("0.0") + " m away");
                }
                // Spacing shots by the sheet's fire interval plus 0.1 s keeps each TryFire outside
                // the previous shot's interval.
                yield return new WaitForSecondsRealtime(Guns.Unity.fireInterval + 0.1f);
            }
            Note("unity.kill", "monster health " + hp0 + ", dead " + enemy.isEnemyDead + " after " + shots
                + " shots; hits landed " + rig.Unity.HitsLanded + ", tracers " + rig.Unity.Tracers + ", " + rig.Unity.FlashInfo
                + "; bounty toward quota +" + (TimeOfDay.Instance.quotaFulfilled - quota0));

            // Empty the magazine, pull the trigger once more.
            cam.rotation = Quaternion.LookRotation(Vector3.up * 0.3f + player.transform.forward);
            for (int guard = 0; rig.Unity.Magazine > 0 && guard < 20; guard++) { rig.Unity.TryFire(); yield return new WaitForSecondsRealtime(Guns.Unity.fireInterval + 0.05f); }
            Note("unity.empty", "magazine " + rig.Unity.Magazine + ", pulling the trigger again fires: " + rig.Unity.TryFire());

            // Reload, and take a picture while it is going.
            yield return new WaitForSecondsRealtime(0.4f);
            // The screenshot falls 1.2 s into the reload. The final check comes 3.7 s after the
            // start and compares the magazine with the sheet's magSize.
            Note("unity.reload_started", rig.Unity.TryReload() + " (" + rig.Unity.StateName + ")");
            yield return new WaitForSecondsRealtime(1.2f);
            yield return Shot("unity_reloading");
            yield return new WaitForSecondsRealtime(2.5f);
            Note("unity.after_reload", "magazine " + rig.Unity.Magazine + " (sheet " + Guns.Unity.magSize + "), reserve " + rig.Unity.Reserve + " (" + rig.Unity.StateName + ")");

            // Swapping sidearms: the Saratoga key puts Unity away.
            rig.Smg.Toggle();
            yield return new WaitForSecondsRealtime(0.3f);
            Note("unity.swap", "Unity away " + !rig.Unity.Deployed + " when the Saratoga key is pressed (Saratoga owned " + Cyberware.Has(Guns.Saratoga.id) + ")");

            // Two toggles draw the gun and then holster it again, so the last note checks that it
            // is no longer visible.
            rig.Unity.Toggle();
            yield return new WaitForSecondsRealtime(1.2f);
            rig.Unity.Toggle();
            yield return new WaitForSecondsRealtime(1.2f);
            Note("unity.holstered", "away " + !rig.Unity.Visible);
            if (!had) Cyberware.Revoke(Guns.Unity.id);
            terminal.groupCredits = credits;
        }

        /// <summary>
        /// Checks shared and networked behaviour on one machine: the message channel and prices,
        /// terminal buying and the death sale, the Sandevistan "berserk" damage block, sanity gain
        /// from a player kill, boss growth across lives, a host-run boss, a guest copy driven by
        /// host updates, and the horde.
        /// </summary>
        private IEnumerator MultiplayerOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal();
            yield return new WaitForSecondsRealtime(2f);
            int credits = terminal.groupCredits;
            // Only rows that give an item are remembered, and only those are restored at the end;
            // rows of every other kind stay revoked.
            List<string> had = Shop.All.Where(r => r.gives == "item" && Cyberware.Has(r.grants)).Select(r => r.grants).ToList();
            foreach (ShopRow r in Shop.All) Cyberware.Revoke(r.grants);

            Note("mp.channel", "open " + Net.Bound + ", this machine decides shared things " + Net.IsHost
                + ", players connected " + (StartOfRound.Instance.connectedPlayersAmount + 1));
            Note("mp.packet", Net.RoundTrip() + " (expected Shot 2 -7 1.5 (1, 2, 3) (4, 5, 6))");
            Note("mp.prices", String.Join(", ", Shop.All.Select(r => r.word + " " + r.price).ToArray())
                + "; starter credits top up to " + (Economy.StarterCredits.amount + 60));

            // One handler minds every word, so any of them answering means the
            // chip was ours.
            terminal.groupCredits = 1000;
            // Returns "(not ours)" when the shop handler gives back null, so one helper can tell
            // which words the mod answers.
            Func<string, string> ask = (s) => { TerminalNode n = TerminalShop.Handle(terminal, s); return n == null ? "(not ours)" : n.displayText.Trim().Replace("\r", "").Replace("\n", " | "); };
            Note("mp.buy_berserk", ask("berserk"));
            ask("mantis"); ask("unity");
            // before holds the balance after the three purchases. SellAllOnDeath returns the sale
            // total, and the count of owned items afterwards should be zero.
            int before = terminal.groupCredits, sold = Cyberware.SellAllOnDeath();
            Note("mp.death_sale", "credits 1000 -> " + before + " after buying berserk, mantis and unity; dying sold them for " + sold + " -> " + terminal.groupCredits + "; still owned: " + Shop.All.Count(r => r.gives == "item" && Cyberware.Has(r.grants)));
            // Granted directly because every shop grant was revoked above, and the berserk check
            // needs it.
            Cyberware.Grant(Abilities.Sandevistan.id);

            UnityEngine.Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!StartOfRound.Instance.shipHasLanded && waited <= 90f) { yield return new WaitForSecondsRealtime(1f); waited += 1f; }
            if (waited > 90f) { Note("FAIL landing", "never landed"); yield break; }
            yield return new WaitForSecondsRealtime(3f);
            StartOfRound.Instance.allowLocalPlayerDeath = false;

            // Berserk.
            int hp = player.health;
            player.DamagePlayer(40, false);
            int normalHits = hp - player.health;
            player.health = hp;
            Note("berserk.start", rig.Sandevistan.TryStart() + ", time scale " + Time.timeScale);
            player.DamagePlayer(40, false);
            Note("berserk.hit_40", "took " + (hp - player.health) + " while active (0 expected), " + normalHits + " without; hits turned away " + PlayerDamagePatch.Blocked);
            yield return new WaitForSecondsRealtime(1f);
            yield return Shot("berserk_active");
            // After waiting out the sheet duration the ability should be inactive, and trying it
            // again at once checks that the cooldown refuses it.
            yield return new WaitForSecondsRealtime(Abilities.Sandevistan.duration);
            Note("berserk.after", "active " + rig.Sandevistan.Active + " after " + Abilities.Sandevistan.duration + " s, recharge " + rig.Sandevistan.CooldownLeft.ToString("0") + " s (sheet " + Abilities.Sandevistan.cooldown + "), second use at once: " + rig.Sandevistan.TryStart());
            player.health = hp;

            // Sanity.
            foreach (ImplantsRow i in Implants.All) Cyberware.Grant(i.ware);
            // Grants every implant and sets sanity to 30. It yields a frame before reading
            // Psychotic, then reports an attack on player slot 1, marks that player dead and waits
            // two frames for the kill to be counted.
            Psychosis.Value = 30f; yield return null;
            PlayerControllerB other = StartOfRound.Instance.allPlayerScripts[1];
            Note("pvp.psychotic", Psychosis.Psychotic + " (load " + Psychosis.Load + " / " + Psychosis.Limit + ")");
            Psychosis.NoteAttack(other);
            other.isPlayerDead = true;
            yield return null; yield return null;
            Note("pvp.kill", "sanity 30 -> " + Psychosis.Value.ToString("0") + " (+" + Sanity.Meter.killPlayerGain + "% expected, less a moment of drain), kills counted " + Psychosis.PlayerKills);
            other.isPlayerDead = false;
            foreach (ImplantsRow i in Implants.All) Cyberware.Revoke(i.ware);

            // The boss over three lives: how much health it has and how hard it
            // hits as the saved kills add up.
            Psychosis.Value = 100f; Cyberware.SetInt(Boss.KillsKey, 0);
            {
                string lives = "";
                for (int life = 0; life < 3; life++)
                {
                    Vector3 ahead = player.transform.forward; ahead.y = 0f;
                    rig.Bosses.Spawn(player.transform.position + ahead.normalized * 14f, false);
                    Boss b = rig.Bosses.Boss;
                    if (b == null) break;
                    lives += "life " + (life + 1) + ": health " + b.MaxHealth + ", damage x" + b.DamageNow.ToString("0.00")
                        + " (melee " + Mathf.RoundToInt(Enemies.AdamSmasher.meleeDamage * b.DamageNow) + "); ";
                    b.TakeHit(100000, false);
                    yield return new WaitForSecondsRealtime(0.5f);
                    rig.Bosses.Destroy();
                }
                Note("boss.grows", lives + "kills saved " + Boss.Kills + "; sheet base health " + Enemies.AdamSmasher.health + ", melee " + Enemies.AdamSmasher.meleeDamage);
            }

            // Resetting the kill count again makes this boss start like a first life.
            Cyberware.SetInt(Boss.KillsKey, 0);
            Vector3 forward = player.transform.forward; forward.y = 0f;
            Note("boss.spawned", rig.Bosses.Spawn(player.transform.position + forward.normalized * 14f, false));
            Boss boss = rig.Bosses.Boss;
            if (boss != null)
            {
                yield return new WaitForSecondsRealtime(2.5f);
                Note("boss.host", "decides " + boss.Authority + ", target player " + boss.TargetId + " (local is " + player.playerClientId + "), " + boss.StateName + ", " + Vector3.Distance(boss.Position, player.transform.position).ToString("0.0") + " m away");
                // Moving the player inside and out again checks whether the target changes; -1
                // means no target.
                player.isInsideFactory = true;
                yield return new WaitForSecondsRealtime(1.5f);
                Note("boss.player_inside", "target player " + boss.TargetId + " (-1 = nobody), " + boss.StateName);
                player.isInsideFactory = false;
                float healthBefore = boss.Health;
                // The second argument marks the hit as passed on from another player; both are 5
                // points, so the health drop shows how each kind is applied.
                boss.TakeHit(5, false);
                boss.TakeHit(5, true);
                Note("boss.hits", "health " + healthBefore + " -> " + boss.Health + " after one local hit and one passed on from another player (5 each)");
                // The Net.Sent difference over one second counts the updates the host pushed.
                int sent = Net.Sent;
                yield return new WaitForSecondsRealtime(1f);
                Note("boss.updates_sent", (Net.Sent - sent) + " in a second (0 expected with nobody else connected)");
                rig.Bosses.Destroy();
            }

            // A boss that mirrors what the host tells it: it has to end up standing
            // where the host put it, swing when the host swings, and answer hits
            // by relaying them without showing the change here first.
            Vector3 where = player.transform.position + forward.normalized * 10f + Vector3.up * 0.1f;
            // The guest boss is built directly and is never spawned through the rig. For 40 frames
            // it is fed the same host update, with a position 4 m to the player's right, and
            // ticked once per frame.
            Boss guest = new Boss(player, where, new List<AudioClip>(), false);
            Vector3 told = where + player.transform.right * 4f;
            for (int i = 0; i < 40; i++) { guest.FromHost(0x1_0001, (int)player.playerClientId, 70f, told, 90f, 0f); guest.Tick(); yield return null; }
            Note("boss.guest_follow", "decides " + guest.Authority + ", " + guest.StateName + ", " + Vector3.Distance(guest.Position, told).ToString("0.00") + " m from where the host said, health shown " + guest.Health);
            // A different first argument over 30 more frames should put the copy into its melee
            // state.
            for (int i = 0; i < 30; i++) { guest.FromHost(0x2_0102, (int)player.playerClientId, 70f, told, 90f, 0f); guest.Tick(); yield return null; }
            Note("boss.guest_melee", guest.StateName);
            yield return Shot("boss_guest_copy");
            int relayed = Net.Sent;
            // A local hit on the copy should leave its shown health unchanged, and Net.Sent shows
            // how many messages went out for it.
            guest.TakeHit(3, false);
            Note("boss.guest_hit", "health shown stays " + guest.Health + " until the host answers; hit sent to the host: " + (Net.Sent - relayed) + " message(s) (0 here: alone, this machine is the host)");
            // This update sends target -1 and health 0, after which the copy should report itself
            // dead.
            for (int i = 0; i < 20; i++) { guest.FromHost(0x3_0006, -1, 0f, told, 90f, 0f); guest.Tick(); yield return null; }
            Note("boss.guest_dead", guest.StateName + ", alive " + guest.Alive);
            guest.Destroy();

            // The horde: the host asks for it and says how many came out.
            Note("horde.spawn", Horde.Spawn(player.transform.position, false) + " spawned; " + Horde.LastReport);
            yield return new WaitForSecondsRealtime(1f);
            Note("horde.music", HordeMusic.State);

            // Restores item ownership exactly as it was recorded at the start, then puts the
            // credit balance back.
            foreach (ShopRow r in Shop.All)
                if (r.gives == "item") { if (had.Contains(r.grants)) Cyberware.Grant(r.grants); else Cyberware.Revoke(r.grants); }
            terminal.groupCredits = credits;
        }

        /// <summary>
        /// Formats a boss as its state, position, rounded health and target player, or "no boss"
        /// when given null.
        /// </summary>
        private static string Where(Boss boss) => boss == null ? "no boss"
            : boss.StateName + " at " + boss.Position.ToString("0.0") + ", health " + boss.Health.ToString("0") + ", target player " + boss.TargetId;
    }
}
