/*
 * Creates a worker model bound to a target building for a group, then its display;
 * BeginBuildCommand uses this for non-initial placements outside synchronised battles.
 */
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 建設生成
	/// </summary>
	public class WorkerSortieCommand : BasicCommand
	{
		private int groupId;
		private BattleBuildingModel targetBuilding;
		private string workerModelKey;

		public WorkerSortieCommand(int aGroupId, BattleBuildingModel targetBuilding, string workerModelKey = null)
		{
			this.groupId = aGroupId;
			this.targetBuilding = targetBuilding;
			this.workerModelKey = workerModelKey;
		}

		public override void Execute()
		{
			BattleWorkerModel workerModel = new BattleWorkerModel(groupId, targetBuilding, workerModelKey);

			Worker.Create(workerModel);
		}
	}
}
