/*
 * Displays one reward band. Setup writes the header and description, spawns one thumbnail per
 * reward under the grid, and lays the grid out. It then sizes the root widget from the
 * description's height and toggles the "you" markers. Cleanup relies on the list Setup built: for
 * each thumbnail it closes the balloon and unspawns the thumbnail. Subclasses can change the
 * marker handling by overriding SetupMyCell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 報酬項目の基底クラス.
/// 報酬を受け取った人数によって項目の色を変えるなど.
/// </summary>
public class RewardCellBase : MonoBehaviour
{
    /// <summary>
    /// Fixed part of the cell height. The description label's height is added to it, so a 40-pixel
    /// description gives 188 + 40 = 228.
    /// </summary>
    private const Int32 CellBaseHeight = 188;
    /// <summary>
    /// Extra bottom space for the last cell only. With the same 40-pixel description, the last cell
    /// is 188 + 40 + 80 = 308.
    /// </summary>
    private const Int32 LastCellSpaceHeight = 80;

    [SerializeField]
    private UISmartGrid rewardGrid;
    
    [SerializeField]
    private Vector2 rewardThumbnailSize ;

    [SerializeField]
    private UIWidget rootWidget;

    [SerializeField]
    private UILabel headerLabel;

    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private GameObject youBG;

    [SerializeField]
    private GameObject youBadge;

    /// <summary>
    /// Thumbnails spawned by the latest Setup, held so Cleanup can release them. Each Setup call
    /// assigns a new list.
    /// </summary>
    private IList<GameObject> rewardThumbnails;

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void Setup(IRewardDataList rewardDataList, bool isLastCell, bool isMy)
    {
        this.headerLabel.text = rewardDataList.HeaderTitle;
        this.descriptionLabel.text = rewardDataList.Description;

        this.rewardThumbnails = new List<GameObject>();

        // サムネイルを作成.
        for (int index = 0; index < rewardDataList.Rewards.Count; ++index)
        {
            GameObject rewardThumbnail = RewardThumbnailCtrl.CreateRewardThumbnail(
                rewardDataList.Rewards[index],
                rewardGrid.transform,
                Daughters.CategoryEnum.PreBattle,
                rewardThumbnailSize,
                rewardGrid.depth,
                CommonBalloonBase.ArrowDirection.Top
            );
            // Each thumbnail is named by its index, so the grid's children are named "0", "1", and
            // so on in reward order.
            rewardThumbnail.name = index.ToString();
            this.rewardThumbnails.Add(rewardThumbnail);
        }
        this.rewardGrid.Reposition();

        if(!isLastCell)
        {
            // 各項目の背景の高さを計算する.
            this.rootWidget.height = RewardCellBase.CellBaseHeight
                                   + this.descriptionLabel.height;
        }
        else
        {
            // 最下位報酬の場合は下側に余白を追加する.
            this.rootWidget.height = RewardCellBase.CellBaseHeight
                                   + this.descriptionLabel.height
                                   + RewardCellBase.LastCellSpaceHeight;
        }

        // Runs after the height is set, so an override sees a fully laid-out cell.
        SetupMyCell(isMy);
    }

    /// <summary>
    /// 後処理.
    /// </summary>
    public void Cleanup()
    {
        foreach(GameObject rewardThumbnail in this.rewardThumbnails)
        {
            RewardThumbnailCtrl rewardThumbnailCtrl = rewardThumbnail.GetComponent<RewardThumbnailCtrl>();
            rewardThumbnailCtrl.CloseBalloon();

            ResourceManager.Unspawn(rewardThumbnail);
        }
        this.rewardThumbnails.Clear();
    }

    /// <summary>
    /// Setup my cell if needed.
    /// </summary>
    /// <param name="isMy">自分のランクを含む項目かどうか.</param>
    protected virtual void SetupMyCell(bool isMy)
    {
        this.youBG.SetActive(isMy);
        this.youBadge.SetActive(isMy);
    }
}
