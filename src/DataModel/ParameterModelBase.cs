/*
 * Holds one adjustment factor per ParamType for a unit built from a master record, and gives
 * subclasses helpers to build those factors. The constructor fills every slot with a neutral
 * factor (rate MILLION, fixed value 0). Subclasses then sum effects with SetFactorValue and
 * overwrite slots through SetFactor. The named Factor properties read a slot by casting the enum
 * to an array index. ParamFactorModel applies a factor to a raw stat as (stat + fixed value) times
 * rate, floored at zero.
 */
using System;

namespace DataModel
{
    public abstract class ParameterModelBase<MasterType, GraphicMasterType>
    {
        public readonly ITechnology RequiredTechnology;

        protected readonly MasterType Master;

        protected readonly GraphicMasterType GraphicMaster;

        /// <summary>
        /// Indexed by (int)ParamType and sized from the enum's value count, so the enum values must
        /// stay contiguous from 0; a gap would put an index out of range.
        /// </summary>
        private readonly ParamFactorModel[] paramFactors;

        public abstract string Name
        {
            get;
        }

        protected ParameterModelBase(MasterType master, GraphicMasterType graphicMaster, ITechnology requiredTechnology)
        {
            this.RequiredTechnology = requiredTechnology;
            this.Master = master;
            this.GraphicMaster = graphicMaster;

            var paramTypeArray = Enum.GetValues(typeof(ParamType));
            this.paramFactors = new ParamFactorModel[paramTypeArray.Length];

            // 初期化
            foreach (ParamType pt in paramTypeArray)
            {
                // Every slot starts at rate MILLION with fixed value 0, which ParamFactorModel
                // treats as having no factor, until a subclass overwrites it.
                SetFactor(pt, Permillion.MILLION, 0);
            }
        }

        /// <summary>
        /// 体力
        /// </summary>
        public ParamFactorModel HpFactor { get { return this.paramFactors[(int)ParamType.Hp]; } }

        /// <summary>
        /// 攻撃力
        /// </summary>
        public ParamFactorModel AttackPowerFactor { get { return this.paramFactors[(int)ParamType.AttackPower]; } }

        /// <summary>
        /// 攻撃速度
        /// </summary>
        public ParamFactorModel AttackSpeedFactor { get { return this.paramFactors[(int)ParamType.AttackSpeed]; } }

        /// <summary>
        /// 移動速度
        /// </summary>
        public ParamFactorModel MoveSpeedFactor { get { return this.paramFactors[(int)ParamType.MoveSpeed]; } }

        /// <summary>
        /// 視界
        /// </summary>
        public ParamFactorModel FieldViewFactor { get { return this.paramFactors[(int)ParamType.FieldView]; } }

        /// <summary>
        /// 攻撃射程
        /// </summary>
        public ParamFactorModel MaxAttackRangeFactor { get { return this.paramFactors[(int)ParamType.MaxAttackRange]; } }

        /// <summary>
        /// 防御力
        /// </summary>
        public ParamFactorModel DefencePowerFactor { get { return this.paramFactors[(int)ParamType.DefencePower]; } }

        /// <summary>
        /// 遠隔防御力
        /// </summary>
        public ParamFactorModel RangeDefencePowerFactor { get { return this.paramFactors[(int)ParamType.RangeDefenecPower]; } }

        /// <summary>
        /// コスト
        /// </summary>
        public ParamFactorModel CostFactor { get { return this.paramFactors[(int)ParamType.Cost]; } }

        /// <summary>
        /// 生産時間
        /// </summary>
        public ParamFactorModel ProductTimeFactor { get { return this.paramFactors[(int)ParamType.ProductTime]; } }

        /// <summary>
        /// 兵士への攻撃の被ダメージ率
        /// </summary>
        public ParamFactorModel AttackAntiSoldierDamageFactor { get { return this.paramFactors[(int)ParamType.AttackAntiSoldierDamage]; } }

        /// <summary>
        /// 兵器への攻撃の被ダメージ率
        /// </summary>
        public ParamFactorModel AttackAntiWeaponSiegeDamageFactor { get { return this.paramFactors[(int)ParamType.AttackAntiWeaponSiegeDamage]; } }

        /// <summary>
        /// Math.Floor rounds toward negative infinity before the cast, so 2.7 gives 2 and -1.5
        /// gives -2.
        /// </summary>
        protected int FloorToInt(float arg)
        {
            return (int)Math.Floor(arg);
        }

        /// <summary>
        /// Both totals are passed by reference, so repeated calls accumulate: two rate effects of
        /// 50000 on a base of MILLION leave rateBase at MILLION + 100000, and fixValueBase is
        /// untouched.
        /// </summary>
        protected void SetFactorValue(bool isRateValue, int effectValue, ref int rateBase, ref int fixValueBase)
        {
            if (isRateValue)
            {
                rateBase += effectValue;
            }
            else
            {
                fixValueBase += effectValue;
            }
        }

        /// <summary>
        /// 正負を入れ替えるレートの調整
        /// </summary>
        protected int ExchangePositiveIsLowerRate(int rate)
        {
            // Turns an accumulated bonus into a reducing rate: 200000 becomes 800000, 0 becomes
            // MILLION, and any total above MILLION is clamped to 0 instead of going negative.
            if (rate > Permillion.MILLION)
            {
                return 0;
            }

            return Permillion.MILLION - rate;
        }

        protected void SetFactor(ParamType paramType, int rate, int value)
        {
            // Stores a new object rather than changing the old one, so references taken earlier
            // keep their earlier values.
            this.paramFactors[(int)paramType] = new ParamFactorModel(rate, value);
        }

        /// <summary>
        /// The numeric values double as indices into paramFactors.
        /// </summary>
        protected enum ParamType : byte
        {
            Hp = 0,
            AttackPower = 1,
            AttackSpeed = 2,
            MoveSpeed = 3,
            FieldView = 4,
            MaxAttackRange = 5,
            DefencePower = 6,
            RangeDefenecPower = 7,
            Cost = 8,
            ProductTime = 9,
            AttackAntiSoldierDamage = 10,
            AttackAntiWeaponSiegeDamage = 11,
        }
    }

    /// <summary>
    /// 兵士等のステータス調整用のモデル
    /// </summary>
    public class ParamFactorModel
    {
        public readonly bool HasFactor;
        public readonly double Rate;
        public readonly int RateBaseValue;
        public readonly int FixValue;

        /// <summary>
        /// The raw per-million value is kept in RateBaseValue and converted once with
        /// Permillion.ToRate into Rate; HasFactor is true whenever the rate differs from MILLION or
        /// a fixed value is present.
        /// </summary>
        public ParamFactorModel(int rateValue, int fixValue)
        {
            this.RateBaseValue = rateValue;
            this.Rate = Permillion.ToRate(rateValue);
            this.FixValue = fixValue;

            this.HasFactor = rateValue != Permillion.MILLION || fixValue != 0;
        }

        public double CalcParam(int param)
        {
            // The fixed value is added before the rate is applied: param 100 with FixValue 20
            // gives 120 times Rate, and a negative result, such as from a large negative FixValue,
            // is raised to 0.
            var result = (param + FixValue) * Rate;
            if (result < 0)
                result = 0;
            return result;
        }

        public double CalcParam(double param)
        {
            // Same rule as the int overload, for callers that already hold a scaled double.
            var result = (param + FixValue) * Rate;
            if (result < 0)
                result = 0;
            return result;
        }
    }
}
