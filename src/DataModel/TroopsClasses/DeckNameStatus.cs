/*
 * Validity of a deck name: available, empty, or too long.
 */
namespace DataModel.TroopsClasses
{
	public enum DeckNameStatus
	{
		Available,
		Empty,
		TooLong
	}
}
