/*
 * Shows an alliance's point total or high-score total, with a title and description chosen by
 * award type. It then repositions its grid so the layout fits the new label text.
 */
using Sisters;
using UnityEngine;

public class AllianceDominanceTotalPointCell : MonoBehaviour
{
    [SerializeField]
    private UILabel totalPointTitleLabel;
    [SerializeField]
    private UILabel totalPointValueLabel;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UISmartGrid adjustGrid;

    public void Setup(DominanceRankingAwardType type, int totalPoint)
    {
        // Only total and high_score set text here; any other type keeps whatever title and
        // description the labels already held.
        switch(type)
        {
            case DominanceRankingAwardType.total:
                totalPointTitleLabel.text = DMUtility.GetDicMappedString("DOMINANCE_ALLIANCE_TOTAL_POINT_GET");
                descriptionLabel.text = DMUtility.GetDicMappedString("DOMINANCE_ALLIANCE_TOTAL_POINT_GET_DES");
                break;
            case DominanceRankingAwardType.high_score:
                totalPointTitleLabel.text = DMUtility.GetDicMappedString("DOMINANCE_ALLIANCE_HIGH_SCORE_POINT_GET");
                descriptionLabel.text = DMUtility.GetDicMappedString("DOMINANCE_ALLIANCE_HIGH_SCORE_POINT_GET_DES");
                break;
        }
        totalPointValueLabel.text = totalPoint.ToString();
        // Runs after all the label text is set, so the grid lays out the final label sizes.
        adjustGrid.Reposition();
    }
}
