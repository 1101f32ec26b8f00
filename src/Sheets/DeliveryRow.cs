/*
 * Small value-type row made of one string id and three bools. A default instance has every flag
 * false.
 */
namespace ChromeCompany.Sheets;

public struct DeliveryRow
{
    public string id;
    public bool atFeet;
    public float spread;
    public bool podForVehicles;
    public bool verified;
}
