/*
 * Handles the client side of friend battles: sending and cancelling invitations and reporting a
 * battle's end or a disconnect for the battle id held by SyncBattleService. It also keeps the
 * latest list of friend-battle results. Each method forwards to the remote sync-battle API and
 * reacts in its callback.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelImplements
{
	public class FriendBattleService : IFriendBattleService
	{
		public FriendBattleService()
		{
			ResultList = new List<ISyncBattleResult>();
		}
		/// <summary>
		/// 戦績リストアイテム
		/// </summary>
		public IList<ISyncBattleResult> ResultList { get; private set; }

		/// <summary>
		/// 招待メッセージを送信（遅延ビート有）
		/// </summary>
		public void SendInvitation(string roomName, string inviteMessage, Action onResponse,
						Action onInviteFailed, Action onInvalidMessage)
		{
			// Only these two server errors reach the caller's handlers.
			var errorDefinition = new Dictionary<ErrorCode, Action>()
			{
				{ ErrorCode.FRIEND_BATTLE_INVITE_FAILED,        onInviteFailed  },
				{ ErrorCode.FRIEND_BATTLE_INVALID_INVITE_MESSAGE,   onInvalidMessage    }
			};
			G.syncBattleServiceRemote.CallSendFriendBattleInvitation(roomName, inviteMessage,
										onResponse, errorDefinition);
		}

		/// <summary>
		/// 招待を取消（遅延ビート有）
		/// </summary>
		public void CancelInvitation(int personId, long invitedTime, Action onResponse)
		{
			G.syncBattleServiceRemote.CallCancelFriendBattleInvitation(personId, invitedTime, onResponse);
		}

		/// フレンドバトルの切断報告
		public void ReportFriendBattleFinishByDisconnect()
		{
			// Sends the current id as is, so a report made before any start response sends -1.
			long battleId = G.syncBattleService.CurrentBattleId;
			G.syncBattleServiceRemote.CallFriendFinishByDisconnect(battleId);
		}

		/// フレンドバトルの自分切断報告
		public void ReportFriendBattleFinishByMyDisconnect(Action callback)
		{
			long battleId = G.syncBattleService.CurrentBattleId;
			G.syncBattleServiceRemote.CallFriendFinishByMyDisconnect(battleId, callback);
		}

		/// フレンドバトルのFinishレスポンス
		public bool ReportFriendBattleFinish(BattleFinishReason finishType, Action callback)
		{
			var syncService = G.syncBattleService;
			long battleId = syncService.CurrentBattleId;
			// Returns false without a request when no battle is running; true means the request
			// was sent, not that it succeeded.
			if(battleId < 1)
				return false;

			G.syncBattleServiceRemote.CallFriendFinish(battleId, finishType, delegate(FriendFinishBattleResponse obj)
			{
				// シンクバトルのconfigによって成功失敗が決まるので、それを登録しておく。
				G.syncBattleService.InitSyncBattleConfig(obj.config);
				if(callback != null)
					callback();
			}, new Dictionary<ErrorCode, Action>());

			return true;
		}

		// フレンドバトルの成績を取得し、登録する。
		public void RefreshFriendBattleResults(Action callback)
		{
			G.syncBattleService.GetSyncBattleResults(BattleType.sync_friend,
				delegate(IList<ISyncBattleResult> list) {
					// The list is replaced, never merged, before the optional callback runs.
					this.ResultList = list;
					if(callback != null)
						callback();
				});
		}
	}
}
