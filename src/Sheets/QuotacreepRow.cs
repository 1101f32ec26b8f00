namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row of four floats and a verified flag.
/// </summary>
public struct QuotacreepRow
{
    public string id;
    public float ratePerQuota;
    public float earlierPerQuota;
    /// <summary>
    /// maxExtra and maxEarlier are not tied to the per-quota rates by this type.
    /// </summary>
    public float maxExtra;
    public float maxEarlier;
    public bool verified;
}
