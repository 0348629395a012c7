/*
 * Makes the owning harvester collect from the given resource land; an owner that is not a
 * harvester does nothing.
 */
using BattleModel;

namespace Battle
{
	public class HarvestCommand : BasicCommand
	{
		BattleResourceLandModel resourceLandModel;

		public HarvestCommand(BattleBasicModel owner, BattleResourceLandModel resourceModel) : base(owner)
		{
			resourceLandModel = resourceModel;
		}

		public override void Execute()
		{
			BattleHarvesterModel harvester = Owner as BattleHarvesterModel;
			if (harvester != null)
			{
				harvester.ObtainResources(resourceLandModel);
			}
		}
	}
}
