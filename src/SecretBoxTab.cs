/*
 * Drives one gacha tab button. Setup binds an ISecretBox and a click callback, picks the tab's
 * sprite pair and localized title from the box type, and decides whether a countdown is shown.
 * Selected swaps between those sprites and font colors, so Setup must run before Selected is set.
 * RefreshBadge shows a playable count from tickets or points, and Update ticks the countdown every
 * frame until it reaches zero.
 */
using UnityEngine;
using System;
using DataModel;

public class SecretBoxTab : MonoBehaviour
{
	[SerializeField]
	UIButtonAOE button;
	[SerializeField]
	UISprite sprite;
	[SerializeField]
	UILabelAOE label;
	[SerializeField]
	UILabel remainingLabel;
	[SerializeField]
	UISprite remainingBgSprite;
	[SerializeField]
	GameObject playableArea;
	[SerializeField]
	UISprite gachaTypeIcon;
	[SerializeField]
	BadgeCtrl playableCountBadge;

	string selectedSpriteName;
	string notSelectedSpriteName;
    UILabelAOE.FontColorType selectedFontColor = UILabelAOE.FontColorType.DarkBrown;
    UILabelAOE.FontColorType notSelectedFontColor;
	bool visibleRemaining;

	Action<ISecretBox> onTabClick;

	public ISecretBox SecretBox { get; private set; }

	/// <summary>
	/// Selection is stored as the button being disabled, so a selected tab cannot be clicked again;
	/// the getter reads that state back.
	/// </summary>
	public bool Selected 
	{
		get { return button.isEnabled == false; }
		set
		{
			button.isEnabled = !value;
			if (value == true)
			{
				sprite.spriteName = selectedSpriteName;					
                label.FontColor = selectedFontColor;
			}
			else
			{
				sprite.spriteName = notSelectedSpriteName;
				label.FontColor = notSelectedFontColor;
			}
		}
	}

	public void Setup(ISecretBox secretBox, Action<ISecretBox> onTabClick, int typeIndex = 0)
	{
		SecretBox = secretBox;
		this.onTabClick = onTabClick;

		// A type outside these three cases leaves both sprite names unset and the label text
		// unchanged.
		switch (secretBox.Type)
		{
		case SecretBoxType.Premium:					
			notSelectedSpriteName = "btn-tab-gacha-premium";
			selectedSpriteName = "btn-tab-gacha-premium-selected";
			label.Label.text = DMUtility.GetDicMappedString("GACHA_LIST_PREMIUM_GACHA");

			break;
		case SecretBoxType.Normal:					
			notSelectedSpriteName = "btn-tab-gacha-nomal";
			selectedSpriteName = "btn-tab-gacha-nomal-selected";
			label.Label.text = DMUtility.GetDicMappedString("GACHA_LIST_NOMAL_GACHA");
			break;
		case SecretBoxType.Special:					
			notSelectedSpriteName = "btn-tab-gacha-special";
			selectedSpriteName = "btn-tab-gacha-special-selected";
			// A typeIndex of 1 picks the second special title; any other value, including the
			// default 0, picks the first.
			if (typeIndex == 1){
				label.Label.text = DMUtility.GetDicMappedString("GACHA_LIST_SPECIAL_GACHA2");
			}else{
				label.Label.text = DMUtility.GetDicMappedString("GACHA_LIST_SPECIAL_GACHA");
			}
			break;
		}

		visibleRemaining = SecretBoxUIHelper.VisibleRemainingTime(secretBox);
		remainingLabel.enabled = visibleRemaining;
		remainingBgSprite.enabled = visibleRemaining;

		RefreshBadge();
	}

	public void OnTabClick()
	{
		if (onTabClick != null)
			onTabClick(SecretBox);
	}

	public void RefreshBadge()
	{
		// The badge is hidden first, so a box with nothing playable shows none; the PayValue check
		// below also keeps the later division from dividing by zero.
		playableArea.SetActive(false);

		if (SecretBox.PayValue == 0)
			return;

		var payType = SecretBox.PayType;
		if (payType == SecretBoxPayType.Gem || payType == SecretBoxPayType.Ticket)
		{
			var tickets = SecretBox.GetUsableSecretBoxTickets();

			int amount = 0;
			foreach (var tick in tickets)
				amount += tick.Amount;

			if (amount > 0)
			{
				gachaTypeIcon.spriteName = "icon-ticket";
				playableCountBadge.Value = amount;
				playableArea.SetActive(true);
			}
		}
		else if (payType == SecretBoxPayType.GachaPoint)
		{
			// This is integer division: with OwnValue 250 and PayValue 100, the badge shows 2.
			var playableCount = SecretBox.OwnValue / SecretBox.PayValue;
			if (playableCount > 0)
			{
				gachaTypeIcon.spriteName = "icon-point-social";
				playableCountBadge.Value = playableCount;
				playableArea.SetActive(true);
			}
		}
	}

	void Update()
	{
		if (!visibleRemaining)
			return;

		long seconds = SecretBox.RemainingSeconds;
		remainingLabel.text = TimeFormat.RemainTime(seconds);
		// Once a read returns zero or less, the flag clears, so the label keeps its last text and
		// later frames skip the update.
		visibleRemaining &= (seconds > 0);
	}
}
