/*
 * Wraps a list of OtherPerson entries under the person_list key, converting each between its
 * dictionary and typed form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetOldTimePersonListResponse : IDLiteBase
	{
		public List<OtherPerson> person_list;
		
		public GetOldTimePersonListResponse(List<OtherPerson> person_list)
		{
			this.person_list = person_list;
		}
		
		public GetOldTimePersonListResponse(Dictionary<String, object> dict)
		{
			// Every element must be a Dictionary<String, object>, since the lambda casts it before
			// constructing the OtherPerson.
			this.person_list = GetList<OtherPerson>(dict, "person_list", (o) => new OtherPerson((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			return "GetOldTimePersonListResponse(person_list=" + person_list + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			// Uses the same person_list key the constructor reads, through SerializeList.
			return new Dictionary<String, object>() {
				{ "person_list", SerializeList<OtherPerson>(person_list) }
			};
		}
	  }
}
