/*
 * Dominance window that shows the rank before and after the battle for three rankings: total, high
 * score and clear time. Initialize fills all three through Setup. How it advances depends on
 * HasOtherRewards. When that is false, the slide's NextWindowEvent calls OnCompleteUpdate on its
 * own. When it is true, the slide does not advance it, and a skip does.
 */
using DataModel;
using UnityEngine;

namespace BattleResult
{
    public class DominanceRankResultWindow : DominanceBaseResultWindow
    {
        #region Fields
        [SerializeField]
        private UISmartGrid rankGrid;

        [SerializeField]
        private UILabel beforeTotalRankLabel;

        [SerializeField]
        private GameObject totalRankArrow;

        [SerializeField]
        private UILabelAOE afterTotalRankLabel;

        [SerializeField]
        private UILabel beforeHighScoreRankLabel;

        [SerializeField]
        private GameObject highScoreRankArrow;

        [SerializeField]
        private UILabelAOE afterHighScoreRankLabel;

        [SerializeField]
        private UILabel beforeTimeRankLabel;

        [SerializeField]
        private GameObject timeRankArrow;

        [SerializeField]
        private UILabelAOE afterTimeRankLabel;
        #endregion

        #region Override
        public override void Initialize(BattleResults results)
        {
            base.Initialize(results);
            Setup();
        }
        
        /// <summary>
        /// base.SkipAnimation runs in both cases; only the call to OnCompleteUpdate depends on
        /// HasOtherRewards.
        /// </summary>
        public override void SkipAnimation()
        {
            base.SkipAnimation();

            // ランクアップしない場合は、NextWindowEventで遷移する必要があるため、何もしない
            // Not exec "NextWindowEvent" if it doesn't rankup, therefore does nothing
            if (!results.DominanceResults.HasOtherRewards)
            {
                return;
            }

            OnCompleteUpdate();
        }

        protected override void OnCompleteFadeOut()
        {
            base.OnCompleteFadeOut();

            this.gameObject.SetActive(false);
        }

        protected override void NextWindowEvent()
        {
            // もし、ランクアップしているなら遷移を実行しない
            // Not exec if rank up
            if (results.DominanceResults.HasOtherRewards)
            {
                return;
            }

            // ランクアップしていないなら遷移を実行
            // Exec if it doesn't rank up
            OnCompleteUpdate();
        }
        #endregion

        #region Private
        /// <summary>
        /// Each of the three rankings follows the same rule. When the ranks are equal, the before
        /// label and the arrow are hidden, the after rank uses the default colour, and a rank of 0
        /// shows as "----". When they differ, the before rank is shown, with 0 as "----", and the
        /// arrow appears. The after rank is then printed as its number in the StatusUpLight colour.
        /// For example, before 0 and after 120 shows "----", an arrow and a highlighted "120".
        /// </summary>
        private void Setup()
        {
            int beforeTotalRank = results.DominanceResults.BeforeRankTotal;
            int afterTotalRank = results.DominanceResults.AfterRankTotal;
            if (beforeTotalRank == afterTotalRank)
            {
                beforeTotalRankLabel.gameObject.SetActive(false);
                totalRankArrow.SetActive(false);
                afterTotalRankLabel.Label.text = afterTotalRank == 0 ? "----" : afterTotalRank.ToString();
                afterTotalRankLabel.FontColor = UILabelAOE.FontColorType.Default;
            }
            else
            {
                beforeTotalRankLabel.text = beforeTotalRank == 0 ? "----" : beforeTotalRank.ToString();
                beforeTotalRankLabel.gameObject.SetActive(true);
                totalRankArrow.SetActive(true);
                afterTotalRankLabel.Label.text = afterTotalRank.ToString();
                afterTotalRankLabel.FontColor = UILabelAOE.FontColorType.StatusUpLight;
            }

            int beforeHighScoreRank = results.DominanceResults.BeforeRankHighScore;
            int afterHighScoreRank = results.DominanceResults.AfterRankHighScore;
            if (beforeHighScoreRank == afterHighScoreRank)
            {
                beforeHighScoreRankLabel.gameObject.SetActive(false);
                highScoreRankArrow.SetActive(false);
                afterHighScoreRankLabel.Label.text = afterHighScoreRank == 0 ? "----" : afterHighScoreRank.ToString();
                afterHighScoreRankLabel.FontColor = UILabelAOE.FontColorType.Default;
            }
            else
            {
                beforeHighScoreRankLabel.text = beforeHighScoreRank == 0 ? "----" : beforeHighScoreRank.ToString();
                beforeHighScoreRankLabel.gameObject.SetActive(true);
                highScoreRankArrow.SetActive(true);
                afterHighScoreRankLabel.Label.text = afterHighScoreRank.ToString();
                afterHighScoreRankLabel.FontColor = UILabelAOE.FontColorType.StatusUpLight;
            }
            
            int beforeClearTimeRank = results.DominanceResults.BeforeRankClearTime;
            int afterClearTimeRank = results.DominanceResults.AfterRankClearTime;
            if (beforeClearTimeRank == afterClearTimeRank)
            {
                beforeTimeRankLabel.gameObject.SetActive(false);
                timeRankArrow.SetActive(false);
                afterTimeRankLabel.Label.text = afterClearTimeRank == 0 ? "----" : afterClearTimeRank.ToString();
                afterTimeRankLabel.FontColor = UILabelAOE.FontColorType.Default;
            }
            else
            {
                beforeTimeRankLabel.text = beforeClearTimeRank == 0 ? "----" : beforeClearTimeRank.ToString();
                beforeTimeRankLabel.gameObject.SetActive(true);
                timeRankArrow.SetActive(true);
                afterTimeRankLabel.Label.text = afterClearTimeRank.ToString();
                afterTimeRankLabel.FontColor = UILabelAOE.FontColorType.StatusUpLight;
            }

            // Repositions the grid after the before labels and arrows have been toggled, so the
            // layout follows the children that are now visible.
            rankGrid.Reposition();
        }
        #endregion
    }
}
