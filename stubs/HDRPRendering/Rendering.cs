// Stand-in for the Unity engine's render pipeline (UnityEngine.Rendering): volumes with their profiles,
// components and parameters, which keep what is set on them. Inert: nothing is rendered, so the
// camera rendering events are never raised.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UnityEngine.Rendering
{
    // Only the members the plug-in names, with the engine's numbers (they are stored in materials).
    public enum BlendMode { One = 1, SrcAlpha = 5 }
    public enum CullMode { Back = 2 }
    public enum CompareFunction { Always = 8 }
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
    public enum ShaderPropertyType { Color = 0, Texture = 4 }
    public enum ShadowCastingMode { Off = 0, On = 1, ShadowsOnly = 3 }

    public struct ScriptableRenderContext { }

    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering;
        public static event Action<ScriptableRenderContext, Camera> endCameraRendering;
    }

    public class TextureCurve
    {
        public Keyframe[] keys;
        public float zeroValue;
        public bool loop;
        public Vector2 bounds;
        /// <summary>
        /// The stub keeps the given array itself and only stores the other three values. HDRP
        /// builds an animation curve from the keys and bakes it into a texture for the shaders.
        /// </summary>
        public TextureCurve(Keyframe[] keys, float zeroValue, bool loop, in Vector2 bounds)
        {
            this.keys = keys; this.zeroValue = zeroValue; this.loop = loop; this.bounds = bounds;
        }
    }

    public abstract class VolumeParameter
    {
        public bool overrideState;
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;
        public virtual T value { get => m_Value; set => m_Value = value; }
        public VolumeParameter(T value, bool overrideState = false) { m_Value = value; this.overrideState = overrideState; }
        public void Override(T x) { overrideState = true; value = x; }
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState) { }
    }

    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState) { }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState) { }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { }
    }

    public class ClampedFloatParameter : FloatParameter
    {
        public float min, max;
        public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min; this.max = max;
        }
    }

    public class MinFloatParameter : FloatParameter
    {
        public float min;
        public override float value { get => m_Value; set => m_Value = Mathf.Max(value, min); }
        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState) { this.min = min; }
    }

    public class TextureCurveParameter : VolumeParameter<TextureCurve>
    {
        public TextureCurveParameter(TextureCurve value, bool overrideState = false) : base(value, overrideState) { }
    }

    public class VolumeComponent : ScriptableObject
    {
        ReadOnlyCollection<VolumeParameter> found;

        // Its parameters are its VolumeParameter fields, as the engine collects them.
        public ReadOnlyCollection<VolumeParameter> parameters => found ??= GetType()
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Where(f => typeof(VolumeParameter).IsAssignableFrom(f.FieldType)).OrderBy(f => f.MetadataToken)
            .Select(f => (VolumeParameter)f.GetValue(this)).Where(p => p != null).ToList().AsReadOnly();

        public void SetAllOverridesTo(bool state)
        {
            foreach (VolumeParameter p in parameters) p.overrideState = state;
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (components.Any(c => c is T)) throw new InvalidOperationException("Component already exists in the volume");
            var component = CreateInstance<T>();
            component.SetAllOverridesTo(overrides);
            components.Add(component);
            return component;
        }
    }

    public class Volume : MonoBehaviour
    {
        public bool isGlobal = true;
        public float priority;
        public float weight = 1f;
        public VolumeProfile sharedProfile;
    }
}
