/*
 * Value-type row for one heal entry. It holds strings, counts, timing floats and three float
 * groups, with no methods.
 */
namespace ChromeCompany.Sheets;

public struct HealsRow
{
    public string id;
    public string name;
    public string key;
    public string restores;
    public int heal;
    /// <summary>
    /// heal and charges are ints. rechargeTime and useCooldown are floats with no minimum enforced.
    /// </summary>
    public int charges;
    public float rechargeTime;
    public float useCooldown;
    public string sound;
    public string sndEmpty;
    public string sndReady;
    /// <summary>
    /// The fx and item float groups default to 0 in a default instance.
    /// </summary>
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
