using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChromeCompany
{
    /// <summary>
    /// The slot-machine reel of an Arcade landing: the picks' names roll by under the top of the
    /// HUD, each with a tick, slowing from the sheet's first tick gap to its last over the spin,
    /// and stop on the landing's pick. The loadout goes out as it stops; the name stays a moment,
    /// then the reel goes. Timed by the mode UI sheet's reel row.
    /// </summary>
    internal static class ArcadeReel
    {
        private static Sheets.ModeuiRow Row => Sheets.Modeui.Reel;
        private static AudioClip tick;

        public static void Play(int pick, Action then)
        {
            Rig.Instance.StartCoroutine(Spin(pick, then));
        }

        private static IEnumerator Spin(int pick, Action then)
        {
            int count = Sheets.Arcade.All.Length;
            // The ticks are counted first, so the reel can start where its last tick lands on the pick.
            int ticks = 0;
            for (float t = 0f; t < Row.spinFor; ticks++) t += Gap(t);
            int at = ((pick - ticks) % count + count) % count;

            GameObject canvas = GameObject.Find("ChromeCompany_HUD");
            GameObject reel = null;
            TextMeshProUGUI name = null;
            if (canvas != null)
            {
                Color color = new Color(Row.r, Row.g, Row.b, 1f);
                TMP_FontAsset font = Content.Font(HUDManager.Instance != null && HUDManager.Instance.weightCounter != null ? HUDManager.Instance.weightCounter.font : null);
                reel = new GameObject("ChromeCompany_ArcadeReel", typeof(RectTransform));
                RectTransform rect = (RectTransform)reel.transform;
                rect.SetParent(canvas.transform, false);
                rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0.5f, 1f);
                rect.anchoredPosition = new Vector2(Row.x, -Row.y);
                rect.sizeDelta = new Vector2(Row.width, Row.size * 1.4f + Row.blurbSize * 1.6f);
                Image back = reel.AddComponent<Image>();
                back.sprite = Content.Sprite("-", "-");
                back.color = new Color(0f, 0f, 0f, 0.6f);
                back.raycastTarget = false;
                NewText(rect, font, color, Row.blurbSize, 0f, Row.blurbSize * 1.6f).text = "ARCADE";
                name = NewText(rect, font, color, Row.size, -Row.blurbSize * 1.6f, Row.size * 1.4f);
            }

            for (float t = 0f; t < Row.spinFor; )
            {
                at = (at + 1) % count;
                if (name != null) name.text = Sheets.Arcade.All[at].name.ToUpperInvariant();
                Tick();
                float gap = Gap(t);
                t += gap;
                yield return new WaitForSecondsRealtime(gap);
            }
            if (name != null) name.text = Sheets.Arcade.All[pick].name.ToUpperInvariant();
            then();
            yield return new WaitForSecondsRealtime(Row.holdFor);
            if (reel != null) UnityEngine.Object.Destroy(reel);
        }

        // The gap after a tick at this point of the spin, easing out from the first gap to the last.
        private static float Gap(float t)
        {
            float done = Row.spinFor > 0f ? Mathf.Clamp01(t / Row.spinFor) : 1f;
            return Mathf.Max(0.01f, Mathf.Lerp(Row.tickFirst, Row.tickLast, done * done));
        }

        // A short dry click on the HUD's audio, made once.
        private static void Tick()
        {
            if (HUDManager.Instance == null || HUDManager.Instance.UIAudio == null) return;
            if (tick == null)
            {
                var d = new float[1323];
                for (int i = 0; i < d.Length; i++)
                    d[i] = Mathf.Sin(i * 0.32f) * Mathf.Exp(-i / 160f);
                tick = AudioClip.Create("ChromeCompany_ReelTick", d.Length, 1, 44100, false);
                tick.SetData(d, 0);
            }
            HUDManager.Instance.UIAudio.PlayOneShot(tick, Row.volume);
        }

        private static TextMeshProUGUI NewText(RectTransform parent, TMP_FontAsset font, Color color, float size, float y, float height)
        {
            var text = BreachHud.NewText(parent, font, color, size, TextAlignmentOptions.Center);
            RectTransform rt = text.rectTransform;
            rt.anchorMin = new Vector2(0f, 1f);
            rt.anchorMax = new Vector2(1f, 1f);
            rt.pivot = new Vector2(0.5f, 1f);
            rt.anchoredPosition = new Vector2(0f, y);
            rt.sizeDelta = new Vector2(0f, height);
            return text;
        }
    }
}
