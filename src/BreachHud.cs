using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChromeCompany
{
    /// <summary>
    /// The Netrunner's hack pop-up on the hacked player's own HUD: the sheet's title and icon, the
    /// hack's name, a bar that fills from the hack's start to its end, the hack's sounds, and the
    /// HUD's own parts torn sideways while it runs.
    /// </summary>
    internal static class BreachHud
    {
        public static bool Showing;
        public static string LastName = "none";
        /// <summary>How many of the HUD's parts the last hack tore.</summary>
        public static int PartsTorn;
        public static string IconNote = "never shown";

        private static Sheets.NetrunnerRow Row => Sheets.Netrunner.Runner;

        private static GameObject popup;
        private static TextMeshProUGUI label;
        private static Image icon, fill;
        private static AudioSource loop;
        private static float from, to;
        /// <summary>Each Show starts a new run, so a run left over from an earlier hack stops.</summary>
        private static int run;
        /// <summary>The torn parts and where each one rests.</summary>
        private static readonly Dictionary<RectTransform, Vector2> torn = new Dictionary<RectTransform, Vector2>();

        public static void Show(string name, float start, float end)
        {
            LastName = name;
            from = start;
            to = end;
            Showing = true;
            Mend();
            if (popup == null) Build();
            if (popup != null)
            {
                popup.SetActive(true);
                label.text = name;
                // The HUD's parts that show now are the ones the hack tears.
                Transform canvas = popup.transform.parent;
                foreach (Sheets.HudRow row in Sheets.Hud.All)
                {
                    Transform part = canvas.Find(row.id);
                    if (part != null && part.gameObject.activeInHierarchy && Seen(part)) torn[(RectTransform)part] = ((RectTransform)part).anchoredPosition;
                }
            }
            PartsTorn = torn.Count;
            Sound(Row.sndStart);
            AudioClip[] hum = Content.Clips(Row.sndLoop);
            if (loop != null && hum.Length > 0)
            {
                loop.clip = hum[Random.Range(0, hum.Length)];
                loop.volume = Row.volume;
                loop.Play();
            }
            if (Rig.Instance != null) Rig.Instance.StartCoroutine(Run(++run));
        }

        /// <summary>Closes the pop-up: the done sound when the hack landed, the cancel sound when it
        /// was cut off, and none when quiet.</summary>
        public static void End(bool done, bool quiet)
        {
            Showing = false;
            run++;
            Mend();
            if (loop != null) loop.Stop();
            if (popup != null) popup.SetActive(false);
            if (!quiet) Sound(done ? Row.sndDone : Row.sndCancel);
        }

        /// <summary>A sound heard flat, on the game's HUD audio.</summary>
        public static void Sound(string assetId)
        {
            AudioClip[] clips = Content.Clips(assetId);
            if (clips.Length > 0 && HUDManager.Instance != null && HUDManager.Instance.UIAudio != null)
                HUDManager.Instance.UIAudio.PlayOneShot(clips[Random.Range(0, clips.Length)], Row.volume);
        }

        private static IEnumerator Run(int mine)
        {
            while (Showing && mine == run)
            {
                if (popup != null)
                {
                    float left = Mathf.Max(0f, to - Time.time);
                    fill.fillAmount = Mathf.InverseLerp(from, to, Time.time);
                    label.text = LastName + "  <size=70%>" + left.ToString("0.0") + "s</size>";
                    // Each part is torn aside on about a third of the frames.
                    foreach (KeyValuePair<RectTransform, Vector2> part in torn)
                        if (part.Key != null)
                            part.Key.anchoredPosition = part.Value + (Random.value < 0.3f ? new Vector2(Random.Range(-40f, 40f), Random.Range(-4f, 4f)) : Vector2.zero);
                }
                yield return null;
            }
        }

        // Every torn part back where it rests.
        private static void Mend()
        {
            foreach (KeyValuePair<RectTransform, Vector2> part in torn)
                if (part.Key != null) part.Key.anchoredPosition = part.Value;
            torn.Clear();
        }

        private static bool Seen(Transform part)
        {
            foreach (Graphic g in part.GetComponentsInChildren<Graphic>())
                if (g.enabled) return true;
            return false;
        }

        // The pop-up, on the plug-in's HUD canvas, under the top edge.
        private static void Build()
        {
            GameObject canvas = GameObject.Find("ChromeCompany_HUD");
            if (canvas == null) return;
            Color red = new Color(Row.r, Row.g, Row.b, 1f);
            TMP_FontAsset font = Content.Font(HUDManager.Instance != null && HUDManager.Instance.weightCounter != null ? HUDManager.Instance.weightCounter.font : null);

            popup = new GameObject("ChromeCompany_Breach", typeof(RectTransform));
            RectTransform rect = (RectTransform)popup.transform;
            rect.SetParent(canvas.transform, false);
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0.5f, 1f);
            rect.anchoredPosition = new Vector2(0f, -150f);
            rect.sizeDelta = new Vector2(560f, 120f);
            Place(NewImage("back", rect, Content.Sprite("-", "-"), new Color(0f, 0f, 0f, 0.6f)), Vector2.zero, rect.sizeDelta);

            Sprite picture = Content.Sprite(OpticsScan.AssetOut("atlas_quickhacks"), Row.icon);
            // A part the atlas lacks comes back as the plain square every missing part shares.
            IconNote = Row.icon + (picture != Content.Sprite("-", "-") ? " from the quickhack atlas" : " not in the quickhack atlas, a plain square");
            icon = NewImage("icon", rect, picture, red);
            icon.preserveAspect = true;
            Place(icon, new Vector2(-220f, 0f), new Vector2(88f, 88f));

            TextMeshProUGUI title = NewText(rect, font, red, 34f);
            title.text = Row.title;
            Place(title, new Vector2(50f, 30f), new Vector2(440f, 40f));
            label = NewText(rect, font, Color.white, 24f);
            Place(label, new Vector2(50f, -8f), new Vector2(440f, 30f));

            Place(NewImage("bar_back", rect, Content.Sprite("-", "-"), new Color(red.r, red.g, red.b, 0.22f)), new Vector2(50f, -40f), new Vector2(440f, 10f));
            fill = NewImage("bar", rect, Content.Sprite("-", "-"), red);
            fill.type = Image.Type.Filled;
            fill.fillMethod = Image.FillMethod.Horizontal;
            fill.fillOrigin = 0;
            Place(fill, new Vector2(50f, -40f), new Vector2(440f, 10f));

            loop = popup.AddComponent<AudioSource>();
            loop.spatialBlend = 0f;
            loop.playOnAwake = false;
            loop.loop = true;
            if (HUDManager.Instance != null && HUDManager.Instance.UIAudio != null)
                loop.outputAudioMixerGroup = HUDManager.Instance.UIAudio.outputAudioMixerGroup;
        }

        private static void Place(Graphic g, Vector2 at, Vector2 size)
        {
            g.rectTransform.anchoredPosition = at;
            g.rectTransform.sizeDelta = size;
        }

        private static Image NewImage(string name, Transform parent, Sprite sprite, Color color)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var image = go.AddComponent<Image>();
            image.sprite = sprite;
            image.color = color;
            image.raycastTarget = false;
            return image;
        }

        internal static TextMeshProUGUI NewText(Transform parent, TMP_FontAsset font, Color color, float size,
            TextAlignmentOptions align = TextAlignmentOptions.Left)
        {
            var go = new GameObject("text", typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var text = go.AddComponent<TextMeshProUGUI>();
            if (font != null) text.font = font;
            text.fontSize = size;
            text.color = color;
            text.alignment = align;
            text.raycastTarget = false;
            text.enableWordWrapping = false;
            text.overflowMode = TextOverflowModes.Overflow;
            return text;
        }
    }
}
