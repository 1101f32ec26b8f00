/*
 * Five rows pair an aiClass name with a display name, speedTimes, healthTimes and damageTimes
 * values, glow settings and three flags. All five share the tint triple 0.45, 1, 0.4, the glow
 * triple 0.2, 9, 0.3 and glowBone -. The rows therefore differ only in their Times values, glow
 * kind and size, eye numbers and flags.
 */
namespace ChromeCompany.Sheets
{
    public static class Irradiated
    {
        /// <summary>
        /// Thumper has the largest speedTimes at 3. Thumper and Giant are the only rows with
        /// nonzero eyeApart and eyeAhead, while Spider, Dog and Coilhead leave all three eye
        /// numbers at 0.
        /// </summary>
        public static readonly IrradiatedRow Thumper = new IrradiatedRow { id = "thumper", aiClass = "CrawlerAI", name = "Irradiated Thumper", speedTimes = 3f, healthTimes = 1f, damageTimes = 2f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "jaws", glowBone = "-", glowSize = 0.09f, eyeApart = 0.4f, eyeAhead = 0.15f, eyeUp = 0.1f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = false, verified = false };
        public static readonly IrradiatedRow Spider = new IrradiatedRow { id = "spider", aiClass = "SandSpiderAI", name = "Irradiated Bunker Spider", speedTimes = 1.5f, healthTimes = 1f, damageTimes = 2f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "legtips", glowBone = "-", glowSize = 0.12f, eyeApart = 0f, eyeAhead = 0f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = false, verified = false };
        public static readonly IrradiatedRow Dog = new IrradiatedRow { id = "dog", aiClass = "MouthDogAI", name = "Irradiated Eyeless Dog", speedTimes = 1.5f, healthTimes = 1.5f, damageTimes = 1f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "teeth", glowBone = "-", glowSize = 0f, eyeApart = 0f, eyeAhead = 0f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = false, verified = false };
        /// <summary>
        /// Giant's glowSize of 18 is far above the others, which range from 0 to 0.12, and Giant is
        /// the only fireproof row.
        /// </summary>
        public static readonly IrradiatedRow Giant = new IrradiatedRow { id = "giant", aiClass = "ForestGiantAI", name = "Irradiated Forest Giant", speedTimes = 1.25f, healthTimes = 1.5f, damageTimes = 1f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "ground", glowBone = "-", glowSize = 18f, eyeApart = 1.1f, eyeAhead = 0.5f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = false, geiger = false, fireproof = true, verified = false };
        /// <summary>
        /// Coilhead is the only row with explodes and geiger set to true and the only one with glow
        /// -, and it keeps every Times value at 1.
        /// </summary>
        public static readonly IrradiatedRow Coilhead = new IrradiatedRow { id = "coilhead", aiClass = "SpringManAI", name = "Irradiated Coil-Head", speedTimes = 1f, healthTimes = 1f, damageTimes = 1f, tintR = 0.45f, tintG = 1f, tintB = 0.4f, glow = "-", glowBone = "-", glowSize = 0f, eyeApart = 0f, eyeAhead = 0f, eyeUp = 0f, glowR = 0.2f, glowG = 9f, glowB = 0.3f, explodes = true, geiger = true, fireproof = false, verified = false };

        public static readonly IrradiatedRow[] All =
        {
            Thumper, Spider, Dog, Giant, Coilhead
        };
    }
}
