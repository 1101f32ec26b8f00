namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one sanity setup as a mutable struct of thresholds and rates, applying no checks of its
/// own.
/// </summary>
public struct SanityRow
{
    public string id;
    /// <summary>
    /// limit is an int, while max is a float.
    /// </summary>
    public int limit;
    public float max;
    public float drainPerPoint;
    public float regenPerSecond;
    /// <summary>
    /// The many Below thresholds, from effectsBelow onward, are separate floats. Nothing orders
    /// them against each other or against max.
    /// </summary>
    public float effectsBelow;
    public float gainPerDamage;
    public float gainPerHit;
    public float gainPerKill;
    public float killPlayerGain;
    public float landingRefill;
    public float afterDeath;
    public float vignetteMax;
    public float vignetteCurve;
    public float muffleCutoff;
    public float blurBelow;
    /// <summary>
    /// blurStart and blurMax are stored as given, with no range enforced.
    /// </summary>
    public float blurStart;
    public float blurMax;
    public float shakeBelow;
    public float shakeMax;
    public float shakeSpeed;
    public string warnTitle;
    public string warnBody;
    public string saveKey;
    public float maskDrain;
    public float gradeBelow;
    public float saturationMax;
    public float contrastMax;
    public float laughBelow;
    public float laughVolume;
    public string sndLaugh;
    /// <summary>
    /// laughFrom and laughTo are not ordered by this type.
    /// </summary>
    public float laughFrom;
    public float laughTo;
    public string laughFile;
    public float redBelow;
    public float redMax;
    public float glitchBelow;
    public float glitchRate;
    public float glitchAberration;
    public float glitchWarp;
    /// <summary>
    /// glitchBars is an int, while the other glitch values are floats.
    /// </summary>
    public int glitchBars;
    public float glitchCalm;
    public float hallucinateBelow;
    public float hallucinateAfter;
    public bool verified;
}
