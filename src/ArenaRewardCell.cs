/*
 * Fills one row of the arena rank-reward list. Setup writes the class name and spawns one
 * thumbnail per reward into the grid. It also joins the reward names into a description, sizes the
 * row from that description, and highlights the row when it matches the player's own class. The
 * spawned thumbnails are kept in a list so that Cleanup can close their balloons and hand them
 * back to ResourceManager.
 */
using System.Collections;
using System.Collections.Generic;

using DataModel;
using UnityEngine;
using Daughters;
using Sisters;

/// <summary>
/// 対人対戦（同時バトル）の順位報酬一覧の各セル。
/// </summary>
public class ArenaRewardCell : MonoBehaviour
{
    /// <summary>
    /// Fixed part of the row height; the description label's height is added on top of it.
    /// </summary>
    private const int CellBaseHeight = 188;

    /// <summary>
    /// Extra bottom space that is added only to the final row of the list.
    /// </summary>
    private const int LastCellSpaceHeight = 80;

    /// <summary>報酬のグリッド。</summary>
    [SerializeField]
    private UISmartGrid rewardGrid;

    /// <summary>報酬画像のサイズ。</summary>
    [SerializeField]
    private Vector2 rewardThumbnailSize;

    /// <summary>各オブジェクトの親となるWidget。</summary>
    [SerializeField]
    private UIWidget rootWidget;

    /// <summary>クラス名のラベル。</summary>
    [SerializeField]
    private UILabel headerLabel;

    /// <summary>報酬内容を説明するラベル。</summary>
    [SerializeField]
    private UILabel descriptionLabel;

    /// <summary>自分の所属クラスの背景。</summary>
    [SerializeField]
    private GameObject youBG;

    /// <summary>自分の所属クラスのバッジ。</summary>
    [SerializeField]
    private GameObject youBadge;

    /// <summary>生成した報酬画像のリスト。</summary>
    private IList<GameObject> rewardThumbnails;

    /// <summary>
    /// 各クラスの報酬セルのセットアップ処理を行う。
    /// </summary>
    /// <param name="arenaClass">対象となるクラスのデータ。</param>
    /// <param name="isLastCell">最後のセルかどうか。</param>
    public void Setup(IArenaClass arenaClass, bool isLastCell)
    {
        // Cleared first because the loop below appends to it; otherwise a second Setup on the same
        // cell would keep the previous class's names.
        descriptionLabel.text = string.Empty;
        headerLabel.text = arenaClass.Name;

        // A fresh list is made on each call, and Cleanup iterates it, so Setup must run before
        // Cleanup.
        rewardThumbnails = new List<GameObject>();

        var rewards = arenaClass.GetRewards();

        for (int i = 0, n = rewards.Count; i < n; i++)
        {
            var go = RewardThumbnailCtrl.CreateRewardThumbnail(
                            rewards[i],
                            rewardGrid.transform,
                            CategoryEnum.PreBattle,
                            rewardThumbnailSize,
                            rewardGrid.depth,
                            CommonBalloonBase.ArrowDirection.Top);

            rewardThumbnails.Add(go);

            // 報酬内容の説明
            if (i == n - 1)
            {
                // Names are comma-joined with no trailing comma, e.g. rewards A, B, C give
                // "A,B,C"; a class with no rewards leaves the label empty.
                descriptionLabel.text += rewards [i].Name;
            }
            else
            {
                descriptionLabel.text += rewards [i].Name + ",";
            }
        }

        rewardGrid.Reposition();

        // cell高さ(報酬説明部分の高さ + 余白分)
        if (!isLastCell)
        {
            // The label height is read after its text is set, e.g. a height of 40 gives 188 + 40 =
            // 228, or 308 for the last row.
            rootWidget.height = CellBaseHeight + descriptionLabel.height;
        }
        else
        {
            // 最後のcellの場合は余白を追加
            rootWidget.height = CellBaseHeight + descriptionLabel.height + LastCellSpaceHeight;
        }


        // 自分のランク帯であるかどうか
        ArenaClassType myType = Model.Instance.D.ArenaBattleService.ArenaInfo.ArenaClassType;
        // The row counts as the player's own when its class type equals the class in the current
        // arena info; the background and the badge are toggled together.
        this.SetupMyArenaClassCell((arenaClass.ClassType == myType));
    }

    /// <summary>
    /// セルのクリア処理
    /// </summary>
    public void Cleanup()
    {
        // 報酬のクリーンナップ
        foreach (var rewardThumbnail in rewardThumbnails)
        {
            // Each balloon is closed before its thumbnail is unspawned.
            rewardThumbnail.GetComponent<RewardThumbnailCtrl>().CloseBalloon();
            ResourceManager.Unspawn(rewardThumbnail);
        }
        rewardThumbnails.Clear();
    }

    /// <summary>
    /// 自分の所属クラスを表示
    /// </summary>
    /// <param name="isMyArenaClass">true:自分のクラス</param>
    private void SetupMyArenaClassCell(bool isMyArenaClass)
    {
        this.youBG.SetActive(isMyArenaClass);
        this.youBadge.SetActive(isMyArenaClass);
    }
}
