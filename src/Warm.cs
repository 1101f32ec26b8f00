using System.Collections.Generic;
using BepInEx;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // Pays first-use costs ahead of time so play does not hitch on them: every picture the
    // model files name is read once, the heavy models are built and kept hidden, and once
    // in game a few frames are drawn out of sight with a piece for every material look and
    // the screen effects on, so the graphics programs for them are compiled here.
    // A model built ahead is handed over by Take and rebuilt later, back in orbit; all of it
    // runs under catches, so a failure leaves the model to be loaded when it is needed.
    internal class Warm : MonoBehaviour
    {
        private static Warm runner;
        public static int Pictures, Built, Handed, ColdLoads, Drawn;
        private static readonly Dictionary<string, ViewModel> ready = new Dictionary<string, ViewModel>();
        public static string Report = "not started";
        private static readonly HashSet<string> asked = new HashSet<string>();
        private const int EnemyLayer = 19;

        private static string PathOf(string viewmodel)
        {
            return System.IO.Path.Combine(Content.DataDir, "viewmodel_" + viewmodel + ".ccvm");
        }

        public static void Begin()
        {
            if (runner != null) return;
            GameObject g = new GameObject("ChromeCompany_Warm");
            Object.DontDestroyOnLoad(g);
            runner = g.AddComponent<Warm>();
            runner.StartCoroutine(runner.Run());
        }

        // A moment after load, reads and builds ahead, then waits until in game to draw
        private System.Collections.IEnumerator Run()
        {
            // The wait is real time, so a paused or slowed game clock does not stretch it.
            yield return new WaitForSecondsRealtime(5f);
            float began = Time.realtimeSinceStartup;
            // Sounds load in their own coroutine, alongside the pictures rather than before them.
            StartCoroutine(Content.PreloadSounds());
            yield return AllPictures();
            // the models otherwise built the first time one is seen, built once here and kept hidden
            foreach (string viewmodel in new[] { Sheets.Enemies.AdamSmasher.viewmodel, Sheets.Cerberus.Mk2.viewmodel, Sheets.Drones.Griffin.viewmodel })
            {
                // A model with no file is skipped here, and Take will find nothing ready for it
                // and load it when asked.
                if (!System.IO.File.Exists(PathOf(viewmodel))) continue;
                Fill(viewmodel);
                yield return null;
            }
            // the drone models, the moon ones and the psychosis effects
            yield return Drones.Prewarm();
            yield return Moons.Prepare();
            yield return Psychosis.Prepare();
            Report = Pictures + " picture(s) read ahead, " + Built + " model(s) built ahead, " + Drones.Pooled +
                     " drone model(s) ready, in " + (Time.realtimeSinceStartup - began).ToString("0") + " s";
            Plugin.Log.LogInfo("Warm-up: " + Report + ".");
            while (!InGame()) yield return new WaitForSecondsRealtime(1f);
            yield return new WaitForSecondsRealtime(3f);
            // The check is repeated because the player may have left the game during the three
            // seconds.
            if (InGame()) yield return Draw();
        }

        private static bool InGame()
        {
            return GameNetworkManager.Instance != null && GameNetworkManager.Instance.localPlayerController != null &&
                   GameNetworkManager.Instance.localPlayerController.gameplayCamera != null &&
                   HUDManager.Instance != null && StartOfRound.Instance != null;
        }

        // Every picture the model files in the data folder name, read once, with a frame's
        // pause once about 12 ms has been spent in one go
        private static System.Collections.IEnumerator AllPictures()
        {
            string[] files;
            try { files = System.IO.Directory.GetFiles(Content.DataDir, "viewmodel_*.ccvm"); }
            catch (System.Exception) { yield break; }
            float spent = 0f;
            foreach (string file in files)
            {
                List<SurfaceInfo> surfaces;
                try { surfaces = ViewModel.Surfaces(file); }
                catch (System.Exception e)
                {
                    Plugin.Log.LogWarning("Warm-up, " + System.IO.Path.GetFileName(file) + ": " + e.Message);
                    continue;
                }
                foreach (SurfaceInfo surface in surfaces)
                {
                    spent += Read(surface.Albedo, false, false) + Read(surface.Mask, true, false) +
                             Read(surface.Normal, true, true);
                    if (surface.Glow.maxColorComponent > 0f) spent += Read(surface.GlowMap, false, false);
                    // The budget is real time spent reading; for example, three reads of 5 ms each
                    // pass 12 ms, so the frame yields after the third and the count starts again
                    // from zero.
                    if (spent > 0.012f) { spent = 0f; yield return null; }
                }
                // There is always one frame's pause between files, even when every picture in one
                // was already read.
                yield return null;
            }
        }

        private static float Read(string file, bool linear, bool normalMap)
        {
            // The asked set makes a picture named by several surfaces or files cost only its first
            // read.
            if (string.IsNullOrEmpty(file) || !asked.Add(file)) return 0f; // asked this load already
            float was = Time.realtimeSinceStartup;
            // Only reads that return a texture are counted, but the time is counted whether it
            // succeeds or not.
            if (Content.Texture(file, linear, normalMap) != null) Pictures++;
            return Time.realtimeSinceStartup - was;
        }

        private static void Fill(string viewmodel)
        {
            string file = PathOf(viewmodel);
            if (ready.ContainsKey(file)) return;
            if (!System.IO.File.Exists(file)) return;
            try
            {
                ViewModel model = ViewModel.Load(file, EnemyLayer,
                    (name, surface) => FirstPersonRig.BuildMaterial(name, surface, null), true);
                if (model == null || model.Root == null) return;
                // The model is hidden at once so it is never seen or drawn in play before it is
                // handed over.
                model.Root.SetActive(false);
                Object.DontDestroyOnLoad(model.Root); // kept across scene loads
                ready[file] = model; // handed over only once it is fully built, so the check above can never catch one half built
                Built++;
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Warm-up, " + viewmodel + ": " + e.Message); }
        }

        // Draws a few frames out of sight with one piece for every material look the model
        // files hold, the models built ahead and the screen effects on, then takes it all
        // down again: the one-off graphics work for them is done here rather than in play
        private System.Collections.IEnumerator Draw()
        {
            long overall = Hitch.Now;
            List<Object> made = new List<Object>();
            List<ViewModel> shown = new List<ViewModel>();
            Camera cam = null;
            RenderTexture target = null;
            Grade grade = null;
            Volume blurVolume = null;
            // The point far below the level keeps the pieces and models out of every player's
            // view.
            Vector3 offstage = new Vector3(0f, -2500f, 0f);
            try
            {
                // A bone-weighted piece, drawn the way skinned models are
                Mesh mesh = new Mesh { name = "ChromeCompany_WarmPiece" };
                mesh.vertices = new[] { new Vector3(-0.3f, -0.3f, 0f), new Vector3(0.3f, -0.3f, 0f), new Vector3(0f, 0.3f, 0f) };
                mesh.normals = new[] { Vector3.back, Vector3.back, Vector3.back };
                mesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.one };
                // Both windings are listed, so the piece is drawn from either side whatever
                // culling the material uses.
                mesh.triangles = new[] { 0, 2, 1, 0, 1, 2 };
                mesh.RecalculateTangents();
                // Every vertex is weighted fully to bone 0, the piece itself, so skinning leaves
                // it where it stands.
                mesh.boneWeights = new[] { new BoneWeight { weight0 = 1f }, new BoneWeight { weight0 = 1f }, new BoneWeight { weight0 = 1f } };
                mesh.bindposes = new[] { Matrix4x4.identity };
                mesh.RecalculateBounds();
                made.Add(mesh);
                // one piece per material look (keywords, draw order and surface type) the
                // model files hold, traced through the built materials
                HashSet<string> seen = new HashSet<string>();
                foreach (string file in System.IO.Directory.GetFiles(Content.DataDir, "viewmodel_*.ccvm"))
                    foreach (SurfaceInfo surface in ViewModel.Surfaces(file))
                    {
                        Material material = FirstPersonRig.BuildMaterial("-", surface, null);
                        // Keywords are sorted so the same set in a different order gives the same
                        // look key.
                        string look = string.Join(" ", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(material.shaderKeywords, k => k))) + "|" +
                                      material.renderQueue + "|" + (material.HasProperty("_SurfaceType") ? material.GetFloat("_SurfaceType") : 0f);
                        // A material with a look already built is destroyed at once, since its
                        // graphics program is already covered.
                        if (!seen.Add(look)) { Object.Destroy(material); continue; } // same look as one already built
                        made.Add(material);
                        GameObject piece = new GameObject("ChromeCompany_WarmPiece") { layer = EnemyLayer };
                        // Pieces are laid in rows of six, 0.3 apart; for example, the seventh
                        // gives x (1 - 2.5) * 0.3 = -0.45 and y (1 - 1) * 0.3 = 0.
                        piece.transform.position = offstage + new Vector3((seen.Count % 6 - 2.5f) * 0.3f, (seen.Count / 6 - 1f) * 0.3f, 0f);
                        SkinnedMeshRenderer r = piece.AddComponent<SkinnedMeshRenderer>();
                        r.sharedMesh = mesh;
                        r.bones = new[] { piece.transform };
                        r.rootBone = piece.transform;
                        r.sharedMaterial = material;
                        // The pieces must be drawn even though no normal camera ever sees them.
                        r.updateWhenOffscreen = true;
                        made.Add(piece);
                    }
                // the models built ahead, shown beside the pieces
                foreach (ViewModel model in ready.Values)
                {
                    if (model == null || model.Root == null) continue;
                    model.Root.transform.position = offstage + Vector3.forward * 2f;
                    model.Root.SetActive(true);
                    shown.Add(model);
                }
                // a hidden camera copied from the game's own
                Camera main = GameNetworkManager.Instance.localPlayerController.gameplayCamera;
                GameObject camObject = new GameObject("ChromeCompany_WarmCamera");
                made.Add(camObject);
                cam = camObject.AddComponent<Camera>();
                // Copying the game camera, and its HDRP data below, makes the hidden render use
                // the same settings, so the same graphics programs are built.
                cam.CopyFrom(main);
                cam.enabled = false; // only ever rendered by hand, here
                HDAdditionalCameraData mainData = main.GetComponent<HDAdditionalCameraData>();
                HDAdditionalCameraData camData = camObject.GetComponent<HDAdditionalCameraData>() ?? camObject.AddComponent<HDAdditionalCameraData>();
                if (mainData != null) mainData.CopyTo(camData);
                target = new RenderTexture(256, 256, 24) { name = "ChromeCompany_WarmView" };
                cam.targetTexture = target;
                // The camera sees only the layer the pieces and models are on, so nothing else in
                // the scene is drawn.
                cam.cullingMask = 1 << EnemyLayer;
                cam.transform.position = offstage + new Vector3(0f, 0.5f, -4f);
                cam.transform.rotation = Quaternion.LookRotation(Vector3.forward);
                cam.nearClipPlane = 0.05f;
                cam.farClipPlane = 60f;
                cam.fieldOfView = 80f;
                // the screen effects, on for the drawing
                grade = new Grade("ChromeCompany_WarmGrade", 999f);
                blurVolume = Psychosis.MakeBlur("ChromeCompany_WarmBlur", out DepthOfField blur);
                blur.farMaxBlur = 1f;
            }
            catch (System.Exception e) { Plugin.Log.LogWarning("Warm-up drawing: " + e.Message); }
            // The set-up time is recorded even when the set-up failed part way, so a partial
            // set-up still shows its cost.
            Hitch.Add("warm-up drawing, set up", overall);
            // four frames with the effects on, the camera rendering on the first two
            for (int frame = 0; frame < 4; frame++)
            {
                long was = Hitch.Now;
                try
                {
                    // The effects are kept at a near-zero strength, enough to be active while
                    // making no visible change.
                    if (grade != null) grade.Set(0.01f, 300f, 300f, Color.red, 0.2f);
                    if (blurVolume != null) blurVolume.weight = 0.01f;
                    if (cam != null && frame < 2) { cam.Render(); Drawn++; }
                }
                catch (System.Exception e) { Plugin.Log.LogWarning("Warm-up drawing: " + e.Message); cam = null; }
                Hitch.Add("warm-up drawing", was);
                yield return null;
            }
            // all of it taken back down; models handed over meanwhile are left as they are
            foreach (ViewModel model in shown)
                if (model != null && model.Root != null && ready.ContainsValue(model))
                {
                    model.Root.SetActive(false);
                    model.Root.transform.position = Vector3.zero;
                }
            if (grade != null) grade.Dispose();
            if (blurVolume != null) { Object.Destroy(blurVolume.sharedProfile); Object.Destroy(blurVolume.gameObject); }
            // The target is detached from the camera before it is released, so the camera never
            // holds a freed texture.
            if (cam != null) cam.targetTexture = null;
            if (target != null) { target.Release(); Object.Destroy(target); }
            foreach (Object o in made) if (o != null) Object.Destroy(o);
            Plugin.Log.LogInfo("Warm-up: drawn once out of sight (" + Drawn + " time(s)), with the screen effects.");
        }

        // Hands over a model built ahead, moved into the active scene and shown, and starts
        // building the next one; with none ready, loads it now
        public static ViewModel Take(string viewmodel)
        {
            string file = PathOf(viewmodel);
            if (ready.TryGetValue(file, out ViewModel model) && model != null && model.Root != null)
            {
                // The entry is removed before it is handed over, so a model is never handed out
                // twice.
                ready.Remove(file);
                UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(model.Root,
                    UnityEngine.SceneManagement.SceneManager.GetActiveScene());
                model.Root.SetActive(true);
                Handed++;
                if (runner != null) runner.StartCoroutine(runner.Refill(viewmodel)); // rebuilt later, back in orbit
                return model;
            }
            // A broken entry, with a null model or root, is dropped as well, and each such call
            // counts as a load at the time of need.
            ready.Remove(file);
            ColdLoads++;
            if (!System.IO.File.Exists(file)) return null;
            return ViewModel.Load(file, EnemyLayer, (name, surface) => FirstPersonRig.BuildMaterial(name, surface, null), true);
        }

        // Builds a replacement once back in orbit, 20 s after the take at the earliest
        private System.Collections.IEnumerator Refill(string viewmodel)
        {
            yield return new WaitForSecondsRealtime(20f);
            while (StartOfRound.Instance != null && !StartOfRound.Instance.inShipPhase) yield return new WaitForSecondsRealtime(2f);
            if (StartOfRound.Instance == null) yield break;
            yield return new WaitForSecondsRealtime(3f);
            Fill(viewmodel);
        }
    }
}
