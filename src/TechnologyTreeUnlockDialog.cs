/*
 * Extends the base technology dialog with the unlock condition. After the base setup, a campaign
 * technology shows its scenario ID and status, and an age-unlock technology shows its age as a
 * Roman numeral. Any other technology shows its civilization point cost instead. The unlocked text
 * is moved so that it fits either one or two lines.
 */
using UnityEngine;

public class TechnologyTreeUnlockDialog : TechnologyTreeDialogBase
{
    [SerializeField]
    Transform unlockedText;

    [SerializeField]
    UILabel unlockConditionText;

    [SerializeField]
    GameObject unlockTechnologyPoint;

    [SerializeField]
    UILabel unlockTechnologyPointText;

    /// <summary>
    /// Positions for unlockedText: higher when the condition label adds a second line, lower when
    /// that label is hidden.
    /// </summary>
    static readonly Vector3 TwoLinePos = new Vector3(0, 24, 0);
    static readonly Vector3 OneLinePos = new Vector3(0, 10, 0);

    public override void SetDialogData(Transform techIconTransform, int yOffset, DataModel.ITechnology tech)
    {
        base.SetDialogData(techIconTransform, yOffset, tech);

        // The campaign check comes first, so a technology that has both flags shows the scenario
        // condition.
        if (tech.IsCampaignTechnology)
        {
            unlockConditionText.text =
                string.Format(Model.Instance.D.UIDicMapping.Get("TECHNOLOGY_TREE_DIALOG_COMPLETE_SCENARIO_TEXT"),
                    tech.CampaignScenario.CampaignScenarioID, DMUtility.ToLocalizedString(tech.CampaignScenario.Status.Value));
            unlockConditionText.gameObject.SetActive(true);
            unlockedText.localPosition = TwoLinePos;
            unlockTechnologyPoint.SetActive(false);
        }
        else if (tech.IsAgeUnlockTechnology)
        {
            unlockConditionText.text =
                string.Format(Model.Instance.D.UIDicMapping.Get("TECHNOLOGY_TREE_DIALOG_COMPLETE_AGE_TEXT"), DMUtility.AgeToRomanNum(tech.Age));
            unlockConditionText.gameObject.SetActive(true);
            unlockedText.localPosition = TwoLinePos;
            unlockTechnologyPoint.SetActive(false);
        }
        else
        {
            unlockConditionText.gameObject.SetActive(false);
            unlockedText.localPosition = OneLinePos;
            unlockTechnologyPoint.SetActive(true);
            // Only this branch shows the point cost; both condition branches hide it.
            unlockTechnologyPointText.text = tech.CivilizationPointToUnlock.ToString();
        }
    }
}
