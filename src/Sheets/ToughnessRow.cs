namespace ChromeCompany.Sheets;

/// <summary>
/// Minimal value-type row whose healthTimes float is 0 in a default instance.
/// </summary>
public struct ToughnessRow
{
    public string id;
    public float healthTimes;
    public bool verified;
}
