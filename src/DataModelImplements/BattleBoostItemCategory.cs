/*
 * Holds one category of battle boost items: an effect type, the items under it and a use status,
 * all fixed at construction. The title is translated once in the constructor from the effect
 * type's key, so later reads return that stored text. The item list is kept by reference, not
 * copied.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class BattleBoostItemCategory : IBattleBoostItemCategory
    {
        private readonly Sisters.ItemEffectType effectType;
        private readonly string effectName;
        private readonly IList<IMyItem> items;
        private readonly BoostItemUseStatus useStatus;

        public BattleBoostItemCategory(Sisters.ItemEffectType effectType, IList<IMyItem> items, BoostItemUseStatus useStatus)
        {
            this.effectType = effectType;
            this.effectName = Sisters.Localizer.Translate(effectType.GetEffectKey());
            this.items = items;
            this.useStatus = useStatus;
        }

        public string Title { get { return effectName; } }

        public IList<IMyItem> Items { get { return items; } }

        public Sisters.ItemEffectType Category { get { return effectType; } }

        public BoostItemUseStatus UseStatus { get { return useStatus; } }
    }
}
