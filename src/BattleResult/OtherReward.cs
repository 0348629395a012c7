/*
 * Describes one auxiliary reward shown in the battle result as a RewardType and an Amount. For
 * hero, technology, item and title rewards it also holds a reference to the matching data. Factory
 * methods build single entries for gems, social points and civilization points, and lists for
 * heroes, technologies, items and titles. The list builders for heroes, technologies and items
 * look ids up through Model.Instance.D, so the model has to be loaded before they are called. In
 * the factory-built entries, only the reference field that matches Type is set, and the others
 * stay null.
 */
using System.Collections.Generic;

namespace BattleResult
{
    /// <summary>
    /// 補助実績データクラス
    /// </summary>
    public class OtherReward
    {
        #region Enums
        public enum RewardType
        {
            Gem,
            Hero,
            Technology,
            SocialPoint,
            CivilizationPoint,
            Item,
            Title,
            /// <summary>
            /// 証覇ポイント
            /// 帰属対象が報酬として使用するポイント
            /// </summary>
            ProofPoint,
        }
        #endregion // Enums

        #region Fields
        /// <summary>
        /// An instance built with a plain new and no Type counts as a social-point reward.
        /// </summary>
        public RewardType Type = RewardType.SocialPoint;

        /// <summary>
        /// The technology factory never sets this, so technology entries keep 0.
        /// </summary>
        public int Amount;

        // 以下、報酬が武将だったときの情報群
        public DataModel.IHero Hero;

        // 以下、報酬が技術だったときの情報群
        public DataModel.ITechnology Technology;

        // 以下、報酬がアイテムだったときの情報群
        public Sisters.ItemMaster Item;

        // 以下、報酬が称号だったときの情報群
        public Sisters.PersonReward TitleReward;
        #endregion // Fields

        #region Methods
        /// <summary>
        /// 補助実績生成(ジェム)
        /// </summary>
        public static OtherReward OfGem(int amount)
        {
            OtherReward other = new OtherReward();
            other.Type = RewardType.Gem;
            other.Amount = amount;
            return other;
        }

        /// <summary>
        /// 補助実績生成(社会ポイント)
        /// </summary>
        public static OtherReward OfSocialPoint(int amount)
        {
            return new OtherReward() { Type = RewardType.SocialPoint, Amount = amount };
        }

        /// <summary>
        /// 補助実績生成(文明ポイント)
        /// </summary>
        public static OtherReward OfCivilizationPoint(int amount)
        {
            return new OtherReward() { Type = RewardType.CivilizationPoint, Amount = amount };
        }

        /// <summary>
        /// 補助実績生成(武将)
        /// </summary>
        public static List<OtherReward> OfHeroes(List<int> heroIds)
        {
            // Duplicate ids are merged by counting. For example, [5, 5, 7] gives two entries: hero
            // 5 with Amount 2 and hero 7 with Amount 1.
            var counts = new Dictionary<int, int>();
            foreach (var id in heroIds)
            {
                if (counts.ContainsKey(id))
                    counts[id]++;
                else
                    counts[id] = 1;
            }

            var others = new List<OtherReward>();
            // The output follows Dictionary enumeration order, which is not guaranteed to match
            // the input order.
            foreach (var kvp in counts)
            {
                OtherReward other = new OtherReward();
                other.Type = RewardType.Hero;
                other.Hero = Model.Instance.D.DeckService.GetHeroByID(kvp.Key);
                other.Amount = kvp.Value;
                others.Add(other);
            }

            return others;
        }

        /// <summary>
        /// 補助実績生成(技術)
        /// </summary>
        public static List<OtherReward> OfTechnologies(List<int> technologyIds)
        {
            var others = new List<OtherReward>();

            // Technology ids are not merged, so a duplicate id yields a duplicate entry. An empty
            // list yields an empty list, and a null list throws in foreach.
            foreach (var technologyId in technologyIds)
            {
                OtherReward other = new OtherReward();
                other.Type = RewardType.Technology;
                other.Technology = Model.Instance.D.City.TechnologyTree.GetTechnology(technologyId);
                others.Add(other);
            }

            return others;
        }

        /// <summary>
        /// 補助実績生成(アイテム)
        /// </summary>
        public static List<OtherReward> OfItems(List<DataModel.OtherRewardResults.RewardItem> rewardItems)
        {
            var others = new List<OtherReward>();

            foreach (var rewardItem in rewardItems)
            {
                OtherReward other = new OtherReward();
                other.Type = RewardType.Item;
                other.Item = Model.Instance.D.ItemService.GetItemMasterById(rewardItem.Id);
                // The count comes from the reward item, not from the item master.
                other.Amount = rewardItem.Amount;
                others.Add(other);
            }

            return others;
        }

        /// <summary>
        /// 初回報酬（称号）生成
        /// </summary>
        public static List<OtherReward> OfTitles(List<Sisters.PersonReward> titleRewards)
        {
            var others = new List<OtherReward>();

            foreach (var reward in titleRewards)
            {
                OtherReward other = new OtherReward();
                other.Type = RewardType.Title;
                other.TitleReward = reward;
                // The PersonReward itself is kept, and its Amount is copied onto the entry.
                other.Amount = reward.Amount;
                others.Add(other);
            }

            return others;
        }
        #endregion // Methods
    }
}
