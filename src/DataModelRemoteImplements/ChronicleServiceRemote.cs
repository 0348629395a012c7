/*
 * Lists cleared chronicle scenarios, starts a scenario and reports its finish, each through
 * G.CallAPI with a success lambda that wraps the data in a Sisters response type. The finish call
 * identifies the battle by chronicleBattleId, sent as battle_id. It encodes sortie soldiers the
 * same way as the battle and campaign finishes.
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
	public class ChronicleServiceRemote : IChronicleServiceRemote
	{
		/// <summary>
		/// Sends an empty parameter map, so only the path selects the request.
		/// </summary>
		public void CallClearedScenario(Action<GetClearedScenarioResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
            G.CallAPI(
                "/chronicle/get_cleared_scenario",
                new Dictionary<string, string>{},
				data =>
				{
					if(onResponse != null)
						onResponse(new Sisters.GetClearedScenarioResponse(data));
				},
				errorCallback
			);
		}

		/// <summary>
		/// used_items goes out as JSON text; for example, three used items could be sent as
		/// [4,4,9].
		/// </summary>
		public void CallStart(int scenarioId, IList<int> used_items, Action<ChronicleScenarioStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
            G.CallAPI(
                "/chronicle/start",
                new Dictionary<string, string>(){
									{"scenario_id", scenarioId.ToString ()},
									{"used_items", Json.Serialize (used_items)}
								},
				data => 
				{
					if (onResponse != null)
						onResponse (new Sisters.ChronicleScenarioStartResponse (data));
				},
				errorCallback
			);
		}

		/// <summary>
		/// finishType is sent as its enum integer. A null sortieSoldiers throws in the loop before
		/// the call is made.
		/// </summary>
		public void CallFinish(long chronicleBattleId, BattleFinishReason finishType, IList<Sisters.SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<ChronicleScenarioFinishResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var jsonArray = new List<string> ();
			foreach (var soldier in sortieSoldiers) {
				jsonArray.Add (Json.Serialize (soldier.Serialize ()));
			}
            G.CallAPI(
                "/chronicle/finish",
                new Dictionary<string, string>(){
												{"battle_id", chronicleBattleId.ToString()},
												{"finished_reason", ((int)finishType).ToString()},
												{"sortie_soldiers", Json.Serialize(jsonArray)},
                                                {"objective_ids", Json.Serialize(preAchievedIds)}
                						},
				data => 
				{
					if (onResponse != null)
						onResponse (new Sisters.ChronicleScenarioFinishResponse (data));
				},
				errorCallback
			);
		}

		/// <summary>
		/// Gives the same output as the campaign version: a JSON array with one object per
		/// dictionary entry, holding battle_soldier_m_id and decreased_amount.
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
