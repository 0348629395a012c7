/*
 * Places a new building for a group. Execute checks the group's building-count limit and whether
 * the footprint at the position is free. It then builds the type-specific model and display
 * through CreateBuilding and marks the position on the object map. An initial placement is built
 * at once; any other placement is handed to a worker, either requested over the network in a
 * synchronised battle or dispatched locally. Master IDs come from the group's active army, and the
 * garrison building is the fallback.
 */
using UnityEngine;
using BattleModel;
using Battle.Log;
using DataModel;
using Sisters;
using Battle.SyncBattle;

namespace Battle
{
	public class BeginBuildCommand : BasicCommand
	{
		private int groupId;
		private BattleBuildingType buildingType;
		private Vector3 buildPosition;
		private bool isInitialPlacement;
		/// <summary>
		/// Passed unchanged to the building model's constructor; null by default.
		/// </summary>
		private string buildingModelKey;

		public BeginBuildCommand(int aGroupId, BattleBuildingType aBuildingType, Vector3 aBuildPosition, bool aInitialPlacement, string buildingModelKey = null)
		{
			this.groupId = aGroupId;
			this.buildingType = aBuildingType;
			this.buildPosition = aBuildPosition;
			this.isInitialPlacement = aInitialPlacement;
			this.buildingModelKey = buildingModelKey;
		}

		public override void Execute()
		{
			BattleBattalionModel battalionModel = BattleBattalionModel.Get(groupId);
			//建設上限チェック
			if (!battalionModel.CheckBuildingCountLimit(buildingType))
			{
				// Stops before any map check when the group has reached its limit for this
				// building type.
				return;
			}

			BattleObjectMapInfo objectMap = BattleObjectMapInfo.Get(groupId);
			//建設可否チェック
			if (objectMap.CheckBuilding(buildPosition, BattleConst.BUILDING_MASS_SIZE) || objectMap.CheckInviolability(buildPosition, BattleConst.BUILDING_MASS_SIZE))
			{
				// A true result from either map check means the footprint at buildPosition, sized
				// by BUILDING_MASS_SIZE, is unavailable, and nothing is created.
				return;
			}
			BattleBuildingModel buildingModel = CreateBuilding(groupId, buildingType, buildPosition, isInitialPlacement, buildingModelKey);

			// CreateBuilding returns null for a type it has no case for; a null model, or one with
			// a null or empty key, ends the command before the map is marked or any build starts.
			if (buildingModel == null || buildingModel.ModelKey == null || buildingModel.ModelKey.Length == 0)
			{
				return;
			}

			// Runs only after a valid model exists, so a rejected placement leaves the map
			// unchanged.
			BattleObjectMapInfo.AllMapAddBuilding(buildPosition, 8);

			// Initial placements skip the worker and build immediately.
			if (isInitialPlacement)
			{
				buildingModel.Build();
			}
			else
			{
				CreateWorker(buildingModel);
			}
		}

		/// <summary>
		/// Dispatches on buildingType to the matching creator, each of which builds the model and
		/// creates its display object; an unlisted type yields null.
		/// </summary>
		public static BattleBuildingModel CreateBuilding(
			int groupId, BattleBuildingType buildingType, Vector3 position, bool isInitialPlacement, string modelKey)
		{
			BattleBuildingModel buildingModel = null;

			switch (buildingType)
			{
				case BattleBuildingType.garrison:
					buildingModel = CreateGarrison(groupId, position, modelKey);
					break;
				case BattleBuildingType.frontline:
					buildingModel = CreateFrontline(groupId, buildingType, position, isInitialPlacement, modelKey);
					break;
				case BattleBuildingType.siege_workshop:
					buildingModel = CreateSiegeWorkshop(groupId, buildingType, position, isInitialPlacement, modelKey);
					break;
				case BattleBuildingType.watchtower:
					buildingModel = CreateWatchtower(groupId, buildingType, position, isInitialPlacement, modelKey);
					break;
				case BattleBuildingType.resource_building:
					buildingModel = CreateResourceBuilding(groupId, buildingType, position, isInitialPlacement, modelKey);
					break;
				default:
					break;
			}

			return buildingModel;
		}

		/// <summary>
		/// Garrison reads the active army's garrison building directly, the four deck-based types
		/// go through GetBuildingMasterId, and any other type gives -1. For example, a watchtower
		/// missing from the building deck resolves to the garrison's ID.
		/// </summary>
		public static int GetTargetMasterId(int groupId, BattleBuildingType buildingType)
		{
			switch (buildingType)
			{
				case BattleBuildingType.garrison:
					BattleBattalionModel battalionModel = BattleBattalionModel.Get(groupId);
					return battalionModel.activeArmy.GarrisonBuilding.BattleBuildingMId;
				case BattleBuildingType.watchtower:
				case BattleBuildingType.frontline:
				case BattleBuildingType.siege_workshop:
				case BattleBuildingType.resource_building:
					return GetBuildingMasterId(groupId, buildingType);
				default:
					return -1;
			}
		}

		/// <summary>
		/// The garrison takes its master ID straight from the active army and, unlike the other
		/// creators, does not receive isInitialPlacement.
		/// </summary>
		static BattleBuildingModel CreateGarrison(int groupId, Vector3 buildPosition, string buildingModelKey)
		{
			BattleBattalionModel battalionModel = BattleBattalionModel.Get(groupId);

			BattleGarrisonModel garrisonModel = new BattleGarrisonModel(
				groupId,
				battalionModel.activeArmy.GarrisonBuilding.BattleBuildingMId,
				buildPosition,
				buildingModelKey);

			Garrison.Create(garrisonModel);

			return garrisonModel;
		}
		static BattleBuildingModel CreateSiegeWorkshop(int groupId, BattleBuildingType buildingType, Vector3 buildPosition, bool isInitialPlacement, string buildingModelKey)
		{
			BattleWorkshopModel workshopModel = new BattleWorkshopModel(groupId, GetBuildingMasterId(groupId, buildingType), buildPosition, isInitialPlacement, buildingModelKey);

			Workshop.Create(workshopModel);

			return workshopModel;
		}

		static BattleBuildingModel CreateFrontline(int groupId, BattleBuildingType buildingType, Vector3 buildPosition, bool isInitialPlacement, string buildingModelKey)
		{
			BattleFrontlineBaseModel frontlineModel = new BattleFrontlineBaseModel(groupId, GetBuildingMasterId(groupId, buildingType), buildPosition, isInitialPlacement, buildingModelKey);
			FrontlineBase.Create(frontlineModel);
			return frontlineModel;
		}

		static BattleBuildingModel CreateWatchtower(int groupId, BattleBuildingType buildingType, Vector3 buildPosition, bool isInitialPlacement, string buildingModelKey)
		{
			BattleWatchTowerModel watchTowerModel = new BattleWatchTowerModel(groupId, GetBuildingMasterId(groupId, buildingType), buildPosition, isInitialPlacement, buildingModelKey);

			WatchTower.Create(watchTowerModel);

			return watchTowerModel;
		}

		static BattleBuildingModel CreateResourceBuilding(int groupId, BattleBuildingType buildingType, Vector3 buildPosition, bool isInitialPlacement, string buildingModelKey)
		{
			BattleResourceBuildingModel model = new BattleResourceBuildingModel(groupId, GetBuildingMasterId(groupId, buildingType), buildPosition, isInitialPlacement, buildingModelKey);

			ResourceBuilding.Create(model);

			return model;
		}

		/// <summary>
		/// Looks the type up in the active army's building deck; when the deck has no entry for it,
		/// the garrison building's master ID is returned instead.
		/// </summary>
		private static int GetBuildingMasterId(int groupId, BattleBuildingType buildingType)
		{
			BattleBattalionModel battalionModel = BattleBattalionModel.Get(groupId);
			if (battalionModel == null)
			{
				return battalionModel.activeArmy.GarrisonBuilding.BattleBuildingMId;
			}

			BattleBuildingDeployable deployable = battalionModel.activeArmy.BuildingDeck.SearchBuildingType(buildingType);
			if (deployable != null)
			{
				return deployable.BattleBuildingMId;
			}
			else
			{
				return battalionModel.activeArmy.GarrisonBuilding.BattleBuildingMId;
			}
		}

		/// <summary>
		/// In a synchronised battle only the player's own group sends the create-worker request,
		/// with a fresh key from CreateModelKey; other groups return without creating a worker.
		/// </summary>
		private void CreateWorker(BattleBuildingModel buildingModel)
		{
			if (BattleCondition.IsSync)
			{
				if (buildingModel.IsPlayerGroup())
				{
					BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateWorker(groupId, BattleBasicModel.CreateModelKey(groupId), buildingModel);
				}
				return;
			}

			// Outside synchronised battles the worker is dispatched locally through
			// WorkerSortieCommand for this group and building.
			new WorkerSortieCommand(groupId, buildingModel);
		}

	}
}
