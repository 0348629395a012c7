/*
 * Places a hero at a fixed position. A hero not yet sortied is prepared with the given time and
 * created, and the hero is then teleported there whether or not it was already out.
 */
using BattleModel;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 登場ユニット強制配置
	/// </summary>
	public class HeroForceSortieCommand : BasicCommand
	{
		private readonly Vector3 sortiePosition;
		private float sortieTime;

		public HeroForceSortieCommand(BattleBasicModel owner, Vector3 sortiePosition, float sortieTime) : base(owner)
		{
			this.sortiePosition = sortiePosition;
			this.sortieTime = sortieTime;
		}

		public override void Execute()
		{
			// Owner must be a BattleHeroModel; it is used without a null check.
			BattleHeroModel heroModel = Owner as BattleHeroModel;

			if (!heroModel.IsSortying())
			{
				// 出撃していない場合のみスポーンする
				heroModel.Prepare(sortieTime);
				Hero.Create(heroModel, true);
			}

			ForceMove();
		}

		/// <summary>
		/// 強制移動
		/// </summary>
		void ForceMove()
		{
			// Unlike ForceMoveCommand, non-hero displays are not moved.
			Owner.Position = sortiePosition;
			Owner.TargetPosition = sortiePosition;

			Hero hero = Hero.GetHeroGameObject(Owner);
			if (hero != null)
			{
				hero.transform.localPosition = sortiePosition;
				foreach(Soldier soldier in hero.soldierList)
				{
					soldier.gameObject.transform.localPosition = sortiePosition;
				}
			}
		}
	}
}
