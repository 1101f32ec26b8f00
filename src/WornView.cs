/*
 * Builds a weapon cosmetic for one player from a WornRow and keeps it posed on the player's rig.
 * Begin finds the right hand from the server item holder, and the left hand and both shoulders by
 * name. It then fills the pieces list: for blades one root per hand, otherwise one root, each
 * filled by WornModels.Put or, where that places nothing, by boxes, cylinders and a generated
 * blade mesh. Each frame LateUpdate takes the body's facing from the shoulders, can swing the arms
 * forward with Reach, then places and turns every piece along the forearm or between the hands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using BepInEx.Configuration;
using ChromeCompany.Sheets;

namespace ChromeCompany
{
    // Weapon cosmetics drawn on the player's hands.
    //
    // This hangs its own models on the player, under the transforms the game
    // itself animates, and tells the game nothing. The model table is asked
    // first, keyed by the row; where it has nothing, the weapon is built from
    // primitives painted with HDRP/Lit.

    internal class WornView : MonoBehaviour
    {
        /// <summary>
        /// Read-only view of the player that Begin sets; it stays null until then.
        /// </summary>
        public PlayerControllerB Player => player;
        private PlayerControllerB player;
        /// <summary>
        /// Drives shape, colours, length, reach, pitch, arms and likeItem; LateUpdate reads it
        /// every frame, but only once Begin has set the player.
        /// </summary>
        private WornRow row;
        /// <summary>
        /// One root per drawn weapon, in the order Begin adds them: for blades the right hand's
        /// root comes before the left's when both hands exist, and LateUpdate treats index 1 as the
        /// left hand's.
        /// </summary>
        private readonly List<Transform> pieces = new List<Transform>();
        /// <summary>
        /// Rig transforms resolved once in Begin; any may be null when the rig lacks that name, and
        /// LateUpdate either falls back or skips for each.
        /// </summary>
        private Transform right, left, shoulderRight, shoulderLeft;
        /// <summary>
        /// Readable summaries written by Begin: Info gives the shape, piece count and hands found,
        /// Path the trail of each hand.
        /// </summary>
        public string Info = "";
        public string Path = "";

        /// <summary>
        /// Gives the name with up to three ancestors in front, plus world height: a transform c
        /// under b under a, at y 1.5, gives "a/b/c at height 1.50"; null gives "none".
        /// </summary>
        private static string Trail(Transform t)
        {
            if (t == null) return "none";
            string s = t.name;
            int depth = 0;
            for (var p = t.parent; p != null && depth < 3; p = p.parent, depth++) s = p.name + "/" + s;
            return s + " at height " + t.position.y.ToString("0.00");
        }

        /// <summary>
        /// True whenever the row names an item to be held like (anything but "-"); LateUpdate then
        /// aims non-blade pieces from the right hand to the left.
        /// </summary>
        public bool TwoHanded => row.likeItem != "-";

        /// <summary>
        /// Cache for BothHandsLayer; once set it is never cleared.
        /// </summary>
        private bool? bothHands;
        public bool BothHandsLayer
        {
            get
            {
                // The first answer is kept for the component's life, so a false worked out before
                // the round or its item list existed stays false.
                if (bothHands.HasValue) return bothHands.Value;
                var vanilla = false;
                // Looks for the game item whose Scrapyard.Original equals likeItem and copies its
                // twoHandedAnimation flag; the first match wins, and no match leaves false.
                if (row.likeItem != "-" && StartOfRound.Instance != null && StartOfRound.Instance.allItemsList != null)
                    foreach (Item it in StartOfRound.Instance.allItemsList.itemsList)
                        if (it != null && Scrapyard.Original(it) == row.likeItem) { vanilla = it.twoHandedAnimation; break; }
                return (bothHands = vanilla).Value;
            }
        }
        public float Blend;

        // ---- found on the rig rather than guessed -------------------------
        // Each transform is looked up by name, trying the names in order.
        public static Transform Find(Transform root, params string[] names)
        {
            // Names are tried in priority order: a later name is used only when nothing under root
            // matches an earlier one, however near the later match sits. The search includes
            // inactive objects and root itself, ignores case, walks the whole hierarchy once per
            // name, and returns null when no name matches.
            foreach (string n in names)
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                    if (string.Equals(t.name, n, StringComparison.OrdinalIgnoreCase)) return t;
            return null;
        }

        /// <summary>
        /// Template built on first use from the HDRP/Lit shader; Paint and Block each copy it, so
        /// no two parts share a material instance.
        /// </summary>
        private static Material baseMaterial;

        /// <summary>
        /// Must run once before the first LateUpdate, which destroys the object while player is
        /// still null.
        /// </summary>
        public void Begin(PlayerControllerB player, WornRow row)
        {
            this.player = player;
            this.row = row;

            // The right hand is the parent of the server item holder, or the holder itself when it
            // has no parent; a missing holder leaves right null.
            Transform wrist = player.serverItemHolder;
            right = wrist != null && wrist.parent != null ? wrist.parent : wrist;

            // Named objects, where the model has them: climb from the right
            // hand until the left hand is in reach.
            Transform armature = right;
            // Climbs at most eight parents; if hand.L is still not found, the search root stays at
            // the last ancestor reached, and only running off the top of the hierarchy falls back
            // to the player's transform.
            for (int i = 0; i < 8 && armature != null && Find(armature, "hand.L") == null; i++) armature = armature.parent;
            if (armature == null) armature = player.transform;
            left = Find(armature, "hand.L");
            // arm.R_upper wins over shoulder.R because Find tries names in order; LateUpdate needs
            // both shoulders before it takes the facing from them.
            shoulderRight = Find(armature, "arm.R_upper", "shoulder.R");
            shoulderLeft = Find(armature, "arm.L_upper", "shoulder.L");
            Path = "right " + Trail(right) + "; left " + Trail(left);

            // Every generated object is put on the player model's layer, or layer 0 when there is
            // no model.
            int layer = player.thisPlayerModel != null ? player.thisPlayerModel.gameObject.layer : 0;
            // Colour and length here feed only the blade fallback below; Shape reads its own
            // values from the row.
            var colour = new Color(row.r, row.g, row.b, 1f);
            float length = row.length;

            if (row.shape == "blades")
            {
                // One blade in each hand.
                foreach (Transform hand in new[] { right, left })
                {
                    if (hand == null) continue;
                    Transform p = NewRoot(layer);
                    // The last argument tells WornModels.Put whether this is the left hand; only
                    // when it places nothing are the dark gauntlet, the red block on it, the round
                    // guard and the swept blade built.
                    if (!WornModels.Put(p, row, layer, hand == left))
                    {
                        var gauntlet = new Color(0.08f, 0.08f, 0.09f, 1f);
                        Block(p, new Vector3(0f, -0.012f, -0.060f), new Vector3(0.050f, 0.030f, 0.16f), gauntlet, Color.black, 0.60f, layer);
                        Block(p, new Vector3(0f, 0.004f, -0.100f), new Vector3(0.034f, 0.014f, 0.070f), new Color(0.55f, 0.10f, 0.08f, 1f), Color.black, 0.40f, layer);
                        Round(p, new Vector3(0f, 0f, 0.020f), 0.022f, 0.056f, gauntlet, 0.80f, layer);
                        Blade(p, length, colour, layer);
                    }
                    // The root is kept even when Put filled it, so both branches give one piece
                    // per hand found.
                    pieces.Add(p);
                }
            }
            else
            {
                // Any other shape gets a single root that follows the right hand; an unknown shape
                // with no model leaves that root empty but still counted.
                Transform p = NewRoot(layer);
                Shape(p, row, layer);
                pieces.Add(p);
            }

            // Shoulders are reported only as a pair, the same test LateUpdate makes before using
            // them.
            Info = (shoulderRight != null && shoulderLeft != null ? "shoulders found; " : "no shoulders; ")
                 + row.weapon + " as " + row.shape + ", " + pieces.Count
                 + " piece(s), right hand " + (right != null ? right.name : "none")
                 + ", left hand " + (left != null ? left.name : "none");
        }

        // ---- what each shape is made of -----------------------------------

        internal static void Shape(Transform root, WornRow row, int layer)
        {
            // The real mesh where there is one and the boxes where there is not.
            if (WornModels.Put(root, row, layer, false)) return;

            // Positions below are local to the root, with z running forward from the hand along
            // barrel or blade and y up; len stretches the long parts, while grips and triggers
            // keep fixed sizes.
            var col = new Color(row.r, row.g, row.b, 1f);
            var glo = new Color(row.glowR, row.glowG, row.glowB, 1f);
            float len = row.length;
            var rubber = new Color(0.05f, 0.05f, 0.06f, 1f);

            // Each case adds primitives only; a shape not listed here adds nothing.
            switch (row.shape)
            {
                case "pistol":
                {
                    var grip = new Color(row.gripR, row.gripG, row.gripB, 1f);
                    // The slide is centred at half its length, so it spans z 0 to len: with len
                    // 0.2 it ends at 0.2, and the muzzle tube sits just past it at 0.206.
                    Block(root, new Vector3(0f, 0.046f, len * 0.50f), new Vector3(0.030f, 0.034f, len), col, glo, 0.80f, layer);
                    Block(root, new Vector3(0f, 0.046f, len * 0.20f), new Vector3(0.032f, 0.026f, len * 0.22f), rubber, glo, 0.60f, layer);
                    Block(root, new Vector3(0f, 0.020f, len * 0.47f), new Vector3(0.027f, 0.022f, len * 0.86f), rubber, glo, 0.50f, layer);
                    Block(root, new Vector3(0.0155f, 0.050f, len * 0.55f), new Vector3(0.002f, 0.016f, len * 0.24f), rubber, glo, 0.30f, layer);
                    Tube(root, new Vector3(0f, 0.046f, len + 0.006f), 0.0085f, 0.020f, rubber, 0.90f, layer);
                    Block(root, new Vector3(0f, -0.012f, 0.085f), new Vector3(0.008f, 0.006f, 0.060f), rubber, glo, 0.50f, layer);
                    Block(root, new Vector3(0f, 0.000f, 0.113f), new Vector3(0.008f, 0.028f, 0.006f), rubber, glo, 0.50f, layer);
                    Block(root, new Vector3(0f, 0.000f, 0.080f), new Vector3(0.005f, 0.018f, 0.006f), rubber, glo, 0.70f, layer, -20f);
                    // The last argument rakes the grip back 14 degrees about x; the base plate
                    // below uses the same angle so it stays flush.
                    Block(root, new Vector3(0f, -0.040f, 0.018f), new Vector3(0.028f, 0.100f, 0.044f), grip, glo, 0.20f, layer, 14f);
                    Block(root, new Vector3(0f, -0.092f, 0.004f), new Vector3(0.030f, 0.010f, 0.050f), rubber, glo, 0.50f, layer, 14f);
                    Block(root, new Vector3(0f, 0.066f, 0.014f), new Vector3(0.014f, 0.007f, 0.010f), rubber, glo, 0.50f, layer);
                    Block(root, new Vector3(0f, 0.066f, len - 0.012f), new Vector3(0.005f, 0.007f, 0.010f), rubber, glo, 0.50f, layer);
                    break;
                }
                case "heavy_pistol":
                {
                    var grip = new Color(row.gripR, row.gripG, row.gripB, 1f);
                    // A darker copy of the main colour (72 percent of red and green, 74 of blue)
                    // for the frame under the slide.
                    var wear = new Color(row.r * 0.72f, row.g * 0.72f, row.b * 0.74f, 1f);
                    Block(root, new Vector3(0f, 0.054f, len * 0.50f), new Vector3(0.038f, 0.040f, len), col, glo, 0.95f, layer);
                    Block(root, new Vector3(0f, 0.018f, len * 0.62f), new Vector3(0.034f, 0.036f, len * 0.72f), wear, glo, 0.95f, layer);
                    Block(root, new Vector3(0f, 0.022f, len * 0.16f), new Vector3(0.030f, 0.026f, len * 0.30f), wear, glo, 0.90f, layer);
                    Block(root, new Vector3(0f, 0.018f, len - 0.004f), new Vector3(0.036f, 0.030f, 0.026f), rubber, glo, 0.80f, layer);
                    Tube(root, new Vector3(0f, 0.056f, len + 0.010f), 0.012f, 0.030f, rubber, 0.90f, layer);
                    // Four top ridges, 0.14 of len apart from 0.36 of len: with len 0.25 they land
                    // at z 0.09, 0.125, 0.16 and 0.195.
                    const int barrels = 4;
                    for (int i = 0; i < barrels; i++)
                        Block(root, new Vector3(0f, 0.077f, len * (0.36f + 0.14f * i)), new Vector3(0.018f, 0.006f, 0.018f), rubber, glo, 0.7f, layer);
                    Block(root, new Vector3(0.0195f, 0.056f, len * 0.50f), new Vector3(0.002f, 0.012f, len * 0.50f), rubber, glo, 0.40f, layer);
                    Block(root, new Vector3(-0.0195f, 0.056f, len * 0.50f), new Vector3(0.002f, 0.012f, len * 0.50f), rubber, glo, 0.40f, layer);
                    Block(root, new Vector3(0f, -0.014f, 0.090f), new Vector3(0.009f, 0.007f, 0.066f), wear, glo, 0.90f, layer);
                    Block(root, new Vector3(0f, -0.001f, 0.121f), new Vector3(0.009f, 0.030f, 0.007f), wear, glo, 0.90f, layer);
                    Block(root, new Vector3(0f, 0.000f, 0.085f), new Vector3(0.006f, 0.020f, 0.007f), rubber, glo, 0.70f, layer, -20f);
                    Block(root, new Vector3(0f, -0.046f, 0.014f), new Vector3(0.034f, 0.115f, 0.052f), grip, glo, 0.15f, layer, 12f);
                    Block(root, new Vector3(0f, -0.105f, 0f), new Vector3(0.036f, 0.012f, 0.058f), col, glo, 0.95f, layer, 12f);
                    Block(root, new Vector3(0f, 0.070f, -0.014f), new Vector3(0.010f, 0.024f, 0.014f), rubber, glo, 0.70f, layer, -25f);
                    Block(root, new Vector3(0f, 0.078f, 0.016f), new Vector3(0.016f, 0.008f, 0.012f), rubber, glo, 0.5f, layer);
                    Block(root, new Vector3(0f, 0.078f, len - 0.014f), new Vector3(0.006f, 0.009f, 0.012f), rubber, glo, 0.5f, layer);
                    break;
                }
                case "smg":
                    // The receiver is shifted back 0.08, so it spans z -0.08 to len - 0.08, and
                    // the stock block sits further back at -0.20.
                    Block(root, new Vector3(0f, 0.030f, len * 0.5f - 0.080f), new Vector3(0.050f, 0.090f, len), col, glo, 0.70f, layer);
                    Block(root, new Vector3(0f, -0.080f, len * 0.45f - 0.080f), new Vector3(0.035f, 0.170f, 0.050f), rubber, glo, 0.50f, layer);
                    Block(root, new Vector3(0f, -0.040f, 0.00f), new Vector3(0.035f, 0.100f, 0.045f), rubber, glo, 0.20f, layer);
                    Block(root, new Vector3(0f, 0.020f, -0.20f), new Vector3(0.030f, 0.060f, 0.20f), rubber, glo, 0.3f, layer);
                    break;

                case "rifle":
                    // Everything is offset by -0.3 along z: with len 1 the main body, 0.62 long,
                    // is centred at 0.2 and spans -0.11 to 0.51.
                    Block(root, new Vector3(0f, 0.030f, len * 0.5f - 0.300f), new Vector3(0.055f, 0.100f, len * 0.62f), col, glo, 0.70f, layer);
                    Block(root, new Vector3(0f, 0.040f, len * 0.82f - 0.300f), new Vector3(0.028f, 0.028f, len * 0.40f), rubber, glo, 0.8f, layer);
                    Block(root, new Vector3(0f, -0.070f, len * 0.38f - 0.300f), new Vector3(0.040f, 0.140f, 0.070f), rubber, glo, 0.50f, layer);
                    Block(root, new Vector3(0f, -0.040f, 0.00f), new Vector3(0.035f, 0.100f, 0.045f), rubber, glo, 0.20f, layer);
                    Block(root, new Vector3(0f, 0.100f, len * 0.40f - 0.30f), new Vector3(0.035f, 0.045f, 0.220f), rubber, glo, 0.6f, layer);
                    break;

                case "bat":
                    Block(root, new Vector3(0f, 0f, len * 0.20f), new Vector3(0.035f, 0.035f, len * 0.45f), rubber, glo, 0.2f, layer);
                    Block(root, new Vector3(0f, 0f, len * 0.70f), new Vector3(0.065f, 0.065f, len * 0.60f), col, glo, 0.80f, layer);
                    break;

                case "katana":
                    Block(root, new Vector3(0f, 0f, 0.020f), new Vector3(0.030f, 0.040f, 0.26f), rubber, Color.black, 0.20f, layer);
                    Block(root, new Vector3(0f, 0f, 0.160f), new Vector3(0.070f, 0.070f, 0.012f), rubber, Color.black, 0.6f, layer);
                    // The blade starts at the guard's z of 0.160 and runs len forward from it.
                    Block(root, new Vector3(0f, 0.008f, 0.160f + len * 0.5f), new Vector3(0.008f, 0.030f, len), col, Color.black, 0.9f, layer);
                    // The lower edge strip copies the main colour but forces red to full whenever
                    // any red glow is set, and it takes the glow as emission.
                    Block(root, new Vector3(0f, -0.012f, 0.160f + len * 0.5f), new Vector3(0.012f, 0.012f, len),
                        new Color(row.glowR > 0f ? 1f : row.r, row.g, row.b, 1f), glo, 0.50f, layer);
                    break;
            }
        }

        // ---- reaching forward ----------------------------------------------
        // Swings the upper arm and then the forearm so each points along the
        // body's facing, turned outward by the given angle.

        internal static void Reach(Transform hand, Quaternion body, float outward)
        {
            // Needs two ancestors above the hand, read as forearm and upper arm; without both,
            // nothing moves.
            Transform arm = hand != null ? hand.parent : null;             // forearm
            Transform shoulder = arm != null ? arm.parent : null;          // upper arm
            if (shoulder == null) return;
            // The aim is the body's forward, pitched down 8 degrees and yawed by outward, where
            // positive turns right.
            var direction = (body * Quaternion.Euler(8f, outward, 0f)) * Vector3.forward;
            var axis = arm.position - shoulder.position;
            // The upper arm turns first, so the forearm and hand move with it before the forearm's
            // own axis is measured; axes shorter than 1 cm (0.0001 squared) are skipped rather
            // than normalised.
            if (axis.sqrMagnitude > 0.0001f) shoulder.rotation = Quaternion.FromToRotation(axis.normalized, direction) * shoulder.rotation;
            axis = hand.position - arm.position;
            if (axis.sqrMagnitude > 0.0001f) arm.rotation = Quaternion.FromToRotation(axis.normalized, direction) * arm.rotation;
        }

        // ---- geometry ------------------------------------------------------
        // Boxes carry most of these shapes; a guard and a muzzle want to be
        // round, and primitives are the one mesh source with no dependency
        // behind them.

        private Transform NewRoot(int layer)
        {
            // Parented without keeping world position, so LateUpdate sets each root's world pose
            // directly and destroying this object removes every piece.
            var g = new GameObject("piece") { layer = layer };
            g.transform.SetParent(transform, false);
            return g.transform;
        }

        private static Material Paint(Color colour, Color glow, float metal)
        {
            // Smoothness is 0.6 here, while Block uses 0.55 on its own copy; emission is set only
            // when the glow's brightest channel is over 0.01, so black means none.
            if (baseMaterial == null) baseMaterial = new Material(Shader.Find("HDRP/Lit"));
            var m = new Material(baseMaterial);
            m.SetColor("_BaseColor", colour);
            m.color = colour;
            m.SetFloat("_Metallic", metal);
            m.SetFloat("_Smoothness", 0.6f);
            if (glow.maxColorComponent > 0.01f) m.SetColor("_EmissiveColor", glow);
            return m;
        }

        // A cylinder lying across x – a hand guard.
        private static void Round(Transform root, Vector3 at, float radius, float width, Color colour, float metal, int layer)
        {
            // Unity's primitive cylinder is 2 units tall along y with radius 0.5, so y is scaled
            // by half the width and x and z by twice the radius; the 90 degree turn about z then
            // lays that axis along x.
            var g = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            // The collider is removed so the cosmetic takes no part in physics.
            UnityEngine.Object.Destroy(g.GetComponent<Collider>());
            g.layer = layer;
            g.transform.SetParent(root, false);
            g.transform.localPosition = at;
            g.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            g.transform.localScale = new Vector3(radius * 2f, width * 0.5f, radius * 2f);
            g.GetComponent<Renderer>().sharedMaterial = Paint(colour, Color.black, metal);
        }

        // ---- the blade ----------------------------------------------------
        // A box along the hand has no taper, no tip and no edge. This is a
        // four-sided section swept down the blade in fifteen steps, narrowing
        // toward a point that rises at the end, with the hilt end closed.
        private static Mesh bladeMesh;
        /// <summary>
        /// One mesh serves every blade of the same length; a length more than 1 mm different builds
        /// a new mesh, and blades made earlier keep the one they were given.
        /// </summary>
        private static float bladeMeshLength;

        private static void Blade(Transform root, float length, Color colour, int layer)
        {
            if (bladeMesh == null || Mathf.Abs(bladeMeshLength - length) > 0.001f)
            {
                // Fifteen cross-sections from t 0 at the grip end to t 1 at the point, each with
                // four corners at one z.
                var sections = new List<Vector3[]>();
                const int along = 14;
                for (int s = 0; s <= along; s++)
                {
                    float t = s / (float)along;
                    float z = 0.020f + t * length;       // snug against the grip
                    // thinning falls from 1 to 0 along t, slowly at first; the 0.001 terms leave a
                    // sliver at the point, so the half width is 0.031 at the hilt and 0.001 at the
                    // tip.
                    float thinning = 1f - Mathf.Pow(t, 2.4f);
                    float halfWidth = 0.030f * thinning + 0.001f;
                    // Depth starts at 55 percent and eases up to full by t 0.625, where Clamp01
                    // caps t*1.6 at 1: 0.0253 at t 0, 0.001 at t 1.
                    float halfDepth = (0.045f * thinning + 0.001f) * (0.55f + 0.45f * Mathf.Sin(Mathf.Clamp01(t * 1.6f) * Mathf.PI * 0.5f));
                    // The point rises 0.05 by the tip, quadratically; ridge narrows from 0.0098 to
                    // about 0.0031.
                    float rise = 0.050f * t * t;         // the fall-away at the point
                    float ridge = 0.009f * (1f - t * 0.75f) + 0.0008f;
                    sections.Add(new[]
                    {
                        new Vector3(0f, rise + halfWidth, z),                       // top
                        new Vector3(ridge, rise + halfWidth * 0.2f, z),             // edge
                        new Vector3(0f, rise - halfDepth, z),                       // bottom
                        new Vector3(-ridge, rise + halfWidth * 0.2f, z)             // far edge
                    });
                }
                var verts = new List<Vector3>();
                var tris = new List<int>();
                Action<Vector3, Vector3, Vector3, Vector3> quad = (Vector3 a, Vector3 b, Vector3 c, Vector3 d) =>
                {
                    // Each quad gets four vertices of its own, never shared, so RecalculateNormals
                    // gives flat facets; the triangles are a,b,c and a,c,d.
                    int i = verts.Count;
                    verts.Add(a); verts.Add(b); verts.Add(c); verts.Add(d);
                    tris.Add(i); tris.Add(i + 1); tris.Add(i + 2); tris.Add(i);
                    tris.Add(i + 2); tris.Add(i + 3);
                };
                // Each pair of neighbouring sections gets four quads, joining corner f to corner
                // f+1 and wrapping 3 to 0; with the hilt cap that makes 57 quads, 228 vertices and
                // 114 triangles.
                for (int s = 0; s < along; s++)
                {
                    for (int f = 0; f < 4; f++)          // the four faces between a pair of sections
                    {
                        var p = sections[s];
                        var q = sections[s + 1];
                        int a = (f + 1) % 4;
                        quad(p[f], q[f], q[a], p[a]);
                    }
                }
                // The first section is closed with its corners in reverse order; the point end is
                // left open, as its last section is only millimetres across.
                quad(sections[0][3], sections[0][2], sections[0][1], sections[0][0]);  // the hilt end
                bladeMesh = new Mesh { name = "ChromeCompany_Blade" };
                bladeMesh.SetVertices(verts);
                bladeMesh.SetTriangles(tris, 0);
                bladeMesh.RecalculateNormals();
                bladeMesh.RecalculateBounds();
                bladeMeshLength = length;
            }
            var g = new GameObject("blade") { layer = layer };
            g.transform.SetParent(root, false);
            g.AddComponent<MeshFilter>().sharedMesh = bladeMesh;
            var mr = g.AddComponent<MeshRenderer>();
            mr.sharedMaterial = Paint(colour, Color.black, 0.95f);
            mr.sharedMaterial.SetFloat("_CullMode", 0f);   // culling off
            // Drawn double-sided: the float for the material, the keyword for
            // the shader.
            mr.sharedMaterial.SetFloat("_DoubleSidedEnable", 1f);
            mr.sharedMaterial.EnableKeyword("_DOUBLESIDED_ON");
            mr.sharedMaterial.doubleSidedGI = true;
        }

        // A cylinder lying along z – a muzzle.
        private static void Tube(Transform root, Vector3 at, float radius, float length, Color colour, float metal, int layer)
        {
            var g = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            UnityEngine.Object.Destroy(g.GetComponent<Collider>());
            g.layer = layer;
            g.transform.SetParent(root, false);
            g.transform.localPosition = at;
            // The 90 degree turn about x lays the cylinder's y axis along z; the scaling follows
            // the same height and radius rule as Round.
            g.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            g.transform.localScale = new Vector3(radius * 2f, length * 0.5f, radius * 2f);
            g.GetComponent<Renderer>().sharedMaterial = Paint(colour, Color.black, metal);
        }

        /// <summary>
        /// Unlike the cylinders, boxes take an emission glow and an optional rake, a pitch in
        /// degrees about x that tilts the already sized box, as on grips and triggers.
        /// </summary>
        internal static void Block(Transform root, Vector3 at, Vector3 size, Color colour, Color glow, float metal, int layer, float rake = 0f)
        {
            var g = GameObject.CreatePrimitive(PrimitiveType.Cube);
            UnityEngine.Object.Destroy(g.GetComponent<Collider>());
            g.layer = layer;
            g.transform.SetParent(root, false);
            g.transform.localPosition = at;
            g.transform.localScale = size;
            g.transform.localRotation = Quaternion.Euler(rake, 0f, 0f);

            // Builds its material inline in the same way as Paint, except for smoothness 0.55.
            if (baseMaterial == null) baseMaterial = new Material(Shader.Find("HDRP/Lit"));
            var m = new Material(baseMaterial);
            m.SetColor("_BaseColor", colour);
            m.color = colour;
            m.SetFloat("_Metallic", metal);
            m.SetFloat("_Smoothness", 0.55f);
            if (glow.maxColorComponent > 0.01f) m.SetColor("_EmissiveColor", glow);
            g.GetComponent<Renderer>().sharedMaterial = m;
        }

        private void LateUpdate()
        {
            // All pieces are children, so destroying the object takes them with it; this also
            // happens before Begin has set the player.
            if (player == null || player.isPlayerDead || !player.isPlayerControlled) { Destroy(gameObject); return; }

            // Where the body is facing, from where the shoulders actually are,
            // with the player's own rotation as the fallback.
            Quaternion body = player.transform.rotation;
            if (shoulderRight != null && shoulderLeft != null)
            {
                // With the right shoulder at x +0.2 and the left at -0.2, across is (1,0,0) and
                // its cross with up is (0,0,1), straight ahead; zeroing y keeps a leaning body
                // from tilting the facing.
                var across = shoulderRight.position - shoulderLeft.position;
                across.y = 0f;
                if (across.sqrMagnitude > 0.0001f)
                    body = Quaternion.LookRotation(Vector3.Cross(across.normalized, Vector3.up), Vector3.up);
            }
            // A positive pitch in the row raises the weapon's front, since a negative rotation
            // about x tips forward upward.
            var rotation = body * Quaternion.Euler(-row.pitch, 0f, 0f);

            // arms="forward": stretch both arms out of each shoulder before
            // laying the weapon along them.
            if (row.arms == "forward") { Reach(right, body, 4f); Reach(left, body, -4f); }

            for (int i = 0; i < pieces.Count; i++)
            {
                // With blades the second root belongs to the left hand; every other piece follows
                // the right hand.
                var hand = row.shape == "blades" && i == 1 ? left : right;
                if (hand == null) continue;

                // A barrel along the forearm, not folded across it ...
                var axis = hand.parent != null ? hand.position - hand.parent.position : body * Vector3.forward;
                axis = axis.sqrMagnitude > 0.0001f ? axis.normalized : body * Vector3.forward;
                pieces[i].position = hand.position + axis * row.reach;

                var held = rotation;
                if (row.shape == "blades")
                {
                    // ... and a blade along the arm, set between forearm and
                    // hand and lifted slightly.
                    var up = body * Vector3.up;
                    // For blades reach is instead a fraction from forearm (0) to hand (1), so 0.5
                    // puts the blade midway, then lifted 5 cm along the body's up.
                    pieces[i].position = Vector3.Lerp(hand.parent != null ? hand.parent.position : hand.position, hand.position, row.reach) + up * 0.05f;
                    held = Quaternion.LookRotation(axis, up) * Quaternion.Euler(-row.pitch, 0f, 0f);
                }
                else if (TwoHanded && left != null)
                {
                    // A second hand supports the weapon: it lies along the
                    // gap from right hand to left.
                    var gap = left.position - right.position;
                    // Hands closer than 2 cm (0.0004 squared) keep the pitched body rotation;
                    // otherwise the piece uses world up and the row's pitch is not applied.
                    if (gap.sqrMagnitude > 0.0004f) held = Quaternion.LookRotation(gap.normalized, Vector3.up);
                }
                pieces[i].rotation = held;
            }
        }
    }
}
