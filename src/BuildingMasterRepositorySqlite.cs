/*
 * Serves building master data to callers of the repository interface from an SQLite connection, in
 * two ways. The constructor reads six master tables once into private arrays. The level, stock,
 * gain, training-level and wonder lookups then scan those arrays in memory with LINQ, so their
 * results match the data as it stood at construction. Every other lookup calls the matching
 * LoadAll with a formatted SQL condition on each call, and most of them return the first row or
 * null. The connection is kept for these later queries, so it must stay usable for the whole life
 * of the repository.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Sisters;

public class BuildingMasterRepositorySqlite : DataStorage.IBuildingMasterRepository
{
    /// <summary>
    /// Kept after construction because the lookups that are not cached query through it on every
    /// call.
    /// </summary>
    private SqliteConnection conn;

    private Sisters.BuildingMaster[] bldgMaster;
    private Sisters.BuildingLevelMaster[] bldgLvMaster;
    private Sisters.BuildingResourceStockMaster[] bldgRsrcStockMastr;
    private Sisters.BuildingResourceGainMaster[] bldgRsrcGainMastr;
    private Sisters.BuildingSoldierTrainingLevelMaster[] bldgSdrTrgLvMastr;
    private Sisters.BuildingWonderLevelMaster[] bldgWndrLvMastr;

    public BuildingMasterRepositorySqlite(SqliteConnection conn)
    {
        this.conn = conn;
        // Each array is loaded separately and only assigned here, so the order of these loads has
        // no effect on the lookups.
        bldgMaster = Sisters.BuildingMaster.LoadAll(conn, string.Empty).ToArray();
        bldgLvMaster = Sisters.BuildingLevelMaster.LoadAll(conn, string.Empty).ToArray();
        bldgRsrcStockMastr = Sisters.BuildingResourceStockMaster.LoadAll(conn, string.Empty).ToArray();
        bldgRsrcGainMastr = Sisters.BuildingResourceGainMaster.LoadAll(conn, string.Empty).ToArray();
        bldgSdrTrgLvMastr = Sisters.BuildingSoldierTrainingLevelMaster.LoadAll(conn, string.Empty).ToArray();
        bldgWndrLvMastr = Sisters.BuildingWonderLevelMaster.LoadAll(conn, string.Empty).ToArray();
    }

    public BuildingMaster GetBuildingClassMaster(int buildingClassId)
    {
        // Linear scan of the cached array that returns the first row whose building_m_id matches,
        // or null when none does.
        return bldgMaster.FirstOrDefault(
            t => t.building_m_id == buildingClassId
        );
    }

    public IEnumerable<BuildingMaster> GetBuildingClassMasterList()
    {
        // Returns the cached array itself rather than a copy. Callers should treat it as
        // read-only, since every later lookup scans the same array.
        return bldgMaster;
    }

    public BuildingLevelMaster GetBuildingLevelMaster(int buildingClassId, int level)
    {
        // Matches on both class id and level, so a level beyond those in the master gives null.
        return bldgLvMaster.FirstOrDefault(
            t => t.building_m_id == buildingClassId && t.building_level == level
        );
    }

    public BuildingLevelMaster GetBuildingMaxLevelMaster(int buildingClassId)
    {
        // Picks the row with the highest building_level for the class. For example, levels 1, 2
        // and 3 give the level-3 row, and a class with no level rows gives null.
        return bldgLvMaster.Where(t => t.building_m_id == buildingClassId).
            OrderByDescending(t => t.building_level).FirstOrDefault();
    }
    
    public BuildingResourceStockMaster GetBuildingResourceStockMaster(int buildingClassId, int level)
    {
        return bldgRsrcStockMastr.FirstOrDefault(
            t => t.building_m_id == buildingClassId && t.building_level == level
        );
    }

    public BuildingResourceGainMaster GetBuildingResourceGainMaster(int buildingClassId, int level)
    {
        return bldgRsrcGainMastr.FirstOrDefault(
            t => t.building_m_id == buildingClassId && t.building_level == level
        );
    }

    public BuildingSoldierTrainingTypeMaster GetBuildingSoldierTrainingTypeMaster(int building_m_id, int battle_soldier_m_id)
    {
        // Queried on each call rather than cached. The foreach returns the first row LoadAll
        // yields and falls through to null when it yields none.
        foreach (var data in Sisters.BuildingSoldierTrainingTypeMaster.LoadAll(conn, String.Format("building_m_id = {0} AND battle_soldier_m_id = {1}", building_m_id, battle_soldier_m_id)))
        {
            return data;
        }

        return null;
    }

    public IEnumerable<BuildingSoldierTrainingTypeMaster> GetBuildingSoldierTrainingTypeMasterList(int building_m_id)
    {
        // Unlike the single lookup above, returns the LoadAll sequence as it comes, with no
        // ordering in the condition.
        return Sisters.BuildingSoldierTrainingTypeMaster.LoadAll(conn, String.Format("building_m_id = {0}", building_m_id));
    }

    public BuildingSoldierTrainingLevelMaster GetBuildingSoldierTrainingLevelMaster(int building_m_id, int building_level)
    {
        // Served from the array loaded at construction and keyed by class id and level, so it
        // reads the database no further.
        return bldgSdrTrgLvMastr.FirstOrDefault(
            t => t.building_m_id == building_m_id && t.building_level == building_level
        );
    }

    public BuildingSoldierStockMaster GetBuildingSoldierStockMaster(int building_m_id, int building_level)
    {
        // Same first-row-or-null pattern as the training type lookup, keyed by class id and level.
        foreach (var data in Sisters.BuildingSoldierStockMaster.LoadAll(conn, string.Format("building_m_id = {0} AND building_level = {1}", building_m_id, building_level)))
        {
            return data;
        }

        return null;
    }

    public BuildingGraphicMaster GetBuildingGraphicMaster(int building_m_id, int age)
    {
        // Picks the graphic for the newest age not above the given one. With rows at ages 1 and 3,
        // age 2 gets the age-1 row and age 5 gets the age-3 row; if every row is newer than age,
        // the result is null.
        foreach (var data in Sisters.BuildingGraphicMaster.LoadAll(conn, String.Format("building_m_id = {0} and age <= {1} ORDER BY age DESC LIMIT 1", building_m_id, age)))
        {
            return data;
        }

        return null;
    }

    public BuildingUnderlayGraphicMaster GetBuildingUnderlayGraphicMaster(int building_m_id, int civilization_m_id, int age)
    {
        // Needs an exact match on all three keys, unlike the graphic lookup above, which falls
        // back to an earlier age.
        foreach (var data in Sisters.BuildingUnderlayGraphicMaster.LoadAll(conn, string.Format("building_m_id = {0} AND civilization_m_id = {1} AND age = {2}", building_m_id, civilization_m_id, age)))
        {
            return data;
        }

        return null;
    }

    public BuildingLimitMaster GetBuildingLimitMaster(int building_m_id, int player_level)
    {
        // Takes the row with the highest min_player_level the player has reached. With rows at 1
        // and 10, player level 9 gets the level-1 row and player level 10 gets the level-10 row.
        foreach (var data in Sisters.BuildingLimitMaster.LoadAll(conn, string.Format("building_m_id = {0} AND min_player_level <= {1} ORDER BY min_player_level DESC LIMIT 1", building_m_id, player_level)))
        {
            return data;
        }

        return null;
    }

    public int? GetBuildingLimitOpenNextLevel(int building_m_id, int player_level)
    {
        // The reverse of the limit lookup: the smallest min_player_level strictly above the
        // player's level. With rows at 1 and 10, player level 5 gives 10, and player level 10
        // gives null because no higher row exists.
        var data = Sisters.BuildingLimitMaster.LoadAll(conn, string.Format("building_m_id = {0} AND min_player_level > {1} ORDER BY min_player_level ASC LIMIT 1", building_m_id, player_level)).FirstOrDefault();
        return data == null ? null : (int?)data.min_player_level;
    }

    public BuildingDiscountMaster GetBuildingDiscountMaster(int building_m_id, int civilization_m_id, long time)
    {
        // The time argument fills both {2} slots, so a discount matches when time lies in the
        // inclusive range from discount_start to discount_end.
        foreach (var data in Sisters.BuildingDiscountMaster.LoadAll(conn, string.Format("building_m_id = {0} AND civilization_m_id = {1} AND discount_start <= {2} AND {2} <= discount_end", building_m_id, civilization_m_id, time)))
        {
            return data;
        }

        return null;
    }

    public IEnumerable<BuildingTechnologyMaster> GetSortedBuildingTechnologyMasterList(int building_m_id)
    {
        // Ordered by building_level_limit ascending in the query itself, so the sequence comes
        // back with the lowest limit first.
        return Sisters.BuildingTechnologyMaster.LoadAll(conn, string.Format("building_m_id = {0} ORDER BY building_level_limit ASC", building_m_id));
    }

    public BuildingTechnologyMaster GetBuildingTechnology(int technology_m_id)
    {
        // Looks up by technology_m_id alone, with no building filter.
        foreach (var data in Sisters.BuildingTechnologyMaster.LoadAll(conn, string.Format("technology_m_id = {0}", technology_m_id)))
        {
            return data;
        }

        return null;
    }

    public int GetBuildingClassIdForCost(int battle_soldier_m_id)
    {
        // Among buildings that list the soldier in building_soldier_training_type_m, compares
        // their level-1 training rows and returns the building with the lowest cost_resource_rate.
        // This reads the database each time instead of using the cached training-level array.
        foreach (var data in Sisters.BuildingSoldierTrainingLevelMaster.LoadAll(conn, string.Format("building_m_id IN (SELECT building_m_id FROM building_soldier_training_type_m WHERE battle_soldier_m_id = {0}) AND building_level = 1 ORDER BY cost_resource_rate LIMIT 1", battle_soldier_m_id)))
        {
            return data.building_m_id;
        }

        // Reached only when the query finds no level-1 training row for any building that trains
        // this soldier. Callers get an ArgumentException here, not a default id.
        throw new System.ArgumentException();
    }

    public int GetBuildingClassIdForPeriod(int battle_soldier_m_id)
    {
        // Chooses the building whose training type for this soldier has the smallest
        // period_produce_sec.
        foreach (var data in Sisters.BuildingSoldierTrainingTypeMaster.LoadAll(conn, string.Format("battle_soldier_m_id = {0} ORDER BY period_produce_sec LIMIT 1", battle_soldier_m_id)))
        {
            return data.building_m_id;
        }

        // Reached when the soldier has no training type row, and signalled by an exception as in
        // the cost variant.
        throw new System.ArgumentException();
    }

    public int GetBuildingMarketPlaceTradeRate(int givingType, int takingType)
    {
        // Keyed by the ordered pair of giving and taking types, and only the first matching row's
        // trade_rate is used.
        var loadAll = Sisters.BuildingMarketplaceMaster.LoadAll(conn, string.Format("giving_type = {0} AND taking_type = {1}", givingType, takingType));
        return loadAll.FirstOrDefault().trade_rate;
    }

    public CityExpandObjectCostMaster GetCityExpandObjectCostMaster(int expand_object_destroyed_count, int size_x, int size_y)
    {
        // Keyed by destroyed count and footprint size together, so a mismatch in any of the three
        // gives null.
        foreach (var data in Sisters.CityExpandObjectCostMaster.LoadAll(conn, string.Format("destroyed_count = {0} AND size_x = {1} AND size_y = {2}", expand_object_destroyed_count, size_x, size_y)))
        {
            return data;
        }

        return null;
    }

    public BuildingWonderLevelMaster GetBuildingWonderMaster(int building_level)
    {
        // Matches on level alone, with no building class in the filter, so the first cached row
        // for that level is returned.
        return bldgWndrLvMastr.FirstOrDefault(
            t => t.building_level == building_level
        );
    }
}
