/*
 * A Behavior Designer composite that runs one child at a time, starting from index 0, and moves to
 * the next child when SwitchBranch is called from elsewhere. On start it registers itself with
 * AoEBranchManager, keyed by the battle model of the parent DisplayObject and the group of an
 * enabled Behavior on the same object. canExecution is cleared once a child finishes and set again
 * in OnEnd, so CanExecute reports true only between an OnEnd and the next child's completion.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("子にタスクを２つ持たせ、基本は左側のタスクを実行します。別Actionで切り替え命令がきたら次から反対側を実行します。")]
	public class AoEBranch : Composite
	{
		[SerializeField]
		private int branchNo;
		public int BranchNo
		{
			get{ return branchNo; }
		}
		private int currentChildIndex ;
		private bool canExecution;
		private Behavior[] behavior;
		private Battle.DisplayObject displayObject;

		public override void OnAwake()
		{
			behavior = transform.GetComponents<Behavior> ();
			displayObject = transform.parent.GetComponent<Battle.DisplayObject>();
		}

		public override void OnStart()
		{
			Behavior target = null;
			// The loop does not stop at the first enabled Behavior, so when several are enabled
			// the last one in GetComponents order is the one registered.
			foreach ( var b in behavior){
				if (BehaviorManager.instance.IsBehaviorEnabled(b)) {
					target = b;
				}
			}
			// Nothing is registered when no Behavior is enabled or the parent has no
			// DisplayObject, and SwitchBranch then cannot be reached through the manager.
			if(target == null || displayObject == null) return;
			AoEBranchManager.AddBranch(displayObject.ModelAdaptor.BattleDataModel,target.Group,this);
		}

		public override int CurrentChildIndex()
		{
			return currentChildIndex;
		}

		public override bool CanExecute()
		{
			return canExecution;
		}

		public override void OnChildExecuted(TaskStatus childStatus)
		{
			canExecution = false;
		}

		public override void OnConditionalAbort(int childIndex)
		{
			// A conditional abort jumps straight to the aborting child, replacing any index set by
			// SwitchBranch.
			currentChildIndex = childIndex;
		}

		public override void OnEnd()
		{
			canExecution = true;
		}

		public void SwitchBranch()
		{
			currentChildIndex++;
			// The modulo wraps the index: with two children, calls go 0 to 1 to 0.
			currentChildIndex = currentChildIndex % children.Count;
		}

	}
}
