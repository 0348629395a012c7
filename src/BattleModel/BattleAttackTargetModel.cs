using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleModel
{
	/// <summary>
	/// 攻撃対象リスト
	/// The targets one model means to attack, first target first. Entries hold only the model key;
	/// where the model has gone the battalion's found-object record stands in for it.
	/// </summary>
	public class BattleAttackTargetModel : IEnumerable<BattleAttackTargetModel.TargetInfo>
	{
		public class TargetInfo
		{
			private readonly BattleBasicModel owner;

			public TargetInfo(BattleBasicModel owner, string modelKey)
			{
				this.owner = owner;
				ModelKey = modelKey;
			}

			public string ModelKey { get; private set; }

			/// <summary>
			/// The live model; null once it has been removed.
			/// </summary>
			public BattleBasicModel ModelData { get { return BattleBasicModel.Get(ModelKey); } }

			/// <summary>
			/// Whether the owner's group sees the target now: buildings by their whole area,
			/// units by their position.
			/// </summary>
			public bool InEyesight
			{
				get
				{
					BattleBasicModel model = ModelData;
					if (model == null)
					{
						var record = Record;
						return record != null && record.InEyesight;
					}
					var building = model as BattleBuildingModel;
					return building != null ? building.IsAbsoluteWithinEyesight(owner.GroupId) : model.IsWithinEyesight(owner.GroupId);
				}
			}

			public Vector3 CenterPosition
			{
				get
				{
					BattleBasicModel model = ModelData;
					if (model != null)
					{
						return model.CenterPosition;
					}
					var record = Record;
					return record != null ? record.CenterPosition : owner.CenterPosition;
				}
			}

			public float UnwalkableRadius
			{
				get
				{
					BattleBasicModel model = ModelData;
					if (model != null)
					{
						return model.UnwalkableRadius;
					}
					var record = Record;
					return record != null ? record.UnwalkableRadius : 0f;
				}
			}

			private BattleFoundObjectRecordModel.RecordInfo Record
			{
				get
				{
					var battalion = BattleBattalionModel.Get(owner.GroupId);
					return battalion == null ? null : battalion.FoundObjectRecordModel.GetRecord(ModelKey);
				}
			}
		}

		private readonly BattleBasicModel owner;
		private readonly List<TargetInfo> targets = new List<TargetInfo>();

		public BattleAttackTargetModel(BattleBasicModel owner)
		{
			this.owner = owner;
		}

		public int Count { get { return targets.Count; } }

		public TargetInfo this[int index] { get { return targets[index]; } }

		public void Add(string modelKey)
		{
			targets.Add(new TargetInfo(owner, modelKey));
		}

		public void Clear()
		{
			targets.Clear();
		}

		public List<TargetInfo> FindAll(Predicate<TargetInfo> match)
		{
			return targets.FindAll(match);
		}

		public IEnumerator<TargetInfo> GetEnumerator()
		{
			return targets.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Replaces the list with the living targets of the group type (relative to the owner)
		/// that pass the filters and that the owner's group sees, plus the enemy buildings its
		/// battalion has found before; a building owner takes only those within its attack range.
		/// They are sorted by the priority in the given order; a multiple attacker keeps them all,
		/// any other model the first. After a failed path search the current first target is
		/// passed over while another exists. Returns whether any target was picked.
		/// </summary>
		public bool PickupAttackTargets(BattleAIDefine.Order order, BattleAIDefine.AttackPriority priority,
			List<BattleAIDefine.AttackTargetFilter> filters, BattleAIDefine.AttackTargetGroupType groupType, bool isPathfindError)
		{
			string failedKey = isPathfindError && targets.Count > 0 ? targets[0].ModelKey : null;

			var candidates = new List<BattleBasicModel>();
			AddCandidates(BattleBuildingModel.BuildingModels, candidates, filters, groupType);
			AddCandidates(BattleHeroModel.HeroModels, candidates, filters, groupType);
			AddCandidates(BattleWeaponModel.WeaponModels, candidates, filters, groupType);
			AddRecordedBuildings(candidates, filters, groupType);

			if (failedKey != null && candidates.Count > 1)
			{
				candidates.RemoveAll(c => c.ModelKey == failedKey);
			}

			candidates.Sort((a, b) =>
			{
				int result = GetPriorityValue(a, priority).CompareTo(GetPriorityValue(b, priority));
				return order == BattleAIDefine.Order.descend ? -result : result;
			});

			targets.Clear();
			for (int i = 0, count = candidates.Count; i < count; i++)
			{
				Add(candidates[i].ModelKey);
				if (!owner.IsMultipleAttack())
				{
					break;
				}
			}
			return targets.Count > 0;
		}

		private void AddCandidates<T>(List<T> models, List<BattleBasicModel> list, List<BattleAIDefine.AttackTargetFilter> filters,
			BattleAIDefine.AttackTargetGroupType groupType) where T : BattleBasicModel
		{
			for (int i = 0, count = models.Count; i < count; i++)
			{
				BattleBasicModel model = models[i];
				if (model == null || model == owner || !IsCandidate(model, filters, groupType))
				{
					continue;
				}
				var building = model as BattleBuildingModel;
				if (building != null)
				{
					if (building.IsBreakeage() || !building.IsAbsoluteWithinEyesight(owner.GroupId))
					{
						continue;
					}
				}
				else if (!((BattleMilitaryModel)model).IsSortying() || !model.IsWithinEyesight(owner.GroupId))
				{
					continue;
				}
				list.Add(model);
			}
		}

		/// <summary>
		/// Enemy buildings out of sight that the owner's battalion remembers.
		/// </summary>
		private void AddRecordedBuildings(List<BattleBasicModel> list, List<BattleAIDefine.AttackTargetFilter> filters, BattleAIDefine.AttackTargetGroupType groupType)
		{
			var battalion = BattleBattalionModel.Get(owner.GroupId);
			if (battalion == null || battalion.FoundObjectRecordModel == null)
			{
				return;
			}
			foreach (var record in battalion.FoundObjectRecordModel.RecordList)
			{
				if (record.IsRemove || !record.IsBuilding || record.InEyesight)
				{
					continue;
				}
				var building = BattleBasicModel.Get(record.ModelKey) as BattleBuildingModel;
				if (building == null || building.IsBreakeage() || list.Contains(building) || !IsCandidate(building, filters, groupType))
				{
					continue;
				}
				list.Add(building);
			}
		}

		private bool IsCandidate(BattleBasicModel model, List<BattleAIDefine.AttackTargetFilter> filters, BattleAIDefine.AttackTargetGroupType groupType)
		{
			bool sameGroup = model.IsSameGroup(owner.GroupId);
			if ((groupType == BattleAIDefine.AttackTargetGroupType.enemy && sameGroup)
				|| (groupType == BattleAIDefine.AttackTargetGroupType.player && !sameGroup))
			{
				return false;
			}
			if (model.ParameterModel.IsDead || !model.IsTargetOfAttack() || !owner.IsAttackTarget(model) || !IsFiltered(model, filters))
			{
				return false;
			}
			// A building cannot go after a target; it takes only what it can already reach.
			if (owner is BattleBuildingModel && !owner.CheckDistance(model.ModelKey, owner.ModelMaxAttackRange))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// No filter lets every model through; buildingAll every building.
		/// </summary>
		private static bool IsFiltered(BattleBasicModel model, List<BattleAIDefine.AttackTargetFilter> filters)
		{
			if (filters == null || filters.Count == 0)
			{
				return true;
			}
			var building = model as BattleBuildingModel;
			if (building == null)
			{
				return (model is BattleHeroModel && filters.Contains(BattleAIDefine.AttackTargetFilter.hero))
					|| (model is BattleWeaponModel && filters.Contains(BattleAIDefine.AttackTargetFilter.weapon));
			}
			for (int i = 0, count = filters.Count; i < count; i++)
			{
				switch (filters[i])
				{
					case BattleAIDefine.AttackTargetFilter.buildingAll: return true;
					case BattleAIDefine.AttackTargetFilter.garrison: if (model is BattleGarrisonModel) return true; break;
					case BattleAIDefine.AttackTargetFilter.watchtower: if (model is BattleWatchTowerModel) return true; break;
					case BattleAIDefine.AttackTargetFilter.frontline: if (model is BattleFrontlineBaseModel) return true; break;
					case BattleAIDefine.AttackTargetFilter.siegeworkshop: if (model is BattleWorkshopModel) return true; break;
					case BattleAIDefine.AttackTargetFilter.resourcebuilding: if (model is BattleResourceBuildingModel) return true; break;
					case BattleAIDefine.AttackTargetFilter.constructionBuilding: if (building.IsConstruction()) return true; break;
				}
			}
			return false;
		}

		/// <summary>
		/// Ascending order puts the lowest value first: least HP, weakest attack, nearest, and
		/// for antiRate the target the owner is worst against.
		/// </summary>
		private double GetPriorityValue(BattleBasicModel model, BattleAIDefine.AttackPriority priority)
		{
			switch (priority)
			{
				case BattleAIDefine.AttackPriority.hp:
					return model.ParameterModel.HP;
				case BattleAIDefine.AttackPriority.attack:
					return model.ParameterModel.AttackScore();
				case BattleAIDefine.AttackPriority.antiRate:
					switch (owner.CompareAnti(model))
					{
						case BattleBasicModel.AntiCompare.High: return 2;
						case BattleBasicModel.AntiCompare.Risky: return 1;
						case BattleBasicModel.AntiCompare.Low: return -1;
						default: return 0;
					}
				default:
					return (model.CenterPosition - owner.CenterPosition).sqrMagnitude;
			}
		}
	}
}
