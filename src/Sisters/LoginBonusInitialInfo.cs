/*
 * Holds a player's login-bonus state: the consecutive-day count, an optional date of the last
 * bonus, remaining chances and the shuffled reward boxes. It converts to and from a dictionary
 * with matching keys. The date goes through ParseNullableInt, so null stays distinct from zero.
 * The box list is rebuilt element by element through GameElement and written back through
 * SerializeList.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// ログインボーナスの初期情報
    /// </summary>
    [Serializable]
    public class LoginBonusInitialInfo : IDLiteBase
    {
        /// <summary>
        /// LoginBonus.sequenceの値
        /// </summary>
        public int consecutive_days;
        /// <summary>
        /// 最後にログインボーナスを受け取った日（大勇者アオ祭用）
        /// </summary>
        public int? last_bonus_aoe_date;
        /// <summary>
        /// 残りの挑戦回数
        /// </summary>
        public int chance_count;
        /// <summary>
        /// シャッフルされた報酬箱の一覧
        /// </summary>
        public List<GameElement> shuffled_boxes;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="consecutive_days">LoginBonus.sequenceの値</param>
        /// <param name="last_bonus_aoe_date">最後にログインボーナスを受け取った日（大勇者アオ祭用）</param>
        /// <param name="chance_count">残りの挑戦回数</param>
        /// <param name="shuffled_boxes">シャッフルされた報酬箱の一覧</param>
        public LoginBonusInitialInfo(
            int consecutive_days,
            int? last_bonus_aoe_date,
            int chance_count,
            List<GameElement> shuffled_boxes)
        {
            // last_bonus_aoe_date is int?, so null is a separate state from 0. The two counts are
            // plain ints and have no null state.
            this.consecutive_days = consecutive_days;
            this.last_bonus_aoe_date = last_bonus_aoe_date;
            this.chance_count = chance_count;
            this.shuffled_boxes = shuffled_boxes;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public LoginBonusInitialInfo(Dictionary<string, object> dict)
        {
            this.consecutive_days = ParseInt(GetItem(dict, "consecutive_days"));
            // This is the only field read with a nullable parser. consecutive_days and
            // chance_count use ParseInt.
            this.last_bonus_aoe_date = ParseNullableInt(GetItem(dict, "last_bonus_aoe_date"));
            this.chance_count = ParseInt(GetItem(dict, "chance_count"));
            // Each box element is cast to a dictionary and built into a GameElement. A
            // non-dictionary element throws InvalidCastException.
            this.shuffled_boxes = GetList<GameElement>(
                dict,
                "shuffled_boxes",
                o => new GameElement((Dictionary<string, object>)o));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // A null last_bonus_aoe_date prints as empty text, because concatenating a null int?
            // adds nothing.
            return "LoginBonusInitialInfo(" +
                "consecutive_days=" + this.consecutive_days + ", " +
                "last_bonus_aoe_date=" + this.last_bonus_aoe_date + ", " +
                "chance_count=" + this.chance_count + ", " +
                "shuffled_boxes=" + this.shuffled_boxes + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // Boxing a null int? produces a null reference, so the last_bonus_aoe_date entry is
            // null rather than a boxed zero.
            return new Dictionary<string, object>
            {
                { "consecutive_days", this.consecutive_days },
                { "last_bonus_aoe_date", this.last_bonus_aoe_date },
                { "chance_count", this.chance_count },
                { "shuffled_boxes", SerializeList(this.shuffled_boxes) }
            };
        }
    }
}
