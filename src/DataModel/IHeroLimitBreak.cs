/*
 * Describes the result of releasing one hero's evolution. It gives the hero, its level cap and
 * cap-break count before and after, and the resources, currencies, items and rewards gained.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    public interface IHeroLimitBreak
    {
        /// <summary>
        /// 進化解除した武将
        /// </summary>
        IHero Hero { get; }

        /// <summary>
        /// 武将レベルのキャップの昇華数が最大か否か
        /// </summary>
        bool IsAlreadyMaxLimitBreak { get; }

        /// <summary>
        /// 進化解除前後の武将のレベルキャップ
        /// </summary>
        int BeforeLevelCap { get; }
        /// <summary>
        /// Compare with BeforeLevelCap to show how far the cap moved.
        /// </summary>
        int AfterLevelCap { get; }

        /// <summary>
        /// 進化解除前後の武将のレベルキャップの昇華数
        /// </summary>
        int BeforeLevelCapBreakCount { get; }
        /// <summary>
        /// Paired with BeforeLevelCapBreakCount to show the change in cap-break count.
        /// </summary>
        int AfterLevelCapBreakCount { get; }

        /// <summary>
        /// 進化解除で獲得した資源
        /// </summary>
        int GainedFood { get; }
        /// <summary>
        /// Each resource gain is its own integer, alongside GainedFood.
        /// </summary>
        int GainedGold { get; }
        int GainedWood { get; }
        int GainedStone { get; }

        /// <summary>
        /// 進化解除で獲得した名声、統率力、その他通貨
        /// </summary>
        int GainedSocialPoint { get; }
        /// <summary>
        /// Separate counters for each currency, following GainedSocialPoint.
        /// </summary>
        int GainedProofPoint { get; }
        int GainedCivilizationPoint { get; }
        int GainedVirtualMoney { get; }

        /// <summary>
        /// 進化解除で獲得したアイテム
        /// </summary>
        List<PersonItem> RewardPersonItems { get; }

        /// <summary>
        /// 進化解除で獲得した称号等
        /// </summary>
        List<LimitBreakReward> RewardItems { get; }
    }
}
