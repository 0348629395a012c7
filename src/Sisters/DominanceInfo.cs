/*
 * Holds the state of the running event: its ID and type, a progress status object, and five lists
 * covering scores, alliance scores, ranks, daily reward status and daily achievements. The
 * dictionary constructor parses the two integers and rebuilds the status through DominanceStatus.
 * It fills each list through GetList with a delegate that casts an element and hands it to the
 * element type's constructor. Serialize writes the same eight keys back: the type enum as an int,
 * the status through its Serialize and each list through SerializeList. Both the finish-battle
 * response and the direct info response nest this object and build it from their own
 * sub-dictionaries.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 天下騎馬戦情報.
    /// </summary>
    [Serializable]
    public class DominanceInfo : IDLiteBase
    {
        public int dominance_id;  // 開催中の天下騎馬戦ID
        public DominanceType dominance_type;  // 天下騎馬戦の種類
        public DominanceStatus status;  // 進行ステータス
        public List<DominanceScore> scores;  // 種類別得点
        public List<DominanceAllianceScore> alliance_scores;  // 報酬区分别の、傘下得点
        public List<DominanceRank> ranks;  // 所属傘下の種類別順位(ペナルティ返上した場合も含む)
        public List<DominanceDailyRewardStatus> daily_reward_status;  // 天下デイリー報酬情報: 進行中の天下ID
        public List<DominanceDailyRewardAchieved> daily_reward_achieved;  // デイリー説明:各項目の達成済み情報

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dominance_id">開催中の天下騎馬戦ID</param>
        /// <param name="dominance_type">天下騎馬戦の種類</param>
        /// <param name="status">進行ステータス</param>
        /// <param name="scores">種類別得点</param>
        /// <param name="alliance_scores">報酬区分别の、傘下得点</param>
        /// <param name="ranks">所属傘下の種類別順位(ペナルティ返上した場合も含む)</param>
        /// <param name="daily_reward_status">天下デイリー報酬情報: 進行中の天下ID</param>
        /// <param name="daily_reward_achieved">デイリー説明:各項目の達成済み情報</param>
        public DominanceInfo(int dominance_id, DominanceType dominance_type, DominanceStatus status, List<DominanceScore> scores, List<DominanceAllianceScore> alliance_scores, List<DominanceRank> ranks, List<DominanceDailyRewardStatus> daily_reward_status, List<DominanceDailyRewardAchieved> daily_reward_achieved)
        {
            this.dominance_id = dominance_id;
            this.dominance_type = dominance_type;
            this.status = status;
            this.scores = scores;
            this.alliance_scores = alliance_scores;
            this.ranks = ranks;
            this.daily_reward_status = daily_reward_status;
            this.daily_reward_achieved = daily_reward_achieved;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceInfo(Dictionary<string, object> dict)
        {
            this.dominance_id = ParseInt(GetItem(dict, "dominance_id"));
            // The type is parsed as an int and cast without a range check, so an int with no
            // DominanceType member is kept as its number.
            this.dominance_type = (DominanceType)ParseInt(GetItem(dict, "dominance_type"));
            // status is the only single nested object, and it is passed to DominanceStatus without
            // a null check. It must not be null when Serialize later calls status.Serialize().
            this.status = new DominanceStatus((Dictionary<string, object>)GetItem(dict, "status"));
            this.scores = GetList(dict, "scores", delegate(object o) {
                return new DominanceScore((Dictionary<string, object>)o);
            });
            this.alliance_scores = GetList(dict, "alliance_scores", delegate(object o) {
                return new DominanceAllianceScore((Dictionary<string, object>)o);
            });
            this.ranks = GetList(dict, "ranks", delegate(object o) {
                return new DominanceRank((Dictionary<string, object>)o);
            });
            this.daily_reward_status = GetList(dict, "daily_reward_status", delegate(object o) {
                return new DominanceDailyRewardStatus((Dictionary<string, object>)o);
            });
            // The achievements use the same DominanceDailyRewardAchieved type as the per-battle
            // result, so one element parser serves both places.
            this.daily_reward_achieved = GetList(dict, "daily_reward_achieved", delegate(object o) {
                return new DominanceDailyRewardAchieved((Dictionary<string, object>)o);
            });
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceInfo(dominance_id=" + this.dominance_id + ", dominance_type=" + this.dominance_type + ", status=" + this.status + ", scores=" + this.scores + ", alliance_scores=" + this.alliance_scores + ", ranks=" + this.ranks + ", daily_reward_status=" + this.daily_reward_status + ", daily_reward_achieved=" + this.daily_reward_achieved + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // Each of the five lists goes through SerializeList, so each element is written in its
            // own serialized form. The key strings must match those read in the dictionary
            // constructor for this output to rebuild an equal object.
            return new Dictionary<string, object> {
                { "dominance_id", this.dominance_id },
                { "dominance_type", (int)this.dominance_type },
                { "status", this.status.Serialize() },
                { "scores", SerializeList(this.scores) },
                { "alliance_scores", SerializeList(this.alliance_scores) },
                { "ranks", SerializeList(this.ranks) },
                { "daily_reward_status", SerializeList(this.daily_reward_status) },
                { "daily_reward_achieved", SerializeList(this.daily_reward_achieved) }
            };
        }
    }
}
