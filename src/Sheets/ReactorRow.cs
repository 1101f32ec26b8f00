namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one reactor setup as a mutable struct of strings, ints, floats and bools.
/// </summary>
public struct ReactorRow
{
    public string id;
    /// <summary>
    /// value and valueMax are ints that are not ordered against each other.
    /// </summary>
    public int value;
    public int valueMax;
    public int holdDamage;
    /// <summary>
    /// quietPickup, armNotice and dropOnlyInShip default to false.
    /// </summary>
    public bool quietPickup;
    public bool armNotice;
    public float holdEvery;
    public float ambientFlash;
    public float ambientFlashFor;
    public bool dropOnlyInShip;
    public string dropTitle;
    public string dropBody;
    public float alarmVolume;
    public float alarmRange;
    /// <summary>
    /// countdown and spawnAfter are independent floats with no ordering kept.
    /// </summary>
    public float countdown;
    public float spawnAfter;
    public string insideSpawn;
    public string outsideSpawn;
    public float smasherReturn;
    /// <summary>
    /// radiationPerSecond is an int, while radiationEvery is a float.
    /// </summary>
    public int radiationPerSecond;
    public float radiationEvery;
    public string ambientInside;
    public string ambientOutside;
    public float ambientEvery;
    public float flash;
    public float flashFor;
    public string sound;
    public float soundVolume;
    /// <summary>
    /// The fog floats default to 0 in a default instance.
    /// </summary>
    public float fogR;
    public float fogG;
    public float fogB;
    public float fogDistance;
    public string armTitle;
    public string armBody;
    public string fledTitle;
    public string fledBody;
    public bool verified;
}
