/*
 * Describes one revenge record: the person, rival and optional challenger ids, the rival's battle
 * setup (deck, heroes, technologies, soldier losses), the rival as another person, a resource set
 * and a status. The dictionary constructor builds each nested object from its own sub-dictionary,
 * and Serialize turns each back into a sub-dictionary under the same key. The status travels as an
 * integer and is cast to and from the RevengeStatus enum.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceRevenge : IDLiteBase {
	public long id;
	public long created_at;
	public int person_id;
	public int rival_person_id;
	/// <summary>
	/// Nullable; ParseNullableInt's result is stored as is, and Serialize writes null back out when
	/// the value is null.
	/// </summary>
	public int? challenge_person_id;
	public BattleDeckDetails rival_deck_heroes;
	public BattleHeroes rival_heroes;
	public BattleTechnologies rival_technologies;
	public BattleDecreaseSoldiers rival_battle_decrease_soldier;
	public OtherPerson as_other_person;
	public ResourceSet resource_set;
	public RevengeStatus revenge_status;

	public AllianceRevenge (long id, long created_at, int person_id, int rival_person_id, int? challenge_person_id, BattleDeckDetails rival_deck_heroes, BattleHeroes rival_heroes, BattleTechnologies rival_technologies, BattleDecreaseSoldiers rival_battle_decrease_soldier, OtherPerson as_other_person, ResourceSet resource_set, RevengeStatus revenge_status) {
		this.id = id;
		this.created_at = created_at;
		this.person_id = person_id;
		this.rival_person_id = rival_person_id;
		this.challenge_person_id = challenge_person_id;
		this.rival_deck_heroes = rival_deck_heroes;
		this.rival_heroes = rival_heroes;
		this.rival_technologies = rival_technologies;
		this.rival_battle_decrease_soldier = rival_battle_decrease_soldier;
		this.as_other_person = as_other_person;
		this.resource_set = resource_set;
		this.revenge_status = revenge_status;
	}

	public AllianceRevenge (Dictionary<string, object> dict) {
		id = ParseLong(GetItem(dict, "id"));
		created_at = ParseLong(GetItem(dict, "created_at"));
		person_id = ParseInt(GetItem(dict, "person_id"));
		rival_person_id = ParseInt(GetItem(dict, "rival_person_id"));
		challenge_person_id = ParseNullableInt(GetItem(dict, "challenge_person_id"));
		// Unlike the nullable id above, these six nested objects are built without null checks,
		// and Serialize calls Serialize on each of them unconditionally, so every one of these
		// keys is expected to hold a sub-dictionary.
		rival_deck_heroes = new BattleDeckDetails((Dictionary<string, object>)GetItem(dict, "rival_deck_heroes"));
		rival_heroes = new BattleHeroes((Dictionary<string, object>)GetItem(dict, "rival_heroes"));
		rival_technologies = new BattleTechnologies((Dictionary<string, object>)GetItem(dict, "rival_technologies"));
		rival_battle_decrease_soldier = new BattleDecreaseSoldiers((Dictionary<string, object>)GetItem(dict, "rival_battle_decrease_soldier"));
		as_other_person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "as_other_person"));
		resource_set = new ResourceSet((Dictionary<string, object>)GetItem(dict, "resource_set"));
		// The int is cast without a range check, so an integer with no named RevengeStatus member
		// still yields a value, which ToString then prints as a number.
		revenge_status = (RevengeStatus)ParseInt(GetItem(dict, "revenge_status"));
	}

	public override string ToString () {
		return "AllianceRevenge(" +
			"id=" + id +
			", created_at=" + created_at +
			", person_id=" + person_id +
			", rival_person_id=" + rival_person_id +
			", challenge_person_id=" + challenge_person_id +
			", rival_deck_heroes=" + rival_deck_heroes +
			", rival_heroes=" + rival_heroes +
			", rival_technologies=" + rival_technologies +
			", rival_battle_decrease_soldier=" + rival_battle_decrease_soldier +
			", as_other_person=" + as_other_person +
			", resource_set=" + resource_set +
			", revenge_status=" + revenge_status +
			")";
	}

	/// <summary>
	/// The status is written as an int so the output uses the same numeric form the constructor
	/// reads.
	/// </summary>
	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "id", id },
			{ "created_at", created_at },
			{ "person_id", person_id },
			{ "rival_person_id", rival_person_id },
			{ "challenge_person_id", challenge_person_id },
			{ "rival_deck_heroes", rival_deck_heroes.Serialize() },
			{ "rival_heroes", rival_heroes.Serialize() },
			{ "rival_technologies", rival_technologies.Serialize() },
			{ "rival_battle_decrease_soldier", rival_battle_decrease_soldier.Serialize() },
			{ "as_other_person", as_other_person.Serialize() },
			{ "resource_set", resource_set.Serialize() },
			{ "revenge_status", (int)revenge_status },
		};
	}
}
}
