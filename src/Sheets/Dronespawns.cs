/*
 * Lists the griffin drone spawn settings per moon, one row each, with a chance, a maximum count
 * and an hour window, all gathered into All. Every row names its drone by the text griffin, the id
 * of the only row in Drones, so the link rests on that string alone. Chance runs from 0 to 100
 * across the rows, and every window is six hours long, starting at either 14 or 16.
 */
namespace ChromeCompany.Sheets {
    public static class Dronespawns {
        /// <summary>
        /// Experimentation, Vow, March and Artifice use the later window from 16 to 22, and the
        /// other seven moons use 14 to 20.
        /// </summary>
        public static readonly DronespawnsRow Experimentation = new DronespawnsRow{id="experimentation",moon="Experimentation",drone="griffin",chance=20,max=2,fromHour=16,toHour=22,verified=false};
        public static readonly DronespawnsRow Assurance = new DronespawnsRow{id="assurance",moon="Assurance",drone="griffin",chance=50,max=3,fromHour=14,toHour=20,verified=false};
        public static readonly DronespawnsRow Vow = new DronespawnsRow{id="vow",moon="Vow",drone="griffin",chance=10,max=1,fromHour=16,toHour=22,verified=false};
        public static readonly DronespawnsRow March = new DronespawnsRow{id="march",moon="March",drone="griffin",chance=10,max=1,fromHour=16,toHour=22,verified=false};
        public static readonly DronespawnsRow Offense = new DronespawnsRow{id="offense",moon="Offense",drone="griffin",chance=60,max=2,fromHour=14,toHour=20,verified=false};
        /// <summary>
        /// Adamance, Rend and Dine are the only rows that pair a chance of 0 with a max of 0.
        /// </summary>
        public static readonly DronespawnsRow Adamance = new DronespawnsRow{id="adamance",moon="Adamance",drone="griffin",chance=0,max=0,fromHour=14,toHour=20,verified=false};
        /// <summary>
        /// Opposition is the only row at chance 100 and has the largest max, 4.
        /// </summary>
        public static readonly DronespawnsRow Opposition = new DronespawnsRow{id="opposition",moon="Opposition",drone="griffin",chance=100,max=4,fromHour=14,toHour=20,verified=false};
        public static readonly DronespawnsRow Rend = new DronespawnsRow{id="rend",moon="Rend",drone="griffin",chance=0,max=0,fromHour=14,toHour=20,verified=false};
        public static readonly DronespawnsRow Dine = new DronespawnsRow{id="dine",moon="Dine",drone="griffin",chance=0,max=0,fromHour=14,toHour=20,verified=false};
        public static readonly DronespawnsRow Titan = new DronespawnsRow{id="titan",moon="Titan",drone="griffin",chance=30,max=2,fromHour=14,toHour=20,verified=false};
        public static readonly DronespawnsRow Artifice = new DronespawnsRow{id="artifice",moon="Artifice",drone="griffin",chance=50,max=3,fromHour=16,toHour=22,verified=false};
        /// <summary>
        /// All holds the 11 moon rows in declaration order and must come after them, since static
        /// initializers run from top to bottom.
        /// </summary>
        public static readonly DronespawnsRow[] All = new[]{Experimentation,Assurance,Vow,March,Offense,Adamance,Opposition,Rend,Dine,Titan,Artifice};
    }
}
