/*
 * Wraps a list of arena ranking entries under "rankings"; GetList builds each element from its
 * dictionary, and SerializeList writes them back.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class ArenaMyRankingListResponse : IDLiteBase {
	public List<ArenaRanking> rankings;

	public ArenaMyRankingListResponse (List<ArenaRanking> rankings) {
		this.rankings = rankings;
	}

	public ArenaMyRankingListResponse (Dictionary<string, object> dict) {
		rankings = GetList(dict, "rankings", o => new ArenaRanking((Dictionary<string, object>)o));
	}

	public override string ToString () {
		return "ArenaMyRankingListResponse(rankings=" + rankings +
")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "rankings", SerializeList(rankings) },
		};
	}
}
}
