/*
 * Ways to pay for a secret box: gacha points, gems or tickets.
 */
namespace DataModel
{
	public enum SecretBoxPayType
	{
		GachaPoint = 0,
		Gem = 1,
		Ticket = 2,
	}
}
