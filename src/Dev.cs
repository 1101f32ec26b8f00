/*
 * Handles the test keys for spawning monsters and edits the terminal's text. Each Dev class reads
 * its key from a saved key name, falling back to a fixed key when that name fails to parse. Each
 * Press checks that the ship has landed on a moon and works out a spot in front of the player. The
 * host then spawns directly, while a client sends a Net message that the host answers through the
 * matching HostSpawn, HostCall or HostToggle. DevShow keeps the network ids of what it spawned so
 * that a second press removes them, and it holds each one still with a coroutine on Rig.
 * TerminalPages rewrites the terminal text after the game builds it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;

namespace ChromeCompany
{
    /// <summary>
    /// A Seeker Mine in front of the player, for test.
    /// </summary>
    static class DevSeeker
    {
        public static bool Owned;

        /// <summary>
        /// The saved name is parsed again on every read, and any failure, such as a null or unknown
        /// name, falls back to LeftBracket; a numeric string also parses, to whatever Key has that
        /// value.
        /// </summary>
        public static Key Key
        {
            get
            {
                try { return (Key)Enum.Parse(typeof(Key), Sheets.Economy.DevSeeker.saveKey); }
                catch { return Key.LeftBracket; }
            }
        }

        /// <summary>
        /// Returns with no message if a singleton or the player is missing, and shows a tip in
        /// orbit or before landing. The forward vector is flattened before it is scaled, so a
        /// player facing (0.6, -0.8, 0) gets (1, 0, 0), and the mine lands 6 m ahead on level
        /// ground whatever the pitch.
        /// </summary>
        public static void Press(PlayerControllerB player)
        {
            StartOfRound ship = StartOfRound.Instance;
            if (ship == null || HUDManager.Instance == null || player == null) return;
            if (ship.inShipPhase || !ship.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }

            Vector3 ahead = player.transform.forward; ahead.y = 0f; ahead.Normalize();
            Vector3 at = player.transform.position + ahead * 6f;

            // Inside-ness travels as an int, 0 for inside the factory and 1 for outside, and the
            // spot goes in the first vector.
            if (Net.IsHost) HostSpawn(at, player.isInsideFactory);
            else Net.Send(Net.Kind.SeekerShow, player.isInsideFactory ? 0 : 1, 0, 0f, at, Vector3.zero);
        }

        /// <summary>
        /// Runs on the host only. The spot moves to the nearest NavMesh point within 6 m, or stays
        /// as sent if none is found. The yaw is random, and a return of ulong.MaxValue is taken as
        /// failure. The tip shows on the machine running this, which is the host even when a client
        /// asked.
        /// </summary>
        public static void HostSpawn(Vector3 at, bool inside)
        {
            RoundManager rm = RoundManager.Instance;
            if (!Net.IsHost || rm == null) return;

            if (NavMesh.SamplePosition(at, out NavMeshHit hit, 6f, NavMesh.AllAreas)) at = hit.position;

            bool ok = Seeker.HostSpawn(rm, at, UnityEngine.Random.Range(0f, 360f), !inside) != ulong.MaxValue;

            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle,
                    ok ? "Seeker Mine spawned in front of you." : "No Seeker Mine could be spawned here.",
                    false, false, "LC_Tip1");
        }
    }

    /// <summary>
    /// The Griffin, sent in for test.
    /// </summary>
    static class DevDrone
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                try { return (Key)Enum.Parse(typeof(Key), Sheets.Economy.DevDrone.saveKey); }
                catch { return Key.RightBracket; }
            }
        }

        public static void Press(PlayerControllerB player)
        {
            StartOfRound ship = StartOfRound.Instance;
            if (ship == null || HUDManager.Instance == null || player == null) return;
            if (ship.inShipPhase || !ship.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }

            Vector3 ahead = player.transform.forward; ahead.y = 0f; ahead.Normalize();
            // The drone is aimed 25 m ahead rather than the mine's 6 m, and the NavMesh search
            // below widens to 15 m to match.
            Vector3 at = player.transform.position + ahead * 25f;

            if (Net.IsHost) HostSpawn(at, player.isInsideFactory);
            else Net.Send(Net.Kind.DroneShow, player.isInsideFactory ? 0 : 1, 0, 0f, at, Vector3.zero);
        }

        /// <summary>
        /// A player inside the factory has the given spot thrown away, and Drones.FarOutside picks
        /// one outside instead; with no such place it shows a tip and stops. Outside, the spot is
        /// snapped to the NavMesh within 15 m when possible.
        /// </summary>
        public static void HostSpawn(Vector3 at, bool inside)
        {
            if (!Net.IsHost) return;
            if (inside)
            {
                if (!Drones.FarOutside(out at)) { Tip("Nowhere outside to send a drone."); return; }
            }
            else if (NavMesh.SamplePosition(at, out NavMeshHit hit, 15f, NavMesh.AllAreas))
                at = hit.position;

            int i = Drones.HostSpawn(Sheets.Drones.Griffin.id, at);
            // Reads as i >= 0 ? (inside ? outside text : nearby text) : failure text, so a
            // negative index from Drones.HostSpawn means nothing was sent.
            Tip(i >= 0 ? inside ? "Griffin drone sent in outside." : "Griffin drone sent in nearby." : "No drone could be sent.");
        }

        /// <summary>
        /// Shows only on the local HUD and does nothing when there is no HUD.
        /// </summary>
        static void Tip(string text)
        {
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle, text, false, false, "LC_Tip1");
        }
    }

    static class DevPsycho
    {
        public static bool Owned;

        /// <summary>
        /// Falls back to Digit0 when the saved key name does not parse.
        /// </summary>
        public static Key Key
        {
            get
            {
                try { return (Key)Enum.Parse(typeof(Key), Sheets.Economy.DevPsycho.saveKey); }
                catch { return Key.Digit0; }
            }
        }

        /// <summary>
        /// Has no host check of its own and hands the spot to CyberPsycho.RequestAt. A moon with no
        /// outside AI nodes gets the same "land first" tip as being in orbit.
        /// </summary>
        public static void Spawn()
        {
            StartOfRound ship = StartOfRound.Instance;
            RoundManager rm = RoundManager.Instance;
            if (ship == null || rm == null || HUDManager.Instance == null) return;

            GameObject[] nodes = rm.outsideAINodes;
            if (ship.inShipPhase || !ship.shipHasLanded || nodes == null || nodes.Length == 0)
            {
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }

            // Random.Range with ints leaves out the top value, so the index runs from 0 to Length
            // - 1; a null entry there ends the call with no tip.
            GameObject node = nodes[UnityEngine.Random.Range(0, nodes.Length)];
            if (node == null) return;

            CyberPsycho.RequestAt(node.transform.position);
            HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle, "Cyber Psycho spawned somewhere on the moon.", false, false, "LC_Tip1");
        }
    }

    /// <summary>
    /// Adam Smasher, for test, without quota or levels.
    /// </summary>
    static class DevSmasher
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                try { return (Key)Enum.Parse(typeof(Key), Sheets.Economy.DevSmasher.saveKey); }
                catch { return Key.Digit7; }
            }
        }

        /// <summary>
        /// Needs no player or position. The client's message carries only zeros, since the host
        /// picks where the boss goes.
        /// </summary>
        public static void Press()
        {
            StartOfRound ship = StartOfRound.Instance;
            if (ship == null || HUDManager.Instance == null) return;

            if (ship.inShipPhase || !ship.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle,
                    "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }

            if (Net.IsHost) HostCall();
            else Net.Send(Net.Kind.SmasherShow, 0, 0, 0f, Vector3.zero, Vector3.zero);
        }

        /// <summary>
        /// Host only, and silent without Rig or its Bosses. A false return from DevSpawn is shown
        /// as the boss already being present.
        /// </summary>
        public static void HostCall()
        {
            Rig rig = Rig.Instance;
            if (!Net.IsHost || rig == null || rig.Bosses == null) return;

            if (!rig.Bosses.DevSpawn() && HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle,
                    "Adam Smasher is already here.", false, false, "LC_Tip1");
        }
    }

    /// <summary>
    /// A Cerberus, for test.
    /// </summary>
    static class DevCerberus
    {
        public static bool Owned;

        public static Key Key
        {
            get
            {
                try { return (Key)Enum.Parse(typeof(Key), Sheets.Economy.DevCerberus.saveKey); }
                catch { return Key.Digit8; }
            }
        }

        /// <summary>
        /// On the host, a false return from HostWarn gets one of two tips, picked by
        /// CerberusDirector.Available: content is there but one is already present or coming, or
        /// the content is missing on this machine.
        /// </summary>
        public static void Press()
        {
            StartOfRound ship = StartOfRound.Instance;
            if (ship == null || HUDManager.Instance == null) return;

            if (ship.inShipPhase || !ship.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle,
                    "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }

            if (Net.IsHost)
            {
                if (!CerberusDirector.HostWarn())
                    HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle,
                        CerberusDirector.Available ? "A Cerberus is already here or on its way." : "No Cerberus content on this PC (Phantom Liberty).",
                        false, false, "LC_Tip1");
            }
            else Net.Send(Net.Kind.CerberusShow, 0, 0, 0f, Vector3.zero, Vector3.zero);
        }
    }

    /// <summary>
    /// Every monster at once, for trying them without a test lab.
    /// </summary>
    static class DevShow
    {
        public static bool Owned;

        /// <summary>
        /// How many monsters have been held still so far.
        /// </summary>
        public static int Frozen;

        public static Key Key
        {
            get
            {
                try { return (Key)Enum.Parse(typeof(Key), Sheets.Economy.DevEnemies.saveKey); }
                catch { return Key.Digit9; }
            }
        }

        /// <summary>
        /// Adam Smasher, if we spawned him.
        /// </summary>
        static bool smasherOurs;

        /// <summary>
        /// Network ids of every line-up spawn; a non-empty list makes the next press a removal.
        /// </summary>
        static readonly List<ulong> shown = new List<ulong>();
        /// <summary>
        /// Status text, the last summary of a line-up or "removed".
        /// </summary>
        public static string Last = "none";

        /// <summary>
        /// Lines the monsters up in front of the player.
        /// </summary>
        public static void Press(PlayerControllerB player)
        {
            StartOfRound ship = StartOfRound.Instance;
            if (ship == null || HUDManager.Instance == null) return;
            if (ship.inShipPhase || !ship.shipHasLanded)
            {
                HUDManager.Instance.DisplayTip(Sheets.Economy.DevGrant.tipTitle, "Land on a moon first.", false, false, "LC_Tip1");
                return;
            }

            Vector3 ahead = player.transform.forward; ahead.y = 0f; ahead.Normalize();

            if (Net.IsHost) HostToggle(player.transform.position, ahead);
            else Net.Send(Net.Kind.ShowcaseAsk, 0, 0, 0f, player.transform.position, ahead);
        }

        /// <summary>
        /// Runs an action after a delay in real time.
        /// </summary>
        static IEnumerator Later(float seconds, Action then)
        {
            yield return new WaitForSecondsRealtime(seconds);
            then();
        }

        /// <summary>
        /// Pressing again removes them, since they are quite dangerous
        /// </summary>
        public static void HostToggle(Vector3 from, Vector3 ahead)
        {
            RoundManager rm = RoundManager.Instance;
            Rig rig = Rig.Instance;
            if (!Net.IsHost || rm == null || rig == null) return;

            if (shown.Count > 0 || smasherOurs || CerberusDirector.HasExhibit)
            {
                foreach (ulong id in shown)
                {
                    NetworkObject obj = null;
                    if (NetworkManager.Singleton.SpawnManager.SpawnedObjects.TryGetValue(id, out obj) && obj != null && obj.IsSpawned)
                    {
                        try { rm.DespawnEnemyOnServer(obj); }
                        catch (Exception e) { Plugin.Log.LogWarning("Line-up: " + e.Message); }
                    }
                }
                // Cleared only after the loop, since the list cannot change while it is being
                // walked.
                shown.Clear();

                if (smasherOurs && rig.Bosses != null)
                {
                    rig.Bosses.Destroy();
                    // Boss with -1 and Showcase with -2 tell the other machines to drop their boss
                    // and their Cerberus exhibit.
                    Net.Send(Net.Kind.Boss, -1, 0, 0f, Vector3.zero, Vector3.zero);
                }
                if (CerberusDirector.HasExhibit)
                {
                    CerberusDirector.ClearExhibit();
                    Net.Send(Net.Kind.Showcase, -2, 0, 0f, Vector3.zero, Vector3.zero);
                }
                smasherOurs = false;
                Last = "removed";
                return;
            }

            // A Cyber Psycho first, then every irradiated kind by its AI class.
            List<EnemyType> types = new List<EnemyType>();
            // Runs in step with types, so cyber[i] says whether types[i] is the one Cyber Psycho
            // entry.
            List<bool> cyber = new List<bool>();

            // Takes the first type whose prefab has MaskedPlayerEnemy and stops there, so at most
            // one Cyber Psycho is added.
            foreach (EnemyType t in Resources.FindObjectsOfTypeAll<EnemyType>())
            {
                if (t == null || t.enemyPrefab == null) continue;
                if (t.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null)
                { types.Add(t); cyber.Add(true); break; }
            }
            // For each row, the first type whose EnemyAI runtime class name equals aiClass is
            // added. A row with no match adds nothing, and two rows naming the same class add it
            // twice.
            foreach (Sheets.IrradiatedRow r in Sheets.Irradiated.All)
                foreach (EnemyType t in Resources.FindObjectsOfTypeAll<EnemyType>())
                    if (t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<EnemyAI>() != null
                        && t.enemyPrefab.GetComponent<EnemyAI>().GetType().Name == r.aiClass)
                    { types.Add(t); cyber.Add(false); break; }

            // The Seeker Mine, from the game's own list.
            int seeker = -1;
            EnemyType seekerType = Seeker.SpiderType();
            // The index is kept so the spawn loop sends this slot through Seeker.HostSpawn rather
            // than the plain spawn.
            if (seekerType != null) { seeker = types.Count; types.Add(seekerType); cyber.Add(false); }

            // Space Scavengers, one for each suit.
            Dictionary<int, int> scavengers = new Dictionary<int, int>();
            foreach (EnemyType t in Resources.FindObjectsOfTypeAll<EnemyType>())
                if (t != null && t.enemyPrefab != null && t.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null)
                {
                    for (int i = 0; i < SpaceScav.Suits.Length; i++)
                    {
                        scavengers[types.Count] = i;
                        types.Add(t);
                        cyber.Add(false);
                    }
                    break;
                }

            int bird = -1;
            EnemyType birdType = null;

            // The boss is only wanted when none exists now. The extra slots come after every type,
            // with the Cerberus always in the last slot and the boss at index types.Count. Without
            // the boss, that index is the last slot and goes to the Cerberus.
            bool wantSmasher = rig.Bosses != null && rig.Bosses.Boss == null;
            bool wantCerberus = CerberusDirector.Available;
            int n = types.Count + (wantSmasher ? 1 : 0) + (wantCerberus ? 1 : 0);

            // Across in front of them, 2 metres apart and a little wider for the big ones.
            Vector3 across = Vector3.Cross(Vector3.up, ahead);
            // Every monster faces back at the player; for ahead (0, 0, 1) the yaw is 180.
            float yaw = Quaternion.LookRotation(-ahead).eulerAngles.y;
            // Gaps are 2 m, or 5 m when either neighbour is a ForestGiantAI. Three types with a
            // giant in the middle give offsets 0, 5 and 10, a total of 10, and after centring -5,
            // 0 and 5. The boss and Cerberus slots never count as big.
            float[] offsets = new float[n];
            float total = 0f;
            for (int i = 0; i < n; i++)
            {
                bool big = i < types.Count && types[i].enemyPrefab.GetComponent<ForestGiantAI>() != null;
                bool prevBig = i > 0 && i - 1 < types.Count && types[i - 1].enemyPrefab.GetComponent<ForestGiantAI>() != null;
                if (i > 0) total += (big || prevBig) ? 5f : 2f;
                offsets[i] = total;
            }

            for (int i = 0; i < n; i++)
            {
                // The row starts 5 m ahead and is centred on the player's line. Only the NavMesh
                // height is taken, so the spacing across stays exact.
                Vector3 pos = from + ahead * 5f + across * (offsets[i] - total * 0.5f);
                if (NavMesh.SamplePosition(pos, out NavMeshHit hit, 3f, NavMesh.AllAreas))
                    pos = new Vector3(pos.x, hit.position.y, pos.z);

                if (wantCerberus && i == n - 1)
                {
                    // The exhibit is made here and on other machines through the Showcase message,
                    // with -1 marking it as the Cerberus.
                    CerberusDirector.Exhibit(pos, yaw);
                    Net.Send(Net.Kind.Showcase, -1, 0, yaw, pos, Vector3.zero);
                }
                else if (i >= types.Count)
                {
                    // The result decides whether removal later destroys this boss. TestFreeze
                    // keeps it still only if Spawn reported success and a Boss exists.
                    smasherOurs = rig.Bosses.Spawn(pos, false);
                    if (smasherOurs && rig.Bosses.Boss != null)
                        rig.Bosses.Boss.TestFreeze = true; // still until the display comes in
                }
                else
                {
                    if (i == bird)
                    {
                        bool needsNest = birdType.requireNestObjectsToSpawn;
                        birdType.requireNestObjectsToSpawn = false;

                        NetworkObjectReference sp = rm.SpawnEnemyGameObject(pos, yaw, -1, birdType);
                        rig.StartCoroutine(Later(1.5f, () =>
                        {
                            birdType.requireNestObjectsToSpawn = needsNest;
                        }));

                        if (sp.TryGet(out NetworkObject obj, null) && obj != null)
                        {
                            shown.Add(obj.NetworkObjectId);
                            Net.Send(Net.Kind.Showcase, (int)obj.NetworkObjectId, 0, yaw, pos, Vector3.zero);
                            Freeze(obj.NetworkObjectId, pos, yaw);
                        }
                    }
                    else if (i == seeker)
                    {
                        // Mines go through Seeker.HostSpawn, where ulong.MaxValue again means
                        // failure; only a real id is recorded, announced and frozen.
                        ulong mine = Seeker.HostSpawn(rm, pos, yaw);
                        if (mine != ulong.MaxValue)
                        {
                            shown.Add(mine);
                            Net.Send(Net.Kind.Showcase, (int)mine, 0, yaw, pos, Vector3.zero);
                            Freeze(mine, pos, yaw);
                        }
                    }
                    else if (scavengers.ContainsKey(i))
                    {
                        // Suit i, with the voice wrapping round: 4 suits and 3 voices give voices
                        // 0, 1, 2 and 0.
                        ulong id = SpaceScav.HostSpawnOne(rm, types[i], pos, yaw, scavengers[i],
                            scavengers[i] % SpaceScav.Voices.Length, 0);
                        if (id != ulong.MaxValue)
                        {
                            shown.Add(id);
                            Net.Send(Net.Kind.Showcase, (int)id, 0, yaw, pos, Vector3.zero);
                            Freeze(id, pos, yaw);
                        }
                    }
                    else
                    {
                        NetworkObjectReference sp = rm.SpawnEnemyGameObject(pos, yaw, -1, types[i]);
                        if (sp.TryGet(out NetworkObject obj, null) && obj != null)
                        {
                            shown.Add(obj.NetworkObjectId);
                            // The Cyber Psycho entry is marked on the other machines by the Cyber
                            // message and locally by Mark, and every other plain spawn becomes
                            // irradiated through HostMark.
                            if (cyber[i]) { Net.Send(Net.Kind.Cyber, (int)obj.NetworkObjectId, 0, 0f, Vector3.zero, Vector3.zero); CyberPsycho.Mark(obj.NetworkObjectId); }
                            else Irradiated.HostMark(sp);

                            // Each spawn is announced with its id, yaw and spot, then frozen here
                            // on the host.
                            Net.Send(Net.Kind.Showcase, (int)obj.NetworkObjectId, 0, yaw, pos, Vector3.zero);
                            Freeze(obj.NetworkObjectId, pos, yaw);
                        }
                    }
                }
            }

            // Counts only spawns that returned an id, plus the boss and exhibit if they exist now.
            Last = shown.Count + " monster(s)" + (smasherOurs ? ", Adam Smasher" : "") + (CerberusDirector.HasExhibit ? ", a Cerberus" : "") + " in a row, 2 m apart";
            Plugin.Log.LogInfo("Line-up: " + Last);
        }

        /// <summary>
        /// Holds a spawned monster still and, where a place is given, puts it
        /// back where it was set down.
        /// </summary>
        public static void Freeze(ulong id) { Freeze(id, Vector3.zero, float.NaN); }

        public static void Freeze(ulong id, Vector3 at, float yaw)
        {
            // Without a Rig there is nothing to run the coroutine, so the enemy is not frozen.
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Hold(id, at, yaw));
        }

        /// <summary>
        /// Checks every 0.1 s, up to 50 times (about 5 s), for the id to show up as a spawned
        /// object with EnemyAI. If it never does, this gives up without a message and Frozen is not
        /// raised.
        /// </summary>
        static IEnumerator Hold(ulong id, Vector3 at, float yaw)
        {
            for (int tries = 0; tries < 50; tries++)
            {
                NetworkManager nm = NetworkManager.Singleton;
                NetworkObject obj = null;
                if (nm != null && nm.SpawnManager != null) nm.SpawnManager.SpawnedObjects.TryGetValue(id, out obj);

                EnemyAI enemy = obj != null ? obj.GetComponent<EnemyAI>() : null;
                if (enemy != null)
                {
                    // A few frames for the spawn to settle before anything is switched off.
                    yield return new WaitForSecondsRealtime(0.4f);
                    // Unity's null check also catches an enemy destroyed during the wait.
                    if (enemy == null) yield break;

                    // The agent is switched off first so it no longer steers the transform. The AI
                    // script stops too, and colliders lose their effect, inactive ones included,
                    // so the frozen monster cannot be hit or block anything.
                    if (enemy.agent != null) enemy.agent.enabled = false;
                    enemy.enabled = false;
                    foreach (Collider c in enemy.GetComponentsInChildren<Collider>(true)) c.enabled = false;
                    foreach (AudioSource a in enemy.GetComponentsInChildren<AudioSource>(true)) a.Stop();

                    // No path to follow, so they stay where they were put.
                    if (!float.IsNaN(yaw))
                    {
                        enemy.transform.position = at;
                        enemy.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
                        // serverPosition is set with the transform so the stored server spot
                        // matches where the enemy was put.
                        enemy.serverPosition = at;
                    }

                    Frozen++;
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }
    }

    /// <summary>
    /// Adds the mod's pages and help to the terminal, and the moons its catalogue leaves out.
    /// </summary>
    [HarmonyPatch(typeof(Terminal), "TextPostProcess")]
    static class TerminalPages
    {
        /// <summary>
        /// Counts each edit made to the terminal: added moon lines, added help, and removed
        /// duplicate lines.
        /// </summary>
        public static int MoonsAdded;
        public static int HelpAdded;
        public static int DuplicatesRemoved;

        /// <summary>
        /// Priority.Last runs this after other postfixes, so it sees and edits their text. Any
        /// exception ends the edits, keeping whatever changes to __result came before it.
        /// </summary>
        [HarmonyPriority(Priority.Last)]
        static void Postfix(Terminal __instance, TerminalNode node, ref string __result)
        {
            try
            {
                if (string.IsNullOrEmpty(__result) || StartOfRound.Instance == null) return;

                // The moon catalogue names every moon.
                if (__result.Contains("exomoons catalogue") && !__result.Contains("Artifice"))
                {
                    // A moon named here is listed only if some level's PlanetName contains it,
                    // with its weather in brackets unless that value is -1, for example "*
                    // Artifice (Rainy)".
                    StringBuilder add = new StringBuilder();
                    foreach (string name in new[] { "Artifice", "Embrion" })
                    {
                        foreach (SelectableLevel level in StartOfRound.Instance.levels)
                        {
                            if (level == null || level.PlanetName == null) continue;
                            if (level.PlanetName.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0) continue;

                            add.Append("* ").Append(name).Append((int)level.currentWeather != -1 ? " (" + level.currentWeather + ")" : "").Append('\n');
                            break;
                        }
                    }
                    // Our moon's line goes just after the line of the ListAfter moon. When
                    // ListAfter is "-" or that moon is not found, the line joins the block
                    // appended at the end.
                    if (Moons.CatalogueLine != null && __result.IndexOf("* " + Moons.ShortName, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        int afterAt = Moons.ListAfter == "-" ? -1 : __result.IndexOf("* " + Moons.ListAfter, StringComparison.OrdinalIgnoreCase);
                        int nl = afterAt < 0 ? -1 : __result.IndexOf('\n', afterAt);
                        if (nl >= 0) { __result = __result.Insert(nl + 1, Moons.CatalogueLine + "\n"); MoonsAdded++; }
                        else add.Append(Moons.CatalogueLine).Append('\n');
                    }
                    // MoonsAdded can rise twice in one pass, once for the insertion and once for
                    // the appended block.
                    if (add.Length > 0) { __result = __result.TrimEnd('\n', '\r', ' ') + "\n" + add + "\n"; MoonsAdded++; }

                    __result = MoonMods.Named(__result);
                }

                // Our moon may be listed more than once. Keep the first line naming it.
                if (Moons.Level != null && __result.IndexOf("catalogue", StringComparison.OrdinalIgnoreCase) >= 0
                    && __result.IndexOf(Moons.ShortName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // A line counts when, after leading spaces, it starts with "*" and names our
                    // moon anywhere. Given "* Foo" then "* Foo (Rainy)", the second is dropped.
                    // Splitting on '\n' leaves any '\r' in each line, so joining with '\n' gives
                    // back the original line endings.
                    string[] lines = __result.Split('\n');
                    StringBuilder sb = new StringBuilder();
                    bool kept = false;
                    int removed = 0;
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string line = lines[i];
                        bool entry = line.TrimStart().StartsWith("*") && line.IndexOf(Moons.ShortName, StringComparison.OrdinalIgnoreCase) >= 0;
                        if (entry && kept) { removed++; continue; }
                        if (entry) kept = true;
                        sb.Append(line);
                        if (i < lines.Length - 1) sb.Append('\n');
                    }
                    if (removed > 0) { __result = sb.ToString(); DuplicatesRemoved += removed; }
                }

                // Needs both MOONS and STORE in the text, so only the help page gets the new
                // entries, and the RIPPERDOC check stops them being added twice.
                if (__result.Contains(">MOONS") && __result.Contains(">STORE") && !__result.Contains(">RIPPERDOC"))
                {
                    StringBuilder mods = new StringBuilder();
                    mods.Append(">BLACK MARKET\nWhat cannot be bought anywhere else.\n\n");
                    mods.Append(">BUDGET ARMS\nGuns, melee weapons and ammunition. Also GUNSHOP or GUNS. Type an item's word to buy it.\n\n");
                    mods.Append(">RIPPERDOC\nCyberware. Type an item's word from the list to install it.\n\n");
                    mods.Append(">PREEM SHIP UPGRADES\nUpgrades for the ship and the whole crew. Also SHIP.\n\n");
                    // The mod's pages go just before the MOONS entry.
                    __result = __result.Insert(__result.IndexOf(">MOONS"), mods.ToString());

                    StringBuilder help = new StringBuilder();
                    help.Append(">LIGHT AMMO, MEDIUM AMMO, HEAVY AMMO, SHOTGUN AMMO [number]\nRounds for every gun of that kind you own. A number buys that many lots at once.\nSMALL AMMO, LARGE AMMO and SHOTGUN SHELLS work too, and so does the whole name of anything on sale.\n\n");
                    help.Append(">SELL [item]\nSell a weapon back or uninstall cyberware for half its price. Also REMOVE.\n\n");
                    // Slot keys 1 and 2 hold the two guns and slot key 0 the melee weapon, each
                    // shown through Hud.KeyLabel.
                    help.Append("Two guns ride on [" + Hud.KeyLabel(Plugin.SlotKeys[1].Value) + "] and [" + Hud.KeyLabel(Plugin.SlotKeys[2].Value) + "], one melee weapon on [" + Hud.KeyLabel(Plugin.SlotKeys[0].Value) + "].\n\n");
                    __result = __result.TrimEnd('\n', '\r', ' ') + "\n\n" + help;
                    HelpAdded++;
                }
            }
            catch (Exception) { }
        }
    }
}
