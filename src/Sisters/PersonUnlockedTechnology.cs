using System.Collections.Generic;
using System;

namespace Sisters {
	/// <summary>
	/// A technology the player has unlocked, with a separate flag for whether it is active.
	/// </summary>
	[Serializable]
	public class PersonUnlockedTechnology : IDLiteBase {
		public int technology_m_id;
		public bool is_active;
		public PersonUnlockedTechnology(int technology_m_id, bool is_active) {
			this.technology_m_id = technology_m_id;
			this.is_active = is_active;
		}
		/// <summary>
		/// is_active is parsed with ParseBool; the id is an int.
		/// </summary>
		public PersonUnlockedTechnology(Dictionary<string, object> dict) {
			this.technology_m_id = ParseInt(GetItem(dict, "technology_m_id"));
			this.is_active = ParseBool(GetItem(dict, "is_active"));
		}
		public override string ToString() {
			return "PersonUnlockedTechnology(technology_m_id=" + technology_m_id + ", is_active=" + is_active + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "technology_m_id", technology_m_id },
				{ "is_active", is_active },
			};
		}
	}
}
