/*
 * Holds one alliance member's record: the member's person data, four resource amounts,
 * contribution and assist counters, and the join and last-assist-request times. It is built either
 * field by field or from a string-keyed dictionary, and Serialize writes the same keys back with
 * the person as a nested dictionary. IsMe compares the person's ID with the current player's ID,
 * and UpdateMyProfile relies on that check to refresh only the player's own entry.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceMemberWithPersonInfo : IDLiteBase {
	public OtherPerson person;
	public int food;
	public int stone;
	public int wood;
	public int gold;
	public int contributed_alliance_point;
	public int member_assist_count;
	public int member_assisted_count;
	/// <summary>
	/// Unlike joined_at this is nullable; Serialize writes the value as it stands, so a null goes
	/// back out as null.
	/// </summary>
	public long? last_assist_requested_at;
	public long joined_at;
	
	public AllianceMemberWithPersonInfo (OtherPerson person, int food, int stone, int wood, int gold, int contributed_alliance_point, int member_assist_count, int member_assisted_count, long? last_assist_requested_at, long joined_at) {
		this.person = person;
		this.food = food;
		this.stone = stone;
		this.wood = wood;
		this.gold = gold;
		this.contributed_alliance_point = contributed_alliance_point;
		this.member_assist_count = member_assist_count;
		this.member_assisted_count = member_assisted_count;
		this.last_assist_requested_at = last_assist_requested_at;
		this.joined_at = joined_at;
	}
	
	public AllianceMemberWithPersonInfo (Dictionary<string, object> dict) {
		// The value under "person" is cast straight to a dictionary, so any other type stored
		// there throws InvalidCastException.
		person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
		food = ParseInt(GetItem(dict, "food"));
		stone = ParseInt(GetItem(dict, "stone"));
		wood = ParseInt(GetItem(dict, "wood"));
		gold = ParseInt(GetItem(dict, "gold"));
		contributed_alliance_point = ParseInt(GetItem(dict, "contributed_alliance_point"));
		member_assist_count = ParseInt(GetItem(dict, "member_assist_count"));
		member_assisted_count = ParseInt(GetItem(dict, "member_assisted_count"));
		last_assist_requested_at = ParseNullableLong(GetItem(dict, "last_assist_requested_at"));
		joined_at = ParseLong(GetItem(dict, "joined_at"));
	}
	
	public override string ToString () {
		return "AllianceMemberWithPersonInfo(" +
			"person=" + person +
			", food=" + food +
			", stone=" + stone +
			", wood=" + wood +
			", gold=" + gold +
			", contributed_alliance_point=" + contributed_alliance_point +
			", member_assist_count=" + member_assist_count +
			", member_assisted_count=" + member_assisted_count +
			", last_assist_requested_at=" + last_assist_requested_at +
			", joined_at=" + joined_at +
			")";
	}
	
	/// <summary>
	/// Uses the same keys the dictionary constructor reads; person is serialized without a null
	/// check, so it must be set.
	/// </summary>
	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "person", person.Serialize() },
			{ "food", food },
			{ "stone", stone },
			{ "wood", wood },
			{ "gold", gold },
			{ "contributed_alliance_point", contributed_alliance_point },
			{ "member_assist_count", member_assist_count },
			{ "member_assisted_count", member_assisted_count },
			{ "last_assist_requested_at", last_assist_requested_at },
			{ "joined_at", joined_at },
		};
	}

	public OtherPerson Member { get { return person; } }
	public int ContributedAlliancePoint { get { return contributed_alliance_point; } }
	public int MemberAssistCount { get { return member_assist_count; } }
	public int MemberAssistedCount { get { return member_assisted_count; } }
	public long? LastAssistRequestedAt { get { return last_assist_requested_at; } }
	public long Joined_at { get { return joined_at; } }

	/// <summary>
	/// Reads person.ID directly, so a null person throws NullReferenceException.
	/// </summary>
	public bool IsMe { get { return person.ID == DataModelImplements.G.playerService.ID; } }

	/// <summary>
	/// Returns at once for other members; for the player's own entry it overwrites the person's
	/// name, icon hero id and title id with the player service's current values, so the cached
	/// person matches the live profile.
	/// </summary>
	public void UpdateMyProfile () {
		if (!IsMe) {return;}

		// 地味に自分の名前を探す処理に時間がかかるので、IsMeチェックをかませて、自分のときだけ更新するようにしてみる
		person.name = DataModelImplements.G.playerService.Name;
		person.icon_hero_m_id = DataModelImplements.G.playerService.IconHeroMID;
		person.title_m_id = DataModelImplements.G.playerService.TitleID;
	}
}
}
