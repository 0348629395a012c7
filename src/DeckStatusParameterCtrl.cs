/*
 * Shows one status value in a label and colours it by whether the hero scale factor is above,
 * below or equal to 1. A passive icon does the same for the technology scale factor: it points up,
 * is turned over, or is hidden. isLowerBetter swaps the two colours for stats where a smaller
 * number is the better one.
 */
using UnityEngine;

public class DeckStatusParameterCtrl : MonoBehaviour
{
    [SerializeField]
    private UILabelAOE valueLabel;

    [SerializeField]
    private UISprite passiveIcon;

    private readonly Vector3 RefrectAngle = new Vector3(0f, 0f, 180f);

    public void Setup(double value, double heroScaleFactor, double technologyScaleFactor, bool isLowerBetter = false, uint digital = 0)
    {
        valueLabel.Label.text = DMUtility.UINumberFormatter(value, false, digital, true, DMUtility.UINFSignPlusMinus.normal);

        // The factor is compared with 1 by subtracting 1 and testing the sign. For example, 1.2
        // gives 0.2, which is StatusUp, or Warning when isLowerBetter is set; 0.8 gives the
        // reverse; exactly 1 gives Default.
        if (DMUtility.GreaterThanZero(heroScaleFactor - 1d))
        {
            valueLabel.FontColor = isLowerBetter ? UILabelAOE.FontColorType.Warning : UILabelAOE.FontColorType.StatusUp;
        }
        else if (DMUtility.LessThanZero(heroScaleFactor - 1d))
        {
            valueLabel.FontColor = isLowerBetter ? UILabelAOE.FontColorType.StatusUp : UILabelAOE.FontColorType.Warning;
        }
        else
        {
            valueLabel.FontColor = UILabelAOE.FontColorType.Default;
        }

        if (DMUtility.GreaterThanZero(technologyScaleFactor - 1d))
        {
            passiveIcon.enabled = true;
            passiveIcon.transform.localEulerAngles = Vector3.zero;
        }
        else if (DMUtility.LessThanZero(technologyScaleFactor - 1d))
        {
            passiveIcon.enabled = true;
            // A factor below 1 shows the same icon turned 180 degrees about Z, so one sprite
            // serves both directions.
            passiveIcon.transform.localEulerAngles = RefrectAngle;
        }
        else
        {
            passiveIcon.enabled = false;
        }
    }
}
