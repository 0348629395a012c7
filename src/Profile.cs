/*
 * Shows a player's profile screen and lets the viewer act on it: edit their own name, avatar and
 * title, visit another player's city, invite, dismiss, promote, reject or approve alliance
 * members, or start a revenge battle. Show or ShowRevenge runs a LoadCommand under the loading
 * indicator, which fetches the profile and preloads the background, avatar icon and footer
 * textures. It then adds the prefab screen and hands the loaded data to Setup. Setup stores
 * everything in fields, sets isMe by comparing the person's ID with the current player's, and
 * fills each panel, with SetFooterButtons picking the footer buttons by Mode. The click handlers
 * read those fields and call services with one callback per server outcome, and several set
 * needCloseProfile so that OnActive removes the screen the next time it becomes active.
 */
using System;
using UnityEngine;
using DataModel;
using Sisters;
using HomeCtrl = Home.HomeCtrl;

/// <summary>
/// プロフィール画面全般
/// </summary>
public class Profile : UISceneNode
{
	//背景フッター画像
	private const string FooterBGPath = "ui-bg-footer-hero-detail.unity3d";
	/// <summary>
	/// Joined with FooterBGPath as "bundle|sprite" to form the resource key; LoadCommand preloads
	/// or reserves that key before the screen opens, and Setup then fetches it for every footerBG
	/// texture.
	/// </summary>
	private const string FooterBGSpriteName = "ui-bg-footer-hero-detail";

	[SerializeField] private UITextureBackground Background;
	[SerializeField] private UILabel NameLabel;
	[SerializeField] private GameObject NameEditArea;
	[SerializeField] private UILabel NameEditLabel;
	[SerializeField] private UIInputAOE NameEditInput;
	[SerializeField] private UIButtonAOE NameEditButton;
	[SerializeField] private GameObject FBIcon;

	[SerializeField] private UITextureAdvance AvatarTex;
	[SerializeField] private UISprite AvatarChangeableIcon;
	[SerializeField] private UISmartGrid LevelAndExpGrid;
	[SerializeField] private UILabel LevelLabel;
	[SerializeField] private GameObject ExpArea;
	[SerializeField] private UILabel ExpLabel;

	[SerializeField] private GameObject TitleArea;
	[SerializeField] private TitleRibbon TitleRibbon;
	[SerializeField] private GameObject TitleButton;
	[SerializeField] private GameObject newIcon;

	[SerializeField] private UISprite CivSprite;
	[SerializeField] private UILabel CivNameLabel;
	[SerializeField] private UILabel CivAgeValueLabel;
	[SerializeField] private UILabel CivLvValueLabel;

	[SerializeField] private UISprite TierSprite;
	[SerializeField] private UISprite TierIconSprite;
	[SerializeField] private UILabel TierLabel;
	[SerializeField] private UISmartGrid TierWidget;
	[SerializeField] private UISmartGrid TierGrid;

	[SerializeField] private GameObject AsyncUnlockObj;

	[SerializeField] private GameObject ArenaInfoArea;
	[SerializeField] private UISprite ArenaSymbol;
	[SerializeField] private GameObject GrandMasterDeco;
	[SerializeField] private UILabel ArenaClassLabel;
	[SerializeField] private UILabel ArenaPointLabel;
	[SerializeField] private GameObject ArenaEmptyLabel;

	[SerializeField] private GameObject AllianceInfoArea;
	[SerializeField] private UISprite AllianceIcon;
	[SerializeField] private UISprite AllianceNationalFlagSprite;
	[SerializeField] private UILabel AllianceNameLabel;
	[SerializeField] private UILabel AllianceLvLabel;
	[SerializeField] private UILabel AllianceMemberLabel;
	[SerializeField] private GameObject AllianceButton;
	[SerializeField] private GameObject NotjoinText;
	[SerializeField] private GameObject FooterArea;
	[SerializeField] private UISmartGrid FooterGrid;
	[SerializeField] private GameObject cityButton;
	[SerializeField] private GameObject allianceInviteButton;
	[SerializeField] private GameObject allianceMemberDismissButton;
	[SerializeField] private GameObject allianceLeaderTransferButton;
	[SerializeField] private GameObject allianceRequestRejectButton;
	[SerializeField] private GameObject allianceRequestApprovalButton;
	[SerializeField] private GameObject revengeButton;
	[SerializeField] private UILabel revengeWinLabel;
	[SerializeField] private UITexture[] footerBG;
	[SerializeField] private UIScrollViewMod scrollView;
	[SerializeField] private UIPanelMod scrollPanel;

	/// <summary>
	/// Data from the profile load, stored by Setup and read by the click handlers; UpdateAvatar
	/// replaces person, and its name and title id are edited in place after a rename or a title
	/// change.
	/// </summary>
	private OtherPerson person;
	private OtherAlliance alliance;
	private InviteInfo inviteInfo;
	private IArenaPersonInfo arenaPersonInfo;
	private IAllianceRevengeInformation revengeInfo;
	/// <summary>
	/// Chosen by the caller of Show; it decides which footer buttons appear and whether the
	/// alliance button is shown.
	/// </summary>
	private Mode mode;
	/// <summary>
	/// True when the shown person's ID equals the current player's ID; it unlocks name, avatar and
	/// title editing and hides the footer.
	/// </summary>
	private bool isMe = false;
	private bool isSubRoot = false;
	private bool isFromAllianceMember;
	private bool isFromAllianceApproval;
	/// <summary>
	/// Set by the success banners of dismiss, leader transfer, reject and approve; OnActive clears
	/// it and removes this screen.
	/// </summary>
	private bool needCloseProfile;
	/// <summary>
	/// -1 means no rank was given; OnClickRevenge uses it to pick which battle preparation screen
	/// to open.
	/// </summary>
	private int allianceDominanceRank;
	/// <summary>
	/// Called with the current person by the close button override after the screen is removed, so
	/// the caller receives a person that may have been renamed or given a new avatar.
	/// </summary>
	private Action<OtherPerson> onCloseCallback;
	/// <summary>
	/// Runs on every OnActive until OnHiding clears it.
	/// </summary>
	private Action onActiveCallback;

	/// <summary>
	/// Alliance actions that EnableTargetFunction checks against the alliance service's function
	/// control.
	/// </summary>
	private enum AllianceFunction
	{
		Join = 0,
		Leave,
		Kick
	}

	public enum Mode
	{
		NORMAL,//通常
		ALLIANCE_LEADER,//アライアンス詳細から来た（部長）
		ALLIANCE_MEMBER,//アライアンスメンバーページから来た（閲覧のみ）
		ALLIANCE_PENDING,//入会申請ページから来た
		/// <summary>
		/// Set by ShowRevenge from the revenge status: REVENGE_WIN when the status is win, REVENGE
		/// otherwise; both modes hide the city button.
		/// </summary>
		REVENGE_WIN,
		REVENGE,
	}

	public override string Name
	{
		get
		{
			return "PROFILE_MAIN_TITLE";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			// The close button is always present; SubRoot is added only when Setup received
			// isSubRoot true, and the field is false before Setup runs.
			UISceneAttributes attributes = UISceneAttributes.ButtonClose;
			if (isSubRoot)
			{
				attributes |= UISceneAttributes.SubRoot;
			}
			return attributes;
		}
	}

	//表示開始
	protected override void OnShowing()
	{
		base.OnShowing();
		// Re-enables the scroll panel that OnHiding deactivates at the end of its fade.
		scrollPanel.gameObject.SetActive(true);
	}

	//アクティブになった
	protected override void OnActive()
	{
		base.OnActive();
		// The new-title badge shows only on the player's own profile, and only while the player
		// service reports a new title.
		newIcon.SetActive(isMe && Model.Instance.D.PlayerService.ExistNewTitle);
		// The flag is cleared before RemoveScreen, so the removal is requested only once per
		// finished alliance action.
		if (needCloseProfile)
		{
			needCloseProfile = false;
			UISceneManager.Instance.RemoveScreen(false);
		}
		if (onActiveCallback != null)
		{
			onActiveCallback();
		}
	}

	//表示終了
	protected override void OnHiding()
	{
		base.OnHiding();
		// Clearing the callback here means onActiveCallback fires on activations only until this
		// screen first hides.
		onActiveCallback = null;
		// Fades the scroll panel out over 0.25 s, then rewinds the scroll, restores full alpha for
		// the next show and deactivates the panel.
		UIAnimationUtil.FadeOut(scrollPanel, 0.25f, 0, GoEaseType.Linear, () =>
		{
			scrollView.ResetPosition();
			scrollPanel.alpha = 1f;
			scrollPanel.gameObject.SetActive(false);
		});
	}

	public static void Show(
		int personId,
		bool isSubRoot,
		Mode mode = Mode.NORMAL,
		Action<OtherPerson> callback = null,
		IAllianceRevengeInformation revengeInfo = null,
		Action onPersonNotFound = null,
		int allianceDominanceRank = -1,
		Action onActiveCallback = null)
	{
		Transition transition;
		// Sub-root profiles fade in; all others slide in with TransitionBottom.
		if (isSubRoot)
		{
			transition = new TransitionFade();
		}
		else
		{
			transition = new TransitionBottom();
		}

		// The LoadCommand callback fills these locals and the completion action captures them, so
		// Setup receives loaded data only if that callback ran before the indicator finished.
		OtherPerson person = null;
		OtherAlliance alliance = null;
		InviteInfo inviteInfo = null;
		IArenaPersonInfo arenaPersonInfo = null;
		var loadCommand = new LoadCommand(personId, (OtherPerson loadPerson, OtherAlliance loadAlliance, InviteInfo loadInviteInfo, IArenaPersonInfo loadArenaPersonInfo) =>
		{
			person = loadPerson;
			alliance = loadAlliance;
			inviteInfo = loadInviteInfo;
			arenaPersonInfo = loadArenaPersonInfo;
		}, onPersonNotFound);

		// The screen is added only after the command reports isDone, and Setup runs on the new
		// prefab's Profile component.
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(loadCommand, () =>
		{
			UISceneManager.Instance.AddScreen(
				"Prefabs/Profile/Profile",
				transition,
				Daughters.CategoryEnum.Profile,
				(go) =>
				{
					go.GetComponent<Profile>().Setup(person, alliance, inviteInfo, arenaPersonInfo, mode, isSubRoot, callback, revengeInfo, allianceDominanceRank, onActiveCallback);
				});
		});
	}
	public static void ShowRevenge(IAllianceRevengeInformation revengeInfo,
		int allianceDominanceRank = -1,
		Action onActiveCallback = null)
	{
		Mode mode;
		// Any status other than win opens the screen in REVENGE mode with the revenge button; win
		// shows the success label instead.
		if (revengeInfo.Status == RevengeStatus.win)
		{
			mode = Mode.REVENGE_WIN;
		}
		else
		{
			mode = Mode.REVENGE;
		}
		// Revenge profiles are never sub roots and get no close callback and no not-found handler;
		// the rival's ID is the profile that is loaded.
		Show(revengeInfo.RivalPerson.ID, false, mode, null, revengeInfo, null, allianceDominanceRank, onActiveCallback);
	}

	public void OnClickAlliance()
	{
		// Without an embassy the player sees only an error dialog, even if the person has an
		// alliance; Setup dims this button in the same case.
		if (!Model.Instance.D.AllianceService.HasEmbassy())
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NO_ALLIANCE_DES"),
								UICommonDialog.ButtonStyle.Positive,
								DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NO_ALLIANCE_OK"));
			return;
		}
		if (alliance == null)
		{
			return;
		}

		//自部族 or 自部族以外で同盟に加入済み（なのでダイアログなし）
		if (alliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID)
		{
			// When the current player is its master, the alliance already held here is shown
			// without a request.
			OtherAllianceProfile.Show(alliance);
		}
		else //ローディングして表示する
		{
			// Any other alliance is reloaded by ID, and the result replaces the alliance field
			// before the alliance profile opens.
			UISceneManager.StartIndicator();
			Model.Instance.D.AllianceService.GetOtherAllianceInfo(alliance.ID,
																	allianceInfo =>
			{
				UISceneManager.StopIndicator();
				alliance = allianceInfo;
				OtherAllianceProfile.Show(alliance);
			},
			() =>
			{
				//自分のアライアンスが消えているならそのキャッシュも消す
				UISceneManager.StopIndicator();
				// On failure the alliance is treated as gone: on one's own profile the alliance
				// cache is also cleared, and after the dialog the panel switches to the same
				// not-joined layout that Setup uses for a null alliance.
				if (isMe)
				{
					Model.Instance.D.AllianceService.ClearAllianceCache();
				}
				alliance = null;

				UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK"),
									(index) =>
				{
					AllianceInfoArea.SetActive(false);
					NotjoinText.SetActive(true);
					AllianceButton.SetActive(false);
				});
			}
										);
		}
	}

	public void OnClickCity()
	{
		// Only other players' cities can be visited; on one's own profile the city button is
		// hidden anyway, because the whole footer is.
		if (isMe)
		{
			return;
		}

		HomeCtrl.Instance.ChangeOtherHome(person.ID);
	}

	public void OnClickRevenge()
	{
		// A rank above -1 means one was passed to Show, and the rival and revenge IDs go to
		// BattlePreparationScreen.Show; otherwise ShowRevenge gets the whole revenge info.
		// revengeInfo is set whenever the profile was opened through ShowRevenge.
		if (allianceDominanceRank > -1)
		{
			BattlePreparationScreen.Show(revengeInfo.RivalPerson.ID, allianceDominanceRank, revengeInfo.RevengeId);
		}
		else
		{
			BattlePreparationScreen.ShowRevenge(revengeInfo);
		}
	}

	#region 画面設定
	/// <summary>
	/// 一足先にSetupでパラメタを確保する。何らかの理由でパラメタが更新されたらここで更新できる
	/// </summary>
	/// <param name="person"></param>
	/// <param name="alliance"></param>
	/// <param name="arenaPersonInfo"></param>
	/// <param name="isSubRoot"></param>
	private void Setup(OtherPerson person,
		OtherAlliance alliance,
		InviteInfo inviteInfo,
		IArenaPersonInfo arenaPersonInfo,
		Mode mode,
		bool isSubRoot,
		Action<OtherPerson> callback = null,
		IAllianceRevengeInformation revengeInfo = null,
		int allianceDominanceRank = -1,
		Action onActiveCallback = null)
	{
		this.person = person;
		this.alliance = alliance;
		this.inviteInfo = inviteInfo;
		this.arenaPersonInfo = arenaPersonInfo;
		this.mode = mode;
		// isMe drives most of the layout below: the editing controls, the avatar collider, the
		// experience area, the title button and the footer.
		this.isMe = Model.Instance.D.PlayerService.ID == this.person.ID;
		this.isSubRoot = isSubRoot;
		this.needCloseProfile = false;
		this.onCloseCallback = callback;
		this.revengeInfo = revengeInfo;
		this.allianceDominanceRank = allianceDominanceRank;
		this.onActiveCallback = onActiveCallback;

		// Replaces the default close behaviour so that onCloseCallback receives the person after
		// the screen is removed.
		buttonCloseOverride = () =>
		{
			UISceneManager.Instance.RemoveScreen(false);
			buttonCloseOverride = null;  // ※コールバックが指している自身のインスタンスでRemoveScreenしたとき、コールバック終了時に呼ばれるOnInActiveでcallback指定がnullだと例外が出る。画面表示前のnullチェックだけでは、RemoveScreenしても表示しているので対応しきれないのでnullを入れてRemoveScreenしている
			if (onCloseCallback != null)
			{
				onCloseCallback(this.person);
			}
		};

		var playerService = Model.Instance.D.PlayerService;

		// The background is picked by the person's main civilization; LoadCommand loaded it
		// through LoadBackgroundHelper before Setup runs.
		Background.mainTexture = LoadBackgroundHelper.Get(person.MainCivilizationID, Daughters.CategoryEnum.PreBattle);

		NameLabel.text = this.person.Name;
		NameEditInput.value = this.person.Name;
		if (isMe)
		{
			NameLabel.gameObject.SetActive(true);
			NameEditArea.SetActive(true);
			NameEditInput.gameObject.SetActive(false);  // gameObjectを非アクティブにしないと連打バグる
			NameEditLabel.text = this.person.Name;
			SetupNameEditButton();
			// The avatar collider is enabled only on the player's own profile, so only that avatar
			// receives clicks; OnClickAvatar also ignores clicks on other profiles.
			AvatarTex.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			NameLabel.gameObject.SetActive(true);
			NameEditArea.SetActive(false);
			AvatarTex.GetComponent<BoxCollider>().enabled = false;
		}
		// The FB icon is hidden in every case.
		FBIcon.SetActive(false);

		ShowAvatar();

		AvatarChangeableIcon.enabled = isMe;

		LevelLabel.text = this.person.level.ToString();
		if (isMe) //自分の場合のみ経験値を表示する
		{
			ExpArea.SetActive(true);
			// The right side is the total experience at which the next level is reached. Exp 1200
			// with NextExp 300 shows "1200 / 1500"; a negative NextExp is clamped to 0, so Exp
			// 1200 with NextExp -1 shows "1200 / 1200".
			ExpLabel.text = string.Format("{0} / {1}", playerService.Exp, (playerService.NextExp < 0 ? 0 : playerService.NextExp) + playerService.Exp);
		}
		else
		{
			ExpArea.SetActive(false);
		}
		// The grid is repositioned after the experience area is shown or hidden, so the level sits
		// correctly in both layouts.
		LevelAndExpGrid.Reposition();
		TitleArea.SetActive(true);
		TitleRibbon.Setup(this.person.Title, true);

		if (isMe)
		{
			TitleButton.SetActive(true);
		}
		else
		{
			TitleButton.SetActive(false);
		}

		CivSprite.spriteName = DMUtility.CivilizationToIconName(this.person.MainCivilizationID, 0);
		CivNameLabel.text = this.person.Civilization.Name;
		CivAgeValueLabel.text = DMUtility.GetDicMappedString("PROFILE_AGE") + " " + DMUtility.AgeToRomanNum(this.person.Age);

		CivLvValueLabel.text = this.person.main_civilization_level.ToString();

		//非同期バトルアンロック状況によってTier表示をロックするかどうか
		bool valid = Model.Instance.D.BattleService.CanAsyncBattle;

		// When async battles are not available, the unlock object replaces the tier, and the tier
		// sprites and label are left unfilled.
		if (!valid)
		{
			TierSprite.gameObject.SetActive(false);
			AsyncUnlockObj.SetActive(true);
		}
		else
		{
			TierSprite.gameObject.SetActive(true);
			AsyncUnlockObj.SetActive(false);

			TierSprite.spriteName = this.person.TierSpriteName;
			TierLabel.text = this.person.TierText;

			//アイコンと文字を足した値をWidgetのサイズにする。それにより再計算
			TierIconSprite.spriteName = this.person.TierIconSpriteName;
			// For example, a 40-wide icon and a 60-wide label give a widget 100 wide and as tall
			// as TierSprite; the label width is read after its text has been set.
			int width = TierIconSprite.width + TierLabel.width;
			TierWidget.SetDimensions(width, TierSprite.height);
			TierGrid.Reposition();
		}

		// A null arena info shows the empty label instead of class, symbol and points.
		if (arenaPersonInfo == null)
		{
			ArenaInfoArea.SetActive(false);
			ArenaEmptyLabel.SetActive(true);
		}
		else
		{
			ArenaInfoArea.SetActive(true);
			ArenaEmptyLabel.SetActive(false);
			ArenaSymbol.spriteName = DMUtility.GetArenaSymbolName(arenaPersonInfo.ArenaClassType);
			GrandMasterDeco.SetActive(arenaPersonInfo.IsGrandMaster);
			ArenaClassLabel.text = arenaPersonInfo.ClassName;
			ArenaPointLabel.text = arenaPersonInfo.ArenaPoint.ToString();
		}

		//アライアンス
		if (this.alliance == null)
		{
			AllianceInfoArea.SetActive(false);
			NotjoinText.SetActive(true);
			AllianceButton.SetActive(false);
		}
		else
		{
			AllianceInfoArea.SetActive(true);
			NotjoinText.SetActive(false);
			AllianceIcon.spriteName = alliance.CurrentEmblem.graphic;
			AllianceNationalFlagSprite.spriteName = alliance.Country.SymbolGraphic;
			AllianceNameLabel.text = alliance.Name;
			AllianceLvLabel.text = alliance.Level.ToString();
			AllianceMemberLabel.text = alliance.MemberCount.ToString();
			// The alliance button appears only in NORMAL mode, and its brightness below tracks
			// only whether the player has an embassy, matching the check in OnClickAlliance.
			AllianceButton.SetActive(this.mode == Mode.NORMAL);

			//大使館が無ければ同盟ボタンを暗く表示する
			if (!Model.Instance.D.AllianceService.HasEmbassy())
			{
				AllianceButton.GetComponent<UIButtonAOE>().SetBrightnessImmediate(false);
			}
			else
			{
				AllianceButton.GetComponent<UIButtonAOE>().SetBrightnessImmediate(true);
			}
		}

		// The footer depends on isMe, mode, inviteInfo, alliance and revengeInfo, which are all
		// assigned above.
		SetFooterButtons();

		// LoadCommand preloaded or reserved the footer texture under this same key.
		foreach (var item in this.footerBG)
		{
			item.mainTexture = ResourceManager.Get<Texture2D>(string.Format("{0}|{1}", FooterBGPath, FooterBGSpriteName), Category);
		}
	}

	private void SetupNameEditButton()
	{
		// The edit button stays clickable but is dimmed while renaming is not allowed, and
		// OnClickEditName then shows the cooldown dialog; this runs again after a rename.
		bool enable = Model.Instance.D.PlayerService.CanUpdateName();
		NameEditButton.SetBrightnessImmediate(enable);
	}

	private void SetFooterButtons()
	{
		// One's own profile has no footer, so none of the action buttons can be pressed there.
		if (isMe)
		{
			FooterArea.SetActive(false);
			return;
		}
		FooterArea.SetActive(true);
		// Every optional button is switched off first, so each mode turns on only its own;
		// ALLIANCE_MEMBER has no case and keeps just the city button.
		cityButton.SetActive(true);
		allianceInviteButton.SetActive(false);
		allianceRequestRejectButton.SetActive(false);
		allianceRequestApprovalButton.SetActive(false);
		allianceMemberDismissButton.SetActive(false);
		allianceLeaderTransferButton.SetActive(false);
		revengeButton.SetActive(false);
		revengeWinLabel.cachedGameObject.SetActive(false);
		switch (mode)
		{
			//通常
			case Mode.NORMAL:
				//自分がアライアンス所属かつ、自分のアライアンス内の相手のプロフィが見れるかつ
				if (inviteInfo != null)
				{
					// The invite button appears only when inviteInfo exists and the person has no
					// alliance. It is bright only when all four checks pass; for example,
					// has_embassy true with already_invited true gives a dimmed button.
					// OnClickInvite runs the same checks to pick an error dialog.
					allianceInviteButton.SetActive(alliance == null);
					bool brightness = !inviteInfo.already_invited
									&& !inviteInfo.is_max_application
									&& !inviteInfo.is_max_member
									&& inviteInfo.has_embassy;
					allianceInviteButton.GetComponent<UIButtonAOE>().SetBrightnessImmediate(brightness);
				}
				break;
			//アライアンス詳細から来た（部長）
			case Mode.ALLIANCE_LEADER:
				allianceMemberDismissButton.SetActive(true);
				allianceLeaderTransferButton.SetActive(true);
				// Leader and pending modes show two extra buttons and reposition the grid; NORMAL
				// and the revenge modes do not reposition it.
				FooterGrid.Reposition();
				break;
			//入会申請
			case Mode.ALLIANCE_PENDING:
				allianceRequestRejectButton.SetActive(true);
				allianceRequestApprovalButton.SetActive(true);
				FooterGrid.Reposition();
				break;
		case Mode.REVENGE:
			// The revenge modes replace the city button with either the revenge button or the win
			// label.
			cityButton.SetActive(false);
			revengeButton.SetActive(true);
			break;
		case Mode.REVENGE_WIN:
			cityButton.SetActive(false);
			revengeWinLabel.cachedGameObject.SetActive(true);
			string format = DMUtility.GetDicMappedString("REVENGE_PROFILE_REVENGE_SUCCESS_NAME");
			// The localized format gets the challenging person's name; this needs revengeInfo,
			// which ShowRevenge supplies together with this mode.
			revengeWinLabel.text = string.Format(format, revengeInfo.ChallengePerson.Name);
			break;
		}
	}

	#endregion

	#region リネーム関連

	public void OnClickEditName()
	{
		// While renaming is blocked, this only shows the remaining cooldown.
		if (!Model.Instance.D.PlayerService.CanUpdateName())
		{
			OnClickEditNameDisabled();
			return;
		}

		// The static name label is hidden, and the input is activated, made clickable and focused;
		// OnSubmit reverses all of this.
		NameLabel.gameObject.SetActive(false);

		NameEditInput.gameObject.SetActive(true);
		NameEditInput.GetComponent<BoxCollider>().enabled = true;
		NameEditInput.isSelected = true;
	}

	public void OnSubmit()
	{
		// Points the input back at the edit label before the display is restored, so the
		// processedText read below belongs to NameEditLabel.
		NameEditInput.label = NameEditLabel;

		NameLabel.gameObject.SetActive(true);
		NameEditInput.gameObject.SetActive(false);
		NameEditInput.GetComponent<BoxCollider>().enabled = false;
		NameEditInput.GetComponent<UISprite>().enabled = false;

		// The text service returns a status and the text to use; both the label and the input show
		// that final text before any check.
		var result = Model.Instance.D.TextService.GetNamingStatus(NameEditInput.value);
		NameLabel.text = NameEditInput.value = result.FinalText;

		//入力前の名前と同じであれば処理を停止する
		if (NameEditInput.value == Model.Instance.D.PlayerService.Name)
		{
			// An unchanged name stops here, with no dialog and no request.
			return;
		}

		// A status without a case leaves the final text in place and opens no dialog.
		switch (result.Status)
		{
			case TextStatus.AVAILABLE:
				// An available name that overflows the input shows an error dialog, and the value
				// is then cut to what the label displayed. The dialog callback reads the value
				// when it fires, checks it against the current name again, and only asks for
				// confirmation if it differs.
				if (NameEditInput.IsOverflow)
				{
					UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"),
					                    UICommonDialog.ButtonStyle.Positive,
					                    DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"),
										(index) =>
					{
						if (NameEditInput.value == Model.Instance.D.PlayerService.Name)
						{
							return;
						}
						ShowNameChangeConfirmDialog();
					});
					
						NameLabel.text = NameEditInput.value = NameEditInput.label.processedText;  // UIInput側のfilterで切って処理と整合を取っている
				}
				else
				{
					ShowNameChangeConfirmDialog();
				}
				break;
			// A name that is too short, or one containing an NG word, is reverted to the stored
			// name once the dialog is closed; for an NG word, the word found is inserted into the
			// message.
			case TextStatus.SHORT:
				UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_DES"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_OK"),
									(index) =>
				{
					NameLabel.text = NameEditInput.value = Model.Instance.D.PlayerService.Name;
				});
				break;
			case TextStatus.NGWORD:
				UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_DES"), result.IncludedNgWord),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_OK"),
									(index) =>
				{
					NameLabel.text = NameEditInput.value = Model.Instance.D.PlayerService.Name;
				});
				break;
		}
	}

	//「変更」
	private void ShowNameChangeConfirmDialog()
	{
		// The name being confirmed is inserted into the message; No is the first button and Yes
		// the second, so index 1 means yes.
		var message = string.Format(DMUtility.GetDicMappedString("PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_DES"), NameEditInput.value);
		UICommonDialog.Show(message,
							UICommonDialog.ButtonStyle.Negative,
							DMUtility.GetDicMappedString("PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_NO"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("PROFILE_DIALOG_PLAYER_NAME_CHANGE_CONFIRM_YES"),
							(index) =>
		{
			if (index == 1)
			{
				// RenameCommand runs under the loading indicator. When it finishes, the shown
				// person takes the name now held by the player service, the edit button is dimmed
				// again if renaming is now blocked, and a banner reports the new name.
				UISceneManager.Instance.ProcessLoadingIndicatorCommand(new RenameCommand(NameEditInput.value), () =>
				{
					person.name = Model.Instance.D.PlayerService.Name;
					SetupNameEditButton();
					NotificationBanner.Show(string.Format(DMUtility.GetDicMappedString("PROFILE_DIALOG_PLAYER_NAME_CHANGE_COMPLETE_DES"), NameEditInput.value));
				});
			}
			else
			{
				// Cancelling restores the stored name in both the label and the input.
				NameLabel.text = NameEditInput.value = Model.Instance.D.PlayerService.Name;
			}
		});
	}

	//変更クールタイム中
	public void OnClickEditNameDisabled()
	{
		// The seconds left until renaming is allowed are formatted and put into the error message.
		string time = TimeFormat.RemainTime(Model.Instance.D.PlayerService.RemainingSecondsUntilRenamable);
		UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_DES"), time),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("PROFILE_DIALOG_PLAYER_NAME_CHANGE_ERROR_OK"));
	}
	#endregion

	#region アバター関連
	//アバターがクリックされた
	public void OnClickAvatar()
	{
		if (!isMe)
		{
			return;
		}

		// HeroListScreen gets UpdateAvatar as its callback, and whatever person it passes replaces
		// the shown one.
		HeroListScreen.ShowAvatarSelect(UpdateAvatar);
	}

	private void UpdateAvatar(OtherPerson person)
	{
		// The whole person object is replaced, so later handlers and the close callback use it.
		this.person = person;
		ShowAvatar();
	}

	//アバターを表示中のプレイヤー情報から表示する
	private void ShowAvatar()
	{
		//invalidなリソースだとエラーり、操作不可になるので、アイコンの読み込みだけはエラーをスルーする
		ResourceManager.AddLoadRequest<Texture2D>(
			string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(person.IconGraphic), person.IconGraphic),
			Daughters.PriorityEnum.Asynchronous,
			Daughters.LifeTimeEnum.OnLevelChange,
			(type, name) =>
			{
				// The callback reads the person field when the load completes, so it uses
				// whichever person is current at that moment.
				AvatarTex.mainTexture = ResourceManager.Get<Texture2D>(name, Daughters.CategoryEnum.Default);
				AvatarTex.Key = person.IconGraphic; //keyを入れて、UIManagerからtextureを情報取得できるようにする
			}
		);
	}

	#endregion

	#region 称号
	public void OnClickEditTitle()
	{
		// The title list screen gets UpdateTitle as its callback.
		UISceneManager.Instance.AddScreen("Prefabs/Profile/ProfileTitleList", Daughters.CategoryEnum.Profile,
											(go) => { go.GetComponent<ProfileTitleList>().Setup(UpdateTitle); });
	}

	private void UpdateTitle(PersonTitleMaster title)
	{
		// Only the title id on person changes in place, and the ribbon is redrawn from the chosen
		// title.
		person.title_m_id = title.id;
		TitleRibbon.Setup(title, true);
	}
	#endregion

	#region アライアンス

	public void OnClickAllianceMemberDismiss()
	{
		// Kicking is checked before the confirmation and again after Yes, each time against the
		// current function control; a failed check shows the control's error dialog.
		if (!EnableTargetFunction(AllianceFunction.Kick))
		{
			return;
		}

		//部族員脱退
		UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_DES"), person.Name),
							UICommonDialog.ButtonStyle.Negative,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_NO"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_DELETE_MEMBER_OK"),
							(index) =>
		{
			// Index 0 is the No button.
			if (index == 0)
			{
				return;
			}

			if (!EnableTargetFunction(AllianceFunction.Kick))
			{
				return;
			}

			// One handler per outcome: success flags the screen to close after the banner, and an
			// already-resigned member closes the screen after a dialog. The shared handlers cover
			// losing the alliance or the leadership, and the last handler re-runs the Kick check
			// so its error dialog appears.
			Model.Instance.D.AllianceService.ExpelAllianceMember(person.ID,
																	() =>
			{
				NotificationBanner.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_COMPLETE_DELETE_MEMBER_DES"), () =>
				{
					needCloseProfile = true;
				});
			},
			() =>
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_DELETE_MEMBER_ALREADY_RESIGN_DES"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_DELETE_MEMBER_ALREADY_RESIGN_OK"),
									(i) => { UISceneManager.Instance.RemoveScreen(false); });
			},
			OnNotInAlliance,
			OnNotMasterOfAlliance,
			() =>
			{
				EnableTargetFunction(AllianceFunction.Kick);
			}
			);
		});
	}

	#endregion

	#region Invite

	public void OnClickInvite()
	{
		// The checks run in the same order and on the same flags as the invite button's brightness
		// in SetFooterButtons, and each stops with its own dialog. inviteInfo is non-null here,
		// because the button is shown only when it is.
		if (!inviteInfo.has_embassy)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_NO_EMBASSY_ERROR_DES"),
								UICommonDialog.ButtonStyle.Positive,
								DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_NO_EMBASSY_ERROR_OK"));
			return;
		}

		if (inviteInfo.already_invited)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_AND_SEND_IT_ERROR_DES"),
								UICommonDialog.ButtonStyle.Positive,
								DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_AND_SEND_IT_ERROR_OK"));
			return;
		}

		if (inviteInfo.is_max_application)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_APPLICATION_MAX_ERROR_DES"),
								UICommonDialog.ButtonStyle.Positive,
								DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_APPLICATION_MAX_ERROR_OK"));
			return;
		}

		if (inviteInfo.is_max_member)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_ALLIANCE_MEMBER_MAX_ERROR_DES"),
								UICommonDialog.ButtonStyle.Positive,
								DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_ALLIANCE_MEMBER_MAX_ERROR_OK"));
			return;
		}

		UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_CONFIRM"), person.Name),
							UICommonDialog.ButtonStyle.Negative,
							DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_CONFIRM_NO"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_CONFIRM_OK"),
							(index) =>
		{
			if (index != 1)
			{
				return;
			}

			// Each failure handler records the server's answer locally: a missing alliance or an
			// existing membership hides the button, and the two limits set their flags, so a later
			// click stops at the checks above without a request.
			Model.Instance.D.AllianceService.SendInvite(person.ID,
				() =>
				{
					allianceInviteButton.GetComponent<UIButtonAOE>().SetBrightnessImmediate(false);
					// Marking already_invited makes a second click show the already-sent dialog
					// instead of sending another request.
					inviteInfo.already_invited = true;
					//招待しました
					NotificationBanner.Show("PROFILE_DIALOG_INVITE_COMPLETION");
				},
				() =>
				{
					//アライアンスが存在しない
					allianceInviteButton.SetActive(false);
					UICommonDialog.Show(DMUtility.GetDicMappedString("UI_PROFILE_DIALOG_INVITE_ALLIANCE_NOT_EXIST_ERROR_DES"),
										UICommonDialog.ButtonStyle.Positive,
										DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_ALLIANCE_NOT_EXIST_ERROR_DES_OK"));
					return;
				},
				() =>
				{
					//アライアンスに所属済み
					allianceInviteButton.SetActive(false);
					UICommonDialog.Show(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_ALLIANCE_BELONG_ERROR_DES"),
										UICommonDialog.ButtonStyle.Positive,
										DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_ALLIANCE_BELONG_ERROR_DES_OK"));
					return;
				},
				() =>
				{
					//申請数の限界
					inviteInfo.is_max_application = true;
					UICommonDialog.Show(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_APPLICATION_MAX_ERROR_DES"),
										UICommonDialog.ButtonStyle.Positive,
										DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_APPLICATION_MAX_ERROR_OK"));
					return;
				},
				() =>
				{
					//メンバーに限界
					inviteInfo.is_max_member = true;
					UICommonDialog.Show(DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_ALLIANCE_MEMBER_MAX_ERROR_DES"),
										UICommonDialog.ButtonStyle.Positive,
										DMUtility.GetDicMappedString("PROFILE_DIALOG_INVITE_ALLIANCE_MEMBER_MAX_ERROR_OK"));
					return;
				}
			);
		});
	}

	#endregion Invite

	#region LeaderTransfer

	public void OnClickAllianceLeaderTransfer()
	{
		// Leader transfer has no function control check; after Yes, the service reports either
		// success or one of several failures.
		UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_DES"), person.Name),
							UICommonDialog.ButtonStyle.Negative,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_NO"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_LEADER_REQUEST_OK"),
							(index) =>
		{
			if (index == 0)
			{
				return;
			}

			// Success flags the screen to close after the banner; if the target has already
			// applied to resign, the screen closes after the dialog, and the other failures keep
			// it open.
			Model.Instance.D.AllianceService.TransferLeadership(person.ID,
																() =>
			{
				NotificationBanner.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_COMPLETE_LEADER_REQUEST_DES"), () =>
				{
					needCloseProfile = true;
				});
			},
			() =>
			{
				//部長交換できませんでした。（自分から次長以下になった）
				UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CANT_CHANGE_LEADER_BETRAY_DES"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CANT_CHANGE_LEADER_BETRAY_OK"));
				return;
			},
			() =>
			{
				//部長交換できませんでした。（援助制御）
				UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CHANGE_LEADER_BAN_DES"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CHANGE_LEADER_BAN_OK"));
				return;
			},
			() =>
			{
				//部長交換できませんでした。（退会申請済）
				UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CHANGE_LEADER_ALREADY_RESIGN_DES"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CHANGE_LEADER_ALREADY_RESIGN_OK"),
									(i) => { UISceneManager.Instance.RemoveScreen(false); });
				return;
			},
			OnNotInAlliance,
			OnNotMasterOfAlliance
			);
		});
	}
	#endregion LeaderTransfer

	#region 入会申請
	#region 入会申請拒否
	public void OnClickAllianceRequestReject()
	{
		// Rejection also goes straight to confirmation; if the application is already gone, the
		// screen closes after its dialog.
		UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_REJECT_DES"), person.Name),
							UICommonDialog.ButtonStyle.Negative,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_REJECT_NO"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_REJECT_OK"),
							(int index) =>
		{
			if (index == 0)
			{
				return;
			}

			Model.Instance.D.AllianceService.RejectJoinApplication(person.ID,
																	() =>
			{
				NotificationBanner.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_COMPLETE_REJECT_DES"), () =>
				{
					needCloseProfile = true;
				});
			},
			() =>
			{
				//すでに申請は消えています
				UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_REJECT_NOT_FOUND_APPLY_DES"),
									UICommonDialog.ButtonStyle.Positive,
									DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_REJECT_NOT_FOUND_APPLY_OK"),
									(i) => { UISceneManager.Instance.RemoveScreen(false); });
			},
			OnNotInAlliance,
			OnNotMasterOfAlliance);
		});
	}

	#endregion

	#region 入会申請承認
	public void OnClickAllianceRequestApprove()
	{
		// Approval needs Join to be allowed, and also Leave when the applicant currently belongs
		// to a different alliance.
		if (!EnableTargetFunction(AllianceFunction.Join))
		{
			return;
		}

		long myAllianceId = Model.Instance.D.AllianceService.MyAlliance.ID;
		// For example, with my alliance at 10, an applicant in alliance 25 counts as a transfer,
		// while one in alliance 10 or in no alliance does not.
		bool isTransferAlliance = alliance != null && myAllianceId != alliance.ID;
		if (isTransferAlliance && !EnableTargetFunction(AllianceFunction.Leave))
		{
			return;
		}

		UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_APPROVE_DES"), person.Name),
							UICommonDialog.ButtonStyle.Negative,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_APPROVE_NO"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_APPROVE_OK"),
							(index) =>
		{
			if (index == 0)
			{
				return;
			}

			if (!EnableTargetFunction(AllianceFunction.Join))
			{
				return;
			}

			// Both checks are repeated after Yes, with the transfer condition written out again
			// inline.
			if (alliance != null && myAllianceId != alliance.ID && !EnableTargetFunction(AllianceFunction.Leave))
			{
				return;
			}

			// The new member list passed on success is not used; as with the other actions,
			// success only flags the screen to close after the banner.
			Model.Instance.D.AllianceService.AcceptJoinApplication(person.ID,
				(newMenberList) =>
				{
					NotificationBanner.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_COMPLETE_DES"), () =>
					{
						needCloseProfile = true;
					});
				},
				() =>
				{
					//すでに申請は消えています
					UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPROVE_NOT_FOUND_APPLY_DES"),
										UICommonDialog.ButtonStyle.Positive,
										DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_APPROVE_NOT_FOUND_APPLY_OK"),
										(i) => { UISceneManager.Instance.RemoveScreen(false); });
				},
				() =>
				{
					//すでにメンバー上限に到達
					UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CANT_APPROVE_MEMBER_MAX_DES"),
										UICommonDialog.ButtonStyle.Positive,
										DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_CANT_APPROVE_MEMBER_MAX_OK"));
				},
				OnNotInAlliance,
				OnNotMasterOfAlliance,
				() =>
				{
					// The last handler re-runs the same checks so their error dialogs appear, and
					// checks Leave only for a transfer.
					EnableTargetFunction(AllianceFunction.Join);
					if (isTransferAlliance)
					{
							//許可の退会制御も合わせて確認する。
						EnableTargetFunction(AllianceFunction.Leave);
					}
				});
		});
	}
	#endregion
	#endregion

	#region 共通エラー処理系

	/// <summary>
	/// Shared handler for requests that fail because the player has no alliance: after the dialog,
	/// it clears the alliance cache and removes screens back to the root.
	/// </summary>
	private void OnNotInAlliance()
	{
		UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK"),
							(index) =>
		{
				//メニューに遷移する
				Model.Instance.D.AllianceService.ClearAllianceCache();
			UISceneManager.Instance.RemoveUntilRoot(true, false);
		});
	}

	/// <summary>
	/// Shared handler for requests that fail because the player is not the alliance leader; after
	/// the dialog, it clears the cache and returns to the root the same way.
	/// </summary>
	private void OnNotMasterOfAlliance()
	{
		UICommonDialog.Show(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NOT_LEADER_DES"),
							UICommonDialog.ButtonStyle.Positive,
							DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NOT_LEADER_OK"),
							(index) =>
		{
				//メニューに遷移する
				Model.Instance.D.AllianceService.ClearAllianceCache();
			UISceneManager.Instance.RemoveUntilRoot(true, false);
		});
	}

	private bool EnableTargetFunction(AllianceFunction targetFunction)
	{
		// Returns true for any function without a case; otherwise it returns the matching flag of
		// the alliance function control, and a false result also shows that control's error
		// message.
		var allianceFunctionControl = Model.Instance.D.AllianceService.GetAllianceFunctionControl;

		bool result = true;

		switch (targetFunction)
		{
			case AllianceFunction.Join:
				result = allianceFunctionControl.CanJoin;
				break;
			case AllianceFunction.Leave:
				result = allianceFunctionControl.CanLeave;
				break;
			case AllianceFunction.Kick:
				result = allianceFunctionControl.CanKick;
				break;
			default:
				break;
		}
		if (!result)
		{
			BasicAllianceWidget.ShowFunctionCtrlErrorDialog(allianceFunctionControl.ErrorMessage);
		}

		return result;
	}
	#endregion

	#region コマンド
	/// <summary>
	/// Tracks outstanding loads with two counters; isDone holds whenever they are equal.
	/// </summary>
	private class LoadCommand : ILoadingIndicatorCommand
	{
		/// <summary>
		/// required goes up before each request starts, and done goes up when that request finishes
		/// or fails.
		/// </summary>
		private int required;
		private int done;
		private int personId;
		private Action<OtherPerson, OtherAlliance, InviteInfo, IArenaPersonInfo> callback;
		private Action onIdNotFound; // プレイヤーIDが見つからないとき（相手プレイヤー情報にID指定してプロフィール開く場合）

		public LoadCommand(int personId, Action<OtherPerson, OtherAlliance, InviteInfo, IArenaPersonInfo> callback, Action onIdNotFound)
		{
			this.personId = personId;
			this.callback = callback;
			this.onIdNotFound = onIdNotFound;
		}

		public bool isDone
		{
			get { return done == required; }
		}

		public void Process()
		{
			// required counts the profile request, then the background and the icon inside its
			// callback, plus the footer texture when it is not already held. The inner increments
			// happen before the outer done++; were they later, required 1 and done 1 would report
			// done early. With the footer cached, required ends at 3, and done reaches 3 only
			// after the background and icon finish.
			required++;
			Model.Instance.D.PlayerService.GetProfile(personId, (person, alliance, inviteInfo, arenaSummaryInfo) =>
			{
				LoadBackgroundImage(person);
				LoadPlayerIconGraphic(person.IconGraphic, () =>
				{
					callback(person, alliance, inviteInfo, arenaSummaryInfo);
					done++;
				});
				done++;
			}, () =>
			{
				// When the person is not found, only the profile request is counted as done, so
				// isDone becomes true without the data callback and the locals in Show stay null;
				// onIdNotFound then runs if one was given.
				done++;
				if (onIdNotFound != null)
				{
					onIdNotFound();
				}
			});

			string path = string.Format("{0}|{1}", FooterBGPath, FooterBGSpriteName);

			// A resource that is already held is reserved instead of loaded, and adds nothing to
			// required.
			if (!ResourceManager.ReserveIfContains(path))
			{
				required++;
				ResourceManager.AddLoadRequest<Texture2D>(path, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
		}

		private void LoadComplete(Type type, string name)
		{
			done++;
		}

		private void LoadPlayerIconGraphic(string graphic, Action callback)
		{
			required++;
			string path = string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(graphic), graphic);
			// A cached icon calls back at once, so the profile callback counts it as done
			// immediately.
			if (ResourceManager.ReserveIfContains(path))
			{
				callback();
				return;
			}
			//invalidなリソースだとエラーり、操作不可になるので、アイコンの読み込みだけはエラーをスルーする
			ResourceManager.AddLoadRequest<Texture2D>(
				path,
				Daughters.PriorityEnum.Asynchronous,
				Daughters.LifeTimeEnum.OnLevelChange,
				(type, name) => { callback(); }
			);
		}

		private void LoadBackgroundImage(OtherPerson person)
		{
			required++;
			// done is counted when LoadBackgroundHelper reports the background as loaded.
			LoadBackgroundHelper.Load(person.MainCivilizationID, () => { done++; });
		}
	}

	/// <summary>
	/// Runs one profile update with the new name; isDone becomes true once UpdateProfile invokes
	/// its completion callback.
	/// </summary>
	public class RenameCommand : ILoadingIndicatorCommand
	{
		private int count = 0;
		private int required = 0;

		private string name;

		public RenameCommand(string name)
		{
			this.name = name;
		}

		public bool isDone { get { return required == count; } }

		public void Process()
		{
			required++;
			// Only the third argument's callback counts completion; ShowNameChangeConfirmDialog
			// reads the result afterwards from PlayerService.
			Model.Instance.D.PlayerService.UpdateProfile(this.name, null, () => { ++count; });
		}
	}
	#endregion
}
