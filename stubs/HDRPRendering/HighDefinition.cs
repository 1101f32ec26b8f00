// Stand-in for the Unity engine's high definition render pipeline (UnityEngine.Rendering.HighDefinition):
// the volume components, light and camera data the plug-in sets, with the pipeline's defaults.
// Inert: they keep what is set on them and draw nothing.
namespace UnityEngine.Rendering.HighDefinition
{
    public enum LightUnit { Lumen, Candela }
    public enum DepthOfFieldMode { Off, Manual }
    public enum FogColorMode { ConstantColor, SkyColor }

    public class DepthOfFieldModeParameter : VolumeParameter<DepthOfFieldMode>
    {
        public DepthOfFieldModeParameter(DepthOfFieldMode value, bool overrideState = false) : base(value, overrideState) { }
    }

    public class FogColorParameter : VolumeParameter<FogColorMode>
    {
        public FogColorParameter(FogColorMode value, bool overrideState = false) : base(value, overrideState) { }
    }

    // A quality level, or (at LevelCount) the component's own custom settings.
    public class ScalableSettingLevelParameter : IntParameter
    {
        public const int LevelCount = 3;
        public ScalableSettingLevelParameter(int level, bool useOverride, bool overrideState = false)
            : base(useOverride ? LevelCount : level, overrideState) { }

        public (int level, bool useOverride) levelAndOverride
        {
            get => value == LevelCount ? (0, true) : (value, false);
            set => base.value = value.useOverride ? LevelCount : value.level;
        }
    }

    public class ChannelMixer : VolumeComponent
    {
        public ClampedFloatParameter redOutRedIn = new ClampedFloatParameter(100f, -200f, 200f);
        public ClampedFloatParameter redOutGreenIn = new ClampedFloatParameter(0f, -200f, 200f);
        public ClampedFloatParameter redOutBlueIn = new ClampedFloatParameter(0f, -200f, 200f);
        public ClampedFloatParameter greenOutRedIn = new ClampedFloatParameter(0f, -200f, 200f);
        public ClampedFloatParameter greenOutGreenIn = new ClampedFloatParameter(100f, -200f, 200f);
        public ClampedFloatParameter greenOutBlueIn = new ClampedFloatParameter(0f, -200f, 200f);
        public ClampedFloatParameter blueOutRedIn = new ClampedFloatParameter(0f, -200f, 200f);
        public ClampedFloatParameter blueOutGreenIn = new ClampedFloatParameter(0f, -200f, 200f);
        public ClampedFloatParameter blueOutBlueIn = new ClampedFloatParameter(100f, -200f, 200f);
    }

    public class ChromaticAberration : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public class ColorCurves : VolumeComponent
    {
        /// <summary>
        /// The master curve starts with no keys in this stub, while in HDRP its default master
        /// curve holds two keys, at (0, 0) and (1, 1), a straight line that leaves the image
        /// unchanged.
        /// </summary>
        public TextureCurveParameter master = new TextureCurveParameter(new TextureCurve(new Keyframe[0], 0f, false, new Vector2(0f, 1f)));
        public TextureCurveParameter lumVsSat = new TextureCurveParameter(new TextureCurve(new Keyframe[0], 0.5f, false, new Vector2(0f, 1f)));
        public TextureCurveParameter satVsSat = new TextureCurveParameter(new TextureCurve(new Keyframe[0], 0.5f, false, new Vector2(0f, 1f)));
    }

    public class DepthOfField : VolumeComponent
    {
        public DepthOfFieldModeParameter focusMode = new DepthOfFieldModeParameter(DepthOfFieldMode.Off);
        public MinFloatParameter nearFocusStart = new MinFloatParameter(0f, 0f);
        public MinFloatParameter nearFocusEnd = new MinFloatParameter(4f, 0f);
        public MinFloatParameter farFocusStart = new MinFloatParameter(10f, 0f);
        public MinFloatParameter farFocusEnd = new MinFloatParameter(20f, 0f);
        public ScalableSettingLevelParameter quality = new ScalableSettingLevelParameter(1, false);
        /// <summary>
        /// In this stub, farMaxBlur and farSampleCount are plain fields with no range and no link
        /// to quality. In HDRP they are properties: their values come from the quality level unless
        /// quality is set to the component's own settings. Being plain fields, they also do not
        /// appear in the component's parameters list, so SetAllOverridesTo leaves them untouched.
        /// </summary>
        public float farMaxBlur = 8f;
        public int farSampleCount = 5;
    }

    public class Fog : VolumeComponent
    {
        public BoolParameter enabled = new BoolParameter(false);
        public FogColorParameter colorMode = new FogColorParameter(FogColorMode.SkyColor);
        public ColorParameter color = new ColorParameter(Color.grey);
        public ColorParameter tint = new ColorParameter(Color.white);
        public ColorParameter albedo = new ColorParameter(Color.white);
        public MinFloatParameter meanFreePath = new MinFloatParameter(400f, 1f);
        public BoolParameter enableVolumetricFog = new BoolParameter(false);
    }

    public class LensDistortion : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, -1f, 1f);
        public ClampedFloatParameter scale = new ClampedFloatParameter(1f, 0.01f, 5f);
    }

    public class Vignette : VolumeComponent
    {
        public ColorParameter color = new ColorParameter(Color.black);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter smoothness = new ClampedFloatParameter(0.2f, 0.01f, 1f);
        public BoolParameter rounded = new BoolParameter(false);
    }

    public class VisualEnvironment : VolumeComponent
    {
        public IntParameter skyType = new IntParameter(0);
    }

    public class HDAdditionalLightData : MonoBehaviour
    {
        public float intensity;
        public LightUnit lightUnit;
        public bool affectsVolumetric = true;
        public float volumetricDimmer = 1f;

        public void SetIntensity(float intensity, LightUnit unit) { this.intensity = intensity; lightUnit = unit; }

        // The range lives on the Light it extends.
        public void SetRange(float range)
        {
            var light = GetComponent<Light>();
            if (light != null) light.range = range;
        }
    }

    public class HDAdditionalCameraData : MonoBehaviour
    {
        // Holds none of the camera settings the plug-in sets, so there is nothing to copy.
        public void CopyTo(HDAdditionalCameraData data) { }
    }

    public static class HDMaterial
    {
        // Sets up the material's keywords for drawing; nothing is drawn.
        public static void ValidateMaterial(Material material) { }
    }
}
