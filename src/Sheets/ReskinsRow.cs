namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one reskin entry as a plain struct of strings, colour-named floats and prop counts.
/// </summary>
public struct ReskinsRow
{
    public string id;
    public string moon;
    public string describe;
    /// <summary>
    /// grey is a bool and greyCap an int. The two are stored without any link enforced.
    /// </summary>
    public bool grey;
    public int greyCap;
    public string sky;
    public float sunR;
    public float sunG;
    public float sunB;
    public float discR;
    public float discG;
    public float discB;
    public float doorLightR;
    public float doorLightG;
    public float doorLightB;
    public float doorLightRange;
    /// <summary>
    /// props, propGroupMin, propGroupMax and propSeed are ints. The group pair is not checked for
    /// order.
    /// </summary>
    public int props;
    public int propGroupMin;
    public int propGroupMax;
    public float propScale;
    public int propSeed;
    public float propApart;
    public float propDoorClear;
    /// <summary>
    /// propShipClear and propSink are raw floats, and verified after them defaults to false.
    /// </summary>
    public float propShipClear;
    public float propSink;
    public bool verified;
}
