using System.Collections.Generic;
using Sisters;
using DataModel.BuildingClasses;

namespace DataModel
{
  /// <summary>
  /// One placed building in the player's city. It exposes timers, ratios, costs and capacities for
  /// both the current and next level, plus actions for harvest, level-up, move, remove and exterior
  /// change. Nullable next-level values and CostRaiseLevel can be null, so check them before use.
  /// Each action has a matching Get/Can status query, which should be checked before the action is
  /// called. Remaining ratios run from 0 to 1.0.
  /// </summary>
  public interface IBuilding : IOtherBuilding
  {
    /// <summary>
    /// 建物がステータス変更可能かどうか
    /// </summary>
    bool IsBuildingStatusAvailable { get; }

    /// <summary>
    /// 次のレベルアップに必要な資源
    /// </summary>
    ResourceSet? CostRaiseLevel { get; }

    /// <summary>
    /// 次のレベルアップに必要なジェム
    /// </summary>
    int? CostGemRaiseLevel { get; }

    /// <summary>
    /// 次のレベルアップに必要な秒数（現在のレベルに加味された値）
    /// </summary>
    int? PeriodRaiseLevel { get; }

    /// <summary>
    /// 建物撤去にかかる秒数
    /// </summary>
    int PeriodRemove { get; }

    /// <summary>
    /// 建物の種類
    /// </summary>
    int BuildType { get; }

    /// <summary>
    /// 最大のストレージ容量（現在のレベルに加味された値）
    /// </summary>
    int StorageCapacity { get; }

    /// <summary>
    /// 静的な建物定義から取得された、最大のストレージ容量
    /// </summary>
    int StaticStorageCapacity { get; }

    /// <summary>
    /// 現在のストレージ容量（最後に収穫してからの足し算引き算はサーバーが担保）
    /// </summary>
    int Storage { get; }

    /// <summary>
    /// ストレージに満杯にかかる秒数（現在のレベルに加味された値）
    /// </summary>
    int PeriodStorage { get; }

    /// <summary>
    /// 最大ストレージに達するまでの時間
    /// </summary>
    int PeriodFillStorage { get; }

    /// <summary>
    /// 1時間あたりの資源産出量（現在のレベルに加味された値）
    /// </summary>
    int ProducePerHour { get; }

    /// <summary>
    /// 資源の産出速度
    /// </summary>
    double StorageSpeedFactor { get; }

    /// <summary>
    /// 最大の出撃数
    /// </summary>
    int SoldierCapacity { get; }

    /// <summary>
    /// 兵舎を新規に建てるときにかかる時間（秒）
    /// </summary>
    int PeriodBuild { get; }

    /// <summary>
    /// 戦車を新規に建てるときにかかる時間（秒）
    /// </summary>
    long RemainingTimeBuild { get; }

    /// <summary>
    /// 兵舎．レベルアップにかかる時間（秒）
    /// </summary>
    long RemainingTimeRaiseLevel { get; }

    /// <summary>
    /// 兵舎．デストロイまでの残り時間（秒）
    /// </summary>
    long RemainingTimeRemove { get; }

    /// <summary>
    /// 建設までの残り時間(0から1.0までの値)
    /// </summary>
    double RemainingRatioBuild { get; }

    /// <summary>
    /// レベルアップ時の残り時間(0から1.0までの値)
    /// </summary>
    double RemainingRatioRaiseLevel { get; }

    /// <summary>
    /// 撤去時の残り時間(0から1.0までの値)
    /// </summary>
    double RemainingRatioRemove { get; }

    /// <summary>
    /// 資源産出量収穫状態の取得
    /// </summary>
    /// <returns></returns>
    HarvestStatus GetStatusHarvest();

    /// <summary>
    /// 資源の収穫
    /// </summary>
    /// <returns></returns>
    bool CanHarvest();

    /// <summary>
    /// 資源の収穫
    /// </summary>
    /// <returns></returns>
    ResultHarvest Harvest();

    /// <summary>
    /// ストレージのMaxまでの割合
    /// </summary>
    /// <returns></returns>
    double GetRatioFull();

    /// <summary>
    /// 建設のキャンセル
    /// </summary>
    void CancelBuild();

    /// <summary>
    /// レベルアップ状態の取得
    /// </summary>
    /// <returns></returns>
    RaiseLevelStatus GetStatusRaiseLevel();

    /// <summary>
    /// レベルアップ可能かどうか
    /// </summary>
    /// <returns></returns>
    bool CanRaiseLevel();

    /// <summary>
    /// レベルアップ
    /// </summary>
    void RaiseLevel();

    /// <summary>
    /// ジェムによるレベルアップ
    /// </summary>
    void RaiseLevelByGem();

    /// <summary>
    /// レベルアップのキャンセル
    /// </summary>
    void CancelRaiseLevel();

    /// <summary>
    /// 外装変更可能な文明一覧
    /// </summary>
    IList<ICivilization> ExteriorChangeCivilizations { get; }
    /// <summary>
    /// 外装変更状態の取得
    /// </summary>
    /// <returns></returns>
    ExteriorChangeStatus GetStatusExteriorChange();

    /// <summary>
    /// 文明IDのロック状態を返す
    /// （外装変更の状態が正しくても、ロックしている）
    /// </summary> 
    bool IsLockedForExteriorChange(int civilizationId);

    /// <summary>
    /// 文明を変更する
    /// </summary>
    void ChangeExterior(int civ);

    /// <summary>
    /// 移動状態の取得
    /// </summary>
    /// <returns></returns>
    MoveStatus GetStatusMove(int x, int y);

    /// <summary>
    /// 移動可能
    /// </summary>
    /// <returns></returns>
    bool CanMove(int x, int y);

    /// <summary>
    /// 移動
    /// </summary>
    void Move(int x, int y);

    /// <summary>
    /// 撤去状態の取得
    /// </summary>
    /// <returns></returns>
    RemoveStatus GetStatusRemove();

    /// <summary>
    /// 撤去可能
    /// </summary>
    /// <returns></returns>
    bool CanRemove();

    /// <summary>
    /// 撤去
    /// </summary>
    void Remove();

    /// <summary>
    /// 撤去のキャンセル
    /// </summary>
    void CancelRemove();

    /// <summary>
    /// 貯蔵庫の収容力
    /// </summary>
    ResourceSet? StockerCapacity { get; }

    /// <summary>
    /// 倉庫拡張状態の取得
    /// </summary>
    /// <param name="removeByMoney">お金で解体するかどうか</param>
    /// <returns></returns>
    RemoveExpandStatus GetStatusRemoveExpand(bool removeByMoney);

    /// <summary>
    /// 倉庫拡張
    /// </summary>
    void RemoveExpand(bool removeByMoney);

    /// <summary>
    /// ストレージの収容力（次のレベルの時）
    /// </summary>
    int? NextLevelStorageCapacity { get; }

    /// <summary>
    /// ストレージの最大収容力までいっぱいになるまでの日数（次のレベルの時）
    /// </summary>
    int NextLevelPeriodFillStorage { get; }

    /// <summary>
    /// 貯蔵庫の収容力（次のレベルの時）
    /// </summary>
    ResourceSet? NextLevelStockerCapacity { get; }

    /// <summary>
    /// 一時間あたりの資源産出量（次のレベルの時）
    /// </summary>
    int NextLevelProducePerHour { get; }

    /// <summary>
    /// 修行場の出撃上限数（次のレベルの時）
    /// </summary>
    int? NextLevelSoldierCapacity { get; }

    /////// シンクロリング短縮関連
    /// シンクロリングを短縮するのに必要な金額を取得する
    /// </summary>
    int CostShortenTime { get; }

    /// <summary>
    /// シンクロリング短縮に必要な残り時間
    /// </summary>
    long RemainShortenTime { get; }

    /// <summary>
    /// シンクロリング建造のスキップ
    /// </summary>
    void ShortenTime();

    /// <summary>
    /// シンクロリング建造時間の短縮のリセット
    /// </summary>
    void ResetTime();


    /// <summary>
    /// 倉庫、修行場の撤去時のゴールド数(0は撤去不可)
    /// </summary>
    int RemoveGoldCost { get; }

    /// <summary>
    /// 倉庫、修行場の撤去時のお金数(0は撤去不可)
    /// </summary>
    int RemoveMoneyCost { get; }

    /// <summary>
    /// 兵士の育成速度短縮係数
    /// </summary>
    double SoldierPeriodFactor { get; }

    /// <summary>
    /// 兵士の育成速度短縮係数
    /// </summary>
    double SoldierCostFactor { get; }

    /// <summary>
    /// 次レベルでの兵士の育成速度短縮係数
    /// </summary>
    double NextLevelSoldierCostFactor { get; }

    /// <summary>
    /// 最大レベル
    /// </summary>
    int MaxLevel { get; }

    /// <summary>
    /// Wonder bonus rate at the current level. NextLevelWonderBonusRate gives the value one level
    /// up.
    /// </summary>
    int WonderBonusRate { get; }

    /// <summary>
    /// 次レベルでの
    /// </summary>
    int NextLevelWonderBonusRate { get; }

    /// <summary>
    /// Display name of the wonder effect that this bonus rate applies to.
    /// </summary>
    string WonderEffectName { get; }

    /// <summary>
    /// 現在の時代の建物レベルによる、次のレベルに上がるのに必要な技術
    /// </summary>
    ITechnology LevelLimitTechnology { get; }

    /// <summary>
    /// 建物を建てた時代。
    /// 建物ごとの時代で分けて計算したいときに使用する
    /// この値がマスタで参照しているCIVILIZATION_AGESの値になる
    /// </summary>
    int CivilizationAge { get; }

    /// <summary>
    /// 市街地が文明経験値を配布できる状態かを表す
    /// </summary>
    /// <returns></returns>
    bool IsReceivableCivExp();

    /// <summary>
    /// 市街地が文明経験値を配布し、新規ユーザーか
    /// 既存ユーザーであれば付与量が変動する
    /// </summary>
    /// <returns></returns>
    ResultCivilzationExp ReceiveCivilizationExp();
  }
}
