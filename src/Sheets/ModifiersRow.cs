/*
 * Holds one modifier's settings as a plain struct. Several of its string fields, such as notMoons,
 * gameSpawns and scavTimes, hold raw text left to their readers to interpret.
 */
namespace ChromeCompany.Sheets;

public struct ModifiersRow
{
    public string id;
    public string name;
    /// <summary>
    /// chance is an int, so it holds only whole values.
    /// </summary>
    public int chance;
    public string notMoons;
    public bool horde;
    public bool hunters;
    public bool normalScavs;
    public string gameSpawns;
    public float smasherHour;
    public string smasherDrones;
    /// <summary>
    /// The cerberus, bug and also hour pairs are floats that are not checked for order.
    /// </summary>
    public float cerberusFrom;
    public float cerberusTo;
    public string scavTimes;
    public float bossHour;
    public int drifterGroups;
    public string bugKind;
    public int bugMax;
    public float bugFrom;
    public float bugTo;
    public string alsoKinds;
    public float alsoFrom;
    public float alsoTo;
    public bool irradiated;
    public float scrapTimes;
    public string tipTitle;
    public string tipBody;
    /// <summary>
    /// refillBelow, refillGroups and huntAfterKills are ints, while refillWait is a float.
    /// </summary>
    public int refillBelow;
    public int refillGroups;
    public float refillWait;
    public int huntAfterKills;
    public bool verified;
}
