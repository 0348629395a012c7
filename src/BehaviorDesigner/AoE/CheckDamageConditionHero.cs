/*
 * A condition tied to the current win condition. At awake it records whether that condition is to
 * destroy an enemy squad, then searches the enemy army's heroes for the one whose HeroId equals
 * the condition's TargetId. Each update fails unless both hold. Otherwise it takes that hero's
 * damage within sec seconds, reduced as numberType selects, as a fraction of max HP and compares
 * it with percent. Condition and hero are cached at awake, so a later change of win condition is
 * not picked up.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;
using BattleModel;
using Sisters;
using DataModel;
using BattleAIDefine;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("自身が勝利条件で討伐対象になっているか判定する。討伐対象の場合Successを返す。")]
	public class CheckDamageConditionHero : Conditional
	{
		[SerializeField]
		private NumberType numberType;
		[SerializeField]
		private float sec;
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private float percent;
		private BattleHeroModel heroModel;
		private bool isTargetCondition;

		public override void OnAwake()
		{
		    BattleWinLoseCondition condition = BattleWinLoseConditionModel.GetCurrentWinCondition();
		    // Both the destroy action and the enemy squad target must match; any other condition
		    // makes every update fail.
		    isTargetCondition = condition.ActionType == CampaignActionType.destroy && condition.TargetType == CampaignTargetType.enemy_squad;

		    heroModel = null;
            // The battalion is always the enemy army from BattleCondition, regardless of which
            // side the owner is on.
            var battalion = BattleBattalionModel.Get(BattleCondition.EnemyArmy.GroupID);
            var heroList = battalion.GetHeroes(true);
		    for (int i = 0, n = heroList.Count; i < n; i++)
		    {
		        var hero = heroList[i];
		        // Null entries in the hero list are skipped rather than ending the search.
		        if (hero == null)
		        {
		            continue;  
		        }

                // The first hero whose id matches the target is used and the search stops.
                if(hero.HeroId == condition.TargetId)
                {
                    heroModel = hero;
                    break;
                }
            }
        }

        public override TaskStatus OnUpdate()
		{
		    if (!isTargetCondition)
		    {
                return TaskStatus.Failure;
		    }

		    if (heroModel == null)
		    {
                return TaskStatus.Failure;
            }

            var maxHP = heroModel.ParameterModel.MaxHP;
            // int.MinValue remains when numberType has no case, and the negative check below turns
            // it into Failure.
            int damage = int.MinValue;
            switch (numberType)
            {
                case NumberType.min:
                    damage = heroModel.GetMinDamageLog(sec);
                    break;
                case NumberType.max:
                    damage = heroModel.GetMaxDamageLog(sec);
                    break;
                case NumberType.sum:
                    damage = heroModel.GetSumDamageLog(sec);
                    break;
                case NumberType.average:
                    damage = heroModel.GetAverageDamageLog(sec);
                    break;
            }

            // A negative damage value fails here instead of being compared.
            if (damage < 0)
            {
                return TaskStatus.Failure;
            }

            // Example: 300 damage on a 1200 max HP hero gives 0.25, so percent is a fraction
            // between 0 and 1.
            var per = (float)damage / (float)maxHP;
            if (Battle.AI.BattleAIUtility.Compare(per, percent, compareType))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
		}
	}
}
