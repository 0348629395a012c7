/*
 * Sends campaign battle start and finish parameters through G.CallAPI and wraps the returned data
 * in the matching Sisters response for the caller. Values are flattened to strings the same way as
 * in the battle service. DecreasedSoldierJson gives the same array shape as the battle version but
 * lets Json.Serialize build it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DataModelRemote;
using DataModelImplements;
using Sisters;
using DataModel.TroopsClasses;
using MiniJSON;

namespace DataModelRemoteImplements
{
	public class CampaignServiceRemote : ICampaignServiceRemote
	{
		/// <summary>
		/// difficulty is sent as its enum integer and is_event as "1" or "0".
		/// </summary>
		public void CallStart(int scenarioId, CampaignDifficulty difficulty, bool is_event, IList<int> used_items, Action<CampaignStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
            G.CallAPI(
                "/battle/campaign_start",
                new Dictionary<string, string>()
                {
                    {"campaign_scenario_id", scenarioId.ToString()},
                    {"used_items", Json.Serialize(used_items)},
                    {"difficulty", ((int)difficulty).ToString()},
                    {"is_event", is_event? "1" : "0"}
                },
				data => 
				{
					if (onResponse != null)
						onResponse (new Sisters.CampaignStartResponse (data));
				},
				errorCallback
			);
		}

		/// <summary>
		/// No error map is passed, so this uses the three-argument G.CallAPI. sortie_soldiers is an
		/// array of per-soldier JSON strings, as in the battle finish.
		/// </summary>
		public void CallFinish(long campaignBattleId, bool didWin, IList<Sisters.SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<CampaignFinishResponse> onResponse)
		{
			var jsonArray = new List<string> ();
			foreach (var soldier in sortieSoldiers) {
				jsonArray.Add (Json.Serialize (soldier.Serialize ()));
			}
            G.CallAPI(
                "/battle/campaign_finish",
                new Dictionary<string, string>(){
                    {"campaign_battle_id", campaignBattleId.ToString()},
                    {"is_win", didWin ? "1" : "0"},
                    {"sortie_soldiers", Json.Serialize(jsonArray)},
                    {"objective_ids", Json.Serialize(preAchievedIds)}
                },
				data => 
				{
					if (onResponse != null)
						onResponse (new Sisters.CampaignFinishResponse (data));
				}
			);
		}

		/// <summary>
		/// Each entry becomes one object with the two keys below. Example: {3:2} serializes to
		/// [{"battle_soldier_m_id":3,"decreased_amount":2}], and an empty dictionary gives [].
		/// </summary>
		public string DecreasedSoldierJson (Dictionary<int, int> dic)
		{
			var sb = new List<Dictionary<string, int>> ();
			foreach (var p in dic) {
				sb.Add (new Dictionary<string, int>(){
					{"battle_soldier_m_id", p.Key},
					{"decreased_amount", p.Value}
				});
			}

			return Json.Serialize(sb);
		}
	}
}
