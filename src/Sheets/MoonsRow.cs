/*
 * Holds one moon's settings as a large mutable struct. It carries strings, ints, floats and bools
 * with no constructor or validation.
 */
namespace ChromeCompany.Sheets;

public struct MoonsRow
{
    public string id;
    public string name;
    public string word;
    public bool sunlight;
    public string sky;
    /// <summary>
    /// price is an int, while scale and the door floats are floats that default to 0.
    /// </summary>
    public int price;
    public string likeMoon;
    public string scrapLike;
    public string bundle;
    public string prefab;
    public float scale;
    public float doorOut;
    public float mainDoorOut;
    public float deathClear;
    public string risk;
    public int props;
    /// <summary>
    /// propGroupMin and propGroupMax are ints that are not ordered against each other.
    /// </summary>
    public int propGroupMin;
    public int propGroupMax;
    public float propScale;
    public int propSeed;
    public float propDoorClear;
    public float propApart;
    public string propLogo;
    public string interiors;
    public string onlyInterior;
    public float interiorTileSize;
    public bool outsideSpawns;
    public int seekers;
    /// <summary>
    /// seekerFrom and seekerTo are held as given. seekers and seekersInside are whole-number
    /// counts.
    /// </summary>
    public float seekerFrom;
    public float seekerTo;
    public int seekersInsideChance;
    public int seekersInside;
    public float seekerDoorClear;
    public bool oldBirdOpen;
    public bool oldBirdDormant;
    public string listAfter;
    /// <summary>
    /// oldBirdChance and oldBirdCount are ints. The oldBird hour pair is floats with no ordering
    /// kept.
    /// </summary>
    public int oldBirdChance;
    public int oldBirdCount;
    public float oldBirdFrom;
    public float oldBirdTo;
    public string description;
    /// <summary>
    /// The ship and pad position floats all default to 0 in a default instance.
    /// </summary>
    public float shipX;
    public float shipZ;
    public float shipFloorY;
    public float shipDrop;
    public float padShiftX;
    public float padShiftZ;
    public float shipFromX;
    public float shipFromZ;
    public string lampMaterial;
    public float glowR;
    public float glowG;
    public float glowB;
    public float glowStrength;
    public float lampCandela;
    public float lampRange;
    public float barCandela;
    public float barRange;
    public float brighten;
    public float bakeSize;
    public float bakeHeight;
    /// <summary>
    /// nodeStart, nodeRadius and nodeApart are raw floats with no limits set here.
    /// </summary>
    public float nodeStart;
    public float nodeRadius;
    public float nodeApart;
    public bool verified;
}
