/*
 * Keeps one player building in a city game. Its state lives in a PersonBuilding record, and its
 * rules come from master tables looked up by class and level through G.buildingMRepos. Status is
 * not stored. It is derived on every read by comparing the build, raise-level and remove
 * timestamps with G.Clock.Now, and most other properties check Status first. The action methods
 * (harvest, raise level, remove, shorten, cancel, move, change exterior) first run the matching
 * GetStatus check, then change the record and player resources, then queue a command on
 * G.commandQueue. While G.playerService.IsTutorialClear is false, costs drop to zero, timers use
 * tutorial values, and private flags can force the status.
 */
using System;
using System.Collections.Generic;
using DataModel;
using DataModel.BuildingClasses;
using Sisters;
using ResourceType = DataModel.ResourceType;
using ResourceSet = DataModel.ResourceSet;

// 建物構築系メソッドの分類は以下の通り(基本的に計算と要求のみを行い、ローカルでのデータ反映は行わない)
// 1) 計算関数
//		状態に基づいて変化する期間・コストを算出するメソッド
// 2) 状態確認
//		行動が可能であるかどうかを示す読み取り専用プロパティまたはメソッド
// 3) 行動
//		行動を起こすメソッド

namespace DataModelImplements
{
	/// <summary>
	/// Implements both IOtherBuilding and IBuilding over the same PersonBuilding record. Every
	/// property that reads Data reads the live record, so a value is only as current as the last
	/// write to that record.
	/// </summary>
	public class Building : IOtherBuilding, IBuilding
	{
		/// <summary>
		/// Raise-level duration used instead of the master period while the tutorial is not
		/// cleared. Both PeriodRaiseLevel and RaiseLevel use it, so the shown period and the stored
		/// completion time agree.
		/// </summary>
		private const int TutorialLevelUpPeriodTime = 30;

		/// <summary>
		/// A RemoveTime equal to this value means no removal is pending. Status checks for it
		/// before any other timestamp, and CancelRemove writes it back.
		/// </summary>
		public long NOT_REMOVING_TIMESTAMP = 0L;

		/// <summary>
		/// Cache for LevelLimitTechnology, tied to the level it was computed at. A null cached
		/// value is always recomputed, so the initial -1 only needs to not pair with a stored
		/// result.
		/// </summary>
		private ITechnology levelLimitTechnology = null;
		private int prevLevelLimitBuildingLevel = -1;

		// チュートリアル短縮判定に使用
		private bool isShortTimeBuildDuringTutorial = false;
		/// <summary>
		/// Set by ShortenTime during the tutorial. Once set, Status stops forcing RAISING_LEVEL and
		/// RemainingTimeRaiseLevel drops its 15-unit floor.
		/// </summary>
		private bool isShortTimeLevelUpDuringTutorial = false;
		/// <summary>
		/// Set from outside through IsDuringTutorialBuild. While it is true and no tutorial
		/// shortening has happened, Status reports UNDER_CONSTRUCTION whatever the timestamps say.
		/// </summary>
		private bool isDuringTutorialBuild = false;
		/// <summary>
		/// Set by RaiseLevel during the tutorial. It makes Status report RAISING_LEVEL until
		/// isShortTimeLevelUpDuringTutorial is also set.
		/// </summary>
		private bool isDuringTutorialLevelUp = false;
		// チュートリアル用の文明経験値獲得判定に使用
		private bool isReceivedCivExpTutorialBuild = false;


		// 基盤データ
		public Building(PersonBuilding data) {
			// Data must be assigned before IsStaticStatus is read, because Status reads the
			// timestamps from it. During the tutorial, a building that is already AVAILABLE or
			// REMOVED at creation counts as having received its tutorial civilization experience,
			// so IsReceivableCivExp returns false for it.
			Data = data;
			if (G.playerService.IsTutorialClear == false) {
				isReceivedCivExpTutorialBuild = this.IsStaticStatus;
			}
		}

		public int BuildingId { get { return Data.id; } } 
		public PersonBuilding Data { get; private set; }
		public PersonResourceBonus ResourceBonus { get; set;}

		public bool IsDuringTutorialBuild { 
			get { return isDuringTutorialBuild; } 
			set { isDuringTutorialBuild = value; } 
		}

		public override string ToString() {
			return string.Format("Building(id={0}, name={1}, x={2}, y={3})", BuildingId, Name, X, Y);
		}

		// 建物基盤データ
		public int BuildingClassId { get { return Data.building_m_id; } }
	
		/// <summary>
		/// PersonBuilding must be a reference type for Data.x = value to compile, so these setters
		/// write straight into the shared record rather than into a copy.
		/// </summary>
		public int X { get { return Data.x; } private set { Data.x = value; } }
		public int Y { get { return Data.y; } private set { Data.y = value; } }

		public long BuildTime { get { return Data.built_at; } private set { Data.built_at = value; } }
		public long RemoveTime { get { return Data.removed_at; } set { Data.removed_at = value; } }
		/// <summary>
		/// Stores the target level. During a level-up it is already one higher than the level the
		/// building works at, which is why it is private and Level is exposed instead.
		/// </summary>
		private int LevelValue { get { return Data.level_value; } set { Data.level_value = value; } }
		public long RaiseLevelTime { get { return Data.raised_level_at; } private set { Data.raised_level_at = value; } }
		/// <summary>
		/// Start of the current storage fill. Storage and GetRatioFull measure elapsed time from
		/// here, and a value in the future means nothing has accumulated yet.
		/// </summary>
		public long StorageTime { get { return Data.harvested_at; } private set { Data.harvested_at = value; } }

		public int ReceivedCivExpLevel { get { return Data.received_civ_exp_level; } private set { Data.received_civ_exp_level = value; } }
		public long ReceivedCivExpTime { get { return Data.received_civ_exp_at; } private set { Data.received_civ_exp_at = value; } }

		public int CivilizationId { get { return Data.civilization_m_id; } set { Data.civilization_m_id = value; } } // 該当建物が政策建物の場合は自身のIDと等しい(アビリティの効果対象判定に使用)
		/// <summary>
		/// The age comes from the graphic (exterior) civilization, not from CivilizationId.
		/// </summary>
		public int CivilizationAge { get { return G.playerCivilization.GetCivilization(CivilizationGraphicId).Age; } }
		public int CivilizationGraphicId { get { return Data.civilization_graphic_id; } private set { Data.civilization_graphic_id = value; } } // 該当建物の外装文明ID

		// 建物基盤マスタ
		private BuildingMaster BuildingMaster { get { return G.buildingMRepos.GetBuildingClassMaster(this.BuildingClassId); } }

		// レベルマスタ
		private BuildingLevelMaster CurrentLevelMaster { get { return G.buildingMRepos.GetBuildingLevelMaster(this.BuildingClassId, this.Level); } }
		/// <summary>
		/// Null when no master row exists for Level + 1. CostRaiseLevel, CostGemRaiseLevel,
		/// PeriodRaiseLevel and RemainingRatioRaiseLevel use that null to recognise the top level.
		/// </summary>
		private BuildingLevelMaster NextLevelMaster { get { return G.buildingMRepos.GetBuildingLevelMaster(this.BuildingClassId, this.Level + 1); } }
		/// <summary>
		/// Picks the cost row using the building's footprint and the number of objects of that
		/// footprint already destroyed. RemoveExpand raises the counter afterwards, so the next
		/// removal of the same size reads the next row.
		/// </summary>
		private CityExpandObjectCostMaster GetCityExpandObjectCostMaster {
			get {
				if (this.BuildingMaster.size_x == 1 && this.BuildingMaster.size_y == 1) {
					return G.buildingMRepos.GetCityExpandObjectCostMaster(G.city.OneXOneExpandObjectDestroyedCount, this.BuildingMaster.size_x, this.BuildingMaster.size_y);
				}
				else if (this.BuildingMaster.size_x == 2 && this.BuildingMaster.size_y == 2) {
					return G.buildingMRepos.GetCityExpandObjectCostMaster(G.city.TwoXTwoExpandObjectDestroyedCount, this.BuildingMaster.size_x, this.BuildingMaster.size_y);
				}
				else if (this.BuildingMaster.size_x == 4 && this.BuildingMaster.size_y == 4) {
					return G.buildingMRepos.GetCityExpandObjectCostMaster(G.city.FourXFourExpandObjectDestroyedCount, this.BuildingMaster.size_x, this.BuildingMaster.size_y);
				}
				else {
					// Only 1x1, 2x2 and 4x4 footprints have counters. Any other size throws here,
					// and so RemoveGoldCost and RemoveMoneyCost throw for it too.
					throw new Exception(string.Format("{0}x{1} is not defined", this.BuildingMaster.size_x, this.BuildingMaster.size_y));
				}
			}
		}

		// 基本情報
		public string Name { get { return this.BuildingMaster.Name; } }
		public string Description { get { return this.CurrentLevelMaster.Description; } }
		public string ShortDescription { get { return this.CurrentLevelMaster.ShortDescription; } }

		/// <summary>
		/// Returns null only after the tutorial is cleared and only at the top level.
		/// GetStatusRaiseLevel reads that null as MAX_LEVEL. During the tutorial an all-zero set is
		/// returned, so MAX_LEVEL is not reported then.
		/// </summary>
		public  ResourceSet? CostRaiseLevel {
			get {
				// 建築に無料設定は始めての建築時のみ施行される
				if (G.playerService.IsTutorialClear == false) {
					return new ResourceSet(0, 0, 0, 0);
				}

				BuildingLevelMaster master = this.NextLevelMaster;
				if (master == null) return null;
				return master.CostBuild;
			}
		}

		/// <summary>
		/// A positive value makes GetStatusRaiseLevel check VirtualMoney instead of resources. Zero
		/// or null falls back to the resource check.
		/// </summary>
		public int? CostGemRaiseLevel {
			get {
				if (G.playerService.IsTutorialClear == false) {
					return 0;
				}

				BuildingLevelMaster master = this.NextLevelMaster;
				if (master == null) return null;
				return master.cost_money;
			}
		}

		/// <summary>
		/// At the top level this returns 0 when the current level's build period is 0 and null
		/// otherwise. ResetTime reads .Value, and during the tutorial the constant is returned, so
		/// it is never null there.
		/// </summary>
		public int? PeriodRaiseLevel {
			get {
				if (G.playerService.IsTutorialClear == false) {
					return TutorialLevelUpPeriodTime;
				}

				BuildingLevelMaster master = this.NextLevelMaster;
				if (master == null) return this.CurrentLevelMaster.PeriodBuild == 0 ? 0 : default(int?);
				return master.PeriodBuild;
			}
		}

		public int PeriodRemove { get { return this.CurrentLevelMaster.PeriodRemove; } }

		public BuildingCategory BuildingCategory { get { return this.BuildingMaster.building_category; } }
		public string SelectSE { get { return BuildingMaster.select_se; } }
		public string AmbientSE { get { return BuildingMaster.ambient_se; } }

		// 建物列挙型取り扱い
		public int BuildType {
			get {
				return (int)this.BuildingType;
			}
		}
		/// <summary>
		/// Only the categories listed get their own BuildingType. Every other category, including
		/// wonder and expand_object, is reported as Decoration, which also makes
		/// SoldierPeriodFactor and SoldierCostFactor fall to their defaults.
		/// </summary>
		public BuildingType BuildingType {
			get {
				switch (this.BuildingMaster.building_category) {
					case BuildingCategory.town_center: return global::DataModel.BuildingType.TownCenter;
					case BuildingCategory.pool_soldier: return global::DataModel.BuildingType.ArmyHousing;
					case BuildingCategory.pool_resource: return global::DataModel.BuildingType.Storehouse;
					case BuildingCategory.embassy: return global::DataModel.BuildingType.Embassy;
					case BuildingCategory.marketplace: return global::DataModel.BuildingType.Marketplace;
					case BuildingCategory.produce_resource_food: return global::DataModel.BuildingType.Mill;
					case BuildingCategory.produce_resource_wood: return global::DataModel.BuildingType.LumberCamp;
					case BuildingCategory.produce_resource_stone: return global::DataModel.BuildingType.MiningCamp;
					case BuildingCategory.produce_resource_gold: return global::DataModel.BuildingType.Forge;
					case BuildingCategory.produce_soldier_militia: return global::DataModel.BuildingType.Barracks;
					case BuildingCategory.produce_soldier_spearman: return global::DataModel.BuildingType.SpearmanTraining;
					case BuildingCategory.produce_soldier_cavalry: return global::DataModel.BuildingType.Stable;
					case BuildingCategory.produce_soldier_archer: return global::DataModel.BuildingType.ArcheryRange;
					default: return global::DataModel.BuildingType.Decoration;
				}
			}
		}


		//// 状態
		public BuildingStatus Status
		{
			get
			{
				// The tutorial overrides are checked before any timestamp, so they win over a
				// removal or a finished build. Expansion objects are left out of the construction
				// override.
				if(this.IsDuringTutorialBuild && this.isShortTimeBuildDuringTutorial == false && this.BuildingCategory != BuildingCategory.expand_object) {
					return BuildingStatus.UNDER_CONSTRUCTION;
				}
				if(this.isDuringTutorialLevelUp && this.isShortTimeLevelUpDuringTutorial == false) {
					return BuildingStatus.RAISING_LEVEL;
				}
				// The clock is read on each access, so two reads of Status in one method can
				// differ if a timestamp passes in between.
				long now = G.Clock.Now;

				// A pending removal wins over construction and level-up. CancelBuild sets
				// RemoveTime to now, so a cancelled build reads as REMOVED at once even though
				// BuildTime is still in the future.
				if(this.RemoveTime != NOT_REMOVING_TIMESTAMP) {
					return now < this.RemoveTime
						? BuildingStatus.REMOVING
						: BuildingStatus.REMOVED;
				}

				// BuildTime is checked before RaiseLevelTime. A building is therefore reported as
				// raising its level only after its construction time has passed.
				if(now < this.BuildTime) {
					return BuildingStatus.UNDER_CONSTRUCTION;
				}
				else if(now < this.RaiseLevelTime) {
					return BuildingStatus.RAISING_LEVEL;
				}
				return BuildingStatus.AVAILABLE;
			}
		}

		/// <summary>
		/// True for AVAILABLE and RAISING_LEVEL, so a building that is levelling up still counts as
		/// usable. Each comparison re-reads Status.
		/// </summary>
		public bool IsBuildingStatusAvailable
		{
			get
			{
				return !(this.Status == BuildingStatus.UNDER_CONSTRUCTION
					|| this.Status == BuildingStatus.REMOVING
					|| this.Status == BuildingStatus.REMOVED
					);
			}
		}

		/// <summary>
		/// True when no timer is running, that is AVAILABLE or REMOVED. The constructor uses this
		/// to decide the tutorial experience flag.
		/// </summary>
		public bool IsStaticStatus
		{
			get
			{
				return this.Status == BuildingStatus.AVAILABLE
					|| this.Status == BuildingStatus.REMOVED
					;
			}
		}


		//// 貯蔵
		// 計算値
		// 変化値
		public int Storage
		{
			get
			{
				// storage free process
				if (G.playerService.IsTutorialClear == false) return 0;

				// StorageCapacity is 0 unless Status is AVAILABLE, so a building that is busy or
				// removed holds nothing.
				int cap = this.StorageCapacity;
				if (cap == 0) return 0;

				long currentTime = G.Clock.Now;
				// SetLevel and SetBuildTime move StorageTime to the completion time, so no storage
				// accumulates before then.
				if (currentTime < this.StorageTime) return 0;

				long diff = currentTime - this.StorageTime;
				// This also covers a fill period of 0. Since diff is never negative at this point,
				// the full capacity is returned and the division below is never reached with a
				// zero divisor.
				if (diff >= this.PeriodFillStorage) return cap;

				// The fill is linear and truncated. With cap 1000, a period of 3600 and diff 900:
				// 1000 * 900 / 3600 = 250. The product is computed as a long because diff is a
				// long.
				return (int)(cap * diff / this.PeriodFillStorage);
			}
		}


		//// 貯蔵定数
		// 計算値
		// 変化値
		public int StorageCapacity
		{
			get
			{
				if (this.Status != BuildingStatus.AVAILABLE) return 0;	// 状態が有効でなければ最大貯蔵量を0にする
				return this.StaticStorageCapacity;
			}
		}

		// 静的値
		public int StaticStorageCapacity
		{
			get
			{
				BuildingResourceGainMaster level_master = G.buildingMRepos.GetBuildingResourceGainMaster(this.BuildingClassId, this.Level);
				// A missing gain row means the class stores nothing, and Storage then returns 0
				// early through StorageCapacity.
				return level_master != null ? level_master.pool_amount : 0;				
			}
		}

		public int? NextLevelStorageCapacity
		{
			get
			{
				// Null when the next level has no gain row, which includes the top level.
				BuildingResourceGainMaster next_master = G.buildingMRepos.GetBuildingResourceGainMaster(this.BuildingClassId, this.Level + 1);
				return next_master == null ? default(int?) : next_master.pool_amount;
			}
		}




		//// 生産速度
		// 計算値
		public double StorageSpeedFactor
		{
			// nullは何もしない
			get
			{
				// Buildings without a gain resource type report 0. The null third argument is the
				// same value that PeriodFillStorage and ProducePerHour pass.
				Sisters.ResourceType? gainType = this.BuildingMaster.gain_resource_type;
				if (!gainType.HasValue) return 0;
				return BuildingUtil.GetStorageSpeedFactor(gainType.Value, G.city.TechnologyTree.UnlockedTechnologies, null);
			}
		}

		/// <summary>
		/// ignore_technology is passed through unchanged to BuildingUtil.GetStorageSpeedFactor.
		/// UnlockTechnology compares the results with and without a technology id.
		/// </summary>
		private double getProducePerHour(int level, int? ignore_technology = null)
		{
			Sisters.ResourceType? gainType = this.BuildingMaster.gain_resource_type;
			if (!gainType.HasValue) return 0;

			double speed_factor = BuildingUtil.GetStorageSpeedFactor(gainType.Value, G.city.TechnologyTree.UnlockedTechnologies, ignore_technology);
			return BuildingUtil.ProducePerHourCalculation(this.BuildingClassId, level, speed_factor);
		}

		/// <summary>
		/// Passing true hands this building to PeriodFillStorageCalculation; otherwise it receives
		/// null. Only PeriodStorage passes true.
		/// </summary>
		public int getPeriodFillStorage(int level, int? ignore_technology = null, bool isRemainStorage = false)
		{
			Sisters.ResourceType? gainType = this.BuildingMaster.gain_resource_type;
			if (!gainType.HasValue) return 0;

			double speed_factor = BuildingUtil.GetStorageSpeedFactor(gainType.Value, G.city.TechnologyTree.UnlockedTechnologies, ignore_technology);
			return BuildingUtil.PeriodFillStorageCalculation(this.BuildingClassId, level, speed_factor, isRemainStorage ? this : null);
		}

		//// 時間効率(毎時の生産量)
		// 変化値
		public int ProducePerHour
		{
			get
			{
				// Math.Round uses banker's rounding by default, so a rate of 12.5 becomes 12 and
				// 13.5 becomes 14.
				return (int)Math.Round(this.getProducePerHour(this.Level));
			}
		}

		public int NextLevelProducePerHour
		{
			get
			{
				return (int)Math.Round(this.getProducePerHour(this.Level + 1));
			}
		}

		//// 貯蔵時間
		// 計算値
		// 変化値
		public int PeriodStorage
		{
			get
			{
				return this.getPeriodFillStorage(this.Level, null, true);
			}
		}

		public int PeriodFillStorage
		{
			get
			{
				return this.getPeriodFillStorage(this.Level);
			}
		}


		public int NextLevelPeriodFillStorage
		{
			get
			{
				return this.getPeriodFillStorage(this.Level + 1);
			}
		}

		//// 建物レベル
		public int Level
		{
			get
			{
				// SetLevel stores the target level when a level-up starts, so while time remains
				// the building reports the level below, never under 1. For example, LevelValue 3
				// while raising reads as 2. During the tutorial the remaining time has a floor of
				// 15 unless the level-up was shortened, so the lower value is reported for that
				// whole time.
				return this.RemainingTimeRaiseLevel > 0 ? Math.Max(1, this.LevelValue - 1) : this.LevelValue;
			}
		}



		public int PeriodBuild
		{
			// Construction always uses the level 1 period, whatever LevelValue holds.
			get { return G.buildingMRepos.GetBuildingLevelMaster(this.BuildingClassId, 1).PeriodBuild; }	// 建物構築のため初期レベルを向かせる
		}

		//// 残り時間
		public long RemainingTimeBuild
		{
			get
			{
				if(G.playerService.IsTutorialClear) {
					return Math.Max(0, this.BuildTime - G.Clock.Now);
				} else {
					// During the tutorial the remaining build time never drops below half of the
					// level 1 period, using integer division. A period of 60 gives a floor of 30.
					return Math.Max(PeriodBuild / 2, this.BuildTime - G.Clock.Now);
				}
			}
		}
		public long RemainingTimeRaiseLevel
		{
			get
			{
				if(G.playerService.IsTutorialClear || isShortTimeLevelUpDuringTutorial) {
					return Math.Max(0, this.RaiseLevelTime - G.Clock.Now);
				} else {
					// During the tutorial the remaining level-up time stays at least 15 until
					// ShortenTime sets isShortTimeLevelUpDuringTutorial. This keeps Level and
					// RemainShortenTime in the raising state.
					return Math.Max(15, this.RaiseLevelTime - G.Clock.Now);
				}
			}
		}
		public long RemainingTimeRemove { get { return Math.Max(0, this.RemoveTime - G.Clock.Now); } }



		public double RemainingRatioBuild
		{
			get
			{
				BuildingLevelMaster master = G.buildingMRepos.GetBuildingLevelMaster(this.BuildingClassId, 1);
				// The ratio is taken against the level 1 period, matching PeriodBuild. In double
				// arithmetic a period of 0 gives Infinity, or NaN when the remaining time is also
				// 0. During the tutorial the floor keeps the ratio at 0.5 or more.
				return (double)this.RemainingTimeBuild / master.PeriodBuild;
			}
		}

		public double RemainingRatioRaiseLevel
		{
			get
			{
				BuildingLevelMaster master = this.NextLevelMaster;
				if (master == null) return 0;
				// While raising, Level is the old level, so NextLevelMaster holds the period of
				// the level being built.
				return (double)this.RemainingTimeRaiseLevel / master.PeriodBuild;
			}
		}

		public double RemainingRatioRemove
		{
			get
			{
				// Uses the current level's removal period, the same one Remove used to set
				// RemoveTime.
				return (double)this.RemainingTimeRemove / this.PeriodRemove;
			}
		}

		private long RemainingTimeResourceBonus
		{
			get
			{
				long limit = this.ResourceBonusTimeLimit;
				// An expiry of 0, or no bonus at all, counts as no bonus. Otherwise the result is
				// clamped to 0 once the expiry has passed.
				return limit == 0 ? 0 : Math.Max(0, limit - G.Clock.Now);
			}
		}

		private long ResourceBonusTimeLimit
		{
			get
			{
				return ResourceBonus == null ? 0 : ResourceBonus.expired_at;
			}
		}

		//// ストック
		public ResourceSet? StockerCapacity
		{
			get
			{
				// Null when the class has no stock row at this level. GetStatusRemove calls .Value
				// on this for storehouses.
				BuildingResourceStockMaster current = G.buildingMRepos.GetBuildingResourceStockMaster(this.BuildingClassId, this.Level);
				if (current == null) return null;
				return new ResourceSet(current.food, current.wood, current.stone, current.gold);
			}
		}

		public ResourceSet? NextLevelStockerCapacity
		{
			get
			{
				BuildingResourceStockMaster current = G.buildingMRepos.GetBuildingResourceStockMaster(this.BuildingClassId, this.Level + 1);
				if (current == null) return null;
				return new ResourceSet(current.food, current.wood, current.stone, current.gold);
			}
		}

		public int SoldierCapacity
		{
			get
			{
				// A missing soldier stock row counts as 0 capacity. GetStatusRemove subtracts this
				// from the city total.
				BuildingSoldierStockMaster current = G.buildingMRepos.GetBuildingSoldierStockMaster(this.BuildingClassId, this.Level);
				if (current == null) return 0;
				return current.capacity;
			}
		}

		public int? NextLevelSoldierCapacity
		{
			get
			{
				BuildingSoldierStockMaster next = G.buildingMRepos.GetBuildingSoldierStockMaster(this.BuildingClassId, this.Level + 1);
				if (next == null) return null;
				return next.capacity;
			}
		}

		//// 宝石消費による時間短縮
		public int CostShortenTime { get { return Building.CalculateCostShortenTime(this.RemainShortenTime); } }
		public long RemainShortenTime { get { //将来的なゲームバランスの調整がしやすいように、このプロパティを置いている
				// States other than these three have no timer, so CostShortenTime for them is
				// CalculateCostShortenTime(0), which is 0.
				switch (this.Status) {	// 状態に応じて短縮可能オブジェクトが取得できる型は異なるので注意
					case BuildingStatus.UNDER_CONSTRUCTION: return this.RemainingTimeBuild;
					case BuildingStatus.RAISING_LEVEL: return this.RemainingTimeRaiseLevel;
					case BuildingStatus.REMOVING: return this.RemainingTimeRemove;
					default: return 0;
				}
			}
		}

		// maximum building level
		public int MaxLevel
		{
			get
			{
				// A new BuildingClassData is built on every read.
				return new BuildingClassData(this.BuildingClassId).MaxLevel;
			}
		}

		// Wonder bonus rate
		public int WonderBonusRate
		{
			get
			{
				// Wonder rows are looked up by level only, not by building class.
				BuildingWonderLevelMaster m = G.buildingMRepos.GetBuildingWonderMaster(this.Level);
				return m != null ? m.exp_bonus_rate : 0;
			}
		}

		public int NextLevelWonderBonusRate
		{
			get
			{
				BuildingWonderLevelMaster m = G.buildingMRepos.GetBuildingWonderMaster(this.Level + 1);
				return m != null ? m.exp_bonus_rate : 0;
			}
		}

		public string WonderEffectName
		{
			get {
				BuildingWonderLevelMaster m = G.buildingMRepos.GetBuildingWonderMaster(this.Level);
				return m != null ? m.wonder_effect : string.Empty;
			}
		}

		/// <summary>
		/// Turns a remaining time x into a gem cost with a piecewise-linear curve. Up to a the cost
		/// is p. From a to b it rises from p to q, and from b to c from q to r. Beyond c it keeps
		/// rising along the slope from r toward s over c..d, with no cap at d. Each division rounds
		/// half up by comparing twice the remainder with the divisor. For example, with a=10,
		/// b=110, p=1, q=11 and x=65: 550 / 100 = 5, remainder 50, 50*2 &gt;= 100 adds 1, and
		/// adding p gives 7.
		/// </summary>
		public static int CalculateCostShortenTime(long x)
		{
			int a = G.constant.GEM_VALUE_SEGM_A;
			int b = G.constant.GEM_VALUE_SEGM_B;
			int c = G.constant.GEM_VALUE_SEGM_C;
			int d = G.constant.GEM_VALUE_SEGM_D;
			int p = G.constant.GEM_VALUE_BASE_P;
			int q = G.constant.GEM_VALUE_BASE_Q;
			int r = G.constant.GEM_VALUE_BASE_R;
			int s = G.constant.GEM_VALUE_BASE_S;

			// A time of exactly 0 costs nothing. A negative x matches no branch and reaches the
			// ArgumentException.
			if (x == 0)
				return 0;
			if (0 < x && x <= a)
				return p;
			if (a < x && x <= b) {
				long y = 0;
				// (q - p) is an int and (x - a) a long, so the product is computed as a long
				// before dividing.
				y += (q - p) * (x - a) / (b - a);
				y += (((q - p) * (x - a)) % (b - a)) * 2 >= b - a ? 1 : 0;
				y += p;
				return (int)y;
			}
			if (b < x && x <= c) {
				long y = 0;
				y += (r - q) * (x - b) / (c - b);
				y += (((r - q) * (x - b)) % (c - b)) * 2 >= c - b ? 1 : 0;
				y += q;
				return (int)y;
			}
			if (c < x) {
				long y = 0;
				y += (s - r) * (x - c) / (d - c);
				y += (((s - r) * (x - c)) % (d - c)) * 2 >= d - c ? 1 : 0;
				y += r;
				return (int)y;
			}
			throw new ArgumentException();
		}

		// 建物設定に使用(内部で管理される)
		public void SetLevel(int level_value, long raise_level_time)
		{
			this.LevelValue = level_value;
			this.RaiseLevelTime = raise_level_time;

			this.StorageTime = raise_level_time;
		}
		// reposition用
		private void SetBuildingPosition(int x, int y)
		{
			this.X = x;
			this.Y = y;
		}

		// 建物構築開始の時間を指定
		public void SetBuildTime(long build_time)
		{ 
			this.BuildTime = build_time;
			// Storage starts when construction finishes.
			this.StorageTime = build_time;
		}

		// レベル上昇完了の時間を指定
		public void SetRaiseLevelTime(long raise_level_time)
		{
			this.RaiseLevelTime = raise_level_time;
			// Storage restarts when the level-up completes. ShortenTime relies on this when it
			// passes the current time.
			this.StorageTime = raise_level_time;
		}

		// 収穫 : 状態データおよびマスタデータ参照区間の変更+状態データ変更
		public HarvestStatus GetStatusHarvest()
		{
			// The checks run in a fixed order. A building that is not AVAILABLE, has no storage
			// type, or has a full city pool for its resource cannot be harvested, and these are
			// checked before any bonus.
			if (this.Status != BuildingStatus.AVAILABLE) return HarvestStatus.NOT_AVAILABLE;

			// 収穫可能な資材がない時は収穫できない
			ResourceType type = this.BuildingMaster.StorageType;
			if (type == ResourceType.NONE) return HarvestStatus.IMPOSSIBLE;
			int now = G.city.Resource.GetComponentValue(type);
			int max = G.city.Capacity.GetComponentValue(type);
			if (now >= max) return HarvestStatus.STORAGE_FULL;

			// An active resource bonus is reported before the emptiness check, so a bonus harvest
			// is possible even when Storage is 0.
			if (this.RemainingTimeResourceBonus > 0) return HarvestStatus.RESOURCE_BONUS;		// 回収中
			// A harvest too soon after StorageTime, or with nothing stored, is still allowed
			// (CanHarvest accepts AVAILABLE_HIDDEN). The HIDDEN result only separates it from
			// AVAILABLE_SHOWN.
			if ((G.Clock.Now - this.StorageTime < Constants.HARVEST_HIDDEN_TIME) || this.Storage == 0) return HarvestStatus.AVAILABLE_HIDDEN;	// 演出スキップ

			return HarvestStatus.AVAILABLE_SHOWN;
		}



		/// <summary>
		/// STORAGE_FULL, IMPOSSIBLE and NOT_AVAILABLE all refuse a harvest.
		/// </summary>
		public bool CanHarvest()
		{
			switch (this.GetStatusHarvest()) {
				case HarvestStatus.AVAILABLE_HIDDEN:
				case HarvestStatus.AVAILABLE_SHOWN:
				case HarvestStatus.RESOURCE_BONUS:
					return true;
			}
			return false;
		}


		private int GetFree(ResourceType type)
		{
			int now = G.city.Resource.GetComponentValue(type);
			int max = G.city.Capacity.GetComponentValue(type);
			// Clamped so that a city holding more than its capacity reports 0 free rather than a
			// negative number.
			return Math.Max(0, max - now);
		}

		public double GetRatioFull()
		{
			HarvestStatus status = this.GetStatusHarvest();
			if (status == HarvestStatus.NOT_AVAILABLE
				 || status == HarvestStatus.IMPOSSIBLE) {
				return 0;
			}

			// The same fill period Storage divides by. A zero or negative period reports 0 here
			// instead of full.
			double fullTime = this.PeriodFillStorage;
			if (fullTime <= 0) return 0;

			long passedTime = G.Clock.Now - this.StorageTime;
			if (passedTime < 0) return 0;

			// For example, 900 elapsed over a period of 3600 gives 0.25. The result is capped at 1
			// once storage is full.
			return Math.Min(passedTime / fullTime, 1);
		}


		// 未解放の技術を考慮するようロジックを修正
		private bool IsLockedRaiseLevel()
		{
			// 記念碑には技術による建物制御が存在しないためロック不可
			if (this.BuildingCategory == BuildingCategory.wonder) {
				return false;
			}

			// Walks the technology rows in the order the repository sorts them. A row whose
			// technology is not yet unlocked locks the building. A row whose level limit is above
			// Level unlocks it. A building that passes every row, or has no rows, stays locked.
			// For example, with rows (A, limit 5) and (B, limit 10), A unlocked and B locked:
			// Level 4 returns false, and Level 7 passes A and then hits B, returning true.
			foreach (BuildingTechnologyMaster builidingd_technology_master in G.buildingMRepos.GetSortedBuildingTechnologyMasterList(this.BuildingClassId)) {
				if (!G.technologyTree.IsUnlockedTechnology(builidingd_technology_master.technology_m_id)) {
					return true;
				}
				if (this.Level < builidingd_technology_master.building_level_limit) {
					return false;
				}
			}

			return true;
		}
		private bool IsProduceResourceBuilding()
		{
			switch (this.BuildingCategory) {
				case BuildingCategory.produce_resource_food:
				case BuildingCategory.produce_resource_wood:
				case BuildingCategory.produce_resource_stone:
				case BuildingCategory.produce_resource_gold:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// The checks run in order: busy state, top level, technology lock, then cost, then
		/// overflow.
		/// </summary>
		public RaiseLevelStatus GetStatusRaiseLevel()
		{
			if (this.Status != BuildingStatus.AVAILABLE) return RaiseLevelStatus.NOT_AVAILABLE;
			if (this.CostRaiseLevel == null) return RaiseLevelStatus.MAX_LEVEL;
			if (this.IsLockedRaiseLevel()) return RaiseLevelStatus.LOCKED;
			// When a gem price is set, only VirtualMoney is checked and resources are ignored.
			// Otherwise the resource cost is checked, which during the tutorial is the all-zero
			// set.
			if (this.CostGemRaiseLevel != null && this.CostGemRaiseLevel > 0) {
				if (this.CostGemRaiseLevel != null && G.playerService.VirtualMoney < this.CostGemRaiseLevel) return RaiseLevelStatus.RESOURCE_NOT_ENOUGH;
			} else {
				if (!G.city.HasResource(this.CostRaiseLevel.Value)) return RaiseLevelStatus.RESOURCE_NOT_ENOUGH;
			}
			// A producer whose stored amount would not fit into the city's free space gets
			// RESOURCE_OVERFLOW. CanRaiseLevel and RaiseLevel still accept this status, and
			// RaiseLevel harvests only what fits.
			if (this.IsProduceResourceBuilding() && this.Storage > this.GetFree(this.BuildingMaster.StorageType)) return RaiseLevelStatus.RESOURCE_OVERFLOW;

			return RaiseLevelStatus.AVAILABLE;
		}

		public bool CanRaiseLevel()
		{
			RaiseLevelStatus status = this.GetStatusRaiseLevel();
			return status == RaiseLevelStatus.AVAILABLE || status == RaiseLevelStatus.RESOURCE_OVERFLOW;
		}

		public IList<ICivilization> ExteriorChangeCivilizations { get {
				// Lists the player's civilizations in the PUT_LOCKED_BACK order, leaving out the
				// one the building currently shows.
				return (G.playerCivilization.GetPlayerCivilizationList(CivilizationSortType.PUT_LOCKED_BACK) as List<ICivilization>).FindAll( civ => civ.CivilizationID != this.CivilizationGraphicId);
			} }

		public ExteriorChangeStatus GetStatusExteriorChange()
		{
			// Embassies, expansion objects, wonders and the NULL category never change exterior.
			// Decorations are also refused when the graphic row for their age is shared across
			// civilizations.
			if (this.BuildingCategory == BuildingCategory.NULL || this.BuildingCategory == BuildingCategory.embassy ||
				this.BuildingCategory == BuildingCategory.expand_object || this.BuildingCategory == BuildingCategory.wonder ){
				return ExteriorChangeStatus.NotAvailableBuilding; 
			}
			if (this.Status != BuildingStatus.AVAILABLE) return ExteriorChangeStatus.NotAvailableBuilding;	// 他の事柄が発生している

			var master = G.buildingMRepos.GetBuildingGraphicMaster(BuildingClassId, this.CivilizationAge);
			if(master.civilization_common == true && this.BuildingCategory == BuildingCategory.decoration) {
				return ExteriorChangeStatus.NotAvailableBuilding;
			}
			
			// With a MaxAge of 1 the result is LevelNotEnough, checked before the cost is
			// computed.
			if (G.playerCivilization.MaxAge == 1)	return ExteriorChangeStatus.LevelNotEnough;

			ResourceSet cost = G.city.GetExteriorChangeCost(this);
			if (!G.city.HasResource(cost))	return ExteriorChangeStatus.ResourceNotEnough;

			return ExteriorChangeStatus.Available;
		}
		public bool IsLockedForExteriorChange(int civilizationId) {
			var civ = G.playerCivilization.GetCivilization(civilizationId);

			// A civilization can be chosen only if it is unlocked and has already been selected
			// through the objective service.
			return civ.IsLocked || !G.objectiveService.HasAlreadySelectedCivilization(civilizationId);
		}

		// レベル上限を決めている解放済みの技術
		public ITechnology LevelLimitTechnology {
			get {
				// The cache is keyed on Level alone. It is rebuilt when the level changes or when
				// the last result was null.
				if (prevLevelLimitBuildingLevel == this.Level && levelLimitTechnology != null) {
					return levelLimitTechnology;
				}

				levelLimitTechnology = null;
				int technologyId = -1;
				// Keeps the last technology in the unbroken run of unlocked rows from the start of
				// the sorted list, and stops at the first locked one. If the first row is locked,
				// no technology is found and the result is null.
				foreach (BuildingTechnologyMaster building_technology_master in G.buildingMRepos.GetSortedBuildingTechnologyMasterList(this.BuildingClassId)) {
					if (G.technologyTree.IsUnlockedTechnology(building_technology_master.technology_m_id)) {
						technologyId = building_technology_master.technology_m_id;
					} else {
						break;
					}
				}
				if (technologyId != -1) {
					levelLimitTechnology = G.city.TechnologyTree.GetTechnology(technologyId);
				}
				prevLevelLimitBuildingLevel = this.Level;
				return levelLimitTechnology;
			}
		}

		/// <summary>
		/// Only the four soldier-producing types have a period factor. All other types return 0.
		/// </summary>
		public double SoldierPeriodFactor {
			get {
				switch (this.BuildingType) {
					case global::DataModel.BuildingType.Barracks: return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.militia);
					case global::DataModel.BuildingType.SpearmanTraining: return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.spear_man);
					case global::DataModel.BuildingType.Stable: return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.cavalry);
					case global::DataModel.BuildingType.ArcheryRange: return ProduceSoldierBuilding.GetPeriodFactor(SoldierType.archer);
					default: return 0;
				}
			}
		}

		public double SoldierCostFactor {
			get {
				// The level rate is added to the type's extra factor. The result is 1 minus that
				// sum, clamped at 0, so a sum of 0.15 gives 0.85, and any sum above 1 gives 0.
				int rate = ProduceSoldierBuilding.cost_resource_rate(this.BuildingClassId, this.Level);
				double additionalFactor;
				switch (this.BuildingType) {
					case global::DataModel.BuildingType.Barracks: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.militia) + Permillion.ToRate(rate); break;
					case global::DataModel.BuildingType.SpearmanTraining: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.spear_man) + Permillion.ToRate(rate); break;
					case global::DataModel.BuildingType.Stable: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.cavalry) + Permillion.ToRate(rate); break;
					case global::DataModel.BuildingType.ArcheryRange: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.archer) + Permillion.ToRate(rate); break;
					default: additionalFactor = 0; break;
				}
				return additionalFactor > 1 ? 0 : 1 - additionalFactor;
			}
		}

		public double NextLevelSoldierCostFactor
		{
			get {
				// Falls back to the current factor when no training row exists for the next level.
				// Otherwise the next row's rate is used directly.
				BuildingSoldierTrainingLevelMaster m = G.buildingMRepos.GetBuildingSoldierTrainingLevelMaster(BuildingClassId, this.Level + 1);
				if(m == null) return SoldierCostFactor;
				
				int rate = m.cost_resource_rate;
				double additionalFactor;
				switch(this.BuildingType) {
					case global::DataModel.BuildingType.Barracks: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.militia) + Permillion.ToRate(rate); break;
					case global::DataModel.BuildingType.SpearmanTraining: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.spear_man) + Permillion.ToRate(rate); break;
					case global::DataModel.BuildingType.Stable: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.cavalry) + Permillion.ToRate(rate); break;
					case global::DataModel.BuildingType.ArcheryRange: additionalFactor = ProduceSoldierBuilding.GetCostAdditionalFactor(SoldierType.archer) + Permillion.ToRate(rate); break;
					default: additionalFactor = 0; break;
				}
				return additionalFactor > 1 ? 0 : 1 - additionalFactor;
			}
		}
			

		// 建物削除可否の確認および設定
		public RemoveStatus GetStatusRemove()
		{
			// Refuses removal while the building is being built or removed, or is already removed.
			// A RAISING_LEVEL building may be removed.
			if (this.Status == BuildingStatus.UNDER_CONSTRUCTION || this.Status == BuildingStatus.REMOVING || this.Status == BuildingStatus.REMOVED) return RemoveStatus.NOT_AVAILABLE;	// 他の事柄が発生している
			if (!this.BuildingMaster.destroy_enabled) return RemoveStatus.IMPOSSIBLE;
			// Unless the building is a decoration or an expansion object, the last building of its
			// category cannot be removed.
			if (this.BuildingCategory != BuildingCategory.decoration
				 && this.BuildingCategory != BuildingCategory.expand_object
				 && G.city.CountBuidingByCategory(this.BuildingCategory) <= 1) return RemoveStatus.LAST_ONE;		// 最後の一個である

			var allResource = Enum.GetValues(typeof(ResourceType));

			// 生産兵士Buildingであれば、兵士を訓練中の時は削除できない
			switch (this.BuildingCategory) {
				case BuildingCategory.produce_soldier_militia:
				case BuildingCategory.produce_soldier_spearman:
				case BuildingCategory.produce_soldier_cavalry:
				case BuildingCategory.produce_soldier_archer:
					// Soldier producers cannot be removed while any soldier is still not ready.
					IProduceSoldierBuilding soldierBuilding = G.city.GetProduceSoldierBuilding(BuildingId);
					if (soldierBuilding.NumberNotReady > 0) return RemoveStatus.SOLDIER_TRAINING;
					break;

				case BuildingCategory.pool_resource://Storehouse
					foreach (ResourceType resourceType in allResource) {
						if (resourceType == ResourceType.NONE) continue;

						int now = G.city.Resource.GetComponentValue(resourceType);
						int max = G.city.Capacity.GetComponentValue(resourceType);
						int free = this.StockerCapacity.Value.GetComponentValue(resourceType);

						// Each resource must still fit after this storehouse's stock is taken off
						// the capacity. For example, max 5000, this stock 2000 and 3500 held gives
						// 3500 > 3000, which is an overflow.
						if (now > max - free) return RemoveStatus.RESOURCE_OVERFLOW;
					}
					break;

				case BuildingCategory.pool_soldier://ArmyHousing
					int free2 = G.city.SoldierCapacity - this.SoldierCapacity;
					if (G.city.InclusiveSoldierCount > free2) return RemoveStatus.SOLDIER_OVERFLOW;
					break;

				case BuildingCategory.produce_resource_food:
				case BuildingCategory.produce_resource_wood:
				case BuildingCategory.produce_resource_stone:
				case BuildingCategory.produce_resource_gold:
					foreach (ResourceType resourceType in allResource) {
						if (resourceType == ResourceType.NONE) continue;

						// The same stored amount is tested against every resource type, not only
						// the one the building produces. RESOURCE_DESTROY_CHECK is a warning that
						// CanRemove still accepts.
						int storage = this.Storage;
						int max = G.city.Capacity.GetComponentValue(resourceType);
						int now = G.city.Resource.GetComponentValue(resourceType);

						if (now+storage > max) return RemoveStatus.RESOURCE_DESTROY_CHECK;
					}
					break;
			}

			return RemoveStatus.AVAILABLE;
		}



		// 技術開放メソッド
		public BuildingProductivityChange UnlockTechnology(TechnologyMaster m)
		{
			// Moves StorageTime so that a fill fraction measured against new_fill is re-expressed
			// against old_fill. Storage that is already full under new_fill is set exactly full
			// under old_fill. For example, with diff 1800, new_fill 3600 and old_fill 2400,
			// StorageTime becomes now - 1200, which is half of 2400.
			int new_fill = this.getPeriodFillStorage(this.Level, m.technology_m_id, false);
			int old_fill = this.getPeriodFillStorage(this.Level, null, false);

			if (new_fill != old_fill) {
				long currentTime = G.Clock.Now;
				if (this.Status == BuildingStatus.AVAILABLE) {
					if (currentTime >= this.StorageTime) {
						long diff = currentTime - this.StorageTime;

						if (diff >= new_fill) {
							this.StorageTime = currentTime - old_fill;
						} else {
							this.StorageTime = currentTime - (diff * old_fill / new_fill);
						}

						return new BuildingProductivityChange(this.BuildingId, this.StorageTime);
					}
				}
			}

			// Null means nothing changed. That covers an equal fill period, a building that is not
			// AVAILABLE, and a StorageTime still in the future.
			return null;
		}


		public MoveStatus GetStatusMove(int x, int y)
		{
			// The building's own id is passed so that its current tiles do not count as occupied.
			if (G.city.IsVacant(x, y, this.BuildingMaster, this.BuildingId) == false) return MoveStatus.NOT_VACANT;

			return MoveStatus.AVAILABLE;
		}

		public bool CanMove(int x, int y)
		{
			return this.GetStatusMove(x, y) == MoveStatus.AVAILABLE;
		}

		public bool CanRemove(RemoveStatus status)
		{
			// RESOURCE_DESTROY_CHECK is accepted: the building goes, and Remove harvests whatever
			// fits first.
			return status == RemoveStatus.AVAILABLE || status == RemoveStatus.RESOURCE_DESTROY_CHECK;
		}
		public bool CanRemove()
		{
			return this.CanRemove(this.GetStatusRemove());
		}

		private ResultHarvest HarvestInternal()
		{
			ResourceType type = this.BuildingMaster.StorageType;
			int value;
			long harvestDiffTime = 0;
			// A bonus harvest takes rate/1,000,000 of the capacity, not the accumulated storage.
			// The decimal product is truncated to int and capped at the free space. For example,
			// capacity 1000 at rate 500000 gives 500. The bonus then expires at once, so the next
			// check no longer sees it.
			if (this.GetStatusHarvest() == HarvestStatus.RESOURCE_BONUS) {
				// 回収時消費ストレージ計算(自動回収の場合貯蔵できるリソースは全て消費される)
				decimal ratio = this.StorageCapacity;
				ratio *= this.ResourceBonus.rate / 1000000m;
				value = Math.Min((int)ratio, this.GetFree(type));
				
				G.playerService.Resource += new ResourceSet(type, value);
				this.StorageTime = G.Clock.Now;
				this.ResourceBonus.expired_at = G.Clock.Now;
			} else {
				int storage = this.Storage;
				// Takes only what fits in the city.
				value = Math.Min(storage, this.GetFree(type));
				G.playerService.Resource += new ResourceSet(type, value);

				// Whatever did not fit stays in storage. It is turned back into elapsed time so
				// that Storage reports it again. For example, with storage 800 and 500 free: 300
				// remains, and with a period of 3600 and a pool of 1000 the time is ceil(300 *
				// 3600 / 1000) = 1080, which makes Storage read 300. When nothing was taken,
				// StorageTime is left as it was.
				long resetStorage = storage - value;
				if (value > 0) {
					if (resetStorage <= 0) {
						this.StorageTime = G.Clock.Now;
					} else {
						var gain = G.buildingMRepos.GetBuildingResourceGainMaster(this.BuildingClassId, this.Level);
						harvestDiffTime = (long)Math.Ceiling((double)resetStorage * this.PeriodFillStorage / gain.pool_amount);
						this.StorageTime = G.Clock.Now - harvestDiffTime;
					}
				}
			}

			// The objective is recorded with the amount actually taken, which can be 0.
			G.objectiveService.SetHarvestObjective(type, value);

			return new ResultHarvest(type, value, harvestDiffTime);
		}

		public bool IsReceivableCivExp()
		{			
			// 建物状態 
			if(this.Status != BuildingStatus.AVAILABLE) { return false; }
			// Expansion objects and decorations never give civilization experience, and neither
			// does a building with nothing left to collect.
			if(this.BuildingCategory == BuildingCategory.expand_object || this.BuildingCategory == BuildingCategory.decoration) { return false; }			
			// 文明経験値
			if(this.GetGainCivExp() <= 0) { return false; }			 
			// チュートリアル中は特別処理な上限値を獲得上限値に設定
			if(G.playerService.IsTutorialClear == false) {
				// During the tutorial a one-shot flag decides. It is set by ReceiveCivilizationExp
				// and cleared by ShortenTime.
				return !this.isReceivedCivExpTutorialBuild;
			}
			if(G.playerCivilization.CurrentCivilization.IsMaxLevel) { return false; }

			// 最後の取得時以降 レベルアップ,再建築を行っている場合は再び受け取り可能
			if(this.Data.received_civ_exp_at < this.Data.raised_level_at || this.Data.received_civ_exp_at < this.Data.built_at) {
				return true;
			}
			return false;
		}

		private int GetGainCivExp() {			
			var gainCivExp = 0;
			var r = this.Level;
			// Adds the experience of every level after the last collected one, up to Level. For
			// example, last collected 2 and Level 4 adds levels 3 and 4. If the current level was
			// already collected, the loop does not run and the result is 0.
			var s = this.ReceivedCivExpLevel+1;
			for(var i=s; i <= r; i++) {
				var reward = G.buildingMRepos.GetBuildingLevelMaster(this.BuildingClassId, i);
				gainCivExp += reward.gain_civ_exp;
			}
			//記念碑の施設経験値上昇バフ
			if(G.city.HasActiveWonder()) {
				var wonder = G.city.GetActiveWonder();
				// An active wonder scales the total by its bonus rate, and Math.Ceiling rounds the
				// result up.
				gainCivExp = (int) Math.Ceiling(gainCivExp * Permillion.ToRate(wonder.WonderBonusRate));
			}
			return gainCivExp;
		}

		public ResultHarvest Harvest()
		{
			// The exception message is the name of the refusing HarvestStatus.
			if (!this.CanHarvest()) throw new Exception(this.GetStatusHarvest().ToString());

			ResultHarvest result = this.HarvestInternal();

			// synch with model server	
			G.commandQueue.BuildingHarvest(this.BuildingId, result.RemainingTime, new ResourceSet(result.Type, result.Value).GetData(), false);

			return result;
		}

		public void RaiseLevel()
		{
			// RESOURCE_OVERFLOW is allowed. The harvest below takes what fits, and the rest stays
			// in storage.
			RaiseLevelStatus status = this.GetStatusRaiseLevel();
			if (status != RaiseLevelStatus.AVAILABLE && status != RaiseLevelStatus.RESOURCE_OVERFLOW) throw new Exception(status.ToString());

			ResourceSet resources = new ResourceSet();
			if (this.BuildingMaster.StorageType != ResourceType.NONE) {
				// Harvests before the level changes, so the amount is figured at the old level's
				// capacity and period.
				ResultHarvest result = this.HarvestInternal();
				resources = new ResourceSet(result.Type, result.Value);
			}

			this.StorageTime = G.Clock.Now;

			// Must be read before SetLevel. After the update, Level still reports the old level
			// while raising, but LevelValue has already moved.
			BuildingLevelMaster nextBuildingLevelMaster = this.NextLevelMaster;
			int nextBuildingRaiseLevelTime = 0;

			if (G.playerService.IsTutorialClear) {
				nextBuildingRaiseLevelTime = nextBuildingLevelMaster.PeriodBuild;
			} else {
				// Makes Status report RAISING_LEVEL regardless of the clock until ShortenTime sets
				// the short-time flag.
				this.isDuringTutorialLevelUp = true;
				nextBuildingRaiseLevelTime = Building.TutorialLevelUpPeriodTime;
			}

			// Stores the target level and completion time, and restarts storage at that time.
			this.SetLevel(nextBuildingLevelMaster.building_level, G.Clock.Now + nextBuildingRaiseLevelTime);

			// During the tutorial nothing is consumed, matching the zero CostRaiseLevel shown to
			// the player.
			ResourceSet limit = nextBuildingLevelMaster.CostBuild;
			if (G.playerService.IsTutorialClear == false) {
				limit = new ResourceSet(0, 0, 0, 0);
			}
			G.playerService.ConsumeResource(limit);

			// model sync
			G.commandQueue.BuildingRaiseLevel(this.BuildingId, nextBuildingRaiseLevelTime, resources.GetData(), limit.GetData(), false);
		}

		// 宝石消費レベルアップ
		public void RaiseLevelByGem()
		{
			RaiseLevelStatus status = this.GetStatusRaiseLevel();
			if (status != RaiseLevelStatus.AVAILABLE && status != RaiseLevelStatus.RESOURCE_OVERFLOW)
				throw new Exception(status.ToString());

			BuildingLevelMaster nextBuildingLevelMaster = this.NextLevelMaster;
			// Always uses the master period; the tutorial period is not applied on this path.
			int nextBuildingRaiseLevelTime = nextBuildingLevelMaster.PeriodBuild;
			int? gemCost = this.CostGemRaiseLevel;

			// Null means no next level. The status check above already refuses that case as
			// MAX_LEVEL.
			if (gemCost == null)
				throw new Exception("This is not GEM Building");

			this.SetLevel(nextBuildingLevelMaster.building_level, G.Clock.Now + nextBuildingRaiseLevelTime);
			// Only the gem price is deducted. No harvest is made, and no resources are consumed.
			G.playerService.VirtualMoney -= gemCost.Value;

			G.commandQueue.BuildingRaiseLevelMoney(this.BuildingId, nextBuildingRaiseLevelTime, gemCost.Value, false);
		}



		public void CancelRaiseLevel()
		{
			if (this.Status != BuildingStatus.RAISING_LEVEL) throw new Exception(this.Status.ToString());

			// While raising, Level is the old level, so NextLevelMaster is the level being
			// cancelled, and its build cost is what gets refunded.
			BuildingLevelMaster nextBuildingLevelMaster = this.NextLevelMaster;
			// Sets the stored level back to the working level and makes it complete now. With
			// LevelValue 1, Level is already 1, so the value does not change.
			this.SetLevel(this.Level, G.Clock.Now);

			ResourceSet cost = nextBuildingLevelMaster.CostBuild;
			ResourceSet org = G.playerService.Resource;
			ResourceSet tmp = org+cost;
			ResourceSet cap = G.city.Capacity;
			// The refund is capped per resource at city capacity, and cost becomes the amount
			// actually credited. For example, food 900, a refund of 300 and capacity 1000 credit
			// 100.
			tmp.Set(Math.Min(tmp.Food, cap.Food), Math.Min(tmp.Wood, cap.Wood), Math.Min(tmp.Stone, cap.Stone), Math.Min(tmp.Gold, cap.Gold));
			cost = tmp - org;
			G.playerService.Resource = tmp;

			// model sync
			G.commandQueue.BuildingCancelRaiseLevel(this.BuildingId, cost.GetData(), false);
		}



		public void ChangeExterior(int civilization_m_id)
		{
			// Does nothing when the change is not allowed, instead of throwing.
			if(this.GetStatusExteriorChange() == ExteriorChangeStatus.Available && IsLockedForExteriorChange(civilization_m_id) == false) {
				ResourceSet cost = G.city.GetExteriorChangeCost(this);
				G.playerService.ConsumeResource(cost);
				CivilizationGraphicId = civilization_m_id;
				G.commandQueue.ChangeBuildingExterior(this.BuildingId, civilization_m_id, cost.GetData(), false);	// CommandQueueにAPIリクエスト情報を追加
			}
		}

		// 時代の変更で外装を変更した時に使う(リソースは消費しない)
		public void ChangeExteriorForAgeEvolved(int civilization_m_id) {
			CivilizationGraphicId = civilization_m_id;
			// Sends an empty resource set, so the command records no cost.
			G.commandQueue.ChangeBuildingExterior(this.BuildingId, civilization_m_id, ResourceSet.Empty.GetData(), false);	// CommandQueueにAPIリクエスト情報を追加
		}
		public void Move(int x, int y)
		{
			MoveStatus status = this.GetStatusMove(x, y);
			// The exception message is the refusing MoveStatus.
			if (status != MoveStatus.AVAILABLE) throw new Exception(status.ToString());

			this.SetBuildingPosition(x, y);

			// model sync
			G.commandQueue.BuildingMove(this.BuildingId, x, y, false);
		}

		public void Remove()
		{
			// Runs before GetStatusRemove, which reads G.city.Capacity for the storehouse and army
			// housing checks.
			G.city.ClearCapacity();
			RemoveStatus status = this.GetStatusRemove();
			if (!this.CanRemove(status)) throw new Exception(status.ToString());

			ResourceSet resources = new ResourceSet();
			// Stored resources are harvested before removal only if CanHarvest allows it.
			// Otherwise an empty set is sent.
			if (this.CanHarvest()) {
				ResultHarvest result = this.HarvestInternal();
				resources = new ResourceSet(result.Type, result.Value);
			}

			int remain = this.PeriodRemove;
			// Removal takes the current level's PeriodRemove. StorageTime is reset, so nothing
			// further accumulates.
			this.RemoveTime = G.Clock.Now + remain;
			this.StorageTime = G.Clock.Now;

			// model sync
			G.commandQueue.BuildingRemove(this.BuildingId, remain, resources.GetData(), false);

			// Removes soldiers in production for this building only after the removal command has
			// been queued.
			G.city.RemoveProducingSoldier( this.BuildingId);
		}

		public RemoveExpandStatus GetStatusRemoveExpand(bool removeByMoney)
		{
			// Only expansion objects can use this path. A cost of 0 skips the money or gold check.
			if (this.BuildingCategory != BuildingCategory.expand_object) return RemoveExpandStatus.IMPOSSIBLE;
			if (removeByMoney) {
				if (this.RemoveMoneyCost > 0 && this.RemoveMoneyCost > G.playerService.VirtualMoney)
					return RemoveExpandStatus.NOT_ENOUGH_MONEY;
			} else {
				if (this.RemoveGoldCost > 0 && this.RemoveGoldCost > G.playerService.Gold)
					return RemoveExpandStatus.NOT_ENOUGH_RESOURCE;
			}
			return RemoveExpandStatus.AVAILABLE;
		}

		public void RemoveExpand(bool removeByMoney)
		{
			RemoveExpandStatus status = this.GetStatusRemoveExpand(removeByMoney);
			if (status != RemoveExpandStatus.AVAILABLE) throw new Exception(status.ToString());
			
			// Only the currency that was used gets a non-zero value in the command; the other
			// stays 0.
			int removeGoldCost = 0, removeMoneyCost = 0;
			if (removeByMoney) {
				removeMoneyCost = this.RemoveMoneyCost;
				G.playerService.VirtualMoney -= removeMoneyCost;
			} else {
				removeGoldCost = this.RemoveGoldCost;
				G.playerService.ConsumeResource(new ResourceSet(ResourceType.GOLD, removeGoldCost));
			}

			// An expansion object is removed at once, with no removal period, so Status becomes
			// REMOVED.
			this.RemoveTime = G.Clock.Now;

			G.commandQueue.DestroyExpandObject(this.BuildingId, removeMoneyCost, removeGoldCost, false);

			// Both cost properties read the counter before it is raised here, so this removal was
			// priced at the current row and the next one uses the following row.
			if (this.BuildingMaster.size_x == 1 && this.BuildingMaster.size_y == 1) {
				G.city.OneXOneExpandObjectDestroyedCount++;
			} else if (this.BuildingMaster.size_x == 2 && this.BuildingMaster.size_y == 2) {
				G.city.TwoXTwoExpandObjectDestroyedCount++;
			} else if (this.BuildingMaster.size_x == 4 && this.BuildingMaster.size_y == 4) {
				G.city.FourXFourExpandObjectDestroyedCount++;
			}
		}

		public int RemoveGoldCost { get { CityExpandObjectCostMaster costMaster = this.GetCityExpandObjectCostMaster; return costMaster == null ? 0 : costMaster.cost_gold; } }
		public int RemoveMoneyCost { get { CityExpandObjectCostMaster costMaster = this.GetCityExpandObjectCostMaster; return costMaster == null ? 0 : costMaster.cost_money; } }

        public void CancelRemove()
		{
			G.city.ClearCapacity();

			// Only a building that is currently being removed can cancel. A building that is
			// already REMOVED cannot.
			if (this.Status != BuildingStatus.REMOVING) throw new Exception(this.Status.ToString());

			this.RemoveTime = NOT_REMOVING_TIMESTAMP;
			// Storage starts again from zero, since Remove already harvested what fit.
			this.StorageTime = G.Clock.Now;

			// model sync
			G.commandQueue.BuildingCancelRemove(this.BuildingId, false);
		}

		// 建物構築キャンセルを行う
		public void CancelBuild()
		{
			// The exception message is the current Status name.
			if (this.Status != BuildingStatus.UNDER_CONSTRUCTION) throw new Exception(this.Status.ToString());

			// BuildTime minus the level 1 build period, passed as the time argument to
			// City.GetCostResourceBuild for the refund.
			long restTime = this.BuildTime - G.buildingMRepos.GetBuildingLevelMaster(this.BuildingClassId, 1).PeriodBuild;

			ResourceSet cost = City.GetCostResourceBuild(this.BuildingClassId, restTime);
			ResourceSet org = G.playerService.Resource;
			ResourceSet tmp = org+cost;
			ResourceSet cap = G.city.Capacity;
			// As in CancelRaiseLevel, the refund is capped at capacity and the credited difference
			// is what gets reported.
			tmp.Set(Math.Min(tmp.Food, cap.Food), Math.Min(tmp.Wood, cap.Wood), Math.Min(tmp.Stone, cap.Stone), Math.Min(tmp.Gold, cap.Gold));
			cost = tmp - org;
			G.playerService.Resource = tmp;

			this.RemoveTime = G.Clock.Now;// 撤去のみに変更

			// model sync
			G.commandQueue.BuildingCancelBuild(this.BuildingId, cost.GetData(), false);
		}



		public void ShortenTime()
		{
			G.city.ClearCapacity();

			switch (this.Status) {
				// CostShortenTime reads the remaining time through Status, so it must be computed
				// before SetBuildTime moves the timestamp. Build and level-up shortening are free
				// during the tutorial; removal shortening is not.
				case BuildingStatus.UNDER_CONSTRUCTION:	// 構築時間の短縮は特別なものであるため(RemainTime==BuildTimeさせるなどの処理は許可する)
					int costBuildTime = G.playerService.IsTutorialClear ? this.CostShortenTime : 0;	
					long shortenedBuildTime = this.BuildTime - G.Clock.Now;
					
					G.playerService.VirtualMoney -= costBuildTime;
					// Also restarts storage now through SetBuildTime.
					this.SetBuildTime(G.Clock.Now);

					// model sync
					G.commandQueue.BuildingShortenTimeBuild(this.BuildingId, shortenedBuildTime, costBuildTime, false);
					break;
				case BuildingStatus.RAISING_LEVEL:
					int costLevelTime = G.playerService.IsTutorialClear ? this.CostShortenTime : 0;
					long shortedLevelTime = this.RaiseLevelTime - G.Clock.Now;

					G.playerService.VirtualMoney -= costLevelTime;
					this.SetRaiseLevelTime(G.Clock.Now);

					// model sync
					G.commandQueue.BuildingShortenTimeRaiseLevel(this.BuildingId, shortedLevelTime, costLevelTime, false);
					break;
				case BuildingStatus.REMOVING:
					// Removal shortening is charged even during the tutorial.
					int costRemoveTime = this.CostShortenTime;
					long shortenedRemoveTime = this.RemoveTime - G.Clock.Now;

					G.playerService.VirtualMoney -= costRemoveTime;
					this.RemoveTime = G.Clock.Now;

					// model sync
					G.commandQueue.BuildingShortenTimeRemove(this.BuildingId, shortenedRemoveTime, costRemoveTime, false);
					break;
				// Only the three timed states can be shortened.
				default: throw new Exception("invalid building status");
			}

			// Status is read again after the timestamps move. During the tutorial the forced-state
			// flags are still unset here, so Status still reports the tutorial state, and the
			// right short-time flag is set. Shortening also clears the tutorial experience flag,
			// so experience can be collected again.
			if (!G.playerService.IsTutorialClear) {
				if (this.Status == BuildingStatus.UNDER_CONSTRUCTION) {
					this.isShortTimeBuildDuringTutorial = true;
				}
				else if (this.Status == BuildingStatus.RAISING_LEVEL) {
					this.isShortTimeLevelUpDuringTutorial = true;
				}
				this.isReceivedCivExpTutorialBuild = false;
			}
		}

		public ResultCivilzationExp ReceiveCivilizationExp()
		{			
			var playerCivilization = G.playerCivilization;
			int initExperience = playerCivilization.CurrentCivilization.Exp;
			// Computed before ReceivedCivExpLevel is updated. Afterwards the same call would only
			// count levels above the current one.
			int gainExperience = this.GetGainCivExp();
			int initLevel = playerCivilization.CurrentCivilization.Level;

			playerCivilization.CurrentCivilization.AddCivilizationExp(gainExperience);
			var result = new ResultCivilzationExp(playerCivilization.CurrentCivilization.CivilizationID, gainExperience, initExperience, initLevel, playerCivilization.CurrentCivilization.Level);

			// Recording the time and level here is what IsReceivableCivExp and GetGainCivExp
			// compare against on the next collection.
			this.ReceivedCivExpTime = G.Clock.Now;
			this.ReceivedCivExpLevel = this.Level;

			G.commandQueue.BuildingReceiveCivilizationExp(this.BuildingId, gainExperience, result.IsLevelUp, playerCivilization.CurrentCivilization.Level, playerCivilization.CurrentCivilization.CivilizationID, false);

			if (G.playerService.IsTutorialClear == false) {
				this.isReceivedCivExpTutorialBuild = true;
			}

			return result;
		}


		public void ResetTime()
		{
			// Restarts the running tutorial timer. The last queued command must be the one that
			// started it.
			if (this.IsDuringTutorialBuild == false) {
				throw new Exception("must be tutorial");
			}
			InteriorCommand lastCommand = G.commandQueue.GetLastCommand();
			if (lastCommand == null) {
				throw new Exception("last command does not exist");
			}
			switch (Status) {
				case BuildingStatus.UNDER_CONSTRUCTION:
					if (lastCommand.code != CommandCode.city_build) {
						throw new Exception("last command must be city_build");
					}
					SetBuildTime(G.Clock.Now + this.PeriodBuild);
					break;
				case BuildingStatus.RAISING_LEVEL:
					if (lastCommand.code != CommandCode.building_raise_level) {
						throw new Exception("last command must be building_raise_level");
					}
					// During the tutorial PeriodRaiseLevel returns the tutorial constant, so
					// .Value has a value.
					SetRaiseLevelTime(G.Clock.Now + this.PeriodRaiseLevel.Value);
					break;
			}
			// The last command's execution time is moved to now even when Status matched neither
			// case and no timer was reset.
			lastCommand.executed_at = G.Clock.Now;			
		}
	}
}
