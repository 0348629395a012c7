/*
 * Carries the result of shuffling the login-bonus boxes: the updated login-bonus state plus the
 * rewards collected at once. It converts to and from a dictionary with the keys login_bonus_info
 * and rewards, and the nested state is stored as its own sub-dictionary.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// ログインボーナスの箱をまぜまぜしたときの結果
    /// </summary>
    [Serializable]
    public class LoginBonusShuffleResponse : IDLiteBase
    {
        /// <summary>
        /// ログインボーナスの初期情報
        /// </summary>
        public LoginBonusInitialInfo login_bonus_info;
        /// <summary>
        /// 一度に報酬取得した箱の一覧
        /// </summary>
        public List<PersonReward> rewards;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="login_bonus_info">ログインボーナスの初期情報</param>
        /// <param name="rewards">一度に報酬取得した箱の一覧</param>
        public LoginBonusShuffleResponse(
            LoginBonusInitialInfo login_bonus_info,
            List<PersonReward> rewards)
        {
            // login_bonus_info must be non-null for Serialize to succeed, because it is serialized
            // without a null check.
            this.login_bonus_info = login_bonus_info;
            this.rewards = rewards;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public LoginBonusShuffleResponse(Dictionary<string, object> dict)
        {
            // The nested state is rebuilt by LoginBonusInitialInfo's dictionary constructor. Its
            // keys, such as consecutive_days and shuffled_boxes, must therefore sit inside the
            // login_bonus_info sub-dictionary, not at the top level.
            this.login_bonus_info = new LoginBonusInitialInfo((Dictionary<string, object>)GetItem(dict, "login_bonus_info"));
            // Each reward element is cast to a dictionary and built into a PersonReward.
            this.rewards = GetList<PersonReward>(
                dict,
                "rewards",
                o => new PersonReward((Dictionary<string, object>)o));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return "LoginBonusShuffleResponse(" +
                "login_bonus_info=" + this.login_bonus_info + ", " +
                "rewards=" + this.rewards + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The nested state becomes a sub-dictionary, giving the same shape the dictionary
            // constructor reads.
            return new Dictionary<string, object>
            {
                { "login_bonus_info", this.login_bonus_info.Serialize() },
                { "rewards", SerializeList(this.rewards) }
            };
        }
    }
}
