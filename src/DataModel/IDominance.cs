/*
 * Describes one dominance event: its ID, title and graphics, BGM event names, a bool per
 * evaluation axis, its status, the day, remaining times, a tutorial ID and tier divisions.
 * Rankings are fetched asynchronously through onResponse, while ranking and daily reward lists are
 * returned directly. The PvP and alliance flags tell the event kinds apart.
 */
using System;
using System.Collections.Generic;

namespace DataModel
{
    // ツールで設定された列強戦イベントのデータ
    public interface IDominance
    {
        int DominanceId { get; }
        string Title { get; }
        string StartEffectGraphic { get; }
        string BattleBgmStartEvent { get; }
        string BattleBgmStopEvent { get; }
        IDictionary<Sisters.DominanceEvaluationAxis, bool> EvaluationAxis { get; }
        DominanceEventStatus EventStatus { get; }
        int Day { get; }
        /// <summary>
        /// Two long counters, one for the whole event and one for the daily reward.
        /// </summary>
        long EventRemainingSeconds { get; }
        long DailyRewardRemainingSeconds { get; }
        int EventEasyTutorialId { get; }
        /// <summary>
        /// Each entry carries a DivisionId, the same kind of int that GetRanking and
        /// GetRankingRewards take as division_id.
        /// </summary>
        IList<IDominanceTierDivision> TierDivisions { get; }

        // 列強戦ランキング情報を非同期に取得する
        void GetRanking(int division_id, Sisters.DominanceRankingAwardType award_type, int offset, Action<IList<Sisters.DominanceRanking>> onResponse);

        // 列強戦アライアンスランキング情報を非同期に取得する
        void GetAllianceRanking(Sisters.DominanceRankingAwardType award_type, int offset, Action<IList<Sisters.DominanceAllianceRanking>> onResponse);

        // 列強戦ランキング報酬情報を取得する
        IList<IDominanceRankingReward> GetRankingRewards(int division_id, Sisters.DominanceRankingAwardType award_type);

        // 列強戦アライアンスランキング報酬情報を取得する
        IList<IDominanceRankingReward> GetAllianceRankingRewards(Sisters.DominanceRankingAwardType award_type);

        // 本日の列強戦デイリー報酬情報を取得する
        IList<IDominanceDailyReward> GetDailyRewardsToday();

        /// <summary>
        /// 列強戦イベントの種類がPvPであるか否か
        /// </summary>
        bool IsPvPDominance { get; }

        /// <summary>
        /// 列強戦イベントの種類がアライアンスであるか否か
        /// </summary>
        bool IsAllianceDominance { get; }

        /// <summary>
        /// ヘルプボタンの表示データ
        /// </summary>
        IHelpSmallCategory HelpSmallCategory { get; }
    }
}
