/*
 * Shows a rarity mark and a localized hero count for that rarity. It then sizes the row from a
 * base height, adding a top margin when asked.
 */
using UnityEngine;

public class SecretBoxProbabilityNumHero : MonoBehaviour
{
    [SerializeField] private HeroRaritySimple rarityMarks;

    [SerializeField] private UILabel numHeroLabel;

	[SerializeField] private int basicHeight;

	[SerializeField] private int marginTop;

    public void Setup(int rarity, int numHero, bool isEnableMargin = false)
    {
        this.rarityMarks.SetRarity(rarity);
		this.numHeroLabel.text = string.Format(DMUtility.GetDicMappedString("GACHA_GET_HERO_LIST_REALITY"), numHero);
		// 高さ調整
		int height = this.basicHeight;
		if (isEnableMargin)
		{
			height += this.marginTop;
		}
		// Needs a UIWidget on the same GameObject. For example, a base of 40 with a margin of 10
		// gives 50.
		this.GetComponent<UIWidget>().height = height;
    }
}
