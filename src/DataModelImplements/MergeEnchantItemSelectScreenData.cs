/*
 * Collects the state of a merge-enchant item selection for one hero (chosen item master ids,
 * costs, exp and level), each set and read back through plain accessors.
 */
using Sisters;

namespace DataModelImplements
{
    public class MergeEnchantItemSelectScreenData : DataModel.IMergeEnchantItemSelectScreenData
    {

        public MergeEnchantItemSelectScreenData(DataModel.IHero hero, MergeEnchantItems mergeEnchantItems)
        {
            this.Hero = hero;
            this.MergeEnchantItems = mergeEnchantItems;
        }

        public DataModel.IHero Hero { get; private set; }
        public MergeEnchantItems MergeEnchantItems { get; private set; }

        public void SetCosts(DataModel.ResourceSet costs)
        {
            this.Costs = costs;
        }

        public DataModel.ResourceSet GetCosts()
        {
            return this.Costs;
        }   

        public void AddItemMID(int item_m_id)
        {
            // Duplicates are kept, so the same id can be added more than once.
            this.ItemMIDs.Add(item_m_id);
        }
        
        public void DeleteItemMID(int item_m_id)
        {
            // List.Remove drops only the first matching id and does nothing if the id is absent.
            this.ItemMIDs.Remove(item_m_id);
        }

        public System.Collections.Generic.List<int> GetItemIDs()
        {
            // Returns the internal list itself, so a caller's changes to it show up here.
            return this.ItemMIDs;
        }

        public void SetExp(int exp)
        {
            this.Exp = exp;
        }
        
        public int GetExp()
        {
            return this.Exp;
        }
        
        public void SetLevel(int level)
        {
            this.Level = level;
        }
        
        public int GetLevel()
        {
            return this.Level;
        }

        private System.Collections.Generic.List<int> ItemMIDs = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Null until SetCosts is called.
        /// </summary>
        private DataModel.ResourceSet Costs;

        private int Exp;
        private int Level;
    }

}
