/*
 * Holds one launcher's settings as a mutable struct of public fields, copied whole on each
 * assignment.
 */
namespace ChromeCompany.Sheets;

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
    /// <summary>
    /// radius, killRange and damageRange are separate floats. Nothing here keeps killRange within
    /// damageRange.
    /// </summary>
    public float radius;
    public float killRange;
    public float damageRange;
    /// <summary>
    /// playerDamage and bossDamage are ints, while enemyTimes is a float that defaults to 0.
    /// </summary>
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
    /// <summary>
    /// blastLight and blastLightTime are stored raw with no lower bound.
    /// </summary>
    public float blastLight;
    public float blastLightTime;
    public string hudIcon;
    public string tipBlades;
    public string tipGun;
    public string wornArm;
    /// <summary>
    /// wornFor is a float, and verified after it defaults to false.
    /// </summary>
    public float wornFor;
    public bool verified;
}
