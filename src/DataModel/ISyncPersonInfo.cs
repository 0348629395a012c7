using Sisters;

namespace DataModel
{
    /// <summary>
    /// The player's simultaneous-battle state as received from the server.
    /// </summary>
    public interface ISyncPersonInfo
    {
        /// <summary>
        /// サーバー側から受け取ってきた対人対戦Config情報
        /// </summary>
        SyncBattleConfig Config { get; }

        /// <summary>
        /// アリーナID
        /// </summary>
        int CurrentArenaId { get; }

        /// <summary>
        /// クラス種別
        /// </summary>
        ArenaClassType ArenaClassType { get; }

        /// <summary>
        /// バトルタイプ
        /// </summary>
        ArenaBattleType ArenaBattleType { get; }

        /// <summary>
        /// アリーナポイント
        /// </summary>
        int ArenaPoint { get; }

        /// <summary>
        /// 今使っているアリーナポイント
        /// ※ArenaPointがサーバーから配られてくるのは変わらない
        /// </summary>
        int RemainingArenaPoint { get; }

        /// <summary>
        /// ランク
        /// </summary>
        int ArenaRank { get; }

        /// <summary>
        /// 昇格戦残りバトル数
        /// </summary>
        int ClassChangeMatchRemainedBattleCount { get; }

        /// <summary>
        /// 昇格戦バトル数
        /// </summary>
        int ClassChangeMatchBattleCount { get; }

        /// <summary>
        /// 昇格戦勝利数
        /// </summary>
        int ClassChangeMatchWinCount { get; }

        /// <summary>
        /// 「昇格戦」用フラグ：グランドマスター中はtrueとなる
        /// </summary>
        bool IsGrandMaster { get; }

        /// <summary>
        /// クラス名
        /// </summary>
        string ClassName { get; }

        /// <summary>
        /// ポイント揺らぎ
        /// </summary>
        int FluctuationPoint { get; }

        /// <summary>
        /// 昇格ポイント
        /// </summary>
        int UpperPoint { get; }

        /// <summary>
        /// 昇格時戦闘数
        /// </summary>
        int RankUpBattleCount { get; }

        /// <summary>
        /// 昇格時勝利数
        /// </summary>
        int RankUpWinCount { get; }

        /// <summary>
        /// 降格時戦闘数
        /// </summary>
        int RankDownBattleCount { get; }

        /// <summary>
        /// 降格時敗北数
        /// </summary>
        int RankDownLoseCount { get; }
    }
}
