/*
 * Covers friend battles: sending and cancelling invitations, reporting a battle's end by
 * disconnect or by normal finish, and refreshing the results exposed as ResultList.
 */
using System.Collections.Generic;
using System;

namespace DataModel
{
    public interface IFriendBattleService
    {
        IList<ISyncBattleResult> ResultList { get; }

        void SendInvitation(string roomName, string inviteMessage, Action onResponse, Action onInviteFailed, Action onInvalidMessage);
        void CancelInvitation(int personId, long invitedTime, Action onResponse);
        void ReportFriendBattleFinishByDisconnect();
        void ReportFriendBattleFinishByMyDisconnect(Action callback);
        bool ReportFriendBattleFinish(Sisters.BattleFinishReason finishType, Action callback);
        void RefreshFriendBattleResults(Action callback);
    }
}
