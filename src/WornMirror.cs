using ChromeCompany.Sheets;
using static ChromeCompany.Sheets.Launchers;
using GameNetcodeStuff;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

namespace ChromeCompany
{
    // Checking the worn weapons without leaving the orbit.
    //
    // The mirror puts a second view in the corner of the screen, seen from a
    // camera somewhere around your own body: your body and your weapon are
    // drawn into that picture only.
    //
    // The keys listed beside the picture tune the weapon's model live, and M
    // cycles where the camera sits.
    internal static class WornMirror
    {
        public static bool On;
        public static string Last = "off";

        static readonly string[] Angles = { "front", "right side", "left side", "behind", "close on the hand" };
        /// <summary>
        /// -1 never equals a weapon code, so the next Tick always rebuilds.
        /// </summary>
        static int viewCode = -1; // the weapon the picture is currently built around
        static readonly Dictionary<int, WornRow> sheet = new Dictionary<int, WornRow>(); // the sheet's own numbers, before tuning
        static readonly List<Renderer> hidden = new List<Renderer>();

        static Camera cam;
        static RenderTexture picture;
        static GameObject canvas;
        static TextMeshProUGUI help;
        static WornView view;
        static int angle;
        static bool hooked;
        static ShadowCastingMode bodyWas;
        /// <summary>
        /// Makes sure the body state saved in Begin is put back only once, by End.
        /// </summary>
        static bool shown; // our body was switched on for the mirror's draw

        /// <summary>
        /// Turning off removes the view and hides the camera and canvas. They are kept and reused
        /// when the mirror is turned on again.
        /// </summary>
        public static string Toggle()
        {
            On = !On;
            if (!On) Stop();
            Last = On ? "on" : "off";
            return On ? "Mirror on: your body and weapon, as the others see them, are in the corner of the "
                + "screen. Draw each weapon to check it; the keys are listed beside the picture. Type DEV MIRROR "
                + "again to close it." : "Mirror off.";
        }

        static void Stop()
        {
            if (view != null) UnityEngine.Object.Destroy(view.gameObject);
            view = null;
            viewCode = -1;
            if (cam != null) cam.enabled = false;
            if (canvas != null) canvas.SetActive(false);
            Worn.SetLocal(null, null);
        }

        // Called from the sheet after it has been read, so the weapon in your hand is the one shown.
        public static void Tick(Rig rig)
        {
            if (!On) return;
            try
            {
                PlayerControllerB player = rig.Player;
                if (player == null || player.isPlayerDead) { Stop(); return; }

                // Build creates the camera and canvas once, but reapplies the culling mask every
                // Tick, so it follows any change of layers.
                Build(player);
                // A code of 0 or less means no weapon is drawn. Otherwise the code is one more
                // than the weapon's index in Worn.All.
                int code = Worn.CodeOf(rig);
                // Keys runs before the rebuild check, so a tune that sets viewCode to -1 shows in
                // this same Tick.
                Keys(code);

                // Rebuild when the weapon changes, and when the tune did.
                if (code != viewCode || view == null && code > 0)
                {
                    if (view != null) UnityEngine.Object.Destroy(view.gameObject);
                    view = null;
                    viewCode = code;
                    if (code > 0)
                    {
                        // Only the first sighting of a code is stored, so this keeps the numbers
                        // as they were before any tuning.
                        if (!sheet.ContainsKey(code)) sheet[code] = Sheets.Worn.All[code - 1];
                        view = new GameObject("ChromeCompany_WornMirror").AddComponent<WornView>();
                        view.Begin(player, Sheets.Worn.All[code - 1]);
                    }
                    Worn.SetLocal(player, view);
                }

                Place(player);
                help.text = Help(code);
            }
            catch (Exception e)
            {
                Last = "failed: " + e.Message;
                Plugin.Log.LogWarning("Mirror: " + e.Message);
            }
        }

        static void Build(PlayerControllerB player)
        {
            if (cam == null)
            {
                // 960x640 is drawn into a 720x480 rect. Both are 3:2, so the picture is scaled but
                // not stretched.
                picture = new RenderTexture(960, 640, 24) { name = "ChromeCompany_Mirror" };

                // A whole camera, copied from the main one so it keeps its settings.
                GameObject eye = new GameObject("ChromeCompany_MirrorCamera");
                UnityEngine.Object.DontDestroyOnLoad(eye); // kept across scene loads
                cam = eye.AddComponent<Camera>();
                Camera main = player.gameplayCamera;
                cam.CopyFrom(main);

                // HDRP keeps its camera settings in a component of their own, which
                // CopyFrom does not bring over.
                HDAdditionalCameraData hd = eye.AddComponent<HDAdditionalCameraData>();
                HDAdditionalCameraData mainHd = main.GetComponent<HDAdditionalCameraData>();
                if (mainHd != null) mainHd.CopyTo(hd);

                cam.targetTexture = picture;
                cam.fieldOfView = 50f;
                cam.nearClipPlane = 0.05f;
                // A lower depth makes this camera render before the main one.
                cam.depth = main.depth - 1f;
            }

            // Everything the main camera sees plus your body's layer, without the first-person arms.
            int mask = player.gameplayCamera.cullingMask;
            // Your own body's layer is added to the mask. For layer 23 that sets bit 1 << 23.
            if (player.thisPlayerModel != null) mask |= 1 << player.thisPlayerModel.gameObject.layer;
            // The arms' layer is removed only when it differs from the body's; otherwise the body
            // would drop out too.
            if (player.thisPlayerModelArms != null
                && (player.thisPlayerModel == null || player.thisPlayerModelArms.gameObject.layer != player.thisPlayerModel.gameObject.layer))
                mask &= ~(1 << player.thisPlayerModelArms.gameObject.layer);
            // The visor sits in front of the face, so its layer is left out unless the body shares it.
            if (player.localVisor != null
                && player.localVisor.gameObject.layer != 0
                && (player.thisPlayerModel == null || player.localVisor.gameObject.layer != player.thisPlayerModel.gameObject.layer))
                mask &= ~(1 << player.localVisor.gameObject.layer);
            cam.cullingMask = mask;
            cam.enabled = true;

            // Your body is switched on for the mirror's own render only, and
            // restored after it.
            if (!hooked)
            {
                RenderPipelineManager.beginCameraRendering += Begin;
                RenderPipelineManager.endCameraRendering += End;
                hooked = true;
            }

            if (canvas == null)
            {
                canvas = new GameObject("ChromeCompany_Mirror");
                UnityEngine.Object.DontDestroyOnLoad(canvas);
                Canvas c = canvas.AddComponent<Canvas>();
                c.renderMode = RenderMode.ScreenSpaceOverlay;
                c.sortingOrder = 38;
                CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
                scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                scaler.referenceResolution = new Vector2(1920f, 1080f);
                scaler.matchWidthOrHeight = 0.5f;

                GameObject pic = new GameObject("picture", typeof(RectTransform));
                pic.transform.SetParent(canvas.transform, false);
                RawImage image = pic.AddComponent<RawImage>();
                image.texture = picture;
                image.raycastTarget = false;
                // Top right corner.
                RectTransform picRect = (RectTransform)pic.transform;
                picRect.pivot = new Vector2(1f, 1f);
                picRect.anchorMax = picRect.anchorMin = new Vector2(1f, 1f);
                // The picture sits 20 px in from the top right corner. The help text's -510 is 20
                // + 480 + a 10 px gap below it.
                picRect.anchoredPosition = new Vector2(-20f, -20f);
                picRect.sizeDelta = new Vector2(720f, 480f);

                GameObject text = new GameObject("help", typeof(RectTransform));
                text.transform.SetParent(canvas.transform, false);
                help = text.AddComponent<TextMeshProUGUI>();
                TMP_FontAsset font = Content.Font(HUDManager.Instance != null && HUDManager.Instance.weightCounter != null
                    ? HUDManager.Instance.weightCounter.font : null);
                if (font != null) help.font = font;
                help.fontSize = 17f;
                help.color = new Color(1f, 0.85f, 0.3f, 1f);
                help.raycastTarget = false;
                help.enableWordWrapping = false;
                help.alignment = TextAlignmentOptions.TopLeft;
                RectTransform textRect = (RectTransform)text.transform;
                textRect.pivot = new Vector2(1f, 1f);
                textRect.anchorMax = textRect.anchorMin = new Vector2(1f, 1f);
                textRect.anchoredPosition = new Vector2(-20f, -510f);
                textRect.sizeDelta = new Vector2(720f, 300f);
            }
            canvas.SetActive(true);
        }

        static void Place(PlayerControllerB player)
        {
            // Around whatever is being held, so both hands are in the picture.
            Transform body = player.transform;
            Transform holder = player.serverItemHolder;
            // Aims at the holder's parent, so both hands are in frame. With no holder, it aims 1.2
            // m above the body's origin.
            Vector3 hold = holder != null ? (holder.parent != null ? holder.parent.position : holder.position) : body.position + Vector3.up * 1.2f;
            Vector3 fwd = body.forward;
            Vector3 right = body.right;
            Vector3 up = Vector3.up;

            Vector3 eye;
            // The cases follow the order of Angles.
            switch (angle)
            {
                case 1: eye = hold + right * 1.6f + fwd * 0.2f + up * 0.15f; break;       // right side
                case 2: eye = hold - right * 1.9f + fwd * 0.2f + up * 0.15f; break;       // left side
                case 3: eye = hold - fwd * 1.7f + right * 0.5f + up * 0.45f; break;       // behind, over the shoulder
                case 4: eye = hold + right * 0.55f + fwd * 0.35f + up * 0.12f; break;     // close on the hand
                default: eye = hold + fwd * 2f + right * 0.35f + up * 0.25f; break;       // front
            }
            cam.transform.position = eye;
            // Every offset has a sideways part, so the look direction is never zero or straight
            // up.
            cam.transform.rotation = Quaternion.LookRotation(hold - eye, Vector3.up);
        }

        // Your own body is switched fully on while the mirror's camera renders and
        // put back as it was afterwards; the mirror's weapon is drawn by the
        // mirror's camera only.

        static void Begin(ScriptableRenderContext context, Camera camera)
        {
            // This runs for every camera that renders. Only the mirror's camera, while the mirror
            // is on, switches the body on.
            PlayerControllerB player = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            bool ours = camera == cam && On;

            // The shown check keeps a second Begin from saving the already changed mode as the
            // original.
            if (ours && player != null && player.thisPlayerModel != null && !shown)
            {
                bodyWas = player.thisPlayerModel.shadowCastingMode;
                player.thisPlayerModel.shadowCastingMode = ShadowCastingMode.On;
                WornWare.ShowMine(true);
                shown = true;
            }

            hidden.Clear();
            if (view != null)
                foreach (Renderer r in view.GetComponentsInChildren<Renderer>(true))
                    r.enabled = ours; // off for every other camera, so the mirror's copy never shows in the world's picture
        }

        static void End(ScriptableRenderContext context, Camera camera)
        {
            // Other cameras are ignored. The body is restored only if Begin changed it.
            if (camera != cam) return;
            PlayerControllerB player = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (shown && player != null && player.thisPlayerModel != null)
            {
                player.thisPlayerModel.shadowCastingMode = bodyWas;
                WornWare.ShowMine(false);
            }
            shown = false;
            // The copy's renderers are switched off again, so they stay off until the mirror's
            // next Begin.
            if (view != null)
                foreach (Renderer r in view.GetComponentsInChildren<Renderer>(true)) r.enabled = false;
        }

        static bool Down(Key k)
        {
            // With no keyboard present, no key ever reads as pressed.
            return Keyboard.current != null && Keyboard.current[k].wasPressedThisFrame;
        }

        static bool Held(Key k)
        {
            return Keyboard.current != null && Keyboard.current[k].isPressed;
        }

        // J/L, I/K and U/O move the model, with Shift they turn it; - and = size it;
        // comma and full stop set the reach, with Shift the pitch; Alt makes every
        // step finer; Backspace goes back to the sheet's numbers. Every change is logged.
        static void Keys(int code)
        {
            // While Rig.IgnoreInput is set, no key is read, M included.
            if (Rig.IgnoreInput) return;
            if (Keyboard.current == null) return;
            // M works even with no weapon drawn. The modulo wraps the last view back to the first.
            if (Down(Key.M)) angle = (angle + 1) % Angles.Length;
            if (code <= 0) return;
            WornRow r = Sheets.Worn.All[code - 1];
            bool turn = Held(Key.LeftShift) || Held(Key.RightShift);
            bool alt = Held(Key.LeftAlt) || Held(Key.RightAlt);
            // Each step is 0.01 or 0.002 in position and 5° or 1° in turn.
            float fine = alt ? 0.002f : 0.01f;
            float deg = alt ? 1f : 5f;
            bool moved = true;
            // Only one key acts per frame, the first in this chain.
            if (Down(Key.J)) { if (turn) r.modelYaw -= deg; else r.modelX -= fine; }
            else if (Down(Key.L)) { if (turn) r.modelYaw += deg; else r.modelX += fine; }
            else if (Down(Key.I)) { if (turn) r.modelPitch -= deg; else r.modelY += fine; }
            else if (Down(Key.K)) { if (turn) r.modelPitch += deg; else r.modelY -= fine; }
            else if (Down(Key.U)) { if (turn) r.modelRoll -= deg; else r.modelZ -= fine; }
            else if (Down(Key.O)) { if (turn) r.modelRoll += deg; else r.modelZ += fine; }
            else if (Down(Key.Minus)) r.modelScale *= alt ? 0.99f : 0.95f;
            else if (Down(Key.Equals)) r.modelScale *= alt ? 1.01f : 1.05f;
            else if (Down(Key.Comma)) { if (turn) r.pitch -= deg; else r.reach -= fine; }
            else if (Down(Key.Period)) { if (turn) r.pitch += deg; else r.reach += fine; }
            else if (Down(Key.Backspace) && sheet.ContainsKey(code)) r = sheet[code]; // back to the sheet's own numbers
            else moved = false;
            if (!moved) return;
            // Repeated float steps drift past the third place; rounding keeps the logged numbers
            // short and ready to paste.
            r.modelX = Round(r.modelX, 3); r.modelY = Round(r.modelY, 3); r.modelZ = Round(r.modelZ, 3);
            r.reach = Round(r.reach, 3);
            // Scale steps multiply, so they don't cancel: 1 * 1.05 * 0.95 = 0.9975, not 1.
            r.modelScale = Round(r.modelScale, 4);
            Sheets.Worn.All[code - 1] = r;
            // Forces Tick to rebuild the arm and the model with the new numbers.
            viewCode = -1; // rebuild the arm and the model with the new numbers
            Plugin.Log.LogInfo("Mirror tune: " + Numbers(r));
        }

        static float Round(float v, int places)
        {
            return (float)Math.Round(v, places);
        }

        // Everything that places the model, paste-ready for the sheet.
        static string Numbers(WornRow r)
        {
            // The quoted keys match the sheet's field names, so the log line can be pasted into
            // it.
            return r.id + " (" + r.weapon + ", model " + r.model + "): \"reach\": " + r.reach
                + ", \"pitch\": " + r.pitch + ", \"modelScale\": " + r.modelScale
                + ", \"modelYaw\": " + r.modelYaw + ", \"modelPitch\": " + r.modelPitch + ", \"modelRoll\": " + r.modelRoll
                + ", \"modelX\": " + r.modelX + ", \"modelY\": " + r.modelY + ", \"modelZ\": " + r.modelZ;
        }

        static string Help(int code)
        {
            string head = "MIRROR  view: " + Angles[angle] + "  (M: next view)\n";
            if (code <= 0) return head + "Draw a weapon to see it.";
            WornRow r = Sheets.Worn.All[code - 1];
            return head + r.weapon + "  model " + r.model
                + "\nmove  J/L left-right " + r.modelX.ToString("0.000") + "   I/K up-down " + r.modelY.ToString("0.000")
                + "   U/O back-forward " + r.modelZ.ToString("0.000")
                + "\nturn  Shift+J/L yaw " + r.modelYaw.ToString("0") + "   Shift+I/K pitch " + r.modelPitch.ToString("0")
                + "   Shift+U/O roll " + r.modelRoll.ToString("0")
                + "\nsize  - / =  " + r.modelScale.ToString("0.0000")
                + "\nhold  , / .  out from the hand " + r.reach.ToString("0.000")
                + "   Shift+, / .  tilt up " + r.pitch.ToString("0")
                + "\nAlt: finer steps   Backspace: back to the sheet"
                + "\nEvery change is written to the log; tell Claude when it looks right.";
        }
    }
}
