/*
 * Counts the heroes that are sortying and on the chosen AI signal, then compares the count with
 * count using compareType. The battalion comes from the parent DisplayObject's model in OnAwake.
 * Each update counts its Heroes, and also counts its ReinforcementHeroes when the battalion is an
 * enemy group in a campaign battle.
 */
using Battle.AI;
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

//-----------------
// 【概　　要】指定のシグナルを受けている英雄の数をCompareTypeで比較して、条件通りであればSuccessを返す。
// 【AIノード】classを登録する
//-----------------

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("指定のシグナルを受けている英雄の数をCompareTypeで比較して、条件通りであればSuccessを返す")]
    [TaskCategory("AoE")]
    public class CheckSignalNumber : Conditional
    {
        /// <summary>
        /// Signal a hero must be on, checked with IsOnSignal.
        /// </summary>
        [SerializeField]
        private BattleAIDefine.AISignal   targetSignal; // 判定するシグナル
        [SerializeField]
        private BattleAIDefine.CompareType compareType;
        [SerializeField]
        private int     count = 0;    // 数

        private BattleBattalionModel battalionModel;

        public override void OnAwake()
        {
            var displayObject = transform.parent.GetComponent<DisplayObject>();
            // The parent's model must be a battalion; every update reads its hero arrays.
            this.battalionModel = displayObject.ModelAdaptor.BattleDataModel as BattleBattalionModel;
        }

        public override TaskStatus OnUpdate()
        {
            // 実際にシグナルを受けているキャラの数を集計する。
            int  activeCount = 0;

            // 自分所属の英雄たちの集計を行う
            BattleHeroModel[] ownHeroes = this.battalionModel.Heroes;

            // Null slots and heroes not sortying are skipped, so only deployed heroes are counted.
            for (int i = 0, iMax = ownHeroes.Length; i < iMax; ++i)
            {
                BattleHeroModel hero = ownHeroes[i];
                if (hero == null)
                {
                    continue;
                }
                if (hero.IsSortying())
                {
                    // 該当する英雄ならActiveCountをインクリメント。
                    if (hero.IsOnSignal(targetSignal))
                    {
                        activeCount++;
                    }
                }
            }

            // 補充対象であればもう片方の英雄たちも集計する。
            BattleHeroModel[] otherHeroes = this.battalionModel.ReinforcementHeroes;
            // Reinforcements are added only for an enemy battalion in a campaign battle, and only
            // when the array exists.
            if (battalionModel.IsEnemyGroup() && DataModel.BattleCondition.IsCampaignBattleType && otherHeroes != null)
            {
                for (int i = 0, iMax = otherHeroes.Length; i < iMax; ++i)
                {
                    BattleHeroModel hero = otherHeroes[i];
                    if (hero == null)
                    {
                        continue;
                    }
                    if (hero.IsSortying())
                    {
                        // 該当する英雄ならActiveCountをインクリメント。
                        if (hero.IsOnSignal(targetSignal))
                        {
                            activeCount++;
                        }
                    }
                }
            }

            // 条件判定が通ればSuccessを返して、そうでなければFailureを返す
            if (BattleAIUtility.Compare(activeCount, this.count, this.compareType))
            {
                // Example: compareType greaterEqual with count 2 succeeds once two deployed heroes
                // carry the signal.
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
