/*
 * Value-type row of a healthFrom string, six floats and a verified flag.
 */
namespace ChromeCompany.Sheets;

public struct OldbirdRow
{
    public string id;
    public string healthFrom;
    /// <summary>
    /// healthTimes is 0 in a default instance, not 1.
    /// </summary>
    public float healthTimes;
    public float smasherKillTime;
    public float fallTime;
    public float smasherRange;
    public float smasherHold;
    public float miniScale;
    public bool verified;
}
