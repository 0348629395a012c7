/*
 * Collects what comes back when rewards are retrieved: the rewards that were taken and those that
 * failed, heroes, limit-break results, items, title ids, building items, objective statistics,
 * possessions, and the rewards still unopened. The dictionary constructor turns each list entry
 * into its typed object and parses the ints. Serialize reverses this with SerializeList under the
 * same keys. possession is the only single nested object, and it is read and written without a
 * null check.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RewardRetrieveResponse : IDLiteBase
	{
		public List<PersonReward> retrieved_list;
		public List<PersonReward> failed_list;
		public List<PersonHero> person_heroes;
		public List<LimitBreakResult> limit_break_results;
		public List<PersonReward> not_opened_reward_list;
		/// <summary>
		/// Read from its own key and independent of not_opened_reward_list, so it is not kept equal
		/// to that list's Count.
		/// </summary>
		public int not_opened_reward_count;
		/// <summary>
		/// Must be non-null before Serialize, which calls possession.Serialize() directly.
		/// </summary>
		public PersonPossession possession;
		public List<PersonItem> items;
		public List<int> owning_title_m_id;
		public List<PersonBuildingItem> building_items_data;
		public List<PersonObjectiveStatistic> objective_statistics;
		public RewardRetrieveResponse(List<PersonReward> retrieved_list, List<PersonReward> failed_list, List<PersonHero> person_heroes, List<LimitBreakResult> limit_break_results, List<PersonReward> not_opened_reward_list, int not_opened_reward_count, PersonPossession possession, List<PersonItem> items, List<int> owning_title_m_id, List<PersonBuildingItem> building_items_data, List<PersonObjectiveStatistic> objective_statistics)
		{
			this.retrieved_list = retrieved_list;
			this.failed_list = failed_list;
			this.person_heroes = person_heroes;
			this.limit_break_results = limit_break_results;
			this.not_opened_reward_list = not_opened_reward_list;
			this.not_opened_reward_count = not_opened_reward_count;
			this.possession = possession;
			this.items = items;
			this.owning_title_m_id = owning_title_m_id;
			this.building_items_data = building_items_data;
			this.objective_statistics = objective_statistics;
		}


		/// <summary>
		/// Whatever GetItem returns for possession, including null, is passed straight to the
		/// PersonPossession constructor. owning_title_m_id elements are parsed with ParseInt, while
		/// every other list builds typed objects from dictionary elements.
		/// </summary>
		public RewardRetrieveResponse(Dictionary<string, object> dict) :
			this(GetList<PersonReward>(dict, "retrieved_list", o => new PersonReward((Dictionary<string, object>)o)), GetList<PersonReward>(dict, "failed_list", o => new PersonReward((Dictionary<string, object>)o)), GetList<PersonHero>(dict, "person_heroes", o => new PersonHero((Dictionary<string, object>)o)), GetList<LimitBreakResult>(dict, "limit_break_results", o => new LimitBreakResult((Dictionary<string, object>)o)), GetList<PersonReward>(dict, "not_opened_reward_list", o => new PersonReward((Dictionary<string, object>)o)), ParseInt(GetItem(dict, "not_opened_reward_count")), new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession")), GetList<PersonItem>(dict, "items", o => new PersonItem((Dictionary<string, object>)o)), GetList<int>(dict, "owning_title_m_id", o => ParseInt(o)), GetList<PersonBuildingItem>(dict, "building_items_data", o => new PersonBuildingItem((Dictionary<string, object>)o)), GetList<PersonObjectiveStatistic>(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, object>)o)))
		{
		}

		public override string ToString()
		{
			return $"RewardRetrieveResponse(retrieved_list={retrieved_list}, failed_list={failed_list}, person_heroes={person_heroes}, limit_break_results={limit_break_results}, not_opened_reward_list={not_opened_reward_list}, not_opened_reward_count={not_opened_reward_count}, possession={possession}, items={items}, owning_title_m_id={owning_title_m_id}, building_items_data={building_items_data}, objective_statistics={objective_statistics})";
		}

		/// <summary>
		/// Because owning_title_m_id holds ints, it is inserted as the field's own List&lt;int&gt;
		/// reference with no conversion. Edits to the field afterwards therefore show in the
		/// returned dictionary.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "retrieved_list", SerializeList(retrieved_list) },
				{ "failed_list", SerializeList(failed_list) },
				{ "person_heroes", SerializeList(person_heroes) },
				{ "limit_break_results", SerializeList(limit_break_results) },
				{ "not_opened_reward_list", SerializeList(not_opened_reward_list) },
				{ "not_opened_reward_count", not_opened_reward_count },
				{ "possession", possession.Serialize() },
				{ "items", SerializeList(items) },
				{ "owning_title_m_id", owning_title_m_id },
				{ "building_items_data", SerializeList(building_items_data) },
				{ "objective_statistics", SerializeList(objective_statistics) }
			};
		}
	}
}
