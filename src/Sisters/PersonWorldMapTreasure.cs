/*
 * Records one world map treasure entry: a long id, a person id, a campaign category, and the
 * element type and amount of a game element. It converts the entry to and from a string-keyed
 * dictionary.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonWorldMapTreasure : IDLiteBase {
		public long id;
		public int person_id;
		public int campaign_category_id;
		public GameElementType game_element_type;
		public int amount;
		public PersonWorldMapTreasure(long id, int person_id, int campaign_category_id, GameElementType game_element_type, int amount) {
			this.id = id;
			this.person_id = person_id;
			this.campaign_category_id = campaign_category_id;
			this.game_element_type = game_element_type;
			this.amount = amount;
		}
		public PersonWorldMapTreasure(Dictionary<string, object> dict) {
			// id is parsed with ParseLong while person_id uses ParseInt, matching their different
			// field types.
			this.id = ParseLong(GetItem(dict, "id"));
			this.person_id = ParseInt(GetItem(dict, "person_id"));
			this.campaign_category_id = ParseInt(GetItem(dict, "campaign_category_id"));
			// The element type travels as its int value and is cast back without a range check, so
			// an unknown number stays as an undefined GameElementType value.
			this.game_element_type = (GameElementType)ParseInt(GetItem(dict, "game_element_type"));
			this.amount = ParseInt(GetItem(dict, "amount"));
		}
		public override string ToString() {
			return "PersonWorldMapTreasure(id=" + id + ", person_id=" + person_id + ", campaign_category_id=" + campaign_category_id + ", game_element_type=" + game_element_type + ", amount=" + amount + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "id", id },
				{ "person_id", person_id },
				{ "campaign_category_id", campaign_category_id },
				{ "game_element_type", (int)game_element_type },
				{ "amount", amount },
			};
		}
	}
}
