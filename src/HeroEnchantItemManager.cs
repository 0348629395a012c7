/*
 * Owns the enchant screen's item cells through a static Instance. There are four selectable cells
 * in one grid and eight selected slots, split four and four between an upper and a lower grid.
 * Initialize builds the instance, loads the cell prefab, spawns the cells and fills the selected
 * slots from onGetItemsCost, and Destroy disposes of it. The index-based methods need the two cell
 * arrays, which exist only between Initialize and ClearItems. PlayItemAnimation builds one
 * timeline that moves filled slots to a target, and SkipItemAnimation jumps that timeline to its
 * end.
 */
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using DataModel;
using DataModelImplements;

public class HeroEnchantItemManager
{
	public static HeroEnchantItemManager Instance { get; private set; }
	/// <summary>
	/// This count is also the split point: selected slots 0 to 3 go to the upper grid and slots 4
	/// to 7 to the lower one.
	/// </summary>
	public const int ENABLE_SELECT_ITEM_COUNT = 4;
	public const int MAX_SELECTED_ITEM_LIMIT = 8;
	private UISmartGrid enableSelectItemGrid = null;
	private UISmartGrid selectedItemUpperGrid = null;
	private UISmartGrid selectedItemLowerGrid = null;
	private HeroEnchantItemCtrl[] enableSelectItems = null;
	private HeroEnchantItemCtrl[] selectedItems = null;
	/// <summary>
	/// Called once while spawning. It must return at least MAX_SELECTED_ITEM_LIMIT entries, with
	/// null marking an empty slot.
	/// </summary>
	private System.Func<IList<IMyItem>> onGetItemsCost;
	private UIAtlas itemAtlas = null;
	private UIAtlas whiteItemAtlas = null;

	/// <summary>
	/// The running item timeline. Its own completion handler or Dispose destroys it.
	/// </summary>
	private GoTweenFlow itemTween = null;

	public static void Initialize(
			UISmartGrid enableSelectItemGrid, 
			UISmartGrid selectedItemUpperGrid, 
			UISmartGrid selectedItemLowerGrid, 
			System.Action<HeroEnchantItemCtrl> onItemClick,
			System.Func<IList<IMyItem>> onGetItemsCost,
			UIAtlas itemAtlas,
			UIAtlas whiteItemAtlas)
	{
		Instance = new HeroEnchantItemManager();
		Instance.enableSelectItemGrid = enableSelectItemGrid;
		Instance.selectedItemUpperGrid = selectedItemUpperGrid;
		Instance.selectedItemLowerGrid = selectedItemLowerGrid;
		Instance.onGetItemsCost = onGetItemsCost;
		Instance.itemAtlas = itemAtlas;
		Instance.whiteItemAtlas = whiteItemAtlas;
		Instance.Setup(onItemClick);
	}

	public static void Destroy()
	{
		if(Instance == null)
			return;

		Instance.Dispose();
		Instance = null;
	}

	private HeroEnchantItemManager()
	{
		// An already loaded prefab is reused when ReserveIfContains succeeds. Otherwise a
		// synchronous load is requested so Setup can spawn at once.
		if( !ResourceManager.ReserveIfContains( "Prefabs/HeroEnchant/HeroEnchantItem" ) )
		{
			ResourceManager.AddLoadRequest("Prefabs/HeroEnchant/HeroEnchantItem", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}
	}

	public void SetupEnableSelectItem(int itemIndex, int itemID = 0, string itemGraphic=null, int itemCount=0, UIAtlas atlas = null)
	{
		this.enableSelectItems[itemIndex].Setup(itemID, itemGraphic, itemCount, atlas);
	}

	public void SetupSelectedItem(int itemIndex, int itemID = 0, string itemGraphic=null, int itemCount= 0, UIAtlas atlas = null)
	{
		this.selectedItems[itemIndex].Setup(itemID, itemGraphic, itemCount, atlas);
	}

	public bool IsSameEnableSelectItemId(int itemIndex, int itemId)
	{
		// This checks only for a null cell; the array itself must exist.
		if(this.enableSelectItems[itemIndex] == null)
			return false;
		
		return this.enableSelectItems[itemIndex].ItemID == itemId;
	}

	public int GetEnableSelectItemCount(int itemIndex)
	{
		if(this.enableSelectItems[itemIndex] == null)
			return 0;

		return this.enableSelectItems[itemIndex].ItemCount;
	}

	public int GetSelectedItemCount(int itemIndex)
	{
		if(this.selectedItems[itemIndex] == null)
			return 0;

		return this.selectedItems[itemIndex].ItemCount;
	}

	public void SetEnableItemBright(int itemIndex, bool isBright, bool isImmediate = true)
	{
		if(this.enableSelectItems[itemIndex] == null)
			return;

		this.enableSelectItems[itemIndex].SetButtonBrightness(isBright, isImmediate);
	}

	public void ClearItems()
	{
		if(this.enableSelectItems != null)
		{
			for (int i = 0; i < ENABLE_SELECT_ITEM_COUNT; i++)
			{
				HeroEnchantItemCtrl item = this.enableSelectItems[i];
				if(item == null)
					continue;

				item.Unspawn();
			}
		}

		if(this.selectedItems != null)
		{
			for (int i = 0; i < MAX_SELECTED_ITEM_LIMIT; i++)
			{
				HeroEnchantItemCtrl item = this.selectedItems[i];
				if(item == null)
					continue;

				item.Unspawn();
			}
		}

		// The arrays are nulled so a later ClearItems skips unspawning. After this, the
		// index-based accessors can no longer be used.
		this.enableSelectItems = null;
		this.selectedItems = null;

	}

	public void PlayItemAnimation(Vector3 toPosition, System.Action onComplete)
	{
		GoTweenCollectionConfig itemTimelineConfig = 
			new GoTweenCollectionConfig().setId(UIAnimationUtil.AnimationId).onComplete(_ => 
			{
				// The caller's onComplete runs before the timeline is destroyed and itemTween is
				// cleared.
				onComplete();
				this.itemTween.destroy();
				this.itemTween = null;
			});
		this.itemTween = new GoTweenFlow(itemTimelineConfig);

        // Only filled slots are counted, so empty slots add no gap. Filled slots 0, 3 and 5 get
        // stagger indexes 0, 1 and 2.
        int insertCount = 0;
		for (int i = 0; i < MAX_SELECTED_ITEM_LIMIT; i++)
		{
			HeroEnchantItemCtrl item = this.selectedItems[i];
			if(item.ItemCount == 0)
				continue;
            
            item.PlayMove(this.itemTween, toPosition, this.whiteItemAtlas, insertCount);
			insertCount++;
		}
		// Not auto-removed, so the completion handler above decides when the timeline is
		// destroyed.
		this.itemTween.autoRemoveOnComplete = false;
		this.itemTween.play();
	}

	public void SkipItemAnimation()
	{
		// Does nothing when no animation is running, or when it has already finished and cleared
		// itself.
		if(this.itemTween == null)
			return;

		this.itemTween.complete();
		this.itemTween.update( 0f ); // don't remove this update lest something happens, self process
	}

	public void ClearSelectedItems()
	{
		for (int i = 0; i < MAX_SELECTED_ITEM_LIMIT; i++)
		{
			HeroEnchantItemCtrl item = this.selectedItems[i];
			if(item == null)
				continue;

			item.Clear(true);
		}
	}

	public void RefreshSelectedItems()
	{
		for (int i = 0; i < MAX_SELECTED_ITEM_LIMIT; i++)
		{
			this.selectedItems[i].Refresh();
		}
	}

	private void Setup(System.Action<HeroEnchantItemCtrl> onItemClick)
	{
		this.enableSelectItems = new HeroEnchantItemCtrl[ENABLE_SELECT_ITEM_COUNT];
		this.selectedItems = new HeroEnchantItemCtrl[MAX_SELECTED_ITEM_LIMIT];
		
		SetupEnableItem(onItemClick);
		SetupSelectedItem(onItemClick);

		this.enableSelectItemGrid.Reposition();
		this.selectedItemUpperGrid.Reposition();
		this.selectedItemLowerGrid.Reposition();
	}

	private void SetupEnableItem(System.Action<HeroEnchantItemCtrl> onItemClick)
	{
		for (int i = 0; i < ENABLE_SELECT_ITEM_COUNT; i++)
		{
			HeroEnchantItemCtrl item = ResourceManager.Spawn("Prefabs/HeroEnchant/HeroEnchantItem", this.enableSelectItemGrid.transform, CategoryEnum.Compose).GetComponent<HeroEnchantItemCtrl>();
			item.Init(i, false, onItemClick);
			this.enableSelectItems[i] = item; 
		}
	}

	private void SetupSelectedItem(System.Action<HeroEnchantItemCtrl> onItemClick)
	{
		IList<IMyItem> itemsCost = this.onGetItemsCost();
		for (int i = 0; i < MAX_SELECTED_ITEM_LIMIT; i++)
		{
			HeroEnchantItemCtrl item = ResourceManager.Spawn(
				"Prefabs/HeroEnchant/HeroEnchantItem",
				i < ENABLE_SELECT_ITEM_COUNT ? this.selectedItemUpperGrid.transform : this.selectedItemLowerGrid.transform,
				CategoryEnum.Compose).GetComponent<HeroEnchantItemCtrl>();
			item.Init(i, true, onItemClick);
			// Only non-null cost entries fill a slot; a null entry leaves the slot in its cleared,
			// zero-count state.
			if(itemsCost[i] != null)
			{
				item.Setup(itemsCost[i].ItemMID, itemsCost[i].Graphic, itemsCost[i].Amount, this.itemAtlas);
			}

			this.selectedItems[i] = item; 
		}
	}

	private void Dispose()
	{
		enableSelectItemGrid = null;
		selectedItemUpperGrid = null;
		selectedItemLowerGrid = null;
		if(itemTween != null)
		{
			itemTween.destroy();
		}
		itemTween = null;
		// Unspawning resets each cell, detaches its click callback and returns it to the pool.
		ClearItems();
	}
}
