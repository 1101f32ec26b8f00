using System;
using System.Collections.Generic;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace ChromeCompany;

/// <summary>
/// A lodged round. It blinks for a while, following whatever it stuck to, then explodes. Enemies in the
/// blast radius are hit directly and credited to the shooter.
/// </summary>
internal class BlastRound : MonoBehaviour
{
    private BlastroundsRow row;
    private PlayerControllerB shooter;
    private float left;
    private Renderer dot;
    private Light lamp;
    /// <summary>Set while the explosion spawns, so the enemy hits it causes are skipped.</summary>
    public static bool Quiet;
    private Transform target;
    private Vector3 local;
    public static int Lodged, Blown;

    /// <summary>Index of the blast round row for this gun, or -1.</summary>
    public static int For(GunsRow gun)
    {
        for (int i = 0; i < Blastrounds.All.Length; i++) if (Blastrounds.All[i].gun == gun.id) return i;
        return -1;
    }

    /// <summary>Arms a lodged round at a point, stuck to a transform if one is given. It shows as a small
    /// coloured quad with a light.</summary>
    public static void Lodge(BlastroundsRow row, Vector3 at, Transform on, PlayerControllerB shooter)
    {
        GameObject go = new GameObject("ChromeCompany_BlastRound");
        go.transform.position = at;
        BlastRound round = go.AddComponent<BlastRound>();
        if (on != null) { round.target = on; round.local = on.InverseTransformPoint(at); }
        round.row = row;
        round.shooter = shooter;
        round.left = row.delay;
        Color tint = new Color(row.glowR, row.glowG, row.glowB);
        GameObject body = GameObject.CreatePrimitive(PrimitiveType.Quad);
        UnityEngine.Object.Destroy(body.GetComponent<Collider>());
        body.transform.SetParent(go.transform, false);
        body.transform.localScale = Vector3.one * 0.12f;
        round.dot = body.GetComponent<MeshRenderer>();
        round.dot.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        Material mat = new Material(Fx.Dot()) { color = tint };
        round.dot.sharedMaterial = mat;
        Fx.Light(go.transform, at, tint, 6f, 2.5f, 0f);
        round.lamp = go.GetComponentInChildren<Light>();
        Acoustics.ShotAt(at, row.sndArm, 20, row.armVolume, false);
        Lodged++;
    }

    private void Update()
    {
        left -= Time.deltaTime;
        // The round is stored in the target's local space, so it moves and turns with the target;
        // if the target is destroyed it stays where it last was.
        if (target != null) transform.position = target.TransformPoint(local);
        // The dot faces the camera.
        Camera cam = Camera.main;
        if (dot != null && cam != null) dot.transform.rotation = cam.transform.rotation;
        // Blinks at 6 cycles a second, and at 14 in the last 0.4 s as a warning.
        bool on = Mathf.Repeat(left * (left < 0.4f ? 14f : 6f), 1f) > 0.5f;
        if (dot != null) dot.enabled = on;
        if (lamp != null) lamp.enabled = on;
        if (left > 0) return;
        Vector3 at = transform.position;
        // Destroy only takes effect at the end of the frame, so the position is read first and
        // Blow still runs.
        UnityEngine.Object.Destroy(gameObject);
        Blow(row, at, shooter);
    }

    private static void Blow(BlastroundsRow row, Vector3 at, PlayerControllerB shooter)
    {
        Blown++;
        // Quiet must go up before the explosion spawns and come down in finally, or a thrown spawn
        // would leave every enemy hit blocked from then on.
        Quiet = true;
        if (shooter != null) Psychosis.CreditBlast = true;
        try { Landmine.SpawnExplosion(at, true, row.killRange, row.damageRange, row.playerDamage, row.push, null, false); }
        catch (Exception e) { Plugin.Log.LogWarning($"Blast round: {e.Message}"); }
        finally { Quiet = false; Psychosis.CreditBlast = false; }
        // A round with no shooter just does the plain explosion, with no direct hits and no
        // credit.
        if (shooter == null) return;
        // Every living enemy inside the damage radius is hit once and credited to the shooter.
        HashSet<EnemyAI> struck = new HashSet<EnemyAI>();
        // Goes through every layer and includes triggers, because enemy hit parts can be trigger
        // colliders.
        foreach (Collider hit in Physics.OverlapSphere(at, row.damageRange, ~0, QueryTriggerInteraction.Collide))
        {
            EnemyAICollisionDetect part = hit != null ? hit.GetComponent<EnemyAICollisionDetect>() : null;
            if (part != null && part.mainScript != null && !part.mainScript.isEnemyDead) struck.Add(part.mainScript);
        }
        // The set makes each enemy take the hit once, however many of its colliders are in the
        // radius.
        foreach (EnemyAI enemy in struck)
        {
            try { Bounty.NotePlayerHit(enemy); Psychosis.NoteHit(enemy); enemy.HitEnemyOnLocalClient(row.enemyDamage, (enemy.transform.position - at).normalized, shooter, true); }
            catch (Exception e) { Plugin.Log.LogWarning($"Blast round hit: {e.Message}"); }
        }
    }

    /// <summary>Skips enemy hits while a blast round's explosion spawns.</summary>
    [HarmonyPatch(typeof(EnemyAI), nameof(EnemyAI.HitEnemyOnLocalClient))]
    private static class QuietPatch
    {
        /// <summary>
        /// Returning false skips the game's own method for every enemy hit while Quiet is on.
        /// </summary>
        private static bool Prefix() => !Quiet;
    }
}
