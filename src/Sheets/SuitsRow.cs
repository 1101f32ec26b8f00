namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row for one suit, with strings, glow floats and a free flag that defaults to false.
/// </summary>
public struct SuitsRow
{
    public string id;
    public string name;
    public bool free;
    public string likeSuit;
    public string file;
    public string replaces;
    public string glowFile;
    /// <summary>
    /// The glow floats and glowStrength default to 0.
    /// </summary>
    public float glowR;
    public float glowG;
    public float glowB;
    public float glowStrength;
    public bool verified;
}
