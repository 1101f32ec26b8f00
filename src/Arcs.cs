/*
 * Creates short electric-arc effects around an object, found either by network id or directly as a
 * GameObject. On builds a box from the object's nearby mesh renderers and spawns a separate holder
 * that carries an Arcs component. Each frame, that component moves the box to follow the target
 * and removes expired bolts. Until its time runs out, it also draws one or two jagged line bolts
 * and periodic sparks and flashes through Fx. Started counts every effect created.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

namespace ChromeCompany
{
    // Short-lived electric arcs around a thing: jagged lines between points on
    // its bounds plus sparks and flashes, following the thing while it lasts.
    internal class Arcs : MonoBehaviour
    {
        /// <summary>
        /// Started is counted only when an effect is actually created; a null thing or an unknown
        /// id adds nothing.
        /// </summary>
        public static int Started;

        public static void On(ulong id, float seconds)
        {
            // Ids that are unknown or not spawned are ignored without any message.
            var manager = NetworkManager.Singleton; if (manager == null || manager.SpawnManager == null) return;
            NetworkObject found; if (!manager.SpawnManager.SpawnedObjects.TryGetValue(id, out found) || found == null) return;
            On(found.gameObject, seconds);
        }
        public static void On(GameObject thing, float seconds) => On(thing, seconds, 2.3f);
        public static void On(GameObject thing, float seconds, float most)
        {
            if (thing == null) return;
            // Only enabled mesh renderers close to the thing and not much larger
            // than the given size make up the bounds
            bool made = false;
            // This half-metre box at the pivot is the fallback used when no renderer passes the
            // filters.
            var box = new Bounds(thing.transform.position, Vector3.one * 0.5f);
            foreach (var renderer in thing.GetComponentsInChildren<Renderer>())
            {
                if (!renderer.enabled) continue;
                if (!(renderer is MeshRenderer || renderer is SkinnedMeshRenderer) || renderer.name == "ChromeCompany_Scan") continue;
                // With the default most of 2.3, a renderer is skipped if its bounds diagonal is
                // over 3.68 or its centre is more than 2.53 from the pivot.
                if (renderer.bounds.size.magnitude > most * 1.6f) continue;
                if (Vector3.Distance(renderer.bounds.center, thing.transform.position) > most * 1.1f) continue;
                if (!made) { box = renderer.bounds; made = true; }
                else box.Encapsulate(renderer.bounds);
            }
            float cap = most;
            // Each side is shrunk, then clamped between 0.3 and the cap, with height allowed 0.2
            // more. For example, a 2 x 3 x 1 box with most 2.3 becomes 1.6 x 2.5 x 0.8.
            box.size = new Vector3(Mathf.Clamp(box.size.x * 0.8f, 0.3f, cap),
                Mathf.Clamp(box.size.y * 0.85f, 0.3f, cap + 0.2f), Mathf.Clamp(box.size.z * 0.8f, 0.3f, cap));
            // The holder is not parented to the thing. Following is done in Update, and if the
            // thing is destroyed the box simply stays where it was.
            var holder = new GameObject("ChromeCompany_Arcs");
            var arcs = holder.AddComponent<Arcs>(); arcs.box = box; arcs.until = Time.time + seconds;
            // keep the arcs on the thing as it moves
            arcs.follow = thing.transform; arcs.followOffset = box.center - thing.transform.position;
            Started++;
        }

        Bounds box;
        /// <summary>
        /// nextBolt and nextSpark start at zero, so the first Update fires both at once.
        /// </summary>
        float until, nextBolt, nextSpark;
        readonly List<LineRenderer> bolts = new List<LineRenderer>();
        /// <summary>
        /// boltDies runs parallel to bolts: index i holds the expiry time of bolt i, so both lists
        /// must always change together.
        /// </summary>
        readonly List<float> boltDies = new List<float>();
        Transform follow; Vector3 followOffset;

        static Material paint;

        Vector3 OnSurface()
        {
            // A random point in the unit cube has one random axis snapped to -0.5 or 0.5, which
            // puts it on a face, and is then scaled to the box.
            var local = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
            int face = Random.Range(0, 3); local[face] = Random.value < 0.5f ? -0.5f : 0.5f;
            return box.center + Vector3.Scale(local, box.size);
        }

        void Bolt()
        {
            // One material, created on first use, is shared by every bolt of every instance.
            if (paint == null) paint = new Material(Shader.Find("Sprites/Default") ?? Shader.Find("UI/Default"));
            var node = new GameObject("bolt"); node.transform.SetParent(transform, false);
            var line = node.AddComponent<LineRenderer>();
            line.sharedMaterial = paint; line.useWorldSpace = true;
            line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            Color colour = Random.value < 0.45f ? new Color(0.95f, 0.98f, 1f, 1f)   // white
                : new Color(0.35f, 0.65f, 1f, 1f);                                  // blue
            line.startColor = colour;
            line.endColor = new Color(colour.r, colour.g, colour.b, 0.6f);
            float width = Random.Range(0.012f, 0.030f);
            line.startWidth = width; line.endWidth = width * 0.5f;
            Vector3 from = OnSurface();
            // The end point is an offset of 0.2 to 0.55 clamped back into the box. If it lands
            // within 0.1 of the start, a fresh surface point is used instead.
            Vector3 to = box.ClosestPoint(from + Random.onUnitSphere * Random.Range(0.2f, 0.55f));
            if (Vector3.Distance(from, to) < 0.1f) to = OnSurface();
            int points = Random.Range(5, 9);
            line.positionCount = points;
            // Interior points wander by a fifth of the bolt length plus 0.02, for example 0.12 for
            // a bolt 0.5 long; the two endpoints stay exact.
            float jitter = Vector3.Distance(from, to) * 0.2f + 0.02f;
            for (int i = 0; i < points; i++)
            {
                var spot = Vector3.Lerp(from, to, i / (float)(points - 1));
                if (i > 0 && i < points - 1) spot += Random.insideUnitSphere * jitter;
                line.SetPosition(i, spot);
            }
            // Each bolt lives only 0.04 to 0.10 seconds.
            bolts.Add(line); boltDies.Add(Time.time + Random.Range(0.04f, 0.10f));
        }

        void Update()
        {
            float now = Time.time;
            if (follow != null) box.center = follow.position + followOffset;
            // The loop runs backwards so RemoveAt does not skip entries.
            for (int i = bolts.Count - 1; i >= 0; i--)
            {
                if (now < boltDies[i]) continue;
                if (bolts[i] != null) Object.Destroy(bolts[i].gameObject);
                bolts.RemoveAt(i); boltDies.RemoveAt(i);
            }
            // Once until has passed, no new bolts or sparks start, and the holder with its
            // children is destroyed after the last live bolt expires.
            if (now >= until) { if (bolts.Count == 0) Object.Destroy(gameObject); return; }
            if (now >= nextBolt)
            {
                nextBolt = now + Random.Range(0.015f, 0.05f);
                // Every 15 to 50 ms one bolt is drawn, and half the time a second one.
                Bolt(); if (Random.value < 0.5f) Bolt();
            }
            if (now >= nextSpark)
            {
                // Every 0.08 to 0.2 seconds, a spark burst aimed outward from the box centre and a
                // flash of light appear at the same surface point.
                nextSpark = now + Random.Range(0.08f, 0.2f);
                var o = OnSurface();
                Fx.Burst(o, (o - box.center).normalized, 70f, 5, 1f, 4f, 0.01f, 0.025f, 0.25f,
                    new Color(0.85f, 0.93f, 1f, 1f), new Color(0.2f, 0.5f, 1f, 0f), 0.8f, 0f);
                Fx.Light(null, o, new Color(0.55f, 0.75f, 1f), 16f, 5f, 0.06f);
            }
        }
    }
}
