namespace ChromeCompany.Sheets;

/// <summary>
/// Value-type row for one quest, holding text targets, counts and a reward.
/// </summary>
public struct QuestsRow
{
    public string id;
    public string title;
    /// <summary>
    /// reward, need and schematicRarity are ints. afterHour is a float.
    /// </summary>
    public int reward;
    public string kind;
    public int need;
    /// <summary>
    /// count is a bool and defaults to false.
    /// </summary>
    public bool count;
    public string item;
    public string target;
    public string weapon;
    public string moon;
    public string weather;
    public float afterHour;
    public int schematicRarity;
    public string rewardItem;
    public string rewardText;
    public bool verified;
}
