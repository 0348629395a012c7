/*
 * Drives the alliance message board screen. Pulling back reloads the latest messages, pulling
 * forward loads the next page while the service reports one, and every fetched or returned list
 * goes to AllianceBbsContent.ResetData. Posting a message and saving the public comment call the
 * alliance service behind a progress indicator, while a resource request opens a separate screen.
 * Only the alliance master can edit the public comment. Closing the screen sets isClose and
 * empties the content before the alliance profile is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataModel;
using Daughters;
using Sisters;

/// <summary>
/// 同盟掲示板
/// </summary>
public class AllianceBbsCtrl : BasicAllianceListUI {

	[SerializeField]
	private UIPullToRefresh uiPullToRefresh;
	[SerializeField]
	private UIButtonAOE requestButton;
	[SerializeField]
	private UIButtonAOE refreshButton;
	[SerializeField]
	private UIButtonAOE commentButton;
	[SerializeField]
	private UIInputAOE commentInput;
	[SerializeField]
	private UIInputAOE publicCommentInput;
	[SerializeField]
	private GameObject publicCommentIcon;
	[SerializeField]
	private BoxCollider publicCommentCollider;

	private string inputText;

	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
		}
	}

	protected override void Awake () {
		base.Awake ();

		uiPullToRefresh.onPull += OnPullToRefresh;
		// The character limit comes from the text service's maximum for ALLIANCE_RECRUIT_COMMENT.
		commentInput.CharactorLimitAOE = Model.Instance.D.TextService.GetMaxTextLength (TextType.ALLIANCE_RECRUIT_COMMENT);
	}

	public void OnRefresh () {
		DoRefresh ();
	}

	public override void InitializeSet () {

		Setup ();
	}

	/// <summary>
	/// True while no assist-request cooldown is running; it is refreshed in Setup and after each
	/// resource request.
	/// </summary>
	private bool isRequest ;
    /// <summary>
    /// 更新、追加読込
    /// </summary>
    /// <param name="dir">Dir.</param>
    private bool OnPullToRefresh( UIPullToRefresh.Direction dir ) {
        if( isClose ) { return false ; }
		if( dir==UIPullToRefresh.Direction.Back ) {
			// 更新だったらrefreshリクエスト
			DoRefresh ();
		}
		else {
			if (Model.Instance.D.AllianceService.HasNextBbsMessageList == false) {
				return false;
			}
			OnTailDragLoadingStart ();
		}

		return true;
	}

	private void Setup () {
		// {インプットFieldに繋ぐ変数}
		this.inputText = string.Empty;

		//リソース取得
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", CategoryEnum.Alliance);

		// The button's brightness mirrors the cooldown state, but the click handler still runs and
		// shows the remaining time instead.
		this.isRequest = Model.Instance.D.AllianceService.IsAssistRequestCoolingDown () == false;
		requestButton.SetBrightnessImmediate (this.isRequest);

		publicCommentInput.value = Model.Instance.D.AllianceService.MyAlliance.PublicComment;
		// Uses the same master check as AllianceBbsContent.IsLeader; non-masters get no collider
		// or edit icon, so they cannot open the field.
		bool isMaster = Model.Instance.D.AllianceService.MyAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID;
		publicCommentCollider.enabled = isMaster;
		publicCommentIcon.SetActive(isMaster);

		buttonCloseOverride = OnCloseBtnOverride;
        isClose = false;
	}

	private void DoRefresh () {
		// The refresh button stays disabled until the success callback re-enables it, so the
		// button cannot start a second fetch while one is in flight.
		refreshButton.isEnabled = false;
		//通信　＋　プログレス
		UISceneManager.StartIndicator (true);
		Model.Instance.D.AllianceService.GetLatestBbsMessageList (
			(IList<AllianceBbs> bbsList) => {
				UISceneManager.StopIndicator();
				GetContent<AllianceBbsContent>().ResetData(bbsList);
				refreshButton.isEnabled = true;
				uiPullToRefresh.OnWillRefreshList();
			},
			() => {
				AllianceProfileCtrl.OnNotInAlliance ();
			}
		);
	}

	private void OnTailDragLoadingStart () {
		refreshButton.isEnabled = false;
		//通信　＋　プログレス
		UISceneManager.StartIndicator (true);
		// Appends the next page through ResetData with isAdd set, whereas DoRefresh replaces the
		// whole list.
		Model.Instance.D.AllianceService.GetNextBbsMessageList (
			(IList<AllianceBbs> bbsList) => {
				UISceneManager.StopIndicator();
				GetContent<AllianceBbsContent>().ResetData(bbsList, true);
				refreshButton.isEnabled = true;
				uiPullToRefresh.OnWillRefreshList();
			},
			() => {
				AllianceProfileCtrl.OnNotInAlliance ();
			}
		);
	}

	public void OnCommentButtonClick () {
		commentInput.gameObject.SetActive (true);
		commentInput.value = inputText;
		commentInput.isSelected = true;
	}

	/// <summary>
	/// Copies the text only while the field is selected. This lets the draft in inputText survive
	/// OnCommentDeselect hiding the field, and the next OnCommentButtonClick restores it.
	/// </summary>
	public void OnCommentChange () {
		if (commentInput.isSelected) {
			inputText = commentInput.value;
		}
	}

	public void OnCommentDeselect() {
		commentInput.gameObject.SetActive( false );
	}

	public void OnCommentSubmit() {
       	ITextStatusResult result = Model.Instance.D.TextService.GetTextingStatus(commentInput.value,TextType.ALLIANCE_BBS);
        // Too-short text is dropped without feedback; otherwise the text service's FinalText is
        // sent, not the raw input.
        if (result.Status == TextStatus.SHORT) {
            return;
        }
		UISceneManager.StartIndicator (true);
		Model.Instance.D.AllianceService.SendBbsMessage( result.FinalText, AllianceActivity.message, null,
			(IList<AllianceBbs> bbsList) => {
				UISceneManager.StopIndicator();

				// The draft is cleared only after a successful post, so the player keeps it if
				// sending fails.
				inputText = string.Empty;
				GetContent<AllianceBbsContent>().ResetData(bbsList);
			},
			null,
			() => {
				AllianceProfileCtrl.OnNotInAlliance ();
			},
			null,
			null,
		    () => {
				UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"), null, true);
		    }
		);
	}

	public void OnResourceRequestButtonClick () {
		// During the cooldown a dialog shows the remaining time from GetAssistRequestCoolingDown,
		// and the request screen is not opened.
		if (this.isRequest == false) {
			UICommonDialog.Show(String.Format(DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_RESOURCE_REQUEST_AGAIN_DES"), TimeFormat.RemainTime ( Model.Instance.D.AllianceService.GetAssistRequestCoolingDown ())), UICommonDialog.ButtonType.Positive, (UICommonDialog.ButtonType type) => {
			}, true);
			return;
		}

		UISceneManager.Instance.AddScreen ("Prefabs/Alliance/AllianceResourceRequest", new TransitionDialog(), CategoryEnum.Alliance, (GameObject go) => {
			var ctrl = go.GetComponent<AllianceResourceRequestCtrl>();
			ctrl.AfterResourceRequested = (IList<AllianceBbs> bbsList) => {
				// After a request the cooldown is read again, so the flag and the button
				// brightness match the service.
				this.isRequest = Model.Instance.D.AllianceService.IsAssistRequestCoolingDown () == false;
				requestButton.SetBrightnessImmediate (this.isRequest);
				GetContent<AllianceBbsContent>().ResetData(bbsList);
			};
		});
	}


    /// <summary>
    /// コメント送信.
    /// </summary>
	public void OnPublicCommentSubmit (){
		ITextStatusResult result = Model.Instance.D.TextService.GetNamingStatus(publicCommentInput.value);
		publicCommentInput.value = result.FinalText;
		switch (result.Status) {
		// A too-short comment is replaced by the default leader text and still saved, because this
		// case breaks rather than returns.
		case TextStatus.SHORT:
			publicCommentInput.value = DMUtility.GetDicMappedString ( "ALLIANCE_BBS_LEADER_COMMENT_TEXT" );
			break;
		// A banned word restores the stored comment and skips the save.
		case TextStatus.NGWORD:
			string includedNgWord = result.IncludedNgWord;
		    UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_DES"),includedNgWord), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_OK"), null, true);
			publicCommentInput.value = Model.Instance.D.AllianceService.MyAlliance.PublicComment;
			return;
		}
		if (publicCommentInput.IsOverflow) {
		    UICommonDialog.Show(
		        DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), 
		        UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"), 
		        index => {
		            SavePublicComment();
		        }, true);
		    // The field takes the label's processed text now. The dialog callback runs only after
		    // the user taps, so SavePublicComment then sends this processed text.
		    publicCommentInput.value = publicCommentInput.label.processedText;
		    return;
		}
		SavePublicComment ();
	}

	private void SavePublicComment(){
		UISceneManager.StartIndicator (true);
		Model.Instance.D.AllianceService.AllianceConfiguration (
			() => {
				UISceneManager.Instance.ShowNotificationText( DMUtility.GetDicMappedString ( "ALLIANCE_DIALOG_LEADER_COMMENT_TEXT" ) );
				UISceneManager.StopIndicator();
			},
			null,
			null,
			null,
			null,
			() => {
				var nameStatus = Model.Instance.D.TextService.GetNamingStatus ( publicCommentInput.value );
				string includedNgWord = nameStatus.IncludedNgWord;
				UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_DES"),includedNgWord), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_OK"), null, true);
				publicCommentInput.value = Model.Instance.D.AllianceService.MyAlliance.PublicComment;
			},
			true,
			null,
			publicCommentInput.value
		);
	}

    private bool isClose;
	private void OnCloseBtnOverride() {
		// Blocks further pulls and empties the content so that Len reads zero before the profile
		// screen is shown.
		isClose = true;
		(listCtrl as AllianceBbsContent).Empty ();
		AllianceProfileCtrl.Show(null,true);
	}
}
