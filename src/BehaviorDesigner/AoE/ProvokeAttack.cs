/*
 * Attack task for a provoked hero: it narrows the executor's attack targets to the single
 * ProvokeAttackTarget in its hero parameters and leaves the rest of the attack to AttackToBase.
 */
using UnityEngine;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Battle;

namespace BehaviorDesigner.AoE
{
    [TaskCategory("AoE")]
    [TaskDescription("挑発状態で対象のみを攻撃する。")]
    public class ProvokeAttack : AttackToBase
    {
        BattleHeroModel excutorHero;

        protected override BattleBasicModel DistanceBaseModel
        {
            get { return this.Executor.ModelAdaptor.BattleDataModel; }
        }

        protected override bool SearchTargets()
        {
            if (excutorHero == null)
            {
                return false;
            }

            BattleHeroModel provokeTarget = excutorHero.HeroParam.ProvokeAttackTarget;

            if (provokeTarget == null)
            {
                return false;
            }

            // The list is cleared first so only the provoking target remains. When the executor is
            // not a hero or has no such target, false is returned earlier and the list is left
            // untouched.
            Executor.ModelAdaptor.BattleDataModel.AttackTarget.Clear();
            Executor.ModelAdaptor.BattleDataModel.AttackTarget.Add(provokeTarget.ModelKey);

            return true;
        }

        public override void OnAwake()
        {
            base.OnAwake();
            this.excutorHero = this.Executor.ModelAdaptor.BattleDataModel as BattleHeroModel;

            if (excutorHero == null)
            {
                return;
            }
        }
    }
}
