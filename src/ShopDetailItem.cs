/*
 * Shows the detail page for one shop product and drives its purchase. Only a virtual product, or a
 * physical one of the Goblet category, is accepted. Setup fills the labels and loads the thumbnail
 * atlas. It also picks buy or exchange wording, disables the button when the product can't be
 * bought, and builds a ShopBuyingProtcol whose two callbacks raise isReturnItemList. LateUpdate
 * watches a time-limited product and raises the same flag from its expiry dialog. When the screen
 * becomes active again, ActiveScreen acts on that flag, and it also restores the header point bar
 * saved on the previous activation.
 */
using System;
using DataModel;
using Sisters;
using UnityEngine;

/// <summary>
/// ショップのアイテム詳細ダイアログ.
/// </summary>
public class ShopDetailItem : DetailDialogItem
{
	/// <summary>
	/// タイトル用ラベル.
	/// </summary>
	[SerializeField]
	private UILabel titleLabel;

	/// <summary>
	/// 説明用ラベル.
	/// </summary>
	[SerializeField]
	private UILabel descriptionLabel;

	/// <summary>
	/// ボタン.
	/// </summary>
	[SerializeField]
	private UIButtonAOE button;

	/// <summary>
	/// ボタン内のアイコン用 UISprite.
	/// </summary>
	[SerializeField]
	private UISprite buttonIcon;

	/// <summary>
	/// 秘宝確率ボタン.
	/// </summary>
	[SerializeField]
	private UIButtonAOE secretBoxRateButton;

	/// <summary>
	/// 表示用のラベル(購入).
	/// </summary>
	private readonly string BUY_BUTTON_TEXT = "SHOP_BUY_BTN";

	/// <summary>
	/// 表示用のラベル(転換).
	/// </summary>
	private readonly string EXCHANGE_BUTTON_TEXT = "SHOP_EXCHANGE";

	/// <summary>
	/// アイコン名 (購入).
	/// </summary>
	private readonly string BUY_BUTTON_ICON = "icon-footer-buy";

	/// <summary>
	/// アイコン名 (転換).
	/// </summary>
	private readonly string EXCHANGE_BUTTON_ICON = "icon-footer-exchange";

	/// <summary>
	/// 購入プロトコル.
	/// </summary>
	private ShopBuyingProtcol buyingProt;

	/// <summary>
	/// 元の画面に戻る必要があるか.
	/// </summary>
	private bool isReturnItemList;

	/// <summary>
	/// 表示中の商品.
	/// </summary>
	private IMerchandise commodity;

	/// <summary>
	/// もとの画面に戻るときに利用する、ヘッダーに表示される所持アイテム.
	/// </summary>
	private ShopPointBar.AmountViewItem? preHeaderView;

	/// <summary>
	/// 有効期限を監視する商品.
	/// </summary>
	private VirtualMerchandise surveillanceItem;

	/// <summary>
	/// 有効期限切れの場合に一つ前のページに戻ります。そのときに更新処理をかける.
	/// </summary>
	private Action itemExpirationReturnCallback;

	/// <summary>
	/// 画面が更新されたとき.
	/// </summary>
	public override void ActiveScreen()
	{
		base.ActiveScreen();

		// 購入が決まった場合、コールバックを行ってから、さらにページを戻す.
		if (this.isReturnItemList)
		{
			// Cleared before anything else, so a later activation does not run the callback or
			// remove a screen a second time.
			this.isReturnItemList = false;

			// Setup stores this callback as given, so it may be null. It runs before this screen
			// is removed from the scene manager.
			if (this.itemExpirationReturnCallback != null)
			{
				this.itemExpirationReturnCallback();
			}

			UISceneManager.Instance.RemoveScreen();
		}

		// 元の画面を表示する.
		if (this.preHeaderView.HasValue)
		{
			// On the first activation after Setup or OnUnspawn the field is null and nothing is
			// restored. Each activation then saves the current header for the next one.
			ShopPointBar.Show(this.preHeaderView.Value);
		}

		// 現在のものを保存しておく.
		this.preHeaderView = ShopPointBar.CurrentItem;
	}

	/// <summary>
	/// 一度プールに戻すとき.
	/// </summary>
	public override void OnUnspawn()
	{
		base.OnUnspawn();
		// Clearing it stops a pooled instance that is reused for another product from restoring a
		// header saved for the old one.
		this.preHeaderView = null;
	}

    private void LateUpdate()
    {
        // Runs every frame, but only acts while Setup has stored a product whose RemainingTime was
        // positive. The field is cleared before the dialog is shown, so the dialog appears once.
        if (this.surveillanceItem != null &&
            this.surveillanceItem.product != null &&
            this.surveillanceItem.product.RemainingTime <= 0)
        {
            this.surveillanceItem = null;
            UICommonDialog.Show(DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_CANT_BUY_PERIOD_DES_OK"), type =>
               {
                   // The flag does not close the page by itself; ActiveScreen acts on it the next
                   // time this screen becomes active.
                   this.isReturnItemList = true;
               });
        }
    }

	/// <summary>
	/// 初期設定.
	/// </summary>
	/// <param name="param">商品のリソース.</param>
	/// <param name="previewCost">購入予定の金額.</param>
	/// <param name="itemExpirationReturnCallback">有効期限がついていたため、画面を戻すときに使用される.</param>
	public void Setup(IMerchandise param, int previewCost, Action itemExpirationReturnCallback)
	{
		this.commodity = param;

		VirtualMerchandise values = param as VirtualMerchandise;
		PhysicalMerchandise items = param as PhysicalMerchandise;

		// A null argument or any other IMerchandise kind makes both casts null and fails here.
		if (values == null && items == null)
		{
			throw new UnityException("IMerchandise for detail display shouldn't be null");
		}

		// Physical merchandise is accepted only for the Goblet category; any other category
		// throws.
		if (items != null && items.DisplayableCategory != DisplayableVirtualMoneyCategory.Goblet)
		{
			throw new UnityException("Only Detail of Goblet can be shown");
		}

		this.HeadTitle = "SHOP_ITEM_DETAIL";
		// Both callbacks set isReturnItemList so the page closes on its next activation. Only the
		// first one also refreshes the header: alliance points for point shops, proof points for
		// proof_point shops, and no refresh for other shop types.
		this.buyingProt = new ShopBuyingProtcol(
			param,
			previewCost,
			() =>
			{
				this.isReturnItemList = true;
				if (param.ShopType.Type == ShopType.point)
				{
					ShopPointBar.Refresh(Model.Instance.D.AllianceService.MyAlliance.CurrentAlliancePoint);
				}
				else if (param.ShopType.Type == ShopType.proof_point)
				{
					ShopPointBar.Refresh(Model.Instance.D.PlayerService.ProofPoint);
				}
			},
			() => { this.isReturnItemList = true; });

		if (values != null)
		{
			// Virtual goods append GetAmountFormat to the name, e.g. "Name x 3", "Name +10%", or
			// "Name " for packs. Physical goods always show "Name x amount".
			this.titleLabel.text = string.Format("{0} {1}", values.product.Name, this.GetAmountFormat(values));
			this.descriptionLabel.text = values.product.Description;
		}
		else
		{
			this.titleLabel.text = string.Format("{0} x {1}", items.product.Name, items.product.Amount);
			this.descriptionLabel.text = items.product.Description;
		}


        // Atlas を後に読み込むための下準備.
        string atlasPath = string.Empty;
        string spriteName = string.Empty;
        // Physical items always use the item atlas path; virtual products take their path from the
        // product's Atlas type.
        if (values == null)
        {
            atlasPath = "Prefabs/Atlas/ui-ItemAtlas";
            spriteName = items.product.Graphic;
        }
        else
        {
            atlasPath = DMUtility.AtlasTypeToPath(values.product.Atlas);
            spriteName = values.product.Graphic;
        }

        // Atlas Item を変数に読み込む
        LoadAtlasHelper.Load(atlasPath, () =>
        {
            // Applied in the callback passed to Load, reading the atlas by the same path under the
            // Shop category.
            this.thumbnailSprite.atlas = LoadAtlasHelper.Get(atlasPath, Daughters.CategoryEnum.Shop);
            this.thumbnailSprite.spriteName = spriteName;
        }
        );

		// Reset first so a reused instance stops watching the previous product. A virtual product
		// with RemainingTime already at 0 is never watched.
		this.surveillanceItem = null;
		if (values != null && values.product.RemainingTime > 0)
		{
			this.surveillanceItem = values;
		}

		this.itemExpirationReturnCallback = itemExpirationReturnCallback;

		// The button is re-enabled on every Setup and disabled below only for products that can't
		// be bought, so state from an earlier product does not carry over.
		this.button.bright = true;
		this.button.isEnabled = true;

		if (values != null)
		{
			// Only money-cost virtual products get buy wording; every other cost type gets
			// exchange wording. Physical goods always get buy wording.
			if (values.product.CostType == ShopCostType.money)
			{
				this.button.localize.Key = this.BUY_BUTTON_TEXT;
				this.buttonIcon.spriteName = this.BUY_BUTTON_ICON;
			}
			else
			{
				this.button.localize.Key = this.EXCHANGE_BUTTON_TEXT;
				this.buttonIcon.spriteName = this.EXCHANGE_BUTTON_ICON;
			}
		}
		else
		{
			this.button.localize.Key = this.BUY_BUTTON_TEXT;
			this.buttonIcon.spriteName = this.BUY_BUTTON_ICON;
		}
		if (values != null)
		{
			// Disabled when over capacity, when a limited sale is out of stock, or when an
			// alliance-point product is an emblem already exchanged. Physical goods only check
			// limited-sale stock.
			if (values.product.IsOverCapacity || (values.product.IsLimitedSale && values.product.IsOutOfStock) || (values.product.CostType == ShopCostType.alliance_point && values.product.IsAlreadyExchangedEmblem))
			{
				this.button.isEnabled = false;
				this.button.bright = false;
			}
		}
		else
		{
			if (items.product.IsLimitedSale && items.product.IsOutOfStock)
			{
				this.button.isEnabled = false;
				this.button.bright = false;
			}
		}

		// 秘宝確率ボタンの表示処理.
		Sisters.ItemMaster itemMaster = this.commodity.GetItem();
		// A null item hides the rate button, as does any effect type other than a secret box
		// ticket.
		secretBoxRateButton.gameObject.SetActive(itemMaster != null && itemMaster.effect_type == Sisters.ItemEffectType.secret_box_ticket);
	}

	/// <summary>
	/// ボタンを押したとき.
	/// </summary>
	public void OnButtonClick()
	{
		// Uses the protocol built in Setup, so Setup must run before the button is pressed.
		this.buyingProt.Confirm();
	}

	/// <summary>
	/// 秘宝確率ボタンを押したとき.
	/// </summary>
	public void OnSecretBoxRateClick()
	{
		Sisters.ItemMaster itemMaster = this.commodity.GetItem();
		if (itemMaster != null && itemMaster.effect_type == Sisters.ItemEffectType.secret_box_ticket)
		{
			// Repeats the check from Setup, then looks up the main secret box for the item id and
			// shows its rates.
			DataModel.ISecretBox secretBox = Model.Instance.D.SecretBoxService.GetMainSecretBoxByItem(itemMaster.item_m_id);
			SecretBoxProbability.Show(secretBox, itemMaster.item_m_id);
		}
	}

	/// <summary>
	/// 数を含めたフォーマットを取得します。
	/// </summary>
	/// <param name="commodity">VirtualMerchandise コモディティ.</param>
	/// <returns>string.</returns>
	private string GetAmountFormat(VirtualMerchandise commodity)
	{
		// Packs return an empty string, so their title ends with the name and a trailing space.
		if (commodity.product.Packs != null)
		{
			return string.Empty;
		}

		if (commodity.product.IsRatioCommondity)
		{
			// Ratio products show a percentage, e.g. CommodityRatioAmount 10 gives "+10%". All
			// others show a count such as "x 5".
			return string.Format("+{0}%", commodity.product.CommodityRatioAmount);
		}

		return string.Format("x {0}", commodity.product.CommodityAmount);
	}
}
