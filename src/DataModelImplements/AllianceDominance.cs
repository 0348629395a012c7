/*
 * Wraps an alliance's dominance data. The ranking lookups call the remote dominance service and
 * pass one field of its reply to the callback. The alliance score is read locally from the
 * dominance info given to the base class.
 */
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelImplements {
    public class AllianceDominance : BaseDominanceData, IBattleSortiedSoldiersData, IBaseDominanceData, IAllianceDominance {
        public AllianceDominance(DominanceInfo dominanceInfo)
            : base(dominanceInfo) {
        }

        public void GetMyAllianceRanking(DominanceRankingAwardType award_type, Action<IList<DominanceAllianceRanking>> onResponse) {
            // An empty error-handler map is passed, so no per-error actions are supplied here. A
            // null onResponse means the reply is dropped.
            G.dominanceServiceRemote.CallMyAllianceRanking(award_type, (obj) => {
                if (onResponse != null) onResponse(obj.dominance_ranks);
            }, new global::System.Collections.Generic.Dictionary<ErrorCode, System.Action>());
        }

        public void GetMemberRanking(DominanceRankingAwardType award_type, Action<DominanceMemberRankingInfo> onResponse) {
            G.dominanceServiceRemote.CallMemberRanking(award_type, (obj) => {
                if (onResponse != null) onResponse(obj.member_ranking_info);
            }, new global::System.Collections.Generic.Dictionary<ErrorCode, System.Action>());
        }

        public int GetAllianceScore(DominanceRankingAwardType award_type) {
            // Returns the score of the first entry whose award type matches. With no match it
            // returns 0, so a missing entry looks the same as a stored score of 0.
            foreach (var info in DominanceInfo.alliance_scores) {
                if (info.award_type == award_type) return info.score;
            }

            return 0;
        }

        public void GetRivalAllianceTotalRank(int rival_person_id, Action<int> onResponse) {
            G.dominanceServiceRemote.CallRivalAllianceTotalRank(rival_person_id, (obj) => {
                if (onResponse != null) onResponse(obj.total_rank);
            }, new global::System.Collections.Generic.Dictionary<ErrorCode,global::System.Action>());
        }
    }
}
