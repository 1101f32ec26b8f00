namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one scrap item's look and value settings as a plain struct.
/// </summary>
public struct ScrapitemsRow
{
    public string id;
    public string item;
    public string likeItem;
    public string name;
    /// <summary>
    /// minValue and maxValue are ints that are not ordered against each other.
    /// </summary>
    public int minValue;
    public int maxValue;
    public float r;
    public float g;
    public float b;
    public string tintMaterial;
    public float metallic;
    public string glowMaterial;
    public float glowR;
    public float glowG;
    public float glowB;
    public string logo;
    /// <summary>
    /// logoAxis and logoUp are strings, so any parsing of them happens elsewhere.
    /// </summary>
    public string logoAxis;
    public string logoUp;
    public float logoSize;
    public float logoAlong;
    public float logoR;
    public float logoG;
    public float logoB;
    /// <summary>
    /// rarityTimes defaults to 0. spawnMin and spawnMax are ints with no ordering kept.
    /// </summary>
    public float rarityTimes;
    public int spawnMin;
    public int spawnMax;
    public bool verified;
}
