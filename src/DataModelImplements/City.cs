/*
 * Models the player's interior on the client. Buildings are kept by building id; removed ones stay
 * in the dictionary and are filtered out through Standing. Each building of a soldier-producing
 * category has a training record, and a soldier pool is kept by type. Placement, build-status and
 * cost queries combine the building masters, the player's civilization and level, and the clock.
 * Build actions check the status, pay, place through PlaceBuilding and queue a command. Storage
 * capacity is cached per clock value and made stale whenever a building is added. Reads of soldier
 * counts first collect finished training.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using DataModel.BuildingClasses;
using DataModel.TroopsClasses;
using Sisters;
using ResourceSet = DataModel.ResourceSet;
using ResourceType = DataModel.ResourceType;

namespace DataModelImplements
{
	/// <summary>
	/// The player's city: the buildings on the 40 x 40 grid (by building id), the soldier pool, the
	/// soldier training of each producing building, storage capacity, trade and the animals. Every
	/// change is applied here at once and queued on G.commandQueue for /interior/save.
	/// </summary>
	public class City : ICity
	{
		/// <summary>
		/// Holds every building by id, including REMOVED ones; most queries go through Standing
		/// instead.
		/// </summary>
		private readonly Dictionary<int, Building> buildings = new Dictionary<int, Building>();
		/// <summary>
		/// Keyed by the same building id; an entry exists only for a building added with a
		/// soldier-producing category.
		/// </summary>
		private readonly Dictionary<int, ProduceSoldierBuilding> producingSoldiers = new Dictionary<int, ProduceSoldierBuilding>();
		private ResourceSet capacity;
		/// <summary>
		/// Clock value at which capacity was last summed; -1 marks the sum as stale.
		/// </summary>
		private long capacityAt = -1;

		public City(Interior interior, int oneXOneExpandObjectDestroyedCount, int twoXTwoExpandObjectDestroyedCount, int fourXFourExpandObjectDestroyedCount)
		{
			// Highest building id in use; PlaceBuilding increments it to number each new building.
			MaxBuildingId = interior.max_building_id;
			OneXOneExpandObjectDestroyedCount = oneXOneExpandObjectDestroyedCount;
			TwoXTwoExpandObjectDestroyedCount = twoXTwoExpandObjectDestroyedCount;
			FourXFourExpandObjectDestroyedCount = fourXFourExpandObjectDestroyedCount;

			// Soldiers must exist before AddSoldiersInPool runs, and null lists from the interior
			// are treated as empty.
			Soldiers = new Dictionary<int, int>();
			foreach (PersonSoldier s in interior.soldiers ?? new List<PersonSoldier>())
			{
				AddSoldiersInPool(s.soldier_m_id, s.number);
			}
			foreach (PersonBuilding data in interior.buildings ?? new List<PersonBuilding>())
			{
				// Each building is paired with the first producing_soldiers row of the same id, or
				// null; AddBuilding keeps that row only for producing categories.
				AddBuilding(new Building(data), (interior.producing_soldiers ?? new List<PersonSoldierProduce>()).FirstOrDefault(p => p.building_id == data.id));
			}
			// Bonuses come after the buildings because AddResourceBonus attaches each one to an
			// existing building and drops any whose building_id is unknown.
			foreach (PersonResourceBonus bonus in interior.resource_bonuses ?? new List<PersonResourceBonus>())
			{
				AddResourceBonus(bonus);
			}
		}

		private void AddBuilding(Building building, PersonSoldierProduce produce)
		{
			// Indexer assignment replaces a building of the same id instead of throwing.
			buildings[building.BuildingId] = building;
			if (IsProduceSoldierCategory(building.BuildingCategory))
			{
				// A new training wrapper replaces any earlier one for the id; a newly placed
				// building passes null produce.
				producingSoldiers[building.BuildingId] = new ProduceSoldierBuilding(building, produce);
			}
			// Capacity is marked stale so new storage counts at the next read, even within the
			// same clock value.
			ClearCapacity();
		}

		private static bool IsProduceSoldierCategory(BuildingCategory category)
		{
			return category == BuildingCategory.produce_soldier_militia || category == BuildingCategory.produce_soldier_spearman
				|| category == BuildingCategory.produce_soldier_cavalry || category == BuildingCategory.produce_soldier_archer;
		}

		public IPlayerService Player { get { return G.playerService; } }
		public ITechnologyTree TechnologyTree { get { return G.technologyTree; } }
		public IPlayerCivilization PlayerCivilization { get { return G.playerCivilization; } }
		public int CurrentCivilizationId { get { return G.playerCivilization.CurrentCivilization.CivilizationID; } }

		public int MaxBuildingId { get; private set; }
		public int OneXOneExpandObjectDestroyedCount { get; set; }
		public int TwoXTwoExpandObjectDestroyedCount { get; set; }
		public int FourXFourExpandObjectDestroyedCount { get; set; }

		#region buildings
		/// <summary>
		/// Every building held, removed ones included.
		/// </summary>
		public IEnumerable<Building> InternalBuilding { get { return buildings.Values; } }

		/// <summary>
		/// REMOVED buildings are left out here, while REMOVING and under-construction ones still
		/// stand.
		/// </summary>
		private IEnumerable<Building> Standing { get { return buildings.Values.Where(b => b.Status != BuildingStatus.REMOVED); } }

		public IBuilding GetBuilding(int buildingId)
		{
			Building b;
			// Unlike GetBuilding(x, y), this also returns REMOVED buildings.
			return buildings.TryGetValue(buildingId, out b) ? b : null;
		}

		public IBuilding GetBuilding(int x, int y)
		{
			// Returns the first standing building whose footprint covers the cell, or null if none
			// does.
			return Standing.FirstOrDefault(b => Covers(b, x, y));
		}

		private static bool Covers(Building b, int x, int y)
		{
			int size = GetSize(b.BuildingClassId);
			// Footprints are squares of side size_x with half-open edges: a size 2 building at 3,
			// 4 covers x 3 to 4 and y 4 to 5.
			return b.X <= x && x < b.X + size && b.Y <= y && y < b.Y + size;
		}

		private static int GetSize(int buildingClassId)
		{
			return G.buildingMRepos.GetBuildingClassMaster(buildingClassId).size_x;
		}

		public IList<IBuilding> GetBuildingsByBuildingClassId(int buildingClassId)
		{
			// Sorted by id, so the lowest id comes first.
			return Standing.Where(b => b.BuildingClassId == buildingClassId).OrderBy(b => b.BuildingId).Cast<IBuilding>().ToList();
		}

		public bool IsExistBuilding(int x, int y, BuildingCategory category)
		{
			IBuilding b = GetBuilding(x, y);
			return b != null && b.BuildingCategory == category;
		}

		/// <summary>
		/// Null for a building that trains no soldiers.
		/// </summary>
		public IProduceSoldierBuilding GetProduceSoldierBuilding(int buildingId)
		{
			ProduceSoldierBuilding p;
			return producingSoldiers.TryGetValue(buildingId, out p) ? p : null;
		}

		public Dictionary<int, ProduceSoldierBuilding> ProducingSoldiers { get { return producingSoldiers; } }

		public List<long> GetProducingSoldiersBuildingIds()
		{
			// Only buildings with soldiers not yet ready are listed, as longs in ascending order.
			return producingSoldiers.Values.Where(p => p.NumberNotReady > 0).Select(p => (long)p.BuildingId).OrderBy(id => id).ToList();
		}

		public void RemoveProducingSoldier(int buildingId)
		{
			// Only the training record is dropped; the building itself stays in buildings.
			producingSoldiers.Remove(buildingId);
		}

		public List<int> GetBuildingIds()
		{
			return Standing.Select(b => b.BuildingId).OrderBy(id => id).ToList();
		}

		public List<int> GetBuildingIds(BuildingCategory category)
		{
			return Standing.Where(b => b.BuildingCategory == category).Select(b => b.BuildingId).OrderBy(id => id).ToList();
		}

		public int GetNumberBuiltAll()
		{
			// Expand objects are not counted here, though GetNumberBuilt counts them for their own
			// class.
			return Standing.Count(b => b.BuildingCategory != BuildingCategory.expand_object);
		}

		public int GetNumberBuilt(int buildingClassId)
		{
			return Standing.Count(b => b.BuildingClassId == buildingClassId);
		}

		public int CountBuidingByCategory(BuildingCategory category)
		{
			// Unlike its neighbours, this counts by IsBuildingStatusAvailable over all buildings
			// rather than over Standing.
			return buildings.Values.Count(b => b.IsBuildingStatusAvailable && b.BuildingCategory == category);
		}

		public int GetBuildingSize(int buildingClassId)
		{
			return GetSize(buildingClassId);
		}

		public int BuildingNum
		{
			get
			{
				// && binds tighter than ||, so every RAISING_LEVEL building counts but an
				// UNDER_CONSTRUCTION one counts only if it is not an expand object.
				return buildings.Values.Count(b => b.Status == BuildingStatus.UNDER_CONSTRUCTION && b.BuildingCategory != BuildingCategory.expand_object
					|| b.Status == BuildingStatus.RAISING_LEVEL);
			}
		}

		/// <summary>
		/// Buildings that may be under construction or raising level at once, by player level.
		/// </summary>
		public int SameTimeBuildNum
		{
			get
			{
				PersonLevelMaster m = G.playerMRepos.GetPersonLevelMaster(G.playerService.Level);
				// With no level row the limit is 0, so IsMaxSameTimeBuildNum is then true and any
				// build with a period is refused.
				return m != null ? m.multi_build_limit : 0;
			}
		}

		public bool IsMaxSameTimeBuildNum()
		{
			return BuildingNum >= SameTimeBuildNum;
		}

		public IBuilding GetLowShortenCostBuilding()
		{
			// Same set as BuildingNum; the lowest CostShortenTime comes first with ties going to
			// the lower id, and the result is null when nothing is building.
			return buildings.Values.Where(b => b.Status == BuildingStatus.UNDER_CONSTRUCTION && b.BuildingCategory != BuildingCategory.expand_object
				|| b.Status == BuildingStatus.RAISING_LEVEL).OrderBy(b => b.CostShortenTime).ThenBy(b => b.BuildingId).FirstOrDefault();
		}

		public Building GetActiveWonder()
		{
			// Both AVAILABLE and RAISING_LEVEL count as active; among several wonders the highest
			// level wins.
			return buildings.Values.Where(b => b.BuildingCategory == BuildingCategory.wonder && (b.Status == BuildingStatus.AVAILABLE || b.Status == BuildingStatus.RAISING_LEVEL))
				.OrderByDescending(b => b.Level).FirstOrDefault();
		}

		public bool HasActiveWonder()
		{
			return GetActiveWonder() != null;
		}

		/// <summary>
		/// The town centre stands for the current civilization, so it follows a change.
		/// </summary>
		public void CorrectTownCenterCivilizationId(int civilizationId)
		{
			foreach (Building b in buildings.Values.Where(b => b.BuildingCategory == BuildingCategory.town_center))
			{
				// Every town centre, removed ones included, takes the new id.
				b.CivilizationId = civilizationId;
			}
		}

		/// <summary>
		/// True when the footprint of the class at x, y lies inside the city and touches no other
		/// standing building (ignoreBuildingId is the one being moved).
		/// </summary>
		public bool IsVacant(int x, int y, BuildingMaster master, int ignoreBuildingId)
		{
			int size = master.size_x;
			// Worked example: a size 3 footprint at x 38 ends at 41, which is past a CITY_SIZE_X
			// of 40, so it fails.
			if (x < 0 || y < 0 || x + size > Constants.CITY_SIZE_X || y + size > Constants.CITY_SIZE_Y) return false;
			foreach (Building b in Standing)
			{
				if (b.BuildingId == ignoreBuildingId) continue;
				int s = GetSize(b.BuildingClassId);
				// Rectangle overlap with half-open edges, so footprints that only touch along an
				// edge do not clash; expand objects are standing too, so locked ground is never
				// vacant.
				if (x < b.X + s && b.X < x + size && y < b.Y + s && b.Y < y + size) return false;
			}
			return true;
		}

		public void AddResourceBonus(PersonResourceBonus bonus)
		{
			Building b;
			if (buildings.TryGetValue(bonus.building_id, out b))
			{
				b.ResourceBonus = bonus;
			}
		}

		public bool HasReadBuilding(int buildingClassId)
		{
			List<long> read = G.personDataService.CITY_READ_BUILDINGS;
			return read != null && read.Contains(buildingClassId);
		}

		public void ReadBuilding(int buildingClassId)
		{
			List<long> read = G.personDataService.CITY_READ_BUILDINGS ?? new List<long>();
			// Duplicates are ignored; the list is written back so that a list created for a null
			// value gets stored.
			if (read.Contains(buildingClassId)) return;
			read.Add(buildingClassId);
			G.personDataService.CITY_READ_BUILDINGS = read;
		}
		#endregion

		#region building classes and costs
		private static int CurrentCivilizationIdOrZero { get { return G.playerCivilization.CurrentCivilization.CivilizationID; } }

		private static BuildingDiscountMaster GetDiscount(int buildingClassId, long time)
		{
			// A time of 0 means now; any other time asks for the discount in force at that moment.
			return G.buildingMRepos.GetBuildingDiscountMaster(buildingClassId, CurrentCivilizationIdOrZero, time == 0 ? G.Clock.Now : time);
		}

		/// <summary>
		/// Resources to build the class (its level 1 row). time is when the build is paid, 0 for
		/// now: a building on sale then (building_discount_m) costs nothing.
		/// </summary>
		public static ResourceSet GetCostResourceBuild(int buildingClassId, long time)
		{
			if (GetDiscount(buildingClassId, time) != null) return ResourceSet.Empty;
			BuildingLevelMaster m = G.buildingMRepos.GetBuildingLevelMaster(buildingClassId, 1);
			return m != null ? m.CostBuild : ResourceSet.Empty;
		}

		public static int GetCostMoneyBuild(int buildingClassId, long time)
		{
			if (GetDiscount(buildingClassId, time) != null) return 0;
			BuildingLevelMaster m = G.buildingMRepos.GetBuildingLevelMaster(buildingClassId, 1);
			return m != null ? m.cost_money : 0;
		}

		public static bool IsDiscounted(int buildingClassId)
		{
			return GetDiscount(buildingClassId, 0) != null;
		}

		public static int DiscountedPeriod(int buildingClassId)
		{
			BuildingDiscountMaster m = GetDiscount(buildingClassId, 0);
			// Time left until discount_end in clock units, clamped at 0, and 0 when there is no
			// sale.
			return m != null ? (int)Math.Max(0, m.discount_end - G.Clock.Now) : 0;
		}

		/// <summary>
		/// Released classes other than expand objects: common ones up to the highest age reached,
		/// those of a civilization only for that civilization up to its age.
		/// </summary>
		private static bool IsAvailableClass(BuildingMaster m)
		{
			long now = G.Clock.Now;
			// The release window is inclusive at both ends; outside it a class is never available.
			if (m.building_category == BuildingCategory.expand_object || m.release_start > now || m.release_end < now) return false;
			if (m.civilization_m_id == null) return m.age <= G.playerCivilization.MaxAge;
			ICivilization civ = G.playerCivilization.CurrentCivilization;
			return m.civilization_m_id.Value == civ.CivilizationID && m.age <= civ.Age;
		}

		public IList<IBuildingClassData> GetAvailableBuildingClassData()
		{
			// Ordered by sort, then by building_m_id, so equal sort values list lower ids first.
			return G.buildingMRepos.GetBuildingClassMasterList().Where(IsAvailableClass)
				.OrderBy(m => m.sort).ThenBy(m => m.building_m_id)
				.Select(m => (IBuildingClassData)new BuildingClassData(m.building_m_id)).ToList();
		}

		public IBuildingClassData GetAvailableBuildingClassData(int building_m_id)
		{
			BuildingMaster m = G.buildingMRepos.GetBuildingClassMaster(building_m_id);
			return m != null && IsAvailableClass(m) ? new BuildingClassData(building_m_id) : null;
		}

		public IList<IBuildingClassData> GetAvailableFilteringBuildingClassData(BuildingFilterType type)
		{
			return GetAvailableBuildingClassData().Where(d => MatchesFilter(d, type)).ToList();
		}

		private bool MatchesFilter(IBuildingClassData d, BuildingFilterType type)
		{
			switch (type)
			{
				case BuildingFilterType.BuildableAll:
					BuildStatus status = GetStatusBuild(d.BuildingClassID);
					// Only the class checks hide a class from BuildableAll; a class held back by
					// MAX_SAME_TIME_BUILD_NUM or RESOURCE_NOT_ENOUGH is still shown.
					return status != BuildStatus.MAX_NUMBER_BUILT && status != BuildStatus.INSUFFICIENT_LEVEL
						&& status != BuildStatus.INSUFFICIENT_AGE && status != BuildStatus.CIVILIZATION_DISCREPANCY;
				case BuildingFilterType.Resources:
					// Depends on enum order: every category from produce_resource_food to
					// produce_resource_gold, both ends included, matches.
					return d.BuildingCategory == BuildingCategory.pool_resource || (d.BuildingCategory >= BuildingCategory.produce_resource_food && d.BuildingCategory <= BuildingCategory.produce_resource_gold);
				case BuildingFilterType.Soldier:
					return d.BuildingCategory == BuildingCategory.pool_soldier || IsProduceSoldierCategory(d.BuildingCategory);
				case BuildingFilterType.Decoration:
					return d.BuildingCategory == BuildingCategory.decoration || d.BuildingCategory == BuildingCategory.wonder;
				case BuildingFilterType.Other:
					// Other takes whatever none of the three named filters takes.
					return !MatchesFilter(d, BuildingFilterType.Resources) && !MatchesFilter(d, BuildingFilterType.Soldier) && !MatchesFilter(d, BuildingFilterType.Decoration);
				default:
					return true;
			}
		}

		public int GetBuildingLimitNum(int classId)
		{
			BuildingLimitMaster m = G.buildingMRepos.GetBuildingLimitMaster(classId, G.playerService.Level);
			// 0 when there is no limit row for the level, which GetStatusBuildClass reports as
			// INSUFFICIENT_LEVEL.
			return m != null ? m.build_limit : 0;
		}

		public bool IsBuildCostEnough(int buildingClassId)
		{
			// A discounted class costs nothing on both counts, so it always passes.
			return HasResource(GetCostResourceBuild(buildingClassId, 0)) && G.playerService.VirtualMoney >= GetCostMoneyBuild(buildingClassId, 0);
		}

		public BuildStatus GetStatusBuild(int buildingClassId)
		{
			BuildStatus status = GetStatusBuildClass(buildingClassId);
			if (status != BuildStatus.AVAILABLE) return status;
			return GetStatusBuildCost(buildingClassId);
		}

		public BuildStatus GetStatusBuild(int buildingClassId, int x, int y)
		{
			BuildStatus status = GetStatusBuildClass(buildingClassId);
			if (status != BuildStatus.AVAILABLE) return status;
			if (!IsVacant(x, y, G.buildingMRepos.GetBuildingClassMaster(buildingClassId), 0)) return BuildStatus.NOT_VACANT;
			return GetStatusBuildCost(buildingClassId);
		}

		private BuildStatus GetStatusBuildClass(int buildingClassId)
		{
			BuildingMaster m = G.buildingMRepos.GetBuildingClassMaster(buildingClassId);
			ICivilization civ = G.playerCivilization.CurrentCivilization;
			// Checks run in order: civilization, age, level limit, count. A class of another
			// civilization therefore reports CIVILIZATION_DISCREPANCY whatever its age.
			if (m.civilization_m_id != null && m.civilization_m_id.Value != civ.CivilizationID) return BuildStatus.CIVILIZATION_DISCREPANCY;
			if (m.age > (m.civilization_m_id != null ? civ.Age : G.playerCivilization.MaxAge)) return BuildStatus.INSUFFICIENT_AGE;
			int limit = GetBuildingLimitNum(buildingClassId);
			// Worked example: build_limit 2 with two of the class standing gives MAX_NUMBER_BUILT,
			// and a level whose limit is 0 gives INSUFFICIENT_LEVEL.
			if (limit <= 0) return BuildStatus.INSUFFICIENT_LEVEL;
			if (GetNumberBuilt(buildingClassId) >= limit) return BuildStatus.MAX_NUMBER_BUILT;
			return BuildStatus.AVAILABLE;
		}

		/// <summary>
		/// A full set of builders is reported before a lack of resources, so that the screen can
		/// offer both at once.
		/// </summary>
		private BuildStatus GetStatusBuildCost(int buildingClassId)
		{
			// An instant build with PeriodBuild 0 takes no builder, so it passes even when every
			// builder is busy.
			if (G.buildingMRepos.GetBuildingLevelMaster(buildingClassId, 1).PeriodBuild > 0 && IsMaxSameTimeBuildNum()) return BuildStatus.MAX_SAME_TIME_BUILD_NUM;
			// Before the tutorial is cleared no resources are required, which matches the free
			// build in Build.
			if (G.playerService.IsTutorialClear && !IsBuildCostEnough(buildingClassId)) return BuildStatus.RESOURCE_NOT_ENOUGH;
			return BuildStatus.AVAILABLE;
		}

		public bool CanBuild(int buildingClassId)
		{
			return GetStatusBuild(buildingClassId) == BuildStatus.AVAILABLE;
		}

		public bool CanBuild(int buildingClassId, int x, int y)
		{
			return GetStatusBuild(buildingClassId, x, y) == BuildStatus.AVAILABLE;
		}

		/// <summary>
		/// Pays the build (gems for a charged class, resources otherwise; free before the tutorial
		/// is cleared) and places the level 1 building, under construction for the class's period.
		/// </summary>
		public ResultBuild Build(int buildingClassId, int x, int y)
		{
			BuildStatus status = GetStatusBuild(buildingClassId, x, y);
			// The positioned check is used, so class, place and cost are all tested before
			// anything is paid.
			if (status != BuildStatus.AVAILABLE) throw new Exception(status.ToString());

			int period = G.buildingMRepos.GetBuildingLevelMaster(buildingClassId, 1).PeriodBuild;
			bool free = !G.playerService.IsTutorialClear;
			int money = free ? 0 : GetCostMoneyBuild(buildingClassId, 0);
			// A class with a gem price is paid in gems only; resources are charged only when money
			// is 0.
			ResourceSet cost = free || money > 0 ? ResourceSet.Empty : GetCostResourceBuild(buildingClassId, 0);

			Building building = PlaceBuilding(buildingClassId, x, y, period);
			building.IsDuringTutorialBuild = free;
			if (money > 0)
			{
				G.playerService.VirtualMoney -= money;
				G.commandQueue.CityBuildMoney(buildingClassId, x, y, period, money, false);
			}
			else
			{
				G.playerService.ConsumeResource(cost);
				G.commandQueue.CityBuild(buildingClassId, period, x, y, cost.GetData(), false);
			}
			return new ResultBuild(building.BuildingId);
		}

		/// <summary>
		/// A new building at level 1 since now (its level raised at no later time, so that a build
		/// that gems end is not taken for a level up).
		/// </summary>
		private Building PlaceBuilding(int buildingClassId, int x, int y, int period)
		{
			// ready is now + period, so a period of 0, as BuildWithItem passes, gives a building
			// that is ready at once.
			long now = G.Clock.Now, ready = now + period;
			int civ = CurrentCivilizationId;
			// Incremented before use, so new ids start at MaxBuildingId + 1 and never reuse the id
			// of a removed building.
			MaxBuildingId++;
			Building building = new Building(new PersonBuilding(MaxBuildingId, buildingClassId, x, y, 1, ready, 0, now, ready, 0, 0, civ, civ));
			AddBuilding(building, null);
			return building;
		}

		/// <summary>
		/// A building held as an item (building_items) is placed at once without any cost; only
		/// the place and the item count are checked.
		/// </summary>
		public BuildStatus GetStatusBuildWithItem(int buildingClassId)
		{
			return G.itemService.CountBuildingItem(buildingClassId) > 0 ? BuildStatus.AVAILABLE : BuildStatus.RESOURCE_NOT_ENOUGH;
		}

		public BuildStatus GetStatusBuildWithItem(int buildingClassId, int x, int y)
		{
			if (!IsVacant(x, y, G.buildingMRepos.GetBuildingClassMaster(buildingClassId), 0)) return BuildStatus.NOT_VACANT;
			return GetStatusBuildWithItem(buildingClassId);
		}

		public ResultBuild BuildWithItem(int buildingClassId, int x, int y)
		{
			BuildStatus status = GetStatusBuildWithItem(buildingClassId, x, y);
			if (status != BuildStatus.AVAILABLE) throw new Exception(status.ToString());
			G.itemService.ConsumeBuildingItem(buildingClassId);
			Building building = PlaceBuilding(buildingClassId, x, y, 0);
			G.commandQueue.CityBuildItem(buildingClassId, x, y, false);
			return new ResultBuild(building.BuildingId);
		}

		/// <summary>
		/// Changing the look costs the current level's build cost at BUILDING_APPEARANCE_CHANGE_RATE.
		/// </summary>
		public ResourceSet GetExteriorChangeCost(IBuilding building)
		{
			BuildingLevelMaster m = G.buildingMRepos.GetBuildingLevelMaster(building.BuildingClassId, building.Level);
			// The rate scales the whole cost of the current level at once; a missing level row
			// costs nothing.
			return m == null ? ResourceSet.Empty : m.CostBuild * Permillion.ToRate(G.constant.BUILDING_APPEARANCE_CHANGE_RATE);
		}
		#endregion

		#region ground
		/// <summary>
		/// Ground under a standing expand object is locked; removing the object opens it.
		/// </summary>
		public bool IsLocked(int x, int y)
		{
			return LockingObject(x, y) != null;
		}

		private Building LockingObject(int x, int y)
		{
			// An object in REMOVING no longer locks its ground, so the cells open as soon as
			// removal starts.
			return Standing.FirstOrDefault(b => b.BuildingCategory == BuildingCategory.expand_object && b.Status != BuildingStatus.REMOVING && Covers(b, x, y));
		}

		public int GetNumberGroundUnlockItem()
		{
			return Standing.Count(b => b.BuildingCategory == BuildingCategory.expand_object && b.Status != BuildingStatus.REMOVING);
		}

		public UnlockGroundStatus GetStatusUnlockGround(int x, int y)
		{
			Building obj = LockingObject(x, y);
			if (obj == null) return UnlockGroundStatus.NOT_LOCKED;
			if (GetNumberGroundUnlockItem() <= 0) return UnlockGroundStatus.NO_ITEM;
			// The unlock is AVAILABLE only when the object's own removal check passes; the same
			// false is given to GetStatusRemoveExpand and RemoveExpand.
			return obj.GetStatusRemoveExpand(false) == RemoveExpandStatus.AVAILABLE ? UnlockGroundStatus.AVAILABLE : UnlockGroundStatus.UNAVAILABLE;
		}

		public void UnlockGround(int x, int y)
		{
			if (GetStatusUnlockGround(x, y) != UnlockGroundStatus.AVAILABLE) return;
			// The status is checked again first, so an invalid cell is ignored without throwing.
			LockingObject(x, y).RemoveExpand(false);
		}
		#endregion

		#region resources
		public ResourceSet Resource { get { return G.playerService.Resource; } }

		/// <summary>
		/// Storage of the finished buildings, worked out once per clock second or after
		/// ClearCapacity.
		/// </summary>
		public ResourceSet Capacity
		{
			get
			{
				long now = G.Clock.Now;
				if (capacityAt != now)
				{
					ResourceSet sum = ResourceSet.Empty;
					foreach (Building b in buildings.Values)
					{
						// A building under construction adds no storage until it is finished.
						if (b.Status != BuildingStatus.AVAILABLE && b.Status != BuildingStatus.RAISING_LEVEL) continue;
						ResourceSet? stock = b.StockerCapacity;
						if (stock.HasValue) sum += stock.Value;
					}
					capacity = sum;
					capacityAt = now;
				}
				return capacity;
			}
		}

		public void ClearCapacity()
		{
			capacityAt = -1;
		}

		public bool HasResource(ResourceSet r)
		{
			return Resource.IsEnough(r);
		}

		/// <summary>
		/// True when any resource has reached the storage limit.
		/// </summary>
		public bool IsLimitResources
		{
			get
			{
				ResourceSet r = Resource, c = Capacity;
				// One resource at or above its limit is enough: 500 food against 500 capacity
				// gives true even when the rest are low.
				return r.Food >= c.Food || r.Wood >= c.Wood || r.Stone >= c.Stone || r.Gold >= c.Gold;
			}
		}

		public List<PersonResourceBonus> GetResourceBonusesData()
		{
			return buildings.Values.Where(b => b.ResourceBonus != null).Select(b => b.ResourceBonus).ToList();
		}

		public IBuilding GetBuildingPeriodFillStorageEnd()
		{
			// Among standing buildings with static storage, returns the one with the longest
			// PeriodStorage, or null if there are none.
			return Standing.Where(b => b.StaticStorageCapacity > 0).OrderByDescending(b => b.PeriodStorage).FirstOrDefault();
		}

		/// <summary>
		/// Rate of the marketplace master for the pair, per million.
		/// </summary>
		public int GetTradeRate(ResourceType givingType, ResourceType takingType)
		{
			return G.buildingMRepos.GetBuildingMarketPlaceTradeRate((int)ToSisters(givingType), (int)ToSisters(takingType));
		}

		/// <summary>
		/// Gives givingAmount of one resource for the other at the marketplace rate; what arrives
		/// is limited to the rate and to the storage left.
		/// </summary>
		public void TradeResource(ResourceType givingType, int givingAmount, ResourceType takingType, int takingAmount)
		{
			if (givingType == takingType || givingAmount <= 0) throw new Exception("invalid trade");
			// Worked example: giving 1000 at a rate of 500000 per million gives rateAmount 500;
			// with takingAmount 600 and 300 of room left, 300 arrive. The int cast drops any
			// fraction.
			int rateAmount = (int)(givingAmount * Permillion.ToRate(GetTradeRate(givingType, takingType)));
			int room = Math.Max(0, Capacity.GetComponentValue(takingType) - Resource.GetComponentValue(takingType));
			int taken = Math.Min(Math.Min(takingAmount, rateAmount), room);
			G.playerService.ConsumeResource(new ResourceSet(givingType, givingAmount));
			G.playerService.Resource += new ResourceSet(takingType, taken);
			G.commandQueue.TradeResource(ToSisters(givingType), givingAmount, ToSisters(takingType), false);
		}

		private static Sisters.ResourceType ToSisters(ResourceType type)
		{
			switch (type)
			{
				case ResourceType.FOOD: return Sisters.ResourceType.food;
				case ResourceType.WOOD: return Sisters.ResourceType.wood;
				case ResourceType.STONE: return Sisters.ResourceType.stone;
				case ResourceType.GOLD: return Sisters.ResourceType.gold;
				// Only the four basic resources map; any other type throws ArgumentException.
				default: throw new ArgumentException(type.ToString());
			}
		}

		public void GetLatestRewardAndInformationCount(Action<int, int, OperationMaintenanceNews, long> callback)
		{
			G.interiorServiceRemote.GetLatestRewardAndInformationCount(res => {
				// The alliance counts are stored before callback runs, and callback receives the
				// clock's Now at the moment the response arrives.
				G.allianceService.SetNewPostCounts(res.alliance_bbs_count, res.alliance_activity_count);
				callback(res.unopened_reward_count, res.unread_information_count, res.maintenance_news, G.Clock.Now);
			});
		}
		#endregion

		#region soldiers
		/// <summary>
		/// The soldier pool by soldier type id; soldiers still in training are not in it.
		/// </summary>
		public Dictionary<int, int> Soldiers { get; set; }

		/// <summary>
		/// Soldiers whose training time has passed join the pool first.
		/// </summary>
		private void CollectReadySoldiers()
		{
			// Loops over a copy of the values, so changes to producingSoldiers during
			// DecrementNumber cannot break the loop.
			foreach (ProduceSoldierBuilding p in producingSoldiers.Values.ToList())
			{
				p.DecrementNumber(0);
			}
		}

		public void AddSoldiersInPool(int soldierTypeId, int number)
		{
			// Zero and negative numbers are ignored, so this never adds a non-positive entry.
			if (number <= 0) return;
			int have;
			// For a new type, TryGetValue leaves have at 0.
			Soldiers.TryGetValue(soldierTypeId, out have);
			Soldiers[soldierTypeId] = have + number;
		}

		/// <summary>
		/// A copy, which callers may count down.
		/// </summary>
		public Dictionary<int, int> GetSoldierCounts()
		{
			CollectReadySoldiers();
			// Types at 0 are left out of the copy.
			return Soldiers.Where(p => p.Value > 0).ToDictionary(p => p.Key, p => p.Value);
		}

		public int GetSoldierCount(int soldierTypeId)
		{
			int n;
			return GetSoldierCounts().TryGetValue(soldierTypeId, out n) ? n : 0;
		}

		/// <summary>
		/// Each read collects ready soldiers and builds a fresh copy of the pool.
		/// </summary>
		public int SoldierCount { get { return GetSoldierCounts().Values.Sum(); } }

		/// <summary>
		/// The pool and the soldiers in training, which will join it.
		/// </summary>
		public int InclusiveSoldierCount { get { return SoldierCount + GetNumberSoldiersNotReady(); } }

		public int SoldierCapacity
		{
			get
			{
				// A building still under construction adds no soldier capacity.
				return buildings.Values.Where(b => b.Status == BuildingStatus.AVAILABLE || b.Status == BuildingStatus.RAISING_LEVEL).Sum(b => b.SoldierCapacity);
			}
		}

		/// <summary>
		/// Worked example: capacity 200, with 150 in the pool and 30 in training, leaves 20; being
		/// over capacity gives 0 rather than a negative.
		/// </summary>
		public int SoldierPoolVacancy { get { return Math.Max(0, SoldierCapacity - InclusiveSoldierCount); } }

		public void ReduceSoldiers(int soldierTypeId, int number)
		{
			// Collects ready soldiers first, then removes at most what the pool holds: asking for
			// 50 of 20 removes and queues 20, and when none are held nothing is queued.
			int have = GetSoldierCount(soldierTypeId);
			int removed = Math.Min(have, number);
			if (removed <= 0) return;
			Soldiers[soldierTypeId] = have - removed;
			G.commandQueue.ReduceSoldiers(soldierTypeId, removed, false);
		}

		public int GetNumberSoldiersNotReady()
		{
			return producingSoldiers.Values.Sum(p => p.NumberNotReady);
		}

		public int GetNumberSoldiersNotReady(int soldierTypeId)
		{
			return producingSoldiers.Values.Where(p => p.SoldierTypeId == soldierTypeId).Sum(p => p.NumberNotReady);
		}

		public bool IsAnySoldiersTrainingNotReady()
		{
			return GetNumberSoldiersNotReady() > 0;
		}

		public int GetPeriod(int buildingClassId, int soldierTypeId)
		{
			return ProduceSoldierBuilding.GetPeriod(buildingClassId, soldierTypeId);
		}

		public ResourceSet GetSoldierProductionCost(int buildingClassId, int level, int soldierTypeId, bool honorTech = true)
		{
			return ProduceSoldierBuilding.GetCost(buildingClassId, level, soldierTypeId, honorTech);
		}

		/// <summary>
		/// The training building that finishes last.
		/// </summary>
		public IProduceSoldierBuilding GetBuildingSoldiersTrainingEnd()
		{
			// Largest RemainingTimeTotal first, ties to the lower id; buildings with nothing in
			// training are included, and the result is null only when no producing building
			// exists.
			return producingSoldiers.Values.OrderByDescending(p => p.RemainingTimeTotal).ThenBy(p => p.BuildingId).FirstOrDefault();
		}

		public List<PersonSoldier> GetSoldiersData()
		{
			return GetSoldierCounts().Select(p => new PersonSoldier(p.Key, p.Value)).ToList();
		}

		public List<PersonSoldierProduce> GetProducingSoldiersData()
		{
			// Only records that have a data row and soldiers still remaining are sent.
			return producingSoldiers.Values.Where(p => p.Data != null && p.Data.remaining_number > 0).Select(p => p.Data).ToList();
		}

		public List<PersonBuilding> GetBuildingsData()
		{
			return buildings.Values.Select(b => b.Data).ToList();
		}

		/// <summary>
		/// Soldiers the producing buildings of the available classes can train, with the cost and
		/// period of the class the masters name for each.
		/// </summary>
		public IList<ISoldierTypeData> GetAvailableSoldierTypeData(SoldierSortType sortType = SoldierSortType.IDDesc, SoldierGroupType? groupType = null)
		{
			// A SortedSet merges soldier ids offered by several classes and orders them before the
			// filter and sort.
			var ids = new SortedSet<int>();
			foreach (IBuildingClassData d in GetAvailableBuildingClassData())
			{
				if (!IsProduceSoldierCategory(d.BuildingCategory)) continue;
				ids.UnionWith(ProduceSoldierBuilding.GetAvailableSoldierClassIds(d.BuildingClassID));
			}
			IEnumerable<ISoldier> soldiers = ids.Select(id => G.deckService.GetSoldier(id));
			if (groupType.HasValue) soldiers = soldiers.Where(s => DeckService.GetSoldierGroup(s) == groupType.Value);
			// Cost and period come from the classes the repository names for each soldier, at
			// level 1, not from the building class that listed the id.
			return DeckService.SortSoldiers(soldiers, sortType).Select(s => (ISoldierTypeData)new SoldierTypeData(s.ID,
				ProduceSoldierBuilding.GetCost(G.buildingMRepos.GetBuildingClassIdForCost(s.ID), 1, s.ID, true),
				ProduceSoldierBuilding.GetPeriod(G.buildingMRepos.GetBuildingClassIdForPeriod(s.ID), s.ID))).ToList();
		}

		/// <summary>
		/// Plans training whole sets of the active deck (each hero's soldiers of the slot's type)
		/// over the producing buildings: budget i trains i + 1 sets, as far as the soldier pool,
		/// the free training places and the storage allow. StartIndex is the budget that makes up
		/// the deck's present shortage.
		/// </summary>
		public IBatchTrainingResult GetBatchTrainingSoldierBudget()
		{
			int deckIndex = G.deckService.FavoriteIndex;
			IDeck deck = G.deckService.GetDecks()[deckIndex];
			IHero[] heroes = deck.GetHeroes();
			Troop[] troops = deck.GetTroops();
			var set = new Dictionary<int, int>();
			for (int i = 0; i < heroes.Length; i++)
			{
				// Empty slots and soldier type 0 add nothing; slots sharing a type add up, so
				// heroes of 20 and 30 on one type make one set of 50.
				if (heroes[i] == null || troops[i].SoldierTypeId == 0) continue;
				int n;
				set.TryGetValue(troops[i].SoldierTypeId, out n);
				set[troops[i].SoldierTypeId] = n + heroes[i].NumberOfSoldier;
			}
			int setTotal = set.Values.Sum();
			// Even one set must fit into a vacancy that already counts soldiers in training; a
			// deck with no soldiers reports the same error.
			if (setTotal <= 0 || SoldierPoolVacancy < setTotal) return new BatchTrainingResult(BatchTrainingError.ReachHoldingLimit, deckIndex);

			// Buildings that can take each type: idle ones or those training the same type.
			var places = new Dictionary<int, List<ProduceSoldierBuilding>>();
			foreach (int type in set.Keys)
			{
				var able = producingSoldiers.Values.Where(p => p.Building.Status == BuildingStatus.AVAILABLE || p.Building.Status == BuildingStatus.RAISING_LEVEL)
					.Where(p => p.GetAvailableSoldierClassIds().Contains(type)).ToList();
				// Types are checked in dictionary order, so the first failing type decides which
				// error is reported.
				if (able.Count == 0) return new BatchTrainingResult(BatchTrainingError.NoAvailableBuilding, deckIndex);
				places[type] = able.Where(p => p.NumberNotReady == 0 || p.SoldierTypeId == type).ToList();
				if (places[type].Count == 0) return new BatchTrainingResult(BatchTrainingError.TrainingLimitBuildNumber, deckIndex);
			}

			var budgets = new List<IBatchTrainingBudget>();
			BatchTrainingError error = BatchTrainingError.NoError;
			// No upper bound is set; the loop stops at the first set count that the vacancy, the
			// training places or the storage cannot take, so budget i always holds i + 1 sets.
			for (int sets = 1; ; sets++)
			{
				if (SoldierPoolVacancy < setTotal * sets) break;
				var plan = new List<IBatchTrainingPlan>();
				var used = new Dictionary<int, int>();
				bool fits = true;
				foreach (var pair in set)
				{
					int rest = pair.Value * sets;
					// Buildings with the lowest summed cost fill first, ties going to the lower
					// id.
					foreach (ProduceSoldierBuilding p in places[pair.Key].OrderBy(p => p.GetCost(pair.Key).sum()).ThenBy(p => p.BuildingId))
					{
						int u;
						used.TryGetValue(p.BuildingId, out u);
						// Worked example: LimitTraining 50, 10 already in training and 15 given to
						// another type in this plan leave 25, so a rest of 40 puts 25 here and 15
						// on the next building.
						int free = Math.Min(rest, p.LimitTraining - p.NumberNotReady - u);
						if (free <= 0) continue;
						plan.Add(new BatchTrainingPlan(p, pair.Key, free));
						used[p.BuildingId] = u + free;
						rest -= free;
						if (rest == 0) break;
					}
					if (rest > 0) { fits = false; break; }
				}
				if (!fits)
				{
					// A failure once budgets exist just ends the list; only a failure at one set
					// becomes the reported error.
					if (sets == 1) error = BatchTrainingError.TrainingLimitBuildCapacity;
					break;
				}
				ResourceSet cost = ResourceSet.Empty;
				long time = 0;
				foreach (BatchTrainingPlan p in plan)
				{
					cost += p.Building.GetCost(p.SoliderId) * p.DistributedAmount;
					// Each building's time is its current remaining time plus one period for every
					// soldier planned on it, and the plan takes the largest of these.
					time = Math.Max(time, p.Building.RemainingTimeTotal + (long)p.Building.GetPeriod(p.SoliderId) * used[p.Building.BuildingId]);
				}
				// The total cost is compared with storage capacity, and budgets stop at the first
				// one that does not fit.
				if (!Capacity.IsEnough(cost))
				{
					if (sets == 1) error = BatchTrainingError.ResourceLimitNotEnough;
					break;
				}
				budgets.Add(new BatchTrainingBudget(cost, time, plan));
			}
			if (budgets.Count == 0) return new BatchTrainingResult(error == BatchTrainingError.NoError ? BatchTrainingError.ReachHoldingLimit : error, deckIndex);

			Dictionary<int, int> have = GetSoldierCounts();
			int needSets = 0;
			foreach (var pair in set)
			{
				int n;
				have.TryGetValue(pair.Key, out n);
				int shortage = pair.Value - n - GetNumberSoldiersNotReady(pair.Key);
				// Counts the pool and soldiers in training and rounds sets up; a set of 50 with 20
				// in the pool and 10 in training is short 20, giving needSets 1.
				if (shortage > 0) needSets = Math.Max(needSets, (shortage + pair.Value - 1) / pair.Value);
			}
			// StartIndex is needSets - 1, clamped to the budgets available, and 0 when nothing is
			// short.
			int start = Math.Min(Math.Max(needSets, 1), budgets.Count) - 1;
			return new BatchTrainingResult(BatchTrainingError.NoError, deckIndex, start, budgets);
		}

		private class BatchTrainingResult : IBatchTrainingResult
		{
			public BatchTrainingResult(BatchTrainingError error, int deckIndex, int startIndex = 0, IList<IBatchTrainingBudget> budgets = null)
			{
				Error = error;
				DeckIndex = deckIndex;
				StartIndex = startIndex;
				// Error results carry an empty budget list rather than null.
				Budgets = budgets ?? new List<IBatchTrainingBudget>();
			}
			public BatchTrainingError Error { get; private set; }
			public int StartIndex { get; private set; }
			public IList<IBatchTrainingBudget> Budgets { get; private set; }
			public int DeckIndex { get; private set; }
		}

		private class BatchTrainingBudget : IBatchTrainingBudget
		{
			public BatchTrainingBudget(ResourceSet cost, long time, IList<IBatchTrainingPlan> plan)
			{
				ResourceCost = cost;
				TimeCost = time;
				Plan = plan;
			}
			public ResourceSet ResourceCost { get; private set; }
			public long TimeCost { get; private set; }
			public IList<IBatchTrainingPlan> Plan { get; private set; }
		}

		private class BatchTrainingPlan : IBatchTrainingPlan
		{
			public BatchTrainingPlan(ProduceSoldierBuilding building, int soldierId, int amount)
			{
				this.building = building;
				SoliderId = soldierId;
				DistributedAmount = amount;
			}
			private readonly ProduceSoldierBuilding building;
			public ProduceSoldierBuilding Building { get { return building; } }
			/// <summary>
			/// The interface view returns the same building as the concrete Building property.
			/// </summary>
			IProduceSoldierBuilding IBatchTrainingPlan.Building { get { return building; } }
			public int SoliderId { get; private set; }
			public int DistributedAmount { get; private set; }
		}
		#endregion

		#region animals
		/// <summary>
		/// The animals that roam the city (no master holds them): spawn rates out of 100, at most
		/// MaxSpawnCount of each at a time.
		/// </summary>
		public DataModel.Animal.IAnimal GetAnimalData(DataModel.Animal.Type animalType)
		{
			switch (animalType)
			{
				// A new Animal is built on every call, so callers never share an instance; any
				// other type throws ArgumentException.
				case DataModel.Animal.Type.Boar: return new Animal((int)animalType, "Boar", "animal-boar", "Animal_Boar", "Play_SE_ANIMAL_BOAR", 2.0f, 20, 2);
				case DataModel.Animal.Type.Deer: return new Animal((int)animalType, "Deer", "animal-deer", "Animal_Deer", "Play_SE_ANIMAL_DEER", 2.5f, 30, 3);
				case DataModel.Animal.Type.Sheep: return new Animal((int)animalType, "Sheep", "animal-sheep", "Animal_Sheep", "Play_SE_ANIMAL_SHEEP", 1.5f, 50, 4);
				default: throw new ArgumentException(animalType.ToString());
			}
		}
		#endregion
	}
}
