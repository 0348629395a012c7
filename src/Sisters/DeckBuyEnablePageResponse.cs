/*
 * Holds the player, possession and deck data for the page, and converts them to and from the
 * Dictionary<string, object> form exchanged with the server. The dictionary constructor rebuilds
 * each nested object by passing its sub-dictionary to that type's own dictionary constructor, and
 * builds the deck list through GetList with a per-element delegate. Serialize writes the same
 * three keys back, so a key renamed in one method must be renamed in the other for a round trip to
 * work.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 編成購入可能ページ情報
    /// </summary>
    [Serializable]
    public class DeckBuyEnablePageResponse : IDLiteBase
    {
        public PrivatePerson person;  // プレイヤー情報
        public PersonPossession possession;  // 所持情報
        public List<PersonBattleDeck> decks;  // 戦闘員編成情報リスト

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="person">プレイヤー情報</param>
        /// <param name="possession">所持情報</param>
        /// <param name="decks">戦闘員編成情報リスト</param>
        public DeckBuyEnablePageResponse(PrivatePerson person, PersonPossession possession, List<PersonBattleDeck> decks)
        {
            this.person = person;
            this.possession = possession;
            this.decks = decks;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DeckBuyEnablePageResponse(Dictionary<string, object> dict)
        {
            // The cast throws InvalidCastException if the "person" value is non-null but not a
            // Dictionary<string, object>; a null value passes the cast unchanged into the
            // PrivatePerson constructor.
            this.person = new PrivatePerson((Dictionary<string, object>)GetItem(dict, "person"));
            this.possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
            this.decks = GetList(dict, "decks", delegate(object o) {
                return new PersonBattleDeck((Dictionary<string, object>)o);
            });
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DeckBuyEnablePageResponse(person=" + this.person + ", possession=" + this.possession + ", decks=" + this.decks + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // person and possession must be non-null here, because Serialize is called on each of
            // them without a check.
            return new Dictionary<string, object> {
                { "person", this.person.Serialize() },
                { "possession", this.possession.Serialize() },
                { "decks", SerializeList(this.decks) }
            };
        }
    }
}
