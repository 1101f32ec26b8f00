/*
 * Small value-type row of an id, an int limit, one float, two strings and a verified flag.
 */
namespace ChromeCompany.Sheets;

public struct HolstersRow
{
    public string id;
    public int limit;
    public float overSpeed;
    public string tipTitle;
    public string tipBody;
    public bool verified;
}
