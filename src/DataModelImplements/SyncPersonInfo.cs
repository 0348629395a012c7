/*
 * Exposes a player's arena (sync battle) state built from an ArenaInfo. The arena summary supplies
 * the player's current values. The class master, looked up from the arena term and the player's
 * class, supplies the thresholds. Without a term there is no class master, and every class-derived
 * value falls back to 0 or an empty string. The ranking methods forward server calls and hand back
 * only the ranking list.
 */
namespace DataModelImplements
{
    using DataModel;
    using Sisters;
    using System;
    using System.Collections.Generic;

    public class SyncPersonInfo : ISyncPersonInfo
    {
        private SyncBattleConfig config;

        private ArenaTermInfo arenaTerm;
        private ArenaSummaryInfo arenaSummary;
        private ArenaClassMaster arenaClassM;

        public SyncPersonInfo(ArenaInfo info)
        {
            config = info.config;
            arenaTerm = info.arena_term;
            arenaSummary = info.arena_summary;
            if (arenaSummary == null)
            {
                // 初期化されていないユーザは全て、初心者クラス、通常状態
                arenaSummary = new ArenaSummaryInfo(ArenaClassType.beginner, ArenaBattleType.normal, 0, 0, 0, 0, false);
            }

            arenaClassM = null;
            if (arenaTerm != null)
            {
                // The class master is looked up only when an arena term exists, using the
                // summary's class type, which may be the beginner default set above.
                arenaClassM = G.syncMRepos.GetArenaClass(arenaTerm.arena_m_id, arenaSummary.arena_class_type);
            }
        }

        public SyncBattleConfig Config => this.config;

        public ArenaClassType ArenaClassType => this.arenaSummary.arena_class_type;

        public ArenaBattleType ArenaBattleType => this.arenaSummary.arena_battle_type;

        public int ArenaPoint => this.arenaSummary.arena_point;

        /// <summary>
        /// Points left to the class's upper bound. With an upper point of 1000 and 750 points this
        /// is 250. Without a class master the upper point is 0, so the result is negative.
        /// </summary>
        public int RemainingArenaPoint => this.UpperPoint - this.arenaSummary.arena_point;

        public int ArenaRank => this.arenaSummary.arena_rank;

        public int ClassChangeMatchRemainedBattleCount => this.arenaSummary.class_change_match_remained_battle_count;

        public int ClassChangeMatchBattleCount
        {
            get
            {
                // Number of matches in the current class-change series, depending on the battle
                // type.
                switch (this.arenaSummary.arena_battle_type)
                {
                    case ArenaBattleType.rank_up:
                        // For a rank-up series this is the number of wins required.
                        return this.RankUpWinCount;
                    case ArenaBattleType.rank_down:
                        // For a rank-down series: with 5 battles and 3 losses allowed, this gives
                        // 5 - 3 + 1 = 3.
                        return this.RankDownBattleCount - this.RankDownLoseCount + 1;
                    case ArenaBattleType.normal:
                    default:
                        return 0;
                }
            }
        }

        public int ClassChangeMatchWinCount => this.arenaSummary.class_change_match_win_count;

        public bool IsGrandMaster => this.arenaSummary.is_grand_master;

        public string ClassName => this.arenaClassM != null ? this.arenaClassM.Name : string.Empty;

        public int FluctuationPoint => this.arenaClassM != null ? this.arenaClassM.fluctuation_point : 0;

        public int UpperPoint => this.arenaClassM != null ? this.arenaClassM.upper_point : 0;

        public int RankUpBattleCount => this.arenaClassM != null ? this.arenaClassM.rank_up_battle_count : 0;

        public int RankUpWinCount => this.arenaClassM != null ? this.arenaClassM.rank_up_win_count : 0;

        public int RankDownBattleCount => this.arenaClassM != null ? this.arenaClassM.rank_down_battle_count : 0;

        public int RankDownLoseCount => this.arenaClassM != null ? this.arenaClassM.rank_down_lose_count : 0;

        /// <summary>
        /// 対人戦へ挑戦できるかどうか.
        /// </summary>
        public bool CanJoinSyncBattle
        {
            get
            {
                IList<CampaignStatus> cstats = G.campaignService.CampaignStatus;
                BattleService bs = G.battleSrvc;
                // Needs at least one campaign status and no async battle tutorial in progress.
                if (cstats == null || cstats.Count < 1 || bs.IsAsyncBattleTutorial)
                {
                    return false;
                }

                // The sync battle config must exist and report the event as active.
                if (this.config == null || !this.config.is_event_active)
                {
                    return false;
                }

                foreach (CampaignStatus cstat in cstats)
                {
                    // Unlocked when any campaign status has reached the unlock scenario number.
                    if (cstat.campaign_scenario_id >= G.constant.UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// -1 when there is no arena term.
        /// </summary>
        public int CurrentArenaId => this.arenaTerm == null ? -1 : this.arenaTerm.arena_m_id;

        public void GetArenaRanking(int offset, Action<IList<ArenaRanking>> onResponse)
        {
            // 順位決定戦期間外のコール禁止
            // -> これは、サーバのエラーレスポンスで対応する
            G.syncBattleServiceRemote.CallArenaRanking(offset, response => {
                if (onResponse != null)
                {
                    onResponse(response.rankings);
                }
            }, new Dictionary<ErrorCode, Action>());
        }

        public void GetArenaMyRanking(Action<IList<ArenaRanking>> onResponse)
        {
            // 順位決定戦期間外のコール禁止
            // -> これは、サーバのエラーレスポンスで対応する
            G.syncBattleServiceRemote.CallArenaMyRanking(response => {
                if (onResponse != null)
                {
                    onResponse(response.rankings);
                }
            }, new Dictionary<ErrorCode, Action>());
        }
    }
}
