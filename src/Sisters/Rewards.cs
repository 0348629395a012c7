/*
 * Describes a reward bundle: technology and hero id lists, limit-break results, item rewards,
 * three Changes values, a civilization point count, and four ChangesExt resource values. It
 * converts to and from a string-keyed dictionary with matching keys. None of the seven Changes or
 * ChangesExt fields is null-checked on either path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class Rewards : IDLiteBase
	{
		public List<int> technologies;
		public List<int> hero_rewards;
		public List<LimitBreakResult> limit_break_results;
		public List<BattleRewardItem> item_rewards;
		public Changes money;
		public Changes social_point;
		public Changes proof_point;
		/// <summary>
		/// A plain int rather than a Changes object, so it is read with ParseInt and written as is.
		/// </summary>
		public int civilization_point;
		public ChangesExt food;
		public ChangesExt gold;
		public ChangesExt wood;
		public ChangesExt stone;
		public Rewards(List<int> technologies, List<int> hero_rewards, List<LimitBreakResult> limit_break_results, List<BattleRewardItem> item_rewards, Changes money, Changes social_point, Changes proof_point, int civilization_point, ChangesExt food, ChangesExt gold, ChangesExt wood, ChangesExt stone)
		{
			this.technologies = technologies;
			this.hero_rewards = hero_rewards;
			this.limit_break_results = limit_break_results;
			this.item_rewards = item_rewards;
			this.money = money;
			this.social_point = social_point;
			this.proof_point = proof_point;
			this.civilization_point = civilization_point;
			this.food = food;
			this.gold = gold;
			this.wood = wood;
			this.stone = stone;
		}


		/// <summary>
		/// Each of the seven Changes and ChangesExt values is built from its GetItem result with no
		/// null test, unlike the optional objects in RestoreBattleResponse. technologies and
		/// hero_rewards are int lists, parsed element by element with ParseInt.
		/// </summary>
		public Rewards(Dictionary<string, object> dict) :
			this(GetList<int>(dict, "technologies", o => ParseInt(o)), GetList<int>(dict, "hero_rewards", o => ParseInt(o)), GetList<LimitBreakResult>(dict, "limit_break_results", o => new LimitBreakResult((Dictionary<string, object>)o)), GetList<BattleRewardItem>(dict, "item_rewards", o => new BattleRewardItem((Dictionary<string, object>)o)), new Changes((Dictionary<string, object>)GetItem(dict, "money")), new Changes((Dictionary<string, object>)GetItem(dict, "social_point")), new Changes((Dictionary<string, object>)GetItem(dict, "proof_point")), ParseInt(GetItem(dict, "civilization_point")), new ChangesExt((Dictionary<string, object>)GetItem(dict, "food")), new ChangesExt((Dictionary<string, object>)GetItem(dict, "gold")), new ChangesExt((Dictionary<string, object>)GetItem(dict, "wood")), new ChangesExt((Dictionary<string, object>)GetItem(dict, "stone")))
		{
		}

		public override string ToString()
		{
			return $"Rewards(technologies={technologies}, hero_rewards={hero_rewards}, limit_break_results={limit_break_results}, item_rewards={item_rewards}, money={money}, social_point={social_point}, proof_point={proof_point}, civilization_point={civilization_point}, food={food}, gold={gold}, wood={wood}, stone={stone})";
		}

		/// <summary>
		/// Every Changes and ChangesExt field must be non-null here, because each is dereferenced
		/// to call Serialize(). technologies and hero_rewards are inserted as the same list
		/// references, so later edits to those fields show in the returned dictionary.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "technologies", technologies },
				{ "hero_rewards", hero_rewards },
				{ "limit_break_results", SerializeList(limit_break_results) },
				{ "item_rewards", SerializeList(item_rewards) },
				{ "money", money.Serialize() },
				{ "social_point", social_point.Serialize() },
				{ "proof_point", proof_point.Serialize() },
				{ "civilization_point", civilization_point },
				{ "food", food.Serialize() },
				{ "gold", gold.Serialize() },
				{ "wood", wood.Serialize() },
				{ "stone", stone.Serialize() }
			};
		}
	}
}
