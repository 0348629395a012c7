/*
 * Holds two data-link flags and the list of achievement IDs already reported, and converts them to
 * and from the Dictionary<string, object> form used with the server. The flags go through
 * ParseBool, and each list element goes through ParseInt inside the GetList delegate. On the way
 * out the integer list is put into the dictionary as it is, not passed through SerializeList as
 * the object lists in the other classes are.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// データ連携情報
    /// </summary>
    [Serializable]
    public class DeviceDataLinkState : IDLiteBase
    {
        public bool game_center;  // GameCenter データ連携済みか
        public bool google_play;  // GooglePlay データ連携済みか
        public List<int> reported_achievements;  // 報告済みの実績ID

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game_center">GameCenter データ連携済みか</param>
        /// <param name="google_play">GooglePlay データ連携済みか</param>
        /// <param name="reported_achievements">報告済みの実績ID</param>
        public DeviceDataLinkState(bool game_center, bool google_play, List<int> reported_achievements)
        {
            this.game_center = game_center;
            this.google_play = google_play;
            this.reported_achievements = reported_achievements;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DeviceDataLinkState(Dictionary<string, object> dict)
        {
            this.game_center = ParseBool(GetItem(dict, "game_center"));
            this.google_play = ParseBool(GetItem(dict, "google_play"));
            // Each element arrives as a plain object and is converted by ParseInt rather than cast
            // to a dictionary.
            this.reported_achievements = GetList(dict, "reported_achievements", delegate(object o) {
                return ParseInt(o);
            });
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DeviceDataLinkState(game_center=" + this.game_center + ", google_play=" + this.google_play + ", reported_achievements=" + this.reported_achievements + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // reported_achievements is placed in the dictionary as the same List<int> instance, so
            // later changes made through either reference show up in both.
            return new Dictionary<string, object> {
                { "game_center", this.game_center },
                { "google_play", this.google_play },
                { "reported_achievements", this.reported_achievements }
            };
        }
    }
}
