/*
 * Reports Success while the hero is really travelling. It has to have moved at least
 * minMoveDistance since the last accepted position, must not have attacked within
 * ignoreAttackCheckSec, and must be able to move, be in its run motion and still be farther than
 * destinationDistance from its target. All distances are compared as squares, precomputed in
 * OnAwake, so no square roots are taken.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
    [TaskDescription("英雄が移動中かどうか判定する。")]
    [TaskCategory("AoE")]
    public class CheckMoving : Conditional
    {
        [BehaviorDesigner.Runtime.Tasks.TooltipAttribute("ここで指定した秒以内に攻撃していたら失敗を返す。")]
        [SerializeField]
        private float ignoreAttackCheckSec = 1f;
        [BehaviorDesigner.Runtime.Tasks.TooltipAttribute("判定開始時の座標からこの距離を移動していない場合は失敗を返す。")]
        [SerializeField]
        private float minMoveDistance = 40f;
        /// <summary>
        /// Zero by default, so any remaining distance above zero satisfies this check.
        /// </summary>
        [BehaviorDesigner.Runtime.Tasks.TooltipAttribute("目的地までの残り距離がこの数字以上であれば成功")]
        [SerializeField]
        private float destinationDistance;

        private BattleModel.BattleHeroModel heroModel  = null;

        private float                   destinationDistanceSqr;
        private float                   minMoveDistanceSqr;
        /// <summary>
        /// Baseline for the movement check; it moves forward only when the hero has covered
        /// minMoveDistance, so slow drift adds up across updates.
        /// </summary>
        private Vector3                 prevPosition;

        // 初期化処理
        public override void OnAwake()
        {
            Battle.DisplayObject displayObject = this.transform.parent.GetComponent<Battle.DisplayObject>();
            // The parent DisplayObject must be a Hero; its model is read on every update.
            Battle.Hero hero = displayObject as Battle.Hero;
            this.heroModel = hero.HeroModel;
            this.destinationDistanceSqr = this.destinationDistance * this.destinationDistance;
            // Example: the default 40 becomes 1600, matched against squared displacement.
            this.minMoveDistanceSqr = this.minMoveDistance * this.minMoveDistance;

            prevPosition = heroModel.CenterPosition;
        }

        // 移動中かどうか確認して、移動中だったらSuccessを返す
        public override TaskStatus OnUpdate()
        {
            // Fails until the hero has moved at least minMoveDistance from the baseline.
            if(Vector3.SqrMagnitude(heroModel.CenterPosition - prevPosition) < this.minMoveDistanceSqr) {
                return TaskStatus.Failure;
            }
            // The baseline is updated before the attack and motion checks, so it advances even
            // when those later checks fail.
            prevPosition = heroModel.CenterPosition;

            // Cutoff time: elapsed battle time minus the ignore window, clamped at 0. Example: at
            // 10s with a 1s window the cutoff is 9; a LastAttackElapsedTime of 9.5 is later, so
            // the task fails.
            float lastAttackElapsedTime = Mathf.Max(0f, BattleModel.BattleTimer.elapsedTime - this.ignoreAttackCheckSec);
            float elapsedTime = this.heroModel.LastAttackElapsedTime;
            if(lastAttackElapsedTime < elapsedTime) {
                return TaskStatus.Failure;
            }

            // Success requires the hero to be able to move, be in its run motion and have more
            // than destinationDistance left to TargetPosition.
            if(this.heroModel.CanMove() &&
               this.heroModel.IsRunMotion &&
               destinationDistanceSqr < Vector3.SqrMagnitude(this.heroModel.TargetPosition - this.heroModel.CenterPosition)) {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
