/*
 * Shows a numbered list of win-condition titles in a fixed set of labels, where each label shows
 * the number and its first child label shows the title. Setup stores both condition lists and
 * renders them at once, while SetupButtonOnly hides every label and the title.
 */
using System.Collections.Generic;
using DataModel;
using UnityEngine;

public class BattlePreparationVictoryConditions : MonoBehaviour {
    [SerializeField]
    private UILabel title;

    [SerializeField]
    private List<UILabel> conditionLabels;

    private IList<ICampaignCondition> winConditions;
    private IList<ICampaignCondition> loseConditions;

    public void Setup(IList<ICampaignCondition> winConditions, IList<ICampaignCondition> loseConditions) {
        this.winConditions = winConditions;
        this.loseConditions = loseConditions;
        SetDisplayData();
    }

    public void SetupButtonOnly() {
        int length = conditionLabels.Count;
        for (int i = 0; i < length; ++i) {
            conditionLabels[i].enabled = false;
            // The title text lives on child 0 of each number label, so both widgets are switched
            // together to keep number and title in step.
            conditionLabels[i].cachedTransform.GetChild(0).GetComponent<UILabel>().enabled = false;
        }
        title.enabled = false;
    }

    public void OnDetailButtonClicked() {
    }

    private void SetDisplayData() {
        int length = conditionLabels.Count;
        for (int i = 0; i < length; ++i) {
            conditionLabels[i].enabled = false;
            conditionLabels[i].cachedTransform.GetChild(0).GetComponent<UILabel>().enabled = false;
        }

        // Needs winConditions.Count to be no more than conditionLabels.Count, or indexing throws.
        // Three conditions give the labels "1. ", "2. " and "3. " with their titles, and any later
        // labels stay hidden from the loop above.
        for (int i = 0; i < winConditions.Count; ++i) {
            conditionLabels[i].enabled = true;
            UILabel conditionLabel = conditionLabels[i].cachedTransform.GetChild(0).GetComponent<UILabel>();
            conditionLabel.enabled = true;
            conditionLabels[i].text = string.Format("{0}. ", i + 1);
            conditionLabel.text = winConditions[i].Title;
        }

        title.enabled = true;

        AdjustBackground();
    }

    private void AdjustBackground() {
        // Anchors are recomputed after the labels' visibility changes, so the title lays out
        // against the current widgets.
        title.UpdateAnchors();
    }
}
