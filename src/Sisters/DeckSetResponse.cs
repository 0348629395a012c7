/*
 * Carries the updated deck list and the objective statistics after decks are set, and converts
 * both to and from the Dictionary<string, object> form used with the server. The dictionary
 * constructor fills each list through GetList, passing a delegate that casts one element and hands
 * it to the element type's constructor. Serialize hands each list to SerializeList under the same
 * key it was read from.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 編成更新結果
    /// </summary>
    [Serializable]
    public class DeckSetResponse : IDLiteBase
    {
        public List<PersonBattleDeck> decks;  // 戦闘員編成情報リスト
        public List<PersonObjectiveStatistic> objective_statistics;  // 目標達成情報リスト

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="decks">戦闘員編成情報リスト</param>
        /// <param name="objective_statistics">目標達成情報リスト</param>
        public DeckSetResponse(List<PersonBattleDeck> decks, List<PersonObjectiveStatistic> objective_statistics)
        {
            this.decks = decks;
            this.objective_statistics = objective_statistics;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DeckSetResponse(Dictionary<string, object> dict)
        {
            // Each element is cast before conversion, so a non-null element of any other type
            // throws InvalidCastException out of the constructor and no response object is built.
            this.decks = GetList(dict, "decks", delegate(object o) {
                return new PersonBattleDeck((Dictionary<string, object>)o);
            });
            this.objective_statistics = GetList(dict, "objective_statistics", delegate(object o) {
                return new PersonObjectiveStatistic((Dictionary<string, object>)o);
            });
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DeckSetResponse(decks=" + this.decks + ", objective_statistics=" + this.objective_statistics + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "decks", SerializeList(this.decks) },
                { "objective_statistics", SerializeList(this.objective_statistics) }
            };
        }
    }
}
