/*
 * Declares the client calls for alliances: reading your own and other alliances, founding,
 * configuring and dissolving one, invitations, join applications, expulsion and leadership
 * transfer, resource contribution, scout search, the message board and activity feed, rankings,
 * and revenge battles. Each method returns void and passes its result to an Action argument
 * instead of returning it. All but four methods also take a Dictionary from ErrorCode to Action,
 * so a caller can attach a separate handler for each error code it wants to handle.
 */
using System.Collections.Generic;
using Sisters;
using System;

namespace DataModelRemote
{
    public interface IAllianceServiceRemote
    {
        /// <summary>
        /// The List&lt;int&gt; preAchievedIds parameter also appears on EstablishAlliance,
        /// ContributeToAlliance, SendBbsMessage, AssistAllianceMember and CallRevengeFinish.
        /// </summary>
        void GetAllianceInfo(List<int> preAchievedIds, Action<GetAllianceInfoResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// TreasureRequest, ReceiveTreasure and GetVisitorsInfo take only a success callback and no
        /// error dictionary.
        /// </summary>
        void TreasureRequest(int target_person_id, Action<TreasureRequestRequestResponse> callback);
        void ReceiveTreasure(int target_person_id, Action<ReceiveTreasureRequestResponse> callback);
        void GetVisitorsInfo(Action<GetVisitorListResponse> callback);
        /// <summary>
        /// Other alliances are identified by a long id, while people (target_person_id,
        /// to_person_id, applicant_id) are identified by int.
        /// </summary>
        void GetOtherAllianceInfo(long id, Action<GetOtherAllianceInfoResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetOtherAllianceMemberInfo(long id, Action<GetOtherAllianceMemberResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// Founding takes every setting in one call, including the style, motivation, comment and
        /// country values that AllianceConfiguration and AllianceScoutConfiguration also take.
        /// </summary>
        void EstablishAlliance(string alliance_name, bool auto_join, bool is_scouting, AlliancePlayStyle play_style, AlliancePlayMotivation play_motivation, string public_comment, string alliance_comment, int country_m_id, List<int> preAchievedIds, Action<EstablishAllianceResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void DissolveAlliance(Action callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// auto_join, alliance_emblem_m_id and country_m_id are nullable value types and the two
        /// strings are references, so a caller can pass null for any of the five.
        /// </summary>
        void AllianceConfiguration(bool? auto_join, string alliance_name, string public_comment, int? alliance_emblem_m_id, int? country_m_id, Action callback, Dictionary<ErrorCode, Action> errorCallback);
        void SendInvite(int to_person_id, Action callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// SendJoinApplication targets a long alliance id, and AcceptJoinApplication and
        /// RejectJoinApplication take the int applicant_id.
        /// </summary>
        void SendJoinApplication(long to_alliance_id, Action<SendJoinApplicationResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void AcceptJoinApplication(int applicant_id, Action<AcceptJoinApplicationResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void RejectJoinApplication(int applicant_id, Action callback, Dictionary<ErrorCode, Action> errorCallback);
        void WithdrawJoinApplication(Action callback, Dictionary<ErrorCode, Action> errorCallback);
        void LeaveAlliance(Action callback, Dictionary<ErrorCode, Action> errorCallback);
        void ExpelAllianceMember(int target_person_id, Action callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetAllianceJoinApplicationList(Action<GetAllianceJoinApplicationListResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void TransferLeadership(int target_person_id, Action<TransferLeadershipResponse> callback, Dictionary<ErrorCode, Action> errorCallback);

        /// <summary>
        /// Each of the four resources is a separate int, and the signature sets no bound on any of
        /// them.
        /// </summary>
        void ContributeToAlliance(int food, int wood, int gold, int stone, List<int> preAchievedIds, Action<ContributeToAllianceResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void AllianceScoutConfiguration(bool is_scouting, AlliancePlayStyle? play_style, AlliancePlayMotivation? play_motivation, string scout_comment, Action callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// Scout board pages are requested by the long scout_id passed in, and all three filters
        /// are nullable so that any of them can be left unset.
        /// </summary>
        void GetNextAllianceScoutBoard(long scout_id, AlliancePlayStyle? play_style, AlliancePlayMotivation? play_motivation, bool? auto_join, Action<GetNextAllianceScoutBoardResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetAllianceScoutByAllianceName(long scout_id, string alliance_name, Action<GetAllianceScoutByAllianceNameResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// The board and the activity list both page by a long message_id, the same way the scout
        /// board pages by scout_id.
        /// </summary>
        void GetNextBbsMessageList(long message_id, Action<GetNextBbsMessageListResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetNextActivityList(long message_id, Action<GetNextActivityListResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// activity_id is typed as the AllianceActivity enum, and resource is a nullable
        /// GameElementType next to a non-nullable int amount.
        /// </summary>
        void SendBbsMessage(string message, AllianceActivity activity_id, GameElementType? resource, int amount, List<int> preAchievedIds, Action<SendBbsMessageResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void DeleteBbsMessage(long message_id, Action<DeleteBbsMessageResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void AssistAllianceMember(long message_id, List<int> preAchievedIds, Action<AssistAllianceMemberResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// GetAllianceRankingList takes an explicit start and page_count, while
        /// GetMyAllianceRankingList takes no start, only page_count and padding_page.
        /// </summary>
        void GetAllianceRankingList(int start, int page_count, Action<GetAllianceRankingListResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetMyAllianceRankingList(int page_count, int padding_page, Action<GetMyAllianceRankingListResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void GetRevengeList(Action<GetAllianceRevengeListResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// CallRevengeInfo is the only revenge call without an error dictionary.
        /// </summary>
        void CallRevengeInfo(long revenge_id, Action<AllianceRevengeInfoResponse> onResponse);
        /// <summary>
        /// Start and finish both take revenge_id. Start adds the map and used item ids, and finish
        /// adds the finish reason, a long damageRatio, the sortie soldiers and preAchievedIds.
        /// </summary>
        void CallRevengeStart(long revenge_id, int map_id, IList<int> used_items, Action<AllianceRevengeStartResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void CallRevengeFinish(long revenge_id, BattleFinishReason finishReason, long damageRatio, IList<SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<AllianceRevengeFinishResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
    }
}
