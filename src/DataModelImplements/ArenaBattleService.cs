/*
 * Tracks the player's arena state on the client. It holds the person info and term from the server
 * and answers timing questions (open, near the end, summary window, next term) by combining that
 * term with SyncBattleService and the game clock. Rankings, finish reports and disconnect reports
 * go to the remote sync-battle API. InitArenaInfo fills both fields, either directly or through
 * RefreshArenaInfo; until it gets non-null data every check reports closed and every list comes
 * back empty. ReportArenaBattleFinish stores the server reply, and DailyRewards and
 * GetDailyRewardNames read it later.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelImplements
{
	public class ArenaBattleService : IArenaBattleService
	{
		/// <summary>
		/// Null until InitArenaInfo receives a non-null payload, and reset to null when it receives
		/// null.
		/// </summary>
		private ArenaPersonInfo arenaInfo;
		/// <summary>
		/// Its presence alone is what IsOpenArenaBattle reports.
		/// </summary>
		private ArenaTermInfo arenaTermInfo;

		public ArenaBattleService()
		{
		}

		#region IArenaBattleService member

		/// <summary>
		/// Delegates to ArenaPersonInfo, which checks campaign progress, tutorial state and the
		/// sync config.
		/// </summary>
		public bool CanJoinSyncBattle { get { return arenaInfo != null ? arenaInfo.CanJoinSyncBattle : false; } }
		public bool IsOpenArenaBattle { get { return arenaTermInfo != null; } }

		//アリーナバトルに参加出来るか
		public bool CanJoinArenaBattle
		{
			// All four must hold: the player has unlocked sync battles, the sync config is active,
			// the clock is inside the event window, and a term is loaded.
			get
			{
				SyncBattleService syncService = G.syncBattleService;
				return (CanJoinSyncBattle && syncService.IsOpenSyncBattle && syncService.IsBetweenSyncBattleActiveTime && IsOpenArenaBattle);
			}
		}

		// 集計期間かどうか
		public bool IsArenaSummaryTime
		{
			// Clock values are seconds, so the window runs from just after term end up to term end
			// plus BATTLE_ARENA_END_SUMMARY_TIME; with an end of 1000 and 300 added, it covers
			// 1001 through 1300.
			get
			{
				SyncBattleService syncService = G.syncBattleService;
				// The open checks come first so arenaTermInfo is non-null before GetSummaryEndTime
				// reads it.
				if(!syncService.IsOpenSyncBattle || !IsOpenArenaBattle)
					return false;
				return arenaTermInfo.term_end_datetime < G.Clock.Now && G.Clock.Now <= GetSummaryEndTime();
			}
		}

		public bool IsOpenSyncBattle { get { return G.syncBattleService.IsOpenSyncBattle; } }
		public bool IsBetweenSyncBattleActiveTime { get { return G.syncBattleService.IsBetweenSyncBattleActiveTime; } }

		// アリーナを再読み込みが必要か フレームごとに呼ばれているクエリなので処理少なく
		public bool IsNeedArenaRefresh { get { return !IsArenaSummaryTime; } }

		// メンテ直前であるか
		public bool IsNearMaintenance { get { return G.syncBattleService.IsNearMaintenance; } }

		// メンテまでの残り時間
		public long RemainingTimeMaintenance { get { return G.syncBattleService.RemainingTimeMaintenance; } }

		// アリーナ終了直前かどうか
		public bool IsNearSummary
		{
			// With a 10-minute warning and an end of 5000 this is true from 4400 on, and with no
			// upper bound it stays true after the end.
			get
			{
				if(!CanJoinSyncBattle || !G.syncBattleService.IsOpenSyncBattle || !IsOpenArenaBattle)
					return false;
				return arenaTermInfo.term_end_datetime - G.constant.ARENA_END_WARNING_MINUTES * 60 <= G.Clock.Now;
			}
		}

		// アリーナ終了までの残り時間
		public long RemainingTimeSummary
		{
			// Whole seconds to term end, truncated toward zero and negative once the end has
			// passed; 0 when the player cannot join or no term is loaded.
			get
			{
				if(!CanJoinSyncBattle || !G.syncBattleService.IsOpenSyncBattle || !IsOpenArenaBattle)
					return 0;

				DateTimeOffset endTime = TimeUtil.ToDateTimeOffset(arenaTermInfo.term_end_datetime);
				DateTimeOffset now = TimeUtil.ToDateTimeOffset(G.Clock.Now);

				return (long)(endTime - now).TotalSeconds;
			}
		}

		// 次のアリーナ開始までの時間
		public long RemainingTimeNextTerm
		{
			get
			{
				// The next term is taken to start one second after the window closes, so a window
				// ending at 1300 with now at 1250 gives 51.
				if(!IsArenaSummaryTime)
					return 0;

				DateTimeOffset endTime = TimeUtil.ToDateTimeOffset(GetSummaryEndTime() + 1);
				DateTimeOffset now = TimeUtil.ToDateTimeOffset(G.Clock.Now);

				return (long)(endTime - now).TotalSeconds;
			}
		}

		// アリーナ報酬リセットまで残り時間が、警告表示時間より少ないか
		public bool IsNearRewardReset
		{
			get
			{
				if(!CanJoinSyncBattle || !G.syncBattleService.IsOpenSyncBattle || !IsOpenArenaBattle)
					return false;
				// A 30-minute warning is true once fewer than 1800 seconds remain before
				// TimeUtil's day change.
				var sec = TimeUtil.RemainingSecondsChangeDay(G.Clock.Now, long.MinValue);
				return sec < G.constant.ARENA_DAILY_REWARD_RESET_WARNING_MINUTES * 60; 
			}
		}

		public IArenaPersonInfo ArenaInfo { get { return arenaInfo; } }
		
		/// <summary>
		/// A non-null payload also pushes its sync config into SyncBattleService, which
		/// CanJoinSyncBattle and the open checks read.
		/// </summary>
		public void InitArenaInfo(Sisters.ArenaInfo arenaInfo)
		{
			if(arenaInfo == null)
			{
				this.arenaInfo = null;
				this.arenaTermInfo = null;
			}
			else
			{
				this.arenaInfo = new ArenaPersonInfo(arenaInfo);
				this.arenaTermInfo = arenaInfo.arena_term;
				SyncBattleService syncService = G.syncBattleService;
				syncService.InitSyncBattleConfig(arenaInfo.config);
			}
		}

		public void RefreshArenaInfo(Action callback)
		{
			// The optional callback runs only after the fields are replaced, so it sees the fresh
			// state.
			G.syncBattleServiceRemote.CallGetArenaInfo(delegate(SyncGetArenaInfoResponse response)
			{
				InitArenaInfo(response.arena_info);
				if(callback != null)
					callback();
			});
		}

		// 階級を問わないアリーナのランキングを返す
		public void GetArenaRanking(int offset, Action<IList<ArenaRanking>> onResponse)
		{
			// With no arena data the callback runs at once with an empty list, and no request is
			// made.
			if(arenaInfo == null)
			{
				onResponse(new List<ArenaRanking>());
				return;
			}
			arenaInfo.GetArenaRanking(offset, onResponse);
		}

		// 階級を問わない自分のアリーナランキングを返す
		public void GetArenaMyRanking(Action<IList<ArenaRanking>> onResponse)
		{
			//　君主以外のリクエストはエラーを返す。
			if(arenaInfo == null)
			{
				onResponse(new List<ArenaRanking>());
				return;
			}
			// Players below grand master get an exception instead of a callback.
			if(!arenaInfo.IsGrandMaster)
			{
				throw new Exception("you are not grand master");
			}
			arenaInfo.GetArenaMyRanking(onResponse);
		}

		//アリーナの階級一覧を取得
		public IList<IArenaClass> GetArenaClass()
		{
			IList<IArenaClass> results = new List<IArenaClass>();
			if(arenaInfo == null)
				return results;

			// CurrentArenaId is -1 when no term is loaded.
			var masters = G.syncMRepos.GetArenaClassList(arenaInfo.CurrentArenaId);
			foreach(var master in masters)
				results.Add(new ArenaClass(master));

			return results;
		}

		/// アリーナの切断報告
		public void ReportArenaBattleFinishByDisconnect()
		{
			long battleId = G.syncBattleService.CurrentBattleId;
			G.syncBattleServiceRemote.CallArenaFinishByDisconnect(battleId);
		}

		/// アリーナの自分切断報告
		public void ReportArenaBattleFinishByMyDisconnect(Action callback)
		{
			long battleId = G.syncBattleService.CurrentBattleId;
			G.syncBattleServiceRemote.CallArenaFinishByMyDisconnect(battleId, callback);
		}

		//アリーナバトルのFinishレスポンス
		public ArenaFinishBattleResponse FinishResponse { get; private set; }

		/// <summary>
		/// Returns false without a request while no start response has set a battle id; true means
		/// only that the request was sent.
		/// </summary>
		public bool ReportArenaBattleFinish(BattleFinishReason finishType, Action<BattleResultRewards, ArenaBattleResult> callback)
		{
			var syncService = G.syncBattleService;
			long battleId = syncService.CurrentBattleId;
			if(battleId < 1)
				return false;

			G.syncBattleServiceRemote.CallArenaFinish(battleId, finishType, syncService.SortieSoldiers,
				G.objectiveService.PreAchievedIdsForServerCheck,
			delegate(ArenaFinishBattleResponse obj)
			{
				// Replaced on each finish report and read later by the daily-reward helpers.
				this.FinishResponse = obj;
				ApplyBattleResult(obj.battle_result_rewards);
				foreach(var mergeResult in obj.battle_result_rewards.limit_break_results)
				{
					G.deckService.UpdateMergeHeroAndSocialPoint(mergeResult);
				}

				foreach(var criteria in obj.battle_result_rewards.objective_statistics)
				{
					G.objectiveService.UpdateObjectiveCriteriaTotal(criteria.ObjectiveGroup, criteria.TotalValue);
				}

				if(callback != null)
					callback(obj.battle_result_rewards, obj.battle_result);
			},
			new Dictionary<ErrorCode, Action>());

			return true;
		}

		//報酬リスト
		public IList<ISyncDailyReward> GetDailyRewardInfo(int sync_reward_id, int dailyId)
		{
			// Loads only battle_play masters for the reward set, then keeps the given daily id.
			var rewardMasters = G.syncMRepos.GetSyncDailyRewardMasterList(sync_reward_id, SyncDailyRewardType.battle_play);

			List<ISyncDailyReward> dailyRewards = new List<ISyncDailyReward>();
			foreach(var rewardMaster in rewardMasters)
			{
				if(dailyId != rewardMaster.daily_id)
					continue;
				dailyRewards.Add(new SyncDailyReward(rewardMaster));
			}

			return dailyRewards;
		}

		// 日次報酬一覧
		public List<IList<ISyncReward>> DailyRewards()
		{
			List<IList<ISyncReward>> rewards = new List<IList<ISyncReward>>();
			// Empty until a finish reply with a daily-reward block has been stored.
			if(FinishResponse == null || FinishResponse.battle_result.sync_daily_reward == null)
				return rewards;

			var dailyAchieved = FinishResponse.battle_result.sync_daily_reward.daily_reward_achieved;
			if(dailyAchieved.Count == 0)
				return rewards;

			// Adds one list per matching master of each achieved entry; two entries with one
			// master each yield two lists.
			for(int i = 0, max = dailyAchieved.Count; i < max; ++i)
			{
				var dailyReward = GetDailyRewardInfo(dailyAchieved[i].sync_reward_id, dailyAchieved[i].daily_id);
				for(int j = 0, maxj = dailyReward.Count; j < maxj; ++j)
					rewards.Add(dailyReward[j].Rewards);
			}

			return rewards;
		}

		// 日次報酬の達成した報酬名一覧
		public List<string> GetDailyRewardNames()
		{
			List<string> rewardNames = new List<string>();
			// Walks the entries as DailyRewards does, so each name sits at the index of its reward
			// list there.
			if(FinishResponse == null || FinishResponse.battle_result.sync_daily_reward == null)
				return rewardNames;

			var dailyAchieved = FinishResponse.battle_result.sync_daily_reward.daily_reward_achieved;
			if(dailyAchieved.Count == 0)
				return rewardNames;

			for(int i = 0, max = dailyAchieved.Count; i < max; ++i)
			{
				var dailyReward = GetDailyRewardInfo(dailyAchieved[i].sync_reward_id, dailyAchieved[i].daily_id);
				for(int j = 0, maxj = dailyReward.Count; j < maxj; ++j)
					rewardNames.Add(dailyReward[j].Name);
			}

			return rewardNames;
		}
		#endregion

		private void ApplyBattleResult(BattleResultRewards results)
		{
			foreach(PersonResourceBonus resourceBonus in results.resource_bonuses)
				G.city.AddResourceBonus(resourceBonus);
		}

		/// <summary>
		/// Callers must have a term loaded; the result is the last second of the summary window.
		/// </summary>
		private long GetSummaryEndTime()
		{
			return arenaTermInfo.term_end_datetime + G.constant.BATTLE_ARENA_END_SUMMARY_TIME;
		}
	}
}
