/*
 * A condition that succeeds when the owner's last attack happened later than sec seconds before
 * the current battle time.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;
using BattleModel;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("n秒以内に対象が攻撃行動を行ったかどうかを判定する")]
	public class CheckAttacking : Conditional
	{
		[SerializeField]
		private float sec;
		private BattleBasicModel basicModel = null;

		public override void OnAwake()
		{
			DisplayObject owner = transform.parent.GetComponent<Battle.DisplayObject>();

			basicModel = owner.ModelAdaptor.BattleDataModel;
		}

		public override TaskStatus OnUpdate()
		{
			// Clamped at zero. Example: elapsed 10, sec 3 gives 7, so an attack at 8 succeeds and
			// one at 6 fails; at elapsed 2 the limit is 0 and any attack time above 0 succeeds.
			float limitTime = Mathf.Max(0, BattleTimer.elapsedTime - sec);
			float attackTime = basicModel.LastAttackElapsedTime;

			if (limitTime < attackTime)
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
