/*
 * Tells whether this hero is the target of the current destroy-enemy-squad win condition. With
 * checkType False, the test is inverted. Heroes in the player's own army group always fail, as
 * does any battle whose win condition is missing or of another kind.
 */
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Sisters;
using UnityEngine;

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("自身が勝利条件で討伐対象になっているか判定する。討伐対象の場合Successを返す。")]
    [TaskCategory("AoE")]
    public class IsConditionHero : Conditional
    {
        [SerializeField,BehaviorDesigner.Runtime.Tasks.Tooltip("True：自身が条件英雄かだったらSuccess、False：自身が条件英雄じゃない場合Success")]
        private BattleAIDefine.Bool checkType = BattleAIDefine.Bool.True;

        BattleHeroModel heroModel;

        public override void OnAwake()
        {
            Battle.DisplayObject displayObject = transform.parent.GetComponent<DisplayObject>();

            // The parent's model must be a hero; HeroId and GroupId are read on every update.
            this.heroModel = displayObject.ModelAdaptor.BattleDataModel as BattleHeroModel;
        }

        public override TaskStatus OnUpdate()
        {

            // 敵と味方の判定をする
            if ( this.heroModel.GroupId == DataModel.BattleCondition.MyArmy.GroupID )
            {
                // 自軍のオブジェクトであれば処理しない
                return TaskStatus.Failure;
            }

            // 倒すだけの条件英雄かどうかを判定する
            BattleWinLoseCondition condition = BattleWinLoseConditionModel.GetCurrentWinCondition();
            // Fails when no win condition is current.
            if ( condition == null )
            {
                return TaskStatus.Failure;
            }

            // 倒すだけの条件であれば処理をする
            if ( condition.ActionType != CampaignActionType.destroy || condition.TargetType != CampaignTargetType.enemy_squad )
            {
                return TaskStatus.Failure;
            }
            
            // 条件英雄かどうかを判定する
            if ( checkType == BattleAIDefine.Bool.True && condition.TargetId == this.heroModel.HeroId)
            {
                return TaskStatus.Success;
            }
            else if( checkType == BattleAIDefine.Bool.False && condition.TargetId != this.heroModel.HeroId )
            {
                return TaskStatus.Success;
            }

            // 失敗
            return TaskStatus.Failure;
        }
    }
}
