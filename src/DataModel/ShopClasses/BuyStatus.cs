/*
 * Purchase check result: OK at zero, then each shortage or period end.
 */
namespace DataModel.ShopClasses
{
	public enum BuyStatus
	{
		OK = 0,
		MONEY_NOT_ENOUGH,
		ALLIANCE_POINT_NOT_ENOUGH,
		SOCIAL_POINT_NOT_ENOUGH,
		PROOF_POINT_NOT_ENOUGH,
		END_OF_PERIOD
	}
}
