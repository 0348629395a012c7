/*
 * Shows a header bar with one currency icon and its amount. The static Show either fills the
 * existing replacement header or adds the ShopPointBar prefab as a new header, requesting the
 * prefab first when it is not already reserved. Refresh rewrites the amount on the current header,
 * and Hide removes it. The last shown item is held in a static field shared by all instances, so
 * CurrentItem reports it until Hide clears it.
 */
using UnityEngine;
using Daughters;

/// <summary>
/// ショップ遷移時に表示するポイントを管理する、
/// </summary>
public class ShopPointBar : MonoBehaviour
{
    /// <summary>
    /// 指定可能なデータ.
    /// </summary>
    public struct AmountViewItem
    {
        /// <summary>
        /// 画像パス.
        /// </summary>
        string atlasPath;

        /// <summary>
        /// スプライト名ーー具体的にいうとstring.IDを入れてください.
        /// ex: titan.crystal.s.
        /// </summary>
        string spriteName;

        /// <summary>
        /// 数.
        /// </summary>
        int amount;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="atlasPath"> 画像パス. </param>
        /// <param name="spriteName"> スプライト名ーー具体的にいうとstring.IDを入れてください. ex: titan.crystal.s. </param>
        /// <param name="amount"> 数. </param>
        public AmountViewItem(string atlasPath, string spriteName, int amount)
        {
            // The struct exposes only getters, so a changed amount needs a new value, as
            // RefreshLabel builds.
            this.atlasPath = atlasPath;
            this.spriteName = spriteName;
            this.amount = amount;
        }

        /// <summary>
        /// 画像パス.
        /// </summary>
        public string AtlasPath
        {
            get { return this.atlasPath; }
        }

        /// <summary>
        /// スプライト名.
        /// </summary>
        public string SpriteName
        {
            get { return this.spriteName; }
        }

        /// <summary>
        /// 数.
        /// </summary>
        public string Amount
        {
            // The amount is handed out as text ready for the label.
            get { return this.amount.ToString(); }
        }
    }

    /// <summary>
    /// アイコンスプライト.
    /// </summary>
    [SerializeField]
    UISprite spIcon;

    /// <summary>
    /// ポイントラベル.
    /// </summary>
    [SerializeField]
    UILabel lPoint;

    /// <summary>
    /// 現在のアイテムです。
    /// </summary>
    static AmountViewItem? currentItem;

    /// <summary>
    /// 現在のアイテム.
    /// </summary>
    public static AmountViewItem? CurrentItem
    {
        get { return currentItem; }
    }

    #region Public

    /// <summary>
    /// ポイントを表示する.
    /// </summary>
    /// <param name="item">SetItemの中身.</param>
    public static void Show(AmountViewItem item)
    {
        // If the prefab is not already held, it is requested synchronously with an OnLevelChange
        // lifetime, so AddHeader below can create it right away.
        if (!ResourceManager.ReserveIfContains("Prefabs/Shop/ShopPointBar", default(LifeTimeEnum?)))
        {
            ResourceManager.AddLoadRequest("Prefabs/Shop/ShopPointBar", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
        }
        // An existing replacement header is reused rather than adding a second bar.
        var replacementHeaderObj = UISceneManager.Instance.ResourcesUI.GetReplacementHeader();
        if (replacementHeaderObj == null)
        {
            UISceneManager.Instance.ResourcesUI.AddHeader<ShopPointBar>("Prefabs/Shop/ShopPointBar").Setup(item);
        }
        else
        {
            var pointBar = replacementHeaderObj.GetComponent<ShopPointBar>();
            pointBar.Setup(item);
        }
    }

    /// <summary>
    /// PointBarを消す.
    /// </summary>
    public static void Hide(bool instant = false)
    {
        // Cleared before removing the header so CurrentItem is null once the bar is hidden.
        currentItem = null;
        UISceneManager.Instance.ResourcesUI.RemoveHeader(instant);
    }

    /// <summary>
    /// ラベルを更新する.
    /// </summary>
    /// <param name="amount">更新する数.</param>
    public static void Refresh(int amount)
    {
        // Nothing is refreshed when there is no header, or when the header carries no
        // ShopPointBar.
        var replacementHeaderObj = UISceneManager.Instance.ResourcesUI.GetReplacementHeader();
        if (replacementHeaderObj == null)
        {
            return;
        }

        var pointBar = replacementHeaderObj.GetComponent<ShopPointBar>();
        if (pointBar == null)
        {
            return;
        }

        pointBar.RefreshLabel(amount);
    }

    /// <summary>
    /// セットアップ処理です。
    /// </summary>
    /// <param name="item">アイテム.</param>
    public void Setup(AmountViewItem item)
    {
        // The icon is set once the atlas loads, while the amount and currentItem are set
        // immediately.
        LoadAtlasHelper.Load(item.AtlasPath, () =>
        {
            this.spIcon.atlas = LoadAtlasHelper.Get(item.AtlasPath, CategoryEnum.Shop);
            this.spIcon.spriteName = item.SpriteName;
        });
        lPoint.text = item.Amount;
        currentItem = item;
    }

    /// <summary>
    /// ラベルを更新する.
    /// </summary>
    /// <param name="amount">更新する数.</param>
    public void RefreshLabel(int amount)
    {
        if (currentItem != null)
        {
            // currentItem is rebuilt with the new amount and the same icon so CurrentItem matches
            // the label; if nothing was shown, only the label changes.
            currentItem = new AmountViewItem(currentItem.Value.AtlasPath, currentItem.Value.SpriteName, amount);
        }
        lPoint.text = amount.ToString();
    }

    #endregion
}
