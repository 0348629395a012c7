/*
 * Shows an owned item in the detail dialog. Setup stores the item, loads the thumbnail atlas by
 * item kind, sets the title key, name, description and count, and shows the build button only for
 * building items. OnBuildClick asks for confirmation; on the positive answer it closes screens
 * back to the root and starts construction with the stored item.
 */
using Daughters;
using DataModel;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテム詳細
/// </summary>
public class ItemDetailItem : DetailDialogItem
{
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UIButtonAOE btnBuild;

    /// <summary>
    /// Item shown by the last Setup; OnBuildClick reads it.
    /// </summary>
    private IMyItemBase item;

    public void Setup(IMyItemBase myItem)
    {
        item = myItem;
        if (myItem is IMyBuildingItem)
        {
            var myBuildingItem = myItem as IMyBuildingItem;
            // Building thumbnails depend on the player's current civilization and age, which are
            // captured here for use in the load callback.
            var civ = Model.Instance.D.City.PlayerCivilization.CurrentCivilization;
            string bundleName = DMUtility.GetBuildingAssetBundleName(myBuildingItem.Building.BuildingClassID, civ.Age, civ.CivilizationID);
            string atlasName = DMUtility.GetBuildingAtlasName(myBuildingItem.Building.BuildingClassID, civ.Age, civ.CivilizationID);
            // Bundle and atlas names are joined with a pipe into one asynchronous request key, so
            // the thumbnail may be filled only after Setup returns.
            ResourceManager.AddLoadRequest<GameObject>(string.Format("{0}|{1}", bundleName, atlasName),
                PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
                (type, name) => {
                    var o = ResourceManager.Get<GameObject>(name);
                    thumbnailSprite.atlas = o.GetComponent<UIAtlas>();
                    thumbnailSprite.spriteName = DMUtility.GetBuildingGraphic(myBuildingItem.Building.BuildingClassID, civ.Age, civ.CivilizationID);
                });
        }
        else
        {
            // Other items are read as IMyItem: the atlas comes from the item's Atlas type and the
            // sprite from its Graphic.
            var mItem = item as IMyItem;
            string atlasPath = DMUtility.AtlasTypeToPath(mItem.Atlas);
            LoadAtlasHelper.Load(atlasPath,
                () => {
                    thumbnailSprite.atlas = LoadAtlasHelper.Get(atlasPath, CategoryEnum.Item);
                    thumbnailSprite.spriteName = item.Graphic;
                });
        }

        this.HeadTitle = "ITEM_DETAIL_TITLE";
        titleLabel.text = myItem.Name;
        descriptionLabel.text = myItem.Description;
        this.btnBuild.gameObject.SetActive(myItem is IMyBuildingItem);

        // The maximum is shown, so an amount above AmountLimit reads as the limit followed by a
        // plus sign.
        this.SetCountLabel(item.Amount, item.AmountLimit);
    }

    /// <summary>
    /// 建設ボタンタップ処理
    /// </summary>
    public void OnBuildClick()
    {
        if(item is IMyBuildingItem)
        {
            var message = Model.Instance.D.UIDicMapping.Get("CITY_DIALOG_BUILDING_ITEM_BUILD_DES");
            UICommonDialog.Show(
                message,
                UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
                (t) => {
                    if (t == UICommonDialog.ButtonType.Positive)
                    {
                        // Screens are cleared back to the root before construction starts.
                        UISceneManager.Instance.RemoveUntilRoot();
                        var bItem = item as IMyBuildingItem;
                        Home.HomeCtrl.Instance.OnConstructionCallback(new List<object>(){bItem});
                    }
                }
            );
        }
    }

}
