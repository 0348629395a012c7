/*
 * Sort direction for siege weapon lists: ascending or descending.
 */
namespace DataModel
{
	public enum WeaponSiegeOrderType
	{
		SortAsc = 0,
		SortDesc = 1,
	}
}
