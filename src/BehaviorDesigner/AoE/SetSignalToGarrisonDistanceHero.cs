/*
 * Task that sends an AI signal to up to count heroes of the executor battalion, ordered by
 * distance from the battalion's position. Heroes that already carry the signal count toward the
 * quota, so only the shortfall is sent. Candidates are sortying heroes without the signal that are
 * outside the optional ignore radius. OnUpdate gathers candidates with PickupSendTargets, sorts
 * them, signals the nearest or farthest ones and marks itself complete, so later updates only wait
 * out the running time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BattleModel;
using Random = UnityEngine.Random;
using Battle;

namespace BehaviorDesigner.AoE
{

    [TaskDescription("本拠地から近い or 遠い順にn体の英雄にシグナルを送信する。ignore distanceに0より大きな値を入力するとその距離以内にいる英雄は無視します。")]
    [TaskCategory("AoE")]
    public class SetSignalToGarrisonDistanceHero : AoEAction
    {
        [SerializeField]
        private BattleAIDefine.AISignal targetSignal;
        [SerializeField]
        private BattleAIDefine.DistanceType distanceType;
        [SerializeField]
        private int count;

        [SerializeField]
        private float ignoreDistance;

        private BattleBattalionModel battalionModel;

        private string modelKey;

        /// <summary>
        /// Squared once at awake, so the per-hero checks compare squared distances without a square
        /// root.
        /// </summary>
        private float ignoreDistanceSqr;

        public override void OnAwake()
        {
            base.OnAwake();
            this.battalionModel = this.Executor.ModelAdaptor.BattleDataModel as BattleBattalionModel;

            this.modelKey = this.battalionModel.ModelKey;
            this.ignoreDistanceSqr = this.ignoreDistance * this.ignoreDistance;
        }

        public override TaskStatus OnUpdate()
        {
            if (this.IsComplete)
            {
                return this.CheckRunning(TaskStatus.Success);
            }

            int sendCount = this.count;
            List<BattleHeroModel> pickups = new List<BattleHeroModel>();

            BattleHeroModel[] normalHeroes = this.battalionModel.Heroes;
            this.PickupSendTargets(this.battalionModel.Heroes, ref sendCount, pickups);

            // Reinforcement heroes are scanned only for an enemy group in a campaign battle, and
            // only while more than one send remains.
            if(this.battalionModel.IsEnemyGroup() && sendCount > 1 &&  DataModel.BattleCondition.IsCampaignBattleType && this.battalionModel.ReinforcementHeroes != null)
            {
                this.PickupSendTargets(this.battalionModel.ReinforcementHeroes, ref sendCount, pickups);
            }
            
            // If heroes already carrying the signal fill the quota, nothing is left to send, and
            // this is reported as failure.
            if (sendCount < 1)
                return TaskStatus.Failure;
            
            Vector3 basePos = this.battalionModel.Position;

            // 条件に応じて、ピックアップした英雄をソート
            pickups.Sort((BattleHeroModel a, BattleHeroModel b) =>
            {
                float aDistance = Vector3.SqrMagnitude((a.Position - basePos));
                float bDistance = Vector3.SqrMagnitude((b.Position - basePos));

                if (distanceType == BattleAIDefine.DistanceType.near)
                {
                    // The difference is scaled by 100 before flooring so that small distance gaps
                    // still give an order. Example: 2.5 against 2.3 gives 20, so for near b comes
                    // first.
                    return Mathf.FloorToInt((aDistance - bDistance) * 100f);
                }
                else
                {
                    return Mathf.FloorToInt((bDistance - aDistance) * 100f);
                }
            });

            List<BattleHeroModel> desideSends = new List<BattleHeroModel>();

            for (int pickIndex = 0, pickCount = pickups.Count; pickIndex < pickCount; pickIndex++)
            {
                if (pickIndex == sendCount)
                    break;

                desideSends.Add(pickups[pickIndex]);
            }

            if (desideSends.Count == 0)
                return TaskStatus.Failure;

            for (int index = 0, sendCounter = desideSends.Count;
                index < sendCounter;
                index++)
            {
                desideSends[index].SetOnSignal(targetSignal);
            }

            IsComplete = true;

            return this.CheckRunning(TaskStatus.Success);

        }

        private void PickupSendTargets(BattleHeroModel[] heroeModels, ref int sendCount, List<BattleHeroModel> pickups)
        {
            for (int index = 0, normalCount = heroeModels.Length; index < normalCount; index++)
            {
                BattleHeroModel model = heroeModels[index];

                if (model == null)
                    continue;

                // Example: count 3 with heroes A signaled, B sortying, C signaled, D sortying. A
                // lowers the quota to 2, B is picked, C lowers it to 1, D is picked, and after
                // sorting only one of B and D gets the signal.
                if (model.IsOnSignal(targetSignal))
                {
                    sendCount--;

                }

                if (sendCount == 0)
                    return;

                if (!model.IsSortying() || model.IsOnSignal(targetSignal))
                {
                    continue;
                }

                if (ignoreDistance > 0f && Vector3.SqrMagnitude(model.Position - this.battalionModel.Position) <= ignoreDistanceSqr)
                {
                    continue;
                }

                pickups.Add(model);

            }
        }
    }
}
