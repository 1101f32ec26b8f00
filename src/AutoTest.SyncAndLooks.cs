/*
 * Two coroutines drive a rig's guns through scripted checks, recording readings with Note and
 * Shot. Each sets Rig.IgnoreInput, leaves the terminal if the player is in it, then takes its guns
 * one at a time: it revokes every item-giving shop row, grants the gun, flags weapon slots dirty,
 * adds ammo, draws the gun, tests it, and retracts it before the next. SyncOnly measures the
 * left-hand grip standing, walking and sprinting, then samples part positions through two reloads.
 * LooksOnly captures frames across a reload and then records what terminal purchases cost and
 * give.
 */
using System.Collections;
using GameNetcodeStuff;
using UnityEngine;
using ChromeCompany.Sheets;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
    private IEnumerator SyncOnly(Rig rig, PlayerControllerB player)
    {
        // The terminal is quit only when both a Terminal exists and the player is in its menu.
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }

        yield return new WaitForSecondsRealtime(2f);

        foreach (var gun in new[] { rig.Lex, rig.Testera })
        {
            // Out with whatever held, in with the gun.
            foreach (var row in Shop.All)
            {
                if (row.gives == "item")
                {
                    Cyberware.Revoke(row.grants);
                }
            }
            // The grant follows the revokes, so this gun is the only item-giving row left granted;
            // slots are flagged dirty after that change.
            Cyberware.Grant(gun.Row.id);
            WeaponSlots.Dirty();
            AmmoPool.Add(gun.Row.ammo, 60);
            var id = gun.Row.id;
            // Picks which set of part pairs the reload series samples below.
            var lex = gun == rig.Lex;

            // Where the hand is on it, held and walking.
            gun.Toggle();
            yield return new WaitForSecondsRealtime(2.2f);
            Note("sync." + id + ".bones", gun.BonesLike("w:"));
            Note("sync." + id + ".held", "pitch " + gun.Row.pitch + "; left hand to its place on the gun standing "
                + gun.GripGap.ToString("0.0") + " cm (weight " + gun.GripWeight.ToString("0.00") + ")");
            gun.TestGait = "walk";
            // worst keeps the largest GripGap seen on any frame over 1.6 real seconds, so a
            // single-frame spike decides the walking reading.
            var worst = 0f;

            var w0 = Time.unscaledTime;

            while (Time.unscaledTime - w0 < 1.6f)
            {
                yield return null;

                worst = Mathf.Max(worst, gun.GripGap);
            }

            Note("sync." + id + ".walking", "left hand furthest from its place on the gun while walking " + worst.ToString("0.0")
                + " cm (weight " + gun.GripWeight.ToString("0.00") + ")");
            // The sprint reading is taken 0.8 s after the gait change, and the gait is cleared
            // before firing starts.
            yield return Shot("sync_" + id + "_walk");
            gun.TestGait = "sprint";
            yield return new WaitForSecondsRealtime(0.8f);
            Note("sync." + id + ".sprinting", "grip weight " + gun.GripWeight.ToString("0.00"));
            yield return Shot("sync_" + id + "_sprint");
            gun.TestGait = null;
            yield return new WaitForSecondsRealtime(0.6f);

            // Two passes: the first empties the magazine before reloading, the second
            // fires once and reloads.
            int pass = 0;

            while (pass < 2)
            {
                // Runs only on pass 0 and stops once the magazine holds fewer than roundsPerShot;
                // guard++ < 14 caps it at 14 shots, so a magazine of 20 single-round shots still
                // leaves 6.
                for (int guard = 0; pass == 0 && gun.Magazine >= gun.Row.roundsPerShot && guard++ < 14;)
                {
                    gun.TryFire();
                    yield return new WaitForSecondsRealtime(gun.Row.fireInterval + 0.08f);
                }

                // On pass 1 a single shot is fired, so this reload starts with rounds still in the
                // magazine.
                if (pass != 0)
                {
                    gun.TryFire();
                    yield return new WaitForSecondsRealtime(0.6f);
                }

                if (pass == 0)
                {
                    Note("sync." + id + ".rock", "rocks " + gun.Rocks + ", rocking now " + Psychosis.GunRock.ToString("0.00") + " of "
                        + gun.Row.rock + " degrees");
                }
                yield return new WaitForSecondsRealtime(0.8f);

                // A reload is requested only if the gun has not already entered a Reloading state.
                if (!gun.StateName.StartsWith("Reloading"))
                {
                    gun.TryReload();
                }

                // Where the parts are, sample after sample, from the moment
                // the reload starts.
                var t0 = Time.unscaledTime;
                var series = "";
                var next = 0f;
                // The state name is captured now because the loop below runs until it stops being
                // Reloading.
                var clip = gun.StateName;

                // Sampling ends when the state leaves Reloading or after 6 real seconds, whichever
                // comes first.
                while (gun.StateName.StartsWith("Reloading") && Time.unscaledTime - t0 < 6f)
                {
                    yield return new WaitForEndOfFrame();
                    var s = Time.unscaledTime - t0;

                    if (s < next)
                    {
                        continue;
                    }

                    // Throttles to one sample per 0.1 s: with frames at 0.00, 0.03 and 0.11 s,
                    // samples are taken at 0.00 and 0.11.
                    next = s + 0.1f;
                    series += " | " + s.ToString("0.0") + "s " + (lex
                        ? "old " + gun.BoneGap("m:magazine", "w:mag_slot") + " new " + gun.BoneGap("m:reload_magazine", "w:mag_slot")
                          + " slide " + gun.BoneGap("w:barrel_top", "w:barrel") + "/" + gun.BoneGap("w:barrel_back", "w:barrel")
                        : "old " + gun.BoneGap("m:l_bullet", "m:mag_plug") + "/" + gun.BoneGap("m:r_bullet", "m:mag_plug")
                          + " new " + gun.BoneGap("m:l_bullet_reload", "m:mag_plug")
                          + " hinge " + gun.BoneTurn("w:barrel_hinge", "w:barrel").ToString("0"));

                    // Only the Testera's first pass takes shots, at samples within 0.06 s of 0.3,
                    // 0.4 or 0.5 s; the name uses RoundToInt(s*10), so s = 0.33 gives "3". Waiting
                    // on Shot delays the following samples.
                    if (!lex && pass == 0 && (Mathf.Abs(s - 0.30f) < 0.06f || Mathf.Abs(s - 0.40f) < 0.06f
                        || Mathf.Abs(s - 0.50f) < 0.06f))
                    {
                        yield return Shot("sync_testera_eject_" + Mathf.RoundToInt(s * 10f));
                    }
                }

                // The elapsed time is measured from t0 to when the note is written, beside the
                // row's expected sound and load timings.
                Note("sync." + id + (pass == 0 ? ".empty_reload" : ".reload"), clip + ", last sound " + gun.LastSound + ", "
                    + (Time.unscaledTime - t0).ToString("0.00") + " s (sounds at " + gun.Row.magOutAt + " / " + gun.Row.magInAt + " / "
                    + gun.Row.slideAt + ", loaded at " + gun.Row.reloadAt + ")" + series);
                yield return new WaitForSecondsRealtime(0.5f);
                pass++;
            }

            // Putting the gun away before the next loop keeps the next draw from starting with
            // this gun still out.
            gun.Retract();
            yield return new WaitForSecondsRealtime(1.2f);
        }

        yield return new WaitForSecondsRealtime(1f);
    }


    private IEnumerator LooksOnly(Rig rig, PlayerControllerB player)
    {
        // Same input block and terminal exit as SyncOnly, so each coroutine can run on its own.
        Rig.IgnoreInput = true;
        var terminal = FindObjectOfType<Terminal>();
        if (player.inTerminalMenu && terminal != null)
        {
            terminal.QuitTerminal(true);
        }
        yield return new WaitForSecondsRealtime(2f);

        foreach (var gun in new[] { rig.Copper, rig.Pulsar })
        {
            // Out with whatever held, in with this one.
            foreach (var gearRow in Shop.All)
            {
                if (gearRow.gives == "item")
                {
                    Cyberware.Revoke(gearRow.grants);
                }
            }
            Cyberware.Grant(gun.Row.id);
            WeaponSlots.Dirty();
            // Gets 40 rounds here, against 60 in SyncOnly.
            AmmoPool.Add(gun.Row.ammo, 40);
            var id = gun.Row.id;

            gun.Toggle();
            yield return new WaitForSecondsRealtime(2.2f);
            // Only the length of the w: bone string is noted; the m: and r: strings are cut to
            // their first 300 characters.
            Note("looks." + id, gun.StateName + ", meshes " + gun.MeshesDrawn + "; bones w: " + gun.BonesLike("w:").Length
                + " chars; m: " + (gun.BonesLike("m:").Length > 300 ? gun.BonesLike("m:").Substring(0, 300) : gun.BonesLike("m:"))
                + "; r: " + (gun.BonesLike("r:").Length > 300 ? gun.BonesLike("r:").Substring(0, 300) : gun.BonesLike("r:")));
            yield return Shot("looks_" + id + "_idle");
            // Empties the magazine, again capped at 14 shots.
            for (int guard = 0; gun.Magazine >= gun.Row.roundsPerShot && guard++ < 14;)
            {
                gun.TryFire();
                yield return new WaitForSecondsRealtime(gun.Row.fireInterval + 0.08f);
            }

            if (!gun.StateName.StartsWith("Reloading"))
            {
                gun.TryReload();
            }

            // Seven shots 0.42 s apart cover about 2.9 s of the reload.
            for (int i = 0; i < 7; i++)
            {
                yield return new WaitForSecondsRealtime(0.42f);
                yield return Shot("looks_" + id + "_reload_" + i);
            }

            yield return new WaitForSecondsRealtime(2.5f);
            // After a further 2.5 s the magazine and reserve show what the reload left.
            Note("looks." + id + ".after", gun.StateName + ", magazine " + gun.Magazine + " of " + gun.Row.magSize
                + ", reserve " + gun.Reserve);
            gun.Retract();
            yield return new WaitForSecondsRealtime(1.2f);
        }

        // And the shop: what buying ammo and guns costs, and what it gives.
        if (terminal != null)
        {
            // Strips every held item again so the shop purchases start with nothing held.
            foreach (var gearRow in Shop.All)
            {
                if (gearRow.gives == "item")
                {
                    Cyberware.Revoke(gearRow.grants);
                }
            }
            // Zeroes medium ammo by adding the negative of the current count.
            AmmoPool.Add("medium", -AmmoPool.Get("medium"));
            // Credits are fixed at 3000 so costs read straight off: the wanted figures mean 380
            // for the Copperhead and then 350 more for the Pulsar.
            terminal.groupCredits = 3000;
            // The first purchase is made with no gun held, under the key "medium.none".
            Note("medium.none", Said(TerminalShop.Handle(terminal, "medium ammo")) + " || credits " + terminal.groupCredits);
            Note("medium.copperhead", Said(TerminalShop.Handle(terminal, "copperhead")) + " || credits " + terminal.groupCredits
                + " (2620 wanted); medium " + AmmoPool.Get("medium") + "; " + WeaponSlots.Describe + "; holsters " + Carry.Used + " / " + Carry.Max);

            Note("medium.pulsar", Said(TerminalShop.Handle(terminal, "pulsar")) + " || credits " + terminal.groupCredits
                + " (2270 wanted); medium " + AmmoPool.Get("medium") + "; holsters " + Carry.Used + " / " + Carry.Max);

            // Buys with a count of 2, then sets the shared medium pool against each gun's Reserve
            // and the small pool.
            Note("medium.lots", Said(TerminalShop.Handle(terminal, "medium ammo 2")) + " || credits " + terminal.groupCredits
                + "; medium " + AmmoPool.Get("medium") + "; the Nue sees " + rig.Nue.Reserve
                + ", the Copperhead " + rig.Copper.Reserve + ", the Pulsar " + rig.Pulsar.Reserve + "; small " + AmmoPool.Get("small"));
        }
        // A final real-time pause before the coroutine ends.
        yield return new WaitForSecondsRealtime(1f);
    }
}
