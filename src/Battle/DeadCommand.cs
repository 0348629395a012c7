/*
 * Applies the on-death effects of the unit named by dataModelKey, which becomes Owner. Heroes
 * listed for booty add resources to their battalion, and heroes listed for surrender are healed in
 * proportion to the dead unit's maximum HP. Each applied entry shows a skill cut-in for that hero.
 * The dead unit's hero, if it has a display, shows the booty effect once for each list that had at
 * least one applied entry.
 */
using System;
using System.Collections.Generic;
using Battle.SyncBattle;
using BattleModel;
using UnityEngine;

namespace Battle
{
	public class DeadCommand : BasicCommand
	{
		/// <summary>
		/// 略奪リスト
		/// </summary>
		private Dictionary<string, int> collectBootyList;

		/// <summary>
		/// 投降リスト
		/// </summary>
		private Dictionary<string, int> surrenderSoldierList;

		public DeadCommand(string dataModelKey, Dictionary<string, int> collectBootyList, Dictionary<string, int> surrenderSoldierList) :
			base(BattleModel.BattleBasicModel.Get(dataModelKey))
		{
			this.collectBootyList = collectBootyList;
			this.surrenderSoldierList = surrenderSoldierList;
		}

		public override void Execute()
		{
			CollectBooty();
			SurrenderSoldier();
		}

		#region プライベートメソッド

		///略奪
		private void CollectBooty()
		{
			if(collectBootyList == null || collectBootyList.Count == 0)
			{

				return;
			}

			// Set once any entry applies, so the effect below plays a single time however many
			// heroes loot.
			bool isJack = false;
			foreach(KeyValuePair<string, int> pair in collectBootyList)
			{
				// Keys are hero model keys and values are resource amounts; entries whose key is
				// not a hero, or whose hero has no battalion, are skipped.
				BattleHeroModel heroModel = BattleBasicModel.Get(pair.Key) as BattleHeroModel;
				if(heroModel == null)
				{
					continue;
				}

				BattleBattalionModel battalionModel = BattleBattalionModel.Get(heroModel.GroupId);
				if(battalionModel == null)
				{
					continue;
				}

				isJack = true;

				battalionModel.IncreaseResources(pair.Value);
				// Logged with the battalion's resource total after the increase.
				Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.SkillBrAdded,
				                                heroModel.GroupId, pair.Value,
				                                battalionModel.BattleResources,
				                                heroModel.HeroParam.SkillID, heroModel.Index);
				BattleEffectManager.Instance.AddSkillCutinHero(heroModel, true);
			}

			if(isJack)
			{
				Hero hero = Hero.GetHeroGameObject(Owner);
				if(hero != null)
				{
					hero.ShowCollectBootyEffect();
				}
			}
		}

		///投降
		private void SurrenderSoldier()
		{
			if(surrenderSoldierList == null || surrenderSoldierList.Count == 0)
			{
				return;
			}

			bool isHeal = false;
			foreach(KeyValuePair<string, int> pair in surrenderSoldierList)
			{
				// Unlike CollectBooty, no battalion lookup is needed here.
				BattleHeroModel heroModel = BattleBasicModel.Get(pair.Key) as BattleHeroModel;
				if(heroModel == null)
				{
					continue;
				}

				isHeal = true;

				// The value is a per-million rate applied to the dead unit's MaxHP and floored;
				// for example, a rate of 0.25 on MaxHP 1000 heals 250.
				int healPoint = (int)Math.Floor(DataModel.Permillion.ToRate(pair.Value) * Owner.ParameterModel.MaxHP);
				heroModel.HeroParam.Heal(healPoint, Sisters.SkillEffectType.sk033);
				BattleEffectManager.Instance.AddSkillCutinHero(heroModel, true);
			}

			if(isHeal)
			{
				Hero hero = Hero.GetHeroGameObject(Owner);
				if(hero != null)
				{
					// Surrender reuses the booty effect on the dead unit's hero.
					hero.ShowCollectBootyEffect();
				}
			}
		}

		#endregion
	}
}
