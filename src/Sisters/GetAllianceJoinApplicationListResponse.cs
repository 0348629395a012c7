/*
 * Wraps a list of join applications, each element converted between its own dictionary and a typed
 * object under the single join_application_list key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetAllianceJoinApplicationListResponse : IDLiteBase
	{
		public List<AllianceJoinAppWithPersonInfo> join_application_list;
		
		public GetAllianceJoinApplicationListResponse(List<AllianceJoinAppWithPersonInfo> join_application_list)
		{
			this.join_application_list = join_application_list;
		}
		
		public GetAllianceJoinApplicationListResponse(Dictionary<String, object> dict)
		{
			// Each raw element is cast to Dictionary<String, object> before it is wrapped, so
			// every element of the incoming array must have that type.
			this.join_application_list = GetList<AllianceJoinAppWithPersonInfo>(dict, "join_application_list", (o) => new AllianceJoinAppWithPersonInfo((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			// The list prints as its type name, not its entries.
			return "GetAllianceJoinApplicationListResponse(join_application_list=" + join_application_list + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			return new Dictionary<String, object>() {
				{ "join_application_list", SerializeList<AllianceJoinAppWithPersonInfo>(join_application_list) }
			};
		}
	  }
}
