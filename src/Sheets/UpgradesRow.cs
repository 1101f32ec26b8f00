namespace ChromeCompany.Sheets;

/// <summary>
/// Holds one upgrade's effects as a plain struct, mixing floats, ints and bools.
/// </summary>
public struct UpgradesRow
{
    public string id;
    public string name;
    public float moveSpeed;
    public float staminaRegen;
    /// <summary>
    /// extraHealth, extraHolsters and killHeal are ints.
    /// </summary>
    public int extraHealth;
    public int extraHolsters;
    public float regenPercent;
    public bool noWeight;
    /// <summary>
    /// cooldownTimes and reloadTimes default to 0, not 1.
    /// </summary>
    public float cooldownTimes;
    public float reloadTimes;
    public float maxStamina;
    /// <summary>
    /// noWeight and noFallDamage start false.
    /// </summary>
    public bool noFallDamage;
    public int killHeal;
    public bool verified;
}
