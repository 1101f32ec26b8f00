namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one scav setup, the largest row here, as a mutable struct of public fields. Each copy
/// carries every field, and nothing here validates ranges or links between fields.
/// </summary>
public struct ScavsRow
{
    public string id;
    public string name;
    /// <summary>
    /// chance and outsideChance are ints that hold only whole values.
    /// </summary>
    public int chance;
    public string notMoons;
    public float respawnBeforeHour;
    public float respawnAfter;
    public int outsideChance;
    /// <summary>
    /// outsideMin/outsideMax and groupMin/groupMax are int pairs that are not checked for order.
    /// </summary>
    public int outsideMin;
    public int outsideMax;
    public float outsideShipHour;
    public int groupMin;
    public int groupMax;
    public bool maskedSounds;
    public int gameMaskedRarity;
    public string healthFrom;
    /// <summary>
    /// healthTimes is a float defaulting to 0. extraHealth, healthVary and healthAdjust are ints.
    /// </summary>
    public float healthTimes;
    public int extraHealth;
    public int healthVary;
    public int healthAdjust;
    /// <summary>
    /// healthMin and healthMax are not ordered against each other by this type.
    /// </summary>
    public int healthMin;
    public int healthMax;
    /// <summary>
    /// gunnerFrom and gunnerBurst are ints, while the rest of the gunner values are floats.
    /// </summary>
    public int gunnerFrom;
    public int gunnerBurst;
    public float gunnerGap;
    public float gunnerHit;
    public float gunnerEveryMin;
    public float gunnerEveryMax;
    public float gunnerDamage;
    public string gunnerSound;
    /// <summary>
    /// oldBirdOneShot and the other bools start false in a default instance.
    /// </summary>
    public bool oldBirdOneShot;
    public float firstFrom;
    public float doorClear;
    public string suits;
    public float maskR;
    public float maskG;
    public float maskB;
    public string voices;
    public float voiceRange;
    public float walkSpeed;
    public float runSpeed;
    public float followGap;
    /// <summary>
    /// pauseMin/pauseMax and chatterMin/chatterMax are float pairs with no ordering kept.
    /// </summary>
    public float pauseMin;
    public float pauseMax;
    public float chatterMin;
    public float chatterMax;
    public float scrapSee;
    public float warnRange;
    public float outsideWarnTimes;
    public float seeAngle;
    public float closeRange;
    public float leaveRange;
    public float warnTime;
    public float warnRest;
    public string gun;
    public string gunSound;
    public float gunVolume;
    public string gunAlso;
    public float alliesRange;
    public bool avoidOthers;
    public float shiftAfter;
    public float shiftMin;
    public float shiftRange;
    public float flinchRest;
    public float flashTime;
    public float engageRange;
    /// <summary>
    /// shotMin and shotMax are floats, while shotDamage is an int.
    /// </summary>
    public float shotMin;
    public float shotMax;
    public int shotDamage;
    public float hitChance;
    public float coverSearch;
    public float coverFor;
    public float peekFor;
    /// <summary>
    /// combatMin/combatMax, coverMin/coverMax and peekMin/peekMax are all stored as given.
    /// </summary>
    public float combatMin;
    public float combatMax;
    public float enemyRange;
    public string ignores;
    public int enemyDamage;
    public float foeSpeed;
    public float foeReach;
    public float foeEvery;
    public float calmAfter;
    /// <summary>
    /// weaponDropChance is an int, and weaponDrops is a single string.
    /// </summary>
    public int weaponDropChance;
    public string weaponDrops;
    public bool chaseOutside;
    public float chaseFor;
    public float coverMin;
    public float coverMax;
    public float peekMin;
    public float peekMax;
    public bool verified;
}
