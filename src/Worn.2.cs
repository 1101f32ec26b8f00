using System.Collections.Generic;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ChromeCompany
{
    // Shows the weapon a player has drawn to the other players: the local player sends
    // which one is out when it changes, and again every 3 s while one is out, and every
    // other client shows it on that player's body with a held-item pose
    internal static class Worn
    {
        private static int sent = -1;
        private static float resendAt;
        private static readonly Dictionary<int, WornView> views = new Dictionary<int, WornView>();
        public static readonly Dictionary<int, int> Shown = new Dictionary<int, int>();
        public static string LastPose = "-";

        private static int Code(Rig rig)
        {
            // The blades loop runs last, so a deployed blade replaces any gun found before it.
            string weapon = null; // a deployed blade wins over a gun
            foreach (Gun g in rig.Guns) if (g != null && g.Deployed) weapon = g.Row.id;
            foreach (Blades b in rig.Melee) if (b != null && b.Deployed) weapon = b.Row.id;
            if (weapon == null) return 0;
            // Codes count from 1 in the order of the Worn sheet, and 0 means nothing shown, also
            // used for a weapon with no row there.
            for (int i = 0; i < Sheets.Worn.All.Length; i++) if (Sheets.Worn.All[i].weapon == weapon) return i + 1;
            return 0;
        }

        public static void Tick(Rig rig)
        {
            GameNetcodeStuff.PlayerControllerB player = rig.Player;
            int code = player.isPlayerDead ? 0 : Code(rig);
            // A change is posed locally and sent at once; the return keeps the resend below from
            // running in the same call.
            if (code != sent) { sent = code; resendAt = Time.unscaledTime + 3f; Pose(player, code); Net.Send(Net.Kind.WornHat, code, (int)player.playerClientId); return; }
            // While a weapon stays out, it is sent again every 3 s, so clients that missed the
            // change still show it.
            if (code != 0 && Time.unscaledTime >= resendAt) { resendAt = Time.unscaledTime + 3f; Net.Send(Net.Kind.WornHat, code, (int)player.playerClientId); }
        }

        // The holding layers, looked up once, and the item bool the local pose last set
        private static int rightLayer = -1, bothLayer = -1;
        private static string poseBool;

        // Puts the local player's arm in the pose of the item the drawn weapon is like,
        // set the way picking that item up sets it
        private static void Pose(GameNetcodeStuff.PlayerControllerB player, int code)
        {
            // the last pose cleared first, keeping the game's own if something is held
            try
            {
                Animator anim = player.playerBodyAnimator;
                if (anim == null) return;
                bool own = player.isHoldingObject || player.currentlyHeldObjectServer != null;
                if (poseBool != null)
                {
                    // An empty poseBool means the last pose set only Grab, with no bool of its own
                    // to clear.
                    if (poseBool.Length > 0) anim.SetBool(poseBool, false);
                    // Grab is left alone when the player holds a real item, since that item's own
                    // pose depends on it.
                    if (!own) { anim.SetBool("Grab", false); anim.SetBool("GrabValidated", false); anim.SetBool("cancelHolding", true); }
                    poseBool = null;
                }
                if (code <= 0 || code > Sheets.Worn.All.Length) { LastPose = "none"; return; }
                Sheets.WornRow w = Sheets.Worn.All[code - 1];
                string mark = "";
                if (w.likeItem != "-" && StartOfRound.Instance != null && StartOfRound.Instance.allItemsList != null)
                    foreach (Item item in StartOfRound.Instance.allItemsList.itemsList)
                        if (item != null && Scrapyard.Original(item) == w.likeItem) { mark = item.grabAnim ?? ""; break; }
                // cancelHolding cleared, then Grab, then the item's own bool when it has one
                anim.SetBool("cancelHolding", false);
                anim.SetBool("Grab", true);
                anim.SetBool("GrabValidated", true);
                if (mark.Length > 0) anim.SetBool(mark, true);
                poseBool = mark;
                LastPose = w.weapon + ": Grab" + (mark.Length > 0 ? " + " + mark : "") + " (from " + w.likeItem + ")";
            }
            catch (System.Exception e) { LastPose = "failed: " + e.Message; }
        }

        public static void Show(int playerId, int code)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || playerId < 0 || playerId >= round.allPlayerScripts.Length) return;
            GameNetcodeStuff.PlayerControllerB player = round.allPlayerScripts[playerId];
            if (player == null || player == GameNetworkManager.Instance.localPlayerController) return;
            // A repeat of the shown code is skipped unless its view was destroyed, and then it is
            // rebuilt.
            if (Shown.TryGetValue(playerId, out int have) && have == code && (code == 0 || (views.ContainsKey(playerId) && views[playerId] != null))) return;
            Shown[playerId] = code;
            // The old view is destroyed before anything else, so a player never has two views.
            if (views.TryGetValue(playerId, out WornView gone) && gone != null) Object.Destroy(gone.gameObject);
            views.Remove(playerId);
            if (code <= 0 || code > Sheets.Worn.All.Length) return;
            GameObject o = new GameObject("ChromeCompany_Worn");
            WornView view = o.AddComponent<WornView>();
            view.Begin(player, Sheets.Worn.All[code - 1]);
            views[playerId] = view;
        }

        public static string Describe(int playerId)
        {
            return views.TryGetValue(playerId, out WornView v) && v != null ? v.Info + " [" + v.Path + "]" : "nothing shown";
        }

        // Every frame, fades the holding layers in for another player who shows a drawn
        // weapon and holds nothing themselves
        [HarmonyPatch(typeof(GameNetcodeStuff.PlayerControllerB), "Update")]
        private static class PoseWeightPatch
        {
            private static void Postfix(GameNetcodeStuff.PlayerControllerB __instance)
            {
                if (views.Count == 0) return;
                // The player check catches a view left keyed to a client id that now belongs to a
                // different player.
                if (!views.TryGetValue((int)__instance.playerClientId, out WornView view) || view == null ||
                    view.Player != __instance) return;
                Animator anim = __instance.playerBodyAnimator;
                if (anim == null || __instance.isHoldingObject) return; // their own held item's pose rules
                // faded in rather than popping
                view.Blend = Mathf.MoveTowards(view.Blend, 1f, Time.deltaTime * 6f);
                // The indexes are looked up on the first animator and reused for every player, so
                // all players are taken to share the layer layout.
                if (rightLayer < 0) { rightLayer = anim.GetLayerIndex("HoldingItemsRightHand"); bothLayer = anim.GetLayerIndex("HoldingItemsBothHands"); }
                if (rightLayer >= 0) anim.SetLayerWeight(rightLayer, view.Blend);
                // The both-hands layer is held at zero for a one-handed weapon, so only the
                // right-hand pose shows.
                if (bothLayer >= 0) anim.SetLayerWeight(bothLayer, view.TwoHanded ? view.Blend : 0f);
            }
        }
    }
}
