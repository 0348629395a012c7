/*
 * Inquiry categories, each pinned to an explicit value from zero to five.
 */
namespace DataModel
{
	public enum InquiryType
	{
		Opinion = 0,
		Error = 1,
		Purchase = 2,
		Ban = 3,
		SyncBattle = 4,
		Other = 5,
	}
}
