/*
 * A Behavior Designer conditional that succeeds while the parent DisplayObject's battle model
 * reports the AISignal chosen in the Inspector, and fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// Inspectorで指定するシグナルになっているかどうか判定する。
	/// </summary>
	[TaskCategory("AoE")]
	[TaskDescription("Inspectorで指定するシグナルになっているかどうか判定する。")]
	public class IsOnSignal : Conditional
	{
		/// <see cref="BattleAIDefine"/>
		[UnityEngine.SerializeField]
		private BattleAIDefine.AISignal targetSignal;

		private BattleModel.BattleBasicModel targetModel;

		public override void OnAwake()
		{
			// The model is cached once here, so if the adaptor's BattleDataModel is replaced
			// later, OnUpdate keeps checking the old one.
			Battle.DisplayObject displayObject = this.transform.parent.GetComponent<Battle.DisplayObject>();
			targetModel = displayObject.ModelAdaptor.BattleDataModel;
		}

		public override TaskStatus OnUpdate()
		{
			if (targetModel.IsOnSignal(targetSignal))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
