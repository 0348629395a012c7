/*
 * Sync battle contract: configuration, open and active-time flags, maintenance proximity and
 * remaining time, the current rival and the current battle ID. A host starts with BattleHostStart,
 * and its onResponse takes a long. A guest uses BattleGuestStart with a sync battle ID, and its
 * onResponse takes a bool. GetRivalInfo fetches the rival on the guest side. Each method reports a
 * failure case through its own separate callback instead of a return value, so callers must supply
 * every one of them.
 */
using System;
using Sisters;
using System.Collections.Generic;

namespace DataModel{
	public interface ISyncBattleService : IBattleSortiedSoldiersData{
		SyncBattleConfig Config { get; }
		bool IsOpenSyncBattle { get; }
		/// <summary>
		/// 対戦可能時間中か
		/// </summary>
		bool IsBetweenSyncBattleActiveTime { get; }
		bool IsNearMaintenance { get; }
		long RemainingTimeMaintenance { get; }
		OtherPerson RivalPerson { get; }
		IArenaPersonInfo RivalArenaInfo { get; }
		long CurrentBattleId { get; }

		void Refresh(Action callback);
		string GetAppID(string key);
		/// <summary>
		/// 対戦準備OK。先にSetRivalPerson()をしている必要があります
		/// </summary>
		void BattleHostStart(BattleType battleType, int rivalPersonId, int mapId, ArenaClassType arenaClassType, int playerGroupId, int enemyGroupId,
			System.Action<long> onResponse,
			System.Action onBattleEventFinished,
			System.Action onSoldierNotEnough,
			System.Action onRestrictedBattleError
		);
		/// <summary>
		/// 対戦準備OK。シンクロバトルID先にSetRivalPerson()をしている必要があります
		/// </summary>
		void BattleGuestStart(BattleType battleType, long syncBattleId, int rivalPersonId, int mapId, ArenaClassType arenaClassType, int playerGroupId, int enemyGroupId,
			Action<bool> onResponse,
			System.Action onBattleEventFinished,
			System.Action onSoldierNotEnough,
			System.Action onRestrictedBattleError
		);
		/// <summary>
		/// ゲストに求められたときに、相手のIDを確保しておく
		/// </summary>
		void GetRivalInfo(BattleType battleType, long syncBattleId, int rivalPersonId, System.Action<bool> onResponse, System.Action onError);
		/// <summary>
		/// Picks a map ID for a battle; the integer comes back directly, with no callback.
		/// </summary>
		int GetRandomMapID();
		/// <summary>
		/// Lists the comments usable in one battle situation; GetEnableComment looks up a single
		/// comment by its ID.
		/// </summary>
		IList<ISyncCommentInfo> GetEnableCommentList(SyncBattleCommentSituation situation);
		ISyncCommentInfo GetEnableComment(int commentId);
	}
}
