/*
 * Fills one item row's sprite, name, description, amount-or-price label and gem icon. The three
 * overloads that take an atlas type and category resolve a path with DMUtility.AtlasTypeToPath,
 * load the atlas through LoadAtlasHelper.Get, and forward to the UIAtlas overload. Values they
 * omit are passed as empty strings and false. Every serialized reference is null-checked, so a
 * prefab may leave any of them unassigned.
 */
using UnityEngine;

public class BoostItemCtrl : MonoBehaviour
{
	[SerializeField]
	private UISprite itemImage;

	[SerializeField]
	private UILabel itemNameLabel;
	
	[SerializeField]
	private UILabel itemDescriptionLabel;
	
	[SerializeField]
	private UILabel itemAmountOrPriceLabel;

	/// <summary>
	/// ジェムアイコン
	/// 消耗品使用画面で個数表示の前に置く通貨アイコン
	/// </summary>
	[SerializeField]
	private UISprite itemGemIcon;

	public void Setup(Sisters.AtlasType atlasType, Daughters.CategoryEnum category, string graphic)
	{
		string atlasPath = DMUtility.AtlasTypeToPath (atlasType);
		// The empty amountOrPrice makes the final overload deactivate the amount label, and false
		// hides the gem icon.
		Setup (LoadAtlasHelper.Get (atlasPath, category), graphic, string.Empty, string.Empty, string.Empty, false);
	}

	public void Setup(Sisters.AtlasType atlasType, Daughters.CategoryEnum category, string graphic, string itemName, string itemDescription)
	{
		string atlasPath = DMUtility.AtlasTypeToPath (atlasType);
		Setup (LoadAtlasHelper.Get (atlasPath, category), graphic, itemName, itemDescription, string.Empty, false);
	}

	public void Setup(Sisters.AtlasType atlasType, Daughters.CategoryEnum category, string graphic, string itemName, string itemDescription, string amountOrPrice, bool isShowGemIcon)
	{
		string atlasPath = DMUtility.AtlasTypeToPath (atlasType);
		Setup (LoadAtlasHelper.Get (atlasPath, category), graphic, itemName, itemDescription, amountOrPrice, isShowGemIcon);
	}

	public void Setup(UIAtlas atlas, string graphic, string itemName, string itemDescription, string amountOrPrice, bool isShowGemIcon)
	{
		if (itemImage != null) 
		{
			itemImage.atlas = atlas;
			itemImage.spriteName = graphic;
		}
		
		if (itemNameLabel != null)
		{
			itemNameLabel.text = itemName;
		}
		
		if (itemDescriptionLabel != null)
		{
			itemDescriptionLabel.text = itemDescription;
		}
		
		if (itemAmountOrPriceLabel != null)
		{
			// Active state follows the text: null or empty hides the whole label object, while
			// "120" shows it. The gem icon is switched on its own, so it can show next to a hidden
			// label.
			itemAmountOrPriceLabel.gameObject.SetActive(!string.IsNullOrEmpty(amountOrPrice));
			itemAmountOrPriceLabel.text = amountOrPrice;
		}

		if (itemGemIcon != null)
		{
			itemGemIcon.gameObject.SetActive(isShowGemIcon);
		}
	}
}
