/*
 * Fills one row of the hero sell confirmation list, either as a warning line or as a hero's icon,
 * name and price. Each setup method toggles lineContents and warningText so that only one of them
 * is visible.
 */
using UnityEngine;
using DataModel;

public class HeroSellComfirmCell : MonoBehaviour
{
	[SerializeField]
	private GameObject lineContents;
	[SerializeField]
	private UISprite spItem;
	[SerializeField]
	private UILabel lItemName;
	[SerializeField]
	private UILabel lItemAmount;
	[SerializeField]
	private UILabel warningText;


	public void SetupWarningText()
	{
		this.lineContents.SetActive(false);
		this.warningText.enabled = true;
	}
	public void SetupHeroElement(IHero hero)
	{
		this.lineContents.SetActive(true);
		this.warningText.enabled = false;

		this.SetupIcon(hero);
		this.SetupLabel (hero.Name, hero.Price.ToString());
	}

	private void SetupLabel(string itemName, string amountText)
	{
		this.lItemName.text = itemName;
		this.lItemAmount.text = amountText;
	}

	private void SetupIcon(IHero hero)
	{
		// The icon's atlas and sprite are assigned only in the load callback, using the Deck
		// category atlas.
		LoadThumbnailHelper.Load(() => {
			this.spItem.atlas = LoadThumbnailHelper.Get(hero.SpriteName, Daughters.CategoryEnum.Deck);
			this.spItem.spriteName = hero.SpriteName;
		});
	}

}
