/*
 * Gathers an alliance, its members, a join application, objective statistics, pending join
 * applications, a revenge counter and a channel id into one response. The dictionary constructor
 * wraps nested dictionaries in their typed classes and turns arrays into lists through GetList,
 * using a factory lambda per element. Serialize mirrors this with each nested Serialize and
 * SerializeList. alliance and my_join_application are optional and stay null when their entry is
 * null. Key names must match between the constructor and Serialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetAllianceInfoResponse : IDLiteBase
	{
		public PrivateAlliance alliance;
		public List<AllianceMemberWithPersonInfo> member_list;
		public AllianceJoinAppWithAllianceInfo my_join_application;
		public List<PersonObjectiveStatistic> objective_statistics;
		public List<AllianceJoinAppWithPersonInfo> join_application_list;
		public Int32 alliance_new_revenge_count;
		public string alliance_channel_id;
		
		public GetAllianceInfoResponse(PrivateAlliance alliance, List<AllianceMemberWithPersonInfo> member_list, AllianceJoinAppWithAllianceInfo my_join_application, List<PersonObjectiveStatistic> objective_statistics, List<AllianceJoinAppWithPersonInfo> join_application_list, Int32 alliance_new_revenge_count, string alliance_channel_id)
		{
			this.alliance = alliance;
			this.member_list = member_list;
			this.my_join_application = my_join_application;
			this.objective_statistics = objective_statistics;
			this.join_application_list = join_application_list;
			this.alliance_new_revenge_count = alliance_new_revenge_count;
			this.alliance_channel_id = alliance_channel_id;
		}
		
		public GetAllianceInfoResponse(Dictionary<String, object> dict)
		{
			// A null result from the first GetItem skips construction, so alliance stays null.
			// Otherwise the second call supplies the dictionary to wrap.
			this.alliance = (GetItem(dict, "alliance") == null) ? null : new PrivateAlliance((Dictionary<String, object>)GetItem(dict, "alliance"));
			// The lambda casts each element to a dictionary before wrapping it, so any element of
			// another type throws InvalidCastException.
			this.member_list = GetList<AllianceMemberWithPersonInfo>(dict, "member_list", (o) => new AllianceMemberWithPersonInfo((Dictionary<String, object>)o));
			this.my_join_application = (GetItem(dict, "my_join_application") == null) ? null : new AllianceJoinAppWithAllianceInfo((Dictionary<String, object>)GetItem(dict, "my_join_application"));
			this.objective_statistics = GetList<PersonObjectiveStatistic>(dict, "objective_statistics", (o) => new PersonObjectiveStatistic((Dictionary<String, object>)o));
			this.join_application_list = GetList<AllianceJoinAppWithPersonInfo>(dict, "join_application_list", (o) => new AllianceJoinAppWithPersonInfo((Dictionary<String, object>)o));
			// These two are plain values. The channel id goes through ParseNullableString and is
			// written back by Serialize exactly as stored.
			this.alliance_new_revenge_count = ParseInt(GetItem(dict, "alliance_new_revenge_count"));
			this.alliance_channel_id = ParseNullableString(GetItem(dict, "alliance_channel_id"));
		}
		
		public override string ToString()
		{
			// Lists are concatenated directly, so they print through List<T>.ToString, which gives
			// the type name rather than the elements. Null fields print as empty text.
			return "GetAllianceInfoResponse(alliance=" + alliance + ", member_list=" + member_list + ", my_join_application=" + my_join_application + ", objective_statistics=" + objective_statistics + ", join_application_list=" + join_application_list + ", alliance_new_revenge_count=" + alliance_new_revenge_count + ", alliance_channel_id=" + alliance_channel_id + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// Null optional objects are written as null values, so the key set stays the same.
			// Each list goes through SerializeList, the counterpart of the GetList call that read
			// it.
			return new Dictionary<String, object>() {
				{ "alliance", (alliance == null) ? null : alliance.Serialize() },
				{ "member_list", SerializeList<AllianceMemberWithPersonInfo>(member_list) },
				{ "my_join_application", (my_join_application == null) ? null : my_join_application.Serialize() },
				{ "objective_statistics", SerializeList<PersonObjectiveStatistic>(objective_statistics) },
				{ "join_application_list", SerializeList<AllianceJoinAppWithPersonInfo>(join_application_list) },
				{ "alliance_new_revenge_count", alliance_new_revenge_count },
				{ "alliance_channel_id", alliance_channel_id }
			};
		}
	  }
}
