/*
 * Keeps one fitted flag per upgrade in Cyberware under a "ship_"-prefixed key and sells upgrades
 * at the terminal. The host broadcasts all flags as one bitmask in which bit i stands for entry i
 * of Sheets.Shipupgrades.All, so host and clients must share that table's order. A client purchase
 * travels to the host as a table index, which HostBought records before rebroadcasting. Clients
 * then overwrite their own flags from each mask in FromHost. Tick repeats the host broadcast and
 * drives the door and tracker, LateTick drives the lights, and Harmony prefixes rewrite route
 * prices and pay the ACCM bonus when a new quota is set.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // The Ship Upgrades store. The host holds what has been bought and
    // tells every client.
    //
    //  - Door Mechanism stretches the ship door's powered window.
    //  - RGB Lights spins the ship's lights through the colours when the switch
    //    is off.
    //  - Entity Tracker lists what is inside the facility at the terminal.
    //  - Fuel Thrusters take a slice off every routing price.
    internal static class ShipUpgrades
    {
        public static string Store = "ship";

        /// <summary>
        /// Unscaled time at which the host next rebroadcasts the mask. Tell pushes it 20 seconds
        /// ahead, and its starting value of 0 makes the first host Tick broadcast at once.
        /// </summary>
        private static float nextTell;
        /// <summary>
        /// Cached ship door. Whenever it is null it is searched for again, which also resets
        /// doorOwn, doorTinted and the saved colours.
        /// </summary>
        private static HangarShipDoor door;
        /// <summary>
        /// The door's unmodified doorPowerDuration, or -1 until read. Multiplying this value rather
        /// than the live one keeps the stretch from compounding frame after frame.
        /// </summary>
        private static float doorOwn = -1f;
        /// <summary>
        /// Whether the door halves currently carry the tint. Comparing it with the fitted flag
        /// makes tinting and restoring happen once per change.
        /// </summary>
        private static bool doorTinted;

        /// <summary>
        /// Last duration written to the door and the number of tinted material slots, kept for
        /// reporting.
        /// </summary>
        public static float DoorDuration;
        public static int DoorParts;

        /// <summary>
        /// Fitted means the stored int is exactly 1; an absent key reads as 0.
        /// </summary>
        public static bool Has(string id) => Cyberware.GetInt(Key(id), 0) == 1;
        private static string Key(string id) => "ship_" + id;

        /// <summary>
        /// Position of an id in the shared table, the value sent on the wire and used as the mask
        /// bit; -1 if the id is absent.
        /// </summary>
        private static int IndexOf(string id)
        {
            for (int i = 0; i < Sheets.Shipupgrades.All.Length; i++)
            { if (Sheets.Shipupgrades.All[i].id == id) { return i; } }
            return -1;
        }

        /// <summary>
        /// Returns terminal text and refuses when the upgrade is already fitted or the crew cannot
        /// pay. For example, a price of 300 against 250 credits gives the "Not enough credits" text
        /// and changes nothing. row.grants is the upgrade id, and name only appears in the text.
        /// </summary>
        public static string Buy(Terminal terminal, Sheets.ShopRow row, string name)
        {
            if (Has(row.grants))
            { return name + " is already fitted to the ship.\n\n" + HowToUse(row.grants); }

            if (terminal.groupCredits < row.price)
            {
                return "Not enough credits.\n" + name + " costs $" + row.price +
                    " and the crew has $" + terminal.groupCredits + ".";
            }

            Net.AddCredits(-row.price);
            terminal.PlayTerminalAudioServerRpc(0);
            // The flag is set locally before the host answers, so the buyer sees it fitted at
            // once; the next ShipTell mask from the host then replaces it.
            Cyberware.SetInt(Key(row.grants), 1);
            if (Net.IsHost) Tell();
            else Net.Send(Net.Kind.ShipBuy, IndexOf(row.grants));
            Plugin.Log.LogInfo("Ship upgrades: " + row.grants + " bought.");
            return name + " fitted to the ship for $" + row.price + ".\n\n" +
                HowToUse(row.grants) + "\n\nCrew credits: $" + terminal.groupCredits;
        }

        /// <summary>
        /// Player-facing instructions that fill in live table values, e.g. a routeDiscount of 0.25
        /// reads as "25% less". Unknown ids get the generic text.
        /// </summary>
        public static string HowToUse(string id)
        {
            if (id == Sheets.Shipupgrades.RgbLights.id)
            { return "Flip the ship's light switch off: the lights fade through the colours instead of going out."; }
            if (id == Sheets.Shipupgrades.EntityTracker.id)
            { return "On a moon, type TRACK at the terminal: what is inside the facility is listed here and on your HUD."; }
            if (id == Sheets.Shipupgrades.DoorMechanism.id)
            { return "The ship's doors now stay closed " +
                Sheets.Shipupgrades.DoorMechanism.doorTimes.ToString("0.#") +
                " times as long before the hydraulics give out."; }
            if (id == Sheets.Shipupgrades.FuelThrusters.id)
            { return "Routing to a moon now costs " +
                Mathf.RoundToInt(Sheets.Shipupgrades.FuelThrusters.routeDiscount * 100f) + "% less."; }
            return "Fitted.";
        }

        /// <summary>
        /// Host side of a client purchase. It ignores non-hosts and out-of-range indices, then
        /// records the flag and rebroadcasts so every client, including the buyer, receives the new
        /// mask.
        /// </summary>
        public static void HostBought(int index)
        {
            if (!Net.IsHost || index < 0 || index >= Sheets.Shipupgrades.All.Length) return;
            Cyberware.SetInt(Key(Sheets.Shipupgrades.All[index].id), 1);
            Tell();
        }

        /// <summary>
        /// Sets bit i when table entry i is fitted; for example, entries 0 and 2 fitted give a mask
        /// of 5.
        /// </summary>
        private static void Tell()
        {
            int mask = 0;
            for (int i = 0; i < Sheets.Shipupgrades.All.Length; i++)
            { if (Has(Sheets.Shipupgrades.All[i].id)) { mask |= 1 << i; } }
            Net.Send(Net.Kind.ShipTell, mask);
            // Restarts the 20-second repeat, so a purchase also postpones the next periodic
            // broadcast.
            nextTell = Time.unscaledTime + 20f;
        }

        // The ACCM: on the host, every quota met makes a chrome compressor's load for the crew.
        [HarmonyPatch(typeof(TimeOfDay), nameof(TimeOfDay.SetNewProfitQuota))]
        private static class AccmPatch
        {
            /// <summary>
            /// Runs only on the server and only with the ACCM fitted. It sends the bonus to clients
            /// and applies it on the host directly.
            /// </summary>
            private static void Prefix(TimeOfDay __instance)
            {
                if (__instance == null || !__instance.IsServer || !Has(Sheets.Shipupgrades.Accm.id)) return;
                Net.Send(Net.Kind.AccmBonus, Sheets.Shipupgrades.Accm.quotaLoad);
                AccmClaim(Sheets.Shipupgrades.Accm.quotaLoad);
            }
        }

        /// <summary>
        /// Raises the Psychosis limit by load and shows a tip whose format string receives load as
        /// {0}. The tip is skipped when there is no HUD.
        /// </summary>
        public static void AccmClaim(int load)
        {
            Psychosis.RaiseLimit(load);
            if (HUDManager.Instance != null)
                HUDManager.Instance.DisplayTip(Sheets.Shipupgrades.Accm.name, string.Format(Sheets.Shipupgrades.Accm.quotaTip, load));
        }

        /// <summary>
        /// Client side of ShipTell: every flag is replaced by the bit at its index, so an upgrade
        /// the host lacks is cleared too. The host returns early because its own flags are the
        /// source of the mask.
        /// </summary>
        public static void FromHost(int mask)
        {
            if (Net.IsHost) return;
            for (int i = 0; i < Sheets.Shipupgrades.All.Length; i++)
            { Cyberware.SetInt(Key(Sheets.Shipupgrades.All[i].id), (mask & (1 << i)) != 0 ? 1 : 0); }
        }

        // ---------------------------------------------------------------------
        // Per-frame: the host repeats what is fitted, then the tracker and the door.
        public static void Tick()
        {
            // Host only, and only while the network is bound; nextTell limits this to one
            // broadcast per 20 seconds.
            if (Net.IsHost && Net.Bound && Time.unscaledTime >= nextTell) Tell();
            TrackTick();
            DoorTick();
        }

        // The door materials' own colours, put back when the mechanism goes.
        private static readonly List<KeyValuePair<Material, Color>> doorColours =
            new List<KeyValuePair<Material, Color>>();
        /// <summary>
        /// Comma-separated distinct names of tinted door renderers, "-" until the first tint.
        /// </summary>
        public static string DoorNames = "-";

        /// <summary>
        /// Reapplies the multiplier every frame from the remembered original. For example, an
        /// original of 20 with doorTimes 1.5 gives 30, and removing the upgrade brings it back to
        /// 20. Tint work happens only on the frame the fitted flag flips.
        /// </summary>
        private static void DoorTick()
        {
            if (door == null)
            {
                door = Object.FindObjectOfType<HangarShipDoor>();
                doorOwn = -1f;
                doorTinted = false;
                doorColours.Clear();
                if (door == null) return;
            }

            // Captured once per door, before any multiplier is written to it.
            if (doorOwn < 0f) { doorOwn = door.doorPowerDuration; }

            var row = Sheets.Shipupgrades.DoorMechanism;
            bool has = Has(row.id);
            door.doorPowerDuration = doorOwn * (has ? row.doorTimes : 1f);
            DoorDuration = door.doorPowerDuration;

            // Edge-triggered: nothing below runs unless the fitted flag and the tint state
            // disagree.
            if (has == doorTinted) return;
            doorTinted = has;

            if (has)
            {
                // Only the door halves are tinted; everything else keeps its
                // own colours.
                Transform root = door.shipDoorsAnimator != null ?
                    door.shipDoorsAnimator.transform : door.transform;
                var names = new List<string>();
                // Passing true includes inactive children, so door halves that are hidden at this
                // moment are still tinted.
                foreach (var render in root.GetComponentsInChildren<MeshRenderer>(true))
                {
                    if (!render.name.StartsWith("HangarDoorLeft")
                        && !render.name.StartsWith("HangarDoorRight"))
                    { continue; }
                    // Unity's Renderer.materials hands out per-renderer material instances, so the
                    // shared material asset is not recoloured.
                    foreach (var material in render.materials)
                    {
                        // HDRP lit materials use _BaseColor and older shaders use _Color; a
                        // material with neither is skipped.
                        string slot = material.HasProperty("_BaseColor") ? "_BaseColor" :
                            material.HasProperty("_Color") ? "_Color" : null;
                        if (slot == null) continue;
                        doorColours.Add(new KeyValuePair<Material, Color>(material,
                            material.GetColor(slot)));
                        // RGB comes from the table, while each material keeps its own alpha.
                        material.SetColor(slot, new Color(row.doorR, row.doorG, row.doorB,
                            material.GetColor(slot).a));
                        names.Add(render.name);
                    }
                }
                // Counts material slots rather than renderers: a renderer with two colour
                // materials counts twice here but appears once in DoorNames after Distinct.
                DoorParts = doorColours.Count;
                DoorNames = string.Join(", ", names.Distinct().ToArray());
            }
            else
            {
                // Restores the saved colours, skipping materials destroyed since; the slot is
                // picked the same way as when tinting.
                foreach (var entry in doorColours)
                {
                    if (entry.Key != null)
                    {
                        string slot = entry.Key.HasProperty("_BaseColor") ? "_BaseColor" : "_Color";
                        entry.Key.SetColor(slot, entry.Value);
                    }
                }
                // Emptied so a later re-tint records fresh originals.
                doorColours.Clear();
            }
        }

        // ---------------------------------------------------------------------
        public static string Track()
        {
            // Terminal command. It needs the tracker fitted and a landed ship outside the ship
            // phase, then returns the current listing and opens the HUD window for trackSeconds.
            if (!Has(Sheets.Shipupgrades.EntityTracker.id))
            { return "TRACK needs the Entity Tracker.\nType SHIP for PREEM SHIP UPGRADES."; }

            StartOfRound s = StartOfRound.Instance;
            if (s == null || s.inShipPhase || !s.shipHasLanded)
            { return "ENTITY TRACKER\nNothing to track in orbit. Land first."; }

            trackUntil = Time.unscaledTime + Sheets.Shipupgrades.EntityTracker.trackSeconds;
            // Zero makes the next TrackTick refresh the HUD text immediately.
            nextTrack = 0f;
            return "ENTITY TRACKER // inside the facility\n\n" + Inside() + "\n\n" +
                "Shown on your HUD for " + Sheets.Shipupgrades.EntityTracker.trackSeconds.ToString("0") +
                " seconds.";
        }

        /// <summary>
        /// Counts living enemies not flagged as outside, grouped by display name: the scan node
        /// header if set, else the enemy type name, else the class name. SortedDictionary keeps the
        /// list alphabetical, so two of A and one of B give "* A  x2" then "* B".
        /// </summary>
        private static string Inside()
        {
            var counts = new SortedDictionary<string, int>();
            foreach (var enemy in Object.FindObjectsOfType<EnemyAI>())
            {
                if (enemy == null || enemy.isEnemyDead || enemy.isOutside) continue;
                ScanNodeProperties scan = enemy.GetComponentInChildren<ScanNodeProperties>();
                string name = scan != null && !string.IsNullOrEmpty(scan.headerText) ? scan.headerText :
                    (enemy.enemyType != null ? enemy.enemyType.enemyName : enemy.GetType().Name);
                int n; counts.TryGetValue(name, out n); counts[name] = n + 1;
            }

            // One-line "count name" summary of the latest scan, or "none" when nothing was found.
            LastTrack = counts.Count == 0 ? "none" :
                string.Join(", ", counts.Select(e => e.Value + " " + e.Key).ToArray());
            if (counts.Count == 0) return "Nothing detected.";
            return string.Join("\n", counts.Select(e =>
                "* " + e.Key + (e.Value > 1 ? "  x" + e.Value : "")).ToArray());
        }

        private static float trackUntil = -1f;
        public static string LastTrack = "none";
        private static TextMeshProUGUI trackText;
        private static float nextTrack;

        /// <summary>
        /// Creates the hidden tracker label at the top right of the given canvas, sized and placed
        /// from the HUD table's quest values and 110 units below the quest position. TrackTick does
        /// nothing until this has run.
        /// </summary>
        public static void Build(Transform canvas, TMP_FontAsset font)
        {
            Sheets.GamehudRow l = Sheets.Gamehud.Hud;
            var go = new GameObject("ChromeCompany_Tracker", typeof(RectTransform));
            go.transform.SetParent(canvas, false);
            trackText = go.AddComponent<TextMeshProUGUI>();
            if (font != null) trackText.font = font;
            trackText.fontSize = l.questSize;
            trackText.alignment = TextAlignmentOptions.TopRight;
            trackText.raycastTarget = false;
            trackText.richText = true;
            trackText.enableWordWrapping = true;
            trackText.overflowMode = TextOverflowModes.Overflow;
            RectTransform rt = trackText.rectTransform;
            rt.pivot = rt.anchorMax = rt.anchorMin = new Vector2(1f, 1f);
            rt.anchoredPosition = new Vector2(-l.questX, -(l.questY + 110f));
            rt.sizeDelta = new Vector2(l.questW, 300f);
            trackText.color = new Color(l.slotR, l.slotG, l.slotB, 1f);
            // Starts hidden; TrackTick enables it only during the tracking window.
            trackText.enabled = false;
        }

        /// <summary>
        /// Shows the label while the window opened by Track lasts and the round is outside the ship
        /// phase. It rebuilds the text at most once a second, since Inside searches the whole
        /// scene.
        /// </summary>
        private static void TrackTick()
        {
            if (trackText == null) return;
            StartOfRound s = StartOfRound.Instance;
            bool show = Time.unscaledTime < trackUntil && s != null && !s.inShipPhase;
            if (trackText.enabled != show) { trackText.enabled = show; }
            if (!show || Time.unscaledTime < nextTrack) return;
            nextTrack = Time.unscaledTime + 1f;
            trackText.text = "ENTITY TRACKER\n" + Inside();
        }

        // ---------------------------------------------------------------------
        // The ship's lights, with the level and colour they had while lit.
        private class Kept
        {
            public Light Light;
            public HDAdditionalLightData Hd;
            public float Intensity;
            public Color Colour;
            public bool Temperature;
        }
        private static readonly List<Kept> kept = new List<Kept>();
        /// <summary>
        /// The ShipLights instance the kept list was built for; a different instance causes a
        /// rebuild.
        /// </summary>
        private static ShipLights keptFor;
        /// <summary>
        /// Whether the colour cycle currently controls the lights, so the restore runs exactly once
        /// when the cycle ends.
        /// </summary>
        private static bool rgbOn;
        /// <summary>
        /// Number of tracked lights, and whether the cycle ran on the last call; both are kept for
        /// reporting.
        /// </summary>
        public static int RgbLights;
        public static bool RgbShowing;

        // While the switch is on, remember each lit lamp's level and colour.
        // With the switch off and the RGB Lights fitted, every lamp is lit
        // again and cycles through the hues; switching back restores the
        // remembered colours.
        public static void LateTick()
        {
            StartOfRound s = StartOfRound.Instance;
            ShipLights sl = s != null ? s.shipRoomLights : null;
            if (sl == null) return;

            // Rebuilds for a new ShipLights from every non-directional light under it, including
            // inactive ones; their stored values start at zero.
            if (keptFor != sl)
            {
                kept.Clear();
                keptFor = sl;
                rgbOn = false;
                Transform root = sl.shipLightsAnimator != null ?
                    sl.shipLightsAnimator.transform : sl.transform;
                foreach (var light in root.GetComponentsInChildren<Light>(true))
                {
                    // Directional lights are left alone.
                    if (light.type == LightType.Directional) { continue; }
                    kept.Add(new Kept { Light = light,
                        Hd = light.GetComponent<HDAdditionalLightData>() });
                }
                RgbLights = kept.Count;
            }

            bool on = sl.areLightsOn;
            // The cycle runs only with the switch off and the upgrade fitted.
            bool wanted = !on && Has(Sheets.Shipupgrades.RgbLights.id);

            if (!wanted)
            {
                // Leaving the cycle puts back colour, temperature flag and intensity, writing the
                // HDRP intensity when that component exists.
                if (rgbOn)
                {
                    foreach (var k in kept)
                    {
                        if (k.Light == null) continue;
                        k.Light.color = k.Colour;
                        k.Light.useColorTemperature = k.Temperature;
                        if (k.Hd != null) { k.Hd.intensity = k.Intensity; }
                        else { k.Light.intensity = k.Intensity; }
                    }
                    rgbOn = false;
                }
                // Snapshots are taken only while lit, so the stored values are the lamps' normal
                // look; lamps inactive at the moment keep their earlier values.
                if (on)
                {
                    // Remember level and colour of every lamp that is lit.
                    foreach (var k in kept)
                    {
                        if (k.Light == null || !k.Light.isActiveAndEnabled) continue;
                        k.Intensity = k.Hd != null ? k.Hd.intensity : k.Light.intensity;
                        k.Colour = k.Light.color;
                        k.Temperature = k.Light.useColorTemperature;
                    }
                }
                RgbShowing = false;
                return;
            }

            // On entering the cycle, lamps with no stored level get 400 and their current colour,
            // so both the cycle and the later restore have values to use.
            if (!rgbOn)
            {
                // Lamps never seen lit get a default level.
                foreach (var k in kept)
                {
                    if (k.Light != null && k.Intensity <= 0f)
                    { k.Intensity = 400f; k.Colour = k.Light.color;
                      k.Temperature = k.Light.useColorTemperature; }
                }
                rgbOn = true;
            }

            var rgb = Sheets.Shipupgrades.RgbLights;
            // Hue runs from 0 to 1 over rgbCycle seconds of game time, with the cycle clamped to
            // at least 0.5 seconds. For example, rgbCycle 6 at Time.time 9 gives hue 0.5.
            // Saturation is 0.85 and value is full.
            Color c = Color.HSVToRGB(Mathf.Repeat(Time.time / Mathf.Max(0.5f, rgb.rgbCycle), 1f),
                0.85f, 1f);
            foreach (var k in kept)
            {
                if (k.Light == null) continue;
                // A lamp may be switched off through its GameObject.
                if (!k.Light.gameObject.activeSelf) { k.Light.gameObject.SetActive(true); }
                k.Light.enabled = true;
                k.Light.useColorTemperature = false;
                k.Light.color = c;
                // Each lamp's level during the cycle is its stored level times rgbIntensity.
                if (k.Hd != null) { k.Hd.intensity = k.Intensity * rgb.rgbIntensity; }
                else { k.Light.intensity = k.Intensity * rgb.rgbIntensity; }
            }
            RgbShowing = true;
        }

        // Original route prices, discounted while the Fuel Thrusters are fitted.
        // Rounded up, so a 1 credit route stays 1.
        private static readonly Dictionary<TerminalNode, int> costs =
            new Dictionary<TerminalNode, int>();
        /// <summary>
        /// Counts price rewrites, including the one that restores the full price once the thrusters
        /// are gone.
        /// </summary>
        public static int Discounted;

        /// <summary>
        /// On a node's first visit the full cost is recorded, but only if the cost is positive and
        /// buyRerouteToMoon is non-negative or -2; other nodes are left untouched. Each later call
        /// recomputes from the recorded full cost, so the discount never compounds. With
        /// routeDiscount 0.25, full 700 becomes 525, and full 1 becomes ceil(0.75) = 1.
        /// </summary>
        private static void Price(TerminalNode node)
        {
            if (node == null) return;

            int full;
            if (!costs.TryGetValue(node, out full))
            {
                if (node.itemCost <= 0 || (node.buyRerouteToMoon < 0 && node.buyRerouteToMoon != -2))
                { return; }               // not a route price
                costs[node] = full = node.itemCost;
            }

            int due = Has(Sheets.Shipupgrades.FuelThrusters.id) ?
                Mathf.CeilToInt(full * (1f - Sheets.Shipupgrades.FuelThrusters.routeDiscount)) : full;
            if (node.itemCost != due) { node.itemCost = due; Discounted++; }
        }

        // The price the terminal will itself charge for this node, with the
        // discount applied.
        public static int CostOf(TerminalNode node)
        {
            // Prices the node first so the returned value matches what the terminal will charge;
            // returns 0 for null.
            Price(node);
            return node != null ? node.itemCost : 0;
        }

        // Prices the node being loaded and every node its options lead to.
        [HarmonyPatch(typeof(Terminal), nameof(Terminal.LoadNewNode))]
        private static class RoutePrice
        {
            /// <summary>
            /// Prices the node and the result of each of its options before the terminal shows it,
            /// so listed prices already include the discount. Exceptions are swallowed so terminal
            /// navigation carries on.
            /// </summary>
            private static void Prefix(TerminalNode node)
            {
                try
                {
                    ShipUpgrades.Price(node);
                    if (node != null && node.terminalOptions != null)
                    { foreach (var verb in node.terminalOptions) { if (verb != null) { ShipUpgrades.Price(verb.result); } } }
                }
                catch (System.Exception) { }
            }
        }

        [HarmonyPatch(typeof(Terminal), nameof(Terminal.LoadNewNodeIfAffordable))]
        private static class RoutePay
        {
            /// <summary>
            /// Prices the node again just before the terminal checks affordability and charges.
            /// </summary>
            private static void Prefix(TerminalNode node) { try { ShipUpgrades.Price(node); } catch (System.Exception) { } }
        }
    }
}
