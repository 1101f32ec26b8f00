/*
 * Value-type row of strings for kind, atlas, part and anchor, followed by four ints, three floats
 * and a shows string.
 */
namespace ChromeCompany.Sheets;

public struct HudRow
{
    public string id;
    public string kind;
    public string atlas;
    public string part;
    public string anchor;
    /// <summary>
    /// x, y, w and h are ints, so they hold only whole values.
    /// </summary>
    public int x;
    public int y;
    public int w;
    public int h;
    public float r;
    public float g;
    public float b;
    public string shows;
    public bool verified;
}
