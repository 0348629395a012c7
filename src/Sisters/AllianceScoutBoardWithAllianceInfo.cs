/*
 * Holds a scout-board entry: its id, the alliance attached to it and its creation time. Properties
 * expose the fields under other names, such as ScoutID for id.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceScoutBoardWithAllianceInfo : IDLiteBase {
	public long id;
	public OtherAlliance alliance;
	public long created_at;

	public AllianceScoutBoardWithAllianceInfo (long id, OtherAlliance alliance, long created_at) {
		this.id = id;
		this.alliance = alliance;
		this.created_at = created_at;
	}

	public AllianceScoutBoardWithAllianceInfo (Dictionary<string, object> dict) {
		id = ParseLong(GetItem(dict, "id"));
		// alliance is parsed without a null check, and Serialize calls alliance.Serialize()
		// unconditionally, so each entry is expected to carry alliance data.
		alliance = new OtherAlliance((Dictionary<string, object>)GetItem(dict, "alliance"));
		created_at = ParseLong(GetItem(dict, "created_at"));
	}

	public override string ToString () {
		return "AllianceScoutBoardWithAllianceInfo(" +
			"id=" + id +
			", alliance=" + alliance +
			", created_at=" + created_at +
			")";
	}
	
	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "id", id },
			{ "alliance", alliance.Serialize() },
			{ "created_at", created_at },
		};
	}

	public long ScoutID { get { return id; } }
	public OtherAlliance Alliance { get { return alliance; } }
	public long CreatedAt { get { return created_at; } }
}
}
