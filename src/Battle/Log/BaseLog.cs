/*
 * Base for logs sampled at a fixed interval. Update counts elapsed time down and, at zero, resets
 * the counter to UpdateInterval and calls OnUpdate. Because the counter starts at 0, the first
 * Update samples at once.
 */
using UnityEngine;
using MiroNia.Common;

namespace Battle.Log
{
    public abstract class BaseLog
    {
        private float updateTimeCount;

        public abstract void WriteLog();

        protected abstract float UpdateInterval { get; }

        protected abstract void OnUpdate();

        public void Update(float elapsedTime)
        {
            this.updateTimeCount -= elapsedTime;
            if (this.updateTimeCount > 0) return;

            this.updateTimeCount = this.UpdateInterval;
            this.OnUpdate();
        }
    }
}
