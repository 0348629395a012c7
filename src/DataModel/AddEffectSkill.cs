/*
 * Holds one skill effect that is either timed or permanent, and counts its time down. It calls the
 * supplied callback once when the effect lapses or is cancelled. A holder calls Update each frame
 * with the elapsed time and checks IsValid, while Invalid ends the effect early.
 */
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    public class AddEffectSkill
    {
        public bool IsInfinity { get; private set; }
        public float TimeLimit { get; private set; }

        public int Rate { get; private set; }
        public int AddEffectValue { get; private set; }
        public int AddEffectTime { get; private set; }
        public SkillStateChangeTarget AddEffectTarget { get; private set; }
        public SkillEffectType BuffEffectType { get; private set; }
        public readonly List<SkillTargetType> TargetTypes;
        /// <summary>
        /// An effect is valid while time remains or while it is permanent; a zero or negative
        /// TimeLimit with IsInfinity false means it has lapsed.
        /// </summary>
        public bool IsValid { get { return this.TimeLimit > 0 || this.IsInfinity; } }

        private Action<AddEffectSkill> onInvalid;

        public AddEffectSkill(SkillStateChangeTarget target, SkillEffectType effectType, int rate, int addEffectValue, int addEffectTime, float timeLimit, bool infinity, List<SkillTargetType> targetTypes, Action<AddEffectSkill> onInvalid)
        {
            this.AddEffectTarget = target;
            this.BuffEffectType = effectType;
            this.Rate = rate;
            this.AddEffectValue = addEffectValue;
            this.AddEffectTime = addEffectTime;
            this.TimeLimit = timeLimit;
            this.IsInfinity = infinity;
            this.TargetTypes = targetTypes;
            this.onInvalid = onInvalid;
        }

        /// <summary>
        /// A non-forced call leaves permanent effects alone and does nothing once time has run out,
        /// so the callback fires at most once per lapse; isForce ends the effect in every case and
        /// fires the callback again.
        /// </summary>
        public void Invalid(bool isForce = false)
        {
            if (this.IsInfinity && !isForce) return;

            if (this.TimeLimit > 0 || isForce == true)
            {
                this.TimeLimit = 0;
                this.IsInfinity = false;
                this.OnInvalid();
            }
        }

        public void Update(float elapsedTime)
        {
            if (this.IsInfinity) return;

            if (this.TimeLimit > 0)
            {
                this.TimeLimit -= elapsedTime;

                // The callback fires only on the step that crosses zero: with 0.5 left and
                // elapsedTime 0.7, TimeLimit becomes -0.2 and the callback runs, and later calls
                // skip it because TimeLimit is no longer positive.
                if (this.TimeLimit <= 0)
                {
                    this.OnInvalid();
                }
            }
        }

        private void OnInvalid()
        {
            if (this.onInvalid != null)
            {
                this.onInvalid(this);
            }
        }
    }
}
