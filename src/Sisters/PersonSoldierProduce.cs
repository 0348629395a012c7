/*
 * Describes a soldier production entry at one building: the soldier type, the total and remaining
 * numbers, the ready time, four resource amounts and a period. It converts all of them to and from
 * a string-keyed dictionary. ready_at is the only long field; every other field is an int parsed
 * with ParseInt.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonSoldierProduce : IDLiteBase {
		public int building_id;
		public int soldier_m_id;
		public int number;
		/// <summary>
		/// Kept as a count separate from number; nothing in this class updates it or checks it
		/// against number.
		/// </summary>
		public int remaining_number;
		public long ready_at;
		public int food;
		public int wood;
		public int stone;
		public int gold;
		public int period;
		/// <summary>
		/// Nine of the ten positional parameters are int, so argument order must follow this list
		/// exactly; passing food and wood swapped would still compile.
		/// </summary>
		public PersonSoldierProduce(int building_id, int soldier_m_id, int number, int remaining_number, long ready_at, int food, int wood, int stone, int gold, int period) {
			this.building_id = building_id;
			this.soldier_m_id = soldier_m_id;
			this.number = number;
			this.remaining_number = remaining_number;
			this.ready_at = ready_at;
			this.food = food;
			this.wood = wood;
			this.stone = stone;
			this.gold = gold;
			this.period = period;
		}
		public PersonSoldierProduce(Dictionary<string, object> dict) {
			this.building_id = ParseInt(GetItem(dict, "building_id"));
			this.soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
			this.number = ParseInt(GetItem(dict, "number"));
			this.remaining_number = ParseInt(GetItem(dict, "remaining_number"));
			this.ready_at = ParseLong(GetItem(dict, "ready_at"));
			this.food = ParseInt(GetItem(dict, "food"));
			this.wood = ParseInt(GetItem(dict, "wood"));
			this.stone = ParseInt(GetItem(dict, "stone"));
			this.gold = ParseInt(GetItem(dict, "gold"));
			this.period = ParseInt(GetItem(dict, "period"));
		}
		public override string ToString() {
			return "PersonSoldierProduce(building_id=" + building_id + ", soldier_m_id=" + soldier_m_id + ", number=" + number + ", remaining_number=" + remaining_number + ", ready_at=" + ready_at + ", food=" + food + ", wood=" + wood + ", stone=" + stone + ", gold=" + gold + ", period=" + period + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "building_id", building_id },
				{ "soldier_m_id", soldier_m_id },
				{ "number", number },
				{ "remaining_number", remaining_number },
				{ "ready_at", ready_at },
				{ "food", food },
				{ "wood", wood },
				{ "stone", stone },
				{ "gold", gold },
				{ "period", period },
			};
		}
	}
}
