/*
 * Shows and edits an alliance's recruitment settings: the leader gets editable controls and
 * members get a read-only panel. ShowRecruitSetting copies the alliance's current values into the
 * old* snapshot fields and into working fields. The flag, play-style, stance and comment handlers
 * change only the working fields and toggles. When the screen hides, a leader's working state is
 * compared with the snapshot. Each changed group is sent through a profile call or a scout call,
 * and OnAllianceScoutConfiguration stops the loading indicator started for the save.
 */
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceRecruitSetting : BasicAllianceWidget
{
	[SerializeField]
	private GameObject forLeader;

	[SerializeField]
	private UISprite flagSprite;

	[SerializeField]
	private UILabel frequencyLabel;

	[SerializeField]
	private UISprite frequencyIcon;

	[SerializeField]
	private UILabel stanceLabel;

	[SerializeField]
	private UISprite stanceIcon;

	[SerializeField]
	private UIToggle recruitToggle;

	[SerializeField]
	private UIButtonEvent glayOutButton;

	[SerializeField]
	private UIToggle autoJoinToggle;

	[SerializeField]
	private UISprite recruitButtonSprite;

	[SerializeField]
	private UIInput commentInput;

	[SerializeField]
	private UILabel commentLabel;

	[SerializeField]
	private GameObject forMember;

	[SerializeField]
	private UISprite memberFlagSprite;

	[SerializeField]
	private UILabel memberFrequencyLabel;

	[SerializeField]
	private UISprite memberFrequencyIcon;

	[SerializeField]
	private UILabel memberStanceLabel;

	[SerializeField]
	private UISprite memberStanceIcon;

	[SerializeField]
	private UILabel memberRecruitLabel;

	[SerializeField]
	private UISprite memberAutoJoinIcon;

	[SerializeField]
	private UILabel memberAutoJoin;

	[SerializeField]
	private UILabel memberComment;

	[SerializeField]
	private UIScrollViewMod memberRecruitCommentScrollViewMod;

	private Dictionary<string, AlliancePlayStyle> frequencyDict;

	private Dictionary<string, AlliancePlayMotivation> stanceDict;

	/// <summary>
	/// Snapshot taken in ShowRecruitSetting and compared against the working values and toggle
	/// states in the Is*Changed checks when the leader leaves the screen.
	/// </summary>
	private DataModel.ICountry oldCountry;

	private bool oldAutoJoin;

	private bool oldScoutingSwitch;

	/// <summary>
	/// Last comment accepted by OnCommentSubmit; rejected input is reverted to this value, and it
	/// is what gets sent on close.
	/// </summary>
	private string newScoutComment;

	private string oldScoutComment;

	/// <summary>
	/// Working country selection, replaced by the country dialog in OnFlagClick and compared by Id
	/// with oldCountry.
	/// </summary>
	private DataModel.ICountry country;

	/// <summary>
	/// Working play style; it starts equal to oldPlayStyle and is replaced when a row is picked in
	/// the play-style dialog.
	/// </summary>
	private AlliancePlayStyle playStyle;

	private AlliancePlayStyle oldPlayStyle;

	private AlliancePlayMotivation playMotivation;

	private AlliancePlayMotivation oldPlayMotivation;

	/// <summary>
	/// Column of whichever picker dialog was opened last; its decide callback reads the chosen
	/// row's label and sprite back from it, so it must still be that dialog's column when the
	/// callback runs.
	/// </summary>
	private SingleSelectedColumn column;

	public override string Name
	{
		get
		{
			return "ALLIANCE_RECRUIT_SETTING_MAIN_TITLE";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		SetupToggle();
	}

	/// <summary>
	/// A leader's edits are saved here, when the screen hides, rather than through a separate save
	/// action.
	/// </summary>
	protected override void OnHiding()
	{
		base.OnHiding();
		if (IsLeader)
		{
			OnCloseCheck();
		}
	}

	/// <summary>
	/// Loads the background texture asynchronously before adding the screen, because
	/// ShowRecruitSetting fetches that texture by the same key and assigns it straight away.
	/// </summary>
	public static void Show()
	{
		ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, delegate(Type type, string str)
		{
			UISceneManager.Instance.AddScreen("Prefabs/Alliance/AllianceRecruitSetting", Daughters.CategoryEnum.Alliance, delegate(GameObject go)
			{
				go.GetComponent<AllianceRecruitSetting>().ShowRecruitSetting();
			});
		});
	}

	/// <summary>
	/// Recomputed on every access by comparing the alliance master's ID with the player's ID.
	/// </summary>
	private bool IsLeader
	{
		get
		{
			return Model.Instance.D.AllianceService.MyAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID;
		}
	}

	private void OnEnable()
	{
		forLeader.SetActive(IsLeader);
		forMember.SetActive(!IsLeader);
	}

	private void ShowRecruitSetting()
	{
		PrivateAlliance myAlliance = Model.Instance.D.AllianceService.MyAlliance;
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.CategoryEnum.Alliance);
		// For a leader, each editable value is stored twice, once as the snapshot and once as the
		// working copy, so unchanged settings compare equal on close.
		if (IsLeader)
		{
			country = (oldCountry = myAlliance.Country);
			oldAutoJoin = myAlliance.AutoJoin;
			oldScoutingSwitch = myAlliance.IsScouting;
			oldScoutComment = myAlliance.ScoutComment;
			newScoutComment = oldScoutComment;
			playStyle = (oldPlayStyle = myAlliance.PlayStyle);
			playMotivation = (oldPlayMotivation = myAlliance.PlayMotivation);
			flagSprite.spriteName = oldCountry.SymbolGraphic;
			frequencyLabel.text = playStyle.Localize();
			frequencyIcon.spriteName = GetAlliancePlayStyleIcon(playStyle);
			stanceLabel.text = playMotivation.Localize();
			stanceIcon.spriteName = GetAlliancePlayMotivationIcon(playMotivation);
			// An empty stored comment leaves the input and label as they already are.
			if (oldScoutComment != string.Empty)
			{
				commentInput.value = oldScoutComment;
				commentLabel.text = oldScoutComment;
			}
			// Uses the same text type that OnCommentSubmit validates against, so the typing limit
			// matches the check.
			commentInput.characterLimit = Model.Instance.D.TextService.GetMaxTextLength(DataModel.TextType.ALLIANCE_RECRUIT_COMMENT);
		}
		else
		{
			SetMemberInfo(myAlliance);
		}
		// While a scout-config cooldown remains, the recruit toggle stops taking taps and the
		// greyed overlay button takes them instead, which opens the change-limit dialog through
		// OnGlayOutScouting.
		if (Model.Instance.D.AllianceService.CanScoutConfigRemainTime > 0L)
		{
			recruitButtonSprite.color = Color.gray;
			recruitToggle.collider.enabled = false;
			glayOutButton.collider.enabled = true;
		}
		else
		{
			recruitButtonSprite.color = Color.white;
			recruitToggle.collider.enabled = true;
			glayOutButton.collider.enabled = false;
		}
		// RefreshRecruitInfo only plays the toggle sound, and only when the screen is already
		// Active.
		RefreshRecruitInfo();
		memberRecruitCommentScrollViewMod.ResetPosition();
	}

	public void OnGlayOutScouting()
	{
		ShowRecruitChangeLimit();
	}

	private void ShowRecruitChangeLimit()
	{
		// The remaining cooldown is formatted and placed into the localized message's format slot.
		UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_RECRUIT_SETTING_CHANGE_LIMIT_DES"), TimeFormat.RemainTime(Model.Instance.D.AllianceService.CanScoutConfigRemainTime)), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_RECRUIT_SETTING_CHANGE_LIMIT_OK"), null, true, null);
	}

	/// <summary>
	/// Sets each toggle from the snapshot and plays its tween in the matching direction so the
	/// visuals agree with the stored state, then sets the direction back to Toggle so later taps
	/// flip the animation.
	/// </summary>
	private void SetupToggle()
	{
		if (oldScoutingSwitch)
		{
			recruitToggle.value = true;
			recruitToggle.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
			recruitToggle.GetComponent<UIPlayTween>().Play(true);
		}
		else
		{
			recruitToggle.value = false;
			recruitToggle.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Reverse;
			recruitToggle.GetComponent<UIPlayTween>().Play(true);
		}
		recruitToggle.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Toggle;
		if (oldAutoJoin)
		{
			autoJoinToggle.value = true;
			autoJoinToggle.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
			autoJoinToggle.GetComponent<UIPlayTween>().Play(true);
		}
		else
		{
			autoJoinToggle.value = false;
			autoJoinToggle.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Reverse;
			autoJoinToggle.GetComponent<UIPlayTween>().Play(true);
		}
		autoJoinToggle.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Toggle;
	}

	/// <summary>
	/// Fills the read-only member panel, using the raw play_style, play_motivation and auto_join
	/// fields for text and the typed properties for icons.
	/// </summary>
	private void SetMemberInfo(PrivateAlliance alliance)
	{
		memberFrequencyLabel.text = DMUtility.ToLocalizedString(alliance.play_style);
		memberStanceLabel.text = DMUtility.ToLocalizedString(alliance.play_motivation);
		string recruitText = (!alliance.IsScouting) ? DMUtility.GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_DISPLAY_RECRUIT_OFF") : DMUtility.GetDicMappedString("SORT_ALLIANCE_FOUND_ALLIANCE_DISPLAY_RECRUIT_ON");
		memberRecruitLabel.text = recruitText;
		memberAutoJoinIcon.spriteName = ((!alliance.auto_join) ? "icon-auto-approval-off" : "icon-auto-approval-on");
		memberAutoJoin.text = DMUtility.AutoJoinToLocalizedString(alliance.auto_join);
		memberComment.text = alliance.scout_comment;
		memberFlagSprite.spriteName = alliance.Country.SymbolGraphic;
		memberFrequencyIcon.spriteName = GetAlliancePlayStyleIcon(alliance.PlayStyle);
		memberStanceIcon.spriteName = GetAlliancePlayMotivationIcon(alliance.PlayMotivation);
	}

	/// <summary>
	/// Only plays the toggle sound, and only while the screen is Active.
	/// </summary>
	public void RefreshAutoJoin()
	{
		if (base.Status == BasicUIState.Active)
		{
			SoundManager.Instance.PlaySE("Play_UI_TOGGLE");
		}
	}

	public void RefreshRecruitInfo()
	{
		if (base.Status == BasicUIState.Active)
		{
			SoundManager.Instance.PlaySE("Play_UI_TOGGLE");
		}
	}

	/// <summary>
	/// Opens the country list with the current working selection; the callback updates only the
	/// working country and flag, and the change is saved on close.
	/// </summary>
	public void OnFlagClick()
	{
		CountryListDialog.Show(country, delegate(DataModel.ICountry c)
		{
			country = c;
			flagSprite.spriteName = c.SymbolGraphic;
		});
	}

	/// <summary>
	/// Dialog rows are zero-based and the enum value is treated as one-based, so the preselected
	/// row is playStyle minus one; for example, a play style with value 2 preselects row 1. The row
	/// order must follow the enum's numeric order.
	/// </summary>
	public void OnFrequencyClick()
	{
		column = new SingleSelectedColumn("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_TITLE", new List<SortDialog.SortCellParam>
		{
			SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_HIGH", SortDialog.IconType.StanceActive),
			SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_MIDDLE", SortDialog.IconType.StanceModestly),
			SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_STYLE_LOW", SortDialog.IconType.StanceCarefree)
		}, true, (int)(playStyle - 1));
		SortDialog.Show1Column(OnPlayStyleDecide, column);
	}

	/// <summary>
	/// Reads only the first selected index and maps it back with +1; for example, row 0 becomes
	/// value 1.
	/// </summary>
	private void OnPlayStyleDecide(SortDialog.SelectedResult result)
	{
		frequencyLabel.text = DMUtility.GetDicMappedString(column.Conditions[result.Column1Indexes[0]].Label);
		frequencyIcon.spriteName = column.Conditions[result.Column1Indexes[0]].SpriteName;
		playStyle = (AlliancePlayStyle)(result.Column1Indexes[0] + 1);
	}

	public void OnStanceClick()
	{
		column = new SingleSelectedColumn("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_TITLE", new List<SortDialog.SortCellParam>
		{
			SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_HIGH_RANKER", SortDialog.IconType.MotivationChampionShip),
			SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_WANT_REWARD", SortDialog.IconType.MotivationProfit),
			SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_FRIENDLY", SortDialog.IconType.MotivationFriendShip),
			SortDialog.CreateParam("SORT_ALLIANCE_FOUND_ALLIANCE_PLAY_MOTIVATION_SLOW_PLAY", SortDialog.IconType.MotivationChillin)
		}, true, (int)(playMotivation - 1));
		SortDialog.Show1Column(OnPlayStanceDecide, column);
	}

	private void OnPlayStanceDecide(SortDialog.SelectedResult result)
	{
		// Same mapping as the play-style picker: row index plus one gives the motivation value, so
		// row 3 becomes value 4.
		playMotivation = (AlliancePlayMotivation)(result.Column1Indexes[0] + 1);
		stanceLabel.text = DMUtility.GetDicMappedString(column.Conditions[result.Column1Indexes[0]].Label);
		stanceIcon.spriteName = column.Conditions[result.Column1Indexes[0]].SpriteName;
	}

	public void OnCommentSelect()
	{
	}

	/// <summary>
	/// The text service checks the input and returns FinalText, which is shown first. If it reports
	/// SHORT or LONG, a dialog appears and the field reverts to the last accepted comment.
	/// Otherwise FinalText becomes the new accepted comment.
	/// </summary>
	public void OnCommentSubmit()
	{
		DataModel.ITextStatusResult textingStatus = Model.Instance.D.TextService.GetTextingStatus(commentInput.value, DataModel.TextType.ALLIANCE_RECRUIT_COMMENT);
		commentInput.value = commentLabel.text = textingStatus.FinalText;
		if (textingStatus.Status == DataModel.TextStatus.SHORT)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_OK"), null, true, null);
			commentInput.value = commentLabel.text = newScoutComment;
		}
		else if (textingStatus.Status == DataModel.TextStatus.LONG)
		{
			UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), UICommonDialog.ButtonType.Cancel, null, true, null);
			commentInput.value = commentLabel.text = newScoutComment;
		}
		else
		{
			newScoutComment = textingStatus.FinalText;
		}
	}

	/// <summary>
	/// Profile changes cover only the country and auto-join; auto-join is read from the toggle's
	/// live value, not from a stored field.
	/// </summary>
	private bool IsProfileSettingsChanged()
	{
		if (oldCountry.Id != country.Id || oldAutoJoin != autoJoinToggle.value)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Compares the snapshot with the recruit toggle's current value; IsStoppingScout is the
	/// reverse case.
	/// </summary>
	private bool IsStartingScout()
	{
		if (!oldScoutingSwitch && recruitToggle.value)
		{
			return true;
		}
		return false;
	}

	private bool IsStoppingScout()
	{
		if (oldScoutingSwitch && !recruitToggle.value)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scout changes are a start or stop of recruiting, or a different comment, play style or
	/// motivation.
	/// </summary>
	private bool IsScoutSettingsChanged()
	{
		if (IsStartingScout() || IsStoppingScout() || oldScoutComment != newScoutComment || oldPlayStyle != playStyle || oldPlayMotivation != playMotivation)
		{
			return true;
		}
		return false;
	}

	private bool IsSettingsChanged()
	{
		bool result;
		if (!IsProfileSettingsChanged())
		{
			result = IsScoutSettingsChanged();
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// The profile call's callbacks never stop the indicator, so the indicator is stopped only by
	/// OnAllianceScoutConfiguration. That method is reached either through the scout call's
	/// callbacks or directly when nothing on the scout side changed. Only changed profile fields
	/// are sent as non-null; for example, a new country alone sends its Id with auto-join left
	/// null.
	/// </summary>
	private void OnCloseCheck()
	{
		if (IsSettingsChanged())
		{
			UISceneManager.StartIndicator(true);
			if (IsProfileSettingsChanged())
			{
				Model.Instance.D.AllianceService.AllianceConfiguration(delegate
				{
				}, AllianceProfileCtrl.OnNotInAlliance, AllianceProfileCtrl.OnNotMasterOfAlliance, delegate
				{
				}, delegate
				{
				}, delegate
				{
				}, true, null, null, (oldAutoJoin != autoJoinToggle.value) ? new bool?(autoJoinToggle.value) : null, null, (oldCountry.Id != country.Id) ? new int?(country.Id) : null);
			}
			// The recruit state is always sent. Play style, motivation and comment go as null when
			// unchanged, except when recruiting is being switched on, when all three are sent.
			if (IsScoutSettingsChanged())
			{
				Model.Instance.D.AllianceService.AllianceScoutConfiguration(delegate
				{
					OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus.OK);
				}, delegate
				{
					OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus.AllianceScoutCoolingDown);
				}, delegate
				{
					OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus.NotInAlliance);
				}, delegate
				{
					OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus.NotMasterOfAlliance);
				}, delegate
				{
					OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus.CommentShort);
				}, delegate
				{
					OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus.NGWord);
				}, recruitToggle.value, (!IsStartingScout() && oldPlayStyle == playStyle) ? null : new AlliancePlayStyle?(playStyle), (!IsStartingScout() && oldPlayMotivation == playMotivation) ? null : new AlliancePlayMotivation?(playMotivation), (!IsStartingScout() && !(oldScoutComment != newScoutComment)) ? null : newScoutComment);
			}
			else
			{
				// Nothing scout-related changed, so the response handler is called directly just
				// to stop the indicator started above.
				OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus.OK);
			}
		}
	}

	/// <summary>
	/// Stops the indicator and then handles the status. Cooldown shows the change-limit dialog,
	/// NotMasterOfAlliance goes to the shared profile handler, and every other status, including
	/// NotInAlliance, does nothing more.
	/// </summary>
	private void OnAllianceScoutConfiguration(DataModel.AllianceConfigurationResponseStatus resStatus)
	{
		UISceneManager.StopIndicator();
		switch (resStatus)
		{
		case DataModel.AllianceConfigurationResponseStatus.AllianceScoutCoolingDown:
			ShowRecruitChangeLimit();
			break;
		case DataModel.AllianceConfigurationResponseStatus.NotMasterOfAlliance:
			AllianceProfileCtrl.OnNotMasterOfAlliance();
			break;
		case DataModel.AllianceConfigurationResponseStatus.OK:
		case DataModel.AllianceConfigurationResponseStatus.CommentShort:
		case DataModel.AllianceConfigurationResponseStatus.NGWord:
			break;
		}
	}

	public void OnInputChang()
	{
	}

	/// <summary>
	/// Any value not listed returns an empty sprite name.
	/// </summary>
	private string GetAlliancePlayStyleIcon(AlliancePlayStyle style)
	{
		switch (style)
		{
		case AlliancePlayStyle.active:
			return "icon-stance-active";
		case AlliancePlayStyle.semi_active:
			return "icon-stance-modestly";
		case AlliancePlayStyle.casual:
			return "icon-stance-carefree";
		default:
			return string.Empty;
		}
	}

	private string GetAlliancePlayMotivationIcon(AlliancePlayMotivation stance)
	{
		switch (stance)
		{
		case AlliancePlayMotivation.high_ranking:
			return "icon-motivation-championship";
		case AlliancePlayMotivation.rewards:
			return "icon-motivation-profit";
		case AlliancePlayMotivation.friendship:
			return "icon-motivation-friendship";
		case AlliancePlayMotivation.casual_play:
			return "icon-motivation-chillin";
		default:
			return string.Empty;
		}
	}
}
