/*
 * Name-registration screen: Show runs a loading command that makes sure the window background
 * texture is available, then adds the screen and calls Setup. The typed name is checked by
 * checkName on deselect and again on confirm, and the confirm button is enabled only after a check
 * passes. Confirming stores the name and opens civilization selection. preValidName holds the last
 * accepted or too-short text and is restored after a banned word is found.
 */
using Daughters;
using UnityEngine;

public class RegisterUI : UISceneNode
{
	private const string bgName = "ui-background.unity3d|bg-window-win";
	[SerializeField] private UITextureBackground background;
	[SerializeField] private UIInputAOE inputArea;
	[SerializeField] private UISprite editIcon;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel promptLabel;
	[SerializeField] private UIButtonAOE confirmButton;
	
	private string preValidName;
	
	public override UISceneAttributes Attributes { get { return UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; } }
	public override string Name { get { return "NAME_REGISTRATION"; } }

	public static void Show()
	{
		var command = new RegisterLoadingCommand(); 
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, () =>
		{
			UISceneManager.Instance.AddScreen("Prefabs/Startup/RegisterUI", new TransitionFade(), CategoryEnum.Opening, go => { go.GetComponent<RegisterUI>().Setup(); });
		});
	}
	
	private class RegisterLoadingCommand : ILoadingIndicatorCommand
	{
		private int required;
		private int count; 
		/// <summary>
		/// Done when every requested load has finished; if the texture is already reserved nothing
		/// is requested, so 0 equals 0 and it is done at once.
		/// </summary>
		public bool isDone { get { return required == count; } }

		public void Process()
		{
			if (ResourceManager.ReserveIfContains(bgName))
				return;

			required++;
			ResourceManager.AddLoadRequest<Texture2D>(bgName, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) =>
			{
				count++; 
			});
		}
	}

	public void Setup()
	{
		background.mainTexture = ResourceManager.Get<Texture2D>(bgName, CategoryEnum.Opening);
		// Confirm stays disabled until checkName accepts a name.
		confirmButton.bright = false;
		confirmButton.isEnabled = false;
		preValidName = string.Empty;
		ResetPromptLabel();
	}

	public void OnSelectInputText()
	{
		editIcon.gameObject.SetActive(false);
	}
	
	public void OnDeselectInputText()
	{
		checkName();
	}
	
	public void OnConfirmClicked()
	{
		if (!checkName())
			return;

		Model.Instance.PreDataModel.SetName(inputArea.value);
		CivilizationSelectScreen.Show(CivilizationUIHelper.Trigger.Startup, new TransitionFade(), CategoryEnum.Opening);
	}

	protected override void OnShowing()
	{
		base.OnShowing();

		if( !SoundManager.Instance.IsPlayBGM("Play_BGM_TITLE") )
		{
			SoundManager.Instance.PlayBGM("Play_BGM_TITLE");
		}
	}

	/// <summary>
	/// Replaces the input with the naming service's final text, then decides: SHORT records the
	/// text and disables confirm, NGWORD shows a dialog naming the word and restores preValidName
	/// on OK, and any other status accepts the name and enables confirm.
	/// </summary>
	private bool checkName()
	{
		DataModel.ITextStatusResult status = Model.Instance.D.TextService.GetNamingStatus(inputArea.value);
		inputArea.value = status.FinalText;

		switch (status.Status)
		{
			case DataModel.TextStatus.SHORT:
				preValidName = inputArea.value;

				confirmButton.bright = false;
				confirmButton.isEnabled = false;
				ResetPromptLabel();

				return false;

			case DataModel.TextStatus.NGWORD:
				string name = status.IncludedNgWord;

				UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_DES"), name),
				                    UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_OK"), 
				                    (_) => { inputArea.value = preValidName; if (string.IsNullOrEmpty(preValidName)) { ResetPromptLabel(); } });

				return false;
		}

		// EntrySucceeded

		if (inputArea.IsOverflow)		// check overflow
		{
			// An over-long name is still accepted, with the input replaced by the label's
			// processedText.
			UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"), null);

			inputArea.value = inputArea.label.processedText;
		}

		preValidName = inputArea.value;
		
		confirmButton.bright = true;
		confirmButton.isEnabled = true;
		promptLabel.text = DMUtility.GetDicMappedString("NAME_SELECT_CONFIRM");
		
		return true;
	}

	private void ResetPromptLabel()
	{
		promptLabel.text = DMUtility.GetDicMappedString("NAME_SELECT_DESCRIPTION");
		editIcon.gameObject.SetActive(true);
	}
}
