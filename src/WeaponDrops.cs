/*
 * Keeps a shared list of weapons lying on the ground, so that a player can drop the weapon in hand
 * and any player can pick it up. Only the host creates entries and hands out ids. A client sends a
 * request, and the host announces the result to everyone; each machine then builds its own view of
 * it. Points inside the ship are stored relative to the ship and are written to the save file.
 * Housekeeping, called repeatedly, forgets whatever lies outside the ship once the ship is back in
 * orbit, rebuilds lost views, and has the host repeat the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Drop the weapon in hand, with what is in its magazine, and pick one up
    // by looking at it and pressing the key. The host keeps the list of what
    // lies around, saves what is on the ship's floor and forgets what is left
    // on the moon when the ship goes back to orbit.
    internal static class WeaponDrops
    {
        /// <summary>
        /// The position is sent in world space; the host converts it to ship space in HostAsked.
        /// </summary>
        const Net.Kind DropReq = Net.Kind.WeaponDrop;      // client -> host: code, mag, yaw, position; x of the last vector = inShip (1 or 0)
        /// <summary>
        /// Code and magazine share one int: code 3 with 17 rounds is sent as 3017, and the receiver
        /// splits it with /1000 and %1000.
        /// </summary>
        const Net.Kind OnFloor = Net.Kind.WeaponOnFloor;   // host -> all: id, code*1000+mag, yaw, position; x of the last vector = inShip (1 or 0)
        const Net.Kind TakeReq = Net.Kind.WeaponTakeReq;   // client -> host: id, player
        /// <summary>
        /// When the player is -1, receivers just remove the weapon and nobody is given it.
        /// </summary>
        const Net.Kind TakeAll = Net.Kind.WeaponTaken;     // host -> all: id is taken by player, code*1000+mag (player == -1 only removes it)

        /// <summary>
        /// The greatest straight-line distance, in metres, from the camera to a weapon that can
        /// still be picked up.
        /// </summary>
        const float Reach = 2.6f;
        /// <summary>
        /// The greatest sideways distance, in metres, that a weapon may sit from the line of sight.
        /// </summary>
        const float Aim = 0.40f;

        // The host repeats the list now and then; one pickup is not asked
        // for twice within a moment.
        static float resendAt;
        /// <summary>
        /// Holds the id of the last pickup request, with its time in askedAt; Take uses the pair to
        /// ignore a repeat within 1.5 s.
        /// </summary>
        static int asked = -1;
        static float askedAt;

        /// <summary>
        /// Counters and the last event text, kept only for reporting; nothing in this class reads
        /// them.
        /// </summary>
        public static int Dropped, Taken, ScavDrops;
        public static string Last = "none";

        /// <summary>
        /// One weapon on the ground, with the same Id on every machine.
        /// </summary>
        class Lying
        {
            public int Id;
            public int Code;
            public int Mag;
            /// <summary>
            /// Ship-local when InShip is set, world space otherwise.
            /// </summary>
            public Vector3 At;
            public bool InShip;
            public float Yaw;
            /// <summary>
            /// The local scene object built by Show; it is null until built or after the scene has
            /// destroyed it.
            /// </summary>
            public GameObject View;
        }

        /// <summary>
        /// Keyed by Id; on clients it is filled only through FromHost.
        /// </summary>
        static readonly Dictionary<int, Lying> lying = new Dictionary<int, Lying>();
        /// <summary>
        /// Only the host advances this, in HostAdd, so ids stay unique while one host session
        /// lasts.
        /// </summary>
        static int nextId = 1;
        /// <summary>
        /// Starts true, so the first orbit seen after loading is not mistaken for a departure from
        /// a moon.
        /// </summary>
        static bool wasInOrbit = true;

        /// <summary>
        /// Four parallel arrays in the save, kept in the same order.
        /// </summary>
        const string SaveCodes = "ChromeCompany_FloorWeapons";
        const string SaveMags  = "ChromeCompany_FloorMags";
        const string SavePos   = "ChromeCompany_FloorPos";
        const string SaveYaw   = "ChromeCompany_FloorYaw";

        // Guns first, then melee, so one number names the whole armoury.
        static int CodeOf(string id)
        {
            GunsRow[] guns = Guns.All;
            for (int i = 0; i < guns.Length; i++)
            {
                if (guns[i].id == id) return i;
            }

            WeaponsRow[] melee = Weapons.All;
            for (int i = 0; i < melee.Length; i++)
            {
                // A Weapons row that is not melee gets no code, so such rows cannot be dropped.
                // The code uses the row's index in the whole Weapons.All array, so melee at index
                // 2 becomes 102.
                if (melee[i].id == id && melee[i].slot == "melee") return 100 + i;
            }
            return -1;
        }

        static string IdOf(int code)
        {
            // Guns are tested first, so the two ranges stay apart only while there are fewer than
            // 100 guns.
            if (code >= 0 && code < Guns.All.Length) return Guns.All[code].id;
            if (code >= 100 && code - 100 < Weapons.All.Length) return Weapons.All[code - 100].id;
            return null;
        }

        static string NameOf(int code)
        {
            if (code >= 0 && code < Guns.All.Length) return Guns.All[code].name;
            if (code >= 100 && code - 100 < Weapons.All.Length) return Weapons.All[code - 100].name;
            return "weapon";
        }

        static bool IsGun(int code) { return code >= 0 && code < Guns.All.Length; }

        static Transform Ship
        {
            get { return StartOfRound.Instance != null ? StartOfRound.Instance.elevatorTransform : null; }
        }

        static Vector3 WorldOf(Lying l)
        {
            // If the ship is missing, a ship-local point is used as it stands.
            return l.InShip && Ship != null ? Ship.TransformPoint(l.At) : l.At;
        }

        static PlayerControllerB Me
        {
            get { return GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null; }
        }

        static bool Pressed(Key key)
        {
            // Key.None stands for an unbound key and never reads as pressed.
            if (Rig.IgnoreInput || Keyboard.current == null || key == Key.None) return false;
            return Keyboard.current[key].wasPressedThisFrame;
        }

        // The drop and pick-up keys of the local player.
        public static void Tick(Rig rig, bool canAct)
        {
            try
            {
                if (rig.Player == null || rig.Player.isPlayerDead) return;

                // Both keys are read in the same frame, so a drop and a pickup can happen
                // together.
                if (canAct && Pressed(Plugin.DropKey.Value)) Drop(rig);
                if (canAct && Pressed(Plugin.PickupKey.Value))
                {
                    Lying l = LookedAt(rig.Player);
                    if (l != null) Take(l);
                }
            }
            catch (Exception e) { Plugin.Log.LogWarning("Weapon drops: " + e.Message); }
        }

        public static void LateTick(Rig rig, bool canAct)
        {
            try
            {
                PlayerControllerB me = rig.Player;
                if (me == null || me.cursorTip == null || !canAct || me.isPlayerDead) return;

                Lying l = LookedAt(me);
                // A prompt the game has already written takes priority; ours only fills an empty
                // tip.
                if (l == null || !string.IsNullOrEmpty(me.cursorTip.text)) return;

                // The magazine count is shown only for guns, since melee entries carry a zero.
                me.cursorTip.text = "Pick up " + NameOf(l.Code)
                    + (IsGun(l.Code) ? " (" + l.Mag + ")" : "")
                    + " : [" + Hud.KeyLabel(Plugin.PickupKey.Value) + "]";
            }
            catch (Exception) { }
        }

        // A ship back in orbit leaves behind what lies on the moon, a view
        // lost with the scene is made again, and the host repeats the list.
        public static void Housekeeping()
        {
            StartOfRound round = StartOfRound.Instance;
            if (round == null)
            {
                // No round (for example in the menu) means the list is cleared locally, with no
                // messages sent.
                if (lying.Count > 0) ClearLocal();
                wasInOrbit = true;
                return;
            }

            bool inOrbit = round.inShipPhase;
            // Only the step from landed to in orbit counts as a departure.
            if (inOrbit && !wasInOrbit)
            {
                // Left by the doors, on the moon. Gone.
                List<int> left = new List<int>();
                foreach (Lying l in lying.Values)
                {
                    if (!l.InShip) left.Add(l.Id);
                }
                foreach (int id in left) Remove(id);

                if (left.Count > 0)
                {
                    Plugin.Log.LogInfo("Weapon drops: " + left.Count + " weapon(s) left behind on the moon.");
                }
            }
            wasInOrbit = inOrbit;

            foreach (Lying l in lying.Values)
            {
                // A view lost with a scene change is rebuilt from At and InShip.
                if (l.View == null) Show(l);
            }

            // Clients skip ids they already know, so this repeat every 5 s only fills in for those
            // that missed an announcement.
            if (Net.IsHost && lying.Count > 0 && Time.unscaledTime >= resendAt)
            {
                resendAt = Time.unscaledTime + 5f;
                foreach (Lying l in lying.Values) Announce(l);
            }
        }

        static void Drop(Rig rig)
        {
            string id = null;
            Gun gun = null;
            Blades blade = null;

            // Both loops run to the end, so the last deployed weapon found decides the id.
            foreach (Gun g in rig.Guns)
            {
                if (g != null && g.Deployed) { gun = g; id = g.Row.id; }
            }
            foreach (Blades b in rig.Melee)
            {
                if (b != null && b.Deployed) { blade = b; id = b.Row.id; }
            }
            if (id == null) return;

            int code = CodeOf(id);
            // The weapon must have a code, use a slot and be owned, or nothing happens.
            if (code < 0 || !WeaponSlots.IsSlotWeapon(id) || !Cyberware.Has(id)) return;

            int mag = 0;
            if (gun != null)
            {
                // What is in it goes with it; the stored magazine is reset
                // to full.
                mag = gun.Magazine;
                // The rounds leave with the dropped weapon. The stored magazine is set to full
                // before LoadAmmo, so the next one granted starts full.
                gun.Retract();
                Cyberware.Revoke(id);
                Cyberware.SetInt("mag_" + id, gun.Row.magSize);
                gun.LoadAmmo();
            }
            else
            {
                blade.Retract();
                Cyberware.Revoke(id);
            }

            PlayerControllerB me = rig.Player;
            Vector3 fwd = me.gameplayCamera.transform.forward;
            fwd.y = 0f;
            // Looking straight up or down leaves almost no horizontal forward, so the body's
            // facing is used instead.
            fwd = fwd.sqrMagnitude > 0.001f ? fwd.normalized : me.transform.forward;
            // Casts down from 1.2 m above a point 0.8 m ahead; if no floor is hit, the weapon
            // lands at the player's feet.
            Vector3 at = Ground((me.transform.position + fwd * 0.8f) + Vector3.up * 1.2f, me.transform.position);

            bool inShip = me.isInHangarShipRoom && Ship != null;
            // The laid-down model is turned a quarter turn from the body's yaw.
            float yaw = me.transform.eulerAngles.y + 90f;

            Dropped++;
            Last = "dropped " + id + (gun != null ? " with " + mag + " in the magazine" : "");
            Plugin.Log.LogInfo("Weapon drops: " + Last + ".");

            // The host converts to ship space here; a client leaves that to HostAsked.
            if (Net.IsHost) HostAdd(code, mag, inShip ? Ship.InverseTransformPoint(at) : at, inShip, yaw);
            else Net.Send(DropReq, code, mag, yaw, at, new Vector3(inShip ? 1f : 0f, 0f, 0f));
        }

        static Vector3 Ground(Vector3 from, Vector3 fallback)
        {
            // Without a round the mask is -1, which tests every layer.
            int mask = StartOfRound.Instance != null ? StartOfRound.Instance.collidersAndRoomMaskAndDefault : -1;
            RaycastHit hit;
            // Looks down at most 6 m and ignores trigger colliders.
            if (Physics.Raycast(from, Vector3.down, out hit, 6f, mask, QueryTriggerInteraction.Ignore))
            {
                return hit.point;
            }
            return fallback;
        }

        public static void HostAsked(int code, int mag, float yaw, Vector3 at, bool inShip)
        {
            // Codes that name no weapon are refused, so bad requests never enter the list.
            if (!Net.IsHost || IdOf(code) == null) return;
            // A ship flag is honoured only if this machine has a ship to convert against.
            HostAdd(code, mag, inShip && Ship != null ? Ship.InverseTransformPoint(at) : at, inShip && Ship != null, yaw);
        }

        static void HostAdd(int code, int mag, Vector3 at, bool inShip, float yaw)
        {
            // The id comes from nextId, and the entry is shown on the host and then announced to
            // all.
            Lying l = new Lying { Id = nextId++, Code = code, Mag = mag, At = at, InShip = inShip, Yaw = yaw };
            lying[l.Id] = l;
            Show(l);
            Announce(l);
        }

        static void Announce(Lying l)
        {
            // The magazine is clamped to 0..999 so it cannot spill into the code digits.
            Net.Send(OnFloor, l.Id, l.Code * 1000 + Mathf.Clamp(l.Mag, 0, 999), l.Yaw, l.At, new Vector3(l.InShip ? 1f : 0f, 0f, 0f));
        }

        public static void FromHost(int id, int codeMag, float yaw, Vector3 at, bool inShip)
        {
            // The host ignores its own broadcasts, and a repeated announcement of a known id
            // changes nothing.
            if (Net.IsHost || lying.ContainsKey(id)) return;

            Lying l = new Lying { Id = id, Code = codeMag / 1000, Mag = codeMag % 1000, At = at, InShip = inShip, Yaw = yaw };
            if (IdOf(l.Code) == null) return;
            lying[id] = l;
            Show(l);
        }

        public static bool HostScavDrop(Vector3 where)
        {
            ScavsRow scav = Scavs.SpaceScav;
            // Range(0, 100) returns 0..99, so a weaponDropChance of 25 passes for 25 of the 100
            // values, and 0 never passes.
            if (!Net.IsHost || UnityEngine.Random.Range(0, 100) >= scav.weaponDropChance) return false;

            // The list is separated by '|'; empty pieces are dropped and each name is trimmed.
            string[] names = scav.weaponDrops.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0) return false;

            string id = names[UnityEngine.Random.Range(0, names.Length)].Trim();
            int code = CodeOf(id);
            if (!IsGun(code))
            {
                Plugin.Log.LogWarning("Weapon drops: scavs.weaponDrops names " + id + ", which is not a gun.");
                return false;
            }

            Vector3 at = Ground(where + Vector3.up, where);
            // A scav's gun lies outside the ship, with a full magazine and a random facing.
            HostAdd(code, Guns.All[code].magSize, at, false, UnityEngine.Random.Range(0f, 360f));
            ScavDrops++;
            Last = "a scav left a " + id;
            Plugin.Log.LogInfo("Weapon drops: " + Last + ".");
            return true;
        }

        static Lying LookedAt(PlayerControllerB me)
        {
            // Among weapons in front of the camera and within Reach, returns the one closest to
            // the line of sight.
            if (lying.Count == 0 || me == null || me.gameplayCamera == null) return null;

            Transform cam = me.gameplayCamera.transform;
            Lying best = null;
            float bestOff = Aim;

            foreach (Lying l in lying.Values)
            {
                Vector3 at = WorldOf(l) + Vector3.up * 0.05f;
                Vector3 to = at - cam.position;
                float d = Vector3.Dot(to, cam.forward);
                // d is the distance along the view, so weapons behind the camera are skipped.
                if (d <= 0f || to.magnitude > Reach) continue;

                // Perpendicular distance to the view ray. For example, a weapon 2 m ahead and 0.3
                // m to the side gives 0.3, under Aim, and is taken unless another lies closer to
                // the line.
                float off = (to - cam.forward * d).magnitude;
                if (off < bestOff) { bestOff = off; best = l; }
            }
            return best;
        }

        static void Take(Lying l)
        {
            string id = IdOf(l.Code);
            if (id == null) return;

            // Checked locally first, so the player gets a tip and no request is sent.
            if (Cyberware.Has(id))
            {
                Tip(NameOf(l.Code), "You already carry one.");
                return;
            }
            if (!WeaponSlots.HasRoomFor(id))
            {
                Tip(NameOf(l.Code), IsGun(l.Code)
                    ? "Both gun slots are full. Drop a gun first."
                    : "Your melee slot is full. Drop your melee weapon first.");
                return;
            }

            // A repeat for the same id within 1.5 s is ignored; asking for a different weapon is
            // allowed at once.
            if (asked == l.Id && Time.unscaledTime - askedAt < 1.5f) return;
            asked = l.Id;
            askedAt = Time.unscaledTime;

            int playerId = (int)Me.playerClientId;
            if (Net.IsHost) HostTake(l.Id, playerId);
            else Net.Send(TakeReq, l.Id, playerId, 0f, default(Vector3), default(Vector3));
        }

        public static void HostTake(int id, int player)
        {
            Lying l;
            // A request for an id that is already gone does nothing, so when two players race,
            // only the first gets the weapon.
            if (!Net.IsHost || !lying.TryGetValue(id, out l)) return;

            int codeMag = l.Code * 1000 + Mathf.Clamp(l.Mag, 0, 999);
            // Everyone is told first, and then the host applies the pickup itself.
            Net.Send(TakeAll, id, player, codeMag, default(Vector3), default(Vector3));
            Picked(id, player, codeMag);
        }

        public static void Picked(int id, int player, int codeMag)
        {
            // Every machine removes the entry, but only the player who took it carries on below.
            Remove(id);

            PlayerControllerB me = Me;
            if (me == null || player != (int)me.playerClientId) return;

            int code = codeMag / 1000;
            int mag = codeMag % 1000;
            string wid = IdOf(code);
            if (wid == null) return;

            // No room for it any more: it goes back on the floor here.
            if (Cyberware.Has(wid) || !WeaponSlots.HasRoomFor(wid))
            {
                Vector3 at = Ground(me.transform.position + Vector3.up, me.transform.position);
                bool inShip = me.isInHangarShipRoom && Ship != null;
                if (Net.IsHost) HostAdd(code, mag, inShip ? Ship.InverseTransformPoint(at) : at, inShip, me.transform.eulerAngles.y);
                else Net.Send(DropReq, code, mag, me.transform.eulerAngles.y, at, new Vector3(inShip ? 1f : 0f, 0f, 0f));
                return;
            }

            // As in Drop, the magazine is stored under mag_ before the gun reloads; it is capped
            // at the gun's magSize.
            if (IsGun(code)) Cyberware.SetInt("mag_" + wid, Mathf.Clamp(mag, 0, Guns.All[code].magSize));
            Cyberware.Grant(wid);

            if (Rig.Instance != null && IsGun(code))
            {
                Gun gun = Rig.Instance.GunFor(wid);
                if (gun != null && gun.Row.id == wid) gun.LoadAmmo();
            }

            Taken++;
            Last = "picked up " + wid + (IsGun(code) ? " with " + mag + " in the magazine" : "");
            Plugin.Log.LogInfo("Weapon drops: " + Last + ".");
        }

        static void Tip(string title, string body)
        {
            try
            {
                if (HUDManager.Instance != null)
                {
                    HUDManager.Instance.DisplayTip(title.ToUpperInvariant(), body, false, false, "LC_Tip1");
                }
            }
            catch (Exception) { }
        }

        // One lying inside the ship is parented to it, so it moves with the
        // ship.
        static void Show(Lying l)
        {
            // The old view is destroyed first, so that calling this again leaves only one copy.
            if (l.View != null) UnityEngine.Object.Destroy(l.View);

            string id = IdOf(l.Code);
            GameObject root = new GameObject("ChromeCompany_FloorWeapon_" + id);
            if (l.InShip && Ship != null)
            {
                root.transform.SetParent(Ship, false);
                root.transform.localPosition = l.At;
            }
            else
            {
                root.transform.position = l.At;
            }
            root.transform.rotation = Quaternion.Euler(0f, l.Yaw, 0f);

            GameObject piece = new GameObject("piece");
            piece.transform.SetParent(root.transform, false);
            piece.transform.localPosition = new Vector3(0f, 0.035f, 0f);
            // Raised 3.5 cm and rolled a quarter turn about z, so the model lies on its side.
            piece.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);

            // The worn model of the weapon, or a plain box.
            bool drew = false;
            WornRow[] worn = Sheets.Worn.All;
            for (int i = 0; i < worn.Length; i++)
            {
                // The first worn row for this weapon that is not of the blades shape is used.
                if (worn[i].weapon == id && worn[i].shape != "blades")
                {
                    WornView.Shape(piece.transform, worn[i], 0);
                    drew = true;
                    break;
                }
            }
            // The plain box measures 4 by 8 by 30 cm.
            if (!drew) WornView.Block(piece.transform, Vector3.zero, new Vector3(0.04f, 0.08f, 0.30f), new Color(0.20f, 0.20f, 0.22f, 1f), Color.black, 0.6f, 0, 0f);

            l.View = root;
        }

        static void Remove(int id)
        {
            Lying l;
            // An unknown id is ignored.
            if (!lying.TryGetValue(id, out l)) return;
            if (l.View != null) UnityEngine.Object.Destroy(l.View);
            lying.Remove(id);
        }

        /// <summary>
        /// Affects only this machine; no message is sent.
        /// </summary>
        static void ClearLocal()
        {
            foreach (Lying l in lying.Values)
            {
                if (l.View != null) UnityEngine.Object.Destroy(l.View);
            }
            lying.Clear();
        }

        public static void HostClear()
        {
            if (!Net.IsHost) return;
            // The keys are copied first, because Remove changes the dictionary; -1 tells receivers
            // to remove each weapon without giving it to anyone.
            foreach (int id in new List<int>(lying.Keys))
            {
                Net.Send(TakeAll, id, -1, 0f, default(Vector3), default(Vector3));
                Remove(id);
            }
        }

        public static string Describe
        {
            get
            {
                List<string> parts = new List<string>();
                foreach (Lying l in lying.Values)
                {
                    // Each entry reads as its id, a ship mark, and the magazine.
                    parts.Add(IdOf(l.Code) + (l.InShip ? " (ship)" : "") + " " + l.Mag);
                }
                return lying.Count + " on the ground" + (parts.Count > 0 ? ": " + string.Join(", ", parts.ToArray()) : "");
            }
        }

        // What lies on the ship's floor is kept in the save, and put back a
        // moment after the ship's items have been loaded.
        [HarmonyPatch(typeof(GameNetworkManager), nameof(GameNetworkManager.SaveItemsInShip))]
        static class SavePatch
        {
            static void Postfix(GameNetworkManager __instance)
            {
                try
                {
                    // Only the host writes these keys; the saved positions are ship-local.
                    if (!Net.IsHost || __instance == null) return;
                    string file = __instance.currentSaveFileName;

                    List<int> codes = new List<int>();
                    List<int> mags = new List<int>();
                    List<Vector3> pos = new List<Vector3>();
                    List<float> yaws = new List<float>();

                    // Only what is on the ship's floor.
                    foreach (Lying l in lying.Values)
                    {
                        if (!l.InShip) continue;
                        codes.Add(l.Code);
                        mags.Add(l.Mag);
                        pos.Add(l.At);
                        yaws.Add(l.Yaw);
                    }

                    // With nothing on the ship's floor the keys are deleted, so an old list is not
                    // restored later.
                    if (codes.Count == 0)
                    {
                        foreach (string key in new string[] { SaveCodes, SaveMags, SavePos, SaveYaw })
                        {
                            if (ES3.KeyExists(key, file)) ES3.DeleteKey(key, file);
                        }
                        return;
                    }

                    ES3.Save(SaveCodes, codes.ToArray(), file);
                    ES3.Save(SaveMags, mags.ToArray(), file);
                    ES3.Save(SavePos, pos.ToArray(), file);
                    ES3.Save(SaveYaw, yaws.ToArray(), file);
                }
                catch (Exception e) { Plugin.Log.LogWarning("Weapon drops, save: " + e.Message); }
            }
        }

        [HarmonyPatch(typeof(StartOfRound), nameof(StartOfRound.LoadShipGrabbableItems))]
        static class LoadPatch
        {
            static void Postfix(StartOfRound __instance)
            {
                try
                {
                    // The coroutine runs on the round object that was just loaded.
                    if (Net.IsHost && __instance != null) __instance.StartCoroutine(Restore());
                }
                catch (Exception) { }
            }
        }

        static IEnumerator Restore()
        {
            // Waits one real second, ignoring time scale.
            yield return new WaitForSecondsRealtime(1f);

            string file = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.currentSaveFileName : null;
            if (file == null || !ES3.FileExists(file) || !ES3.KeyExists(SaveCodes, file)) yield break;

            int[] codes;
            int[] mags;
            Vector3[] pos;
            float[] yaw;
            try
            {
                codes = ES3.Load<int[]>(SaveCodes, file);
                mags = ES3.Load<int[]>(SaveMags, file);
                pos = ES3.Load<Vector3[]>(SavePos, file);
                yaw = ES3.Load<float[]>(SaveYaw, file);
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Weapon drops, load: " + e.Message);
                yield break;
            }

            int count = 0;
            // Stops at the shortest array, so arrays of unequal length cannot overrun.
            for (int i = 0; i < codes.Length && i < mags.Length && i < pos.Length && i < yaw.Length; i++)
            {
                if (IdOf(codes[i]) == null) continue;
                // Each entry gets a new id from nextId and is marked as in the ship, since only
                // those were saved.
                HostAdd(codes[i], mags[i], pos[i], true, yaw[i]);
                count++;
            }
            Plugin.Log.LogInfo("Weapon drops: " + count + " weapon(s) put back on the ship's floor from the save.");
        }
    }
}
