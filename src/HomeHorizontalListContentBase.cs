/*
 * Base for content shown in the horizontal list screen, implementing the just-in-time list
 * protocol. Subclasses supply titles, the cell prefab path, length and start index, and fill each
 * cell through the protected CellAt(index, cell). The public CellAt spawns a pooled cell, stamps
 * its index and delegates to that overload, while Retire returns it to the pool.
 * SetupHomeHorizontalListContent has to run before SetupListView, because it stores ListView and
 * ListTransform and spawns the optional empty-list notification. Button delegates registered
 * through SetButtonCtrlDelegate are invoked by protected helpers that do nothing when no delegate
 * is set.
 */
using UnityEngine;
using System;
using System.Collections;
using Daughters;

/// <summary>
/// 右上にあるリスト画面の、リストに表示する情報を保持しているクラス、プロトコルの Concrete Method の Base Class.
/// </summary>
public abstract class HomeHorizontalListContentBase : JITContentProtocol
{
	/// <summary>
	/// Stored by SetupHomeHorizontalListContent; when true, Attributes adds ResourcesUI.
	/// </summary>
	protected bool ShowResourceUI;

	private UIWidget emptyRoot;
	private EmptyListNotification emptyNotification;

	#region IJITContentProtocol
	public abstract string Name
	{
		get;
	}

	public abstract string InformationLabelKey
	{
		get;
	}

	public abstract string SortButtonKey
	{
		get;
	}

	public abstract string CellPrefabPath
	{
		get;
	}

	/// <summary>
	/// With the default of 0, SetupListView shows the empty notification instead of populating the
	/// list.
	/// </summary>
	public override int Len
	{
		get
		{
			return 0;
		}
	}

	public virtual string InformationIconName
	{
		get
		{
			return null;
		}
	}

	public virtual string SortButtonIconName
	{
		get
		{
			return "icon-filter-none";
		}
	}

	public virtual SortDialog.SortCellParam[] SelectedCells
	{
		get
		{
			return null;
		}
	}

	public virtual SortDialog.SortCellParam[] DefaultCells
	{
		get
		{
			return null;
		}
	}

	public virtual HomeHorizontalListUI.ButtonSize SortButtonSize
	{
		get
		{
			return HomeHorizontalListUI.ButtonSize.Large;
		}
	}

	public virtual HomeHorizontalListUI.IconSize SortIconSize
	{
		get
		{
			return HomeHorizontalListUI.IconSize.Normal;
		}
	}

	public virtual HomeHorizontalListUI.SortType SortType
	{
		get
		{
			return HomeHorizontalListUI.SortType.None;
		}
	}

	public virtual string SubButtonKey
	{
		get
		{
			return string.Empty;
		}
	}

	public virtual string SubButtonIconName
	{
		get
		{
			return "icon-filter-none";
		}
	}

	public virtual HomeHorizontalListUI.ButtonType SubButtonType
	{
		get
		{
			return HomeHorizontalListUI.ButtonType.Common;
		}
	}

	public virtual HomeHorizontalListUI.ButtonSize SubButtonSize
	{
		get
		{
			return HomeHorizontalListUI.ButtonSize.Large;
		}
	}

	public virtual UISceneAttributes Attributes
	{
		get
		{
			// With ShowResourceUI true, the result holds four flags: these three plus ResourcesUI.
			UISceneAttributes base_attributes = UISceneAttributes.ButtonBack | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;

			if (ShowResourceUI)
			{
				base_attributes |= UISceneAttributes.ResourcesUI;
			}

			return base_attributes;
		}
	}

	/// <summary>
	/// Default cell height; the exterior change list overrides it with 376.
	/// </summary>
	public virtual int CellHeight { get { return 448; } }
	#endregion

	/// <summary>
	/// Static, so one table is shared by every subclass; the exterior change content stores its
	/// building here under a key and reads it back when building its preload command.
	/// </summary>
	public static Hashtable PreloadParam { get; set; }

	#region UI
	protected UIJITContent ListView { get; private set; }

	protected Transform ListTransform { get; private set; }

	protected UILabel InformationValueLabel { get; private set; }

	protected UISmartGrid InformationGrid { get; private set; }

	protected virtual string ListEmptyKey { get { return string.Empty; } }
	#endregion

	public virtual void SetupHomeHorizontalListContent(UIJITContent listView, UILabel informationValueLabel, UISmartGrid informationGrid, bool showResourceUI)
	{
		ListView = listView;
		ListTransform = listView.transform;
		InformationValueLabel = informationValueLabel;
		InformationGrid = informationGrid;
		ShowResourceUI = showResourceUI;

		if(!string.IsNullOrEmpty(ListEmptyKey))
		{
			// Depends on the list view sitting three levels below the UIWidget that hosts the
			// notification.
			emptyRoot = listView.transform.parent.parent.parent.GetComponent<UIWidget>();

			// One notification is spawned per setup call and released only in Destroy.
			var notification = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", emptyRoot.transform, CategoryEnum.Default, false);
			emptyNotification = notification.GetComponent<EmptyListNotification>();
		}
	}

	private System.Action<bool, bool> onCtrlSortButton;
	private System.Action<bool, bool> onCtrlSubButton;
	private System.Action<bool> onShowLockArea;

	public void SetButtonCtrlDelegate(System.Action<bool, bool> ctrlSortButtonDelegate, System.Action<bool, bool> ctrlSubButtonDelegate, System.Action<bool> showLockArea)
	{
		onCtrlSortButton = ctrlSortButtonDelegate;
		onCtrlSubButton = ctrlSubButtonDelegate;
		onShowLockArea = showLockArea;
	}

	#region IJITContentProtocol Implementation
	public abstract int StartIndex
	{
		get;
	}

	public override UIWidget CellAt(int index)
	{
		// Indexes outside 0 to Len - 1 give null; with Len 5, index 5 returns null.
		if(index <= -1 || Len <= index)
		{
			return null;
		}

		GameObject cell = ResourceManager.Spawn(CellPrefabPath, ListTransform, CategoryEnum.Default, true);
		JITContentCell script = cell.GetComponent<JITContentCell>();

		// A prefab without JITContentCell is still filled; only the index stamp is skipped.
		if(script != null)
		{
			script.Index = index;
		}

		// Calls the abstract overload that subclasses implement, not this method.
		CellAt(index, cell);

		return cell.GetComponent<UIWidget>();
	}

	public override void Retire(UIWidget cell)
	{
		ResourceManager.Unspawn(cell.gameObject);
	}
	#endregion

	protected abstract void CellAt(int index, GameObject cell);

	#region inherited methods
	/// <summary>
	/// ソートで使用するカラムの設定.
	/// </summary>
	public virtual MultipleSelectedColumn[] CreateSortDialogContents()
	{
		return null;
	}

	/// <summary>
	/// ダイアログの決定時に呼ばれるデリゲート.
	/// </summary>
	public virtual void OnSortContentDecide(SortDialog.SelectedResult result)
	{}

	/// <summary>
	/// ダイアログ下部ボタン押下時のデリゲート.
	/// </summary>
	public virtual void OnSubButtonClick()
	{}

	/// <summary>
	/// ロックエリア押下時のデリゲート.
	/// </summary>
	public virtual void OnLockAreaClick()
	{}

	public virtual void SetupListView()
	{
		// Registers this object as the list's data source and clears any previously shown cells
		// before refilling.
		ListView.proto = this;
		ListView.Empty();

		if(Len > 0)
		{
			if(emptyNotification != null && emptyNotification.gameObject.activeSelf)
			{
				emptyNotification.gameObject.SetActive(false);
			}

			// Scrolls with no offset when starting at the first item; otherwise uses the list's
			// offset for centering on the start index.
			ListView.Populate(StartIndex, StartIndex == 0 ? 0f : ListView.CenterOnStartIndexOffset);
		}
		else
		{
			// The notification exists only when ListEmptyKey was non-empty at setup, so other
			// lists show nothing when empty.
			if(emptyNotification != null)
			{
				emptyNotification.AdjustPositionAndDepth(emptyRoot, ListEmptyKey, false);
				emptyNotification.gameObject.SetActive(true);
			}
		}
	}

	public virtual void ActiveScreen()
	{
	}

	public virtual void HiddenScreen()
	{
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Releases only the empty notification; cells are returned through Retire.
	/// </summary>
	public virtual void Destroy()
	{
		if(emptyNotification != null)
		{
			ResourceManager.Unspawn(emptyNotification.gameObject);
		}
	}

	protected void OnCtrlSortButton(bool isBright, bool isEnabled)
	{
		// The null check lets subclasses call this before SetButtonCtrlDelegate has run.
		if (onCtrlSortButton != null)
		{
			onCtrlSortButton(isBright, isEnabled);
		}
	}

	protected void OnCtrlSubButton(bool isBright, bool isEnabled)
	{
		if (onCtrlSubButton != null)
		{
			onCtrlSubButton(isBright, isEnabled);
		}
	}

	protected void OnShowLockArea(bool isShow)
	{
		if (onShowLockArea != null)
		{
			onShowLockArea(isShow);
		}
	}

	/// <summary>
	/// Applies the same brightness and enabled state to both buttons.
	/// </summary>
	protected void OnCtrlSortAndSubBotton(bool isBright, bool isEnabled)
	{
		OnCtrlSortButton(isBright, isEnabled);
		OnCtrlSubButton(isBright, isEnabled);
	}


	#region IGuidable implements
	public virtual object GetGuideTarget()
	{
		return null;
	}
	#endregion

	#region ITutorial Implementation
	public virtual object GetTarget()
	{
		return null;
	}
	#endregion
	#endregion
}
