namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one optics entry as a plain struct of strings, floats and two bools.
/// </summary>
public struct OpticsRow
{
    public string id;
    public string name;
    public string kind;
    public string key;
    /// <summary>
    /// duration, cooldown and range are independent floats with no minimum set.
    /// </summary>
    public float duration;
    public float cooldown;
    public float range;
    public float r;
    public float g;
    public float b;
    public float alpha;
    public string finds;
    public float hazardR;
    public float hazardG;
    public float hazardB;
    public string specialItem;
    public float specialR;
    public float specialG;
    public float specialB;
    /// <summary>
    /// screenAlpha and brightness are raw floats with no clamp.
    /// </summary>
    public float screenAlpha;
    public string likeItem;
    public float brightness;
    public string sound;
    /// <summary>
    /// loopSound defaults to false.
    /// </summary>
    public bool loopSound;
    public string hudIcon;
    public bool verified;
}
