using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    /// <summary>
    /// What a netrunner looks like: a masked enemy kept still, laid back in a chair in
    /// front of her screens, who starts a hack now and then on the host.
    /// </summary>
    internal class NetrunnerLook : MonoBehaviour
    {
        public MaskedPlayerEnemy Masked;

        private ScavLook look;
        private Transform thighL, shinL, footL, thighR, shinR, footR;
        private Transform handL, handR, head, animRoot;
        private bool seated, posed;
        private float born;
        private float nextHack;
        private Vector3 animHome;
        private Quaternion animTurn;
        private Vector3 hipAt, backLine;
        private Vector3 seatPlace;
        private Quaternion seatTurn;
        private int aligned;

        private readonly List<Transform> panes = new List<Transform>();
        private readonly List<Vector3> paneHome = new List<Vector3>();
        private GameObject screens;
        private Material screenPaint;
        private float nextFlicker;

        /// <summary>One picture for every screen: static caught on a few scanlines.</summary>
        private static Texture2D screenPicture;

        private static Sheets.NetrunnerRow Row => Netrunner.Row;

        public void Begin(MaskedPlayerEnemy masked, ScavLook scav)
        {
            Masked = masked;
            look = scav;
            born = Time.time;

            look.NoGun = true;

            masked.enemyHP = Row.health;
            foreach (var scanner in masked.GetComponentsInChildren<ScanNodeProperties>(true))
                scanner.headerText = Row.name;

            var root = masked.transform;
            thighL = WornView.Find(root, "thigh.L");
            shinL = WornView.Find(root, "shin.L");
            footL = WornView.Find(root, "foot.L");
            thighR = WornView.Find(root, "thigh.R");
            shinR = WornView.Find(root, "shin.R");
            footR = WornView.Find(root, "foot.R");
            handL = WornView.Find(root, "hand.L");
            handR = WornView.Find(root, "hand.R");
            head = WornView.Find(root, "spine.004", "head", "Head");
            // Without an animator the root stays null, and Sit leaves her standing.
            animRoot = masked.creatureAnimator != null ? masked.creatureAnimator.transform : null;
            nextHack = Time.time + Random.Range(Row.hackMin, Row.hackMax);
        }

        /// <summary>Starts her next hack at once.</summary>
        public void HackNow() { nextHack = 0f; }

        private void Update()
        {
            // A dead netrunner neither keeps her health nor starts hacks. LateUpdate handles the
            // undoing of the pose.
            if (Masked == null || Masked.isEnemyDead) return;

            // For her first three seconds her health is held at the row's value.
            if (Time.time - born < 3f && Masked.enemyHP != Row.health)
                Masked.enemyHP = Row.health;

            // She never walks: the owner keeps her agent stopped.
            if (Masked.IsOwner && Masked.agent != null && Masked.agent.enabled)
            {
                Masked.moveTowardsDestination = false;
                Masked.agent.speed = 0f;
                Masked.agent.velocity = Vector3.zero;
                if (Masked.agent.isOnNavMesh && Masked.agent.hasPath) Masked.agent.ResetPath();
            }

            // The host starts her hacks on her own clock; a start that fails is tried
            // again in five seconds.
            if (Net.IsHost && Masked.enabled && Time.time >= nextHack
                && StartOfRound.Instance != null && !StartOfRound.Instance.shipIsLeaving)
            {
                // Passing -1 starts the hack from this netrunner itself.
                bool started = Netrunner.HostStart(Masked.NetworkObjectId, -1);
                // After a start, the wait covers the hack and a fresh gap. With hackTime 10,
                // hackMin 20 and hackMax 40, the next hack comes 30 to 50 s later.
                nextHack = Time.time + (started
                    ? Row.hackTime + Random.Range(Row.hackMin, Row.hackMax)
                    : 5f);
            }
        }

        /// <summary>
        /// Turns a bone so its child lies along the given world direction, keeping the bone's
        /// twist. Nothing is done if either bone is null, or if the two are less than about 3 mm
        /// apart, where the direction is undefined.
        /// </summary>
        private static void Aim(Transform bone, Transform next, Vector3 way)
        {
            if (bone == null || next == null) return;
            Vector3 along = next.position - bone.position;
            if (along.sqrMagnitude < 1e-5f) return;
            bone.rotation = Quaternion.FromToRotation(along.normalized, way.normalized) * bone.rotation;
        }

        /// <summary>One picture for every screen, made once: runs of static on every
        /// other pair of scanlines inside a bright border.</summary>
        private static Texture2D ScreenPicture()
        {
            if (screenPicture != null) return screenPicture;
            const int width = 64, height = 40;
            // A fixed seed draws the same picture every time. It is built once and shared by every
            // netrunner, though each netrunner has its own material.
            var rnd = new System.Random(2077);
            screenPicture = new Texture2D(width, height, TextureFormat.RGBA32, false)
            {
                filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp,
                name = "ChromeCompany_NetrunnerScreen",
            };
            for (int y = 0; y < height; y++)
            {
                // Only rows 1, 2, 5, 6 and so on can carry static, which gives pairs of lit
                // scanlines with dark pairs between them.
                bool lit = y % 4 == 1 || y % 4 == 2;
                for (int x = 0; x < width; )
                {
                    // A run can reach past the right edge. The inner loop stops at the width, and
                    // the outer loop then ends because x has reached it.
                    int run = rnd.Next(2, 12);
                    // Static is kept three pixels in from the sides, where the border and the dim
                    // fill stay.
                    bool bright = lit && rnd.Next(0, 10) < 7 && x > 2 && x < width - 3;
                    for (int r = 0; r < run && x < width; r++, x++)
                    {
                        bool edge = y == 0 || y == height - 1 || x == 0 || x == width - 1;
                        screenPicture.SetPixel(x, y, edge
                            ? new Color(1f, 1f, 1f, 0.95f)
                            : (bright ? new Color(1f, 1f, 1f, 0.9f) : new Color(1f, 1f, 1f, 0.16f)));
                    }
                }
            }
            screenPicture.Apply();
            return screenPicture;
        }

        /// <summary>Lays the body back in a chair, once: the animator root is turned back
        /// and moved so the hips land on the seat, then the chair and the screens are
        /// built around her.</summary>
        private void Sit()
        {
            seated = true;
            var body = Masked.transform;

            // Without leg bones she is left standing.
            if (thighL == null || shinL == null || footL == null || animRoot == null)
            {
                Netrunner.LastPose = "no leg bones found: left standing";
                return;
            }

            float thighLength = Vector3.Distance(thighL.position, shinL.position);
            float shin = Vector3.Distance(shinL.position, footL.position);
            // Measured before the root is turned. Only distances are taken, so the turn does not
            // change them.
            Vector3 hipsNow = thighR != null ? (thighL.position + thighR.position) * 0.5f : thighL.position;
            float stack = head != null
                ? Vector3.Distance(head.position, hipsNow)
                : thighLength * 1.4f;   // a body with no head found: give the back the thigh's length to land on
            float recline = Row.recline * Mathf.Deg2Rad;
            // The seat is never narrower than 0.5 m; a 0.45 m thigh gives 0.45 * 1.35 = 0.6075 m.
            float seatSize = Mathf.Max(0.5f, thighLength * 1.35f);
            const float pad = 0.1f;    // thigh and back stand this far off the seat
            const float thickness = 0.09f; // thickness of a chair part

            // Back goes up behind her, thighs nearly level, shins down to the floor.
            var backLine = new Vector3(0f, -Mathf.Cos(recline), Mathf.Sin(recline));
            var thigh = new Vector3(0f, 0.14f, 1f).normalized;   // 8 degrees up off flat
            var shinWay = new Vector3(0f, -0.5f, 0.87f).normalized;
            // The hips sit at the row's seat height above the body's root.
            hipAt = new Vector3(0f, Row.seatHeight, 0f);
            // The local backLine shadows the field. It is copied to the field so LateUpdate can
            // use the same line for the arms and for the alignment check.
            this.backLine = backLine;
            var shinEnd = hipAt + thigh * thighLength;
            var footEnd = shinEnd + shinWay * shin;
            // The shoulders are the hips-to-head distance plus 0.22 m back along the rest line, so
            // the headrest sits above the head.
            var shoulders = hipAt - backLine * (stack + 0.22f);
            // The untouched local pose is saved before the root is moved, so LateUpdate can put it
            // back exactly once she dies.
            animHome = animRoot.localPosition;
            animTurn = animRoot.localRotation;

            // The animator root is turned back by the recline about the body's right,
            // then moved as a whole so the hips land on the seat.
            animRoot.rotation = Quaternion.AngleAxis(-Row.recline, body.right) * animRoot.rotation;
            // Hips are measured again here because the turn above moved them. Taking the new hips
            // from the seat point makes the move land them there, shifted by the row's forward and
            // down offsets.
            var hips = thighR != null ? (thighL.position + thighR.position) * 0.5f : thighL.position;
            animRoot.position += body.TransformPoint(hipAt) - hips
                + body.forward * Row.bodyForward - body.up * Row.bodyDown;
            seatTurn = animRoot.localRotation;
            seatPlace = animRoot.localPosition;
            posed = true;

            // The chair under her: back, seat, leg rest and headrest.
            var chair = new GameObject("ChromeCompany_NetrunnerChair");
            chair.transform.SetParent(body, false);
            var paint = new Material(Shader.Find("HDRP/Lit")) { name = "ChromeCompany_NetrunnerChair" };
            paint.SetColor("_BaseColor", new Color(Row.chairR, Row.chairG, Row.chairB, 1f));
            paint.SetFloat("_Metallic", 0.5f);
            paint.SetFloat("_Smoothness", 0.45f);
            void part(Vector3 from, Vector3 to, float width, float depth)
            {
                var along = (to - from).normalized;
                var across = Vector3.Cross(Vector3.right, along).normalized;
                var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
                Destroy(box.GetComponent<Collider>());
                box.name = "part";
                box.transform.SetParent(chair.transform, false);
                // The box is pushed out along the across direction by pad plus half its depth, so
                // its near face stands pad off the line from the bone, not its middle.
                box.transform.localPosition = (from + to) * 0.5f + across * (pad + depth * 0.5f);
                // LookRotation maps the box's z (depth) to the across direction and its y (length)
                // to the line from the bone, matching the scale set below.
                box.transform.localRotation = Quaternion.LookRotation(across, along);
                box.transform.localScale = new Vector3(width, Vector3.Distance(from, to), depth);
                box.GetComponent<Renderer>().sharedMaterial = paint;
            }
            part(shoulders, hipAt, seatSize, thickness);
            part(hipAt - thigh * 0.08f, shinEnd, seatSize, thickness);
            part(shinEnd, footEnd + shinWay * 0.2f, seatSize * 0.9f, thickness * 0.8f);
            part(shoulders, shoulders + backLine * 0.28f, seatSize * 0.6f, thickness + 0.07f);

            // An arm rest on each side of the seat.
            foreach (var side in new[] { -1f, 1f })
            {
                var lo = hipAt - backLine * 0.38f + new Vector3(side * (seatSize * 0.5f + 0.02f), 0.02f, 0.02f);
                var hi = lo + thigh * thighLength * 0.85f;
                part(lo + Vector3.up * (pad + 0.06f), hi + Vector3.up * (pad + 0.06f), 0.09f, 0.06f);
            }

            // A pedestal under the seat and a base plate on the floor.
            var seatMid = (hipAt + shinEnd) * 0.5f;
            // This is the height of the seat's underside. The pedestal is centred at half of it so
            // it stands on the floor, and it is never thinner than 0.05 m.
            var bottom = seatMid.y - pad - thickness;
            var pedestal = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Destroy(pedestal.GetComponent<Collider>());
            pedestal.transform.SetParent(chair.transform, false);
            pedestal.transform.localPosition = new Vector3(0f, bottom * 0.5f, seatMid.z);
            pedestal.transform.localScale = new Vector3(seatSize * 0.45f,
                Mathf.Max(0.05f, bottom), thighLength * 0.55f);
            pedestal.GetComponent<Renderer>().sharedMaterial = paint;
            var basePlate = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Destroy(basePlate.GetComponent<Collider>());
            basePlate.transform.SetParent(chair.transform, false);
            basePlate.transform.localPosition = new Vector3(0f, 0.025f, seatMid.z);
            basePlate.transform.localScale = new Vector3(seatSize * 0.95f, 0.05f, thighLength * 1.5f);
            basePlate.GetComponent<Renderer>().sharedMaterial = paint;

            // The screens she is watching: panes fanned out in front of her eyes, with a
            // spot light for their glow.
            if (Row.screens > 0)
            {
                screens = new GameObject("ChromeCompany_NetrunnerScreens");
                screens.transform.SetParent(body, false);
                // The eyes are 0.1 m short of the head along the back line; the panes are placed
                // outward from this point.
                var eyes = hipAt - backLine * (stack + 0.1f);

                // The first pane straight out from her, the others 42 degrees apart on
                // alternating sides.
                var bodyRight = Vector3.Cross(Vector3.right, backLine);
                var out0 = -bodyRight.normalized;
                var horizon = Vector3.right;
                var sideways = Vector3.Cross(out0, horizon).normalized;
                screenPaint = new Material(Shader.Find("Sprites/Default")) { name = "ChromeCompany_NetrunnerScreen" };
                screenPaint.mainTexture = ScreenPicture();
                screenPaint.color = new Color(Row.screenR, Row.screenG, Row.screenB, 0.8f);
                float paneWidth = Row.screenWide, paneRun = paneWidth * 0.62f, away = Row.screenAway;
                for (int i = 0; i < Row.screens; i++)
                {
                    // The ring counts pairs from the middle. i = 0, 1, 2, 3, 4 gives angles 0,
                    // +42, -42, +84, -84 degrees.
                    int ring = (i + 1) / 2;
                    float angle = (i % 2 == 1 ? 1f : -1f) * ring * 42f;
                    if (i == 0) angle = 0f;
                    var way = Quaternion.AngleAxis(angle, sideways) * out0;
                    var pane = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                    Destroy(pane.GetComponent<Collider>());
                    pane.name = "pane";
                    pane.transform.SetParent(screens.transform, false);
                    pane.transform.localPosition = eyes + way * away + sideways * (ring == 0 ? 0f : -0.02f);
                    pane.transform.localRotation = Quaternion.LookRotation(way, sideways);
                    pane.transform.localScale = new Vector3(paneWidth, paneRun, 0.01f);
                    var r = pane.GetComponent<Renderer>();
                    r.sharedMaterial = screenPaint;
                    r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    r.receiveShadows = false;
                    // panes and paneHome are filled together, so index i in one always matches
                    // index i in the other for the flicker.
                    panes.Add(pane.transform); paneHome.Add(pane.transform.localPosition);
                }
                var lampRoot = new GameObject("glow");
                lampRoot.transform.SetParent(screens.transform, false);
                lampRoot.transform.localPosition = eyes + out0 * (away * 0.6f);
                var glow = lampRoot.AddComponent<Light>();
                glow.type = LightType.Spot;
                glow.color = new Color(Row.screenR, Row.screenG, Row.screenB, 1f);
                glow.range = 4.5f;
                lampRoot.AddComponent<HDAdditionalLightData>().intensity = Row.screenLight;
            }

            Netrunner.LastPose = $"lying back {Row.recline:0} degrees, hips {hipAt.y:0.00} m up, heels {footEnd.y:0.00} m up (thigh {thighLength:0.00}, shin {shin:0.00}, hips to head {stack:0.00}); {chair.transform.childCount} chair part(s), {panes.Count} screen(s)";
        }

        private void LateUpdate()
        {
            if (Masked == null) return;

            // Once she is dead the root goes back to where it was and the screens go off.
            if (Masked.isEnemyDead)
            {
                // The reset happens once, as posed is cleared. The screens stay in place but
                // hidden.
                if (posed && animRoot != null)
                {
                    animRoot.localPosition = animHome;
                    animRoot.localRotation = animTurn;
                    posed = false;
                }
                if (screens != null && screens.activeSelf) screens.SetActive(false);
                return;
            }

            // Sit runs here rather than in Begin so it measures bones in the animated pose. The
            // root is then held and the limbs aimed after the animator has written its frame; in
            // Update the animator would overwrite all of it.
            if (!seated) Sit();
            if (!posed || thighL == null) return;
            var me = Masked.transform;

            // The root is held on the seat against the animator every frame.
            animRoot.localRotation = seatTurn;
            animRoot.localPosition = seatPlace;

            // On the third frame, record how well she sits in the chair.
            if (aligned < 3 && head != null)
            {
                aligned++;
                var hipsNow = thighR != null ? (thighL.position + thighR.position) * 0.5f : thighL.position;
                if (aligned == 3) Netrunner.LastPose
                    += $"; in the chair: back off the rest line by {Vector3.Angle(head.position - hipsNow, me.TransformDirection(-backLine)):0} degrees, hips {Vector3.Distance(hipsNow, me.TransformPoint(hipAt) + me.forward * Row.bodyForward - me.up * Row.bodyDown):0.00} m from the seat";
            }

            // Local directions through the body's pose.
            Vector3 point(Vector3 local) => me.TransformDirection(local);
            float recline = Row.recline * Mathf.Deg2Rad;

            // Legs: thighs nearly level and a little apart, shins down to the floor.
            Aim(thighL, shinL, point(new Vector3(-0.1f, 0.14f, 1f)));
            Aim(shinL, footL, point(new Vector3(0f, -0.5f, 0.87f)));
            Aim(thighR, shinR, point(new Vector3(0.1f, 0.14f, 1f)));
            Aim(shinR, footR, point(new Vector3(0f, -0.5f, 0.87f)));

            // Arms: the upper arm along the back of the chair, the forearm forward.
            foreach (var h in new[] { handL, handR })
            {
                var lowerArm = h != null ? h.parent : null;
                var upperArm = lowerArm != null ? lowerArm.parent : null;
                if (upperArm == null) continue;
                float side = h == handR ? 1f : -1f;
                Aim(upperArm, lowerArm, point(new Vector3(side * 0.22f, -Mathf.Cos(recline) * 0.9f,
                    Mathf.Sin(recline) + 0.25f)));
                Aim(lowerArm, h, point(new Vector3(side * 0.05f, 0.1f, 1f)));
            }

            // The screens flicker every 0.05 to 0.14 seconds; now and then they glitch,
            // dimmer and jittered out of place.
            if (screens != null && Time.time >= nextFlicker)
            {
                nextFlicker = Time.time + Random.Range(0.05f, 0.14f);
                // About 8% of flickers are glitches: darker, at alpha 0.25 to 0.5, and with each
                // pane shaken by up to 12 mm sideways and 4 mm up or down.
                bool glitch = Random.value < 0.08f;
                screenPaint.color = new Color(Row.screenR, Row.screenG, Row.screenB,
                    glitch ? Random.Range(0.25f, 0.5f) : Random.Range(0.7f, 0.9f));
                for (int i = 0; i < panes.Count; i++)
                {
                    // Each jitter is an offset from the saved home position, not an addition to
                    // the last one, so panes never drift and settle back on a clean flicker.
                    if (panes[i] != null) panes[i].localPosition = paneHome[i]
                        + (glitch ? new Vector3(
                            Random.Range(-0.012f, 0.012f),
                            Random.Range(-0.004f, 0.004f), 0f) : Vector3.zero);
                }
            }
        }
    }
}
