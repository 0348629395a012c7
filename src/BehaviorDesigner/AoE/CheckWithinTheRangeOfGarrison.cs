/*
 * Counts the units of one group that lie at a chosen distance from a garrison, and compares that
 * number with soldierCount. The garrison and the counted group can each be ours or the enemy's.
 * OnAwake resolves both groups, merges the category list into one flag value and squares the
 * distance. Each update scans the heroes, weapons and buildings whose category flag is set.
 * CheckCount applies the state and death checks and CheckDistance the distance comparison.
 */
using System.Collections.Generic;
using Battle.AI;
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Sisters;
using UnityEngine;

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("本拠地から指定距離以内に指定のグループの部隊(兵器含む)が指定数いるかいないかを判定する。")]
    [TaskCategory("AoE")]
    public class CheckWithinTheRangeOfGarrison : Conditional {
        [SerializeField]
        private BattleAIDefine.GroupType garrisonGroupType;     // 本拠地のグループタイプ
        /// <summary>
        /// Compares a unit's squared distance with the squared targetDistance, so greater or less
        /// keeps its plain meaning.
        /// </summary>
        [SerializeField]
        private BattleAIDefine.CompareType  distanceCompareType;   // 距離の比較タイプ
        [SerializeField]
        private float                       targetDistance;        // 本拠地から○○メートル

        [SerializeField]
        private List<BattleAIDefine.LargeCategory>   categoryFilter;          // 数えるカテゴリフィルター

        [SerializeField]
        private BattleAIDefine.GroupType     soldierGroupType;      // 数えるグループ
        [SerializeField]
        private BattleAIDefine.CompareType   soldierCompareType;    // 比較タイプ
        [SerializeField]
        private int             soldierCount;           // ユニットの数


        private Battle.DisplayObject displayObject;
        private BattleGarrisonModel garrison;
        private int soldierGroupId;

        /// <summary>
        /// True when the list has entries; every category check in OnUpdate requires it.
        /// </summary>
        private bool useCategoryFilter;
        private BattleAIDefine.LargeCategory filterCategory;
        private float checkDistance;

        public override void OnAwake() {
            this.displayObject = this.transform.parent.GetComponent<DisplayObject>();
            int garrisonGroupId = this.displayObject.ModelAdaptor.GroupId;
            if(this.garrisonGroupType == BattleAIDefine.GroupType.enemy) {
                var enemyBattalion = BattleBattalionModel.GetOtherBattalion(garrisonGroupId);
                garrisonGroupId = enemyBattalion.GroupId;
            }
            // The garrison belongs to our group or the other battalion's; CheckDistance fails
            // every unit if none is found.
            this.garrison = BattleGarrisonModel.Get(garrisonGroupId);

            // The counted group is resolved on its own, so the garrison and the counted units may
            // belong to different sides.
            this.soldierGroupId = this.displayObject.ModelAdaptor.GroupId;
            if(this.soldierGroupType == BattleAIDefine.GroupType.enemy) {
                var enemyBattalion = BattleBattalionModel.GetOtherBattalion(this.soldierGroupId);
                this.soldierGroupId = enemyBattalion.GroupId;
            }

            this.useCategoryFilter = (this.categoryFilter != null && this.categoryFilter.Count > 0);
            this.filterCategory = BattleAIDefine.LargeCategory.None;
            if(useCategoryFilter) {
                for(int i = 0, count = categoryFilter.Count; i < count; ++i) {
                    // Entries are OR'd, so Hero plus Weapon sets both bits and both lists are
                    // scanned.
                    filterCategory |= categoryFilter[i];
                }
            }

            this.checkDistance = targetDistance;
            if(checkDistance < 0f) {
                // With a negative target, every squared distance is below MaxValue, so a less-type
                // comparison accepts any unit.
                checkDistance = float.MaxValue;
            } else {
                // Example: 30 meters becomes 900, matching the squared distance in CheckDistance.
                checkDistance *= checkDistance;
            }
        }

        public override TaskStatus OnUpdate() {
            int inRangeCount = 0;

            // Each selected category adds the count from its own list. Example: Hero and Building
            // selected, 2 heroes and 1 building in range, total 3.
            if(useCategoryFilter && (filterCategory & BattleAIDefine.LargeCategory.Hero) != 0) {
                inRangeCount += CheckCount(BattleHeroModel.HeroModels, false);
            }
            if(useCategoryFilter && (filterCategory & BattleAIDefine.LargeCategory.Weapon) != 0) {
                inRangeCount += CheckCount(BattleWeaponModel.WeaponModels, false);
            }
            if(useCategoryFilter && (filterCategory & BattleAIDefine.LargeCategory.Building) != 0) {
                inRangeCount += CheckCount(BattleBuildingModel.BuildingModels, true);
            }

            // 判定を行う
            if(BattleAIUtility.Compare(inRangeCount, soldierCount, soldierCompareType)) {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Failure;
        }

        
        /// <summary>
        /// Counts models of the counted group that are active and pass the distance test: buildings
        /// must be complete, other units must be sortying, and dead models are skipped.
        /// </summary>
        private int CheckCount<T>(List<T> models, bool isBuilding) where T : BattleBasicModel {
            int inRangeCount = 0;
            for(int i = 0, count = models.Count; i < count; ++i) {
                var model = (BattleBasicModel)models[i];
                if(model == null || model.GroupId != this.soldierGroupId) {
                    continue;
                }
                if(isBuilding) {
                    BattleBuildingModel building = model as BattleBuildingModel;
                    if(!building.IsCompletion()) {
                        continue;
                    }
                } else {
                    BattleMilitaryModel military = model as BattleMilitaryModel;
                    if(!military.IsSortying()) {
                        continue;
                    }
                }
                if(model.ParameterModel.IsDead) {
                    continue;
                }

                if(CheckDistance(model)) {
                    ++inRangeCount;
                }
            }
            return inRangeCount;
        }

        /// <summary>
        /// Squared center-to-center distance from the garrison, compared with checkDistance under
        /// distanceCompareType.
        /// </summary>
        private bool CheckDistance(BattleBasicModel model) {
            if(this.garrison == null) {
                return false;
            }

            float distanceSqr = Vector3.SqrMagnitude(model.CenterPosition - this.garrison.CenterPosition);
            return BattleAIUtility.Compare(distanceSqr, this.checkDistance, this.distanceCompareType);
        }
    }
}
