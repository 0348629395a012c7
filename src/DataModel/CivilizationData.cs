/*
 * Civilization change outcomes, from AVAILABLE through NOT_INITIALIZED, and three sort modes for
 * civilization lists.
 */
using Sisters;


namespace DataModel
{
	/// <summary>
	/// 文明チェンジステータス
	/// </summary>
	public enum ChangeCivilizationStatus
	{
		AVAILABLE,
		CHARGED,
		MONEY_NOT_ENOUGH,
		AGE_INCREASING,
		NO_CHANGE,
		LOCKED,
		NOT_INITIALIZED,
	}

	/// <summary>
	/// 文明の並び順
	/// </summary>
	public enum CivilizationSortType
	{
		NO_SORT,
		SORT_BY_ID,
		PUT_LOCKED_BACK,
	}
}
