/*
 * Counts the sortying heroes of either the unit's own battalion or the opposing one, then compares
 * that number with count using compareType. For the opposing side, only heroes visible to the
 * unit's own group are counted.
 */
using Battle.AI;
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

//-----------------
// 【概　　要】部隊の出撃数をチェックする。
// 【AIノード】classを登録する
//-----------------

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("部隊の出撃数をチェックする。")]
    [TaskCategory("AoE")]
    public class CheckSortieNumber : Conditional
    {
        [SerializeField]
        private BattleAIDefine.GroupType     groupType;      // 数えるグループ
        [SerializeField]
        private BattleAIDefine.CompareType   compareType;
        [SerializeField]
        private int         count = 0;    // 数

        private BattleBattalionModel battalionModel;
        private int myGroupId;

        public override void OnAwake()
        {
            var displayObject = transform.parent.GetComponent<DisplayObject>();
            int groupId = displayObject.ModelAdaptor.GroupId;
            // The battalion is resolved once here, so every update counts the same battalion.
            this.battalionModel = (groupType == BattleAIDefine.GroupType.myself)
                ? BattleBattalionModel.Get(groupId) : BattleBattalionModel.GetOtherBattalion(groupId);
            // Kept so the visibility check is made from our own group even when counting the other
            // side.
            this.myGroupId = groupId;
        }

        public override TaskStatus OnUpdate()
        {
            int sortieCount = 0;

            // 指定グループの英雄を走査する
            BattleHeroModel[] openHeroes = this.battalionModel.Heroes;
			for(int i = 0, imax = openHeroes.Length; i < imax; ++i) {
                BattleHeroModel hero = openHeroes[i];
				// Empty slots and heroes not sortying are ignored.
				if(hero == null || !hero.IsSortying()) {
                    continue;
                }
                // Only for the other side: heroes our group cannot see are left out. Our own
                // heroes are always counted.
                if(
                    (groupType != BattleAIDefine.GroupType.myself)
                    //ここで視野の判定を行う
                    && !hero.IsWithinEyesight(this.myGroupId)) {
                        continue;
                }
                
                ++sortieCount;
            }

            // 判定を行う
           if(BattleAIUtility.Compare(sortieCount, this.count, this.compareType))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
