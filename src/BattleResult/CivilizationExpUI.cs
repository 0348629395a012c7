/*
 * Civilization experience display for the battle result. Initialize stores three bonus rates and
 * hands the ExpUI base the rewarded experience, the level before the battle, the progress within
 * that level and the amount that level needs. The overrides use the stored rates to decide event
 * mode and to build the bonus text.
 */
using System.Text;
using DataModel;

namespace BattleResult
{
    public class CivilizationExpUI : ExpUI
    {
        #region Fields
        private double boostRate;
        private double eventRate;
        private double wonderRate;
        #endregion

        #region Public
        public void Initialize(BattleResults results)
        {
            boostRate = results.CivilizationBoostExpPercentRate;
            eventRate = results.CivilizationExpBonusAdditionalPercentRate;
            wonderRate = results.CivilizationExpWonderAdditionalPercentRate;

            // The third argument turns total experience into progress within the level. For
            // example, BeforeExp 1250 with 1000 accumulated to reach BeforeLevel gives 250. The
            // fourth argument is the experience BeforeLevel needs.
            Initialize(
                results.RewardCivilizationExp,
                results.CivilizationResults.BeforeLevel,
                results.CivilizationResults.BeforeExp - Model.Instance.D.LevelUpService.AccumCivilExp(results.CivilizationResults.BeforeLevel),
                Model.Instance.D.LevelUpService.NeedCivilExp(results.CivilizationResults.BeforeLevel));
        }
        #endregion

        #region Override
        /// <summary>
        /// A boost rate alone does not switch on event mode; only a positive event or wonder rate
        /// does.
        /// </summary>
        protected override bool isEventMode()
        {
            return eventRate > 0 || wonderRate > 0;
        }

        /// <summary>
        /// Each positive rate appends one localized line with the number formatted and signed, and
        /// zero or negative rates are skipped. With no lines, the result is empty. Otherwise the
        /// joined lines are wrapped in the civilization bonus format.
        /// </summary>
        protected override string GetBonusValue()
        {
            StringBuilder builder = new StringBuilder();
            if (boostRate > 0)
            {
                builder.Append(string.Format(
                    DMUtility.GetDicMappedString("BOOST_ITEM_CIVILIZATION_RESULT_TEXT"),
                    DMUtility.UINumberFormatter(boostRate, true, 0, true, DMUtility.UINFSignPlusMinus.plusMinus)));
            }

            if (eventRate > 0)
            {
                builder.Append(string.Format(
                    DMUtility.GetDicMappedString("RESULT_EVENT_EXP_BONUS_TEXT"),
                    DMUtility.UINumberFormatter(eventRate, true, 0, true, DMUtility.UINFSignPlusMinus.plusMinus)));
            }

            if (wonderRate > 0)
            {
                builder.Append(string.Format(
                    DMUtility.GetDicMappedString("RESULT_WONDER_BONUS_TEXT"),
                    DMUtility.UINumberFormatter(wonderRate, true, 0, true, DMUtility.UINFSignPlusMinus.plusMinus)));
            }

            if (builder.Length == 0)
            {
                return string.Empty;
            }

            return string.Format(
                DMUtility.GetDicMappedString("RESULT_BONUS_CIVILIZATION"),
                builder.ToString());
        }
        #endregion
    }
}
