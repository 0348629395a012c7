/*
 * A resource building that periodically sends harvesters toward the nearest harvestable resource
 * land, and keeps a static registry of live instances. The constructor registers the instance and
 * reads the first delay, repeat interval and cap from constants. Step counts the delay down while
 * the building is complete and alive. SpawnHarvester then either sends a network create command
 * (sync battles, player group only) or issues a local sortie command. Initialize clears the
 * registry between battles, and RemoveModels drops the instance from it.
 */
using UnityEngine;

using BattleModel;

using System.Collections.Generic;

using Battle;
using DataModel;

namespace BattleModel
{
	public class BattleResourceBuildingModel : BattleBuildingModel
	{
		float harvesterSpawnInterval;
		float harvesterSpawnIntervalCounter;
		/// <summary>
		/// This caps the harvesters counted as out. SetHarvesterReturned lowers the count so
		/// another can spawn.
		/// </summary>
		readonly int harvesterSpawnCountMax;
		int harvesterSpawnCount;

		static List<BattleResourceBuildingModel> resourceBuildings = new List<BattleResourceBuildingModel>();
		public static List<BattleResourceBuildingModel> ResourceBuildings { get { return resourceBuildings; } }

		public BattleResourceBuildingModel(int aGroupId, int aMasterId, Vector3 buildPosition, bool aInitialPlacement = false, string modelKey = null)
			: base(aGroupId, aMasterId, buildPosition, aInitialPlacement, modelKey)
		{
			resourceBuildings.Add(this);

			// The first spawn waits BATTLE_WORKER_FIRST_INTERVAL and later ones wait
			// BATTLE_WORKER_INTERVAL. Both are converted with Permillion.ToRate.
			harvesterSpawnIntervalCounter = (float)Permillion.ToRate(Model.Instance.D.Constant.BATTLE_WORKER_FIRST_INTERVAL);
			harvesterSpawnInterval = (float)Permillion.ToRate(Model.Instance.D.Constant.BATTLE_WORKER_INTERVAL);
			harvesterSpawnCountMax = Model.Instance.D.Constant.BATTLE_WORKER_AMOUNT;
			harvesterSpawnCount = 0;
		}

		/// <summary>初期化</summary>
		public static void Initialize()
		{
			resourceBuildings.Clear();
		}

		/// <summary>一番近い資源マスを取得する</summary>
		public BattleResourceLandModel GetNearResourceLand(int filterRangeSqr = 0)
		{
			BattleResourceLandModel nearResourceLand = null;
			float nearResourceLandSqr = float.MaxValue;

			for (int i = 0, max = BattleResourceLandModel.ResourceLands.Count; i < max; i++)
			{
				BattleResourceLandModel resourceLand = BattleResourceLandModel.ResourceLands[i];
				float sqrMagnitude = Vector3.SqrMagnitude(resourceLand.CenterPosition - CenterPosition);
				// A positive filterRangeSqr limits the search to lands within that squared
				// distance, and 0 means no limit. Unharvestable lands are skipped, and null is
				// returned when none qualify.
				if (filterRangeSqr > 0 && sqrMagnitude > filterRangeSqr) { continue; }
				if (resourceLand.CanHarvest && nearResourceLandSqr > sqrMagnitude)
				{
					nearResourceLandSqr = sqrMagnitude;
					nearResourceLand = resourceLand;
				}
			}

			return nearResourceLand;
		}

		/// <summary>
		/// ハーベスターがスポーンしてすぐ死んだときなど、発行済みのコマンドをしないをする場合に使用する
		/// </summary>
		public void SetHarvesterReturned()
		{
			// Clamping at zero stops extra calls from pushing the count negative, which would
			// allow more harvesters than the cap.
			harvesterSpawnCount--;
			if (harvesterSpawnCount < 0)
			{
				harvesterSpawnCount = 0;
			}
		}
		
		protected override void Step(float elapsedTime)
		{
			base.Step(elapsedTime);
			if (IsCompletion() && !ParameterModel.IsDead)
			{
				harvesterSpawnIntervalCounter -= elapsedTime;
				// The counter is reset only when SpawnHarvester actually spawns. While the
				// building is at the cap or no land exists, the counter stays at or below zero and
				// a spawn is retried every step.
				if(harvesterSpawnIntervalCounter <= 0)
				{
					SpawnHarvester();
				}
			}
		}

		protected override void RemoveModels()
		{
			base.RemoveModels();
			resourceBuildings.Remove(this);
		}

		public override void Damaged(BattleBasicModel attacker, int damage)
		{
			// 90000 is 300 squared, so only a harvestable land within 300 units is flagged as in
			// danger for this group, marked as damaged.
			BattleResourceLandModel nearResourceLand = GetNearResourceLand(90000);
			if (nearResourceLand != null) { nearResourceLand.UpdateDanger(GroupId, CenterPosition, true); }
			base.Damaged(attacker, damage);
		}

		/// <summary>ハーベスターをスポーンする</summary>
		void SpawnHarvester()
		{
			if (harvesterSpawnCount >= harvesterSpawnCountMax) { return; }
			BattleResourceLandModel nearResourceLand = GetNearResourceLand();
			if (nearResourceLand == null) { return; }
			// The count and timer advance on every client, even though in sync battles only the
			// player's group sends the create command.
			if (BattleCondition.IsSync)
			{
				if (IsPlayerGroup())
				{
					BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateHarvest(GroupId, CreateModelKey(GroupId), ModelKey, nearResourceLand.ModelKey);
				}
			}
			else
			{
				new HarvesterSortieCommand(GroupId, ModelKey, nearResourceLand.ModelKey);
			}
			harvesterSpawnIntervalCounter = harvesterSpawnInterval;
			harvesterSpawnCount++;
		}
	}
}
