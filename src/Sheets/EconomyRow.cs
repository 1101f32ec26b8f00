/*
 * Tiny value-type row of an id, an int amount, three strings and a verified flag.
 */
namespace ChromeCompany.Sheets;

public struct EconomyRow
{
    public string id;
    public int amount;
    public string saveKey;
    public string tipTitle;
    public string tipBody;
    public bool verified;
}
