/*
 * A coroutine test run that takes over the player, clears every shop grant but the Crusher pistol,
 * sets clear weather, starts a round and waits for landing. It then fires at the ship floor,
 * outside ground, the nearest metal-tagged collider, the facility floor and a facility wall, and
 * records marks and sounds. ShootSurface does each shot: it turns the player, waits, snapshots the
 * static Impacts counters, aims the camera, fires and notes the counter differences. After the
 * shots, one lamp made indoors lights close-up pictures of three kinds of mark placed by hand, and
 * is destroyed at the end.
 */
using System.Collections;
using System.Linq;
using ChromeCompany.Sheets;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;
using Unity.Netcode;
using Object = UnityEngine.Object;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        private IEnumerator ImpactsOnly(Rig rig, PlayerControllerB player)
        {
            // Set on the Rig type as a whole, not on the rig argument, before anything else moves
            // the player.
            Rig.IgnoreInput = true;
            var terminal = FindObjectOfType<Terminal>();
            // Quits only when the player is in the terminal menu and a Terminal exists in the
            // scene.
            if (player.inTerminalMenu && terminal != null)
            {
                terminal.QuitTerminal(true);
            }
            yield return new WaitForSecondsRealtime(2f);

            // Start clean: no shop kit except the pistol, and clear weather.
            foreach (var row in Shop.All)
            {
                // Revokes every grant of every shop row before granting the pistol back.
                Cyberware.Revoke(row.grants);
            }
            // Comes after the revoke loop, so a shop row that also grants this id cannot take it
            // away again.
            Cyberware.Grant(Guns.Crusher.id);
            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            Object.FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                // Counts seconds in steps of one, so the test gives up on the 121st wait, after
                // about 121 seconds without landing.
                if ((waited += 1f) > 120f)
                {
                    Note("FAIL landing", "never landed");
                    yield break;
                }
            }
            yield return new WaitForSecondsRealtime(4f);
            // Stops the local player from dying during the shots and teleports that follow.
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            var round = RoundManager.Instance;
            var gun = rig.Crusher;
            var cam = player.gameplayCamera.transform;
            // Records how many sound takes each impact row has, and the game's surface tags, so
            // the two lists can be compared.
            Note("impacts.sounds", string.Join(", ",
                Sheets.Impacts.All.Select(r => r.id + " " + Content.Clips(r.sound).Length + " take(s)"))
                + "; game surface tags: " + string.Join("|", StartOfRound.Instance.footstepSurfaces.Select(s => s.surfaceTag)));

            // Ship floor, just ahead of the player.
            gun.Toggle();
            yield return new WaitForSecondsRealtime(2f);
            // Aims 1.5 m ahead of the player and 0.2 m below the player's transform position,
            // which lands on the floor.
            yield return ShootSurface(gun, player,
                player.transform.position + player.transform.forward * 1.5f - Vector3.up * 0.2f, "ship_floor", true);

            // Ground outside, at the outside node closest to twenty-five metres from the ship.
            var far = round.outsideAINodes.Where(x => x != null).ToArray();
            var ship = player.transform.position;
            // Picks the node whose distance is closest to 25 m. For nodes 10, 23 and 40 m away,
            // the gaps are 15, 2 and 15, so the 23 m node wins. First throws if no outside nodes
            // are left after the null filter.
            Vector3 spot = far.OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 25f)).First().transform.position;
            // Snaps to the navmesh within 6 m of a point 2 m above the node, and keeps the node
            // itself when nothing is found.
            if (NavMesh.SamplePosition(spot + Vector3.up * 2, out var on, 6f, NavMesh.AllAreas)) spot = on.position;
            player.TeleportPlayer(spot + Vector3.up * 0.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1.0f);
            yield return ShootSurface(gun, player,
                player.transform.position + player.transform.forward * 3f - Vector3.up * 0.1f, "ground_outside", true);

            // Metal: the nearest solid collider on the level tagged as metal.
            Collider metal = null;
            float nearest = float.MaxValue;
            int found = 0;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                // && binds tighter than ||, so this skips nulls, triggers, disabled colliders and
                // anything on neither layer 8 nor 11.
                if (c == null || c.isTrigger || !c.enabled || c.gameObject.layer != 8 && c.gameObject.layer != 11) continue;
                if (!c.CompareTag("Metal") && !c.CompareTag("Aluminum") && !c.CompareTag("Catwalk")) continue;
                // Counts every tagged solid collider, including ones the depth check below keeps
                // from being chosen.
                found++;
                float d = Vector3.Distance(c.bounds.center, player.transform.position);
                // Colliders whose bounds centre is at or below y = -80 are counted but never
                // chosen.
                if (c.bounds.center.y > -80 && d < nearest) { metal = c; nearest = d; }
            }
            Note("impacts.metal_search", found + " solid thing(s) tagged metal on this moon; nearest outside " +
                (metal != null ? metal.name + " (" + metal.tag + ") " + nearest.ToString("0") + " m away" : "none"));
            if (metal != null)
            {
                Vector3 bit = metal.ClosestPoint(player.transform.position + Vector3.up);
                // Takes the horizontal direction from the surface point back to the player. If the
                // player is within 0.1 m of it sideways, world forward is used instead, so
                // normalizing never gets a zero vector.
                Vector3 back = player.transform.position - bit;
                back.y = 0f;
                if (back.sqrMagnitude < 0.01f) back = Vector3.forward;
                // Stands the player 3 m back. With the surface point at the origin and the player
                // at (4, 0, 3), back normalizes to (0.8, 0, 0.6) and the stand point is (2.4, 0,
                // 1.8).
                Vector3 stand = bit + back.normalized * 3f;
                if (NavMesh.SamplePosition(stand, out var onto, 5f, NavMesh.AllAreas)) stand = onto.position;
                player.TeleportPlayer(stand + Vector3.up * 0.4f, false, 0f, false, true);
                yield return new WaitForSecondsRealtime(0.8f);
                yield return ShootSurface(gun, player, metal.ClosestPoint(cam.position), "metal", true);
            }

            // Inside the facility, at a random node.
            var inside = round.insideAINodes.Where(x => x != null).Select(x => x.transform.position).ToArray();
            // Ordering by Random.value and taking the first gives a random inside node. It throws
            // if no inside node exists.
            Vector3 inSpot = inside.OrderBy(p => Random.value).First();
            // Flagged as inside before the teleport, which moves the player into the facility.
            player.isInsideFactory = true;
            player.TeleportPlayer(inSpot + Vector3.up * 0.3f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);
            // A lamp to photograph by, since this level's own might be anywhere.
            var lampObject = new GameObject("ChromeCompany_TestLamp");
            lampObject.transform.position = player.transform.position + Vector3.up * 2.2f;
            // A point light with matching HDRP data, at 6 candela and 30 m range, placed 2.2 m
            // above the player.
            var visual = lampObject.AddComponent<Light>();
            visual.type = LightType.Point;
            visual.range = 30;
            var rendered = lampObject.AddComponent<HDAdditionalLightData>();
            rendered.SetIntensity(6f, LightUnit.Candela);
            rendered.SetRange(30f);

            yield return ShootSurface(gun, player,
                player.transform.position + player.transform.forward * 3f - Vector3.up * 0.1f, "facility_floor", true);
            // The wall: the closest hit, more than two metres away, of sixteen rays cast around the camera.
            Vector3 target = Vector3.zero;
            float solid = 30f;
            for (int i = 0; i < 16; i++)
            {
                // Sixteen steps of 22.5 degrees cover the full circle around the camera.
                Vector3 d = Quaternion.Euler(0, i * 22.5f, 0) * Vector3.forward;
                // Only hits more than 2 m away and closer than the best so far count. Since solid
                // starts at 30, any hit qualifies up to the ray's 30 m length.
                if (Physics.Raycast(cam.position, d, out RaycastHit hit, 30f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore) && hit.distance > 2f && hit.distance < solid)
                {
                    solid = hit.distance;
                    target = hit.point;
                }
            }
            if (solid < 30f)
            {
                yield return ShootSurface(gun, player, target, "facility_wall", true);
            }

            // Close-up pictures: six marks of each kind in a row on whatever the camera looks down at,
            // lit by the lamp moved a metre and a half off the surface.
            foreach (var kind in new[] { "metal", "concrete", "soil" })
            {
                yield return new WaitForSecondsRealtime(0.6f);
                yield return new WaitForEndOfFrame();
                // 2.5 forward and 1.2 down, relative to the camera, tilts the ray about 25.6
                // degrees below the view direction.
                Vector3 look = (cam.forward * 2.5f - cam.up * 1.2f).normalized;
                if (!Physics.Raycast(cam.position, look, out RaycastHit ahead, 12f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore))
                {
                    Note("impacts.picture_" + kind, "nothing in view to mark");
                    continue;
                }
                // Moves the shared lamp 1.5 m off the hit surface along its normal.
                lampObject.transform.position = ahead.point + ahead.normal * 1.5f;
                for (int i = 0; i < 6; i++)
                {
                    // The offsets are (i - 2.5) × 0.12, giving -0.30, -0.18, -0.06, 0.06, 0.18 and
                    // 0.30 m along the camera's right, a row centred on the hit point.
                    Impacts.Show(kind, ahead.point + cam.right * ((i - 2.5f) * 0.12f), ahead.normal);
                }
                // Lets five frames render with the new marks and lamp position before the picture.
                for (int frames = 0; frames < 5; frames++) yield return null;
                yield return Shot("impact_look_" + kind);
                Note("impacts.picture_" + kind, "six marks " + ahead.distance.ToString("0.0") + " m ahead on " + ahead.collider.name);
            }
            // These totals are cumulative counters, not just this run's shots.
            Note("impacts.totals", "marks " + Impacts.Marks + " (sparks " + Impacts.Sparks + ", dust " + Impacts.Dust
                + "), sounds " + Impacts.Sounds + "; shot echo indoors: " + gun.LastShotEcho);
            Object.Destroy(lampObject);
        }

        // Faces the target, fires once, and notes what was hit and how many marks and sounds the shot made.
        private IEnumerator ShootSurface(Gun gun, PlayerControllerB player, Vector3 at, string name, bool picture)
        {
            var cam = player.gameplayCamera.transform;
            // Yaw only, so the body never tilts. A target within 0.1 m sideways leaves the
            // rotation alone instead of looking along a zero vector.
            Vector3 facing = at - player.transform.position;
            facing.y = 0f;
            if (facing.sqrMagnitude > 0.01f)
            {
                player.transform.rotation = Quaternion.LookRotation(facing);
            }
            // Wait out the pistol's fire interval so the shot is not refused.
            yield return new WaitForSecondsRealtime(Guns.Crusher.fireInterval + 0.3f);
            // Snapshots taken before firing, so the note can report only this shot's marks,
            // sparks, dust and sounds.
            int marks = Impacts.Marks, sparks = Impacts.Sparks, dust = Impacts.Dust, sounds = Impacts.Sounds;

            yield return new WaitForEndOfFrame();
            // Aims the camera straight at the target after the frame ends. The raycast then
            // describes what the shot should hit, up to 40 m, ignoring triggers.
            cam.rotation = Quaternion.LookRotation(at - cam.position);
            string tag = Physics.Raycast(cam.position, cam.forward, out RaycastHit aimed, 40f, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)
                ? aimed.collider.name + " tagged " + aimed.collider.tag + ", " + aimed.distance.ToString("0.0") + " m"
                : "nothing in the way";
            // Whether the gun accepted the shot is noted rather than checked.
            bool fired = gun.TryFire();
            // Three frames pass so the shot's marks and sounds can register before the counters
            // are read.
            yield return null;
            yield return null;
            yield return null;
            // Aims the camera again so the picture faces the target.
            cam.rotation = Quaternion.LookRotation(at - cam.position);
            if (picture) yield return Shot("impact_" + name);
            Note("impacts." + name, "fired " + fired + " at " + tag + ": marks " + (Impacts.Marks - marks)
                + " (sparks " + (Impacts.Sparks - sparks) + ", dust " + (Impacts.Dust - dust)
                + "), sounds " + (Impacts.Sounds - sounds) + ", last " + Impacts.Last);
            // Reloads only when the magazine is empty, and waits 5 s so the next ShootSurface call
            // has rounds.
            if (gun.Magazine == 0)
            {
                gun.TryReload();
                yield return new WaitForSecondsRealtime(5f);
            }
        }
    }
}
