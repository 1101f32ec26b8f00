/*
 * Holds one irradiated variant's settings as a plain struct of public fields.
 */
namespace ChromeCompany.Sheets;

public struct IrradiatedRow
{
    public string id;
    public string aiClass;
    public string name;
    /// <summary>
    /// speedTimes, healthTimes and damageTimes are floats that are 0 in a default instance, not 1.
    /// </summary>
    public float speedTimes;
    public float healthTimes;
    public float damageTimes;
    public float tintR;
    public float tintG;
    public float tintB;
    public string glow;
    public string glowBone;
    public float glowSize;
    public float eyeApart;
    public float eyeAhead;
    public float eyeUp;
    public float glowR;
    public float glowG;
    public float glowB;
    /// <summary>
    /// explodes, geiger and fireproof default to false.
    /// </summary>
    public bool explodes;
    public bool geiger;
    public bool fireproof;
    public bool verified;
}
