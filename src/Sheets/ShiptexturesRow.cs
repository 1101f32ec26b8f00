namespace ChromeCompany.Sheets;

/// <summary>
/// Minimal value-type row of three strings and a verified flag.
/// </summary>
public struct ShiptexturesRow
{
    public string id;
    public string texture;
    public string file;
    public bool verified;
}
