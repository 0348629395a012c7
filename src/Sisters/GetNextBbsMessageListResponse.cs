/*
 * Holds a message list and an assist list in the same shape as GetNextActivityListResponse,
 * converting each element between its dictionary and typed form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetNextBbsMessageListResponse : IDLiteBase
	{
		public List<AllianceBbsWithPersonInfo> message_list;
		public List<AllianceBbsAssistInfo> assist_list;
		
		public GetNextBbsMessageListResponse(List<AllianceBbsWithPersonInfo> message_list, List<AllianceBbsAssistInfo> assist_list)
		{
			this.message_list = message_list;
			this.assist_list = assist_list;
		}
		
		public GetNextBbsMessageListResponse(Dictionary<String, object> dict)
		{
			// The lists are read separately, each element cast to a dictionary before wrapping. A
			// non-dictionary element throws at the cast.
			this.message_list = GetList<AllianceBbsWithPersonInfo>(dict, "message_list", (o) => new AllianceBbsWithPersonInfo((Dictionary<String, object>)o));
			this.assist_list = GetList<AllianceBbsAssistInfo>(dict, "assist_list", (o) => new AllianceBbsAssistInfo((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			return "GetNextBbsMessageListResponse(message_list=" + message_list + ", assist_list=" + assist_list + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// Writes both lists back through SerializeList under the keys the constructor reads,
			// so the output can be fed back to it.
			return new Dictionary<String, object>() {
				{ "message_list", SerializeList<AllianceBbsWithPersonInfo>(message_list) },
				{ "assist_list", SerializeList<AllianceBbsAssistInfo>(assist_list) }
			};
		}
	  }
}
