/*
 * Makes a building destroy itself, resolving it by model key only when Execute runs; a key that is
 * missing or not a building does nothing.
 */
using BattleModel;

namespace Battle
{
	public class BuildingDemolitionCommand : BasicCommand
	{
		private string buildingModelKey;

		public BuildingDemolitionCommand(string buildingModelKey) : base(null)
		{
			this.buildingModelKey = buildingModelKey;
		}

		public override void Execute()
		{
			BattleBuildingModel buildingModel = BattleBasicModel.Get(buildingModelKey) as BattleBuildingModel;
			if(buildingModel == null)
			{
				return;
			}

			buildingModel.OwnDestruction();
		}
	}
}
