/*
 * Finishes production of Owner unless it is dead: a military unit completes its sortie and a
 * building completes construction, while other model types are ignored.
 */
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 生産完了を伝える
	/// 全ユニット
	/// </summary>
	public class ModelCompleteCommand : BasicCommand
	{
		public ModelCompleteCommand(BattleBasicModel owner) : base(owner)
		{
		}

		public override void Execute()
		{
			if (Owner.ParameterModel.IsDead)
			{
				return;
			}

			BattleMilitaryModel military = Owner as BattleMilitaryModel;
			BattleBuildingModel building = Owner as BattleBuildingModel;
			if (military != null)
			{
				military.SortieComplete();
			}
			else if (building != null)
			{
				building.BuildComplete();
			}
		}
	}
}
