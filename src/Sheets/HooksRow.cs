/*
 * Value-type row of five strings plus a verified flag. It only stores text and interprets none of
 * it.
 */
namespace ChromeCompany.Sheets;

public struct HooksRow
{
    public string id;
    public string type;
    public string member;
    public string patch;
    public string purpose;
    public bool verified;
}
