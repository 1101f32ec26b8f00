/*
 * Defines four read-only ammo rows, each with an id, name and unit, and gathers them in All.
 */
namespace ChromeCompany.Sheets
{
	/// <summary>Static sheet data: Ammo.</summary>
	public static class Ammo
	{
		public static readonly AmmoRow Small = new AmmoRow
		{
			id = "small",
			name = "Light ammo",
			unit = "rounds",
			verified = false,
		};

		public static readonly AmmoRow Shotgun = new AmmoRow
		{
			id = "shotgun",
			name = "Shotgun ammo",
			unit = "shells",
			verified = false,
		};

		public static readonly AmmoRow Large = new AmmoRow
		{
			id = "large",
			name = "Heavy ammo",
			unit = "rounds",
			verified = false,
		};

		public static readonly AmmoRow Medium = new AmmoRow
		{
			id = "medium",
			name = "Medium ammo",
			unit = "rounds",
			verified = false,
		};

		/// <summary>
		/// Order is declaration order, not size; fields above initialize first, so no entry is
		/// null.
		/// </summary>
		public static readonly AmmoRow[] All = new AmmoRow[] { Small, Shotgun, Large, Medium };
	}
}
