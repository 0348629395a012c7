/*
 * Confirms a purchase of virtual merchandise in a strong dialog. Setup stores the item, creates a
 * ShopBuyingProtcol with the caller's preview cost and fills the dialog through Init. Init writes
 * one or two content rows, the cost and the player's balance in the same currency, and titles and
 * button texts chosen by cost type. Buy and cancel both only remove the screen and record the
 * choice in isBuy. The protocol's Buy or Dispose runs later in OnUnspawn, so the purchase starts
 * only after the dialog has closed.
 */
using UnityEngine;
using System.Collections.Generic;
using Sisters;
using System;
using Daughters;

/// <summary>
/// ショップの購入に時に表示するダイアログ.
/// </summary>
public class ShopPurchaseDialog : UISceneNode
{
    /// <summary>
    /// サムネイルスプライト.
    /// </summary>
    [SerializeField]
    UISprite thumbnailSprite;

    /// <summary>
    /// タイトルのテキスト.
    /// </summary>
    [SerializeField]
    UILabel titleLabel;

    /// <summary>
    /// コンテンツの名前表示部分テキスト.
    /// </summary>
    [SerializeField]
    UILabel contentNameLabel1;

    /// <summary>
    /// コンテンツの数表示部分テキスト.
    /// </summary>
    [SerializeField]
    UILabel contentValueLabel1;

    /// <summary>
    /// コンテンツの線
    /// </summary>
    [SerializeField]
    GameObject contentBottomLine1;

    /// <summary>
    /// コンテンツの2行目.
    /// </summary>
    [SerializeField]
    GameObject contentContainer2;

    /// <summary>
    /// コンテンツの名前表示部分テキスト（2行目）.
    /// </summary>
    [SerializeField]
    UILabel contentNameLabel2;

    /// <summary>
    /// コンテンツの数表示部分テキスト（2行目）.
    /// </summary>
    [SerializeField]
    UILabel contentValueLabel2;

    /// <summary>
    /// コンテンツの線（2行目）
    /// </summary>
    [SerializeField]
    GameObject contentBottomLine2;

    /// <summary>
    /// 購入した時のコストタイプのスプライト
    /// </summary>
    [SerializeField]
    UISprite costValueSprite;

    /// <summary>
    /// 購入した時のコスト
    /// </summary>
    [SerializeField]
    UILabel costValueLabel;

    /// <summary>
    /// 現在のコストタイプのスプライト
    /// </summary>
    [SerializeField]
    UISprite currentValueSprite;

    /// <summary>
    /// 現在のコスト
    /// </summary>
    [SerializeField]
    UILabel currentValueLabel;

    /// <summary>
    /// コストのタイトルラベル
    /// </summary>
    [SerializeField]
    UILabel costTitleLavel;

    /// <summary>
    /// いまもってるラベル
    /// </summary>
    [SerializeField]
    UILabel currentTitleLavel;

    /// <summary>
    /// 購入確認ボタンのテキスト
    /// </summary>
    [SerializeField]
    UILabel okBtnTitle;

    /// <summary>
    /// キャンセルボタンのテキスト.
    /// </summary>
    [SerializeField]
    UILabel cancelBtnTitleLabel;

    /// <summary>
    /// コンモディティです。
    /// </summary>
    VirtualMerchandise commodity;

    /// <summary>
    /// 購入ぷろとかるです。
    /// </summary>
    ShopBuyingProtcol buyingProt;

    /// <summary>
    /// 購入が押された.
    /// </summary>
    bool isBuy;

    #region Public

    /// <summary>
    /// UISceneAttributesです。
    /// </summary>
    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.StrongDialog; }
    }
    
    /// <summary>
    /// Unspawn時の処理です。
    /// </summary>
    public override void OnUnspawn()
    {
        // Exactly one of Buy or Dispose runs per unspawn; isBuy is reset afterwards so the next
        // use of this instance defaults to cancel.
        base.OnUnspawn();
        if (isBuy)
        {
            buyingProt.Buy();
        }
        else
        {
            buyingProt.Dispose();
        }
        isBuy = false;
    }

    /// <summary>
    /// ダイアログの情報を収納します。
    /// </summary>
    /// <param name="product">商品情報.</param>
    /// <param name="previewCost">プレビューコスト.</param>
    /// <param name="buyCompleteAction">完了時のアクション.</param>
    /// <param name="errorCompleteAction">エラー時のアクション.</param>
    public void Setup(VirtualMerchandise product, int previewCost, Action buyCompleteAction = null, Action errorCompleteAction = null)
    {
        this.commodity = product;
        // The cost given to the protocol comes from the caller here, whereas ShopCell passes the
        // product's Cost.
        this.buyingProt = new ShopBuyingProtcol(product, previewCost, buyCompleteAction, errorCompleteAction);
        Init();
    }

    /// <summary>
    /// 購入する.
    /// </summary>
    public void OnBuyClick()
    {
        // The flag is set before the screen is removed so OnUnspawn sees it.
        isBuy = true;
        UISceneManager.Instance.RemoveScreen(false);
    }

    /// <summary>
    /// キャンセル.
    /// </summary>
    public void OnCancelClick()
    {
        UISceneManager.Instance.RemoveScreen(false);
    }

    /// <summary>
    /// バックボタンを押した場合の処理.
    /// </summary>
    public override void OnBackKey()
    {
        // The back key behaves as cancel, so the protocol is disposed on unspawn.
        OnCancelClick();
    }
    #endregion

    #region Private

    /// <summary>
    /// 初期処理.
    /// </summary>
    void Init()
    {
        System.Collections.Generic.IList<DataModel.IPackItem> iPackItems = this.commodity.product.Packs;
        // A null pack list means a single item shown with its own name and amount. A pack shows
        // its first item, plus a second row only when it has two or more; items past the second
        // are not listed, and an empty list leaves the rows as they were.
        if (iPackItems == null)
        {
            this.contentNameLabel1.text = this.commodity.product.Name;
            this.contentValueLabel1.text = GetAmountFormatByCommodity(this.commodity);
            this.contentContainer2.SetActive(false);
            this.contentBottomLine1.SetActive(true);
            this.contentBottomLine2.SetActive(false);
        }
        else if (iPackItems.Count > 0)
        {
             this.contentNameLabel1.text = iPackItems[0].CommodityName;
             this.contentValueLabel1.text = GetAmountFormatByPack(iPackItems[0]);   
             this.contentBottomLine1.SetActive(true);
             this.contentContainer2.SetActive(false);
             this.contentBottomLine2.SetActive(false);
             // With two rows the first row's bottom line is hidden and the second's shown, so only
             // the last row has a line.
             if (iPackItems.Count > 1)
             {
                this.contentContainer2.SetActive(true);
                this.contentNameLabel2.text = iPackItems[1].CommodityName;
                this.contentValueLabel2.text = GetAmountFormatByPack(iPackItems[1]);
                this.contentBottomLine1.SetActive(false);
                this.contentBottomLine2.SetActive(true);
            }
        }

        // One sprite name serves both the cost and the balance, since both are in the product's
        // cost currency.
        var costSprite = DMUtility.CostTypeToSprite(this.commodity.product.CostType);
        this.titleLabel.text = this.commodity.product.Name;
        this.costValueSprite.spriteName = costSprite; 
        this.currentValueSprite.spriteName = costSprite;
        this.costValueSprite.MakePixelPerfect();
        this.currentValueSprite.MakePixelPerfect();
        this.costValueLabel.text = this.commodity.product.Cost.ToString();
        // The balance comes from the player or alliance according to the cost type.
        this.currentValueLabel.text = this.CurrentValueByCostType().ToString();
        var atlasPath = DMUtility.AtlasTypeToPath(this.commodity.product.Atlas);
        // The thumbnail sprite is assigned once its atlas has loaded.
        LoadAtlasHelper.Load(atlasPath, () =>
        {
            this.thumbnailSprite.atlas = LoadAtlasHelper.Get(atlasPath, CategoryEnum.Shop);
            this.thumbnailSprite.spriteName = this.commodity.product.Graphic;
        });

        // Texts follow the cost type: money uses the gem texts, proof_point the testament texts,
        // and every other type the exchange-point texts.
        if (this.commodity.product.CostType == ShopCostType.money)
        {
            this.costTitleLavel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_BUY_CONFIRM_COST_GEM");
            this.currentTitleLavel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_BUY_CONFIRM_CURRENT_GEM");
            this.okBtnTitle.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_BUY_CONFIRM_OK");
            this.cancelBtnTitleLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_BUY_CONFIRM_CANCEL");
        }
        else if (this.commodity.product.CostType == ShopCostType.proof_point)
        {
            this.costTitleLavel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_HERO_TESTAMENT_COST");
            this.currentTitleLavel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_HERO_TESTAMENT_POSSESSION");
            this.okBtnTitle.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_HERO_TESTAMENT_EXCHANGE_OK");
            this.cancelBtnTitleLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_HERO_TESTAMENT_EXCHANGE_NO");
        }
        else
        {
            this.costTitleLavel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_COST_POINT");
            this.currentTitleLavel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CURRENT_POINT");
            this.okBtnTitle.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_EXCHANGE");
            this.cancelBtnTitleLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_EXCHANGE_POINT_CONFIRM_CANCEL");
        }
    }

    /// <summary>
    /// 個数の文字列化.
    /// </summary>
    /// <param name="commodity">仮想商品.</param>
    /// <returns>文字列化結果.</returns>
    string GetAmountFormatByCommodity(VirtualMerchandise commodity)
    {
        if (commodity.product.Packs != null)
        {
            new Exception("GetAmountFormatByCommodity can't return pack format..");
        }

        // Ratio items show both the percentage and the resulting amount, e.g. CommodityRatioAmount
        // 10 and CommodityAmount 500 give "+10% (+500)"; other items give "x 500".
        if (commodity.product.IsRatioCommondity)
        {
            return string.Format("+{0}% (+{1})", commodity.product.CommodityRatioAmount, commodity.product.CommodityAmount);
        }

        return string.Format("x {0}", commodity.product.CommodityAmount);
    }

    /// <summary>
    /// パックが内包しているアイテムを受け取り、文字列化して返す.
    /// </summary>
    /// <param name="pack">パック.</param>
    /// <returns>データ.</returns>
    string GetAmountFormatByPack(DataModel.IPackItem pack)
    {
        // Food, gold, stone and wood are shown as an addition such as "+1000", and every other
        // category as a count such as "x 3".
        if (pack.CategoryId == GameElementType.food ||
            pack.CategoryId == GameElementType.gold ||
            pack.CategoryId == GameElementType.stone ||
            pack.CategoryId == GameElementType.wood)
        {
            return string.Format("+{0}", pack.CommodityAmount);
        }
        
        return string.Format("x {0}", pack.CommodityAmount);
    }

    /// <summary>
    /// コストタイプに応じた数を返す.
    /// </summary>
    /// <returns>コストタイプに応じた数</returns>
    int CurrentValueByCostType()
    {
        var type = this.commodity.product.CostType;

        // Alliance points are read from the player's own alliance. Any other cost type reports 0,
        // so the dialog then shows a balance of 0.
        switch (type)
        {
            case ShopCostType.money:
                return Model.Instance.D.PlayerService.VirtualMoney;
            case ShopCostType.social_point:
                return Model.Instance.D.PlayerService.SocialPoint;
            case ShopCostType.alliance_point:
                return Model.Instance.D.AllianceService.MyAlliance.CurrentAlliancePoint;
            case ShopCostType.proof_point:
                return Model.Instance.D.PlayerService.ProofPoint;
            default:
                return 0;
        }
    }
    #endregion
}
