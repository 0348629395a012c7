/*
 * Represents one buff or debuff that one model applies to another, with a timer, three extra
 * variables and flags marking it as a debuff or status ailment. Update counts the time down, and
 * on expiry CreateInvalidCommand sends the removal, over Photon in sync battles or as an
 * UpdateBuffCommand locally. The update carries a parameter array whose first element is
 * RemoveFlag. UpdateBuffParam reads that element back and calls Invalid, which clears the timer
 * and runs the owner's callback. The sync methods convert this state for network transfer.
 */
using System;
using System.IO;
using Battle;
using BattleModel;
using Sisters;
using DataModel;

namespace DataModel
{
    public class Buff
    {
        private Action<Buff> onInvalid;
        /// <summary>
        /// Decides, in sync battles, whether this side ticks the timer and sends the removal.
        /// </summary>
        protected bool targetIsPlayer;
        /// <summary>
        /// Set only by a forced invalidation or by SyncParam; it makes RemoveFlag true even while
        /// time remains.
        /// </summary>
        protected bool removeFlag;

        public Buff(
            string userModelKey, string targetModelKey, bool targetIsPlayer,
            string graphicName, SkillStateChangeTarget target, SkillEffectType effectType,
            int value, float timeLimit,
            int variable1, int variable2, int variable3,
            bool infinity, Action<Buff> onInvalid)
        {
            // Concatenation appends the enum target's name, so two buffs from the same user on the
            // same target get the same key.
            this.BuffKey = userModelKey + target;

            this.UserModelKey = userModelKey;
            this.TargetModelKey = targetModelKey;
            this.targetIsPlayer = targetIsPlayer;
            this.GraphicName = graphicName;
            this.BuffTarget = target;
            this.BuffEffectType = effectType;
            this.BuffValue = value;
            this.TimeLimit = timeLimit;
            this.Variable1 = variable1;
            this.Variable2 = variable2;
            this.Variable3 = variable3;
            this.IsDebuff = this.DebuffCheck(target, value);
            this.IsStatusAilments = this.StatusAilmentsCheck(target);
            this.IsInfinity = infinity;
            this.onInvalid = onInvalid;
            this.IsValid = true;
            this.removeFlag = false;
        }

        public string BuffKey { get; private set; }
        public string UserModelKey { get; private set; }
        public string TargetModelKey { get; private set; }
        public string GraphicName { get; private set; }

        public float TimeLimit { get; private set; }

        public SkillEffectType BuffEffectType { get; private set; }
        public SkillStateChangeTarget BuffTarget { get; private set; }
        public int BuffValue { get; private set; }

        public int Variable1  { get; private set; }
        public int Variable2  { get; private set; }
        public int Variable3  { get; private set; }

        public bool IsDebuff { get; private set; }
        public bool IsStatusAilments { get; private set; }    //!< 状態異常

        public bool IsInfinity { get; private set; }
        public bool IsValid { get; private set; }             //!< バフ実行中判定
        public bool RemoveFlag   //!< 存在しているが削除フラグが立っている場合はtrue
        {
            get
            {
                // True once a timed buff runs out or after a forced removal; a permanent buff
                // stays false until forced.
                return (this.TimeLimit <= 0 && this.IsInfinity == false) || removeFlag;
            }
        }

        public void CreateInvalidCommand(bool isForce = false)
        {
            // In sync battles, buffs that are not on the player's side are not invalidated from
            // here.
            if (BattleCondition.IsSync && !targetIsPlayer)
            {
                return;
            }

            if (this.IsInfinity && !isForce)
            {
                return;
            }

            // A non-forced call resets removeFlag to false. RemoveFlag can still be true through
            // the expired timer, which is the case whenever Update reaches this method.
            removeFlag = isForce;

            // Sync battles send the update over Photon with the target key and buff key; otherwise
            // an UpdateBuffCommand is built for the target model looked up by key.
            if (BattleCondition.IsSync)
            {
                BattleBaseCtrl.SyncInstance.PhotonCommand.SendUpdateBuff(
                    this.TargetModelKey,
                    this.BuffKey,
                    this.BuffTarget,
                    this.ToUpdateBuffParam());
            } else
            {
                var instance = BattleModel.BattleBasicModel.Get(TargetModelKey);
                new UpdateBuffCommand(
                    instance,
                    this.BuffKey,
                    this.BuffTarget,
                    this.ToUpdateBuffParam());
            }
        }

        /// <summary>
        /// Final teardown: clears validity, the timer and the infinity flag, so RemoveFlag becomes
        /// true, and then runs the callback.
        /// </summary>
        public void Invalid()
        {
            this.IsValid = false;
            this.TimeLimit = 0;
            this.IsInfinity = false;
            this.OnInvalid();
        }

        public virtual void Update(float elapsedTime)
        {
            // Same rule as CreateInvalidCommand: in sync battles only buffs on the player's side
            // count down here.
            if (BattleCondition.IsSync && !targetIsPlayer)
            {
                return;
            }

            if (this.IsInfinity) return;

            if (this.TimeLimit > 0)
            {
                this.TimeLimit -= elapsedTime;

                if (this.TimeLimit <= 0)
                {
                    // Expiry sends a non-forced removal, and the update still carries true because
                    // TimeLimit is now at or below zero.
                    this.CreateInvalidCommand(false);
                }
            }
        }

        public virtual bool CheckBuff(SkillStateChangeTarget target)
        {
            return this.BuffTarget == target;
        }

        public virtual int GetBuffValue(SkillStateChangeTarget target)
        {
            // The base ignores target and returns the stored value; subclasses can vary the value
            // per target.
            return this.BuffValue;
        }

        public virtual void UpdateBuffParam(object[] updateParam)
        {
            // Element 0 is the RemoveFlag written by ToUpdateBuffParam, and true ends the buff.
            if ((bool)updateParam[0]) this.Invalid();
        }


        protected virtual bool DebuffCheck(SkillStateChangeTarget target, int value)
        {
            // Stat targets are judged by value against MILLION: attack_power, defence and
            // move_speed count as debuffs below it, and attack_speed above it. Status ailments
            // always count as debuffs, and every other target does not.
            switch(target)
            {
                case SkillStateChangeTarget.attack_power:
                case SkillStateChangeTarget.defence:
                case SkillStateChangeTarget.move_speed:
                    return value < Permillion.MILLION;
                case SkillStateChangeTarget.attack_speed:
                    return value > Permillion.MILLION;
                case SkillStateChangeTarget.escape:
                case SkillStateChangeTarget.stun:
                case SkillStateChangeTarget.stop_moving:
                case SkillStateChangeTarget.slow:
                case SkillStateChangeTarget.poison:
                case SkillStateChangeTarget.confuse:
                case SkillStateChangeTarget.range_provoke:
                    return true;
                case SkillStateChangeTarget.neglect_grassland_field:
                case SkillStateChangeTarget.neglect_ford_field:
                case SkillStateChangeTarget.neglect_river_field:
                case SkillStateChangeTarget.neglect_sea_field:
                case SkillStateChangeTarget.neglect_wasteland_field:
                case SkillStateChangeTarget.neglect_desert_field:
                case SkillStateChangeTarget.neglect_hill_field:
                case SkillStateChangeTarget.neglect_mount_field:
                case SkillStateChangeTarget.neglect_forest_field:
                case SkillStateChangeTarget.invincible:
                case SkillStateChangeTarget.eyesight_extent:
                case SkillStateChangeTarget.kill_br:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// These are the same targets that DebuffCheck always treats as debuffs.
        /// </summary>
        protected virtual bool StatusAilmentsCheck(SkillStateChangeTarget target)
        {
            switch (target)
            {
                case SkillStateChangeTarget.escape:
                case SkillStateChangeTarget.stun:
                case SkillStateChangeTarget.stop_moving:
                case SkillStateChangeTarget.slow:
                case SkillStateChangeTarget.poison:
                case SkillStateChangeTarget.confuse:
                case SkillStateChangeTarget.range_provoke:
                    return true;
                default:
                    return false;
            }
        }

        protected virtual object[] ToUpdateBuffParam()
        {
            object[] param = new object[1];
            param[0] = this.RemoveFlag;

            return param;
        }

        private void OnInvalid()
        {
            if (this.onInvalid != null)
            {
                this.onInvalid(this);
            }
        }

        /// <summary>
        /// Writes the single bool from element 0 and returns the byte count that SerializeBool
        /// reports; SyncDeserialize reads it back in the same order.
        /// </summary>
        static public short SyncSerialize(MemoryStream outStream, object[] updateParam)
        {
            short dataSize = 0;
            dataSize += Battle.SyncBattle.PhotonRegistType.SerializeBool(outStream, (bool)updateParam[0]);
            return dataSize;
        }

        static public object[] SyncDeserialize(MemoryStream inStream)
        {
            var updateParam = new object[1];
            updateParam[0] = Battle.SyncBattle.PhotonRegistType.DeserializeBool(inStream);
            return updateParam;
        }


        public Battle.SyncBattle.SyncHeroBuffParam ToSyncParam()
        {
            // Passes the raw removeFlag and, separately, the computed RemoveFlag inside the update
            // params.
            return new Battle.SyncBattle.SyncHeroBuffParam(this.UserModelKey, this.GraphicName, this.targetIsPlayer, this.BuffTarget, this.BuffEffectType, this.BuffValue, this.TimeLimit, this.Variable1, this.Variable2, this.Variable3, this.IsInfinity, removeFlag, this.ToUpdateBuffParam());
        }

        public void SyncParam(Battle.SyncBattle.SyncHeroBuffParam param)
        {
            // Copies the forced-removal flag first, then applies the update params, which call
            // Invalid when their flag is true.
            this.removeFlag = param.RemoveFlag;
            this.UpdateBuffParam(param.UpdateParam);
        }
    }
}
