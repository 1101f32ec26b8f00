/*
 * Carries one drone's settings as a large mutable struct. Each assignment or by-value pass copies
 * every field, and a default instance has null strings, zero numbers and false flags.
 */
namespace ChromeCompany.Sheets;

public struct DronesRow
{
    public string id;
    public string name;
    public string viewmodel;
    public float scale;
    public string idleClip;
    /// <summary>
    /// health is an int while almost all other numeric fields are floats, so fractional health
    /// can't be stored here.
    /// </summary>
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
    /// <summary>
    /// burst is a whole-number count, while shotGap is a float. The two are held independently.
    /// </summary>
    public int burst;
    public float shotGap;
    /// <summary>
    /// burstRestMin and burstRestMax are not ordered or checked against each other.
    /// </summary>
    public float burstRestMin;
    public float burstRestMax;
    /// <summary>
    /// hitChance is an unclamped float. The struct accepts values below 0 or above 1 as readily as
    /// any other.
    /// </summary>
    public float hitChance;
    public float spread;
    public int shotDamage;
    public float accel;
    public float tilt;
    public float moveMin;
    public float moveMax;
    /// <summary>
    /// pool is an int and defaults to 0 like every other number here.
    /// </summary>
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
    /// <summary>
    /// verified stays false unless it is set explicitly.
    /// </summary>
    public bool verified;
}
