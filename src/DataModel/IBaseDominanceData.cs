using System;
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// Shared contract for dominance event battles. It covers ranking and daily reward queries plus
  /// the start and finish server calls. BattleStart takes a revengeId and three revenge-specific
  /// error callbacks, so the same entry point serves both ordinary and revenge battles. onNotInTerm
  /// can fire on both start and finish, because the event period may end while a battle is in
  /// progress.
  /// </summary>
  public interface IBaseDominanceData : IBattleSortiedSoldiersData
  {
    /// <summary>
    /// ドミナンスイベント ID
    /// </summary>
    int DominanceId { get; }

    /// <summary>
    /// ドミナンス期間 ID
    /// </summary>
    int DivisionId { get; }

    /// <summary>
    /// チュートリアルを見たかどうか
    /// </summary>
    bool IsReadTutorial { get; }

    /// <summary>
    /// 説明を読んだことを記録する
    /// </summary>
    void ReadTutorial();

    /// <summary>
    /// ランキングの自分の順位を返す
    /// </summary>
    /// <param name="award_type"></param>
    /// <returns></returns>
    int GetRank(DominanceRankingAwardType award_type);

    /// <summary>
    /// ランキングの自分の高得点を返す
    /// </summary>
    /// <param name="award_type"></param>
    /// <returns></returns>
    int GetHighScore(DominanceRankingAwardType award_type);

    /// <summary>
    /// デイリーボーナスの現在の進捗を返す
    /// </summary>
    /// <param name="day"></param>
    /// <param name="reward_type"></param>
    /// <returns></returns>
    int GetDailyRewardProgress(int day, DominanceDailyRewardType reward_type);

    /// <summary>
    /// デイリーボーナスの獲得状況を返す
    /// </summary>
    /// <param name="day"></param>
    /// <param name="daily_id"></param>
    /// <returns></returns>
    bool IsDailyRewardAchieved(int day, int daily_id);

    /// <summary>
    /// バトルのプリロード
    /// </summary>
    /// <param name="rival_person_id"></param>
    /// <param name="onResponse"></param>
    void BattlePreload(long rival_person_id, Action onResponse);

    /// <summary>
    /// バトルの最初のリクエスト
    /// </summary>
    /// <param name="onResponse">bool: 招待状を消費したかどうか</param>
    /// <param name="onSoldierNotEnoughError">小地図を開始できない(兵隊が足りない)</param>
    /// <param name="onNotInTerm">ドミナンス期間外のため開始できない</param>
    void BattleStart(long rivalPersonId, int mapID, IList<int> itemMIds, long revengeId, Action<bool> onResponse, Action onSoldierNotEnoughError, Action onRestrictedBattleError, Action onNotInTerm, Action onRevengeTimeOver, Action onRevengeNotAvailable, Action onRevengeNotInAlliance);

    /// <summary>
    /// バトルの終了
    /// </summary>
    /// <param name="finishType"></param>
    /// <param name="onResponse"></param>
    void BattleFinish(BattleFinishReason finishType, long damageRatio, IDictionary<DominanceEvaluationAxis, int> evaluationParams, Action onResponse, Action onNotInTerm);

    /// <summary>
    /// 攻撃終了のレスポンス
    /// </summary>
    DominanceFinishBattleResponse FinishResponse { get; }

    /// <summary>
    /// 攻撃する人の情報
    /// </summary>
    RivalInfoResponse RivalInfo { get; }

    /// <summary>
    /// 選択しているマップ情報を取得
    /// </summary>
    BattleMapMaster SelectedMap { get; }

    /// <summary>
    /// 奪われた時の獲得資源
    /// </summary>
    ResourceSet GetRevengeResourceSet();

    /// <summary>
    /// デイリーボーナス情報
    /// <summary>
    IList<IDominanceDailyReward> GetDailyRewardInfo(int dominanceId, int day, int dailyId);

    /// <summary>
    /// 画面表示用に日数分の報酬を返す
    /// </summary>
    /// <returns></returns>
    List<IList<IDominanceReward>> DailyRewards();

    /// <summary>
    /// 報酬名リストを返す
    /// </summary>
    /// <returns></returns>
    List<string> GetDailyRewardNames();

    /// <summary>
    /// タイム制のランキングが存在するかどうか
    /// </summary>
    bool ExistTimeRanking { get; }
  }
}
