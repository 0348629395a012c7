/*
 * Reads and writes messages for dominance rankings, rivals and scores, the start of a dominance
 * battle, dominance status, the founding of an alliance, battle evaluation axes, Facebook friends,
 * friend battle invitations and friend lists. Each class has two constructors: one takes field
 * values, and the other takes the Dictionary<string, object> that MiniJSON gives and reads each
 * key through the IDLiteBase helpers. Serialize writes the fields back under the same keys that
 * the reading constructor looks up. Nested messages go through their own dictionary constructors
 * and Serialize, lists go through GetList and SerializeList, and enum fields travel as ints. The
 * classes share no state; missing scalar keys read as 0, false or an empty string, missing lists
 * read as empty lists, and every nested object except FriendFinishBattleResponse.config is cast
 * and passed on with no null check.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// Wraps one list of DominanceAllianceRanking entries under "dominance_ranks"; nothing here
    /// sorts the list or checks its contents.
    /// </summary>
    [Serializable]
    public class DominanceMyAllianceRankingListResponse : IDLiteBase
    {
        /// <summary>
        /// クランランキング
        /// </summary>               
        public List<DominanceAllianceRanking> dominance_ranks;
        //=======================================================================================
        public DominanceMyAllianceRankingListResponse(List<DominanceAllianceRanking> dominance_ranks)
        {
            // Keeps the caller's list itself, so later changes made through that list show in this
            // object. A null list is accepted, and Serialize then writes null.
            this.dominance_ranks = dominance_ranks;
        }

        /// <summary>
        /// A missing key, or a value that is not an IList, gives an empty list. A null element
        /// reaches the DominanceAllianceRanking constructor as a null dictionary, and an element of
        /// any other non-dictionary type throws InvalidCastException.
        /// </summary>
        public DominanceMyAllianceRankingListResponse(Dictionary<string, object> dict)
        {
            // GetList builds each element through the lambda.
            this.dominance_ranks = GetList<DominanceAllianceRanking>(dict, "dominance_ranks", o => new DominanceAllianceRanking((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            // Concatenating a List prints its type name, not its elements, so this text does not
            // show individual ranks.
            return "DominanceMyAllianceRankingListResponse(dominance_ranks=" + this.dominance_ranks + ")";
        }

        /// <summary>
        /// Writes a new List&lt;object&gt; of the elements' dictionaries, so the output does not
        /// share its list with this object. A null field is written as null, which the reading
        /// constructor turns into an empty list rather than null.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "dominance_ranks", SerializeList<DominanceAllianceRanking>(this.dominance_ranks) }
            };
        }

    };
}

namespace Sisters
{
    /// <summary>
    /// Holds DominanceRanking entries, each carrying a person, an award type, a rank, points and an
    /// offset, under the same "dominance_ranks" key as the alliance list.
    /// </summary>
    [Serializable]
    public class DominanceMyRankingListResponse : IDLiteBase
    {
        /// <summary>
        /// レートランキング
        /// </summary>               
        public List<DominanceRanking> dominance_ranks;
        //=======================================================================================
        public DominanceMyRankingListResponse(List<DominanceRanking> dominance_ranks)
        {
            // Stores the list by reference; a null list here still reads back as an empty list
            // after Serialize and the dictionary constructor.
            this.dominance_ranks = dominance_ranks;
        }

        public DominanceMyRankingListResponse(Dictionary<string, object> dict)
        {
            // Elements are DominanceRanking entries, the same shape used by
            // DominanceRankingListResponse; only the key "dominance_ranks" is shared between the
            // two.
            this.dominance_ranks = GetList<DominanceRanking>(dict, "dominance_ranks", o => new DominanceRanking((Dictionary<string, object>)o));
        }

        /// <summary>
        /// Printing the field shows the list's type name, not its entries; a null list prints as
        /// nothing after the equals sign.
        /// </summary>
        public override string ToString()
        {
            return "DominanceMyRankingListResponse(dominance_ranks=" + this.dominance_ranks + ")";
        }

        /// <summary>
        /// Each element's own Serialize builds its entry, so a null element is written as null and
        /// a null field as a null list.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "dominance_ranks", SerializeList<DominanceRanking>(this.dominance_ranks) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Pairs one award type with one rank; it is the element type of DominanceRival.ranks.
    /// </summary>
    [Serializable]
    public class DominanceRank : IDLiteBase
    {
        /// <summary>
        /// ランキング種別(DominanceRankingAwardType)
        /// </summary>               
        public DominanceRankingAwardType award_type;
        /// <summary>
        /// 自セクトのランキング
        /// </summary>               
        public int rank;
        //=======================================================================================
        public DominanceRank(DominanceRankingAwardType award_type, int rank)
        {
            // Takes the enum as given, so a value cast from any int is kept even when it matches
            // no member.
            this.award_type = award_type;
            this.rank = rank;
        }

        /// <summary>
        /// A null dict throws NullReferenceException inside GetItem; this is what happens when a
        /// "ranks" list holds a null element. A missing award_type reads as 0 and becomes enum
        /// value 0.
        /// </summary>
        public DominanceRank(Dictionary<string, object> dict)
        {
            // award_type travels as an integer and is cast straight to the enum; values outside
            // the defined members are kept as-is rather than rejected.
            this.award_type = (DominanceRankingAwardType)IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "award_type"));
            // A missing rank reads as 0. An integer beyond the int range, such as 3000000000
            // arriving as long, makes Convert.ToInt32 throw OverflowException, and a real such as
            // 2.5 rounds to the nearest even value, 2.
            this.rank = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "rank"));
        }

        public override string ToString()
        {
            // award_type prints as its member name, or as the bare number when the value matches
            // no member.
            return "DominanceRank(award_type=" + this.award_type + ", rank=" + this.rank + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            // The enum is written as int, which ParseInt reads back to the same number, so a round
            // trip keeps even values that have no named member.
            return new Dictionary<string, object>()
            {
                { "award_type", (int)this.award_type },
                { "rank", this.rank }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// One ranking entry: a person, the award type it was ranked under, the rank, the points and
    /// the change in points; it is the element type of both ranking list responses.
    /// </summary>
    [Serializable]
    public class DominanceRanking : IDLiteBase
    {
        /// <summary>
        /// プレイヤー情報
        /// </summary>               
        public OtherPerson person;
        /// <summary>
        /// ランキング種別(DominanceRankingAwardType)
        /// </summary>               
        public DominanceRankingAwardType award_type;
        /// <summary>
        /// ランキング
        /// </summary>               
        public int rank;
        /// <summary>
        /// スコア
        /// </summary>               
        public int point;
        /// <summary>
        /// ポイントの増減
        /// </summary>               
        public int offset;
        //=======================================================================================
        public DominanceRanking(OtherPerson person, DominanceRankingAwardType award_type, int rank, int point, int offset)
        {
            // Stores person by reference; this constructor checks none of its values, so a null
            // person is accepted here.
            this.person = person;
            this.award_type = award_type;
            this.rank = rank;
            this.point = point;
            this.offset = offset;
        }

        public DominanceRanking(Dictionary<string, object> dict)
        {
            // person is required: the entry is cast to a dictionary and passed on unchecked,
            // unlike the optional config in FriendFinishBattleResponse.
            this.person = new OtherPerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "person"));
            // A missing award_type reads as 0 and becomes whatever enum value 0 is.
            this.award_type = (DominanceRankingAwardType)IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "award_type"));
            this.rank = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "rank"));
            this.point = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "point"));
            // offset keeps its sign through ParseInt, so the string "-12" and the long -12 both
            // give -12.
            this.offset = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "offset"));
        }

        public override string ToString()
        {
            // person is printed through its own ToString; a null person prints as nothing.
            return "DominanceRanking(person=" + this.person + ", award_type=" + this.award_type + ", rank=" + this.rank + ", point=" + this.point + ", offset=" + this.offset + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            // Serialize needs person to be set: a null person makes this.person.Serialize() throw
            // NullReferenceException before the dictionary is returned.
            return new Dictionary<string, object>()
            {
                { "person", this.person.Serialize() },
                { "award_type", (int)this.award_type },
                { "rank", this.rank },
                { "point", this.point },
                { "offset", this.offset }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Same shape as DominanceMyRankingListResponse; the two differ only by class.
    /// </summary>
    [Serializable]
    public class DominanceRankingListResponse : IDLiteBase
    {
        /// <summary>
        /// ランキング情報のリスト
        /// </summary>               
        public List<DominanceRanking> dominance_ranks;
        //=======================================================================================
        public DominanceRankingListResponse(List<DominanceRanking> dominance_ranks)
        {
            this.dominance_ranks = dominance_ranks;
        }

        public DominanceRankingListResponse(Dictionary<string, object> dict)
        {
            // Same key and element type as DominanceMyRankingListResponse, so either class can
            // read the other's serialized dictionary.
            this.dominance_ranks = GetList<DominanceRanking>(dict, "dominance_ranks", o => new DominanceRanking((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            // As in the other list messages, this prints the list's type name rather than its
            // entries.
            return "DominanceRankingListResponse(dominance_ranks=" + this.dominance_ranks + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "dominance_ranks", SerializeList<DominanceRanking>(this.dominance_ranks) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// A rival player with a list of DominanceRank entries; nothing here checks the list for
    /// repeated award types.
    /// </summary>
    [Serializable]
    public class DominanceRival : IDLiteBase
    {
        /// <summary>
        /// プレイヤー情報
        /// </summary>               
        public OtherPerson person;
        /// <summary>
        /// 本人の順位
        /// </summary>               
        public List<DominanceRank> ranks;
        //=======================================================================================
        public DominanceRival(OtherPerson person, List<DominanceRank> ranks)
        {
            // Both values are stored as given; the list is shared with the caller.
            this.person = person;
            this.ranks = ranks;
        }

        public DominanceRival(Dictionary<string, object> dict)
        {
            // person is required here, cast and used directly with no null branch.
            this.person = new OtherPerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "person"));
            // Each element of "ranks" must be a dictionary in the DominanceRank shape; GetList
            // applies the lambda per element.
            this.ranks = GetList<DominanceRank>(dict, "ranks", o => new DominanceRank((Dictionary<string, object>)o));
        }

        /// <summary>
        /// ranks prints as its type name; person prints through its own ToString.
        /// </summary>
        public override string ToString()
        {
            return "DominanceRival(person=" + this.person + ", ranks=" + this.ranks + ")";
        }

        /// <summary>
        /// person must be non-null here, as in DominanceRanking; ranks may be null and is then
        /// written as null.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "person", this.person.Serialize() },
                { "ranks", SerializeList<DominanceRank>(this.ranks) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Carries one total rank number. A missing key also reads as 0, so a reader cannot tell a rank
    /// of 0 from an absent one.
    /// </summary>
    [Serializable]
    public class DominanceRivalAllianceTotalRankResponse : IDLiteBase
    {
        /// <summary>
        /// 現在のライバルクランの総合順位
        /// </summary>               
        public int total_rank;
        //=======================================================================================
        public DominanceRivalAllianceTotalRankResponse(int total_rank)
        {
            this.total_rank = total_rank;
        }

        public DominanceRivalAllianceTotalRankResponse(Dictionary<string, object> dict)
        {
            // total_rank is read as a plain int with no range check.
            this.total_rank = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "total_rank"));
        }

        public override string ToString()
        {
            return "DominanceRivalAllianceTotalRankResponse(total_rank=" + this.total_rank + ")";
        }

        /// <summary>
        /// total_rank goes out as a boxed int, which ParseInt reads back unchanged.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "total_rank", this.total_rank }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// One award type with its score; it is the element type of
    /// DominanceScoreDetails.score_details.
    /// </summary>
    [Serializable]
    public class DominanceScore : IDLiteBase
    {
        /// <summary>
        /// 集計の種類
        /// </summary>               
        public DominanceRankingAwardType award_type;
        /// <summary>
        /// 集計後の点数
        /// </summary>               
        public int score;
        //=======================================================================================
        public DominanceScore(DominanceRankingAwardType award_type, int score)
        {
            // Stores both values as given, with no range check on score.
            this.award_type = award_type;
            this.score = score;
        }

        public DominanceScore(Dictionary<string, object> dict)
        {
            // award_type arrives as an integer and is cast to the enum without validation.
            this.award_type = (DominanceRankingAwardType)IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "award_type"));
            // A missing score reads as 0, and a score sent as the string "150" is parsed with the
            // invariant culture to 150.
            this.score = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "score"));
        }

        public override string ToString()
        {
            return "DominanceScore(award_type=" + this.award_type + ", score=" + this.score + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "award_type", (int)this.award_type },
                { "score", this.score }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Holds only the score list; GetList turns a missing or non-list "score_details" value into an
    /// empty list.
    /// </summary>
    [Serializable]
    public class DominanceScoreDetails : IDLiteBase
    {
        /// <summary>
        /// 集計の結果配列
        /// </summary>               
        public List<DominanceScore> score_details;
        //=======================================================================================
        public DominanceScoreDetails(List<DominanceScore> score_details)
        {
            // Stores the caller's list by reference; a null list serializes as null and reads back
            // as an empty list.
            this.score_details = score_details;
        }

        /// <summary>
        /// A null element in the list reaches DominanceScore's constructor as a null dictionary and
        /// throws NullReferenceException in GetItem.
        /// </summary>
        public DominanceScoreDetails(Dictionary<string, object> dict)
        {
            // Each entry pairs an award type with its tallied score; the list is read in server
            // order with no sorting or de-duplication.
            this.score_details = GetList<DominanceScore>(dict, "score_details", o => new DominanceScore((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            return "DominanceScoreDetails(score_details=" + this.score_details + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "score_details", SerializeList<DominanceScore>(this.score_details) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Result of starting a battle: a 64-bit battle id, a list of BattleDecreaseSoldier entries and
    /// a list of used item ids.
    /// </summary>
    [Serializable]
    public class DominanceStartBattleResponse : IDLiteBase
    {
        /// <summary>
        /// 対戦ID
        /// </summary>               
        public long battle_id;
        /// <summary>
        /// 兵装保有数一覧(BattleDecreaseSoldier)
        /// </summary>               
        public List<BattleDecreaseSoldier> decrease_soldiers;
        /// <summary>
        /// 使用済み交換アイテムのID一覧
        /// </summary>               
        public List<int> used_items;
        //=======================================================================================
        public DominanceStartBattleResponse(long battle_id, List<BattleDecreaseSoldier> decrease_soldiers, List<int> used_items)
        {
            // Keeps both lists by reference. used_items is also handed out as it is by Serialize,
            // so a change through any holder shows in all of them.
            this.battle_id = battle_id;
            this.decrease_soldiers = decrease_soldiers;
            this.used_items = used_items;
        }

        /// <summary>
        /// Example: a used_items value of [3, null, "7"] reads as [3, 0, 7], because ParseInt gives
        /// 0 for null and parses strings with int.Parse; "7.5" would throw FormatException. A
        /// battle_id of "9000000000" is parsed by long.Parse.
        /// </summary>
        public DominanceStartBattleResponse(Dictionary<string, object> dict)
        {
            // battle_id is read with ParseLong because the field is 64-bit; reading it with
            // ParseInt would lose or reject ids beyond the int range.
            this.battle_id = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "battle_id"));
            // Each element must be a dictionary in the BattleDecreaseSoldier shape; the lambda
            // converts one element at a time.
            this.decrease_soldiers = GetList<BattleDecreaseSoldier>(dict, "decrease_soldiers", o => new BattleDecreaseSoldier((Dictionary<string, object>)o));
            // Each element goes through ParseInt rather than a cast, so list entries arriving as
            // long or other numeric boxes from the parser still become int.
            this.used_items = GetList<int>(dict, "used_items", o => IDLiteBase.ParseInt(o));
        }

        public override string ToString()
        {
            // Both lists print as type names here, not as their ids or entries.
            return "DominanceStartBattleResponse(battle_id=" + this.battle_id + ", decrease_soldiers=" + this.decrease_soldiers + ", used_items=" + this.used_items + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            // used_items is stored as the live List<int> itself, not passed through SerializeList;
            // ints need no per-element conversion, so the returned dictionary shares the list with
            // this object.
            return new Dictionary<string, object>()
            {
                { "battle_id", this.battle_id },
                { "decrease_soldiers", SerializeList<BattleDecreaseSoldier>(this.decrease_soldiers) },
                { "used_items", this.used_items }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// A division number and a tutorial flag, both read with their plain parsers.
    /// </summary>
    [Serializable]
    public class DominanceStatus : IDLiteBase
    {
        /// <summary>
        /// 覇権争奪戦ディビジョン
        /// </summary>               
        public int division_id;
        /// <summary>
        /// 覇権争奪戦のチュートリアルを読んだかどうか
        /// </summary>               
        public bool is_read_tutorial;
        //=======================================================================================
        public DominanceStatus(int division_id, bool is_read_tutorial)
        {
            // Stores both values as given; no division range is enforced.
            this.division_id = division_id;
            this.is_read_tutorial = is_read_tutorial;
        }

        /// <summary>
        /// ParseBool gives true for a bool true, for "1", for "true" in any letter case and for any
        /// nonzero number, so "TRUE" and 2 both read as true, while "yes", "0" and a missing key
        /// read as false.
        /// </summary>
        public DominanceStatus(Dictionary<string, object> dict)
        {
            // A missing division_id reads as 0.
            this.division_id = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "division_id"));
            // ParseBool reads the flag; the stored form is whatever ParseBool accepts, and
            // Serialize writes back a native bool.
            this.is_read_tutorial = IDLiteBase.ParseBool(IDLiteBase.GetItem(dict, "is_read_tutorial"));
        }

        public override string ToString()
        {
            return "DominanceStatus(division_id=" + this.division_id + ", is_read_tutorial=" + this.is_read_tutorial + ")";
        }

        /// <summary>
        /// is_read_tutorial is written as a real bool, which ParseBool passes through unchanged on
        /// the way back.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "division_id", this.division_id },
                { "is_read_tutorial", this.is_read_tutorial }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Founding result: the alliance, its member list, the chat connection data and a list of
    /// objective statistics, all held as nested messages.
    /// </summary>
    [Serializable]
    public class EstablishAllianceResponse : IDLiteBase
    {
        /// <summary>
        /// 所属アライアンス情報
        /// </summary>               
        public PrivateAlliance alliance;
        /// <summary>
        /// メンバー情報リスト
        /// </summary>               
        public List<AllianceMemberWithPersonInfo> member_list;
        /// <summary>
        /// チャットの接続情報
        /// </summary>               
        public ChatConnectionInfo chat_connection_info;
        /// <summary>
        /// 目標統計のリスト
        /// </summary>               
        public List<PersonObjectiveStatistic> objective_statistics;
        //=======================================================================================
        public EstablishAllianceResponse(PrivateAlliance alliance, List<AllianceMemberWithPersonInfo> member_list, ChatConnectionInfo chat_connection_info, List<PersonObjectiveStatistic> objective_statistics)
        {
            // Stores all four values as given; null nested objects are accepted here but make
            // Serialize throw.
            this.alliance = alliance;
            this.member_list = member_list;
            this.chat_connection_info = chat_connection_info;
            this.objective_statistics = objective_statistics;
        }

        public EstablishAllianceResponse(Dictionary<string, object> dict)
        {
            // alliance and chat_connection_info are required nested objects; both entries are cast
            // to dictionaries with no null branch.
            this.alliance = new PrivateAlliance((Dictionary<string, object>)IDLiteBase.GetItem(dict, "alliance"));
            // A missing member_list reads as an empty list. Each element must be a dictionary; a
            // null element reaches AllianceMemberWithPersonInfo's constructor as null.
            this.member_list = GetList<AllianceMemberWithPersonInfo>(dict, "member_list", o => new AllianceMemberWithPersonInfo((Dictionary<string, object>)o));
            // A missing chat_connection_info is cast to a null dictionary and passed on; a value
            // of another type throws InvalidCastException here.
            this.chat_connection_info = new ChatConnectionInfo((Dictionary<string, object>)IDLiteBase.GetItem(dict, "chat_connection_info"));
            // Read the same way as member_list: a missing key gives an empty list, and each
            // element is cast to a dictionary.
            this.objective_statistics = GetList<PersonObjectiveStatistic>(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            return "EstablishAllianceResponse(alliance=" + this.alliance + ", member_list=" + this.member_list + ", chat_connection_info=" + this.chat_connection_info + ", objective_statistics=" + this.objective_statistics + ")";
        }

        /// <summary>
        /// Serialize needs alliance and chat_connection_info to be set, since a null in either
        /// makes its Serialize call throw NullReferenceException. The two lists may be null.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "alliance", this.alliance.Serialize() },
                { "member_list", SerializeList<AllianceMemberWithPersonInfo>(this.member_list) },
                { "chat_connection_info", this.chat_connection_info.Serialize() },
                { "objective_statistics", SerializeList<PersonObjectiveStatistic>(this.objective_statistics) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Thirteen evaluation axes, each a nested IntEvaluate or BoolEvaluate message; the field names
    /// are also the dictionary keys.
    /// </summary>
    [Serializable]
    public class EvaluationAxes : IDLiteBase
    {
        /// <summary>
        /// 討伐完了までの時間
        /// </summary>               
        public IntEvaluate clear_time;
        /// <summary>
        /// 戦場表示完了までの時間
        /// </summary>               
        public IntEvaluate open_view;
        /// <summary>
        /// 重要拠点(＊建物種別15、16)に攻撃したか
        /// </summary>               
        public BoolEvaluate attack_weak_point;
        /// <summary>
        /// プレイヤーの砦に与えたダメージ
        /// </summary>               
        public IntEvaluate damage_player_garrison;
        /// <summary>
        /// 重要拠点を攻撃した割合
        /// </summary>               
        public IntEvaluate rate_attack_weak_point;
        /// <summary>
        /// 合戦開始時点の集落にあった戦略物資の割合
        /// </summary>               
        public IntEvaluate rate_battle_resource;
        /// <summary>
        /// 兵士の再出陣回数
        /// </summary>               
        public IntEvaluate re_sortie_count;
        /// <summary>
        /// プレイヤーが与えたダメージ総量
        /// </summary>               
        public IntEvaluate total_damage_player;
        /// <summary>
        /// 敵が与えたダメージ総量
        /// </summary>               
        public IntEvaluate total_damage_enemy;
        /// <summary>
        /// 討伐に適した相性兵装を出陣したか
        /// </summary>               
        public IntEvaluate match_compatible_soldier;
        /// <summary>
        /// 文明相性で文明有利をとるか
        /// </summary>               
        public BoolEvaluate match_civilization;
        /// <summary>
        /// 出陣指揮官の文明相性
        /// </summary>               
        public IntEvaluate match_civilization_hero;
        /// <summary>
        /// 出陣指揮官の英雄相性
        /// </summary>               
        public IntEvaluate match_hero;
        //=======================================================================================
        public EvaluationAxes(IntEvaluate clear_time, IntEvaluate open_view, BoolEvaluate attack_weak_point, IntEvaluate damage_player_garrison, IntEvaluate rate_attack_weak_point, IntEvaluate rate_battle_resource, IntEvaluate re_sortie_count, IntEvaluate total_damage_player, IntEvaluate total_damage_enemy, IntEvaluate match_compatible_soldier, BoolEvaluate match_civilization, IntEvaluate match_civilization_hero, IntEvaluate match_hero)
        {
            // Stores each axis as given; null axes are accepted here but make Serialize throw.
            this.clear_time = clear_time;
            this.open_view = open_view;
            this.attack_weak_point = attack_weak_point;
            this.damage_player_garrison = damage_player_garrison;
            this.rate_attack_weak_point = rate_attack_weak_point;
            this.rate_battle_resource = rate_battle_resource;
            this.re_sortie_count = re_sortie_count;
            this.total_damage_player = total_damage_player;
            this.total_damage_enemy = total_damage_enemy;
            this.match_compatible_soldier = match_compatible_soldier;
            this.match_civilization = match_civilization;
            this.match_civilization_hero = match_civilization_hero;
            this.match_hero = match_hero;
        }

        public EvaluationAxes(Dictionary<string, object> dict)
        {
            // All thirteen axes are required; each entry is cast to a dictionary and handed to its
            // evaluator type with no null branch.
            this.clear_time = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "clear_time"));
            this.open_view = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "open_view"));
            // attack_weak_point and match_civilization use BoolEvaluate; the other eleven axes use
            // IntEvaluate, and these types must match in both directions.
            this.attack_weak_point = new BoolEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "attack_weak_point"));
            // A key that holds a list or a number instead of an object throws InvalidCastException
            // at its cast, so one bad axis fails the whole constructor.
            this.damage_player_garrison = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "damage_player_garrison"));
            this.rate_attack_weak_point = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "rate_attack_weak_point"));
            this.rate_battle_resource = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "rate_battle_resource"));
            this.re_sortie_count = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "re_sortie_count"));
            this.total_damage_player = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "total_damage_player"));
            this.total_damage_enemy = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "total_damage_enemy"));
            this.match_compatible_soldier = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "match_compatible_soldier"));
            this.match_civilization = new BoolEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "match_civilization"));
            this.match_civilization_hero = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "match_civilization_hero"));
            this.match_hero = new IntEvaluate((Dictionary<string, object>)IDLiteBase.GetItem(dict, "match_hero"));
        }

        public override string ToString()
        {
            // Each axis prints through its own ToString, in field order; a null axis prints as
            // nothing.
            return "EvaluationAxes(clear_time=" + this.clear_time + ", open_view=" + this.open_view + ", attack_weak_point=" + this.attack_weak_point + ", damage_player_garrison=" + this.damage_player_garrison + ", rate_attack_weak_point=" + this.rate_attack_weak_point + ", rate_battle_resource=" + this.rate_battle_resource + ", re_sortie_count=" + this.re_sortie_count + ", total_damage_player=" + this.total_damage_player + ", total_damage_enemy=" + this.total_damage_enemy + ", match_compatible_soldier=" + this.match_compatible_soldier + ", match_civilization=" + this.match_civilization + ", match_civilization_hero=" + this.match_civilization_hero + ", match_hero=" + this.match_hero + ")";
        }

        /// <summary>
        /// Every axis must be non-null: a single null field makes its Serialize call throw
        /// NullReferenceException, and no dictionary is returned.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "clear_time", this.clear_time.Serialize() },
                { "open_view", this.open_view.Serialize() },
                { "attack_weak_point", this.attack_weak_point.Serialize() },
                { "damage_player_garrison", this.damage_player_garrison.Serialize() },
                { "rate_attack_weak_point", this.rate_attack_weak_point.Serialize() },
                { "rate_battle_resource", this.rate_battle_resource.Serialize() },
                { "re_sortie_count", this.re_sortie_count.Serialize() },
                { "total_damage_player", this.total_damage_player.Serialize() },
                { "total_damage_enemy", this.total_damage_enemy.Serialize() },
                { "match_compatible_soldier", this.match_compatible_soldier.Serialize() },
                { "match_civilization", this.match_civilization.Serialize() },
                { "match_civilization_hero", this.match_civilization_hero.Serialize() },
                { "match_hero", this.match_hero.Serialize() }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// A friend list under the key "data", with one FacebookOneFriendResponse for each element.
    /// </summary>
    [Serializable]
    public class FacebookFriendsResponse : IDLiteBase
    {
        /// <summary>
        /// FriendsResponseのリスト
        /// </summary>               
        public List<FacebookOneFriendResponse> data;
        //=======================================================================================
        public FacebookFriendsResponse(List<FacebookOneFriendResponse> data)
        {
            // Stores the list by reference; a null list is written as null and reads back as an
            // empty list.
            this.data = data;
        }

        public FacebookFriendsResponse(Dictionary<string, object> dict)
        {
            // The list sits under the key "data"; each element must be a dictionary in the
            // FacebookOneFriendResponse shape.
            this.data = GetList<FacebookOneFriendResponse>(dict, "data", o => new FacebookOneFriendResponse((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            return "FacebookFriendsResponse(data=" + this.data + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "data", SerializeList<FacebookOneFriendResponse>(this.data) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// One friend entry with uid, name and pic_square texts and an is_app_user flag.
    /// </summary>
    [Serializable]
    public class FacebookOneFriendResponse : IDLiteBase
    {
        /// <summary>
        /// 友達のFacebookでのuid
        /// </summary>               
        public string uid;
        /// <summary>
        /// 名前
        /// </summary>               
        public string name;
        /// <summary>
        /// アイコン画像のURL
        /// </summary>               
        public string pic_square;
        /// <summary>
        /// ゲーム上でプレイ中かどうか
        /// </summary>               
        public bool is_app_user;
        //=======================================================================================
        public FacebookOneFriendResponse(string uid, string name, string pic_square, bool is_app_user)
        {
            // Null texts are kept as null here, whereas the reading constructor turns missing ones
            // into empty strings; Serialize then writes null for them.
            this.uid = uid;
            this.name = name;
            this.pic_square = pic_square;
            this.is_app_user = is_app_user;
        }

        /// <summary>
        /// A number that arrives in any of the text fields is turned into text by Convert.ToString
        /// with the invariant culture. For example, a uid of 12345, which MiniJSON gives as long,
        /// becomes "12345", and Serialize then writes it back as a string.
        /// </summary>
        public FacebookOneFriendResponse(Dictionary<string, object> dict)
        {
            // ParseString converts each of the three text fields; is_app_user goes through
            // ParseBool instead.
            this.uid = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "uid"));
            this.name = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "name"));
            // A missing or null field gives an empty string, never null, so Serialize writes ""
            // where the key was absent.
            this.pic_square = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "pic_square"));
            this.is_app_user = IDLiteBase.ParseBool(IDLiteBase.GetItem(dict, "is_app_user"));
        }

        public override string ToString()
        {
            return "FacebookOneFriendResponse(uid=" + this.uid + ", name=" + this.name + ", pic_square=" + this.pic_square + ", is_app_user=" + this.is_app_user + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            // is_app_user goes out as a native bool, whatever form it arrived in.
            return new Dictionary<string, object>()
            {
                { "uid", this.uid },
                { "name", this.name },
                { "pic_square", this.pic_square },
                { "is_app_user", this.is_app_user }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Invitation fields: four ints (plv, clv, age, hid), a CivilizationType, a time held as long,
    /// and the room and msg texts.
    /// </summary>
    [Serializable]
    public class FriendBattleInvitation : IDLiteBase
    {
        /// <summary>
        /// 出陣指揮官の本陣レベル
        /// </summary>               
        public int plv;
        /// <summary>
        /// 文明
        /// </summary>               
        public CivilizationType cid;
        /// <summary>
        /// 本陣文明レベル
        /// </summary>               
        public int clv;
        /// <summary>
        /// 本陣文明段階
        /// </summary>               
        public int age;
        /// <summary>
        /// 出陣部隊の指揮官
        /// </summary>               
        public int hid;
        /// <summary>
        /// 誘った時間
        /// </summary>               
        public long time;
        /// <summary>
        /// 次戦を行うルーム
        /// </summary>               
        public string room;
        /// <summary>
        /// 誘いメッセージ
        /// </summary>               
        public string msg;
        //=======================================================================================
        public FriendBattleInvitation(int plv, CivilizationType cid, int clv, int age, int hid, long time, string room, string msg)
        {
            // Stores every value as given; room and msg may be null here, unlike after the
            // dictionary constructor.
            this.plv = plv;
            this.cid = cid;
            this.clv = clv;
            this.age = age;
            this.hid = hid;
            this.time = time;
            this.room = room;
            this.msg = msg;
        }

        public FriendBattleInvitation(Dictionary<string, object> dict)
        {
            // plv, clv, age and hid are plain ints: missing keys give 0, and values beyond the int
            // range throw OverflowException.
            this.plv = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "plv"));
            // cid arrives as a plain integer and is cast to CivilizationType without a range
            // check, so an unknown number yields an enum value with no named member rather than an
            // error.
            this.cid = (CivilizationType)IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "cid"));
            this.clv = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "clv"));
            this.age = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "age"));
            this.hid = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "hid"));
            // time is 64-bit and read with ParseLong; keep it long, since a narrower read would
            // fail or truncate large values.
            this.time = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "time"));
            // room and msg are parsed as strings and written back unchanged by Serialize.
            this.room = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "room"));
            // A missing msg reads as an empty string, which Serialize writes back as "" rather
            // than null.
            this.msg = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "msg"));
        }

        public override string ToString()
        {
            return "FriendBattleInvitation(plv=" + this.plv + ", cid=" + this.cid + ", clv=" + this.clv + ", age=" + this.age + ", hid=" + this.hid + ", time=" + this.time + ", room=" + this.room + ", msg=" + this.msg + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            // cid is written as int and time as long, matching the readers the constructor uses,
            // so both come back unchanged.
            return new Dictionary<string, object>()
            {
                { "plv", this.plv },
                { "cid", (int)this.cid },
                { "clv", this.clv },
                { "age", this.age },
                { "hid", this.hid },
                { "time", this.time },
                { "room", this.room },
                { "msg", this.msg }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Wraps one SyncBattleConfig that may be null.
    /// </summary>
    [Serializable]
    public class FriendFinishBattleResponse : IDLiteBase
    {
        /// <summary>
        /// フレンド隊との戦闘結果
        /// </summary>               
        public SyncBattleConfig config;
        //=======================================================================================
        public FriendFinishBattleResponse(SyncBattleConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// The entry is looked up twice, and both lookups return the same value. A non-null value
        /// that is not a dictionary, such as a string, throws InvalidCastException.
        /// </summary>
        public FriendFinishBattleResponse(Dictionary<string, object> dict)
        {
            // config is optional: a missing or null "config" entry yields a null field instead of
            // a cast failure, and Serialize writes null back, so a round trip keeps the absence.
            this.config = (IDLiteBase.GetItem(dict, "config") == null) ? null : new SyncBattleConfig((Dictionary<string, object>)IDLiteBase.GetItem(dict, "config"));
        }

        public override string ToString()
        {
            // A null config prints as nothing after the equals sign.
            return "FriendFinishBattleResponse(config=" + this.config + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            // Null is written explicitly rather than omitting the key, so the reading constructor
            // sees the key with a null value and takes its null branch.
            return new Dictionary<string, object>()
            {
                { "config", (this.config == null) ? null : this.config.Serialize() }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// A friend list, with one FriendWithPersonInfo for each element under "friend_list".
    /// </summary>
    [Serializable]
    public class FriendListResponse : IDLiteBase
    {
        /// <summary>
        /// フレンド情報リスト
        /// </summary>               
        public List<FriendWithPersonInfo> friend_list;
        //=======================================================================================
        public FriendListResponse(List<FriendWithPersonInfo> friend_list)
        {
            // Stores the caller's list by reference, with no check on its entries.
            this.friend_list = friend_list;
        }

        public FriendListResponse(Dictionary<string, object> dict)
        {
            // Each entry must be a dictionary in the FriendWithPersonInfo shape.
            this.friend_list = GetList<FriendWithPersonInfo>(dict, "friend_list", o => new FriendWithPersonInfo((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            return "FriendListResponse(friend_list=" + this.friend_list + ")";
        }

        /// <summary>
        /// A null friend_list is written as null and reads back as an empty list.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "friend_list", SerializeList<FriendWithPersonInfo>(this.friend_list) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Holds a list of FriendRequestWithPersonInfo under "friend_request_list", in the order given.
    /// </summary>
    [Serializable]
    public class FriendRequestListFromMeResponse : IDLiteBase
    {
        /// <summary>
        /// FriendRequestWithPersonInfo自分が送ったフレンドリクエストのリスト
        /// </summary>               
        public List<FriendRequestWithPersonInfo> friend_request_list;
        //=======================================================================================
        public FriendRequestListFromMeResponse(List<FriendRequestWithPersonInfo> friend_request_list)
        {
            // Stores the list by reference; a null list is accepted.
            this.friend_request_list = friend_request_list;
        }

        public FriendRequestListFromMeResponse(Dictionary<string, object> dict)
        {
            // Same element type and key as FriendRequestListToMeResponse; only the class tells
            // sent requests from received ones.
            this.friend_request_list = GetList<FriendRequestWithPersonInfo>(dict, "friend_request_list", o => new FriendRequestWithPersonInfo((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            return "FriendRequestListFromMeResponse(friend_request_list=" + this.friend_request_list + ")";
        }

        /// <summary>
        /// Each element is serialized through its own Serialize; a null element stays null in the
        /// written list.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "friend_request_list", SerializeList<FriendRequestWithPersonInfo>(this.friend_request_list) }
            };
        }
    };
}

namespace Sisters
{
    /// <summary>
    /// Holds a list of FriendRequestWithPersonInfo under "friend_request_list", read and written
    /// exactly as in FriendRequestListFromMeResponse.
    /// </summary>
    [Serializable]
    public class FriendRequestListToMeResponse : IDLiteBase
    {
        /// <summary>
        /// 自分に対するフレンド申請リスト
        /// </summary>               
        public List<FriendRequestWithPersonInfo> friend_request_list;
        //=======================================================================================
        public FriendRequestListToMeResponse(List<FriendRequestWithPersonInfo> friend_request_list)
        {
            // Stores the list by reference; a null list is accepted and written as null.
            this.friend_request_list = friend_request_list;
        }

        public FriendRequestListToMeResponse(Dictionary<string, object> dict)
        {
            // Same element type and key as FriendRequestListFromMeResponse; the direction is
            // carried by the class, not by the data.
            this.friend_request_list = GetList<FriendRequestWithPersonInfo>(dict, "friend_request_list", o => new FriendRequestWithPersonInfo((Dictionary<string, object>)o));
        }

        public override string ToString()
        {
            return "FriendRequestListToMeResponse(friend_request_list=" + this.friend_request_list + ")";
        }

        /// <summary>
        /// Elements are serialized one by one, so a null entry stays null, and a null field reads
        /// back as an empty list.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "friend_request_list", SerializeList<FriendRequestWithPersonInfo>(this.friend_request_list) }
            };
        }
    };
}
