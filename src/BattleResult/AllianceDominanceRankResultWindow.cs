/*
 * Fills a dominance result window with before-and-after pairs for the alliance total score, total
 * rank, high score and high-score rank. For each pair except total score, the before widgets and
 * arrow are shown only when the value changed. A changed rank also turns the after-rank font to
 * the warning colour. Zero values are shown as a dash placeholder. Initialize runs the base setup
 * first and then fills the labels, and moving to the next window completes the update at once.
 */
using DataModel;
using UnityEngine;

namespace BattleResult {
    public class AllianceDominanceRankResultWindow : DominanceBaseResultWindow {
        /// <summary>
        /// Placeholder that ConvertValueToString returns for a value of zero.
        /// </summary>
        private readonly static string noRankString = "----";


        [SerializeField] private UILabel beforeTotalPoint;
        [SerializeField] private UILabel afterTotalPoint;

        [SerializeField] private UILabel beforeTotalRank;
        [SerializeField] private UILabelAOE afterTotalRank;

        [SerializeField] private UILabel beforeTotalHighScore;
        [SerializeField] private UILabel afterTotalHighScore;

        [SerializeField] private UILabel beforeTotalHighScoreRank;
        [SerializeField] private UILabelAOE afterTotalHighScoreRank;

        [SerializeField] private GameObject beforeTotalRankObject;
        [SerializeField] private GameObject beforeTotalRankArrow;

        [SerializeField] private GameObject beforeTotalHighScoreObject;
        [SerializeField] private GameObject beforeTotalHighScoreArrow;
        [SerializeField] private GameObject beforeTotalHighScoreIcon;

        [SerializeField] private GameObject beforeTotalHighScoreRankObject;
        [SerializeField] private GameObject beforeTotalHighScoreRankArrow;

        public override void Initialize(BattleResults results) {
            base.Initialize(results);
            Setup(results);
        }

        /// <summary>
        /// No extra animation runs here, so asking for the next window completes this one straight
        /// away.
        /// </summary>
        protected override void NextWindowEvent() {
            OnCompleteUpdate();
        }

        private void Setup(BattleResults results) {
            // The before score uses plain ToString, so zero appears as "0", while the after score
            // goes through ConvertValueToString and zero appears as "----".
            this.beforeTotalPoint.text = results.DominanceResults.BeforeAllianceTotalScore.ToString();
            this.afterTotalPoint.text = ConvertValueToString(results.DominanceResults.AfterAllianceTotalScore);

            var beforeRank = results.DominanceResults.BeforeRankTotal;
            var afterRank = results.DominanceResults.AfterRankTotal;
            // isChanged is reused by all three groups below and is recomputed before each group
            // uses it.
            var isChanged = beforeRank != afterRank;
            this.beforeTotalRank.text = ConvertValueToString(beforeRank);
            this.afterTotalRank.Label.text = ConvertValueToString(afterRank);
            // If the rank goes from 12 to 9, the after rank turns to the warning colour and the
            // before rank and arrow are shown. If it stays 9, the font is white and both are
            // hidden.
            this.afterTotalRank.FontColor =  ( isChanged ? UILabelAOE.FontColorType.Warning : UILabelAOE.FontColorType.White );
            this.beforeTotalRankObject.SetActive(isChanged);
            this.beforeTotalRankArrow.SetActive(isChanged);

            var beforeHighScore = results.DominanceResults.BeforeAllianceTotalHighScore;
            var afterHighScore = results.DominanceResults.AfterAllianceTotalHighScore;
            isChanged = beforeHighScore != afterHighScore;
            this.beforeTotalHighScore.text = beforeHighScore.ToString();
            this.afterTotalHighScore.text = ConvertValueToString(afterHighScore);
            this.beforeTotalHighScoreObject.SetActive(isChanged);
            this.beforeTotalHighScoreArrow.SetActive(isChanged);
            // A high-score change also shows an extra icon, unlike the rank groups.
            this.beforeTotalHighScoreIcon.SetActive(isChanged);

            beforeRank = results.DominanceResults.BeforeRankHighScore;
            afterRank = results.DominanceResults.AfterRankHighScore;
            isChanged = beforeRank != afterRank;
            this.beforeTotalHighScoreRank.text = ConvertValueToString(beforeRank);
            this.afterTotalHighScoreRank.Label.text = ConvertValueToString(afterRank);
            this.afterTotalHighScoreRank.FontColor = ( isChanged ? UILabelAOE.FontColorType.Warning : UILabelAOE.FontColorType.White );
            this.beforeTotalHighScoreRankObject.SetActive(isChanged);
            this.beforeTotalHighScoreRankArrow.SetActive(isChanged);
        }

        /// <summary>
        /// Turns 0 into "----" and any other value into its decimal text, for example 42 into "42".
        /// </summary>
        private string ConvertValueToString(int value) {
            if (value == 0) {
                return noRankString;
            }
            return value.ToString();
        }
    }
}
