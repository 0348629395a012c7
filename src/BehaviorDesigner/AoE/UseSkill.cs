/*
 * Task that makes the executor hero use its skill once. In sync battles it sends the skill and its
 * target over the network; otherwise it builds a UseSkillCommand with no target. It then marks
 * itself complete.
 */
using UnityEngine;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Battle;

namespace BehaviorDesigner.AoE
{
    [TaskCategory("AoE")]
    [TaskDescription("英雄のスキルを使用する")]
    public class UseSkill : AoEAction
    {
        private BattleHeroModel heroModel;

        public override void OnAwake()
        {
            base.OnAwake();
            this.heroModel = this.Executor.ModelAdaptor.BattleDataModel as BattleHeroModel;
        }

        public override TaskStatus OnUpdate()
        {
            if (this.IsComplete)
            {
                return this.CheckRunning(TaskStatus.Success);
            }

            if (this.heroModel == null)
            {
                return TaskStatus.Failure;
            }

            if (!this.IsComplete && this.heroModel.CanUseSkill())
            {
                // Without a usable target it returns Success after the hold but does not mark
                // itself complete, so the next update tries again.
                if (!this.heroModel.EnableSkillTarget()) return this.CheckRunning(TaskStatus.Success);

                if (DataModel.BattleCondition.IsSync)
                {
                    BattleBaseCtrl.SyncInstance.PhotonCommand.SendUseSkill(this.heroModel.ModelKey, this.heroModel.GetSkillTarget());
                }
                else
                {
                    UseSkillCommand useSkill = new UseSkillCommand(this.heroModel, null);
                }

                this.IsComplete = true;
            }

            if (this.IsComplete)
                return this.CheckRunning(TaskStatus.Success);

            // Reached when the skill cannot be used yet.
            return TaskStatus.Failure;
        }
    }
}
