/*
 * Builds a weapon model from primitives and a generated blade mesh using a WornRow, and keeps it
 * attached to a player's hands every frame. Begin must run before the first LateUpdate, because
 * until then player is null and the object destroys itself. Begin resolves the right hand through
 * serverItemHolder, climbs to an ancestor that also holds the left hand and the shoulders, and
 * builds one piece, or one per hand for "blades". LateUpdate derives a facing from the shoulder
 * line, optionally reaches both arms forward, then positions and turns each piece from its hand.
 */
using System;
using DunGen;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // The body at your side: a model of the equipped weapon built from its sheet row.
    internal class WornView : MonoBehaviour
    {
        private PlayerControllerB player;
        /// <summary>
        /// Supplies shape, colours, length, reach, pitch and arm mode; it is read again in every
        /// LateUpdate.
        /// </summary>
        private Sheets.WornRow row;
        private Transform right;
        private Transform left;
        private Transform shoulderRight;
        private Transform shoulderLeft;
        /// <summary>
        /// Piece roots in build order. For "blades" the right hand's blade is added first when both
        /// hands exist, which LateUpdate relies on when it maps index 1 to the left hand.
        /// </summary>
        private readonly System.Collections.Generic.List<Transform> pieces = new System.Collections.Generic.List<Transform>();
        public string Info = "";
        public string Path = "";
        public float Blend;

        public PlayerControllerB Player => player;
        /// <summary>
        /// True for any likeItem other than "-"; LateUpdate then points non-blade models from the
        /// right hand toward the left.
        /// </summary>
        public bool TwoHanded => row.likeItem != "-";

        // Searches the whole subtree for each candidate name in turn.
        public static Transform Find(Transform root, params string[] names)
        {
            // Names are tried in argument order, so an earlier name wins even if a later one sits
            // higher in the tree. Matching ignores case and includes inactive objects and the root
            // itself; null is returned when nothing matches.
            foreach (var want in names)
            {
                foreach (var t in root.GetComponentsInChildren<Transform>(true))
                    if (string.Equals(t.name, want, StringComparison.OrdinalIgnoreCase)) return t;
            }
            return null;
        }

        /// <summary>
        /// Stores the player and row, finds the hand and shoulder bones, and builds the pieces
        /// under this object. The pieces stay at its origin until LateUpdate moves them.
        /// </summary>
        public void Begin(PlayerControllerB player, Sheets.WornRow row)
        {
            this.player = player;
            this.row = row;
            // The right hand is serverItemHolder's parent where it has one.
            Transform holder = player.serverItemHolder;
            right = holder != null && holder.parent != null ? holder.parent : holder;
            Transform arm = right;
            // Climbs at most eight ancestors until one's subtree contains "hand.L". That ancestor
            // becomes the search root for the left hand and both shoulders, so bones on either
            // side of the skeleton can be found.
            for (int i = 0; i < 8 && arm != null && Find(arm, "hand.L") == null; i++) arm = arm.parent;
            // Only reached when the climb runs out of parents. If eight steps pass without a
            // match, arm stays at that ancestor and left comes back null.
            if (arm == null) arm = player.transform;
            left = Find(arm, "hand.L");
            // Each shoulder uses the first of its two names found under arm. Info reports "no
            // shoulders" unless both sides resolve.
            shoulderRight = Find(arm, "arm.R_upper", "shoulder.R");
            shoulderLeft = Find(arm, "arm.L_upper", "shoulder.L");
            Path = "right " + Trail(right) + "; left " + Trail(left);
            var pm = player.thisPlayerModel;
            int modelLayer = pm != null ? pm.gameObject.layer : 0;
            // Row colours are opaque: alpha is fixed at 1 for both the body colour and the glow.
            Color colour = new Color(row.r, row.g, row.b, 1f);
            Color glow = new Color(row.glowR, row.glowG, row.glowB, 1f);
            float length = row.length;
            if (row.shape == "blades")
            {
                // Two blades, one per hand.
                foreach (var side in new[] { right, left })
                {
                    // A missing hand skips only its own blade, so pieces can end up with one or
                    // two entries.
                    if (side == null) continue;
                    var piece = NewRoot(modelLayer);
                    var dark = new Color(0.08f, 0.08f, 0.09f);
                    // Each blade piece stacks a dark housing, a red strip, a round hub and the
                    // shared blade mesh. All are given a black glow, so none of them is emissive.
                    Block(piece, new Vector3(0f, -0.012f, -0.06f), new Vector3(0.05f, 0.03f, 0.16f), dark, Color.black, 0.6f, modelLayer);
                    Block(piece, new Vector3(0f, 0.004f, -0.1f), new Vector3(0.034f, 0.014f, 0.07f), new Color(0.55f, 0.1f, 0.08f), Color.black, 0.4f, modelLayer);
                    Round(piece, new Vector3(0f, 0f, 0.02f), 0.022f, 0.056f, dark, 0.8f, modelLayer);
                    Blade(piece, length, colour, modelLayer);
                    pieces.Add(piece);
                }
            }
            else
            {
                // One model for the weapon.
                var piece = NewRoot(modelLayer);
                var dark = new Color(0.05f, 0.05f, 0.06f);
                // A shape with no matching case adds no parts, but its empty piece is still added,
                // so Info counts one piece.
                switch (row.shape)
                {
                    case "pistol":
                    {
                        var grip = new Color(row.gripR, row.gripG, row.gripB);
                        // Pistol parts scale along z with length. With length 0.2 the slide is
                        // centred at z 0.1 and spans 0 to 0.2, and the muzzle tube sits at 0.206,
                        // just past its front.
                        Block(piece, new Vector3(0f, 0.046f, length * 0.5f), new Vector3(0.03f, 0.034f, length), colour, glow, 0.8f, modelLayer);
                        Block(piece, new Vector3(0f, 0.046f, length * 0.2f), new Vector3(0.032f, 0.026f, length * 0.22f), dark, glow, 0.6f, modelLayer);
                        Block(piece, new Vector3(0f, 0.02f, length * 0.47f), new Vector3(0.027f, 0.022f, length * 0.86f), dark, glow, 0.5f, modelLayer);
                        Block(piece, new Vector3(0.0155f, 0.05f, length * 0.55f), new Vector3(0.002f, 0.016f, length * 0.24f), dark, glow, 0.3f, modelLayer);
                        Tube(piece, new Vector3(0f, 0.046f, length + 0.006f), 0.0085f, 0.02f, dark, 0.9f, modelLayer);
                        Block(piece, new Vector3(0f, -0.012f, 0.085f), new Vector3(0.008f, 0.006f, 0.06f), dark, glow, 0.5f, modelLayer);
                        Block(piece, new Vector3(0f, 0f, 0.113f), new Vector3(0.008f, 0.028f, 0.006f), dark, glow, 0.5f, modelLayer);
                        // The last argument rakes a block about its local x axis in degrees: the
                        // trigger uses -20 and the grip and its base use 14.
                        Block(piece, new Vector3(0f, 0f, 0.08f), new Vector3(0.005f, 0.018f, 0.006f), dark, glow, 0.7f, modelLayer, -20f);
                        Block(piece, new Vector3(0f, -0.04f, 0.018f), new Vector3(0.028f, 0.1f, 0.044f), grip, glow, 0.2f, modelLayer, 14f);
                        Block(piece, new Vector3(0f, -0.092f, 0.004f), new Vector3(0.03f, 0.01f, 0.05f), dark, glow, 0.5f, modelLayer, 14f);
                        // Sights.
                        Block(piece, new Vector3(0f, 0.066f, 0.014f), new Vector3(0.014f, 0.007f, 0.01f), dark, glow, 0.5f, modelLayer);
                        Block(piece, new Vector3(0f, 0.066f, length - 0.012f), new Vector3(0.005f, 0.007f, 0.01f), dark, glow, 0.5f, modelLayer);
                        break;
                    }
                    case "heavy_pistol":
                    {
                        var grip = new Color(row.gripR, row.gripG, row.gripB);
                        // A darker body tone, with red and green scaled to 72% and blue to 74% of
                        // the row colour, used for the lower body blocks and the trigger parts.
                        var derived = new Color(row.r * 0.72f, row.g * 0.72f, row.b * 0.74f);
                        Block(piece, new Vector3(0f, 0.054f, length * 0.5f), new Vector3(0.038f, 0.04f, length), colour, glow, 0.95f, modelLayer);
                        Block(piece, new Vector3(0f, 0.018f, length * 0.62f), new Vector3(0.034f, 0.036f, length * 0.72f), derived, glow, 0.95f, modelLayer);
                        Block(piece, new Vector3(0f, 0.022f, length * 0.16f), new Vector3(0.03f, 0.026f, length * 0.3f), derived, glow, 0.9f, modelLayer);
                        Block(piece, new Vector3(0f, 0.018f, length - 0.004f), new Vector3(0.036f, 0.03f, 0.026f), dark, glow, 0.8f, modelLayer);
                        Tube(piece, new Vector3(0f, 0.056f, length + 0.01f), 0.012f, 0.03f, dark, 0.9f, modelLayer);
                        // Blocks along the top of the slide.
                        for (int d = 0; d < 4; d++) Block(piece, new Vector3(0f, 0.077f, length * (0.36f + 0.14f * d)), new Vector3(0.018f, 0.006f, 0.018f), dark, glow, 0.7f, modelLayer);
                        // These thin side strips at x ±0.0195 sit just outside the 0.038-wide
                        // slide, whose faces are at ±0.019.
                        Block(piece, new Vector3(0.0195f, 0.056f, length * 0.5f), new Vector3(0.002f, 0.012f, length * 0.5f), dark, glow, 0.4f, modelLayer);
                        Block(piece, new Vector3(-0.0195f, 0.056f, length * 0.5f), new Vector3(0.002f, 0.012f, length * 0.5f), dark, glow, 0.4f, modelLayer);
                        Block(piece, new Vector3(0f, -0.014f, 0.09f), new Vector3(0.009f, 0.007f, 0.066f), derived, glow, 0.9f, modelLayer);
                        Block(piece, new Vector3(0f, -0.001f, 0.121f), new Vector3(0.009f, 0.03f, 0.007f), derived, glow, 0.9f, modelLayer);
                        Block(piece, new Vector3(0f, 0f, 0.085f), new Vector3(0.006f, 0.02f, 0.007f), dark, glow, 0.7f, modelLayer, -20f);
                        Block(piece, new Vector3(0f, -0.046f, 0.014f), new Vector3(0.034f, 0.115f, 0.052f), grip, glow, 0.15f, modelLayer, 12f);
                        Block(piece, new Vector3(0f, -0.105f, 0f), new Vector3(0.036f, 0.012f, 0.058f), colour, glow, 0.95f, modelLayer, 12f);
                        Block(piece, new Vector3(0f, 0.07f, -0.014f), new Vector3(0.01f, 0.024f, 0.014f), dark, glow, 0.7f, modelLayer, -25f);
                        Block(piece, new Vector3(0f, 0.078f, 0.016f), new Vector3(0.016f, 0.008f, 0.012f), dark, glow, 0.5f, modelLayer);
                        Block(piece, new Vector3(0f, 0.078f, length - 0.014f), new Vector3(0.006f, 0.009f, 0.012f), dark, glow, 0.5f, modelLayer);
                        break;
                    }
                    case "smg":
                    {
                        // The body is shifted back by 0.08, so with length 0.4 it spans z -0.08 to
                        // 0.32. The remaining blocks sit below and behind it at fixed offsets.
                        Block(piece, new Vector3(0f, 0.03f, length * 0.5f - 0.08f), new Vector3(0.05f, 0.09f, length), colour, glow, 0.7f, modelLayer);
                        Block(piece, new Vector3(0f, -0.08f, length * 0.45f - 0.08f), new Vector3(0.035f, 0.17f, 0.05f), dark, glow, 0.5f, modelLayer);
                        Block(piece, new Vector3(0f, -0.04f, 0f), new Vector3(0.035f, 0.1f, 0.045f), dark, glow, 0.2f, modelLayer);
                        Block(piece, new Vector3(0f, 0.02f, -0.2f), new Vector3(0.03f, 0.06f, 0.2f), dark, glow, 0.3f, modelLayer);
                        break;
                    }
                    case "rifle":
                    {
                        // Every block except the one at z 0 is shifted back by 0.3. With length 1
                        // the body is 0.62 long, centred at 0.2, and spans -0.11 to 0.51.
                        Block(piece, new Vector3(0f, 0.03f, length * 0.5f - 0.3f), new Vector3(0.055f, 0.1f, length * 0.62f), colour, glow, 0.7f, modelLayer);
                        Block(piece, new Vector3(0f, 0.04f, length * 0.82f - 0.3f), new Vector3(0.028f, 0.028f, length * 0.4f), dark, glow, 0.8f, modelLayer);
                        Block(piece, new Vector3(0f, -0.07f, length * 0.38f - 0.3f), new Vector3(0.04f, 0.14f, 0.07f), dark, glow, 0.5f, modelLayer);
                        Block(piece, new Vector3(0f, -0.04f, 0f), new Vector3(0.035f, 0.1f, 0.045f), dark, glow, 0.2f, modelLayer);
                        Block(piece, new Vector3(0f, 0.1f, length * 0.4f - 0.3f), new Vector3(0.035f, 0.045f, 0.22f), dark, glow, 0.6f, modelLayer);
                        break;
                    }
                    case "bat":
                    {
                        Block(piece, new Vector3(0f, 0f, length * 0.2f), new Vector3(0.035f, 0.035f, length * 0.45f), dark, glow, 0.2f, modelLayer);
                        Block(piece, new Vector3(0f, 0f, length * 0.7f), new Vector3(0.065f, 0.065f, length * 0.6f), colour, glow, 0.8f, modelLayer);
                        break;
                    }
                    case "katana":
                    {
                        Block(piece, new Vector3(0f, 0f, 0.02f), new Vector3(0.03f, 0.04f, 0.26f), dark, Color.black, 0.2f, modelLayer);
                        Block(piece, new Vector3(0f, 0f, 0.16f), new Vector3(0.07f, 0.07f, 0.012f), dark, Color.black, 0.6f, modelLayer);
                        // The blade begins at z 0.16, where the square guard block sits, and
                        // extends length beyond it.
                        Block(piece, new Vector3(0f, 0.008f, 0.16f + length * 0.5f), new Vector3(0.008f, 0.03f, length), colour, Color.black, 0.9f, modelLayer);
                        // On the lower edge strip the red channel is forced to 1 whenever the row
                        // has any red glow. It is the only katana block given the row's glow.
                        Block(piece, new Vector3(0f, -0.012f, 0.16f + length * 0.5f), new Vector3(0.012f, 0.012f, length), new Color(row.glowR > 0f ? 1f : row.r, row.g, row.b, 1f), glow, 0.5f, modelLayer);
                        break;
                    }
                }
                pieces.Add(piece);
            }
            // Summarises what was resolved; a hand reads "none" when its bone was not found.
            Info = (shoulderRight != null && shoulderLeft != null ? "shoulders found; " : "no shoulders; ")
                + row.weapon + " as " + row.shape + ", " + pieces.Count + " piece(s), right hand "
                + (right != null ? right.name : "none") + ", left hand " + (left != null ? left.name : "none");
        }

        // Points a hand a few degrees outward by turning the upper arm and forearm
        // toward the same direction.
        internal static void Reach(Transform hand, Quaternion body, float outward)
        {
            // Does nothing unless the hand has both a parent and a grandparent to act as forearm
            // and upper arm.
            Transform forearm = hand != null ? hand.parent : null;
            Transform upper = forearm != null ? forearm.parent : null;
            if (upper == null) return;
            // Euler x of 8 tilts the target 8 degrees below the body's forward, and outward yaws
            // it, positive to the right, so 4 and -4 spread the two hands apart.
            Vector3 target = body * Quaternion.Euler(8f, outward, 0f) * Vector3.forward;
            Vector3 down = forearm.position - upper.position;
            // Unlike LaunchPose this snaps fully, with no blend. The upper arm turns first, so the
            // forearm direction is re-measured after the hand has moved. Segments shorter than 1
            // cm are left alone.
            if (down.sqrMagnitude > 0.0001f) upper.rotation = Quaternion.FromToRotation(down.normalized, target) * upper.rotation;
            down = hand.position - forearm.position;
            if (down.sqrMagnitude > 0.0001f) forearm.rotation = Quaternion.FromToRotation(down.normalized, target) * forearm.rotation;
        }

        // An empty parent per piece, on the given layer.
        private Transform NewRoot(int layer)
        {
            // Parenting with worldPositionStays false puts the root at this object's origin, and
            // part offsets are then local to the piece.
            var root = new GameObject("piece") { layer = layer };
            root.transform.SetParent(transform, false);
            return root.transform;
        }

        // One emissive material per colour; HDRP/Lit so emission means something.
        private static Material baseMaterial;
        /// <summary>
        /// The HDRP/Lit base is created on first use and cloned on every call, so each part owns
        /// its material and can take its own colour.
        /// </summary>
        private static Material Paint(Color colour, Color glow, float metal)
        {
            if (baseMaterial == null) baseMaterial = new Material(Shader.Find("HDRP/Lit"));
            var m = new Material(baseMaterial);
            m.SetColor("_BaseColor", colour);
            m.color = colour;
            m.SetFloat("_Metallic", metal);
            m.SetFloat("_Smoothness", 0.6f);
            // Emission is set only when some glow channel exceeds 0.01; otherwise the clone keeps
            // whatever emissive colour the base material has.
            if (glow.maxColorComponent > 0.01f) m.SetColor("_EmissiveColor", glow);
            return m;
        }

        // Disc face along the forearm: radius x, width z (local).
        private static void Round(Transform root, Vector3 at, float radius, float width, Color colour, float metal, int layer)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            // CreatePrimitive attaches a collider; removing it keeps the decorative part out of
            // physics.
            Destroy(go.GetComponent<Collider>());
            go.layer = layer;
            go.transform.SetParent(root, false);
            go.transform.localPosition = at;
            go.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            // Unity's cylinder is 2 units tall along local y with diameter 1. Scaling y by
            // width*0.5 and x, z by radius*2 gives exactly that width and radius, and the z
            // rotation of 90 lays the axis along local x.
            go.transform.localScale = new Vector3(radius * 2f, width * 0.5f, radius * 2f);
            go.GetComponent<Renderer>().sharedMaterial = Paint(colour, Color.black, metal);
        }

        private static Mesh bladeMesh;
        private static float bladeMeshLength;

        // Blades are mesh geometry, not boxes: a tapering blade with a lifted spine,
        // built once per length and shared.
        private static void Blade(Transform root, float length, Color colour, int layer)
        {
            // Rebuilds when no mesh exists or the length differs by more than 0.001. Blades built
            // earlier keep the mesh object they already reference.
            if (bladeMesh == null || Mathf.Abs(bladeMeshLength - length) > 0.001f)
            {
                // Rings of four section points at stations along the arm.
                var rings = new System.Collections.Generic.List<Vector3[]>();
                // Fourteen steps give 15 rings, running from z 0.02 at the hub to 0.02 + length at
                // the tip.
                const int steps = 14;
                for (int i = 0; i <= steps; i++)
                {
                    float s = (float)i / steps;
                    float d = 0.02f + s * length;
                    // half falls from 1 at the base to 0 at the tip. The +0.001 floors keep a tiny
                    // section there: at the tip, up and down are both 0.001 and side is 0.00305.
                    float half = 1f - Mathf.Pow(s, 2.4f);
                    float up = 0.03f * half + 0.001f;
                    // The lower edge starts at 55% depth and reaches full depth once s reaches
                    // 0.625, where s*1.6 clamps to 1.
                    float down = (0.045f * half + 0.001f) * (0.55f + 0.45f * Mathf.Sin(Mathf.Clamp01(s * 1.6f) * Mathf.PI * 0.5f));
                    // the spine's own lift toward the point
                    float spine = 0.05f * s * s;
                    float side = 0.009f * (1f - s * 0.75f) + 0.0008f;
                    rings.Add(new[]
                    {
                        new Vector3(0f, spine + up, d),
                        new Vector3(side, spine + up * 0.2f, d),
                        new Vector3(0f, spine - down, d),
                        new Vector3(-side, spine + up * 0.2f, d)
                    });
                }
                var verts = new System.Collections.Generic.List<Vector3>();
                var tris = new System.Collections.Generic.List<int>();
                // Each quad gets four fresh vertices, split into triangles a-b-c and a-c-d.
                // Because no vertex is shared, RecalculateNormals produces flat faces.
                System.Action<Vector3, Vector3, Vector3, Vector3> quad = (a, b, c, dd) =>
                {
                    int o = verts.Count;
                    verts.Add(a); verts.Add(b); verts.Add(c); verts.Add(dd);
                    tris.Add(o); tris.Add(o + 1); tris.Add(o + 2);
                    tris.Add(o); tris.Add(o + 2); tris.Add(o + 3);
                };
                // Each ring is joined to the next along its four edges, 56 quads in all; nq wraps
                // from 3 back to 0 to close the section.
                for (int i = 0; i < steps; i++)
                    for (int q = 0; q < 4; q++)
                    {
                        var r0 = rings[i]; var r1 = rings[i + 1];
                        int nq = (q + 1) % 4;
                        quad(r0[q], r1[q], r1[nq], r0[nq]);
                    }
                // Caps the base over the first ring. The points are listed in reverse so the cap
                // faces opposite to the forward order, bringing the mesh to 228 vertices.
                quad(rings[0][3], rings[0][2], rings[0][1], rings[0][0]);
                bladeMesh = new Mesh { name = "ChromeCompany_Blade" };
                bladeMesh.SetVertices(verts);
                bladeMesh.SetTriangles(tris, 0);
                bladeMesh.RecalculateNormals();
                bladeMesh.RecalculateBounds();
                bladeMeshLength = length;
            }
            var go = new GameObject("blade") { layer = layer };
            go.transform.SetParent(root, false);
            var mf = go.AddComponent<MeshFilter>();
            mf.sharedMesh = bladeMesh;
            var mr = go.AddComponent<MeshRenderer>();
            // Both faces are rendered.
            mr.sharedMaterial = Paint(colour, Color.black, 0.95f);
            // These settings act on the material instance Paint just created for this renderer,
            // not on the shared base.
            mr.sharedMaterial.SetFloat("_CullMode", 0f); // off: render both sides
            mr.sharedMaterial.SetFloat("_DoubleSidedEnable", 1f);
            mr.sharedMaterial.EnableKeyword("_DOUBLESIDED_ON");
            mr.sharedMaterial.doubleSidedGI = true;
        }

        // Grip/hub along the forearm axis (cylinder axis is local Y).
        private static void Tube(Transform root, Vector3 at, float radius, float length, Color colour, float metal, int layer)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            Destroy(go.GetComponent<Collider>());
            go.layer = layer;
            go.transform.SetParent(root, false);
            go.transform.localPosition = at;
            // Rotating 90 about x swings the cylinder axis from y onto z, so the tube runs along
            // the piece's forward. Scale follows the same radius and half-length rule as Round.
            go.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            go.transform.localScale = new Vector3(radius * 2f, length * 0.5f, radius * 2f);
            go.GetComponent<Renderer>().sharedMaterial = Paint(colour, Color.black, metal);
        }

        /// <summary>
        /// Follows the same material recipe as Paint, but builds it inline with smoothness 0.55.
        /// rake tilts the cube about its local x axis by that many degrees.
        /// </summary>
        internal static void Block(Transform root, Vector3 at, Vector3 size, Color colour, Color glow, float metal, int layer, float rake = 0f)
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Destroy(go.GetComponent<Collider>());
            go.layer = layer;
            go.transform.SetParent(root, false);
            go.transform.localPosition = at;
            go.transform.localScale = size;
            go.transform.localRotation = Quaternion.Euler(rake, 0f, 0f);
            if (baseMaterial == null) baseMaterial = new Material(Shader.Find("HDRP/Lit"));
            var m = new Material(baseMaterial);
            m.SetColor("_BaseColor", colour);
            m.color = colour;
            m.SetFloat("_Metallic", metal);
            m.SetFloat("_Smoothness", 0.55f);
            if (glow.maxColorComponent > 0.01f) m.SetColor("_EmissiveColor", glow);
            go.GetComponent<Renderer>().sharedMaterial = m;
        }

        private static string Trail(Transform t)
        {
            if (t == null) return "none";
            string s = t.name;
            int n = 0;
            // Prefixes up to three ancestor names, as in "a/b/c/hand", and appends the world
            // height to two decimals.
            for (Transform p = t.parent; p != null && n < 3; p = p.parent, n++) s = p.name + "/" + s;
            return s + " at height " + t.position.y.ToString("0.00");
        }

        private void LateUpdate()
        {
            // These checks also end the model when Begin was never called, since player is then
            // null.
            if (player == null || player.isPlayerDead || !player.isPlayerControlled) { Destroy(gameObject); return; }
            // Facing from the shoulders when both are found, else the player's rotation.
            Quaternion toward = player.transform.rotation;
            if (shoulderRight != null && shoulderLeft != null)
            {
                // The shoulder line is flattened onto the ground plane, and crossing it with up
                // gives forward: a span of (1,0,0) yields (0,0,1).
                Vector3 span = shoulderRight.position - shoulderLeft.position;
                span.y = 0f;
                if (span.sqrMagnitude > 0.0001f)
                    toward = Quaternion.LookRotation(Vector3.Cross(span.normalized, Vector3.up), Vector3.up);
            }
            // Negative Euler x raises the forward vector, so a positive pitch tilts the model's
            // nose up by that many degrees.
            Quaternion body = toward * Quaternion.Euler(-row.pitch, 0f, 0f);
            // Reach runs before the pieces are placed, so they follow the adjusted hand positions
            // in the same frame.
            if (row.arms == "forward")
            {
                Reach(right, toward, 4f);
                Reach(left, toward, -4f);
            }
            for (int i = 0; i < pieces.Count; i++)
            {
                // The second blade rides the left hand; everything else the right.
                Transform hand = row.shape == "blades" && i == 1 ? left : right;
                if (hand == null) continue;
                // The forearm direction, hand minus its parent, sets where the piece extends.
                // Without a parent, or with a near-zero length, it falls back to the body's
                // forward.
                Vector3 axis = hand.parent != null ? (hand.position - hand.parent.position) : toward * Vector3.forward;
                axis = axis.sqrMagnitude > 0.0001f ? axis.normalized : toward * Vector3.forward;
                // For non-blade shapes, row.reach is a distance in world units past the hand along
                // that direction.
                pieces[i].position = hand.position + axis * row.reach;
                Quaternion q = body;
                if (row.shape == "blades")
                {
                    // Along the forearm axis, with the body's up as the up vector.
                    Vector3 up = toward * Vector3.up;
                    // For blades, reach is instead a fraction between forearm joint and hand,
                    // clamped to 0..1 by Vector3.Lerp. For example, 0.5 puts the blade midway,
                    // lifted 0.05 along the body's up.
                    pieces[i].position = Vector3.Lerp(hand.parent != null ? hand.parent.position : hand.position, hand.position, row.reach) + up * 0.05f;
                    q = Quaternion.LookRotation(axis, up) * Quaternion.Euler(-row.pitch, 0f, 0f);
                }
                // Two-handed models point from the right hand toward the left.
                else if (TwoHanded && left != null)
                {
                    Vector3 to = left.position - right.position;
                    // Applies only when the hands are more than 0.02 apart (0.0004 squared). right
                    // is non-null here because hand, which is right for non-blade shapes, passed
                    // the null check.
                    if (to.sqrMagnitude > 0.0004f)
                        q = Quaternion.LookRotation(to.normalized, Vector3.up);
                }
                pieces[i].rotation = q;
            }
        }
    }
}
