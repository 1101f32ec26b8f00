/*
 * Builds a first-person tool rig under the player's gameplay camera. The constructor loads a view
 * model file, looks up its animation rows and bones, and makes two 2D audio sources on the player,
 * then leaves the rig inactive. Subclasses drive it through Locomotion and Present, which blend
 * idle, sprint and gait layers, swap the player's arm renderer for the view model and pin the
 * camera bone to a head offset. Sheet rows keyed by the view model name decide each mesh's
 * material, which meshes are timed props and which belong to an arm side. Many public members only
 * format bone, glow and prop state as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChromeCompany.Sheets;
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// What any hand-held tool of ours needs in order to exist: a view model hung under the
    /// camera, its own local speaker that the Acoustics visitor can reach, and the
    /// idle/sprint/play logic common to all of them.
    /// </summary>
    internal abstract class FirstPersonRig
    {
        protected readonly PlayerControllerB player;
        protected readonly GameObject root;
        protected readonly ViewModel view;
        protected readonly AudioSource audio;
        /// <summary>
        /// This object owns the audio source; Destroy removes it along with the camera root.
        /// </summary>
        readonly GameObject speaker;

        // A second speaker for the shots alone.
        readonly AudioSource shotAudio;
        readonly GameObject shotSpeaker;
        /// <summary>
        /// Counts every clip handed to either speaker by PlaySound or PlayShot, and is only ever
        /// incremented.
        /// </summary>
        public int SoundsPlayed;

        /// <summary>
        /// The view model name: it picks the .ccvm file and filters every Rigparts, Animations and
        /// Guns row this rig reads.
        /// </summary>
        readonly string viewmodel;
        /// <summary>
        /// The bone that Present moves onto headOffset each frame; when it is null, Present skips
        /// all positioning.
        /// </summary>
        readonly Transform cameraBone;
        readonly Vector3 headOffset;

        // Animation rows from the sheet, looked up once.
        protected readonly AnimationsRow? idle, sprint, sway, walk, jog, run;
        /// <summary>
        /// True while the base loop chosen by Locomotion is the sprint clip, so the clip restarts
        /// only when the gait changes.
        /// </summary>
        protected bool sprintPose;
        /// <summary>
        /// Set only when Present itself disabled the player's arm renderer, so only that rig turns
        /// it back on.
        /// </summary>
        bool hidLethalArms;

        /// <summary>
        /// When not null, this replaces measured movement in Locomotion: "still" stops, "sprint"
        /// sprints, and any other value counts as moving without sprinting.
        /// </summary>
        public string TestGait;
        /// <summary>
        /// Holds a left and a right entry, and either may be null when that side lacks the needed
        /// bones.
        /// </summary>
        ForearmTwist[] wrists;

        public bool HasViewModel
        {
            get { return view != null; }
        }

        /// <summary>
        /// Distance between two bones, in centimetres.
        /// </summary>
        public string BoneGap(string a, string b)
        {
            var p = view != null ? view.Bone(a) : null;
            var q = view != null ? view.Bone(b) : null;
            // Gives "?" when the model or either bone is missing; world distance is in metres, so
            // 0.253 becomes "25.3".
            return p != null && q != null ? (Vector3.Distance(p.position, q.position) * 100f).ToString("0.0") : "?";
        }

        public float BoneTurn(string a, string b)
        {
            var p = view != null ? view.Bone(a) : null;
            var q = view != null ? view.Bone(b) : null;
            // The angle in degrees between the two world rotations; -1 marks a missing bone, since
            // a real angle is never negative.
            return p != null && q != null ? Quaternion.Angle(p.rotation, q.rotation) : -1f;
        }

        /// <summary>
        /// What is actually glowing, and strongly enough to see.
        /// </summary>
        public string GlowInfo
        {
            get
            {
                if (view == null) return "no view model";
                var lit = new List<string>();
                // Inactive renderers are included; a material counts only when some emissive
                // channel exceeds 0.01.
                foreach (var r in view.Root.GetComponentsInChildren<Renderer>(true))
                    foreach (var m in r.sharedMaterials)
                    {
                        if (m == null || !m.HasProperty("_EmissiveColor")) continue;
                        var c = m.GetColor("_EmissiveColor");
                        if (c.maxColorComponent > 0.01f)
                            lit.Add(r.name + " " + c.ToString("0.0")
                                + (m.HasProperty("_EmissiveColorMap") && m.GetTexture("_EmissiveColorMap") != null ? " mapped" : ""));
                    }
                return lit.Count > 0 ? "glowing: " + string.Join("; ", lit.ToArray()) : "nothing glows";
            }
        }

        /// <summary>
        /// Every bone whose name contains the word — and where it hangs.
        /// </summary>
        public string BonesLike(string word)
        {
            if (view == null) return "no view model";
            var names = new List<string>();
            foreach (var t in view.Root.GetComponentsInChildren<Transform>(true))
                if (t.name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // Each entry names the parent and the local offset from it: the rotation away
                    // from identity in degrees and the distance in centimetres.
                    names.Add(t.name + " < " + (t.parent != null ? t.parent.name : "-") + " ("
                        + Quaternion.Angle(Quaternion.identity, t.localRotation).ToString("0") + " deg, "
                        + (t.localPosition.magnitude * 100f).ToString("0.0") + " cm)");
                }
            return string.Join("; ", names.ToArray());
        }

        public string BoneIn(string name, string space)
        {
            var t = view != null ? view.Bone(name) : null;
            var s = view != null ? view.Bone(space) : null;
            if (t == null || s == null) return "?";
            // Gives the first bone's position in the second bone's local frame, converted from
            // metres to centimetres and rounded per axis.
            var p = s.InverseTransformPoint(t.position) * 100f;
            return p.x.ToString("0") + "," + p.y.ToString("0") + "," + p.z.ToString("0");
        }

        public string BoneChain(string name)
        {
            var t = view != null ? view.Bone(name) : null;
            var up = "";
            // Walks up at most eight ancestors; the result is empty when the bone is missing.
            for (int i = 0; t != null && i < 8; i++, t = t.parent)
                up += (i > 0 ? " < " : "") + t.name;
            return up;
        }

        /// <summary>
        /// Meshes actually drawn.
        /// </summary>
        public int MeshesDrawn
        {
            get { return view != null ? view.DrawnCount : 0; }
        }

        /// <summary>
        /// Whether the rig is on screen now: Present shows and hides it once a frame.
        /// </summary>
        public bool Showing
        {
            get { return root.activeSelf; }
        }

        // The sides ("_l", "_r") hidden because another tool's arm takes their place.
        readonly HashSet<string> armsOff = new HashSet<string>();

        public void HideLeftArm(bool hide) { HideArm("_l", hide); }

        /// <summary>
        /// A side's meshes are its rows ending in the side that are no part of the weapon or its
        /// magazine: the arm, and for the Mantis Blades also that hand's mech and blade.
        /// </summary>
        protected void HideArm(string side, bool hide)
        {
            // Asked every frame, so only a change is applied.
            if (view == null || armsOff.Contains(side) == hide) return;
            if (hide) armsOff.Add(side); else armsOff.Remove(side);
            // Only this view model's mesh rows with prefix "-" and an id ending in the side suffix
            // change; rows with any other prefix keep their visibility.
            foreach (var row in Sheets.Rigparts.All)
                if (row.viewmodel == viewmodel && row.kind == "mesh" && row.prefix == "-" && row.id.EndsWith(side))
                    view.SetVisible(row.id, !hide);
        }

        public bool LethalArmsHidden
        {
            // True whenever an arm renderer exists and is disabled, whether this rig disabled it
            // or something else did.
            get { return player.thisPlayerModelArms != null && !player.thisPlayerModelArms.enabled; }
        }

        public string ClipName
        {
            get { return view != null && view.Current != null ? view.Current.Name : "-"; }
        }

        public string WristInfo
        {
            get
            {
                // Unmatched sides show as "no joints"; "none" means there was no model to look in.
                return wrists != null
                    ? string.Join("; ", Array.ConvertAll(wrists, w => w == null ? "no joints" : w.Info))
                    : "none";
            }
        }

        public string LastShotEcho = "none";
        public string LastSound = "none";
        public Color PropTint = Color.white;

        protected FirstPersonRig(PlayerControllerB player, string viewmodel, string cameraBoneName,
            Vector3 headOffset)
        {
            this.player = player;
            this.viewmodel = viewmodel;
            this.headOffset = headOffset;

            root = new GameObject("ChromeCompany_" + viewmodel);
            // Parented without keeping world position, so the root rides with the camera; Present
            // then offsets the model inside it.
            root.transform.SetParent(player.gameplayCamera.transform, false);

            // The view model takes the arm renderer's layer, or layer 0 when the player has none.
            int layer = player.thisPlayerModelArms != null ? player.thisPlayerModelArms.gameObject.layer : 0;
            // Every later use checks view for null, and the rig still builds its audio when no
            // model is loaded.
            view = ViewModel.Load(Path.Combine(Content.DataDir, "viewmodel_" + viewmodel + ".ccvm"),
                layer, MaterialFor, false);

            if (view != null)
            {
                view.Root.transform.SetParent(root.transform, false);
                // Turns the model half a turn about Y; Present reapplies this same rotation on
                // every visible frame before any pitch.
                view.Root.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                cameraBone = view.Bone(cameraBoneName);
                // Props start hidden, and ShowProps reveals them one role at a time.
                HideRoleProps();
                // The prefixes l_ and r_ pick the wrist joint names, and For yields null for a
                // side missing any bone.
                wrists = new[] { ForearmTwist.For(view, "Left", "l_"), ForearmTwist.For(view, "Right", "r_") };
            }

            // Each role takes the first matching sheet row, or null when there is none.
            idle = Anim("idle");
            sprint = Anim("sprint");
            sway = Anim("sway");
            walk = Anim("walk");
            jog = Anim("jog");
            run = Anim("run");

            // Both speakers hang on the player rather than the camera root, so deactivating the
            // root for a hidden rig leaves them active.
            speaker = new GameObject("ChromeCompany_WeaponAudio");
            speaker.transform.SetParent(player.transform, false);
            audio = speaker.AddComponent<AudioSource>();

            shotSpeaker = new GameObject("ChromeCompany_ShotAudio");
            shotSpeaker.transform.SetParent(player.transform, false);
            shotAudio = shotSpeaker.AddComponent<AudioSource>();
            // A spatial blend of 0 plays the sound in 2D, and it shares the movement audio's mixer
            // group whenever that source exists.
            shotAudio.spatialBlend = 0f;
            shotAudio.playOnAwake = false;
            if (player.movementAudio != null)
                shotAudio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;

            audio.spatialBlend = 0f;
            audio.playOnAwake = false;
            if (player.movementAudio != null)
                audio.outputAudioMixerGroup = player.movementAudio.outputAudioMixerGroup;

            // The rig starts hidden, and the first Present call with true shows it.
            root.SetActive(false);
        }

        protected AnimationsRow? Anim(string role)
        {
            // Returns the first row matching both the view model and the role; later duplicates
            // are ignored, unlike in Anims.
            foreach (var a in Sheets.Animations.All)
                if (a.viewmodel == viewmodel && a.role == role) return a;
            return null;
        }

        /// <summary>
        /// Every animation sheet row playing this role — and this tool only.
        /// </summary>
        protected AnimationsRow[] Anims(string role)
        {
            return Sheets.Animations.All.Where(a => a.viewmodel == viewmodel && a.role == role).ToArray();
        }

        /// <summary>
        /// Where a mesh's material comes from: the sheet's row for the mesh (or, for
        /// its sub-meshes, the row of the mesh above it), then the surface map.
        /// </summary>
        UnityEngine.Material MaterialFor(string meshName, SurfaceInfo surface)
        {
            // The player's arm material is the fallback, used when the HDRP Lit shader cannot be
            // found.
            return BuildMaterial(meshName, surface,
                player.thisPlayerModelArms != null ? player.thisPlayerModelArms.sharedMaterial : null);
        }

        internal static Material BuildMaterial(string meshName, SurfaceInfo surface, Material fallback)
        {
            // The default row leaves id null, which below means no sheet row. The loop keeps the
            // last match, so for "body.mag" whichever of the rows "body" and "body.mag" comes
            // later wins.
            RigpartsRow row = default;
            foreach (var r in Sheets.Rigparts.All)
                if (r.id == meshName || meshName.StartsWith(r.id + ".")) row = r;

            // A surface counts as mapped when it names an albedo or mask texture, has a colour
            // other than mid-grey 0.5, or glows at all.
            bool hasMap = surface.Albedo.Length > 0 || surface.Mask.Length > 0
                || surface.Colour != new UnityEngine.Color(0.5f, 0.5f, 0.5f) || surface.Glow.maxColorComponent > 0f;

            var shader = Shader.Find("HDRP/Lit");
            var material = shader != null ? new Material(shader) : new Material(fallback);
            var colour = surface.Colour;
            var metallic = surface.Metallic;
            var smoothness = surface.Smoothness;

            // A row with a colour of its own overrides the surface map.
            if (row.id != null && row.ownColor)
            {
                // Clearing hasMap lets the sheet-colour branch below replace the surface colour
                // and metallic.
                hasMap = false;
                surface.Albedo = "";
            }

            // Unmapped meshes take the sheet's colour and metallic value.
            if (!hasMap && row.id != null)
            {
                // Sheet colours are stored as hex without the "#". Smoothness follows metallic:
                // above 0.5 gives 0.7, otherwise 0.35.
                ColorUtility.TryParseHtmlString("#" + row.color, out colour);
                metallic = row.metallic;
                smoothness = metallic > 0.5f ? 0.7f : 0.35f;
            }

            // A gun's parts and magazines may carry the gun's own brightening, metal cap and fill.
            float brighten = 1f, metalMax = 1f, fill = 0f;
            if (row.id != null && (row.prefix == "w:" || row.prefix == "m:"))
            {
                // If several guns share this view model, the last one's values win.
                foreach (var g in Guns.All)
                    if (g.viewmodel == row.viewmodel)
                    {
                        brighten = g.brighten;
                        metalMax = g.metalMax;
                        fill = g.fill;
                    }
            }
            // Scales RGB but not alpha; for example, brighten 1.5 turns 0.4 grey into 0.6.
            if (brighten != 1f)
                colour = new UnityEngine.Color(colour.r * brighten, colour.g * brighten, colour.b * brighten, colour.a);

            // metalMax caps metallic for gun parts and also caps the mask remap below; for other
            // meshes it stays 1 and changes nothing.
            metallic = UnityEngine.Mathf.Min(metallic, metalMax);

            material.SetColor("_BaseColor", colour);
            material.SetFloat("_Metallic", metallic);
            material.SetFloat("_Smoothness", smoothness);

            var albedo = Content.Texture(surface.Albedo, false);
            if (albedo != null) material.SetTexture("_BaseColorMap", albedo);

            var mask = Content.Texture(surface.Mask, true);
            if (mask != null)
            {
                material.SetTexture("_MaskMap", mask);
                material.EnableKeyword("_MASKMAP");
                // HDRP remaps the mask's own values INTO the range below it. Left at zero
                // this multiplies the metallic and smoothness away entirely.
                material.SetFloat("_MetallicRemapMin", 0f);
                material.SetFloat("_MetallicRemapMax", metalMax);
                material.SetFloat("_SmoothnessRemapMin", 0f);
                material.SetFloat("_SmoothnessRemapMax", 1f);
            }

            var normal = Content.Texture(surface.Normal, true, true);
            if (normal != null)
            {
                material.SetTexture("_NormalMap", normal);
                material.SetFloat("_NormalScale", 1f);
                material.EnableKeyword("_NORMALMAP");
            }

            if (surface.Glow.maxColorComponent > 0f)
            {
                // Past 1 so the bloom picks it up.
                float strength = row.id != null ? row.glow : 4f;
                // Meshes with a sheet row use its glow column as the multiplier, and those without
                // use 4, so a glow of 0.5 red becomes 2.
                material.SetColor("_EmissiveColor", surface.Glow * strength);

                var glowMap = Content.Texture(surface.GlowMap, false);
                if (glowMap != null)
                {
                    material.SetTexture("_EmissiveColorMap", glowMap);
                    material.EnableKeyword("_EMISSIVE_COLOR_MAP");
                }
            }

            // Lit rows on unmapped meshes glow in their own sheet colour, replacing both the base
            // colour and any surface glow. Otherwise a gun fill of 0.1 gives a faint 0.1, 0.1,
            // 0.105 emission, but only when the surface has no glow of its own.
            if (!hasMap && row.id != null && row.lit)
            {
                UnityEngine.ColorUtility.TryParseHtmlString("#" + row.color, out var c);
                material.SetColor("_BaseColor", c);
                material.SetColor("_EmissiveColor", c * row.glow);
            }
            else if (fill > 0f && surface.Glow.maxColorComponent <= 0f)
                material.SetColor("_EmissiveColor", new UnityEngine.Color(fill, fill, fill * 1.05f, 1f));

            // A validation failure is only logged, and the material is returned either way.
            try { UnityEngine.Rendering.HighDefinition.HDMaterial.ValidateMaterial(material); }
            catch (Exception ex) { Plugin.Log.LogWarning("Material setup: " + ex.Message); }

            return material;
        }

        protected bool HandsFree
        {
            // Free only when the player neither holds an object locally nor has one recorded as
            // held on the server side.
            get { return !player.isHoldingObject && player.currentlyHeldObjectServer == null; }
        }

        protected void PlayClip(AnimationsRow? anim, float blend)
        {
            // Does nothing when there is no model or no sheet row for the role.
            if (view != null && anim != null)
                view.Play(anim.Value.clip, anim.Value.loop, anim.Value.speed, blend);
        }

        public float PlayOnceFor(string role)
        {
            var anim = Anim(role);
            // Returns 0 without playing when the rig is hidden, so callers get no duration for an
            // unseen action.
            if (view == null || !anim.HasValue || !root.activeSelf) return 0f;

            // A mask of "-" means the whole body. Otherwise the clip is confined to the mask, and
            // to the second mask when one is given, with the fixed blend values 0.12 and 0.2.
            bool masked = anim.Value.mask != "-";
            view.PlayOnce(anim.Value.clip, anim.Value.speed,
                masked ? anim.Value.mask : null,
                masked && anim.Value.maskAlso != "-" ? anim.Value.maskAlso : null,
                0.12f, 0.2f);

            // The played length is the clip length divided by speed, with speed floored at 0.01. A
            // 1.2 s clip at speed 2 gives 0.6 s, which also times the props.
            float seconds = view.DurationOf(anim.Value.clip) / Mathf.Max(0.01f, anim.Value.speed);
            ShowProps(role, seconds);
            return seconds;
        }

        /// <summary>
        /// Where a named mesh sits: whether it will be drawn at all, how big, and how far from
        /// a named bone — in the camera's own terms, so it says whether it is actually on
        /// screen or only inside the mesh's bounds.
        /// </summary>
        public string PropReport(string role, string nearBone)
        {
            if (view == null) return "no view model";
            var near = view.Bone(nearBone);

            foreach (var row in Sheets.Rigparts.All)
            {
                // Only the first mesh row shown for this role is reported.
                if (row.viewmodel != viewmodel || row.kind != "mesh" || row.showFor != role) continue;

                if (!view.Measure(row.id, out bool drawn, out var bounds))
                    return row.id + " missing from the view model";

                // Viewport x and y run from 0 to 1 across the screen, and z is the distance ahead
                // of the camera, negative when the point is behind it.
                var scene = player.gameplayCamera.WorldToViewportPoint(bounds.center);
                return row.id + (drawn ? " drawn" : " NOT drawn")
                    + ", " + (bounds.size.magnitude * 100f).ToString("0") + " cm long"
                    + (near != null ? ", " + ((Vector3.Distance(bounds.center, near.position) * 100f).ToString("0") + " cm from " + nearBone) : "")
                    + ", on screen at " + scene.x.ToString("0.00") + "," + scene.y.ToString("0.00")
                    + (scene.z > 0f ? "" : " (behind the camera)") + ", " + (scene.z * 100f).ToString("0") + " cm ahead";
            }
            return "no prop for " + role;
        }

        /// <summary>
        /// The role whose mesh is currently its own prop — and until which.
        /// </summary>
        protected bool ActingWithProp
        {
            get { return propRole != null && Time.unscaledTime < propUntil; }
        }

        /// <summary>
        /// propUntil is measured in unscaled time, so changing the time scale does not stretch how
        /// long a prop shows.
        /// </summary>
        string propRole;
        float propUntil;

        protected void ShowProps(string role, float seconds)
        {
            // Showing a new role first hides the previous role's props; repeating the same role
            // only extends its deadline.
            if (propRole != null && propRole != role)
                SetProps(propRole, false);
            propRole = role;
            propUntil = Time.unscaledTime + seconds;
            SetProps(role, true);
        }

        void SetProps(string role, bool visible)
        {
            if (view == null) return;
            foreach (var row in Sheets.Rigparts.All)
                if (row.viewmodel == viewmodel && row.kind == "mesh" && row.showFor == role)
                {
                    view.SetVisible(row.id, visible);
                    // The tint is applied only when showing, using PropTint as it is at that
                    // moment.
                    if (visible) view.Tint(row.id, PropTint);
                }
        }

        void HideRoleProps()
        {
            if (view == null) return;
            foreach (var row in Sheets.Rigparts.All)
                if (row.viewmodel == viewmodel && row.kind == "mesh" && row.showFor != "-")
                    view.SetVisible(row.id, false);
        }

        public void Dodge(string direction)
        {
            var anim = Anim("dodge_" + direction);
            // Missing rows or a hidden rig do nothing, and unlike PlayOnceFor this shows no props.
            if (view != null && anim.HasValue && root.activeSelf)
                view.PlayOnce(anim.Value.clip, anim.Value.speed);
        }

        /// <summary>
        /// Subclasses override these two values: Present tilts the model up around the camera by
        /// PitchUp degrees and pulls it back along the view by KickBack. A value of 0 skips each
        /// step.
        /// </summary>
        protected virtual float PitchUp
        {
            get { return 0f; }
        }

        protected virtual float KickBack
        {
            get { return 0f; }
        }

        protected void PlayIdle(float blend)
        {
            // Clearing sprintPose lets the next idle-state Locomotion call switch to sprint if the
            // player is sprinting.
            sprintPose = false;
            PlayClip(idle, blend);
        }

        protected void Locomotion(bool idleState)
        {
            if (view == null) return;
            // Only horizontal speed counts, and it must be above 0.6 while grounded, so a jump or
            // fall alone is not movement.
            var velocity = player.thisController != null ? player.thisController.velocity : Vector3.zero;
            velocity.y = 0f;
            var moving = velocity.magnitude > 0.6f && player.thisController.isGrounded;
            var sprinting = moving && player.isSprinting && !player.isCrouching;

            if (TestGait != null)
            {
                moving = TestGait != "still";
                sprinting = TestGait == "sprint";
            }

            // The base loop changes only in the idle state and only when both the idle and sprint
            // rows exist.
            if (idleState && sprinting != sprintPose && sprint.HasValue && idle.HasValue)
            {
                sprintPose = sprinting;
                view.Play(sprinting ? sprint.Value.clip : idle.Value.clip, true, 1f, 0.18f);
            }

            // At most one gait layer is weighted 1 while moving: walk when crouched, run when
            // sprinting with a run row, otherwise jog. Jog speeds up 1.5x when sprinting without a
            // run row, and sway plays only when still.
            bool crouched = moving && player.isCrouching;
            bool running = sprinting && run.HasValue;

            if (sway.HasValue)
                view.SetLayer(sway.Value.clip, moving ? 0f : 1f, sway.Value.speed);
            if (walk.HasValue)
                view.SetLayer(walk.Value.clip, crouched ? 1f : 0f, walk.Value.speed);
            if (jog.HasValue)
                view.SetLayer(jog.Value.clip, moving && !crouched && !running ? 1f : 0f,
                    jog.Value.speed * (sprinting ? 1.5f : 1f));
            if (run.HasValue)
                view.SetLayer(run.Value.clip, running ? 1f : 0f, run.Value.speed);
        }

        protected void Present(bool visible)
        {
            // Expired props are hidden here, so Present must keep being called for ShowProps
            // deadlines to end.
            if (propRole != null && Time.unscaledTime >= propUntil)
            {
                SetProps(propRole, false);
                propRole = null;
            }

            if (root.activeSelf != visible)
                root.SetActive(visible);

            // The arm mesh and the hand mesh occupy the same space; only one may draw.
            if (player.thisPlayerModelArms != null && view != null)
            {
                if (visible)
                {
                    player.thisPlayerModelArms.enabled = false;
                    // Remembering that this rig hid the arms lets the hidden branch and Destroy
                    // restore only what was changed here.
                    hidLethalArms = true;
                }
                else if (hidLethalArms)
                {
                    player.thisPlayerModelArms.enabled = true;
                    hidLethalArms = false;
                }
            }

            if (visible && view != null) view.RestoreVisibility();

            // Each visible frame the wrist joints are re-twisted from the current hand pose.
            if (visible && view != null && wrists != null)
                foreach (var w in wrists)
                    if (w != null) w.Apply();

            if (!visible || view == null || cameraBone == null) return;

            // Resetting the rotation before pitching keeps PitchUp from building up across frames.
            view.Root.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            if (PitchUp != 0f)
                view.Root.transform.RotateAround(player.gameplayCamera.transform.position,
                    player.gameplayCamera.transform.right, -PitchUp);

            var target = player.gameplayCamera.transform.TransformPoint(headOffset);
            // Moves the whole model so the camera bone lands on headOffset in camera space; for
            // example, (0, -0.1, 0) puts it 10 cm below the camera.
            view.Root.transform.position += target - cameraBone.position;

            if (KickBack != 0f)
                view.Root.transform.position -= player.gameplayCamera.transform.forward * KickBack;
        }

        protected void PlayShot(string assetId, float volume, float gain)
        {
            PlayShot(assetId, volume, gain, 0f);
        }
        protected void PlayShot(string assetId, float volume, float gain, float bassCut)
        {
            var clips = Content.Clips(assetId, gain, bassCut);
            if (clips.Length == 0 || shotAudio == null) return;
            // The echo setting is chosen per shot from whether the player is in the factory or the
            // ship room, and the choice is stored in LastShotEcho.
            bool indoors = player.isInsideFactory || player.isInHangarShipRoom;
            Acoustics.Echo(shotSpeaker, indoors);
            // Range with int bounds excludes the upper bound, so any clip in the set can be picked
            // and the index stays in range.
            shotAudio.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
            SoundsPlayed++; LastSound = assetId; LastShotEcho = indoors ? "indoors" : "outdoors";
        }

        protected void PlaySound(string assetId, float volume)
        {
            PlaySound(assetId, volume, 1f);
        }
        protected void PlaySound(string assetId, float volume, float gain)
        {
            var clips = Content.Clips(assetId, gain);
            if (clips.Length == 0 || audio == null) return;
            audio.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], volume);
            SoundsPlayed++;
            // The note flags a speaker that was inactive or disabled when asked to play.
            LastSound = assetId + (audio.isActiveAndEnabled ? "" : " (speaker off!)");
        }

        public virtual void Destroy()
        {
            // The arms are re-enabled only if this rig hid them; then the model, the camera root
            // and both speakers are removed.
            if (hidLethalArms && player != null && player.thisPlayerModelArms != null)
                player.thisPlayerModelArms.enabled = true;
            if (view != null) view.Destroy();
            if (root != null) UnityEngine.Object.Destroy(root);
            if (speaker != null) UnityEngine.Object.Destroy(speaker);
            if (shotSpeaker != null) UnityEngine.Object.Destroy(shotSpeaker);
        }
    }
}
