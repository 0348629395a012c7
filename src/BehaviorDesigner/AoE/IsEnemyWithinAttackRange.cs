/*
 * Asks the unit's model how many targets are in its attack range and succeeds when the count
 * reaches num. Any missing link from the DisplayObject to its model makes the task fail.
 */
using Battle;
using Battle.AI;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

//-----------------
// 【概　　要】攻撃範囲内に敵が入っているか判定する。
// 【AIノード】classを登録する
//-----------------

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("敵が攻撃範囲内にいればターゲットを設定して \"Success\" を返し、いなければ \"Failure\" を返す。")]
    [TaskCategory("AoE")]
    public class IsEnemyWithinAttackRange : Conditional
    {
        [SerializeField]
        private int num = 0;

        // DisplayObjectの取得
        private DisplayObject displayObject;

        public override void OnAwake()
        {
            // HeroGameObjectのコンポーネントを取得
            this.displayObject = this.transform.parent.GetComponent<DisplayObject>();
        }

        public override TaskStatus OnUpdate()
        {
            // 敵が範囲内に入っているか判定を行う
            if (this.displayObject == null || this.displayObject.ModelAdaptor == null || this.displayObject.ModelAdaptor.BattleDataModel == null)
            {
                return TaskStatus.Failure;
            }

            // 攻撃範囲内の敵を取得して、その数を代入する
            int hitNum = 0;
            // Only the count returned through hitNum is used here.
            displayObject.ModelAdaptor.BattleDataModel.PickupInAttackRangeTargets(out hitNum);

            // Example: num 2 with 3 targets succeeds; with 1 it fails. With num 0, the count only
            // needs to be at least 0.
            if (this.num >= 0 && hitNum >= this.num)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
