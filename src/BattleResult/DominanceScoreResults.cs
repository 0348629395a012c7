/*
 * Builds one labelled row of the dominance score window from a battle's DominanceResults. Setup
 * picks the axis's value and coefficient out of results.evaluationAxes and formats the value by
 * its kind: a clock time, a rate, a yes/no mark, a count or a large number. It then writes the
 * value and the coefficient into the two labels. The isValid flag supplied by the caller decides
 * the colour of both labels and whether the coefficient is printed. CoefficientFormatter is public
 * and static, so other code can print a coefficient in the same form.
 */
using DataModel;
using Sisters;
using UnityEngine;

namespace BattleResult
{
    /// <summary>
    /// 支配戦評価軸の結果行
    /// One row of the dominance score window: an evaluation axis, what the battle reached on it
    /// and the coefficient it gave. An axis that does not count for this battle shows its value
    /// greyed out and no coefficient.
    /// </summary>
    public class DominanceScoreResults : MonoBehaviour
    {
        [SerializeField]
        private UILabel axisNameLabel;

        /// <summary>
        /// The two value labels are UILabelAOE wrappers: the text goes to their inner Label, and
        /// the colour goes through FontColor.
        /// </summary>
        [SerializeField]
        private UILabelAOE valueLabel;

        [SerializeField]
        private UILabelAOE coefficientLabel;

        /// <summary>
        /// Coefficients are permillion rates; 1250000 reads 1.25.
        /// </summary>
        public static string CoefficientFormatter(int coefficient)
        {
            // The "0.0#" pattern always keeps one decimal and adds a second only when it is not
            // zero. So 1000000 reads "1.0", 1250000 reads "1.25" and 1333333 reads "1.33".
            return Permillion.ToRate(coefficient).ToString("0.0#");
        }

        /// <summary>
        /// The caller decides isValid; results must not be null, because its evaluationAxes is read
        /// at once.
        /// </summary>
        public void Setup(DominanceEvaluationAxis axis, bool isValid, DominanceResults results)
        {
            DominanceEvaluationAxesResults axes = results.evaluationAxes;
            // The dictionary key is the enum name upper-cased, so clear_time looks up
            // "DOMINANCE_RESULT_AXIS_CLEAR_TIME"; a new axis needs a matching dictionary entry.
            axisNameLabel.text = DMUtility.GetDicMappedString("DOMINANCE_RESULT_AXIS_" + axis.ToString().ToUpper());

            // An axis that no case handles keeps an empty value and coefficient 0, which a valid
            // row prints as "0.0".
            int coefficient = 0;
            string value = string.Empty;
            switch (axis)
            {
                case DominanceEvaluationAxis.clear_time:
                    // Permillion seconds, shown as minutes and seconds.
                    int seconds = (int)Permillion.ToRate(axes.ClearTime);
                    // The cast to int drops the fraction before the split, so 125.5 seconds reads
                    // "02:05". D2 only pads, so 100 minutes or more print three digits.
                    value = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
                    coefficient = axes.ClearTimeCoefficient;
                    break;
                case DominanceEvaluationAxis.open_view:
                    // Rate axes go through Percent, which turns the stored permillion into a rate
                    // first.
                    value = Percent(axes.OpenView);
                    coefficient = axes.OpenViewCoefficient;
                    break;
                case DominanceEvaluationAxis.attack_weak_point:
                    // Flag axes show a mark rather than a number.
                    value = YesNo(axes.AttackWeakPoint);
                    coefficient = axes.AttackWeakPointCoefficient;
                    break;
                case DominanceEvaluationAxis.damage_player_garrison:
                    value = Percent(axes.DamagePlayerGarrison);
                    coefficient = axes.DamagePlayerGarrisonCoefficient;
                    break;
                case DominanceEvaluationAxis.rate_attack_weak_point:
                    value = Percent(axes.RateAttackWeakPoint);
                    coefficient = axes.RateAttackWeakPointCoefficient;
                    break;
                case DominanceEvaluationAxis.rate_battle_resource:
                    value = Percent(axes.RateBattleResource);
                    coefficient = axes.RateBattleResourceCoefficient;
                    break;
                case DominanceEvaluationAxis.re_sortie_count:
                    value = axes.ReSortieCount.ToString();
                    coefficient = axes.ReSortieCountCoefficient;
                    break;
                case DominanceEvaluationAxis.total_damage_player:
                    // Damage totals are raw integers, printed with the shared UI number format.
                    value = DMUtility.UINumberFormatter(axes.TotalDamagePlayer);
                    coefficient = axes.TotalDamagePlayerCoefficient;
                    break;
                case DominanceEvaluationAxis.total_damage_enemy:
                    value = DMUtility.UINumberFormatter(axes.TotalDamageEnemy);
                    coefficient = axes.TotalDamageEnemyCoefficient;
                    break;
                case DominanceEvaluationAxis.compatible_soldier:
                    value = axes.MatchCompatibleSoldier.ToString();
                    coefficient = axes.MatchCompatibleSoldierCoefficient;
                    break;
                case DominanceEvaluationAxis.civilization:
                    value = YesNo(axes.MatchCivilization);
                    coefficient = axes.MatchCivilizationCoefficient;
                    break;
                case DominanceEvaluationAxis.civilization_hero:
                    value = axes.MatchCivilizationHero.ToString();
                    coefficient = axes.MatchCivilizationHeroCoefficient;
                    break;
                case DominanceEvaluationAxis.hero:
                    value = axes.MatchHero.ToString();
                    coefficient = axes.MatchHeroCoefficient;
                    break;
            }

            valueLabel.Label.text = value;
            valueLabel.FontColor = isValid ? UILabelAOE.FontColorType.Default : UILabelAOE.FontColorType.Gray;
            // An axis that does not count prints "-" in place of a coefficient, whatever value was
            // found above.
            coefficientLabel.Label.text = isValid ? CoefficientFormatter(coefficient) : "-";
            coefficientLabel.FontColor = isValid ? UILabelAOE.FontColorType.Default : UILabelAOE.FontColorType.Gray;
        }

        private static string Percent(int permillion)
        {
            // Converts the permillion to a rate, then formats it through
            // DMUtility.UINumberFormatter with one fixed set of options shared by every axis that
            // calls Percent.
            return DMUtility.UINumberFormatter(Permillion.ToRate(permillion), true, 0, true, DMUtility.UINFSignPlusMinus.normal, true);
        }

        private static string YesNo(bool value)
        {
            // True gives "○", false gives "×".
            return value ? "○" : "×";
        }
    }
}
