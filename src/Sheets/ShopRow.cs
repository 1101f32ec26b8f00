namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row for one shop entry, with text fields and three ints.
/// </summary>
public struct ShopRow
{
    public string id;
    public string store;
    public string word;
    public string alias;
    public string unlock;
    /// <summary>
    /// price, amount and refund are independent ints. Nothing keeps refund at or below price.
    /// </summary>
    public int price;
    public string grantsSheet;
    public string grants;
    public string gives;
    public int amount;
    public int refund;
    public string blurb;
    public bool verified;
}
