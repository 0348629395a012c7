/*
 * Pay button for a secret box. It shows the price, shows a discount label when a discount applies,
 * picks a button sprite and currency icon by pay type, and relays clicks to the callback stored by
 * Setup. Setup can be called again to refresh the button, and each call replaces the callback.
 */
using UnityEngine;
using System;

using DataModel;

public class SecretBoxPayButton : MonoBehaviour
{
	[SerializeField]
	private UIButtonAOE button;

	[SerializeField]
	private UITable table;

	[SerializeField]
	private UISprite buttonSprite;

	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UISprite itemIcon;

	[SerializeField]
	private UILabelAOE payValueLabel;
	
	[SerializeField]
	private UILabelAOE discountValueLabel;

	[SerializeField]
	private UILabelAOE.FontColorType defaultFontColor;

	[SerializeField]
	private UILabelAOE.FontColorType discountFontColor;

	private Action onClickCallback;

	public void Setup(ISecretBox secretBox, Action onClickCallback, bool bright = true)
	{
		payValueLabel.Label.text = secretBox.PayValue.ToString();

		this.onClickCallback = onClickCallback;
		
		// Any rate above zero recolors the price with discountFontColor and shows the formatted
		// rate; zero or less hides the discount label and restores the default color.
		if (secretBox.DiscountRate > 0)
		{
			payValueLabel.FontColor = discountFontColor;
			discountValueLabel.Label.text = string.Format(DMUtility.GetDicMappedString("GACHA_LIST_DISCOUNT_RATE"), secretBox.DiscountRate);
			discountValueLabel.Label.enabled = true;
		}
		else
		{
			payValueLabel.FontColor = defaultFontColor;
			discountValueLabel.Label.enabled = false;
		}


		switch (secretBox.PayType)
		{
			case SecretBoxPayType.Gem:
				{
					// Gem and Ticket use the rich button sprite, and GachaPoint uses the simple
					// one.
					buttonSprite.spriteName = "btn-square-rich";
					icon.spriteName = "icon-gem";
					icon.gameObject.SetActive(true);
					itemIcon.gameObject.SetActive(false);
				}
				break;
			case SecretBoxPayType.Ticket:
				{
					buttonSprite.spriteName = "btn-square-rich";
					// A ticket box with a specific pay item shows that item's thumbnail; otherwise
					// it shows the generic ticket icon.
					if (secretBox.PayItem == null)
					{
						icon.spriteName = "icon-ticket";
						icon.gameObject.SetActive(true);
						itemIcon.gameObject.SetActive(false);
					}
					else
					{
						itemIcon.spriteName = secretBox.PayItem.ThumbnailGraphic;
						icon.gameObject.SetActive(false);
						itemIcon.gameObject.SetActive(true);
					}
				}
				break;
			case SecretBoxPayType.GachaPoint:
				{
					buttonSprite.spriteName = "btn-square-simple";
					icon.spriteName = "icon-point-social";
					icon.gameObject.SetActive(true);
					itemIcon.gameObject.SetActive(false);
				}
				break;
		}

		// bright only sets the button's visual state; it does not change which callback is stored.
		button.bright = bright;

		// Unlike the owned-value display, this requires the table to be assigned.
		TableReposition();
	}

	public void TableReposition()
	{
		table.repositionNow = true;
	}

	public void OnButtonClick()
	{
		// With a null callback a click does nothing.
		if (onClickCallback != null)
		{
			onClickCallback();
		}
	}

	public UIButtonAOE GetTarget()
	{
		return button;
	}
}
