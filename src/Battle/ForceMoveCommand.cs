/*
 * Teleports Owner to TargetPosition by setting both its position and its movement target. It then
 * snaps the display: a hero is placed at that point together with every soldier, and any other
 * unit has its display object placed there.
 */
using UnityEngine;
using BattleModel;

namespace Battle
{
	public class ForceMoveCommand : BasicCommand
	{
		private Vector3 targetPosition;

		public ForceMoveCommand(BattleBasicModel owner = null) : base(owner)
		{
		}

		public Vector3 TargetPosition
		{
			get { return this.targetPosition; }
			set { this.targetPosition = value; }
		}

		public override void Execute()
		{
			// A null owner only logs a warning.
			if (Owner == null)
			{
				Debug.LogWarning("ForceMoveCommand fail: owner is Null");
				return;
			}

			Owner.Position = TargetPosition;
			Owner.TargetPosition = TargetPosition;

			Hero hero = Hero.GetHeroGameObject(Owner);
			if (hero != null)
			{
				hero.transform.localPosition = TargetPosition;
				foreach(Soldier soldier in hero.soldierList)
				{
					soldier.gameObject.transform.localPosition = TargetPosition;
				}
			}
			else
			{
				DisplayObject display = DisplayObject.GetDisplayObject(Owner);
				if (display != null)
				{
					display.transform.localPosition = TargetPosition;
				}
			}
		}
	}
}
