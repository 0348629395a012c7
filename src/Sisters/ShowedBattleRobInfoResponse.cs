/*
 * Carries an optional BattleRobInformation under "battle_rob_info", parsed from a dictionary and
 * written to one.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShowedBattleRobInfoResponse : IDLiteBase {
        public BattleRobInformation battle_rob_info;

        public ShowedBattleRobInfoResponse(BattleRobInformation battle_rob_info) {
            this.battle_rob_info = battle_rob_info;
        }

        public ShowedBattleRobInfoResponse(Dictionary<string, object> dict) {
            // A null entry leaves the field null; otherwise the entry is fetched again and parsed
            // by BattleRobInformation's dictionary constructor.
            battle_rob_info = (GetItem(dict, "battle_rob_info") == null)? null : new BattleRobInformation((Dictionary<string, object>)GetItem(dict, "battle_rob_info"));
        }

        public override string ToString() {
            return "ShowedBattleRobInfoResponse(battle_rob_info=" + battle_rob_info + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // A null field is written as a null value, so the key stays present either way.
            var serialized = new Dictionary<string, object> {
                {"battle_rob_info", battle_rob_info == null? null : battle_rob_info.Serialize()},
			};
            return serialized;
        }
    }
}
