/*
 * Result of buying a deck: OK, not enough money, or already owning the maximum.
 */
namespace DataModel.TroopsClasses
{
    public enum BuyDeckStatus
    {
        OK = 0,
        NOT_ENOUGH_MONEY,
		MAX_DECK_OWNING,

    }
}
