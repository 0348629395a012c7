/*
 * Stores an alliance's id, rank, offset and point as plain values, read from and written back to a
 * string-keyed dictionary under the same four keys; the properties only expose the fields.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceRank : IDLiteBase {
	public long id;
	public int rank;
	public int offset;

	public int point;

	public AllianceRank (long id, int rank, int offset, int point) {
		this.id = id;
		this.rank = rank;
		this.offset = offset;
		this.point = point;
	}

	/// <summary>
	/// id is parsed with ParseLong and the other three with ParseInt, matching the field types.
	/// </summary>
	public AllianceRank (Dictionary<string, object> dict) {
		id = ParseLong(GetItem(dict, "id"));
		rank = ParseInt(GetItem(dict, "rank"));
		offset = ParseInt(GetItem(dict, "offset"));
		point = ParseInt(GetItem(dict, "point"));
	}

	public override string ToString () {
		return "AllianceRank(" +
			"id=" + id +
			", rank=" + rank +
			", offset=" + offset +
			", point=" + point +
			")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "id", id },
			{ "rank", rank },
			{ "offset", offset },
			{ "point", point },
		};
	}

	public long ID { get { return id; } }
	public int Rank { get { return rank; } }
	public int Offset { get { return offset; } }
	public int Point { get { return point; } }
}
}
