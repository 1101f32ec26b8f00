/*
 * Value-type row that pairs a moon string with a drone string and holds a chance, a cap and an
 * hour window for them.
 */
namespace ChromeCompany.Sheets;

public struct DronespawnsRow
{
    public string id;
    public string moon;
    public string drone;
    /// <summary>
    /// chance and max are ints, so they hold only whole values. The hour window below is held as
    /// floats with no ordering enforced.
    /// </summary>
    public int chance;
    public int max;
    public float fromHour;
    public float toHour;
    public bool verified;
}
