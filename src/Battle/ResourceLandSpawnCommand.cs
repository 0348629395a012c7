/*
 * Creates a resource land model at a position, creates its display and marks that position on the
 * object map with the same call BeginBuildCommand uses for buildings.
 */
using UnityEngine;
using BattleModel;

namespace Battle
{
	public class ResourceLandSpawnCommand : BasicCommand
	{
		private int index;
		private Vector3 spawnPosition;
		private bool isInitialPlacement;
		private string landModelKey;

		public ResourceLandSpawnCommand(int aIndex, Vector3 aSpawnPosition, bool aInitialPlacement, string landModelKey = null)
		{
			this.index = aIndex;
			this.spawnPosition = aSpawnPosition;
			this.isInitialPlacement = aInitialPlacement;
			this.landModelKey = landModelKey;
		}

		/// <summary>
		/// No occupancy check is made before placing, unlike BeginBuildCommand.
		/// </summary>
		public override void Execute()
		{
			BattleResourceLandModel landModel = new BattleResourceLandModel(index, isInitialPlacement, landModelKey);
			landModel.Position = spawnPosition;

			ResourceLand.Create(landModel);

			BattleObjectMapInfo.AllMapAddBuilding(spawnPosition, 8);
		}
	}
}
