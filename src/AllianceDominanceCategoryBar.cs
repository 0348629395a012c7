/*
 * Switches a category header between its main-member and sub-member look, showing one of the two
 * objects and a matching localized title.
 */
using UnityEngine;

public class AllianceDominanceCategoryBar : MonoBehaviour
{
    [SerializeField]
    private GameObject mainMemberObj;
    [SerializeField]
    private GameObject subMemberObj;
    [SerializeField]
    private UILabel titleLabel;

    public void Setup(bool isMainMember)
    {
        // The two objects get opposite flags, so one is always shown and the other hidden.
        mainMemberObj.SetActive(isMainMember);
        subMemberObj.SetActive(!isMainMember);

        var titleKey = isMainMember ? "DOMINANCE_ALLIANCE_TOTAL_PRIMARY_MEMBER" : "DOMINANCE_ALLIANCE_TOTAL_SECOND_MEMBER";
        titleLabel.text = DMUtility.GetDicMappedString(titleKey);
    }
}
