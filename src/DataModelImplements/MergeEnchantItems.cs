/*
 * Pairs two item lists, owned and selected, stored by reference exactly as passed; neither
 * property can be reassigned after construction.
 */
using System.Collections.Generic;
using DataModel;

namespace DataModelImplements
{
    public class MergeEnchantItems : IMergeEnchanetItems
    {
        public IList<IMyItem> OwnedItems { get; private set; }
        public IList<IMyItem> SelectedItems { get; private set; }

        public MergeEnchantItems(IList<IMyItem> mergeEnchanetOwnedItems, IList<IMyItem> mergeEnchanetSelectedItems)
        {
            this.OwnedItems = mergeEnchanetOwnedItems;
            this.SelectedItems = mergeEnchanetSelectedItems;
        }
    }
}
