/*
 * Presents one building class, identified only by its ID, as read-only data for choosing what to
 * build. The ID is the only stored state. Every property recomputes its value on each read from
 * master rows, city state, player level or technology state, so results follow changes in those
 * sources without any refresh call. Per-level figures are taken from level 1, except MaxLevel,
 * which walks the technology masters. Lookups guarded by null checks fall back to 0, 0.0 or an
 * empty nullable instead of throwing.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using ResourceSet = DataModel.ResourceSet;
using ResourceType = Sisters.ResourceType;

namespace DataModelImplements
{
  public class BuildingClassData : IBuildingClassData
  {
    public BuildingClassData(int building_m_id)
    {
      this.BuildingClassID = building_m_id;
    }

    public int BuildingClassID { get; private set; }

    /// <summary>
    /// Class-level master row. It is fetched anew on each access and supplies the name, category,
    /// sounds, sort key and gain resource type read below.
    /// </summary>
    BuildingMaster BuildingMaster
    {
      get
      {
        return G.buildingMRepos.GetBuildingClassMaster(BuildingClassID);
      }
    }

    /// <summary>
    /// Level-1 row, so Description, ShortDescription and PeriodBuild always describe level 1,
    /// however many of this class are built.
    /// </summary>
    BuildingLevelMaster BuildingLevelMaster
    {
      get
      {
        return G.buildingMRepos.GetBuildingLevelMaster(BuildingClassID, 1);
      }
    }

    private int civID
    {
      get
      {
        return G.playerCivilization.CurrentCivilization.CivilizationID;
      }
    }

    public string Name
    {
      get
      {
        return this.BuildingMaster.Name;
      }
    }

    public string Description
    {
      get
      {
        return this.BuildingLevelMaster.Description;
      }
    }

    public string ShortDescription
    {
      get
      {
        return this.BuildingLevelMaster.ShortDescription;
      }
    }

    /// <summary>
    /// True for any nonzero level-0 money cost, which includes a negative one.
    /// </summary>
    public bool IsCharged
    {
      get
      {
        return this.CostVirtualMoneyBuild != 0;
      }
    }

    /// <summary>
    /// Both build-cost members pass 0 as the second argument, so the money and resource costs stay
    /// paired with each other.
    /// </summary>
    public int CostVirtualMoneyBuild
    {
      get
      {
        return City.GetCostMoneyBuild(BuildingClassID, 0);
      }
    }

    public ResourceSet CostBuild
    {
      get
      {
        return City.GetCostResourceBuild(BuildingClassID, 0);
      }
    }

    public int PeriodBuild
    {
      get
      {
        return BuildingLevelMaster.PeriodBuild;
      }
    }

    public int NumBuilt
    {
      get
      {
        return G.city.GetNumberBuilt(this.BuildingClassID);
      }
    }

    /// <summary>
    /// Taken from the row for this class at the player's current level. When no row exists for that
    /// level, the limit reads as 0.
    /// </summary>
    public int LimitNum
    {
      get
      {
        BuildingLimitMaster buildingLimitMaster = G.buildingMRepos.GetBuildingLimitMaster(BuildingClassID, G.playerService.Level);
        return buildingLimitMaster != null ? buildingLimitMaster.build_limit : 0;
      }
    }

    /// <summary>
    /// Returned unchanged from the repository, so a null result passes straight through to callers.
    /// </summary>
    public int? LimitOpenNextLevel
    {
      get
      {
        return G.buildingMRepos.GetBuildingLimitOpenNextLevel(BuildingClassID, G.playerService.Level);
      }
    }

    public BuildingCategory BuildingCategory
    {
      get
      {
        return this.BuildingMaster.building_category;
      }
    }

    public string SelectSE
    {
      get
      {
        return this.BuildingMaster.select_se;
      }
    }

    public string AmbientSE
    {
      get
      {
        return this.BuildingMaster.ambient_se;
      }
    }

    public int SortID
    {
      get
      {
        return this.BuildingMaster.sort;
      }
    }

    /// <summary>
    /// Both capacity members read level-1 rows and report 0 when the class has no such row. A 0
    /// therefore also covers classes with no storage or soldier stock at all.
    /// </summary>
    public int StorageCapacity
    {
      get
      {
        BuildingResourceGainMaster buildingResourceGainMaster = G.buildingMRepos.GetBuildingResourceGainMaster(BuildingClassID, 1);
        return buildingResourceGainMaster != null ? buildingResourceGainMaster.pool_amount : 0;
      }
    }

    public int SoldierCapacity
    {
      get
      {
        BuildingSoldierStockMaster buildingSoldierStockMaster = G.buildingMRepos.GetBuildingSoldierStockMaster(BuildingClassID, 1);
        return buildingSoldierStockMaster != null ? buildingSoldierStockMaster.capacity : 0;
      }
    }

    /// <summary>
    /// Only classes whose master has a gain resource type get a factor. All others get 0.0, and
    /// ProducePerHour and PeriodFillStorage then receive that 0.0 as their speed factor.
    /// </summary>
    public double StorageSpeedFactor
    {
      get
      {
        ResourceType? nullable = BuildingMaster.gain_resource_type;
        if (!nullable.HasValue)
          return 0.0;
        return BuildingUtil.GetStorageSpeedFactor(nullable.Value, null, null);
      }
    }

    public int ProducePerHour
    {
      get
      {
        // Math.Round defaults to rounding midpoints to even: 2.5 becomes 2 and 3.5 becomes 4, and
        // the result is then cast to int.
        return (int)Math.Round(BuildingUtil.ProducePerHourCalculation(BuildingClassID, 1, StorageSpeedFactor));
      }
    }

    public int PeriodFillStorage
    {
      get
      {
        return BuildingUtil.PeriodFillStorageCalculation(BuildingClassID, 1, StorageSpeedFactor, null);
      }
    }

    /// <summary>
    /// Built from the level-1 stock row's food, wood, stone and gold columns. An empty nullable,
    /// not a zero set, marks a class with no stock row.
    /// </summary>
    public ResourceSet? StockerCapacity
    {
      get
      {
        BuildingResourceStockMaster buildingResourceStockMaster = G.buildingMRepos.GetBuildingResourceStockMaster(BuildingClassID, 1);
        if (buildingResourceStockMaster == null)
          return new ResourceSet?();
        return new ResourceSet?(new ResourceSet(buildingResourceStockMaster.food, buildingResourceStockMaster.wood, buildingResourceStockMaster.stone, buildingResourceStockMaster.gold));
      }
    }

    public int LimitTraining
    {
      get
      {
        BuildingSoldierTrainingLevelMaster trainingLevelMaster = G.buildingMRepos.GetBuildingSoldierTrainingLevelMaster(BuildingClassID, 1);
        return trainingLevelMaster != null ? trainingLevelMaster.simultaneously_training_count : 0;
      }
    }

    public int WonderBonusRate
    {
      get
      {
        // Looked up by level 1 alone and not by BuildingClassID, so every class reports the same
        // rate.
        BuildingWonderLevelMaster wonderLevelMaster = G.buildingMRepos.GetBuildingWonderMaster(1);
        return wonderLevelMaster != null ? wonderLevelMaster.exp_bonus_rate : 0;
      }
    }

    public bool IsDiscounted
    {
      get
      {
        return City.IsDiscounted(BuildingClassID);
      }
    }

    public int DiscountedPeriod
    {
      get
      {
        return City.DiscountedPeriod(BuildingClassID);
      }
    }

    public bool IsNew
    {
      get
      {
        // Negation of HasReadBuilding for this ID. MarkAsReadBuildingList below passes the same ID
        // to ReadBuilding.
        return !G.city.HasReadBuilding(BuildingClassID);
      }
    }

    public void MarkAsReadBuildingList()
    {
      G.city.ReadBuilding(BuildingClassID);
    }

    /// <summary>
    /// Only the four soldier-producing categories map to a soldier type. Any other category yields
    /// 0.0.
    /// </summary>
    public double SoldierPeriodFactor
    {
      get
      {
        switch (BuildingCategory)
        {
          case BuildingCategory.produce_soldier_militia:
            return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.militia);
          case BuildingCategory.produce_soldier_spearman:
            return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.spear_man);
          case BuildingCategory.produce_soldier_cavalry:
            return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.cavalry);
          case BuildingCategory.produce_soldier_archer:
            return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.archer);
          default:
            return 0.0;
        }
      }
    }

    /// <summary>
    /// Returns one minus the sum of the soldier type's additional-cost factor and the building's
    /// level-1 rate converted by Permillion.ToRate. For example, a factor of 0.2 plus a rate
    /// converting to 0.1 gives 1 - 0.3 = 0.7. Non-soldier categories leave factor at 0.0 and so
    /// return 1.0.
    /// </summary>
    public double SoldierCostFactor
    {
      get
      {
        int costAdditionalRate = ProduceSoldierBuilding.cost_resource_rate(BuildingClassID, 1);
        double factor;
        switch (BuildingCategory)
        {
          case BuildingCategory.produce_soldier_militia:
            factor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.militia) + Permillion.ToRate(costAdditionalRate);
            break;
          case BuildingCategory.produce_soldier_spearman:
            factor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.spear_man) + Permillion.ToRate(costAdditionalRate);
            break;
          case BuildingCategory.produce_soldier_cavalry:
            factor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.cavalry) + Permillion.ToRate(costAdditionalRate);
            break;
          case BuildingCategory.produce_soldier_archer:
            factor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.archer) + Permillion.ToRate(costAdditionalRate);
            break;
          default:
            factor = 0.0;
            break;
        }
        // Only the upper side is clamped: a sum above 1.0 gives 0.0, while a negative sum would
        // give a result above 1.0.
        return factor > 1.0 ? 0.0 : 1.0 - factor;
      }
    }

    /// <summary>
    /// Wonders take their level straight from the max-level master. Other classes start at 1 and
    /// walk the technology masters in sorted order. Each unlocked technology raises the level to
    /// its building_level_limit, and the walk stops at the first locked one. With limits 3, 5 and 8
    /// and the second technology locked, the result is 3. An empty list gives 1.
    /// </summary>
    public int MaxLevel
    {
      get
      {
        if (this.BuildingCategory == BuildingCategory.wonder)
          return G.buildingMRepos.GetBuildingMaxLevelMaster(BuildingClassID).building_level;
        int lv = 1;
        IEnumerable<BuildingTechnologyMaster> researchLevleMasters = G.buildingMRepos.GetSortedBuildingTechnologyMasterList(BuildingClassID);
        foreach (BuildingTechnologyMaster master in researchLevleMasters)
        {
          ITechnology technology = G.technologyTree.GetTechnology(master.technology_m_id);
          if (!technology.IsUnlocked)
            return lv;
          lv = master.building_level_limit;
        }
        return lv;
      }
    }
  }
}
