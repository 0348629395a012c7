/*
 * Returns Success when the civilization of the battalion that owns this task's unit equals the one
 * picked in the inspector. The battalion is looked up once from the parent DisplayObject's group.
 * A missing DisplayObject or battalion makes every update fail.
 */
using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Sisters;
using UnityEngine;

//-----------------
// 【概　　要】インスペクタから文明を1つ選択する。このAIをつけたプレイヤー自身、もしくは英雄/兵器/建物/労働者の所持者であるプレイヤーの文明が、選んだ文明と同じならば"Success"を返す。
// 【AIノード】classを登録する
//-----------------

namespace BehaviorDesigner.AoE
{
    [BehaviorDesigner.Runtime.Tasks.TaskDescription("インスペクタから文明を1つ選択する。このAIをつけたプレイヤー自身、もしくは英雄/兵器/建物/労働者の所持者であるプレイヤーの文明が、選んだ文明と同じならば\"Success\"を返す。")]
    [TaskCategory("AoE")]
    public class CivilizationSelector : Conditional
    {
        [SerializeField]
        private CivilizationType civilizationType = (CivilizationType)0;          // 判定文明

        BattleBattalionModel battalionModel;

        public override void OnAwake()
        {
            Battle.DisplayObject displayObject = transform.parent.GetComponent<DisplayObject>();

            // Without a DisplayObject the battalion stays null and OnUpdate returns Failure.
            if (displayObject != null)
            {
                this.battalionModel = BattleBattalionModel.Get(displayObject.ModelAdaptor.GroupId);
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (this.civilizationType == (CivilizationType)0)
            {
                // Logs the error but carries on, so the zero value is still compared.
                Debug.LogError("You must choose Civilization Type");
            }

            if ( this.battalionModel == null )
            {
                return TaskStatus.Failure;  // エラー
            }

            // 文明が合致するか判定する。
            if ( this.battalionModel.activeArmy.Civ == (int)this.civilizationType )
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
