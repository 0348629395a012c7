/*
 * Same shape as ArenaMyRankingListResponse: a "rankings" list whose entries are converted one by
 * one to and from ArenaRanking through GetList and SerializeList.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class ArenaRankingListResponse : IDLiteBase {
	public List<ArenaRanking> rankings;

	public ArenaRankingListResponse (List<ArenaRanking> rankings) {
		this.rankings = rankings;
	}

	public ArenaRankingListResponse (Dictionary<string, object> dict) {
		rankings = GetList(dict, "rankings", o => new ArenaRanking((Dictionary<string, object>)o));
	}

	public override string ToString () {
		return "ArenaRankingListResponse(rankings=" + rankings +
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
