/*
 * Returns Success on every update without reading any battle state.
 */
using Sisters;
using Battle;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Battle.AI;

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("自分の本拠地が攻撃されているか判定する")]
    [TaskCategory("AoE")]
    public class IsAttackedMyBase:Conditional
    {
        public override TaskStatus OnUpdate()
        {
            TaskStatus status = TaskStatus.Success;

            return status;
        }
    }
}
