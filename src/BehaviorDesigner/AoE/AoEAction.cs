/*
 * Base for AoE action tasks: it caches the DisplayObject on the behavior's parent, and
 * CheckRunning holds a result as Running until runningTime seconds of battle time have passed
 * since OnStart.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;
using BattleModel;

namespace BehaviorDesigner.AoE
{
    public class AoEAction : Runtime.Tasks.Action
    {
        [SerializeField]
        private float runningTime;
        private float startTime;

        protected DisplayObject Executor { get; private set; }
        protected bool IsComplete { get; set; }

        public override void OnAwake()
        {
            this.Executor = this.transform.parent.GetComponent<DisplayObject>();
        }

        public override void OnStart()
        {
            startTime = BattleTimer.elapsedTime;
            IsComplete = false;
        }

        /// <summary>
        /// Example: with runningTime 3 and a start at 10, at 12 the test 10 &gt; 9 holds and
        /// Running is returned; at 13.5 it fails and originalStatus is returned. A startTime of 0
        /// skips the hold.
        /// </summary>
        protected TaskStatus CheckRunning(TaskStatus originalStatus)
        {
            if (startTime > 0 && startTime > BattleTimer.elapsedTime - runningTime)
            {
                return TaskStatus.Running;
            }

            return originalStatus;
        }
    }
}
