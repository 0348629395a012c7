/*
 * Wraps a list of scout board entries with alliance data under one key, in the same shape as
 * GetAllianceScoutByAllianceNameResponse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetNextAllianceScoutBoardResponse : IDLiteBase
	{
		public List<AllianceScoutBoardWithAllianceInfo> alliance_scout_board;
		
		public GetNextAllianceScoutBoardResponse(List<AllianceScoutBoardWithAllianceInfo> alliance_scout_board)
		{
			this.alliance_scout_board = alliance_scout_board;
		}
		
		public GetNextAllianceScoutBoardResponse(Dictionary<String, object> dict)
		{
			// The lambda casts each raw element to a dictionary before building the entry, so an
			// element of another type throws InvalidCastException.
			this.alliance_scout_board = GetList<AllianceScoutBoardWithAllianceInfo>(dict, "alliance_scout_board", (o) => new AllianceScoutBoardWithAllianceInfo((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			// The list prints as its type name, not its entries.
			return "GetNextAllianceScoutBoardResponse(alliance_scout_board=" + alliance_scout_board + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			return new Dictionary<String, object>() {
				{ "alliance_scout_board", SerializeList<AllianceScoutBoardWithAllianceInfo>(alliance_scout_board) }
			};
		}
	  }
}
