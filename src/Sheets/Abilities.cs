/*
 * Holds the table of key-bound abilities: the row type is a bag of public fields with no
 * behaviour, and the static class builds one row, Sandevistan, with an object initializer and
 * lists it in All. Code that needs every row walks All, not the named fields.
 */
namespace ChromeCompany.Sheets
{
    public sealed class AbilitiesRow
    {
        public string id;
        public string name;
        public string key;
        public string tag;
        /// <summary>
        /// Every one of these floats is set in the Sandevistan row; a row that omitted one would
        /// leave it at zero.
        /// </summary>
        public float duration, cooldown, timeScale, dashForce, fovKick, saturation, contrast, vignette, vignetteR, vignetteG, vignetteB, shake, shakeSpeed, hearRange;
        public string sndOn, sndOff, hudIcon;
        public bool verified;
    }

    /// <summary>
    /// Abilities, each bound to a key.
    /// </summary>
    public static class Abilities
    {
        /// <summary>
        /// The tag field is not set here, so it stays null.
        /// </summary>
        public static readonly AbilitiesRow Sandevistan = new AbilitiesRow{id = "sandevistan", name = "Berserk", key = "C", duration = 5f, cooldown = 120f, timeScale = 1f, dashForce = 0f, fovKick = 12f, saturation = 210f, contrast = 200f, vignette = 0.22f, vignetteR = 0.75f, vignetteG = 0f, vignetteB = 0f, shake = 0.56f, shakeSpeed = 7f, hearRange = 12f, sndOn = "snd_berserk_on", sndOff = "snd_berserk_off", hudIcon = "icon_sandy", verified = false};

        /// <summary>The full table.</summary>
        public static readonly AbilitiesRow[] All = new AbilitiesRow[]{Sandevistan};
    }
}
