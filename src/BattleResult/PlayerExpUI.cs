/*
 * Feeds the base ExpUI experience animation with the player's battle reward and supplies its bonus
 * text. Initialize stores the boost and event rates, then passes the base Initialize the reward
 * exp, the pre-battle level, the exp already earned within that level and the exp needed for the
 * next level. The overrides report event mode when the event rate is positive and build the bonus
 * text from whichever rates are positive.
 */
using System.Text;
using DataModel;

namespace BattleResult
{
    /// <summary>
    /// 君主経験値演出UI
    /// </summary>
    public class PlayerExpUI : ExpUI
    {
        #region Fields
        // 経験値上昇効果による上昇率
        private double boostRate;

        // イベントによる上昇率
        private double eventRate;
        #endregion // Fields

        #region Public methods
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(BattleResults results)
        {
            this.boostRate = results.PlayerBoostExpPercentRate;
            // The third argument below turns total exp into progress within the level. For
            // example, a BeforeExp of 1250 with an AccumPersonExp of 1000 for the pre-battle level
            // gives 250.
            this.eventRate = results.PlayerExpBonusAdditionalPercentRate;

            // 君主経験値報酬，戦闘前の君主レベル，レベルごとの戦闘前の君主経験値，君主の次レベル必要経験値
            this.Initialize(
                results.RewardPersonExp,
                results.PersonResults.BeforeLevel,
                results.PersonResults.BeforeExp
                    - Model.Instance.D.LevelUpService.AccumPersonExp(results.PersonResults.BeforeLevel),
                Model.Instance.D.LevelUpService.NeedPersonExp(results.PersonResults.BeforeLevel));
        }
        #endregion // Public methods

        #region Protected methods
        /// <summary>
        /// イベントモード判断
        /// </summary>
        /// <returns><c>true</c>, if event mode, <c>false</c> otherwise.</returns>
        protected override bool isEventMode()
        {
            // Only the event rate decides this, so a boost rate alone does not turn on event mode.
            return this.eventRate > 0;
        }

        /// <summary>
        /// イベント用テキスト作成
        /// </summary>
        protected override string GetBonusValue()
        {
            // Each rate appends its formatted phrase only when it is positive, so one, both or
            // neither may appear.
            var sb = new StringBuilder();

            // 経験値上昇効果による上昇率
            if (this.boostRate > 0)
                sb.Append(string.Format(
                    DMUtility.GetDicMappedString("BOOST_ITEM_P_LV_RESULT_TEXT"),
                    DMUtility.UINumberFormatter(
                        this.boostRate,
                        true,
                        0,
                        true,
                        DMUtility.UINFSignPlusMinus.plusMinus,
                        false)));

            if (this.eventRate > 0)
                sb.Append(string.Format(
                    DMUtility.GetDicMappedString("RESULT_EVENT_P_LV_BONUS_TEXT"),
                    DMUtility.UINumberFormatter(
                        this.eventRate,
                        true,
                        0,
                        true,
                        DMUtility.UINFSignPlusMinus.plusMinus,
                        false)));

            // When neither rate is positive, the result is empty with no wrapper. Otherwise the
            // phrases are joined and placed in the RESULT_BONUS_P_LV template.
            if (sb.Length == 0)
                return string.Empty;
            else
                return string.Format(DMUtility.GetDicMappedString("RESULT_BONUS_P_LV"), sb.ToString());
        }
        #endregion // Protected methods
    }
}
