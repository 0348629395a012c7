/*
 * Confirmation dialog for resetting the technology tree, paid either with reset items or with
 * gems. Init reads the tree's reset type and cost from the model, switches the titles, icons and
 * description to match, and shows the cost, current holdings and points regained.
 * OnResetButtonClick sends a player short of gems to a buying dialog, and otherwise asks for a
 * second confirmation before calling Reset on the tree and a one-shot callback.
 */
using UnityEngine;
using System;
using DataModel;
using Daughters;

public class TechnologyResetDialog : UISceneNode {
	[SerializeField] private UILabel costTitle;
	[SerializeField] private UILabel currentTitle;
	
	[SerializeField] private UILabel costValue;
	[SerializeField] private UILabel currentValue;
	
	[SerializeField] private UILabel backTechPoint;
	[SerializeField] private UILabel description;
	
	[SerializeField] private GameObject costGemIcon;
	[SerializeField] private GameObject currentGemIcon;
	[SerializeField] private GameObject costItemIcon;
	[SerializeField] private GameObject currentItemIcon;
	
	private Action resetCompCallback;

	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.StrongDialog;
		}
	}
	
	/// <summary>
	/// The callback is stored for OnResetButtonClick and may be null.
	/// </summary>
	public void Init (Action resetCompCallback=null) {
		this.resetCompCallback = resetCompCallback;
		
		var tree = Model.Instance.D.City.TechnologyTree;
		
		// The cost is computed for the tree's current reset type, and the same value is shown in
		// both branches.
		int cost = tree.GetResetCost(tree.ResetType);
		// Item mode shows the held item count with no warning colour.
		if (tree.ResetType == TechnologyResetType.ITEM) {
			costTitle.text = DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_DIALOG_COST_ITEM");
			currentTitle.text = DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_ITEM");
			currentValue.text = tree.ResetItemAmount.ToString();
			costGemIcon.SetActive(false);
			currentGemIcon.SetActive(false);
			costItemIcon.SetActive(true);
			currentItemIcon.SetActive(true);
			
			description.text = DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_DIALOG_ITEM_TEXT");
		} else {
			costTitle.text = DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_DIALOG_COST_GEM");
			currentTitle.text = DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_DIALOG_CURRENT_GEM");
			costGemIcon.SetActive(true);
			currentGemIcon.SetActive(true);
			costItemIcon.SetActive(false);
			currentItemIcon.SetActive(false);
			
			int current = Model.Instance.D.PlayerService.VirtualMoney;
			// Warning colour when gems fall short, e.g. a cost of 500 with 300 gems is shown in
			// Warning, and 500 with exactly 500 is shown in Brown.
			if (cost > current) {
				currentValue.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
			} else {
				currentValue.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Brown;
			}
			currentValue.text = current.ToString();
			
			description.text = DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_DIALOG_GEM_TEXT");
		}
		costValue.text = cost.ToString();
		
		// Number of technology points the reset gives back.
		backTechPoint.text = tree.ResetRegainPoint.ToString();
	}

	public void OnResetButtonClick() {
		var tech = Model.Instance.D.City.TechnologyTree;
		
		// ResetInvalidReason is a flag set. Only the NOT_ENOUGH_MONEY flag diverts to the buying
		// dialog, so other invalid reasons still reach the confirmation.
		if (Model.Instance.D.City.TechnologyTree.ResetInvalidReason != TechnologyResetInvalidReason.Valid 
			&& (tech.ResetInvalidReason & TechnologyResetInvalidReason.NOT_ENOUGH_MONEY) == TechnologyResetInvalidReason.NOT_ENOUGH_MONEY) {
			// Opens the gem purchase for the full reset cost and stops, leaving this dialog open.
			SimpleBuyingDialog.ShowVirtualMoney(tech.GetResetCost(tech.ResetType));
			return;
		}
		
		UICommonDialog.Show(
			DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_DES"),
			UICommonDialog.ButtonStyle.Negative,
			DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_NO"),
			UICommonDialog.ButtonStyle.Positive,
			DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_CONFIRM_AGAIN_YES"),
			(int clicked) => {
				// Only a result of 1 performs the reset, and every other result does nothing.
				if (clicked == 1) {
					tech.Reset();
					// Cleared after use so the callback runs at most once per Init.
					if (resetCompCallback != null) {
						resetCompCallback();
						resetCompCallback = null;
					}
				}
			}
		);
	}
	
	public void OnDetailButtonClick() {
		HelpDetailScreen.Helper.ShowTechnologyResetInfo();
	}
	
	/// <summary>
	/// Removes the current screen without resetting. The back key takes the same path.
	/// </summary>
	public void OnCancelButtonClick() {
		UISceneManager.Instance.RemoveScreen();
	}
	
	public override void OnBackKey() {
		OnCancelButtonClick();
	}
}
