/*
 * Toggle flips between two states held in the static fields. If Body is set, it destroys the copy,
 * clears Head and reports removal. Otherwise it clones the local player's model hierarchy and
 * strips its scripts, physics, audio, lights and LOD grouping. It leaves only renderers that share
 * the player's body mesh switched on, and stands the clone three units ahead, facing back. It then
 * records the head bone for Hallucinate to read alongside Body. Last keeps a short status for each
 * outcome, including failures.
 */
using GameNetcodeStuff;
using UnityEngine;

namespace ChromeCompany
{
    // A simple check that worn covering follows the model's own mesh -- type DEV DUMMY and a copy
    // of the local player's model stands in front of you, with its head found for masks to sit on.
    // Type DEV DUMMY again to remove it.
    internal static class DevDummy
    {
        /// <summary>
        /// A non-null Body is the only test for whether a dummy exists, both here and in
        /// Hallucinate.
        /// </summary>
        public static GameObject Body;
        public static Transform Head;
        public static string Last = "none";

        public static string Toggle()
        {
            if (Body != null)
            {
                Object.Destroy(Body);
                Body = null;
                Head = null;
                Last = "removed";
                return "Dummy removed.";
            }

            PlayerControllerB me = GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
            if (me == null || me.thisPlayerModel == null)
                return "No player to copy.";

            try
            {
                SkinnedMeshRenderer source = me.thisPlayerModel;
                Transform model = source.transform.parent;
                // Climbs from the mesh's parent to the first ancestor containing the root bone, so
                // the clone includes the skeleton the mesh is skinned to. It stops at the player's
                // own transform so the whole player is never cloned.
                while (model != null && model != me.transform && (source.rootBone == null || !source.rootBone.IsChildOf(model)))
                    model = model.parent;
                // If the climb ran off the top or reached the player, it falls back to the mesh's
                // direct parent.
                if (model == null || model == me.transform) model = source.transform.parent;

                GameObject copy = Object.Instantiate(model.gameObject);
                copy.name = "ChromeCompany_DevDummy";

                // Stripping these keeps the clone from running player scripts, colliding, playing
                // sound or lighting the scene. Destroy takes effect at the end of the frame.
                foreach (MonoBehaviour mono in copy.GetComponentsInChildren<MonoBehaviour>(true)) Object.Destroy(mono);
                foreach (Collider collider in copy.GetComponentsInChildren<Collider>(true)) Object.Destroy(collider);
                foreach (Rigidbody body in copy.GetComponentsInChildren<Rigidbody>(true)) Object.Destroy(body);
                foreach (AudioSource audio in copy.GetComponentsInChildren<AudioSource>(true)) Object.Destroy(audio);
                foreach (Light light in copy.GetComponentsInChildren<Light>(true)) Object.Destroy(light);
                foreach (LODGroup lod in copy.GetComponentsInChildren<LODGroup>(true)) Object.Destroy(lod);

                foreach (Renderer rend in copy.GetComponentsInChildren<Renderer>(true))
                {
                    SkinnedMeshRenderer skin = rend as SkinnedMeshRenderer;
                    // A renderer stays visible only if it shares the exact mesh of the player's
                    // body renderer; every other renderer in the clone is hidden.
                    bool body_mesh = skin != null && skin.sharedMesh == source.sharedMesh;
                    rend.enabled = body_mesh;
                    if (body_mesh)
                    {
                        rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                        skin.updateWhenOffscreen = true;
                    }
                }
                // Every child goes to layer 0, so the clone does not keep the layers copied from
                // the player's model.
                foreach (Transform t in copy.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = 0;
                copy.SetActive(true);

                Vector3 ahead = me.transform.forward; ahead.y = 0f;
                // A flattened length under 0.1 (looking almost straight up or down) has no usable
                // heading, so world forward is used instead.
                ahead = ahead.sqrMagnitude > 0.01f ? ahead.normalized : Vector3.forward;
                copy.transform.position = me.transform.position + ahead * 3f;
                copy.transform.rotation = Quaternion.LookRotation(-ahead, Vector3.up);
                // The clone has no parent, so copying the model's world scale into its local scale
                // keeps it the player's size.
                copy.transform.localScale = model.lossyScale;

                Body = copy;
                Head = WornView.Find(copy.transform, new string[] { "spine.004", "head", "Head" });
                Last = "standing, head " + (Head != null ? Head.name : "not found");
                return "Dummy standing in front of you (only you can see it). Type DEV DUMMY again to remove it.";
            }
            catch (System.Exception error)
            {
                Last = "failed: " + error.Message;
                Plugin.Log.LogWarning("Dev dummy: " + error);
                return "Could not make the dummy: " + error.Message;
            }
        }
    }
}
