using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
	/// <summary>
	/// The soldier training of one soldier-producing building (the city holds one for each). A
	/// batch is the stored PersonSoldierProduce: remaining_number soldiers of one type still in
	/// the building, the last of them ready at ready_at, one every period seconds; the cost per
	/// soldier is kept for the refund. Ready soldiers move to the city's pool in DecrementNumber.
	/// </summary>
	public class ProduceSoldierBuilding : IProduceSoldierBuilding
	{
		private PersonSoldierProduce data;

		public ProduceSoldierBuilding(Building building, PersonSoldierProduce data)
		{
			this.Building = building;
			this.data = data;
		}

		public Building Building { get; private set; }
		public int BuildingId { get { return Building.BuildingId; } }
		public int BuildingClassId { get { return Building.BuildingClassId; } }
		public PersonSoldierProduce Data { get { return data; } }

		public int SoldierTypeId { get { return data != null ? data.soldier_m_id : 0; } }
		public int Number { get { return data != null ? data.remaining_number : 0; } }

		public long ReadyTime
		{
			get { return data != null ? data.ready_at : 0; }
			set { if (data != null) data.ready_at = value; }
		}

		public long RemainingTimeTotal { get { return data == null || data.remaining_number <= 0 ? 0 : Math.Max(0, data.ready_at - G.Clock.Now); } }

		public int NumberNotReady
		{
			get
			{
				if (data == null || data.period <= 0) return 0;
				long remaining = RemainingTimeTotal;
				return (int)Math.Min(data.remaining_number, (remaining + data.period - 1) / data.period);
			}
		}

		// 次の一人が揃うまで
		public long RemainingTimeReady
		{
			get
			{
				long remaining = RemainingTimeTotal;
				return remaining <= 0 ? 0 : (remaining - 1) % data.period + 1;
			}
		}

		public double RemainingRatioReady { get { int period = GetPeriod(); return period <= 0 ? 0 : (double)RemainingTimeReady / period; } }

		public int LimitTraining { get { return GetLimitTraining(Building.Level) ?? 0; } }
		public int? NextLevelLimitTraining { get { return GetLimitTraining(Building.Level + 1); } }

		private int? GetLimitTraining(int level)
		{
			BuildingSoldierTrainingLevelMaster m = G.buildingMRepos.GetBuildingSoldierTrainingLevelMaster(BuildingClassId, level);
			return m != null ? m.simultaneously_training_count : default(int?);
		}

		/// <summary>
		/// What may still be added now: the building's limit less the soldiers in training, and no
		/// more than the soldier pool has room for.
		/// </summary>
		public int MaxNumberTraining { get { return Math.Max(0, Math.Min(LimitTraining - NumberNotReady, G.city.SoldierPoolVacancy)); } }

		public int GetPeriod() { return data != null && data.remaining_number > 0 ? data.period : 0; }
		public int GetPeriod(int soldierTypeId) { return GetPeriod(BuildingClassId, soldierTypeId); }
		public ResourceSet GetCost() { return GetCost(SoldierTypeId); }
		public ResourceSet GetCost(int soldierTypeId) { return GetCost(BuildingClassId, Building.Level, soldierTypeId, true); }

		public int CostShortenTime { get { return Building.CalculateCostShortenTime(RemainingTimeTotal); } }

		/// <summary>
		/// The soldiers of this building class whose technology is unlocked.
		/// </summary>
		public List<int> GetAvailableSoldierClassIds()
		{
			return GetAvailableSoldierClassIds(BuildingClassId);
		}

		public static List<int> GetAvailableSoldierClassIds(int buildingClassId)
		{
			var ids = new List<int>();
			foreach (BuildingSoldierTrainingTypeMaster m in G.buildingMRepos.GetBuildingSoldierTrainingTypeMasterList(buildingClassId))
			{
				BattleSoldierMaster soldier = G.unitMRepos.GetBattleSoldierMaster(m.battle_soldier_m_id);
				if (soldier == null) continue;
				if (soldier.required_technology_m_id == 0 || G.technologyTree.IsUnlockedTechnology(soldier.required_technology_m_id))
				{
					ids.Add(m.battle_soldier_m_id);
				}
			}
			ids.Sort();
			return ids;
		}

		/// <summary>
		/// Adds number soldiers of the type behind those already in training; a building trains one
		/// type at a time. The cost is paid now (nothing before the tutorial is cleared).
		/// </summary>
		public void StartTraining(int soldierTypeId, int number)
		{
			DecrementNumber(0);
			if (number <= 0) throw new Exception("invalid number");
			if (NumberNotReady > 0 && SoldierTypeId != soldierTypeId) throw new Exception("training another soldier");
			if (!GetAvailableSoldierClassIds().Contains(soldierTypeId)) throw new Exception("soldier not available");
			if (NumberNotReady + number > LimitTraining || number > G.city.SoldierPoolVacancy) throw new Exception("over capacity");

			ResourceSet unitCost = G.playerService.IsTutorialClear ? GetCost(soldierTypeId) : ResourceSet.Empty;
			ResourceSet cost = unitCost * number;
			G.playerService.ConsumeResource(cost);

			int period = GetPeriod(soldierTypeId);
			long start = Math.Max(G.Clock.Now, RemainingTimeTotal > 0 ? data.ready_at : 0);
			int remaining = NumberNotReady;
			data = new PersonSoldierProduce(BuildingId, soldierTypeId, remaining + number, remaining + number, start + (long)period * number,
				unitCost.Food, unitCost.Wood, unitCost.Stone, unitCost.Gold, period);
			G.city.ClearCapacity();

			G.commandQueue.ProduceSoldierStartTraining(BuildingId, soldierTypeId, period, data.ready_at, number, cost.GetData(), false);
		}

		/// <summary>
		/// Drops the soldiers not yet ready and gives back what they cost, as far as the storage
		/// holds it.
		/// </summary>
		public void StopTraining()
		{
			DecrementNumber(0);
			int removed = NumberNotReady;
			if (removed <= 0) return;

			ResourceSet org = G.playerService.Resource;
			ResourceSet tmp = org + new ResourceSet(data.food, data.wood, data.stone, data.gold) * removed;
			ResourceSet cap = G.city.Capacity;
			tmp = ResourceSet.min(tmp, ResourceSet.max(cap, org));
			G.playerService.Resource = tmp;

			int soldierTypeId = data.soldier_m_id;
			data.remaining_number = 0;
			data.ready_at = G.Clock.Now;
			G.commandQueue.ProduceSoldierStopTraining(BuildingId, soldierTypeId, removed, (tmp - org).GetData(), false);
		}

		public void ShortenTime()
		{
			long shorten = RemainingTimeTotal;
			if (shorten <= 0) return;
			int cost = G.playerService.IsTutorialClear ? CostShortenTime : 0;
			G.playerService.VirtualMoney -= cost;
			data.ready_at = G.Clock.Now;
			G.commandQueue.ProduceSoldierShortenTime(cost, BuildingId, shorten, data.soldier_m_id, false);
			DecrementNumber(shorten);
		}

		/// <summary>
		/// Restarts the batch from now (the tutorial does this when its training starts) and moves
		/// the queued start command to the same moment.
		/// </summary>
		public void ResetStartTrainingTime()
		{
			if (data == null || data.remaining_number <= 0) return;
			data.ready_at = G.Clock.Now + (long)data.period * data.remaining_number;
			InteriorCommand last = G.commandQueue.GetLastCommand();
			if (last != null && last.code == CommandCode.produce_soldier_start_training)
			{
				last.executed_at = G.Clock.Now;
				last.result["ready_time"] = data.ready_at;
			}
		}

		/// <summary>
		/// Moves the soldiers that are ready into the city's pool and reports them to the server
		/// and the objectives with the time each was done; soldiers made ready by a shortening of
		/// shortenTime count as done now.
		/// </summary>
		public void DecrementNumber(long shortenTime = 0)
		{
			if (data == null || data.remaining_number <= 0) return;
			int ready = data.remaining_number - NumberNotReady;
			if (ready <= 0) return;

			long now = G.Clock.Now;
			var trainingAt = new List<long>();
			for (int i = 0; i < ready; i++)
			{
				long at = data.ready_at - (long)data.period * (data.remaining_number - 1 - i);
				trainingAt.Add(at > now - shortenTime ? now : at);
			}
			data.remaining_number -= ready;
			G.city.AddSoldiersInPool(data.soldier_m_id, ready);
			G.commandQueue.ProduceSoldierTrainingCounter(BuildingId, data.soldier_m_id, ready, trainingAt, false);
			G.objectiveService.SetIncreaseProduceSoldierObjective(data.soldier_m_id, ready, trainingAt);
		}

		#region master calculations
		/// <summary>
		/// Training period of one soldier in a building class, shortened by the unlocked
		/// technologies for the soldier's type; rounded up to whole seconds.
		/// </summary>
		public static int GetPeriod(int buildingClassId, int soldierTypeId)
		{
			BuildingSoldierTrainingTypeMaster m = G.buildingMRepos.GetBuildingSoldierTrainingTypeMaster(buildingClassId, soldierTypeId);
			BattleSoldierMaster soldier = G.unitMRepos.GetBattleSoldierMaster(soldierTypeId);
			if (m == null || soldier == null) return 0;
			return (int)Math.Ceiling(m.period_produce_sec * GetPeriodFactor(soldier.soldier_type));
		}

		/// <summary>
		/// Period multiplier from the unlocked technologies: 1 less the summed reductions, never
		/// below 0.
		/// </summary>
		public static double GetPeriodFactor(SoldierType type)
		{
			int rate = G.technologyMRepos.GetTechnologyInteriorSoldierTimeMastersBySoldierId(type)
				.Where(t => G.technologyTree.IsUnlockedTechnology(t.technology_m_id)).Sum(t => t.effect_rate);
			return Math.Max(0, 1 - Permillion.ToRate(rate));
		}

		/// <summary>
		/// Cost reduction from the unlocked technologies (0.1 for 100000 per million).
		/// </summary>
		public static double GetCostAdditionalFactor(SoldierType type)
		{
			int rate = G.technologyMRepos.GetTechnologyInteriorSoldierCostMasterBySoldierId(type)
				.Where(t => G.technologyTree.IsUnlockedTechnology(t.technology_m_id)).Sum(t => t.effect_rate);
			return Permillion.ToRate(rate);
		}

		public static int cost_resource_rate(int buildingClassId, int level)
		{
			BuildingSoldierTrainingLevelMaster m = G.buildingMRepos.GetBuildingSoldierTrainingLevelMaster(buildingClassId, level);
			return m != null ? m.cost_resource_rate : 0;
		}

		/// <summary>
		/// Cost of one soldier: the training master's cost, lowered by the building level's rate
		/// and (with honorTech) the technologies, and raised by the unique-soldier penalty when the
		/// soldier's technology belongs to other civilizations only.
		/// </summary>
		public static ResourceSet GetCost(int buildingClassId, int level, int soldierTypeId, bool honorTech = true)
		{
			BuildingSoldierTrainingTypeMaster m = G.buildingMRepos.GetBuildingSoldierTrainingTypeMaster(buildingClassId, soldierTypeId);
			BattleSoldierMaster soldier = G.unitMRepos.GetBattleSoldierMaster(soldierTypeId);
			if (m == null || soldier == null) return ResourceSet.Empty;
			double reduction = Permillion.ToRate(cost_resource_rate(buildingClassId, level));
			if (honorTech) reduction += GetCostAdditionalFactor(soldier.soldier_type);
			double factor = reduction > 1 ? 0 : 1 - reduction;
			if (soldier.required_technology_m_id != 0)
			{
				ITechnology tech = G.technologyTree.GetTechnology(soldier.required_technology_m_id);
				if (tech != null && !tech.BelongsToCivilizations.Contains(G.playerCivilization.CurrentCivilization.CivilizationID))
				{
					factor *= Permillion.ToRate(G.constant.COST_PENALTY_COEFFICIENT_UNIQUE_SOLDIER);
				}
			}
			return new ResourceSet(m.cost_food, m.cost_wood, m.cost_stone, m.cost_gold) * factor;
		}
		#endregion
	}
}
