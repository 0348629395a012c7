/*
 * Carries the reply to an alliance-member assist: the board's normal messages, the assist entries,
 * the ID of the message that was assisted, and per-person quest statistics. List elements are
 * built by passing each raw item to that element type's dictionary constructor, and are written
 * back through SerializeList.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
namespace Sisters
{
	[Serializable]
	public class AssistAllianceMemberResponse : IDLiteBase {
		
		//通常メッセージリスト
		//型: List<AllianceBbsWithPersonInfo>
		public List<AllianceBbsWithPersonInfo> message_list;
	
		//アシストメッセージリスト
		//型: List<AllianceBbsAssistInfo>
		public List<AllianceBbsAssistInfo> assist_list;
	
		//アシスト対象のメッセージID
		//型: long
		public long assisted_message_id;
	
		//クエスト統計情報リスト
		//型: List<PersonObjectiveStatistic>
		public List<PersonObjectiveStatistic> objective_statistics;
	
		public AssistAllianceMemberResponse(List<AllianceBbsWithPersonInfo> message_list, List<AllianceBbsAssistInfo> assist_list, long assisted_message_id, List<PersonObjectiveStatistic> objective_statistics) {
			this.message_list = message_list;
			this.assist_list = assist_list;
			this.assisted_message_id = assisted_message_id;
			this.objective_statistics = objective_statistics;
		}
		
		/// <summary>
		/// Each lambda casts a raw list item to Dictionary&lt;string, object&gt; before
		/// constructing the element, so an item of any other shape throws InvalidCastException. The
		/// message ID is read with ParseLong because the field is a long.
		/// </summary>
		public AssistAllianceMemberResponse(Dictionary<string, System.Object> dict) {
			this.message_list = GetList<AllianceBbsWithPersonInfo>(dict, "message_list", o => new AllianceBbsWithPersonInfo((Dictionary<string, System.Object>)o));
			this.assist_list = GetList<AllianceBbsAssistInfo>(dict, "assist_list", o => new AllianceBbsAssistInfo((Dictionary<string, System.Object>)o));
			this.assisted_message_id = ParseLong(GetItem(dict, "assisted_message_id"));
			this.objective_statistics = GetList<PersonObjectiveStatistic>(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, System.Object>)o));
		}
		
		/// <summary>
		/// List&lt;T&gt; does not override ToString, so the three list fields print as their type
		/// names and not their contents.
		/// </summary>
		public override string ToString() {
			return "AssistAllianceMemberResponse(message_list=" + this.message_list + ", assist_list=" + this.assist_list + ", assisted_message_id=" + this.assisted_message_id + ", objective_statistics=" + this.objective_statistics + ")";
		}
		
		public override Dictionary<string, System.Object> Serialize() {
			return new Dictionary<string, System.Object> {
				{ "message_list", SerializeList(this.message_list) },
				{ "assist_list", SerializeList(this.assist_list) },
				{ "assisted_message_id", this.assisted_message_id },
				{ "objective_statistics", SerializeList(this.objective_statistics) },
			};
		}
	}
}
