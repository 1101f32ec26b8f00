/*
 * Value-type row of floats for one mode-UI entry, closed by a verified flag.
 */
namespace ChromeCompany.Sheets;

public struct ModeuiRow
{
    public string id;
    public float x;
    public float y;
    public float width;
    public float size;
    public float blurbSize;
    public float r;
    public float g;
    public float b;
    public float spinFor;
    /// <summary>
    /// tickFirst and tickLast are separate floats that this type does not order.
    /// </summary>
    public float tickFirst;
    public float tickLast;
    public float holdFor;
    public float volume;
    public bool verified;
}
