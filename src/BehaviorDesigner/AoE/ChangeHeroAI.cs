/*
 * Switches a hero executor's AI tree to the configured group once per run; executors that are not
 * heroes make it fail.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BattleModel;
using Battle;

namespace BehaviorDesigner.AoE
{
	/// <summary>AITreeを変更する(HeroAIで使用する想定#HeroAIで使用しない場合ビヘイビアの設定エラーがおきる)</summary>
	[TaskCategory( "AoE" )]
	[TaskDescription( "指定のAITreeに変更する(HeroAI以外で使用した場合は特に動作しない)")]
	public class ChangeHeroAI : AoEAction
	{
		[SerializeField] private Hero.HeroAIGroupID aiGroup;

		private Hero actionHero = null;
		private bool isComplete = false;

		public override void OnAwake()
		{
			base.OnAwake();

			// actionHero stays null for executors that are not heroes, and OnUpdate turns that
			// into Failure.
			if( Executor != null && Executor is Hero ) {
				actionHero = Executor as Hero;
			}
		}

		public override void OnStart()
		{
			base.OnStart();
			isComplete = false;
		}

		public override TaskStatus OnUpdate()
		{
			if( IsComplete ) {
				return CheckRunning( TaskStatus.Success );
			}

			if( actionHero == null ) {
				return TaskStatus.Failure;
			}

			actionHero.ChangeHeroAI( aiGroup );
			// Records that the switch was made in this run; OnStart resets it.
			isComplete = true;

			return CheckRunning( TaskStatus.Success );
		}
	}
}
