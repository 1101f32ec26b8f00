/*
 * Holds one row of Cerberus settings as a mutable value type made only of public fields. It has no
 * constructor, methods or checks, so the code that fills it supplies every value.
 * default(CerberusRow) leaves every string null, every number 0 and every bool false.
 */
namespace ChromeCompany.Sheets;

public struct CerberusRow
{
    public string id;
    public string name;
    public string viewmodel;
    public float scale;
    public bool lastDay;
    /// <summary>
    /// fromHour and toHour are two separate floats. Nothing here keeps fromHour below toHour or
    /// limits either one to a range.
    /// </summary>
    public float fromHour;
    public float toHour;
    public float countdown;
    public string tip1Title;
    public string tip1Body;
    public string countTitle;
    public float spawnDistance;
    public float checkFor;
    public float wanderSpeed;
    public float chaseSpeed;
    public float seeRange;
    public float seeAngle;
    public float hiddenWithin;
    public float stillSpeed;
    public float nearSense;
    public float loseAfter;
    public float killRange;
    public float killTime;
    public float takedownBack;
    public float takedownScale;
    public float takedownLook;
    public string povViewmodel;
    public float chaseFear;
    public float stepEvery;
    public string voice;
    public float voiceRange;
    public string taunts;
    /// <summary>
    /// The taunt and glitch min/max pairs are stored exactly as given. A row with min above max is
    /// accepted unchanged.
    /// </summary>
    public float tauntMin;
    public float tauntMax;
    public float tauntFor;
    public float tauntSize;
    public float glitchMin;
    public float glitchMax;
    public float glitchFor;
    public string sndMove;
    public string sndChase;
    public string sndStep;
    public string sndAlert;
    public string sndKill;
    public string sndAppear;
    public bool muffled;
    /// <summary>
    /// verified is false in a default instance. Copying a row and then setting copy.verified = true
    /// leaves the original still false, because the struct is copied on assignment.
    /// </summary>
    public bool verified;
}
