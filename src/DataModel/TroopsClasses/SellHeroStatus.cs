/*
 * Result of a hero sale check: OK, or the hero is still in a deck.
 */
namespace DataModel.TroopsClasses
{
    public enum SellHeroStatus
    {
        OK = 0,
        HERO_IS_IN_DECK,
    }
}
