namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row of four strings and a verified flag.
/// </summary>
public struct SkinsRow
{
    public string id;
    public string exportFolder;
    public string overrideFolder;
    public string prefix;
    public bool verified;
}
