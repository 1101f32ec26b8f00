/*
 * Holds one gun's settings as a large mutable struct of public fields. It applies no checks, and
 * every copy carries all of its fields.
 */
namespace ChromeCompany.Sheets;

public struct GunsRow
{
    public string id;
    public string name;
    public string viewmodel;
    public bool auto;
    public string leftHandGrip;
    public string sprintArm;
    /// <summary>
    /// holster is an int, as are the ammo counts below. Fractional values can't be stored.
    /// </summary>
    public int holster;
    public float damage;
    public string ammo;
    /// <summary>
    /// roundsPerShot, magSize and startAmmo are independent ints. Nothing here requires startAmmo
    /// to fit within magSize.
    /// </summary>
    public int roundsPerShot;
    public int magSize;
    public int startAmmo;
    public float fireInterval;
    public float reloadAt;
    public float range;
    public float noiseRange;
    public float moveSpeed;
    public string cameraBone;
    public float headX;
    public float headY;
    public float headZ;
    public float blend;
    /// <summary>
    /// The magOutAt, magInAt, emptyMagOutAt and emptyMagInAt floats are not ordered against each
    /// other by this type.
    /// </summary>
    public float magOutAt;
    public float magInAt;
    public float emptyMagOutAt;
    public float emptyMagInAt;
    public bool slideEmptyOnly;
    public float slideAt;
    public float cycleAfter;
    public float boltRight;
    public float boltUp;
    public float boltForward;
    public float fireVolume;
    public float bassCut;
    public string sndFire;
    public string sndEquip;
    public string sndUnequip;
    public string sndMagOut;
    public string sndMagIn;
    public string sndSlide;
    public string sndDry;
    public float brighten;
    public float metalMax;
    public float fill;
    public string muzzleBone;
    public string flashTexture;
    /// <summary>
    /// flashCols and flashRows are ints and default to 0 in an empty row.
    /// </summary>
    public int flashCols;
    public int flashRows;
    public float flashSize;
    public float flashTime;
    public float flashLight;
    /// <summary>
    /// pellets is a separate int from roundsPerShot. The struct does not relate the two.
    /// </summary>
    public int pellets;
    public float spread;
    public float tracerWidth;
    public float tracerTime;
    public float tracerSpread;
    public float kick;
    public float pitch;
    public float rock;
    /// <summary>
    /// shake is an int, while shakeTimes, shakeRamp and shakeMax are floats.
    /// </summary>
    public int shake;
    public float shakeTimes;
    public float shakeRamp;
    public float shakeMax;
    public string hudAtlas;
    public string hudPart;
    /// <summary>
    /// disposable and the other bools below start false in a default instance.
    /// </summary>
    public bool disposable;
    public float throwAt;
    public string sndDiscard;
    public bool gripDuringDraw;
    public float throwLeftDelay;
    public float drawDrop;
    public bool hideLeftOnDraw;
    public float throwSpeed;
    public bool verified;
}
