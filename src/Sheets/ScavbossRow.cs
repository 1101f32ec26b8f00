namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one scav boss's settings as a plain struct with no methods.
/// </summary>
public struct ScavbossRow
{
    public string id;
    public string name;
    /// <summary>
    /// followers and dropChance are ints.
    /// </summary>
    public int followers;
    /// <summary>
    /// healthTimes, fightSpeedTimes and shotRateTimes default to 0, not 1.
    /// </summary>
    public float healthTimes;
    public float fightSpeedTimes;
    public float shotRateTimes;
    public float scale;
    public int dropChance;
    public string voice;
    public float eyeR;
    public float eyeG;
    public float eyeB;
    public float eyeGlow;
    public float hornLength;
    public float hornUp;
    public float hornApart;
    public float hornR;
    public float hornG;
    public float hornB;
    public float suitGrey;
    public string skinFile;
    public float circuitR;
    public float circuitG;
    public float circuitB;
    public float circuitGlow;
    public string alertSound;
    public float alertVolume;
    /// <summary>
    /// alertQuietVolume, alertQuietAfter and alertQuietFade are independent floats.
    /// </summary>
    public float alertQuietVolume;
    public float alertQuietAfter;
    public float alertQuietFade;
    public bool verified;
}
