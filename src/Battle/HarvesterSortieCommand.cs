/*
 * Spawns a harvester for a group and links it to the building it comes from and the resource land
 * it works, both resolved by model key when Execute runs.
 */
using BattleModel;
using UnityEngine;

namespace Battle
{
	public class HarvesterSortieCommand : BasicCommand
	{
		private int groupId;
		private string spawnBuildingKey;
		private string targetResourceLandKey;
		private string harvestModelKey;

		/// <summary>
		/// harvestModelKey is passed to the model constructor; null by default.
		/// </summary>
		public HarvesterSortieCommand(int aGroupId, string spawnBuildingKey, string targetResourceLandKey, string harvestModelKey = null)
		{
			this.groupId = aGroupId;
			this.spawnBuildingKey = spawnBuildingKey;
			this.targetResourceLandKey = targetResourceLandKey;
			this.harvestModelKey = harvestModelKey;
		}

		public override void Execute()
		{
			BattleHarvesterModel harvesterModel = new BattleHarvesterModel(groupId, harvestModelKey);
			BattleBasicModel resourceLandModel = BattleBasicModel.Get(targetResourceLandKey);
			BattleBasicModel buildingModel = BattleBasicModel.Get(spawnBuildingKey);

			BattleResourceLandModel ResourceLandModel = resourceLandModel as BattleResourceLandModel;
			BattleBuildingModel BuildingModel = buildingModel as BattleBuildingModel;
			// Both keys must resolve to the expected types; otherwise SetSpawnInfo and
			// Harvester.Create are skipped, although the harvester model has already been
			// constructed.
			if (ResourceLandModel != null && BuildingModel != null)
			{
				harvesterModel.SetSpawnInfo(BuildingModel, ResourceLandModel);
				Harvester.Create(harvesterModel);
			}
		}
	}
}
