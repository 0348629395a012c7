/*
 * Serves technology and civilization master data from a SQLite connection through the repository
 * interface. The constructor reads most master tables once into arrays, plus a
 * soldier-type-to-category map, and many lookups filter those arrays in memory. Other lookups
 * build a condition string and query the connection on every call. The civilization strengthen
 * methods share one flow: they take the effect rows for a civilization and age, fetch the
 * strengthen rows tied to each effect id, and copy the effect's value and value type onto each
 * row. The connection is kept and used long after construction, so it must stay usable for this
 * object's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TechnologyMasterDataSqlite : DataStorage.ITechnologyMasterRepository
{
    /// <summary>
    /// Used by every method that queries per call; the arrays below are snapshots taken once in the
    /// constructor and never refreshed.
    /// </summary>
    private SqliteConnection conn;
    private Sisters.CivilizationAgeMaster[] civAgeMasters;
    private Sisters.CivilizationMaster[] civMasters;
    private Sisters.CivilizationEffectAgeMaster[] civEffectAgeMasters;
    private Sisters.CivilizationBattleSoldierStrengthenMaster[] civBattleSoldierStrengthenMasters;
    private Sisters.TechnologyMaster[] techMasters;
    private Sisters.TechnologyCivilizationMaster[] techCivMasters;
    private Sisters.TechnologyPreconditionMaster[] techPrecondMasters;
    private Sisters.TechnologyInteriorProductionMaster[] techInteriorProductionMasters;
    private Sisters.TechnologyBattleBuildingStrengthenMaster[] techBattleBuildingStrengthens;     // 拠点強化
    private Sisters.TechnologyBattleWeaponStrengthenMaster[] techWeaponStrengthens;     // 兵器強化
    private Sisters.TechnologyBattleSoldierStrengthenMaster[] techBattleSoldierStrengthens;     // 兵士強化
    private Sisters.TechnologyBattleSoldierTypeStrengthenMaster[] techBattleSoldierTypeStrengthens;     // 兵種強化
    private Sisters.TechnologyBattleSoldierStrengthenAllMaster[] techBattleSoldierStrengthenAlls;     // 全体兵士強化
    private Sisters.TechnologyTileMeshMaster[] techTileMeshMasters;
    /// <summary>
    /// Translates a soldier type into its category for the category-keyed lookups; a type missing
    /// from this map makes those lookups throw KeyNotFoundException.
    /// </summary>
    private Dictionary<Sisters.SoldierType, Sisters.SoldierCategory> category;

    public TechnologyMasterDataSqlite(SqliteConnection conn)
    {
        this.conn = conn;
        this.civMasters = Sisters.CivilizationMaster.LoadAll(conn, string.Empty).ToArray();
        this.civAgeMasters = Sisters.CivilizationAgeMaster.LoadAll(conn, string.Empty).ToArray();
        this.civEffectAgeMasters = Sisters.CivilizationEffectAgeMaster.LoadAll(conn, string.Empty).ToArray();
        this.civBattleSoldierStrengthenMasters = Sisters.CivilizationBattleSoldierStrengthenMaster.LoadAll(conn, string.Empty).ToArray();
        this.techMasters = Sisters.TechnologyMaster.LoadAll(conn, string.Empty).ToArray();
        this.techCivMasters = Sisters.TechnologyCivilizationMaster.LoadAll(conn, string.Empty).ToArray();
        this.techPrecondMasters = Sisters.TechnologyPreconditionMaster.LoadAll(conn, string.Empty).ToArray();
        this.techInteriorProductionMasters = Sisters.TechnologyInteriorProductionMaster.LoadAll(conn, string.Empty).ToArray();
        this.techBattleBuildingStrengthens = Sisters.TechnologyBattleBuildingStrengthenMaster.LoadAll(conn, string.Empty).ToArray();
        this.techWeaponStrengthens = Sisters.TechnologyBattleWeaponStrengthenMaster.LoadAll(conn, string.Empty).ToArray();
        this.techBattleSoldierStrengthens = Sisters.TechnologyBattleSoldierStrengthenMaster.LoadAll(conn, string.Empty).ToArray();
        this.techBattleSoldierTypeStrengthens = Sisters.TechnologyBattleSoldierTypeStrengthenMaster.LoadAll(conn, string.Empty).ToArray();
        this.techBattleSoldierStrengthenAlls = Sisters.TechnologyBattleSoldierStrengthenAllMaster.LoadAll(conn, string.Empty).ToArray();
        this.techTileMeshMasters = Sisters.TechnologyTileMeshMaster.LoadAll(conn, string.Empty).ToArray();
        // Dictionary.Add throws ArgumentException if two category rows share a soldier_type, so
        // construction fails rather than keeping one of them.
        this.category = new Dictionary<Sisters.SoldierType, Sisters.SoldierCategory>();
        foreach( var v in Sisters.BattleSoldierCategoryMaster.LoadAll(conn, string.Empty)) {
            this.category.Add(v.soldier_type, v.soldier_category);
        }
    }

    public Sisters.CivilizationAgeMaster GetCivilizationAgeMaster(int civilizationId, int age)
    {
        // Returns the first row matching both civilization and age, or the type's default when
        // none matches.
        return Array.Find(civAgeMasters, t => t.civilization_m_id == civilizationId && t.age == age);
    }

    public Sisters.CivilizationMaster GetCivilizationMaster(int civilizationId)
    {
        return Array.Find(civMasters, t => t.civilization_m_id == civilizationId);
    }

    public IEnumerable<Sisters.CivilizationMaster> GetCivilizationMaster()
    {
        // Hands back the cached array itself, not a copy.
        return civMasters;
    }

    public Sisters.CivilizationLevelMaster GetCivilizationLevelMaster(int civilization_m_id, int level)
    {
        // Queried fresh on each call rather than cached; only the first row is returned, and null
        // when the query yields nothing.
        foreach (var v in Sisters.CivilizationLevelMaster.LoadAll(conn, string.Format("civilization_m_id = {0} AND level = {1}", civilization_m_id, level)))
        {
            return v;
        }
        return null;
    }

    public int GetCivilizationMaxLevel(int civilization_m_id)
    {
        // The condition text carries its own ordering and limit, so the single row read is the
        // highest level; for a civilization with levels 1 through 5 this returns 5.
        foreach (var v in Sisters.CivilizationLevelMaster.LoadAll(conn, string.Format("civilization_m_id = {0} ORDER BY level DESC LIMIT 1", civilization_m_id)))
        {
            return v.level;
        }
        // Reached only when the civilization has no level rows at all.
        throw new ArgumentException("CivilizationMasterId is invalid : " + civilization_m_id);
    }

    public Sisters.CivilizationEffectMaster GetCivilizationEffectMaster(int effectId)
    {
        foreach (var v in Sisters.CivilizationEffectMaster.LoadAll(conn, string.Format("effect_id = {0}", effectId)))
        {
            return v;
        }
        return null;
    }

    public IEnumerable<Sisters.CivilizationEffectAgeMaster> GetCivilizationEffectAgeMaster(int civilizationId, int age)
    {
        // The filter is deferred, so it runs over the cached array each time the result is
        // enumerated.
        return civEffectAgeMasters.Where(t => t.civilization_m_id == civilizationId && t.age == age).AsEnumerable();
    }

    public IEnumerable<Sisters.CivilizationBattleBuildingStrengthenMaster> GetCivilizationBattleBuildingStrengthenMaster(int civ, int age, Sisters.BattleBuildingType buildingType)
    {
        var list = new List<Sisters.CivilizationBattleBuildingStrengthenMaster>();
        // Each effect row for the civilization and age drives one query of building strengthen
        // rows by its effect id.
        var master = GetCivilizationEffectAgeMaster(civ, age);
        foreach (var v in master) {
            // Matches rows for the requested building type and also rows of the fixed building
            // type value 1090, so both kinds come back together.
            var m = Sisters.CivilizationBattleBuildingStrengthenMaster.LoadAll(conn,
                string.Format("effect_id = {0} AND (battle_building_type = {1} OR battle_building_type = {2})",
                    v.effect_id,
                    1090, // 全拠点
                    (int)buildingType));
            foreach (var s in m) {
                // The strengthen rows take their value and value type from the effect row that led
                // to them, overwriting whatever the row held.
                s.effect_value = v.effect_value;
                s.effect_value_type = v.effect_value_type;
                list.Add(s);
            }
        }
        return list;
    }

    public IEnumerable<Sisters.CivilizationBattleWeaponStrengthenMaster> GetCivilizationBattleWeaponStrengthenMaster(int civ, int age, Sisters.BattleWeaponSiegeMaster weaponSiegeM)
    {
        var list = new List<Sisters.CivilizationBattleWeaponStrengthenMaster>();
        var master = GetCivilizationEffectAgeMaster(civ, age);
        // A null weaponSiegeM throws NullReferenceException here, before any query runs.
        var weaponGroupList = weaponSiegeM.WeaponSiegeGroupList;
        foreach (var v in master)
        {
            // The query selects by effect id only; the weapon group filter then runs in memory,
            // keeping rows whose weapon_siege_group is in the given list.
            var m = Sisters.CivilizationBattleWeaponStrengthenMaster.LoadAll(conn,
                string.Format("effect_id = {0}", v.effect_id)).Where(t => weaponGroupList.Contains(t.weapon_siege_group));
            foreach (var s in m)
            {
                s.effect_value = v.effect_value;
                s.effect_value_type = v.effect_value_type;
                list.Add(s);
            }
        }
        return list;
    }

    public IEnumerable<Sisters.CivilizationBattleSoldierStrengthenMaster> GetCivilizationBattleSoldierStrengthenMaster(int civ, int age, Sisters.SoldierCategory soldierCategory)
    {
        var list = new List<Sisters.CivilizationBattleSoldierStrengthenMaster>();
        var master = GetCivilizationEffectAgeMaster(civ, age);
        foreach(var v in master)
        {
            // Reads the cached array instead of querying; rows for the all category are kept
            // alongside rows for the requested category.
            var m = civBattleSoldierStrengthenMasters.Where(
                t => t.effect_id == v.effect_id && (t.soldier_category == Sisters.SoldierCategory.all || t.soldier_category == soldierCategory));
            foreach (var s in m)
            {
                // These rows are the cached objects themselves, so the copied value and value type
                // stay on them until a later call writes over them.
                s.effect_value = v.effect_value;
                s.effect_value_type = v.effect_value_type;
                list.Add(s);
            }
        }
        return list;
    }

    public IEnumerable<Sisters.CivilizationBattleSoldierStrengthenMaster> GetAllCivilizationBattleSoldierStrengthenMaster(int civ, int age)
    {
        var list = new List<Sisters.CivilizationBattleSoldierStrengthenMaster>();
        var master = GetCivilizationEffectAgeMaster(civ, age);
        foreach (var v in master)
        {
            // Same as the category-filtered method above but with no category test, so every
            // strengthen row for each effect is returned.
            var m = civBattleSoldierStrengthenMasters.Where(t => t.effect_id == v.effect_id);
            foreach (var s in m)
            {
                s.effect_value = v.effect_value;
                s.effect_value_type = v.effect_value_type;
                list.Add(s);
            }
        }
        return list;
    }

    public IEnumerable<Sisters.CivilizationHeroSkillStrengthenMaster> GetCivilizationHeroSkillStrengthenMaster(int civ, int age)
    {
        var list = new List<Sisters.CivilizationHeroSkillStrengthenMaster>();
        var master = GetCivilizationEffectAgeMaster(civ, age);
        foreach (var v in master)
        {
            // Queries the connection once for each effect row and returns every matching hero
            // skill row with the effect's value copied on.
            var m = Sisters.CivilizationHeroSkillStrengthenMaster.LoadAll(conn,
                string.Format("effect_id = {0}", v.effect_id));
            foreach (var s in m)
            {
                s.effect_value = v.effect_value;
                s.effect_value_type = v.effect_value_type;
                list.Add(s);
            }
        }
        return list;
    }

    public Sisters.TechnologyMaster GetTechnologyMaster(int technologyId)
    {
        return Array.Find(techMasters, t => t.technology_m_id == technologyId);
    }

    public IEnumerable<Sisters.TechnologyMaster> GetTechnologyMastersAvailable()
    {
        // Read fresh from the connection, not from the cached array; only technologies that appear
        // in the technology-civilization table are returned.
        return Sisters.TechnologyMaster.LoadAll(conn, "technology_m_id IN (SELECT technology_m_id FROM technology_civilization_m)");
    }

    public IEnumerable<Sisters.TechnologyMaster> GetAllAgeUnlockTechnologyMasters(int age)
    {
        // Includes every age-unlock technology at or below the given age; for age 3, unlock
        // technologies of ages 1, 2 and 3 are all returned.
        return techMasters.Where(t => t.age_unlock && t.age <= age).AsEnumerable();
    }

    public IEnumerable<Sisters.TechnologyMaster> GetAgeUnlockTechnologyMasters(int age)
    {
        // Unlike the method above, matches the exact age only, so age 3 returns only age-3 unlock
        // technologies.
        return techMasters.Where(t => t.age_unlock && t.age == age).AsEnumerable();
    }

    public Sisters.TechnologyCivilizationMaster GetTechnologyCivilizationMaster(int technologyId, int civilizationId)
    {
        // Returns the first row for the technology and civilization pair, or the type's default
        // when none exists.
        return Array.Find(techCivMasters, t => t.technology_m_id == technologyId && t.civilization_m_id == civilizationId);
    }

    public IEnumerable<Sisters.TechnologyCivilizationMaster> GetTechnologyCivilizationMasterList(int technologyId)
    {
        return techCivMasters.Where(t => t.technology_m_id == technologyId).AsEnumerable();
    }

    public IEnumerable<Sisters.TechnologyPreconditionMaster> GetTechnologyPreconditionMasterList(int technologyId)
    {
        return techPrecondMasters.Where(t => t.technology_m_id == technologyId).AsEnumerable();
    }

    public IEnumerable<Sisters.TechnologyInteriorSoldierTimeMaster> GetTechnologyInteriorSoldierTimeMastersBySoldierId(Sisters.SoldierType soldier_type)
    {
        // The soldier type is first mapped to its category, and rows are selected by that
        // category, so all types in one category share the result.
        return Sisters.TechnologyInteriorSoldierTimeMaster.LoadAll(conn, string.Format("soldier_category = {0}", (int)category[soldier_type]));
    }

    public IEnumerable<Sisters.TechnologyInteriorSoldierCostMaster> GetTechnologyInteriorSoldierCostMasterBySoldierId(Sisters.SoldierType soldier_type)
    {
        return Sisters.TechnologyInteriorSoldierCostMaster.LoadAll(conn, string.Format("soldier_category = {0}", (int)category[soldier_type]));
    }

    public IEnumerable<Sisters.TechnologyInteriorProductionMaster> GetTechnologyInteriorProductionMaster(Sisters.ResourceType resource_type)
    {
        return techInteriorProductionMasters.Where(t => t.resource_type == resource_type).AsEnumerable();
    }


    public IEnumerable<Sisters.TechnologyBattleBuildingStrengthenMaster> GetTechnologyBattleBuildingStrengthenMaster(IList<int> myTechs, Sisters.BattleBuildingType buildingType)
    {
        // myTechs is read when the result is enumerated, not when this method returns, so changes
        // to the list in between change what is returned.
        return techBattleBuildingStrengthens.Where(
            master => master.battle_building_type == buildingType && myTechs.Contains(master.technology_m_id)
            ).AsEnumerable();
    }

    public IEnumerable<Sisters.TechnologyBattleWeaponStrengthenMaster> GetTechnologyBattleWeaponStrengthenMaster(IList<int> myTechs, Sisters.WeaponSiegeCategory weaponCategory)
    {
        return techWeaponStrengthens.Where(
            master => master.weapon_siege_category == weaponCategory && myTechs.Contains(master.technology_m_id)
            ).AsEnumerable();
    }

    public IEnumerable<Sisters.TechnologyBattleSoldierStrengthenMaster> GetTechnologyBattleSoldierStrengthenMaster(IList<int> myTechs, Sisters.SoldierType soldierType)
    {
        // Compares by category, not by type; two soldier types in the same category get the same
        // strengthen rows.
        return techBattleSoldierStrengthens.Where(
            master => master.soldier_category == category[soldierType] && myTechs.Contains(master.technology_m_id)
            ).AsEnumerable();
    }

    public IEnumerable<Sisters.TechnologyBattleSoldierStrengthenMaster> GetUnlockedTechnologyBattleSoldierStrengthenMaster(IList<int> myTechs)
    {
        return techBattleSoldierStrengthens.Where(
            master => myTechs.Contains(master.technology_m_id)
            ).AsEnumerable();
    }

    public IEnumerable<Sisters.TechnologyBattleSoldierTypeStrengthenMaster> GetTechnologyBattleSoldierTypeStrengthenMaster(IList<int> myTechs, Sisters.SoldierType soldierType)
    {
        // In contrast to the category-based lookup, this one matches the exact soldier type.
        return techBattleSoldierTypeStrengthens.Where(
            master => master.soldier_type == soldierType && myTechs.Contains(master.technology_m_id)
            ).AsEnumerable();

    }

    public IEnumerable<Sisters.TechnologyBattleSoldierTypeStrengthenMaster> GetUnlockedTechnologyBattleSoldierTypeStrengthenMaster(IList<int> myTechs)
    {
        // Returns every type strengthen row whose technology is in myTechs, with no soldier type
        // filter.
        return techBattleSoldierTypeStrengthens.Where(
            master => myTechs.Contains(master.technology_m_id)
            ).AsEnumerable();
    }

    public Sisters.TechnologyBattleSoldierStrengthenAllMaster GetTechnologyBattleSoldierStrengthenAllMaster(int technology_m_id, Sisters.SoldierAbilityType abilityType)
    {
        // Expects at most one row for each technology and ability pair; only the first match is
        // returned.
        return Array.Find(techBattleSoldierStrengthenAlls, t => t.technology_m_id == technology_m_id && t.ability_type == abilityType);
    }

    public IEnumerable<Sisters.TechnologyTileMeshMaster> GetTechnologyTileMeshMaster(Sisters.TechnologyTileMeshCategory category_id)
    {
        // Deferred filter over the cached tile mesh array, returning every tile in the given
        // category.
        return techTileMeshMasters.Where(master => master.category_id == category_id);
    }

    public Sisters.TechnologyTileMeshMaster GetTechnologyTileMeshMasterByTechnologyId(int technology_id)
    {
        // The null test keeps rows with no technology id from ever matching.
        return Array.Find(techTileMeshMasters, master => master.technology_m_id == technology_id && master.technology_m_id != null);
    }

    public Sisters.TechnologyTileMeshMaster GetTechnologyTileMeshMasterByXY(Sisters.TechnologyTileMeshCategory category_id, int x, int y)
    {
        // Finds the tile at the given grid position within one category; the same x and y in
        // another category is a different tile.
        return Array.Find(techTileMeshMasters, master => master.category_id == category_id && master.x == x && master.y == y);
    }


    public Sisters.TechnologyInteriorProductionMaster GetInteriorProduction(int technology_id)
    {
        // Only the first production row for the technology is returned, even if the cached array
        // holds several.
        return Array.Find(techInteriorProductionMasters, t => t.technology_m_id == technology_id);
    }

    public Sisters.TechnologyInteriorSoldierCostMaster GetInteriorSoldierCost(int technology_id)
    {
        // Queries the connection directly instead of using a cache; returns the first row or null.
        foreach (var v in Sisters.TechnologyInteriorSoldierCostMaster.LoadAll(conn, string.Format("technology_m_id = {0}", technology_id)))
        {
            return v;
        }
        return null;
    }

    public Sisters.TechnologyInteriorSoldierTimeMaster GetInteriorSoldierTime(int technology_id)
    {
        foreach (var v in Sisters.TechnologyInteriorSoldierTimeMaster.LoadAll(conn, string.Format("technology_m_id = {0}", technology_id)))
        {
            return v;
        }
        return null;
    }

    public Sisters.TechnologyBattleSoldierStrengthenMaster GetSoldierStrengthen(int technology_id)
    {
        // Queries the table per call although the same rows are also cached in
        // techBattleSoldierStrengthens; the first row is returned, or null.
        foreach (var v in Sisters.TechnologyBattleSoldierStrengthenMaster.LoadAll(conn, string.Format("technology_m_id = {0}", technology_id)))
        {
            return v;
        }
        return null;
    }

    public Sisters.TechnologyBattleSoldierTypeStrengthenMaster GetSoldierTypeStrengthen(int technology_id)
    {
        // Same pattern as the soldier strengthen lookup: fresh query, first row or null.
        foreach (var v in Sisters.TechnologyBattleSoldierTypeStrengthenMaster.LoadAll(conn, string.Format("technology_m_id = {0}", technology_id)))
        {
            return v;
        }
        return null;
    }

    public Sisters.TechnologyBattleBuildingStrengthenMaster GetBattleBuildingStrengthen(int technology_id)
    {
        // Fresh query of building strengthen rows; returns the first or null.
        foreach (var v in Sisters.TechnologyBattleBuildingStrengthenMaster.LoadAll(conn, string.Format("technology_m_id = {0}", technology_id)))
        {
            return v;
        }
        return null;
    }

    public Sisters.TechnologyRecommendMaster GetTechnologyRecommendMaster(int technologyMId, int civilizationMId)
    {
        // Matches on both technology and civilization, returning the first row or null.
        foreach (var v in Sisters.TechnologyRecommendMaster.LoadAll(conn, string.Format("technology_m_id = {0} AND civilization_m_id = {1}", technologyMId, civilizationMId)))
        {
            return v;
        }
        return null;
    }

    public IEnumerable<Sisters.TechnologyBattleWeaponStrengthenMaster> GetWeaponStrengthen(int technology_id)
    {
        // Unlike the single-row lookups beside it, returns every weapon strengthen row for the
        // technology.
        return Sisters.TechnologyBattleWeaponStrengthenMaster.LoadAll(conn, string.Format("technology_m_id = {0}", technology_id));
    }

    public Dictionary<Sisters.SoldierType, Sisters.SoldierCategory> getBattleSoldierCategory()
    {
        // Returns the same dictionary instance used internally, so a caller that changes it
        // changes the category lookups of this object.
        return category;
    }

    public IEnumerable<Sisters.TechnologyPackMaster> GetTechnologyPackMaster(int packId)
    {
        // Returns all pack rows with the given pack id, read fresh on each call.
        return Sisters.TechnologyPackMaster.LoadAll(conn, string.Format("technology_pack_id = {0}", packId));
    }
}
