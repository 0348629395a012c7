/*
 * Marks one daily item as achieved on a given day, and converts that pair to and from the
 * Dictionary<string, object> form used with the server. Both values are parsed with ParseInt in
 * the dictionary constructor and written back unchanged by Serialize, so a day of 2 and a daily_id
 * of 5 round-trip as 2 and 5.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// デイリー説明で開放する項目の情報
    /// </summary>
    [Serializable]
    public class DominanceDailyRewardAchieved : IDLiteBase
    {
        public int day;  // 対象日
        public int daily_id;  // 達成したデイリー番号

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="day">対象日</param>
        /// <param name="daily_id">達成したデイリー番号</param>
        public DominanceDailyRewardAchieved(int day, int daily_id)
        {
            this.day = day;
            this.daily_id = daily_id;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceDailyRewardAchieved(Dictionary<string, object> dict)
        {
            // The pair is kept as two separate ints, and nothing here checks that the day or the
            // daily number lies in any range.
            this.day = ParseInt(GetItem(dict, "day"));
            this.daily_id = ParseInt(GetItem(dict, "daily_id"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceDailyRewardAchieved(day=" + this.day + ", daily_id=" + this.daily_id + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "day", this.day },
                { "daily_id", this.daily_id }
            };
        }
    }
}
