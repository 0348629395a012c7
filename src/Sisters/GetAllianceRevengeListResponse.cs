/*
 * Wraps a list of revenge entries, each converted between its own dictionary and a typed object
 * under the revenge_list key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetAllianceRevengeListResponse : IDLiteBase
	{
		public List<AllianceRevengeListInfo> revenge_list;
		
		public GetAllianceRevengeListResponse(List<AllianceRevengeListInfo> revenge_list)
		{
			this.revenge_list = revenge_list;
		}
		
		public GetAllianceRevengeListResponse(Dictionary<String, object> dict)
		{
			// Each element passes through the lambda and becomes an AllianceRevengeListInfo; an
			// element that is not a dictionary throws at the cast.
			this.revenge_list = GetList<AllianceRevengeListInfo>(dict, "revenge_list", (o) => new AllianceRevengeListInfo((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			return "GetAllianceRevengeListResponse(revenge_list=" + revenge_list + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// SerializeList pairs with the GetList call above and uses the same revenge_list key,
			// so the output has the shape the constructor reads.
			return new Dictionary<String, object>() {
				{ "revenge_list", SerializeList<AllianceRevengeListInfo>(revenge_list) }
			};
		}
	  }
}
