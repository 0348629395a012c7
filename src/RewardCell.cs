/*
 * One row of the unclaimed-rewards or received-rewards list. Setup fills the labels from a reward
 * element and picks an icon atlas by element type. It then shows either the remaining period or
 * the received time, depending on the owning RewardList's mode. Hero and building icons are
 * assigned in load callbacks, so their sprites can appear after Setup has returned. Clicking the
 * row forwards the stored reward ID to the list, which claims it.
 */
using System.Collections;
using UnityEngine;


public class RewardCell : MonoBehaviour
{
    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel count;

    [SerializeField]
    private UILabel description;

    [SerializeField]
    private UILabel claimUnclaimed;

    [SerializeField]
    private UILabel timeField;

    [SerializeField]
    private GameObject timerIcon;

    [SerializeField]
    private GameObject expires;

    [SerializeField]
    private GameObject received;

    [SerializeField]
    private UIAtlas itemAtlas;

    [SerializeField]
    private UIAtlas emblemAtlas;

    [SerializeField]
    private UIWidget widget;
    public UIWidget ThisWidget { get { return widget; } }

    [SerializeField]
    private UISmartGrid grid;

    /// <summary>
    /// The owning list, used to read its mode and to forward clicks. It is assigned only in Setup,
    /// so Setup must run before OnClick.
    /// </summary>
    private RewardList list;
    private long dataId;

    /// <summary>
    /// Which atlas source supplies the icon. NA is returned for unmapped element types, and Setup
    /// then leaves the icon as it was.
    /// </summary>
    private enum GameElementAtlas
    {
        Item,
        Building,
        Emblem,
        Hero,
        NA

    }

    public void Setup(RewardList list, DataModel.IRewardElement datum)
    {
        this.list = list;
        this.dataId = datum.ID;

        nameLabel.text = datum.Name;
        description.text = datum.Description;
        // The description shows in log mode or when the element can still be claimed. Otherwise
        // the claimUnclaimed label takes its place.
        if (list.mode == RewardList.Mode.Log || datum.IsPossibleToClaime)
        {
            description.gameObject.SetActive(true);
            this.claimUnclaimed.gameObject.SetActive(false);
        }
        else
        {
            description.gameObject.SetActive(false);
            this.claimUnclaimed.gameObject.SetActive(true);
        }

        switch (GetSpriteAtlas(datum.GameElementType))
        {
            case GameElementAtlas.Item:
                {
                    icon.atlas = itemAtlas;
                    icon.spriteName = datum.Graphic;
                    break;
                }
            case GameElementAtlas.Hero:
                {
                    // Hero icons come from the thumbnail helper's atlases, so the atlas and sprite
                    // are set inside the load callback rather than straight away.
                    LoadThumbnailHelper.Load(delegate {
                        icon.atlas = LoadThumbnailHelper.Get(datum.Graphic, Daughters.CategoryEnum.Reward);
                        icon.spriteName = datum.Graphic;
                    }, false, false);
                }
                break;
            case GameElementAtlas.Emblem:
                {
                    icon.atlas = emblemAtlas;
                    icon.spriteName = datum.Graphic;
                    break;
                }
            case GameElementAtlas.Building:
                {
                    // The bundle path is derived from the element's ID, and the atlas is read from
                    // that same path once the load callback fires.
                    string path = DMUtility.GetRewardBuildingBundlePath(datum.ElementId);
                    LoadAtlasHelper.Load(path,delegate{
                        icon.atlas = LoadAtlasHelper.Get(path, Daughters.CategoryEnum.Reward);
                        icon.spriteName = datum.Graphic;
                    });
                    break;
                }
            
            default:
                break;
        }


        // Titles show no amount. Every other type shows it as "x 5" for an amount of 5.
        if (datum.GameElementType != Sisters.GameElementType.person_title)
        {
            count.text = string.Format("x {0}", datum.Amount);
            count.gameObject.SetActive(true);
        }
        else
        {
            count.gameObject.SetActive(false);
        }

        // In unclaimed mode, rewards with no time limit hide the timer and expiry markers and
        // clear the time text. The others show the remaining period as formatted by TimeFormat.
        // Any other mode, None included, takes the log branch, which shows the received time as a
        // local date-time.
        if (list.mode == RewardList.Mode.Unclaimed)//unclaimmed
        {
            if (datum.IsIndefinitePeriod)
            {
                timerIcon.SetActive(false);
                expires.SetActive(false);
                timeField.text = string.Empty;   
            }
            else
            {
                timerIcon.SetActive(true);
                expires.SetActive(true);
                timeField.text = TimeFormat.RemainTime(datum.Period);   
            }
            received.SetActive(false);
        }
        else // log
        {
            timerIcon.SetActive(true);
            expires.SetActive(false);
            received.SetActive(true);
            timeField.text = new LocalDateTime(datum.ReceivedTime).ToString();
        }
        #region WORKAROUND for NGUI issue
        // Hands the reposition coroutine to the game's launcher instead of laying out the grid
        // during Setup.
        Game.Instance.Launcher.Launch(WaitReposition());
        #endregion
        // for some strange reason this doesn't work the first time without wait for update, thanks.
    }

    /// <summary>
    /// Resource types, items, shop packs, alliance points and titles all use the item atlas.
    /// Buildings, heroes and alliance emblems each have their own source. Any unlisted type logs a
    /// warning and yields NA.
    /// </summary>
    private GameElementAtlas GetSpriteAtlas(Sisters.GameElementType elementType)
    {
        switch (elementType)
        {
            case Sisters.GameElementType.food:
            case Sisters.GameElementType.gold:
            case Sisters.GameElementType.wood:
            case Sisters.GameElementType.stone:
            case Sisters.GameElementType.social_point:
            case Sisters.GameElementType.money:
            case Sisters.GameElementType.civilization_point:
            case Sisters.GameElementType.proof_point:
            case Sisters.GameElementType.item:
                return GameElementAtlas.Item;
            case Sisters.GameElementType.building:
                return GameElementAtlas.Building;
            case Sisters.GameElementType.hero:
                return GameElementAtlas.Hero;
            case Sisters.GameElementType.shop_pack:
                return GameElementAtlas.Item;
            case Sisters.GameElementType.alliance_emblem:
                return GameElementAtlas.Emblem;
            case Sisters.GameElementType.alliance_point:
            case Sisters.GameElementType.person_title:
                return GameElementAtlas.Item;
        }
        Debug.LogWarning("unmapped sprite/atlas requested");
        return GameElementAtlas.NA;
    }

    #region WORKAROUND for NGUI issue
    /// <summary>
    /// Defers the grid's Reposition until after one fixed-update step.
    /// </summary>
    private IEnumerator WaitReposition()
    {
        yield return new WaitForFixedUpdate();  // Bugfix - Reward cells should not get cut off
        grid.Reposition();
    }
    #endregion

    /// <summary>
    /// Only unclaimed rows can be claimed. ReceiveReward also rejects the request outside unclaimed
    /// mode or while a response is pending.
    /// </summary>
    private void OnClick()
    {
        if (list.mode != RewardList.Mode.Unclaimed)
        {
            return;
        }

        list.ReceiveReward(dataId);
  
    }
}
