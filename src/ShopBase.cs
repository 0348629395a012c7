/*
 * Shop screen that combines store products from the billing service with in-game commodities into
 * one list and shows it by category tab. The static Show and ShowSimple methods run a
 * PreloadCommand under the loading indicator. That command fetches the product list, caches the
 * shop prefabs, background, atlases and effects, and is then handed to Setup or SetupSimpleMode on
 * the spawned screen. OnShowing reads the command's products or error into GetPayingItems, which
 * builds iMerchandice; SetupItems and ChangeCategory then filter it by selectCategory and fill
 * cellList through ShopBaseProtocol. The commodity that expires soonest is tracked so LateUpdate
 * can force a reload, and when the screen is unspawned the new virtual items in every viewed
 * category are marked as read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using Sisters;
using Jackpot.Extensions;
using Daughters;
using DataModel;

/// <summary>
/// Shopで使用されるデータの定義および各シーンへの画面遷移およびコールバック設定を記述する
/// </summary>
public class ShopBase : UISceneNode
{
	/// <summary>
	/// Effect paths that PreloadCommand loads through EffectManager under the Shop category. The
	/// resulting loader is passed to every ShopCell.
	/// </summary>
	public static List<string> EfPaths = new List<string>{"Tmp/effect/ValueAnim/CampaignBelt" };
	/// <summary>
	/// Tab categories, compared against each IMerchandise's Category. None means nothing is chosen
	/// yet, and SetupItems then picks a default.
	/// </summary>
	public enum CategoryType
	{
#pragma warning disable 1591
		Gem,
		Item,
		Point,
		Sale,
		ProofPoint,
		None,
#pragma warning restore 1591
	}

	/// <summary>
	/// Simple is set only by SetupSimpleMode. Setup throws when asked for Simple, so it only
	/// accepts Normal or Back.
	/// </summary>
	public enum ShopMode
	{
#pragma warning disable 1591
		Normal,
		Back,
		Simple,
#pragma warning restore 1591
	}

	/// <summary>
	/// プロトコル申請用内部クラス
	/// </summary>
	private class ShopBaseProtocol : JITContentProtocol
	{
		/// <summary>
		/// parent supplies the filtered list and the purchase callbacks, and listView is the
		/// transform that spawned cells are parented under.
		/// </summary>
		ShopBase parent;
		UIJITContent listView;
		public ShopBaseProtocol(ShopBase parent, UIJITContent listView)
		{
			this.parent = parent;
			this.listView = listView;
		}
		/// <summary>
		/// Len goes through SelectIMerchandice, so each access runs FindAll over the whole list and
		/// builds a new list.
		/// </summary>
		public override int Len { get { return parent.SelectIMerchandice.Count; } }
		public override UIWidget CellAt(int index)
		{
			// Returns null while no list has been loaded yet or when the index is outside
			// 0..Len-1.
			if(parent.IMerchandice == null || (index < 0 || Len <= index)) return null;

			var ret = ResourceManager.Spawn(
				"Prefabs/Shop/ShopCell"
				, listView.transform
				, Daughters.CategoryEnum.Shop
				, true);

			var item = ret.GetComponent<ShopCell>();
			// Finish and ErrorFinish are read at this moment, so each cell keeps the callbacks
			// that were set when it was created.
			item.Setup(parent.SelectIMerchandice[index], parent.EfLoader, parent.Finish, parent.ErrorFinish);
			// Subscribing here and unsubscribing in Retire keeps one handler per live cell while
			// cells are pooled and reused.
			item.OnDetailClick += parent.OnDetailClick;
			return ret.GetComponent<UIWidget>();
		}
		public override void Retire(UIWidget cell)
		{
			var item = cell.GetComponent<ShopCell>();
			item.OnDetailClick -= parent.OnDetailClick;
			ResourceManager.Unspawn(cell.gameObject);
		}
	}

	/// <summary>
	/// Loading-indicator command: required counts the requests it started and done counts their
	/// completions. The effect loader is tracked separately through EfLoader.
	/// </summary>
	private class PreloadCommand : ILoadingIndicatorCommand
	{
		public Jackpot.Billing.QueryError QueryError { get; private set; }
		public IList<PurchaseProduct> Products { get; private set; }

		public UIEffectLoader EfLoader { get; private set; } 

		private int required = 0, done = 0;
		/// <summary>
		/// Example: billing supported, two prefabs missing and three atlas types gives required =
		/// 6, so isDone stays false until six callbacks have fired and the effect loader reports
		/// loaded.
		/// </summary>
		public bool isDone { get { return required == done && EfLoader != null && EfLoader.IsLoaded; } }

		public PreloadCommand(){}

		/// <summary>
		/// Lets RefreshScreen overwrite the cached result with the latest fetch.
		/// </summary>
		public void RefreshData(IList<PurchaseProduct> product, Jackpot.Billing.QueryError queryError)
		{
			Products = product;
			QueryError = queryError;
		}

		public void Process()
		{
			#region Load tmp data
			// When billing is unsupported, Products and QueryError stay null. OnShowing checks
			// IsBillingSupported itself for that case.
			if(Jackpot.Billing.BillingService.Instance.IsBillingSupported())
			{
				DefaultPurchaseCommand.Instance.Resume();
				// Counted before the request is made, so a callback that runs immediately still
				// adds to done only after required already includes it.
				++required;
				DefaultPurchaseCommand.Instance.GetProductList(
					(products) => 
					{
						Products = products;
						++done;
					}, 
					(error) =>
					{
						QueryError = error;
						// On error Products becomes an empty list as well, which is why OnShowing
						// checks QueryError before Products.
						Products = new List<PurchaseProduct>();
						++done;
					}
				);
			}

			// ReserveIfContains returning true means the asset is already held. Only missing
			// assets are counted and requested, and every request finishes in LoadComplete.
			if (!ResourceManager.ReserveIfContains("Prefabs/Shop/ShopCell"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/Shop/ShopCell", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Shop/ShopPurchaseDialog"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/Shop/ShopPurchaseDialog", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Shop/ShopBuyHistory"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/Shop/ShopBuyHistory", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Shop/ShopBuyHistoryCell"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/Shop/ShopBuyHistoryCell", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Shop/ShopVirtualMoneyHistoryHoldings"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/Shop/ShopVirtualMoneyHistoryHoldings", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Shop/ShopPointBar"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/Shop/ShopPointBar", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/DetailDialog/ShopDetail"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/SceneHome/UI/DetailDialog/ShopDetail", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/SceneHome/UI/DetailDialog/DetailDialog"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/SceneHome/UI/DetailDialog/DetailDialog", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}
			if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/EmptyListNotification"))
			{
				++required;
				ResourceManager.AddLoadRequest("Prefabs/Common/UI/EmptyListNotification", Daughters.PriorityEnum.Synchronous, 
											   Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}

			// The shop background is the only asynchronous request here. Setup later reads it back
			// with ResourceManager.Get.
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-shop"))
			{
				++required;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-shop", Daughters.PriorityEnum.Asynchronous, 
											              Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
			}

			// One atlas load per AtlasType value, each adding one to required and one to done when
			// it finishes.
			foreach(var type in Enum.GetValues(typeof(Sisters.AtlasType)))
			{
				++required;
				LoadAtlasHelper.Load(DMUtility.AtlasTypeToPath((Sisters.AtlasType)type), () => { ++done; });
			}

			// Not counted in required. isDone instead waits until this callback has set EfLoader
			// and the loader is loaded.
			EffectManager.Instance.Load(EfPaths, CategoryEnum.Shop, loader =>
				{
					EfLoader = loader;
				});
			#endregion
		}
		/// <summary>
		/// The asset type and name are ignored, because only the count matters.
		/// </summary>
		private void LoadComplete(Type t, string n) { ++done; }
	}

	#region InspectorConnectedField
	/// <summary>
	/// Inspector bindings. cellList hosts the cells created by ShopBaseProtocol, emptyRoot
	/// positions the empty-list notification, and goButton is shown by Setup and hidden by
	/// SetupSimpleMode.
	/// </summary>
	[SerializeField]
	UIJITContent cellList;
	[SerializeField]
	GameObject scrollView;
	[SerializeField]
	Transform container;
	[SerializeField]
	UIRect emptyRoot;
	[SerializeField]
	GameObject goButton;
	/// <summary>
	/// SetupItems turns on the tab that matches the chosen category. pointTab is additionally
	/// enabled or disabled in GetPayingItems.
	/// </summary>
	[SerializeField]
	UITab gemTab;
	[SerializeField]
	UITab itemTab;
	[SerializeField]
	UITab pointTab;
	[SerializeField]
	UITab saleTab;
	[SerializeField]
	UITab proofTab;
	/// <summary>
	/// Hidden while the screen is showing, and turned on again in OnHidden and OnUnspawn.
	/// </summary>
	[SerializeField]
	GameObject transitionBackground;
	[SerializeField]
	UITextureBackground background;
	#endregion

	/// <summary>
	/// 現在、タブで選択中の表示カテゴリ
	/// </summary>
	public CategoryType SelectCategory { get { return selectCategory; } }
	/// <summary>
	/// Stays None until SetupItems picks a default or a caller passes a category.
	/// </summary>
	CategoryType selectCategory = CategoryType.None;
	/// <summary>
	/// Categories opened through ChangeCategory, each stored once. OnUnspawn marks their items as
	/// read.
	/// </summary>
	List<CategoryType> displayCategory = new List<CategoryType>();

	/// <summary>
	/// Shop系画面全般で使用するリスト
	/// </summary>
	List<IMerchandise> iMerchandice;
	/// <summary>
	/// Null until the first GetPayingItems call.
	/// </summary>
	public List<IMerchandise> IMerchandice { get { return iMerchandice; } }
	/// <summary>
	/// Returns a fresh list on every access, and an empty one before loading, so callers can use
	/// Count without a null check.
	/// </summary>
	public List<IMerchandise> SelectIMerchandice { get {
		return iMerchandice == null ? new List<IMerchandise>(0)
									 : iMerchandice.FindAll(merchandice => { return merchandice.Category == selectCategory; }); } }
	/// <summary>
	/// Set by OnDetailClick. ChangeCategory uses it to scroll back to the same product and clears
	/// it once found.
	/// </summary>
	public IMerchandise SelectedMerchandise { get; private set; }

	/// <summary>
	/// 購入完了時に呼び出されるコールバック
	/// </summary>
	public System.Action Finish { get { return backFromSimpleModeBoughtCallback; } }
	/// <summary>
	/// 購入時にエラーが発生した際に呼び出されるコールバック
	/// </summary>
	public System.Action ErrorFinish { get { return backFromSimpleModeErrorCallback; } }

	/// <summary>
	/// 外から入ってきたときに使われるオブジェクトに表示モードを設定させる部分
	/// </summary>
	ShopMode Mode = ShopMode.Normal;
	/// <summary>
	/// 入ってきたときのアンカー先を設定する
	/// </summary>
	bool isSubRoot = false;

	/// <summary>
	/// シンプルモードルート以外で入ってきた場合に機能する
	/// </summary>
	System.Action backFromSimpleModeBoughtCallback ;
	/// <summary>
	/// シンプルモードルートで入ってきた場合に機能する
	/// </summary>
	System.Action backFromSimpleModeCancelCallback;
	/// <summary>
	/// シンプルモードで入ってきた場合に機能する
	/// </summary>
	System.Action backFromSimpleModeErrorCallback;

	/// <summary>
	/// 生成時に使用していたコマンドデータ
	/// 商品情報の取得に使われている。
	/// </summary>
	PreloadCommand preloadCommand;

	/// <summary>
	/// Set by Show or ShowSimple from the finished preload command before Setup runs.
	/// </summary>
	public UIEffectLoader EfLoader { get; private set; }

	/// <summary>
	/// Awake時にリストのプロトコルを設定している
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Installed in Awake so the protocol already exists when SetupItems populates the list.
		cellList.proto = new ShopBaseProtocol(this, cellList);
	}

	/// <summary>
	/// 監視中の商品の時間切れを検出してリストを更新しなおす
	/// </summary>
	void LateUpdate()
	{
		// surveillanceItem is the commodity with the smallest positive RemainingTime. Clearing it
		// before showing the dialog means the dialog appears only once, and the OK button's
		// refresh picks a new one.
		if(surveillanceItem != null && surveillanceItem.RemainingTime <= 0)
		{
			surveillanceItem = null;
			UICommonDialog.Show(
					DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_DES"),
					UICommonDialog.ButtonStyle.Positive,
					DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_EVENT_ENDED_RELOAD_OK"),
					(dialog) => { //ok
						RefreshScreen();
					}, true, null);
		}
	}

	#region Override
	public override string Name { get { return "SHOP_MAIN_TITLE"; } }

	public override UISceneAttributes Attributes {
		get {
			// SubRoot is added only when isSubRoot is set; Show defaults it to true and ShowSimple
			// sets it to false.
			var attr = UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
			if (isSubRoot) return attr | UISceneAttributes.SubRoot;

			return attr;
		}
	}

	/// <summary>
	/// 通常モードでのショップ生成
	/// </summary>
	void Setup(PreloadCommand command, ShopMode mode = ShopMode.Normal, CategoryType cat = CategoryType.None, System.Action buttonClose = null)
	{
		// Simple mode needs its own callbacks and close behaviour, which only SetupSimpleMode sets
		// up.
		if(mode == ShopMode.Simple) throw new Exception("please use SetupSimpleMode method");

		Mode = mode;
		selectCategory = cat;

		// In normal mode a purchase only refreshes the list (and only on the Gem tab), and there
		// are no cancel or error callbacks.
		backFromSimpleModeBoughtCallback = RefreshPayingItems; 
		backFromSimpleModeCancelCallback = null;
		backFromSimpleModeErrorCallback = null;

		this.buttonCloseOverride = buttonClose;
		this.preloadCommand = command;
		goButton.SetActive(true);
		background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-shop", Daughters.CategoryEnum.Default);
	}

	/// <summary>
	/// シンプルモードでのショップ生成 通常behabiorアクションから表示
	/// </summary>
	void SetupSimpleMode(PreloadCommand command
						, System.Action boughtCallback = null													//購入時に呼び出されるメソッド
						, System.Action cancelCallback = null												//キャンセル未に呼び出されるメソッド
						, System.Action errorCallback = null												//購入時にエラーが発生した際に呼び出されるメソッド
						, CategoryType cat = CategoryType.Sale											//ショップウィンドウ表示時の優先カテゴリ
		){
		Mode = ShopMode.Simple;
		selectCategory = cat;

		// All three fields are cleared first, so callbacks from an earlier setup of this pooled
		// object cannot remain.
		backFromSimpleModeBoughtCallback = null;
		backFromSimpleModeCancelCallback = null;
		backFromSimpleModeErrorCallback = null;
		backFromSimpleModeBoughtCallback += boughtCallback;
		// Combined delegate: the caller's boughtCallback runs first, then RefreshPayingItems. If
		// boughtCallback is null, only RefreshPayingItems remains.
		backFromSimpleModeBoughtCallback += RefreshPayingItems;
		backFromSimpleModeCancelCallback = cancelCallback;
		backFromSimpleModeErrorCallback = errorCallback;

		//キャンセルで呼ばれるメソッドを定義する。ぶっちゃげ名前のふりわけ
		buttonCloseOverride = () => {
			UISceneManager.Instance.RemoveScreen(false);
			buttonCloseOverride = null;
			if(backFromSimpleModeCancelCallback != null) {
				backFromSimpleModeCancelCallback();
			}
		};

		this.preloadCommand = command;
		goButton.SetActive(false);
		background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-shop", Daughters.CategoryEnum.Default);

		// If the resources bar is hidden now, the civ and menu buttons are disabled as soon as it
		// finishes showing.
		if(UISceneManager.Instance.ResourcesUI.Status == BasicUIState.Hidden)
		{
			UISceneManager.Instance.ResourcesUI.onFinishShowing += () =>
			{
				UISceneManager.Instance.SetEnableCiviButton(false);
				UISceneManager.Instance.SetEnableMenuButton(false);
			};
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		transitionBackground.SetActive(false);

		SetupHeader();

		// Without billing the shop shows only in-game commodities. If billing works but the
		// command has neither an error nor products, nothing is filled here.
		if(!Jackpot.Billing.BillingService.Instance.IsBillingSupported())
		{
			GetPayingItems(new List<PurchaseProduct>());
		}
		else if(preloadCommand != null)
		{
			if(preloadCommand.QueryError != null)
			{
				OnProductListError(preloadCommand.QueryError);
			}
			else if(preloadCommand.Products != null)
			{
				GetPayingItems(preloadCommand.Products);
			}
		}
	}

	/// <summary>
	/// Besides clearing the cells and restoring the resources bar, the point bar is kept visible
	/// only when a Point or ProofPoint tab is open and the next screen is a DetailDialog.
	/// </summary>
	protected override void OnHiding()
	{
		base.OnHiding();

		cellList.Empty();
		UISceneManager.Instance.ResourcesUI.SetEnable(true, true);
		UISceneManager.Instance.ResourcesUI.SetCivEffectEnable(true);

		if((selectCategory != CategoryType.Point && selectCategory != CategoryType.ProofPoint)
			|| UISceneManager.Instance.Current.Next == null || UISceneManager.Instance.Current.Next.GetType() != typeof(DetailDialog))
			ShopPointBar.Hide(false);
	}

	protected override void OnHidden()
	{
		base.OnHidden();
		transitionBackground.SetActive(true);
	}

	public override void OnUnspawn()
	{
		// Runs before the base unspawn, while iMerchandice and displayCategory still describe what
		// the user saw.
		ReadDisplayMerchandise();

		transitionBackground.SetActive(true);

		if(Mode == ShopMode.Simple && UISceneManager.Instance.ResourcesUI != null)
		{
			UISceneManager.Instance.ResourcesUI.SetEnable(true, true);
			UISceneManager.Instance.ResourcesUI.SetCivEffectEnable(true);
		}

		if(emptyListNotification != null)
		{
			ResourceManager.Unspawn(emptyListNotification.gameObject);
			emptyListNotification = null;
		}
		base.OnUnspawn();
	}
	#endregion Override

	/// <summary>
	/// Passed to DetailDialog as its callback, so closing the detail dialog reloads the list and
	/// recomputes the expiry watch.
	/// </summary>
	public void ResetSurveillanceItemAndRefreshScreen()
	{
		surveillanceItem = null;
		RefreshScreen();
	}

	#region EventHandler 定型メソッドなので名前は触らないこと
	public void OnGemClick()
	{
		// Each tab handler returns early for the tab that is already selected, so the list is not
		// rebuilt needlessly.
		if(SelectCategory == CategoryType.Gem)
			return;

		ChangeCategory(ShopBase.CategoryType.Gem);
	}

	public void OnItemClick()
	{
		if (SelectCategory == CategoryType.Item)
			return;

		ChangeCategory(ShopBase.CategoryType.Item);
	}

	public void OnPointClick()
	{
		if (SelectCategory == CategoryType.Point)
			return;

		ChangeCategory(ShopBase.CategoryType.Point);
	}

	public void OnSaleClick()
	{
		if (SelectCategory == CategoryType.Sale)
			return;

		ChangeCategory(ShopBase.CategoryType.Sale);
	}

	public void OnProofPointClick()
	{
		if(SelectCategory == CategoryType.ProofPoint) return;
		ChangeCategory(CategoryType.ProofPoint);
	}

	public void OnGobletPurchaseLogClick()
	{
		// The point bar is hidden before the history screen is pushed on top.
		ShopPointBar.Hide(false);
		UISceneManager.Instance.AddScreen(
			"Prefabs/Shop/ShopVirtualMoneyHistory", CategoryEnum.Shop, obj =>
			{
				var screen = obj.GetComponent<ShopVirtualMoneyHistory>();
				screen.DisplayableCategory = DataModel.DisplayableVirtualMoneyCategory.Goblet;
				screen.DisplayType = ShopVirtualMoneyHistory.DisplayCategory.Purchase;
			});
	}

	public void OnGemPurchaseLogClick()
	{
		ShopPointBar.Hide(false);
		UISceneManager.Instance.AddScreen(
			"Prefabs/Shop/ShopVirtualMoneyHistory", CategoryEnum.Shop, obj =>
			{
				var screen = obj.GetComponent<ShopVirtualMoneyHistory>();
				screen.DisplayableCategory = DataModel.DisplayableVirtualMoneyCategory.Gem;
				screen.DisplayType = ShopVirtualMoneyHistory.DisplayCategory.Purchase;
			});
	}

	public void OnShopLogClick()
	{
		ShopPointBar.Hide(false);
		UISceneManager.Instance.AddScreen("Prefabs/Shop/ShopBuyHistory", CategoryEnum.Shop);
	}

	/// <summary>
	/// Throws on null. Otherwise it remembers the selection so ChangeCategory can scroll back to it
	/// later.
	/// </summary>
	public void OnDetailClick(IMerchandise selected, int cost)
	{
		if (selected == null)
		{
			throw new Exception("product is null..");
		}

		SelectedMerchandise = selected;
		DetailDialog.ShowShop(
			selected,
			cost,

			ResetSurveillanceItemAndRefreshScreen
		);
	}
	#endregion

	#region SUPPORT METHODS
	/// <summary>
	/// Fetches the product list again behind the indicator and stores the result in preloadCommand.
	/// It relies on preloadCommand having been set by Setup or SetupSimpleMode.
	/// </summary>
	void RefreshScreen()
	{
		cellList.Empty();

		if(!Jackpot.Billing.BillingService.Instance.IsBillingSupported())
		{
			GetPayingItems(new List<PurchaseProduct>());
		}
		else
		{
			UISceneManager.StartIndicator(true);
			DefaultPurchaseCommand.Instance.GetProductList(
				(products) =>
				{
					preloadCommand.RefreshData(products, null);
					GetPayingItems(products);
					UISceneManager.StopIndicator();
				},
				(error) =>
				{
					preloadCommand.RefreshData(new List<PurchaseProduct>(), error);
					OnProductListError(error);
					UISceneManager.StopIndicator();
				}
			);
		}
	}

	void RefreshPayingItems()
	{
		// A purchase reloads the list only while the Gem tab is open.
		if (SelectCategory == CategoryType.Gem)
		{
			RefreshScreen();
		}
	}

	/// <summary>
	/// ショップデータと購入データを組み合わせて、詳細表示に飛ばす構造体を生成する
	/// </summary>
	void GetPayingItems(IList<PurchaseProduct> list)
	{
		//Currently reopen does not include re-get items logic

		// 購入時等ショップの引数のフラグが立っている時のみResourceManager非表示
		if(Mode == ShopMode.Simple) 
		{
			// In Simple mode the resources bar and its civ effect are hidden; OnHiding and
			// OnUnspawn turn them back on.
			UISceneManager.Instance.ResourcesUI.SetEnable(false, true);
			UISceneManager.Instance.ResourcesUI.SetCivEffectEnable(false);
		}

		// Money products are added once with a null shop type. Then, for each shop type,
		// limited-sale products are added under the sale type, item products under the item type,
		// and every commodity of that type, so one product can appear under more than one type.
		var physics = new List<IMerchandise>();
		foreach(var p in list)
		{
			if(p.VirtualMoneyCategory == VirtualMoneyCategory.money) physics.Add(new PhysicalMerchandise(null, p)); 
		}

		var shopService = Model.Instance.D.ShopService;

		var shopTypes = shopService.GetShopTypes();
		// The soonest expiry is rebuilt from scratch: for commodities with remaining times 300, 0
		// and 120, the 0 is skipped and 120 is kept.
		surveillanceItem = null;
		foreach(var shopType in shopTypes)
		{
			if(shopType.Type == Sisters.ShopType.sale)
			{
				foreach(var p in list)
				{
					if(p.IsLimitedSale) physics.Add(new PhysicalMerchandise(shopType, p)); 
				}
			}

			if(shopType.Type == Sisters.ShopType.item)
			{
				foreach(var p in list)
				{
					if(p.VirtualMoneyCategory == VirtualMoneyCategory.item) 
						physics.Add(new PhysicalMerchandise(shopType, p)); 
				}
			}

			var cs = shopService.GetSortedCommodities(shopType.Type);
			foreach(var cm in cs)
			{
				if(cm.RemainingTime > 0)
				{
					if (surveillanceItem == null)
					{
						surveillanceItem = cm;
					}
					else if (surveillanceItem.RemainingTime > cm.RemainingTime)
					{
						surveillanceItem = cm;
					}
				}
				// Every commodity is listed, including those whose RemainingTime is zero or below.
				physics.Add(new VirtualMerchandise(shopType, cm));
			}
		}
		SetupItems(physics);

		// The point tab is usable only when the player belongs to an alliance and is its master.
		pointTab.isEnabled = Model.Instance.D.AllianceService.MyAlliance != null
			&& Model.Instance.D.AllianceService.MyAlliance.MasterPerson.ID == Model.Instance.D.PlayerService.ID;
	}
	void OnProductListError(Jackpot.Billing.QueryError error = null)
	{
		// Only maintenance and still-purchasing errors change the keys; every other case keeps the
		// generic message and OK key. Pressing OK rebuilds the shop without store products.
		var message = "SHOP_ERROR_DIALOG_CANT_BUY";
		string okKey = "SHOP_ERROR_DIALOG_CANT_BUY_OK";
		if(error.IsMaintenaceAppServer)
		{
			message = "SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE";
			okKey = "SHOP_ERROR_DIALOG_CANT_BUY_MAINTENANCE_OK";
		}
		else if(error.IsStillPurchasing)
		{
			message = "SHOP_ERROR_DIALOG_CANT_BUY_FAILURE";
			okKey = "SHOP_ERROR_DIALOG_CANT_BUY_FAILURE_OK";
		}
		else if(error.IsInvalidOperation)
		{
			message = "SHOP_ERROR_DIALOG_CANT_BUY";
		}
		else if(error.IsFailedOnPlatformRequest)
		{
			message = "SHOP_ERROR_DIALOG_CANT_BUY";
		}
		else if(error.IsFailedOnQueryRequest)
		{
			message = "SHOP_ERROR_DIALOG_CANT_BUY";
		}

		UICommonDialog.Show(
				DMUtility.GetDicMappedString(message),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString(okKey),
				(dialog) => { //ok
					GetPayingItems(new List<PurchaseProduct>());
				}, true, null);
	}
	/// <summary>
	/// Sets the category, rebuilds the cells, updates the header and records the category as
	/// viewed.
	/// </summary>
	void ChangeCategory(CategoryType category)
	{
		selectCategory = category;
		cellList.Empty();

		if(SelectIMerchandice.Count > 0)
		{
			var proto = cellList.proto as ShopBaseProtocol;

			if(proto != null && SelectedMerchandise != null)
			{
				// The selected product is looked up by product ID among items of the same
				// merchandise kind; -1 means it is not in this category.
				int futureStartIndex = -1; //if do not hit. reset index
				var selectedMerchandiseVirtul = SelectedMerchandise as VirtualMerchandise;
				var selectedMerchandisePhysics = SelectedMerchandise as PhysicalMerchandise;

				if(selectedMerchandiseVirtul != null)
				{
					for(int i = 0, length = SelectIMerchandice.Count; i < length; ++i)
					{
						VirtualMerchandise nextItem = SelectIMerchandice[i] as VirtualMerchandise;
						if(nextItem == null) continue;

						if(nextItem.product.ID == selectedMerchandiseVirtul.product.ID)
						{
							futureStartIndex = i;
							break;
						}
					}
				}
				else if(selectedMerchandisePhysics != null)
				{
					for(int i = 0, length = SelectIMerchandice.Count; i < length; ++i)
					{
						PhysicalMerchandise nextItem = SelectIMerchandice[i] as PhysicalMerchandise;
						if(nextItem == null) continue;

						if(nextItem.product.ID == selectedMerchandisePhysics.product.ID)
						{
							futureStartIndex = i;
							break;
						}
					}
				}


				// On a hit the list is centred on that cell and the selection is cleared, so the
				// next tab change starts at the top.
				if(futureStartIndex > -1)
				{
					SelectedMerchandise = null;
					cellList.Populate(futureStartIndex, cellList.CenterOnStartIndexOffset);
				}
				else
				{
					cellList.Populate(0, 0f);
				}
			}
			else
			{
				cellList.Populate(0, 0f);
			}

			if(emptyListNotification != null)
			{
				emptyListNotification.gameObject.SetActive(false);
			}

		} 
		else
		{
			// The Gem tab gets its own empty-list text, and every other category uses the item
			// text.
			string text = category == CategoryType.Gem ? "SHOP_ERROR_GEM_LIST_BLANK" : "SHOP_ERROR_ITEM_LIST_BLANK";
			
			ShowEmptyListNotification(text);
		}

		SetupHeader();

		if(!displayCategory.Contains(category)) displayCategory.Add(category);
	}

	/// <summary>
	/// The notification is spawned once under this screen, only reshown after that, and unspawned
	/// in OnUnspawn.
	/// </summary>
	private void ShowEmptyListNotification(string dicKey)
	{
		if(emptyListNotification == null)
		{
			emptyListNotification = ResourceManager.Spawn(
				"Prefabs/Common/UI/EmptyListNotification",
				transform,
				Daughters.CategoryEnum.Shop,
				true
			).GetComponent<EmptyListNotification>();
		}
		else
		{
			emptyListNotification.gameObject.SetActive(true);
		}

		emptyListNotification.AdjustPositionAndDepth(emptyRoot, dicKey, true);
	}

	void SetupHeader()
	{
		// The Point branch reads MyAlliance directly, so it expects the player to be in an
		// alliance.
		if(selectCategory == CategoryType.Point)
		{
			ShopPointBar.Show(new ShopPointBar.AmountViewItem(
				"Prefabs/Atlas/ui-CommonAtlas", "icon-point-alliance", Model.Instance.D.AllianceService.MyAlliance.CurrentAlliancePoint
			));
		} 
		else if(selectCategory == CategoryType.ProofPoint) 
		{
			ShopPointBar.Show(new ShopPointBar.AmountViewItem(
				"Prefabs/Atlas/ui-CommonAtlas", "icon-point-exchange", Model.Instance.D.PlayerService.ProofPoint
			));
		}
		else 
		{
			ShopPointBar.Hide(false);
		}
	}

	void SelectDefaultCategory()
	{
		// Tries Sale, then Gem, then Item and stops at the first that has items; if all three are
		// empty, Item stays selected. Example: with no sale items but some gems, Gem is chosen.
		var defaultSelectTerms = new CategoryType[]{ CategoryType.Sale, CategoryType.Gem, CategoryType.Item };
		for(int i = 0; i < defaultSelectTerms.Length; i++)
		{
			selectCategory = defaultSelectTerms[i];
			if(SelectIMerchandice.Count > 0) break;
		}
	}
	#endregion

	/// <summary>
	/// アイコンタブ初期化時、データロード後呼ばれるメソッド
	/// </summary>
	void SetupItems(List<IMerchandise> paramList)
	{
		#region 商品ストックマルダシ
		// The whole list is replaced, so the old items are no longer shown.
		iMerchandice = paramList;
		#endregion
		if(selectCategory == CategoryType.None)
		{
			SelectDefaultCategory();
		}

		switch (selectCategory)
		{
		case CategoryType.Gem:
			gemTab.Value = true;
			break;
		case CategoryType.Item:
			itemTab.Value = true;
			break;
		case CategoryType.Point:
			pointTab.Value = true;
			break;
		case CategoryType.ProofPoint:
			proofTab.Value = true;
			break;
		case CategoryType.Sale:
			saleTab.Value = true;
			break;
		default:
			break;
		}

		// Called even when the selected category has no tab, so the cells and header always match
		// selectCategory.
		ChangeCategory(selectCategory);
	}

	/// <summary>
	/// カテゴリで表示されていた（いない場合も存在するが）商品をすべて表示済みに変更する
	/// </summary>
	void ReadDisplayMerchandise()
	{
		// Nothing is marked unless some category was opened during this visit.
		if(displayCategory.Count == 0) return;

		foreach(var cat in displayCategory)
		{
			ReadMerchandiseByCategory(cat);
		}
	}

	void ReadMerchandiseByCategory(CategoryType category)
	{
		if(!displayCategory.Contains(category)) return;

		// The loop stops at the first item that is not VirtualMerchandise, so only new virtual
		// items before that point are marked as read.
		var merchandices = iMerchandice.FindAll(m => m.Category == category);
		foreach(var merchandice in merchandices)
		{
			var virtualMerchandice = merchandice as VirtualMerchandise;
			if(virtualMerchandice == null) break;

			if(virtualMerchandice.product.IsNew)
			{
				virtualMerchandice.product.ToRead();
			}
		}
	}
	#region ShopBase生成用static系メソッド

	/// <summary>
	/// Runs the preload under the loading indicator and only then adds the screen. isSubRoot and
	/// EfLoader are set on the new screen before Setup receives the finished command.
	/// </summary>
	public static void Show(Transition transition, CategoryType type = CategoryType.None, bool isSubRoot = true, System.Action buttonClose = null)
	{
		var comm = new PreloadCommand();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(comm,
			() =>
			{
				UISceneManager.Instance.AddScreen("Prefabs/Shop/ShopBase", transition, CategoryEnum.Shop,  (go) =>
					{
						var shop = go.GetComponent<ShopBase>();
						shop.isSubRoot = isSubRoot;
						shop.EfLoader = comm.EfLoader;
						shop.Setup(comm, cat: type, buttonClose: buttonClose);
					}, false, false);
			}
		, true);
	}
	/// <summary>
	/// Simple-mode entry point: the screen slides in from the bottom, is never a sub root, and by
	/// default opens the Gem tab.
	/// </summary>
	public static void ShowSimple(System.Action boughtCallback, System.Action cancelCallback, System.Action errorCallback = null, CategoryType type = CategoryType.Gem)
	{
		var comm = new PreloadCommand();
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(comm,
			() =>
			{
				UISceneManager.Instance.AddScreen("Prefabs/Shop/ShopBase", new TransitionBottom(), CategoryEnum.Shop,  (go) =>
					{
						var shop = go.GetComponent<ShopBase>();
						shop.isSubRoot = false;
						shop.EfLoader = comm.EfLoader;
						shop.SetupSimpleMode(comm, boughtCallback, cancelCallback, errorCallback, type);
					}, false, false);
			}
		, true);
	}

	#endregion
	/// <summary>
	/// ショップタイプからタブ切り替え先の情報に変換するメソッド
	/// </summary>
	/// <returns>The shop type.</returns>
	/// <param name="shopType">Shop type.</param>
	public static CategoryType CastToCategoryType(IShopType shopType)
	{
		// A null shop type maps to Gem; any type not listed below throws.
		if(shopType == null) return CategoryType.Gem;

		switch(shopType.Type)
		{
		case Sisters.ShopType.item:
			return CategoryType.Item;
		case Sisters.ShopType.sale:
			return CategoryType.Sale; // 確認済み
		case Sisters.ShopType.point:
			return CategoryType.Point;
		case Sisters.ShopType.proof_point:
			return CategoryType.ProofPoint;
		default:
			throw new Exception("unsupported Shop Type");
		}
	}

	/// <summary>
	/// The commodity with the soonest positive expiry, set in GetPayingItems and checked every
	/// LateUpdate.
	/// </summary>
	IShopCommodity surveillanceItem;
	/// <summary>
	/// Created lazily by ShowEmptyListNotification and released in OnUnspawn.
	/// </summary>
	private EmptyListNotification emptyListNotification;
}
