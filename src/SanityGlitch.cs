using BepInEx.Logging;
using ChromeCompany.Sheets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // The screen at low sanity: red through a channel mixer below one threshold,
    // and below another, bursts of colour fringing, lens warp and bars cut
    // across the picture. The volume's weight is the whole thing - at rest it
    // is 0 and costs nothing.
    internal static class SanityGlitch
    {
        private static SanityRow Row => Sanity.Meter;

        public static void Tick(float shown, bool dead)
        {
            try
            {
                // Factors are how far BELOW each threshold the meter is, 0..1.
                var redBelow = Row.redBelow / 100f;
                var glitchBelow = Row.glitchBelow / 100f;
                // With redBelow at 40 and shown at 0.1, red is (0.4 - 0.1) / 0.4 = 0.75, then
                // scaled by redMax.
                var red = dead || redBelow <= 0f ? 0f : Mathf.Clamp01((redBelow - shown) / redBelow) * Mathf.Clamp01(Row.redMax);
                var glitch = dead || glitchBelow <= 0f ? 0f : Mathf.Clamp01((glitchBelow - shown) / glitchBelow);

                // A faint preview while warming up.
                if (warming) { red = 0.02f; glitch = 0.02f; burstUntil = Time.unscaledTime + 0.05f; }
                RedNow = red; GlitchNow = glitch;
                // Nothing to show: the volume is kept but weighs 0, and the bars are hidden.
                if (red <= 0f && glitch <= 0f)
                {
                    if (volume != null) volume.weight = 0f;
                    HideBars();
                    return;
                }
                // The volume and bars are built on first need only.
                if (volume == null) Build();
                volume.weight = 1f;

                // RED: everything is kept on the red channel and the rest is
                // drained. At full red the picture is red over black.
                var keep = 1f - red;
                // At red 1, red out is 45% red, 85% green and 20% blue in, and green and blue out
                // are 0. At red 0, every channel passes through unchanged.
                mixer.redOutRedIn.Override(100f * keep + 45f * red);
                mixer.redOutGreenIn.Override(85f * red);
                mixer.redOutBlueIn.Override(20f * red);
                mixer.greenOutRedIn.Override(0f);
                mixer.greenOutGreenIn.Override(100f * keep);
                mixer.greenOutBlueIn.Override(0f);
                mixer.blueOutRedIn.Override(0f);
                mixer.blueOutGreenIn.Override(0f);
                mixer.blueOutBlueIn.Override(100f * keep);

                // A burst's moment: the R, G and B planes pull away from each
                // other and the picture warps for a moment either way.
                var now = Time.unscaledTime;
                // bursts come more often the lower the meter, by the square of the glitch
                if (glitch > 0f && now >= burstUntil
                    && UnityEngine.Random.value < Row.glitchRate * glitch * glitch * Time.unscaledDeltaTime)
                {
                    // A burst lasts 0.05 to 0.08 + 0.14 × glitch seconds, up to 0.22 s at full
                    // glitch. Resetting nextShuffle makes the bars jump at once.
                    burstUntil = now + UnityEngine.Random.Range(0.05f, 0.08f + 0.14f * glitch);
                    Bursts++;
                    nextShuffle = 0f;
                }
                var inBurst = now < burstUntil;
                fringe.intensity.Override(inBurst
                    ? Mathf.Clamp01(Row.glitchAberration * (0.35f + 0.65f * glitch)) : Mathf.Clamp01(Row.glitchCalm * glitch));
                // The warp takes a fresh random strength and sign every frame of a burst.
                warp.intensity.Override(inBurst ? UnityEngine.Random.Range(-1f, 1f) * Row.glitchWarp * glitch : 0f);
                warp.scale.Override(1f);

                // The picture cut into thin bars that jump about - only mid-burst,
                // reshuffled every few hundredths of a second.
                if (inBurst && !warming && now >= nextShuffle)
                { nextShuffle = now + 0.03f; ShuffleBars(glitch); }
                else if (!inBurst) HideBars();
            }
            catch (System.Exception e)
            {
                Plugin.Log.LogWarning("Sanity glitch: " + e.Message);
                // Clearing the volume makes the next tick build everything afresh.
                volume = null;
            }
        }

        private static Volume volume;
        private static ChannelMixer mixer;
        private static ChromaticAberration fringe;
        private static LensDistortion warp;
        private static Canvas canvas;
        private static Image[] bars;
        private static float burstUntil, nextShuffle;
        public static float RedNow, GlitchNow;
        public static int Bursts;

        // Bands of red, cyan and near-white of different widths at different
        // heights, on top of the frame.
        private static void ShuffleBars(float glitch)
        {
            if (bars == null) return;
            // With 12 bars at glitch 0.5, the first 6 are candidates, and each shows with an 80%
            // chance. At least one is always a candidate.
            var count = Mathf.Clamp(Mathf.RoundToInt(bars.Length * glitch), 1, bars.Length);
            var h = (float)Screen.height;
            for (var i = 0; i < bars.Length; i++)
            {
                var bar = bars[i];
                if (bar == null) continue;
                var show = i < count && UnityEngine.Random.value < 0.8f;
                bar.enabled = show;
                if (!show) continue;
                // Heights are in 1080-line units scaled to the screen, so they double at 2160.
                var height = UnityEngine.Random.Range(2f, 6f + 34f * glitch) * h / 1080f;
                // A width delta of 0 with anchors spanning the width makes every bar full width.
                bar.rectTransform.sizeDelta = new Vector2(0f, height);
                bar.rectTransform.anchoredPosition = new Vector2(
                    UnityEngine.Random.Range(-60f, 60f) * glitch, UnityEngine.Random.Range(0f, h));
                var pick = UnityEngine.Random.value;
                var alpha = UnityEngine.Random.Range(0.12f, 0.22f + 0.28f * glitch);
                // Half the bars are red, 35% cyan and 15% near-white.
                bar.color = pick < 0.5f ? new Color(1f, 0.05f, 0.08f, alpha)
                    : pick < 0.85f ? new Color(0f, 0.9f, 1f, alpha * 0.8f)
                    : new Color(1f, 1f, 1f, alpha * 0.6f);
            }
        }

        private static void HideBars()
        {
            if (bars == null) return;
            foreach (var bar in bars)
                if (bar != null && bar.enabled) bar.enabled = false;
        }

        private static bool warming;
        /// <summary>
        /// Switching warming off clears the preview at once, rather than on the next tick.
        /// </summary>
        public static void Warming(bool on)
        {
            warming = on;
            if (!on)
            {
                if (volume != null) volume.weight = 0f;
                HideBars();
            }
        }

        // A global volume for the mixer, the fringing and the warp, and a
        // screen-space canvas for the bars.
        private static void Build()
        {
            var host = new GameObject("ChromeCompany_SanityGlitch");
            // The objects survive scene loads and are built once.
            Object.DontDestroyOnLoad(host);
            // On the same layer as the game's own insanity filter.
            if (HUDManager.Instance != null && HUDManager.Instance.insanityScreenFilter != null)
                host.layer = HUDManager.Instance.insanityScreenFilter.gameObject.layer;
            volume = host.AddComponent<Volume>();
            volume.isGlobal = true;
            // Priority 1002 sits above the Sandevistan grade's 1001.
            volume.priority = 1002f;
            volume.weight = 0f;
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();
            // Added with overrides off, so each effect stays inert until its parameters are set
            // through Override.
            mixer = profile.Add<ChannelMixer>(false);
            fringe = profile.Add<ChromaticAberration>(false);
            warp = profile.Add<LensDistortion>(false);
            volume.sharedProfile = profile;

            // The bars, drawn as an overlay above the world.
            var overlay = new GameObject("ChromeCompany_SanityBars");
            Object.DontDestroyOnLoad(overlay);
            canvas = overlay.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // This draws above overlay canvases with a lower sorting order.
            canvas.sortingOrder = 32000;
            // At least one bar is always built.
            bars = new Image[Mathf.Max(1, Row.glitchBars)];
            for (var i = 0; i < bars.Length; i++)
            {
                var bar = new GameObject("bar", typeof(RectTransform));
                bar.transform.SetParent(overlay.transform, false);
                var image = bar.AddComponent<Image>();
                // The bars never catch clicks meant for the interface.
                image.raycastTarget = false;
                image.enabled = false;
                var rect = image.rectTransform;
                rect.anchorMin = new Vector2(0f, 0f);
                rect.anchorMax = new Vector2(1f, 0f);
                rect.pivot = new Vector2(0.5f, 0.5f);
                bars[i] = image;
            }
        }
    }
}
