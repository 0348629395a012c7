/*
 * Holds hero-enhancement screen state: the target hero, the chosen items, and the resource costs
 * set by SetCosts and read back by GetCosts.
 */
using System.Collections.Generic;
using DataModelImplements;

namespace DataModel
{
    public interface IMergeEnchantItemSelectScreenData
    {
        /// <summary>
        /// 合成先の武将
        /// </summary>
        IHero Hero { get; }

        /// <summary>
        /// 合成の素材として選ばれているアイテムMID
        /// </summary>
        MergeEnchantItems MergeEnchantItems { get; }

        /// <summary>
        /// 合成に必要な資源をセットする
        /// </summary>
        void SetCosts(ResourceSet costs);

        /// <summary>
        /// 合成に必要な資源を取得する
        /// </summary>
        ResourceSet GetCosts();

        /// <summary>
        /// AddItemMID and DeleteItemMID edit the IDs that GetItemIDs returns.
        /// </summary>
        void AddItemMID(int item_m_id);

        void DeleteItemMID(int item_m_id);

        List<int> GetItemIDs();
    }
}
