/*
 * Plain value-type row for a compressor entry: one string id plus public fields, with no behaviour
 * of its own.
 */
namespace ChromeCompany.Sheets;

public struct CompressorRow
{
    public string id;
    public string name;
    public string likeItem;
    /// <summary>
    /// loadBonus is an int, so it holds only whole numbers, and nothing stops it from being
    /// negative.
    /// </summary>
    public int loadBonus;
    public float height;
    public float width;
    public float r;
    public float g;
    public float b;
    public float bandR;
    public float bandG;
    public float bandB;
    public string tipTitle;
    public string tipBody;
    public bool verified;
}
