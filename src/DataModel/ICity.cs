/*
 * Defines the player's city: looking up and placing buildings by ID, grid cell or class, soldier
 * counts and training, unlocking ground, trade, and fetching reward and news counts
 * asynchronously. Status queries such as GetStatusBuild and CanBuild sit beside Build, and the
 * WithItem variants beside BuildWithItem, so a placement can be checked before it is committed.
 * ICityVisitor models a visiting person whose treasure request and receipt both complete through
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sisters;
using DataModel.BuildingClasses;
using DataModel.MergeValidation;
using DataModel.TroopsClasses;
using DataModel.Animal;
using DataModelImplements;


namespace DataModel
{
    public interface ICity
    {
        IPlayerService Player { get; }
        ITechnologyTree TechnologyTree { get; }
        IPlayerCivilization PlayerCivilization { get; }
        ResourceSet Capacity { get; }
        int SoldierCount { get; }
        int SoldierCapacity { get; }
        bool IsLimitResources { get; }

        /// <summary>
        /// One overload finds a building by its ID, the other by the grid cell at x, y.
        /// </summary>
        IBuilding GetBuilding(int buildingId);
        IBuilding GetBuilding(int x, int y);
        IList<IBuilding> GetBuildingsByBuildingClassId(int buildingClassId);
        bool IsExistBuilding(int x, int y, BuildingCategory category);
        IProduceSoldierBuilding GetProduceSoldierBuilding(int buildingId);
        List<int> GetBuildingIds();
        List<int> GetBuildingIds(BuildingCategory category);
        int GetNumberBuiltAll();
        int GetNumberBuilt(int buildingClassId);
        int GetBuildingSize(int buildingClassId);
        /// <summary>
        /// Without coordinates the status is for the building class alone; the x, y overload checks
        /// it against one cell.
        /// </summary>
        BuildStatus GetStatusBuild(int buildingClassId);
        BuildStatus GetStatusBuild(int buildingClassId, int x, int y);
        /// <summary>
        /// Boolean forms of the same build check, one per class and one per cell.
        /// </summary>
        bool CanBuild(int buildingClassId);
        bool CanBuild(int buildingClassId, int x, int y);
        ResultBuild Build(int buildingClassId, int x, int y);
        /// <summary>
        /// Item-based build path, paired with BuildWithItem the same way GetStatusBuild pairs with
        /// Build.
        /// </summary>
        BuildStatus GetStatusBuildWithItem(int buildingClassId);
        BuildStatus GetStatusBuildWithItem(int buildingClassId, int x, int y);
        ResultBuild BuildWithItem(int buildingClassId, int x, int y);

        bool IsMaxSameTimeBuildNum();
        bool IsBuildCostEnough(int buildingClassId);
        IBuilding GetLowShortenCostBuilding();

        /// <summary>
        /// Returns counts in a dictionary keyed by int, while the single-type members below take a
        /// soldierTypeId.
        /// </summary>
        Dictionary<int, int> GetSoldierCounts();
        int GetSoldierCount(int soldierTypeId);
        void ReduceSoldiers(int soldierTypeId, int number);
        int GetNumberSoldiersNotReady();
        int GetNumberSoldiersNotReady(int soldierTypeId);
        bool IsAnySoldiersTrainingNotReady();
        int GetPeriod(int buildingClassId, int soldierTypeId);
        IProduceSoldierBuilding GetBuildingSoldiersTrainingEnd();
        IBuilding GetBuildingPeriodFillStorageEnd();
        /// <summary>
        /// honorTech defaults to true, so a caller that omits it gets the cost with that flag set.
        /// </summary>
        ResourceSet GetSoldierProductionCost(int buildingClassId, int level, int soldierTypeId, bool honorTech = true);

        /// <summary>
        /// GetStatusUnlockGround reports on a cell and UnlockGround acts on the same x, y
        /// coordinates.
        /// </summary>
        UnlockGroundStatus GetStatusUnlockGround(int x, int y);
        void UnlockGround(int x, int y);

        int GetNumberGroundUnlockItem();

        /// 建造物の建造上限数
        int GetBuildingLimitNum(int classId);

        /// 解禁建造物　
        IList<IBuildingClassData> GetAvailableBuildingClassData();
        IBuildingClassData GetAvailableBuildingClassData(int building_m_id);

        /// ソート済みの解禁建造物
        IList<IBuildingClassData> GetAvailableFilteringBuildingClassData(BuildingFilterType type);

        int BuildingNum { get; }

        int SameTimeBuildNum { get; }

        int SoldierPoolVacancy { get; }

        /// <summary>
        /// With no arguments the sort is IDDesc and groupType is null.
        /// </summary>
        IList<ISoldierTypeData> GetAvailableSoldierTypeData(SoldierSortType sortType = SoldierSortType.IDDesc, SoldierGroupType? groupType = null);

        bool IsLocked(int x, int y);

        /// <summary>
        /// 最新の報酬データと報酬の数、そして公式からのお知らせの数を非同期に取得する
        /// </summary>
        /// <param name="callback">
        ///   報酬の数, お知らせの数, 最新の報酬データ, 秒数
        /// </param>
        void GetLatestRewardAndInformationCount(Action<int, int, OperationMaintenanceNews, long> callback);

        /// 建造物の外観変更に必要な資源を取得
        ResourceSet GetExteriorChangeCost(IBuilding building);

        /// 兵士の一括訓練にかかる費用を取得
        IBatchTrainingResult GetBatchTrainingSoldierBudget();

        /// 交易所の指定された資源の交易レートを取得
        int GetTradeRate(ResourceType givingType, ResourceType takingType);

        /// 指定した資源で交易を行う
        void TradeResource(ResourceType givingType, int givingAmount, ResourceType takingType, int takingAmount);

        /// <summary>
        /// 動物のデータを取得
        /// </summary>
        IAnimal GetAnimalData(DataModel.Animal.Type animalType);
    }
    
    /// <summary>
    /// 都市の訪問者
    /// </summary>
    public interface ICityVisitor
    {
        Sisters.OtherPerson Person { get; }
        TreasureRequestStatus Status { get; }
        /// <summary>
        /// Both treasure calls complete through a callback, but only ReceiveTreasure passes a
        /// result object back.
        /// </summary>
        void TreasureRequest(Action callback);
        void ReceiveTreasure(Action<IReceiveTreasureResult> callback);
    }
}
