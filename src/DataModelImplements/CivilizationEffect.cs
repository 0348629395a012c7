/*
 * Wraps one civilization skill effect master row as a read-only DataModel.ICivilizationEffect. It
 * takes the row's id, description, target, ratio, value and rate flag once at construction, and it
 * orders effects by their magnitude.
 */
using System;

namespace DataModelImplements
{
    using Sisters;

    /// <summary>文明スキルの効果</summary>
    public class CivilizationEffect : DataModel.ICivilizationEffect, IComparable<DataModel.ICivilizationEffect>
    {
        public CivilizationEffect(CivilizationEffectMaster master)
        {
            ID = master.effect_id;

            Description = master.Description;

            Target = master.effect_target;

            Ratio = master.EffectRatio;

            Value = master.EffectValue;

            IsRateValue = master.IsRateValue;
        }

        // interface

        public int ID { get; private set; }

        public string Description { get; private set; }

        public CivilizationEffectTarget Target { get; private set; }

        public double Ratio { get; private set; }

        public int Value { get; private set; }

        public bool IsRateValue { get; private set; }

        /// <summary>
        /// This instance's IsRateValue alone picks the key. A rate effect compares Ratio, any other
        /// effect compares Value, and the argument's own flag is not read.
        /// </summary>
        public int CompareTo(DataModel.ICivilizationEffect effect)
        {
            return IsRateValue ? Ratio.CompareTo(effect.Ratio) : Value.CompareTo(effect.Value);
        }
    }
}
