/*
 * Builds short-lived visual effects at runtime: point lights, flash quads, line tracers, and
 * particle bursts and trails. Particle systems and tracers share one lazily made dot material, and
 * each flash draws with its own copy of it. Burst and Trail get their common setup from Make and
 * then set emission and shape themselves. Cleanup comes from timed Destroy calls or from the two
 * fading components at the end, which destroy their own GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    // Effects built in code (particles, lights, flashes, tracers), drawn on one
    // soft round dot texture so one material serves the particle systems.
    internal static class Fx
    {
        private static Material dot;
        /// <summary>
        /// Builds the shared material on the first call and returns the cached one after that. The
        /// texture is 32×32 white with alpha (1 − d)², where d is the pixel centre's distance from
        /// the texture centre divided by 16. Pixel (15, 15) has d ≈ 0.044 and alpha ≈ 0.91; the
        /// corners lie past d = 1 and are fully clear.
        /// </summary>
        public static Material Dot()
        {
            if (dot != null) return dot;
            var texture = new Texture2D(32, 32, TextureFormat.RGBA32, false);
            for (int y = 0; y < 32; ++y)
                for (int x = 0; x < 32; ++x)
                {
                    float d = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(16f, 16f)) / 16f;
                    texture.SetPixel(x, y, new Color(1f, 1f, 1f, Mathf.Clamp01(1f - d) * Mathf.Clamp01(1f - d)));
                }
            texture.Apply();
            dot = new Material(Shader.Find("Sprites/Default") ?? Shader.Find("UI/Default")) { mainTexture = texture };
            return dot;
        }

        /// <summary>
        /// Spawns an HDRP point light with its intensity in candela. Any exception during setup is
        /// caught and logged, so the caller goes on without the light.
        /// </summary>
        public static void Light(Transform parent, Vector3 position, Color colour, float candela, float range, float life)
        {
            try
            {
                var go = new GameObject("ChromeCompany_FxLight");
                go.transform.position = position;
                if (parent != null) go.transform.SetParent(parent, true);
                var light = go.AddComponent<Light>();
                light.type = LightType.Point; light.color = colour; light.range = range;
                var data = go.AddComponent<HDAdditionalLightData>();
                data.SetIntensity(candela, LightUnit.Candela); data.SetRange(range);
                data.affectsVolumetric = false;
                // With life above zero, FxFade dims the light and then removes it; otherwise no
                // fade is attached and the light keeps its full intensity.
                if (life > 0f) go.AddComponent<FxFade>().Begin(data, candela, life);
            }
            catch (Exception e) { Plugin.Log.LogWarning("Effect light unavailable: " + e.Message); }
        }

        /// <summary>
        /// Shows a flash quad 0.15 units ahead of position along direction. Its collider is removed
        /// so the quad can't block physics.
        /// </summary>
        public static void Flash(Vector3 position, Vector3 direction, float size, Texture2D sheet)
        {
            var quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
            UnityEngine.Object.Destroy(quad.GetComponent<Collider>());
            quad.name = "ChromeCompany_FxFlash";
            quad.transform.position = position + direction * 0.15f;
            var cam = Camera.main;
            // With a main camera the quad faces the view with a random roll, so each flash looks
            // different; without one it faces along direction.
            quad.transform.rotation = cam != null ? cam.transform.rotation * Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f))
                                                  : Quaternion.LookRotation(direction);
            quad.transform.localScale = Vector3.one * size;
            var renderer = quad.GetComponent<MeshRenderer>();
            renderer.shadowCastingMode = ShadowCastingMode.Off;
            // A copy, so the sheet and tint set below leave the shared material unchanged; the
            // copy is destroyed together with the quad.
            var material = new Material(Dot());
            // A scale of 0.5 on both axes shows one quarter of the sheet, the cell at offset zero.
            if (sheet != null) { material.mainTexture = sheet; material.mainTextureScale = new Vector2(0.5f, 0.5f); }
            material.color = new Color(1f, 0.82f, 0.55f, 1f);
            renderer.sharedMaterial = material;
            // The quad and its material are gone after 0.07 s, about four frames at 60 fps.
            UnityEngine.Object.Destroy(quad, 0.07f);
            UnityEngine.Object.Destroy(material, 0.07f);
        }

        public static void Tracer(Vector3 from, Vector3 to, float width, float life)
        {
            var go = new GameObject("ChromeCompany_FxTracer");
            var line = go.AddComponent<LineRenderer>();
            line.useWorldSpace = true; line.positionCount = 2;
            line.SetPosition(0, from); line.SetPosition(1, to);
            line.sharedMaterial = Dot();
            line.textureMode = LineTextureMode.Stretch; line.numCapVertices = 2;
            line.shadowCastingMode = ShadowCastingMode.Off; line.receiveShadows = false;
            line.alignment = LineAlignment.View;
            go.AddComponent<FxTracerFade>().Begin(line, width, life);
        }

        public static void Burst(Vector3 position, Vector3 direction, float angle, int count,
            float speedMin, float speedMax, float sizeMin, float sizeMax, float life,
            Color from, Color to, float gravity, float grow)
        {
            var system = Make("ChromeCompany_FxBurst", position, direction, sizeMin, sizeMax, life, from, to, gravity, grow);
            var main = system.main;
            main.startSpeed = new ParticleSystem.MinMaxCurve(speedMin, speedMax);
            main.loop = false;
            var emission = system.emission;
            emission.rateOverTime = 0f;
            emission.SetBursts(new[] { new ParticleSystem.Burst(0f, (short)count) });
            var shape = system.shape;
            // An angle of 180 or more emits in all directions from a sphere; a smaller angle gives
            // a cone opening along direction, capped at 89 degrees.
            shape.shapeType = angle >= 180f ? ParticleSystemShapeType.Sphere : ParticleSystemShapeType.Cone;
            shape.angle = Mathf.Min(angle, 89f);
            shape.radius = 0.03f;
            system.Play();
            // Particle lifetimes reach at most life, so destroying after life plus 0.6 s lets the
            // last particles finish first.
            UnityEngine.Object.Destroy(system.gameObject, life + 0.6f);
        }

        /// <summary>
        /// Attaches a looping trail to parent, whose position is read first, so parent can't be
        /// null. Emission is by distance, five particles per unit moved, so a still parent emits
        /// nothing; the running system is returned for the caller to stop or destroy.
        /// </summary>
        public static ParticleSystem Trail(Transform parent)
        {
            var system = Make("ChromeCompany_FxTrail", parent.position, Vector3.up, 0.12f, 0.22f, 1.4f,
                new Color(1f, 0.75f, 0.45f, 0.7f), new Color(0.3f, 0.3f, 0.3f, 0f), -0.02f, 2.2f);
            system.transform.SetParent(parent, true);
            var main = system.main;
            main.startSpeed = 0.2f;
            main.loop = true;
            main.maxParticles = 400;
            var emission = system.emission;
            emission.rateOverTime = 0f;
            emission.rateOverDistance = 5f;
            var shape = system.shape;
            shape.shapeType = ParticleSystemShapeType.Sphere;
            shape.radius = 0.03f;
            system.Play();
            return system;
        }

        /// <summary>
        /// Creates a stopped particle system with the shared settings: a lifetime between 0.6 ×
        /// life and life, world-space simulation so particles stay behind a moving object, and the
        /// dot material. The caller then sets the rest and calls Play.
        /// </summary>
        private static ParticleSystem Make(string name, Vector3 position, Vector3 direction,
            float sizeMin, float sizeMax, float life, Color from, Color to, float gravity, float grow)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            go.transform.rotation = Quaternion.LookRotation(direction.sqrMagnitude > 0.001f ? direction : Vector3.forward);
            var system = go.AddComponent<ParticleSystem>();
            // Unity rejects setting duration while a system plays, so the system is stopped and
            // cleared first.
            system.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

            var main = system.main;
            main.playOnAwake = false; main.duration = 1f;
            main.startLifetime = new ParticleSystem.MinMaxCurve(life * 0.6f, life);
            main.startSize = new ParticleSystem.MinMaxCurve(sizeMin, sizeMax);
            main.startColor = from;
            main.gravityModifier = gravity;
            main.simulationSpace = ParticleSystemSimulationSpace.World;

            var fade = system.colorOverLifetime;
            fade.enabled = true;
            var gradient = new Gradient();
            // Colour over lifetime multiplies the start colour, so the end key is to divided by
            // from in each channel: from.r 1 and to.r 0.3 give 0.3. Each divisor is floored at
            // 0.01 so a zero channel can't divide by zero. Alpha starts at 1, falls to 0.8 at 40%
            // of life and reaches 0 at the end.
            gradient.SetKeys(
                new[] { new GradientColorKey(Color.white, 0f),
                        new GradientColorKey(new Color(to.r / Mathf.Max(0.01f, from.r), to.g / Mathf.Max(0.01f, from.g), to.b / Mathf.Max(0.01f, from.b)), 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0.8f, 0.4f), new GradientAlphaKey(0f, 1f) });
            fade.color = gradient;

            if (grow > 0f)
            {
                var growth = system.sizeOverLifetime; growth.enabled = true;
                // Size grows linearly to 1 + grow times its start size, so a grow of 2.2 ends at
                // 3.2 times.
                growth.size = new ParticleSystem.MinMaxCurve(1f, AnimationCurve.Linear(0f, 1f, 1f, 1f + grow));
            }

            var renderer = go.GetComponent<ParticleSystemRenderer>();
            renderer.sharedMaterial = Dot();
            renderer.shadowCastingMode = ShadowCastingMode.Off;
            return system;
        }
    }

    /// <summary>
    /// Fades a tracer using a = 1 − age / life, which scales both its alpha and its width. At life
    /// 0.1 and age 0.05, a is 0.5, so the start width is half of width and the end width 0.3 of it.
    /// Life is floored at 0.01, and unscaled time keeps the fade running while Time.timeScale is
    /// zero.
    /// </summary>
    internal class FxTracerFade : MonoBehaviour
    {
        private LineRenderer line;
        private float width, life, age = 0f;
        public void Begin(LineRenderer line, float width, float life) { this.line = line; this.width = width; this.life = Mathf.Max(0.01f, life); Apply(); }
        private void Apply()
        {
            float a = 1f - Mathf.Clamp01(age / life);
            line.startColor = new Color(1f, 0.95f, 0.75f, a);
            line.endColor = new Color(1f, 0.7f, 0.3f, a * 0.6f);
            line.startWidth = width * a; line.endWidth = width * 0.6f * a;
        }
        private void Update() { age += Time.unscaledDeltaTime; if (age >= life) UnityEngine.Object.Destroy(gameObject); else Apply(); }
    }

    /// <summary>
    /// Dims an HDRP light linearly from start candela to zero over life seconds of scaled time. It
    /// then destroys the light's whole GameObject.
    /// </summary>
    internal class FxFade : MonoBehaviour
    {
        private HDAdditionalLightData light;
        private float start, life, age = 0f;
        public void Begin(HDAdditionalLightData light, float start, float life) { this.light = light; this.start = start; this.life = life; }
        private void Update()
        {
            age += Time.deltaTime;
            if (age >= life) { UnityEngine.Object.Destroy(gameObject); return; }
            light.SetIntensity(start * (1f - age / life), LightUnit.Candela);
        }
    }
}
