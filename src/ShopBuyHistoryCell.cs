/*
 * Fills one purchase-log row with the item thumbnail, name, cost with its currency icon, and
 * purchase time. The thumbnail's atlas loads through a callback, so the thumbnail may appear after
 * the text fields are already set.
 */
using System.Collections.Generic;
using UnityEngine;

using DataModel;

public class ShopBuyHistoryCell : MonoBehaviour {
                
    [SerializeField]
    UISprite  thumbnail;

    [SerializeField]
    UILabel   itemNameLabel;         

    [SerializeField]
    UILabel   costLabel;

    [SerializeField]
    UISprite  costIcon;

    [SerializeField]
    UILabel   date;    

    public void Setup(IShopBuyingLog log) {

        string atlasPath = DMUtility.AtlasTypeToPath(log.AtlasType);
        
        LoadAtlasHelper.Load(atlasPath, delegate {
            thumbnail.atlas = LoadAtlasHelper.Get(atlasPath, Daughters.CategoryEnum.Shop);
            thumbnail.spriteName = log.Graphic;
        });
        
        itemNameLabel.text = log.Name;
        
        costLabel.text = "" + log.Cost;
        costIcon.spriteName = DMUtility.CostTypeToSprite(log.CostType);

        // Runs before the anchors are built, so costIcon.width is the sprite's natural size when
        // it is used as the right anchor's offset.
        costIcon.MakePixelPerfect();
        
        var anchors = new List<NGUIToolsAOE.AnchorSetting>() {
            new NGUIToolsAOE.AnchorSetting(costIcon.transform.parent, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Left, costIcon.width ),
            new NGUIToolsAOE.AnchorSetting(costIcon.transform.parent, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0 ),
        };
        
        NGUIToolsAOE.SetAnchors(costIcon.GetComponent<UIWidget>(), anchors);


        // The stored purchase time is wrapped in LocalDateTime before it is formatted for display.
        date.text = new LocalDateTime(log.BoughtTime).ToString();
    }
}
