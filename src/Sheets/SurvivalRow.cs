namespace ChromeCompany.Sheets;

/// <summary>
/// Minimal value-type row of an id, an int maxHealth and a verified flag.
/// </summary>
public struct SurvivalRow
{
    public string id;
    public int maxHealth;
    public bool verified;
}
