using System.Collections;
using System.Linq;
using BepInEx;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.AI;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        // Everything that touches a gun, lined up in one place: ammo to be
        // short of, guns to own, and what the target has left once the gunfire
        // is over.
        private IEnumerator Guns2Only(Rig rig, PlayerControllerB player)
        {
            // Input is ignored for the whole run so player keys cannot fire, draw or reload a gun
            // between the scripted steps.
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            // The purchases go through the terminal object directly, so an open terminal menu is
            // closed first to keep its own input handling out of the way.
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            // Ammo is not innate: every item the shop grants is revoked and the
            // pool is emptied before the purchases are checked.
            foreach (ShopRow it in Shop.All)
                if (it.gives == "item") Cyberware.Revoke(it.grants);
            // The pool is emptied after the revoking, so the first note sees 3000 credits and no
            // ammunition at all.
            AmmoPool.Empty();
            WeaponSlots.Dirty();

            // The credit figures assume this start: one Lexington takes 140 (3000 to 2860), each
            // small-ammo lot takes 40 and adds 30 rounds, so three lots leave 2740 and 114 rounds.
            terminal.groupCredits = 3000;
            Note("ammo.none_owned", Said(TerminalShop.Handle(terminal, "small ammo"))
                + " || credits " + terminal.groupCredits + " (3000 wanted)"); // 3000, nothing owned

            Note("lex.buy", Said(TerminalShop.Handle(terminal, "lexington"))
                + " || credits " + terminal.groupCredits + " (2860 wanted); small reserve "
                + AmmoPool.Get("small") + " (24 wanted)");
            Note("ammo.three_lots", Said(TerminalShop.Handle(terminal, "small ammo 3"))
                + " || credits " + terminal.groupCredits + " (2740 wanted); small reserve "
                + AmmoPool.Get("small") + " (114 wanted)"); // 2740; 24 + 90
            Note("ammo.one_word", Said(TerminalShop.Handle(terminal, "smallammo"))
                + " || credits " + terminal.groupCredits + " (2700 wanted); small reserve "
                + AmmoPool.Get("small") + " (144 wanted)"); // 2700; 114 + 30
            // A purchase for a kind of ammunition no owned gun uses should leave credits at 2700;
            // a change here means the wrong kind was sold.
            Note("ammo.wrong_kind", Said(TerminalShop.Handle(terminal, "shotgun ammo 2"))
                + " || credits " + terminal.groupCredits + " (2700 wanted)"); // nothing bought

            // Buying the Unity is expected to raise the shared small reserve from 144 to 180, and
            // both guns read that same pool, so their Reserve values should match.
            Note("unity.buy", Said(TerminalShop.Handle(terminal, "unity"))
                + " || small reserve " + AmmoPool.Get("small") + " (180 wanted); the Unity sees "
                + rig.Unity.Reserve + ", the Lexington " + rig.Lex.Reserve);
            Note("unity.sell", Said(TerminalShop.Handle(terminal, "sell unity"))
                + " || small reserve " + AmmoPool.Get("small") + " (144 wanted)");

            Note("testera.buy", Said(TerminalShop.Handle(terminal, "testera"))
                + " || shotgun reserve " + AmmoPool.Get("shotgun") + " (8 wanted); " + WeaponSlots.Describe
                + "; holsters " + Carry.Used + " / " + Carry.Max);
            Note("ammo.shells", Said(TerminalShop.Handle(terminal, "buy shotgun ammo 2"))
                + " || shotgun reserve " + AmmoPool.Get("shotgun") + " (24 wanted)");
            Note("nue.price", Shop.ShopNue.price + " (120 wanted)");
            Note("shop.listing", Said(TerminalShop.Handle(terminal, "gunshop")));

            // The match, in clear weather (-1).
            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float waited = 0f;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                // Gives up after about 120 seconds of real time; the rest of the run needs a
                // landed ship and a loaded level.
                if ((waited += 1f) > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(4f);
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            Transform cam = player.gameplayCamera.transform;

            // The stand point: the outside AI node closest to 30 m from the
            // ship, snapped to the NavMesh so it cannot land inside geometry.
            GameObject[] nodes = RoundManager.Instance.outsideAINodes
                .Where(x => x != null).ToArray();
            // Read before any teleport, while the player is still on the ship, so it stands in for
            // the ship's position.
            Vector3 ship = player.transform.position;
            Vector3 stand = nodes
                .OrderBy(x => Mathf.Abs(Vector3.Distance(x.transform.position, ship) - 30f))
                .First().transform.position;
            // The search starts 2 m above the node and reaches 6 m; when nothing is found the
            // unsnapped node position is kept.
            if (NavMesh.SamplePosition(stand + Vector3.up * 2f, out NavMeshHit snapped, 6f, NavMesh.AllAreas))
                stand = snapped.position;
            player.TeleportPlayer(stand + Vector3.up * 0.5f, false, 0f, false, true);
            yield return new WaitForSecondsRealtime(1f);
            // Always face the open: the direction with the longest clear line
            // of sight, so the target spawned ahead is under the crosshair.
            Vector3 fwd = player.transform.forward;
            fwd.y = 0f;
            fwd.Normalize();
            float bestClear = 0f;
            // 24 steps of 15 degrees cover the full circle; a ray that hits nothing within 40 m
            // counts as 40 m, so the first fully clear direction wins ties.
            for (int k = 0; k < 24; k++)
            {
                Vector3 dir = Quaternion.Euler(0f, k * 15f, 0f) * Vector3.forward;
                float clear = Physics.Raycast(stand + Vector3.up * 1.5f, dir,
                        out RaycastHit rc, 40f, StartOfRound.Instance.collidersAndRoomMaskAndDefault,
                        QueryTriggerInteraction.Ignore)
                    ? rc.distance : 40f;
                if (clear > bestClear) { bestClear = clear; fwd = dir; }
            }
            player.transform.rotation = Quaternion.LookRotation(fwd);
            yield return new WaitForSecondsRealtime(0.5f);

            // The toughening: the dog's health should be twice the game's
            // number. Read from the prefab before the spawn.
            EnemyType dogType = Resources.FindObjectsOfTypeAll<EnemyType>()
                .FirstOrDefault(x => x != null && x.enemyPrefab != null
                    && x.enemyPrefab.GetComponent<MouthDogAI>() != null);
            // Read from the prefab, not the live dog, so the comparison with the doubled health is
            // against the game's own figure.
            int prefabHealth = dogType.enemyPrefab.GetComponent<EnemyAI>().enemyHP;
            // Spawned 7 m along the chosen clear direction, in front of the crosshair.
            RoundManager.Instance.SpawnEnemyGameObject(stand + fwd * 7f, 0f, -1, dogType);
            yield return new WaitForSecondsRealtime(1.5f);
            // The most recently spawned dog is taken to be the one just made; an older dog on the
            // map could also match.
            EnemyAI dog = RoundManager.Instance.SpawnedEnemies.LastOrDefault(x => x is MouthDogAI);
            if (dog == null) { Note("FAIL guns2", "no target"); yield break; }
            Note("toughness.dog", "the game gives it " + prefabHealth
                + ", it has " + dog.enemyHP + " (" + (prefabHealth * 2) + " wanted); last change "
                + Tough.Last + "; " + Tough.Applied + " monster(s) made tougher so far");
            // A still target: its AI and its agent are switched off.
            dog.enabled = false;
            if (dog.agent != null) dog.agent.enabled = false;
            // Set after the toughness note, so the health check above is unaffected.
            dog.enemyHP = 500; // full health for the shot comparison, so no shot can be a finishing blow
            EnemyAICollisionDetect detect = dog.GetComponentInChildren<EnemyAICollisionDetect>();
            Collider hitShape = detect != null ? detect.GetComponent<Collider>() : null;

            foreach (Gun gun in new[] { rig.Lex, rig.Testera })
            {
                string shotWhat = gun.Row.id;
                Note(shotWhat + ".view_model", gun.HasViewModel);
                gun.Toggle();
                yield return null; // the draw lands on its own frame
                // Read one frame after the draw, before the waits and the shots can replace the
                // last sound.
                string drawSound = gun.LastSound; // filled before the shot below can be picked
                yield return new WaitForSecondsRealtime(2.2f);
                Note(shotWhat + ".deployed", gun.Deployed + " (" + gun.StateName
                    + "), meshes " + gun.MeshesDrawn + ", magazine " + gun.Magazine + " / reserve "
                    + gun.Reserve + "; sound on drawing " + drawSound + "; " + gun.FlashInfo);
                // The weapon's bones, cut to 420 characters.
                string wbones = gun.BonesLike("w:");
                Note(shotWhat + ".weapon_bones", wbones.Length > 420 ? wbones.Substring(0, 420) : wbones);
                yield return Shot(shotWhat + "_idle");

                // Three aimed shots, reloading first when the magazine is short
                // of a shot; the target's health and the magazine are noted
                // around each one.
                string shots = ""; int fired = 0; int shakes0 = gun.Shakes;
                for (int i = 0; i < 3; i++)
                {
                    // A shotgun-style gun can spend several rounds a shot; reloading only when
                    // fewer than that remain means every counted shot can fire.
                    if (gun.Magazine < gun.Row.roundsPerShot)
                    {
                        gun.TryReload();
                        yield return new WaitForSecondsRealtime(4.5f);
                    }
                    // The extra 0.15 s past the fire interval keeps a shot from being refused for
                    // coming too early.
                    yield return new WaitForSecondsRealtime(gun.Row.fireInterval + 0.15f);
                    yield return new WaitForEndOfFrame();
                    // Aimed at the centre of the dog's own collider, or just
                    // above its root when it has none.
                    cam.rotation = Quaternion.LookRotation(
                        (hitShape != null ? hitShape.bounds.center : dog.transform.position + Vector3.up)
                        - cam.position);
                    int before = dog.enemyHP;
                    int magBefore = gun.Magazine;
                    // The magazine figures before and after each shot are recorded whether or not
                    // the gun reported firing.
                    if (gun.TryFire()) fired++;
                    if (i == 0) yield return Shot(shotWhat + "_fire");
                    yield return new WaitForEndOfFrame(); // caught pellets land by the next frame
                    shots += (i > 0 ? ", " : "") + before + "->" + dog.enemyHP + " (magazine " + magBefore + "->" + gun.Magazine + ")";
                }
                Note(shotWhat + ".shots", fired + " of 3 fired; target health " + shots
                    + " (" + gun.Row.damage + " a shot wanted, " + gun.Row.pellets + " pellet(s)); tracers "
                    + gun.Tracers + "; screen shakes " + (gun.Shakes - shakes0)
                    + "; view tremble " + Psychosis.GunShake.ToString("0.000")
                    + "; last sound " + gun.LastSound);

                // The trigger held down for an automatic gun.
                if (gun.Row.auto)
                {
                    // Counted from the total so far, so only the shots fired while held down
                    // count.
                    int shotsAtHold = gun.ShotsFired;
                    // Held for one second of real time, not a fixed number of
                    // frames.
                    float until = Time.unscaledTime + 1f;
                    while (Time.unscaledTime < until)
                    {
                        // Ticked by hand each frame because input is ignored; the one true flag in
                        // second place is taken as the trigger held down.
                        gun.Tick(true, false, false, true, false);
                        yield return null;
                    }
                    Note(shotWhat + ".held", (gun.ShotsFired - shotsAtHold) + " shots in one second held down (interval "
                        + gun.Row.fireInterval + " s), magazine " + gun.Magazine + "; tremble "
                        + Psychosis.GunShake.ToString("0.000") + " (limit " + gun.Row.shakeMax + ")");
                }

                // Empty, and what an empty pull does to the magazine and the reserve
                yield return new WaitForSecondsRealtime(0.6f);
                int guard = 0;
                // The guard stops the emptying after 14 tries, in case the magazine never drops
                // below a shot.
                while (gun.Magazine >= gun.Row.roundsPerShot && guard++ < 14)
                {
                    gun.TryFire();
                    yield return new WaitForSecondsRealtime(gun.Row.fireInterval + 0.08f);
                }
                int reserveBefore = gun.Reserve;
                Note(shotWhat + ".empty", "magazine " + gun.Magazine + " (sheet " + gun.Row.magSize
                    + "), reserve " + reserveBefore + "; firing empty: "
                    + (gun.TryFire() ? "fired (wrong)" : "refused") + " (" + gun.StateName + ")");
                // The empty pull may already have started a reload; a second request then is not
                // made.
                if (!gun.StateName.StartsWith("Reloading")) gun.TryReload();

                // Reload, three frames through the animation.
                for (int i = 0; i < 3; i++)
                {
                    yield return new WaitForSecondsRealtime(0.6f);
                    yield return Shot(shotWhat + "_reload_" + i);
                    Note(shotWhat + ".reload_frame_" + i, gun.StateName + ", meshes drawn "
                        + gun.MeshesDrawn + ", last sound " + gun.LastSound);
                }
                // 1.8 s of frames plus 3.5 s leaves time for the reload to finish before the
                // magazine and the reserve are read.
                yield return new WaitForSecondsRealtime(3.5f);
                Note(shotWhat + ".after_reload", "magazine " + gun.Magazine + " (sheet " + gun.Row.magSize
                    + "), reserve " + gun.Reserve + " (was " + reserveBefore + ") (" + gun.StateName + ")");

                // The gun while sprinting.
                gun.TestGait = "sprint";
                yield return new WaitForSecondsRealtime(0.9f);
                yield return Shot(shotWhat + "_sprint");
                gun.TestGait = null;
                gun.Retract(); // put it away, then move on to the next gun
                yield return new WaitForSecondsRealtime(1.5f);
            }

            // Everything else, once, now that the guns are away.
            Note("melee.volume", "bat blow " + Weapons.BaseballBat.hitVolume
                + ", damage: bat " + Weapons.BaseballBat.damage + ", katana " + Weapons.Errata.damage
                + ", blades " + Weapons.MantisBlades.damage);
            Note("scanner.lasts", Optics.ScrapScanner.duration + " s (7 wanted)");
            Note("quests.rewards", string.Join(", ", Sheets.Quests.All.Select(q => q.reward.ToString())));
            yield return new WaitForSecondsRealtime(1f);
            // Ends the round once every gun has been put away and the other values noted; the 12 s
            // wait lets the ship leave.
            StartOfRound.Instance.EndGameServerRpc(0);
            yield return new WaitForSecondsRealtime(12f);
        }

        // The type names of an object's components other than its Transform, comma-separated
        private static string Comps(GameObject g)
        {
            return string.Join(",", g.GetComponents<Component>().Where(c => c != null && !(c is Transform))
                .Select(c => c.GetType().Name).ToArray());
        }
    }
}
