/*
 * Wraps a single AllianceRevenge record under the "alliance_revenge" key, converting it to and
 * from a nested dictionary.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceRevengeInfoResponse : IDLiteBase {
	public AllianceRevenge alliance_revenge;

	public AllianceRevengeInfoResponse (AllianceRevenge alliance_revenge) {
		this.alliance_revenge = alliance_revenge;
	}

	/// <summary>
	/// The nested dictionary goes through AllianceRevenge's dictionary constructor, so that
	/// constructor's parsing rules apply to everything inside it.
	/// </summary>
	public AllianceRevengeInfoResponse (Dictionary<string, object> dict) {
		alliance_revenge = new AllianceRevenge((Dictionary<string, object>)GetItem(dict, "alliance_revenge"));
	}

	public override string ToString () {
		return "AllianceRevengeInfoResponse(alliance_revenge=" + alliance_revenge + ")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "alliance_revenge", alliance_revenge.Serialize() },
		};
	}
}
}
