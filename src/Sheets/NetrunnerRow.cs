namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one netrunner's settings as a mutable struct of strings, ints and floats with no logic.
/// </summary>
public struct NetrunnerRow
{
    public string id;
    public string name;
    public int health;
    public string alwaysMoons;
    public string neverMoons;
    /// <summary>
    /// chance and dropChance are ints. hackMin and hackMax are floats that are not ordered.
    /// </summary>
    public int chance;
    public float hackMin;
    public float hackMax;
    public float hackTime;
    public float hackGrace;
    public int dropChance;
    public string title;
    public string icon;
    public float r;
    public float g;
    public float b;
    public string shortName;
    /// <summary>
    /// shortDamage is an int, while shortArcs is a float.
    /// </summary>
    public int shortDamage;
    public float shortArcs;
    public string shutdownName;
    public float shutdownTime;
    public string shutdownSpares;
    public string deafenName;
    public float deafenTime;
    public string sanityName;
    /// <summary>
    /// sanityRate, sanityTime and sanityFloor are stored raw, so a floor above other values is
    /// accepted.
    /// </summary>
    public float sanityRate;
    public float sanityTime;
    public float sanityFloor;
    public string sndStart;
    public string sndLoop;
    public string sndDone;
    public string sndCancel;
    public string sndShort;
    public string sndShutdown;
    public string sndDeafen;
    public string sndSanity;
    public float volume;
    public string processor;
    public float cantoRange;
    public float cantoAngle;
    public float recline;
    public float seatHeight;
    public float bodyForward;
    public float bodyDown;
    public float chairR;
    public float chairG;
    public float chairB;
    /// <summary>
    /// screens is an int count, and the screen floats default to 0 in an empty row.
    /// </summary>
    public int screens;
    public float screenWide;
    public float screenAway;
    public float screenR;
    public float screenG;
    public float screenB;
    public float screenLight;
    public bool verified;
}
