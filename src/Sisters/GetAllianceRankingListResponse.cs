/*
 * Holds a list of alliances together with a separately stored total_count, converting both to and
 * from the dictionary form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetAllianceRankingListResponse : IDLiteBase
	{
		public List<OtherAlliance> alliance_list;
		/// <summary>
		/// total_count is parsed on its own key and is not derived from alliance_list. Nothing here
		/// forces it to equal the list's Count.
		/// </summary>
		public Int32 total_count;
		
		public GetAllianceRankingListResponse(List<OtherAlliance> alliance_list, Int32 total_count)
		{
			this.alliance_list = alliance_list;
			this.total_count = total_count;
		}
		
		public GetAllianceRankingListResponse(Dictionary<String, object> dict)
		{
			// Each element is cast to a dictionary and wrapped as an OtherAlliance; an element of
			// any other type fails the cast.
			this.alliance_list = GetList<OtherAlliance>(dict, "alliance_list", (o) => new OtherAlliance((Dictionary<String, object>)o));
			this.total_count = ParseInt(GetItem(dict, "total_count"));
		}
		
		public override string ToString()
		{
			return "GetAllianceRankingListResponse(alliance_list=" + alliance_list + ", total_count=" + total_count + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			return new Dictionary<String, object>() {
				{ "alliance_list", SerializeList<OtherAlliance>(alliance_list) },
				{ "total_count", total_count }
			};
		}
	  }
}
