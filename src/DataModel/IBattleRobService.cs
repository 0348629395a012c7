using System;
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
  /// <summary>
  /// Service for the resource recovery (rob-back) battle flow. It holds cached info, looted and
  /// lootable resources, timers, and the start, restart and finish server calls. IsTimeUp and
  /// CanTimeUpCountStart are different checks: one says the time has run out, the other says
  /// whether the countdown should begin. RemainingTime goes negative once the deadline has passed.
  /// ClearBattleRobInfo discards the cached state, so HasBattleRob and the related checks reflect
  /// the state after clearing.
  /// </summary>
  public interface IBattleRobService : IBattleSortiedSoldiersData
  {
    /// <summary>
    /// 戦いを抜け出す指示が出るまでの残り時間
    /// </summary>
    int? BattleRobRequestCountDownTime { get; }

    /// <summary>
    /// 小地図の情報を返す
    /// </summary>
    /// <returns></returns>
    BattleMapMaster SelectedMap { get; }    

    /// <summary>
    /// 自分軍の情報を返す
    /// </summary>
    /// <returns></returns>
    ActiveArmy MyArmy { get; }

    /// <summary>
    /// 敵軍の情報を返す
    /// </summary>
    /// <returns></returns>
    ActiveArmy Enemy { get; }

    /// <summary>
    /// 部隊の自動編成に必要なお金（ゼロなら必要なし）
    /// </summary>
    int ChargeSoldierCost { get; }

    /// <summary>
    /// 部隊の自動編成が可能か (クールタイム中はReject)
    /// </summary>
    BattleAutoChargeLogicType ChargeSoldierStatus { get; }

    /// <summary>
    /// 奪還の情報を返す
    /// </summary>
    /// <returns></returns>
    Sisters.BattleRobInfoResponse BattleRobInfo { get; }

    /// <summary>
    /// 情報読み込み
    /// </summary>
    /// <param name="isForce">強制読み込み</param>
    /// <param name="onResponse">読み込み成功</param>
    void LoadBattleRobInfo(bool isForce, Action onResponse);

    /// <summary>
    /// トーストを表示
    /// </summary>
    /// <param name="onResponse"></param>
    void BattleRobShowed(Action onResponse);

    /// <summary>
    /// 全資源が奪われているか
    /// </summary>
    /// <returns></returns>
    bool HasBattleRobLooted();

    /// <summary>
    /// 奪還中は true (View presenter 共用なのでレスポンス見てる状態がわからん)
    /// </summary>
    /// <returns></returns>
    bool HasBattleRob();

    /// <summary>
    /// タイムアップまでの残り時間を秒で返す (負数はもう過ぎてる)
    /// </summary>
    /// <returns></returns>
    int RemainingTime();

    /// <summary>
    /// 奪還情報があるかどうか
    /// </summary>
    /// <returns></returns>
    bool CanBattleRob();
    /// <summary>
    /// タイムアップかどうか
    /// </summary>
    /// <returns></returns>
    bool IsTimeUp();

    /// <summary>
    /// タイムアップのカウントダウンを開始すべきかどうか
    /// (注: IsTimeUp と間違いやすい……)
    /// </summary>
    /// <returns></returns>
    bool CanTimeUpCountStart();

    /// <summary>
    /// シンクロバトルの進行を止める
    /// </summary>
    bool IsDisrupt { get; set; }

    /// <summary>
    /// 略奪可能資源を取得
    /// </summary>
    /// <returns></returns>
    ResourceSet GetLootResourceSet();

    /// <summary>
    /// 略奪済み資源を取得
    /// </summary>
    /// <returns></returns>
    ResourceSet GetLootedResourceSet();

    /// <summary>
    /// 勝利時の進められる階級を指定して報酬一覧を返す
    /// </summary>
    /// <returns></returns>
    OtherRewardResults GetWinRewardList(int tierId);

    /// <summary>
    /// 相手の情報が欲しい場合は参照
    /// </summary>
    /// <returns></returns>
    Sisters.OtherPerson GetOtherPerson();

    /// <summary>
    /// 攻撃終了の情報を返す
    /// </summary>
    /// <returns></returns>
    Sisters.BattleResultRewards GetFinishResponse();

    /// <summary>
    /// 奪還情報の消去
    /// </summary>
    void ClearBattleRobInfo();

    /// <summary>
    /// 小地図の情報を返す
    /// </summary>
    RivalInfoResponse RivalInfo { get; }

    /// <summary>
    /// デフォルトのシンクロ時間を返し、無条件のリフレッシュが発生する
    /// </summary>
    void LoadRivalInfo(Action onResponse);

    /// <summary>
    /// 小地図データのセットアップ
    /// </summary>
    void SetUpMyArmyData();
    /// <summary>
    /// 攻撃開始のレスポンスを取得する
    /// </summary>
    /// <returns></returns>
    Sisters.BattleRobStartResponse startResponse { get; }

    /// <summary>
    /// バトル開始
    /// </summary>
    /// <param name="mapId"></param>
    /// <param name="itemMIds"></param>
    /// <param name="onResponse"></param>
    /// <param name="onBattleRobStartError"></param>
    /// <param name="onSoldierNotEnoughError"></param>
    /// <param name="onRestrictedBattleError"></param>
    void BattleRobReportStart(int mapId, IList<int> itemMIds, Action<bool> onResponse, Action onBattleRobStartError, Action onSoldierNotEnoughError, Action onRestrictedBattleError);

    /// <summary>
    /// 攻撃終了情報を取得する
    /// </summary>
    Sisters.BattleRobFinishResponse FinishResponse { get; }

    /// <summary>
    /// 攻撃終了
    /// <summary>
    void BattleRobReportFinish(BattleFinishReason finishType, long damageRatio, System.Action onResponse, System.Action onBattleRobStarted);

    /// <summary>
    /// 決め打ちの場所に奪還
    /// </summary>
    /// <param name="robId"></param>
    /// <param name="mapId"></param>
    /// <param name="itemMIds"></param>
    /// <param name="onResponse"></param>
    /// <param name="onRestrictedBattleError"></param>
    void BattleRobReStart(long robId, int mapId, IList<int> itemMIds, Action onResponse, Action onRestrictedBattleError);

    /// <summary>
    /// 奪還イベントを表示をする必要があるかどうか
    /// </summary>
    bool IsBattleRobEncounter { get; }
    /// <summary>
    /// 奪還イベントを表示をする必要があるかどうかを設定する
    /// </summary>
    void SetIsBattleRobEncounter(bool isShow);
    /// <summary>
    /// 大会での奪還排出を表示する必要があるかどうか
    /// </summary>
    bool IsBattleRobLoseEvent { get; }
    /// <summary>
    /// 大会での奪還排出を表示する必要があるかを設定する
    /// </summary>
    void SetIsBattleRobLoseEvent(bool isEvent);
    /// <summary>
    /// 奪還のへの確率表示を表示する必要があるかどうか
    /// </summary>
    bool IsShowBattleRobExpect { get; }
    /// <summary>
    /// 奪還のへの確率表示を表示する必要があるかを設定する
    /// </summary>
    void SetIsShowBattleRobExpect(bool isShow);
  }
}
