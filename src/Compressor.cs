/*
 * The host spawns a scrap item's prefab as the Chrome Compressor and broadcasts its network id.
 * Each peer records that id in a shared set and, through a retrying coroutine, hides the item's
 * own meshes, builds coloured cubes in their place and zeroes its scrap value. When the host
 * collects, it counts every tracked item that is in the ship room or held by a player inside it,
 * despawns those items and sends a bonus of count times the sheet's loadBonus. Claim then raises
 * the Psychosis limit and shows a tip ten seconds later. An id must be passed to Mark before Is or
 * HostCollect recognise the item, and Forget empties the set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using DunGen;
using TMPro;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.AI.Navigation;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    // The Chrome Compressor: a machine that you load a scrap item into, fly home in it, and get paid
    // a bonus awarded per item.
    internal static class Compressor
    {
        /// <summary>
        /// Dropped counts successful host spawns, and Shaped counts items dressed on this peer.
        /// </summary>
        public static int Dropped;
        public static int Shaped;
        /// <summary>
        /// A readable status of the last HostDrop attempt, covering success, refusal or the caught
        /// exception's message.
        /// </summary>
        public static string LastDrop = "none";
        /// <summary>
        /// Network object ids of known compressors on this peer: Mark adds them, HostCollect
        /// removes them and Forget clears them all.
        /// </summary>
        private static readonly HashSet<ulong> ids = new HashSet<ulong>();

        // Read from the workbook's own Compressor sheet every time, so what the building calls
        // itself is what the file says it is while it is running.
        private static Sheets.CompressorRow Row => Sheets.Compressor.ChromeCompressor;

        /// <summary>
        /// The empty-set check short-circuits before the NetworkObject is touched when nothing is
        /// tracked.
        /// </summary>
        public static bool Is(GrabbableObject item) =>
            item != null && ids.Count > 0
            && item.NetworkObject != null && ids.Contains(item.NetworkObject.NetworkObjectId);

        // Host only: the machine is spawned here and told to the clients.
        public static bool HostDrop(Vector3 at, bool aboard = false)
        {
            try
            {
                var so = StartOfRound.Instance;
                var rm = RoundManager.Instance;
                // Non-host peers or a missing round return false without changing LastDrop.
                if (!Net.IsHost || so == null || rm == null) return false;

                // What it is made of: the sheet's named item if the game has it, otherwise the
                // first one-handed scrap item in the list.
                Item like = null;
                Item scrap = null;
                // like is reassigned on every name match, so the last matching item wins. scrap
                // keeps only the first one-handed scrap item, and the one-handed rule applies only
                // to that fallback, not to the named item.
                foreach (var it in so.allItemsList.itemsList)
                    if (it != null && it.spawnPrefab != null && it.isScrap)
                    {
                        if (scrap == null && !it.twoHanded) scrap = it;
                        if (it.itemName == Row.likeItem) like = it;
                    }
                if (like == null) like = scrap;
                if (like == null)
                {
                    LastDrop = "refused: no scrap item to build it from";
                    return false;
                }

                // A bit above the point hit, so it settles for a moment where everything else does.
                var machine = Object.Instantiate(like.spawnPrefab, at + Vector3.up * 0.6f, Quaternion.identity,
                    rm.spawnedScrapContainer);
                var grab = machine.GetComponent<GrabbableObject>();
                grab.fallTime = 0f;
                var net = machine.GetComponent<NetworkObject>();
                // Spawned before the id is sent, so the id is already assigned when peers receive
                // it.
                net.Spawn();
                if (aboard)
                {
                    // SetParent with true keeps the world position, and the ship-room flags let
                    // HostCollect count it straight away.
                    machine.transform.SetParent(so.elevatorTransform, true);
                    grab.isInShipRoom = true;
                    grab.isInElevator = true;
                }

                Dropped++;
                LastDrop = $"{Row.name} (as {like.itemName}) at {at.ToString("0")}, "
                         + $"network id {net.NetworkObjectId}";
                Plugin.Log.LogInfo("Drop: " + LastDrop);
                // The ulong id is cast with unchecked, so an id above int.MaxValue wraps instead
                // of throwing.
                Net.Send(Net.Kind.CompressorDrop, unchecked((int)net.NetworkObjectId));
                // The host marks its own id too, and Mark's duplicate check keeps a later echo
                // from dressing it twice.
                Mark(net.NetworkObjectId);
                return true;
            }
            catch (Exception ex)
            {
                LastDrop = "failed: " + ex.Message;
                Plugin.Log.LogWarning("Chrome Compressor: " + ex);
                return false;
            }
        }

        // Every peer sees the machine's own shape and colour.
        public static void Mark(ulong id)
        {
            // HashSet.Add returns false for a known id, so a repeated message does nothing.
            if (!ids.Add(id)) return;
            // Without a Rig instance the id is still tracked but never dressed.
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Shape(id));
        }

        public static void Forget() => ids.Clear();

        private static IEnumerator Shape(ulong id)
        {
            // Polls up to 50 times, 0.1 s of real time apart, for about five seconds while the
            // object reaches the spawn manager, then gives up silently.
            for (var tries = 0; tries < 50; tries++)
            {
                var mgr = NetworkManager.Singleton;
                NetworkObject n = null;
                if (mgr != null && mgr.SpawnManager != null) mgr.SpawnManager.SpawnedObjects.TryGetValue(id, out n);
                var item = n != null ? n.GetComponent<GrabbableObject>() : null;
                if (item != null)
                {
                    Dress(item);
                    Shaped++;
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        private static void Dress(GrabbableObject item)
        {
            // Clears every mesh, inactive children included, so only the added cubes show.
            foreach (var mf in item.GetComponentsInChildren<MeshFilter>(true)) mf.sharedMesh = null;
            foreach (var smr in item.GetComponentsInChildren<SkinnedMeshRenderer>(true)) smr.sharedMesh = null;

            // Sizes are divided by the item's world scale, floored at 1e-4, so the cubes come out
            // in world units: a width of 0.5 on an item with x scale 2 gives a local 0.25.
            var scale = item.transform.lossyScale;
            System.Func<float, float, float, Vector3> unscale = (x, y, z) =>
                new Vector3(x / Mathf.Max(1e-4f, scale.x), y / Mathf.Max(1e-4f, scale.y), z / Mathf.Max(1e-4f, scale.z));

            var body = new Color(Row.r, Row.g, Row.b, 1f);
            var band = new Color(Row.bandR, Row.bandG, Row.bandB, 1f);
            // Body is half the sheet height. Two bands sit at ±0.18 height, 6% wider and glowing
            // at 2.5 times their colour, and a dark cap sits at 0.54 height. Offsets are divided
            // by the y scale as well.
            Part(item, Vector3.zero, unscale(Row.width, Row.height * 0.5f, Row.width), body, Color.black);
            Part(item, new Vector3(0f, Row.height * 0.18f / Mathf.Max(1e-4f, scale.y), 0f),
                unscale(Row.width * 1.06f, Row.height * 0.07f, Row.width * 1.06f), band, band * 2.5f);
            Part(item, new Vector3(0f, -Row.height * 0.18f / Mathf.Max(1e-4f, scale.y), 0f),
                unscale(Row.width * 1.06f, Row.height * 0.07f, Row.width * 1.06f), band, band * 2.5f);
            Part(item, new Vector3(0f, Row.height * 0.54f / Mathf.Max(1e-4f, scale.y), 0f),
                unscale(Row.width * 0.4f, Row.height * 0.05f, Row.width * 0.4f), new Color(0.1f, 0.1f, 0.11f), Color.black);

            // Every scan node shows the sheet's name and a value of 0.
            foreach (var node in item.GetComponentsInChildren<ScanNodeProperties>(true))
            {
                node.headerText = Row.name;
                node.subText = "Fly it to orbit";
                node.scrapValue = 0;
            }
            // Nothing for the shipside sell counter to credit.
            item.scrapValue = 0;
        }

        private static Material lit;
        /// <summary>
        /// Adds one child cube that has no collider. One lit material is built once and copied for
        /// each part, so colours never leak between parts.
        /// </summary>
        private static void Part(GrabbableObject item, Vector3 at, Vector3 size, Color colour, Color glow)
        {
            var part = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Object.Destroy(part.GetComponent<BoxCollider>());
            part.name = "ChromeCompany_Compressor";
            part.layer = item.gameObject.layer;
            part.transform.SetParent(item.transform, false);
            part.transform.localPosition = at;
            part.transform.localScale = size;
            if (lit == null) lit = new Material(Shader.Find("HDRP/Lit"));
            var m = new Material(lit);
            m.SetColor("_BaseColor", colour);
            m.color = colour;
            m.SetFloat("_Metallic", 0.9f);
            m.SetFloat("_Smoothness", 0.7f);
            // Emission is set only for a visible glow, so the black passed for the body and cap
            // leaves it off.
            if (glow.maxColorComponent > 0.01f) m.SetColor("_EmissiveColor", glow);
            part.GetComponent<Renderer>().sharedMaterial = m;
        }

        // Host: every item that came back loaded becomes the payout.
        public static int HostCollect()
        {
            try
            {
                if (!Net.IsHost || ids.Count == 0) return 0;
                var n = 0;
                foreach (var item in Object.FindObjectsOfType<GrabbableObject>())
                {
                    if (!Is(item)) continue;
                    // An item counts if it is in the ship room, or if it is held by a player
                    // standing in the hangar ship room.
                    var held = item.playerHeldBy != null && item.playerHeldBy.isInHangarShipRoom;
                    if (!item.isInShipRoom && !held) continue;
                    n++;
                    // The id is dropped before despawning, so the item cannot be paid for twice.
                    ids.Remove(item.NetworkObject.NetworkObjectId);
                    if (item.NetworkObject.IsSpawned) item.NetworkObject.Despawn();
                }
                if (n == 0) return 0;
                // For example, three loaded items with a loadBonus of 50 pay 150.
                var bonus = n * Row.loadBonus;
                Net.Send(Net.Kind.Compressor, bonus);
                Claim(bonus);
                return bonus;
            }
            catch (Exception ex)
            {
                Plugin.Log.LogWarning("Chrome Compressor collect: " + ex.Message);
                return 0;
            }
        }

        public static void Claim(int bonus)
        {
            // The limit rises at once, and only the tip waits.
            Psychosis.RaiseLimit(bonus);
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Later(bonus));
        }

        // Ten seconds later, so the tip does not crowd the deposit.
        private static IEnumerator Later(int bonus)
        {
            yield return new WaitForSecondsRealtime(10f);
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Row.tipTitle,
                    string.Format(Row.tipBody, bonus, Psychosis.Limit));
        }
    }
}
