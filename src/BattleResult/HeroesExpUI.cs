using DataModel;

namespace BattleResult
{
    /// <summary>
    /// 英雄経験値演出UI
    /// The experience every deck hero earned; it counts up as far as the largest single gain.
    /// </summary>
    public class HeroesExpUI : ExpUI
    {
        #region Fields
        // イベントによる上昇率
        private double eventRate;

        private int earnedExp;
        #endregion // Fields

        #region Public methods
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(BattleResults results)
        {
            this.eventRate = results.HeroExpBonusAdditionalPercentRate;
            this.earnedExp = results.RewardHeroExp;

            // The count runs up to the largest gain of one hero, the amount ExpPanelUI spends.
            int maxExp = 0;
            if (results.HeroResults != null) {
                foreach (var r in results.HeroResults) {
                    if (r != null && maxExp < r.RewardExp) {
                        maxExp = r.RewardExp;
                    }
                }
            }
            this.Initialize(this.earnedExp, 0, 0, maxExp);
        }

        /// <summary>
        /// 即時表示
        /// </summary>
        public void SetImmediate()
        {
            this.SetImmediate(this.earnedExp);
        }
        #endregion // Public methods

        #region Protected methods
        protected override bool isEventMode()
        {
            return this.eventRate > 0;
        }

        protected override string GetBonusValue()
        {
            if (this.eventRate <= 0)
                return string.Empty;
            return string.Format(
                DMUtility.GetDicMappedString("RESULT_EVENT_EXP_BONUS_TEXT"),
                DMUtility.UINumberFormatter(this.eventRate, true, 0, true, DMUtility.UINFSignPlusMinus.plusMinus));
        }
        #endregion // Protected methods
    }
}
