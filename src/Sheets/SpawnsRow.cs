namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row for one spawn rule, with a moons string, two int chances, two bools and two hour
/// pairs.
/// </summary>
public struct SpawnsRow
{
    public string id;
    public string moons;
    public int psychoChance;
    public int cerberusChance;
    /// <summary>
    /// both and neither are separate bools, so a row can have both set to true. Nothing here
    /// forbids it.
    /// </summary>
    public bool both;
    public bool neither;
    /// <summary>
    /// The psycho and smasher hour pairs are floats with no ordering kept.
    /// </summary>
    public float psychoFromHour;
    public float psychoToHour;
    public float smasherFromHour;
    public float smasherToHour;
    public bool verified;
}
