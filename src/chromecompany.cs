/*
 * Runs a per-save game mode that the host picks on the host-settings panel. The mode is stored in
 * the save through ES3 and sent to clients by a repeating network message. The mode's sheet row
 * scales shop prices, refunds and health. Applying a mode also refreshes weather and the map
 * screen, and Arcade strips cyberware on the host. A colour-grading volume class and a per-run
 * ammo reserve, kept as save numbers, share the file.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = System.Random;

namespace ChromeCompany
{
    /// GAME MODE. Chosen once per save on the host-settings panel and kept in the save;
    /// the host's choice is what every client plays by.
    internal static class Modes
    {
        /// <summary>
        /// Serves both as the ES3 key written into every save and as the name of the panel's
        /// GameObject.
        /// </summary>
        private const string SaveKey = "ChromeCompany_GameMode";
        /// <summary>
        /// index is the mode in force and chosen is the panel's pending pick. chosenFor names the
        /// file that pick belongs to; ConfirmPatch sets it and Load clears it, so a pick only
        /// reaches the save it was made on.
        /// </summary>
        private static int index, chosen;
        private static string chosenFor;
        /// <summary>
        /// Unscaled time of the host's next broadcast. Load sets it to zero so the next Tick sends
        /// at once.
        /// </summary>
        private static float nextTell;
        /// <summary>
        /// Original prices, recorded the first time each object is seen, so repeated scaling never
        /// compounds. A 15-credit item at 1.5 becomes 23 on every call, never 35.
        /// </summary>
        private static readonly Dictionary<Item, int> itemPrice = new Dictionary<Item, int>();
        private static readonly Dictionary<BuyableVehicle, int> vehiclePrice = new Dictionary<BuyableVehicle, int>();
        /// <summary>
        /// Parallel lists in which entry i is the plate and label for mode i. Build fills them and
        /// Refresh recolours them.
        /// </summary>
        private static readonly List<Image> plates = new List<Image>();
        private static readonly List<TextMeshProUGUI> names = new List<TextMeshProUGUI>();
        private static GameObject panel;
        private static TextMeshProUGUI heading;
        public static string Last = "none";

        /// <summary>
        /// Clamping means a stale or out-of-range index still yields a row, provided the sheet has
        /// at least one mode.
        /// </summary>
        public static Sheets.GamemodesRow Row { get { return Sheets.Gamemodes.All[Mathf.Clamp(index, 0, Sheets.Gamemodes.All.Length - 1)]; } }
        public static bool Arcade { get { return Row.arcade; } }

        /// <summary>
        /// An id that is not in the sheet maps to mode 0.
        /// </summary>
        private static int IndexOf(string id)
        {
            for (int i = 0; i < Sheets.Gamemodes.All.Length; i++) if (Sheets.Gamemodes.All[i].id == id) return i;
            return 0;
        }

        /// The mode index in `file`'s own save, or -1 for a save that has never been started.
        public static int OfFile(string file)
        {
            // A null, empty or challenge file reports mode 0 rather than -1. Callers therefore
            // treat it as locked and the panel ignores clicks for it.
            if (string.IsNullOrEmpty(file) || file == "LCChallengeFile") return 0;
            try
            {
                if (!ES3.FileExists(file)) return -1;
                // An existing save that lacks the key counts as mode 0, and any ES3 error also
                // gives 0.
                return ES3.KeyExists(SaveKey, file) ? IndexOf(ES3.Load<string>(SaveKey, file, Sheets.Gamemodes.All[0].id)) : 0;
            }
            catch (Exception) { return 0; }
        }

        public static void Load()
        {
            int was = index;
            // Clients start from mode 0 and wait for FromHost. Apply still runs so prices follow
            // the reset.
            if (!Net.IsHost) { index = 0; Apply(was); return; }
            string file = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.currentSaveFileName : null;
            StartOfRound round = StartOfRound.Instance;
            if (round != null && round.isChallengeFile) index = 0;
            else
            {
                int saved = -1;
                try { if (ES3.FileExists(file) && ES3.KeyExists(SaveKey, file)) saved = IndexOf(ES3.Load<string>(SaveKey, file, Sheets.Gamemodes.All[0].id)); }
                catch (Exception) { }
                // A mode stored in the save wins. Otherwise the panel pick applies only if it was
                // confirmed for this same file, and anything else falls back to mode 0.
                index = saved >= 0 ? saved : (chosenFor == file ? chosen : 0);
                // Writing the id on every load locks the save: from then on OfFile returns a value
                // of zero or more and the panel refuses new picks.
                try { ES3.Save(SaveKey, Row.id, file); } catch (Exception e) { Plugin.Log.LogWarning("Game mode: could not save: " + e.Message); }
            }
            // Clearing it stops a pick from leaking into a later load of some other save.
            chosenFor = null;
            Last = Row.name + " (" + file + ")";
            Plugin.Log.LogInfo("Game mode: " + Last);
            Apply(was);
            nextTell = 0f;
        }

        public static void FromHost(int a)
        {
            // The host ignores these messages. Out-of-range values are dropped, and an unchanged
            // mode skips a second Apply because the host repeats itself every few seconds.
            if (Net.IsHost || a < 0 || a >= Sheets.Gamemodes.All.Length || a == index) return;
            int was = index;
            index = a;
            Last = Row.name + " (the host's)";
            Plugin.Log.LogInfo("Game mode: " + Last);
            Apply(was);
        }

        public static void Tick()
        {
            // Host only, and only once networking is bound. Unscaled time keeps the five-second
            // rhythm going under any timeScale, so a client that joins later gets the mode within
            // about five seconds.
            if (!Net.IsHost || !Net.Bound || Time.unscaledTime < nextTell) return;
            nextTell = Time.unscaledTime + 5f;
            Net.Send(Net.Kind.Gamemode, index, 0, 0f, Vector3.zero, Vector3.zero);
        }

        private static void Apply(int was)
        {
            // Prices and weather follow on every apply. Arcade stripping runs only on the host,
            // and the map screen refreshes only when the mode actually changed.
            StorePrices();
            MoonMods.ModeWeather();
            if (Arcade && Net.IsHost) ArcadeRun.StripAll("the save is in Arcade");
            if (was != index) try { if (StartOfRound.Instance != null) StartOfRound.Instance.SetMapScreenInfoToCurrentLevel(); }
                catch (Exception) { }
        }

        /// <summary>
        /// Rows from the ship-upgrade store and rows that give a ship or a suit keep their sheet
        /// price.
        /// </summary>
        private static bool Scaled(Sheets.ShopRow row)
        { return row.store != ShipUpgrades.Store && row.gives != "ship" && row.gives != "suit"; }

        /// <summary>
        /// Subtracting 0.0001 before CeilToInt absorbs float error. With it, 40 × 1.5 yields 60
        /// rather than 61 even if the product lands on 60.000004. An inexact product such as 15 ×
        /// 1.5 = 22.5 still rounds up to 23.
        /// </summary>
        public static int Price(Sheets.ShopRow row)
        { return Scaled(row) ? Mathf.CeilToInt(row.price * Row.priceTimes - 0.0001f) : row.price; }

        /// <summary>
        /// A negative sellPercent uses the row's own refund percentage with integer division, which
        /// floors: 50 at 50% gives 25. Otherwise the mode's percentage rounds up: 50 at 25% gives
        /// 12.5, then 13.
        /// </summary>
        public static int Refund(Sheets.ShopRow row)
        {
            if (row.refund <= 0) return 0;
            return Row.sellPercent < 0 ? Price(row) * row.refund / 100
                : Mathf.CeilToInt(Price(row) * Row.sellPercent / 100f - 0.0001f);
        }

        /// <summary>
        /// A negative sellPercent is worded as half; 25 and 50 get words and any other value is
        /// shown as a percentage.
        /// </summary>
        public static string SellShare
        { get { int p = Row.sellPercent < 0 ? 50 : Row.sellPercent; return p == 50 ? "half its price" : p == 25 ? "a quarter of its price" : p + "% of its price"; } }

        /// <summary>
        /// Runs at terminal start and on each Apply, so every list entry is reset from its recorded
        /// original times the current mode's factor.
        /// </summary>
        public static void StorePrices()
        {
            try
            {
                Terminal terminal = Object.FindObjectOfType<Terminal>();
                if (terminal == null) return;
                float times = Row.priceTimes;
                if (terminal.buyableItemsList != null)
                    foreach (Item item in terminal.buyableItemsList)
                    {
                        if (item == null) continue;
                        if (!itemPrice.TryGetValue(item, out int price)) itemPrice[item] = price = item.creditsWorth;
                        item.creditsWorth = Mathf.CeilToInt(price * times - 0.0001f);
                    }
                if (terminal.buyableVehicles != null)
                    foreach (BuyableVehicle vehicle in terminal.buyableVehicles)
                    {
                        if (vehicle == null) continue;
                        if (!vehiclePrice.TryGetValue(vehicle, out int price)) vehiclePrice[vehicle] = price = vehicle.creditsWorth;
                        vehicle.creditsWorth = Mathf.CeilToInt(price * times - 0.0001f);
                    }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Game mode prices: " + e.Message); }
        }

        /// <summary>
        /// A positive mode maxHealth replaces the sheet value, and extra health is scaled then
        /// rounded. Sheet 100, extra 20, mode maxHealth 0 and factor 0.5 give 100 + 10 = 110.
        /// </summary>
        public static int MaxHealth(int sheetHealth, int extra)
        { return (Row.maxHealth > 0 ? Row.maxHealth : sheetHealth) + Mathf.RoundToInt(extra * Row.extraHealthTimes); }

        /// The chosen plate is lit in the panel colour with black lettering; the rest are dark.
        private static void Refresh()
        {
            // Does nothing until Build has made the panel.
            if (heading == null) return;
            Sheets.ModeuiRow ui = Sheets.Modeui.Panel;
            Color panelColour = new Color(ui.r, ui.g, ui.b, 1f);
            string file = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.currentSaveFileName : null;
            int inFile = OfFile(file);
            // A locked save shows its own mode; a never-started save shows the pending pick.
            int on = Mathf.Clamp(inFile >= 0 ? inFile : chosen, 0, Sheets.Gamemodes.All.Length - 1);
            heading.text = "GAME MODE" + (file == "LCChallengeFile" ? "  (challenge moon)" : inFile >= 0 ? "  (locked to this save)" : "");
            heading.color = panelColour;
            for (int i = 0; i < plates.Count; i++)
            {
                bool lit = i == on;
                // Unlit plates and labels dim further when the save is locked, signalling that
                // clicks are ignored.
                plates[i].color = lit ? panelColour : new Color(0f, 0f, 0f, inFile >= 0 ? 0.35f : 0.6f);
                names[i].color = lit ? Color.black : new Color(panelColour.r, panelColour.g, panelColour.b, inFile >= 0 ? 0.35f : 1f);
            }
        }

        private static void Build(MenuManager menu)
        {
            // The panel is built once and is reused on later host clicks.
            if (panel != null || menu == null || menu.hostSettingsPanel == null) return;
            Sheets.ModeuiRow ui = Sheets.Modeui.Panel;
            plates.Clear();
            names.Clear();
            RectTransform canvas = (RectTransform)menu.hostSettingsPanel.transform;
            TextMeshProUGUI template = menu.tipTextHostSettings;
            // A 100-unit floor keeps sizes usable when the canvas rect has not been laid out yet.
            float w = Mathf.Max(100f, canvas.rect.width), h = Mathf.Max(100f, canvas.rect.height);
            // Lettering follows the host tip text's size, or 14 without it, times the sheet's size
            // factor.
            float font = (template != null && template.fontSize > 1f ? template.fontSize : 14f) * ui.size;
            float row = font * 1.7f, gap = font * 0.3f, pad = font * 0.5f;
            // Height is padding, a 1.4-font heading, one row plus gap per mode, then padding. At
            // font 20 with three modes that is 10 + 28 + 3 × 40 + 10 = 168.
            float height = pad + font * 1.4f + Sheets.Gamemodes.All.Length * (row + gap) + pad;

            panel = new GameObject(SaveKey, typeof(RectTransform));
            RectTransform rt = (RectTransform)panel.transform;
            rt.SetParent(canvas, false);
            // Anchored at the host panel's left-middle with a right-edge pivot, the box hangs off
            // the panel's left side, pushed further left by ui.x of its width.
            rt.anchorMin = rt.anchorMax = new Vector2(0f, 0.5f);
            rt.pivot = new Vector2(1f, 0.5f);
            rt.anchoredPosition = new Vector2(-ui.x * w, ui.y * h);
            rt.sizeDelta = new Vector2(ui.width * w, height);
            panel.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.55f);

            heading = Text(panel.transform, "heading", template, font, -pad, font * 1.4f, pad);
            float y = -(pad + font * 1.4f);
            for (int i = 0; i < Sheets.Gamemodes.All.Length; i++)
            {
                // A per-iteration copy, so each click handler captures its own mode rather than
                // the loop's final value.
                int mode = i;
                GameObject plate = new GameObject("mode_" + Sheets.Gamemodes.All[i].id, typeof(RectTransform));
                RectTransform r = (RectTransform)plate.transform;
                r.SetParent(panel.transform, false);
                r.anchorMin = new Vector2(0f, 1f);
                r.anchorMax = new Vector2(1f, 1f);
                r.pivot = new Vector2(0.5f, 1f);
                r.anchoredPosition = new Vector2(0f, y);
                r.sizeDelta = new Vector2(-2f * pad, row);
                Image image = plate.AddComponent<Image>();
                Button button = plate.AddComponent<Button>();
                button.targetGraphic = image;
                button.transition = Selectable.Transition.None;
                button.onClick.AddListener(() =>
                {
                    // Clicks are ignored once the current save has a mode of its own.
                    if (OfFile(GameNetworkManager.Instance != null ? GameNetworkManager.Instance.currentSaveFileName : null) >= 0) return;
                    chosen = mode;
                    try { menu.PlayConfirmSFX(); } catch (Exception) { }
                    Refresh();
                });
                // The label is centred vertically in its plate: a top offset of (row − 1.3 font) /
                // 2.
                TextMeshProUGUI label = Text(plate.transform, "label", template, font, -(row - font * 1.3f) * 0.5f, font * 1.3f, pad * 0.5f);
                label.text = Sheets.Gamemodes.All[i].label.ToUpperInvariant();
                plates.Add(image);
                names.Add(label);
                y -= row + gap;
            }
            // Left edge kept inside the root canvas, with a small margin.
            try
            {
                // Forcing a canvas update makes the corner positions reflect the layout just set.
                // The box is only nudged right, by the overshoot plus a 1% margin of the root's
                // width.
                Canvas.ForceUpdateCanvases();
                Canvas root = panel.GetComponentInParent<Canvas>();
                if (root != null) root = root.rootCanvas;
                if (root != null)
                {
                    Vector3[] mine = new Vector3[4], inside = new Vector3[4];
                    rt.GetWorldCorners(mine);
                    ((RectTransform)root.transform).GetWorldCorners(inside);
                    float margin = (inside[2].x - inside[0].x) * 0.01f;
                    if (mine[0].x < inside[0].x + margin) rt.position += new Vector3(inside[0].x + margin - mine[0].x, 0f, 0f);
                }
            }
            catch (Exception) { }
            Plugin.Log.LogInfo("Game mode panel: box " + w.ToString("0") + " x " + h.ToString("0") + ", panel " + rt.sizeDelta.x.ToString("0") + " x " + height.ToString("0")
                + ", lettering " + font.ToString("0.0") + (template != null ? " (" + template.font + ")" : " (no template)"));
            Refresh();
        }

        /// A clone of the template text with its children and other components removed.
        private static TextMeshProUGUI Text(Transform parent, string name, TextMeshProUGUI tpl, float size, float top, float height, float sides)
        {
            TextMeshProUGUI text;
            if (tpl != null)
            {
                GameObject clone = Object.Instantiate(tpl.gameObject, parent, false);
                // Children and extra components come off so the clone is a bare text element
                // without the template's other behaviour.
                foreach (Transform child in clone.transform) Object.Destroy(child.gameObject);
                foreach (Component comp in clone.GetComponents<Component>())
                    if (!(comp is Transform) && !(comp is TextMeshProUGUI) && !(comp is CanvasRenderer)) Object.Destroy(comp);
                clone.name = name;
                // The template may be hidden or disabled, so the clone is switched on explicitly.
                clone.SetActive(true);
                text = clone.GetComponent<TextMeshProUGUI>();
                text.enabled = true;
            }
            else
            {
                GameObject go = new GameObject(name, typeof(RectTransform));
                go.transform.SetParent(parent, false);
                text = go.AddComponent<TextMeshProUGUI>();
                text.font = Content.Font(text.font);
            }
            RectTransform t = (RectTransform)text.transform;
            t.localScale = Vector3.one;
            t.localRotation = Quaternion.identity;
            t.anchorMin = new Vector2(0f, 1f);
            t.anchorMax = new Vector2(1f, 1f);
            t.pivot = new Vector2(0.5f, 1f);
            t.anchoredPosition = new Vector2(0f, top);
            t.sizeDelta = new Vector2(-2f * sides, height);
            text.fontSize = size;
            // Auto-sizing shrinks text down to half size to fit, with no wrapping.
            text.enableAutoSizing = true;
            text.fontSizeMin = size * 0.5f;
            text.fontSizeMax = size;
            text.alignment = TextAlignmentOptions.Center;
            // The label ignores raycasts so clicks reach the plate's button underneath.
            text.raycastTarget = false;
            text.enableWordWrapping = false;
            text.overflowMode = TextOverflowModes.Overflow;
            text.alpha = 1f;
            return text;
        }

        /// <summary>Shop prices follow the mode once the terminal starts.</summary>
        [HarmonyPatch(typeof(Terminal), "Start")]
        private static class TerminalStartPatch
        {
            static void Postfix() { StorePrices(); }
        }

        /// <summary>The panel appears with Host Settings; the pick starts at the first mode.</summary>
        [HarmonyPatch(typeof(MenuManager), "ClickHostButton")]
        private static class HostPanelPatch
        {
            static void Postfix(MenuManager __instance)
            {
                // Each visit to Host Settings resets the pending pick to the first mode before
                // showing the panel.
                try { chosen = 0; Build(__instance); Refresh(); }
                catch (Exception e) { Plugin.Log.LogWarning("Game mode panel: " + e); }
            }
        }

        /// <summary>A different save file was picked; the panel shows its mode.</summary>
        [HarmonyPatch(typeof(SaveFileUISlot), "SetFileToThis")]
        private static class FilePickedPatch
        {
            static void Postfix() { try { Refresh(); } catch (Exception) { } }
        }

        [HarmonyPatch(typeof(MenuManager), "ConfirmHostButton")]
        private static class ConfirmPatch
        {
            static void Prefix()
            {
                try
                {
                    string file = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.currentSaveFileName : null;
                    // A pick is carried only for a save that has never been started. For an
                    // existing save chosenFor stays null and Load reads the stored mode.
                    chosenFor = OfFile(file) < 0 ? file : null;
                    Plugin.Log.LogInfo("Game mode chosen on the host panel: "
                        + (chosenFor != null ? Sheets.Gamemodes.All[Mathf.Clamp(chosen, 0, Sheets.Gamemodes.All.Length - 1)].name + " for " + file : "the save's own"));
                }
                catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// A global colour-grading volume on the screen filter's layer: colour adjustments,
    /// colour curves and a vignette in its own profile, faded in by its weight.
    /// </summary>
    internal class Grade
    {
        private readonly UnityEngine.Rendering.Volume volume;
        private readonly UnityEngine.Rendering.HighDefinition.ColorAdjustments adjust;
        private readonly UnityEngine.Rendering.HighDefinition.ColorCurves curves;
        private readonly UnityEngine.Rendering.HighDefinition.Vignette vignette;
        /// <summary>
        /// The sentinel guarantees the first visible Set builds the curves.
        /// </summary>
        private float setSaturation = -99999f, setContrast = -99999f;
        /// <summary>
        /// The total saturation and contrast multiples actually reached, after the clamps in Shape.
        /// </summary>
        public float SaturationFactor = 1f, ContrastFactor = 1f;

        public Grade(string name, float priority)
        {
            GameObject go = new GameObject(name);
            // Survives scene loads and sits on the screen filter's layer when the HUD exists.
            Object.DontDestroyOnLoad(go);
            if (HUDManager.Instance != null && HUDManager.Instance.insanityScreenFilter != null)
                go.layer = HUDManager.Instance.insanityScreenFilter.gameObject.layer;
            volume = go.AddComponent<UnityEngine.Rendering.Volume>();
            volume.isGlobal = true;
            volume.priority = priority;
            volume.weight = 0f;
            UnityEngine.Rendering.VolumeProfile profile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>();
            // Components are added with overrides off, and the Override calls in Set and Shape
            // switch on each setting they write.
            adjust = profile.Add<UnityEngine.Rendering.HighDefinition.ColorAdjustments>(false);
            curves = profile.Add<UnityEngine.Rendering.HighDefinition.ColorCurves>(false);
            vignette = profile.Add<UnityEngine.Rendering.HighDefinition.Vignette>(false);
            volume.sharedProfile = profile;
        }

        public float Weight { get { return volume != null ? volume.weight : 0f; } }

        public void Dispose()
        {
            if (volume != null)
            {
                // The profile came from CreateInstance, so it is destroyed on its own; destroying
                // the GameObject does not remove it.
                Object.Destroy(volume.sharedProfile);
                Object.Destroy(volume.gameObject);
            }
        }

        public void Set(float weight, float saturation, float contrast, Color vignetteColour, float vignetteAmount)
        {
            if (volume == null) return;
            volume.weight = Mathf.Clamp01(weight);
            // While the weight is zero the settings are left as they are.
            if (volume.weight <= 0f) return;
            // Curves are rebuilt only after a change of more than one unit, avoiding new curve
            // objects on every call.
            if (Mathf.Abs(saturation - setSaturation) > 1f || Mathf.Abs(contrast - setContrast) > 1f) Shape(saturation, contrast);
            if (vignetteAmount > 0f)
            {
                vignette.color.Override(vignetteColour);
                vignette.intensity.Override(Mathf.Clamp01(vignetteAmount));
                vignette.smoothness.Override(0.6f);
                vignette.rounded.Override(false);
            }
            else vignette.intensity.Override(0f);
        }

        private void Shape(float saturation, float contrast)
        {
            setSaturation = saturation;
            setContrast = contrast;
            // Saturation: as far as the adjustment reaches (-100..100) it takes the number itself;
            // any multiple beyond that goes into flat saturation curves, where 0.5 is identity,
            // each curve giving at most twice.
            float adjustSaturation = Mathf.Clamp(saturation, -100f, 100f);
            adjust.saturation.Override(adjustSaturation);
            // m is the multiple left after the adjustment. At saturation 200 the adjustment takes
            // 100 and m = 3 / 2 = 1.5, giving a hue curve of 0.75, sat 1 and factor 2 × 1.5 = 3.
            // At 400, m = 2.5, hue 2 and sat 1.25 give factor 5.
            float m = adjustSaturation > -100f ? (1f + saturation / 100f) / (1f + adjustSaturation / 100f) : 1f;
            float hue = Mathf.Clamp(m, 1f, 2f);
            float sat = Mathf.Clamp(m / hue, 1f, 2f);
            curves.satVsSat.Override(Flat(0.5f * hue));
            curves.lumVsSat.Override(Flat(0.5f * sat));
            SaturationFactor = (1f + adjustSaturation / 100f) * hue * sat;

            // Contrast: beyond the adjustment's range, the master curve steepens around the middle.
            float adjustContrast = Mathf.Clamp(contrast, -100f, 100f);
            adjust.contrast.Override(adjustContrast);
            // e is the extra contrast multiple, never below 1. At contrast 300 the adjustment
            // gives 100 and e = 4 / 2 = 2, so the curve rises from 0.25 to 0.75 at slope 2 and
            // ContrastFactor is 4. Negative contrast leaves e at 1.
            float e = Mathf.Max(1f, (1f + contrast / 100f) / (1f + adjustContrast / 100f));
            float half = 0.5f / e;
            // When no extra steepening is needed, the master curve is the unit-slope identity.
            curves.master.Override(e > 1.001f
                ? new UnityEngine.Rendering.TextureCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.5f - half, 0f, 0f, e), new Keyframe(0.5f + half, 1f, e, 0f), new Keyframe(1f, 1f, 0f, 0f) }, 0f, false, new Vector2(0f, 1f))
                : new UnityEngine.Rendering.TextureCurve(new Keyframe[] { new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f) }, 0f, false, new Vector2(0f, 1f)));
            ContrastFactor = (1f + adjustContrast / 100f) * e;
        }

        /// <summary>
        /// A constant curve; 0.5 leaves the value unchanged and 1.0 doubles it.
        /// </summary>
        private static UnityEngine.Rendering.TextureCurve Flat(float v)
        { return new UnityEngine.Rendering.TextureCurve(new Keyframe[] { new Keyframe(0f, v), new Keyframe(1f, v) }, 0f, false, new Vector2(0f, 1f)); }
    }

    /// <summary>The per-run reserve of each kind of round, shared by the guns that fire it.
    /// The pool is kept as a save number, so a reload does not refill it; a key that has
    /// never been written starts as the sum of the fitted guns' reserves.</summary>
    internal static class AmmoPool
    {
        /// The rounds the run has left of one kind.
        public static int Get(string kind)
        {
            // -1 marks a key that was never written; any stored value, zero included, is returned
            // as is.
            int stored = Cyberware.GetInt("pool_" + kind, -1);
            if (stored >= 0) return stored;
            // First use on this save: what the fitted guns carried, counted once.
            int total = 0;
            // Each fitted gun of this kind adds its saved reserve, or its starting ammo if none is
            // saved; negative reserves count as zero.
            foreach (Sheets.GunsRow gun in Sheets.Guns.All)
                if (gun.ammo == kind && Cyberware.Has(gun.id))
                    total += Mathf.Max(0, Cyberware.GetInt("reserve_" + gun.id, gun.startAmmo));
            // Storing the total makes later calls and reloads read this number rather than
            // recounting.
            Cyberware.SetInt("pool_" + kind, total);
            return total;
        }

        public static void Add(string kind, int rounds)
        {
            // Negative rounds spend from the pool, which floors at zero. Get runs first, so an
            // unwritten key is seeded from the guns before the change.
            Cyberware.SetInt("pool_" + kind, Mathf.Max(0, Get(kind) + rounds));
        }

        public static void Empty()
        {
            // Writing zero rather than deleting the key stops Get from rebuilding the pool from
            // the guns.
            foreach (Sheets.AmmoRow type in Sheets.Ammo.All)
                Cyberware.SetInt("pool_" + type.id, 0);
        }

        /// True when some fitted gun fires the round.
        public static bool Used(string kind)
        {
            foreach (Sheets.GunsRow gun in Sheets.Guns.All)
                if (gun.ammo == kind && Cyberware.Has(gun.id)) return true;
            return false;
        }

        public static Sheets.AmmoRow Row(string kind)
        {
            foreach (Sheets.AmmoRow type in Sheets.Ammo.All) if (type.id == kind) return type;
            // An unknown kind falls back to the first ammo row.
            return Sheets.Ammo.All[0];
        }
    }
}
