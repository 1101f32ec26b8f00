/*
 * Small value-type row of an aiClass string, two floats and two bools.
 */
namespace ChromeCompany.Sheets;

public struct MonstersRow
{
    public string id;
    public string aiClass;
    public float flinchRest;
    public float speedTimes;
    public bool irradiated;
    public bool verified;
}
