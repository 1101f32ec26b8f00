/*
 * Defines one read-only gunshot acoustics row and an All array holding it, so the row is reachable
 * by field or by iterating.
 */
namespace ChromeCompany.Sheets
{
	/// <summary>Static sheet data: Acoustics.</summary>
	public static class Acoustics
	{
		public static readonly AcousticsRow Gunshots = new AcousticsRow
		{
			id = "gunshots",
			inRoom = -1700f,
			inReverb = -1300f,
			inDecay = 0.7f,
			handling = 0.7f,
			verified = false,
		};

		public static readonly AcousticsRow[] All = new AcousticsRow[] { Gunshots };
	}
}
