/*
 * Declares calls for real-time battles: sync and arena info, arena rankings, host and guest
 * starts, rival info, finishing arena and friend battles, friend battle invitations and result
 * info. Arena and friend battles each have three finish paths: a normal finish with the reason,
 * and two disconnect variants keyed by the long syncBattleId.
 */
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
    public interface ISyncBattleServiceRemote
    {
        void CallGetSyncInfo(Action<SyncGetSyncInfoResponse> onResponse);
        void CallGetArenaInfo(Action<SyncGetArenaInfoResponse> onResponse);
        void CallArenaRanking(int offset, Action<ArenaRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallArenaMyRanking(Action<ArenaMyRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);

        /// <summary>
        /// The host start has no syncBattleId, while the guest start takes one, alongside the same
        /// type, rival, map and arena class.
        /// </summary>
        void CallHostStart(BattleType battleType, int rivalPersonId, int mapId, ArenaClassType arenaClassType, Action<SyncStartBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallGuestStart(BattleType battleType, long syncBattleId, int rivalPersonId, int mapId, ArenaClassType arenaClassType, Action<SyncStartBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallGetRivalInfo(BattleType battleType, long syncBattleId, int rivalPersonId, Action<SyncGetRivalInfoResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);

        /// <summary>
        /// The plain disconnect variants take no callback, and the "MyDisconnect" variants take a
        /// plain Action.
        /// </summary>
        void CallArenaFinishByDisconnect(long syncBattleId);
        void CallArenaFinishByMyDisconnect(long syncBattleId, Action onResponse);
        /// <summary>
        /// Arena finish sends the sortie soldiers and preAchievedIds, while friend finish sends
        /// neither.
        /// </summary>
        void CallArenaFinish(long syncBattleId, BattleFinishReason finishType, IList<SortieSoldier> sortieSoldiers, List<int> preAchievedIds, Action<ArenaFinishBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);

        void CallFriendFinishByDisconnect(long syncBattleId);
        void CallFriendFinishByMyDisconnect(long syncBattleId, Action onResponse);
        void CallFriendFinish(long syncBattleId, BattleFinishReason finishType, Action<FriendFinishBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// Invitations are sent by a room name and message, and cancelled by an int personId and a
        /// long invitedTime.
        /// </summary>
        void CallSendFriendBattleInvitation(string roomName, string inviteMessage, Action onResponse, Dictionary<ErrorCode, Action> errorCallback);
        void CallCancelFriendBattleInvitation(int personId, long invitedTime, Action onResponse);

        void CallGetResultInfo(BattleType battleType, Action<SyncGetResultInfoResponse> onResponse);
    }
}
