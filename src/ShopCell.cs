/*
 * Displays one shop merchandise entry as a reusable cell and keeps it current while shown. Setup
 * stores the item, caches it cast to VirtualMerchandise or PhysicalMerchandise, and builds a
 * ShopBuyingProtcol for it. It then runs the Set and Setup methods that fill the name, cost,
 * marks, thumbnail, remaining count and time, and the overlays. LateUpdate polls the same product
 * every frame, so countdowns, stock counts and the out-of-stock and exchanged-emblem overlays
 * follow its changing state. A click either shows a can't-buy dialog when an overlay is up or
 * hands off to the buying protocol.
 */
using UnityEngine;
using System;
using Sisters;

/// <summary>
/// ショップのセル.
/// </summary>
public class ShopCell : MonoBehaviour
{
    /// <summary>
    /// セルの外枠.
    /// </summary>
    [SerializeField]
    Transform frame;

    /// <summary>
    /// ホットマーク.
    /// </summary>
    [SerializeField]
    GameObject newMark;

    /// <summary>
    /// セールエフェクト.
    /// </summary>
    EffectBase campaignBadge;

    /// <summary>
    /// セールテキスト.
    /// </summary>
    UILabel campaignLabel;

    /// <summary>
    /// マークパネル.
    /// </summary>
    UIPanel markPanel;

    /// <summary>
    /// 在庫切れオーバーレイ.
    /// </summary>
    [SerializeField]
    GameObject outOfStockOverlay;

    /// <summary>
    /// 残り数 N/N.
    /// </summary>
    [SerializeField]
    GameObject goRestNum;

    /// <summary>
    /// 残り時間 HH:MM:SS.
    /// </summary>
    [SerializeField]
    GameObject goRestTime;

    /// <summary>
    /// 購入し直し可能時間.
    /// </summary>
    [SerializeField]
    GameObject outOfStockLabelParent;

    /// <summary>
    /// 購入し直し可能時間.
    /// </summary>
    [SerializeField]
    UILabel OutOfStockTimeLabel;

    /// <summary>
    /// 購入できない理由を表示するテキスト.
    /// </summary>
    [SerializeField]
    UILabel outOfStockLimitLabel;

    /// <summary>
    /// ストックグリッド.
    /// </summary>
    [SerializeField]
    UISmartGrid stockGrid;

    /// <summary>
    /// 交換済みエンブレムオーバーレイ
    /// </summary>
    [SerializeField]
    GameObject duplicateEmblemOverlay;

    /// <summary>
    /// 交換済みエンブレムテキスト
    /// </summary>
    [SerializeField]
    GameObject duplicateEmblemLabel;

    /// <summary>
    /// コストテキスト.
    /// </summary>
    [SerializeField]
    UILabel costLabel;

    /// <summary>
    /// コストスプライト.
    /// </summary>
    [SerializeField]
    UISprite costSprite;

    /// <summary>
    /// 商品の名前を書いているラベル.
    /// </summary>
    [SerializeField]
    UILabel itemNameLabel;

    /// <summary>
    /// 商品の残り数を書いているラベル.
    /// </summary>
    [SerializeField]
    UILabel restNumLabel;

    /// <summary>
    /// 商品の残り時間を書いているラベル.
    /// </summary>
    [SerializeField]
    UILabel restTimeLabel;

    /// <summary>
    /// 商品のサムネイル背景スプライト (普段のとセール時）の２種類.
    /// </summary>
    [SerializeField]
    UISprite thumbnailBgSprite;

    /// <summary>
    /// 商品のサムネイルスプライト.
    /// リソースから読み込む.
    /// </summary>
    [SerializeField]
    UISprite thumbnailSprite;
 
    /// <summary>
    /// 購入ボタン.
    /// </summary>
    [SerializeField]
    UIButtonAOE cellButton;

    /// <summary>
    /// 詳細を見るボタン.
    /// </summary>
    [SerializeField]
    UIButtonAOE informationButton;

    /// <summary>
    /// ショップで表示する商品.
    /// </summary>
    IMerchandise product;

    /// <summary>
    /// 仮想商品.
    /// </summary>
    VirtualMerchandise virtualCommodity;

    /// <summary>
    /// 実物の商品.
    /// </summary>
    PhysicalMerchandise physicalCommodity;

    /// <summary>
    /// 購入手順.
    /// </summary>
    ShopBuyingProtcol buyingProt;

    /// <summary>
    /// コストラベルの初期position.
    /// </summary>
    Vector3 firstCostLabelPos;

    /// <summary>
    /// Effect Loaderです。
    /// </summary>
    UIEffectLoader efLoader;

    /// <summary>
    /// カテゴリ.
    /// </summary>
    ShopBase.CategoryType category;

    /// <summary>
    /// セール演出
    /// </summary>
    AbstractGoTween tween;

    /// <summary>
    /// 情報の詳細を表示する.
    /// </summary>
    public event Action<IMerchandise, int> OnDetailClick;

    #region MonoBehaviour

    /// <summary>
    /// MonoBehaviour
    /// 開始処理.
    /// </summary>
    void Awake()
    {
        // Captured once before any SetCost call. The physical-item branch of SetCost moves the
        // label to the origin, and the virtual branch needs this position to put it back when the
        // cell is reused for another item.
        firstCostLabelPos = costLabel.transform.localPosition;
    }

    /// <summary>
    /// Runs after every Update so the countdown text, remaining count and overlays reflect the
    /// product's latest state. The rest-time and rest-count updates only touch rows that Setup
    /// turned on, while the overlay updates can switch overlays on (and, for stock, off) as the
    /// product changes.
    /// </summary>
    void LateUpdate()
    {
        this.UpdateOutOfStockTiming();
        this.UpdateRestTime();
        this.UpdateRestNum();
        this.UpdateAllianceEmblemDisplay();
    }

    void OnEnable()
    {
        // Lays the stock grid out again each time the cell is enabled, in addition to the layout
        // done at the end of Setup.
        stockGrid.Reposition();
    }

    void OnDisable()
    {
        // Stops any sale blink on the cost label when the cell is hidden, leaving the tween field
        // null so the next Setup starts without it.
        ResetCostLabelEffect();
    }


    void OnDestroy()
    {
        // The protocol exists only after Setup has run; it is disposed here together with the
        // blink tween when the cell is destroyed.
        if (buyingProt != null)
        {
            buyingProt.Dispose();
        }
        ResetCostLabelEffect();
    }
    #endregion

    #region Public

    /// <summary>
    /// 商品を収納する.
    /// </summary>
    /// <param name="product">商品.</param>
    /// <param name="efLoader">エフェクトローダー.</param>
    /// <param name="buyCompleteAction">購入した時に実行するコールバック </param>
    /// <param name="errorCompleteAction">購入した時のエラー処理 </param>
    public void Setup(IMerchandise product, UIEffectLoader efLoader, Action buyCompleteAction = null, Action errorCompleteAction = null)
    {
        // Each branch below checks virtualCommodity first and physicalCommodity second. A product
        // of neither type leaves both null, so only the type-independent parts are shown, such as
        // product.Name, product.Price and the item-atlas thumbnail.
        this.product = product;
        this.virtualCommodity = product as VirtualMerchandise;
        this.physicalCommodity = product as PhysicalMerchandise;
        this.efLoader = efLoader;
        // The badge is created and anchored only on the first Setup. Later Setups on a reused cell
        // keep the same badge and only hide it again below.
        if (this.campaignBadge == null)
        {
            // セールセルバッジを作ります.
            this.campaignBadge = efLoader.GetResource(ShopBase.EfPaths[0]);
            // Top and bottom both anchor to the frame's top edge, so the badge is a strip 36 units
            // tall (4 minus -32) across the top of the cell, stretching with the frame's width.
            campaignBadge.Spawn(this.transform, new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>
            {
                new NGUIToolsAOE.AnchorSetting(this.frame, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 0),
                new NGUIToolsAOE.AnchorSetting(this.frame, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, -7),
                new NGUIToolsAOE.AnchorSetting(this.frame, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 4),
                new NGUIToolsAOE.AnchorSetting(this.frame, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top, -32)
            });
            campaignBadge.SetDepth(12);

            // ラベルを取得しておきます.
            this.campaignLabel = campaignBadge.Target.GetComponentInChildren<UILabel>();
        }

        // Hidden on every Setup; SetMark turns it back on only for sale or limited items, so a
        // reused cell does not keep the previous item's badge.
        campaignBadge.SetActive(false);

        if (null == this.markPanel)
        {
            // The panel is the new mark's parent, looked up once and reused by SetMark.
            this.markPanel = this.newMark.transform.parent.GetComponent<UIPanel>();
        }

        // Physical items, and items of neither type, give the protocol a cost of 0; virtual items
        // give their current Cost, which SetMark compares against DefaultCost for discounts.
        var cost = 0;
        if (this.virtualCommodity != null)
        {
            cost = this.virtualCommodity.product.Cost;
        }
        // A new protocol is built per Setup; OnCellClick confirms through it and
        // OnInformationClick reads its PreviewCost.
        this.buyingProt = new ShopBuyingProtcol(
            product,
            cost,
            buyCompleteAction,
            errorCompleteAction);

        // Stops a blink left over from the previous item before SetCost may start a new one.
        ResetCostLabelEffect();

        SetButton();
        SetName();
        SetCost();
        SetMark();
        SetThumbnail();
        SetRestNum();
        SetRestTime();
        // Order matters: all overlays are hidden first because SetupOutOfStockDisplay and
        // SetupAllianceEmblemDisplay only ever switch them on.
        HideOverlayObject();
        SetupOutOfStockDisplay();
        SetupAllianceEmblemDisplay();

        // Re-lays out the grid after the visibility changes made by the calls above.
        this.stockGrid.Reposition();
    }

    /// <summary>
    /// セルを選択した時に実行します.
    /// </summary>
    public void OnCellClick()
    {
        // An active overlay blocks purchase: the cell shows a single-button dialog and returns
        // without touching the protocol.
        if (outOfStockOverlay.activeSelf || duplicateEmblemOverlay.activeSelf)
        {
            // When both overlays are active the out-of-stock texts win, since both choices test
            // outOfStockOverlay first.
            string message = (outOfStockOverlay.activeSelf) ? "SHOP_ERROR_DIALOG_COMMON_CANT_BUY_DES" : "SHOP_ERROR_DIALOG_REPLACED_NOT_EXCHANGE_ALLIANCE_DES";
            string buttonText = (outOfStockOverlay.activeSelf) ? "SHOP_ERROR_DIALOG_COMMON_CANT_BUY_OK" : "SHOP_ERROR_DIALOG_REPLACED_NOT_EXCHANGE_ALLIANCE_DES_OK";
            var text = DMUtility.GetDicMappedString(message);
            var button = DMUtility.GetDicMappedString(buttonText);
            UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, button, null, true, null);
            return;
        }

        // Needs Setup to have run, since buyingProt is created there.
        this.buyingProt.Confirm();
    }

    /// <summary>
    /// OnInfo.
    /// </summary>
    public void OnInformationClick()
    {
        // Subscribers get the product plus the protocol's PreviewCost; with no subscribers the
        // click does nothing.
        if (this.OnDetailClick != null)
        {
            this.OnDetailClick(this.product, this.buyingProt.PreviewCost);
        }
    }
    #endregion

    #region Private

    /// <summary>
    /// 購入ボタンのオン・オフを設定する.
    /// </summary>
    void SetButton()
    {
        // Both buttons are reset to enabled and visible first, because a reused cell may have had
        // them turned off for its previous item.
        this.cellButton.enabled = true;
        this.informationButton.enabled = true;
        this.informationButton.gameObject.SetActive(true);
        
        if (this.virtualCommodity != null)
        {
            this.cellButton.enabled = !this.virtualCommodity.product.IsOverCapacity && !virtualCommodity.product.IsLimitedSale || !virtualCommodity.product.IsOutOfStock;
        }
        else
        {
            if (this.physicalCommodity != null)
            {
                // Goblet-category physical items keep the info button and disable buying only when
                // a limited sale is sold out. Every other physical item keeps buying enabled but
                // hides the info button.
                if (this.physicalCommodity.DisplayableCategory == DataModel.DisplayableVirtualMoneyCategory.Goblet)
                {
                    this.cellButton.enabled = !(this.physicalCommodity.product.IsLimitedSale && this.physicalCommodity.product.IsOutOfStock);
                }
                else
                {
                    informationButton.enabled = false;
                    informationButton.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 名前の文を設定する.
    /// </summary>
    void SetName()
    {
        string name = this.product.Name;

        // Virtual non-pack items get their amount appended, physical items always do, and packs
        // keep the bare name. For example, name "Gold" with CommodityAmount 500 gives "Gold x
        // 500", while a ratio item with CommodityRatioAmount 10 gives "Gold +10%".
        if (this.virtualCommodity != null)
        {
            if (this.virtualCommodity.product.Packs == null)
            {
                if (this.virtualCommodity.product.IsRatioCommondity)
                {
                    name = string.Format("{0} +{1}%", name, this.virtualCommodity.product.CommodityRatioAmount);
                }
                else
                {
                    name = string.Format("{0} x {1}", name, this.virtualCommodity.product.CommodityAmount);
                }
            }
        }
        else if (this.physicalCommodity != null)
        {
            name = string.Format("{0} x {1}", name, this.physicalCommodity.product.Amount);
        }

        this.itemNameLabel.text = name;
    }

    /// <summary>
    /// 値段の文を設定する.
    /// </summary>
    void SetCost()
    {
        // Text and colour are reset before the type branches, so a reused cell never keeps a
        // previous item's sale colour.
        costLabel.text = product.Price;
        var labelUis = this.costLabel.GetComponent<UILabelAOE>();
        labelUis.FontColor = UILabelAOE.FontColorType.DarkBrown;

        if (this.virtualCommodity != null)
        {
            costLabel.text = product.Price;
            // Restores the position saved in Awake, undoing the move to the origin made when the
            // cell last showed a physical item.
            costLabel.transform.localPosition = firstCostLabelPos;
            labelUis.FontColor = UILabelAOE.FontColorType.DarkBrown;
            // Discounted items get the StatusUp colour and a blink tween, which
            // ResetCostLabelEffect stops later.
            if (this.virtualCommodity.product.IsDiscountSale)
            {
                labelUis.FontColor = UILabelAOE.FontColorType.StatusUp;
                SetCostLabelEffect();
            }

            this.costSprite.gameObject.SetActive(true);
            // MakePixelPerfect sizes the currency sprite to its image, so the anchors below can
            // use its resulting width.
            this.costSprite.spriteName = DMUtility.CostTypeToSprite(virtualCommodity.product.CostType);
            this.costSprite.MakePixelPerfect();

            // The sprite's right edge sits 8 units left of the label's left edge and its left edge
            // width + 8 units left, so it keeps its pixel-perfect width. For example, width 24
            // puts its edges at -32 and -8 from the label.
            NGUIToolsAOE.SetAnchors(costSprite.GetComponent<UIWidget>(), new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>
            {
                new NGUIToolsAOE.AnchorSetting(costLabel.transform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Left, -8),
                new NGUIToolsAOE.AnchorSetting(costLabel.transform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, -this.costSprite.width - 8),
            });
        }
        else if (this.physicalCommodity != null)
        {
            // Physical items show no currency icon, and the label is moved to the origin instead.
            this.costSprite.gameObject.SetActive(false);
            this.costLabel.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// マークを設定する.
    /// </summary>
    void SetMark()
    {
        // The panel is disabled first and enabled only when the new mark shows; since it starts
        // false, the |= below leaves it equal to isNew.
        this.markPanel.enabled = false;

        if (this.virtualCommodity != null)
        {
            var isNew = this.virtualCommodity.product.IsNew;
            this.newMark.SetActive(isNew);
            this.markPanel.enabled |= isNew;

            // Non-sale virtual items return here with the badge still hidden from Setup.
            if (!this.virtualCommodity.product.IsSale)
            {
                return;
            }

            // Badge text priority: the starter text for newcomer items, then the discount text,
            // then the pack text for any other sale.
            if (this.virtualCommodity.product.IsNewcomer)
            {
                this.campaignLabel.text = DMUtility.GetDicMappedString("SHOP_ICON_STARTER");
            }
            else if (this.virtualCommodity.product.IsDiscountSale)
            {
                // The discount is passed as a fraction of the default cost, with the double cast
                // avoiding integer division. For example, DefaultCost 1000 and Cost 800 give (1000
                // - 800) / 1000 = 0.2, which UINumberFormatter formats into the SHOP_ICON_SALE
                // text.
                this.campaignLabel.text = string.Format(
                    DMUtility.GetDicMappedString("SHOP_ICON_SALE"),
                    DMUtility.UINumberFormatter((double)(this.virtualCommodity.product.DefaultCost - this.virtualCommodity.product.Cost) / this.virtualCommodity.product.DefaultCost));
            }
            else
            {
                this.campaignLabel.text = DMUtility.GetDicMappedString("SHOP_ICON_PACK");
            }
                
            this.campaignBadge.Play("Highlight");
            this.campaignBadge.SetActive(true);
        }
        else if (this.physicalCommodity != null)
        {
            // Physical items never show the new mark; only limited-sale ones get the badge, with
            // the pack text.
            if (!this.physicalCommodity.product.IsLimitedSale)
            {
                this.newMark.SetActive(false);
                this.campaignBadge.SetActive(false);
                return;
            }

            this.newMark.SetActive(false);
            this.campaignLabel.text = DMUtility.GetDicMappedString("SHOP_ICON_PACK");
            this.campaignBadge.Play("Highlight");
            this.campaignBadge.SetActive(true);
        }
        else
        {
            // Products of neither type show no new mark and no badge.
            this.newMark.SetActive(false);
            this.campaignBadge.SetActive(false);
        }
    }

    /// <summary>
    /// 残り数の文を設定する.
    /// </summary>
    void SetRestNum()
    {
        // Hidden first so a reused cell drops the previous count. It must be set active before
        // UpdateRestNum runs, since that method skips an inactive row.
        this.goRestNum.SetActive(false);

        // 制限事項2つの中、どちらかに属していれば、表示します.
        if ((this.virtualCommodity != null && this.virtualCommodity.product.IsLimitedSale) ||
            (this.physicalCommodity != null && this.physicalCommodity.product.IsLimitedSale))
        {
            this.goRestNum.SetActive(true);
            this.UpdateRestNum();
        }
    }

    /// <summary>
    /// 残り時間の文を設定する.
    /// </summary>
    void SetRestTime()
    {
        this.goRestTime.SetActive(false);

        if (this.virtualCommodity != null)
        {
            var product = this.virtualCommodity.product;
            // A SaleRemainingTime of 0 means no countdown is shown even during a sale; physical
            // items never show one.
            if (!product.IsSale || product.SaleRemainingTime == 0)
            {
                return;
            }

            this.goRestTime.SetActive(true);
            this.UpdateRestTime();
        }
    }

    /// <summary>
    /// 在庫の文を設定する.
    /// </summary>
    void SetupOutOfStockDisplay()
    {
        // Cleared so a reused cell shows no stale reason text.
        this.outOfStockLimitLabel.text = string.Empty;

        if (this.virtualCommodity != null)
        {
            // Over capacity is checked before the limited-sale state and takes precedence over it.
            if (this.virtualCommodity.product.IsOverCapacity)
            {
                this.outOfStockOverlay.SetActive(true);
                this.outOfStockLimitLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_DES_POSSESION_LIMIT");
                this.outOfStockLimitLabel.gameObject.SetActive(true);
            }
            else if (this.virtualCommodity.product.IsLimitedSale)
            {
                if (this.virtualCommodity.product.IsOutOfStock)
                {
                    this.outOfStockOverlay.SetActive(true);
                    // Limited-term sold-out items show the purchased text with no countdown.
                    // Others show the restock countdown only while LimitedRemainingTimeInToday is
                    // above 0.
                    if (this.virtualCommodity.product.IsLimitedTerm)
                    {
                        this.outOfStockLimitLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_PURCHASED");
                        this.outOfStockLimitLabel.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (this.virtualCommodity.product.LimitedRemainingTimeInToday > 0)
                        {
                            this.outOfStockLabelParent.SetActive(true);
                            // With the overlay already active, this call skips its state changes
                            // and only writes the countdown text.
                            this.UpdateOutOfStockTiming();
                        }
                    }
                }
            }
        }
        else if (this.physicalCommodity != null)
        {
            // Physical items get the overlay and purchased text only when a limited sale is sold
            // out.
            if (!this.physicalCommodity.product.IsLimitedSale)
            {
                return;
            }

            if (this.physicalCommodity.product.IsOutOfStock)
            {
                this.outOfStockOverlay.SetActive(true);
                this.outOfStockLimitLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_PURCHASED");
                this.outOfStockLimitLabel.gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// サムネイル画像を設定する.
    /// </summary>
    void SetThumbnail()
    {
        var atlasPath = string.Empty;
        // Non-virtual items always use the item atlas; virtual items map their Atlas type to a
        // path.
        if (this.virtualCommodity == null)
        {
            atlasPath = "Prefabs/Atlas/ui-ItemAtlas";
        }
        else
        {
            atlasPath = DMUtility.AtlasTypeToPath(this.virtualCommodity.product.Atlas);
        }
        
        // The sprite is assigned in the callback once the atlas has loaded, while the background
        // below is set immediately.
        LoadAtlasHelper.Load(atlasPath, () =>
        {
            this.thumbnailSprite.atlas = LoadAtlasHelper.Get(atlasPath, Daughters.CategoryEnum.Shop);
            this.thumbnailSprite.spriteName = product.Graphic;
        });
        
        // Sale background for virtual items on sale or physical limited sales, the same conditions
        // under which SetMark shows the badge.
        if ((this.virtualCommodity != null && this.virtualCommodity.product.IsSale) ||
            (this.physicalCommodity != null && this.physicalCommodity.product.IsLimitedSale))
        {
            this.thumbnailBgSprite.spriteName = "bg-shop-thumb-sale";
        }
        else
        {
            this.thumbnailBgSprite.spriteName = "bg-shop-thumb";
        }
    }

    /// <summary>
    /// 交換済みエンブレムを設定する。
    /// </summary>
    void SetupAllianceEmblemDisplay()
    {
        if (this.virtualCommodity != null)
        {
            // Only items of the point shop type can show the exchanged-emblem overlay.
            if (this.virtualCommodity.ShopType.Type != ShopType.point)
            {
                return;
            }

            if (virtualCommodity.product.IsAlreadyExchangedEmblem)
            {
                this.duplicateEmblemOverlay.SetActive(true);
                this.duplicateEmblemLabel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 残り時間の設定します.
    /// </summary>
    void UpdateRestTime()
    {
        // Only a row enabled by SetRestTime is refreshed each frame.
        if (!this.goRestTime.activeSelf)
        {
            return;
        }

        if (this.virtualCommodity != null)
        {
            this.restTimeLabel.text = TimeFormat.RemainTime(this.virtualCommodity.product.SaleRemainingTime);
        }
    }

    /// <summary>
    /// 売り切れ、残り時間の設定します.
    /// </summary>
    private void UpdateOutOfStockTiming()
    {
        if (this.virtualCommodity != null)
        {
            // Runs every frame and reacts to changes: when an item sells out the overlay is shown,
            // and when it is back in stock the overlay and countdown are hidden.
            if (!this.outOfStockOverlay.activeSelf && this.virtualCommodity.product.IsOutOfStock)
            {
                this.outOfStockOverlay.SetActive(true);
                // Limited-term items get the purchased text and stop here, so no countdown text is
                // written for them.
                if (this.virtualCommodity.product.IsLimitedTerm)
                {
                    this.outOfStockLimitLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_PURCHASED");
                    this.outOfStockLimitLabel.gameObject.SetActive(true);
                    return;
                }
                else
                {
                    this.outOfStockLabelParent.SetActive(true);
                }
            }
            else if (this.outOfStockOverlay.activeSelf && !this.virtualCommodity.product.IsOutOfStock)
            {
                this.outOfStockOverlay.SetActive(false);
                this.outOfStockLabelParent.SetActive(false);
            }

            // Whenever the overlay is up, the countdown text is rewritten from
            // LimitedRemainingTimeInToday, formatted by TimeFormat.AfterTime, lowercased and
            // inserted into the SHOP_BUY_START_TIME text.
            if (!this.outOfStockOverlay.activeSelf)
            {
                return;
            }

            var timeAfter = this.virtualCommodity.product.LimitedRemainingTimeInToday;

            this.OutOfStockTimeLabel.text = string.Format(
                Model.Instance.D.UIDicMapping.Get("SHOP_BUY_START_TIME"),
                TimeFormat.AfterTime(timeAfter).ToLower());
        }
        else if (this.physicalCommodity != null)
        {
            // Physical items only move into the sold-out state here; their overlay stays until the
            // next Setup hides it.
            if (!this.outOfStockOverlay.activeSelf && this.physicalCommodity.product.IsOutOfStock)
            {
                this.outOfStockOverlay.SetActive(true);
                this.outOfStockLimitLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_PURCHASED");
                this.outOfStockLimitLabel.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 残り数の文を更新.
    /// </summary>
    void UpdateRestNum()
    {
        if (!this.goRestNum.activeSelf)
        {
            return;
        }
        
        // Shown as remaining over maximum, e.g. 3 left of 5 gives "3 / 5". Virtual items take the
        // maximum from Limited, physical items from PurchaseLimit.
        if (this.virtualCommodity != null)
        {
            var maxNum = this.virtualCommodity.product.Limited.Value;
            var remain = this.virtualCommodity.product.LimitedRemainingAmount;
            this.restNumLabel.text = string.Format("{0} / {1}", remain, maxNum);
        }
        else if (this.physicalCommodity != null)
        {
            var maxNum = this.physicalCommodity.product.PurchaseLimit;
            var remain = this.physicalCommodity.product.LimitedRemainingAmount;
            this.restNumLabel.text = string.Format("{0} / {1}", remain, maxNum);
        }
    }

    /// <summary>
    /// 交換済みエンブレムの表示を更新.
    /// </summary>
    void UpdateAllianceEmblemDisplay()
    {
        if (this.virtualCommodity != null)
        {
            // One-way: switches the overlay on once a point-shop item's emblem becomes exchanged;
            // only HideOverlayObject in the next Setup turns it off.
            if (!this.duplicateEmblemOverlay.activeSelf && 
                this.virtualCommodity.ShopType.Type == ShopType.point && 
                virtualCommodity.product.IsAlreadyExchangedEmblem)
            {
                this.duplicateEmblemOverlay.SetActive(true);
                this.duplicateEmblemLabel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// コストラベルの演出を有効化する.
    /// </summary>
    void SetCostLabelEffect()
    {
        // The tween is kept in a field so ResetCostLabelEffect can stop it when the cell is
        // hidden, destroyed or set up again.
        tween = UIAnimationUtil.BlinkColorAnimation(costLabel, 0.125f, Color.white, 0.42f, 2.33f);
    }

    /// <summary>
    /// コストラベルの演出を無効化する.
    /// </summary>
    void ResetCostLabelEffect()
    {
        // Null means no blink is running, so repeated calls, as in OnDisable followed by
        // OnDestroy, do nothing.
        if (tween == null)
        {
            return;
        }
        // The tween is completed before it is destroyed, and the field is cleared so the check
        // above catches later calls.
        tween.complete();
        tween.destroy();
        tween = null;
    }

    /// <summary>
    /// すべてのオーバーレイオブジェクトを非表示にする
    /// </summary>
    void HideOverlayObject()
    {
        // Covers every overlay and label that the stock and emblem setups can turn on.
        this.outOfStockOverlay.SetActive(false);
        this.outOfStockLabelParent.SetActive(false);
        this.outOfStockLimitLabel.gameObject.SetActive(false);
        this.duplicateEmblemOverlay.SetActive(false);
        this.duplicateEmblemLabel.SetActive(false);
    }
    #endregion
}
