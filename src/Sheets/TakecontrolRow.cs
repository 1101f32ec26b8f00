namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one take-control setup as a plain struct of floats, bools and an int.
/// </summary>
public struct TakecontrolRow
{
    public string id;
    public string name;
    /// <summary>
    /// canMove, scanlines and mono default to false.
    /// </summary>
    public bool canMove;
    public float moveSpeed;
    public float riseSpeed;
    public float eyeUp;
    public float eyeForward;
    public float fireEvery;
    /// <summary>
    /// damage is an int, while fireEvery and range are floats.
    /// </summary>
    public int damage;
    public float range;
    public float pitchMax;
    public float lookSpeed;
    public bool scanlines;
    public string crosshair;
    public float crossThick;
    public bool mono;
    /// <summary>
    /// scanAlpha and bandAlpha are raw floats with no clamp.
    /// </summary>
    public float scanAlpha;
    public float bandAlpha;
    public bool verified;
}
