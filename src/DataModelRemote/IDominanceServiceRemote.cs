/*
 * Declares dominance calls for info, marking the tutorial read, a battle start and finish pair,
 * and several ranking reads for a person, an alliance and members. Each call takes a dictionary of
 * ErrorCode handlers.
 */
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
    public interface IDominanceServiceRemote
    {
        void CallGetDominanceInfo(Action<DominanceGetDominanceInfoResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallReadTutorial(Action onResponse, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// revengeId is a plain long and not nullable, so every start passes some value. The rival
        /// here is a long, but CallRivalAllianceTotalRank takes an int.
        /// </summary>
        void CallStartBattle(long rivalPersonId, int map_id, IList<int> used_items, List<int> preAchievedIds, long revengeId, Action<DominanceStartBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// Besides the finish reason and damage ratio, finish sends a score for each
        /// DominanceEvaluationAxis as an IDictionary to int.
        /// </summary>
        void CallFinishBattle(BattleFinishReason finishedReason, long damageRatio, IDictionary<DominanceEvaluationAxis, int> evaluationParams, IList<SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<DominanceFinishBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// The two "my" ranking calls take only the award type, while the full lists take an
        /// offset, and the personal list also takes a divisionId.
        /// </summary>
        void CallMyRanking(DominanceRankingAwardType awardType, Action<DominanceMyRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallMyAllianceRanking(DominanceRankingAwardType awardType, Action<DominanceMyAllianceRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallRanking(int divisionId, DominanceRankingAwardType awardType, int offset, Action<DominanceRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallAllianceRanking(DominanceRankingAwardType awardType, int offset, Action<DominanceAllianceRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallMemberRanking(DominanceRankingAwardType awardType, Action<DominanceMemberRankingInfoResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);

        void CallRivalAllianceTotalRank(int rival_person_id, Action<DominanceRivalAllianceTotalRankResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
    }

}
