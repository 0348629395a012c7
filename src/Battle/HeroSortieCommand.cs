/*
 * Sorties a hero from a building after asking the battalion whether this hero may leave this
 * building now. In a synchronised battle the preparation time is shortened by the server time
 * elapsed since scheduledTime. The building's ProductingObject and MilitaryCenter gauge are then
 * updated, except for enemy heroes in a synchronised battle.
 */
using BattleModel;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 登場ユニット配置
	/// </summary>
	public class HeroSortieCommand : BasicCommand
	{
		private readonly BattleBuildingModel ownerBuilding;
		private readonly MilitaryCenter ownerMilitaryCenter;
		private readonly double scheduledTime;

		/// <summary>
		/// Although sortieBuilding defaults to null, Execute reads its ModelKey, so a building must
		/// be given.
		/// </summary>
		public HeroSortieCommand(BattleBasicModel owner = null, BattleBuildingModel sortieBuilding = null, double scheduledTime = 0) : base(owner)
		{
			ownerBuilding = sortieBuilding;
			DisplayObject displayObj = DisplayObject.GetDisplayObject(ownerBuilding);
			ownerMilitaryCenter = displayObj as MilitaryCenter;
			this.scheduledTime = scheduledTime;
		}

		public override void Execute()
		{
			// このタイミングで出撃できない場合はスポーンしない
			// 同期のタイミングがずれると動いてしまうので、出せるかどうか確認する
			BattleBattalionModel battalionModel = BattleBattalionModel.Get(Owner.GroupId);
			BattleHeroModel heroModel = Owner as BattleHeroModel;
			if (battalionModel.CanSortieHero(heroModel.ModelKey, ownerBuilding.ModelKey))
			{
				if (DataModel.BattleCondition.IsSync)
				{
					heroModel.Prepare((float)(heroModel.ParameterModel.ProductionTime - SyncBattle.PhotonConnector.Instance.ServerTime.Current + scheduledTime), true);
				}
				else
				{
					heroModel.Prepare();
				}
				Hero.Create(heroModel, false);

				if (DataModel.BattleCondition.IsSync)
				{
					// Enemy heroes in a synchronised battle leave the building's production state
					// and gauge untouched.
					if (Owner.IsEnemyGroup())
					{
						return;
					}
				}

				ownerBuilding.ProductingObject = heroModel;

				if (ownerMilitaryCenter != null)
				{
					ownerMilitaryCenter.ShowSortieGauge();
				}
			}
		}

	}
}
