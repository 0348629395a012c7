/*
 * Sets Owner's movement target without touching its current position, and starts the move on the
 * hero display if one exists; Owner must not be null.
 */
using BattleModel;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 移動コマンド
	/// </summary>
	public class MoveToCommand : BasicCommand
	{
		private Vector3 targetPosition;

		public MoveToCommand(BattleBasicModel owner = null) : base(owner)
		{
		}

		public Vector3 TargetPosition
		{
			get { return this.targetPosition; }
			set { this.targetPosition = value; }
		}

		public override void Execute()
		{
			Owner.TargetPosition = TargetPosition;

			Hero hero = Hero.GetHeroGameObject(Owner);
			if (hero != null)
			{
				hero.StartMoveProduction();
			}
		}
	}
}
