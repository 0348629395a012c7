/*
 * Lets the player pick boost items, grouped by category, and buy those not yet owned. Show runs
 * PreloadCommand under the loading indicator, adds the screen, and calls Setup, which copies the
 * selection and builds one BoostItemContent per category through CreateCells. The contents report
 * taps through OnSelectItem, which updates the working selectedItems list and the detail view. OK
 * either applies the selection directly through ApplyBoostItems or opens a purchase dialog, whose
 * success and error callbacks apply the selection or rebuild the screen. Hiding the screen sets
 * isRefresh so that the next showing reloads categories and items.
 */
using System.Collections.Generic;
using UnityEngine;

using IMyItem = DataModel.IMyItem;
using IBoosteItemCategory = DataModel.IBattleBoostItemCategory;
using CategoryEnum = Daughters.CategoryEnum;
using PriorityEnum = Daughters.PriorityEnum;
using LifeTimeEnum = Daughters.LifeTimeEnum;
using AtlasType = Sisters.AtlasType;

public class BoostItemSelectScreen : UISceneNode {

	/// <summary>
	/// Queues synchronous loads for the prefabs not already cached, loads every atlas type, and
	/// counts the completions.
	/// </summary>
	class PreloadCommand : ILoadingIndicatorCommand
	{
		int required = 0;
		int done = 0;
		public bool isDone {
			get {
				// Both counters start at 0, so this is true before Process runs and again once
				// every atlas callback has fired; for example, 4 atlas types need done to reach 4.
				return required == done;
			}
		}
		
		public void Process()
		{
			// Reserves the resource if it is already cached; otherwise it requests a load tied to
			// the level-change lifetime.
			if(!ResourceManager.ReserveIfContains(PrefabPath, null))
			{
				ResourceManager.AddLoadRequest(PrefabPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}

			if(!ResourceManager.ReserveIfContains (ScrollContentPath, null))
			{
				ResourceManager.AddLoadRequest(ScrollContentPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}


			if(!ResourceManager.ReserveIfContains (BoostItemIconPath, null))
			{
				ResourceManager.AddLoadRequest(BoostItemIconPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}
			
			
			if(!ResourceManager.ReserveIfContains (BoostItemBuyConfirmDialogPath, null))
			{
				ResourceManager.AddLoadRequest(BoostItemBuyConfirmDialogPath, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			}
			
		
			// Each enum value adds one to required, and its load callback adds one to done.
			foreach(AtlasType type in System.Enum.GetValues(typeof(AtlasType)))
			{
				required ++;
				LoadAtlasHelper.Load (DMUtility.AtlasTypeToPath (type), () => {
					done ++;
				});
			}
		}
	}
	[SerializeField]
	private UIScrollViewMod scroll;
	[SerializeField]
	private UITable gridScroll;
	[SerializeField]
	private Transform scrollParent;
	[SerializeField]
	private BoostItemCtrl currentSelectedItemView;
	[SerializeField]
	private GameObject[] selectedItemObject;
	[SerializeField]
	private GameObject[] notSelectedItemObject;

	/// <summary>
	/// One entry per category, in the order of categories; null after Dispose.
	/// </summary>
	private BoostItemContent[] contents;

	/// <summary>
	/// Working copy of the selection; it may contain items with Amount 0 that still have to be
	/// bought.
	/// </summary>
	private IList<IMyItem> selectedItems;
	private IList<IBoosteItemCategory> categories;
	private System.Action<IList<IMyItem>> callback;
	private IMyItem currentSelectedItem;
	private System.Action onBackFromGemShop;
	private bool isEvent;
	private System.Func<bool> validateCanBuyBoostItem;
	/// <summary>
	/// Set on hiding or after a purchase error so that Refresh rebuilds the screen; cleared by
	/// Setup and by Refresh.
	/// </summary>
	private bool isRefresh = false;
	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.WeakOverlay;
		}
	}


	protected override void OnShowing()
	{
		base.OnShowing ();
		Refresh ();
	}

	protected override void OnHiding()
	{
		base.OnHiding ();
		isRefresh = true;
	}


	public override void OnBackKey()
	{
		// The back key cancels: it removes the screen without invoking callback.
		OnSelectedClickCancel();
	}

	public static void Show( 
			System.Action<IList<IMyItem>> callback,
			System.Action onBackFromGemShop,

			IList<IMyItem> selectedItems, 
			bool isEvent,
			System.Func<bool> validateCanBuyBoostItem
			)
	{
		UISceneManager.Instance.ProcessLoadingIndicatorCommand (new PreloadCommand(), ()=> {
			UISceneManager.Instance.AddScreen(PrefabPath
			, new TransitionOverlayFade(), CategoryEnum.PreBattle, (GameObject go)=>
			{
				var script = go.GetComponent<BoostItemSelectScreen>();
				script.Setup(callback
				             , onBackFromGemShop
				             , selectedItems
				             , isEvent
				             , validateCanBuyBoostItem
				              );
			}
			);
		}, true);
	}

	public void OnSelectedClickOK()
	{
		var itemObjects = GetItemsToBuy ();
		// Only unowned items (Amount 0 or less) go to the dialog; if every selected item is owned,
		// the selection applies at once.
		if( 0 < itemObjects.Count ) {
			BoostItemBuyConfirmDialog.Show( itemObjects, null, OnConfirmCompleteBuyItem, onBackFromGemShop, OnConfirmErrorBuyItem, validateCanBuyBoostItem);
		} else {
			ApplyBoostItems();
		}
	}

	public void OnSelectedClickCancel()
	{
		UISceneManager.Instance.RemoveScreen();
	}

	/// \brief Setup BoostItemSelectScreen
	private void Setup( 
			System.Action<IList<IMyItem>> callback,
			System.Action onBackFromGemShop,
			IList<IMyItem> selectedItems, bool isEvent,
			System.Func<bool> validateCanBuyBoostItem
			)
	{
		// Tears down cells from any earlier setup before new ones are built.
		Dispose();
		this.callback = callback;
		this.onBackFromGemShop = onBackFromGemShop;
		categories = Model.Instance.D.ItemService.GetBattleBoostItemCategories(isEvent);
		// A new list, so adding and removing here never changes the caller's list.
		this.selectedItems = new List<IMyItem> (selectedItems);
		this.isEvent = isEvent;
		this.validateCanBuyBoostItem = validateCanBuyBoostItem;
		isRefresh = false;
		CreateCells(isEvent);
		// Starts the detail area in its not-selected state.
		OnSelectItem (false, null);
	}

	private void Refresh()
	{
		// Skips the rebuild on the first showing after Setup; a rebuild happens only after hiding
		// or after a purchase error.
		if(isRefresh == false) {
			return;
		}
		isRefresh = false;
		categories = Model.Instance.D.ItemService.GetBattleBoostItemCategories(isEvent);
		// Re-fetches each selected item by ItemMID so that amounts and prices reflect any purchase
		// made in the meantime.
		selectedItems = GetRefreshedSelectedItemList();
		Dispose ();
		CreateCells(isEvent);
	}

	/// \brief It creates BoostItemContent.
	private void CreateCells(bool isEvent)
	{
		contents = new BoostItemContent[categories.Count];
		int i = 0;
		int c = categories.Count;
		// The final Show flag is true for every category except the last one (odd count) or the
		// last two (even count). For example, 5 categories give addAmount 4, so indices 0–3 are
		// true; 4 give addAmount 2, so indices 0–1 are true; 0 give -2 and no cells.
		int modAmount = categories.Count % 2;
		int addAmount = c - ((modAmount == 0) ? 2 : modAmount);
		for(; i < c; i++)
		{
			contents[i] = BoostItemContent.Show (scrollParent, categories[i], selectedItems, OnSelectItem, isEvent, 0 <= addAmount && addAmount > i);
		}
		// Lays out the grid only after all cells exist, then scrolls back to the start.
		gridScroll.Reposition ();
		scroll.ResetPosition ();
	}
	private void OnSelectItem(bool isSelected, IMyItem item)
	{
		IMyItem setupItem = null;
		if(item != null) {
			bool sameItem = false;
			int index = -1;
			// Matches by ItemMID rather than by reference, because after Refresh the list holds
			// objects returned by GetItemById.
			for(int i = 0, c = selectedItems.Count; i < c; i ++)
			{
				sameItem = selectedItems[i].ItemMID == item.ItemMID;
				if(sameItem) { 
					index = i;
					break;
				}
			}
			// A newly selected item is appended and shown in detail; selecting an item that is
			// already listed leaves setupItem null, which clears the detail view.
			if(isSelected && !sameItem) {
				selectedItems.Add(item);
				setupItem = item;
			}
			else if(!isSelected && sameItem && 0 <= index)
			{
				// Removing any item except the last one in the list keeps the detail view on
				// currentSelectedItem; removing the last one clears the view.
				if(index < (selectedItems.Count -1))
				{
					setupItem = currentSelectedItem;
				}
				selectedItems.RemoveAt( index );
			}
		}
		for(int i = 0, c = notSelectedItemObject.Length; i < c; i ++)
		{
			notSelectedItemObject[i].SetActive( null == setupItem );
		}
		for(int i = 0, c = selectedItemObject.Length; i < c; i++)
		{
			selectedItemObject[i].SetActive( null != setupItem );
		}
		if( null != setupItem )
		{
			// An owned item shows "x N"; an unowned one shows its price, and the last Setup
			// argument is true.
			bool canPurchase = 0 < setupItem.Amount;
			string priceString = canPurchase ? string.Format( "x {0}", setupItem.Amount ) : setupItem.Price.ToString();
			currentSelectedItemView.Setup( setupItem.Atlas, CategoryEnum.PreBattle, setupItem.Graphic, setupItem.Name, setupItem.UseMessage, priceString, !canPurchase );
		}
		currentSelectedItem = setupItem;
	}
	private void OnConfirmCompleteBuyItem()
	{
		ApplyBoostItems ();
		UISceneManager.Instance.ResourcesUI.RefreshLabels ();
		NotificationBanner.Show ("BOOST_ITEM_BUY_COMPLETED_DIALOG");
	}
	private void OnConfirmErrorBuyItem()
	{
		isRefresh = true;
		Refresh ();
	}
	private IList<IMyItem> GetItemsToBuy()
	{
		// Items with Amount above 0 are already owned and are skipped.
		List<IMyItem> list = new List<IMyItem> (selectedItems.Count);
		for(int i = 0, c = selectedItems.Count; i < c; i++)
		{
			if (0 < selectedItems [i].Amount) {
				continue;
			}
			list.Add( selectedItems [i] );
		}
		return list;
	}

	private IList<IMyItem> GetRefreshedSelectedItemList()
	{
		DataModel.IItemService service = Model.Instance.D.ItemService;
		List<DataModel.IMyItem> itemList = new List<IMyItem> ( selectedItems.Count );
		for(int i = 0, c = selectedItems.Count; i < c; i++)
		{
			itemList.Add( service.GetItemById( selectedItems[i].ItemMID ) );
		}
		return itemList;
	}
	private void ApplyBoostItems()
	{
		// The callback receives freshly fetched item objects, not the working copies.
		callback( GetRefreshedSelectedItemList() );
		UISceneManager.Instance.RemoveScreen( false );
	}
	private static readonly string PrefabPath = "Prefabs/Common/UI/BoostItem/BoostItemSelectScreen";
	private static readonly string ScrollContentPath = "Prefabs/Common/UI/BoostItem/BoostItemContent";
	private static readonly string BoostItemIconPath = "Prefabs/Common/UI/BoostItem/BoostItemIcon";
	private static readonly string BoostItemBuyConfirmDialogPath = "Prefabs/Common/UI/BoostItem/BoostItemBuyConfirmDialog";

	private void Dispose()
	{
		// Handles a null or empty array, so it can run before the first CreateCells.
		if( null != contents && 0 < contents.Length )
		{
			for(int i = 0, c = contents.Length; i < c; i++)
			{
				contents[i].Dispose();
			}
		}
		contents = null;
	}
}
