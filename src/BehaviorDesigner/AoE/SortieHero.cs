/*
 * Task that sends one hero of the executor battalion out from a building. Init resolves the
 * inspector's order, priority and building priority once per awake, drawing a random value where
 * random was chosen. OnUpdate picks a hero with these settings, picks a building that is not
 * producing, and checks that the hero's battalion allows the sortie. It then either sends sortie
 * and force-move commands over the network in sync battles or builds the matching command objects
 * locally. Any failed step returns Failure without completing, so a later update tries again.
 */
using System;
using System.Collections.Generic;
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Sisters;
using UnityEngine;

namespace BehaviorDesigner.AoE
{
    [TaskDescription("英雄の部隊を出撃する")]
    [TaskCategory("AoE")]
    public class SortieHero : AoEAction
    {
        [SerializeField]
        private List<SoldierCategory> soldierCategoryFilter;
        
        public BattleAIDefine.Order order;
        public BattleAIDefine.SortiePriority sortiePriority;
        public BattleAIDefine.SortieBuildingPriority sortieBuidingPriority;

        /// <summary>
        /// Resolved copies of the three public settings. A random choice is drawn into these, so
        /// the public fields keep their inspector values.
        /// </summary>
        BattleAIDefine.Order orderType;
        BattleAIDefine.SortiePriority sortiePriorityType;
        BattleAIDefine.SortieBuildingPriority sortieBuidingPriorityType;

        private BattleBattalionModel battalionModel;

        public override void OnAwake()
        {
            // Init runs before base.OnAwake and needs only the serialized settings, not the
            // Executor.
            this.Init();
            base.OnAwake();
            this.battalionModel = this.Executor.ModelAdaptor.BattleDataModel as BattleBattalionModel;
        }

        public override Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (this.IsComplete)
            {
                return this.CheckRunning(Runtime.Tasks.TaskStatus.Success);
            }

            if (this.battalionModel == null)
            {
                return Runtime.Tasks.TaskStatus.Failure;
            }

            BattleHeroModel heroModel = this.battalionModel.PickupSortieHeroModel(this.orderType, this.sortiePriorityType, this.soldierCategoryFilter);
            if (heroModel == null)
            {
                return Runtime.Tasks.TaskStatus.Failure;
            }

            BattleBuildingModel buidingModel = this.battalionModel.PickupSortieBuilding(BattleAIDefine.SortieObject.hero, this.sortieBuidingPriorityType);
            if (buidingModel == null || buidingModel.ProductingObject != null)
            {
                return Runtime.Tasks.TaskStatus.Failure;
            }

            // Looked up by the hero's own group id; this local variable hides the battalionModel
            // field.
            BattleBattalionModel battalionModel = BattleBattalionModel.Get(heroModel.GroupId);

            if (!battalionModel.CanSortieHero(heroModel.ModelKey, buidingModel.ModelKey))
            {
                return Runtime.Tasks.TaskStatus.Failure;
            }

            if (DataModel.BattleCondition.IsSync)
            {
                BattleBaseCtrl.SyncInstance.PhotonCommand.SendSortieUnit(buidingModel.ModelKey, heroModel.ModelKey);
                // In both modes the hero is sent toward the building's SortiePosition after the
                // sortie command.
                BattleBaseCtrl.SyncInstance.PhotonCommand.SendForceMove(heroModel.ModelKey, buidingModel.SortiePosition);
            }
            else
            {
                HeroSortieCommand heroSorite = new HeroSortieCommand(heroModel, buidingModel);
                ForceMoveCommand command = new ForceMoveCommand(heroModel);
                command.TargetPosition = buidingModel.SortiePosition;
            }

            this.IsComplete = true;
            return this.CheckRunning(Runtime.Tasks.TaskStatus.Success);
        }

        private void Init()
        {
            if (this.order == BattleAIDefine.Order.random)
            {
                // Unity's integer Random.Range excludes its upper bound, so this gives enum value
                // 0 or 1; the two draws below give 0 to 4 and 0 to 2.
                this.orderType = (BattleAIDefine.Order)UnityEngine.Random.Range(0, 2);
            }
            else
            {
                this.orderType = this.order;
            }

            if (this.sortiePriority == BattleAIDefine.SortiePriority.random)
            {
                this.sortiePriorityType = (BattleAIDefine.SortiePriority)UnityEngine.Random.Range(0, 5);
            }
            else
            {
                this.sortiePriorityType = this.sortiePriority;
            }

            if (this.sortieBuidingPriority == BattleAIDefine.SortieBuildingPriority.random)
            {
                this.sortieBuidingPriorityType = (BattleAIDefine.SortieBuildingPriority)UnityEngine.Random.Range(0, 3);
            }
            else
            {
                this.sortieBuidingPriorityType = this.sortieBuidingPriority;
            }
        }
    }
    
   
}
