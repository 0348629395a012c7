/*
 * Combines an alliance, its member list and a join application with a list of other alliances and
 * a total count. The first three fields use the same keys and null handling as
 * GetAllianceInfoResponse. alliance_list and total_count match GetAllianceRankingListResponse, so
 * one dictionary carries both shapes. Optional objects become null when their entry is null, and
 * lists are built element by element through GetList and written back through SerializeList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetMyAllianceRankingListResponse : IDLiteBase
	{
		public PrivateAlliance alliance;
		public List<AllianceMemberWithPersonInfo> member_list;
		public AllianceJoinAppWithAllianceInfo my_join_application;
		public List<OtherAlliance> alliance_list;
		/// <summary>
		/// total_count is read separately from alliance_list and is not checked against the list's
		/// Count.
		/// </summary>
		public Int32 total_count;
		
		public GetMyAllianceRankingListResponse(PrivateAlliance alliance, List<AllianceMemberWithPersonInfo> member_list, AllianceJoinAppWithAllianceInfo my_join_application, List<OtherAlliance> alliance_list, Int32 total_count)
		{
			this.alliance = alliance;
			this.member_list = member_list;
			this.my_join_application = my_join_application;
			this.alliance_list = alliance_list;
			this.total_count = total_count;
		}
		
		public GetMyAllianceRankingListResponse(Dictionary<String, object> dict)
		{
			// Both optional objects use the two-call GetItem pattern. A null entry skips
			// construction and leaves the field null.
			this.alliance = (GetItem(dict, "alliance") == null) ? null : new PrivateAlliance((Dictionary<String, object>)GetItem(dict, "alliance"));
			this.member_list = GetList<AllianceMemberWithPersonInfo>(dict, "member_list", (o) => new AllianceMemberWithPersonInfo((Dictionary<String, object>)o));
			this.my_join_application = (GetItem(dict, "my_join_application") == null) ? null : new AllianceJoinAppWithAllianceInfo((Dictionary<String, object>)GetItem(dict, "my_join_application"));
			// Each element is cast to a dictionary and wrapped as an OtherAlliance; a
			// non-dictionary element throws at the cast.
			this.alliance_list = GetList<OtherAlliance>(dict, "alliance_list", (o) => new OtherAlliance((Dictionary<String, object>)o));
			// This is parsed on its own key, not computed from any list.
			this.total_count = ParseInt(GetItem(dict, "total_count"));
		}
		
		public override string ToString()
		{
			return "GetMyAllianceRankingListResponse(alliance=" + alliance + ", member_list=" + member_list + ", my_join_application=" + my_join_application + ", alliance_list=" + alliance_list + ", total_count=" + total_count + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// Null optional objects are still written under their keys as null values, and both
			// lists use SerializeList to match the constructor's GetList calls.
			return new Dictionary<String, object>() {
				{ "alliance", (alliance == null) ? null : alliance.Serialize() },
				{ "member_list", SerializeList<AllianceMemberWithPersonInfo>(member_list) },
				{ "my_join_application", (my_join_application == null) ? null : my_join_application.Serialize() },
				{ "alliance_list", SerializeList<OtherAlliance>(alliance_list) },
				{ "total_count", total_count }
			};
		}
	  }
}
