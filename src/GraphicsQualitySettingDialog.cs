/*
 * Lets the player pick one of three graphics quality levels and apply it by restarting. Show
 * spawns the dialog and runs Setup, which reads the saved level as both the current and the
 * selected level and places a highlight frame on its button. The three button handlers only move
 * the selection and the frame. OK closes at once if nothing changed. Otherwise it asks for
 * confirmation with strings chosen for the new level, stores the level in DeviceInfo, and then
 * shows a reload notice whose button reboots the game.
 */
using Sisters;
using UnityEngine;
using Daughters;

public class GraphicsQualitySettingDialog : UISceneNode {
	#region Serialized field
	[SerializeField] UILocalizeAOE descriptionLabel;
	[SerializeField] UISprite selectFrame;
	[SerializeField] UIWidget premiumButton;
	[SerializeField] UIWidget standardButton;
	[SerializeField] UIWidget simpleButton;
	#endregion

	/// <summary>
	/// Starts as Invalid until Setup copies the saved level in. While it holds a value outside the
	/// three levels, ChangeSelectQuality leaves the frame where it is and OK just closes the
	/// dialog.
	/// </summary>
	private GraphicsQualityController.GraphicsQuality selectedQuality = GraphicsQualityController.GraphicsQuality.Invalid;
	/// <summary>
	/// The level read in Setup. OK compares the selection against it to decide whether there is
	/// anything to apply.
	/// </summary>
	private GraphicsQualityController.GraphicsQuality currentQuality;
	private bool isTitleScreen;

	public override UISceneAttributes Attributes { get { return UISceneAttributes.StrongDialog; } }
	public override string Name { get { return "Graphics Quality Setting Dialog"; } }

	public static void Show(bool isTitleScreen) {
		// Setup runs in the AddScreen callback, on the component of the spawned prefab, so the
		// title-screen flag and the saved level are set on that instance.
		UISceneManager.Instance.AddScreen("Prefabs/Option/GraphicsQualitySettingDialog", new TransitionDialog(), CategoryEnum.Option, (go) => {
			go.GetComponent<GraphicsQualitySettingDialog>().Setup(isTitleScreen);
		});
	}

	public override void OnBackKey() {
		UISceneManager.Instance.RemoveScreen();
	}

	public void OnPremiumModeClick() {
		ChangeSelectQuality(GraphicsQualityController.GraphicsQuality.Premium);
	}

	public void OnStandardModeClick() {
		ChangeSelectQuality(GraphicsQualityController.GraphicsQuality.Standard);
	}

	public void OnSimpleModeClick() {
		ChangeSelectQuality(GraphicsQualityController.GraphicsQuality.Simple);
	}

	public void OnOKButtonClick() {
		// An unchanged selection needs no confirmation or reboot, so the dialog simply closes.
		if (currentQuality == selectedQuality) {
			UISceneManager.Instance.RemoveScreen();
			return;
		}

		string changeInformationPhrase;
		string okButtonPhrase;
		string noButtonPhrase;
		// Each level supplies its own message and button captions. Any other value, such as
		// Invalid, closes the dialog without prompting.
		switch (selectedQuality) {
		case GraphicsQualityController.GraphicsQuality.Premium:
			changeInformationPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT");
			okButtonPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_OK");
			noButtonPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_HIGHQUALITY_SELECT_NO");
			break;
		case GraphicsQualityController.GraphicsQuality.Standard:
			changeInformationPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT");
			okButtonPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_OK");
			noButtonPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_NORMALQUALITY_SELECT_NO");
			break;
		case GraphicsQualityController.GraphicsQuality.Simple:
			changeInformationPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT");
			okButtonPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_OK");
			noButtonPhrase = DMUtility.GetDicMappedString("OPTION_GRAPHIC_DIALOG_LOWQUALITY_SELECT_NO");
			break;
		default:
			UISceneManager.Instance.RemoveScreen();
			return;
		}

		UICommonDialog.Show(changeInformationPhrase,
			UICommonDialog.ButtonStyle.Negative, noButtonPhrase,
			UICommonDialog.ButtonStyle.Positive, okButtonPhrase, (clicked) => {
			// A result of 0 returns without saving, so the setting stays as it was and the quality
			// dialog remains open.
			if (clicked == 0) {
				return;
			}

			// The level is saved before the reload notice is shown. The notice has one button, and
			// its callback reboots whatever okClicked holds, so the stored value is already in
			// place for the restart.
			DeviceInfo.Instance.GraphicsQualityMode = selectedQuality;
			UICommonDialog.Show(DMUtility.GetDicMappedString("START_UP_GAME_RELOAD_CONFIRM"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("START_UP_GAME_RELOAD_OK"), (okClicked) => {
				RebootController.Execute(true);
			}, true);
		}, true);
	}

	private void Setup(bool isTitleScreen) {
		this.isTitleScreen = isTitleScreen;

		// Setup current setting
		currentQuality = DeviceInfo.Instance.GraphicsQualityMode;
		// Passing the current level makes the selection equal to it and puts the frame on that
		// level's button, so pressing OK straight away closes without prompting.
		ChangeSelectQuality(currentQuality);
	}

	private void ChangeSelectQuality(GraphicsQualityController.GraphicsQuality quality) {
		if (selectedQuality != quality) selectedQuality = quality;

		Transform anchorTransform = null;
		// Each of the three levels maps to its button. Any other value returns before the frame is
		// moved.
		switch (selectedQuality) {
		case GraphicsQualityController.GraphicsQuality.Premium:
			anchorTransform = premiumButton.transform;
			break;
		case GraphicsQualityController.GraphicsQuality.Standard:
			anchorTransform = standardButton.transform;
			break;
		case GraphicsQualityController.GraphicsQuality.Simple:
			anchorTransform = simpleButton.transform;
			break;
		default:
			return;
		}

		// Move select frame position
		NGUIToolsAOE.SetUnifiedAnchorsToZero(selectFrame, anchorTransform);
	}
}
