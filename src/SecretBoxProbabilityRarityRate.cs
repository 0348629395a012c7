/*
 * Shows a rarity mark and that rarity's rate, formatted with default number settings and put into
 * a localized template.
 */
using UnityEngine;

public class SecretBoxProbabilityRarityRate : MonoBehaviour
{
	[SerializeField] private HeroRaritySimple rarityMarks;

	[SerializeField] private UILabel rateLabel;

	public void Setup (int rarity, double rate)
	{
		rarityMarks.SetRarity (rarity);
		rateLabel.text = string.Format (DMUtility.GetDicMappedString ("GACHA_PROBABILLITY_PURVEY_RATE"),
			DMUtility.UINumberFormatter (rate)
		);
	}
}
