/*
 * Shows how much of the box's payment currency the player owns: the amount goes in the value
 * label, and the title and icon are chosen by pay type. A ticket box with a specific pay item
 * shows that item's thumbnail in itemIcon, while the other handled cases use a fixed sprite in
 * icon, so exactly one of the two is active. A pay type outside the three cases leaves the title
 * and icons as they were.
 */
using UnityEngine;

using DataModel;

// 所持数量表示
public class SecretBoxOwnValue : MonoBehaviour
{
	[SerializeField]
	private UITable table;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UISprite itemIcon;

	[SerializeField]
	private UILabel valueLabel;

	public void Setup(ISecretBox secretBox)
	{
		valueLabel.text = secretBox.OwnValue.ToString();

		switch (secretBox.PayType)
		{
			case SecretBoxPayType.Gem:
				{
					titleLabel.text = DMUtility.GetDicMappedString("GACHA_LIST_GEM_NUMBER");
					icon.spriteName = "icon-gem";
					icon.gameObject.SetActive(true);
					itemIcon.gameObject.SetActive(false);
				}
				break;
			case SecretBoxPayType.Ticket:
				{
					titleLabel.text = DMUtility.GetDicMappedString("GACHA_LIST_TICKET_NUMBER");

					// Without a specific pay item a ticket box falls back to the generic ticket
					// sprite.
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
					titleLabel.text = DMUtility.GetDicMappedString("GACHA_LIST_GACHA_POINT_NUMBER");
					icon.spriteName = "icon-point-social";
					icon.gameObject.SetActive(true);
					itemIcon.gameObject.SetActive(false);
				}
				break;
		}

		// The table is optional; when present it is flagged to lay out again after the content
		// changes.
		if (table != null)
		{
			table.repositionNow = true;
		}
	}
}
