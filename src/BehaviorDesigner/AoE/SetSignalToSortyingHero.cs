/*
 * Task that gives every hero of the executor battalion that is sortying now the signal chosen in
 * the inspector. Regular heroes are scanned on each run; reinforcement heroes are scanned only for
 * an enemy group in a campaign battle. Heroes that already carry the signal are included and set
 * again. With no sortying hero the task fails; otherwise it signals them all once, marks itself
 * complete, and later updates only wait out the running time.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BattleModel;
using System.Collections.Generic;
using Battle;

namespace BehaviorDesigner.AoE
{
    [TaskDescription("出撃中の英雄のAIシグナルをInspectorで指定するシグナルに変更する。")]
    [TaskCategory("AoE")]
    public class SetSignalToSortyingHero : AoEAction
    {
        [SerializeField]
        private BattleAIDefine.AISignal targetSignal;

        private BattleBattalionModel battalionModel;
        
        public override void OnAwake()
        {
            base.OnAwake();
            this.battalionModel = this.Executor.ModelAdaptor.BattleDataModel as BattleBattalionModel;
        }

        public override TaskStatus OnUpdate()
        {
            if (this.IsComplete)
            {
                return this.CheckRunning(TaskStatus.Success);
            }

            // Null slots in the hero arrays are skipped, and only IsSortying decides whether a
            // hero is collected.
            List<BattleHeroModel> molests = new List<BattleHeroModel>();
            BattleHeroModel[] normalHeroes = this.battalionModel.Heroes;
            for (int normalIndex = 0, normalCount = normalHeroes.Length; normalIndex < normalCount; normalIndex++)
            {
                BattleHeroModel heroModel = normalHeroes[normalIndex];

                if (heroModel == null)
                    continue;

                if (heroModel.IsSortying())
                {
                    molests.Add(heroModel);
                }
            }

            BattleHeroModel[] reinforcementHeroes = this.battalionModel.ReinforcementHeroes;
            if(this.battalionModel.IsEnemyGroup() && DataModel.BattleCondition.IsCampaignBattleType && reinforcementHeroes != null)
            {
                for (int normalIndex = 0, normalCount = reinforcementHeroes.Length; normalIndex < normalCount; normalIndex++)
                {
                    BattleHeroModel heroModel = reinforcementHeroes[normalIndex];

                    if (heroModel == null)
                        continue;

                    if (heroModel.IsSortying())
                    {
                        molests.Add(heroModel);
                    }
                }
            }
            
            // IsComplete stays false on failure, so the next update scans again.
            if (molests.Count == 0)
                return TaskStatus.Failure;

            molests.ForEach((BattleHeroModel hero) =>
            {
                hero.SetOnSignal(targetSignal);
            });
            
            this.IsComplete = true;

            return this.CheckRunning(TaskStatus.Success);
        }
    }
}
