/*
 * Runs the developer hotkeys that summon a Griffin drone, a Cyber Psycho, Adam Smasher or a
 * Cerberus, or that lay out a frozen line-up of the mod's enemies. Each hotkey refuses with a HUD
 * tip until the ship has landed on a moon. A client that is not the host sends a request kind
 * through Net.Send, and the host-side methods return at once on any machine that is not the host.
 * The line-up keeps the network ids it spawned in a static list, so the next toggle can despawn
 * them. Each spawned enemy is frozen by a coroutine run on the Rig, which waits for the enemy to
 * exist locally.
 */
using System.Collections;
using System.Collections.Generic;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Asks the host to send in a Griffin drone, on a moon or from inside the factory.
    internal static class DevDrone
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                // Enum.Parse throws on a null, empty or unknown name and is case-sensitive here,
                // so any failure falls back to RightBracket rather than leaving the hotkey
                // unbound.
                try { return (Key)System.Enum.Parse(typeof(Key), Economy.DevDrone.saveKey); }
                catch { return Key.RightBracket; }
            }
        }

        public static void Press(PlayerControllerB player)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || HUDManager.Instance == null || player == null) return;
            // Being in the ship phase and not having landed are checked separately, so the tip
            // also shows while the ship is still descending.
            if (round.inShipPhase || !round.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }
            // Out from under the player, so the drone never appears on top of them.
            Vector3 ahead = player.transform.forward;
            // Dropping the vertical part keeps the point level with the player. For example, a
            // forward of (0, 0.6, 0.8) becomes (0, 0, 1) after Normalize, so the point lands 25 m
            // straight ahead. Looking straight down leaves a zero vector, and the point is then
            // the player's own position.
            ahead.y = 0f;
            ahead.Normalize();
            Vector3 at = player.transform.position + ahead * 25f;
            // The host spawns directly. A client packs the inside flag into the int field as 0 for
            // inside and 1 for outside, along with the target point.
            if (Net.IsHost) HostSpawn(at, player.isInsideFactory);
            else Net.Send(Net.Kind.DroneAsk, player.isInsideFactory ? 0 : 1, 0, 0f, at, Vector3.zero);
        }

        // Indoors the drone is sent to a spot outside rather than to where you asked.
        public static void HostSpawn(Vector3 at, bool inside)
        {
            // Only the host may spawn, so a stray call on a client does nothing.
            if (!Net.IsHost) return;
            if (inside)
            {
                // Indoors, the requested point is thrown away and Drones.FarOutside writes its own
                // position into at. A false result ends the request with a tip and no spawn.
                if (!Drones.FarOutside(out at))
                {
                    Tip("Nowhere outside to send a drone.");
                    return;
                }
            }
            else
            {
                NavMeshHit hit;
                // Outdoors, the point snaps to the nearest navmesh spot within 15 m on any area
                // (mask -1). If nothing is found, the raw point is used unchanged.
                if (NavMesh.SamplePosition(at, out hit, 15f, -1)) at = hit.position;
            }
            // A negative id from Drones.HostSpawn counts as failure. The tip appears on the host's
            // own HUD.
            Tip(Drones.HostSpawn(Sheets.Drones.Griffin.id, at) >= 0
                ? (inside ? "Griffin drone sent in outside." : "Griffin drone sent in nearby.")
                : "No drone could be sent.");
        }

        private static void Tip(string text)
        {
            // Skipped quietly when no HUD exists, so a host without a HUD still spawns without
            // throwing.
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, text, false, false, "LC_Tip1");
        }
    }

    // A boss on demand: puts a Cyber Psycho down somewhere outside on the moon.
    internal static class DevPsycho
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                try { return (Key)System.Enum.Parse(typeof(Key), Economy.DevPsycho.saveKey); }
                catch { return Key.Digit0; }
            }
        }

        // Outside, at a random outside node, rather than at your feet.
        public static void Spawn()
        {
            if (StartOfRound.Instance == null || RoundManager.Instance == null || HUDManager.Instance == null) return;
            GameObject[] nodes = RoundManager.Instance.outsideAINodes;
            // A moon with no outside AI nodes gets the same "land first" tip, because there is
            // nowhere to place the boss.
            if (StartOfRound.Instance.inShipPhase || !StartOfRound.Instance.shipHasLanded || nodes == null || nodes.Length == 0)
            {
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }
            // The integer Random.Range excludes its maximum, so with 4 nodes the index is 0 to 3.
            GameObject node = nodes[Random.Range(0, nodes.Length)];
            if (node == null) return;
            // The success tip follows straight away and does not wait for any result from
            // RequestAt.
            CyberPsycho.RequestAt(node.transform.position);
            HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Cyber Psycho spawned somewhere on the moon.", false, false, "LC_Tip1");
        }
    }

    // A boss on demand: asks the host to bring in Adam Smasher.
    internal static class DevSmasher
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                try { return (Key)System.Enum.Parse(typeof(Key), Economy.DevSmasher.saveKey); }
                catch { return Key.Digit7; }
            }
        }

        public static void Press()
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || HUDManager.Instance == null) return;
            if (round.inShipPhase || !round.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }
            // The client request carries no data; the host decides where Smasher appears.
            if (Net.IsHost) HostCall();
            else Net.Send(Net.Kind.SmasherAsk, 0, 0, 0f, Vector3.zero, Vector3.zero);
        }

        public static void HostCall()
        {
            Rig rig = Rig.Instance;
            // Missing round, rig or boss manager ends the call silently, with no tip.
            if (!Net.IsHost || RoundManager.Instance == null || rig == null || rig.Bosses == null) return;
            // A false result from DevSpawn is reported as Smasher already being present.
            if (!rig.Bosses.DevSpawn() && HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Adam Smasher is already here.", false, false, "LC_Tip1");
        }
    }

    // A boss on demand: asks the host to send a Cerberus.
    internal static class DevCerberus
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                try { return (Key)System.Enum.Parse(typeof(Key), Economy.DevCerberus.saveKey); }
                catch { return Key.Digit8; }
            }
        }

        public static void Press()
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || HUDManager.Instance == null) return;
            if (round.inShipPhase || !round.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }
            if (Net.IsHost)
            {
                // When HostWarn returns false, the tip's wording depends on
                // CerberusDirector.Available: it either says one is already here, or says the
                // content is not installed.
                if (!CerberusDirector.HostWarn())
                    HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle,
                        CerberusDirector.Available ? "A Cerberus is already here or on its way." : "No Cerberus content on this PC (Phantom Liberty).",
                        false, false, "LC_Tip1");
            }
            else Net.Send(Net.Kind.CerberusAsk, 0, 0, 0f, Vector3.zero, Vector3.zero);
        }
    }

    // The mod's enemies at once, frozen in a line 2 m apart - for checking
    // animations and which enemies the mod has hooked. Pressed again, it clears them.
    internal static class DevShow
    {
        public static bool Owned;
        /// <summary>
        /// Set only when the line-up itself spawned Smasher, so clearing the line-up destroys a
        /// Smasher it made but not one that was already there.
        /// </summary>
        private static bool smasherOurs;
        /// <summary>
        /// Counts the enemies Hold has actually shut down. It is never reset in this class.
        /// </summary>
        public static int Frozen;

        public static Key Key
        {
            get
            {
                try { return (Key)System.Enum.Parse(typeof(Key), Economy.DevEnemies.saveKey); }
                catch { return Key.Digit9; }
            }
        }

        public static void Press(PlayerControllerB player)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || HUDManager.Instance == null) return;
            if (round.inShipPhase || !round.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }
            Vector3 ahead = player.transform.forward;
            ahead.y = 0;
            ahead.Normalize();
            // Both the player's position and the flattened facing are sent, because the host
            // builds the whole row from them.
            if (Net.IsHost) HostToggle(player.transform.position, ahead);
            else Net.Send(Net.Kind.ShowcaseAsk, 0, 0, 0f, player.transform.position, ahead);
        }

        public static void HostToggle(Vector3 from, Vector3 ahead)
        {
            RoundManager round = RoundManager.Instance;
            Rig rig = Rig.Instance;
            if (!Net.IsHost || round == null || rig == null) return;

            // Any leftover piece of a line-up (enemies, its own Smasher or the Cerberus exhibit)
            // makes this press a clear instead of a new spawn.
            if (shown.Count > 0 || smasherOurs || CerberusDirector.HasExhibit)
            {
                foreach (ulong id in shown)
                {
                    NetworkObject no = null;
                    // Ids that no longer resolve to a spawned object are skipped. Each despawn is
                    // wrapped so that one failure does not stop the rest from being removed.
                    if (NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(id, out no) && no != null && no.IsSpawned)
                    {
                        try { round.DespawnEnemyOnServer(no); } catch (System.Exception e) { Plugin.Log.LogWarning("Line-up: " + e.Message); }
                    }
                }
                shown.Clear();
                if (smasherOurs && rig.Bosses != null)
                {
                    rig.Bosses.Destroy();
                    Net.Send(Net.Kind.BossVisual, -1, 0, 0f, Vector3.zero, Vector3.zero);
                }
                if (CerberusDirector.HasExhibit)
                {
                    CerberusDirector.ClearExhibit();
                    // The -2 in EnemyShown pairs with the -1 sent when the exhibit was placed.
                    Net.Send(Net.Kind.EnemyShown, -2, 0, 0f, Vector3.zero, Vector3.zero);
                }
                smasherOurs = false;
                Last = "removed";
                return;
            }

            // A masked one in costume first.
            var list = new List<EnemyType>();
            var costumed = new List<bool>();
            // Only the first masked enemy type found is used, so at most one costumed entry is
            // added.
            foreach (EnemyType type in Live.EnemyTypes)
            {
                if (type != null && type.enemyPrefab != null && type.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null)
                {
                    list.Add(type);
                    costumed.Add(true);
                    break;
                }
            }
            // One of each irradiated kind.
            foreach (Sheets.IrradiatedRow row in Sheets.Irradiated.All)
                foreach (EnemyType type in Live.EnemyTypes)
                    if (type != null && type.enemyPrefab != null && type.enemyPrefab.GetComponent<EnemyAI>() != null
                        && type.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == row.aiClass)
                    { list.Add(type); costumed.Add(false); break; }
            // The spider's list index is recorded so the spawn loop sends that slot to
            // Seeker.HostSpawn instead of the normal spawn.
            int spider = -1;
            EnemyType spiderType = Seeker.SpiderType();
            if (spiderType != null)
            {
                spider = list.Count;
                list.Add(spiderType);
                costumed.Add(false);
            }
            // One masked one for each scav suit.
            var style = new Dictionary<int, int>();
            foreach (EnemyType type in Live.EnemyTypes)
            {
                if (type != null && type.enemyPrefab != null && type.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null)
                {
                    for (int i = 0; i < SpaceScav.Suits.Length; i++)
                    {
                        style[list.Count] = i;
                        list.Add(type);
                        costumed.Add(false);
                    }
                    break;
                }
            }
            // A Smasher slot is added only when the boss manager exists and has no boss yet.
            bool boss = rig.Bosses != null && rig.Bosses.Boss == null;
            bool exhibit = CerberusDirector.Available;
            // Slots are ordered as list entries, then Smasher, then the exhibit, which is always
            // last. For example, 6 entries plus both extras gives 8 slots, with Smasher at 6 and
            // the Cerberus at 7.
            int count = list.Count + (boss ? 1 : 0) + (exhibit ? 1 : 0);
            // The side vector is perpendicular to ahead on the ground plane: ahead (0,0,1) gives
            // side (1,0,0). The yaw looks along -ahead, so every enemy faces back toward the
            // player; that example gives 180.
            Vector3 side = Vector3.Cross(Vector3.up, ahead);
            float face = Quaternion.LookRotation(-ahead).eulerAngles.y;
            float[] offset = new float[count];
            float line = 0f;
            // Forest giants get 5 m on either side, everything else 2 m.
            for (int i = 0; i < count; i++)
            {
                // Only real list entries can be giants, so the Smasher and exhibit slots never
                // widen the spacing.
                bool giant = i < list.Count && list[i].enemyPrefab.GetComponent<ForestGiantAI>() != null;
                bool after = i > 0 && i - 1 < list.Count && list[i - 1].enemyPrefab.GetComponent<ForestGiantAI>() != null;
                // For example, with the middle one of three entries a giant, the offsets are 0, 5
                // and 10. With four ordinary entries they are 0, 2, 4 and 6.
                if (i > 0) line += giant || after ? 5f : 2f;
                offset[i] = line;
            }
            for (int i = 0; i < count; i++)
            {
                // Subtracting half the total length centres the row on the point 5 m ahead.
                // Offsets 0, 2, 4 and 6 with a length of 6 become -3, -1, 1 and 3.
                Vector3 spot = from + ahead * 5f + side * (offset[i] - line * 0.5f);
                NavMeshHit sample;
                // Only the height comes from the navmesh sample within 3 m; x and z stay put, so
                // the spacing holds.
                if (NavMesh.SamplePosition(spot, out sample, 3f, NavMesh.AllAreas)) spot = new Vector3(spot.x, sample.position.y, spot.z);

                if (exhibit && i == count - 1)
                {
                    CerberusDirector.Exhibit(spot, face);
                    Net.Send(Net.Kind.EnemyShown, -1, 0, face, spot, Vector3.zero);
                    continue;
                }
                if (i >= list.Count)
                {
                    // The result of Spawn is recorded as ownership. The boss's TestFreeze holds
                    // it, because it is not in the shown list and gets no Hold.
                    smasherOurs = rig.Bosses.Spawn(spot, false);
                    if (smasherOurs && rig.Bosses.Boss != null) rig.Bosses.Boss.TestFreeze = true;
                    continue;
                }
                if (i == spider)
                {
                    ulong no = Seeker.HostSpawn(round, spot, face);
                    // ulong.MaxValue marks a failed spawn, so nothing is tracked or frozen for it.
                    if (no != ulong.MaxValue)
                    {
                        shown.Add(no);
                        Net.Send(Net.Kind.EnemyShown, (int)no, 0, face, spot, Vector3.zero);
                        Freeze(no, spot, face);
                    }
                    continue;
                }
                // Each masked one in its own suit, with a voice picked by suit.
                if (style.ContainsKey(i))
                {
                    // The voice is the suit index wrapped by the voice count; for example, suit 5
                    // with 3 voices gets voice 2.
                    ulong no = SpaceScav.HostSpawnOne(round, list[i], spot, face, style[i], style[i] % SpaceScav.Voices.Length, 0);
                    if (no != ulong.MaxValue)
                    {
                        shown.Add(no);
                        Net.Send(Net.Kind.EnemyShown, (int)no, 0, face, spot, Vector3.zero);
                        Freeze(no, spot, face);
                    }
                    continue;
                }
                NetworkObjectReference spawnedRef = round.SpawnEnemyGameObject(spot, face, -1, list[i]);
                NetworkObject spawnedNo;
                if (spawnedRef.TryGet(out spawnedNo) && spawnedNo != null)
                {
                    shown.Add(spawnedNo.NetworkObjectId);
                    // The costumed masked one is sent as DevMockery and marked by CyberPsycho;
                    // every other ordinary spawn is marked as irradiated.
                    if (costumed[i])
                    {
                        Net.Send(Net.Kind.DevMockery, (int)spawnedNo.NetworkObjectId, 0, 0f, Vector3.zero, Vector3.zero);
                        CyberPsycho.Mark(spawnedNo.NetworkObjectId);
                    }
                    else Irradiated.HostMark(spawnedRef);
                    Net.Send(Net.Kind.EnemyShown, (int)spawnedNo.NetworkObjectId, 0, face, spot, Vector3.zero);
                    Freeze(spawnedNo.NetworkObjectId, spot, face);
                }
            }
            // The count covers only the tracked enemies; Smasher and the Cerberus are named
            // separately.
            Last = shown.Count.ToString() + " monster(s)" + (smasherOurs ? ", Adam Smasher" : "") + (CerberusDirector.HasExhibit ? ", a Cerberus" : "") + " in a row, 2 m apart";
            Plugin.Log.LogInfo("Line-up: " + Last);
        }

        // Freezes in place, without moving it back to a spawn spot.
        public static void Freeze(ulong id) { Freeze(id, Vector3.zero, float.NaN); }

        public static void Freeze(ulong id, Vector3 at, float yaw)
        {
            // The coroutine runs on the Rig's MonoBehaviour, so without a Rig nothing is frozen.
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Hold(id, at, yaw));
        }

        // Waits for the enemy to turn up on this side, then shuts it down where it stands.
        private static IEnumerator Hold(ulong id, Vector3 at, float yaw)
        {
            EnemyAI enemy = null;
            // The enemy may not be spawned on this side yet, so the loop polls up to 50 times, 0.1
            // s apart, for about 5 s in real time regardless of time scale.
            for (int i = 0; i < 50; i++)
            {
                NetworkManager net = NetworkManager.Singleton;
                NetworkObject no = null;
                if (net != null && net.SpawnManager != null) net.SpawnManager.SpawnedObjects.TryGetValue(id, out no);
                enemy = no != null ? no.GetComponent<EnemyAI>() : null;
                if (enemy != null) break;
                yield return new WaitForSecondsRealtime(0.1f);
            }
            // Let it finish starting before it is frozen.
            yield return new WaitForSecondsRealtime(0.4f);
            // An enemy that never appeared is dropped silently after the wait, and Frozen is not
            // raised.
            if (enemy == null) yield break;
            // The agent and the EnemyAI component are switched off so nothing moves or thinks.
            // Colliders on inactive children are disabled as well, because of the true argument.
            if (enemy.agent != null) enemy.agent.enabled = false;
            enemy.enabled = false;
            foreach (Collider collider in enemy.GetComponentsInChildren<Collider>(true)) collider.enabled = false;
            // Silence anything it was playing.
            foreach (AudioSource source in enemy.GetComponentsInChildren<AudioSource>(true)) source.Stop();
            if (!float.IsNaN(yaw))
            {
                // Back on its spawn spot, facing the way it was spawned.
                enemy.transform.position = at;
                enemy.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
                // serverPosition is set to the same point as the transform.
                enemy.serverPosition = at;
            }
            Frozen++;
        }

        /// <summary>
        /// Network ids of the ordinary line-up enemies. The next toggle walks this list to despawn
        /// them.
        /// </summary>
        private static readonly List<ulong> shown = new List<ulong>();
        /// <summary>
        /// Status text for the last toggle: the line-up summary, or "removed" after a clear.
        /// </summary>
        public static string Last = "none";
    }
}
