/*
 * Dominance window that shows the points from one battle. Initialize does nothing more if the
 * dominance service is not open. Otherwise it refreshes the dominance data and runs Setup in the
 * refresh callback. Setup sets the title and icons for PvP or alliance dominance, fills up to five
 * evaluation-axis rows and builds the total-point section. NextWindowEvent advances as soon as the
 * slide completes. Hide stops the high-score blink tween if one was started.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;

namespace BattleResult
{
    public class DominanceScoreResultWindow : DominanceBaseResultWindow
    {
        #region Fields
        [SerializeField]
        private UISmartGrid resultsGrid;

        [SerializeField]
        private UILabel titleLabel;

        [SerializeField]
        private UISprite[] pointIcons;

        [SerializeField]
        private DominanceScoreResults[] scoreResults;
        
        #region TotalPoint
        [SerializeField]
        private UILabel totalRateLabel;

        [SerializeField]
        private UISmartGrid totalPointGrid;

        [SerializeField]
        private UILabel totalPointCalcLabel;

        [SerializeField]
        private UILabel totalPointLoseCalcLabel;

        [SerializeField]
        private UILabel totalPointBoostLabel;

        [SerializeField]
        private UILabelAOE totalPointLabel;

        [SerializeField]
        private UILabel beforeTotalPointLabel;

        [SerializeField]
        private UILabel afterTotalPointLabel;

        /// <summary>
        /// Created only when the high score was updated. Hide destroys it and resets it to null.
        /// </summary>
        private GoTweenChain totalPointAnim;
        #endregion
        #endregion

        #region Const
        /// <summary>
        /// Number of scoreResults rows Setup touches. Indices 0 to 4 are addressed, so the array
        /// needs at least this many entries.
        /// </summary>
        private static readonly int MaxEvaluationAxisCount = 5;
        private static readonly string normalDominanceIcon = "icon-point-dominance";
        private static readonly string allianceDominanceIcon = "icon-point-dominance-alliance";
        #endregion

        #region Override
        public override void Initialize(BattleResults results)
        {
            base.Initialize(results);

            IDominanceService service = Model.Instance.D.DominanceService;

            if (!service.IsOpen)
            {
                return;
            }

            service.RefreshDominanceData(
                delegate
                {
                    Setup(service, results);
                });
        }
        
        /// <summary>
        /// Unlike the rank window, this one always advances once its slide completes.
        /// </summary>
        protected override void NextWindowEvent()
        {
            OnCompleteUpdate();
        }

        public override void Hide()
        {
            base.Hide();

            if (totalPointAnim != null)
            {
                totalPointAnim.destroy();
                totalPointAnim = null;
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Runs from the refresh callback, so it may fill the window after Show has already
        /// started.
        /// </summary>
        private void Setup(IDominanceService service, BattleResults results)
        {
            IDominance dominance = service.Dominance;
            titleLabel.text = DMUtility.GetDicMappedString(
                    dominance.IsPvPDominance ? "DOMINANCE_RESULT_TITLE" : "DOMINANCE_ALLIANCE_RESULT_TITLE");
            
            string pointIconString = dominance.IsPvPDominance ? normalDominanceIcon : allianceDominanceIcon;
            for (int i = 0, count = pointIcons.Length; i < count; i++)
            {
                pointIcons[i].spriteName = pointIconString;
            }

            // The axis keys are copied and sorted, so the rows follow the axes' sort order and not
            // the dictionary's order.
            List<DominanceEvaluationAxis> axisList = new List<DominanceEvaluationAxis>(dominance.EvaluationAxis.Keys);
            axisList.Sort();
            for (int i = 0; i < axisList.Count && i < MaxEvaluationAxisCount; i++)
            {
                // The flag passed is true when the battle was won or when the axis's dictionary
                // value is false.
                scoreResults[i].Setup(axisList[i], results.DidWin || !dominance.EvaluationAxis[axisList[i]], results.DominanceResults);
                scoreResults[i].gameObject.SetActive(true);
            }

            // Hides the unused rows. For example, 3 axes fill rows 0 to 2 and hide rows 3 and 4.
            // With five or more axes this loop does not run, and axes past the fifth are not
            // shown.
            for (int i = axisList.Count; i < MaxEvaluationAxisCount; i++)
            {
                scoreResults[i].gameObject.SetActive(false);
            }

            resultsGrid.Reposition();

            #region Total Point
            totalRateLabel.text = string.Format(
                DMUtility.GetDicMappedString("DOMINANCE_RESULT_RATE"),
                DominanceScoreResults.CoefficientFormatter(results.DominanceResults.TotalCoefficient));

            totalPointLabel.Label.text = results.DominanceResults.GainedPoint.ToString();
            // A new high score turns the gained points yellow and starts a blinking loop tween,
            // which Hide later destroys. Otherwise the points use the alliance light-brown colour.
            if (results.DominanceResults.IsUpdatePointHighScore)
            {
                totalPointLabel.FontColor = UILabelAOE.FontColorType.Yellow;
                totalPointAnim = UIAnimationUtil.BlinkingLoopAnimation(totalPointLabel.Label, 1.0f);
                totalPointAnim.play();
            }
            else
            {
                totalPointLabel.FontColor = UILabelAOE.FontColorType.AllianceLightBrown;
            }

            string basePointString = results.DominanceResults.BasePoint.ToString();
            // In alliance dominance, a base point above the constant is wrapped in NGUI colour
            // markup so it stands out inside the formatted line.
            if (dominance.IsAllianceDominance && Model.Instance.D.Constant.DOMINANCE_EVALUATION_BASE_POINT < results.DominanceResults.BasePoint)
            {
                basePointString = string.Format(
                    "[c][f8c935]{0}[-][/c]",
                    basePointString);
            }

            totalPointCalcLabel.text = string.Format(
                DMUtility.GetDicMappedString("DOMINANCE_RESULT_POINT_RATE"),
                basePointString,
                DominanceScoreResults.CoefficientFormatter(results.DominanceResults.TotalCoefficient));

            // A loss shows the defeat rate line. Its value is the permillion constant converted
            // with Permillion.ToRate and formatted with one decimal place and no forced sign.
            if (results.DidWin)
            {
                totalPointLoseCalcLabel.gameObject.SetActive(false);
            }
            else
            {
                totalPointLoseCalcLabel.text = string.Format(
                    DMUtility.GetDicMappedString("DOMINANCE_RESULT_POINT_RATE_DEFEAT"),
                    DMUtility.UINumberFormatter(Permillion.ToRate(Model.Instance.D.Constant.DOMINANCE_LOSE_EVALUATION_RATE), false, 1, true, DMUtility.UINFSignPlusMinus.normal));
                totalPointLoseCalcLabel.gameObject.SetActive(true);
            }

            // Repositions the grid after the defeat line has been shown or hidden.
            totalPointGrid.Reposition();

            if (results.DominanceResults.HasBoostPoint)
            {
                totalPointBoostLabel.text = string.Format(
                    DMUtility.GetDicMappedString("DOMINANCE_RESULT_POINT_BONUS"),
                    DMUtility.UINumberFormatter(results.DominanceResults.BoostPointRate, true, 0, true, DMUtility.UINFSignPlusMinus.plusMinus));
                totalPointBoostLabel.cachedGameObject.SetActive(true);
            }
            else
            {
                totalPointBoostLabel.cachedGameObject.SetActive(false);
            }

            // The before value is derived from the refreshed high score minus the points just
            // gained, floored at 0. For example, 500 after and 120 gained show 380, while 600
            // gained would show 0.
            int afterDominanceTotalPoint = service.DominanceData.GetHighScore(DominanceRankingAwardType.total);
            int beforeDominanceTotalPoint = Math.Max(afterDominanceTotalPoint - results.DominanceResults.GainedPoint, 0);
            beforeTotalPointLabel.text = beforeDominanceTotalPoint.ToString();
            afterTotalPointLabel.text = afterDominanceTotalPoint.ToString();
            #endregion
        }
        #endregion
    }
}
