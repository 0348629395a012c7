using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// キャンペーンの各マップ（レベル）の情報を管理するインターフェース
  /// </summary>
  public interface ICampaignLevel
  {
    /// <summary>
    /// Scenario that this campaign level belongs to.
    /// </summary>
    ICampaignScenario CampaignScenario { get; }

    /// <summary>
    /// キャンペーンレベルの状態
    /// </summary>
    CampaignLevelStatus Status { get; }

    /// <summary>
    /// 勝利の前提条件
    /// </summary>
    string VictoryCondition { get; }

    /// <summary>
    /// 勝利の前提条件の詳しい説明
    /// </summary>
    string VictoryConditionDetail { get; }

    /// <summary>
    /// 敵の時代ID
    /// </summary>
    int EnemyAge { get; }

    /// <summary>
    /// 敵の文明ID
    /// </summary>
    int EnemyCivilizationId { get; }

    /// <summary>
    /// 敵の技術採択 ID 一覧
    /// </summary>
    int EnemyTechnologyPackId { get; }

    /// <summary>
    /// 敵の初期に持たしている兵士セットID
    /// </summary>
    int EnemyDeckId { get; }

    /// <summary>
    /// 援軍の兵士セットID
    /// </summary>
    int ReinforcementDeckId { get; }

    /// <summary>
    /// 敵の指揮官の名前
    /// </summary>
    string EnemyHeroName { get; }

    /// <summary>
    /// 敵の指揮官のレベル
    /// </summary>
    int EnemyHeroLevel { get; }

    /// <summary>
    /// 報酬情報リスト
    /// </summary>
    IList<ICampaignReward> Rewards { get; }

    /// <summary>
    /// 戦闘イベントを開始するか、通常バトルかを選ぶ
    /// </summary>
    /// <param name="is_event"></param>
    /// <param name="callback"></param>
    /// <param name="onBattleEventFinished"></param>
    /// <param name="onSoldierNotEnough"></param>
    void BattleStart(bool is_event, IList<int> itemMIds, System.Action<bool> callback, System.Action onBattleEventFinished, System.Action onSoldierNotEnough, System.Action onRestrictedBattleError);

    /// <summary>
    /// チュートリアルを使用するシナリオの場合、チュートリアルデータのモデルインスタンスを初期化して返す
    /// </summary>
    /// <returns></returns>
    IList<ITutorial> InitTutorial();

    // マスタそのまま。
    IList<Sisters.CampaignConditionMaster> WinCampaignConditionMasters { get; }
    // マスタそのまま。
    IList<Sisters.CampaignConditionMaster> LoseCampaignConditionMasters { get; }

    /// <summary>
    /// バトル勝利条件一覧
    /// </summary>
    IList<ICampaignCondition> WinCampaignConditions { get; }

    /// <summary>
    /// バトル敗北条件一覧
    /// </summary>
    IList<ICampaignCondition> LoseCampaignConditions { get; }

    /// <summary>
    /// 戦闘時間の上限（秒）
    /// </summary>
    int TimeLimit { get; }

    /// <summary>
    /// チュートリアルID
    /// </summary>
    int? BattleTutorialID { get; }

    /// <summary>
    /// シナリオは霧が晴れていない状態を表示するか
    /// </summary>
    bool FogEnable { get; }
  }
}
