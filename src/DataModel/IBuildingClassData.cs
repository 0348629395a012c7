using Sisters;

namespace DataModel
{
  /// <summary>
  /// Static definition of a building class as shown in the shop. It covers costs, limits, sounds
  /// and base capacities. NumBuilt starts at 0 and is compared against LimitNum. A
  /// LimitOpenNextLevel of 0 means one more can be built unconditionally.
  /// </summary>
  public interface IBuildingClassData
  {
    /// <summary>
    /// 建物ID
    /// </summary>
    int BuildingClassID { get; }

    /// <summary>
    /// 名前
    /// </summary>
    string Name { get; }

    /// <summary>
    /// 詳細説明
    /// </summary>
    string Description { get; }

    /// <summary>
    /// ショップに表示される短い説明
    /// </summary>
    string ShortDescription { get; }

    /// <summary>
    /// 割引価格かどうか
    /// </summary>
    bool IsDiscounted { get; }

    /// <summary>
    /// 期間限定の価格の人に当てられる期間（秒）
    /// </summary>
    int DiscountedPeriod { get; }

    /// <summary>
    /// 課金かどうか
    /// </summary>
    bool IsCharged { get; }

    /// <summary>
    /// お金の消費金額
    /// </summary>
    int CostVirtualMoneyBuild { get; }

    /// <summary>
    /// 資源の消費金額
    /// </summary>
    ResourceSet CostBuild { get; }

    /// <summary>
    /// 最初に建てるときにかかる時間（秒）
    /// </summary>
    int PeriodBuild { get; }

    /// <summary>
    /// この建物をいくつ建築しているか。初期値は 0。
    /// </summary>
    int NumBuilt { get; }

    /// <summary>
    /// この建物を建てられる上限数
    /// </summary>
    int LimitNum { get; }

    /// <summary>
    /// この建物を上限数以上を建てることになるレベル
    /// この値が0の場合は、無条件でこの建物があと１つ建てられることを示す
    /// </summary>
    int? LimitOpenNextLevel { get; }

    /// <summary>
    /// ビルカテゴリ
    /// </summary>
    BuildingCategory BuildingCategory { get; }

    /// <summary>
    /// 選択時に流す SE
    /// </summary>
    string SelectSE { get; }

    /// <summary>
    /// 環境音
    /// </summary>
    string AmbientSE { get; }

    /// <summary>
    /// 表示上の順番
    /// </summary>
    int SortID { get; }

    /// <summary>
    /// 倉庫の収容力
    /// </summary>
    int StorageCapacity { get; }

    /// <summary>
    /// 修行場の出撃上限数
    /// </summary>
    int SoldierCapacity { get; }

    /// <summary>
    /// 資源がいっぱいになるまでの時間（秒）
    /// </summary>
    int PeriodFillStorage { get; }

    /// <summary>
    /// 一日あたりの資源産出量
    /// </summary>
    int ProducePerHour { get; }

    /// <summary>
    /// 資源の産出速度
    /// </summary>
    double StorageSpeedFactor { get; }

    /// <summary>
    /// 貯蔵庫の収容力
    /// </summary>
    ResourceSet? StockerCapacity { get; }

    /// <summary>
    /// 訓練上限時間(秒)
    /// </summary>
    int LimitTraining { get; }

    /// <summary>
    /// 最大レベル
    /// </summary>
    int MaxLevel { get; }

    /// <summary>
    /// ワンダー建設のために必要な資源
    /// </summary>
    int WonderBonusRate { get; }

    /// <summary>
    /// ワンダーボーナスを他の都市で建築した場合向けのフラグを返す
    /// </summary>
    bool IsNew { get; }

    /// <summary>
    /// 建物リスト（InBuildingMenu中に出る）から見たフラグをたてる
    /// </summary>
    void MarkAsReadBuildingList();

    /// <summary>
    /// Base soldier training period factor for this building class.
    /// </summary>
    double SoldierPeriodFactor { get; }

    /// <summary>
    /// Base soldier training cost factor for this building class.
    /// </summary>
    double SoldierCostFactor { get; }
  }
}
