/*
 * One arena ranking row: a person, a rank, a score and an offset, read and written under the same
 * keys with the person as a nested dictionary.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class ArenaRanking : IDLiteBase {
	public OtherPerson person;
	public int rank;
	public int score;
	public int offset;

	public ArenaRanking (OtherPerson person, int rank, int score, int offset) {
		this.person = person;
		this.rank = rank;
		this.score = score;
		this.offset = offset;
	}

	public ArenaRanking (Dictionary<string, object> dict) {
		// person is parsed and serialized without a null check, so each row needs a person
		// sub-dictionary.
		person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
		rank = ParseInt(GetItem(dict, "rank"));
		score = ParseInt(GetItem(dict, "score"));
		offset = ParseInt(GetItem(dict, "offset"));
	}

	public override string ToString () {
		return "ArenaRanking(" +
			"person=" + person +
			", rank=" + rank +
			", score=" + score +
			", offset=" + offset +
			")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "person", person.Serialize() },
			{ "rank", rank },
			{ "score", score },
			{ "offset", offset },
		};
	}
}
}
