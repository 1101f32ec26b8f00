namespace ChromeCompany.Sheets;

/// <summary>
/// Small value-type row of two strings, an int count and a verified flag.
/// </summary>
public struct StartitemsRow
{
    public string id;
    public string itemName;
    public int count;
    public string saveKey;
    public bool verified;
}
