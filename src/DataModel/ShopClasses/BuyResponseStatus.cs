/*
 * Status of a buy response; OK, at zero, is the only defined value.
 */
namespace DataModel.ShopClasses
{
	public enum BuyResponseStatus
	{
		OK = 0
	}
}
