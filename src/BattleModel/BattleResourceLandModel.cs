/*
 * Resource lands are harvestable map cells with a finite amount. The class keeps a static
 * registry, spawns new lands at random free placements, and tracks whether each side's land is in
 * danger. When a land is removed, OnRemove queues a respawn delay in productionList. Update counts
 * that delay down and calls DeployRandom, which picks a free placement clear of buildings and
 * issues a spawn command, either locally or over the network. In sync battles only the master
 * client runs spawning. ReduceResource drains a land and removes it once it is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using Battle;
using DataModel;

namespace BattleModel
{
	public class BattleResourceLandModel : BattleBasicModel
	{
		bool isInitialLocated;

		/// <summary>
		/// Danger is kept for two sides only: the local player's group, and every other group
		/// sharing enemyDangerInfo.
		/// </summary>
		DangerInfo playerDangerInfo;
		DangerInfo enemyDangerInfo;

		public event Action<SkillEffectType> OnScout;

		static List<BattleResourceLandModel> resourceLands = new List<BattleResourceLandModel>();
		/// <summary>
		/// DeployRandom fills this scratch list with free placements and clears it before returning
		/// true.
		/// </summary>
		private static List<Candiate> candiateList;
		public static List<BattleResourceLandModel> ResourceLands { get { return resourceLands; } }

		static List<float> productionList = new List<float>();
		/// <summary>
		/// The center of a land lies 40 units in on x and z from Position.
		/// </summary>
		static readonly Vector3 resourceLandOffset = new Vector3(40f, 0f, 40f);

		public int ResourceAmount { get; private set; }
		public bool CanHarvest { get; private set; }
		public int PlacementIndex { get; private set; }

		public override Vector3 CenterPosition { get { return Position + resourceLandOffset; } }
		public bool IsInitialLocated { get { return isInitialLocated; } }

		/// <summary>
		/// A pending scout. Step counts its timer down and opens eyesight for the scouting group
		/// when it expires.
		/// </summary>
		System.Nullable<ScoutInfo> scoutInfo;

		public BattleResourceLandModel(int index, bool isInitialLocated = false, string modelKey = null)
			: base(BattleBasicModel.InvalidGroupId, modelKey)
		{
			resourceLands.Add(this);
			PlacementIndex = index;
			this.isInitialLocated = isInitialLocated;
			CanHarvest = true;
			ResourceAmount = Model.Instance.D.Constant.BATTLE_RESOURCE_AMOUNT;

			// PrevCheckTime starts at float.MaxValue, so the first CheckDanger sees a gap far
			// above 5 seconds and runs a full check.
			playerDangerInfo = new DangerInfo(false, float.MaxValue);
			enemyDangerInfo = new DangerInfo(false, float.MaxValue);
		}
		
		/// <summary>初期化</summary>
		public static void Initialize()
		{
			resourceLands.Clear();
			productionList.Clear();

			if(candiateList != null)candiateList.Clear();
			candiateList = new List<Candiate>();
		}

		public static void Update(float elapsedTime)
		{
			if(BattleCondition.IsSync && !PhotonNetwork.isMasterClient) { return; }

			// The loop runs backwards so RemoveAt keeps earlier indices valid. An expired timer
			// stays in the list until DeployRandom succeeds, so a failed spawn is retried next
			// frame. At most one spawn happens per frame.
			for (int i = productionList.Count - 1; i >= 0; i--)
			{
				productionList[i] -= elapsedTime;
				if (productionList[i] > 0)
				{
					continue;
				}
				
				if(BattleResourceLandModel.DeployRandom())
				{
					productionList.RemoveAt(i);
					// 1フレーム1つまで
					break;
				}
			}
		}
		

		/// <summary>資源マスを設置する</summary>
		public static bool DeployRandom(bool isLocated = false)
		{
			if (BattleCondition.IsSync && !PhotonNetwork.isMasterClient) { return false; }

			// remainingAmount is how many more lands fit under BATTLE_RESOURCE_FIRST_AMOUNT. With
			// a cap of 6 and 4 live lands, up to 2 may be placed.
			int currentAmount = BattleResourceLandModel.resourceLands.Count;
			int remainingAmount = Model.Instance.D.Constant.BATTLE_RESOURCE_FIRST_AMOUNT - currentAmount;
			if (remainingAmount <= 0) { return false; }

			List<BattleMapObjectPlacement> resourceLandList = BattleMapObjectPlacement.GetList(BattleMapObjectPlacement.MapObjectType.ResourceLand);
			if (null == resourceLandList) { return false; }

			int resourceLandCount = BattleResourceLandModel.resourceLands.Count;
			
			Vector3 basePos = new Vector3(80f, 0f, 80f);// 資源マスのサイズ
			Vector3 newLandSize = new Vector3(80f, 0f, 80f);

			// 資源配置可能な場所を抽出
			for (int i = 0; i < resourceLandList.Count; i++)
			{
				bool isAdd = true;
				for (int j = 0; j < resourceLandCount; j++)
				{
					BattleResourceLandModel Land = BattleResourceLandModel.resourceLands[j];
					// A placement index already used by a live land is excluded.
					if (Land.PlacementIndex == i) 
					{
						isAdd = false;
						break;
					}
				}
				if(isAdd)
				{
					List<BattleBuildingModel> buildings = BattleBuildingModel.BuildingModels;
					for (int j = 0, max = buildings.Count; j < max; j++)
					{
						BattleBuildingModel building = buildings[j];
						// Each building and the candidate placement are both treated as 80x80
						// boxes around their centers. Any overlap excludes the placement.
						Bounds bounds = new Bounds(building.CenterPosition, basePos);
						Bounds boundsResourceLand = new Bounds(resourceLandList[i].Position + resourceLandOffset, newLandSize);
						if (bounds.Intersects(boundsResourceLand))
						{
							isAdd = false;
							break;
						}
					}
				}
				if (isAdd)
				{
					candiateList.Add(new Candiate(i, resourceLandList[i]));
				}
			}
			// 配置する場所が無ければ終了
			if (candiateList.Count == 0) { return false; }

			// With isLocated false the loop places one land and breaks. With isLocated true it
			// fills every remaining slot until candidates run out.
			for (int i = remainingAmount; i > 0; i--)
			{
				if (candiateList.Count == 0) { break; }
				// マスの抽出
				int randomIndex = BattleRandom.Range(0, candiateList.Count);

				int j = 0;
				int indexList = 0;
				int create = 0;
				BattleMapObjectPlacement deploy = null;
				int removeIndex = -1;
				for (int count = 0, max = candiateList.Count; count < max; count++)
				{
					Candiate can = candiateList[count];
					if (j == randomIndex)
					{
						removeIndex = count;
						create = can.Index;
						deploy = can.Data;
						break;
					}
					j++;
				}
				if (deploy == null) { continue; }

				if (BattleCondition.IsSync)
				{
					if (PhotonNetwork.isMasterClient)
					{
						BattleBaseCtrl.SyncInstance.PhotonCommand.SendResourceLandSpawn(create, CreateModelKey(InvalidGroupId), deploy.Position, isLocated);
					}
				}
				else
				{
					new ResourceLandSpawnCommand(create, deploy.Position, isLocated);
				}
				if(removeIndex > -1)
				{
					// Removing the chosen candidate keeps the same placement from being picked
					// twice in one call.
					candiateList.RemoveAt(removeIndex);
				}
				if(!isLocated)
				{
					break;
				}
			}
			// Clearing the list makes the next call rebuild candidates from the current lands and
			// buildings.
			candiateList.Clear();
			return true;
		}

		protected override void OnRemove()
		{
			if (resourceLands.Contains(this))
			{
				resourceLands.Remove(this);
			}

			// The land leaves the registry first so its placement counts as free. The respawn
			// timer is queued only on the side that runs spawning.
			if (!BattleCondition.IsSync || PhotonNetwork.isMasterClient)
			{
				productionList.Add((float)Permillion.ToRate(Model.Instance.D.Constant.BATTLE_RESOURCE_SET_INTERVAL));
			}
		}
		/// <summary>リソースを減らす</summary>
		public int ReduceResource(int amount)
		{
			// A request that meets or exceeds the amount left returns only the remainder and
			// removes the land: with 30 left, both ReduceResource(30) and ReduceResource(50)
			// return 30.
			if (ResourceAmount - amount <= 0)
			{
				int reduceAmount = ResourceAmount;
				ResourceAmount = 0;
				CanHarvest = false;
				
				RemoveModels();

				if(BattleCondition.IsSync)
				{
					BattleBaseCtrl.SyncInstance.PhotonCommand.SendDeleteDisp(ModelKey);
				}

				return reduceAmount;
			}
			ResourceAmount -= amount;
			return amount;
		}

		public void UpdateDanger(int groupId, Vector3 nearPosition, bool isDamaged = false)
		{
			bool isMyGroup = groupId == BattleCondition.MyArmy.GroupID;

			float prevCheckTime = isMyGroup ? playerDangerInfo.PrevCheckTime : enemyDangerInfo.PrevCheckTime;
			bool isDanger = IsDanger(groupId);

			// CheckDanger works on local copies passed by ref. Because DangerInfo is a value type,
			// the results are written back into the matching side's field.
			CheckDanger(groupId, nearPosition, isDamaged, ref prevCheckTime, ref isDanger);

			if (isMyGroup)
			{
				playerDangerInfo.IsDanger = isDanger;
				playerDangerInfo.PrevCheckTime = prevCheckTime;
			}
			else
			{
				enemyDangerInfo.IsDanger = isDanger;
				enemyDangerInfo.PrevCheckTime = prevCheckTime;
			}
		}

		public bool IsDanger(int groupId)
		{
			return groupId == BattleCondition.MyArmy.GroupID ? playerDangerInfo.IsDanger : enemyDangerInfo.IsDanger;
		}

		/// <summary>Scoutされた時の処理</summary>
		public override void Scouted(BattleBasicModel userModel, float time, int eyesightExtent, SkillEffectType effectType)
		{
			// OnScout fires only for scouts by the local player's group, but scout info is stored
			// for any group. A new scout replaces a pending one.
			if (userModel.GroupId == BattleCondition.MyArmy.GroupID && OnScout != null)
			{
				OnScout(effectType);
			}

			scoutInfo = new ScoutInfo(userModel, time, eyesightExtent);
		}

		/// <summary>Groupを見ることができるかどうか返す</summary>
		public override bool IsWithinEyesight(int aGroupId)
		{
			return BattleEyeSightModel.GetIsVisible(aGroupId, CenterPosition);
		}

		protected override void Step(float elapsedTime)
		{
			if (scoutInfo.HasValue)
			{
				// The nullable struct is copied out, its timer is reduced, and it is stored back,
				// because its fields cannot be changed in place.
				ScoutInfo temp = (ScoutInfo)scoutInfo;
				temp.Timer -= elapsedTime;

				if (temp.Timer <= 0)
				{
					OpenEyesight(temp.EyesightExtent, temp.UserModel.GroupId);
					scoutInfo = null;
				}
				else
				{
					scoutInfo = temp;
				}
			}
		}

		void CheckDanger(int groupId, Vector3 nearPosition, bool isDamaged, ref float prevTime, ref bool isDanger)
		{
			// Times are remaining battle time, which counts down, so prevTime minus currentTime is
			// the number of seconds since the last check.
			float currentTime = BattleTimer.remainingTime;
			if (isDamaged)
			{
				isDanger = true;
				// Damage sets prevTime 10 seconds past now, so the 5-second throttle keeps the
				// danger flag for about 15 seconds before the next full check.
				prevTime = currentTime - 10f;
				return;
			}
			// A full check runs at most once every 5 seconds. In between, the previous result
			// stands.
			if (prevTime - currentTime < 5f) { return; }

			prevTime = currentTime;

			var otherBattalion = BattleBattalionModel.GetOtherBattalion(groupId);
			int otherGroupId = otherBattalion.GroupId;
			BattleGarrisonModel otherGarrisonModel = BattleGarrisonModel.Get(otherGroupId);
			// The enemy garrison counts only if the group can see it. The land is in danger when
			// the garrison is within 300 units of nearPosition, or when its attack range reaches
			// the land's 80x80 footprint.
			if (otherGarrisonModel != null && otherGarrisonModel.IsWithinEyesight(groupId))
			{
				float sqrMagnitude = Vector3.SqrMagnitude(otherGarrisonModel.CenterPosition - nearPosition);
				if (sqrMagnitude < 90000f || IsAttackRange(nearPosition, otherGarrisonModel.CenterPosition, otherGarrisonModel.ModelMaxAttackRange))
				{
					isDanger = true;
					return;
				}
			}

			// すぐそばに敵ウォッチタワーがあるかどうか
			List<BattleWatchTowerModel> watchTowerModels = BattleWatchTowerModel.WatchTowers;
			for (int i = 0, max = watchTowerModels.Count; i < max; i++)
			{
				BattleWatchTowerModel model = watchTowerModels[i];
				if (!model.IsSameGroup(otherGroupId) || !model.IsWithinEyesight(groupId)) { continue; }
				float sqrMagnitude = Vector3.SqrMagnitude(model.CenterPosition - nearPosition);
				if (sqrMagnitude < 90000f || IsAttackRange(nearPosition, model.CenterPosition, model.ModelMaxAttackRange))
				{
					isDanger = true;
					return;
				}
			}

			// すぐそばに敵ヒーローがいるかどうか
			List<BattleHeroModel> heroModels = BattleHeroModel.HeroModels;
			for (int i = 0, max = heroModels.Count; i < max; i++)
			{
				BattleHeroModel model = heroModels[i];
				// Enemy heroes count by distance alone, without a visibility check.
				if (!model.IsSameGroup(otherGroupId)) { continue; }
				if (Vector3.SqrMagnitude(model.CenterPosition - nearPosition) < 90000f)
				{
					isDanger = true;
					return;
				}
			}

			isDanger = false;
		}

		private bool IsAttackRange(Vector3 buildPos, Vector3 attackBuildingPos, float attackRange)
		{
			Vector3 nearPos = Vector3.zero;
			// The attacker's position is clamped into the 80x80 square around buildPos to find the
			// nearest point. For example, an attacker at x 100 against a square at x 0 gives
			// nearest x 40, which is in range when attackRange is at least 60 on the same z.
			nearPos.x = Mathf.Clamp(attackBuildingPos.x, buildPos.x - 40f, buildPos.x + 40f);
			nearPos.y = attackBuildingPos.y;
			nearPos.z = Mathf.Clamp(attackBuildingPos.z, buildPos.z - 40f, buildPos.z + 40f);
			attackRange *= attackRange;
			return Vector3.SqrMagnitude(nearPos - attackBuildingPos) <= attackRange;
		}

		public void SyncStatusEnd()
		{
			// This drains whatever is left, which removes the land through ReduceResource. It does
			// nothing when the land is already empty or unharvestable.
			if(!CanHarvest || ResourceAmount == 0) { return; }
			ReduceResource(ResourceAmount);
		}

		/// <summary>再配置のために資源を削除する</summary>
		public void ResetForRecreate()
		{
			RemoveModels();
		}

		public Battle.SyncBattle.SyncResourceLandParam GetSyncResourceLand()
		{
			return new Battle.SyncBattle.SyncResourceLandParam(ModelKey, PlacementIndex, Position, isInitialLocated, ResourceAmount, CanHarvest);
		}

		public void SyncSyncResourceLand(Battle.SyncBattle.SyncResourceLandParam param)
		{
			ResourceAmount = param.ResourceAmount;
			CanHarvest = param.CanHarvest;
			PlacementIndex = param.PlacementIndex;
			Position = param.Position;
		}
	
		struct Candiate
		{
			public int Index;
			public BattleMapObjectPlacement Data;
			public Candiate(int index, BattleMapObjectPlacement data)
			{
				Index = index;
				Data = data;
			}
		}
		/// <summary>
		/// Because this is a value type, copies of it must be written back, as UpdateDanger does.
		/// </summary>
		struct DangerInfo
		{
			public bool IsDanger;
			public float PrevCheckTime;
			public DangerInfo(bool isDanger, float prevCheckTime)
			{
				IsDanger = isDanger;
				PrevCheckTime = prevCheckTime;
			}
		}
	}
}
