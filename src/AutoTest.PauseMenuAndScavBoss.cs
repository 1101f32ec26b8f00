/*
 * Two coroutines drive the game through scripted checks, logging results through Note and taking
 * screenshots through Shot, with real-time waits so game time scale does not change them.
 * PauseMenuOnly leaves the terminal, opens the quick menu, reopens it if it closes, selects a
 * button and opens settings. ScavBossOnly lands on a moon in clear weather and clears existing
 * masked. It then picks two inside nodes, spawns a boss group at one, photographs the boss from
 * three sides, and then provokes and kills it. Around each step it records counters before and
 * after.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;
using Unity.Netcode;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// Logs whether the quick menu stays open, whether a MenuThemeKeeper sits on its container,
        /// and the keeper's static counters, then photographs the plain, selected and settings
        /// views.
        /// </summary>
        private IEnumerator PauseMenuOnly(PlayerControllerB player)
        {
            var terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
            // The terminal is quit only when the player is in it and one exists.
            if (player.inTerminalMenu && terminal != null)
                terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(3f);
            var quick = player.quickMenuManager;
            quick.OpenQuickMenu();
            // Also records whether the player's manager is the same instance that FindObjectOfType
            // returns.
            Note("pause.right_after", "open " + quick.isMenuOpen + ", same as found " + (quick == UnityEngine.Object.FindObjectOfType<QuickMenuManager>()));
            // Six checks 0.25 s apart cover 1.5 s; at each check that finds the menu closed, the
            // elapsed time is noted and the menu reopened, e.g. i = 2 notes 0.75 s.
            for (int i = 0; i < 6; i++)
            {
                yield return new WaitForSecondsRealtime(0.25f);
                if (!quick.isMenuOpen)
                {
                    Note("pause.closed_after", (i * 0.25f + 0.25f) + " s");
                    quick.OpenQuickMenu();
                }
            }
            Note("pause.open", "open " + quick.isMenuOpen + ", kept " + (quick.menuContainer.GetComponent<MenuThemeKeeper>() != null)
                + ", text set " + MenuThemeKeeper.TextTinted + " times, on a bar " + MenuThemeKeeper.OnBar);
            yield return Shot("pause_menu");
            // Takes the first button under the main panel in hierarchy order, or null if there is
            // none; OnSelect is also called directly so the button's selected state applies at
            // once.
            var first = quick.mainButtonsPanel.GetComponentsInChildren<UnityEngine.UI.Button>().FirstOrDefault();
            if (first != null)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(first.gameObject);
                first.OnSelect(null);
            }
            yield return new WaitForSecondsRealtime(1f);
            yield return Shot("pause_menu_selected");
            Note("pause.selected", (first != null ? first.name : "none") + "; on a bar " + MenuThemeKeeper.OnBar);
            quick.EnableUIPanel(quick.settingsPanel);
            yield return new WaitForSecondsRealtime(1.5f);
            yield return Shot("pause_settings");
            // Lists at most 25 menu text components with RGB rounded to one decimal, e.g. "Title
            // 1.0,0.5,0.0".
            Note("pause.dump", string.Join("; ", quick.menuContainer.GetComponentsInChildren<TMPro.TMP_Text>().Take(25)
                .Select(x => x.name + " " + x.color.r.ToString("0.0") + "," + x.color.g.ToString("0.0") + "," + x.color.b.ToString("0.0")).ToArray()));
        }

        /// <summary>
        /// Sets Rig.IgnoreInput for the run, which stops early with a FAIL note if landing takes
        /// over 120 s or no boss is found.
        /// </summary>
        private IEnumerator ScavBossOnly(PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            var terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
            if (player.inTerminalMenu && terminal != null)
                terminal.QuitTerminal(true);
            // The ship after the quitting, then the landing.
            yield return new WaitForSecondsRealtime(2f);
            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            UnityEngine.Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0;
            // Polls once a second; waited first exceeds 120 on the 121st check, about two minutes.
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(6f);
            // The local player cannot die, so the fight below cannot end the run.
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            var round = RoundManager.Instance;
            // Despawns masked already tied to a SpaceScav look before the test spawns its own
            // groups.
            foreach (var s in SpaceScav.AllLooks)
                if (s.Masked != null && s.Masked.NetworkObject != null) round.DespawnEnemyOnServer(s.Masked.NetworkObject);
            yield return new WaitForSecondsRealtime(0.5f);
            // Counts boss voice lines for kinds 0 to 3, logged as idle/warn/combat/hurt, with 0
            // where a list is null.
            Note("boss.lines", string.Join(", ", new[] { 0, 1, 2, 3 }.Select(k => (SpaceScav.Lines(SpaceScav.BossVoice, k) != null ? SpaceScav.Lines(SpaceScav.BossVoice, k).Count : 0).ToString()).ToArray())
                + " idle/warn/combat/hurt, death " + (SpaceScav.BossDeathLines != null ? SpaceScav.BossDeathLines.Count : 0));
            // Checks every ordered node pair: gap 9 to 16 m, heights within 1 m, clear line at 1.5
            // m up; keeps the gap closest to 12 m, e.g. gaps 10 and 13 deviate 2 and 1, so 13
            // wins. If no pair passes, both bays stay at the first node.
            var nodes = round.insideAINodes.Where(x => x != null).Select(x => x.transform.position).ToArray();
            Vector3 bayA = nodes[0], bayB = nodes[0];
            float bestDev = float.MaxValue;
            foreach (var p in nodes)
                foreach (var q in nodes)
                {
                    var gap = Vector3.Distance(p, q);
                    if (gap < 9f || gap > 16f || Mathf.Abs(p.y - q.y) > 1f
                        || !ScavGroup.Clear(p + Vector3.up * 1.5f, q + Vector3.up * 1.5f)) continue;
                    var dev = Mathf.Abs(gap - 12f);
                    if (dev < bestDev) { bestDev = dev; bayA = p; bayB = q; }
                }
            player.isInsideFactory = false;
            player.TeleportPlayer(bayA + Vector3.up * 0.3f, withRotation: false, 0, false, true);
            // Point lamp with 40 m range and 6 candela through the HDRP data; lookAt keeps it
            // above the player so the photos are lit.
            var lampObject = new GameObject("ChromeCompany_TestLamp");
            var lamp = lampObject.AddComponent<Light>();
            lamp.type = LightType.Point;
            lamp.range = 40;
            lamp.color = Color.white;
            var lampHd = lampObject.AddComponent<HDAdditionalLightData>();
            lampHd.SetIntensity(6f, LightUnit.Candela);
            lampHd.SetRange(40);
            // Turns the body level toward p, skipped within 0.1 m where the direction is
            // undefined, sets camera pitch in degrees and moves the lamp 2.2 m above the player.
            System.Action<Vector3, float> lookAt = (p, pitch) =>
            {
                var to = p - player.transform.position;
                to.y = 0;
                if (to.sqrMagnitude > 0.01f) player.transform.rotation = Quaternion.LookRotation(to);
                player.gameplayCamera.transform.localEulerAngles = new Vector3(pitch, 0, 0);
                lampObject.transform.position = player.transform.position + Vector3.up * 2.2f;
            };
            // A group spawns far away first, then the boss group at bayB; made holds the boss
            // spawn result.
            SpaceScav.HostSpawnGroupFar();
            bool made = SpaceScav.HostSpawnBossGroup(bayB);
            yield return new WaitForSecondsRealtime(2f);
            var boss = SpaceScav.AllLooks.FirstOrDefault(s => s.Boss && s.Masked != null);
            Note("boss.spawned", made + ", " + SpaceScav.Last + "; groups " + SpaceScav.GroupCount + "; " + ScavLook.BossInfo + "; suit " + ScavLook.BossSuitInfo + " (" + ScavLook.LastSuit + ")");
            if (boss == null)
            {
                Note("FAIL boss", "no boss");
                yield break;
            }
            // Any non-boss within 6 m of the boss, used only to compare health.
            var follower = SpaceScav.AllLooks.FirstOrDefault(s => !s.Boss && s.Masked != null && Vector3.Distance(s.Masked.transform.position, boss.Masked.transform.position) < 6f);
            Note("boss.health", "boss " + boss.Masked.enemyHP + ", a follower " + (follower != null ? follower.Masked.enemyHP.ToString() : "?") + " (about twice wanted); " + boss.State);
            yield return new WaitForSecondsRealtime(1f);
            {
                var at = boss.Masked.transform.position;
                var fwd = boss.Masked.transform.forward;
                player.TeleportPlayer(at + fwd * 2.2f + Vector3.up * 0.2f, withRotation: false, 0, false, true);
                for (int i = 0; i < 15; i++) { lookAt(at, -14f); yield return null; }
                yield return Shot("boss_face");
                at = boss.Masked.transform.position;
                fwd = boss.Masked.transform.forward;
                player.TeleportPlayer(at + fwd * 4.5f + Vector3.up * 0.2f, withRotation: false, 0, false, true);
                for (int i = 0; i < 15; i++) { lookAt(at, -2f); yield return null; }
                yield return Shot("boss_body");
                at = boss.Masked.transform.position;
                fwd = boss.Masked.transform.right;
                player.TeleportPlayer(at + fwd * 2.5f + Vector3.up * 0.2f, withRotation: false, 0, false, true);
                for (int i = 0; i < 15; i++) { lookAt(at, -6f); yield return null; }
            }
            yield return Shot("boss_side");
            yield return new WaitForSecondsRealtime(8f);
            Note("boss.round", boss.State + "; " + SpaceScav.GroupInfo);
            // The inside flag is set before the boss is shot; alerts0 lets the note report only
            // alerts caused by this hit.
            player.isInsideFactory = true;
            int alerts0 = SpaceScav.BossAlerts;
            boss.Masked.HitEnemyOnLocalClient(1, Vector3.forward, player, true, -1);
            yield return new WaitForSecondsRealtime(1f);
            Note("boss.shot", "alerts " + (SpaceScav.BossAlerts - alerts0) + ", groups " + SpaceScav.GroupMinds((int)player.playerClientId) + " (all hostile wanted)");
            int shots0 = SpaceScav.Shots;
            // Watches 8 s of game time, keeping the boss agent's top speed and refilling health to
            // 100 whenever it drops below 60.
            float t0 = Time.time, top = 0;
            while (Time.time - t0 < 8f)
            {
                yield return null;
                if (boss.Masked.agent != null) top = Mathf.Max(top, boss.Masked.agent.velocity.magnitude);
                if (player.health < 60) player.health = 100;
            }
            Note("boss.fight", "shots by all in 8 s " + (SpaceScav.Shots - shots0) + "; his top speed " + top.ToString("0.0") + " (run " + SpaceScav.Row.runSpeed + " x " + SpaceScav.BossRow.fightSpeedTimes + "); " + boss.State);
            int drops0 = SpaceScav.BossDrops;
            int quota0 = TimeOfDay.Instance.quotaFulfilled, paid0 = Bounty.Paid;
            // With HP set to 1, the 2-damage hit kills; drops, quota and bounty deltas against the
            // earlier snapshots show what the death produced.
            boss.Masked.enemyHP = 1;
            boss.Masked.HitEnemyOnLocalClient(2, Vector3.forward, player, true, -1);
            yield return new WaitForSecondsRealtime(2f);
            Note("boss.killed", "dead " + boss.Masked.isEnemyDead + ", compressors " + (SpaceScav.BossDrops - drops0) + " (1 wanted), quota +" + (TimeOfDay.Instance.quotaFulfilled - quota0)
                + " (100 wanted), bounties " + (Bounty.Paid - paid0) + ", last line " + boss.LastLine);
            // The lamp is removed after the final note.
            UnityEngine.Object.Destroy(lampObject);
        }
    }
}
