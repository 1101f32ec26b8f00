/*
 * Adds a title line to the main menu under the biggest visible Image whose name matches the menu
 * sheet's subtitle row, and keeps a text Report of what it found or why it stopped. Add stores the
 * line and its camera in shared statics that Where reads, so Where answers "no line" until Add has
 * placed one. Survey and Where only build diagnostic strings: each screen position is given as
 * fractions of the screen measured from the top-left corner. Add attaches a MenuSubtitleFollow to
 * the new line, handing it the image, the line and the sheet's y value.
 */
using System.Collections.Generic;
using ChromeCompany.Sheets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChromeCompany
{
    // A title line added to the main menu, beside the biggest visible image of
    // the name the menu sheet gives, and kept in step with it.
    internal static class MenuSubtitle
    {
        // The added line and the camera it is seen through.
        private static RectTransform Line;
        /// <summary>
        /// Null for a screen-space overlay canvas, because WorldToScreenPoint expects a null camera
        /// there.
        /// </summary>
        private static Camera LineCamera;
        public static string Report = "not added";

        // The biggest visible graphics on screen, with their corners as
        // fractions from the top-left.
        public static string Survey()
        {
            // Each key is the graphic's share of the screen area, used only for sorting.
            var found = new List<KeyValuePair<float, string>>();
            var corners = new UnityEngine.Vector3[4];
            foreach (Graphic g in UnityEngine.Object.FindObjectsOfType<Graphic>())
            {
                if (!g.isActiveAndEnabled || g.canvas == null) continue;
                // Overlay canvases need a null camera; other canvases map points through their
                // world camera.
                Camera cam = g.canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : g.canvas.worldCamera;
                g.rectTransform.GetWorldCorners(corners);
                // Corner 1 is top-left and corner 3 is bottom-right, so a 960 by 540 graphic on a
                // 1920 by 1080 screen gives a share of 0.25.
                Vector2 a = RectTransformUtility.WorldToScreenPoint(cam, corners[1]), b = RectTransformUtility.WorldToScreenPoint(cam, corners[3]);
                float share = Mathf.Abs((b.x - a.x) * (a.y - b.y)) / (Screen.width * (float)Screen.height);
                Image img = g as Image;
                found.Add(new KeyValuePair<float, string>(share,
                    Path(g.transform) + " <" + g.GetType().Name + (img != null && img.sprite != null ? " " + img.sprite.name : "") + "> "
                    + (a.x / Screen.width).ToString("0.00") + "," + (1f - a.y / Screen.height).ToString("0.00") + "-"
                    + (b.x / Screen.width).ToString("0.00") + "," + (1f - b.y / Screen.height).ToString("0.00")
                    + " alpha " + g.color.a.ToString("0.0") + " canvas " + g.canvas.name + "/" + g.canvas.renderMode));
            }
            // Sorted from biggest to smallest, and only the first 22 are listed.
            found.Sort((x, y) => y.Key.CompareTo(x.Key));
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < found.Count && i < 22; i++) text.Append("\n    " + found[i].Value);
            return text.ToString();
        }

        public static string Where()
        {
            if (Line == null) return "no line";
            var corners = new Vector3[4];
            Line.GetWorldCorners(corners);
            // Midpoint of the line's top edge, since corners 1 and 2 are top-left and top-right.
            Vector2 centre = RectTransformUtility.WorldToScreenPoint(LineCamera, (corners[1] + corners[2]) * 0.5f);
            return (centre.x / Screen.width).ToString("0.00") + "," + (1f - centre.y / Screen.height).ToString("0.00");
        }

        public static void Add()
        {
            MenuRow sub = Menu.Subtitle;
            // A subtitle text of "-" turns the line off.
            if (sub.text == "-") { Report = "none (menu.subtitle text is -)"; return; }

            // The biggest visible image of the given name.
            RectTransform under = null;
            float biggest = 0f;
            System.Text.StringBuilder seen = new System.Text.StringBuilder();
            // Inactive images are included so the report lists them, but they are skipped before
            // being chosen.
            foreach (Image image in Object.FindObjectsOfType<Image>(true))
            {
                if (image.name != sub.under) continue;
                var corners = new Vector3[4];
                image.rectTransform.GetWorldCorners(corners);
                // Area in world units from the bottom-left and top-right corners; since biggest
                // starts at 0, an image of zero area is never chosen.
                float area = Mathf.Abs((corners[2].x - corners[0].x) * (corners[2].y - corners[0].y));
                seen.Append(" [" + Path(image.transform) + " active " + image.gameObject.activeInHierarchy
                    + " shown " + image.enabled + " area " + area.ToString("0") + "]");
                if (!image.gameObject.activeInHierarchy || !image.enabled) continue;
                if (area > biggest) { biggest = area; under = image.rectTransform; }
            }
            if (under == null) { Report = "no visible menu image called " + sub.under + ";" + seen; return; }
            Transform parent = under.parent;
            // One line per parent, so a repeated call adds nothing and leaves the earlier Report
            // unchanged.
            if (parent.Find("ChromeCompany_Subtitle") != null) return;

            var corners2 = new Vector3[4];
            under.GetWorldCorners(corners2);
            // Midpoint of the image's bottom edge, where the top of the line is put.
            Vector3 bottomCentre = (corners2[0] + corners2[3]) * 0.5f;

            var row = new GameObject("ChromeCompany_Subtitle", typeof(RectTransform));
            RectTransform rect = (RectTransform)row.transform;
            rect.SetParent(parent, false);
            rect.SetSiblingIndex(under.GetSiblingIndex() + 1);
            rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
            // The top-centre pivot makes the line hang down from the bottom edge of the image.
            rect.pivot = new Vector2(0.5f, 1f);
            // Height is 1.6 times the font size, so a size of 30 gives 48.
            rect.sizeDelta = new Vector2(900f, sub.size * 1.6f);
            rect.localScale = UnityEngine.Vector3.one;
            rect.localRotation = UnityEngine.Quaternion.identity;
            rect.position = bottomCentre;
            row.AddComponent<MenuSubtitleFollow>().Begin(under, rect, sub.y);

            var title = row.AddComponent<TextMeshProUGUI>();
            TextMeshProUGUI face = Object.FindObjectOfType<TextMeshProUGUI>();
            // The font of some existing menu text is passed to Content.Font; the check against
            // title skips the new line's own component.
            TMP_FontAsset font = Content.Font(face != null && face != title ? face.font : null);
            if (font != null) title.font = font;
            title.text = sub.text;
            title.fontSize = sub.size;
            title.alignment = TextAlignmentOptions.Top;
            title.enableWordWrapping = false;
            title.raycastTarget = false;
            title.characterSpacing = 8f;
            title.color = new Color(sub.r, sub.g, sub.b, 1f);
            // Where the line landed on screen, for the report.
            rect.GetWorldCorners(corners2);
            // Same camera rule as in Survey.
            Camera lineCamera = title.canvas != null && title.canvas.renderMode != RenderMode.ScreenSpaceOverlay ? title.canvas.worldCamera : null;
            Vector2 line = RectTransformUtility.WorldToScreenPoint(lineCamera, (corners2[1] + corners2[2]) * 0.5f);
            Line = rect; LineCamera = lineCamera;
            Report = "added beside " + Path(under) + ", top of the line on screen at "
                + (line.x / Screen.width).ToString("0.00") + "," + (1f - line.y / Screen.height).ToString("0.00")
                + " (fractions from the top-left), font " + (title.font != null ? title.font.name : "none") + ";" + seen;
        }

        private static string Path(Transform t)
        {
            string p = t.name;
            // Builds the path from the root down, joining each name to its parent's with a slash.
            for (Transform up = t.parent; up != null; up = up.parent) p = up.name + "/" + p;
            return p;
        }
    }
}
