/*
 * Bundles a reward list, a PersonPossession and a soldier list, rebuilding each from its own
 * nested list or dictionary and writing each back the same way. The two lists go through GetList
 * and SerializeList. possession is a single nested object whose Serialize output is embedded
 * directly.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonUpdateTutorialProgressResponse : IDLiteBase {
		public List<PersonReward> rewards; // 報酬
		public PersonPossession possession;
		public List<PersonSoldier> soldiers;
		public PersonUpdateTutorialProgressResponse(List<PersonReward> rewards, PersonPossession possession, List<PersonSoldier> soldiers) {
			this.rewards = rewards;
			this.possession = possession;
			this.soldiers = soldiers;
		}
		public PersonUpdateTutorialProgressResponse(Dictionary<string, object> dict) {
			this.rewards = GetList<PersonReward>(dict, "rewards", o => new PersonReward((Dictionary<string, object>)o));
			// Unlike the two lists, possession is cast and constructed directly, so its entry must
			// be a dictionary.
			this.possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
			this.soldiers = GetList<PersonSoldier>(dict, "soldiers", o => new PersonSoldier((Dictionary<string, object>)o));
		}
		public override string ToString() {
			return "PersonUpdateTutorialProgressResponse(rewards=" + rewards + ", possession=" + possession + ", soldiers=" + soldiers + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "rewards", SerializeList(rewards) },
				{ "possession", possession.Serialize() },
				{ "soldiers", SerializeList(soldiers) },
			};
		}
	}
}
