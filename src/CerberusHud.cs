using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChromeCompany
{
    /// <summary>
    /// The Cerberus fight's screen: while the mech is on the moon, the rogue AI's taunts come up on
    /// the HUD now and then, and now and then one of the HUD's own parts glitches, jumping about
    /// and flickering for a moment. Timed by the Cerberus sheet; the parts are the HUD sheet's.
    /// </summary>
    internal static class CerberusHud
    {
        public static int Taunts, Glitches;
        public static string LastTaunt = "none", LastGlitch = "none";

        /// <summary>Every part glitched so far, by its HUD sheet id.</summary>
        public static string AllGlitched => glitched.Count > 0 ? string.Join(", ", glitched) : "none";

        private static Sheets.CerberusRow Row => Sheets.Cerberus.Mk2;

        private static readonly List<string> glitched = new List<string>();
        private static TextMeshProUGUI line;
        private static float tauntAt = -1f, tauntEnds, glitchAt = -1f, glitchEnds;
        private static RectTransform part;
        private static Vector2 rest;
        private static CanvasGroup flicker;

        /// <summary>Run every frame while the mech is here: builds the line once, then times the
        /// taunts and the glitches.</summary>
        public static void Ensure()
        {
            float now = Time.time;
            if (line == null)
            {
                GameObject canvas = GameObject.Find("ChromeCompany_HUD");
                if (canvas == null) return;
                var go = new GameObject("ChromeCompany_CerberusTaunt", typeof(RectTransform));
                go.transform.SetParent(canvas.transform, false);
                line = go.AddComponent<TextMeshProUGUI>();
                TMP_FontAsset font = Content.Font(HUDManager.Instance != null && HUDManager.Instance.weightCounter != null ? HUDManager.Instance.weightCounter.font : null);
                if (font != null) line.font = font;
                line.fontSize = Row.tauntSize;
                line.color = new Color(1f, 0.16f, 0.1f, 1f);
                line.alignment = TextAlignmentOptions.Center;
                line.raycastTarget = false;
                line.enableWordWrapping = false;
                line.overflowMode = TextOverflowModes.Overflow;
                RectTransform rt = line.rectTransform;
                rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
                rt.anchoredPosition = new Vector2(0f, -200f);
                rt.sizeDelta = new Vector2(1200f, Row.tauntSize * 2f);
                line.enabled = false;
                if (tauntAt < 0f) tauntAt = now + Random.Range(Row.tauntMin, Row.tauntMax);
                if (glitchAt < 0f) glitchAt = now + Random.Range(Row.glitchMin, Row.glitchMax);
            }

            if (now >= tauntAt)
            {
                string[] said = Row.taunts.Split('|');
                LastTaunt = said[Random.Range(0, said.Length)];
                line.text = LastTaunt;
                Taunts++;
                tauntEnds = now + Row.tauntFor;
                tauntAt = tauntEnds + Random.Range(Row.tauntMin, Row.tauntMax);
            }
            line.enabled = now < tauntEnds;

            if (now >= glitchAt)
            {
                Mend();
                var seen = new List<RectTransform>();
                foreach (Sheets.HudRow row in Sheets.Hud.All)
                {
                    Transform t = line.transform.parent.Find(row.id);
                    if (t != null && t.gameObject.activeInHierarchy)
                        foreach (Graphic g in t.GetComponentsInChildren<Graphic>())
                            if (g.enabled) { seen.Add((RectTransform)t); break; }
                }
                if (seen.Count > 0)
                {
                    part = seen[Random.Range(0, seen.Count)];
                    rest = part.anchoredPosition;
                    flicker = part.GetComponent<CanvasGroup>();
                    if (flicker == null) flicker = part.gameObject.AddComponent<CanvasGroup>();
                    LastGlitch = part.name;
                    if (!glitched.Contains(LastGlitch)) glitched.Add(LastGlitch);
                    Glitches++;
                    glitchEnds = now + Row.glitchFor;
                }
                glitchAt = now + Row.glitchFor + Random.Range(Row.glitchMin, Row.glitchMax);
            }
            if (part != null && now < glitchEnds)
            {
                part.anchoredPosition = rest + new Vector2(Random.Range(-30f, 30f), Random.Range(-12f, 12f));
                flicker.alpha = Random.value < 0.3f ? 0f : 1f;
            }
            else Mend();
        }

        /// <summary>Takes the line off the HUD, puts a glitched part back and starts the timers
        /// afresh for the next mech.</summary>
        public static void Remove()
        {
            Mend();
            if (line != null) Object.Destroy(line.gameObject);
            line = null;
            tauntAt = glitchAt = -1f;
            tauntEnds = 0f;
        }

        private static void Mend()
        {
            if (part != null)
            {
                part.anchoredPosition = rest;
                flicker.alpha = 1f;
            }
            part = null;
        }
    }
}
