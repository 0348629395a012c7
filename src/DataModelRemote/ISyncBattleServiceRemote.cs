/*
 * Contract for synchronized-battle server calls: arena info and rankings, host and guest battle
 * starts, rival lookup, finishing a battle normally or after a disconnect, and friend-battle
 * invitations. Results come back asynchronously through onResponse. Methods that also take a
 * Dictionary of ErrorCode to Action let callers attach a handler per error code.
 * DecreasedSoldierJson is the only synchronous member; it returns a JSON string built from its
 * argument.
 */
using System;
using Sisters;
using System.Collections.Generic;
using DataModel;

namespace DataModelRemote
{
	public interface ISyncBattleServiceRemote

	{	
		void CallGetSyncInfo (Action<SyncGetSyncInfoResponse> onResponse);
		void CallGetArenaInfo (Action<SyncGetArenaInfoResponse> onResponse);

		/// <summary>
		/// offset is the only paging input and is sent unchanged as a decimal string.
		/// </summary>
		void CallArenaRanking (int offset, Action<ArenaRankingListResponse> onResponse,
			Dictionary<ErrorCode, Action> errorCallback);
		void CallArenaMyRanking (Action<ArenaMyRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);

		void CallHostStart (BattleType battleType, int rivalPersonId, int mapId, ArenaClassType arenaClassType,
			Action<SyncStartBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
		/// <summary>
		/// Takes the same arguments as CallHostStart plus the syncBattleId of the battle being
		/// joined.
		/// </summary>
		void CallGuestStart (BattleType battleType, long syncBattleId, int rivalPersonId,
			int mapId, ArenaClassType arenaClassType, Action<SyncStartBattleResponse> onResponse,
			Dictionary<ErrorCode, Action> errorCallback);
		void CallGetRivalInfo (BattleType battleType, long syncBattleId, int rivalPersonId,
			Action<SyncGetRivalInfoResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
		string DecreasedSoldierJson (Dictionary<int, int> dic);
		/// <summary>
		/// The disconnect finishes take no error handlers, and the ByDisconnect forms take no
		/// callback at all.
		/// </summary>
		void CallArenaFinishByDisconnect (long syncBattleId);
		void CallArenaFinishByMyDisconnect (long syncBattleId, Action onResponse);
		void CallArenaFinish (long syncBattleId, BattleFinishReason finishType, IList<SortieSoldier> sortieSoldiers,
			List<int> preAchievedIds, Action<ArenaFinishBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback);
		void CallFriendFinishByDisconnect (long syncBattleId);
		void CallFriendFinishByMyDisconnect (long syncBattleId, Action onResponse);
		void CallFriendFinish (long syncBattleId, BattleFinishReason finishType, Action<FriendFinishBattleResponse> onResponse,
			Dictionary<ErrorCode, Action> errorCallback);
		void CallSendFriendBattleInvitation(string roomName, string inviteMessage, Action onResponse,
			Dictionary<ErrorCode, Action> errorCallback);
		void CallCancelFriendBattleInvitation(int personId, long invitedTime, Action onResponse);
		void CallGetResultInfo(BattleType battleType, Action<SyncGetResultInfoResponse> onResponse);
	}
}
