/*
 * A composite that picks one of two children at random and returns that child's result. OnStart
 * draws Random.value and selects the right child when the draw exceeds successProbability,
 * otherwise it keeps index 0. isFirstExecution lets one child run; OnChildExecuted advances the
 * index and clears the flag, and OnEnd resets both for the next start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("子にActionを2つ持たせ、SuccessProbabilityに0〜1の数値を入力すると、この確率で左側のタスクが、残りの確率で右側のタスクが実行される。その後、実行したタスクのSuccess/Failureを返す")]
	public class AoERandom : Composite
	{
	    [SerializeField]
		private int seed;
		[SerializeField]
		private bool useSeed;
		private int currentChildIndex;
		private bool isFirstExecution = true;
		[SerializeField]
		private float successProbability = 0.5f;

		public override void OnAwake()
		{
			// Random.seed is Unity's shared random state, so seeding here also fixes the sequence
			// seen by every other user of UnityEngine.Random.
			if(useSeed) Random.seed = seed;
			if(children.Count !=2) Debug.LogError("AoE Random MUST have 2 Children.");
		 }

		public override void OnStart()
		{
			float rate = Random.value;
			// Example with successProbability 0.5: a draw of 0.7 selects child 1, a draw of 0.3
			// leaves child 0. Index 0 is only restored by OnEnd, so this relies on OnEnd having
			// run since the last pick.
			if(rate > successProbability)
			{
				currentChildIndex = 1;
			}
		}

		public override int CurrentChildIndex()
		{
			return currentChildIndex;
		}

		public override bool CanExecute()
		{
		    return isFirstExecution;
		}

		public override void OnChildExecuted(TaskStatus childStatus)
		{
			currentChildIndex++;
		    isFirstExecution = false;
		}

		public override void OnConditionalAbort(int childIndex)
		{
			currentChildIndex = childIndex;
		}

		public override void OnEnd()
		{
			currentChildIndex = 0;
		    isFirstExecution = true;
		}
	}
}
