/*
 * Adds extra visuals to the main menu after MenuManager.Start runs: a replaced title logo, a
 * top-right credit line, a backdrop picture with a moving sweep over its bright parts, and a bar
 * visualizer driven by the menu music. The Harmony postfix at the end calls each builder in turn.
 * Each builder reads its settings from a Menu row and writes its outcome to its own static Report
 * string. Builders look for their own named child before adding one, so a later Start does not
 * duplicate them. MenuSweep and MenuWave animate every frame using unscaled time, and
 * MenuSubtitleFollow keeps a line under the logo's visible pixels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx;
using ChromeCompany.Sheets;
using DunGen;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ChromeCompany
{
    // Swaps the main menu's logo sprite for the Cyberpunk one from the content,
    // or for a picture from the override folder; applied again on every scene load.
    internal static class MenuLogo
    {
        /// <summary>
        /// Together with originalTexture, this name identifies every Image that still shows the
        /// untouched logo; it is set once and kept across scene loads.
        /// </summary>
        static string original;
        static Texture originalTexture;
        /// <summary>
        /// Resolved once; while it is null, every call retries the content lookup.
        /// </summary>
        static Sprite replacement;
        /// <summary>
        /// Apply runs from every Start and every scene load, but the sceneLoaded handler must be
        /// added only once.
        /// </summary>
        static bool hooked;

        public static void Apply()
        {
            if (!hooked)
            {
                hooked = true;
                // Exceptions from the rerun are discarded here, so only Report shows what happened
                // on a scene load.
                SceneManager.sceneLoaded += delegate
                {
                    try { Apply(); } catch { }
                };
            }

            MenuRow row = Menu.Logo;
            if (replacement == null)
            {
                // The logo row's file must contain exactly one slash, such as "a/b", which gives
                // atlas "a" and part "b"; no slash or two slashes stop the pass and leave the logo
                // alone.
                string[] slash = row.file.Split('/');
                if (slash.Length != 2)
                {
                    Report = "logo row's file is not <atlas>/<part>";
                    return;
                }
                // An asset row with the atlas's id names the bundle it comes from.
                string atlas = slash[0];
                // There is no break, so if several asset rows share the id, the last one's bundle
                // is used; with no match, the atlas name itself is passed on.
                foreach (AssetsRow a in Assets.All)
                    if (a.id == slash[0]) atlas = a.@out;
                Sprite found = Content.Sprite(atlas, slash[1]);
                // A missing sprite, a missing texture, or a texture 8 pixels wide or less all
                // count as not found, and the next call tries again.
                if (found == null || found.texture == null || found.texture.width <= 8)
                {
                    Report = "Cyberpunk sprite " + row.file + " not found (content not set up?)";
                    return;
                }
                replacement = found;
            }

            int count = 0;
            string where = "";
            // The true argument includes inactive Images, so logos on hidden panels are found and
            // swapped too.
            Image[] all = UnityEngine.Object.FindObjectsOfType<Image>(true);
            // The original logo sprite is remembered the first time it is seen.
            if (original == null)
                foreach (Image i in all)
                    if (i.name == row.under && i.sprite != null && i.sprite != replacement
                        && i.sprite.texture != null && !i.sprite.name.StartsWith("ChromeCompany_"))
                    {
                        // Sprites named with the ChromeCompany_ prefix and the replacement are
                        // skipped above, so a rerun never records its own gap sprite as the
                        // original logo.
                        original = i.sprite.name;
                        originalTexture = i.sprite.texture;
                        break;
                    }
            // Without a recorded original nothing can be matched, so the pass ends and leaves
            // Report as it was.
            if (original == null)
                return;
            // Both name and texture must match. Once the title image holds the gap sprite, it no
            // longer matches, so a later pass does not add a second child logo.
            foreach (Image i in all)
                if (i.sprite != null && i.sprite != replacement && i.sprite.texture == originalTexture
                    && i.sprite.name == original)
                {
                    // The title's own image becomes a transparent gap of the
                    // same shape; the new logo is a child picture inside its box.
                    if (i.name == row.under)
                    {
                        Rect box = i.rectTransform.rect;
                        Sprite shown = i.sprite;
                        // The original sprite's height over its width.
                        float aspect = shown.rect.height / Mathf.Max(1f, shown.rect.width);
                        // This is the drawn height of the letterboxed original. For example, a
                        // 400x200 box with an 800x200 sprite gives aspect 0.25 and filled =
                        // min(200, 100) = 100.
                        float filled = Mathf.Min(box.height, box.width * aspect);
                        int cols = 64;
                        // With aspect 0.25, rows = round(64 x 0.25) = 16, so the 64x16 gap has the
                        // original's shape. The new Color32 array is all zeros, which makes it
                        // fully transparent.
                        int rows = Mathf.Max(1, Mathf.RoundToInt(cols * aspect));
                        Texture2D blank = new Texture2D(cols, rows, TextureFormat.RGBA32, false);
                        blank.SetPixels32(new Color32[cols * rows]);
                        blank.Apply();
                        Sprite gap = Sprite.Create(blank, new Rect(0, 0, cols, rows), new Vector2(0.5f, 0.5f));
                        gap.name = "ChromeCompany_Clear";
                        i.sprite = gap;
                        i.preserveAspect = true;

                        GameObject added = new GameObject("ChromeCompany_Logo", typeof(RectTransform));
                        RectTransform r = (RectTransform)added.transform;
                        r.SetParent(i.transform, false);
                        r.anchorMin = r.anchorMax = new Vector2(0.5f, 0f);
                        r.pivot = new Vector2(0.5f, 0.5f);
                        // The anchor sits at the bottom centre, and this places the child's centre
                        // at the middle of where the original was drawn. With pivot.y 0.5, a box
                        // height of 200 and filled 100: 100 x 0.5 + 50 = 100, the box's centre.
                        r.anchoredPosition = new Vector2(0, (box.height - filled) * i.rectTransform.pivot.y + filled * 0.5f);
                        // Leaves a margin of 8% of the width and 10% of the drawn height around
                        // the new logo.
                        r.sizeDelta = new Vector2(box.width * 0.92f, filled * 0.9f);
                        Image picture = added.AddComponent<Image>();
                        Sprite mine = MenuPicture(row);
                        picture.sprite = mine != null ? mine : replacement;
                        picture.preserveAspect = true;
                        picture.raycastTarget = false;
                        // A picture from the override folder is used in its own colours;
                        // the Cyberpunk logo is tinted with the row's colour.
                        picture.color = mine != null ? Color.white
                            : new Color(row.r, row.g, row.b, 1f);
                        // Only an override picture is scaled by row.size, and only when size is
                        // positive; the Cyberpunk logo keeps the base size.
                        if (mine != null && row.size > 0) r.sizeDelta *= row.size;
                    }
                    else
                    {
                        // Other Images showing the logo get the replacement directly, tinted with
                        // the row's colour but keeping their own alpha.
                        i.sprite = replacement;
                        i.preserveAspect = true;
                        i.color = new Color(row.r, row.g, row.b, i.color.a);
                    }
                    count++;
                    where += " " + i.name;
                }
            // Report changes only when at least one Image was swapped; the menu picture is
            // mentioned only if it was loaded.
            if (count > 0)
                Report = "swapped " + original + " for " + row.file + " on" + where
                    + (menuSprite != null ? "; the main menu shows " + row.menuFile : "");
        }

        static Sprite menuSprite;
        /// <summary>
        /// Set on the first attempt, even a failed one, so a missing file is warned about once and
        /// not reloaded.
        /// </summary>
        static bool menuTried;

        // The main menu's own logo picture from the override folder, loaded once.
        static Sprite MenuPicture(MenuRow row)
        {
            // A menuFile of "-" turns off the override picture, and null is returned.
            if (menuTried || row.menuFile == "-") return menuSprite;
            menuTried = true;
            Texture2D given = CustomSuits.Picture(row.menuFile, "ChromeCompany_MenuLogo");
            if (given == null)
            {
                Plugin.Log.LogWarning("Menu logo: " + row.menuFile + " not in the override folder; the Cyberpunk logo is used.");
                return null;
            }
            // The sprite is cropped to the picture's visible pixels.
            given.wrapMode = TextureWrapMode.Clamp;
            // GetPixels32 returns rows from the bottom up, so y here matches the sprite rect's
            // bottom-left origin.
            Color32[] pixels = given.GetPixels32();
            int w = given.width, h = given.height;
            // The left and top bounds start at the far side and the right and bottom bounds at -1.
            // Each pixel with alpha above 24 widens the box. For a 100x50 picture whose visible
            // pixels span x 10–89 and y 5–44, the rect becomes (10, 5, 80, 40).
            int l = w, hh = -1, t = h, b = -1;
            for (int y = 0; y < given.height; y++)
                for (int x = 0; x < given.width; x++)
                    if (pixels[y * given.width + x].a > 24)
                    {
                        if (x < l) l = x;
                        if (x > hh) hh = x;
                        if (y < t) t = y;
                        if (y > b) b = y;
                    }
            // If hh is still below 0, no pixel passed the alpha test, and the whole texture is
            // used.
            Rect rect = hh < 0 ? new Rect(0, 0, given.width, given.height)
                : new Rect(l, t, hh - l + 1, b - t + 1);
            menuSprite = Sprite.Create(given, rect, new Vector2(0.5f, 0.5f));
            menuSprite.name = "ChromeCompany_MenuLogo";
            return menuSprite;
        }

        /// <summary>
        /// Holds the latest outcome; it is overwritten only by the reports set in Apply.
        /// </summary>
        public static string Report = "not swapped";
    }

    // A credit line in the top right corner of the row's menu object.
    internal static class MenuCredit
    {
        public static void Add()
        {
            MenuRow row = Menu.Credit;
            // A text of "-" turns the credit off.
            if (row.text == "-") return;
            Transform parent = null;
            // Takes the first Transform with the row's name that sits under a Canvas, including
            // inactive ones.
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
                if (t.name == row.under && t.GetComponentInParent<Canvas>() != null)
                {
                    parent = t;
                    break;
                }
            if (parent == null)
            {
                Report = "no " + row.under;
                return;
            }
            // An existing credit means an earlier Start already added it, so this returns without
            // changing Report.
            if (parent.Find("ChromeCompany_Credit") != null) return;

            GameObject go = new GameObject("ChromeCompany_Credit", typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var label = go.AddComponent<TMPro.TextMeshProUGUI>();
            // The font of the first other text that has one; the size is the row's.
            TMPro.TMP_Text footer = null;
            // The search runs after the label exists, so the label itself is excluded; the font
            // comes from whichever text the search returns first.
            foreach (var t in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>(true))
                if (t.font != null && t != label) { footer = t; break; }
            if (footer != null) label.font = footer.font;
            label.text = row.text;
            label.fontSize = row.size;
            label.color = new Color(row.r, row.g, row.b, 0.85f);
            label.alignment = TMPro.TextAlignmentOptions.TopRight;
            label.raycastTarget = false;
            label.enableWordWrapping = false;
            RectTransform rt = label.rectTransform;
            // Pivot and anchor sit at the top right, and row.y is the inset on both axes: y = 20
            // puts the corner 20 units left of and below the parent's corner. Together with right
            // alignment and no wrapping, a long text grows leftwards on one line within the
            // 900-wide box.
            rt.pivot = new Vector2(1f, 1f);
            rt.anchorMin = rt.anchorMax = new Vector2(1f, 1f);
            rt.anchoredPosition = new Vector2(-row.y, -row.y);
            rt.sizeDelta = new Vector2(900, 40);
            // Drawn over its siblings.
            go.transform.SetAsLastSibling();
            Report = "added under " + row.under;
        }

        public static string Report = "not added";
    }

    // The picture behind the menu: the override folder's picture named by the
    // row, stretched over the row's menu object and cropped to fill the screen.
    internal static class MenuBackdrop
    {
        public static void Add()
        {
            MenuRow row = Menu.Background;
            // The extensions are tried in this order, so for file "bg", override/bg.png wins over
            // bg.jpg.
            string[] tried = { ".png", ".jpg", ".jpeg" };
            string file = null;
            foreach (string extension in tried)
            {
                string given = Path.Combine(Content.DataDir, "override", row.file + extension);
                if (File.Exists(given)) { file = given; break; }
            }
            if (file == null)
            {
                Report = "no " + row.file + " picture in the override folder";
                return;
            }
            // The active object the row names, in the scene that is open now.
            RectTransform parent = null;
            // Without the include-inactive argument, only active objects are searched, so a hidden
            // copy of the menu object is not picked.
            foreach (RectTransform t in UnityEngine.Object.FindObjectsOfType<RectTransform>())
                if (t.name == row.under && t.gameObject.activeInHierarchy) { parent = t; break; }
            if (parent == null)
            {
                Report = "no menu object called " + row.under;
                return;
            }
            // The backdrop was added by an earlier Start, so this returns without changing Report.
            if (parent.Find("ChromeCompany_Backdrop") != null) return;

            Texture2D image = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            // LoadImage resizes the 2x2 texture to the decoded file's size; on failure, nothing is
            // added.
            if (!ImageConversion.LoadImage(image, File.ReadAllBytes(file)))
            {
                Report = "could not read " + Path.GetFileName(file);
                return;
            }
            image.wrapMode = TextureWrapMode.Clamp;

            GameObject go = new GameObject("ChromeCompany_Backdrop", typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            // As the first sibling, it is drawn behind the menu's other children; the anchors and
            // zero offsets stretch it over the whole parent.
            rt.SetAsFirstSibling();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            RawImage raw = go.AddComponent<RawImage>();
            raw.texture = image;
            // Tinted with the row's colour.
            raw.color = new Color(row.r, row.g, row.b, 1f);
            raw.raycastTarget = false;

            // Cropped to fill the screen: the longer side is cut in the middle.
            float screen = Screen.height > 0 ? (float)Screen.width / Screen.height : 16f / 9f;
            // A zero screen height falls back to 16:9 above. For example, a 2:1 picture on a 16:9
            // screen gives cut = 1.778 / 2 = 0.889, trimming about 5.6% from each side. A 4:3
            // picture gives cut = 1.333 / 1.778 = 0.75, trimming 12.5% from the top and the
            // bottom.
            float picture = (float)image.width / image.height;
            if (picture > screen)
            {
                float cut = screen / picture;
                raw.uvRect = new Rect((1f - cut) * 0.5f, 0f, cut, 1f);
            }
            else
            {
                float cut = picture / screen;
                raw.uvRect = new Rect(0f, (1f - cut) * 0.5f, 1f, cut);
            }
            Report = Path.GetFileName(file) + " " + image.width + "x" + image.height + " behind " + row.under;

            // If the sweep fails, the backdrop stays, and the error is appended to Report.
            try { Sweep(rt, image, raw.uvRect); }
            catch (Exception e) { Report += "; sweep failed: " + e.Message; }
        }

        // A mask of the picture's bright parts, shown in two bands that
        // MenuSweep moves across the backdrop.
        static void Sweep(RectTransform backdrop, Texture2D picture, Rect uv)
        {
            MenuRow row = Menu.BackgroundSweep;
            float cut;
            // The invariant culture makes "0.5" parse the same in every locale; text that does not
            // parse uses a threshold of 0.5.
            if (!float.TryParse(row.text, NumberStyles.Float, CultureInfo.InvariantCulture, out cut)) cut = 0.5f;
            // Brightness relative to the picture's brightest pixel, cut at the
            // row's threshold.
            Color32[] pixels = picture.GetPixels32();
            // Starting the peak at 1 keeps an all-black picture from dividing by zero.
            float peak = 1f;
            foreach (Color32 p in pixels)
                peak = Mathf.Max(peak, p.r * 0.3f + p.g * 0.59f + p.b * 0.11f);
            for (int p = 0; p < pixels.Length; p++) {
                float luma = (pixels[p].r * 0.3f + pixels[p].g * 0.59f + pixels[p].b * 0.11f) / peak;
                // Alpha ramps from the cut over 0.12. With a brightest luma of 200 and cut 0.5, a
                // pixel at luma 110 gives 0.55, then 0.05 / 0.12 = 0.417, so alpha 106; a pixel at
                // 150 or more is fully opaque, and anything below 100 is clear. White colour
                // leaves the tint to the image's colour.
                pixels[p] = new Color32(255, 255, 255,
                    (byte)(255f * Mathf.Clamp01((luma - cut) / 0.12f)));
            }
            Texture2D mask = new Texture2D(picture.width, picture.height, TextureFormat.RGBA32, false);
            mask.wrapMode = TextureWrapMode.Clamp;
            mask.name = "ChromeCompany_SweepMask";
            mask.SetPixels32(pixels);
            mask.Apply(false);

            // The row's file holds the sweep's opacity.
            float opacity;
            // A file text that does not parse gives an opacity of 0.4.
            if (!float.TryParse(row.file, NumberStyles.Float, CultureInfo.InvariantCulture, out opacity)) opacity = 0.4f;
            MenuSweep sweep = new GameObject("ChromeCompany_Sweep", typeof(RectTransform)).AddComponent<MenuSweep>();
            RectTransform fill = (RectTransform)sweep.transform;
            fill.SetParent(backdrop, false);
            fill.anchorMin = Vector2.zero;
            fill.anchorMax = Vector2.one;
            fill.offsetMin = Vector2.zero;
            fill.offsetMax = Vector2.zero;
            // The period is row.y seconds, at least 0.5. The pass width is row.size as a share of
            // the backdrop's width, clamped to 0.02–1.
            sweep.Begin(backdrop, Mathf.Max(0.5f, row.y), Mathf.Clamp(row.size, 0.02f, 1f));

            // Two bands, each a share of the pass's width at its own opacity,
            // clipped by a RectMask2D around the full-size mask.
            foreach (Vector2 part in new[] { new Vector2(1f, 0.4f), new Vector2(0.3f, 0.6f) })
            {
                // In each pair, x is the band's share of the pass width and y multiplies the
                // opacity: the wide band covers the whole pass at 0.4 x opacity, and the narrow
                // one covers 30% at 0.6 x opacity.
                GameObject window = new GameObject("band", typeof(RectTransform));
                RectTransform band = (RectTransform)window.transform;
                band.SetParent(fill, false);
                band.anchorMin = new Vector2(0, 0f);
                band.anchorMax = new Vector2(0, 1f);
                band.pivot = new Vector2(0, 0.5f);
                // The band is anchored at the left edge at full height, and its RectMask2D clips
                // the glow to the band's current width.
                RectMask2D clip = window.AddComponent<RectMask2D>();
                GameObject glow = new GameObject("glow", typeof(RectTransform));
                RectTransform whole = (RectTransform)glow.transform;
                whole.SetParent(band, false);
                whole.anchorMin = new Vector2(0, 0f);
                whole.anchorMax = new Vector2(0, 1f);
                whole.pivot = new Vector2(0, 0.5f);
                RawImage image = glow.AddComponent<RawImage>();
                image.texture = mask;
                // Using the backdrop's uvRect makes the mask crop exactly like the visible
                // picture, so the glow lines up with the bright parts.
                image.uvRect = uv;
                image.raycastTarget = false;
                image.color = new Color(row.r, row.g, row.b, opacity * part.y);
                sweep.Add(band, whole, clip, part.x);
            }
            Report += "; sweep every " + row.y + " s";
        }

        public static string Report = "not added";
    }

    // The audio visualizer: bars driven by the menu music's spectrum, at the
    // bottom right of the row's menu object.
    internal class MenuWave : MonoBehaviour
    {
        /// <summary>
        /// One RectTransform and one smoothed 0–1 level per bar, at the same index.
        /// </summary>
        RectTransform[] bars;
        float[] heights;
        /// <summary>
        /// This is the full bar height, row.y; a bar grows from 1 up to this.
        /// </summary>
        float tall;
        /// <summary>
        /// Found lazily in Update from the MenuManager's MenuAudio.
        /// </summary>
        AudioSource music;
        /// <summary>
        /// This is the highest smoothed level any bar has reached, shared by all instances; nothing
        /// here lowers it.
        /// </summary>
        public static float Tallest;

        public static void Add()
        {
            MenuRow row = Menu.Visualizer;
            RectTransform parent = null;
            foreach (RectTransform t in UnityEngine.Object.FindObjectsOfType<RectTransform>())
                if (t.name == row.under && t.gameObject.activeInHierarchy) { parent = t; break; }
            if (parent == null)
            {
                Report = "no menu object called " + row.under;
                return;
            }
            if (parent.Find("ChromeCompany_Wave") != null) return;

            int count;
            // Text that does not parse gives 48 bars, and any count is clamped to 8–128.
            if (!int.TryParse(row.text, out count)) count = 48;
            count = Mathf.Clamp(count, 8, 128);
            GameObject go = new GameObject("ChromeCompany_Wave", typeof(RectTransform));
            RectTransform whole = (RectTransform)go.transform;
            whole.SetParent(parent, false);
            // A later call moves it to index 1 when a backdrop exists, keeping the backdrop behind
            // it; this relies on MenuBackdrop.Add running first, as it does in the postfix.
            whole.SetAsFirstSibling();
            // Just above the backdrop when there is one.
            if (parent.Find("ChromeCompany_Backdrop") != null) whole.SetSiblingIndex(1);
            whole.anchorMin = whole.anchorMax = new Vector2(1f, 0f);
            whole.pivot = new Vector2(1f, 0f);
            float left = 6f, bottom = 6f;
            // The words are the right and bottom insets: "12 8" puts the box 12 in from the right
            // and 8 up, and "10" alone is used for both. A word that does not parse gives 0,
            // because TryParse writes 0 on failure.
            string[] words = row.file.Split(' ');
            if (words.Length > 0) float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out left);
            if (words.Length > 1) float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out bottom);
            else bottom = left;
            whole.sizeDelta = new Vector2(row.size, row.y);
            whole.anchoredPosition = new Vector2(-left, bottom);

            MenuWave wave = go.AddComponent<MenuWave>();
            wave.tall = row.y;
            wave.bars = new RectTransform[count];
            wave.heights = new float[count];
            // Each bar gets an equal slot, is centred in it and is 55% of its width: 480 wide with
            // 48 bars gives 10-unit slots, 5.5-wide bars, and centres at 5, 15 and so on.
            float footprint = row.size / count;
            for (int i = 0; i < count; i++)
            {
                GameObject bar = new GameObject("bar", typeof(RectTransform));
                RectTransform r = (RectTransform)bar.transform;
                r.SetParent(whole, false);
                // The bars are anchored and pivoted at mid-height, so they grow up and down by the
                // same amount.
                r.anchorMin = r.anchorMax = new Vector2(0f, 0.5f);
                r.pivot = new Vector2(0.5f, 0.5f);
                r.anchoredPosition = new Vector2(footprint * (i + 0.5f), 0f);
                r.sizeDelta = new Vector2(footprint * 0.55f, 1f);
                Image image = bar.AddComponent<Image>();
                image.color = new Color(row.r, row.g, row.b, 0.9f);
                image.raycastTarget = false;
                wave.bars[i] = r;
            }
            Report = count + " bars, " + row.size + " x " + row.y + ", bottom right of " + row.under;
        }

        /// <summary>
        /// This is a running maximum used to normalize levels; starting above zero avoids a
        /// division by zero.
        /// </summary>
        float peak = 0.0001f;
        /// <summary>
        /// GetSpectrumData needs a power-of-two length from 64 to 8192; 512 is one.
        /// </summary>
        readonly float[] spectrum = new float[512];

        void Update()
        {
            // The lookup repeats every frame until a MenuManager is found.
            if (music == null)
            {
                MenuManager manager = UnityEngine.Object.FindObjectOfType<MenuManager>();
                if (manager != null) music = manager.MenuAudio;
            }
            // While the music is not playing, every value below is 0, so the bars sink back to a
            // height of 1.
            bool playing = music != null && music.isPlaying;
            if (playing) music.GetSpectrumData(spectrum, 0, FFTWindow.Blackman);
            float step = Time.unscaledDeltaTime;
            float loudest = 0f;
            for (int i = 0; i < bars.Length; i++)
            {
                // Bands spaced logarithmically; the level is compressed and
                // weighted towards the higher bands.
                int from = Mathf.FloorToInt(Mathf.Pow(200f, (float)i / bars.Length));
                int to = Mathf.Max(from + 1, Mathf.FloorToInt(Mathf.Pow(200f, (float)(i + 1) / bars.Length)));
                float value = 0f;
                if (playing)
                    for (int j = from; j < to && j < spectrum.Length; j++)
                        value = Mathf.Max(value, spectrum[j]);
                // The square root compresses loud peaks, and the weight rises from 1 for the first
                // bar to almost 3 for the last.
                value = Mathf.Sqrt(value) * (1f + (float)i / bars.Length * 2f);
                loudest = Mathf.Max(loudest, value);
                float wanted = Mathf.Clamp01(value / peak);
                // Levels rise at a rate of 25 and fall at 6 per second of unscaled time; at 60
                // fps, a bar closes about 42% of the gap per frame going up and 10% going down.
                heights[i] = Mathf.Lerp(heights[i], wanted, step * (wanted > heights[i] ? 25f : 6f));
                // A level of 0 gives a 1-unit bar, and a level of 1 gives the full height tall.
                bars[i].sizeDelta = new Vector2(bars[i].sizeDelta.x, 1f + heights[i] * (tall - 1f));
                Tallest = Mathf.Max(Tallest, heights[i]);
            }
            // Each frame the peak shrinks by 0.15 x step, about 15% per second, but never below
            // the current loudest value. This lets quiet music fill the bars over time, while a
            // loud burst resets the scale at once.
            peak = Mathf.Max(0.0001f, Mathf.Max(peak * (1f - step * 0.15f), loudest));
        }

        public static string Report = "not added";
    }

    // Moves the sweep's bands across the backdrop from edge to edge, one pass
    // per period; each band is its share of the pass's width.
    internal class MenuSweep : MonoBehaviour
    {
        /// <summary>
        /// Begin sets this, and Update reads it every frame, so Begin must run before the first
        /// frame.
        /// </summary>
        RectTransform backdrop;
        float period;
        float width;
        /// <summary>
        /// This is the progress of the current pass, from 0 to 1, shared across instances.
        /// </summary>
        public static float Across;
        /// <summary>
        /// These four lists are parallel, one entry per band, kept in step by Add.
        /// </summary>
        readonly List<RectTransform> windows = new List<RectTransform>();
        readonly List<RectTransform> glows = new List<RectTransform>();
        readonly List<RectMask2D> clips = new List<RectMask2D>();
        readonly List<float> shares = new List<float>();

        public void Begin(RectTransform backdrop, float period, float width)
        {
            this.backdrop = backdrop;
            this.period = period;
            this.width = width;
        }

        public void Add(RectTransform window, RectTransform glow, RectMask2D clip, float share)
        {
            windows.Add(window);
            glows.Add(glow);
            clips.Add(clip);
            shares.Add(share);
        }

        void Update()
        {
            float span = backdrop.rect.width;
            float pass = span * width;
            // Unscaled time keeps the sweep moving regardless of Time.timeScale. With a period of
            // 8 s at time 20 s, 20 % 8 = 4, so Across = 0.5.
            Across = Time.unscaledTime % period / period;
            // The centre runs from half a pass left of the backdrop to half a pass past its right
            // edge, so each band enters and leaves fully outside. With span 1600 and width 0.25,
            // the pass is 400 and the centre runs from -200 to 1800, reaching 800 at Across 0.5.
            float centre = Mathf.Lerp(-pass * 0.5f, span + pass * 0.5f, Across);
            for (int i = 0; i < windows.Count; i++)
            {
                // With a pass of 400, the wide band is 400 units wide and the narrow one 120.
                float part = pass * shares[i];
                float at = centre - part * 0.5f;
                // The zero height keeps the band's full-height anchors; only its width and left
                // edge change.
                windows[i].sizeDelta = new Vector2(part, 0f);
                windows[i].anchoredPosition = new Vector2(at, 0f);
                // The glow spans the whole backdrop and is shifted back so it
                // stays in place while the band moves.
                glows[i].sizeDelta = new Vector2(span, 0f);
                // The band's left edge is at "at", so shifting the glow by -at keeps its left edge
                // on the backdrop's left edge and the mask pixels on the bright parts beneath
                // them. The clip's softness of half the band's width blurs its sides: 200 for a
                // 400-wide band.
                glows[i].anchoredPosition = new Vector2(-at, 0f);
                // Soft edges, half the band's width.
                clips[i].softness = new Vector2Int(Mathf.RoundToInt(part * 0.5f), 0);
            }
        }
    }

    // Keeps a line just under the visible bottom of the title's picture,
    // whatever the title's size.
    internal class MenuSubtitleFollow : MonoBehaviour
    {
        /// <summary>
        /// title is the logo's rect, line is the object moved under it, and gap is the distance
        /// below the logo's drawn bottom.
        /// </summary>
        RectTransform title, line;
        float gap;
        readonly Vector3[] corners = new Vector3[4];

        public void Begin(RectTransform title, RectTransform line, float gap)
        {
            this.title = title;
            this.line = line;
            this.gap = gap;
        }

        /// <summary>
        /// LateUpdate runs after every Update in the frame, so size changes to the title made in
        /// Update are picked up.
        /// </summary>
        void LateUpdate()
        {
            if (title == null || line == null) return;
            Rect r = title.rect;
            // Where the logo's pixels end up; the logo's sprite can be narrower.
            float size = r.height;
            // This mirrors MenuLogo's drawn height: with preserveAspect, the picture fills
            // min(height, width x aspect) of the rect.
            Image card = title.GetComponent<Image>();
            if (card != null && card.sprite != null && card.preserveAspect)
                if (card.sprite.rect.width > 0)
                    size = Mathf.Min(r.height, r.width * card.sprite.rect.height / card.sprite.rect.width);
            // This is the local y of the drawn bottom. With yMin -100, height 200, a drawn size of
            // 100 and pivot 0.5: -100 + 100 x 0.5 = -50.
            float bottom = r.yMin + (r.height - size) * title.pivot.y;
            // Goes through world space, so title and line can have different parents; the gap is
            // then subtracted in the line's own anchored space.
            line.position = title.TransformPoint(new Vector3(r.center.x, bottom, 0f));
            Vector3 pos = line.anchoredPosition3D;
            line.anchoredPosition3D = new Vector3(pos.x, pos.y - gap, 0f);
        }
    }

    /// <summary>
    /// Runs after every MenuManager.Start.
    /// </summary>
    [HarmonyPatch(typeof(MenuManager), "Start")]
    internal static class MenuStartPatch
    {
        static void Postfix(MenuManager __instance)
        {
            if (__instance.isInitScene) return; // the bootstrap scene; the real one follows
            // Each part is tried on its own, so one failing leaves the others.
            try { MenuLogo.Apply(); MenuSubtitle.Add(); } catch (Exception e) { Plugin.Log.LogWarning("Menu subtitle: " + e.Message); }
            try { MenuCredit.Add(); } catch (Exception e) { Plugin.Log.LogWarning("Menu credit: " + e.Message); }
            // The backdrop must come before the wave, which checks for it to decide its sibling
            // index.
            try { MenuBackdrop.Add(); } catch (Exception e) { Plugin.Log.LogWarning("Menu backdrop: " + e.Message); }
            try { MenuWave.Add(); } catch (Exception e) { Plugin.Log.LogWarning("Menu wave: " + e.Message); }
            try { MenuTheme.Apply(); } catch (Exception e) { Plugin.Log.LogWarning("Menu theme: " + e.Message); }
            // The coroutine runs on the manager, so Unity stops it if the manager's object is
            // destroyed or deactivated.
            if (Plugin.MenuMusicOn.Value) __instance.StartCoroutine(MenuMusic.Swap(__instance));
        }
    }
}
