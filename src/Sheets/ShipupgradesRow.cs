namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row for one ship upgrade, with floats, an int and two strings.
/// </summary>
public struct ShipupgradesRow
{
    public string id;
    public string name;
    public float rgbCycle;
    public float rgbIntensity;
    public float trackSeconds;
    public float routeDiscount;
    /// <summary>
    /// doorTimes defaults to 0, and quotaLoad is an int.
    /// </summary>
    public float doorTimes;
    public float doorR;
    public float doorG;
    public float doorB;
    public int quotaLoad;
    public string quotaTip;
    public bool verified;
}
