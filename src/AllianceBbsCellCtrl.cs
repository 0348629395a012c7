/*
 * Lays out one bulletin-board cell in one of three panels and stretches the cell to fit its
 * message: a player message, a resource assist request or reply, or an activity log line. Each
 * setup stores the entry in bbsItem, which the delete and reply handlers later read. Those
 * handlers ask for confirmation in a dialog and call the alliance service. On success, and on some
 * failures, they invoke ReloadBbsList so the owning list can refresh; failures that only inform
 * the player show a dialog and stop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sisters;
using DataModel;
using DataModelImplements;

public class AllianceBbsCellCtrl : MonoBehaviour {
	[SerializeField] UISprite playerAvaterSprite;
	[SerializeField] GameObject deleteButton;
	[SerializeField] GameObject playerMessageArea;
	[SerializeField] GameObject youBG;
	[SerializeField] UILabel sentTimeLabel;
	[SerializeField] UILabel playerNameLabel;
	[SerializeField] UILabel messageLabel;

	// リソース依頼
	[SerializeField] GameObject resourceRequestArea;
	[SerializeField] UILabel messageRequestLabel;

	// リソース送信
	[SerializeField] GameObject resourceActivityDeleteButton;
	[SerializeField] GameObject resourceActivityArea;
	[SerializeField] UILabel resourceActivitySentTimeLabel;
	[SerializeField] UILabel resourceActivityRemainTimeLabel;
	[SerializeField] GameObject resourceActivityRemainTimeIcon;
	[SerializeField] UILabel resourceActivityNameLabel;
	[SerializeField] UILabel resourceActivityMessageLabel;
	[SerializeField] UISprite resourceReplyIcon;
	[SerializeField] UIButtonAOE resourceReplyButton;
	[SerializeField] UILabel resourceReplyButtonLabel;
	[SerializeField] UISprite resourcePlayerAvatarSprite;
	[SerializeField] GameObject resourceYouBG;

	// アクティビティログ
	[SerializeField] GameObject activityLogArea;
	[SerializeField] UILabel activityLogSentTimeLabel;
	[SerializeField] UILabel activityLogMessageLabel;
	
	[SerializeField] UIButtonAnimation messageButtonAnimation;

	/// <summary>
	/// Receives the updated entries after a delete or assist, or null after a removed-entry or
	/// timeout error; the owner decides how to reload.
	/// </summary>
	public Action<IList<AllianceBbs>> ReloadBbsList;

	AllianceBbs bbsItem;
	private int originalHeight;

	void Awake()
	{
		// The prefab height is captured once so that every reuse of the cell resizes from the same
		// baseline instead of growing.
		originalHeight = gameObject.GetComponent<UIWidget>().height;
	}

	public void SetupBbsCell(AllianceBbs cellInfo, UIAtlas heroThumbnail, UIAtlas allianceAtlas, bool isLeader)
	{
		bbsItem = cellInfo;
		messageButtonAnimation.enabled = false;
		// Both delete buttons start hidden and are shown at the end only for permitted entries, so
		// a reused cell drops any button left from its previous entry.
		deleteButton.gameObject.SetActive(false);
		resourceActivityDeleteButton.gameObject.SetActive(false);
		Vector2 messageSize;
		// Any other activity type returns here, leaving the panels and height as set by the
		// previous entry and both delete buttons hidden.
		switch (cellInfo.ActivityId) {
			case AllianceActivity.message:
			{
				playerMessageArea.SetActive(true);
				resourceActivityArea.SetActive(false);
				activityLogArea.SetActive(false);

				playerAvaterSprite.atlas = heroThumbnail;
				playerAvaterSprite.spriteName = cellInfo.Sender.IconGraphic;
				playerNameLabel.text = cellInfo.Sender.Name;

				messageLabel.gameObject.SetActive(true);
				resourceRequestArea.SetActive(false);

				// Elapsed time is clamped at zero so a send time ahead of the local clock never
				// shows a negative age.
				sentTimeLabel.text = TimeFormat.BeforeTime(Math.Max(G.Clock.Now - cellInfo.SentAt, 0));
				messageLabel.text = cellInfo.Message;
				messageSize = messageLabel.printedSize;

				youBG.SetActive(cellInfo.Sender.ID == Model.Instance.D.PlayerService.ID);
			}
			break;
			case AllianceActivity.assist_request:
			case AllianceActivity.assist_reply:
			{
				playerMessageArea.SetActive(false);
				resourceActivityArea.SetActive(true);
				activityLogArea.SetActive(false);

				resourcePlayerAvatarSprite.atlas = heroThumbnail;
				resourcePlayerAvatarSprite.spriteName = cellInfo.Sender.IconGraphic;
				resourceYouBG.SetActive(cellInfo.Sender.ID == Model.Instance.D.PlayerService.ID);

				resourceActivityNameLabel.text = cellInfo.Sender.Name;

				long sentTime = Math.Max(G.Clock.Now - cellInfo.SentAt, 0);
				resourceActivitySentTimeLabel.text = TimeFormat.BeforeTime(sentTime);

				// リソース依頼メッセージ
				if (cellInfo.ActivityId == AllianceActivity.assist_request)
				{
					resourceActivityRemainTimeIcon.SetActive(true);
					resourceActivityRemainTimeLabel.gameObject.SetActive(true);
					// Remaining time is the assist interval minus the elapsed time, floored at
					// zero: with an interval of 3600 and 1000 elapsed the label shows 2600, and
					// anything past 3600 shows 0.
					if (sentTime > Model.Instance.D.Constant.ALLIANCE_MEMBER_ASSIST_INTERVAL)
					{
						resourceActivityRemainTimeLabel.text = TimeFormat.RemainTime(0);
					}
					else
					{
						resourceActivityRemainTimeLabel.text = TimeFormat.RemainTime(Model.Instance.D.Constant.ALLIANCE_MEMBER_ASSIST_INTERVAL - sentTime);
					}

					var isMyRequest = cellInfo.Sender.ID == Model.Instance.D.PlayerService.ID;
					// Players cannot reply to their own request, so the button is hidden for it.
					resourceReplyButton.gameObject.SetActive(!isMyRequest);

					resourceReplyButtonLabel.text = cellInfo.Amount.ToString();
					// ResouceType must hold a value for assist requests, since Value is read here
					// without a check.
					resourceReplyIcon.spriteName = DMUtility.GetSmallResourceIconByGameElementType(cellInfo.ResouceType.Value);
				}
				else
				{
					resourceActivityRemainTimeIcon.SetActive(false);
					resourceActivityRemainTimeLabel.gameObject.SetActive(false);
					resourceReplyButton.gameObject.SetActive(false);
				}

				// 送信ボタンの状態に応じて
				AdjustResourceMessageAnchor(cellInfo);

				resourceActivityMessageLabel.text = cellInfo.Message;
				messageSize = resourceActivityMessageLabel.printedSize;
			}
			break;
			default:
				return;
		}

		// メッセージラベルサイズに応じてポップアップの高さを調整
		gameObject.GetComponent<UIWidget>().height = originalHeight;
		// For example, a printed height of 80 raises the cell by 30; a height of 50 or less keeps
		// the baseline.
		if (messageSize.y > 50)
		{
			gameObject.GetComponent<UIWidget>().height += (int)(messageSize.y - 50);
		}
		
		// The leader or the sender may delete messages and assist requests; assist replies never
		// get a delete button.
		if (isLeader || cellInfo.Sender.ID == Model.Instance.D.PlayerService.ID) {
			if (cellInfo.ActivityId == AllianceActivity.message) {
				deleteButton.SetActive(true);
			}
			else if (cellInfo.ActivityId == AllianceActivity.assist_request) {
				resourceActivityDeleteButton.SetActive(true);
			}
		}
	}

	public void SetupActivityLogCell(AllianceBbs cellInfo)
	{
		// Used by the activity log list; it shows only the log panel and does not change either
		// delete button.
		bbsItem = cellInfo;
		messageButtonAnimation.enabled = false;
		playerMessageArea.SetActive(false);
		resourceActivityArea.SetActive(false);
		activityLogArea.SetActive(true);
	
		activityLogSentTimeLabel.text = TimeFormat.BeforeTime(Math.Max(G.Clock.Now - cellInfo.SentAt, 0));
		activityLogMessageLabel.text = cellInfo.Message;
		var messageSize = activityLogMessageLabel.printedSize;


		// メッセージラベルサイズに応じてポップアップの高さを調整
		gameObject.GetComponent<UIWidget>().height = originalHeight;
		if (messageSize.y > 50)
		{
			gameObject.GetComponent<UIWidget>().height += (int)(messageSize.y - 50);
		}
	}

	public void OnDeleteClick()
	{
		// 削除対象チェック
		string message;
		string buttom1Text;
		string buttom2Text;
		// The dialog text depends on whether the entry is an assist request; every other type uses
		// the comment wording.
		if (bbsItem.ActivityId == AllianceActivity.assist_request) {
			message = DMUtility.GetDicMappedString( "ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_DES");
			buttom1Text = DMUtility.GetDicMappedString("ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_NO");
			buttom2Text = DMUtility.GetDicMappedString("ALLIANCE_DIALOG_DELETE_RESOURCE_REQUEST_OK");
		}
		else {
			message = DMUtility.GetDicMappedString( "ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_DES");
			buttom1Text = DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_NO");
			buttom2Text = DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_DELETE_COMMENT_OK");
		}

		UICommonDialog.Show(
			mainText: message,
			style0: UICommonDialog.ButtonStyle.Negative,
			text0: buttom1Text,
			style1: UICommonDialog.ButtonStyle.Positive,
			text1: buttom2Text,
			callback: (int type) => {
				// Index 1 is the positive button given as style1; the negative button closes the
				// dialog without sending a request.
				if (type == 1)
				{
					UISceneManager.StartIndicator();

					Model.Instance.D.AllianceService.DeleteBbsMessage(
						bbsItem,
						(bbsList) =>
						{
							UISceneManager.StopIndicator();
							// The reload is passed as the banner's callback rather than run
							// directly.
							NotificationBanner.Show(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_COMPLETE_DELETE_COMMENT_DES"), () =>
							{
								if (ReloadBbsList != null)
								{
									ReloadBbsList.Invoke(bbsList);
								}
							});
						},
						OnAllianceBbsNotFound,
						OnNotInAlliance
					);
				}
			}
		);
	}

	public void OnResourceReplyClick()
	{
		// リソース依頼メッセージの有効期限が切れてないことを確認
		if (Model.Instance.D.AllianceService.IsAssistRequestExpired(bbsItem.SentAt))
		{
			OnAssistRequestTimeout();
			return;
		}

		// 相手への送信資源不足チェック
		if (!Model.Instance.D.AllianceService.IsAssistResourceEnough(bbsItem))
		{
			OnNotEnoughResource();
			return;
		}

		// Both checks above run locally before any dialog; the service call below can still report
		// expiry, a repeat assist or a shortage, each routed to the matching handler.
		UICommonDialog.Show(
			mainText: string.Format(DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_DES"), resourceActivityNameLabel.text ),
			style0: UICommonDialog.ButtonStyle.Negative,
			text0: DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_NO"),
			style1: UICommonDialog.ButtonStyle.Positive,
			text1: DMUtility.GetDicMappedString("ALLIANCE_DIALOG_CONFIRM_SEND_RESOURCE_OK"),
			callback: (int type) => {
				if (type == 1)
				{
					// OnAlreadyAssisted fills two separate failure slots, so both cases show the
					// same dialog.
					Model.Instance.D.AllianceService.AssistAllianceMember(
						bbsItem,
						OnAssistComplete,
						OnAlreadyAssisted,
						OnAlreadyAssisted,
						OnAssistRequestTimeout,
						OnNotAllianceMember,
						OnNotInAlliance,
						OnNotEnoughResource
					);
				}
			}
		);
	}

	void OnAssistComplete(IList<AllianceBbs> bbsList)
	{
		NotificationBanner.Show("ALLIANCE_DIALOG_COMPLETE_SEND_RESOURCE_DES", () =>
		{
			if (ReloadBbsList != null)
			{
				ReloadBbsList.Invoke(bbsList);
			}

			// The header resource labels are refreshed after the reload.
			UISceneManager.Instance.ResourcesUI.RefreshLabels();
		});
	}

	void OnNotInAlliance()
	{
		UICommonDialog.Show(
			mainText: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"),
			style0: UICommonDialog.ButtonStyle.Positive,
			text0: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_OK"),
			callback: (int type) => {
				// The cached alliance data is cleared before every screen above the root is
				// removed, so no alliance view stays open.
				Model.Instance.D.AllianceService.ClearAllianceCache();
				UISceneManager.Instance.RemoveUntilRoot();
			}
		);
	}

	void OnAllianceBbsNotFound()
	{
		UICommonDialog.Show(
			mainText: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_LEADER_DELETE_DES"),
			style0: UICommonDialog.ButtonStyle.Positive,
			text0: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_DELETE_OK"),
			callback: (int type) => {
				if (ReloadBbsList != null)
				{
					// Null signals that the entry is gone without a new list, leaving the owner to
					// fetch again.
					ReloadBbsList.Invoke(null);
				}
			}
		);
	}

	/// <summary>
	/// Failures that only inform the player show a single-button dialog and leave the list as it
	/// is.
	/// </summary>
	void OnNotAllianceMember()
	{
		UICommonDialog.Show(
			mainText: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NOT_FOUND_RESOURCE_REQUEST_MEMBER_DES"),
			style0: UICommonDialog.ButtonStyle.Positive,
			text0: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_NOT_FOUND_RESOURCE_REQUEST_MEMBER_OK")
		);
	}

	void OnNotEnoughResource()
	{
		UICommonDialog.Show(
			mainText: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_DES"),
			style0: UICommonDialog.ButtonStyle.Positive,
			text0: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_OK")
		);
	}

	void OnAlreadyAssisted()
	{
		UICommonDialog.Show(
			mainText: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_DES"),
			style0: UICommonDialog.ButtonStyle.Positive,
			text0: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_SENDED_RESOURCE_OK")
		);
	}

	void OnAssistRequestTimeout()
	{
		UICommonDialog.Show(
			mainText: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_TIMEOUT_DES"),
			style0: UICommonDialog.ButtonStyle.Positive,
			text0: DMUtility.GetDicMappedString("ALLIANCE_ERROR_DIALOG_ALLIANCE_BOARD_TIMEOUT_OK"),
			callback: (int type) => {
				if (ReloadBbsList != null)
				{
					ReloadBbsList.Invoke(null);
				}
			}
		);
	}

	void AdjustResourceMessageAnchor(AllianceBbs cellInfo)
	{
		List<NGUIToolsAOE.AnchorSetting> settings = null;
		// With the reply button hidden, the message label's right edge sits 24 units inside the
		// panel's right edge; otherwise it stops at the button's left edge so the text cannot run
		// under it.
		if (!resourceReplyButton.gameObject.activeSelf)
		{
			settings = new List<NGUIToolsAOE.AnchorSetting>() {
				new NGUIToolsAOE.AnchorSetting(resourceActivityArea.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, -24),
			};
		}
		else
		{
			settings = new List<NGUIToolsAOE.AnchorSetting>() {
				new NGUIToolsAOE.AnchorSetting(resourceReplyButton.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Left, 0),
			};
		}
		NGUIToolsAOE.SetAnchors(resourceActivityMessageLabel, settings);
	}
}
