using System.Collections.Generic;
using Sisters;
using System;

namespace DataModel
{
  /// <summary>
  /// Main battle service for asynchronous, campaign and world map battles. It covers army setup,
  /// costs, soldier shortages, restoring unfinished battles, and the lists of available buildings
  /// and siege units. IncompleteBattleType and IncompleteBattleId describe a battle left
  /// unfinished, which CallRestoreBattle resumes. Sorted getters take the same techs, civId and age
  /// as the unsorted ones, and default to ascending order of the default key.
  /// </summary>
  public interface IBattleService : IBattleSortiedSoldiersData
  {
    /// <summary>
    /// 未完了のバトルのタイプ
    /// </summary>
    BattleType IncompleteBattleType { get; }

    /// <summary>
    /// 未完了のバトルのキャンペーンシナリオタイプの場合のシナリオID
    /// </summary>
    long IncompleteBattleId { get; }

    /// <summary>
    /// バトル開始
    /// </summary>
    /// <returns></returns>
    BattleMapMaster SelectedMap { get; }

    /// <summary>
    /// バトルの勝利回数
    /// </summary>
    int BattleWinCount { get; }

    /// <summary>
    /// 自軍の情報を返す
    /// </summary>
    /// <returns></returns>
    ActiveArmy MyArmy { get; }


    /// <summary>
    /// 敵軍の情報を返す
    /// </summary>
    /// <returns></returns>
    ActiveArmy Enemy { get; }

    /// <summary>
    /// バトル開始の制限を確認
    /// </summary>
    void CheckBattleRestricted(Action<RestrictedInfo> callback);

    /// <summary>
    /// 戦闘開始できる状態かを返す
    /// </summary>
    /// <returns></returns>
    bool CanStartBattle { get; }

    /// <summary>
    /// 生産中兵士の不足数
    /// (key: 兵種タイプ, value: 不足数)
    /// </summary>
    Dictionary<int, int> SoldierShortage { get; }

    /// <summary>
    /// 生産中兵士の短縮で置換された兵士がデッキに入りきるかどうか
    /// </summary>
    /// <returns>true なら入りきる</returns>
    bool CalcProducingSoldiersShortenDeckFull();

    /// <summary>
    /// 生産中兵士を図で行われている処理そのままの形で短縮で出現させるのに必要なお金の数
    /// </summary>
    int CalcShortenTimeOnlyCost { get; }

    /// <summary>
    /// 生産中兵士が全て短縮で出現します
    /// </summary>
    void ShortTimeAllProducingSoldiers();

    /// <summary>
    /// 部隊の自動編成に必要なお金（ゼロなら必要なし）
    /// </summary>
    int ChargeSoldierCost { get; }

    /// <summary>
    /// 部隊の自動編成が可能か (クールタイム中はReject)
    /// </summary>
    BattleAutoChargeLogicType ChargeSoldierStatus { get; }

    ///　<summary>
    /// 部隊の自動編成を実行
    /// <summary>
    void ChargeSoldier();

    /// <summary>
    /// 現在画面開くにあたって開戦に必要な資源。キャンペーンではゴールド。
    /// </summary>
    int Cost { get; }

    /// <summary>
    /// 昇級試合で昇級した回数
    /// </summary>
    int TierPromotionCount { get; }

    /// <summary>
    /// 本番挑戦可能かどうか
    /// 今は昇級試合前提
    /// </summary>
    bool CanAsyncBattle { get; }

    /// <summary>
    /// ワールドマップの情報を取得
    /// </summary>
    void WorldMap(bool change, Action onResponse, Action onAsyncMatchLogNotFound);

    /// <summary>
    /// 地図の移動に必要な所持金は十分か
    /// </summary>
    /// <returns></returns>
    bool HaveEnoughChangeCost();

    /// <summary>
    /// ワールドマップ宝箱の取得
    /// </summary>
    WorldMapTreasureReceiveResponse worldMapTreasureReceiveData { get; }

    /// <summary>
    /// ワールドマップ宝箱取得リクエスト
    /// </summary>
    /// <param name="onResponse"></param>
    void worldMapTreasureReceive(long world_map_treasure_id, System.Action onResponse);

    /// <summary>
    /// 相手の情報が欲しい場合は参照
    /// </summary>
    /// <returns></returns>
    RivalInfoResponse RivalInfo { get; }

    /// <summary>
    /// Fetches rival data into RivalInfo. Read RivalInfo only after onResponse has fired.
    /// </summary>
    void LoadRivalInfo(long rival_person_id, Action onResponse);

    /// <summary>
    /// 小地図データのセットアップ
    /// </summary>
    void SetUpMyArmyData();

    /// <summary>
    /// 攻撃開始のレスポンスを取得する
    /// </summary>
    /// <returns></returns>
    Sisters.AsyncStartResponse startResponse { get; }

    /// <summary>
    /// バトル開始
    /// </summary>
    /// <param name="mapId"></param>
    /// <param name="itemMIds"></param>
    /// <param name="onResponse"></param>
    /// <param name="onSoldierNotEnoughError"></param>
    /// <param name="onRestrictedBattleError"></param>
    void AsyncReportStart(long rivalPersonId, bool isNpc, int mapId, IList<int> itemMIds, Action<bool> onResponse, Action onSoldierNotEnoughError, Action onRestrictedBattleError);

    /// <summary>
    /// 攻撃終了情報を取得する
    /// </summary>
    Sisters.AsyncFinishResponse FinishResponse { get; }

    /// <summary>
    /// 攻撃終了
    /// <summary>
    void AsyncReportFinish(BattleFinishReason finishType, long damageRatio, System.Action onResponse, System.Action onAsyncStarted);

    /// <summary>
    /// 復元攻撃開始のレスポンスを取得する
    /// </summary>
    /// <returns></returns>
    Sisters.RestoreBattleResponse RestoreResponse { get; }

    /// <summary>
    /// 復元攻撃を開始
    /// </summary>
    void CallRestoreBattle(System.Action<bool> callback);

    /// <summary>
    /// 復元処理終了
    /// </summary>
    void CallRestoreBattleFinish(System.Action callback);

    /// <summary>
    /// 再開可能な戦闘があるかどうか
    /// </summary>
    /// <returns>true:天秤の技</returns>
    bool IsExistRestartBattle();

    /// <summary>
    /// 復元処理に必要なパラメータを取得
    /// </summary>
    /// <returns></returns>
    RestoreParam GetRestoreParam();

    /// <summary>
    /// 出撃列の兵数辞書
    /// </summary>
    /// キー: 兵種タイプ（建物のM_ID）, バリュー: 兵数
    Dictionary<int, int> GetSoldierCounts();

    /// <summary>
    /// バトル勝利条件一覧を取得
    /// </summary>
    List<ICampaignCondition> AsyncBattleWinConditions { get; }

    /// <summary>
    /// バトル敗北条件一覧を取得
    /// </summary>
    List<ICampaignCondition> AsyncBattleLoseConditions { get; }

    /// <summary>
    /// 指定した技術ID、文明ID、時代に対応した攻城ユニット兵舎・兵士生産所を取得
    /// </summary>
    /// <param name="techs">技術IDリスト</param>
    /// <param name="civId">文明ID</param>
    /// <param name="age">時代</param>
    /// <returns>攻城ユニット兵舎、兵士生産所のリストを格納したクラス</returns>
    AvailableBattleBuildingsSet GetAvailableBattleBuildings(IList<int> techs, int civId, int age);

    /// <summary>
    /// 指定した技術ID、文明ID、時代に対応した攻城兵器・移動式要塞を取得
    /// </summary>
    /// <param name="techs">取得する兵種のマスタ一覧</param>
    /// <param name="civId">文明ID</param>
    /// <param name="age">時代</param>
    /// <returns>攻城兵器、移動式要塞のリスト</returns>
    IList<WeaponSiegeDeployable> GetAvailableWeaponSieges(IList<int> techs, int civId, int age);

    /// <summary>
    /// 所持している兵士を攻城兵器として使用できる建物(移動式要塞、装甲車、馬車)が存在するかどうか
    /// //Vehicleと呼ぶ兵士がWS/BBに入っているのか。
    /// </summary>
    /// <param name="technologies">取得する兵種のマスタ一覧</param>
    /// <returns></returns>
    bool IsExistAvailableWeaponSieges(IList<int> technologies);

    /// <summary>
    /// 表示用に並び替えられた建物一覧を取得
    /// </summary>
    /// <param name="sortIndex">.0:デフォルト  .1:物理攻撃力  .2:魔法攻撃力  .3:物理防御力  .4:魔法防御力</param>
    /// <param name="sortOrder">昇順 or 降順</param>
    /// <returns>sortIndexとsortOrderでソートされた攻城ユニット兵舎・兵士生産所一覧</returns>
    IList<BattleBuildingDeployable> GetSortedAvailableBattleBuildings(IList<int> techs, int civId, int age, BattleBuildingSortType sortIndex = BattleBuildingSortType.Sort, BattleBuildingOrderType sortOrder = BattleBuildingOrderType.SortAsc);

    /// <summary>
    /// 表示用に並び替えられた兵士一覧を取得
    /// </summary>
    /// <param name="sortIndex">.0:デフォルト  .1:破壊力  .2:装甲  .3:築城  .4:索敵  .5:移動力</param>
    /// <param name="sortOrder">昇順 or 降順</param>
    /// <returns>sortIndexとsortOrderでソートされた攻城兵士一覧</returns>
    IList<WeaponSiegeDeployable> GetSortedAvailableWeaponSieges(IList<int> techs, int civId, int age, WeaponSiegeSortType sortIndex = WeaponSiegeSortType.Sort, WeaponSiegeOrderType sortOrder = WeaponSiegeOrderType.SortAsc);

    /// <summary>
    /// チュートリアルを読んだか
    /// </summary>
    bool IsAsyncBattleTutorial { get; set; }

    /// <summary>
    /// 天秤の技チュートリアル「一時対戦をはじめる際に兵士を提供1回のみ」を消すか
    /// </summary>
    bool IsClearAsyncBattleTutorialDisplay { get; }

    /// <summary>
    /// 功名Top100の情報を表示できるかを返す
    /// 4.1で表示できないようになる為、それを条件に判定する
    /// </summary>
    bool IsHonorRankingDisplay { get; }

    /// <summary>
    /// 天秤の技チュートリアル「一時対戦をはじめる際に兵士を提供1回のみ」を消す
    /// </summary>
    void ClearAsyncBattleTutorialDisplay();


    /// <summary>
    /// 現在実施している、またはこれから実施する予定の戦闘経験値ボーナスイベントの情報を取得
    /// </summary>
    /// <returns>戦闘経験値ボーナスイベントの情報</returns>
    BattleExpBonusEvent GetBattleExpBonusEvent();

    /// <summary>
    /// 現在開始されている、または手断が切り替わるまでにこれから開始されるイベントの情報を取得
    /// </summary>
    /// <param name="isCache">APIを叩いて最新の情報を確認せず、ローカルのキャッシュを参照するフラグ</param>
    /// <returns>消費物が増加するイベントの情報</returns>
    ResourceNotConsumeEvent GetResourceNotConsumeEvent(bool isCache = false);

    /// <summary>
    /// 特定の戦闘種別が、消費物が増加するイベントの対象かどうか
    /// </summary>
    /// <param name="battleType">戦闘種別</param>
    /// <returns>対象ならTrue</returns>
    bool IsResourceNotConsumeEventBattleType(BattleType battleType);
  }
}
