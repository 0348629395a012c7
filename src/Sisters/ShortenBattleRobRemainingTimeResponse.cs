/*
 * Carries an optional BattleRobCandidate, converted to and from a dictionary under
 * "battle_rob_candidate", with null kept null in both directions.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShortenBattleRobRemainingTimeResponse : IDLiteBase {
        public BattleRobCandidate battle_rob_candidate;

        public ShortenBattleRobRemainingTimeResponse(BattleRobCandidate battle_rob_candidate) {
            this.battle_rob_candidate = battle_rob_candidate;
        }

        public ShortenBattleRobRemainingTimeResponse(Dictionary<string, object> dict) {
            // The entry is read twice, once for the null test and once for the cast, so a null
            // value gives a null field without calling the nested constructor.
            battle_rob_candidate = (GetItem(dict, "battle_rob_candidate") == null)? null : new BattleRobCandidate((Dictionary<string, object>)GetItem(dict, "battle_rob_candidate"));
        }

        public override string ToString() {
            return "ShortenBattleRobRemainingTimeResponse(battle_rob_candidate=" + battle_rob_candidate + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"battle_rob_candidate", battle_rob_candidate == null? null : battle_rob_candidate.Serialize()},
			};
            return serialized;
        }
    }
}
