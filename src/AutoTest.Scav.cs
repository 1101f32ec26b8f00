/*
 * Runs one scripted check of a scav group on a freshly landed moon and records each result through
 * Note and each picture through Shot. It leaves the terminal, lands the ship in clear weather and
 * despawns the group the landing made. It then picks two inside AI-node spots with clear sight
 * between them, spawns four scavs at one, and watches from the other under a bright lamp. The
 * phases run in a fixed order: close-up, 30 s of free roaming beside two scrap items, a warning, a
 * 14 s fight, hurting and killing the last member, and the mask's sanity drain. Each phase reads
 * SpaceScav's running counters before and after, so its note reports only that phase's change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.Rendering.HighDefinition;
using static ChromeCompany.Sheets.Hordes;
using ChromeCompany.Sheets;
using UnityEngine.UI;

namespace ChromeCompany
{
    internal partial class AutoTest : MonoBehaviour
    {
        /// <summary>
        /// every pause is either real seconds or single frames, so the game's landing, navigation
        /// and network spawning run between checks; an early yield break ends the run right after a
        /// FAIL note
        /// </summary>
        IEnumerator ScavOnly(Rig rig, PlayerControllerB player)
        {
            Rig.IgnoreInput = true;
            Terminal terminal = FindObjectOfType<Terminal>();
            // QuitTerminal is called only when the player has the terminal menu open and a
            // Terminal exists in the scene; the 2 s real-time wait lets it close before the lever
            // is pulled
            if (player.inTerminalMenu && terminal != null) terminal.QuitTerminal(true);
            yield return new WaitForSecondsRealtime(2f);

            // clear weather, then pull the lever and wait for the landing
            StartOfRound.Instance.currentLevel.currentWeather = LevelWeatherType.None;
            FindObjectOfType<StartMatchLever>().StartGame();
            float wait = 0f;
            while (!StartOfRound.Instance.shipHasLanded)
            {
                yield return new WaitForSecondsRealtime(1f);
                // wait rises by one for each real second; it first passes 120 on the 121st check,
                // so a landing slower than about two minutes ends the run
                if (++wait > 120f) { Note("FAIL landing", "never landed"); yield break; }
            }
            yield return new WaitForSecondsRealtime(6f);

            // with local death off, the fight in step 4 cannot end the run even though health is
            // only topped up once it falls below 30
            StartOfRound.Instance.allowLocalPlayerDeath = false;
            var roundManager = RoundManager.Instance;
            // for each voice i, the counts of Lines(i, k) for k = 0 to 3 are joined with "/", and
            // a null list counts as 0, so a voice reads like "name 3/0/2/5"
            Note("scav.moon", StartOfRound.Instance.currentLevel.PlanetName + "; the landing's own roll: " + SpaceScav.Plan
                + "; voice lines " + string.Join(", ", SpaceScav.Voices.Select((v, i) => v + " " + string.Join("/", new[] { 0, 1, 2, 3 }.Select(k => (SpaceScav.Lines(i, k) != null ? SpaceScav.Lines(i, k).Count : 0).ToString())))));
            // the landing makes its own group; the test's group is its own
            foreach (var look in SpaceScav.AllLooks)
                if (look.Masked != null && look.Masked.NetworkObject != null) roundManager.DespawnEnemyOnServer(look.Masked.NetworkObject);
            // half a second passes between the despawns and the new spawn below
            yield return new WaitForSecondsRealtime(0.5f);
            // 1. two spots 9 to 16 m apart on one level, with clear sight between them
            var spots = roundManager.insideAINodes.Where(x => x != null).Select(x => x.transform.position).ToArray();
            RoundManager.FindMainEntrancePosition();
            // both start at the first node, so when no pair passes the checks, view and stand are
            // the same point and best stays at float.MaxValue
            Vector3 view = spots[0], stand = spots[0];
            float best = float.MaxValue;
            // every ordered pair is tried, so each pair is seen twice and the cost grows with the
            // square of the node count; because of the strict <, the first pair with the lowest
            // score wins
            foreach (var a in spots) foreach (var b in spots)
                {
                    float d = Vector3.Distance(a, b);
                    // a pair is dropped when it is under 9 m or over 16 m apart, more than 1 m
                    // apart in height, or has no clear line between points 1.5 m above each node
                    if (d < 9f || d > 16f || Mathf.Abs(a.y - b.y) > 1f
                        || !ScavGroup.Clear(a + Vector3.up * 1.5f, b + Vector3.up * 1.5f)) continue;
                    // pairs are scored by how far they are from 12 m: 10 m and 14 m both score 2,
                    // while 12.5 m scores 0.5 and is preferred
                    float off = Mathf.Abs(d - 12f);
                    if (off < best) { best = off; view = a; stand = b; }
                }
            player.TeleportPlayer(view + Vector3.up * 0.3f);
            // a bright lamp for the shots
            GameObject lampObject = new GameObject("ChromeCompany_TestLamp");
            // the lamp object is created at the world origin and is not moved in this method
            var lampLight = lampObject.AddComponent<Light>();
            lampLight.type = LightType.Point; lampLight.range = 40f; lampLight.color = Color.white;
            // under HDRP a light's intensity and range are set through HDAdditionalLightData, so
            // they are set here as well as on the Light
            var hdLamp = lampObject.AddComponent<HDAdditionalLightData>();
            hdLamp.SetIntensity(6f, LightUnit.Candela); hdLamp.SetRange(40f);

            // walking the group through the test's own tick, the way the mod's repeating timer walks it
            System.Action<Vector3> walk = focus => ScavGroup.Walk(
                SpaceScav.AllLooks.Select(s => s.Masked).Where(m => m != null && !m.isEnemyDead)
                    .ToDictionary(m => m, m => view));
            // walk never reads its focus argument; every living member is mapped to view in the
            // dictionary handed to ScavGroup.Walk, so each later call passes view, whatever
            // position is given
            yield return new WaitForSecondsRealtime(1f);
            bool spawned = SpaceScav.HostSpawnGroup(stand, 4);
            yield return new WaitForSecondsRealtime(1.2f);
            // looks is a snapshot of the living members 1.2 s after the spawn; looks[0] is treated
            // as the leader in every later step
            var looks = SpaceScav.AllLooks.Where(s => s.Masked != null && !s.Masked.isEnemyDead).ToList();
            // "view found" is best < 100, which is true only when some pair passed the distance,
            // height and sight checks
            Note("scav.spawned", spawned + ", " + SpaceScav.Last + "; dressed " + SpaceScav.Dressed + "; suits painted " + ScavLook.SuitsPainted + " (" + ScavLook.LastSuit + "); view found " + (best < 100f) + ", " + Vector3.Distance(view, stand).ToString("0") + " m");
            foreach (var s in looks) Note("scav.member", s.State);
            if (looks.Count == 0) { Note("FAIL scav", "none appeared"); yield break; }

            player.isInsideFactory = false;
            // 2. seen from the front, around the position the leader is standing in
            var leaderCloseup = looks[0].Masked.transform.position;
            var towardView = view - leaderCloseup;
            var between = towardView.normalized;
            // the player is put 4.5 m from the leader on the side facing the view point, 0.2 m up
            player.TeleportPlayer(leaderCloseup + between * 4.5f + Vector3.up * 0.2f);
            // twelve frames of ticks run before the picture is taken
            for (int n = 0; n < 12; n++) { walk(looks[0].Masked.transform.position); yield return null; }
            yield return Shot("scav_group");
            // back to the view point; the leader's distance is measured from here on
            player.TeleportPlayer(view + Vector3.up * 0.3f);
            var leaderStart = looks[0].Masked.transform.position;

            // scrap on the ground either side of the leader, to see whether any of them takes it
            var item = StartOfRound.Instance.allItemsList.itemsList.FirstOrDefault(x =>
                x != null && x.isScrap && !x.twoHanded && x.spawnPrefab != null);
            // when no one-handed scrap item with a prefab exists, the loop runs zero times and the
            // note's "of 2" still counts two
            for (int n = 0; n < 2 && item != null; n++)
            {
                // n = 0 puts the item 2.5 m to the leader's right and n = 1 puts it 2.5 m to its
                // left, both 0.6 m up so they drop onto the floor
                var at = looks[0].Masked.transform.position + looks[0].Masked.transform.right * (n == 0 ? 2.5f : -2.5f) + Vector3.up * 0.6f;
                var obj = Instantiate(item.spawnPrefab, at, Quaternion.identity, roundManager.spawnedScrapContainer);
                obj.GetComponent<GrabbableObject>().fallTime = 0f;
                obj.GetComponent<NetworkObject>().Spawn();
            }

            // 3. 30 s of the group left to itself
            float roundStart = Time.time;
            // walked keeps the largest distance the leader ever reached from leaderStart, not its
            // final distance; top is the highest agent speed of any member in any frame
            float walked = 0f, top = 0f;
            bool scrapPictured = false;
            // this loop counts game time, not real time, and the frames spent on the scrap picture
            // fall inside the 30 s
            while (Time.time - roundStart < 30f)
            {
                yield return null;
                walked = Mathf.Max(walked, Vector3.Distance(looks[0].Masked.transform.position, leaderStart));
                foreach (var s in looks) if (s.Masked != null && s.Masked.agent != null) top = Mathf.Max(top, s.Masked.agent.velocity.magnitude);
                // the scrap picture is taken once, only after at least one pickup and only once
                // more than 4 s have passed
                if (!scrapPictured && SpaceScav.Picked > 0 && Time.time - roundStart > 4f)
                {
                    scrapPictured = true;
                    // the first member holding something is photographed, or the leader when none
                    // is
                    var grabber = looks.FirstOrDefault(s => s.Held != null) ?? looks[0];
                    player.TeleportPlayer(grabber.Masked.transform.position + grabber.Masked.transform.forward * 3f + Vector3.up * 0.2f);
                    for (int n = 0; n < 12; n++) { walk(grabber.Masked.transform.position); yield return null; }
                    yield return Shot("scav_scrap");
                    player.TeleportPlayer(view + Vector3.up * 0.3f);
                }
            }
            float far = 0f;
            // far is measured from each member to the leader's position at the end of the round
            foreach (var s in looks) far = Mathf.Max(far, Vector3.Distance(s.Masked.transform.position, looks[0].Masked.transform.position));
            Note("scav.round", SpaceScav.GroupInfo + "; leader went " + walked.ToString("0.0") + " m from where it started in 30 s, top speed " + top.ToString("0.0") + " (walk " + SpaceScav.Row.walkSpeed + ", run " + SpaceScav.Row.runSpeed + "); farthest member from the leader " + far.ToString("0.0") + " m; scrap picked up " + SpaceScav.Picked + " of 2 left for them; lines said " + SpaceScav.Said);
            foreach (var s in looks) Note("scav.member_round", s.State);

            // 4. the warning: the player in front of the leader, and how soon one of them warns
            player.isInsideFactory = true;
            // the counters are read before the player moves, so the note reports only warnings and
            // lines from this step
            int w0 = SpaceScav.Warned, said0 = SpaceScav.Said;
            // the spot 6 m in front of the leader is moved onto the navmesh when a point lies
            // within 3 m; otherwise the raw point is used
            var runAt = looks[0].Masked.transform.position + looks[0].Masked.transform.forward * 6f;
            if (UnityEngine.AI.NavMesh.SamplePosition(runAt, out var runHit, 3f, UnityEngine.AI.NavMesh.AllAreas))
                runAt = runHit.position;
            player.TeleportPlayer(runAt + Vector3.up * 0.2f);
            float since = Time.time;
            float firstWarn = -1f;
            while (Time.time - since < 4f)
            {
                walk(looks[0].Masked.transform.position);
                // firstWarn holds seconds since the teleport at the first frame the counter rises,
                // so a warning in the frame at 1.3 s records 1.3; with no warning it stays -1 and
                // the note prints -1.0
                if (firstWarn < 0f && SpaceScav.Warned > w0) firstWarn = Time.time - since;
                yield return null;
            }
            // the member chosen is the one whose forward direction is closest to the flat
            // direction to the player; projecting onto the ground plane ignores height
            var facing = looks.OrderBy(s => Vector3.Angle(s.Masked.transform.forward,
                Vector3.ProjectOnPlane(player.transform.position - s.Masked.transform.position, Vector3.up))).First();
            yield return Shot("scav_warning");
            Note("scav.warning", "warned " + (SpaceScav.Warned - w0) + " time(s) after " + firstWarn.ToString("0.0") + " s; " + SpaceScav.GroupInfo + "; lines said since " + (SpaceScav.Said - said0) + " (last \"" + string.Join("\", \"", looks.Select(s => s.LastLine).Where(x => x != "none")) + "\"); the one facing the player is off by " + Vector3.Angle(facing.Masked.transform.forward, Vector3.ProjectOnPlane(player.transform.position - facing.Masked.transform.position, Vector3.up)).ToString("0") + " degrees; speeds " + string.Join(", ", looks.Select(s => s.Masked.agent.velocity.magnitude.ToString("0.0"))) + "; shots so far " + SpaceScav.Shots);
            // once two shots are out, the fight is photographed
            int shotsBefore = SpaceScav.Shots;
            // baselines for the fight note
            var hitsBefore = SpaceScav.Hits;
            int droppedBefore = SpaceScav.Dropped;
            int healthBefore = player.health;
            bool fightPictured = false;
            since = Time.time;
            while (Time.time - since < 14f)
            {
                walk(looks[0].Masked.transform.position);
                yield return null;
                // the check is for two new shots: with 5 shots before, it first holds at 7
                if (!fightPictured && SpaceScav.Shots > shotsBefore + 1)
                {
                    fightPictured = true;
                    yield return Shot("scav_fight");
                }
                // health goes back to 100 whenever it drops below 30, so the before and after
                // figures in the note can hide damage taken
                if (player.health < 30) player.health = 100;
            }
            Note("scav.fight", SpaceScav.GroupInfo + "; shots " + (SpaceScav.Shots - shotsBefore) + " in 14 s (the first " + SpaceScav.Row.warnTime + " s are the rest of the warning), hits " + (SpaceScav.Hits - hitsBefore) + " at " + SpaceScav.Row.shotDamage + " each; player health " + healthBefore + " -> " + player.health + " (topped up below 30); scrap put down " + (SpaceScav.Dropped - droppedBefore));
            foreach (var s in looks) Note("scav.member_fight", s.State);

            // 5. the last one is hurt, then killed for the bounty
            var victim = looks[looks.Count - 1];
            // the position before the hit is kept so the note can show how far the hurt member
            // moved in the 2.5 s
            var target = victim.Masked.transform.position;
            victim.Masked.HitEnemyOnLocalClient(2, Vector3.zero, player);
            yield return new WaitForSecondsRealtime(2.5f);
            // sight is checked from the member's Eye to 1.3 m above the player's feet
            Note("scav.hurt", victim.State + "; moved " + Vector3.Distance(target, victim.Masked.transform.position).ToString("0.0") + " m in 2.5 s; it can see the player from where it is now " + ScavGroup.Clear(victim.Eye, player.transform.position + Vector3.up * 1.3f) + "; said \"" + victim.LastLine + "\"");
            // the wait is the row's coverFor time plus one second before the state is read again
            yield return new WaitForSecondsRealtime(SpaceScav.Row.coverFor + 1f);
            Note("scav.peek", victim.State);
            int quotaBefore = TimeOfDay.Instance.quotaFulfilled;
            // at most 12 hits, 0.3 s apart, so about 3.6 s at most; the loop stops as soon as the
            // member is dead
            for (int n = 0; n < 12 && !victim.Masked.isEnemyDead; n++)
            {
                victim.Masked.HitEnemyOnLocalClient(2, Vector3.zero, player);
                yield return new WaitForSecondsRealtime(0.3f);
            }
            yield return new WaitForSecondsRealtime(1.5f);
            Note("scav.kill", "dead " + victim.Masked.isEnemyDead + "; quota +" + (TimeOfDay.Instance.quotaFulfilled - quotaBefore) + " (20 wanted); notice \"" + Bounty.Line + "\"; " + SpaceScav.GroupInfo);
            // the player is placed 3 m from the body on the side facing the view point, 0.2 m up
            player.TeleportPlayer(victim.Masked.transform.position + Vector3.up * 0.2f + (view - victim.Masked.transform.position).normalized * 3f);
            for (int n = 0; n < 12; n++) { walk(victim.Masked.transform.position); yield return null; }
            yield return Shot("scav_dead");
            // the weights are the distinct rarity values of every spawn entry, across all levels'
            // inside, outside and daytime lists, whose prefab carries a MaskedPlayerEnemy
            Note("scav.head", "most any scav's head was tilted up or down in the whole run: " + ScavLook.MaxTilt.ToString("0.0") + " degrees (0 wanted); Masked voices muted " + looks.Count(s => s.Masked.creatureVoice != null && s.Masked.creatureVoice.mute) + " of " + looks.Count + "; game's own Masked: " + SpaceScav.MaskedReport + ", weights now " + string.Join(",", StartOfRound.Instance.levels.Where(l => l != null).SelectMany(l => l.Enemies.Concat(l.OutsideEnemies).Concat(l.DaytimeEnemies)).Where(e => e != null && e.enemyType != null && e.enemyType.enemyPrefab != null && e.enemyType.enemyPrefab.GetComponent<MaskedPlayerEnemy>() != null).Select(e => e.rarity.ToString()).Distinct()) + "; horde inside: " + TestHorde.inside);

            // 6. the game's mask item: not haunted, and held up it drains sanity
            var mask = StartOfRound.Instance.allItemsList.itemsList.FirstOrDefault(x =>
                x != null && x.spawnPrefab != null && x.spawnPrefab.GetComponent<HauntedMaskItem>() != null);
            if (mask != null)
            {
                // the mask is spawned 1 m above the player
                var dropped = Instantiate(mask.spawnPrefab, player.transform.position + Vector3.up, Quaternion.identity, roundManager.spawnedScrapContainer);
                dropped.GetComponent<NetworkObject>().Spawn();
                yield return new WaitForSecondsRealtime(0.6f);
                // the expected drop is maskDrain times the 2 s the loop lasts
                float sanityBefore = Psychosis.Value, maskUntil = Time.time + 2f;
                while (Time.time < maskUntil)
                {
                    // MaskOnAt is set to the current time in every frame, so for those 2 s the
                    // mask counts as held up
                    Psychosis.MaskOnAt = Time.time;
                    yield return null;
                }
                // the haunted flag is read from the spawned instance, not from the item's prefab
                Note("scav.mask", mask.itemName + ": haunted " + dropped.GetComponent<HauntedMaskItem>().maskIsHaunted + " (False wanted); sanity " + sanityBefore.ToString("0.0") + " -> " + Psychosis.Value.ToString("0.0") + " over 2 s with it held up (" + (Sanity.Meter.maskDrain * 2f) + " less wanted)");
            }
            else Note("scav.mask", "no mask item found");
            // the stand time and flinch rest in the note come from the first entry of Scavs.All
            Note("scav.moves", "moved to a new spot to shoot from " + SpaceScav.Shifts + " time(s) (scavs stand about " + Scavs.All[0].shiftAfter + " s in one place); flinched " + SpaceScav.Flinches + " time(s), hits that did not make one flinch " + SpaceScav.FlinchesSpared + " (at most one flinch in " + Scavs.All[0].flinchRest + " s)");
            // the average divides by at least 1, so with zero frames it prints 0.0 rather than
            // dividing by zero
            Note("scav.guns", "shots heard as " + Scavs.All[0].gun + ": " + SpaceScav.HeardFirst + ", as " + Scavs.All[0].gunAlso + ": " + SpaceScav.HeardSecond + " (last " + SpaceScav.LastGunHeard + "); left hand put on the gun for " + SpaceScav.LeftHands + " frame(s), on average " + (SpaceScav.LeftGapSum / Mathf.Max(1, SpaceScav.LeftHands)).ToString("0.0") + " cm from its place, at worst " + SpaceScav.LeftGapWorst.ToString("0.0") + " cm");
            Note("scav.totals", "shots " + SpaceScav.Shots + ", hits " + SpaceScav.Hits + ", lines " + SpaceScav.Said + ", picked " + SpaceScav.Picked + ", dropped " + SpaceScav.Dropped + ", warnings " + SpaceScav.Warned);
            // the lamp is destroyed only when the run reaches this line
            Destroy(lampObject);
        }
    }
}
