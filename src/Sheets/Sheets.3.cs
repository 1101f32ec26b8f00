/*
 * Declares plain row structs for tuning tables, one struct per table, each with a string id, typed
 * settings and a closing verified flag. It then fills five of those tables with static readonly
 * rows. Each filled table is a static class whose named fields are built with object initializers
 * and then gathered, in declaration order, into an All array, so a row can be reached by its field
 * name or by scanning All. Rows refer to one another only through matching strings, as when a Worn
 * row's weapon equals a Weapons row's id. Because the rows are structs, assigning one to a
 * variable or array slot makes a copy.
 */
namespace ChromeCompany.Sheets
{
    /// <summary>
    /// Settings for one ability. It holds a duration and cooldown pair, movement and camera values,
    /// and a screen-grade group whose vignette colour is split into vignetteR, vignetteG and
    /// vignetteB. It also has shake values, a hearing range and three asset name strings. A field
    /// left out of an initializer keeps its default, so a missing string is null, not the "-" that
    /// the filled tables in this file write.
    /// </summary>
    public struct AbilitiesRow
    {
        public string id;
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
        /// <summary>
        /// Every row built in this file sets verified to false, and it is the last field of every
        /// row type, so adding a field after it keeps that layout only if the other types follow
        /// suit.
        /// </summary>
        public bool verified;
    }

    /// <summary>
    /// Per-id sound values: three in-prefixed floats and a handling float. Like every row type here
    /// it has no constructor, so values come only from object initializers or field writes.
    /// </summary>
    public struct AcousticsRow
    {
        public string id;
        public float inDecay;
        public float inReverb;
        public float inRoom;
        public float handling;
        public bool verified;
    }

    /// <summary>
    /// An ammo id with a display name and a unit string. GunsRow names its ammo with a plain
    /// string, so the two types are joined by matching text, not by a reference.
    /// </summary>
    public struct AmmoRow
    {
        public string id;
        public string name;
        public string unit;
        public bool verified;
    }

    /// <summary>
    /// Links one id to a viewmodel and its clip and rigClip. It has two separate mask strings,
    /// independent additive and loop flags, and speed and hitAt as its only numbers.
    /// </summary>
    public struct AnimationsRow
    {
        public string id;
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
        public bool verified;
    }

    /// <summary>
    /// One asset record: kind, source and output strings, two int indices (variant and take), and a
    /// usedBy string.
    /// </summary>
    public struct AssetsRow
    {
        public string id;
        public string kind;
        public string source;
        public string @out;
        public int variant;
        public int take;
        public string usedBy;
        public bool verified;
    }

    /// <summary>
    /// Ties a blast setting to a gun through the gun string. It keeps separate int damage for
    /// player and enemies, two distance fields (killRange and damageRange), a push value and a glow
    /// colour split into three floats.
    /// </summary>
    public struct BlastroundsRow
    {
        public string id;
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
        public bool verified;
    }

    /// <summary>
    /// Pairs an aiClass string and a name with an int reward. directKill is a float, so it cannot
    /// be mixed into int sums without a cast.
    /// </summary>
    public struct BountiesRow
    {
        public string id;
        public string aiClass;
        public string name;
        public float directKill;
        public int reward;
        public bool verified;
    }

    /// <summary>
    /// The widest ability row. Beside name and cooldown it has four key strings and a control
    /// sub-block running from keyControl to sndControl. It also has overlay and band alphas, one
    /// r/g/b colour, timings for the off, jitter, shake and arc stages, and scream sounds split
    /// into M and F variants.
    /// </summary>
    public struct CantoRow
    {
        public string id;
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
        public bool verified;
    }

    /// <summary>
    /// Tunes one hunter type. It has a lastDay flag with a fromHour/toHour window, sensing values
    /// (seeRange, seeAngle, nearSense, hiddenWithin, stillSpeed) and a kill block. Taunts and
    /// glitches each get a min, max and for triple, and there is a set of sound names.
    /// </summary>
    public struct CerberusRow
    {
        public string id;
        public string name;
        public string viewmodel;
        public float scale;
        public bool lastDay;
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
        public bool verified;
    }

    /// <summary>
    /// Two colour triplets sit side by side: the body r/g/b and the bandR/bandG/bandB stripe. A
    /// colour edit must name the right group. loadBonus is the only int.
    /// </summary>
    public struct CompressorRow
    {
        public string id;
        public string name;
        public string likeItem;
        public int loadBonus;
        public float height;
        public float width;
        public float r;
        public float g;
        public float b;
        public float bandR;
        public float bandG;
        public float bandB;
        public string tipTitle;
        public string tipBody;
        public bool verified;
    }

    /// <summary>
    /// Two flags and a spread distance per id; no strings besides the id.
    /// </summary>
    public struct DeliveryRow
    {
        public string id;
        public bool atFeet;
        public float spread;
        public bool podForVehicles;
        public bool verified;
    }

    /// <summary>
    /// Tunes one drone type. Its firing fields are chargeTime, an int burst, shotGap and a
    /// burstRestMin/burstRestMax pair. Most sounds are followed by their own volume and range, but
    /// chargeRange and deathRange sit further down, and sndDeath has no volume field at all.
    /// </summary>
    public struct DronesRow
    {
        public string id;
        public string name;
        public string viewmodel;
        public float scale;
        public string idleClip;
        public int health;
        public float cruiseHeight;
        public float cruiseSpeed;
        public float chaseSpeed;
        public float sightRange;
        public float sightAngle;
        public float crouchSightRange;
        public float stillSpeed;
        public float engageDistance;
        public float engageHeight;
        public float chargeTime;
        public int burst;
        public float shotGap;
        public float burstRestMin;
        public float burstRestMax;
        public float hitChance;
        public float spread;
        public int shotDamage;
        public float accel;
        public float tilt;
        public float moveMin;
        public float moveMax;
        public int pool;
        public float loseAfter;
        public float minClearance;
        public float hitRadius;
        public string sndEngine;
        public float engineVolume;
        public float engineRange;
        public string sndCharge;
        public float chargeVolume;
        public string sndFire;
        public float fireVolume;
        public float fireRange;
        public bool muffled;
        public string sndAlert;
        public float alertVolume;
        public float alertRange;
        public string sndDeath;
        public float chargeRange;
        public float deathRange;
        public float dotSize;
        public float dotUp;
        public float dotR;
        public float dotG;
        public float dotB;
        public float dotGlow;
        public string diodeParts;
        public float diodeGlow;
        public bool verified;
    }

    /// <summary>
    /// Joins a moon string and a drone string with an int chance, an int max and an hour window.
    /// Only matching text ties drone to a DronesRow id.
    /// </summary>
    public struct DronespawnsRow
    {
        public string id;
        public string moon;
        public string drone;
        public int chance;
        public int max;
        public float fromHour;
        public float toHour;
        public bool verified;
    }

    /// <summary>
    /// One int amount, a saveKey string, and a tip title and body.
    /// </summary>
    public struct EconomyRow
    {
        public string id;
        public int amount;
        public string saveKey;
        public string tipTitle;
        public string tipBody;
        public bool verified;
    }

    /// <summary>
    /// Health and damage each have a base and a per-kill pair (healthFirst/healthPerKill,
    /// damageFirst/damagePerKill) next to a fixed int health. Ranged attacks split into shoot,
    /// rocket and prey blocks, each with its own min/max distances and timing.
    /// </summary>
    public struct EnemiesRow
    {
        public string id;
        public string name;
        public string viewmodel;
        public float scale;
        public int health;
        public float healthFirst;
        public float healthPerKill;
        public float damageFirst;
        public float damagePerKill;
        public int spawnHour;
        public float spawnDistance;
        public int reward;
        public float walkSpeed;
        public float sprintSpeed;
        public float sprintBeyond;
        public float meleeRange;
        public int meleeDamage;
        public float meleeCooldown;
        public float shootMin;
        public float shootMax;
        public int shootDamage;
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
        public int staggerEvery;
        public float voiceEvery;
        public string tipTitle;
        public string tipBody;
        public string voice;
        public string sndStep;
        public float stepRange;
        public string sndRun;
        public string sndDash;
        public string sndAim;
        public string sndShot;
        public string sndMelee;
        public string sndEffort;
        public string sndPain;
        public string sndDeath;
        public string sndArrive;
        public bool verified;
    }

    /// <summary>
    /// HUD layout values for chat, slot and quest blocks. Chat and quest positions are ints, while
    /// slot positions and gaps are floats. It also holds a pump colour with shine, shine width and
    /// shine speed.
    /// </summary>
    public struct GamehudRow
    {
        public string id;
        public int chatX;
        public int chatY;
        public float chatAboveSlots;
        public float chatSize;
        public int chatLines;
        public float chatSeconds;
        public float chatR;
        public float chatG;
        public float chatB;
        public float slotScale;
        public float terminalScroll;
        public string terminalNames;
        public float slotR;
        public float slotG;
        public float slotB;
        public float slotAlpha;
        public bool slotCentre;
        public float slotGap;
        public float slotX;
        public float slotY;
        public bool compassTint;
        public float compassAlpha;
        public int questX;
        public int questY;
        public int questW;
        public bool hideVisor;
        public bool hideArms;
        public float questSize;
        public float pumpR;
        public float pumpG;
        public float pumpB;
        public float pumpShine;
        public float pumpShineWidth;
        public float pumpShineSpeed;
        public bool verified;
    }

    /// <summary>
    /// The largest firearm row. Reload timing is stored twice, as magOutAt/magInAt and
    /// emptyMagOutAt/emptyMagInAt. Muzzle flash data includes a texture name with int column and
    /// row counts. Shake is an int, while its multipliers are floats.
    /// </summary>
    public struct GunsRow
    {
        public string id;
        public string name;
        public string viewmodel;
        public bool auto;
        public string leftHandGrip;
        public string sprintArm;
        public int holster;
        public float damage;
        public string ammo;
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
        public int flashCols;
        public int flashRows;
        public float flashSize;
        public float flashTime;
        public float flashLight;
        public int pellets;
        public float spread;
        public float tracerWidth;
        public float tracerTime;
        public float tracerSpread;
        public float kick;
        public float pitch;
        public float rock;
        public int shake;
        public float shakeTimes;
        public float shakeRamp;
        public float shakeMax;
        public string hudAtlas;
        public string hudPart;
        public bool verified;
    }

    /// <summary>
    /// A heal item: int heal and charges, a rechargeTime and useCooldown, sound names for use,
    /// empty and ready, an fx colour with alpha and time, and a separate item colour.
    /// </summary>
    public struct HealsRow
    {
        public string id;
        public string name;
        public string key;
        public string restores;
        public int heal;
        public int charges;
        public float rechargeTime;
        public float useCooldown;
        public string sound;
        public string sndEmpty;
        public string sndReady;
        public float fxR;
        public float fxG;
        public float fxB;
        public float fxAlpha;
        public float fxTime;
        public string sndFxOn;
        public string sndFxOff;
        public float itemR;
        public float itemG;
        public float itemB;
        public string hudIcon;
        public bool verified;
    }

    /// <summary>
    /// An int limit and an overSpeed float with tip text. UpgradesRow.extraHolsters is also an int.
    /// </summary>
    public struct HolstersRow
    {
        public string id;
        public int limit;
        public float overSpeed;
        public string tipTitle;
        public string tipBody;
        public bool verified;
    }

    /// <summary>
    /// Describes one hook purely as four strings (type, member, patch, purpose). The row holds
    /// names only, not delegates or method handles.
    /// </summary>
    public struct HooksRow
    {
        public string id;
        public string type;
        public string member;
        public string patch;
        public string purpose;
        public bool verified;
    }

    /// <summary>
    /// Horde settings. It has inside and outside strings, an auto hour window with an int chance,
    /// and a reactor flag with a delay min/max. It also has a light colour, PA filter values,
    /// spacing distances, and three tip strings, the last for a refused case.
    /// </summary>
    public struct HordesRow
    {
        public string id;
        public string label;
        public string inside;
        public string outside;
        public bool muteGameMusic;
        public float neverCloserThan;
        public float autoFromHour;
        public float autoToHour;
        public int autoChance;
        public bool reactorHorde;
        public float reactorDelayMin;
        public float reactorDelayMax;
        public bool redLights;
        public float lightR;
        public float lightG;
        public float lightB;
        public bool notify;
        public bool music;
        public string spawnSound;
        public float spawnVolume;
        public bool pa;
        public float paLow;
        public float paHigh;
        public float paDistort;
        public float paEcho;
        public float minApart;
        public float minFromPlayer;
        public string tipTitle;
        public string tipBody;
        public string tipRefused;
        public bool verified;
    }

    /// <summary>
    /// One HUD element: kind, atlas and part strings, an anchor string, int x, y, w and h, and an
    /// r/g/b tint.
    /// </summary>
    public struct HudRow
    {
        public string id;
        public string kind;
        public string atlas;
        public string part;
        public string anchor;
        public int x;
        public int y;
        public int w;
        public int h;
        public float r;
        public float g;
        public float b;
        public string shows;
        public bool verified;
    }

    /// <summary>
    /// Matches hits through three strings (tags, names, enemies). It gives an effect with an int
    /// count and colour, a sound with volume, range and soundGap, and a life value.
    /// </summary>
    public struct ImpactsRow
    {
        public string id;
        public string tags;
        public string names;
        public string enemies;
        public string effect;
        public int count;
        public float r;
        public float g;
        public float b;
        public string sound;
        public float volume;
        public float range;
        public float soundGap;
        public float life;
        public bool verified;
    }

    /// <summary>
    /// A ware string, a name and an int load. CompressorRow.loadBonus is the other load-named int
    /// field.
    /// </summary>
    public struct ImplantsRow
    {
        public string id;
        public string ware;
        public string name;
        public int load;
        public bool verified;
    }

    /// <summary>
    /// A match and exclude string pair with flow and kind strings and an r/g/b colour.
    /// </summary>
    public struct InteriorsRow
    {
        public string id;
        public string flow;
        public string kind;
        public string match;
        public string exclude;
        public float r;
        public float g;
        public float b;
        public bool verified;
    }

    /// <summary>
    /// Three Times-named floats for speed, health and damage, and a tint colour. A glow is attached
    /// by glowBone with eye offsets and its own colour, followed by three independent flags.
    /// </summary>
    public struct IrradiatedRow
    {
        public string id;
        public string aiClass;
        public string name;
        public float speedTimes;
        public float healthTimes;
        public float damageTimes;
        public float tintR;
        public float tintG;
        public float tintB;
        public string glow;
        public string glowBone;
        public float glowSize;
        public float eyeApart;
        public float eyeAhead;
        public float eyeUp;
        public float glowR;
        public float glowG;
        public float glowB;
        public bool explodes;
        public bool geiger;
        public bool fireproof;
        public bool verified;
    }

    /// <summary>
    /// Projectile launcher values: speed, drop, range and radius. Damage is split into int
    /// playerDamage and bossDamage plus a float enemyTimes. Flash, trail and blast light values
    /// follow, with wornArm and wornFor at the end.
    /// </summary>
    public struct LaunchersRow
    {
        public string id;
        public string name;
        public string key;
        public string viewmodel;
        public float cooldown;
        public string cameraBone;
        public float headX;
        public float headY;
        public float headZ;
        public string muzzleBone;
        public string ammoPart;
        public float speed;
        public float drop;
        public float range;
        public float radius;
        public float killRange;
        public float damageRange;
        public int playerDamage;
        public int bossDamage;
        public float enemyTimes;
        public float pushForce;
        public float noiseRange;
        public string sndEquip;
        public float fireVolume;
        public string sndFire;
        public string sndUnequip;
        public string sndExplode;
        public string flashTexture;
        public float flashSize;
        public float flashLight;
        public float trailLight;
        public float blastLight;
        public float blastLightTime;
        public string hudIcon;
        public string tipBlades;
        public string tipGun;
        public string wornArm;
        public float wornFor;
        public bool verified;
    }

    /// <summary>
    /// A menu entry: kind, text, file and under strings, a y position and size, a colour, and a
    /// menuFile string.
    /// </summary>
    public struct MenuRow
    {
        public string id;
        public string kind;
        public string text;
        public string file;
        public string under;
        public float y;
        public float size;
        public float r;
        public float g;
        public float b;
        public string menuFile;
        public bool verified;
    }

    /// <summary>
    /// A run modifier. It has an int chance, a notMoons string, spawn flags and hour values for
    /// several threats. A bug kind comes with an int max and window, an alsoKinds window follows,
    /// and it ends with an irradiated flag and a scrapTimes float.
    /// </summary>
    public struct ModifiersRow
    {
        public string id;
        public string name;
        public int chance;
        public string notMoons;
        public bool horde;
        public bool hunters;
        public bool normalScavs;
        public string gameSpawns;
        public float smasherHour;
        public string smasherDrones;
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
        public bool verified;
    }

    /// <summary>
    /// Per aiClass: a flinchRest float, a speedTimes float and an irradiated flag.
    /// </summary>
    public struct MonstersRow
    {
        public string id;
        public string aiClass;
        public float flinchRest;
        public float speedTimes;
        public bool irradiated;
        public bool verified;
    }

    /// <summary>
    /// One controllable unit, filled by Takecontrol below. Fields fall into movement (canMove,
    /// moveSpeed, riseSpeed), camera offset (eyeUp, eyeForward), firing (fireEvery, damage, range)
    /// and overlay (scanlines, crosshair, crossThick, mono, scanAlpha, bandAlpha) groups.
    /// </summary>
    public struct TakecontrolRow
    {
        public string id;
        public string name;
        public bool canMove;
        public float moveSpeed;
        public float riseSpeed;
        public float eyeUp;
        public float eyeForward;
        public float fireEvery;
        public int damage;
        public float range;
        public float pitchMax;
        public float lookSpeed;
        public bool scanlines;
        public string crosshair;
        public float crossThick;
        public bool mono;
        public float scanAlpha;
        public float bandAlpha;
        public bool verified;
    }

    /// <summary>
    /// Only a healthTimes float per id, filled by Toughness below.
    /// </summary>
    public struct ToughnessRow
    {
        public string id;
        public float healthTimes;
        public bool verified;
    }

    /// <summary>
    /// Mixes floats (moveSpeed, staminaRegen, cooldownTimes, regenPercent) with additive-sounding
    /// ints (extraHealth, extraHolsters) and a noWeight flag. The Upgrades rows keep moveSpeed,
    /// staminaRegen and cooldownTimes at 1 and the other numbers at 0, except in the one field each
    /// row changes.
    /// </summary>
    public struct UpgradesRow
    {
        public string id;
        public string name;
        public float moveSpeed;
        public float staminaRegen;
        public int extraHealth;
        public int extraHolsters;
        public float regenPercent;
        public bool noWeight;
        public float cooldownTimes;
        public bool verified;
    }

    /// <summary>
    /// Melee weapon settings, filled by Weapons below. key, slot and glowMesh are strings that
    /// several rows set to "-". glowSubmesh is an int that every shown row sets to -1.
    /// </summary>
    public struct WeaponsRow
    {
        public string id;
        public string name;
        public string key;
        public string slot;
        public string viewmodel;
        public int holster;
        public float damage;
        public float range;
        public float radius;
        public float noiseRange;
        public float moveSpeed;
        public string cameraBone;
        public float headX;
        public float headY;
        public float headZ;
        public float chainAt;
        public float blend;
        public string sndEquip;
        public string sndUnequip;
        public string sndSwing;
        public string sndHitFlesh;
        public string sndHitSurface;
        public string glowMesh;
        public int glowSubmesh;
        public float glowR;
        public float glowG;
        public float glowB;
        public float glowStrength;
        public float glowLight;
        public string hudIcon;
        public float heardWithin;
        public float hitVolume;
        public bool verified;
    }

    /// <summary>
    /// How a weapon is shown when carried. weapon names it by id, and shape is a form string.
    /// likeItem and arms are strings, and reach, length and pitch are floats. Three colour triplets
    /// cover body (r/g/b), grip and glow.
    /// </summary>
    public struct WornRow
    {
        public string id;
        public string weapon;
        public string shape;
        public string likeItem;
        public string arms;
        public float reach;
        public float length;
        public float pitch;
        public float r;
        public float g;
        public float b;
        public float gripR;
        public float gripG;
        public float gripB;
        public float glowR;
        public float glowG;
        public float glowB;
        public bool verified;
    }

    /// <summary>
    /// Four controllable unit rows plus All. Turret is the only row with canMove false. Oldbird is
    /// the only row with mono true and a "black" crosshair of thickness 6. Seeker uses crosshair
    /// "none" and fireEvery 0. Every row repeats lookSpeed 1, scanAlpha 0.07 and bandAlpha 0.06.
    /// </summary>
    public static class Takecontrol
    {
        /// <summary>
        /// Each initializer names every field, so reordering the struct's fields leaves these
        /// values intact. A field dropped from the initializer would silently fall back to 0, false
        /// or null.
        /// </summary>
        public static readonly TakecontrolRow Turret = new TakecontrolRow { id = "turret", name = "TURRET", canMove = false, moveSpeed = 0f, riseSpeed = 0f, eyeUp = 0.3f, eyeForward = 0.4f, fireEvery = 0.21f, damage = 2, range = 50f, pitchMax = 50f, lookSpeed = 1f, scanlines = true, crosshair = "red", crossThick = 2f, mono = false, scanAlpha = 0.07f, bandAlpha = 0.06f, verified = false };
        public static readonly TakecontrolRow Drone = new TakecontrolRow { id = "drone", name = "GRIFFIN DRONE", canMove = true, moveSpeed = 9f, riseSpeed = 5f, eyeUp = -0.15f, eyeForward = 1f, fireEvery = 0.12f, damage = 2, range = 90f, pitchMax = 70f, lookSpeed = 1f, scanlines = true, crosshair = "red", crossThick = 2f, mono = false, scanAlpha = 0.07f, bandAlpha = 0.06f, verified = false };
        public static readonly TakecontrolRow Oldbird = new TakecontrolRow { id = "oldbird", name = "OLD BIRD", canMove = true, moveSpeed = 0f, riseSpeed = 0f, eyeUp = 1.2f, eyeForward = 2f, fireEvery = 0.55f, damage = 0, range = 0f, pitchMax = 50f, lookSpeed = 1f, scanlines = false, crosshair = "black", crossThick = 6f, mono = true, scanAlpha = 0.07f, bandAlpha = 0.06f, verified = false };
        public static readonly TakecontrolRow Seeker = new TakecontrolRow { id = "seeker", name = "SEEKER MINE", canMove = true, moveSpeed = 6f, riseSpeed = 0f, eyeUp = 0.7f, eyeForward = 0.3f, fireEvery = 0f, damage = 0, range = 0f, pitchMax = 60f, lookSpeed = 1f, scanlines = false, crosshair = "none", crossThick = 2f, mono = false, scanAlpha = 0.07f, bandAlpha = 0.06f, verified = false };
        /// <summary>
        /// All must stay below the four rows because static field initializers run in textual
        /// order; placed above them it would hold four default rows with null ids. The array holds
        /// copies, so writing All[0].damage leaves Turret unchanged.
        /// </summary>
        public static readonly TakecontrolRow[] All = new TakecontrolRow[] { Turret, Drone, Oldbird, Seeker };
    }

    /// <summary>
    /// One row, Monsters, with healthTimes 2, and an All array of length one.
    /// </summary>
    public static class Toughness
    {
        public static readonly ToughnessRow Monsters = new ToughnessRow { id = "monsters", healthTimes = 2f, verified = false };
        public static readonly ToughnessRow[] All = new ToughnessRow[] { Monsters };
    }

    /// <summary>
    /// Five upgrade rows plus All. Each departs from the shared baseline in exactly one field.
    /// LegTendons sets staminaRegen 1.75, SubdermalArmor extraHealth 100 and HolsterSystem
    /// extraHolsters 4. BloodPump sets regenPercent 2 and EnhancedProcessor cooldownTimes 0.5.
    /// </summary>
    public static class Upgrades
    {
        public static readonly UpgradesRow LegTendons = new UpgradesRow { id = "leg_tendons", name = "Reinforced Tendons", moveSpeed = 1f, staminaRegen = 1.75f, extraHealth = 0, extraHolsters = 0, regenPercent = 0f, noWeight = false, cooldownTimes = 1f, verified = false };
        public static readonly UpgradesRow SubdermalArmor = new UpgradesRow { id = "subdermal_armor", name = "Subdermal Armor", moveSpeed = 1f, staminaRegen = 1f, extraHealth = 100, extraHolsters = 0, regenPercent = 0f, noWeight = false, cooldownTimes = 1f, verified = false };
        public static readonly UpgradesRow HolsterSystem = new UpgradesRow { id = "holster_system", name = "Militech Weapon Holster System", moveSpeed = 1f, staminaRegen = 1f, extraHealth = 0, extraHolsters = 4, regenPercent = 0f, noWeight = false, cooldownTimes = 1f, verified = false };
        public static readonly UpgradesRow BloodPump = new UpgradesRow { id = "blood_pump", name = "Blood Pump", moveSpeed = 1f, staminaRegen = 1f, extraHealth = 0, extraHolsters = 0, regenPercent = 2f, noWeight = false, cooldownTimes = 1f, verified = false };
        public static readonly UpgradesRow EnhancedProcessor = new UpgradesRow { id = "enhanced_processor", name = "Enhanced Processor", moveSpeed = 1f, staminaRegen = 1f, extraHealth = 0, extraHolsters = 0, regenPercent = 0f, noWeight = false, cooldownTimes = 0.5f, verified = false };
        /// <summary>
        /// Order matches declaration order, so code that indexes All by position, e.g. All[3] for
        /// BloodPump, depends on it staying so.
        /// </summary>
        public static readonly UpgradesRow[] All = new UpgradesRow[] { LegTendons, SubdermalArmor, HolsterSystem, BloodPump, EnhancedProcessor };
    }

    /// <summary>
    /// Five melee rows. MantisBlades is the only one with key "X" and slot "-"; the other four use
    /// key "-" and slot "melee". Errata alone sets glowMesh and non-zero glow values. holster
    /// values run from 0 to 2.
    /// </summary>
    public static class Weapons
    {
        /// <summary>
        /// Every row shares cameraBone "Head", the head offset 0, 0.04, -0.04, blend 0.08 and
        /// heardWithin 30, so changing any of these means editing each row.
        /// </summary>
        public static readonly WeaponsRow MantisBlades = new WeaponsRow { id = "mantis_blades", name = "Mantis Blades", key = "X", slot = "-", viewmodel = "mantis", holster = 0, damage = 18f, range = 2.3f, radius = 0.45f, noiseRange = 12f, moveSpeed = 1.3f, cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, chainAt = 0.38f, blend = 0.08f, sndEquip = "snd_equip", sndUnequip = "snd_unequip", sndSwing = "snd_whoosh", sndHitFlesh = "snd_hit_flesh", sndHitSurface = "snd_hit_metal", glowMesh = "-", glowSubmesh = -1, glowR = 0f, glowG = 0f, glowB = 0f, glowStrength = 0f, glowLight = 0f, hudIcon = "icon_blades", heardWithin = 30f, hitVolume = 0.55f, verified = false };
        public static readonly WeaponsRow BaseballBat = new WeaponsRow { id = "baseball_bat", name = "Baby Boomer", key = "-", slot = "melee", viewmodel = "bat", holster = 1, damage = 6f, range = 2.6f, radius = 0.5f, noiseRange = 14f, moveSpeed = 1f, cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, chainAt = 0.55f, blend = 0.08f, sndEquip = "snd_bat_equip", sndUnequip = "snd_bat_unequip", sndSwing = "snd_bat_swing", sndHitFlesh = "snd_bat_hit", sndHitSurface = "snd_bat_hit", glowMesh = "-", glowSubmesh = -1, glowR = 0f, glowG = 0f, glowB = 0f, glowStrength = 0f, glowLight = 0f, hudIcon = "icon_bat", heardWithin = 30f, hitVolume = 0.55f, verified = false };
        /// <summary>
        /// glowR 1 with glowG 0.06 and glowB 0.03 makes the red channel dominate. glowStrength 14
        /// and glowLight 60 are the only non-zero glow amounts in this table.
        /// </summary>
        public static readonly WeaponsRow Errata = new WeaponsRow { id = "errata", name = "Errata", key = "-", slot = "melee", viewmodel = "katana", holster = 2, damage = 8f, range = 2.8f, radius = 0.5f, noiseRange = 12f, moveSpeed = 1f, cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, chainAt = 0.5f, blend = 0.08f, sndEquip = "snd_katana_equip", sndUnequip = "snd_katana_unequip", sndSwing = "snd_katana_swing", sndHitFlesh = "snd_katana_hit", sndHitSurface = "snd_hit_metal", glowMesh = "katana_blade", glowSubmesh = -1, glowR = 1f, glowG = 0.06f, glowB = 0.03f, glowStrength = 14f, glowLight = 60f, hudIcon = "icon_errata", heardWithin = 30f, hitVolume = 0.55f, verified = false };
        public static readonly WeaponsRow CombatKnife = new WeaponsRow { id = "combat_knife", name = "Combat Knife", key = "-", slot = "melee", viewmodel = "knife", holster = 0, damage = 2f, range = 2.2f, radius = 0.4f, noiseRange = 10f, moveSpeed = 1f, cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, chainAt = 0.42f, blend = 0.08f, sndEquip = "snd_knife_equip", sndUnequip = "snd_knife_unequip", sndSwing = "snd_knife_swing", sndHitFlesh = "snd_knife_hit", sndHitSurface = "snd_hit_metal", glowMesh = "-", glowSubmesh = -1, glowR = 0f, glowG = 0f, glowB = 0f, glowStrength = 0f, glowLight = 0f, hudIcon = "icon_knife", heardWithin = 30f, hitVolume = 0.55f, verified = false };
        /// <summary>
        /// The cleaver reuses snd_knife_unequip and is the only row with hitVolume 0.6 instead of
        /// 0.55.
        /// </summary>
        public static readonly WeaponsRow ButchersCleaver = new WeaponsRow { id = "butchers_cleaver", name = "Butcher's Cleaver", key = "-", slot = "melee", viewmodel = "cleaver", holster = 0, damage = 4f, range = 2.3f, radius = 0.45f, noiseRange = 12f, moveSpeed = 1f, cameraBone = "Head", headX = 0f, headY = 0.04f, headZ = -0.04f, chainAt = 0.42f, blend = 0.08f, sndEquip = "snd_cleaver_equip", sndUnequip = "snd_knife_unequip", sndSwing = "snd_cleaver_swing", sndHitFlesh = "snd_cleaver_hit", sndHitSurface = "snd_hit_metal", glowMesh = "-", glowSubmesh = -1, glowR = 0f, glowG = 0f, glowB = 0f, glowStrength = 0f, glowLight = 0f, hudIcon = "icon_cleaver", heardWithin = 30f, hitVolume = 0.6f, verified = false };
        /// <summary>
        /// As with Takecontrol.All, this array must stay below the rows it lists or it would fill
        /// with default rows.
        /// </summary>
        public static readonly WeaponsRow[] All = new WeaponsRow[] { MantisBlades, BaseballBat, Errata, CombatKnife, ButchersCleaver };
    }

    /// <summary>
    /// Seventeen carried-weapon looks. Five weapon values (baseball_bat, errata, mantis_blades,
    /// combat_knife, butchers_cleaver) match Weapons ids in this file; the rest have no matching
    /// row here. The smg and rifle rows set likeItem to "Shotgun", the blades use "Apparatus", and
    /// all others use "-".
    /// </summary>
    public static class Worn
    {
        /// <summary>
        /// Pistol-shaped rows all use reach 0.12, with lengths from 0.2 to 0.27. Rifle and smg rows
        /// use reach 0, except Kolac at 0.12.
        /// </summary>
        public static readonly WornRow WornMalorian = new WornRow { id = "worn_malorian", weapon = "malorian", shape = "heavy_pistol", likeItem = "-", arms = "-", reach = 0.12f, length = 0.24f, pitch = 0f, r = 0.78f, g = 0.79f, b = 0.82f, gripR = 0.5f, gripG = 0.04f, gripB = 0.04f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornUnity = new WornRow { id = "worn_unity", weapon = "unity", shape = "pistol", likeItem = "-", arms = "-", reach = 0.12f, length = 0.2f, pitch = 0f, r = 0.2f, g = 0.2f, b = 0.22f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornSaratoga = new WornRow { id = "worn_saratoga", weapon = "saratoga", shape = "smg", likeItem = "Shotgun", arms = "-", reach = 0f, length = 0.45f, pitch = 0f, r = 0.14f, g = 0.14f, b = 0.16f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        /// <summary>
        /// weapon is "sor22" while the id ends in "sor", so matching must use the weapon field, not
        /// a trimmed id.
        /// </summary>
        public static readonly WornRow WornSor = new WornRow { id = "worn_sor", weapon = "sor22", shape = "rifle", likeItem = "Shotgun", arms = "-", reach = 0f, length = 0.95f, pitch = 0f, r = 0.13f, g = 0.13f, b = 0.14f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        /// <summary>
        /// The bat, Errata, knife and cleaver rows share pitch 55 and reach 0.07. Knife and cleaver
        /// reuse the katana shape at lengths 0.18 and 0.22, against Errata's 0.9.
        /// </summary>
        public static readonly WornRow WornBat = new WornRow { id = "worn_bat", weapon = "baseball_bat", shape = "bat", likeItem = "-", arms = "-", reach = 0.07f, length = 0.8f, pitch = 55f, r = 0.6f, g = 0.62f, b = 0.66f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        /// <summary>
        /// Errata's glowR of 6 lies outside the 0 to 1 span of its body colour, and it is the only
        /// row with a non-zero glow.
        /// </summary>
        public static readonly WornRow WornErrata = new WornRow { id = "worn_errata", weapon = "errata", shape = "katana", likeItem = "-", arms = "-", reach = 0.07f, length = 0.9f, pitch = 55f, r = 0.1f, g = 0.1f, b = 0.11f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 6f, glowG = 0.4f, glowB = 0.2f, verified = false };
        /// <summary>
        /// Mantis is the only row with arms "forward", and its reach 0.4 and pitch 20 appear in no
        /// other row.
        /// </summary>
        public static readonly WornRow WornMantis = new WornRow { id = "worn_mantis", weapon = "mantis_blades", shape = "blades", likeItem = "Apparatus", arms = "forward", reach = 0.4f, length = 0.55f, pitch = 20f, r = 0.72f, g = 0.76f, b = 0.8f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornCrusher = new WornRow { id = "worn_crusher", weapon = "crusher", shape = "rifle", likeItem = "Shotgun", arms = "-", reach = 0f, length = 0.75f, pitch = 0f, r = 0.2f, g = 0.21f, b = 0.22f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornNue = new WornRow { id = "worn_nue", weapon = "nue", shape = "pistol", likeItem = "-", arms = "-", reach = 0.12f, length = 0.21f, pitch = 0f, r = 0.16f, g = 0.17f, b = 0.19f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornLexington = new WornRow { id = "worn_lexington", weapon = "lexington", shape = "pistol", likeItem = "-", arms = "-", reach = 0.12f, length = 0.21f, pitch = 0f, r = 0.2f, g = 0.2f, b = 0.22f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornTestera = new WornRow { id = "worn_testera", weapon = "testera", shape = "rifle", likeItem = "Shotgun", arms = "-", reach = 0f, length = 0.6f, pitch = 0f, r = 0.2f, g = 0.21f, b = 0.22f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornCopperhead = new WornRow { id = "worn_copperhead", weapon = "copperhead", shape = "rifle", likeItem = "Shotgun", arms = "-", reach = 0f, length = 0.7f, pitch = 0f, r = 0.2f, g = 0.21f, b = 0.22f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornPulsar = new WornRow { id = "worn_pulsar", weapon = "pulsar", shape = "smg", likeItem = "Shotgun", arms = "-", reach = 0f, length = 0.45f, pitch = 0f, r = 0.14f, g = 0.14f, b = 0.16f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornKnife = new WornRow { id = "worn_knife", weapon = "combat_knife", shape = "katana", likeItem = "-", arms = "-", reach = 0.07f, length = 0.18f, pitch = 55f, r = 0.55f, g = 0.56f, b = 0.58f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornBurya = new WornRow { id = "worn_burya", weapon = "burya", shape = "pistol", likeItem = "-", arms = "-", reach = 0.12f, length = 0.27f, pitch = 0f, r = 0.16f, g = 0.17f, b = 0.19f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornCleaver = new WornRow { id = "worn_cleaver", weapon = "butchers_cleaver", shape = "katana", likeItem = "-", arms = "-", reach = 0.07f, length = 0.22f, pitch = 55f, r = 0.5f, g = 0.5f, b = 0.52f, gripR = 0.12f, gripG = 0.08f, gripB = 0.05f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        public static readonly WornRow WornKolac = new WornRow { id = "worn_kolac", weapon = "kolac", shape = "rifle", likeItem = "Shotgun", arms = "-", reach = 0.12f, length = 1.05f, pitch = 0f, r = 0.2f, g = 0.21f, b = 0.2f, gripR = 0.05f, gripG = 0.05f, gripB = 0.06f, glowR = 0f, glowG = 0f, glowB = 0f, verified = false };
        /// <summary>
        /// Seventeen entries in declaration order. Like the other All arrays, it must follow the
        /// rows it lists.
        /// </summary>
        public static readonly WornRow[] All = new WornRow[] { WornMalorian, WornUnity, WornSaratoga, WornSor, WornBat, WornErrata, WornMantis, WornCrusher, WornNue, WornLexington, WornTestera, WornCopperhead, WornPulsar, WornKnife, WornBurya, WornCleaver, WornKolac };
    }
}
