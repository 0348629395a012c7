/*
 * Announces a single technology that was unlocked either as a campaign reward or by an age unlock.
 * Each of the two static Show methods adds the same prefab and passes its own result type to
 * SetDialogData. SetDialogData spawns a 144x144 thumbnail, picks the localized format for that
 * type and fills the label with the technology's full name. OKButtonClick, which the back key also
 * calls, unspawns the thumbnail, removes the screen and then invokes the callback.
 */
using UnityEngine;
using System;
using DataModel;
using Daughters;

public class TechnologyAutoUnlockSingleResultDialog : UISceneNode 
{
	[SerializeField] private UIWidget thumbnailParent;
	[SerializeField] private UILabel mainLabel;
	private ITechnology techInfo;
	private GameObject thumbnail;
	private Action okButtonAction;
	
	private static Vector2 ThumbnailSize = new Vector2(144f, 144f);

	/// <summary>
	/// Chooses which localized sentence frames the technology name.
	/// </summary>
	private enum ResultTypeEnum {
		CampaignReward,
		AgeUnlock,
	}

	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.StrongDialog;
		}
	}
	
	/// <summary>
	/// Needs thumbnailParent and mainLabel to be assigned. An enum value with no case throws
	/// NotImplementedException after the thumbnail is already spawned.
	/// </summary>
	private void SetDialogData(ITechnology tech, ResultTypeEnum type, Action okButtonAction) {
		thumbnail = RewardThumbnailCtrl.CreateRewardThumbnail(tech, thumbnailParent.transform, Category, ThumbnailSize, thumbnailParent.depth + 1);
		
		string format;
		switch (type) {
		case ResultTypeEnum.CampaignReward:
			format = DMUtility.GetDicMappedString("BATTLE_RESULT_TECHNOLOGY_TEXT");
			break;
		case ResultTypeEnum.AgeUnlock:
			format = DMUtility.GetDicMappedString("AGE_EVOLVE_TECHNOLOGY_TEXT");
			break;
		default:
			throw new NotImplementedException("Not supported type: " + type.ToString());
		}

		// The displayed name is built from tech.TechnologyListLVDown(), not from tech itself, and
		// is inserted into the chosen format string.
		mainLabel.text = string.Format(format, DMUtility.GetTechnologyFullName(tech.TechnologyListLVDown()));
		
		this.techInfo = tech;
		this.okButtonAction = okButtonAction;
	}
	
	public override void OnBackKey() {
		OKButtonClick();
	}

	public void OKButtonClick() {
		// The null check and reset let a second call skip the unspawn.
		if (thumbnail != null) {
			ResourceManager.Unspawn(thumbnail);
			thumbnail = null;
		}

		// The screen is removed first and the callback runs afterwards. The callback is not
		// cleared, so it runs on every call.
		UISceneManager.Instance.RemoveScreen();
		if (okButtonAction != null) {
			okButtonAction();
		}
	}

	/// <summary>
	/// Unlike the multi-result dialog, the caller chooses the resource category.
	/// </summary>
	public static void ShowCampaignRewardDialog(ITechnology tech, CategoryEnum category, Action okButtonAction) {
		UISceneManager.Instance.AddScreen("Prefabs/Technology/TechnologyAutoUnlockSingleResultDialog", new TransitionDialog(), category,
			(GameObject go) => {
				var dialog = go.GetComponent<TechnologyAutoUnlockSingleResultDialog>();
				dialog.SetDialogData(tech, ResultTypeEnum.CampaignReward, okButtonAction);
		}, false, false);
	}
	/// <summary>
	/// Same as ShowCampaignRewardDialog except for the AgeUnlock text.
	/// </summary>
	public static void ShowAgeUnlockDialog(ITechnology tech, CategoryEnum category, Action okButtonAction) {
		UISceneManager.Instance.AddScreen("Prefabs/Technology/TechnologyAutoUnlockSingleResultDialog", new TransitionDialog(), category,
			(GameObject go) => {
				var dialog = go.GetComponent<TechnologyAutoUnlockSingleResultDialog>();
				dialog.SetDialogData(tech, ResultTypeEnum.AgeUnlock, okButtonAction);
		}, false, false);
	}
}
