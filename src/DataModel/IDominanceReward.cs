/*
 * Has the same members as ICampaignReward except Rate: element type and amount, display name and
 * sprite, and typed references for each kind of rewarded element.
 */
using System.Collections.Generic;

namespace DataModel
{
    // 列強戦の報酬情報
    public interface IDominanceReward
    {
        int ID { get; }
        Sisters.GameElementType ElementType { get; }
        int Amount { get; }
        string Name { get; }
        string SpriteName { get; }
        Sisters.AllianceEmblemMaster EmblemMaster { get; }
        Sisters.ItemMaster ItemMaster { get; }
        IHero Hero { get; }
        Sisters.PersonTitleMaster TitleMaster { get; }
        IList<Sisters.ShopPackSetMaster> ShopPackSet { get; }
        Sisters.BuildingMaster Building { get; }
        Sisters.TechnologyMaster Technology { get; }
    }
}
