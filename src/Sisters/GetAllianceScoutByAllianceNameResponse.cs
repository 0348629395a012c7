/*
 * Wraps a list of scout board entries with alliance data under one key.
 * GetNextAllianceScoutBoardResponse has the same field and key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters
{
	[Serializable]
	public class GetAllianceScoutByAllianceNameResponse : IDLiteBase
	{
		public List<AllianceScoutBoardWithAllianceInfo> alliance_scout_board;
		
		public GetAllianceScoutByAllianceNameResponse(List<AllianceScoutBoardWithAllianceInfo> alliance_scout_board)
		{
			this.alliance_scout_board = alliance_scout_board;
		}
		
		public GetAllianceScoutByAllianceNameResponse(Dictionary<String, object> dict)
		{
			// Every element must be a Dictionary<String, object>, because the lambda casts it
			// before building the AllianceScoutBoardWithAllianceInfo.
			this.alliance_scout_board = GetList<AllianceScoutBoardWithAllianceInfo>(dict, "alliance_scout_board", (o) => new AllianceScoutBoardWithAllianceInfo((Dictionary<String, object>)o));
		}
		
		public override string ToString()
		{
			// The list prints as its type name, not its contents.
			return "GetAllianceScoutByAllianceNameResponse(alliance_scout_board=" + alliance_scout_board + ")";
		}
		
		public override Dictionary<String, object> Serialize()
		{
			return new Dictionary<String, object>() {
				{ "alliance_scout_board", SerializeList<AllianceScoutBoardWithAllianceInfo>(alliance_scout_board) }
			};
		}
	  }
}
