// Generated skeleton of the stand-in (members the plug-in uses, from its callers).
#pragma warning disable CS0067, CS0649, CS0108, CS0114
namespace UnityEngine.Rendering
{
    public enum BlendMode { One, SrcAlpha }
    public partial class ColorParameter : global::UnityEngine.Rendering.VolumeParameter
    {
        public global::UnityEngine.Color value;
    }
    public enum CompareFunction { Always }
    public enum CullMode { Back }
    public enum IndexFormat { UInt32 }
    public partial class MinFloatParameter : global::UnityEngine.Rendering.VolumeParameter
    {
        public float value;
    }
    public partial class RenderPipelineManager
    {
        public static global::System.Action<global::UnityEngine.Rendering.ScriptableRenderContext, global::UnityEngine.Camera> beginCameraRendering;
        public static global::System.Action<global::UnityEngine.Rendering.ScriptableRenderContext, global::UnityEngine.Camera> endCameraRendering;
    }
    public partial struct ScriptableRenderContext
    {
    }
    public enum ShaderPropertyType { Color, Texture }
    public enum ShadowCastingMode { Off, On, ShadowsOnly }
    public partial class TextureCurve
    {
    }
    public partial class Volume : global::UnityEngine.MonoBehaviour
    {
        public bool isGlobal;
        public float priority;
        public global::UnityEngine.Rendering.VolumeProfile sharedProfile;
        public float weight;
    }
    public partial class VolumeComponent : global::UnityEngine.ScriptableObject
    {
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::UnityEngine.Rendering.VolumeParameter> parameters;
        public void SetAllOverridesTo(bool a0) {  }
    }
    public partial class VolumeParameter
    {
        public void Override(int a0) {  }
        public void Override(bool a0) {  }
        public void Override(float a0) {  }
        public void Override(global::UnityEngine.Color a0) {  }
        public void Override(global::UnityEngine.Rendering.TextureCurve a0) {  }
        public void Override(global::UnityEngine.Rendering.HighDefinition.FogColorMode a0) {  }
        public void Override(global::UnityEngine.Rendering.HighDefinition.DepthOfFieldMode a0) {  }
        public bool overrideState;
    }
    public partial class VolumeProfile : global::UnityEngine.ScriptableObject
    {
        public global::System.Collections.Generic.List<global::UnityEngine.Rendering.VolumeComponent> components;
    }
}
namespace UnityEngine.Rendering.HighDefinition
{
    public partial class ChannelMixer : global::UnityEngine.Rendering.VolumeComponent
    {
        public object blueOutBlueIn;
        public object blueOutGreenIn;
        public object blueOutRedIn;
        public object greenOutBlueIn;
        public object greenOutGreenIn;
        public object greenOutRedIn;
        public object redOutBlueIn;
        public object redOutGreenIn;
        public object redOutRedIn;
    }
    public partial class ChromaticAberration : global::UnityEngine.Rendering.VolumeComponent
    {
        public object intensity;
    }
    public partial class ColorAdjustments : global::UnityEngine.Rendering.VolumeComponent
    {
        public object contrast;
        public object saturation;
    }
    public partial class ColorCurves : global::UnityEngine.Rendering.VolumeComponent
    {
        public object lumVsSat;
        public object master;
        public object satVsSat;
    }
    public partial class DepthOfField : global::UnityEngine.Rendering.VolumeComponent
    {
        public global::UnityEngine.Rendering.MinFloatParameter farFocusEnd;
        public global::UnityEngine.Rendering.MinFloatParameter farFocusStart;
        public float farMaxBlur;
        public int farSampleCount;
        public object focusMode;
        public global::UnityEngine.Rendering.MinFloatParameter nearFocusEnd;
        public global::UnityEngine.Rendering.MinFloatParameter nearFocusStart;
        public global::UnityEngine.Rendering.HighDefinition.ScalableSettingLevelParameter quality;
    }
    public enum DepthOfFieldMode { Manual }
    public partial class Fog : global::UnityEngine.Rendering.VolumeComponent
    {
        public global::UnityEngine.Rendering.ColorParameter albedo;
        public global::UnityEngine.Rendering.ColorParameter color;
        public object colorMode;
        public object enabled;
        public object enableVolumetricFog;
        public global::UnityEngine.Rendering.MinFloatParameter meanFreePath;
        public global::UnityEngine.Rendering.ColorParameter tint;
    }
    public enum FogColorMode { ConstantColor }
    public partial class HDAdditionalCameraData : global::UnityEngine.MonoBehaviour
    {
        public void CopyTo(global::UnityEngine.Rendering.HighDefinition.HDAdditionalCameraData a0) {  }
    }
    public partial class HDAdditionalLightData : global::UnityEngine.MonoBehaviour
    {
        public bool affectsVolumetric;
        public float intensity;
        public global::UnityEngine.Rendering.HighDefinition.LightUnit lightUnit;
        public void SetIntensity(float a0, global::UnityEngine.Rendering.HighDefinition.LightUnit a1) {  }
        public void SetRange(float a0) {  }
        public float volumetricDimmer;
    }
    public partial class HDMaterial
    {
        public static void ValidateMaterial(global::UnityEngine.Material a0) {  }
    }
    public partial class LensDistortion : global::UnityEngine.Rendering.VolumeComponent
    {
        public object intensity;
        public object scale;
    }
    public enum LightUnit { Candela, Lumen }
    public partial class ScalableSettingLevelParameter : object
    {
        public object levelAndOverride;
    }
    public partial class Vignette : global::UnityEngine.Rendering.VolumeComponent
    {
        public global::UnityEngine.Rendering.ColorParameter color;
        public object intensity;
        public object rounded;
        public object smoothness;
    }
    public partial class VisualEnvironment : global::UnityEngine.Rendering.VolumeComponent
    {
        public object skyType;
    }
}
