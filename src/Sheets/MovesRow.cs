/*
 * Value-type row for one move, with strings, timing floats and a cost float.
 */
namespace ChromeCompany.Sheets;

public struct MovesRow
{
    public string id;
    public string needs;
    public string name;
    public string key;
    public float distance;
    public float time;
    /// <summary>
    /// cooldown, time and staminaCost are independent floats with no minimum enforced.
    /// </summary>
    public float cooldown;
    public float staminaCost;
    public float noiseRange;
    public string sound;
    public float volume;
    public float height;
    public string hudIcon;
    public bool verified;
}
