/*
 * Holds one enemy's full settings as a mutable value type with public fields and no validation.
 * Reading a row from a List<EnemiesRow> and changing a field alters only the copy.
 */
namespace ChromeCompany.Sheets;

public struct EnemiesRow
{
    public string id;
    public string name;
    public string viewmodel;
    public float scale;
    /// <summary>
    /// health is an int, while healthFirst, healthPerKill and the damage pair below are floats. The
    /// two kinds are stored side by side with no rule linking them.
    /// </summary>
    public int health;
    public float healthFirst;
    public float healthPerKill;
    public float damageFirst;
    public float damagePerKill;
    /// <summary>
    /// spawnHour is an int, whereas the hour fields in other rows are floats, so only whole hours
    /// fit here.
    /// </summary>
    public int spawnHour;
    public float spawnDistance;
    public int reward;
    public float walkSpeed;
    public float sprintSpeed;
    public float sprintBeyond;
    public float meleeRange;
    public int meleeDamage;
    public float meleeCooldown;
    /// <summary>
    /// The shootMin/shootMax, rocketMin/rocketMax and preyShotsMin/preyShotsMax pairs are kept as
    /// given. No check orders them.
    /// </summary>
    public float shootMin;
    public float shootMax;
    public int shootDamage;
    /// <summary>
    /// shootPellets is a whole-number count and defaults to 0 in an empty row.
    /// </summary>
    public int shootPellets;
    public float shootAccuracy;
    public float shootCooldown;
    public float aimTime;
    public float rocketCooldown;
    public int rocketDamage;
    public float rocketBlast;
    public float rocketPush;
    public float rocketMin;
    public float rocketMax;
    public float rocketAim;
    public float rocketBirdVolleys;
    public string prey;
    public float preyRange;
    public int preyShotsMin;
    public int preyShotsMax;
    public float preyShotEvery;
    public float birdTruce;
    public float dashCooldown;
    public float dashSpeed;
    public float dashTime;
    /// <summary>
    /// staggerEvery is an int, so it can't hold a fractional value.
    /// </summary>
    public int staggerEvery;
    public float voiceEvery;
    public string tipTitle;
    public string tipBody;
    public string voice;
    public string sndStep;
    public float stepRange;
    public int stepsPerCycle;
    public float stepOffset;
    public string sndRun;
    public string sndDash;
    public string sndAim;
    public string sndShot;
    public string sndMelee;
    public string sndEffort;
    public string sndPain;
    public string sndDeath;
    public string sndArrive;
    public string musicIdle;
    public float musicIdleVolume;
    public string musicFight;
    public float musicFightVolume;
    public bool beatSync;
    /// <summary>
    /// musicBpm and the two first-beat floats are stored raw. A default row has 0 for all three.
    /// </summary>
    public float musicBpm;
    public float musicIdleFirstBeat;
    public float musicFightFirstBeat;
    public bool verified;
}
