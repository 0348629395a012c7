/*
 * Bundles what is returned when a battle finishes: the result rewards, the overall event
 * information and the per-player result. The dictionary constructor passes each part's
 * sub-dictionary to BattleResultRewards, DominanceInfo or DominanceBattleResult, and those rebuild
 * their own nested objects, so one call here parses the whole response tree. Serialize walks the
 * same three keys and calls each part's Serialize, producing the nested dictionary shape the
 * constructor reads.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 戦闘完了時点で返却される情報
    /// </summary>
    [Serializable]
    public class DominanceFinishBattleResponse : IDLiteBase
    {
        public BattleResultRewards battle_result_rewards;  // リザルト報酬配布関連
        public DominanceInfo dominance_info;  // 天下騎馬戦全体のポイント関連、対象プレイヤーの得点、傘下
        public DominanceBattleResult dominance_battle_result;  // 天下騎馬戦に関わる個人、傘下の集計結果

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="battle_result_rewards">リザルト報酬配布関連</param>
        /// <param name="dominance_info">天下騎馬戦全体のポイント関連、対象プレイヤーの得点、傘下</param>
        /// <param name="dominance_battle_result">天下騎馬戦に関わる個人、傘下の集計結果</param>
        public DominanceFinishBattleResponse(BattleResultRewards battle_result_rewards, DominanceInfo dominance_info, DominanceBattleResult dominance_battle_result)
        {
            this.battle_result_rewards = battle_result_rewards;
            this.dominance_info = dominance_info;
            this.dominance_battle_result = dominance_battle_result;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceFinishBattleResponse(Dictionary<string, object> dict)
        {
            // No null check is made before any of the three parts, unlike
            // DominanceGetDominanceInfoResponse, so each key is expected to hold a
            // Dictionary<string, object>.
            this.battle_result_rewards = new BattleResultRewards((Dictionary<string, object>)GetItem(dict, "battle_result_rewards"));
            this.dominance_info = new DominanceInfo((Dictionary<string, object>)GetItem(dict, "dominance_info"));
            this.dominance_battle_result = new DominanceBattleResult((Dictionary<string, object>)GetItem(dict, "dominance_battle_result"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceFinishBattleResponse(battle_result_rewards=" + this.battle_result_rewards + ", dominance_info=" + this.dominance_info + ", dominance_battle_result=" + this.dominance_battle_result + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // All three parts must be non-null here, since a null part throws
            // NullReferenceException from its Serialize call.
            return new Dictionary<string, object> {
                { "battle_result_rewards", this.battle_result_rewards.Serialize() },
                { "dominance_info", this.dominance_info.Serialize() },
                { "dominance_battle_result", this.dominance_battle_result.Serialize() }
            };
        }
    }
}
