namespace ChromeCompany.Sheets;

/// <summary>
/// Small value-type row of three strings, three floats and a verified flag.
/// </summary>
public struct MusicRow
{
    public string id;
    public string where;
    public string asset;
    public float volume;
    public float gap;
    public float fadeOut;
    public bool verified;
}
