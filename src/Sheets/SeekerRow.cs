namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one seeker entry as a plain struct of strings, counts and floats.
/// </summary>
public struct SeekerRow
{
    public string id;
    public string name;
    public string aiClass;
    /// <summary>
    /// chance, countMin and countMax are ints, and the count pair is not checked for order.
    /// </summary>
    public int chance;
    public int countMin;
    public int countMax;
    /// <summary>
    /// fromHour and toHour are independent floats.
    /// </summary>
    public float fromHour;
    public float toHour;
    public string neverMoons;
    public float speedTimes;
    public float sightRange;
    public float beepStart;
    public float beepEnd;
    public float beepRamp;
    public float beepVolume;
    /// <summary>
    /// killRange and damageRange are stored without any rule relating them. damage is an int.
    /// </summary>
    public float killRange;
    public float damageRange;
    public int damage;
    public float push;
    public float blastClear;
    public float blastRangeExtra;
    public float blastVolumeTimes;
    public float mineSize;
    public float legWidth;
    public float legR;
    public float legG;
    public float legB;
    public float legMetal;
    public string footsteps;
    /// <summary>
    /// minesShotProof defaults to false.
    /// </summary>
    public bool minesShotProof;
    public bool verified;
}
