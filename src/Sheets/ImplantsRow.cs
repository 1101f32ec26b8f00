/*
 * Minimal value-type row of three strings, an int load and a verified flag.
 */
namespace ChromeCompany.Sheets;

public struct ImplantsRow
{
    public string id;
    public string ware;
    public string name;
    public int load;
    public bool verified;
}
