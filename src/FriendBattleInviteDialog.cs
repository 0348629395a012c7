/*
 * Lets the player type a comment and send a friend-battle invitation. RefreshCheckStartInvite
 * refreshes the sync-battle service and then runs CheckStartInvite. That check rejects the attempt
 * with a dialog when sync battle is closed or maintenance is near, and otherwise opens this dialog
 * directly or after ChargeSoldierDialog. OnClickOk validates the text and starts matching with the
 * player's own ID. A validation failure closes the dialog, shows an error, and reruns
 * CheckStartInvite with the typed text so the dialog can reopen prefilled.
 */
using UnityEngine;
using Battle;
using Daughters;
using DataModel;
using Sisters;
using Home;

/// <summary>
/// フレンド対戦で招待する際のダイアログです.
/// 本ダイアログを表示するには, 引数付きの <see>Show(string)</see> を使用してください.
/// </summary>
public class FriendBattleInviteDialog : UISceneNode
{
	/// <summary>ダイアログの状態</summary>
	private enum DialogType
	{
		/// <summary>定時/アップデート</summary>
		Maintenance = 0,
		/// <summary>兵士不足</summary>
		SoldierNotEnough = 1,
		/// <summary>出来ない場所(マップ)</summary>
		OutOfPeriod = 2,
		/// <summary>NGワード含む</summary>
		IncludeNGWord,
		/// <summary>文字数オーバー</summary>
		OverWords,
	}

	[SerializeField] private UIInputAOE input;


	public override string Name { get; set; }

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.StrongDialog; }
	}



	public static void RefreshCheckStartInvite(string firstValue = "")
	{
		// CheckStartInvite runs only from the refresh callback, so it reads the service state as
		// refreshed.
		Model.Instance.D.SyncBattleService.Refresh(
			() =>
			{
				CheckStartInvite(firstValue);
			}
		);
	}



	private static void CheckStartInvite(string firstValue)
	{
		var service = Model.Instance.D.SyncBattleService;

		// Checks run in order: closed period first, then near maintenance, then soldiers. Only the
		// first failing check shows a dialog.
		if (!service.IsOpenSyncBattle)
		{
			var texts = GetDialogText(DialogType.OutOfPeriod);
			UICommonDialog.Show(
				texts.A,
				UICommonDialog.ButtonStyle.Positive,
				text0: texts.B,
				callback: null
			);
		}
		else if (service.IsNearMaintenance)
		{
			// The remaining maintenance time is passed as text and parsed back to a number in
			// GetDialogText.
			var texts = GetDialogText(DialogType.Maintenance, service.RemainingTimeMaintenance.ToString());
			UICommonDialog.Show(
				texts.A,
				UICommonDialog.ButtonStyle.Positive,
				text0: texts.B,
				callback: null
			);
		}
		else
		{
			// フレンド対戦時に兵士が足りなかった場合は補充ダイアログを出す
			BattleAutoChargeLogicType chargeSoldierStatus = Model.Instance.D.BattleService.ChargeSoldierStatus;
			// BattleStart opens the dialog at once. Otherwise the first callback refreshes the
			// header, the home soldier count and the home soldier objects before opening it, and
			// the second opens it directly. The third refreshes the header and restarts from
			// RefreshCheckStartInvite. The fourth delegate returns false once maintenance is near.
			switch (chargeSoldierStatus)
			{
				case BattleAutoChargeLogicType.BattleStart:
					Show(firstValue);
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
							// フレンド対戦進入
							Show(firstValue);
						},
						() =>
						{
							// フレンド対戦進入
							Show(firstValue);
						},
						() =>
						{
							if (UISceneManager.Instance != null &&
								UISceneManager.Instance.ResourcesUI != null)
							{
								UISceneManager.Instance.ResourcesUI.RefreshLabels();
							}
							FriendBattleInviteDialog.RefreshCheckStartInvite(firstValue);
						},
						() =>
						{
							return false == service.IsNearMaintenance;
						}
				);
					break;
			}
		}
	}



	private static void Show(string firstValue)
	{
		Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(() =>
		{
			UISceneManager.Instance.AddScreen(
				"Prefabs/FriendBattle/FriendBattleInviteDialog",
				new TransitionDialog(),
				CategoryEnum.Chat,
				go =>
				{
					var script = go.GetComponent<FriendBattleInviteDialog>();
					script.Setup(firstValue);
				}
			);
		}));
	}



	private void Setup(string firstValue)
	{
		this.input.value = firstValue;
	}



	/// <summary>
	/// OKボタン選択
	/// </summary>
	public void OnClickOk()
	{
		// フレンド対戦待機画面へ遷移する
		string valueText = DMUtility.GetDicMappedString("CHAT_ALLIANCE_DIALOG_FRIEND_BATTLE_ENTRY_FIELD");

		// An empty input falls back to the dictionary's default entry text, and that text is what
		// gets validated and sent.
		if (!string.IsNullOrEmpty(this.input.value))
		{
			valueText = this.input.value;
		}

		// Overflow is checked before the NG-word check, so an over-long text reports only the
		// overflow.
		if (this.input.IsOverflow)
		{
			OnValidationTextError(DialogType.OverWords);
			return;
		}

		var service = Model.Instance.D.TextService;
		ITextStatusResult result = service.GetNamingStatus(valueText);
		if (result.Status == TextStatus.NGWORD)
		{
			OnValidationTextError(DialogType.IncludeNGWord, result.IncludedNgWord);
		}
		else
		{
			UISceneManager.Instance.RemoveScreen(false);

			// The card is built from the player's own ID and the text alone, whereas the confirm
			// dialog also passes a room name and send time.
			Battle.SyncBattle.Lobby.InvitationCard card = new Battle.SyncBattle.Lobby.InvitationCard(Model.Instance.D.PlayerService.ID, valueText);
			FriendBattleMatchingLoading.StartMatching(NGUIToolsAOE.GetUIRoot().gameObject, card);
		}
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

	//入力バリデーションエラー
	private void OnValidationTextError(DialogType dialogType, params string[] dialogParams)
	{
		var texts = GetDialogText(dialogType, dialogParams);
		// The typed value is captured before the dialog is removed. Closing the error dialog
		// passes it to CheckStartInvite without a service refresh, so the invite dialog reopens
		// with the same text if the checks pass.
		string currentValue = this.input.value;
		UISceneManager.Instance.RemoveScreen(false);

		Game.Instance.Launcher.Launch(UISceneManager.Instance.ForceCloseLoadingIndicatorScreen(() =>
		{
			UICommonDialog.Show(
				texts.A,
				UICommonDialog.ButtonStyle.Positive,
				text0: texts.B,
				callback: (index) =>
				{
					CheckStartInvite(currentValue);
				}
			);
		}));
	}

	/// <summary>
	/// Returns the message text as A and the button text as B.
	/// </summary>
	private static Tuple<string, string> GetDialogText(DialogType dialogType, params string[] dialogParams)
	{
		switch (dialogType)
		{
			case DialogType.Maintenance:
				// TryParse writes 0 on failure and negatives are clamped, so "-30" and "abc" both
				// format as AfterTime(0), while "120" formats as AfterTime(120).
				long a = 0;
				if (dialogParams != null && dialogParams.Length >= 1)
				{
					long.TryParse(dialogParams[0], out a);
					a = System.Math.Max(a, 0);
				}
				return new Tuple<string, string>(string.Format(DMUtility.GetDicMappedString("BATTLE_MAINTENANCE_DIALOG_DES"), TimeFormat.AfterTime(a)), DMUtility.GetDicMappedString("BATTLE_MAINTENANCE_DIALOG_OK"));
			case DialogType.SoldierNotEnough:
				return new Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SOLDIER_NONE"), DMUtility.GetDicMappedString("BATTLE_SOLDIER_NONE_OK"));
			case DialogType.OutOfPeriod:
				return new Tuple<string, string>(DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_DES"), DMUtility.GetDicMappedString("BATTLE_SYNC_ERROR_DIALOG_OUT_OF_PERIOD_OK"));
			case DialogType.IncludeNGWord:
				// The NG word found by the text service fills the message's slot, and with no
				// parameter the slot is empty.
				string ngWord = string.Empty;
				if (dialogParams != null && dialogParams.Length >= 1)
				{
					ngWord = dialogParams[0];
				}
				return new Tuple<string, string>(string.Format(DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_DES"), ngWord), DMUtility.GetDicMappedString("INPUT_DIALOG_NGWORD_OK"));
			case DialogType.OverWords:
				return new Tuple<string, string>(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"));
			// Any value without a case throws, so a new DialogType needs a case here.
			default:
				throw new UnityException("error type undefined");
		}
	}



}
