/*
 * Holds the horde definitions as HordesRow data, and All gathers them into one array; TestHorde is
 * its only entry.
 */
namespace ChromeCompany.Sheets
{
    public static class Hordes
    {
        /// <summary>
        /// inside and outside are name:count pairs separated by '|', so the inside counts sum to
        /// 6+5+5+2 = 18. The names mix spaced labels with joined forms and are kept exactly as
        /// written.
        /// </summary>
        public static readonly HordesRow TestHorde = new HordesRow {
            id = "test_horde", label = "SPAWN ENEMY HORDE",
            inside = "Crawler:6|Bunker Spider:5|Hoarding bug:5|SeekerMine:2",
            outside = "BaboonBirdAI:3",
            muteGameMusic = true, neverCloserThan = 10, autoFromHour = 12, autoToHour = 22,
            autoChance = 50,
            reactorHorde = true, reactorDelayMin = 2, reactorDelayMax = 4,
            redLights = true, lightR = 1, lightG = 0.05f, lightB = 0.03f, notify = false, music = false,
            spawnSound = "snd_horde_spawn", spawnVolume = 1,
            pa = true, paLow = 400, paHigh = 3400, paDistort = 0.45f, paEcho = 110,
            minApart = 10, minFromPlayer = 15,
            tipTitle = "WARNING", tipBody = "a large group of entities have awoken in the facility",
            tipRefused = "Land on a moon with a facility first.", verified = false };

        public static readonly HordesRow[] All = new[] { TestHorde };
    }
}
