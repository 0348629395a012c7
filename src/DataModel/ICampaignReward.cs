/*
 * Describes one campaign reward as read-only data: an element type with an amount and an int rate,
 * a display name and sprite, and typed references for each kind of element that can be granted.
 */
namespace DataModel
{
    public interface ICampaignReward
    {
        int ID
        {
            get;
        }

        Sisters.GameElementType ElementType
        {
            get;
        }

        int Amount
        {
            get;
        }

        int Rate
        {
            get;
        }

        string Name
        {
            get;
        }

        string SpriteName
        {
            get;
        }

        /// <summary>
        /// The emblem, item, hero, title, shop pack set, building and technology getters are one
        /// typed view per kind of rewarded element.
        /// </summary>
        Sisters.AllianceEmblemMaster EmblemMaster
        {
            get;
        }

        Sisters.ItemMaster ItemMaster
        {
            get;
        }

        IHero Hero
        {
            get;
        }

        Sisters.PersonTitleMaster TitleMaster
        {
            get;
        }

        System.Collections.Generic.IList<Sisters.ShopPackSetMaster> ShopPackSet
        {
            get;
        }

        Sisters.BuildingMaster Building
        {
            get;
        }

        Sisters.TechnologyMaster Technology
        {
            get;
        }
    }
}
