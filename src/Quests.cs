/*
 * Runs a chain of crew contracts: the host loads the contract index, progress and done flag from
 * stored ints whenever the save file changes, and broadcasts them to clients on every change and
 * on a five-second heartbeat. Progress comes from take-off checks, kill and hack reports,
 * low-sanity reports and a periodic count of scrap aboard. Once the ship is back in orbit with a
 * contract done, the host pays its reward and advances to the next contract. The same tick seeds a
 * schematic into moon scrap tables and places an Apparatus after each landing. A HUD panel draws
 * the current contract. A second class rewrites each moon's spawn curves and power limits on
 * landing, scaled by the number of quotas met.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

namespace ChromeCompany
{
    /// <summary>
    /// Contracts: a chain of objectives shared by the whole crew. Extraction, kills, the reactor,
    /// the Cerberus, sanity. The host tracks progress and, back in orbit, pays the credit reward of
    /// each finished contract and moves on to the next; some also open an item in the Black Market.
    /// </summary>
    internal static class Quests
    {
        /// <summary>
        /// Position in the contract table; equal to or past its length means the whole chain is
        /// done.
        /// </summary>
        public static int Index;
        /// <summary>
        /// Count toward the current contract's need, reset to zero when the host advances.
        /// </summary>
        public static int Progress;
        /// <summary>
        /// Set once the current contract's goal is met; it stays set until the host pays and
        /// advances.
        /// </summary>
        public static bool Done;
        /// <summary>
        /// Contracts paid and credits paid out, counted only on the host and only since the game
        /// started.
        /// </summary>
        public static int Paid;
        public static int PaidTotal;
        /// <summary>
        /// Human-readable result of the latest check, completion or payment.
        /// </summary>
        public static string Last = "none";
        /// <summary>
        /// Save file name the stored progress was last loaded for; null forces a reload on the next
        /// host tick.
        /// </summary>
        private static string loadedFor;
        /// <summary>
        /// Orbit and take-off states from the previous tick, compared against the current ones to
        /// catch the moment each begins.
        /// </summary>
        private static bool wasInOrbit = true;
        private static bool wasLeaving;

        /// <summary>Enemy instance id, to the quest weapon that last struck it and when.</summary>
        private static readonly Dictionary<int, KeyValuePair<string, float>> struckWith = new Dictionary<int, KeyValuePair<string, float>>();

        private static Sheets.QuestsRow[] All => Sheets.Quests.All;
        private static Sheets.GamehudRow Look => Sheets.Gamehud.Hud;

        /// <summary>
        /// True past the last row; it is then that Current, which clamps, keeps returning the final
        /// row, so callers check Finished first.
        /// </summary>
        public static bool Finished => Index >= All.Length;
        public static Sheets.QuestsRow Current => All[Mathf.Clamp(Index, 0, All.Length - 1)];

        private static void Load()
        {
            // Negative stored values are clamped to zero so Index and Progress never start below
            // the table.
            Index = Mathf.Max(0, Cyberware.GetInt("quest_index", 0));
            Progress = Mathf.Max(0, Cyberware.GetInt("quest_progress", 0));
            Done = Cyberware.GetInt("quest_done", 0) == 1;
        }

        private static void Save()
        {
            Cyberware.SetInt("quest_index", Index);
            Cyberware.SetInt("quest_progress", Progress);
            Cyberware.SetInt("quest_done", Done ? 1 : 0);
            // Every save is also broadcast, so clients see each change without waiting for the
            // heartbeat.
            Sync();
        }

        private static float nextSync;

        private static void Sync()
        {
            // Pushes the heartbeat back five seconds, so Tick resends only when nothing has been
            // sent for that long.
            nextSync = Time.unscaledTime + 5f;
            Net.Send(Net.Kind.Quest, Index, Progress, Done ? 1f : 0f, Vector3.zero, Vector3.zero);
        }

        public static void FromHost(int index, int progress, bool done)
        {
            // The host owns the state; an echo of its own broadcast must not overwrite it.
            if (Net.IsHost)
            {
                return;
            }

            Index = index;
            Progress = progress;
            Done = done;
        }

        /// <summary>Back to the first contract.</summary>
        public static void Reset()
        {
            Index = 0;
            Progress = 0;
            Done = false;
            loadedFor = null;
            // Weapon records belong to the old run and must not credit kills in the new one.
            struckWith.Clear();
        }

        private static int Aboard(string item)
        {
            var count = 0;
            foreach (var scrap in Salvage.Aboard())
            {
                // "-" counts every piece of scrap aboard; otherwise only scrap whose
                // Scrapyard.Original name equals the item.
                if (item == "-" || Scrapyard.Original(scrap.itemProperties) == item)
                {
                    count++;
                }
            }

            return count;
        }

        private static int AlivePlayers()
        {
            var alive = 0;
            foreach (var player in StartOfRound.Instance.allPlayerScripts)
            {
                // Counts only controlled, living players; empty or disconnected slots are skipped.
                if (player != null && player.isPlayerControlled && !player.isPlayerDead)
                {
                    alive++;
                }
            }

            return alive;
        }

        /// <summary>Finish the current contract. The host pays once it is back in orbit.</summary>
        private static void Complete(string why)
        {
            // Guards against double completion, which would rewrite Last and save again.
            if (Done || Finished)
            {
                return;
            }

            Done = true;
            Last = Current.id + " completed: " + why;
            Plugin.Log.LogInfo("Contract " + Last);
            Save();
        }

        /// <summary>
        /// Take-off: extraction, reactor, Cerberus and sanity contracts are decided as the ship
        /// leaves the moon with at least one player alive.
        /// </summary>
        private static void Leaving()
        {
            if (Done || Finished)
            {
                return;
            }

            var round = StartOfRound.Instance;
            var time = TimeOfDay.Instance;
            var q = Current;
            var alive = AlivePlayers();
            // Missing level data falls back to an empty moon name and "None" weather, so the
            // filters below still run.
            var moon = round.currentLevel != null ? round.currentLevel.PlanetName ?? "" : "";
            var weather = round.currentLevel != null ? round.currentLevel.currentWeather.ToString() : "None";
            // Converts the day fraction to a clock hour with the day starting at 6:00; for example
            // 0.5 of an 18-hour day gives (0.5 × 60 × 18 + 360) / 60 = 15.0.
            var hour = time != null ? (time.normalizedTimeOfDay * 60f * time.numberOfHours + 360f) / 60f : 0f;
            Last = q.id + " at take-off: " + alive + " alive, " + Aboard(q.item) + " aboard, " +
                   moon + ", " + weather + ", " + hour.ToString("0.0") + " h";
            // Last is written before this check, so a wipe still records what the take-off looked
            // like.
            if (alive < 1)
            {
                return;
            }

            if (q.kind == "extract")
            {
                // The moon filter is a case-insensitive substring match, so a contract naming part
                // of a planet name matches the full name.
                if (q.moon != "-" && moon.IndexOf(q.moon, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    return;
                }

                if (q.weather != "-" && !string.Equals(weather, q.weather, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // An afterHour of zero or less disables the hour check; otherwise take-off must
                // come at or after that hour.
                if (q.afterHour > 0f && hour < q.afterHour)
                {
                    return;
                }

                var got = Aboard(q.item);
                if (q.count)
                {
                    // Counting contracts show progress capped at need, even when more is aboard.
                    Progress = Mathf.Min(q.need, got);
                }

                if (got >= q.need)
                {
                    Complete(got + " aboard");
                }
            }
            else if (q.kind == "reactor")
            {
                // The reactor contract only needs the explosion flag set by the time the ship
                // leaves with someone alive.
                if (Reactor.Exploded)
                {
                    Complete("the reactor went off and " + alive + " got away");
                }
            }
            else if (q.kind == "cerberus")
            {
                // Cerberus completes only if the Mech reference is still set when the ship leaves.
                if (CerberusDirector.Mech != null)
                {
                    Complete("left with the Cerberus on the moon");
                }
            }
            else if (q.kind == "sanity")
            {
                // Any one player the host recorded as low on sanity who is still alive and
                // controlled at take-off completes the contract; the bounds check skips stale ids.
                foreach (var player in lowSanity)
                {
                    if (player >= 0 && player < round.allPlayerScripts.Length &&
                        round.allPlayerScripts[player] != null && round.allPlayerScripts[player].isPlayerControlled &&
                        !round.allPlayerScripts[player].isPlayerDead)
                    {
                        Complete("player " + player + " went down to " + q.need + "% sanity and lived");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Makes each client report at most once per landing; cleared whenever the ship is in
        /// orbit.
        /// </summary>
        private static bool toldLow;
        public static int LowReports;

        /// <summary>
        /// Every client reports when their own sanity crosses the threshold. The host is the only
        /// one that can see Psychosis on a remote player, so the report is funnelled through here.
        /// </summary>
        private static void SanityWatch(StartOfRound game)
        {
            // Orbit resets the per-landing report, and the host drops the recorded players so an
            // earlier landing cannot count.
            if (game.inShipPhase)
            {
                toldLow = false;
                if (Net.IsHost)
                {
                    lowSanity.Clear();
                }

                return;
            }

            if (toldLow || Finished || Done || Current.kind != "sanity" || !game.shipHasLanded)
            {
                return;
            }

            var local = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            // need is a percentage; for example with need 20, a fraction of 0.15 gives 15, which
            // is not above 20, so it is reported.
            if (local == null || local.isPlayerDead || Psychosis.Fraction * 100f > Current.need)
            {
                return;
            }

            toldLow = true;
            LowReports++;
            // The host records its own player directly; clients send their id over the network to
            // the host.
            if (Net.IsHost)
            {
                HostLowSanity((int)local.playerClientId);
            }
            else
            {
                Net.Send(Net.Kind.SanityLow, (int)local.playerClientId, 0, 0f, Vector3.zero, Vector3.zero);
            }
        }

        public static void HostLowSanity(int playerId)
        {
            // The set ignores duplicates, so repeat reports from one player log only once.
            if (Net.IsHost && lowSanity.Add(playerId))
            {
                Plugin.Log.LogInfo("Contracts: player " + playerId + " is down to low sanity.");
            }
        }

        /// <summary>
        /// Player ids reported low during the current landing, kept only on the host.
        /// </summary>
        private static readonly HashSet<int> lowSanity = new HashSet<int>();

        /// <summary>The host records which quest weapon struck an enemy, and when.</summary>
        public static void NoteBlow(EnemyAI enemy, Sheets.WeaponsRow weapon)
        {
            if (enemy == null || enemy.NetworkObject == null)
            {
                return;
            }

            if (Net.IsHost)
            {
                HostBlow(enemy, weapon.id);
            }
            else
            {
                // Clients send the enemy's network id and the weapon's position in the weapon
                // table; IndexOf gives -1 for a weapon not in the table, and the host rejects it.
                Net.Send(Net.Kind.Blow, (int)enemy.NetworkObjectId, System.Array.IndexOf(Sheets.Weapons.All, weapon), 0f, Vector3.zero, Vector3.zero);
            }
        }

        public static void HostBlowFrom(ulong id, int weaponIndex)
        {
            var manager = NetworkManager.Singleton;
            // Rejects non-host calls, out-of-range weapon indexes and network ids that are not
            // spawned on the host.
            if (!Net.IsHost || weaponIndex < 0 || weaponIndex >= Sheets.Weapons.All.Length || manager == null ||
                manager.SpawnManager == null || !manager.SpawnManager.SpawnedObjects.TryGetValue(id, out var network) || network == null)
            {
                return;
            }

            HostBlow(network.GetComponent<EnemyAI>(), Sheets.Weapons.All[weaponIndex].id);
        }

        private static void HostBlow(EnemyAI enemy, string weaponId)
        {
            if (enemy != null)
            {
                // Keyed by the host's local instance id and overwritten by each strike, so only
                // the latest weapon and time count.
                struckWith[enemy.GetInstanceID()] = new KeyValuePair<string, float>(weaponId, Time.time);
            }
        }

        /// <summary>
        /// Host only. Called when an enemy dies: it counts toward a kill contract if it is the
        /// target and, where the contract names a weapon, that weapon struck it just before.
        /// </summary>
        public static void HostKill(EnemyAI enemy)
        {
            if (!Net.IsHost || enemy == null || Done || Finished)
            {
                return;
            }

            var q = Current;
            if (q.kind != "kill")
            {
                return;
            }

            // Matches the enemy's class name exactly; "-" accepts any enemy.
            if (q.target != "-" && enemy.GetType().Name != q.target)
            {
                return;
            }

            if (q.weapon != "-")
            {
                // The named weapon must be the last one to strike, within the window of the first
                // Bounties row; for example with a window of 3 s, a strike at 10.0 and death at
                // 12.5 counts, death at 13.5 does not.
                if (!struckWith.TryGetValue(enemy.GetInstanceID(), out var hit) || hit.Key != q.weapon ||
                    Time.time - hit.Value > Sheets.Bounties.All[0].directKill)
                {
                    return;
                }
            }

            // Complete saves on its own, so the else branch saves only the progress that has not
            // yet finished the contract.
            Progress++;
            Last = q.id + ": " + Progress + " of " + q.need;
            if (Progress >= q.need)
            {
                Complete(Progress + " killed");
            }
            else
            {
                Save();
            }
        }

        /// <summary>An enemy killed by a hack: the hack-kill contract.</summary>
        public static void HostHackKill()
        {
            // Hack kills count only while the current contract is of the hack_kill kind, and only
            // on the host.
            if (!Net.IsHost || Done || Finished || Current.kind != "hack_kill")
            {
                return;
            }

            Progress++;
            if (Progress >= Current.need)
            {
                Complete("short circuit");
            }
            else
            {
                Save();
            }
        }

        /// <summary>
        /// Next time the host recounts scrap aboard for a counting extract contract.
        /// </summary>
        private static float nextCount;

        /// <summary>
        /// Host only, from Tick once in orbit: pays, announces and moves the chain to the next
        /// contract.
        /// </summary>
        private static void PayAndAdvance()
        {
            var q = Current;
            // A failed credit payment is only logged; the contract still advances, so it cannot be
            // paid twice.
            try
            {
                Net.AddCredits(q.reward);
            }
            catch (Exception error)
            {
                Plugin.Log.LogWarning("Contract pay: " + error.Message);
            }

            Paid++;
            PaidTotal += q.reward;
            // Sent with the index before it is advanced, so clients announce the contract just
            // paid.
            Net.Send(Net.Kind.Paid, Index, 0, 0f, Vector3.zero, Vector3.zero);
            PaidNotice(Index);
            Last = q.id + " paid E$ " + q.reward;
            Plugin.Log.LogInfo("Contract " + Last);
            Index++;
            Progress = 0;
            Done = false;
            // Strikes from the old contract must not satisfy a weapon rule on the next one.
            struckWith.Clear();
            Save();
            // Reaching the end of the table reports the "AllQuests" key to BlackMarket.HostKilled,
            // once, on the step that finishes the chain.
            if (Finished)
            {
                BlackMarket.HostKilled("AllQuests");
            }
        }

        /// <summary>
        /// Shows the completion tip for a given contract index on this machine; invalid indexes or
        /// a missing HUD show nothing.
        /// </summary>
        public static void PaidNotice(int index)
        {
            if (index < 0 || index >= All.Length || HUDManager.Instance == null)
            {
                return;
            }

            var row = All[index];
            var reward = Reward(row);
            HUDManager.Instance.DisplayTip("CONTRACT COMPLETE", row.title + "\nE$ " + row.reward + " wired to the crew." + reward, false, false, "LC_Tip1");
        }

        /// <summary>
        /// Returns an extra tip line only for contracts that unlock a Black Market item, else an
        /// empty string.
        /// </summary>
        private static string Reward(Sheets.QuestsRow q)
        {
            if (q.rewardItem == "-")
            {
                return "";
            }

            return "\n" + q.rewardText + " is now for sale in the BLACK MARKET.";
        }

        /// <summary>
        /// The StartOfRound instance already seeded, so the tables grow once per game instance and
        /// not on every tick.
        /// </summary>
        private static StartOfRound seededFor;

        /// <summary>
        /// Once per game, every moon that rolls scrap gets the schematic added to its table,
        /// unless it already has it.
        /// </summary>
        private static void SeedSchematics(StartOfRound game)
        {
            if (seededFor == game || game.levels == null)
            {
                return;
            }

            // If the item cannot be found, seededFor stays unset and the lookup is retried on the
            // next tick.
            var schematic = Scrapyard.Find("Metal sheet");
            if (schematic == null)
            {
                return;
            }

            seededFor = game;
            var added = 0;
            foreach (var level in game.levels)
            {
                if (level == null || !level.spawnEnemiesAndScrap || level.spawnableScrap == null || level.spawnableScrap.Count == 0)
                {
                    continue;
                }

                // An entry for the item counts only with rarity above zero; a zero-rarity entry
                // gets a new entry added beside it.
                var present = false;
                foreach (var entry in level.spawnableScrap)
                {
                    if (entry != null && entry.spawnableItem == schematic && entry.rarity > 0)
                    {
                        present = true;
                    }
                }

                if (!present)
                {
                    // The rarity always comes from the first contract row, whatever contract is
                    // current.
                    level.spawnableScrap.Add(new SpawnableItemWithRarity(schematic, Quests.All[0].schematicRarity));
                    added++;
                }
            }

            // Replaces the -1 sentinel with the count, which can be zero if every moon already had
            // the item.
            Seeded = added;
            Plugin.Log.LogInfo("Contracts: the schematic added to the scrap of " + added + " moon(s).");
        }

        /// <summary>-1 not seeded yet, otherwise how many moons got the schematic added.</summary>
        public static int Seeded = -1;

        /// <summary>
        /// Per-landing guard and earliest check time; Tick clears the guard and sets the time to
        /// eight seconds ahead while in orbit.
        /// </summary>
        private static bool reactorChecked;
        private static float nextReactorCheck;
        /// <summary>
        /// Outcome of the latest placement attempt, as text.
        /// </summary>
        public static string ReactorInfo = "none";

        /// <summary>
        /// Host only, once per landing: put an Apparatus by the facility's breaker box, unless the
        /// facility has its own.
        /// </summary>
        private static void EnsureReactor(StartOfRound game)
        {
            // Runs once per landing, no earlier than eight seconds after the ship last sat in
            // orbit.
            if (reactorChecked || !game.shipHasLanded || Time.time < nextReactorCheck)
            {
                return;
            }

            // Set before the work, so a throw or missing piece is not retried until the next
            // landing.
            reactorChecked = true;
            try
            {
                // The facility has its own apparatus: don't add a second one.
                if (UnityEngine.Object.FindObjectsOfType<LungProp>().Length > 0)
                {
                    ReactorInfo = "the facility has its own";
                    return;
                }

                var box = UnityEngine.Object.FindObjectOfType<BreakerBox>();
                var kit = Scrapyard.Find("Apparatus");
                var round = RoundManager.Instance;
                if (box == null || kit == null || kit.spawnPrefab == null || round == null)
                {
                    ReactorInfo = "none, and nowhere to put one (breaker box " + (box != null) + ", item " + (kit != null) + ")";
                    return;
                }

                // 0.9 units in front of the box, moved onto the navmesh if a point lies within 4
                // units, then raised 0.6 units before spawning.
                var position = box.transform.position + box.transform.forward * 0.9f;
                if (NavMesh.SamplePosition(position, out var hit, 4f, NavMesh.AllAreas))
                {
                    position = hit.position;
                }

                // Parented under the round's spawned scrap container.
                var spawned = UnityEngine.Object.Instantiate(kit.spawnPrefab, position + Vector3.up * 0.6f, Quaternion.identity, round.spawnedScrapContainer);
                var grab = spawned.GetComponent<GrabbableObject>();
                if (grab != null)
                {
                    grab.fallTime = 0f;
                }

                // The prefab must carry a NetworkObject; without one this throws and is caught
                // below.
                spawned.GetComponent<NetworkObject>().Spawn();
                ReactorsPlaced++;
                ReactorInfo = "placed by the breaker box at " + position.ToString("0");
                Plugin.Log.LogInfo("Contracts: reactor " + ReactorInfo + ".");
            }
            catch (Exception error)
            {
                ReactorInfo = "failed: " + error.Message;
                Plugin.Log.LogWarning("Contracts reactor: " + error);
            }
        }

        public static int ReactorsPlaced;

        /// <summary>
        /// Driven every frame; the sanity watch runs for all players, the rest only on the host.
        /// </summary>
        public static void Tick()
        {
            var game = StartOfRound.Instance;
            if (game == null)
            {
                return;
            }

            SanityWatch(game);
            if (Net.IsHost)
            {
                // A changed save file name reloads progress and seeds the edge trackers from the
                // current state, so a load mid-take-off is not taken as a fresh take-off.
                var save = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.currentSaveFileName : "";
                if (loadedFor != save)
                {
                    loadedFor = save;
                    Load();
                    wasInOrbit = game.inShipPhase;
                    wasLeaving = game.shipIsLeaving;
                    Sync();
                }

                SeedSchematics(game);
                // While in orbit the reactor check rearms with an eight-second delay; on the moon
                // it runs once the delay passes.
                if (game.inShipPhase)
                {
                    reactorChecked = false;
                    nextReactorCheck = Time.time + 8f;
                }
                else
                {
                    EnsureReactor(game);
                }

                // Fires only on the tick take-off begins, and only while still on the moon; errors
                // are logged so the rest of Tick still runs.
                if (game.shipIsLeaving && !wasLeaving && !game.inShipPhase)
                {
                    try
                    {
                        Leaving();
                    }
                    catch (Exception error)
                    {
                        Plugin.Log.LogWarning("Contracts: " + error);
                    }
                }

                // Updated after the check, so the next tick sees this one's state.
                wasLeaving = game.shipIsLeaving;

                // Pay on reaching orbit, or a moment later for a contract completed while already in orbit.
                if (game.inShipPhase && Done && !Finished && (!wasInOrbit || Time.unscaledTime > orbitSince + 2f))
                {
                    PayAndAdvance();
                }

                if (game.inShipPhase && !wasInOrbit)
                {
                    orbitSince = Time.unscaledTime;
                }

                wasInOrbit = game.inShipPhase;

                // Counting extract contracts recount scrap aboard every 0.7 s and broadcast only
                // when the capped count changes.
                if (!Done && !Finished && Current.kind == "extract" && Current.count && Time.unscaledTime >= nextCount)
                {
                    nextCount = Time.unscaledTime + 0.7f;
                    var got = Mathf.Min(Current.need, Aboard(Current.item));
                    if (got != Progress)
                    {
                        Progress = got;
                        Sync();
                    }
                }

                // Heartbeat, so clients that missed a message catch up within five seconds.
                if (Time.unscaledTime >= nextSync)
                {
                    Sync();
                }
            }
        }

        /// <summary>
        /// When the ship last arrived in orbit; set after the pay check, so arrival itself pays
        /// immediately through the orbit edge.
        /// </summary>
        private static float orbitSince;

        // The renderers the goal panel holds on the HUD, kept so the tick can show or hide them.
        private static TextMeshProUGUI title;
        /// <summary>
        /// detail holds the reward and progress line; stamp holds the completion mark.
        /// </summary>
        private static TextMeshProUGUI detail;
        private static TextMeshProUGUI stamp;

        /// <summary>
        /// The three renderers the goal panel holds on the HUD: the contract and its reward in the
        /// chat colours, and the stamp that marks a contract completed.
        /// </summary>
        public static void Build(Transform canvas, TMP_FontAsset font)
        {
            // Each text is anchored and pivoted at the canvas's top-right corner and offset by the
            // sheet's quest position, 90 units tall and questW wide.
            Func<string, TextAlignmentOptions, TextMeshProUGUI> make = (name, align) =>
            {
                var holder = new GameObject(name, typeof(RectTransform));
                holder.transform.SetParent(canvas, false);
                var text = holder.AddComponent<TextMeshProUGUI>();
                if (font != null)
                {
                    text.font = font;
                }

                text.fontSize = Look.questSize;
                text.alignment = align;
                text.raycastTarget = false;
                text.richText = true;
                text.enableWordWrapping = true;
                text.overflowMode = TextOverflowModes.Overflow;
                text.lineSpacing = -14f;
                var rect = text.rectTransform;
                rect.pivot = rect.anchorMax = rect.anchorMin = new Vector2(1f, 1f);
                rect.anchoredPosition = new Vector2(-Look.questX, -Look.questY);
                rect.sizeDelta = new Vector2(Look.questW, 90f);
                return text;
            };

            title = make("contract", TextAlignmentOptions.TopRight);
            detail = make("contract_detail", TextAlignmentOptions.TopRight);
            stamp = make("contract_done", TextAlignmentOptions.TopRight);
            // The stamp is larger, bold and unwrapped, so the word stays on one line.
            stamp.fontSize = Look.questSize * 1.5f;
            stamp.fontStyle = FontStyles.Bold;
            stamp.text = "COMPLETED";
            stamp.enableWordWrapping = false;
        }

        /// <summary>
        /// The tick rewrites the live text and moves the reward line under it, so the panel
        /// follows a contract as it runs instead of sitting on a fixed offset.
        /// </summary>
        public static void Draw(bool show)
        {
            // Draw is a no-op until Build has made the texts.
            if (title == null)
            {
                return;
            }

            // The panel hides when asked or after the last contract; the stamp also needs Done.
            var visible = show && !Finished;
            if (title.enabled != visible) { title.enabled = visible; }
            if (detail.enabled != visible) { detail.enabled = visible; }
            // Properties are assigned only when they differ, so unchanged frames do not reassign
            // them.
            if (stamp.enabled != (visible && Done)) { stamp.enabled = visible && Done; }
            if (!visible)
            {
                return;
            }

            var q = Current;
            var bright = new Color(Look.chatR, Look.chatG, Look.chatB, 1f);
            var dim = new Color(Look.slotR, Look.slotG, Look.slotB, 1f);
            var faded = new Color(0.6f, 0.6f, 0.6f, 0.45f);
            var text = q.title.ToUpperInvariant();
            if (title.text != text) { title.text = text; }

            title.color = Done ? faded : bright;
            // The reward line sits 2 units below the title's measured height, so a wrapped title
            // pushes it down.
            var titleHeight = title.preferredHeight + 2f;
            detail.rectTransform.anchoredPosition = new Vector2(-Look.questX, -(Look.questY + titleHeight));
            // Counting contracts add capped progress; for example Progress 7 against need 5 shows
            // "5/5".
            var line = "REWARD: E$ " + q.reward + (q.rewardText != "-" ? " + " + q.rewardText.ToUpperInvariant() : "") +
                       (q.count ? "    " + Mathf.Min(Progress, q.need) + "/" + q.need : "");
            if (detail.text != line) { detail.text = line; }

            detail.color = Done ? faded : dim;
            if (Done)
            {
                stamp.color = new Color(0.45f, 1f, 0.6f, 0.95f);
                // The stamp sits at about half the combined height of title and detail, raised by
                // 0.8 of the font size, so it lies across the panel.
                stamp.rectTransform.anchoredPosition = new Vector2(
                    -Look.questX, -(Look.questY + (titleHeight + detail.preferredHeight) * 0.5f - Look.questSize * 0.8f));
            }
        }
    }

    /// <summary>
    /// Quota creep: every quota met raises the spawn rate and brings spawns earlier in the day,
    /// applied to each moon on landing.
    /// </summary>
    internal static class QuotaCreep
    {
        /// <summary>
        /// Extra is the added spawn fraction and Earlier the shift in minutes, from the last
        /// landing they were applied to.
        /// </summary>
        public static float Extra;
        public static float Earlier;
        /// <summary>
        /// Power limits after the latest scaling, kept for display.
        /// </summary>
        public static float InsideLimit;
        public static float OutsideLimit;
        /// <summary>
        /// Untouched key arrays per curve and untouched daytime limits per moon, so each landing
        /// scales from the originals and not from the last result.
        /// </summary>
        private static readonly Dictionary<AnimationCurve, Keyframe[]> curves = new Dictionary<AnimationCurve, Keyframe[]>();
        private static readonly Dictionary<SelectableLevel, int> daytimeLimit = new Dictionary<SelectableLevel, int>();
        public static string Report = "not applied";

        private static Sheets.QuotacreepRow Row => Sheets.Quotacreep.Quota;

        /// <summary>The config's monster spawn rate, so creep scales from where the host set it.</summary>
        private static float Rates => SpawnRates.Times(SpawnRates.GameMonsters);

        /// <summary>
        /// Quotas met so far, zero without TimeOfDay and never negative.
        /// </summary>
        private static int Quotas =>
            TimeOfDay.Instance != null ? Mathf.Max(0, TimeOfDay.Instance.timesFulfilledQuota) : 0;

        /// <summary>
        /// Caches a curve's keys on first sight; later calls return that first copy, not the
        /// current keys.
        /// </summary>
        private static Keyframe[] Original(AnimationCurve c)
        {
            if (!curves.TryGetValue(c, out var keys))
            {
                curves[c] = keys = c.keys;
            }

            return keys;
        }

        /// <summary>
        /// Reads the vanilla key points and rewrites the live curve from them: earlier (time
        /// shifted left by shift) and more (every value scaled by times, tangents with it).
        /// </summary>
        private static void Change(AnimationCurve c, float shift, float times)
        {
            if (c == null)
            {
                return;
            }

            var original = Original(c);
            var keys = new Keyframe[original.Length];
            for (var i = 0; i < original.Length; i++)
            {
                var key = original[i];
                key.time -= shift;
                key.value *= times;
                key.inTangent *= times;
                key.outTangent *= times;
                keys[i] = key;
            }

            // Writes fresh keys back; assigning the key array is what changes the curve.
            c.keys = keys;
        }

        /// <summary>
        /// Moons that spawn no enemies or scrap are left alone.
        /// </summary>
        private static void Apply(SelectableLevel level)
        {
            if (level == null || !level.spawnEnemiesAndScrap)
            {
                return;
            }

            var quotas = Quotas;
            // Both grow linearly with quotas and are capped by the sheet; for example 0.1 per
            // quota and 3 quotas give Extra 0.3 unless maxExtra is lower.
            Extra = Mathf.Min(Row.maxExtra, Row.ratePerQuota * quotas);
            Earlier = Mathf.Min(Row.maxEarlier, Row.earlierPerQuota * quotas);
            // Without TimeOfDay an 18-hour day of 1080 minutes is assumed.
            var dayMinutes = TimeOfDay.Instance != null ? 60f * TimeOfDay.Instance.numberOfHours : 1080f;
            // Converts minutes to a fraction of the day, matching the curves' time axis; for
            // example 90 minutes of a 1080-minute day is a shift of about 0.083.
            var shift = Earlier / Mathf.Max(1f, dayMinutes);
            // Creep multiplies the configured rate; with Extra 0.3 and a config rate of 1, every
            // value becomes 1.3 times the original.
            var times = (1f + Extra) * Rates;

            // Vanilla shape spread earlier, the whole map scaled up. The tangents carry along with
            // the values, so each hour still flows the way the game meant it to.
            Change(level.enemySpawnChanceThroughoutDay, shift, times);
            Change(level.outsideEnemySpawnChanceThroughDay, shift, times);
            Change(level.daytimeEnemySpawnChanceThroughDay, shift, times);

            // The per-monster curves shape who steps in when the roll says spawn, so they get the
            // same shift.
            var seen = new HashSet<EnemyType>();
            // An enemy type listed on several lists is shifted only once, so its curve gets a
            // single shift.
            foreach (var list in new[] { level.Enemies, level.OutsideEnemies, level.DaytimeEnemies })
            {
                if (list == null)
                {
                    continue;
                }

                foreach (var entry in list)
                {
                    if (entry != null && entry.enemyType != null && seen.Add(entry.enemyType))
                    {
                        // The per-monster curves are shifted but keep their values.
                        Change(entry.enemyType.probabilityCurve, shift, 1f);
                    }
                }
            }

            // The daytime power limit is scaled from the moon's vanilla value.
            if (!daytimeLimit.TryGetValue(level, out var daytime))
            {
                // The first value seen for each moon is kept as its base.
                daytimeLimit[level] = daytime = level.maxDaytimeEnemyPowerCount;
            }

            // Rounded to whole power; for example a base of 6 times 1.3 gives 8.
            level.maxDaytimeEnemyPowerCount = Mathf.RoundToInt(daytime * times);
            Report = quotas + " quota(s) met: spawns +" + Mathf.RoundToInt(Extra * 100f) +
                     "% (config rate " + Mathf.RoundToInt(Rates * 100f) + "%), " + Mathf.RoundToInt(Earlier) +
                     " min earlier on " + level.PlanetName;
            Plugin.Log.LogInfo("Quota creep: " + Report + ".");
        }

        /// <summary>
        /// Runs before LoadNewLevel, so the moon's curves and limits are changed before that
        /// level's load; errors are logged and the landing goes on.
        /// </summary>
        [HarmonyPatch(typeof(RoundManager), nameof(RoundManager.LoadNewLevel))]
        private static class LandingPatch
        {
            private static void Prefix(SelectableLevel newLevel)
            {
                try
                {
                    Apply(newLevel);
                }
                catch (Exception error)
                {
                    Plugin.Log.LogWarning("Quota creep: " + error.Message);
                }
            }
        }

        [HarmonyPatch(typeof(RoundManager), "RefreshEnemiesList")]
        private static class LimitPatch
        {
            /// <summary>
            /// After RefreshEnemiesList sets the round's power limits, multiplies both by the
            /// factor of the last Apply, and records the results.
            /// </summary>
            private static void Postfix(RoundManager __instance)
            {
                __instance.currentMaxInsidePower *= (1f + Extra) * Rates;
                __instance.currentMaxOutsidePower *= (1f + Extra) * Rates;
                InsideLimit = __instance.currentMaxInsidePower;
                OutsideLimit = __instance.currentMaxOutsidePower;
            }
        }
    }
}
