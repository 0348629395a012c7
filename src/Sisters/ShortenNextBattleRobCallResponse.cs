/*
 * Wraps one Changes object under the key "last_battle_rob_unix_change", parsing it from a
 * dictionary and writing it to one.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShortenNextBattleRobCallResponse : IDLiteBase {
        public Changes last_battle_rob_unix_change;

        public ShortenNextBattleRobCallResponse(Changes last_battle_rob_unix_change) {
            this.last_battle_rob_unix_change = last_battle_rob_unix_change;
        }

        public ShortenNextBattleRobCallResponse(Dictionary<string, object> dict) {
            // No null check: the cast value goes straight to the Changes constructor, and
            // Serialize later calls Serialize on the field, which throws if the field is null.
            last_battle_rob_unix_change = new Changes((Dictionary<string, object>)GetItem(dict, "last_battle_rob_unix_change"));
        }

        public override string ToString() {
            return "ShortenNextBattleRobCallResponse(last_battle_rob_unix_change=" + last_battle_rob_unix_change + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"last_battle_rob_unix_change", last_battle_rob_unix_change.Serialize()},
			};
            return serialized;
        }
    }
}
