/*
 * Bundles a revenge record with its rival person and, when present, the rival's alliance and the
 * challenging person. The revenge and rival person are required sub-dictionaries. The alliance and
 * the challenger may be null and are skipped when reading and writing alike.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceRevengeListInfo : IDLiteBase {
	public AllianceRevenge revenge;
	public OtherPerson rival_person;
	public OtherAlliance rival_alliance;
	public OtherPerson challenge_person;

	public AllianceRevengeListInfo (AllianceRevenge revenge, OtherPerson rival_person, OtherAlliance rival_alliance, OtherPerson challenge_person) {
		this.revenge = revenge;
		this.rival_person = rival_person;
		this.rival_alliance = rival_alliance;
		this.challenge_person = challenge_person;
	}

	public AllianceRevengeListInfo (Dictionary<string, object> dict) {
		revenge = new AllianceRevenge((Dictionary<string, object>)GetItem(dict, "revenge"));
		rival_person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "rival_person"));
		// A null entry leaves the field null instead of building an object; GetItem is called
		// twice for the same key, once for the check and once for the cast.
		rival_alliance = GetItem(dict, "rival_alliance") == null ? null : new OtherAlliance((Dictionary<string, object>)GetItem(dict, "rival_alliance"));
		challenge_person = GetItem(dict, "challenge_person") == null ? null : new OtherPerson((Dictionary<string, object>)GetItem(dict, "challenge_person"));
	}

	public override string ToString () {
		return "AllianceRevengeListInfo(" +
			"revenge=" + revenge +
			", rival_person=" + rival_person +
			", rival_alliance=" + rival_alliance +
			", challenge_person=" + challenge_person +
			")";
	}

	/// <summary>
	/// rival_alliance and challenge_person are written as null when unset, so the output still has
	/// both keys; revenge and rival_person are serialized without a check.
	/// </summary>
	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "revenge", revenge.Serialize() },
			{ "rival_person", rival_person.Serialize() },
			{ "rival_alliance", rival_alliance == null ? null : rival_alliance.Serialize() },
			{ "challenge_person", challenge_person == null ? null : challenge_person.Serialize() },
		};
	}
}
}
