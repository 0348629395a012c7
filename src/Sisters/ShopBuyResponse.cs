/*
 * Bundles several results of a shop purchase into one object, built either from ready values or
 * from a decoded dictionary, and turned back into a dictionary with the same keys. Nested objects
 * are parsed by their own dictionary constructors and lists by GetList with a per-element
 * converter; Serialize mirrors this with each object's Serialize or SerializeList. alliance is the
 * one nested object checked for null, while possession is parsed and serialized without a check.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShopBuyResponse : IDLiteBase {
        public List<PersonLimitedCommodityCounter> limited_commodity_counters;
        public List<AllianceLimitedCommodityCounter> alliance_limited_commodity_counters;
        public PersonPossession possession;
        public List<PersonItem> items;
        public List<PersonReward> rewards;
        public PrivateAlliance alliance;
        public List<int> alliance_owning_emblems;
        public List<PersonObjectiveStatistic> objective_statistics;

        /// <summary>
        /// The given references are stored directly, so the lists stay shared with the caller
        /// rather than copied.
        /// </summary>
        public ShopBuyResponse(List<PersonLimitedCommodityCounter> limited_commodity_counters, List<AllianceLimitedCommodityCounter> alliance_limited_commodity_counters, PersonPossession possession, List<PersonItem> items, List<PersonReward> rewards, PrivateAlliance alliance, List<int> alliance_owning_emblems, List<PersonObjectiveStatistic> objective_statistics) {
            this.limited_commodity_counters = limited_commodity_counters;
            this.alliance_limited_commodity_counters = alliance_limited_commodity_counters;
            this.possession = possession;
            this.items = items;
            this.rewards = rewards;
            this.alliance = alliance;
            this.alliance_owning_emblems = alliance_owning_emblems;
            this.objective_statistics = objective_statistics;
        }

        public ShopBuyResponse(Dictionary<string, object> dict) {
            limited_commodity_counters = GetList(dict, "limited_commodity_counters", o => new PersonLimitedCommodityCounter((Dictionary<string, object>)o));
            alliance_limited_commodity_counters = GetList(dict, "alliance_limited_commodity_counters", o => new AllianceLimitedCommodityCounter((Dictionary<string, object>)o));
            // Unlike alliance below, possession has no null check, so its entry must hold a
            // dictionary for the nested constructor.
            possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
            items = GetList(dict, "items", o => new PersonItem((Dictionary<string, object>)o));
            rewards = GetList(dict, "rewards", o => new PersonReward((Dictionary<string, object>)o));
            // A null alliance entry gives a null field; otherwise the same entry is fetched a
            // second time and parsed.
            alliance = (GetItem(dict, "alliance") == null)? null : new PrivateAlliance((Dictionary<string, object>)GetItem(dict, "alliance"));
            // Emblems are plain ints, so each element goes through ParseInt rather than a nested
            // constructor.
            alliance_owning_emblems = GetList(dict, "alliance_owning_emblems", o => ParseInt(o));
            objective_statistics = GetList(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, object>)o));
        }

        public override string ToString() {
            // The lists are concatenated directly, so they show as their type name rather than
            // their elements.
            return "ShopBuyResponse(limited_commodity_counters=" + limited_commodity_counters + ", alliance_limited_commodity_counters=" + alliance_limited_commodity_counters + ", possession=" + possession + ", items=" + items + ", rewards=" + rewards + ", alliance=" + alliance + ", alliance_owning_emblems=" + alliance_owning_emblems + ", objective_statistics=" + objective_statistics + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // alliance_owning_emblems is placed as the same List<int> object rather than through
            // SerializeList, since its elements are already ints.
            var serialized = new Dictionary<string, object> {
                {"limited_commodity_counters", SerializeList(limited_commodity_counters)},
                {"alliance_limited_commodity_counters", SerializeList(alliance_limited_commodity_counters)},
                {"possession", possession.Serialize()},
                {"items", SerializeList(items)},
                {"rewards", SerializeList(rewards)},
                {"alliance", alliance == null? null : alliance.Serialize()},
                {"alliance_owning_emblems", alliance_owning_emblems},
                {"objective_statistics", SerializeList(objective_statistics)},
			};
            return serialized;
        }
    }
}
