using Sisters;

namespace DataModel
{
  /// <summary>
  /// Arena snapshot of the current player, exposed through IArenaBattleService.ArenaInfo. The
  /// class-change and rank-up or rank-down counters describe progress toward promotion and
  /// relegation matches. According to their own comments, the battle counts are derived as the
  /// limit minus the remaining count. For example, with a limit of 5 and 2 remaining, the value
  /// would be 3.
  /// </summary>
  public interface IArenaPersonInfo
  {
    /// <summary>
    /// 各種設定
    /// </summary>
    SyncBattleConfig Config { get; }

    /// <summary>
    /// 現在のアリーナID
    /// </summary>
    /// <value>The current arena identifier.</value>
    int CurrentArenaId { get; }

    /// <summary>
    /// アリーナランクの種別
    /// </summary>
    /// <value>The type of the class.</value>
    ArenaClassType ArenaClassType { get; }

    /// <summary>
    /// アリーナの試合形式（シンクロorランク替え）
    /// </summary>
    /// <value>The battle_type.</value>
    ArenaBattleType ArenaBattleType { get; }

    /// <summary>
    /// アリーナポイント
    /// </summary>
    /// <value>The arena point.</value>
    int ArenaPoint { get; }

    /// <summary>
    /// アリーナで残っている回数
    /// </summary>
    /// <value>The remaining arena point.</value>
    int RemainingArenaPoint { get; }

    /// <summary>
    /// アリーナの順位
    /// </summary>
    /// <value>The arena rank.</value>
    int ArenaRank { get; }

    /// <summary>
    /// 順位移動まで必要な対戦回数
    /// </summary>
    /// <value>The class change match remained battle count.</value>
    int ClassChangeMatchRemainedBattleCount { get; }

    /// <summary>
    /// 順位移動まで必要な対戦回数
    /// </summary>
    /// <value>The class change match battle count.</value>
    int ClassChangeMatchBattleCount { get; }

    /// <summary>
    /// 順位移動まで必要な勝利数
    /// </summary>
    /// <value>The class change match battle count.</value>
    int ClassChangeMatchWinCount { get; }

    /// <summary>
    /// 飛昇戦報酬未受領
    /// </summary>
    bool IsGrandMaster { get; }

    /// <summary>
    /// 現在のランク名
    /// </summary>
    string ClassName { get; }

    /// <summary>
    /// 昇格まであと何ポイント
    /// </summary>
    int FluctuationPoint { get; }

    /// <summary>
    /// 上限ポイント
    /// </summary>
    int UpperPoint { get; }

    /// <summary>
    /// 昇格試合までの戦闘回数/参照するのが残り回数なので上限-残回数
    /// </summary>
    int RankUpBattleCount { get; }

    /// <summary>
    /// 昇格試合までの勝利数
    /// </summary>
    int RankUpWinCount { get; }

    /// <summary>
    /// 降格試合までの戦闘回数/参照するのが残り回数なので上限-残回数
    /// </summary>
    int RankDownBattleCount { get; }

    /// <summary>
    /// 降格試合までの敗北数
    /// </summary>
    int RankDownLoseCount { get; }
  }
}
