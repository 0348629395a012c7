namespace DataModel
{
	/// <summary>
	/// Fixed values of the client. Times are in seconds of G.Clock.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Slots of a deck: slot 0 is the lead hero (five heroes and five soldier types a deck).
		/// </summary>
		public const int DECK_MEMBER_COUNT = 5;

		/// <summary>
		/// The city is a square of 40 x 40 tiles.
		/// </summary>
		public const int CITY_SIZE_X = 40;
		public const int CITY_SIZE_Y = 40;

		/// <summary>
		/// Edge lengths in tiles of the three building footprints (1x1, 2x2, 4x4).
		/// </summary>
		public const int BUILDING_TILE_SIZE1 = 1;
		public const int BUILDING_TILE_SIZE2 = 2;
		public const int BUILDIGN_TILE_SIZE4 = 4;

		/// <summary>
		/// Cooldown after a civilization change; within it a further change costs virtual money.
		/// </summary>
		public const long CHANGE_CIVILIZATION_TIME = 3600;

		/// <summary>
		/// Storage filled less than this long ago is harvested without the visible effect.
		/// </summary>
		public const long HARVEST_HIDDEN_TIME = 60;

		/// <summary>
		/// Autosave waits this long after a change, and at most this long after the last save.
		/// </summary>
		public const long AUTOSAVE_DELAY = 5;
		public const long AUTOSAVE_PERIOD = 60;

		/// <summary>
		/// Upper limits of what a player can hold.
		/// </summary>
		public const int OWING_MONEY_CAP = 9999999;
		public const int OWING_SOCIAL_POINT_CAP = 9999999;
		public const int OWING_PROOF_POINT_CAP = 9999999;
		public const int ITEM_COUNT_CAP = 99;
	}
}
