/*
 * Value-type row for one impact entry, holding strings, an int count and several floats.
 */
namespace ChromeCompany.Sheets;

public struct ImpactsRow
{
    public string id;
    /// <summary>
    /// tags, names and enemies are each single strings. Any splitting into lists is left to
    /// whatever reads them.
    /// </summary>
    public string tags;
    public string names;
    public string enemies;
    public string effect;
    public int count;
    public float r;
    public float g;
    public float b;
    public string sound;
    public float volume;
    public float range;
    public float soundGap;
    public float life;
    public bool verified;
}
