/*
 * Defines three impact rows. In tags, names and enemies, entries are separated by |, and Soil and
 * Concrete put - in names and enemies. Each row pairs an effect name and a count with an r, g, b
 * triple and sound settings.
 */
namespace ChromeCompany.Sheets
{
    public static class Impacts
    {
        public static readonly ImpactsRow Metal = new ImpactsRow { id = "metal", tags = "Aluminum|Catwalk", names = "Fence", enemies = "AdamSmasher|ArasakaGriffin|RadMechAI|SpringManAI|NutcrackerEnemyAI", effect = "sparks", count = 12, r = 1f, g = 0.82f, b = 0.4f, sound = "snd_bul_metal", volume = 0.49f, range = 30f, soundGap = 0.05f, life = 0.35f, verified = false };
        public static readonly ImpactsRow Soil = new ImpactsRow { id = "soil", tags = "Grass|Gravel|Snow|Puddle|Slime", names = "-", enemies = "-", effect = "dust", count = 8, r = 0.62f, g = 0.52f, b = 0.38f, sound = "snd_bul_dirt", volume = 0.7f, range = 30f, soundGap = 0.05f, life = 0.5f, verified = false };
        /// <summary>
        /// Concrete alone has tags *, and only Metal lists names or enemies. Soil and Concrete
        /// match in effect, count, volume and life, and all three rows share range 30 and soundGap
        /// 0.05.
        /// </summary>
        public static readonly ImpactsRow Concrete = new ImpactsRow { id = "concrete", tags = "*", names = "-", enemies = "-", effect = "dust", count = 8, r = 0.6f, g = 0.6f, b = 0.58f, sound = "snd_bul_concrete", volume = 0.7f, range = 30f, soundGap = 0.05f, life = 0.5f, verified = false };

        public static readonly ImpactsRow[] All =
        {
            Metal, Soil, Concrete
        };
    }
}
