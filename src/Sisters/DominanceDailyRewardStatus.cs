/*
 * Holds a day, a daily reward type and a total value, and converts them to and from the
 * Dictionary<string, object> form used with the server. The dictionary constructor parses all
 * three with ParseInt and casts the middle one to DominanceDailyRewardType. Serialize writes the
 * enum back as an int, so the type goes out in the same numeric form it was read in.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 天下デイリー報酬情報
    /// </summary>
    [Serializable]
    public class DominanceDailyRewardStatus : IDLiteBase
    {
        public int day;  // 対象日
        public DominanceDailyRewardType daily_reward_type;  // デイリー報酬種類
        public int total_value;  // 総合値

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="day">対象日</param>
        /// <param name="daily_reward_type">デイリー報酬種類</param>
        /// <param name="total_value">総合値</param>
        public DominanceDailyRewardStatus(int day, DominanceDailyRewardType daily_reward_type, int total_value)
        {
            this.day = day;
            this.daily_reward_type = daily_reward_type;
            this.total_value = total_value;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceDailyRewardStatus(Dictionary<string, object> dict)
        {
            this.day = ParseInt(GetItem(dict, "day"));
            // The enum cast accepts any int, so a reward type with no matching
            // DominanceDailyRewardType member survives parsing and is written back unchanged by
            // Serialize.
            this.daily_reward_type = (DominanceDailyRewardType)ParseInt(GetItem(dict, "daily_reward_type"));
            this.total_value = ParseInt(GetItem(dict, "total_value"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            // The enum field prints as its member name when the value is defined, and as its
            // number otherwise.
            return "DominanceDailyRewardStatus(day=" + this.day + ", daily_reward_type=" + this.daily_reward_type + ", total_value=" + this.total_value + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "day", this.day },
                { "daily_reward_type", (int)this.daily_reward_type },
                { "total_value", this.total_value }
            };
        }
    }
}
