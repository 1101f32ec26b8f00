namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row for one slot, with strings, four ints and a delay float.
/// </summary>
public struct SlotsRow
{
    public string id;
    public string kind;
    public string key;
    /// <summary>
    /// x, y, w and h are ints.
    /// </summary>
    public int x;
    public int y;
    public int w;
    public int h;
    public float switchDelay;
    public string fullTitle;
    public string fullBody;
    public bool verified;
}
