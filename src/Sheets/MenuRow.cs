/*
 * Value-type row of text and layout fields for one menu entry.
 */
namespace ChromeCompany.Sheets;

public struct MenuRow
{
    public string id;
    public string kind;
    public string text;
    public string file;
    public string under;
    /// <summary>
    /// y, size and the three one-letter floats default to 0 in an empty row.
    /// </summary>
    public float y;
    public float size;
    public float r;
    public float g;
    public float b;
    public string menuFile;
    public bool verified;
}
