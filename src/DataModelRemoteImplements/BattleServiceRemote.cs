/*
 * Builds request parameters for the battle server paths and passes them to G.CallAPI along with a
 * success lambda and, for most calls, an error map. Every value is flattened to a string: booleans
 * become "1" or "0", enums become their integer value, and lists become JSON text through
 * MiniJSON's Json.Serialize. Each success lambda wraps the returned data in the matching Sisters
 * response type and hands it to the caller's callback when one was given. The class has no fields,
 * so each method depends only on its arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DataModelRemote;
using DataModelImplements;
using Sisters;
using System.Text;
using DataModel.TroopsClasses;
using MiniJSON;

namespace DataModelRemoteImplements
{
	public class BattleServiceRemote : IBattleServiceRemote
	{
        /// <summary>
        /// Both flags go out as "1" or "0". asset_state is passed through unchanged, so a null
        /// string becomes a null value in the map.
        /// </summary>
        public void CallWorldMap(bool change, bool is_event, string asset_state, Action<WorldMapResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
        {
            G.CallAPI(
                "/battle/world_map",
                new Dictionary<string, string>(){
										{"change_flag", change? "1" : "0"},
                                        {"event_flag", is_event? "1" : "0"},
                                        {"asset_state", asset_state}
									},
                data =>
									{
										// A null onResponse is allowed; in that case the response
										// object is never built.
										if (onResponse != null)
											onResponse (new Sisters.WorldMapResponse (data));
									},
                errorCallback
            );
        }

        public void CallWorldMapTreasureReceive(long world_map_treasure_id, Action<WorldMapTreasureReceiveResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
        {
            G.CallAPI(
                "/battle/world_map_treasure_receive",
                new Dictionary<string, string>(){
                    {"world_map_treasure_id", world_map_treasure_id.ToString()}
                },
                data =>
                {
                    if (onResponse != null)
                        onResponse(new Sisters.WorldMapTreasureReceiveResponse(data));
                },
                errorCallback
            );
        }

        /// <summary>
        /// Takes no error map, unlike the world map calls, so G.CallAPI is used in its
        /// three-argument form.
        /// </summary>
        public void CallRivalInfo(long rival_person_id, Action<RivalInfoResponse> onResponse)
		{
			G.CallAPI (
				"/battle/rival_info", 
				new Dictionary<string, string> (){
					{ "person_id", rival_person_id.ToString () }
				}, 
				data => {
					if (onResponse != null)
						onResponse (new Sisters.RivalInfoResponse (data));
				}
			);
		}

        /// <summary>
        /// 制限チェップ
        /// </summary>
        public void CallRestrictedCheck(Action<RestrictedCheckResponse> onResponse)
        {
            G.CallAPI(
                "/battle/restricted_check",
				new Dictionary<string, string>(){},
                data => {
                    if (onResponse != null)
                        onResponse(new Sisters.RestrictedCheckResponse(data));
                }
            );
        }

		/// <summary>
		/// For an NPC opponent the id goes out as battle_npc_id and person_id is fixed to "0".
		/// Otherwise the id is sent as person_id and no battle_npc_id key exists. Example: isNpc
		/// true with id 12 gives person_id "0" and battle_npc_id "12".
		/// </summary>
		public void CallAsyncStart(long rival_person_id, int map_id, IList<int> used_items, List<int> preAchievedIds, bool isNpc, Action<AsyncStartResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
            G.CallAPI(
                "/battle/async_start",
				isNpc ?
                new Dictionary<string, string>(){
																{"person_id", "0"},
																{"map_id", map_id.ToString()},
																{"used_items", Json.Serialize(used_items)},
                                                                {"objective_ids", Json.Serialize(preAchievedIds)},
                                                                {"battle_npc_id", rival_person_id.ToString()}
                                                             } :
                new Dictionary<string, string>(){
														{"person_id", rival_person_id.ToString()},
														{"map_id", map_id.ToString()},
														{"used_items", Json.Serialize(used_items)},
                                                        {"objective_ids", Json.Serialize(preAchievedIds)}
                                                     },
				data => {
					if (onResponse != null)
						onResponse (new Sisters.AsyncStartResponse (data));
				},
				errorCallback
			);
		}

		/// <summary>
		/// The finish reason is sent as its enum integer and damageRatio as plain digits, so 75
		/// goes out as "75".
		/// </summary>
		public void CallAsyncFinish(Sisters.BattleFinishReason finishType, long damageRatio, IList<Sisters.SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<AsyncFinishResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var jsonArray = new List<string> ();
			// Each soldier is first turned into its own JSON string, so sortie_soldiers becomes a
			// JSON array of strings, each holding one soldier's JSON, not an array of objects. A
			// null sortieSoldiers throws here, before G.CallAPI is reached.
			foreach (var soldier in sortieSoldiers) {
				jsonArray.Add (Json.Serialize(soldier.Serialize ()));
			}
            G.CallAPI(
                "/battle/async_finish",
                new Dictionary<string, string>(){
                    {"finished_reason", ((int)finishType).ToString()},
                    {"damage_ratio", damageRatio.ToString()},
                    {"sortie_soldiers", Json.Serialize(jsonArray)},
                    {"objective_ids", Json.Serialize(preAchievedIds)}
                },
				data => 
				{
					if (onResponse != null)
                    {
                        var aResp = new Sisters.AsyncFinishResponse(data);
						onResponse (aResp);
                    }
				},
				errorCallback
			);
		}
        // 指定された非同期バトルを復元させる
        public void CallRestoreBattle(Sisters.BattleType incompleteBattleType, long incompleteBattleId, Action<Sisters.RestoreBattleResponse> onResponse)
        {
            // Sends the battle type as its enum integer next to the id; CallRestoreBattleFinish
            // sends the same pair.
            G.CallAPI(
                "/battle/get_restore_battle",
                new Dictionary<string, string>(){
                    {"incomplete_battle_type", ((int)incompleteBattleType).ToString()},
                    {"incomplete_battle_id", incompleteBattleId.ToString()}
                },
                data => {
                    if (onResponse != null){
                        onResponse(new Sisters.RestoreBattleResponse(data));
                    }

                }
            );
        }

        /// <summary>
        /// The returned data is ignored, and onResponse only signals that the data lambda ran.
        /// </summary>
        public void CallRestoreBattleFinish(Sisters.BattleType incompleteBattleType , long incompleteBattleId, System.Action onResponse)
        {
            G.CallAPI(
                "/battle/finish_restore_battle",
                new Dictionary<string, string>(){
                    {"incomplete_battle_type", ((int)incompleteBattleType).ToString()},
                    {"incomplete_battle_id", incompleteBattleId.ToString()}
                },
                _ => {
                    if (onResponse != null){
                        onResponse();
                    }

                }
            );
        }

        /// <summary>
        /// Builds a JSON array by hand, with one object per dictionary entry in enumeration order:
        /// the key becomes battle_soldier_m_id and the value becomes decreased_amount. Example:
        /// {3:2, 7:5} gives
        /// [{"battle_soldier_m_id":3,"decreased_amount":2},{"battle_soldier_m_id":7,"decreased_amount":5}],
        /// and an empty dictionary gives "[]".
        /// </summary>
        public string DecreasedSoldierJson(Dictionary<int, int> dic)
        {
            var sb = new StringBuilder("[");

            // The flag puts a comma before every entry but the first, so no trailing comma is
            // written.
            bool isFirst = true;
            foreach (var p in dic)
            {
                if (isFirst)
                    isFirst = false;
                else
                    sb.Append(",");

                // The doubled braces are format escapes that write literal { and }; only {0} and
                // {1} are replaced.
                sb.AppendFormat("{{\"battle_soldier_m_id\":{0},\"decreased_amount\":{1}}}", p.Key, p.Value);
            }

            sb.Append("]");

            return sb.ToString();
        }
    }
}
