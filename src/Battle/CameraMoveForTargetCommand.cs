/*
 * Moves the main camera's BattleCamera to a fixed position or to a model's centre over a MoveTime
 * duration, passing the camera's current distance unchanged.
 */
using UnityEngine;
using BattleModel;

namespace Battle
{
	public class CameraMoveForTargetCommand : BasicCommand
	{
		private string targetModelKey;
		/// <summary>
		/// Stays Vector3.zero when the key constructor is used and the model cannot be found at
		/// Execute time.
		/// </summary>
		private Vector3 targetPosition = Vector3.zero;
		private int movingTime;

		/// <summary>
		/// Each member's value is cast to int and passed as the move duration; Immediate is 0.
		/// </summary>
		public enum MoveTime
		{
			Immediate = 0,
			Short = 200,
			Medium = 500,
			Long = 1000,
		}

		public CameraMoveForTargetCommand(Vector3 targetPosition, MoveTime time = MoveTime.Immediate) : base()
		{
			this.targetPosition = targetPosition;
			this.movingTime = (int)time;
		}

		public CameraMoveForTargetCommand(string targetModelKey, MoveTime time = MoveTime.Immediate) : base()
		{
			this.targetModelKey = targetModelKey;
			this.movingTime = (int)time;
		}

		public override void Execute()
		{
			BattleCamera camera = Camera.main.GetComponent<BattleCamera>();

			if (targetModelKey != null)
			{
				BattleBasicModel target = BattleBasicModel.Get(targetModelKey);
				if (target != null)
				{
					this.targetPosition = target.CenterPosition;
				}
			}
			
			camera.MoveAndZoomForTarget(targetPosition, camera.CameraDistance, movingTime);
		}
	}
}
