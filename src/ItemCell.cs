using System;
using Daughters;
using DataModel;
using UnityEngine;

/// <summary>
/// One owned item in the item list (prefab Prefabs/ItemList/ItemCell): thumbnail, name and amount.
/// A tap hands the cell's index to the list, so coming back restores the position, and opens the
/// item's detail dialog.
/// </summary>
public class ItemCell : MonoBehaviour
{
	[SerializeField]
	private UISprite thumbnailSprite;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel amountLabel;

	private IMyItemBase item;
	private int index;
	private Action<int> onDetail;

	public void Setup(IMyItemBase item, int index, Action<int> onDetail)
	{
		this.item = item;
		this.index = index;
		this.onDetail = onDetail;
		nameLabel.text = item.Name;
		amountLabel.text = item.Amount.ToString();
		// Building items take their thumbnail from the building bundle of the player's current
		// civilization and age, as in the detail dialog; other items from their item atlas.
		var buildingItem = item as IMyBuildingItem;
		if (buildingItem != null)
		{
			var civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
			string bundleName = DMUtility.GetBuildingAssetBundleName(buildingItem.Building.BuildingClassID, civ.Age, civ.CivilizationID);
			string atlasName = DMUtility.GetBuildingAtlasName(buildingItem.Building.BuildingClassID, civ.Age, civ.CivilizationID);
			ResourceManager.AddLoadRequest<GameObject>(string.Format("{0}|{1}", bundleName, atlasName),
				PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
				(type, name) =>
				{
					// A reused cell may show another item by the time the atlas arrives.
					if (this.item != buildingItem) return;
					thumbnailSprite.atlas = ResourceManager.Get<GameObject>(name).GetComponent<UIAtlas>();
					thumbnailSprite.spriteName = DMUtility.GetBuildingGraphic(buildingItem.Building.BuildingClassID, civ.Age, civ.CivilizationID);
				});
		}
		else
		{
			string atlasPath = DMUtility.AtlasTypeToPath(((IMyItem)item).Atlas);
			LoadAtlasHelper.Load(atlasPath, () =>
			{
				if (this.item != item) return;
				thumbnailSprite.atlas = LoadAtlasHelper.Get(atlasPath, CategoryEnum.Item);
				thumbnailSprite.spriteName = item.Graphic;
			});
		}
	}

	public void OnCellClick()
	{
		if (onDetail != null)
		{
			onDetail(index);
		}
		DetailDialog.ShowItem(item);
	}
}
