/*
 * Wraps one player's arena payload, either the local player's or a rival's, and answers questions
 * about class, points and class-change matches. When the server sends no summary, the constructor
 * fills in a default beginner summary. It then looks up the class master for the term's arena and
 * the summary's class. Without a term that master stays null, and every value derived from it
 * reads as 0 or empty. Ranking queries go straight to the remote sync-battle API.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelImplements
{
	public class ArenaPersonInfo : IArenaPersonInfo
	{
		private ArenaTermInfo arenaTerm;
		private ArenaSummaryInfo arenaSummary;

		private ArenaClassMaster arenaClassM;

		public ArenaPersonInfo(Sisters.ArenaInfo info)
		{
			// The info argument itself must be non-null; only its summary and term may be missing.
			arenaTerm = info.arena_term;
			arenaSummary = info.arena_summary;
			if(arenaSummary == null)
			{
				// 存在しない場合はデフォルト値を設定
				arenaSummary = new ArenaSummaryInfo(ArenaClassType.beginner, ArenaBattleType.normal, 0, 0, 0, 0, false);
			}

			// 期間中の自己情報がなければnullを代入
			arenaClassM = null;
			if(arenaTerm != null)
				arenaClassM = G.syncMRepos.GetArenaClass(arenaTerm.arena_m_id, arenaSummary.arena_class_type);
		}

		public SyncBattleConfig Config { get { return G.syncBattleService.Config; } }

		// playerの階級のclassType
		public ArenaClassType ArenaClassType { get { return arenaSummary.arena_class_type; } }

		// playerのバトル種別
		public ArenaBattleType ArenaBattleType { get { return arenaSummary.arena_battle_type; } }

		// 保持アリーナポイント
		public int ArenaPoint { get { return arenaSummary.arena_point; } }

		// 次の階級への残りポイント
		public int RemainingArenaPoint
		{
			// An upper point of 1000 with 750 held gives 250; with no class master the ceiling is
			// 0, so the result is minus the points held.
			get { return UpperPoint - arenaSummary.arena_point; }
		}

		// 保持アリーナランキング
		public int ArenaRank { get { return arenaSummary.arena_rank; } }

		// 階級変更マッチの残り回数
		public int ClassChangeMatchRemainedBattleCount { get { return arenaSummary.class_change_match_remained_battle_count; } }

		// 階級変更マッチで必要な合計回数
		public int ClassChangeMatchBattleCount
		{
			get
			{
				// Rank-up gives the wins needed; rank-down gives battles minus losses plus one, so
				// 5 battles and 3 losses give 3; other types give 0.
				switch(arenaSummary.arena_battle_type)
				{
					case ArenaBattleType.rank_up:   return RankUpWinCount;
					case ArenaBattleType.rank_down: return RankDownBattleCount - RankDownLoseCount + 1;
					default: return 0;
				}
			}
		}

		// 階級変更マッチで既に勝利した回数
		public int ClassChangeMatchWinCount { get { return arenaSummary.class_change_match_win_count; } }

		// 最高君主到達有無
		public bool IsGrandMaster { get { return arenaSummary.is_grand_master; } }

		// 階級名
		public string ClassName
		{
			get { return arenaClassM != null ? arenaClassM.Name : string.Empty; }
		}

		// 変動ポイント
		public int FluctuationPoint
		{
			get { return arenaClassM != null ? arenaClassM.fluctuation_point : 0; }
		}

		// ポイントの上限
		public int UpperPoint
		{
			get { return arenaClassM != null ? arenaClassM.upper_point : 0; }
		}

		// 階級上昇マッチ
		// 対戦数
		public int RankUpBattleCount
		{
			get { return arenaClassM != null ? arenaClassM.rank_up_battle_count : 0; }
		}

		// 昇格に必要な勝利数
		public int RankUpWinCount
		{
			get { return arenaClassM != null ? arenaClassM.rank_up_win_count : 0; }
		}

		// 階級降格マッチ
		// 対戦数
		public int RankDownBattleCount
		{
			get { return arenaClassM != null ? arenaClassM.rank_down_battle_count : 0; }
		}
		// 降格で必要な敗北数
		public int RankDownLoseCount
		{
			get { return arenaClassM != null ? arenaClassM.rank_down_lose_count : 0; }
		}

		// シンクの参戦可能か
		public bool CanJoinSyncBattle
		{
			get
			{
				// Needs at least one campaign status, no async tutorial in progress, an active
				// sync config, and some status whose scenario id has reached the unlock number.
				var campaignStatuses = G.campaignService.CampaignStatus;
				BattleService battleService = G.battleSrvc;
				// サーバー側でtutorialじゃなくなるまで制限をかける。
				if(campaignStatuses == null || campaignStatuses.Count < 1 || battleService.IsAsyncBattleTutorial)
					return false;
				
				if(Config == null || !Config.is_event_active)
					return false;

				foreach(var status in campaignStatuses)
				{
					if(G.constant.UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER <= status.campaign_scenario_id)
						return true;
				}
				
				return false;
			}
		}

		// アリーナの最新アリーナIDを返す、リクエストに使用する
		public int CurrentArenaId { get { return arenaTerm == null ? -1 : arenaTerm.arena_m_id; } }

		// 全階級のランキングを返す
		public void GetArenaRanking(int offset, Action<IList<ArenaRanking>> onResponse)
		{
			// Both ranking calls accept a null callback and register no error handlers.
			G.syncBattleServiceRemote.CallArenaRanking(
				offset,
				delegate(ArenaRankingListResponse response)
				{
					if(onResponse != null)
						onResponse (response.rankings);
				},
				new Dictionary<ErrorCode, Action>() {}
			);
		}

		// 自階級のランキングを返す
		public void GetArenaMyRanking(Action<IList<ArenaRanking>> onResponse)
		{
			G.syncBattleServiceRemote.CallArenaMyRanking(
				delegate(ArenaMyRankingListResponse response)
				{
					if(onResponse != null)
						onResponse (response.rankings);
				},
				new Dictionary<ErrorCode, Action>(){}
			);
		}
	}
}
