/*
 * Keeps at most one effect skill per SkillStateChangeTarget and manages their lifetimes. AddSkill
 * creates entries and lets a stronger one replace a weaker one. Update ticks every entry and drops
 * the ones that lapse, and GetSkillList returns the live entries while pruning lapsed ones. Both
 * loop over a copy of the dictionary so entries can be removed mid-loop. GetSyncSkillParams and
 * SetSyncSkill move entries between instances, and the receiving side re-runs AddSkill's rules.
 */
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    public class AddEffectSkillStatus
    {
        private Dictionary<SkillStateChangeTarget, AddEffectSkill> skills = new Dictionary<SkillStateChangeTarget, AddEffectSkill>();

        public AddEffectSkillStatus()
        {
        }

        /// <summary>
        /// 強化スキルを追加(タイムリミットが0以下の場合は追加しない)
        /// </summary>
        public AddEffectSkill AddSkill(SkillStateChangeTarget target, SkillEffectType effectType, int rate, int addEffectValue, int addEffectTime, float timeLimit, bool infinity, List<SkillTargetType> targetTypes, Action<AddEffectSkill> onInvalid)
        {
            // An entry that would already be lapsed is never stored; returning null tells the
            // caller that nothing was added.
            if (timeLimit <= 0 && infinity == false)
            {
                return null;
            }

            if (this.skills.ContainsKey(target))
            {
                AddEffectSkill tempSkill;
                if (!this.skills.TryGetValue(target, out tempSkill))
                {
                    return null;
                }

                // Replacement needs a strictly higher AddEffectValue. With 3 stored, adding 5
                // replaces the entry and returns the new skill, while adding 3 or less falls
                // through and returns null, keeping the old skill and its own timer. The replaced
                // skill's callback is not called.
                if (tempSkill.AddEffectValue < addEffectValue)
                {
                    this.skills.Remove(target);
                    var skill = new AddEffectSkill(target, effectType, rate, addEffectValue, addEffectTime, timeLimit, infinity, targetTypes, onInvalid);
                    this.skills.Add(target, skill);
                    return skill;
                }
            } else
            {
                var skill = new AddEffectSkill(target, effectType, rate, addEffectValue, addEffectTime, timeLimit, infinity, targetTypes, onInvalid);
                this.skills.Add(target, skill);
                return skill;
            }

            return null;
        }

        public void Clear()
        {
            foreach (var skill in this.skills)
            {
                // Forcing makes every skill, permanent ones included, run its own callback before
                // the dictionary is emptied.
                skill.Value.Invalid(true);
            }
            this.skills.Clear();
        }

        /// <summary>
        /// リストを返す（反復処理の中でRemoveを呼び出さないように）
        /// </summary>
        public List<AddEffectSkill> GetSkillList()
        {
            var list = new List<AddEffectSkill>();
            // The loop walks a copy so that removing from skills does not disturb the enumeration.
            var copyDictionary = new Dictionary<SkillStateChangeTarget, AddEffectSkill>(this.skills);
            foreach (var skill in copyDictionary.Values)
            {
                if (skill.IsValid)
                {
                    list.Add(skill);
                }
                else
                {
                    this.skills.Remove(skill.AddEffectTarget);
                }
            }

            return list;
        }

        /// <summary>
        /// 指定効果のスキルを持っているか
        /// </summary>
        public bool ExistSkill(SkillStateChangeTarget target)
        {
            AddEffectSkill skill;

            if (this.skills.TryGetValue(target, out skill) == false)
                return false;

            if (skill.IsValid)
                return true;

            return false;
        }

        public void Update(float elapsedTime)
        {
            var copyDictionary =  new Dictionary<SkillStateChangeTarget, AddEffectSkill>(this.skills);
            foreach (var skill in copyDictionary.Values)
            {
                skill.Update(elapsedTime);
                if (skill.IsValid == false)
                {
                    this.skills.Remove(skill.AddEffectTarget);
                }
            }
        }

        /// <summary>
        /// Returns every stored entry in dictionary order, including lapsed ones that have not yet
        /// been pruned.
        /// </summary>
        public AddEffectSkill[] GetSyncSkillParams()
        {
            var list = new AddEffectSkill[this.skills.Values.Count];
            this.skills.Values.CopyTo(list, 0);
            return list;
        }

        public AddEffectSkill SetSyncSkill(AddEffectSkill skill, Action<AddEffectSkill> onInvalid)
        {
            // Goes through AddSkill, so it yields null for a snapshot with no time left and no
            // infinity flag, or for one no stronger than the local entry for that target.
            return this.AddSkill(skill.AddEffectTarget, skill.BuffEffectType, skill.Rate, skill.AddEffectValue, skill.AddEffectTime, skill.TimeLimit, skill.IsInfinity, skill.TargetTypes, onInvalid);
        }
    }
}
