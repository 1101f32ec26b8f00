/*
 * Declares plain row structs, one per sheet, each a bag of public fields that opens with a string
 * id and closes with a bool verified. They hold no logic or validation of their own, so any range
 * or meaning a field has is kept by whatever code fills or reads it. Because they are structs,
 * assigning a row copies every field, and a row made with default has null strings, zero numbers
 * and false flags.
 */
namespace ChromeCompany.Sheets {
    /// <summary>
    /// Colour channels such as vignetteR, vignetteG and vignetteB are separate floats rather than a
    /// Color, and sndOn, sndOff and hudIcon hold names as plain strings.
    /// </summary>
    public struct AbilitiesRow { public string id;
  public string name;
  public string key;
  public float duration;
  public float cooldown;
  public float timeScale;
  public float dashForce;
  public float fovKick;
  public float saturation;
  public float contrast;
  public float vignette;
  public float vignetteR;
  public float vignetteG;
  public float vignetteB;
  public float shake;
  public float shakeSpeed;
  public float hearRange;
  public string sndOn;
  public string sndOff;
  public string hudIcon;
  public bool verified; }
    public struct AcousticsRow { public string id;
  public float inDecay;
  public float inReverb;
  public float inRoom;
  public float handling;
  public bool verified; }
    public struct AmmoRow { public string id;
  public string name;
  public string unit;
  public bool verified; }
    public struct AnimationsRow { public string id;
  public string viewmodel;
  public string clip;
  public string rigClip;
  public string role;
  public string mask;
  public string maskAlso;
  public bool additive;
  public bool loop;
  public float speed;
  public float hitAt;
  public bool verified; }
    /// <summary>
    /// Mixes int, bool and float fields, so a row built without naming turrets, load or horde reads
    /// 0 or false there rather than failing.
    /// </summary>
    public struct ArcadeRow { public string id;
  public string name;
  public int weight;
  public string modifier;
  public bool irradiated;
  public bool eclipsed;
  public string gameSpawns;
  public bool hunters;
  public bool horde;
  public bool normalScavs;
  public bool extras;
  public bool smasherMusic;
  public float gameTimes;
  public string spawns;
  public int turrets;
  public int sleepers;
  public string gives;
  public string ammo;
  public int load;
  public string tipBody;
  public bool verified; }
    public struct AssetsRow { public string id;
  public string kind;
  public string source;
  public string @out;
  public int variant;
  public int take;
  public string usedBy;
  public bool verified; }
    public struct BlastroundsRow { public string id;
  public string gun;
  public float delay;
  public float killRange;
  public float damageRange;
  public int playerDamage;
  public float push;
  public int enemyDamage;
  public float glowR;
  public float glowG;
  public float glowB;
  public string sndArm;
  public float armVolume;
  public bool verified; }
    public struct BountiesRow { public string id;
  public string aiClass;
  public string name;
  public float directKill;
  public int reward;
  public bool verified; }
    /// <summary>
    /// The widest row here; r, g and b are plain floats like the other colour triples, and the two
    /// scream sounds are separate M and F string fields.
    /// </summary>
    public struct CantoRow { public string id;
  public string name;
  public string key;
  public string keyShort;
  public string keyOff;
  public string keyControl;
  public float controlCooldown;
  public float controlTime;
  public bool controlHideHud;
  public float controlGlitch;
  public string iconControl;
  public string sndControl;
  public float cooldown;
  public float range;
  public float overlayAlpha;
  public float bandAlpha;
  public float bandTime;
  public float fade;
  public float r;
  public float g;
  public float b;
  public float highlightAlpha;
  public float offTime;
  public float coilOff;
  public int smasherDamage;
  public float jitterTime;
  public float shakeTime;
  public float shakeAmount;
  public float arcTime;
  public float screamVolume;
  public float shortHeard;
  public string atlas;
  public string iconShort;
  public string iconOff;
  public string sndOpen;
  public string sndTarget;
  public string sndShort;
  public string sndOff;
  public string sndScreamM;
  public string sndScreamF;
  public bool verified; }
}
