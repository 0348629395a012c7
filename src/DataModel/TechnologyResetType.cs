/*
 * How a technology reset is paid: by money or by item, starting at one.
 */
namespace DataModel
{
	public enum TechnologyResetType
	{
		MONEY = 1,
		ITEM = 2,
	}
}
