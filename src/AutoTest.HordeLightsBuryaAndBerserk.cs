/*
 * Three coroutines on AutoTest run scripted in-game checks: the horde's reddening of powered
 * lights and its delayed wave after the reactor is picked up, the Burya's black-market unlock and
 * its damage against a Forest Keeper beside the Sor, and the Sandevistan's screen effects and
 * length. Each sets Rig.IgnoreInput first, waits with real-time waits, and records findings
 * through Note and screenshots through Shot. The two tests that need a moon clear the weather,
 * pull the start lever, poll shipHasLanded once a second, then turn off local player death.
 * Results are logged rather than asserted, and a run ends early only when a prerequisite is
 * missing.
 */
using GameNetcodeStuff;
using HarmonyLib;
using System;
using System.Collections;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using ChromeCompany;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        IEnumerator HordeLightsOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            var game = StartOfRound.Instance;
            var round = RoundManager.Instance;

            // Leaves any open terminal menu before the lever is pulled.
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);
            game.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();

            float waited = 0f;
            while (!game.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                // The counter grows inside the condition, so the test gives up on the 121st second
                // without a landing.
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            game.allowLocalPlayerDeath = false;
            yield return new WaitForSecondsRealtime(4f);

            // A machine with its reactor: the prop that switches this moon's lights on.
            var lung = FindObjectsOfType<LungProp>().FirstOrDefault(l => l != null && l.isLungDocked);
            // Without a reactor docked in its machine there is nothing to pull, so the test logs a
            // failure and stops.
            if (lung == null)
            {
                Note("FAIL horde.lights", "no reactor in its machine on this moon");
                yield break;
            }

            // The player is flagged as inside the factory, then placed half a metre above the
            // docked reactor.
            player.isInsideFactory = true;
            player.TeleportPlayer(lung.transform.position + Vector3.up * 0.5f);
            yield return new WaitForSecondsRealtime(1.5f);

            // The first non-null powered light is sampled before the spawn so the note can show
            // its colour before and after; "?" stands in when there are none.
            var sample = round.allPoweredLights.FirstOrDefault(l => l != null);
            string was = sample == null ? "?" : sample.color.ToString("0.00");

            int made = Horde.Spawn(player.transform.position, true, true);
            yield return new WaitForSecondsRealtime(1f);
            Note("horde.lights", $"{made} spawned naturally; lights reddened {Horde.Reddened} of " +
                                 $"{round.allPoweredLights.Count}; a light {was} -> " +
                                 $"{(sample == null ? "?" : sample.color.ToString("0.00"))}");
            yield return Shot("horde_red");

            // Take down the first wave and show the reactor freezing whatever arrives next.
            foreach (var alive in round.SpawnedEnemies.ToArray())
                if (alive != null && alive.NetworkObject != null)
                    round.DespawnEnemyOnServer(alive.NetworkObject);
            yield return new WaitForSecondsRealtime(1f);

            // Harmony's Traverse writes false into Horde's non-public static field released, so
            // the next phase starts from that state.
            Traverse.Create(typeof(Horde)).Field("released").SetValue(false);
            // Baseline count of living enemies, compared with the count taken just after the
            // pickup.
            int count0 = round.SpawnedEnemies.Count(e => e != null && !e.isEnemyDead);

            float t0 = Time.time;
            // A pickup is imitated by setting isHeld and calling EquipItem, then the reactor is
            // let go after 0.6 s.
            lung.isHeld = true;
            lung.EquipItem();
            yield return new WaitForSecondsRealtime(0.6f);
            lung.isHeld = false;
            Note("horde.reactor_wait", $"pending in {Horde.PendingIn:0.0} s; enemies now " +
                                       $"{round.SpawnedEnemies.Count(e => e != null && !e.isEnemyDead)} " +
                                       $"(was {count0}, unchanged wanted)");

            // LastReport is snapshotted and polled each frame until it changes or 10 s pass; t0
            // was taken before the pickup, so the delay shown includes the 0.6 s hold, and it uses
            // scaled Time.time unlike the waits.
            string last = Horde.LastReport;
            while (Horde.LastReport == last && Time.time - t0 < 10f) yield return null;
            Note("horde.reactor_came", $"after {Time.time - t0:0.0} s (2-4 wanted): {Horde.LastReport}; " +
                                       $"lights reddened again {Horde.Reddened}");
        }

        IEnumerator BuryaOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            var game = StartOfRound.Instance;
            var round = RoundManager.Instance;
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            // Sends one command word to TerminalShop.Handle and flattens the reply to a single
            // line: carriage returns dropped, newlines turned into " | ", and a null reply shown
            // as "(nothing)".
            Func<string, string> tc = w =>
            {
                var r = TerminalShop.Handle(terminal, w);
                return r == null ? "(nothing)" : r.displayText.Replace("\r", "").Replace("\n", " | ");
            };

            // Suit names come from unlockablesList indexed by each rack suit's suitID.
            Note("burya.suit", "on the rack: " +
                    string.Join(", ", FindObjectsOfType<UnlockableSuit>().Select(s =>
                        game.unlockablesList.unlockables[s.suitID].unlockableName).ToArray()) +
                    " || black market sells the suit: " + tc("black market").Contains("Woodland"));

            // Every shop row that gives an item has its grant revoked, so the Burya starts
            // unowned; credits are then set to 2000 before the listing check and the purchase.
            foreach (ShopRow row in ChromeCompany.Sheets.Shop.All) if (row.gives == "item") Cyberware.Revoke(row.grants);
            terminal.groupCredits = 2000;
            Note("burya.locked", "listed before a Scav Boss kill: " + tc("black market").Contains("Burya"));

            // A Scav Boss kill is recorded before the purchase, so the note after it shows the
            // shop's reply to "burya" once unlocked.
            BlackMarket.HostKilled("ScavBoss");
            Note("burya.buy", tc("burya"));
            AmmoPool.Add("large", 20);
            yield return new WaitForSecondsRealtime(0.5f);
            Note("burya.holsters", $"{Carry.Used} / {Carry.Max} (2 used wanted); view model " +
                                   $"{rig.Burya.HasViewModel}");

            rig.Burya.Toggle();
            yield return new WaitForSecondsRealtime(2f);
            yield return Shot("burya_idle");

            // Fire it at a thing killable by a bullet: a Forest Keeper.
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

            var giantType = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(x => x != null && x.enemyPrefab != null &&
                                     x.enemyPrefab.GetComponent<ForestGiantAI>() != null);
            // Forest Keepers spawn only on the map's outside nodes, so the body is placed at one,
            // a good way off from the player.
            Vector3 me0 = player.transform.position;
            // Picks the outside node whose distance from the player is nearest 18 m: nodes at 10,
            // 17 and 30 m differ by 8, 1 and 12, so the 17 m node wins. First throws if there are
            // no outside nodes.
            Vector3 spot = round.outsideAINodes.Where(x => x != null).Select(x => x.transform.position)
                .OrderBy(p => Mathf.Abs(Vector3.Distance(p, me0) - 18f)).First();
            // A node 10 to 16 m from the body with a clear line of sight up to it.
            Vector3 stand = round.outsideAINodes.Where(x => x != null).Select(x => x.transform.position)
                .Where(p => { float d = Vector3.Distance(p, spot);
                              // Line of sight is tested from eye height, 1.6 m up, to 5 m above
                              // the spot; with no qualifying node the player stands 12 m forward
                              // of the spot.
                              return d > 10f && d < 16f && ScavGroup.Clear(p + Vector3.up * 1.6f, spot + Vector3.up * 5f); })
                .DefaultIfEmpty(spot + Vector3.forward * 12f).First();
            player.TeleportPlayer(stand + Vector3.up * 0.3f);
            yield return new WaitForSecondsRealtime(1f);

            // Burya goes first; before the Sor turn the Sor is granted, slots are marked dirty and
            // the Burya retracted.
            foreach (var gun in new Gun[] { rig.Burya, rig.Sor })
            {
                if (gun == rig.Sor)
                {
                    Cyberware.Grant(Guns.Sor22.id);
                    WeaponSlots.Dirty();
                    rig.Burya.Retract();
                    yield return new WaitForSecondsRealtime(1f);
                }
                round.SpawnEnemyGameObject(spot, 0f, -1, giantType);
                yield return new WaitForSecondsRealtime(1f);
                // The newest living Forest Keeper is taken as the one just spawned.
                var giant = round.SpawnedEnemies.OfType<ForestGiantAI>().LastOrDefault(x => !x.isEnemyDead);
                if (giant == null) { Note("FAIL burya.giant", "no giant"); yield break; }
                // The AI script and its navigation agent are switched off so the giant stays where
                // it was spawned.
                giant.enabled = false;
                if (giant.agent != null) giant.agent.enabled = false;
                yield return new WaitForSecondsRealtime(1.5f);
                int hp0 = giant.enemyHP, shots = 0;
                if (!gun.Deployed) { gun.Toggle(); yield return new WaitForSecondsRealtime(2f); }
                // At most 12 counted shots; reload passes do not count because they continue
                // before firing.
                while (!giant.isEnemyDead && shots < 12)
                {
                    // Turns the player's view at the body and holds it there while the shot is taken.
                    Vector3 chest = giant.transform.position + Vector3.up * 5f;
                    Vector3 on = chest - player.gameplayCamera.transform.position;
                    Vector3 flat = on; flat.y = 0f;
                    player.transform.rotation = Quaternion.LookRotation(flat);
                    // Pitch goes through the player's non-public cameraUp as minus the arcsine of
                    // the aim's vertical part: y of 0.5 gives -30 degrees. The clamp keeps
                    // rounding from pushing Asin outside its domain.
                    Traverse.Create(player).Field("cameraUp").SetValue(-Mathf.Asin(Mathf.Clamp(on.normalized.y, -1f, 1f)) * Mathf.Rad2Deg);
                    yield return null;
                    // After a frame the camera itself is pointed straight at the chest.
                    player.gameplayCamera.transform.rotation = Quaternion.LookRotation(chest - player.gameplayCamera.transform.position);
                    if (gun.Magazine == 0) { gun.TryReload(); yield return new WaitForSecondsRealtime(3.5f); continue; }
                    // shots grows only when TryFire succeeds, and only the Burya's first hit is
                    // screenshotted.
                    if (gun.TryFire() && ++shots == 1 && gun == rig.Burya)
                        yield return Shot("burya_fire");
                    // Waits the fire interval plus 0.1 s but never under 0.6 s: an interval of 1.2
                    // gives 1.3 s, one of 0.2 gives 0.6 s.
                    yield return new WaitForSecondsRealtime(Mathf.Max(0.6f, gun.Row.fireInterval + 0.1f));
                }
                Note("burya.giant_" + gun.Row.id, $"{gun.Row.name}: Forest Keeper {hp0} health, dead " +
                     $"{giant.isEnemyDead} after {shots} shot(s) at {gun.Row.damage} each");
                // A survivor is removed so the next gun faces a freshly spawned giant.
                if (!giant.isEnemyDead) round.DespawnEnemyOnServer(giant.NetworkObject);
                yield return new WaitForSecondsRealtime(1f);
            }
        }

        IEnumerator BerserkOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            yield return new WaitForSecondsRealtime(3f);
            Cyberware.Grant(Abilities.Sandevistan.id);
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            yield return Shot("berserk_before");

            // Unscaled time keeps the length measurement in real seconds whatever Time.timeScale
            // is.
            float t0 = Time.unscaledTime;
            Note("berserk.start", $"{rig.Sandevistan.TryStart()}; sound {Abilities.Sandevistan.sndOn} clips " +
                 $"{Content.Clips(Abilities.Sandevistan.sndOn).Length}");
            yield return new WaitForSecondsRealtime(1f);

            float most = 0f;
            // Keeps the largest shake seen over 30 frames rather than one reading.
            for (int i = 0; i < 30; i++) { yield return null; most = Mathf.Max(most, Psychosis.ShakeNow); }
            Note("berserk.screen", $"saturation {rig.Sandevistan.SaturationNow:0}% more (" +
                    $"{Abilities.Sandevistan.saturation} wanted), contrast {rig.Sandevistan.ContrastNow:0}% more (" +
                    $"{Abilities.Sandevistan.contrast} wanted), shake up to {most:0.00} deg (sheet " +
                    $"{Abilities.Sandevistan.shake}), sanity {Psychosis.Fraction:0.00}");
            yield return Shot("berserk_active");

            while (rig.Sandevistan.Active && Time.unscaledTime - t0 < 20f) yield return null;
            Note("berserk.length", $"lasted {Time.unscaledTime - t0:0.0} s (10 wanted)");
            yield return new WaitForSecondsRealtime(1f);
            // A second after it ends, saturation and shake are read again to see that they have
            // cleared.
            Note("berserk.after", $"saturation {rig.Sandevistan.SaturationNow:0}, shake {Psychosis.ShakeNow:0.00} " +
                 $"(both 0 wanted); off sound clips {Content.Clips(Abilities.Sandevistan.sndOff).Length}");
        }
    }
}
