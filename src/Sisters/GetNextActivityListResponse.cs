/*
 * Holds a message list and an assist list, each element converted between its own dictionary and a
 * typed object. GetNextBbsMessageListResponse has the same fields and keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetNextActivityListResponse : IDLiteBase
	{
		public List<AllianceBbsWithPersonInfo> message_list;
		public List<AllianceBbsAssistInfo> assist_list;
		
		public GetNextActivityListResponse(List<AllianceBbsWithPersonInfo> message_list, List<AllianceBbsAssistInfo> assist_list)
		{
			this.message_list = message_list;
			this.assist_list = assist_list;
		}
		
		public GetNextActivityListResponse(Dictionary<String, object> dict)
		{
			// The two lists are read independently under separate keys, and nothing here links an
			// assist entry to a message. Each element must be a dictionary to pass the cast in its
			// lambda.
			this.message_list = GetList<AllianceBbsWithPersonInfo>(dict, "message_list", (o) => new AllianceBbsWithPersonInfo((Dictionary<String, object>)o));
			this.assist_list = GetList<AllianceBbsAssistInfo>(dict, "assist_list", (o) => new AllianceBbsAssistInfo((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			return "GetNextActivityListResponse(message_list=" + message_list + ", assist_list=" + assist_list + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// Both lists go through SerializeList under the same keys the constructor reads.
			return new Dictionary<String, object>() {
				{ "message_list", SerializeList<AllianceBbsWithPersonInfo>(message_list) },
				{ "assist_list", SerializeList<AllianceBbsAssistInfo>(assist_list) }
			};
		}
	  }
}
