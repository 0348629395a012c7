/*
 * Groups a possession with item and reward lists, parsed from a dictionary and serialized back
 * under the same three keys.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShopDirectBuyResponse : IDLiteBase {
        public PersonPossession possession;
        public List<PersonItem> items;
        public List<PersonReward> rewards;

        public ShopDirectBuyResponse(PersonPossession possession, List<PersonItem> items, List<PersonReward> rewards) {
            this.possession = possession;
            this.items = items;
            this.rewards = rewards;
        }

        public ShopDirectBuyResponse(Dictionary<string, object> dict) {
            // possession is parsed without a null check, while the two lists go through GetList
            // with a converter that casts each element to a dictionary.
            possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
            items = GetList(dict, "items", o => new PersonItem((Dictionary<string, object>)o));
            rewards = GetList(dict, "rewards", o => new PersonReward((Dictionary<string, object>)o));
        }

        public override string ToString() {
            return "ShopDirectBuyResponse(possession=" + possession + ", items=" + items + ", rewards=" + rewards + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // possession.Serialize() is called directly, so a null possession throws
            // NullReferenceException here.
            var serialized = new Dictionary<string, object> {
                {"possession", possession.Serialize()},
                {"items", SerializeList(items)},
                {"rewards", SerializeList(rewards)},
			};
            return serialized;
        }
    }
}
