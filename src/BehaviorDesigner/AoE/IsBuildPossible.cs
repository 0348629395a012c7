/*
 * Reports Success only when the unit's battalion can build and is still under its building count
 * limit. The battalion is found once from the parent DisplayObject's group.
 */
using Battle;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

//-----------------
// 【概　　要】建築可能な建築エリア、および建物があるか判定する
// 【AIノード】classを登録する
//-----------------

namespace BehaviorDesigner.AoE
{
    [TaskCategory("AoE")]
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("建築可能な建築エリア、および建物があるか判定する")]
    public class IsBuildPossible : Conditional
    {
        BattleModel.BattleBattalionModel battalionModel;

        /// <summary>
        /// 初期化.
        /// </summary>
        public override void OnAwake()
        {
            Battle.DisplayObject displayObject = transform.parent.GetComponent<DisplayObject>();

            // A missing DisplayObject leaves the battalion null, and OnUpdate then fails.
            if (displayObject != null)
            {
                this.battalionModel = BattleModel.BattleBattalionModel.Get(displayObject.ModelAdaptor.GroupId);
            }
        }

        /// <summary>
        /// 判定処理.
        /// </summary>
        /// <returns>タスクの状態。</returns>
        public override TaskStatus OnUpdate()
        {
            if (this.battalionModel == null)
            {
                return TaskStatus.Failure;
            }

            // 条件を満たしているか判定する
            if (!this.battalionModel.CanBuildBuilding())
            {
                // 建物の建築不可であればなにも返さない
                return TaskStatus.Failure;
            }

            // Then the battalion must still be under its building limit.
            if ( !this.battalionModel.CheckBuildingCountLimit() )
            {
                // 建物の最大数を超えていればだめ
                return TaskStatus.Failure;  // エラー
            }

            return TaskStatus.Success;
        }
    }
}
