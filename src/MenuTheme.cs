/*
 * Turns the colours of menu and boot-scene graphics to the theme row's hue, keeping each colour's
 * own saturation and brightness. MenuTheme attaches a MenuThemeKeeper in three places: Apply puts
 * one on root menu canvases, ApplyPause on the pause menu container, and Hook on a new object in
 * each InitScene scene as it loads. Begin then gives the keeper its row. Each keeper rescans its
 * graphics once a second and rewrites their colours on every LateUpdate, so colours the game sets
 * in the meantime are turned back. Repainted sprites are cached in static tables shared by all
 * keepers, and Dump lists the current graphics for inspection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using BepInEx.Logging;
using ChromeCompany.Sheets;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ChromeCompany
{
    /// <summary>
    /// Keeps one menu (or, scene-wide, a whole boot scene) in the theme's hue.
    ///
    /// Every drawn graphic is found again each second and every coloured one is turned to the
    /// theme's hue, keeping its saturation and brightness. Button text under a panel named in the
    /// row's "under" column is drawn black over a plate in the theme's colour. With Letters set,
    /// the menu's own text wears the lettering colour, or black while its selection bar is lit.
    /// Scene-wide, pictures are repainted in the hue, text materials and colour tags follow, and
    /// the screen effects' colours are turned too.
    /// </summary>
    internal class MenuThemeKeeper : MonoBehaviour
    {
        /// <summary>
        /// Theme row given by Begin. Its r, g and b give the hue and the plate colour, its under
        /// column lists the panels whose buttons get plates, and its size field becomes the plate's
        /// alpha. Begin must run before the first LateUpdate, because Scan reads the row.
        /// </summary>
        private MenuRow row;
        /// <summary>
        /// Theme hue in Unity's 0 to 1 range. Only the hue is kept from the row, so a row of 1,
        /// 0.8, 0 gives 0.133 here, while each graphic keeps its own saturation and brightness.
        /// </summary>
        private float hue;
        /// <summary>
        /// The timers here use unscaled time, so rescans, volume passes and logs go on while the
        /// game's time scale is zero.
        /// </summary>
        private float nextScan;
        /// <summary>
        /// These public static counters are shared by every keeper in every scene and only ever
        /// count up. They tally changes for reporting and steer nothing.
        /// </summary>
        public static int TextTinted = 0;
        public static int OnBar = 0;
        public bool Letters;
        public static int Recoloured = 0;
        public static int Blackened = 0;
        public static int Plates = 0;
        public static int Repainted = 0;
        public bool SceneWide;
        private bool logged;
        public static int Lettered = 0;
        private float nextVolumes;
        private float nextTell;
        /// <summary>
        /// Number of text-colour log rounds written so far; ScreenEffects stops at ten.
        /// </summary>
        private int told;
        public static int Filters = 0;

        /// <summary>
        /// Returns c turned to the theme hue, keeping its own saturation, brightness and alpha.
        /// With hue 0.15, pure red (h 0, s 1, v 1) becomes 1, 0.9, 0. A grey with saturation under
        /// 0.15, or a near-black under 0.02 brightness, comes back as given.
        /// </summary>
        private Color Shift(Color c)
        {
            Color.RGBToHSV(c, out float oh, out float os, out float ov);
            if (os < 0.15f || ov < 0.02f) return c;                                    // black and greys stay theirs
            // Colours already within 0.004 of the hue are returned untouched. This way the float
            // round trip through HSV does not make them look changed, and callers that compare the
            // result with the input skip the write.
            if (Mathf.Abs(oh - hue) < 0.004f) return c;
            Color d = Color.HSVToRGB(hue, os, ov);
            d.a = c.a;
            return d;
        }

        // Colour tags naming an RGB hex colour, with an optional alpha pair.
        private static readonly Regex colourTag = new Regex("<color=#([0-9a-fA-F]{6})([0-9a-fA-F]{2})?>|<#([0-9a-fA-F]{6})([0-9a-fA-F]{2})?>");
        /// <summary>
        /// Last text seen for each TMP component, stored after any tag rewrite, so a string is
        /// swept for colour tags only once until the game sets new text.
        /// </summary>
        private readonly Dictionary<TMP_Text, string> lastText = new Dictionary<TMP_Text, string>();
        private readonly HashSet<Material> faces = new HashSet<Material>();
        public static string LetterLog = "";    // what the material walk changed

        /// <summary>
        /// Scene-wide text treatment: turns the vertex gradient corners, the font material's colour
        /// properties and the inline colour tags to the hue. A change to fontSharedMaterial reaches
        /// every text drawn with that same material. Turned colours land within Shift's skip range,
        /// so later passes leave them as they are.
        /// </summary>
        private void Lettering(TMP_Text words)
        {
            if (words.enableVertexGradient)
            {
                VertexGradient v = words.colorGradient;
                v.topLeft = Shift(v.topLeft); v.topRight = Shift(v.topRight);
                v.bottomLeft = Shift(v.bottomLeft); v.bottomRight = Shift(v.bottomRight);
                words.colorGradient = v;
            }
            Material face = words.fontSharedMaterial;
            if (face != null)
            {
                faces.Add(face);
                foreach (string p in new[] { "_FaceColor", "_OutlineColor", "_GlowColor", "_UnderlayColor" })
                    if (face.HasProperty(p))
                    {
                        Color c = face.GetColor(p), d = Shift(c);
                        if (d != c)
                        {
                            face.SetColor(p, d);
                            Lettered++;
                            LetterLog += words.name + " " + p + "; ";
                        }
                    }
            }
            // The text is only swept for colour tags when it changes.
            string t = words.text;
            if (string.IsNullOrEmpty(t) || (lastText.TryGetValue(words, out string was) && was == t)) return;
            // Each text is described once, on first sight, and only while LetterLog stays under
            // 900 characters.
            if (LetterLog.Length < 900 && !lastText.ContainsKey(words))
                Plugin.Log.LogInfo("Boot theme text " + words.name + ": tint " + words.color + ", gradient " + words.enableVertexGradient + ", face " + (face != null && face.HasProperty("_FaceColor") ? face.GetColor("_FaceColor").ToString() : "?") + ", says \"" + (t.Length > 70 ? t.Substring(0, 70) : t).Replace("\n", " ") + "\"");
            if (t.IndexOf('<') >= 0)
            {
                // Both tag forms are rewritten as a <color=#RRGGBB> tag plus any alpha pair, so
                // <#FF0000> comes back as a color tag holding red turned to the hue. A hex that
                // fails to parse keeps its tag as written.
                string u = colourTag.Replace(t, m =>
                {
                    string hex = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[3].Value;
                    string rest = m.Groups[2].Success ? m.Groups[2].Value : (m.Groups[4].Success ? m.Groups[4].Value : "");
                    if (!ColorUtility.TryParseHtmlString("#" + hex, out Color c)) return m.Value;
                    return "<color=#" + ColorUtility.ToHtmlStringRGB(Shift(c)) + rest + ">";
                });
                // Text is set only when a tag actually changed, which avoids making TMP regenerate
                // it when nothing changed.
                if (u != t) { words.text = u; t = u; Lettered++; }
            }
            lastText[words] = t;
        }

        // The scene's screen effects: every colour parameter of every volume profile is turned to
        // the hue twice a second; and for a few rounds the drawn text's colours are logged.
        private void ScreenEffects()
        {
            if (Time.unscaledTime >= nextVolumes)
            {
                // Volume profiles are shared assets, so turning a parameter reaches every volume
                // that uses that profile. The log notes whether the parameter's override is
                // switched on, because a value whose override is off is not applied.
                nextVolumes = Time.unscaledTime + 0.5f;
                foreach (Volume v in UnityEngine.Object.FindObjectsOfType<Volume>(true))
                {
                    VolumeProfile profile = v.sharedProfile;
                    if (profile == null) continue;
                    foreach (VolumeComponent comp in profile.components)
                        foreach (VolumeParameter p in comp.parameters)
                        {
                            if (!(p is ColorParameter cp)) continue;
                            Color was = cp.value, now = Shift(was);
                            if (now == was) continue;
                            cp.value = now;
                            Filters++;
                            Plugin.Log.LogInfo("Boot theme: screen effect " + comp.GetType().Name + " on " + v.name + " was " + was + (p.overrideState ? " (in use)" : " (not in use)"));
                        }
                }
            }

            // Diagnostic only: at most ten rounds, 0.7 s apart, list each active text's colour and
            // its canvas renderer colour, read from the graphics of the last scan.
            if (told < 10 && Time.unscaledTime >= nextTell)
            {
                nextTell = Time.unscaledTime + 0.7f;
                told++;
                StringBuilder sb = new StringBuilder();
                foreach (Graphic g in all)
                {
                    if (g == null || !g.isActiveAndEnabled || !(g is TMP_Text)) continue;
                    Color drawn = g.canvasRenderer.GetColor();
                    sb.Append($"{g.name} {g.color.r:0.00},{g.color.g:0.00},{g.color.b:0.00} drawn x{drawn.r:0.0},{drawn.g:0.0},{drawn.b:0.0} canvas {(g.canvas != null ? g.canvas.renderMode.ToString() : "?")}; ");
                }
                if (sb.Length > 0)
                    Plugin.Log.LogInfo($"Boot theme now ({gameObject.scene.name}, {told}): {sb} cameras {Camera.allCamerasCount}, volumes {UnityEngine.Object.FindObjectsOfType<Volume>(true).Length}");
            }
        }

        /// <summary>
        /// Graphics found by the last Scan. LateUpdate walks this array every frame and skips
        /// entries destroyed since.
        /// </summary>
        private Graphic[] all = Array.Empty<Graphic>();
        /// <summary>
        /// Maps each text to its button's SelectionHighlight graphic. own holds graphics under
        /// ChromeCompany_ objects, and black holds button text under a panel named in the row's
        /// under column. Each Scan rebuilds all three.
        /// </summary>
        private readonly Dictionary<Graphic, Graphic> barOf = new Dictionary<Graphic, Graphic>();
        private readonly HashSet<Graphic> own = new HashSet<Graphic>();
        private readonly HashSet<Graphic> black = new HashSet<Graphic>();

        private SpriteRenderer[] sprites = Array.Empty<SpriteRenderer>();
        /// <summary>
        /// Repaint cache shared by every keeper. A null value marks a sprite that was already tried
        /// and either had nothing to turn or failed, so it is not tried again. ours holds the
        /// sprites made here, so they are never repainted in turn.
        /// </summary>
        private static readonly Dictionary<Sprite, Sprite> repaints = new Dictionary<Sprite, Sprite>();
        private static readonly HashSet<Sprite> ours = new HashSet<Sprite>();

        /// <summary>
        /// Gives a copy of the sprite's whole texture with each coloured pixel turned to the hue,
        /// or the sprite itself when nothing changes. The texture is blitted into a temporary
        /// render texture and read back, which lets unreadable textures be copied. The thresholds
        /// are looser than Shift's: saturation under 0.2, brightness under 0.03 or a hue within
        /// 0.01 leaves a pixel as it is.
        /// </summary>
        private Sprite Yellowed(Sprite from)
        {
            if (from == null || ours.Contains(from)) return from;
            if (repaints.TryGetValue(from, out Sprite had))
                return had != null ? had : from;
            // Marked before the work starts, so a throw below leaves the null mark in place.
            repaints[from] = null;
            try
            {
                Texture t = from.texture;
                RenderTexture r = RenderTexture.GetTemporary(t.width, t.height, 0,
                    RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
                RenderTexture old = RenderTexture.active;
                Graphics.Blit(t, r);
                RenderTexture.active = r;
                Texture2D copy = new Texture2D(t.width, t.height, TextureFormat.RGBA32, false);
                copy.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0);
                // The previously active render texture is put back before the temporary one is
                // released.
                RenderTexture.active = old;
                RenderTexture.ReleaseTemporary(r);
                Color32[] px = copy.GetPixels32();
                int n = 0;
                for (int i = 0; i < px.Length; i++)
                {
                    Color.RGBToHSV(px[i], out float oh, out float os, out float ov);
                    if (os < 0.2f || ov < 0.03f) continue;
                    if (Mathf.Abs(oh - hue) < 0.01f) continue;
                    Color d = Color.HSVToRGB(hue, os, ov);
                    // Channels are truncated to bytes, so 0.9 becomes 229 rather than 230; alpha
                    // is carried over unchanged.
                    px[i] = new Color32((byte)(d.r * 255), (byte)(d.g * 255), (byte)(d.b * 255), px[i].a);
                    n++;
                }
                if (n == 0) { UnityEngine.Object.Destroy(copy); return from; }
                copy.SetPixels32(px);
                copy.Apply(false);
                copy.filterMode = t.filterMode;
                copy.wrapMode = t.wrapMode;
                // A packed sprite is cut from its atlas rectangle. The pivot, stored in pixels, is
                // divided by the rect's size, so a 32, 16 pivot on a 64 by 32 sprite becomes 0.5,
                // 0.5. The Max guards against a zero-sized rect.
                Rect rect = from.packed ? from.textureRect : from.rect;
                Sprite s = Sprite.Create(copy, rect,
                    new Vector2(from.pivot.x / Mathf.Max(1f, from.rect.width),
                                from.pivot.y / Mathf.Max(1f, from.rect.height)),
                    from.pixelsPerUnit, 0, SpriteMeshType.FullRect, from.border);
                s.name = from.name;
                repaints[from] = s;
                ours.Add(s);
                Repainted++;
                Plugin.Log.LogInfo("Boot theme: repainted picture " + from.name + " (" + n + " coloured points)");
                return s;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Boot theme, " + from.name + ": " + e.Message);
                return from;
            }
        }

        /// <summary>
        /// Called right after the keeper is added: it stores the row and works out the hue from it.
        /// </summary>
        public void Begin(MenuRow row)
        {
            this.row = row;
            Color.RGBToHSV(new Color(row.r, row.g, row.b), out hue, out _, out _);
        }

        /// <summary>
        /// Runs once a second from LateUpdate. Menu keepers collect the graphics under their own
        /// object. Scene-wide keepers collect every graphic and sprite renderer in the loaded
        /// scenes, inactive ones included, and log the first non-empty find once.
        /// </summary>
        private void Scan()
        {
            all = SceneWide ? UnityEngine.Object.FindObjectsOfType<Graphic>(true) : GetComponentsInChildren<Graphic>(true);
            if (SceneWide)
            {
                sprites = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(true);
                if (!logged && all.Length > 0)
                {
                    logged = true;
                    StringBuilder sb = new StringBuilder();
                    foreach (Graphic g in all)
                    {
                        if (sb.Length > 1500) break;
                        Image img = g as Image;
                        sb.Append($"{g.name}<{g.GetType().Name}> {g.color.r:0.0},{g.color.g:0.0},{g.color.b:0.0}{(img != null && img.sprite != null ? " sprite " + img.sprite.name : "")}; ");
                    }
                    Plugin.Log.LogInfo($"Boot theme ({gameObject.scene.name}): {all.Length} drawn thing(s), {sprites.Length} sprite(s): {sb}");
                }
            }

            black.Clear(); barOf.Clear(); own.Clear();
            // A button's text is paired with the button's selection highlight; anything under one
            // of our own objects is ours.
            foreach (Graphic g in all)
            {
                if (g == null) continue;
                // Climbs to the root, so any ChromeCompany_ ancestor, such as a plate, marks the
                // graphic as own.
                for (Transform t = g.transform; t != null; t = t.parent)
                    if (t.name.StartsWith("ChromeCompany_")) { own.Add(g); break; }

                if (g is TMP_Text)
                {
                    Button b = g.GetComponentInParent<Button>(true);
                    Transform h = b != null ? b.transform.Find("SelectionHighlight") : null;
                    Graphic bar = h != null ? h.GetComponent<Graphic>() : null;
                    if (bar != null) barOf[g] = bar;
                }
            }

            foreach (Graphic g in all)
            {
                if (!(g is TMP_Text)) continue;
                Button b = g.GetComponentInParent<Button>(true);
                if (b == null || b.transform.parent == null) continue;
                // The under column is split on '|', and the button's direct parent must match one
                // of those names exactly.
                if (Array.IndexOf(row.under.Split('|'), b.transform.parent.name) < 0) continue;
                black.Add(g);

                Transform bt = b.transform;
                // The plate is made once per button; later scans find it by name and skip this
                // step.
                if (bt.Find("ChromeCompany_Plate") == null)
                {
                    // Placed on the highlight's own rect, so the plate covers what the bar covers.
                    GameObject plate = new GameObject("ChromeCompany_Plate", typeof(RectTransform));
                    RectTransform pt = plate.transform as RectTransform;
                    pt.SetParent(bt, false);
                    // As the first sibling, the plate is drawn before, and so behind, the button's
                    // other children, its text included.
                    pt.SetAsFirstSibling();
                    RectTransform hr = bt.Find("SelectionHighlight") as RectTransform;
                    if (hr != null)
                    {
                        pt.anchorMin = hr.anchorMin; pt.anchorMax = hr.anchorMax;
                        pt.pivot = hr.pivot; pt.anchoredPosition = hr.anchoredPosition;
                        pt.sizeDelta = hr.sizeDelta; pt.localScale = hr.localScale;
                        pt.localRotation = hr.localRotation;
                    }
                    else
                    {
                        pt.anchorMin = Vector2.zero; pt.anchorMax = Vector2.one;
                        pt.offsetMin = Vector2.zero; pt.offsetMax = Vector2.zero;
                    }
                    Image im = plate.AddComponent<Image>();
                    // Theme colour with its alpha taken from the row's size field. Raycasts are
                    // off, so the plate never takes the button's clicks.
                    im.color = new Color(row.r, row.g, row.b, row.size);
                    im.raycastTarget = false;
                    Plates++;
                }

            }
        }

        /// <summary>
        /// Rescans every second, then sets colours every frame, after other scripts' Update calls
        /// have changed them. Each graphic takes one branch: lettering for menu text, black for
        /// plated button text, and otherwise the hue turn.
        /// </summary>
        private void LateUpdate()
        {
            if (Time.unscaledTime >= nextScan)
            {
                nextScan = Time.unscaledTime + 1f;
                Scan();
            }

            foreach (Graphic g in all)
            {
                // Plates are skipped so their theme colour is not turned.
                if (g == null || g.name == "ChromeCompany_Plate") continue;
                Color c = g.color;
                if (Letters && !SceneWide && g is TMP_Text && !own.Contains(g))
                {
                    // The menu's own writing wears the lettering colour, or black while its
                    // selection bar is lit; the colour is also written into TMP's mesh so that
                    // colour tags and later vertex writes cannot take it back.
                    MenuRow letters = Menu.Lettering;
                    // The bar counts as lit when it is active and its colour alpha times its
                    // renderer alpha is above 0.3. A bar at alpha 1 faded to 0.5 gives 0.5, so its
                    // text goes black.
                    bool onBar = barOf.TryGetValue(g, out Graphic bar) && bar != null && bar.isActiveAndEnabled
                        && bar.color.a * bar.canvasRenderer.GetAlpha() > 0.3f;
                    Color tint = onBar ? new Color(0, 0, 0, c.a) : new Color(letters.r, letters.g, letters.b, c.a);
                    if (c != tint) { g.color = tint; TextTinted++; }
                    TMP_Text text = (TMP_Text)g;
                    if (!text.overrideColorTags) text.overrideColorTags = true;
                    // A white renderer colour leaves the vertex colours as they are, since the
                    // renderer colour multiplies them.
                    g.canvasRenderer.SetColor(Color.white);
                    TMP_TextInfo ti = text.textInfo;
                    Color32 want = tint;
                    bool repaint = false;
                    // Each vertex colour that differs from the tint is overwritten, and the mesh
                    // is pushed to the renderer only when one of them changed.
                    for (int k = 0; ti != null && ti.meshInfo != null && k < ti.meshInfo.Length; k++)
                    {
                        var mi = ti.meshInfo[k];
                        if (mi.colors32 == null) continue;
                        for (int i = 0; i < mi.vertexCount && i < mi.colors32.Length; i++)
                            if (mi.colors32[i].r != want.r || mi.colors32[i].g != want.g
                                || mi.colors32[i].b != want.b || mi.colors32[i].a != want.a)
                            { mi.colors32[i] = want; repaint = true; }
                    }
                    if (repaint) text.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
                    if (onBar) OnBar++;
                }
                else if (black.Contains(g))
                {
                    // A black renderer colour multiplies the graphic's colour to black whatever
                    // g.color holds, so the text stays black without its own colour being changed.
                    g.canvasRenderer.SetColor(Color.black);
                    Blackened++;
                }
                else
                {
                    if (SceneWide)
                    {
                        if (g is Image image && image.sprite != null)
                        {
                            Sprite repainted = Yellowed(image.sprite);
                            if (repainted != image.sprite) image.sprite = repainted;
                        }
                        if (g is TMP_Text tt)
                            Lettering(tt);
                    }
                    Color.RGBToHSV(c, out float oh, out float os, out float ov);
                    // Light grey text outside the launch options scene takes the theme's colour
                    // at its own brightness.
                    if (SceneWide && os < 0.15f && ov > 0.4f && g is TMP_Text
                        && gameObject.scene.name != "InitSceneLaunchOptions")
                    {
                        g.color = new Color(row.r * ov, row.g * ov, row.b * ov, c.a);
                        Recoloured++; continue;
                    }
                    // Same rule as Shift, written out: colours with low saturation, near black or
                    // already on the hue are left alone.
                    if (os >= 0.15f && ov >= 0.02f && Mathf.Abs(oh - hue) >= 0.004f)
                    {
                        Color d = Color.HSVToRGB(hue, os, ov);
                        d.a = c.a;
                        g.color = d;
                        Recoloured++;
                    }
                }
            }

            if (SceneWide) ScreenEffects();

            // Sprite renderers are only gathered scene-wide, so for menu keepers this array stays
            // empty.
            foreach (SpriteRenderer sr in sprites)
            {
                if (sr == null) continue;
                if (sr.sprite != null)
                {
                    Sprite s = Yellowed(sr.sprite);
                    if (s != sr.sprite) sr.sprite = s;
                }
                Color c = sr.color;
                Color.RGBToHSV(c, out float oh, out float os, out float ov);
                if (os >= 0.15f && ov >= 0.02f && Mathf.Abs(oh - hue) >= 0.004f)
                {
                    Color d = Color.HSVToRGB(hue, os, ov);
                    d.a = c.a;
                    sr.color = d;
                }
            }
        }
    }

    internal static class MenuTheme
    {
        private static bool hooked;

        /// <summary>
        /// Adds a lettering keeper to each root canvas that lacks one, when a MenuManager is found
        /// under that canvas or, failing that, as an active object anywhere. Canvases already kept
        /// are skipped, so calling again adds keepers only to new canvases; Report gives the count.
        /// </summary>
        public static void Apply()
        {
            MenuRow row = Menu.Theme;
            int n = 0;
            foreach (Canvas c in UnityEngine.Object.FindObjectsOfType<Canvas>(true))
            {
                if (!c.isRootCanvas || c.GetComponent<MenuThemeKeeper>() != null) continue;
                if (c.GetComponentInChildren<MenuManager>(true) == null && UnityEngine.Object.FindObjectOfType<MenuManager>() == null) continue;
                {
                    MenuThemeKeeper t = c.gameObject.AddComponent<MenuThemeKeeper>();
                    t.Begin(row);
                    t.Letters = true;
                    n++;
                }
            }
            Report = $"keeping {n} canvas(es) in hue of {row.r}, {row.g}, {row.b}";
        }

        // The pause menu is its own root: it gets the same keeper.
        public static void ApplyPause(QuickMenuManager quick)
        {
            // Nothing happens without a menu container, or when the container already has a
            // keeper.
            if (quick == null || quick.menuContainer == null) return;
            Transform t = quick.menuContainer.transform;
            if (t.GetComponent<MenuThemeKeeper>() != null) return;
            MenuThemeKeeper keeper = t.gameObject.AddComponent<MenuThemeKeeper>();
            keeper.Begin(Menu.Theme);
            keeper.Letters = true;
            Plugin.Log.LogInfo("Menu theme: pause menu kept (" + t.name + ")");
        }

        // Every boot scene (InitScene*) gets a scene-wide keeper when it loads.
        public static void Hook()
        {
            // The handler is added once, however often Hook is called.
            if (hooked) return; hooked = true;
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                try
                {
                    // Only scenes whose names start with InitScene get a keeper. The new object is
                    // moved into the loaded scene, so it is unloaded along with that scene.
                    if (!scene.name.StartsWith("InitScene")) return;
                    GameObject obj = new GameObject("ChromeCompany_BootTheme");
                    SceneManager.MoveGameObjectToScene(obj, scene);
                    MenuThemeKeeper keeper = obj.AddComponent<MenuThemeKeeper>();
                    keeper.SceneWide = true;
                    keeper.Begin(Menu.Theme);
                }
                catch (Exception e) { Plugin.Log.LogWarning("Boot theme: " + e.Message); }
            };
        }

        /// <summary>
        /// Lists every graphic in the loaded scenes with up to four parent names, so a Text under
        /// Root/A/B/C/D shows as A/B/C/D/Text. Each entry then gives the type, on or off, the
        /// colour, the sprite, the first 16 characters of text, and whether a button or animator
        /// lies above it.
        /// </summary>
        public static string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Graphic g in UnityEngine.Object.FindObjectsOfType<Graphic>(true))
            {
                Image im = g as Image;
                TMP_Text t = g as TMP_Text;
                string path = g.name;
                int up = 0;
                for (Transform p = g.transform.parent; p != null && up < 4; p = p.parent, up++)
                    path = p.name + "/" + path;
                Color c = g.color;
                sb.Append($"\n    {path} <{g.GetType().Name}> {(g.isActiveAndEnabled ? "on" : "off")} {c.r:0.00},{c.g:0.00},{c.b:0.00},{c.a:0.00}" + (im != null && im.sprite != null ? " sprite " + im.sprite.name : "") + (t != null ? " text \"" + (t.text.Length > 16 ? t.text.Substring(0, 16) : t.text).Replace("\n", " ") + "\"" : "") + (g.GetComponentInParent<Button>(true) != null ? " [button]" : "") + (g.GetComponentInParent<Animator>(true) != null ? " [animator " + g.GetComponentInParent<Animator>(true).name + "]" : ""));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Set by Apply; it reads not applied until then.
        /// </summary>
        public static string Report = "not applied";
    }
}
