/*
 * Holds one horde setup as a plain struct mixing strings, timing floats and several bool switches.
 */
namespace ChromeCompany.Sheets;

public struct HordesRow
{
    public string id;
    public string label;
    public string inside;
    public string outside;
    public bool muteGameMusic;
    public float neverCloserThan;
    /// <summary>
    /// autoFromHour and autoToHour are floats with no ordering kept. autoChance below is a
    /// whole-number int.
    /// </summary>
    public float autoFromHour;
    public float autoToHour;
    public int autoChance;
    public bool reactorHorde;
    /// <summary>
    /// reactorDelayMin and reactorDelayMax are not checked against each other.
    /// </summary>
    public float reactorDelayMin;
    public float reactorDelayMax;
    public bool redLights;
    public float lightR;
    public float lightG;
    public float lightB;
    public bool notify;
    public bool music;
    public string spawnSound;
    public float spawnVolume;
    /// <summary>
    /// pa and the other bools start false in a default instance.
    /// </summary>
    public bool pa;
    public float paLow;
    public float paHigh;
    public float paDistort;
    public float paEcho;
    public float minApart;
    public float minFromPlayer;
    public string tipTitle;
    public string tipBody;
    public string tipRefused;
    public bool verified;
}
