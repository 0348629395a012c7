/*
 * Counts the buildings, heroes and weapons of one side that are inside a radius around the unit
 * running this task, and compares that count with a threshold. OnAwake fixes three things once:
 * the model doing the check, the group to count (its own or the opposing battalion's), and the
 * radius. Each OnUpdate sends the building, hero and weapon lists through SearchInRangeModel. That
 * method applies CheckAttackTargetFilter, state, group, death, eyesight and distance checks. The
 * summed count goes to BattleAIUtility.Compare with objectNum and compareType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Sisters;
using Battle;
using Battle.AI;
using BattleModel;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE"), TaskDescription("移動可能ユニット自身を中心にしてnメートル以内にある部隊、建物のオブジェクト数をチェック。")]
	public class CheckInRangeObject : Conditional
	{
        /// <summary>
        /// With enemy, the default, OnAwake swaps the checked group to the opposing battalion's
        /// group; any other value counts the checker's own group.
        /// </summary>
        [SerializeField]
        private BattleAIDefine.GroupType groupType = BattleAIDefine.GroupType.enemy;
        [SerializeField]
        private BattleAIDefine.CompareType compareType = BattleAIDefine.CompareType.greaterEqual;
        /// <summary>
        /// Null or empty means buildings, heroes and weapons are all counted; otherwise only the
        /// listed kinds pass.
        /// </summary>
        [SerializeField]
        private List<BattleAIDefine.AttackTargetFilter>    targetFilters;  // 攻撃の対象フィルター
        [SerializeField]
        private int         objectNum;      // 何以下/以上となっているか
        [SerializeField]
        private float       checkRange;     // 自分を中心にして判定する範囲
        /// <summary>
        /// Takes effect only when the checker is a hero; for any other model the radius stays
        /// checkRange.
        /// </summary>
        [SerializeField]
        private bool        useSkillRange;

        // DisplayObjectの取得
        private DisplayObject displayObject;
        /// <summary>
        /// Group whose objects are counted; it starts as the checker's own group and may be
        /// replaced by the other battalion's group.
        /// </summary>
        private int checkGroupId;
        private BattleBasicModel checkerModel;
        private float range;

        // Use this for initialization
        public override void OnAwake()
        {
            // The behaviour's parent must carry a DisplayObject with a model adaptor; every later
            // step reads checkerModel.
            displayObject = this.transform.parent.GetComponent<DisplayObject>();
            checkerModel = displayObject.ModelAdaptor.BattleDataModel;
            this.checkGroupId = checkerModel.GroupId;
            if (groupType == BattleAIDefine.GroupType.enemy)
            {
                // Enemy mode: count the other battalion's objects instead of our own.
                BattleBattalionModel battalion = BattleBattalionModel.GetOtherBattalion(this.checkGroupId);
                this.checkGroupId = battalion.GroupId;
            }
            this.range = this.checkRange;
            var hero = this.checkerModel as BattleHeroModel;
            // Example: with useSkillRange on, a hero whose SkillRange is 12 searches 12 whatever
            // checkRange holds; a non-hero with checkRange 8 still searches 8.
            if(this.useSkillRange && hero != null) {
                this.range = hero.HeroParam.SkillRange;
            }
        }

        // Return the status of the task.
        public override TaskStatus OnUpdate()
        {
            int inRangeCount = 0;
            // Buildings are always searched, with the filters passed on, so building-type filters
            // narrow them and hero- or weapon-only filters reject them all.
            inRangeCount += SearchInRangeModel(BattleBuildingModel.BuildingModels, this.targetFilters, true);
            // Heroes and weapons are gated here by list membership and then passed null filters,
            // so every hero or weapon passes the filter step. Example: filters [hero] count heroes
            // only: every building fails the filter and the weapon search is skipped.
            if(targetFilters == null || targetFilters.Count == 0 || targetFilters.Contains(BattleAIDefine.AttackTargetFilter.hero)) {
                inRangeCount += SearchInRangeModel(BattleHeroModel.HeroModels, null, false);
            }
            if(targetFilters == null || targetFilters.Count == 0 || targetFilters.Contains(BattleAIDefine.AttackTargetFilter.weapon)) {
                inRangeCount += SearchInRangeModel(BattleWeaponModel.WeaponModels, null, false);
            }

            // Success when the total meets objectNum under compareType, e.g. greaterEqual with
            // objectNum 3 and 4 found.
            if(BattleAIUtility.Compare(inRangeCount, this.objectNum, this.compareType)) {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Failure;
        }

        // 各モデルデータに対して、検索をかけていく。
        private int SearchInRangeModel<T>(List<T> models, List<BattleAIDefine.AttackTargetFilter> targetFilters, bool isBuilding) where T : BattleBasicModel
        {
            // Applies each check in order and counts models that pass all of them; any failing
            // check skips the model.
            int searched = 0;
            for(int i = 0, count = models.Count; i < count; ++i) {
                var model = (BattleBasicModel)models[i];
                // Null entries and the checker itself are never counted.
                if(model == null || model == checkerModel) {
                    continue;
                }

                if(!CheckAttackTargetFilter(model, targetFilters)) {
                    //ここでフィルターを再チェック
                    continue;
                }

                // isBuilding decides which cast is used: buildings are skipped when broken, and
                // other units are skipped unless sortying.
                BattleBuildingModel building = model as BattleBuildingModel;
                if(isBuilding) {
                    if(building.IsBreakeage()) {
                        continue;
                    }
                } else {
                    BattleMilitaryModel military = model as BattleMilitaryModel;
                    if(military.IsSortying() == false) {
                        continue;
                    }
                }

                // Only models in the group chosen in OnAwake are counted.
                if(!model.IsSameGroup(this.checkGroupId)) {
                    continue;
                }
                if(model.ParameterModel.IsDead) {
                    continue;
                }

                //敵グループから索敵した場合は視野相対チェック
                if(isBuilding) {
                    // Visibility is judged from the checker's own group for both kinds, using the
                    // absolute test for buildings and the relative one for units.
                    if(!building.IsAbsoluteWithinEyesight(this.checkerModel.GroupId)) {
                        continue;
                    }
                } else {
                    if(!model.IsWithinEyesight(this.checkerModel.GroupId)) {
                        continue;
                    }
                }

                //自分中心で距離判定
                if(this.checkerModel.CheckDistance(model.ModelKey, this.range)) {
                    // A model is counted only when checkerModel.CheckDistance finds its key within
                    // the radius fixed in OnAwake.
                    ++searched;
                }
            }
            return searched;
        }

        // 各ユニットの種別チェック
        private bool CheckAttackTargetFilter(BattleBasicModel model, List<BattleAIDefine.AttackTargetFilter> targetFilters)
        {
            // No filters means every kind passes.
            if(targetFilters == null || targetFilters.Count == 0) {
                return true;
            }

            BattleBuildingModel building = model as BattleBuildingModel;
            if(building != null) {
                // A buildingAll entry lets any building pass before the per-type loop runs.
                if(targetFilters.Contains(BattleAIDefine.AttackTargetFilter.buildingAll)) {
                    return true;
                }

                // The first filter matching the building's type or state returns true; hero and
                // weapon entries match no case here and fall through.
                for(int i = 0, count = targetFilters.Count; i < count; ++i) {
                    var filter = targetFilters[i];
                    switch(filter) {
                    case BattleAIDefine.AttackTargetFilter.garrison: {
                        if(model is BattleGarrisonModel) {
                            return true;
                        }
                        break;
                    }
                    case BattleAIDefine.AttackTargetFilter.watchtower: {
                        if(model is BattleWatchTowerModel) {
                            return true;
                        }
                        break;
                    }
                    case BattleAIDefine.AttackTargetFilter.frontline: {
                        if(model is BattleFrontlineBaseModel) {
                            return true;
                        }
                        break;
                    }
                    case BattleAIDefine.AttackTargetFilter.siegeworkshop: {
                        if(model is BattleWorkshopModel) {
                            return true;
                        }
                        break;
                    }
                    case BattleAIDefine.AttackTargetFilter.resourcebuilding: {
                        if(model is BattleResourceBuildingModel) {
                            return true;
                        }
                        break;
                    }
                    case BattleAIDefine.AttackTargetFilter.buildingAll: {
                        if(building.IsCompletion()) {
                            return true;
                        }
                        break;
                    }
                    case BattleAIDefine.AttackTargetFilter.constructionBuilding: {
                        if(building.IsConstruction()) {
                            return true;
                        }
                        break;
                    }
                    } // switch end
                } // for end
            } else { // BattleBuildingModel
                // Non-buildings pass only as a hero with the hero filter or a weapon with the
                // weapon filter.
                if((model is BattleHeroModel) && targetFilters.Contains(BattleAIDefine.AttackTargetFilter.hero)) {
                    return true;
                } else if((model is BattleWeaponModel) && targetFilters.Contains(BattleAIDefine.AttackTargetFilter.weapon)) {
                    return true;
                }
            }

            // No filter matched.
            return false;
        }
	}
}
