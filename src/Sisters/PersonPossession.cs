/*
 * Holds a player's owned currencies, resources, bonus and point counters as ten int fields, and
 * converts them to and from a string-keyed dictionary. Every field is read with ParseInt under a
 * key equal to its field name. Serialize writes those same keys back, so a dictionary from
 * Serialize carries every key the dictionary constructor reads.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonPossession : IDLiteBase {
		public int money;
		public int social_point;
		public int wood;
		public int stone;
		public int gold;
		public int food;
		public int merge_success_bonus;
		/// <summary>
		/// Civilization points are kept as two separate running counts, one obtained and one
		/// consumed; nothing in this class derives a remaining balance from them.
		/// </summary>
		public int obtained_civilization_point;
		public int consumed_civilization_point;
		public int proof_point;

		/// <summary>
		/// All ten parameters are int, so swapping two arguments still compiles; callers must keep
		/// the order of this parameter list.
		/// </summary>
		public PersonPossession(int money, int social_point, int wood, int stone, int gold, int food, int merge_success_bonus, int obtained_civilization_point, int consumed_civilization_point, int proof_point) {
			this.money = money;
			this.social_point = social_point;
			this.wood = wood;
			this.stone = stone;
			this.gold = gold;
			this.food = food;
			this.merge_success_bonus = merge_success_bonus;
			this.obtained_civilization_point = obtained_civilization_point;
			this.consumed_civilization_point = consumed_civilization_point;
			this.proof_point = proof_point;
		}

		/// <summary>
		/// A new field has to be added here, in Serialize and in ToString, or it will not carry
		/// through a dictionary round trip.
		/// </summary>
		public PersonPossession(Dictionary<string, object> dict) {
			this.money = ParseInt(GetItem(dict, "money"));
			this.social_point = ParseInt(GetItem(dict, "social_point"));
			this.wood = ParseInt(GetItem(dict, "wood"));
			this.stone = ParseInt(GetItem(dict, "stone"));
			this.gold = ParseInt(GetItem(dict, "gold"));
			this.food = ParseInt(GetItem(dict, "food"));
			this.merge_success_bonus = ParseInt(GetItem(dict, "merge_success_bonus"));
			this.obtained_civilization_point = ParseInt(GetItem(dict, "obtained_civilization_point"));
			this.consumed_civilization_point = ParseInt(GetItem(dict, "consumed_civilization_point"));
			this.proof_point = ParseInt(GetItem(dict, "proof_point"));
		}

		public override string ToString() {
			return "PersonPossession(money=" + money + ", social_point=" + social_point + ", wood=" + wood + ", stone=" + stone + ", gold=" + gold + ", food=" + food + ", merge_success_bonus=" + merge_success_bonus + ", obtained_civilization_point=" + obtained_civilization_point + ", consumed_civilization_point=" + consumed_civilization_point + ", proof_point=" + proof_point + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "money", money },
				{ "social_point", social_point },
				{ "wood", wood },
				{ "stone", stone },
				{ "gold", gold },
				{ "food", food },
				{ "merge_success_bonus", merge_success_bonus },
				{ "obtained_civilization_point", obtained_civilization_point },
				{ "consumed_civilization_point", consumed_civilization_point },
				{ "proof_point", proof_point },
			};
		}
	}
}
