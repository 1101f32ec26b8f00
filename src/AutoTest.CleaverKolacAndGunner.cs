/*
 * Three coroutine test scenarios drive the running game and record their results through Note and
 * Shot; each note puts the observed value beside the expected one marked "wanted". Each one
 * ignores rig input, closes the terminal if it is open, and waits before it starts; the two that
 * land poll for up to 120 s and stop with a FAIL note if the ship never lands. CleaverKolacOnly
 * resets unlock state, checks the black-market gating, buys and tries both weapons, and then fires
 * the Kolac at a frozen Forest Keeper and at the ground. GunnerOnly measures the gunner's firing
 * rhythm inside a facility and then checks boss groups, and QuestSanityOnly checks low-sanity
 * reporting and contract completion at takeoff.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using GameNetcodeStuff;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        private IEnumerator CleaverKolacOnly(Rig rig, PlayerControllerB player)
        {
            // Set before anything else so the rig reacts only to the scripted calls below; none of
            // these coroutines sets it back.
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;

            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            // Realtime waits are used throughout so the pacing holds even if Time.timeScale
            // changes.
            yield return new WaitForSecondsRealtime(2f);

            // Sends one word through TerminalShop.Handle and flattens the reply to a single line:
            // "\r" is dropped, each newline becomes " | ", and a null node reads "(nothing)".
            Func<string, string> shop = word =>
            {
                TerminalNode result = TerminalShop.Handle(terminal, word);
                return result == null ? "(nothing)" : result.displayText.Replace("\r", "").Replace("\n", " | ");
            };

            TerminalNode helpResult = terminal.terminalNodes.allKeywords.First(k => k.word == "help").specialKeywordResult;
            // Traverse calls the terminal's private TextPostProcess so the help text is expanded
            // as a player would see it; a null result becomes an empty string.
            string help = Traverse.Create(terminal).Method("TextPostProcess", helpResult.displayText, helpResult).GetValue<string>() ?? "";
            // The cap uses the trimmed length, which the " / " replacement can only grow, so
            // Substring stays in range; a 500-character help keeps its first 400 characters.
            Note("ck.help", help.Trim().Replace("\n", " / ").Substring(0, Mathf.Min(400, help.Trim().Length)));

            // Revoking every item row and clearing the two unlock flags and all visited_ flags
            // makes the shop checks below start from a locked state.
            foreach (ShopRow row in Shop.All) if (row.gives == "item") Cyberware.Revoke(row.grants);
            foreach (string id in new[] { "ButlerEnemyAI", "AllQuests" })
                Cyberware.SetInt("unlock_" + id, 0);
            foreach (SelectableLevel level in game.levels) Cyberware.SetInt("visited_" + level.PlanetName, 0);

            // The note after the Kolac purchase expects 1800 left, so both purchases together
            // should spend 1200 of these credits.
            terminal.groupCredits = 3000;
            string locked = shop("black market");
            Note("ck.locked", $"cleaver listed {locked.Contains("Cleaver")}, kolac listed {locked.Contains("Kolac")} (both false wanted)");
            // Simulates a host-side Butler kill, the event under test for the listing that
            // follows.
            BlackMarket.HostKilled("ButlerEnemyAI");
            string killed = shop("black market");
            Note("ck.butler", $"after a Butler kill: cleaver listed {killed.Contains("Cleaver")}, kolac listed {killed.Contains("Kolac")} || {killed}");

            List<SelectableLevel> moons = game.levels.Where(l => l != null && l.spawnEnemiesAndScrap).ToList();
            // Visiting every eligible moon but the last should leave the all-moons unlock closed;
            // Last() on the next line needs at least one level that spawns scrap and enemies.
            foreach (SelectableLevel level in moons.Take(moons.Count - 1)) BlackMarket.HostLanded(level);
            Note("ck.moons_most", $"{BlackMarket.Visited} of {BlackMarket.Routable} routable; kolac open {BlackMarket.Has(BlackMarket.AllMoons)} (false wanted unless the last is not routable)");
            BlackMarket.HostLanded(moons.Last());
            BlackMarket.HostKilled("AllQuests");
            // The routable list is read back from the visited_ flags set to 1, which shows which
            // landings were counted.
            Note("ck.moons_all", $"{BlackMarket.Visited} of {BlackMarket.Routable}; kolac open {BlackMarket.Has(BlackMarket.AllMoons)}; routable: {string.Join(", ", moons.Where(l => Cyberware.GetInt("visited_" + l.PlanetName, 0) == 1).Select(l => l.PlanetName).ToArray())}");

            // Holster use is sampled before each purchase so each note shows the slots that
            // purchase took.
            int heldBefore = Carry.Used;
            Note("ck.buy_cleaver", $"{shop("cleaver")} || holsters {Carry.Used} (was {heldBefore})");
            int heldBeforeMore = Carry.Used;
            Note("ck.buy_kolac", $"{shop("kolac")} || holsters {Carry.Used} (was {heldBeforeMore}, +4 wanted) credits {terminal.groupCredits} (1800 wanted)");

            Note("ck.view_models", $"cleaver {rig.Cleaver.HasViewModel}, kolac {rig.Kolac.HasViewModel}");
            // The 1.8 s wait gives the deploy time to finish before its state and drawn meshes are
            // read.
            rig.Cleaver.Toggle();
            yield return new WaitForSecondsRealtime(1.8f);
            Note("ck.cleaver_out", $"{rig.Cleaver.Deployed} ({rig.Cleaver.StateName}), meshes {rig.Cleaver.MeshesDrawn}");
            yield return Shot("cleaver_idle");
            // Each of the three swings is captured 0.15 s in, mid-swing, with 0.6 s to recover
            // before the next one.
            for (int swing = 0; swing < 3; swing++)
            {
                Note("ck.swing_" + (swing + 1), $"{rig.Cleaver.TrySwing()} ({rig.Cleaver.StateName})");
                yield return new WaitForSecondsRealtime(0.15f);
                yield return Shot("cleaver_swing_" + (swing + 1));
                yield return new WaitForSecondsRealtime(0.6f);
            }
            rig.Cleaver.Retract();
            yield return new WaitForSecondsRealtime(1f);
            // Large ammo is added before the Kolac is drawn so it has rounds to fire.
            AmmoPool.Add("large", 20);
            rig.Kolac.Toggle();
            yield return new WaitForSecondsRealtime(2f);
            yield return Shot("kolac_idle");

            // On a moon a giant walks: fire into it, then at the ground just ahead.
            game.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            // The counter grows before the compare, so the check fails on the 121st one-second
            // poll.
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }

            // The player cannot die during setup; death is allowed again only for the self-blast
            // window below.
            game.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(3f);
            // The giant's EnemyType is found by the ForestGiantAI component on its prefab, not by
            // name.
            EnemyType giantType = Resources.FindObjectsOfTypeAll<EnemyType>().FirstOrDefault(x => x != null && x.enemyPrefab != null && x.enemyPrefab.GetComponent<ForestGiantAI>() != null);
            Vector3 me = player.transform.position;
            // Picks the outside node whose distance from the player is closest to 18 m; between
            // nodes at 17 m and 20 m, 17 m wins (off by 1 against 2).
            Vector3 spot = round.outsideAINodes.Where(x => x != null).Select(x => x.transform.position).OrderBy(p => Mathf.Abs(Vector3.Distance(p, me) - 18f)).First();
            // The stand point must be 12–18 m from the spot with a clear line from head height to
            // 5 m above it; failing that, it falls back to 14 m along world forward from the spot.
            Vector3 stand = round.outsideAINodes.Where(x => x != null).Select(x => x.transform.position).Where(p => { float d = Vector3.Distance(p, spot); return d > 12f && d < 18f && ScavGroup.Clear(p + Vector3.up * 1.6f, spot + Vector3.up * 5f); }).DefaultIfEmpty(spot + Vector3.forward * 14f).First();
            player.TeleportPlayer(stand + Vector3.up * 0.3f);
            yield return new WaitForSecondsRealtime(1f);
            round.SpawnEnemyGameObject(spot, 0f, -1, giantType);
            yield return new WaitForSecondsRealtime(1f);
            ForestGiantAI giant = round.SpawnedEnemies.OfType<ForestGiantAI>().LastOrDefault(x => !x.isEnemyDead);
            if (giant == null) { Note("FAIL ck.giant", "no giant"); yield break; }
            // Disabling the AI and its nav agent freezes the giant so the aimed shot cannot miss a
            // moving target.
            giant.enabled = false;
            if (giant.agent != null) giant.agent.enabled = false;
            yield return new WaitForSecondsRealtime(1.5f);
            // Redeploys the Kolac in case landing or the teleport put it away.
            if (!rig.Kolac.Deployed) { rig.Kolac.Toggle(); yield return new WaitForSecondsRealtime(2f); }

            Vector3 chest = giant.transform.position + Vector3.up * 5f;
            Vector3 want = chest - player.gameplayCamera.transform.position;
            Vector3 flat = want; flat.y = 0f;
            player.transform.rotation = Quaternion.LookRotation(flat);
            // Pitch goes through the private cameraUp field, with negative values looking up: a
            // target 30° above gives a normalized y of 0.5 and cameraUp of -30.
            Traverse.Create(player).Field("cameraUp").SetValue(-Mathf.Asin(Mathf.Clamp(want.normalized.y, -1f, 1f)) * Mathf.Rad2Deg);
            yield return null;
            // One frame later the camera is pointed at the chest directly, in case the player's
            // own update changed it.
            player.gameplayCamera.transform.rotation = Quaternion.LookRotation(chest - player.gameplayCamera.transform.position);

            // Baselines are taken so the notes report changes; hp1 is read 0.1 s after firing for
            // the hit alone, and the final HP after the blast.
            int hp0 = giant.enemyHP, lodged0 = BlastRound.Lodged, blown0 = BlastRound.Blown, health0 = player.health;
            Note("ck.fire", rig.Kolac.TryFire());
            yield return new WaitForSecondsRealtime(0.1f);
            yield return Shot("kolac_fire");
            int hp1 = giant.enemyHP;
            yield return new WaitForSecondsRealtime(0.5f);
            yield return Shot("kolac_lodged");
            yield return new WaitForSecondsRealtime(0.7f);
            yield return Shot("kolac_blast");
            yield return new WaitForSecondsRealtime(0.5f);
            Note("ck.blast_giant", $"Forest Keeper {hp0} -> {hp1} on the hit ({rig.Kolac.Row.damage} wanted off) -> {giant.enemyHP} after the blast ({Blastrounds.Kolac.enemyDamage} more wanted); lodged {BlastRound.Lodged - lodged0}, blown {BlastRound.Blown - blown0}; my health {health0} -> {player.health} (unchanged wanted)");
            // A giant that survived is despawned so it does not affect the ground test.
            if (!giant.isEnemyDead) round.DespawnEnemyOnServer(giant.NetworkObject);

            Vector3 ground = player.transform.position + flat.normalized * 2f;
            player.gameplayCamera.transform.rotation = Quaternion.LookRotation(ground - player.gameplayCamera.transform.position);
            // A positive cameraUp looks down, toward the ground point 2 m ahead along the
            // flattened aim.
            Traverse.Create(player).Field("cameraUp").SetValue(60f);
            yield return null;
            player.gameplayCamera.transform.rotation = Quaternion.LookRotation(ground - player.gameplayCamera.transform.position);
            yield return new WaitForSecondsRealtime(0.8f);
            health0 = player.health;
            lodged0 = BlastRound.Lodged;
            blown0 = BlastRound.Blown;
            Note("ck.fire_ground", rig.Kolac.TryFire());
            // Death is allowed only for the 1.6 s blast window so the self-damage applies in full;
            // health is reset to 100 afterwards.
            game.allowLocalPlayerDeath = true;
            yield return new WaitForSecondsRealtime(1.6f);
            game.allowLocalPlayerDeath = false;
            Note("ck.blast_self", $"lodged {BlastRound.Lodged - lodged0}, blown {BlastRound.Blown - blown0}; my health {health0} -> {player.health} (hurt wanted, about {Blastrounds.Kolac.playerDamage})");
            player.health = 100;
        }

        private IEnumerator GunnerOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            RoundManager round = RoundManager.Instance;
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            game.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            game.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(4f);

            // Any scavs already present are despawned so the group counts below include only the
            // new spawn.
            foreach (ScavLook l in SpaceScav.AllLooks)
                if (l.Masked != null && l.Masked.NetworkObject != null) round.DespawnEnemyOnServer(l.Masked.NetworkObject);
            yield return new WaitForSecondsRealtime(0.5f);

            Vector3[] spots = round.insideAINodes.Where(x => x != null).Select(x => x.transform.position).ToArray();
            Vector3 a = spots[0], b = spots[0];
            float best = float.MaxValue;
            // Searches every pair of inside nodes for one 9–16 m apart, level within 1 m and with
            // a clear line at 1.5 m, with distance nearest 12 m; the >= test keeps the earlier
            // pair on a tie, and if no pair fits, both ends stay at the first node.
            foreach (Vector3 p in spots) foreach (Vector3 q in spots)
            {
                float d = Vector3.Distance(p, q);
                if (d < 9f || d > 16f || Mathf.Abs(p.y - q.y) > 1f || !ScavGroup.Clear(p + Vector3.up * 1.5f, q + Vector3.up * 1.5f)) continue;
                if (Mathf.Abs(d - 12f) >= best) continue;
                best = Mathf.Abs(d - 12f);
                a = p; b = q;
            }
            // Marked as inside because the teleport goes to an inside node.
            player.isInsideFactory = true;
            player.TeleportPlayer(a + Vector3.up * 0.3f);

            int gunners0 = SpaceScav.Gunners;
            SpaceScav.HostSpawnGroup(b, 4);
            yield return new WaitForSecondsRealtime(2f);
            List<ScavLook> group = SpaceScav.AllLooks.Where(s => s.Masked != null && !s.Masked.isEnemyDead).ToList();
            ScavLook gunner = group.FirstOrDefault(s => s.Gunner);
            Note("gunner.group", $"{group.Count} scavs, gunners {group.Count(s => s.Gunner)} (1 wanted), made {SpaceScav.Gunners - gunners0}");
            if (gunner == null) { Note("FAIL gunner", "no gunner"); yield break; }

            group[0].Masked.HitEnemyOnLocalClient(1, Vector3.forward, player);
            float t0 = Time.time;
            // Health is topped back to 100 whenever it falls below 60 so the player lives through
            // the whole 16 s window.
            while (Time.time - t0 < 16f) { if (player.health < 60) player.health = 100; yield return null; }
            List<float> shots = gunner.ShotTimes.Where(x => x >= t0).ToList();
            List<float> gaps = new List<float>();
            for (int i = 1; i < shots.Count; i++) gaps.Add(shots[i] - shots[i - 1]);
            // Any gap over 1 s starts a new burst: shots at 0, 0.3, 0.6, 2.5 and 2.8 s leave one
            // 1.9 s pause, so two bursts; no shots still counts one.
            int bursts = 1 + gaps.Count(g => g > 1f);
            Note("gunner.fire", $"gunner shots {shots.Count} in 16 s in {bursts} burst(s); quick gaps {gaps.Count(g => g <= 1f)}, pauses {string.Join("/", gaps.Where(g => g > 1f).Select(g => g.ToString("0.0")).ToArray())} s; landed {gunner.Landed} of {gunner.ShotTimes.Count} (about half wanted)");
            // Needs a living scav that is neither the gunner nor the one that was hit; First
            // throws if there is none.
            ScavLook other = group.First(s => !s.Gunner && s != group[0]);
            Note("gunner.others", "an ordinary scav fired " + other.ShotTimes.Count(x => x >= t0) + " in the same 16 s");

            foreach (ScavLook l in group)
                if (l.Masked != null && l.Masked.NetworkObject != null) round.DespawnEnemyOnServer(l.Masked.NetworkObject);
            yield return new WaitForSecondsRealtime(0.5f);

            // Two boss groups: no gunner wanted in either, and the boss's health the same both times.
            List<int> hps = new List<int>();
            // The same boss group is spawned twice at the far node, and its boss HP is recorded
            // each time; every living scav is cleared between tries.
            for (int tries = 0; tries < 2; tries++)
            {
                SpaceScav.HostSpawnBossGroup(b);
                yield return new WaitForSecondsRealtime(2f);
                ScavLook boss = SpaceScav.AllLooks.LastOrDefault(s => s.Boss && s.Masked != null && !s.Masked.isEnemyDead);
                if (boss != null) hps.Add(boss.Masked.enemyHP);
                Note("gunner.boss_group_" + tries, "gunners in the boss's group: " + SpaceScav.AllLooks.Count(s => s.Gunner && s.Masked != null && !s.Masked.isEnemyDead) + " (0 wanted)");
                foreach (ScavLook l in SpaceScav.AllLooks)
                    if (l.Masked != null && l.Masked.NetworkObject != null && !l.Masked.isEnemyDead) round.DespawnEnemyOnServer(l.Masked.NetworkObject);
                yield return new WaitForSecondsRealtime(0.5f);
            }
            Note("gunner.boss_health", string.Join(", ", hps.Select(h => h.ToString()).ToArray()) + " (the same both times wanted)");
        }

        private IEnumerator QuestSanityOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            StartOfRound game = StartOfRound.Instance;
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(3f);

            // Forces contract index 6 with zero progress and not done, so a run starts from a
            // known contract.
            Quests.Index = 6;
            Quests.Progress = 0;
            Quests.Done = false;

            game.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            game.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(3f);

            int reports0 = Quests.LowReports;
            Note("questsanity.at_full", "contract \"" + Quests.Current.title + "\"; reported at full sanity: " + (Quests.LowReports - reports0) + " (0 wanted)");
            // Dropping Psychosis to 9 should give exactly one new low report; it is then raised to
            // 60.
            Psychosis.Value = 9f;
            yield return new WaitForSecondsRealtime(1f);
            Note("questsanity.low", "reported at 9%: " + (Quests.LowReports - reports0) + " (1 wanted)");
            Psychosis.Value = 60f;

            // Ends the round and polls every 0.5 s until ship phase or 25 s; sawDone keeps a Done
            // seen at any poll in case it is cleared before the loop ends.
            game.EndGameServerRpc(0);
            float t0 = Time.time;
            bool sawDone = false;
            while (Time.time - t0 < 25f && !game.inShipPhase)
            {
                if (Quests.Done) sawDone = true;
                yield return new WaitForSecondsRealtime(0.5f);
            }
            Note("questsanity.takeoff", "completed " + (sawDone || Quests.Done) + " (True wanted): " + Quests.Last);
        }
    }
}
