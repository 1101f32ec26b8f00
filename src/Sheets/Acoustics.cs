/*
 * Holds gunshot acoustic values as one static row, Gunshots, listed in the All array. The row type
 * is only public fields.
 */
namespace ChromeCompany.Sheets
{
    public sealed class AcousticsRow
    {
        public string id;
        public float inDecay, inReverb, inRoom, handling;
        public bool verified;
    }

    /// <summary>
    /// Acoustics settings for gunshots.
    /// </summary>
    public static class Acoustics
    {
        /// <summary>
        /// The fields not named in the initializer keep their defaults.
        /// </summary>
        public static readonly AcousticsRow Gunshots = new AcousticsRow{id = "gunshots", inDecay = 0.7f, inReverb = -1300f, inRoom = -1700f, handling = 0.7f, verified = false};

        /// <summary>The full table.</summary>
        public static readonly AcousticsRow[] All = new AcousticsRow[]{Gunshots};
    }
}
