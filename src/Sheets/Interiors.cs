/*
 * Three rows tie a flow name (Level1 or Level3) and a kind to match and exclude strings plus an r,
 * g, b triple.
 */
namespace ChromeCompany.Sheets
{
    public static class Interiors
    {
        /// <summary>
        /// Read as a regular expression, match accepts CatwalkRail or CatwalkRailB at the start,
        /// followed by a space, a dot or the end. So CatwalkRailB.001 matches and CatwalkRailing
        /// does not.
        /// </summary>
        public static readonly InteriorsRow FactoryRailings = new InteriorsRow { id = "factory_railings", flow = "Level1", kind = "material", match = "^CatwalkRailB?([ .]|$)", exclude = "-", r = 0.85f, g = 0.07f, b = 0.05f, verified = false };
        public static readonly InteriorsRow MineshaftDoors = new InteriorsRow { id = "mineshaft_doors", flow = "Level3", kind = "door", match = "Door", exclude = "SteelDoor|FireExit|Entrance|Elevator", r = 0.85f, g = 0.07f, b = 0.05f, verified = false };
        public static readonly InteriorsRow MineshaftLights = new InteriorsRow { id = "mineshaft_lights", flow = "Level3", kind = "light", match = "-", exclude = "-", r = 1f, g = 0.1f, b = 0.08f, verified = false };

        public static readonly InteriorsRow[] All =
        {
            FactoryRailings, MineshaftDoors, MineshaftLights
        };
    }
}
