using System.Collections.Generic;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany;

/// <summary>
/// An arm blade. Drawn and put away with Toggle, swung with TrySwing. A click during the end of a swing
/// queues the next one in the combo.
/// </summary>
internal class Blades : FirstPersonRig
{
    private enum State { Hidden, Equipping, Idle, Attacking, Unequipping }

    /// <summary>
    /// Physics layer mask for the sweep; layers 8 and 11 are among those it reaches and are checked
    /// in Hit.
    /// </summary>
    private const int HitMask = 1084754248;

    public readonly WeaponsRow Row;
    private readonly AnimationsRow? equip;
    private readonly AnimationsRow? unequip;
    private readonly AnimationsRow[] attacks;
    private State state = State.Hidden;
    private int combo;
    private AnimationsRow attack;
    private bool hitDone;
    private bool queued;
    private float standInProgress;
    public int HitsLanded;
    private GameObject glowLamp;

    /// <summary>
    /// The Mantis Blades row always plays equip sounds at full volume; every other blade uses the
    /// gunshot handling value.
    /// </summary>
    private float Handling => Row.id == Weapons.MantisBlades.id ? 1f : Sheets.Acoustics.Gunshots.handling;

    /// <summary>Number of blade events sent over the network.</summary>
    public static int Told;

    private void Tell(int what)
    {
        string id = Row.id;
        // The row's index in Weapons.All is what gets sent, so every peer needs the same weapon
        // table; a row not found there sends nothing.
        int which = System.Array.FindIndex(Weapons.All, r => r.id == id);
        if (which >= 0)
        {
            Net.Send(Net.Kind.Proof, which, what, 0, player.transform.position + Vector3.up * 1.2f, Vector3.zero);
            Told++;
        }
    }

    public bool Deployed => state != State.Hidden && state != State.Unequipping;
    public bool Visible => state != State.Hidden;
    public string StateName => state + " " + ClipName;
    public string GlowReport = "no glow asked for";
    public float MoveSpeed => Deployed ? Row.moveSpeed : 1f;

    /// <summary>Sets the emissive colour on every renderer under the viewmodel whose name starts with the
    /// row's prefix, and adds a point light if the row asks for one.</summary>
    private void Glow()
    {
        if (Row.glowMesh == "-" || view == null) return;
        Color tint = new Color(Row.glowR, Row.glowG, Row.glowB, 1f);
        int lit = 0;
        // Gathers each matched renderer's name and material count for GlowReport.
        string seen = "";
        foreach (var r in view.Root.GetComponentsInChildren<Renderer>(true))
        {
            // Names are compared by prefix, so one glowMesh value can light several renderers.
            if (!r.name.StartsWith(Row.glowMesh)) continue;
            // Renderer.materials hands back copies, so the array has to be assigned back below or
            // the colour changes never show.
            var mats = r.materials;
            seen += r.name + " (" + mats.Length + " materials) ";
            for (int i = 0; i < mats.Length; i++)
                if (Row.glowSubmesh < 0 || i == Row.glowSubmesh) { mats[i].SetColor("_EmissiveColor", tint * Row.glowStrength); lit++; }
            r.materials = mats;
            // Only one light is made, on the first matched renderer that has a lit material; a
            // glowSubmesh past the material count lights nothing and adds no light.
            if (Row.glowLight > 0 && lit > 0 && glowLamp == null)
            {
                glowLamp = new GameObject("ChromeCompany_BladeGlow");
                glowLamp.transform.SetParent(r.transform, false);
                glowLamp.transform.position = r.bounds.center;
                Light lamp = glowLamp.AddComponent<Light>();
                lamp.type = LightType.Point;
                lamp.color = tint;
                lamp.range = 6f;
                lamp.shadows = LightShadows.None;
                HDAdditionalLightData hd = glowLamp.AddComponent<HDAdditionalLightData>();
                hd.SetIntensity(Row.glowLight, UnityEngine.Rendering.HighDefinition.LightUnit.Lumen);
            }
        }
        GlowReport = lit + " material(s) lit on " + (seen.Length > 0 ? seen.Trim() : "nothing named " + Row.glowMesh) + (glowLamp != null ? ", light " + Row.glowLight + " lm" : ", no light");
    }

    public Blades(PlayerControllerB player, WeaponsRow row) : base(player, row.viewmodel, row.cameraBone, new Vector3(row.headX, row.headY, row.headZ))
    {
        Row = row;
        equip = Anim("equip");
        unequip = Anim("unequip");
        attacks = Anims("attack");
        Glow();
    }

    /// <summary>Pulls the blades out or puts them away. Nothing here looks at the keyboard.</summary>
    public void Toggle()
    {
        // Bare fists are no cyberware: nobody buys them.
        if (!Cyberware.Has(Row.id) && Row.id != Weapons.Fists.id) return;
        // With nothing drawn it asks whether the hands are free, so the blades never come out while the
        // player is holding something.
        if (!Deployed) { if (!HandsFree) { HUDManager.Instance.DisplayTip(Row.name, "Your hands are full. Switch to an empty slot first.", false, false); return; } Rig.Instance.PutAwayOthers(this); state = State.Equipping; standInProgress = 0f; PlayClip(equip, 0f); PlaySound(Row.sndEquip, 0.9f * Handling); }
        else Retract();
    }

    public void Retract()
    {
        if (!Deployed) return;
        state = State.Unequipping; standInProgress = 0f; PlayClip(unequip, Row.blend); PlaySound(Row.sndUnequip, 0.9f * Handling);
    }

    /// <summary>Hides at once.</summary>
    public void HideNow() => state = State.Hidden;

    /// <summary>Up by itself for a sprint rather than by its key (the Fists).</summary>
    public bool AutoShown { get; private set; }

    public bool SprintingNow => TestGait != null ? TestGait == "sprint" : player.isSprinting && !player.isCrouching;

    /// <summary>Brings the blade up while asked and puts it away once not; one drawn by its key is left alone.</summary>
    public void AutoSprint(bool up)
    {
        if (up && !Deployed) { Toggle(); AutoShown = Deployed; }
        else if (!up && AutoShown) { AutoShown = false; Retract(); }
    }

    /// <summary>A left click. Starts the next swing in the combo, or queues one if the player clicks before
    /// the one in progress can be chained.</summary>
    public bool TrySwing()
    {
        if (attacks.Length == 0) return false;
        // A swing starts from Idle, or mid-swing once the clip has passed chainAt; earlier clicks
        // only queue.
        if (state == State.Idle || (state == State.Attacking && Progress >= Row.chainAt))
        {
            // combo counts up through the attack clips and wraps with modulo; it goes back to 0
            // when a swing ends without a chained one.
            attack = attacks[combo % attacks.Length]; combo++;
            state = State.Attacking; hitDone = false; queued = false; standInProgress = 0f;
            PlayClip(attack, Row.blend); PlaySound(Row.sndSwing, 0.8f);
            Tell(0);
            return true;
        }
        if (state == State.Attacking) queued = true;
        return false;
    }

    private float Progress => view == null ? standInProgress : view.Progress;
    private bool ClipFinished => view == null ? standInProgress >= 1f : view.Finished;

    /// <summary>One frame of the blade.</summary>
    public void Tick(bool canAct, bool togglePressed, bool firePressed)
    {
        if (canAct && togglePressed) Toggle();
        // Runs every frame, so picking something up or dying puts the blades away even without a
        // key press.
        if (Deployed && (!HandsFree || player.isPlayerDead)) Retract();
        if (canAct && firePressed) TrySwing();

        float dt = Time.unscaledDeltaTime;
        if (state != State.Hidden) Locomotion(state == State.Idle);
        // With no viewmodel, progress is faked at a fixed 0.4 s a clip, so one clip takes 0.4 s of
        // unscaled time.
        if (view != null) view.Advance(dt); else standInProgress += dt / 0.4f;
        switch (state)
        {
            case State.Equipping:
                if (ClipFinished) { state = State.Idle; PlayIdle(Row.blend); }
                break;
            case State.Attacking:
                // hitDone makes sure the hit lands only once a swing, even when a frame goes past
                // hitAt by more than a step.
                if (!hitDone && Progress >= attack.hitAt) { hitDone = true; Hit(); }
                // A queued click chains right at chainAt; otherwise the swing runs to its end and
                // goes back to Idle.
                if (queued && Progress >= Row.chainAt) { TrySwing(); }
                else if (ClipFinished) { state = State.Idle; combo = 0; PlayIdle(Row.blend); }
                break;
            case State.Unequipping:
                if (ClipFinished) state = State.Hidden;
                break;
        }
    }

    public void LateTick() => Present(Visible);

    /// <summary>The swing lands in one sphere sweep along the view. Each hittable along it is checked
    /// against the line from the camera, so anything behind geometry is skipped, and each enemy is struck
    /// once.</summary>
    private void Hit()
    {
        Transform cam = player.gameplayCamera.transform;
        RaycastHit[] all = Physics.SphereCastAll(cam.position, Row.radius, cam.forward, Row.range, HitMask, QueryTriggerInteraction.Collide);
        bool surface = false, any = false;
        HashSet<EnemyAI> struck = new HashSet<EnemyAI>();
        // Sorted nearest first, so hits are tried front to back.
        foreach (RaycastHit h in System.Linq.Enumerable.OrderBy(all, h => h.distance))
        {
            int layer = h.transform.gameObject.layer;
            // Layers 8 and 11 are never struck; a solid (not trigger) collider on them just marks
            // a surface hit for the sound.
            if (layer == 8 || layer == 11) { if (!h.collider.isTrigger) surface = true; continue; }
            if (!h.transform.TryGetComponent(out IHittable target)) continue;
            if (h.transform == player.transform) continue;
            PlayerControllerB struckPlayer = h.transform.GetComponent<PlayerControllerB>();
            // Other players are struck only while psychosis is active, and never when already
            // dead.
            if (struckPlayer != null) { if (!Psychosis.Psychotic || struckPlayer.isPlayerDead) continue; Psychosis.NoteAttack(struckPlayer); }
            // A zero point, which a sweep that starts already overlapping can give, skips the
            // line-of-sight check.
            if (h.point != Vector3.zero && Physics.Linecast(cam.position, h.point, out _, StartOfRound.Instance.collidersAndRoomMaskAndDefault, QueryTriggerInteraction.Ignore)) continue;
            EnemyAICollisionDetect part = h.transform.GetComponent<EnemyAICollisionDetect>();
            // An enemy can have several collider parts; the struck set lets only the first part in
            // sweep order take the blow.
            if (part != null && (part.mainScript == null || part.mainScript.isEnemyDead || struck.Contains(part.mainScript))) continue;
            try { if (target.Hit(Row.damage, cam.forward, player, true, 5)) { any = true; HitsLanded++;
                        if (part != null) { struck.Add(part.mainScript); Quests.NoteBlow(part.mainScript, Row); } } }
            catch (System.Exception e) { Plugin.Log.LogWarning($"Blade hit failed: {e.Message}"); }
        }
        if (any) { PlaySound(Row.sndHitFlesh, Row.hitVolume); Tell(1); } else if (surface) { PlaySound(Row.sndHitSurface, 0.7f * Row.hitVolume); Tell(2); }
        // Any landed blow or surface hit makes noise that enemies can hear, with range set by the
        // row.
        if (any || surface) RoundManager.Instance.PlayAudibleNoise(player.transform.position, Row.noiseRange, 0.8f, 0, false, 0);
    }
}
