/*
 * Counts the sortying weapons of one group, narrowed by siege category, then compares the result
 * with count using compareType. OnAwake resolves that group once, taking the own battalion or the
 * other one. Each update scans the global weapon list.
 */
using System.Collections.Generic;
using Battle.AI;
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Sisters;
using UnityEngine;

//-----------------
// 【概　　要】視野内に存在する兵器数をチェックする。
// 【AIノード】classを登録する
//-----------------

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("視野内に存在する兵器数をチェックする。")]
    [TaskCategory("AoE")]
    public class CheckWeaponNumber : Conditional
    {
        /// <summary>
        /// Null or empty counts every category; otherwise a weapon's WeaponSiegeCategory must be in
        /// the list.
        /// </summary>
        [SerializeField]
        private List<WeaponSiegeCategory> weaponCategoryFilter; // 兵器カウントフィルター
        [SerializeField]
        private BattleAIDefine.GroupType     groupType;      // 数えるグループ
        [SerializeField]
        private BattleAIDefine.CompareType   compareType;
        [SerializeField]
        private int         count = 0;    // 数

        private int targetGroupId;

        public override void OnAwake()
        {
            var displayObject = transform.parent.GetComponent<DisplayObject>();
            int groupId = displayObject.ModelAdaptor.GroupId;
            // For myself, the parent's model must itself be a battalion; otherwise the other
            // battalion is looked up from our group.
            BattleBattalionModel battalionModel = (groupType == BattleAIDefine.GroupType.myself)
                ? displayObject.ModelAdaptor.BattleDataModel as BattleBattalionModel : BattleBattalionModel.GetOtherBattalion(groupId);
            targetGroupId = battalionModel.GroupId;
        }

        public override TaskStatus OnUpdate()
        {
            int weaponCount = 0;

            var models = BattleWeaponModel.WeaponModels;
            for(int i = 0, imax = models.Count; i < imax; ++i) {
                var weapon = models[i];
                // Category filter first, then group and sortie state.
                if((weaponCategoryFilter != null) && (weaponCategoryFilter.Count > 0) && !weaponCategoryFilter.Contains(weapon.WeaponSiegeCategory)) {
                    continue;
                }
                if(weapon.IsSameGroup(this.targetGroupId) == false || weapon.IsSortying() == false) {
                    continue;
                }
                //ここで視野の判定を行う
                if(weapon.IsWithinEyesight(this.targetGroupId)) {
                       ++weaponCount;
                }
            }

            // 判定を行う
            if(BattleAIUtility.Compare(weaponCount, this.count, this.compareType))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
