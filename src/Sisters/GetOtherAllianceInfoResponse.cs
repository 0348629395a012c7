/*
 * Wraps a single alliance, read from and written to the dictionary form under the alliance key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetOtherAllianceInfoResponse : IDLiteBase
	{
		public OtherAlliance alliance;
		
		public GetOtherAllianceInfoResponse(OtherAlliance alliance)
		{
			this.alliance = alliance;
		}
		
		public GetOtherAllianceInfoResponse(Dictionary<String, object> dict)
		{
			// Unlike the optional alliance entries elsewhere, this one has no null test, and
			// Serialize calls alliance.Serialize() directly, so the entry is required.
			this.alliance = new OtherAlliance((Dictionary<String, object>)GetItem(dict, "alliance"));
		}
		
		public override string ToString()
		{
			return "GetOtherAllianceInfoResponse(alliance=" + alliance + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			return new Dictionary<String, object>() {
				{ "alliance", alliance.Serialize() }
			};
		}
	  }
}
