/// <summary>
/// Shows the hero from a secret box draw and drives what follows. Setup stores the result, redraws
/// the owned value and the pay button, and shows the ticket-change button unless the box is paid
/// with gems. It may then start a dialog chain of limit break, level-up, overflow experience and
/// bonus notice, where each step runs or skips to the next. Shortage handlers redraw the value and
/// the button after a purchase or a pay-method change.
/// </summary>
public class SecretBoxResultCtrl : HeroDetailCtrlBase
{
	/// <summary>
	/// Set by Setup and read by every click handler, so Setup must run before any button is
	/// pressed.
	/// </summary>
	private DataModel.SecretBoxResult secretBoxResult;

	private SecretBoxOwnValue ownValue;

	/// <summary>
	/// 再回し／使用してもう一度ボタン.
	/// </summary>
	private SecretBoxPayButton payButton;

	/// <summary>
	/// 他のチケットを使用するボタン.
	/// </summary>
	private SecretBoxChangeTicketButton changeTicketButton;
	
	public SecretBoxResultCtrl (
		DataModel.IHero hero,
		SecretBoxOwnValue ownValue,
		SecretBoxPayButton payButton,
		SecretBoxChangeTicketButton changeTicketButton)
	{
		this.hero = hero;
		this.ownValue = ownValue;
		this.payButton = payButton;
		this.changeTicketButton = changeTicketButton;
	}

	#region implemented abstract members of CommonCtrl

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.RemoveUntilRoot; }
	}

	#endregion

	#region override CommonCtrl

	/// <summary>ガチャ回すボタン（左下）を表示して良いか.</summary>
	public override bool VisibleSecretBoxFooter
	{
		get { return true; }
	}

	#endregion

	/// <summary>
	/// The ticket-change callback calls this again with showLimitBreak false. A pay-method switch
	/// then redraws the buttons without replaying the result dialogs.
	/// </summary>
	public void Setup(DataModel.SecretBoxResult secretBoxResult, bool showLimitBreak = true)
	{
		this.secretBoxResult = secretBoxResult;

		this.ownValue.Setup (secretBoxResult.SecretBox);
		RefreshSecretBoxButton ();

		// 他のチケットを使用するボタン
		if (secretBoxResult.SecretBox.PayType == DataModel.SecretBoxPayType.Gem)
		{
			// ガチャ回すボタンが無効だったり、チケットを他使用でない場合はそもそも表示しない
			this.changeTicketButton.gameObject.SetActive (false);
		}
		else
		{
			this.changeTicketButton.gameObject.SetActive (true);

			this.changeTicketButton.Setup (secretBoxResult.SecretBox, () => 
			{
				this.Setup (secretBoxResult, false);
			});
		}
		
		if (showLimitBreak) {
			ShowHeroLimitBreak ();
		}
	}

	/// <summary>
	/// With enough value the box is used at once, and the screen is marked to close when the use
	/// completes. Otherwise the pay button is only rebound to the shortage handler for its pay
	/// type.
	/// </summary>
	public override void OnSecretBoxClick ()
	{
		var secretBox = this.secretBoxResult.SecretBox;
		if (secretBox.EnoughValue)
		{
			SecretBoxUIHelper.Use (secretBox, () => {
				shouldClose = true;
			});
		}
		else
		{
			switch (secretBox.PayType)
			{
				case DataModel.SecretBoxPayType.Gem:
					payButton.Setup (secretBox, OnSecretBoxClickShortageGem, bright: true);
					break;
				case DataModel.SecretBoxPayType.Ticket:
					payButton.Setup (secretBox, OnSecretBoxClickShortageTicket, bright: true);
					break;
				case DataModel.SecretBoxPayType.GachaPoint:
					// A gacha point shortage shows a dimmed button in both this handler and the
					// refresh.
					payButton.Setup (secretBox, SecretBoxUIHelper.ShowDialogShortagePoint, bright: false);
					break;
			}
		}
	}

	/// <summary>
	/// First step of the chain. With no limit break data it goes straight to the level-up step;
	/// otherwise it goes there when the dialog closes.
	/// </summary>
	private void ShowHeroLimitBreak()
	{
		if (this.secretBoxResult.HeroLimitBreak == null) {
			ShowHeroLevelUp ();
			return;
		}

		HeroLimitBreakDialog.Show (
			this.secretBoxResult.HeroLimitBreak,
			Daughters.CategoryEnum.SecretBox,
			delegate
			{
				this.ShowHeroLevelUp();
			}
		);
	}

	private void ShowHeroLevelUp()
	{
		if (!this.secretBoxResult.IsHeroLevelUp) {
			ShowSecretBoxOverflowExpDialog ();
			return;
		}

		var param = LevelUp.HeroLevelUpParam.Of (this.secretBoxResult.LevelUpHero.Before,
			this.secretBoxResult.LevelUpHero.After);

		LevelUp.HeroLevelUpUI.Show (param, ShowSecretBoxOverflowExpDialog);
	}

	/// <summary>
	/// Overflow items are shown only when experience was thrown away. The bonus step follows in
	/// either case.
	/// </summary>
	private void ShowSecretBoxOverflowExpDialog()
	{
		if (!this.secretBoxResult.IsHeroExpThrow) {
			ShowBonus ();
			return;
		}
		SecretBoxOverflowExpDialog.Show (this.secretBoxResult.HeroExpItems, ShowBonus);
	}

	private void ShowBonus()
	{
		// The bonus notice ends the chain. It is never shown before the tutorial is cleared or
		// when the box has no bonus.
		if (!Model.Instance.D.PlayerService.IsTutorialClear)
		{
			return;
		}

		if (!this.secretBoxResult.SecretBox.HasBonus)
		{
			return;
		}

		// When BonusSendReward is set, a confirm dialog is shown; otherwise a banner is shown.
		if (this.secretBoxResult.BonusSendReward)
		{
			UICommonDialog.Show (DMUtility.GetDicMappedString ("CAMPAIGN_ERROR_DIALOG_REWARD_DES"),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString ("CAMPAIGN_ERROR_DIALOG_REWARD_OK")
			);
		}
		else
		{
			NotificationBanner.Show (DMUtility.GetDicMappedString ("GACHA_BONUS_ITEM_TEXT"), null, true);
		}
	}

	/// <summary>
	/// くじ代表現ボタンを設定しなおす.
	/// </summary>
	private void RefreshSecretBoxButton()
	{
		var secretBox = secretBoxResult.SecretBox;
		
		// Binds the base-class click, not this class's override, when the box can be paid.
		if (secretBox.EnoughValue)
		{
			// 回例：回す / 使用して回す
			this.payButton.Setup (secretBox, base.OnSecretBoxClick, bright: true);
		}
		else
		{
			// 回例：ジェム足りず / チケット足りず / GP足りず
			switch (secretBox.PayType)
			{
				case DataModel.SecretBoxPayType.Gem:
					this.payButton.Setup (secretBox, this.OnSecretBoxClickShortageGem, bright: true);
					break;
				case DataModel.SecretBoxPayType.Ticket:
					this.payButton.Setup (secretBox, this.OnSecretBoxClickShortageTicket, bright: true);
					break;
				case DataModel.SecretBoxPayType.GachaPoint:
					// GPは一種類しかないので権利は考慮しない
					this.payButton.Setup (secretBox, SecretBoxUIHelper.ShowDialogShortagePoint, bright: false);
					break;
			}
		}
	}

	/// <summary>
	/// After the purchase completes, the labels, the owned value and the button are redrawn so that
	/// EnoughValue is checked again.
	/// </summary>
	private void OnSecretBoxClickShortageGem()
	{
		SimpleBuyingDialog.ShowVirtualMoney (
			this.secretBoxResult.SecretBox.PayValue,
			delegate
			{
				UISceneManager.Instance.ResourcesUI.RefreshLabels ();
				// ガチャ回すボタン・飽和GP表示の再描画
				ownValue.Setup (this.secretBoxResult.SecretBox);
				RefreshSecretBoxButton ();
			}
		);
	}

	/// <summary>
	/// ガチャ回すボタンを押した == チケット不足
	/// </summary>
	private void OnSecretBoxClickShortageTicket()
	{
		// With usable tickets left, this acts like pressing the change-ticket button. With none,
		// it shows a used-up dialog whose close resets the pay method to null and redraws.
		if (this.secretBoxResult.SecretBox.GetUsableSecretBoxTickets ().Count > 0)
		{
			// チケットを他使用ボタンを疑似的に押下
			this.changeTicketButton.OnPressChangeTicketButton ();
		}
		else
		{
			UICommonDialog.Show (DMUtility.GetDicMappedString ("GACHA_LIST_SELECT_TICKET_USEUP"),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString ("GACHA_ERROR_CONTINUE_GACHA_SHORTAGE_TICKET_OK"),
				delegate(int index) {
					this.secretBoxResult.SecretBox.SelectPayMethod(null);
					// ガチャ回すボタン・飽和GP表示の再描画
					ownValue.Setup (this.secretBoxResult.SecretBox);
					RefreshSecretBoxButton ();
				}
			);
		}
	}
}
