/*
 * Holds what is needed to resume a battle as one object and converts it both ways between typed
 * fields and a string-keyed dictionary. The dictionary constructor reads each key, builds the
 * nested objects, and passes everything to the field-by-field constructor. Serialize writes the
 * same keys back. Four nested values (campaign, chronicle, rival and rob info) are optional: when
 * GetItem gives null they stay null, and they are written back as null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RestoreBattleResponse : IDLiteBase
	{
		public CampaignBattle campaign_scenario_args;
		public ChronicleScenarioBattle chronicle_scenario_args;
		public int async_npc_id;
		public RivalArgs rival_args;
		public int map_id;
		public List<int> used_items;
		public BattleRobInformation battle_rob_info;
		public List<BattleDecreaseSoldier> decrease_soldiers;
		public RestoreBattleResponse(CampaignBattle campaign_scenario_args, ChronicleScenarioBattle chronicle_scenario_args, int async_npc_id, RivalArgs rival_args, int map_id, List<int> used_items, BattleRobInformation battle_rob_info, List<BattleDecreaseSoldier> decrease_soldiers)
		{
			this.campaign_scenario_args = campaign_scenario_args;
			this.chronicle_scenario_args = chronicle_scenario_args;
			this.async_npc_id = async_npc_id;
			this.rival_args = rival_args;
			this.map_id = map_id;
			this.used_items = used_items;
			this.battle_rob_info = battle_rob_info;
			this.decrease_soldiers = decrease_soldiers;
		}


		/// <summary>
		/// GetItem is called twice for each optional key, once for the null test and once for the
		/// cast. A present value that is not a Dictionary&lt;string, object&gt; throws
		/// InvalidCastException. async_npc_id, map_id and every used_items element go through
		/// ParseInt.
		/// </summary>
		public RestoreBattleResponse(Dictionary<string, object> dict) :
			this((GetItem(dict, "campaign_scenario_args") == null ? null :new CampaignBattle((Dictionary<string, object>)GetItem(dict, "campaign_scenario_args"))), (GetItem(dict, "chronicle_scenario_args") == null ? null :new ChronicleScenarioBattle((Dictionary<string, object>)GetItem(dict, "chronicle_scenario_args"))), ParseInt(GetItem(dict, "async_npc_id")), (GetItem(dict, "rival_args") == null ? null :new RivalArgs((Dictionary<string, object>)GetItem(dict, "rival_args"))), ParseInt(GetItem(dict, "map_id")), GetList<int>(dict, "used_items", o => ParseInt(o)), (GetItem(dict, "battle_rob_info") == null ? null :new BattleRobInformation((Dictionary<string, object>)GetItem(dict, "battle_rob_info"))), GetList<BattleDecreaseSoldier>(dict, "decrease_soldiers", o => new BattleDecreaseSoldier((Dictionary<string, object>)o)))
		{
		}

		public override string ToString()
		{
			// Lists are interpolated through List<T>.ToString, which gives the type name rather
			// than the elements.
			return $"RestoreBattleResponse(campaign_scenario_args={campaign_scenario_args}, chronicle_scenario_args={chronicle_scenario_args}, async_npc_id={async_npc_id}, rival_args={rival_args}, map_id={map_id}, used_items={used_items}, battle_rob_info={battle_rob_info}, decrease_soldiers={decrease_soldiers})";
		}

		/// <summary>
		/// Nested objects are written as their own dictionaries. used_items goes in as the same
		/// List&lt;int&gt; reference, so later changes to the field also show in the returned
		/// dictionary.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "campaign_scenario_args", campaign_scenario_args == null ? null : campaign_scenario_args.Serialize() },
				{ "chronicle_scenario_args", chronicle_scenario_args == null ? null : chronicle_scenario_args.Serialize() },
				{ "async_npc_id", async_npc_id },
				{ "rival_args", rival_args == null ? null : rival_args.Serialize() },
				{ "map_id", map_id },
				{ "used_items", used_items },
				{ "battle_rob_info", battle_rob_info == null ? null : battle_rob_info.Serialize() },
				{ "decrease_soldiers", SerializeList(decrease_soldiers) }
			};
		}
	}
}
