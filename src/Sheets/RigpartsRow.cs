namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row for one rig part, made mostly of strings plus a few floats, bools and an int.
/// </summary>
public struct RigpartsRow
{
    public string id;
    public string viewmodel;
    public string kind;
    public string asset;
    public string prefix;
    public string attach;
    public string color;
    public float metallic;
    public string showFor;
    public string look;
    /// <summary>
    /// ownColor and lit default to false.
    /// </summary>
    public bool ownColor;
    public bool lit;
    public string splitBone;
    public float otherDark;
    /// <summary>
    /// texMax is an int, so it holds only whole values.
    /// </summary>
    public int texMax;
    public float glow;
    public bool verified;
}
