using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    /// <summary>
    /// The HUD restyle: a chat log the game never had, the inventory slots moved, scaled and
    /// tinted, the compass tinted, and the game's own chat and clock hidden.
    /// </summary>
    static class GameHud
    {
        /// <summary>
        /// Every read goes through the sheet's current HUD row, so a change to the sheet takes
        /// effect on the next frame without a rebuild.
        /// </summary>
        static GamehudRow Row => Gamehud.Hud;
        static TextMeshProUGUI text;

        /// <summary>Where the bottom slots were pushed this late frame.</summary>
        public static float SlotOffset, SlotRise;
        public static int CompassTinted, Logged, SlotsTinted;

        /// <summary>
        /// Must run before Tick, which does nothing while the text is still null.
        /// </summary>
        public static void Build(Transform canvas, TMP_FontAsset font)
        {
            GameObject chat = new GameObject("chat_log", typeof(RectTransform));
            chat.transform.SetParent(canvas, false);
            text = chat.AddComponent<TextMeshProUGUI>();
            if (font != null) text.font = font;
            text.fontSize = Row.chatSize;
            text.color = new Color(Row.chatR, Row.chatG, Row.chatB, 1f);
            text.alignment = TextAlignmentOptions.BottomLeft;
            text.raycastTarget = false;
            text.richText = true;
            text.enableWordWrapping = true;
            text.overflowMode = TextOverflowModes.Overflow;
            // A negative line spacing packs the log tighter than the font's own leading.
            text.lineSpacing = -18;
            RectTransform rt = text.rectTransform;
            // Pivot and anchors share the bottom-left corner, so chatX and chatY are distances
            // from that corner and the box grows upward.
            rt.pivot = rt.anchorMin = rt.anchorMax = new Vector2(0, 0);
            rt.anchoredPosition = new Vector2(Row.chatX, Row.chatY);
            // Overflow mode lets lines past this box spill out instead of being cut off.
            rt.sizeDelta = new Vector2(620, 200);
        }

        static readonly List<string> lines = new List<string>();
        static readonly List<float> saidAt = new List<float>();
        /// <summary>
        /// Only the immediately previous line is checked, so the same message twice in a row is
        /// logged once, but A, B, A keeps all three.
        /// </summary>
        static string last = "";

        /// <summary>What was captured last.</summary>
        public static string LastLine = "none";

        /// <summary>
        /// Every message into the game's chat passes through AddChatMessage. Postfix, so the
        /// game's own message is already committed by the time it is copied.
        /// </summary>
        [HarmonyPatch(typeof(HUDManager), "AddChatMessage")]
        static class ChatPatch
        {
            static void Postfix(string chatMessage, string nameOfUserWhoTyped)
            {
                try
                {
                    if (string.IsNullOrEmpty(chatMessage)) return;
                    // Rich-text tags are stripped here so the game's own markup can't restyle the
                    // log, and a message of only tags ends up empty and is dropped.
                    string line = Regex.Replace(chatMessage, "<.*?>", "").Trim();
                    if (!string.IsNullOrEmpty(nameOfUserWhoTyped)) line = nameOfUserWhoTyped + ": " + line;
                    if (line.Length == 0 || line == last) return;
                    last = line;
                    LastLine = line;
                    Logged++;
                    lines.Add(line);
                    saidAt.Add(Time.unscaledTime);
                    // lines and saidAt are parallel lists and must be trimmed together. A sheet
                    // value of zero or less still keeps one line.
                    while (lines.Count > Mathf.Max(1, Row.chatLines)) { lines.RemoveAt(0); saidAt.RemoveAt(0); }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Stays at -1 until LateTick has measured the slots, so until then the log sits at the
        /// sheet's chatY.
        /// </summary>
        public static float SlotTop = -1f;

        /// <summary>
        /// Lines fade out one at a time once they are older than the sheet's chat time.
        /// </summary>
        public static void Tick(PlayerControllerB player, bool show)
        {
            if (text == null) return;
            float now = Time.unscaledTime;
            var sb = new StringBuilder();
            for (int i = 0; i < lines.Count; i++)
            {
                // Unscaled time, so pausing or slowing the game doesn't stop lines from ageing.
                float age = now - saidAt[i];
                if (age > Row.chatSeconds) continue;
                // The last 1.5 seconds are the fade. With a chat time of 10, a line 9 seconds old
                // gets alpha 255 × 1/1.5 clamped to 1, so 255, and at 9.75 seconds it gets 255 ×
                // 0.25/1.5 ≈ 43, which is 2B in hex.
                int alpha = Mathf.RoundToInt(255f * Mathf.Clamp01((Row.chatSeconds - age) / 1.5f));
                // A zero-width space after every '<' keeps text a player typed from being read as
                // a tag, while the alpha tag in front still works.
                sb.Append("<alpha=#").Append(alpha.ToString("X2")).Append('>')
                  .Append(lines[i].Replace("<", "<\u200B")).Append('\n');
            }
            // What is being typed, read from the game's own chat input field.
            HUDManager h = HUDManager.Instance;
            // The line being typed shows at full alpha with a trailing underscore as a cursor, and
            // it shows even when show is false.
            if (player != null && player.isTypingChat && h != null && h.chatTextField != null)
                sb.Append("<alpha=#FF>> ").Append(h.chatTextField.text.Replace("<", "<\u200B")).Append('_');

            // Stack the log above the slots when the sheet asks for it and their top is known.
            float want = Row.chatAboveSlots > 0 && SlotTop > 0 ? SlotTop + Row.chatAboveSlots : Row.chatY;
            // Moving the rect only when it is more than half a pixel off avoids dirtying the
            // layout every frame.
            if (Mathf.Abs(text.rectTransform.anchoredPosition.y - want) > 0.5f)
                text.rectTransform.anchoredPosition = new Vector2(Row.chatX, want);

            string next = sb.ToString().TrimEnd('\n');
            // Assigning only on change spares TextMeshPro a regeneration of its mesh each frame.
            if (text.text != next) text.text = next;
            bool open = show || (player != null && player.isTypingChat);
            if (text.enabled != open) text.enabled = open;
        }

        /// <summary>
        /// Runs AFTER the game's own late update every frame.
        /// </summary>
        public static void LateTick()
        {
            HUDManager h = HUDManager.Instance;
            if (h == null) return;
            // The local player can be null in menus and while loading. Every player step below
            // checks for that.
            PlayerControllerB player = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;

            if (player != null && Row.hideVisor && player.localVisor != null && player.localVisor.gameObject.activeSelf)
                player.localVisor.gameObject.SetActive(false);
            // Re-asserted every frame, since the game can show the arms again.
            if (player != null && Row.hideArms && player.thisPlayerModelArms != null && player.thisPlayerModelArms.enabled)
                player.thisPlayerModelArms.enabled = false;

            // The game's own chat transcript goes.
            if (h.Chat != null && h.Chat.canvasGroup != null)
                h.Chat.canvasGroup.alpha = 0f;
            // The game's clock is hidden on every frame because its own update turns it back on.
            if (h.Clock != null && h.Clock.canvasGroup != null)
                h.Clock.canvasGroup.alpha = 0f;

            if (h.Inventory != null && h.Inventory.canvasGroup != null)
            {
                Transform slots = h.Inventory.canvasGroup.transform;
                Vector3 v = Vector3.one * Row.slotScale;
                // Scale comes before the slots are measured below, so the positions are read off
                // the frames at their new size.
                if (slots.localScale != v) slots.localScale = v;
            }

            // The sheet's own position first; otherwise centre the slots under the compass.
            if (Row.slotX >= 0 && h.itemSlotIconFrames != null && h.Inventory != null && h.Inventory.canvasGroup != null)
            {
                // The slots are placed by measuring where they are now and moving them by the
                // difference, so the move holds no matter what the game's layout puts in between.
                Transform group = h.Inventory.canvasGroup.transform;
                // Measure against the root canvas, not the nearest one.
                Canvas own = group.GetComponentInParent<Canvas>();
                RectTransform hudRect = own != null ? own.rootCanvas.transform as RectTransform : null;
                if (hudRect != null && hudRect.rect.width > 1f)
                {
                    // These pixel offsets are against a 1920x1080 reference.
                    // The canvas scales with the window, so scale them with it.
                    float px = hudRect.rect.width / 1920f, py = hudRect.rect.height / 1080f;
                    // Where the frames ARE right now, read out of the frames themselves.
                    float left = float.MaxValue, bottom = float.MaxValue, top = float.MinValue;
                    var corners = new Vector3[4];
                    foreach (Image f in h.itemSlotIconFrames)
                    {
                        if (f == null) continue;
                        f.rectTransform.GetWorldCorners(corners);
                        foreach (Vector3 world in corners)
                        {
                            Vector3 p = hudRect.InverseTransformPoint(world);
                            if (p.x < left) left = p.x;
                            if (p.y < bottom) bottom = p.y;
                            if (p.y > top) top = p.y;
                        }
                    }
                    // Fails when no frame was measured, and the extremes are then still at their
                    // start values.
                    if (top > bottom)
                    {
                        // The sheet's slot position in 1920×1080 units, mapped to this canvas. For
                        // example, slotX 100 on a 3840-wide canvas is 200 units from the left
                        // edge.
                        float px0 = hudRect.rect.xMin + Row.slotX * px, py0 = hudRect.rect.yMin + Row.slotY * py;
                        float ox = px0 - left, oy = py0 - bottom;
                        SlotOffset = ox;
                        SlotRise = oy;
                        // Half a pixel either way is the same place, and the guard keeps one
                        // wild frame from flinging them away.
                        if (Mathf.Abs(ox) > 0.5f || Mathf.Abs(oy) > 0.5f)
                            if (Mathf.Abs(ox) < 4000f && Mathf.Abs(oy) < 2000f)
                                group.position += hudRect.TransformVector(new Vector3(ox, oy, 0f));
                        // The top of the slots - the chat log stacks up from this line.
                        SlotTop = Row.slotY + (top - bottom) / Mathf.Max(0.0001f, py);
                    }
                }
            }
            else if (Row.slotCentre && h.itemSlotIconFrames != null && h.Inventory != null && h.Inventory.canvasGroup != null)
            {
                // Centres the slots only along x, with an optional lift above the compass. Used
                // when no sheet position is set.
                Transform group = h.Inventory.canvasGroup.transform;
                Canvas own = group.GetComponentInParent<Canvas>();
                RectTransform hudRect = own != null ? own.rootCanvas.transform as RectTransform : null;
                if (hudRect != null)
                {
                    float left = float.MaxValue, right = float.MinValue;
                    var corners = new Vector3[4];
                    foreach (Image f in h.itemSlotIconFrames)
                    {
                        if (f == null) continue;
                        f.rectTransform.GetWorldCorners(corners);
                        foreach (Vector3 world in corners)
                        {
                            float x = hudRect.InverseTransformPoint(world).x;
                            if (x < left) left = x;
                            if (x > right) right = x;
                        }
                    }
                    // When no frame was measured, right stays below left and the offset is zero.
                    float off = right > left ? hudRect.rect.center.x - (left + right) * 0.5f : 0f;
                    SlotOffset = off;
                    if (Mathf.Abs(off) > 0.5f && Mathf.Abs(off) < 2000f)
                        group.position += hudRect.TransformVector(new Vector3(off, 0f, 0f));

                    // Height: seat the slots' lowest pixel a gap above the compass's highest.
                    if (Row.slotGap > 0f && h.compassImage != null && right > left)
                    {
                        float slotLow = float.MaxValue, compassHigh = float.MinValue;
                        foreach (Image f in h.itemSlotIconFrames)
                        {
                            if (f == null) continue;
                            f.rectTransform.GetWorldCorners(corners);
                            foreach (Vector3 world in corners) slotLow = Mathf.Min(slotLow, hudRect.InverseTransformPoint(world).y);
                        }
                        h.compassImage.rectTransform.GetWorldCorners(corners);
                        foreach (Vector3 world in corners) compassHigh = Mathf.Max(compassHigh, hudRect.InverseTransformPoint(world).y);
                        float rise = compassHigh + Row.slotGap - slotLow;
                        SlotRise = rise;
                        // The cap of 800 keeps a bad measurement from throwing the row off screen.
                        if (Mathf.Abs(rise) > 0.5f && Mathf.Abs(rise) < 800f)
                            group.position += hudRect.TransformVector(new Vector3(0f, rise, 0f));
                    }
                }
            }

            if (Row.compassTint && h.compassImage != null)
            {
                Color tint = new Color(Row.slotR, Row.slotG, Row.slotB, Row.compassAlpha);
                // The counters only go up on a real change, so they count how often something else
                // put the colour back.
                if (h.compassImage.color != tint) { h.compassImage.color = tint; CompassTinted++; }
            }

            // Inventory - only colour the slot frames.
            if (h.itemSlotIconFrames != null)
            {
                Color tint = new Color(Row.slotR, Row.slotG, Row.slotB, Row.slotAlpha);
                foreach (Image i in h.itemSlotIconFrames)
                    if (i != null && i.color != tint) { i.color = tint; SlotsTinted++; }
            }

        }
    }

    /// <summary>
    /// Scrolls the terminal's own scrollbar by the mouse wheel, a step per notch derived from
    /// the handle's size, so one notch moves about a page times the sheet's factor.
    /// </summary>
    [HarmonyPatch(typeof(PlayerControllerB), "ScrollMouse_performed")]
    static class TerminalScrollPatch
    {
        public static int Scrolled;

        static bool Prefix(PlayerControllerB __instance, InputAction.CallbackContext context)
        {
            try
            {
                float factor = Gamehud.Hud.terminalScroll;
                // A factor of zero or less, or being outside the terminal, leaves the game's own
                // handler to run.
                if (factor <= 0f || !__instance.inTerminalMenu || __instance.terminalScrollVertical == null) return true;
                var bar = __instance.terminalScrollVertical;
                float page = bar.size;                         // one page = the handle's own size
                // A handle that nearly fills the bar means there is almost nothing to scroll, so
                // the game's handler takes it.
                if (page <= 0.001f || page >= 0.999f) return true;

                float notches = context.ReadValue<float>();
                // Returning false here swallows zero-delta events inside the terminal.
                if (Mathf.Approximately(notches, 0f)) return false;

                // Scroll fraction per page is page/(1-page). With a handle of 0.25 and a factor of
                // 1, the step is 0.25/0.75 ≈ 0.333, which is the ceiling. The floor of 0.005 keeps
                // very long text moving.
                float v = Mathf.Clamp(factor * page / (1f - page), 0.005f, 1f / 3f);
                // Only the sign of the wheel value is used, so each event moves one step whatever
                // its size.
                bar.value = Mathf.Clamp01(bar.value + Mathf.Sign(notches) * v);
                Scrolled++;
                Last = "handle " + page.ToString("0.00") + " of the bar, step " + v.ToString("0.000");
                return false;
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Terminal scroll: " + e.Message); return true; }
        }

        public static string Last = "never";
    }
}
