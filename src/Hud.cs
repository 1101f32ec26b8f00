/*
 * Builds a screen-space overlay HUD from sheet rows and refreshes it on each call to Tick. The
 * constructor creates one canvas that survives scene loads. On it go four full-screen colour
 * overlays, one Element per Sheets.Hud row shaped by the row's kind, the widgets built by GameHud,
 * Quests and ShipUpgrades, and one box per weapon slot. Tick first sets canvas and widget
 * visibility and recolours the overlays from the rig's effect blends. It stops there when the
 * player can't see the HUD; otherwise it drives each element from the game value named by its
 * row's shows key. Destroy removes the whole canvas.
 */
using System.Collections.Generic;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ChromeCompany
{
    internal class Hud
    {
        /// <summary>
        /// Set by PumpLook on each call, true while the health fill is drawn with the pump colour
        /// and sweeping shine.
        /// </summary>
        public static bool PumpShowing;
        /// <summary>
        /// Diagnostic line rewritten on every tick that reaches the clock row; it keeps its initial
        /// text until that first happens.
        /// </summary>
        public static string ClockNote = "never ticked";

        /// <summary>
        /// The pump shine objects are static: PumpLook creates them on its first pump call and
        /// reuses them from then on, so every Hud instance shares them. pumpClip masks the shine to
        /// the filled width, pumpBand is the moving strip, pumpImage draws it.
        /// </summary>
        private static RectTransform pumpClip;
        private static RectTransform pumpBand;
        private static Image pumpImage;

        private readonly PlayerControllerB player;
        private readonly Rig rig;
        private readonly GameObject canvasObject;
        /// <summary>
        /// The four overlays are stretched over the whole canvas and start fully transparent; Tick
        /// sets their colours, mainly their alpha.
        /// </summary>
        private readonly Image tint;
        private readonly Image scanTint;
        private readonly Image healGlow;
        private readonly Image madness;
        /// <summary>
        /// Found lazily in Tick and cached, so the scene search repeats only while no Terminal has
        /// been found.
        /// </summary>
        private Terminal terminal;

        /// <summary>
        /// One entry per Sheets.Hud row, in sheet order; Tick walks this list twice per visible
        /// frame.
        /// </summary>
        private readonly List<Element> elements = new List<Element>();
        /// <summary>
        /// These three arrays share the WeaponSlots row index and are sized for three slots.
        /// </summary>
        private readonly Image[] slotBoxes = new Image[3];
        private readonly TextMeshProUGUI[] slotKeys = new TextMeshProUGUI[3];
        private readonly GameObject[] slotRoots = new GameObject[3];

        /// <summary>
        /// Which parts exist depends on the row kind. A frame has only Back, a bar has Fill, an
        /// icon has Back, Fill and Text, and a text row has only Text. Cases in Tick that don't
        /// null-check rely on the row having the right kind.
        /// </summary>
        private class Element
        {
            public Sheets.HudRow Row;
            public GameObject Root;
            public Image Fill;
            public Image Back;
            public TextMeshProUGUI Text;
            /// <summary>
            /// Index of the weapon slot the icon was last moved into, or -1 when it sits at its
            /// sheet position or its weapon has no slot.
            /// </summary>
            public int Slot = -1;
        }

        public Hud(PlayerControllerB player, Rig rig)
        {
            this.player = player;
            this.rig = rig;

            // DontDestroyOnLoad keeps the canvas alive across scene changes, so only Destroy
            // removes it.
            canvasObject = new GameObject("ChromeCompany_HUD");
            Object.DontDestroyOnLoad(canvasObject);
            var canvas = canvasObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // Overlay canvases are drawn in sortingOrder order, so -5 draws this HUD beneath
            // overlay canvases left at the default order 0.
            canvas.sortingOrder = -5;
            var scaler = canvasObject.AddComponent<CanvasScaler>();
            // Scales with a 1920x1080 reference, and a match of 0.5 weighs width and height
            // equally. Sheet positions and sizes are therefore in reference pixels.
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920f, 1080f);
            scaler.matchWidthOrHeight = 0.5f;

            tint = Stretch(NewImage("SandevistanTint", canvasObject.transform, Content.Sprite("-", "-")), Color.clear);
            scanTint = Stretch(NewImage("OpticsTint", canvasObject.transform, Content.Sprite("-", "-")), Color.clear);
            // Heal glow is a white ring that is clear in the middle and opaque at the corners. The
            // vignette is the same shape in black with a much smaller clear centre.
            healGlow = Stretch(NewImage("HealGlow", canvasObject.transform, RadialSprite(0.55f, 1.3f, 255)), Color.clear);
            madness = Stretch(NewImage("PsychosisVignette", canvasObject.transform, RadialSprite(0.08f, 0.8f, 0)), Color.clear);
            // The tint reuses the heal glow's radial sprite in place of the sprite it was created
            // with.
            tint.sprite = healGlow.sprite;

            // Borrows the font of the vanilla weight counter when the HUD manager and that counter
            // exist; otherwise Content.Font is called with null.
            var font = Content.Font(HUDManager.Instance != null && HUDManager.Instance.weightCounter != null ? HUDManager.Instance.weightCounter.font : null);

            foreach (var row in Sheets.Hud.All)
            {
                var element = new Element { Row = row };
                element.Root = new GameObject(row.id, typeof(RectTransform));
                var rect = (RectTransform)element.Root.transform;
                rect.SetParent(canvasObject.transform, false);
                // The anchor code is read by letters. A first letter b means bottom, otherwise
                // top. A last letter r means right and a last letter c means horizontal centre,
                // otherwise left. For example "br" with x 40 and y 30 anchors and pivots at (1, 0)
                // and sits at (-40, 30), so offsets always point inward from the chosen corner.
                var right = row.anchor.EndsWith("r");
                var bottom = row.anchor.StartsWith("b");
                var centre = row.anchor.EndsWith("c");
                rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(centre ? 0.5f : right ? 1f : 0f, bottom ? 0f : 1f);
                rect.anchoredPosition = new Vector2(right ? -row.x : row.x, bottom ? row.y : -row.y);
                rect.sizeDelta = new Vector2(row.w, row.h);
                var color = new Color(row.r, row.g, row.b, 1f);
                // Resolves the row's atlas through the asset table before asking Content for the
                // named part.
                var sprite = Content.Sprite(Assets_Out(row.atlas), row.part);

                if (row.kind == "frame")
                {
                    // A frame is static art: one image in the row colour whose aspect is
                    // preserved, never updated by Tick's value cases.
                    element.Back = Stretch(NewImage("art", rect, sprite), color);
                    element.Back.preserveAspect = true;
                }
                else if (row.kind == "bar")
                {
                    // A bar is a dim copy of the sprite at 22% alpha, with a horizontal fill drawn
                    // on top that grows from the left edge, so fillAmount 0.5 shows the left half
                    // at full colour.
                    Stretch(NewImage("back", rect, sprite), new Color(color.r, color.g, color.b, 0.22f));
                    element.Fill = Stretch(NewImage("fill", rect, sprite), color);
                    element.Fill.type = Image.Type.Filled;
                    element.Fill.fillMethod = Image.FillMethod.Horizontal;
                    element.Fill.fillOrigin = 0;
                }
                else if (row.kind == "icon")
                {
                    // An icon is a 25% alpha silhouette with a full-colour copy on top that fills
                    // from the bottom. Its key or countdown label sits 26 units lower, so it reads
                    // under the icon.
                    element.Back = Stretch(NewImage("back", rect, sprite), new Color(color.r, color.g, color.b, 0.25f));
                    element.Fill = Stretch(NewImage("fill", rect, sprite), color);
                    element.Back.preserveAspect = element.Fill.preserveAspect = true;
                    element.Fill.type = Image.Type.Filled;
                    element.Fill.fillMethod = Image.FillMethod.Vertical;
                    element.Fill.fillOrigin = 0;
                    element.Text = NewText(rect, font, color, 22f, TextAlignmentOptions.Bottom);
                    element.Text.rectTransform.anchoredPosition = new Vector2(0f, -26f);
                }
                else if (row.kind == "text")
                {
                    // Font size follows row height, so h 40 gives 34-point text. Alignment follows
                    // the anchor, so text grows away from its anchored edge.
                    element.Text = NewText(rect, font, color, row.h * 0.85f,
                        centre ? TextAlignmentOptions.Center : right ? TextAlignmentOptions.Right : TextAlignmentOptions.Left);
                    // A shows value such as "text:HP" becomes the fixed label "HP". Tick has no
                    // case starting with "text:", so the label never changes.
                    if (row.shows.StartsWith("text:")) element.Text.text = row.shows.Substring(5);
                }
                elements.Add(element);
            }

            // These builders get the same canvas and font, so their widgets share the HUD's
            // scaling, draw order and lifetime.
            GameHud.Build(canvasObject.transform, font);
            Quests.Build(canvasObject.transform, font);
            ShipUpgrades.Build(canvasObject.transform, font);

            // Slot boxes hang from the bottom-right corner at each slot row's offsets. Each gets a
            // faint yellow box at 8% alpha and a key label at 60% alpha, 26 units below.
            for (var i = 0; i < WeaponSlots.Rows.Length; i++)
            {
                var slot = WeaponSlots.Rows[i];
                var root = new GameObject("slot_" + slot.id, typeof(RectTransform));
                var rect = (RectTransform)root.transform;
                rect.SetParent(canvasObject.transform, false);
                rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(1f, 0f);
                rect.anchoredPosition = new Vector2(-slot.x, slot.y);
                rect.sizeDelta = new Vector2(slot.w, slot.h);
                var yellow = new Color(0.98f, 0.93f, 0.36f, 1f);
                slotBoxes[i] = Stretch(NewImage("box", rect, Content.Sprite("-", "-")), new Color(yellow.r, yellow.g, yellow.b, 0.08f));
                slotKeys[i] = NewText(rect, font, new Color(yellow.r, yellow.g, yellow.b, 0.6f), 22f, TextAlignmentOptions.Bottom);
                slotKeys[i].rectTransform.anchoredPosition = new Vector2(0f, -26f);
                slotRoots[i] = root;
            }
        }

        // A 128x128 radial gradient: transparent inside, fading to the given shade between the two radii.
        private static Sprite RadialSprite(float inner, float outer, byte shade)
        {
            // Clamp wrap keeps the edge alpha from bleeding across when the sprite is stretched
            // over the screen.
            var texture = new Texture2D(128, 128, TextureFormat.RGBA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            var pixels = new Color32[128 * 128];
            for (var y = 0; y < 128; y++)
            {
                for (var x = 0; x < 128; x++)
                {
                    // Maps each pixel centre into -1..1 on both axes. Distance from the centre is
                    // 0 in the middle, 1 at the middle of an edge and about 1.41 in the corners.
                    var u = (x + 0.5f) / 128f * 2f - 1f;
                    var v = (y + 0.5f) / 128f * 2f - 1f;
                    // InverseLerp clamps to 0..1 and SmoothStep softens both ends. For the heal
                    // glow (0.55 to 1.3), an edge midpoint gives t = 0.45 / 0.75 = 0.6. SmoothStep
                    // then gives 0.648, so alpha is about 165; the corners pass 1.3 and reach 255.
                    var alpha = Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(inner, outer, Mathf.Sqrt(u * u + v * v)));
                    pixels[y * 128 + x] = new Color32(shade, shade, shade, (byte)(alpha * 255f));
                }
            }
            texture.SetPixels32(pixels);
            texture.Apply();
            return Sprite.Create(texture, new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Repaints one bar's fill, and while pump is true also lays the moving shine over its
        /// filled part. The fill keeps its current alpha in both colours. It is called once per
        /// visible frame for the health row, so the shine advances frame by frame.
        /// </summary>
        private static void PumpLook(Element element, bool pump)
        {
            // Rows without a Fill, such as text rows, return here before PumpShowing is touched.
            if (element.Fill == null) return;
            var row = Sheets.Gamehud.Hud;
            element.Fill.color = pump
                ? new Color(row.pumpR, row.pumpG, row.pumpB, element.Fill.color.a)
                : new Color(element.Row.r, element.Row.g, element.Row.b, element.Fill.color.a);
            PumpShowing = pump;
            if (!pump)
            {
                if (pumpClip != null) pumpClip.gameObject.SetActive(false);
                return;
            }

            // The clip is a RectMask2D pinned to the fill's left edge and stretched to its full
            // height. Its width is later set to the filled width, so the band is cut off where the
            // health ends.
            if (pumpClip == null)
            {
                pumpClip = new GameObject("ChromeCompany_PumpShine", typeof(RectTransform), typeof(RectMask2D)).GetComponent<RectTransform>();
                pumpClip.SetParent(element.Fill.transform, false);
                pumpClip.anchorMin = new Vector2(0f, 0f);
                pumpClip.anchorMax = new Vector2(0f, 1f);
                pumpClip.pivot = new Vector2(0f, 0.5f);
                pumpClip.offsetMin = Vector2.zero;
                pumpClip.offsetMax = Vector2.zero;

                var band = new GameObject("Band", typeof(RectTransform), typeof(Image));
                pumpBand = band.GetComponent<RectTransform>();
                pumpBand.SetParent(pumpClip, false);
                pumpBand.anchorMin = new Vector2(0f, 0f);
                pumpBand.anchorMax = new Vector2(0f, 1f);
                pumpBand.pivot = new Vector2(0.5f, 0.5f);
                pumpImage = band.GetComponent<Image>();
                pumpImage.raycastTarget = false;

                // A 64x1 strip whose alpha is (1 - distance from centre)^2. It is opaque at the
                // middle pixels and falls to zero at both ends, so stretching it gives a soft
                // vertical streak.
                var texture = new Texture2D(64, 1, TextureFormat.RGBA32, false);
                texture.wrapMode = TextureWrapMode.Clamp;
                for (var x = 0; x < 64; x++)
                {
                    var distance = Mathf.Abs(x - 31.5f) / 31.5f;
                    texture.SetPixel(x, 0, new Color(1f, 1f, 1f, Mathf.Pow(1f - distance, 2f)));
                }
                texture.Apply();
                pumpImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, 64f, 1f), new Vector2(0.5f, 0.5f));
            }

            pumpClip.gameObject.SetActive(true);
            // The fill's rect holds the full bar width, and fillAmount only controls drawing, so
            // the lit width is computed here by multiplying the two.
            var width = ((RectTransform)element.Fill.transform).rect.width;
            var filled = width * element.Fill.fillAmount;
            pumpClip.sizeDelta = new Vector2(filled, 0f);
            // The band is never narrower than 4 units. For example, a 300-wide bar with
            // pumpShineWidth 0.2 gives a 60-wide band; at fillAmount 0.5 the clip is 150 wide.
            var bandWidth = Mathf.Max(4f, width * row.pumpShineWidth);
            pumpBand.sizeDelta = new Vector2(bandWidth, 0f);
            // Unscaled time keeps the sweep speed independent of Time.timeScale. With
            // pumpShineSpeed 0.5, one sweep takes 2 seconds.
            var phase = Mathf.Repeat(Time.unscaledTime * row.pumpShineSpeed, 1f);
            // Travels from fully off the left edge to fully off the right edge. With width 300 and
            // band 60, phase 0.5 puts its centre at 150.
            pumpBand.anchoredPosition = new Vector2(Mathf.Lerp(-bandWidth * 0.5f, width + bandWidth * 0.5f, phase), 0f);
            pumpImage.color = new Color(1f, 1f, 1f, row.pumpShine);
        }

        /// <summary>
        /// Linear search of the asset table; an id with no matching row is returned unchanged.
        /// </summary>
        private static string Assets_Out(string assetId)
        {
            foreach (var row in Sheets.Assets.All)
                if (row.id == assetId) return row.@out;
            return assetId;
        }

        private static Image NewImage(string name, Transform parent, Sprite sprite)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var image = go.AddComponent<Image>();
            image.sprite = sprite;
            // Turning off raycast targets keeps the HUD from catching pointer events meant for UI
            // underneath.
            image.raycastTarget = false;
            return image;
        }

        /// <summary>
        /// Anchors to the parent's corners with zero offsets, so the image always covers its parent
        /// exactly, then applies the colour.
        /// </summary>
        private static Image Stretch(Image image, Color color)
        {
            image.rectTransform.anchorMin = Vector2.zero;
            image.rectTransform.anchorMax = Vector2.one;
            image.rectTransform.offsetMin = Vector2.zero;
            image.rectTransform.offsetMax = Vector2.zero;
            image.color = color;
            return image;
        }

        private static TextMeshProUGUI NewText(Transform parent, TMP_FontAsset font, Color color, float size, TextAlignmentOptions align)
        {
            var go = new GameObject("text", typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var text = go.AddComponent<TextMeshProUGUI>();
            // A null font leaves TextMeshPro's default font in place.
            if (font != null) text.font = font;
            text.fontSize = size;
            text.color = color;
            text.alignment = align;
            text.raycastTarget = false;
            // With no wrapping and overflow allowed, long values run past the element's rect
            // instead of breaking onto new lines.
            text.enableWordWrapping = false;
            text.overflowMode = TextOverflowModes.Overflow;
            var rect = text.rectTransform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            return text;
        }

        public void Destroy()
        {
            // The null check makes this harmless to call when the canvas object is already gone.
            if (canvasObject != null) Object.Destroy(canvasObject);
        }

        public static string KeyLabel(Key key)
        {
            // Turns input-system key names into short labels: Digit1 becomes "1", Numpad5 becomes
            // "NUM 5" and Q stays "Q".
            return key.ToString().Replace("Digit", "").Replace("Numpad", "NUM ").ToUpperInvariant();
        }

        /// <summary>
        /// Needs Back, Fill and Text all set, which only icon rows provide.
        /// </summary>
        private static void Show(Element element, bool owned)
        {
            element.Back.enabled = element.Fill.enabled = element.Text.enabled = owned;
        }

        // An owned weapon icon: lit while the weapon is out, labelled with its slot key.
        private static void WeaponIcon(Element element, string id, bool deployed)
        {
            // Visible only while the cyberware is owned. The fill is all or nothing, with no
            // partial cooldown, and the label is the key bound to that weapon's slot.
            Show(element, Cyberware.Has(id));
            element.Fill.fillAmount = deployed ? 1f : 0f;
            element.Text.text = KeyLabel(WeaponSlots.KeyFor(id));
        }

        private static string Countdown(float left, Key key)
        {
            // Shows whole seconds rounded up while a timer runs, so 2.1 left reads "3"; at zero it
            // falls back to the key label.
            return left > 0f ? Mathf.CeilToInt(left).ToString() : KeyLabel(key);
        }

        public void Tick()
        {
            // The whole canvas is hidden while control is taken and the config flag asks for it.
            // SetActive is called only when the state differs, as with the other toggles here.
            var hidden = TakeControl.Active && Sheets.Canto.CantoMk6.controlHideHud;
            if (canvasObject.activeSelf == hidden) canvasObject.SetActive(!hidden);

            // Sheet elements, slots, GameHud and Quests are shown only for a living,
            // player-controlled character that is outside the terminal with no quick menu open.
            var show = player.isPlayerControlled && !player.isPlayerDead && !player.inTerminalMenu
                && (player.quickMenuManager == null || !player.quickMenuManager.isMenuOpen);

            foreach (var element in elements)
                if (element.Root.activeSelf != show) element.Root.SetActive(show);

            GameHud.Tick(player, show);
            Quests.Draw(show);

            for (var i = 0; i < slotRoots.Length; i++)
            {
                if (slotRoots[i] == null) continue;
                if (slotRoots[i].activeSelf != show) slotRoots[i].SetActive(show);
                // A slot's key label shows only while nothing fills that slot. It is refreshed
                // each tick from the configured key, so rebinding appears at once.
                var empty = WeaponSlots.In(i) == null;
                if (slotKeys[i].enabled != empty) slotKeys[i].enabled = empty;
                if (empty) slotKeys[i].text = KeyLabel(Plugin.SlotKeys[i].Value);
            }

            // These overlays are recoloured before the early return, so they keep following the
            // rig's blends even while the sheet widgets are hidden.
            tint.color = Color.clear;
            // Only one scan tint is drawn, the effect with the larger blend, and it uses that
            // effect's own colour.
            var scan = rig.ScrapScan.Blend > rig.Scan.Blend ? rig.ScrapScan : rig.Scan;
            scanTint.color = new Color(scan.Row.r, scan.Row.g, scan.Row.b, scan.Row.screenAlpha * scan.Blend);
            // Likewise only the stronger of the two heal effects colours the glow.
            var heal = rig.Amino.FxBlend > rig.Stim.FxBlend ? rig.Amino : rig.Stim;
            var healRow = heal.Row;
            healGlow.color = new Color(healRow.fxR, healRow.fxG, healRow.fxB, healRow.fxAlpha * heal.FxBlend);
            // Alpha follows lost sanity on a curve: with vignetteMax 0.8, curve 2 and Lost 0.5 it
            // is 0.8 x 0.25 = 0.2. The sprite's black pixels supply the darkening.
            madness.color = new Color(1f, 1f, 1f, Sheets.Sanity.Meter.vignetteMax * Mathf.Pow(Psychosis.Lost, Sheets.Sanity.Meter.vignetteCurve));

            if (!show) return;

            // The vanilla status panel is faded out on each visible tick while the option is on;
            // nothing in this method fades it back in.
            if (Plugin.HideVanillaStatus.Value && HUDManager.Instance != null && HUDManager.Instance.PlayerInfo != null && HUDManager.Instance.PlayerInfo.canvasGroup != null)
                HUDManager.Instance.PlayerInfo.canvasGroup.alpha = 0f;

            if (terminal == null) terminal = Object.FindObjectOfType<Terminal>();

            foreach (var element in elements)
            {
                if (element.Row.kind == "icon")
                {
                    // Icons whose weapon sits in a slot are moved onto that slot's box, but only
                    // when the slot changes, so the same move isn't repeated every frame.
                    var slot = WeaponSlots.SlotOf(element.Row.shows);
                    if (slot >= 0 && element.Slot != slot)
                    {
                        element.Slot = slot;
                        var slotRow = WeaponSlots.Rows[slot];
                        var rect = (RectTransform)element.Root.transform;
                        rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(1f, 0f);
                        rect.anchoredPosition = new Vector2(-slotRow.x, slotRow.y);
                        rect.sizeDelta = new Vector2(slotRow.w, slotRow.h);
                    }
                    else if (slot < 0)
                    {
                        // Resets the cached slot so the icon is moved again if it later gets a
                        // slot; the rect stays where it was last placed.
                        element.Slot = -1;
                    }
                }

                switch (element.Row.shows)
                {
                    case "health":
                    {
                        // player.health is read as a 0..100 percentage. The label rescales it by
                        // the cyberware maximum, so 50 health with MaxHealth 150 shows "75", never
                        // below 0.
                        if (element.Fill != null) element.Fill.fillAmount = Mathf.Clamp01(player.health / 100f);
                        PumpLook(element, Cyberware.Has(Sheets.Upgrades.BloodPump.id));
                        if (element.Text != null)
                            element.Text.text = Mathf.Max(0, Mathf.RoundToInt(player.health * Cyberware.MaxHealth / 100f)).ToString();
                        break;
                    }
                    case "sanity":
                    {
                        // Rounding up means any sanity above zero shows at least 1%; 0.421 shows
                        // "SANITY  43%".
                        if (element.Fill != null) element.Fill.fillAmount = Psychosis.Fraction;
                        if (element.Text != null)
                            element.Text.text = "SANITY  " + Mathf.CeilToInt(Psychosis.Fraction * 100f) + "%";
                        break;
                    }
                    case "bounty":
                    {
                        // The bounty line is visible for 3.5 seconds after it was posted. Alpha is
                        // 1 until 2.5 seconds, then fades linearly, so at 3 seconds it is 0.5.
                        var age = Time.unscaledTime - Bounty.ShownAt;
                        element.Text.enabled = age < 3.5f;
                        element.Text.text = Bounty.Line;
                        element.Text.color = new Color(element.Row.r, element.Row.g, element.Row.b, Mathf.Clamp01(3.5f - age));
                        break;
                    }
                    case "cyber_load":
                    {
                        var load = Psychosis.Load;
                        // Going over the limit turns both bar and text red and adds a warning.
                        // Load 7 with limit 5 gives a full red bar and "CYBERWARE LOAD  7 / 5
                        // CYBERPSYCHOSIS".
                        var over = load > Psychosis.Limit;
                        var color = over ? new Color(1f, 0.25f, 0.2f, 1f) : new Color(element.Row.r, element.Row.g, element.Row.b, 1f);
                        if (element.Fill != null)
                        {
                            element.Fill.fillAmount = Mathf.Clamp01((float)load / Psychosis.Limit);
                            element.Fill.color = color;
                        }
                        if (element.Text != null)
                        {
                            element.Text.text = "CYBERWARE LOAD  " + load + " / " + Psychosis.Limit + (over ? "  CYBERPSYCHOSIS" : "");
                            element.Text.color = color;
                        }
                        break;
                    }
                    case "holsters":
                    {
                        var used = Carry.Used;
                        var max = Carry.Max;
                        var over = used > max;
                        var color = over ? new Color(1f, 0.25f, 0.2f, 1f) : new Color(element.Row.r, element.Row.g, element.Row.b, 1f);
                        if (element.Fill != null)
                        {
                            // The divisor is at least 1, so a max of 0 still yields a number; 3
                            // used of 0 fills the bar and reads as overloaded.
                            element.Fill.fillAmount = Mathf.Clamp01((float)used / Mathf.Max(1, max));
                            element.Fill.color = color;
                        }
                        if (element.Text != null)
                        {
                            element.Text.text = "HOLSTERS  " + used + " / " + max + (over ? "  OVERLOADED" : "");
                            element.Text.color = color;
                        }
                        break;
                    }
                    case "stamina":
                        // This case and the next four write to Fill or Text without a null check,
                        // so their rows must be bar or text rows that have those parts.
                        element.Fill.fillAmount = Mathf.Clamp01(player.sprintMeter);
                        break;
                    case "credits":
                        // Shows 0 until a Terminal has been found.
                        element.Text.text = "E$ " + (terminal != null ? terminal.groupCredits : 0);
                        break;
                    case "quota":
                        if (TimeOfDay.Instance != null)
                            element.Text.text = "E$ " + TimeOfDay.Instance.quotaFulfilled + " / " + TimeOfDay.Instance.profitQuota;
                        break;
                    case "deadline":
                    {
                        if (TimeOfDay.Instance == null) break;
                        var days = TimeOfDay.Instance.daysUntilDeadline;
                        // Zero or negative days read as today; 1 gives "DEADLINE: 1 DAY" and 3
                        // gives "DEADLINE: 3 DAYS".
                        element.Text.text = days <= 0 ? "DEADLINE: TODAY" : "DEADLINE: " + days + (days == 1 ? " DAY" : " DAYS");
                        break;
                    }
                    case "clock":
                    {
                        var hud = HUDManager.Instance;
                        // Mirrors the vanilla clock. The element is shown only while the vanilla
                        // clock is fading in or visible (target alpha above 0.1) and has text.
                        var shown = hud != null && hud.Clock != null && hud.Clock.targetAlpha > 0.1f && hud.clockNumber != null
                            && !string.IsNullOrEmpty(hud.clockNumber.text);
                        element.Text.enabled = shown;
                        ClockNote = "told " + shown
                            + ", target " + (hud != null && hud.Clock != null ? hud.Clock.targetAlpha.ToString("0.0") : "?")
                            + ", at " + element.Text.rectTransform.position.ToString("0")
                            + ", size " + element.Text.fontSize
                            + ", colour " + element.Text.color
                            + ", root on " + element.Root.activeInHierarchy;
                        if (shown)
                            element.Text.text = hud.clockNumber.text.Replace("\r", "").Replace("\n", " ").Replace("  ", " ").Trim();
                        break;
                    }
                    case "boss_name":
                    {
                        var boss = rig.Bosses.Boss;
                        // The label is the fixed boss name from the enemy sheet, shown only while
                        // a boss exists and is alive.
                        element.Text.enabled = boss != null && boss.Alive;
                        element.Text.text = Sheets.Enemies.AdamSmasher.name.ToUpperInvariant();
                        break;
                    }
                    case "boss_health":
                    {
                        var boss = rig.Bosses.Boss;
                        var alive = boss != null && boss.Alive;
                        // Passing true also finds images on inactive children, so every part of
                        // the bar hides or shows together.
                        foreach (var image in element.Root.GetComponentsInChildren<Image>(true)) image.enabled = alive;
                        if (alive) element.Fill.fillAmount = Mathf.Clamp01(boss.Health / boss.MaxHealth);
                        break;
                    }
                    case "gun_ammo":
                    {
                        Gun gun = null;
                        // If several guns report Deployed, the last one in rig.Guns wins.
                        foreach (var candidate in rig.Guns) if (candidate.Deployed) gun = candidate;
                        element.Text.enabled = gun != null;
                        if (gun != null)
                            element.Text.text = gun.Magazine.ToString("00") + " <size=55%>" + gun.Reserve.ToString("000") + "</size>";
                        break;
                    }
                    case "weapon_name":
                    {
                        Gun gun = null;
                        foreach (var candidate in rig.Guns) if (candidate.Deployed) gun = candidate;
                        Blades blade = null;
                        foreach (var candidate in rig.Melee) if (candidate.Deployed) blade = candidate;
                        element.Text.enabled = gun != null || blade != null;
                        // A deployed gun's name takes precedence over a blade's; the fallback
                        // empty string only applies while the text is disabled anyway.
                        element.Text.text = (gun != null ? gun.Row.name : blade != null ? blade.Row.name : "").ToUpperInvariant();
                        break;
                    }

                    // These rows only light their Back image while the matching rig weapon is out;
                    // fill and text are left untouched.
                    case "weapon_icon": element.Back.enabled = rig.Blades.Deployed; break;
                    case "gun_icon": element.Back.enabled = rig.Gun.Deployed; break;
                    case "sor_icon": element.Back.enabled = rig.Sor.Deployed; break;
                    case "smg_icon": element.Back.enabled = rig.Smg.Deployed; break;
                    case "nue_icon": element.Back.enabled = rig.Nue.Deployed; break;
                    case "bat_icon": element.Back.enabled = rig.Bat.Deployed; break;
                    case "burya_icon": element.Back.enabled = rig.Burya.Deployed; break;
                    case "kolac_icon": element.Back.enabled = rig.Kolac.Deployed; break;
                    case "unity_icon": element.Back.enabled = rig.Unity.Deployed; break;
                    case "knife_icon": element.Back.enabled = rig.Knife.Deployed; break;
                    case "pulsar_icon": element.Back.enabled = rig.Pulsar.Deployed; break;
                    case "errata_icon": element.Back.enabled = rig.Katana.Deployed; break;
                    case "copperhead_icon": element.Back.enabled = rig.Copper.Deployed; break;
                    case "lexington_icon": element.Back.enabled = rig.Lex.Deployed; break;
                    case "testera_icon": element.Back.enabled = rig.Testera.Deployed; break;
                    case "crusher_icon": element.Back.enabled = rig.Crusher.Deployed; break;
                    case "cleaver_icon": element.Back.enabled = rig.Cleaver.Deployed; break;

                    case "pulsar":
                    case "copperhead":
                    case "testera":
                    case "lexington":
                    case "burya":
                    case "kolac":
                    {
                        // These six guns are looked up by the row's shows key; ownership is
                        // checked with the gun's own row id.
                        var gun = rig.GunFor(element.Row.shows);
                        WeaponIcon(element, gun.Row.id, gun.Deployed);
                        break;
                    }
                    // These rows name their sheet id and rig weapon directly; the mapping is
                    // one-to-one, as written.
                    case "nue": WeaponIcon(element, Sheets.Guns.Nue.id, rig.Nue.Deployed); break;
                    case "malorian": WeaponIcon(element, Sheets.Guns.Malorian.id, rig.Gun.Deployed); break;
                    case "saratoga": WeaponIcon(element, Sheets.Guns.Saratoga.id, rig.Smg.Deployed); break;
                    case "crusher": WeaponIcon(element, Sheets.Guns.Crusher.id, rig.Crusher.Deployed); break;
                    case "sor22": WeaponIcon(element, Sheets.Guns.Sor22.id, rig.Sor.Deployed); break;
                    case "unity": WeaponIcon(element, Sheets.Guns.Unity.id, rig.Unity.Deployed); break;
                    case "errata": WeaponIcon(element, Sheets.Weapons.Errata.id, rig.Katana.Deployed); break;
                    case "combat_knife": WeaponIcon(element, Sheets.Weapons.CombatKnife.id, rig.Knife.Deployed); break;
                    case "baseball_bat": WeaponIcon(element, Sheets.Weapons.BaseballBat.id, rig.Bat.Deployed); break;
                    case "butchers_cleaver": WeaponIcon(element, Sheets.Weapons.ButchersCleaver.id, rig.Cleaver.Deployed); break;
                    case "mantis_blades":
                    {
                        Show(element, Cyberware.Has(Sheets.Weapons.MantisBlades.id));
                        element.Fill.fillAmount = rig.Blades.Deployed ? 1f : 0f;
                        // Labels use the raw key name rather than KeyLabel, here and in the
                        // launcher, sandevistan, dash and stim cases, so digit keys keep their
                        // "DIGIT" prefix.
                        element.Text.text = Plugin.BladesKey.Value.ToString().ToUpperInvariant();
                        break;
                    }

                    case "launcher":
                    {
                        Show(element, Cyberware.Has(Sheets.Launchers.ProjectileLauncher.id));
                        // The fill tracks cooldown progress and is drawn at 60% alpha until the
                        // launcher is ready.
                        element.Fill.fillAmount = rig.Launcher.CooldownFraction;
                        element.Fill.color = new Color(element.Row.r, element.Row.g, element.Row.b, rig.Launcher.Ready ? 1f : 0.6f);
                        element.Text.text = Plugin.LauncherKey.Value.ToString().ToUpperInvariant();
                        break;
                    }
                    case "sandevistan":
                    {
                        Show(element, Cyberware.Has(Sheets.Abilities.Sandevistan.id));
                        element.Fill.fillAmount = rig.Sandevistan.CooldownFraction;
                        var left = rig.Sandevistan.CooldownLeft;
                        // Same rule as Countdown, but the idle label uses the raw key name.
                        element.Text.text = left > 0f ? Mathf.CeilToInt(left).ToString() : Plugin.SandevistanKey.Value.ToString().ToUpperInvariant();
                        break;
                    }
                    case "dash":
                    {
                        Show(element, Dash.Owned);
                        element.Fill.fillAmount = rig.Dash.CooldownFraction;
                        element.Text.text = Plugin.DashKey.Value.ToString().ToUpperInvariant();
                        break;
                    }
                    case "stim":
                    {
                        Show(element, rig.Stim.Owned);
                        // The icon stays full while any charge remains and shows recharge progress
                        // only at zero charges. The label adds the count, e.g. "KEY x2".
                        element.Fill.fillAmount = rig.Stim.Charges > 0 ? 1f : rig.Stim.RechargeFraction;
                        element.Fill.color = new Color(element.Row.r, element.Row.g, element.Row.b, rig.Stim.Charges > 0 ? 1f : 0.6f);
                        element.Text.text = Plugin.StimKey.Value.ToString().ToUpperInvariant() + " x" + rig.Stim.Charges;
                        break;
                    }
                    case "amino":
                    {
                        Show(element, rig.Amino.Owned);
                        element.Fill.fillAmount = rig.Amino.Charges > 0 ? 1f : rig.Amino.RechargeFraction;
                        element.Fill.color = new Color(element.Row.r, element.Row.g, element.Row.b, rig.Amino.Charges > 0 ? 1f : 0.6f);
                        element.Text.text = Countdown(rig.Amino.RechargeLeft, Plugin.AminoKey.Value);
                        break;
                    }
                    case "canto":
                    {
                        Show(element, rig.Canto.Owned);
                        // Full while Canto is active, otherwise the cooldown fraction; the label
                        // counts the cooldown down.
                        element.Fill.fillAmount = rig.Canto.Active ? 1f : rig.Canto.CooldownFraction;
                        element.Text.text = Countdown(rig.Canto.CooldownLeft, Plugin.CantoKey.Value);
                        break;
                    }
                    case "kiroshi_optics":
                    {
                        Show(element, rig.Scan.Owned);
                        element.Fill.fillAmount = rig.Scan.CooldownFraction;
                        element.Text.text = Countdown(rig.Scan.CooldownLeft, Plugin.OpticsKey.Value);
                        break;
                    }
                    case "scrap_scanner":
                    {
                        Show(element, rig.ScrapScan.Owned);
                        element.Fill.fillAmount = rig.ScrapScan.CooldownFraction;
                        element.Text.text = Countdown(rig.ScrapScan.CooldownLeft, Plugin.ScrapKey.Value);
                        break;
                    }
                    case "eye_light":
                    {
                        Show(element, EyeLight.Owned);
                        // All-or-nothing fill follows whether the eye light is currently on.
                        element.Fill.fillAmount = rig.EyeLight.On ? 1f : 0f;
                        element.Text.text = KeyLabel(Plugin.EyeLightKey.Value);
                        break;
                    }

                    case "leg_tendons":
                    {
                        // Passive upgrades show a full fill when owned and never show text. Only
                        // this case checks for missing parts; the next two need icon rows.
                        var owned = Cyberware.Has(Sheets.Upgrades.LegTendons.id);
                        if (element.Fill != null)
                        {
                            element.Fill.enabled = owned;
                            element.Fill.fillAmount = 1f;
                        }
                        if (element.Back != null) element.Back.enabled = owned;
                        if (element.Text != null) element.Text.enabled = false;
                        break;
                    }
                    case "subdermal_armor":
                    {
                        var owned = Cyberware.Has(Sheets.Upgrades.SubdermalArmor.id);
                        element.Fill.enabled = owned;
                        element.Fill.fillAmount = 1f;
                        element.Back.enabled = owned;
                        element.Text.enabled = false;
                        break;
                    }
                    case "holster_system":
                    {
                        var owned = Cyberware.Has(Sheets.Upgrades.HolsterSystem.id);
                        element.Fill.enabled = owned;
                        element.Fill.fillAmount = 1f;
                        // Unlike the other passive upgrades, the backing silhouette stays hidden,
                        // so nothing is drawn while it is not owned.
                        element.Back.enabled = false;
                        element.Text.enabled = false;
                        break;
                    }
                }
            }
        }
    }
}
