/*
 * Abstract base for anything whose combat stats BattleCalculator reads. Subclasses supply range,
 * speed, cost and the scores and factors used in the damage formulas. The base owns HP, raising
 * OnHpChanged on every set and OnDamaged through Damaged. It also offers helpers that read an
 * optional boost item and fall back to 0 for values, or to the MILLION rate for rates, when there
 * is no item.
 */
using System;
using Sisters;

namespace DataModel
{
    public abstract class BattleCalculationResourceBasic
    {
        //! 以下バトル中にステータスを作成する際に利用するパラメータ。戦闘計算後はこれらを使わず、MaxHPとHPを使用する。
        protected int groupId;

        private int _hp;

        public event Action<int, int> OnHpChanged;
        public event Action<int, bool> OnDamaged;

        public abstract double MaxAttackRange { get; }

        public abstract float AttackSpeed { get; }


        public abstract int ProductionCost { get; }
        public abstract double ProductionTime { get; }

        public abstract double FieldView { get; }


        public abstract double DamageSource();

        public abstract double AttackScore();

        public abstract double DefenseScore(bool shortRangeFlag);

        public abstract double AttackSkillFactor();

        public abstract double DefenseSkillFactor();

        public abstract bool ShortRangeAttackFlag();

        public abstract BattleObjectType ObjectType();


        //! 以下バトル中に参照するパラメータ。
        public int MaxHP { get; protected set; }

        /// <summary>
        /// Every set, including the one in SyncBasicParam, raises OnHpChanged with the new HP and
        /// the current MaxHP, so MaxHP should be set first for listeners to see a matching pair.
        /// </summary>
        public int HP
        {
            get
            {
                return this._hp;
            }

            protected set
            {
                this._hp = value;
                if (OnHpChanged != null)
                    OnHpChanged(this._hp, this.MaxHP);
            }
        }


        public virtual bool IsDead
        {
            get
            {
                // Zero or negative HP counts as dead.
                return this.HP <= 0;
            }
        }

        public virtual float UnwalkableRadius
        {
            get
            {
                return 0;
            }
        }

        //! エネミーコントローラ用　攻撃射程にユニットの直径を足したもの
        public virtual float ModelMaxAttackRange
        {
            get
            {
                // UnwalkableRadius is 0 here, so the base value equals MaxAttackRange unless a
                // subclass overrides the radius.
                return (float)MaxAttackRange + UnwalkableRadius;
            }
        }


        /// <summary>
        /// The default multiplier of 1 leaves damage unchanged; BattleCalculator applies it only on
        /// a successful anti attack.
        /// </summary>
        public virtual double AttackAntiSoldierDamageRate()
        {
            return 1;
        }

        /// <summary>
        /// The default of 1.0 leaves the anti rate unchanged; BattleCalculator skips this call when
        /// both sides are buildings.
        /// </summary>
        public virtual double AttackAntiFactor(BattleObjectGroupType defenceObjectGroup)
        {
            return 1.0;
        }



        /// <summary>
        /// Only raises OnDamaged; HP is not changed here.
        /// </summary>
        public void Damaged(int damage, bool isCritical)
        {
            if (OnDamaged != null)
                OnDamaged(damage, isCritical);
        }

        protected int FloorToInt(float arg)
        {
            // Math.Floor rounds toward negative infinity, so -1.5 gives -2 where a plain cast
            // would give -1.
            return (int)Math.Floor(arg);
        }

        /// <summary>
        /// Subclasses return their equipped item; with none, the helpers below return 0 for values
        /// and Permillion.ToRate(Permillion.MILLION) for rates.
        /// </summary>
        protected virtual IMyItem GetBoostItem()
        {
            return null;
        }

        protected int GetBoostItemEffectValue()
        {
            IMyItem equip = this.GetBoostItem();

            if (equip == null)
            {
                return 0;
            }

            return equip.EffectValue;
        }

        protected double GetBoostItemEffectRate()
        {
            IMyItem equip = this.GetBoostItem();

            if (equip == null)
            {
                return Permillion.ToRate(Permillion.MILLION);
            }

            return equip.EffectRate;
        }

        protected int GetBoostItemEffect2Value()
        {
            IMyItem equip = this.GetBoostItem();

            if (equip == null)
            {
                return 0;
            }

            return equip.Effect2Value;
        }

        protected double GetBoostItemEffect2Rate()
        {
            IMyItem equip = this.GetBoostItem();

            if (equip == null)
            {
                return Permillion.ToRate(Permillion.MILLION);
            }

            return equip.Effect2Rate;
        }

        public virtual void SyncBasicParam(int hp)
        {
            this.HP = hp;
        }

    }
}
