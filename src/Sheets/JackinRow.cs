/*
 * Value-type row of strings and floats for one jack-in entry, with no checks.
 */
namespace ChromeCompany.Sheets;

public struct JackinRow
{
    public string id;
    public string viewmodel;
    public string cameraBone;
    public float headX;
    public float headY;
    public float headZ;
    public float hold;
    public string sndIn;
    /// <summary>
    /// inAt is a float stored independently of hold. No ordering between them is kept.
    /// </summary>
    public float inAt;
    public string sndOut;
    public float volume;
    public bool verified;
}
