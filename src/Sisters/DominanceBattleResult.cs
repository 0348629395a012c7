/*
 * Collects one player's battle result: the point change, base point and coefficient, the data
 * behind the point calculation, three rank changes, the daily items achieved, and two alliance
 * score changes. The dictionary constructor rebuilds each nested value through its type's
 * dictionary constructor: ChangesExt for the point change, EvaluationAxes for the calculation
 * data, and Changes for the five rank and score changes. It fills the daily list through GetList.
 * Serialize mirrors this key for key, calling Serialize on each nested object and SerializeList on
 * the list, so the keys in both methods must stay the same for a round trip.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 天下騎馬戦個人の結果集計
    /// </summary>
    [Serializable]
    public class DominanceBattleResult : IDLiteBase
    {
        public ChangesExt gained_point;  // 個人 前回の変化
        public int base_point;  // 個人 基本ポイント
        public int total_coefficient;  // 個人 ポイント係数
        public EvaluationAxes evaluation_axes;  // 個人 ポイント計算データ
        public Changes rank_total;  // 個人（個別順位点）総合ランクの変化
        public Changes rank_high_score;  // 個人（個別順位点）ハイスコアランクの変化
        public Changes rank_time;  // 個人（個別順位点）タイムアタックランクの変化
        public List<DominanceDailyRewardAchieved> daily_reward_achieved;  // 達成済み 個別デイリーイベント
        public Changes alliance_total_score;  // 傘下 総合獲得得点
        public Changes alliance_high_score;  // 傘下 ハイスコア獲得得点

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="gained_point">個人 前回の変化</param>
        /// <param name="base_point">個人 基本ポイント</param>
        /// <param name="total_coefficient">個人 ポイント係数</param>
        /// <param name="evaluation_axes">個人 ポイント計算データ</param>
        /// <param name="rank_total">個人（個別順位点）総合ランクの変化</param>
        /// <param name="rank_high_score">個人（個別順位点）ハイスコアランクの変化</param>
        /// <param name="rank_time">個人（個別順位点）タイムアタックランクの変化</param>
        /// <param name="daily_reward_achieved">達成済み 個別デイリーイベント</param>
        /// <param name="alliance_total_score">傘下 総合獲得得点</param>
        /// <param name="alliance_high_score">傘下 ハイスコア獲得得点</param>
        public DominanceBattleResult(ChangesExt gained_point, int base_point, int total_coefficient, EvaluationAxes evaluation_axes, Changes rank_total, Changes rank_high_score, Changes rank_time, List<DominanceDailyRewardAchieved> daily_reward_achieved, Changes alliance_total_score, Changes alliance_high_score)
        {
            this.gained_point = gained_point;
            this.base_point = base_point;
            this.total_coefficient = total_coefficient;
            this.evaluation_axes = evaluation_axes;
            this.rank_total = rank_total;
            this.rank_high_score = rank_high_score;
            this.rank_time = rank_time;
            this.daily_reward_achieved = daily_reward_achieved;
            this.alliance_total_score = alliance_total_score;
            this.alliance_high_score = alliance_high_score;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceBattleResult(Dictionary<string, object> dict)
        {
            // The point change is read with ChangesExt, not Changes. Changing its type means
            // changing this line, the positional constructor and Serialize together.
            this.gained_point = new ChangesExt((Dictionary<string, object>)GetItem(dict, "gained_point"));
            // base_point and total_coefficient are kept as two separate integers; the class does
            // no arithmetic on them.
            this.base_point = ParseInt(GetItem(dict, "base_point"));
            this.total_coefficient = ParseInt(GetItem(dict, "total_coefficient"));
            this.evaluation_axes = new EvaluationAxes((Dictionary<string, object>)GetItem(dict, "evaluation_axes"));
            // The three rank changes share the Changes type and differ only by key, so swapping
            // two key strings here would swap the ranks without any error.
            this.rank_total = new Changes((Dictionary<string, object>)GetItem(dict, "rank_total"));
            this.rank_high_score = new Changes((Dictionary<string, object>)GetItem(dict, "rank_high_score"));
            this.rank_time = new Changes((Dictionary<string, object>)GetItem(dict, "rank_time"));
            // The daily list is read with the same DominanceDailyRewardAchieved converter that
            // DominanceInfo uses for its own achievement list, so both lists have one element
            // format.
            this.daily_reward_achieved = GetList(dict, "daily_reward_achieved", delegate(object o) {
                return new DominanceDailyRewardAchieved((Dictionary<string, object>)o);
            });
            // The two alliance score changes are also Changes objects told apart only by key, like
            // the rank changes above.
            this.alliance_total_score = new Changes((Dictionary<string, object>)GetItem(dict, "alliance_total_score"));
            this.alliance_high_score = new Changes((Dictionary<string, object>)GetItem(dict, "alliance_high_score"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceBattleResult(gained_point=" + this.gained_point + ", base_point=" + this.base_point + ", total_coefficient=" + this.total_coefficient + ", evaluation_axes=" + this.evaluation_axes + ", rank_total=" + this.rank_total + ", rank_high_score=" + this.rank_high_score + ", rank_time=" + this.rank_time + ", daily_reward_achieved=" + this.daily_reward_achieved + ", alliance_total_score=" + this.alliance_total_score + ", alliance_high_score=" + this.alliance_high_score + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // Each nested field must be non-null before this call, since Serialize is called on
            // each one without a check. A NullReferenceException from any of them stops the whole
            // dictionary from being built.
            return new Dictionary<string, object> {
                { "gained_point", this.gained_point.Serialize() },
                { "base_point", this.base_point },
                { "total_coefficient", this.total_coefficient },
                { "evaluation_axes", this.evaluation_axes.Serialize() },
                { "rank_total", this.rank_total.Serialize() },
                { "rank_high_score", this.rank_high_score.Serialize() },
                { "rank_time", this.rank_time.Serialize() },
                { "daily_reward_achieved", SerializeList(this.daily_reward_achieved) },
                { "alliance_total_score", this.alliance_total_score.Serialize() },
                { "alliance_high_score", this.alliance_high_score.Serialize() }
            };
        }
    }
}
