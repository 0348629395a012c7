/*
 * Behavior Designer action that forces the AoE branch of a tree group to switchBranchNo. OnAwake
 * caches the battle model, and OnStart picks an enabled Behavior on the same GameObject if none is
 * set. OnUpdate makes the switch once, then reports success on later ticks without switching
 * again.
 */
using UnityEngine;
using BattleModel;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// Aoeの分岐を強制的に切り替える
	/// </summary>
	[TaskCategory("AoE")]
	[TaskDescription("指定のAoEBranchを切り替えます。")]
	public class AoEBranchSelector : AoEAction
	{
		public int switchBranchNo;
		
		BattleBasicModel model;
		
		/// <summary>
		/// 戦闘を指定する場合
		/// </summary>
		Behavior _behavior;
		
		public override void OnAwake()
		{
			base.OnAwake();
			
			
			model = Executor.ModelAdaptor.BattleDataModel;
			
		}
		
		public override void OnStart()
		{
			base.OnStart();
			if (_behavior == null) {
				Behavior[] behaviors = gameObject.GetComponents<Behavior>();
				for (int i = 0, max = behaviors.Length; i < max; i++) {
					var behavior = behaviors[i];
					// The loop does not stop at a match, so when several behaviors are enabled the
					// last one in component order is used.
					if (BehaviorManager.instance.IsBehaviorEnabled(behavior)) _behavior = behavior;
				}
			}
		}
		
		public override TaskStatus OnUpdate()
		{
			if (IsComplete) return CheckRunning(TaskStatus.Success);
			
			if(_behavior!=null)
				AoEBranchManager.SwitchBranch(model, _behavior.Group, switchBranchNo);

			IsComplete = true;
			return CheckRunning(TaskStatus.Success);
		}
	}
}
