/*
 * Turns one limit break result from the server into the read-only values a screen shows: the
 * updated hero, the level cap and cap break count before and after, and the resources and items
 * gained. Any part of the result may be missing. Missing change blocks leave their before and
 * after values at zero. Without rewards, every gain stays zero and both item lists stay empty but
 * not null.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// 進化解除の結果。when the hero's level cap can no longer be raised the server gives rewards
    /// instead (result type gain_rewards); the changes and rewards are read from the result.
    /// </summary>
    public class HeroLimitBreak : IHeroLimitBreak
    {
        public HeroLimitBreak(LimitBreakResult result)
        {
            Hero = new Hero(result.person_hero);
            // True only for result type gain_rewards; every other result type leaves it false.
            IsAlreadyMaxLimitBreak = result.result_type == LimitBreakResultType.gain_rewards;
            if (result.hero_level_cap_changes != null)
            {
                BeforeLevelCap = result.hero_level_cap_changes.before;
                AfterLevelCap = result.hero_level_cap_changes.after;
            }
            if (result.hero_level_cap_up_count_changes != null)
            {
                BeforeLevelCapBreakCount = result.hero_level_cap_up_count_changes.before;
                AfterLevelCapBreakCount = result.hero_level_cap_up_count_changes.after;
            }
            // The lists are created before the rewards check, so they are empty rather than null
            // when the result carries no rewards.
            RewardPersonItems = new List<PersonItem>();
            RewardItems = new List<LimitBreakReward>();
            Rewards rewards = result.rewards;
            if (rewards == null)
            {
                return;
            }
            // Each missing resource counts as zero gained; a present one gives its delta, for
            // example a gold change with delta 300 gives GainedGold 300.
            GainedFood = rewards.food == null ? 0 : rewards.food.delta;
            GainedGold = rewards.gold == null ? 0 : rewards.gold.delta;
            GainedWood = rewards.wood == null ? 0 : rewards.wood.delta;
            GainedStone = rewards.stone == null ? 0 : rewards.stone.delta;
            GainedSocialPoint = rewards.social_point == null ? 0 : rewards.social_point.delta;
            GainedProofPoint = rewards.proof_point == null ? 0 : rewards.proof_point.delta;
            // civilization_point is taken as a plain number, not from a change object with a delta
            // like the other resources.
            GainedCivilizationPoint = rewards.civilization_point;
            GainedVirtualMoney = rewards.money == null ? 0 : rewards.money.delta;
            if (rewards.item_rewards != null)
            {
                foreach (BattleRewardItem item in rewards.item_rewards)
                {
                    // Each item reward fills both lists at the same index, once as a person item
                    // and once with the item's graphic for display.
                    RewardPersonItems.Add(new PersonItem(item.item_m_id, item.amount));
                    RewardItems.Add(new LimitBreakReward(item.amount, G.gameElementDictionary.GetGraphic(GameElementType.item, item.item_m_id)));
                }
            }
        }

        #region IHeroLimitBreak implementation

        public IHero Hero { get; private set; }
        public bool IsAlreadyMaxLimitBreak { get; private set; }
        public int BeforeLevelCap { get; private set; }
        public int AfterLevelCap { get; private set; }
        public int BeforeLevelCapBreakCount { get; private set; }
        public int AfterLevelCapBreakCount { get; private set; }
        public int GainedFood { get; private set; }
        public int GainedGold { get; private set; }
        public int GainedWood { get; private set; }
        public int GainedStone { get; private set; }
        public int GainedSocialPoint { get; private set; }
        public int GainedProofPoint { get; private set; }
        public int GainedCivilizationPoint { get; private set; }
        public int GainedVirtualMoney { get; private set; }
        public List<PersonItem> RewardPersonItems { get; private set; }
        public List<LimitBreakReward> RewardItems { get; private set; }

        #endregion
    }
}
