namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one worn-weapon look as a plain struct of strings and floats.
/// </summary>
public struct WornRow
{
    public string id;
    public string weapon;
    public string shape;
    public string likeItem;
    public string arms;
    /// <summary>
    /// reach, length and pitch are raw floats with no limits set.
    /// </summary>
    public float reach;
    public float length;
    public float pitch;
    public float r;
    public float g;
    public float b;
    public float gripR;
    public float gripG;
    public float gripB;
    public float glowR;
    public float glowG;
    public float glowB;
    public string model;
    /// <summary>
    /// modelScale defaults to 0 in a default instance, not 1.
    /// </summary>
    public float modelScale;
    public float modelYaw;
    public float modelPitch;
    public float modelRoll;
    /// <summary>
    /// modelX, modelY and modelZ default to 0, and verified after them defaults to false.
    /// </summary>
    public float modelX;
    public float modelY;
    public float modelZ;
    public bool verified;
}
