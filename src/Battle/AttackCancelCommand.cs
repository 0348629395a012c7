using BattleModel;

namespace Battle
{
	/// <summary>
	/// 攻撃解除
	/// Owner lets go of its attack targets and stops attacking.
	/// </summary>
	public class AttackCancelCommand : BasicCommand
	{
		public AttackCancelCommand(BattleBasicModel owner) : base(owner)
		{
		}

		public override void Execute()
		{
			if (Owner == null)
			{
				return;
			}
			foreach (BattleAttackTargetModel.TargetInfo target in Owner.AttackTarget)
			{
				BattleBasicModel targetModel = target.ModelData;
				if (targetModel != null)
				{
					targetModel.RemoveFromFireEnemies(Owner);
				}
			}
			Owner.AttackTarget.Clear();
			Owner.SetIsAttacking(false);
		}
	}
}
