/*
 * Renders one row of the reward receipt list: either the warning text alone, or an icon, name and
 * amount for a reward. For a reward row, the icon atlas is chosen by element type. Building and
 * hero icons are set in a load callback, while the other types are set at once. The row height and
 * content offset are picked from the printed height of the name label, so a tall name gets a
 * taller row.
 */
using UnityEngine;

using DataModel;

public class RewardReceiptLine : MonoBehaviour
{
    [SerializeField]
    GameObject lineContents;

    [SerializeField]
    UISprite iconSprite;

    [SerializeField]
    UIAtlas itemAtlas;

    [SerializeField]
    UIAtlas emblemAtlas;

    [SerializeField]
    UILabel itemName;

    [SerializeField]
    UILabel itemAmount;

    [SerializeField]
    UILabel warningText;

    [SerializeField]
    UIWidget widget;
    public UIWidget ThisWidget
    {
        get { return widget; }
    }
    /// <summary>
    /// A printed name height above this threshold selects the multi-line height and offset.
    /// </summary>
    const float SingleLineHeightLimit = 42.0f;
    const int MultiLineHeight = 80;
    const float MultiLineOffset = 15.0f;

    const int SingleLineHeight = 64;
    const float SingleLineOffset = 4.0f;

    public void SetupWarningText()
    {
        lineContents.SetActive(false);
        warningText.enabled = true;
    }

    public void SetupRewardElement(IRewardElement reward)
    {
        lineContents.SetActive(true);
        warningText.enabled = false;
        SetupIcon(reward);
        SetupLabel(reward.Name, reward.Amount);
    }

    void SetupLabel(string name, int amount)
    {
        itemName.text = name;
        itemAmount.text = string.Format("x {0}", amount);

        // For example, a name printed 50 units tall exceeds 42, so the row becomes 80 high with
        // its contents raised by 15. A name 30 units tall keeps a height of 64 and an offset of 4.
        float linePrintedHeight = itemName.printedSize.y;
        if (linePrintedHeight > SingleLineHeightLimit)
        {
            widget.height = MultiLineHeight;
            lineContents.transform.localPosition = Vector3.up * MultiLineOffset;
        }
        else
        {
            widget.height = SingleLineHeight;
            lineContents.transform.localPosition = Vector3.up * SingleLineOffset;
        }
    }

    void SetupIcon(IRewardElement reward)
    {
        if (reward.GameElementType == Sisters.GameElementType.building)
        {
            var iconPath = DMUtility.GetRewardBuildingBundlePath(reward.ElementId);
            // The atlas and sprite are assigned only when loading completes, so the icon keeps its
            // previous look until then.
            LoadAtlasHelper.Load(iconPath, () =>
            {
                iconSprite.atlas = LoadAtlasHelper.Get(iconPath, Daughters.CategoryEnum.Reward);
                iconSprite.spriteName = reward.Graphic;
            });
        }
        else if (reward.GameElementType == Sisters.GameElementType.hero)
        {
            LoadThumbnailHelper.Load(() =>
            {
                iconSprite.atlas =
                    LoadThumbnailHelper.Get(reward.Graphic, Daughters.CategoryEnum.Reward);
                iconSprite.spriteName = reward.Graphic;
            }, false, false);
        }
        else if (reward.GameElementType == Sisters.GameElementType.alliance_emblem)
        {
            iconSprite.atlas = emblemAtlas;
            iconSprite.spriteName = reward.Graphic;
        }
        else
        {
            // Any type not matched above uses the serialized item atlas.
            iconSprite.atlas = itemAtlas;
            iconSprite.spriteName = reward.Graphic;
        }
    }
}
