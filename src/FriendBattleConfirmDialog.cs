/*
 * Shows a confirmation dialog for an incoming friend-battle invitation and, on OK, starts matching
 * against the inviter. CheckStartConfirm first reads the soldier charge status and either opens
 * the dialog directly or goes through ChargeSoldierDialog, whose callbacks open it or rerun the
 * check. Show closes any loading-indicator screen and runs PreLoadingCommand for thumbnail data.
 * It then adds the dialog and calls Setup, which copies the message into the widgets and keeps it
 * for OnClickOk.
 */
using UnityEngine;
using Chat;
using Sisters;
using Daughters;
using DataModel;

public class FriendBattleConfirmDialog : UISceneNode
{
	[SerializeField]
	UISprite spHeroThumb;

	[SerializeField]
	UILabel lName;

	[SerializeField]
	UILabel lPLevel;

	[SerializeField]
	UISprite spCivIcon;

	[SerializeField]
	UILabel lCLevel;

	[SerializeField]
	UILabel lALevel;

	[SerializeField]
	UILabel lComment;

	private Chat.FriendBattleInviteMessage inviteMessage;



	public override string Name { get; set; }

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.StrongDialog; }
	}



	public static void CheckStartConfirm(Chat.FriendBattleInviteMessage inviteMessage)
	{
		BattleAutoChargeLogicType chargeSoldierStatus = Model.Instance.D.BattleService.ChargeSoldierStatus;
		// Only BattleStart opens the dialog at once. The first ChargeSoldierDialog callback
		// refreshes the header labels, the home soldier count and the home soldier objects before
		// opening it. The second opens it directly. The third refreshes the labels and runs this
		// whole check again.
		switch (chargeSoldierStatus)
		{
			case BattleAutoChargeLogicType.BattleStart:
				Show(inviteMessage);
				break;
			default:
				// 兵士数が足りない場合は、課金ダイアログを表示する
				ChargeSoldierDialog.Show(
					null,
					() =>
					{
						// 補充したソルジャー数をヘッダー、ステージ表示用ユニットに反映
						if (UISceneManager.Instance != null &&
							UISceneManager.Instance.ResourcesUI != null)
						{
							UISceneManager.Instance.ResourcesUI.RefreshLabels();
						}

						if (HomeTopUI.Instance != null)
						{
							HomeTopUI.Instance.RefreshSoldierNum();
						}

						if (Home.HomeCtrl.Instance != null &&
							Home.HomeCtrl.Instance.ObjManager != null)
						{
							Home.HomeCtrl.Instance.ObjManager.UpdateSoldier();
						}
						// 招待確定画面を開く
						Show(inviteMessage);
					},
					() =>
					{
						// 招待確定画面を開く
						Show(inviteMessage);
					},
					() =>
					{
						if (UISceneManager.Instance != null &&
							UISceneManager.Instance.ResourcesUI != null)
						{
							UISceneManager.Instance.ResourcesUI.RefreshLabels();
						}
						CheckStartConfirm(inviteMessage);
					}
				);
				break;
		}
	}



	private static void Show(Chat.FriendBattleInviteMessage inviteMessage)
	{
		Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(() =>
		{
			UISceneManager.Instance.ProcessLoadingIndicatorCommand(
			new PreLoadingCommand(), () =>
			{
				UISceneManager.Instance.AddScreen(
					"Prefabs/FriendBattle/FriendBattleConfirmDialog",
					new TransitionDialog(),
					CategoryEnum.Chat,
					go =>
					{
						var script = go.GetComponent<FriendBattleConfirmDialog>();
						script.Setup(inviteMessage);
					}
				);
			}, true
		);
		}));

	}



	private void Setup(Chat.FriendBattleInviteMessage inviteMessage)
	{
		this.inviteMessage = inviteMessage;

		// ここの事前ロードは、アバターのみ
		string porid = inviteMessage.HeroThumbnailGraphic;
		// The atlas comes from LoadThumbnailHelper, which PreLoadingCommand loaded before the
		// dialog was added. The same graphic id serves as the sprite name.
		this.spHeroThumb.atlas = LoadThumbnailHelper.Get(porid, CategoryEnum.Alliance);
		this.spHeroThumb.spriteName = porid;
		this.lName.text = inviteMessage.UserName;
		this.lPLevel.text = inviteMessage.PlayerLevel.ToString();
		this.spCivIcon.spriteName = DMUtility.CivilizationToIconName(inviteMessage.CivilizationMId);
		this.lCLevel.text = inviteMessage.CivilizationLevel.ToString();
		this.lALevel.text = DMUtility.AgeToRomanNum(inviteMessage.Age);
		this.lComment.text = inviteMessage.Message;


	}

	/// <summary>
	/// OKボタン選択
	/// </summary>
	public void OnClickOk()
	{

		// The invitation must still exist as a chat activity matching the sender id and send time.
		// Otherwise an error dialog opens and this dialog stays up.
		if (!Chat.ChatManager.Instance.ExistsChatActivity(
				Chat.ChatActivityType.FriendBattleInvitation,
				this.inviteMessage.UserId,
				this.inviteMessage.SentAt
			)
		)
		{
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT"),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString("CHAT_ALLIANCE_ERROR_DIALOG_FRIEND_BATTLE_PAR_WANTED_EXIT_OK"),
				null
				);

			return;
		}

		UISceneManager.Instance.RemoveScreen(false);

		// UserId must be an integer string, since int.Parse throws a FormatException otherwise.
		int userId = int.Parse(this.inviteMessage.UserId);

		Battle.SyncBattle.Lobby.InvitationCard card = new Battle.SyncBattle.Lobby.InvitationCard(userId, this.inviteMessage.RoomName, this.inviteMessage.SentAt);
		FriendBattleMatchingLoading.StartMatching(NGUIToolsAOE.GetUIRoot().gameObject, card);

	}

	/// <summary>
	/// キャンセルボタン選択
	/// </summary>
	public void OnClickCancel()
	{
		UISceneManager.Instance.RemoveScreen(false);
	}

	/// <summary>
	/// バックキー押下
	/// </summary>
	public override void OnBackKey()
	{
		this.OnClickCancel();
	}



	/// <summary>
	/// Starts exactly one thumbnail load, so isDone becomes true once the load callback raises done
	/// from 0 to 1.
	/// </summary>
	private class PreLoadingCommand : ILoadingIndicatorCommand
	{
		private int required;
		private int done;

		public bool isDone
		{
			get { return this.required == this.done; }
		}

		public void Process()
		{
			this.required++;
			LoadThumbnailHelper.Load(() =>
			{
				this.done++;
			});
		}
	}


}
