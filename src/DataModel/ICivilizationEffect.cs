/*
 * One civilization effect with a target, a double ratio and an int value. IsRateValue flags a
 * rate-type effect, and effects can be compared with each other to sort them.
 */
using System;

namespace DataModel {
    public interface ICivilizationEffect : IComparable<ICivilizationEffect> {
        int ID {
            get;
        }
        string Description {
            get;
        }
        Sisters.CivilizationEffectTarget Target {
            get;
        }
        double Ratio {
            get;
        }
        int Value {
            get;
        }
        bool IsRateValue {
            get;
        }
    }
}
