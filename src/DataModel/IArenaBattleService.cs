using System;
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// Arena and synchronous battle state, timers and rewards. Several members are time-window flags
  /// (open, summary, near maintenance, near reward reset) that can change between frames, so
  /// screens should read them again rather than cache them. ReportArenaBattleFinish returns false
  /// while the match continues, meaning the result callback is not yet final. The two disconnect
  /// reports differ in that only the self-disconnect variant takes a completion callback.
  /// </summary>
  public interface IArenaBattleService
  {
    /// <summary>
    /// シンクロバトルへの参加が可能かどうか
    /// </summary>
    bool CanJoinSyncBattle { get; }

    /// <summary>
    /// アリーナバトルの開催中かどうか
    /// </summary>
    bool IsOpenArenaBattle { get; }

    /// <summary>
    /// アリーナバトルに参加中かどうか
    /// </summary>
    bool CanJoinArenaBattle { get; }

    /// <summary>
    /// ランク変動・シャッフル中かどうか
    /// </summary>
    bool IsArenaSummaryTime { get; }

    /// <summary>
    /// シンクロバトルの開催中かどうか
    /// </summary>
    bool IsOpenSyncBattle { get; }

    /// <summary>
    /// シンクロバトルの開催中を判定する
    /// </summary>
    bool IsBetweenSyncBattleActiveTime { get; }

    /// <summary>
    /// Arena情報のキャッシュが最新でないかどうか
    /// </summary>
    bool IsNeedArenaRefresh { get; }

    /// <summary>
    /// 定期メンテナンスまであと一時間以内かどうか
    /// </summary>
    bool IsNearMaintenance { get; }

    /// <summary>
    /// 定期メンテナンスまでの残り時間（秒）
    /// </summary>
    long RemainingTimeMaintenance { get; }

    /// <summary>
    /// ランク変動・シャッフルの時間かどうかを示すフラグ（10分以内）
    /// </summary>
    bool IsNearSummary { get; }

    /// <summary>
    /// ランク変動・シャッフルまでの残りシーズン時間（秒）
    /// </summary>
    long RemainingTimeSummary { get; }

    /// <summary>
    /// 次週開催までの残り時間を示すフラグ（秒）
    /// </summary>
    long RemainingTimeNextTerm { get; }

    /// <summary>
    /// 表彰周期が近づいているかどうか
    /// </summary>
    bool IsNearRewardReset { get; }

    /// <summary>
    /// アリーナ情報
    /// </summary>
    IArenaPersonInfo ArenaInfo { get; }

    /// <summary>
    /// アリーナ情報の更新
    /// </summary>
    void RefreshArenaInfo(Action callback);

    /// <summary>
    /// アリーナランキング取得
    /// </summary>
    /// <param name="offset">5ページ分やらを配列で返すので、取得開始位置を指定する</param>
    /// <param name="onResponse"></param>
    void GetArenaRanking(int offset, Action<IList<ArenaRanking>> onResponse);

    /// <summary>
    /// アリーナ自分のランキング情報取得
    /// </summary>
    /// <param name="onResponse"></param>
    void GetArenaMyRanking(Action<IList<ArenaRanking>> onResponse);

    /// <summary>
    /// アリーナランクマスタ一覧取得
    /// </summary>
    /// <returns>The arena class.</returns>
    IList<IArenaClass> GetArenaClass();

    /// <summary>
    /// アリーナ攻撃開始切断
    /// </summary>
    void ReportArenaBattleFinishByDisconnect();

    /// <summary>
    /// アリーナ攻撃開始切断
    /// </summary>
    void ReportArenaBattleFinishByMyDisconnect(Action callback);

    /// <summary>
    /// アリーナ攻撃終了
    /// </summary>
    /// <param name="finishType"></param>
    /// <param name="callback"></param>
    /// <returns>
    /// true: battle end
    /// false: games continue
    /// </returns>
    bool ReportArenaBattleFinish(BattleFinishReason finishType, Action<BattleResultRewards, ArenaBattleResult> callback);

    /// <summary>
    /// 報酬一覧を返す
    /// </summary>
    /// <returns></returns>
    IList<ISyncDailyReward> GetDailyRewardInfo(int day, int dailyId);

    /// <summary>
    /// 画面表示用に日数分の報酬を返す
    /// </summary>
    /// <returns></returns>
    List<IList<ISyncReward>> DailyRewards();

    /// <summary>
    /// 報酬名リストを返す
    /// </summary>
    /// <returns></returns>
    List<string> GetDailyRewardNames();
  }
}
