/*
 * Sets the lineup explanation text from the box type. Premium, Special and Normal each map to
 * their own dictionary string.
 */
using UnityEngine;

public class SecretBoxProbabilityMessage : MonoBehaviour
{
	[SerializeField] private UILabel messageLabel;

	public void Setup (DataModel.SecretBoxType type)
	{
		switch (type)
		{
			case DataModel.SecretBoxType.Premium:
				messageLabel.text = DMUtility.GetDicMappedString ("GACHA_LIST_LINEUP_PREMIUM_DES");//プレミアムレア君主から排出の説明
				break;
			case DataModel.SecretBoxType.Special:
				messageLabel.text = DMUtility.GetDicMappedString ("GACHA_LIST_LINEUP_SPECIAL_DES");//覚醒君主から排出の説明
				break;
			case DataModel.SecretBoxType.Normal:
				messageLabel.text = DMUtility.GetDicMappedString ("GACHA_LIST_LINEUP_NORMAL_DES");//全君主から排出の説明
				break;
			// Any other type clears the label, so text from an earlier Setup does not stay on
			// screen.
			default:
				messageLabel.text = string.Empty;
				break;
		}
	}
}
