/*
 * Carries the non-battle rewards of a result: gems, hero and technology id lists, social and
 * civilization points, and optional item and title lists. Everything is set once in the
 * constructor and is read-only afterwards. The lists keep the references that were passed in.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
	public class OtherRewardResults
	{
		/// <summary>
		/// Omitted item or title arguments leave those properties null, not empty, so readers must
		/// check before iterating.
		/// </summary>
		public OtherRewardResults(int gem, List<int> heroIds, List<int> technologyIds, int socialPoint, int civilizationPoint, List<RewardItem> rewardItems = null, List<PersonReward> titleRewards = null)
		{
			this.Gem = gem;
			this.HeroIds = heroIds;
			this.TechnologyIds = technologyIds;
			SocialPoint = socialPoint;
			CivilizationPoint = civilizationPoint;
			RewardItems = rewardItems;
			TitleRewards = titleRewards;
		}

		public int Gem { get; private set; }
		public List<int> HeroIds { get; private set; }
		public List<int> TechnologyIds { get; private set; }
		public int SocialPoint { get; private set; }
		public int CivilizationPoint { get; private set; }
		public List<RewardItem> RewardItems { get; private set; }
		public List<PersonReward> TitleRewards { get; private set; }

		/// <summary>
		/// A value type pairing an item id with an amount, so each copy is independent.
		/// </summary>
		public struct RewardItem
		{
			public RewardItem(int id, int amount)
			{
				this.Id = id;
				this.Amount = amount;
			}
			public int Id;
			public int Amount;
		}
	}
}
