/*
 * Wraps one global HDRP Volume that owns a private profile with colour adjustments, colour curves
 * and a vignette. The Volume starts at zero weight. Set drives its weight and vignette. Set calls
 * Shape only when saturation or contrast moves more than one unit from the last shaped values.
 * Shape splits each request between the ±100 ColorAdjustments range and the curves, then records
 * the overall multipliers in SaturationFactor and ContrastFactor. Dispose destroys both the
 * profile and the object.
 */
using System;
using DunGen;
using GameNetcodeStuff;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

namespace ChromeCompany
{
    internal class Grade
    {
        readonly Volume volume;
        readonly ColorAdjustments adjust;
        readonly ColorCurves curves;
        readonly Vignette vignette;
        /// <summary>
        /// Seeded far from real values so the first shaping Set rebuilds for any ordinary input.
        /// </summary>
        float setSaturation = -99999f, setContrast = -99999f;

        // What this volume's last shaping does to the picture's saturation and contrast.
        public float SaturationFactor = 1.0f;
        public float ContrastFactor = 1.0f;

        public Grade(string name, float priority)
        {
            GameObject obj = new GameObject(name);
            UnityEngine.Object.DontDestroyOnLoad(obj);
            if (HUDManager.Instance != null && HUDManager.Instance.insanityScreenFilter != null)
                obj.layer = HUDManager.Instance.insanityScreenFilter.gameObject.layer;

            volume = obj.AddComponent<Volume>();
            volume.isGlobal = true;
            volume.priority = priority;
            volume.weight = 0f;

            VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
            adjust = profile.Add<ColorAdjustments>(false);
            curves = profile.Add<ColorCurves>(false);
            vignette = profile.Add<Vignette>(false);
            volume.sharedProfile = profile;
        }

        public float Weight => volume != null ? volume.weight : 0f;

        public void Dispose()
        {
            if (volume != null) { UnityEngine.Object.Destroy(volume.sharedProfile); UnityEngine.Object.Destroy(volume.gameObject); }
        }

        public void Set(float weight, float saturation, float contrast, Color vignetteColour, float vignetteAmount)
        {
            if (volume == null) return;
            volume.weight = Mathf.Clamp01(weight);
            // A zero-weight volume shows nothing, so shaping and vignette wait for the next Set
            // above zero.
            if (volume.weight <= 0f) return;

            if (Mathf.Abs(saturation - setSaturation) > 1f || Mathf.Abs(contrast - setContrast) > 1f)
                Shape(saturation, contrast);

            if (vignetteAmount > 0f)
            {
                vignette.color.Override(vignetteColour);
                vignette.intensity.Override(Mathf.Clamp01(vignetteAmount));
                vignette.smoothness.Override(0.60f);
                vignette.rounded.Override(false);
            }
            else vignette.intensity.Override(0f);
        }

        void Shape(float saturation, float contrast)
        {
            setSaturation = saturation;
            setContrast = contrast;

            // ColorAdjustments saturation is clamped to ±100 - do the rest with curves.
            float ca = Mathf.Clamp(saturation, -100f, 100f);
            adjust.saturation.Override(ca);
            // This is the multiplier left after the clamp. For example, saturation 400 clamps to
            // 100 (×2), leaving 2.5. That is split into satVsSat 2 and lumVsSat 1.25, whose curves
            // treat 0.5 as unchanged, giving SaturationFactor 5.
            float wanted = ca > -100f ? (1f + saturation / 100f) / (1f + ca / 100f) : 1f;
            float sh = Mathf.Clamp(wanted, 1f, 2f), ll = Mathf.Clamp(wanted / sh, 1f, 2f);
            curves.satVsSat.Override(Flat(0.5f * sh));
            curves.lumVsSat.Override(Flat(0.5f * ll));
            SaturationFactor = (1f + ca / 100f) * sh * ll;

            // Contrast is clamped to ±100 as well; whatever is left past the clamp goes into
            // a ramp of the master curve around the mid-point.
            float cc = Mathf.Clamp(contrast, -100f, 100f);
            adjust.contrast.Override(cc);
            // For example, contrast 300 clamps to 100 (×2), leaving extra 2. The span is then
            // 0.25, so the master curve climbs from 0 at 0.25 to 1 at 0.75 with slope 2, and
            // ContrastFactor is 4.
            float extra = Mathf.Max(1f, (1f + contrast / 100f) / (1f + cc / 100f));
            float span = 0.5f / extra;
            curves.master.Override(extra > 1.001f
                ? new TextureCurve(new[] { new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.5f - span, 0f, 0f, extra),
                                           new Keyframe(0.5f + span, 1f, extra, 0f), new Keyframe(1f, 1f, 0f, 0f) }, 0f, false, new Vector2(0f, 1f))
                : new TextureCurve(new[] { new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f) }, 0f, false, new Vector2(0f, 1f)));
            ContrastFactor = (1f + cc / 100f) * extra;
        }

        static TextureCurve Flat(float v)
        {
            // A level curve at height v across the whole 0 to 1 input.
            return new TextureCurve(new[] { new Keyframe(0f, v), new Keyframe(1f, v) }, 0f, false, new Vector2(0f, 1f));
        }
    }
}
