/*
 * Asks the unit's battalion whether a hero can sortie now and how many, and succeeds when sortie
 * is possible and that number is at least heroNum. The battalion is looked up once from the parent
 * DisplayObject's group.
 */
using Battle;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.AoE
{
    [TaskCategory("AoE")]
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("出撃可能な部隊があるか判定する")]
    public class IsHeroSortiePossible : Conditional
    {
        [SerializeField]
        private int heroNum = 0;

        BattleModel.BattleBattalionModel battalionModel;

        /// <summary>
        /// 初期化.
        /// </summary>
        public override void OnAwake()
        {
            Battle.DisplayObject displayObject = transform.parent.GetComponent<DisplayObject>();

            // Without a DisplayObject the battalion stays null and every update fails.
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

            int maxNum = 0;
            int currentNum = 0;
            // Only currentNum is compared; the reported maximum plays no part in the result.
            bool isSortie = this.battalionModel.CanSortieHero(out currentNum, out maxNum);

            // 条件を満たしているか判定する
            if (isSortie && this.heroNum <= currentNum)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
