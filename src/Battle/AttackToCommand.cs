using System.Collections.Generic;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 攻撃コマンド
	/// Owner attacks the targets picked when the command was made.
	/// </summary>
	public class AttackToCommand : BasicCommand
	{
		private readonly List<BattleBasicModel> targets;

		public AttackToCommand(BattleBasicModel owner, List<BattleBasicModel> targets) : base(owner)
		{
			this.targets = targets;
		}

		public override void Execute()
		{
			// An attacker that has gone or died by now does not attack.
			if (Owner == null || Owner.ParameterModel.IsDead)
			{
				return;
			}
			Owner.Attack(targets);
		}
	}
}
