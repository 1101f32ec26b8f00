using System;
using System.Collections.Generic;
using BepInEx.Logging;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany;

/// <summary>
/// Terminal orders delivered by hand. While the sheet turns it on, the host drains the terminal's order
/// list and sets every item down around the feet of the living player nearest the terminal, parented to
/// the ship when that player is aboard. The drop ship stays idle unless it is kept for vehicles.
/// </summary>
static class Delivery
{
    public static int Delivered;
    public static string Last = "none";

    static Terminal terminal;

    static Sheets.DeliveryRow Row => Sheets.Delivery.Store;

    public static void Tick()
    {
        if (!Row.atFeet || !Net.IsHost) return;

        StartOfRound game = StartOfRound.Instance;
        if (game == null) return;
        if (terminal == null) terminal = UnityEngine.Object.FindObjectOfType<Terminal>();
        if (terminal == null || terminal.orderedItemsFromTerminal == null || terminal.orderedItemsFromTerminal.Count == 0) return;

        List<int> order = new List<int>(terminal.orderedItemsFromTerminal);
        // The order is copied and the terminal's list cleared before anything is spawned, so a
        // failure while handing over cannot leave the same order to be delivered again on the next
        // tick.
        terminal.orderedItemsFromTerminal.Clear();
        try { Hand(game, order); }
        catch (Exception e) { Plugin.Log.LogWarning("Delivery: " + e); }
        // Done even when handing over failed, so the drop ship never finds items waiting and the
        // terminal's count agrees with the cleared list.
        terminal.numberOfItemsInDropship = 0;
        // Sends the current credits with zero items waiting, so clients show the order as gone.
        try { terminal.SyncGroupCreditsClientRpc(terminal.groupCredits, 0); } catch (Exception) {}
    }

    static void Hand(StartOfRound game, List<int> order)
    {
        // The living player nearest the terminal, or the terminal itself when there is none.
        PlayerControllerB near = null;
        float nd = float.MaxValue;
        foreach (PlayerControllerB p in game.allPlayerScripts)
        {
            if (p == null || !p.isPlayerControlled || p.isPlayerDead) continue;
            float d = Vector3.Distance(p.transform.position, terminal.transform.position);
            if (d < nd) { nd = d; near = p; }
        }
        Vector3 at = near != null ? near.transform.position : terminal.transform.position;
        // With no living player the items are set by the terminal, which counts as aboard.
        bool aboard = near == null || near.isInHangarShipRoom;

        int placed = 0;
        foreach (int index in order)
        {
            // Indices outside the buyable list are skipped and not counted, so spacing and the
            // total cover only items actually placed.
            if (index < 0 || index >= terminal.buyableItemsList.Length)
                continue;
            Item item = terminal.buyableItemsList[index];
            if (item == null || item.spawnPrefab == null)
                continue;

            // An angle step of 2.4 radians turns each item well away from the last one, so
            // neighbours in a row do not stack on one side.
            float angle = placed * 2.4f;
            // The first item lands at the feet; the radius then grows from half the sheet's spread
            // to all of it by the sixth item. With spread 2, item 3 sits 1.5 out and item 6 on
            // sits 2 out.
            float spread = placed == 0 ? 0f : Row.spread * (0.5f + 0.5f * Mathf.Min(1f, placed / 6f));
            // Half a unit up so the item does not start inside the floor.
            Vector3 spot = at + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * spread + Vector3.up * 0.5f;
            GameObject spawned = UnityEngine.Object.Instantiate(item.spawnPrefab, spot,
                Quaternion.identity, game.propsContainer);
            GrabbableObject grab = spawned.GetComponent<GrabbableObject>();
            // A fall time of zero makes the item drop from where it was spawned.
            if (grab != null) grab.fallTime = 0f;
            NetworkObject no = spawned.GetComponent<NetworkObject>();
            // Spawned before parenting, because clients can only look the object up by its network
            // id once it exists there.
            no.Spawn(destroyWithScene: false);
            if (aboard)
            {
                Aboard(no.NetworkObjectId);
                // Clients parent their own copy by the same id.
                Net.Send(Net.Kind.Aboard, (int)no.NetworkObjectId, 0, 0f, default(Vector3), default(Vector3));
            }
            placed++;
            Delivered++;
        }
        Last = placed + " item(s) at the feet of " + (near != null ? near.playerUsername : "nobody (by the terminal)")
            + (aboard ? ", aboard" : "");
        Plugin.Log.LogInfo("Delivery: " + Last + ".");
    }

    /// <summary>
    /// Once the spawned item exists on this side, it is parented to the ship, marked as in the ship room
    /// and left to fall into place. Gives up after five seconds.
    /// </summary>
    public static void Aboard(ulong id)
    {
        if (Rig.Instance != null) Rig.Instance.StartCoroutine(AboardWhenHere(id));
    }

    /// <summary>
    /// On a client the item may arrive a few frames after this message, so the lookup is tried each
    /// frame until five seconds have passed.
    /// </summary>
    static System.Collections.IEnumerator AboardWhenHere(ulong id)
    {
        for (float waited = 0f; waited < 5f; waited += Time.deltaTime)
        {
            NetworkManager network = NetworkManager.Singleton;
            NetworkObject no = null;
            if (network != null && network.SpawnManager != null
                && network.SpawnManager.SpawnedObjects.TryGetValue(id, out no) && no != null)
            {
                GrabbableObject grab = no.GetComponent<GrabbableObject>();
                StartOfRound game = StartOfRound.Instance;
                // An item a player has already picked up is left where it is.
                if (grab != null && game != null && !grab.isHeld)
                {
                    grab.transform.SetParent(game.elevatorTransform, true);
                    grab.isInShipRoom = true;
                    grab.isInElevator = true;
                    // The fall starts from the position relative to the ship, since the item is
                    // now parented to it.
                    grab.startFallingPosition = grab.transform.localPosition;
                    grab.FallToGround();
                }
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>Keeps the drop ship idle while orders land at the feet, unless it is kept for vehicles.</summary>
    [HarmonyPatch(typeof(ItemDropship), "Update")]
    static class PodPatch
    {
        /// <summary>
        /// Returning false skips the drop ship's own update; it runs when delivery at the feet is
        /// off or the ship is kept for vehicles.
        /// </summary>
        static bool Prefix() => !Row.atFeet || Row.podForVehicles;
    }
}
