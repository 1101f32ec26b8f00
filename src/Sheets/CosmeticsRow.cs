/*
 * Value-type row of one id, three strings, seven floats and a verified flag, with no logic.
 */
namespace ChromeCompany.Sheets;

public struct CosmeticsRow
{
    public string id;
    public string ware;
    public string model;
    public string bone;
    public float scale;
    /// <summary>
    /// x, y, z and the three angle floats below have no limits or units set by this type.
    /// </summary>
    public float x;
    public float y;
    public float z;
    public float yaw;
    public float pitch;
    public float roll;
    public float glow;
    public bool verified;
}
