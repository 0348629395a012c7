/*
 * Carries a started revenge battle's id, its soldier losses and the ids of the items used. GetList
 * builds both lists element by element, turning soldier entries into objects and item entries into
 * ints.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceRevengeStartResponse : IDLiteBase {
	public long battle_id;
	public List<BattleDecreaseSoldier> decrease_soldiers;
	public List<int> used_items;

	public AllianceRevengeStartResponse (long battle_id, List<BattleDecreaseSoldier> decrease_soldiers, List<int> used_items) {
		this.battle_id = battle_id;
		this.decrease_soldiers = decrease_soldiers;
		this.used_items = used_items;
	}

	public AllianceRevengeStartResponse (Dictionary<string, object> dict) {
		battle_id = ParseLong(GetItem(dict, "battle_id"));
		// Each soldier element is cast to a dictionary and wrapped; each item element goes through
		// ParseInt.
		decrease_soldiers = GetList(dict, "decrease_soldiers", o => new BattleDecreaseSoldier((Dictionary<string, object>)o));
		used_items = GetList(dict, "used_items", o => ParseInt(o));
	}

	/// <summary>
	/// The lists are concatenated directly, so the text shows the List type name rather than the
	/// elements.
	/// </summary>
	public override string ToString () {
		return "AllianceRevengeStartResponse(" +
			"battle_id=" + battle_id +
			", decrease_soldiers=" + decrease_soldiers +
			", used_items=" + used_items +
			")";
	}

	/// <summary>
	/// Soldier losses go back through SerializeList as dictionaries, while used_items is put in as
	/// the very List&lt;int&gt; this response holds.
	/// </summary>
	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "battle_id", battle_id },
			{ "decrease_soldiers", SerializeList(decrease_soldiers) },
			{ "used_items", used_items },
		};
	}
}
}
