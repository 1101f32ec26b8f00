/*
 * Works out which deployed weapon the local rig has out, turns it into a code (the matching row's
 * index in Sheets.Worn.All plus one, or 0), poses the body animator as if holding a matching item,
 * and broadcasts the code through Net. Codes for other players arrive through Show, which keeps
 * one WornView per player id in the shared views dictionary. A Harmony postfix on
 * PlayerControllerB.Update then fades the item-hold layer weights in for each player with a view
 * whose hands are empty. Tick runs CheckPose, which logs an animator snapshot shortly after each
 * pose.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Bootstrap;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany
{
    internal static class Worn
    {
        /// <summary>
        /// Last code broadcast; starting at -1 makes the first Tick differ from any code, so even 0
        /// is sent once.
        /// </summary>
        private static int sent = -1;
        /// <summary>
        /// Time of the next rebroadcast of an unchanged nonzero code, so peers that missed the
        /// first message still catch up.
        /// </summary>
        private static float resendAt;
        /// <summary>
        /// Null means no pose is applied; an empty string means a pose is applied without a mimic
        /// bool; otherwise it names the grab bool that was set true.
        /// </summary>
        private static string poseBool;
        /// <summary>
        /// Code waiting to be posed once pendingAt passes; 0 means nothing is waiting.
        /// </summary>
        private static int pendingPose;
        private static float pendingAt;
        private static bool restKnown;
        /// <summary>
        /// Layer indices are looked up from the first animator the postfix sees and then reused for
        /// every player's animator.
        /// </summary>
        private static int rightLayer = -1;
        private static int bothLayer = -1;
        /// <summary>
        /// Keyed by playerClientId; holds both the local player's view and the views Show creates
        /// for other players.
        /// </summary>
        private static readonly Dictionary<int, WornView> views = new Dictionary<int, WornView>();
        /// <summary>
        /// Last code applied per remote player id, used by Show to skip repeats.
        /// </summary>
        public static readonly Dictionary<int, int> Shown = new Dictionary<int, int>();

        public static string LastPose = "-";
        private static int localId = -1;
        private static readonly int[] restLayers = new int[2]; // right hand, both hands
        private static readonly int[] restHash = new int[2];
        private static readonly int JetpackState = Animator.StringToHash("HoldJetpackController");

        public static int CodeOf(Rig rig) { return Code(rig); }

        /// <summary>
        /// Registers a view, or clears one when view is null. A null player falls back to localId.
        /// Removal only happens if the stored view is gone or belongs to this player, so a call for
        /// a replaced player leaves the newer view alone.
        /// </summary>
        public static void SetLocal(PlayerControllerB player, WornView view)
        {
            int id = player != null ? (int)player.playerClientId : localId;
            if (id < 0) return;
            if (view != null)
            {
                views[id] = view;
                localId = id;
            }
            else if (views.ContainsKey(id) && (player == null || views[id] == null || views[id].Player == player))
            {
                views.Remove(id);
                localId = -1;
            }
        }

        /// <summary>
        /// The last deployed gun wins, then any deployed melee that isn't AutoShown overrides it.
        /// The first row whose weapon matches gives index+1; a match at index 2 returns 3. No
        /// weapon, or no matching row, returns 0.
        /// </summary>
        private static int Code(Rig rig)
        {
            string weapon = null;
            foreach (Gun w in rig.Guns)
                if (w != null && w.Deployed) weapon = w.Row.id;
            foreach (Blades b in rig.Melee)
                if (b != null && b.Deployed && !b.AutoShown) weapon = b.Row.id;
            if (weapon == null) return 0;
            for (int i = 0; i < Sheets.Worn.All.Length; i++)
                if (Sheets.Worn.All[i].weapon == weapon) return i + 1;
            return 0;
        }

        public static void Tick(Rig rig)
        {
            PlayerControllerB player = rig.Player;
            // A dead player always reports 0, which clears the pose and the remote view.
            int code = player.isPlayerDead ? 0 : Code(rig);

            // Runs before the branches below, so the scheduled check still fires on frames that
            // return early.
            CheckPose();
            if (code != sent)
            {
                sent = code;
                resendAt = Time.unscaledTime + 3f;
                // Switching weapons swaps the right hand to the other weapon's
                // hold, so the mime pose bool goes a beat early and the new one
                // takes over: the hand never drops to the fallback overlay.
                bool mime = poseBool != null && code > 0;
                // In the mime case Pose(player, 0) only clears the old bool and returns, and the
                // new code waits 0.12 s in pendingPose.
                Pose(player, mime ? 0 : code);
                pendingPose = mime ? code : 0;
                pendingAt = Time.unscaledTime + 0.12f;
                Net.Send(Net.Kind.Worn, code, (int)player.playerClientId, 0f, Vector3.zero, Vector3.zero);
            }
            else if (pendingPose != 0 && Time.unscaledTime >= pendingAt)
            {
                // Applies the delayed pose only if the weapon is still the same; the pending slot
                // is cleared either way.
                if (pendingPose == code) Pose(player, code);
                pendingPose = 0;
            }
            // No keepalive while a pose is still waiting.
            if (pendingPose != 0) return;
            // Only nonzero codes are repeated every 3 s; a 0 goes out once, on the change.
            if (code == sent && code != 0 && Time.unscaledTime >= resendAt)
            {
                resendAt = Time.unscaledTime + 3f;
                Net.Send(Net.Kind.Worn, code, (int)player.playerClientId, 0f, Vector3.zero, Vector3.zero);
            }
        }

        // The states the item layers hold at rest ("New State" / "Empty") -
        // never noted while in the jetpack hold, so a jetpack wearer with
        // nothing in hand doesn't make us push the jetpack pose onto the item layer.
        private static void NoteRest(Animator body)
        {
            // Records once. A missing layer or a layer in the jetpack hold returns without setting
            // restKnown, so the next pose tries again.
            if (restKnown) return;
            restLayers[0] = body.GetLayerIndex("HoldingItemsRightHand");
            restLayers[1] = body.GetLayerIndex("HoldingItemsBothHands");
            for (int i = 0; i < 2; i++)
            {
                if (restLayers[i] < 0) return;
                int h = body.GetCurrentAnimatorStateInfo(restLayers[i]).shortNameHash;
                if (h == JetpackState) return;
                restHash[i] = h;
            }
            restKnown = true;
            Plugin.Log.LogInfo("Pose: item layers rest at " + restHash[0] + " / " + restHash[1] + ".");
        }

        /// <summary>
        /// With the rest states known, both item layers snap to them at normalized time 0.
        /// Otherwise the only rescue is the both-hands layer leaving the jetpack hold.
        /// </summary>
        public static void RestHolds(Animator body)
        {
            if (body == null) return;
            int both = body.GetLayerIndex("HoldingItemsBothHands");
            int right = body.GetLayerIndex("HoldingItemsRightHand");
            if (restKnown)
            {
                if (right >= 0) body.Play(restHash[0], right, 0f);
                if (both >= 0) body.Play(restHash[1], both, 0f);
                return;
            }
            // Rest unknown: only ever rescue a layer we can see is stuck, and
            // only back to the state it is stuck from.
            if (both >= 0 && body.GetCurrentAnimatorStateInfo(both).shortNameHash == JetpackState
                && body.HasState(both, Animator.StringToHash("New State")))
                body.Play("New State", both, 0f);
        }

        private static string[] holds;
        /// <summary>
        /// Gathers the distinct grabAnim names of all items. The result is cached only when
        /// non-empty, so a call made before the item list loads is tried again later.
        /// </summary>
        private static string[] Holds()
        {
            if (holds != null) return holds;
            HashSet<string> set = new HashSet<string>();
            if (StartOfRound.Instance != null && StartOfRound.Instance.allItemsList != null)
                foreach (Item item in StartOfRound.Instance.allItemsList.itemsList)
                    if (item != null && !string.IsNullOrEmpty(item.grabAnim))
                        set.Add(item.grabAnim);
            if (set.Count > 0) holds = new List<string>(set).ToArray();
            return holds ?? new string[0];
        }

        private static float checkAt = -1f;
        private static PlayerControllerB checkPlayer;
        /// <summary>
        /// One-shot. checkAt is reset before the work, so a thrown exception is logged once and not
        /// retried every frame.
        /// </summary>
        private static void CheckPose()
        {
            if (checkAt < 0f || Time.unscaledTime < checkAt) return;
            checkAt = -1f;
            try
            {
                Animator body = checkPlayer != null ? checkPlayer.playerBodyAnimator : null;
                if (body == null) return;
                List<string> bools = new List<string>();
                foreach (AnimatorControllerParameter p in body.parameters)
                    if (p.type == AnimatorControllerParameterType.Bool && body.GetBool(p.name))
                        bools.Add(p.name);
                List<string> layers = new List<string>();
                for (int i = 0; i < body.layerCount; i++)
                {
                    AnimatorStateInfo s = body.GetCurrentAnimatorStateInfo(i);
                    string name = "?";
                    // Item hold names are tried first, then the fixed list below; a later match
                    // overwrites an earlier one.
                    foreach (string hold in Holds())
                        if (s.IsName(hold)) name = hold;
                    if (name == "?") foreach (string known in new[] { "Grab", "GrabValidated", "HoldItem",
                        "HoldOneHandedItem", "HoldItemBothHandsForward", "Empty", "New State" })
                        if (s.IsName(known)) name = known;
                    // Each entry reads layer name, weight to one decimal, matched state name (or
                    // "?") and the short hash.
                    layers.Add(body.GetLayerName(i) + " w" + body.GetLayerWeight(i).ToString("0.0")
                        + " " + name + "#" + s.shortNameHash);
                }
                Plugin.Log.LogInfo("Pose check: " + LastPose + " | bools on: " + string.Join(",", bools.ToArray())
                    + " | layers: " + string.Join("; ", layers.ToArray()));
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Pose check: " + e.Message); }
        }

        /// <summary>
        /// Undoes the previous pose, then applies the one for code. The hold and grab bools are
        /// only cleared, and cancelHolding only raised, when hands are empty, so a real held item
        /// keeps its animation.
        /// </summary>
        private static void Pose(PlayerControllerB player, int code)
        {
            try
            {
                Animator body = player.playerBodyAnimator;
                if (body == null) return;
                bool holding = player.isHoldingObject || player.currentlyHeldObjectServer != null;

                if (poseBool != null)
                {
                    // An empty poseBool means no mimic bool was set, so there is nothing to switch
                    // off.
                    if (poseBool.Length > 0) body.SetBool(poseBool, false);
                    if (!holding)
                    {
                        foreach (string hold in Holds()) body.SetBool(hold, false);
                        RestHolds(body);
                    }
                    if (!holding)
                    {
                        body.SetBool("Grab", false);
                        body.SetBool("GrabValidated", false);
                        body.SetBool("cancelHolding", true);
                    }
                    poseBool = null;
                }

                // Code 0 or an out-of-range code leaves the body cleared.
                if (code <= 0 || code > Sheets.Worn.All.Length)
                {
                    LastPose = "none"; return;
                }
                // Rest states are noted only with empty hands, so the layers are at their true
                // rest.
                if (!holding) NoteRest(body);
                WornRow row = Sheets.Worn.All[code - 1];
                string mimic = "";
                // Uses the grabAnim of the first item whose Scrapyard.Original name equals
                // likeItem; "-" means no item to copy, so only Grab and GrabValidated are set.
                if (row.likeItem != "-" && StartOfRound.Instance != null && StartOfRound.Instance.allItemsList != null)
                    foreach (Item item in StartOfRound.Instance.allItemsList.itemsList)
                        if (item != null && Scrapyard.Original(item) == row.likeItem)
                        {
                            mimic = item.grabAnim ?? "";
                            break;
                        }
                body.SetBool("cancelHolding", false);
                body.SetBool("Grab", true);
                body.SetBool("GrabValidated", true);
                if (mimic.Length > 0)
                    body.SetBool(mimic, true);
                poseBool = mimic;
                LastPose = row.weapon + ": Grab" + (mimic.Length > 0 ? " + " + mimic : "")
                    + " (from " + row.likeItem + ")";
                // A snapshot 0.6 s later shows whether the animator took the pose.
                checkAt = Time.unscaledTime + 0.6f;
                checkPlayer = player;
            }
            catch (System.Exception e) { LastPose = "failed: " + e.Message; }
        }

        /// <summary>
        /// Applies a code received for another player; the local player is ignored here. A repeat
        /// of the same code is skipped unless a nonzero code still has no live view.
        /// </summary>
        public static void Show(int playerId, int code)
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null || playerId < 0 || playerId >= round.allPlayerScripts.Length) return;
            PlayerControllerB player = round.allPlayerScripts[playerId];
            if (player == null || player == GameNetworkManager.Instance.localPlayerController) return;
            int previous;
            // The sprite is created on the first frame a body is ready, which a
            // late joiner can miss: keep retrying until one is on the back.
            if (Shown.TryGetValue(playerId, out previous) && previous == code
                && (code == 0 || (views.ContainsKey(playerId) && views[playerId] != null))) return;
            Shown[playerId] = code;
            // Resets the hold layers so the previous weapon's pose doesn't linger while no item is
            // held.
            if (player.playerBodyAnimator != null && !player.isHoldingObject) RestHolds(player.playerBodyAnimator);
            WornView old;
            // The old view is destroyed before a new one is made, so each player has at most one.
            if (views.TryGetValue(playerId, out old) && old != null) Object.Destroy(old.gameObject);
            views.Remove(playerId);
            // Code 0 or an out-of-range code leaves the player with no view.
            if (code <= 0 || code > Sheets.Worn.All.Length) return;
            GameObject go = new GameObject("ChromeCompany_Worn");
            WornView view = go.AddComponent<WornView>();
            view.Begin(player, Sheets.Worn.All[code - 1]);
            views[playerId] = view;
        }

        /// <summary>
        /// One-line debug text for a player's view, or "nothing shown".
        /// </summary>
        public static string Describe(int playerId)
        {
            WornView view;
            return views.TryGetValue(playerId, out view) && view != null
                ? (view.Info + " [" + view.Path + "]") : "nothing shown";
        }

        [HarmonyPatch(typeof(PlayerControllerB), "Update")]
        private static class PoseWeightPatch
        {
            /// <summary>
            /// Per frame, Blend moves toward 1 at 6 per second, so it takes about 1/6 s from 0. The
            /// right-hand layer gets Blend; the both-hands layer gets Blend only when the view asks
            /// for it, else 0. Players holding a real item are left to the game.
            /// </summary>
            private static void Postfix(PlayerControllerB __instance)
            {
                if (views.Count == 0) return;
                WornView view;
                if (!views.TryGetValue((int)__instance.playerClientId, out view)
                    || view == null || view.Player != __instance) return;
                Animator body = __instance.playerBodyAnimator;
                if (body == null || __instance.isHoldingObject) return;
                view.Blend = Mathf.MoveTowards(view.Blend, 1f, Time.deltaTime * 6f);
                if (rightLayer < 0)
                {
                    rightLayer = body.GetLayerIndex("HoldingItemsRightHand");
                    bothLayer = body.GetLayerIndex("HoldingItemsBothHands");
                }
                if (rightLayer >= 0) body.SetLayerWeight(rightLayer, view.Blend);
                if (bothLayer >= 0) body.SetLayerWeight(bothLayer, view.BothHandsLayer ? view.Blend : 0f);
            }
        }
    }
}
