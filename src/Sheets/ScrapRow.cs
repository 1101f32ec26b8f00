namespace ChromeCompany.Sheets;

/// <summary>
/// Small value-type row of an id, a float, three strings and a verified flag.
/// </summary>
public struct ScrapRow
{
    public string id;
    /// <summary>
    /// valueMultiplier defaults to 0 in a default instance.
    /// </summary>
    public float valueMultiplier;
    public string exclude;
    public string tipTitle;
    public string tipBody;
    public bool verified;
}
