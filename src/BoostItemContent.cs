/*
 * Builds one category section of a boost item picker. Show spawns the prefab, and Setup fills in
 * the category title, toggles the separator line and creates one cell per item in the category.
 * Each cell reports taps back through OnSelected, which unselects the previously tracked cell and
 * reports it to the caller as deselected before reporting the new state. Taps on cells that cannot
 * be selected go to OnSelectedIsDisable, which shows a dialog saying why. Dispose releases the
 * cells, clears the view and either returns the object to the pool or destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataModel;
using Sisters;

/// <summary>
/// Boostはスキルボックスと混合しないように実装
/// </summary>
public class BoostItemContent : MonoBehaviour
{
	[SerializeField]
	UISmartGrid grid;
	[SerializeField]
	UILabel lCategory;
	[SerializeField]
	UISprite spLine;

	IBattleBoostItemCategory category;
	BoostItemContentCell[] items;
	bool isEvent;
	Action<bool, IMyItem> onSelected;

	BoostItemContentCell currentSelectItem;

	/// <summary>
	/// 選択中のアイテム
	/// </summary>
	public IMyItem SelectedItem
	{
		// Reads each cell's own IsSelected flag rather than currentSelectItem, returning the first
		// selected cell's item, or null when none is selected.
		get
		{
			for (int i = 0, max = this.items.Length; i < max; i++)
			{
				if (this.items[i].IsSelected)
				{
					return this.items[i].Item;
				}
			}
			return null;
		}
	}

	public static BoostItemContent Show(Transform parent, IBattleBoostItemCategory category, IList<IMyItem> selectedItems, Action<bool, IMyItem> onSelected, bool isEvent, bool isShowLine)
	{
		var go = ResourceManager.Spawn("Prefabs/Common/UI/BoostItem/BoostItemContent", parent, Daughters.CategoryEnum.PreBattle, true);
		var content = go.GetComponent<BoostItemContent>();

		content.Setup(category, selectedItems, onSelected, isEvent, isShowLine);

		return content;
	}

	public void Setup(IBattleBoostItemCategory category, IList<IMyItem> selectedItems, Action<bool, IMyItem> onSelected, bool isEvent, bool isShowLine)
	{
		this.category = category;
		this.onSelected = onSelected;
		this.isEvent = isEvent;

		this.SetupView(isShowLine);
		// The caller's selected items are reduced to their ItemMID values, so preselection is
		// matched by id and not by object identity.
		this.CreateItems(isEvent, ChangeToIntList(selectedItems));
	}

	public void Dispose()
	{
		if (this.items != null && this.items.Length > 0)
		{
			for (int i = 0, max = this.items.Length; i < max; i++)
			{
				this.items[i].Dispose();
			}
		}
		this.items = null;
		this.currentSelectItem = null;
		this.ResetView();

		// Objects that ResourceManager is tracking as in use go back to the pool; anything else is
		// destroyed outright.
		if (ResourceManager.IsContainsUsed(this.gameObject))
		{
			ResourceManager.Unspawn(this.gameObject);
		}
		else
		{
			GameObject.Destroy(this.gameObject);
		}
	}

	void SetupView(bool isShowLine)
	{
		this.lCategory.text = this.category.Title;
		this.spLine.cachedGameObject.SetActive(isShowLine);
	}

	void ResetView()
	{
		this.lCategory.text = string.Empty;
		this.spLine.cachedGameObject.SetActive(false);
	}

	void CreateItems(bool isEvent, List<int> selectedItemIds)
	{
		if (this.category.Items == null || this.category.Items.Count == 0)
		{
			Debug.LogError("category(" + this.category.Category + ") items null.");
			return;
		}
		var viewItems = this.category.Items;
		var isDominance = Model.Instance.D.DominanceService.IsOpen;

		this.items = new BoostItemContentCell[viewItems.Count];
		for (int i = 0, max = viewItems.Count; i < max; i++)
		{
			// A cell is selectable only when the category's UseStatus is OK and either the item is
			// not an event boost item or this content is shown for an event. For example, an event
			// item with isEvent false is not selectable, and tapping it goes to
			// OnSelectedIsDisable.
			var isSelectable = this.category.UseStatus == BoostItemUseStatus.OK &&
				(!viewItems[i].Type.IsEventBoostItem() || isEvent);
			var isSelected = selectedItemIds.Exists(id => id == viewItems[i].ItemMID);

			this.items[i] = BoostItemContentCell.Show(this.grid.cachedTransform, viewItems[i], OnSelected, OnSelectedIsDisable, isSelectable, isSelected);
			// The preselected cell is tracked so that tapping a different cell later clears it. If
			// several ids match, the last matching cell is the one tracked.
			if (isSelected)
			{
				this.currentSelectItem = this.items[i];
			}
		}

		// The grid is laid out once, after all cells have been spawned under it.
		this.grid.Reposition();
	}

	void OnSelected(bool isSelected, BoostItemContentCell cell)
	{
		// The tap is a reselect when the tapped cell is already the tracked one, for example when
		// toggling it off. In that case the old cell is not reported as deselected separately.
		var isReselect = this.currentSelectItem != null && this.currentSelectItem == cell;
		// 別のアイテムが選択されていたら解除する
		if (!isReselect && this.currentSelectItem != null)
		{
			this.currentSelectItem.Unselected();
			if(this.onSelected != null)
			{
				this.onSelected(false, this.currentSelectItem.Item);
			}
		}

		// 今回の値をセットする
		this.currentSelectItem = null;
		if (this.onSelected != null)
		{
			this.onSelected(isSelected, cell.Item);
		}
		// Only a selected cell is tracked, so deselecting the current cell leaves nothing tracked.
		if (isSelected)
		{
			this.currentSelectItem = cell;
		}
	}

	/// <summary>
	/// それぞれ有効になっていないアイテムがタップされた
	/// </summary>
	void OnSelectedIsDisable()
	{
		// The event-only case is checked first, then locked weapon technology. Any other disabled
		// tap has no message to show, so it is logged instead.
		if (this.isEvent == false &&
			this.category.Category.IsEventBoostItem())
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE"),
													UICommonDialog.ButtonStyle.Positive,
													DMUtility.GetDicMappedString("BOOST_ITEM_CHOICE_ERROR_DIALOG_DOMINANCE_ITEM_UNUSABLE_OK"),
													null,
													true);
			return;
		}
		if (this.category.UseStatus == BoostItemUseStatus.WEAPON_TECHNOLOGY_NOT_UNLOCK)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("BOOST_ITEM_CHOICE_ERROR_DIALOG_WEAPONS_ITEM_UNUSABLE"),
													UICommonDialog.ButtonStyle.Positive,
													DMUtility.GetDicMappedString("BOOST_ITEM_CHOICE_ERROR_DIALOG_WEAPONS_ITEM_UNUSABLE_OK"),
													null,
													true);
			return;
		}
		Debug.LogError(string.Format("OnSelectedIsDisable.call but unexpected case cause... {0}, {1}",
			this.category.Category, this.isEvent));
	}

	static List<int> ChangeToIntList(IList<IMyItem> items)
	{
		if (items == null)
		{
			// A null input yields an empty list, so no cell starts selected.
			return new List<int>(0);
		}

		var list = new List<int>(items.Count);
		for (int i = 0, max = items.Count; i < max; i++)
		{
			list.Add(items[i].ItemMID);
		}

		return list;
	}
}
