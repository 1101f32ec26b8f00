namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one melee weapon's settings as a mutable struct of public fields with no checks.
/// </summary>
public struct WeaponsRow
{
    public string id;
    public string name;
    public string key;
    public string slot;
    public string viewmodel;
    /// <summary>
    /// holster and damage are ints, while range, radius and noiseRange are floats.
    /// </summary>
    public int holster;
    public int damage;
    public float range;
    public float radius;
    public float noiseRange;
    public float moveSpeed;
    public string cameraBone;
    public float headX;
    public float headY;
    public float headZ;
    /// <summary>
    /// chainAt and blend are independent floats that this type does not order.
    /// </summary>
    public float chainAt;
    public float blend;
    public string sndEquip;
    public string sndUnequip;
    public string sndSwing;
    public string sndHitFlesh;
    public string sndHitSurface;
    public string glowMesh;
    /// <summary>
    /// glowSubmesh is an int index stored raw. A default row has 0 there.
    /// </summary>
    public int glowSubmesh;
    public float glowR;
    public float glowG;
    public float glowB;
    public float glowStrength;
    public float glowLight;
    public string hudIcon;
    /// <summary>
    /// heardWithin, hitVolume and swingVolume are stored as given.
    /// </summary>
    public float heardWithin;
    public float hitVolume;
    public float swingVolume;
    public bool verified;
}
