/*
 * Value-type row describing one game mode: text fields, numeric settings and a set of bool
 * switches that all start false in a default instance.
 */
namespace ChromeCompany.Sheets;

public struct GamemodesRow
{
    public string id;
    public string name;
    public string label;
    public string blurb;
    public int maxHealth;
    public float extraHealthTimes;
    public float priceTimes;
    /// <summary>
    /// sellPercent is an int, while priceTimes and extraHealthTimes are floats that default to 0,
    /// not 1.
    /// </summary>
    public int sellPercent;
    public bool eclipsed;
    public bool arcade;
    public bool shopsOpen;
    public bool compressors;
    public bool weather;
    public bool verified;
}
