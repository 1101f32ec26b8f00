/*
 * Value-type row of four strings, three floats and a verified flag, with no behaviour.
 */
namespace ChromeCompany.Sheets;

public struct InteriorsRow
{
    public string id;
    public string flow;
    public string kind;
    public string match;
    public string exclude;
    public float r;
    public float g;
    public float b;
    public bool verified;
}
