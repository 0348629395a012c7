/*
 * Gathers the result of using a secret box: a limit-break result, an optional hero, an optional
 * bonus, two int totals, objective statistics and a hero-merge result. The dictionary constructor
 * builds each nested object, and Serialize writes the same keys back. person_hero and
 * secret_box_bonus are the only optional values: null on read when GetItem gives null, and null on
 * write. limit_break_result and hero_merge_result are built and serialized without that check.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class SecretBoxUseResponse : IDLiteBase
	{
		public LimitBreakResult limit_break_result;
		public PersonHero person_hero;
		public SecretBoxBonus secret_box_bonus;
		public int social_point;
		public int virtual_money;
		public List<PersonObjectiveStatistic> objective_statistics;
		public HeroMergeResult hero_merge_result;
		public SecretBoxUseResponse(LimitBreakResult limit_break_result, PersonHero person_hero, SecretBoxBonus secret_box_bonus, int social_point, int virtual_money, List<PersonObjectiveStatistic> objective_statistics, HeroMergeResult hero_merge_result)
		{
			this.limit_break_result = limit_break_result;
			this.person_hero = person_hero;
			this.secret_box_bonus = secret_box_bonus;
			this.social_point = social_point;
			this.virtual_money = virtual_money;
			this.objective_statistics = objective_statistics;
			this.hero_merge_result = hero_merge_result;
		}


		/// <summary>
		/// A present entry that is not a Dictionary&lt;string, object&gt; fails the cast with
		/// InvalidCastException before its object is built.
		/// </summary>
		public SecretBoxUseResponse(Dictionary<string, object> dict) :
			this(new LimitBreakResult((Dictionary<string, object>)GetItem(dict, "limit_break_result")), (GetItem(dict, "person_hero") == null ? null :new PersonHero((Dictionary<string, object>)GetItem(dict, "person_hero"))), (GetItem(dict, "secret_box_bonus") == null ? null :new SecretBoxBonus((Dictionary<string, object>)GetItem(dict, "secret_box_bonus"))), ParseInt(GetItem(dict, "social_point")), ParseInt(GetItem(dict, "virtual_money")), GetList<PersonObjectiveStatistic>(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, object>)o)), new HeroMergeResult((Dictionary<string, object>)GetItem(dict, "hero_merge_result")))
		{
		}

		public override string ToString()
		{
			return $"SecretBoxUseResponse(limit_break_result={limit_break_result}, person_hero={person_hero}, secret_box_bonus={secret_box_bonus}, social_point={social_point}, virtual_money={virtual_money}, objective_statistics={objective_statistics}, hero_merge_result={hero_merge_result})";
		}

		/// <summary>
		/// limit_break_result and hero_merge_result must be non-null here, since their Serialize()
		/// is called with no null test.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "limit_break_result", limit_break_result.Serialize() },
				{ "person_hero", person_hero == null ? null : person_hero.Serialize() },
				{ "secret_box_bonus", secret_box_bonus == null ? null : secret_box_bonus.Serialize() },
				{ "social_point", social_point },
				{ "virtual_money", virtual_money },
				{ "objective_statistics", SerializeList(objective_statistics) },
				{ "hero_merge_result", hero_merge_result.Serialize() }
			};
		}
	}
}
