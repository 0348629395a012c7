/*
 * Supplies the list of every soldier type the city can currently train, as one content source for
 * a horizontal list screen. GetSoldierList reads the stored filter category, sort index and sort
 * order, asks the city for matching soldier type data, and wraps each entry in a SoldierData.
 * CellAt binds one SoldierListItem per row and records it in Lists, so OnSubButtonClick can switch
 * every bound row between the basic and the status view at once. Both the execute and the detail
 * buttons lead to OnDetailClick, which records the row's position before opening the detail
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataModel;
using Daughters;
using Sisters;

public class AllSoldierListContent : SoldierListContentBase
{
	private ISoldierCountSpinner spinner;

	public override UISceneAttributes Attributes
	{
		get
		{
			// The resources bar is added to the fixed back button, weak header and weak frame only
			// while ShowResourceUI is true.
			var attributes = UISceneAttributes.ButtonBack | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
			if (this.ShowResourceUI)
			{
				attributes = attributes | UISceneAttributes.ResourcesUI;
			}
			return attributes;
		}
	}

	public override string Name
	{
		get
		{
			return "CITY_BUILDING_CONFIRM_TRAINING_POSSIBLE_MILITARY_UNIT_TITLE";
		}
	}

	public override HomeHorizontalListUI.SortType SortType
	{
		get
		{
			return HomeHorizontalListUI.SortType.SortFilter;
		}
	}

	protected override string ListEmptyKey
	{
		get
		{
			return "CITY_ERROR_SOLDIER_LIST_BLANK";
		}
	}

	/// <summary>
	/// 基本情報・戦闘情報の切り替え.
	/// </summary>
	private SoldierListContentBase.SoldierShowType ShowType
	{
		get;
		set;
	}

	public override void SetupHomeHorizontalListContent(UIJITContent listView, UILabel informationValueLabel, UISmartGrid informationGrid, bool showResourceUI)
	{
		base.SetupHomeHorizontalListContent(listView, informationValueLabel, informationGrid, showResourceUI);
		// Each setup starts again on the basic info view, whatever view the previous use of this
		// content left behind.
		this.ShowType = SoldierListContentBase.SoldierShowType.BasicInfo;
	}

	public override void OnSortContentDecide(SortDialog.SelectedResult result)
	{
		base.OnSortContentDecide(result);
		// The list is rebuilt from the new sort and filter settings and the start index is rewound
		// to 0 before redrawing, so the view opens at the first entry of the new order.
		this.SoldierList = this.GetSoldierList();
		this.CurrentStartIndex = 0;
		SetupListView();
	}

	public override void OnSubButtonClick()
	{
		// Toggles between the two views, then pushes the new view to every item held in Lists, so
		// rows already on screen change without the list being repopulated.
		var next = this.ShowType == SoldierShowType.BasicInfo
			? SoldierShowType.StatueInfo : SoldierShowType.BasicInfo;
		this.ShowType = next;
		foreach (var item in Lists.Values)
		{
			item.CurrType = this.ShowType;
		}
	}

	protected override void CellAt(int index, GameObject cell)
	{
		SoldierData data = this.SoldierList[index];

		SoldierListItem script = cell.GetComponent<SoldierListItem>();
		script.Setup(index, data.soldierID, SoldierListContentBase.SoldierListInfoType.ALL, data.soldierTypeData, this.ShowType, data.building);
		script.OnExecuteCallback += this.OnExecuteClick;
		script.OnDetailCallback += this.OnDetailClick;
		// Lists is keyed by row index, so a cell bound again for the same index replaces the
		// earlier entry.
		this.Lists[index] = script;
	}


	protected override void OnExecuteClick(ISoldier soldier, System.Action onUpdate, System.Action onClose, IProduceSoldierBuilding building)
	{
		// This list has no separate execute action; the update, close and building arguments are
		// ignored and the detail dialog is shown instead.
		OnDetailClick(soldier);
	}

	protected override void OnDetailClick(ISoldier soldier)
	{
		// スワイプ用にインデックス検索してセットしてからダイアログを開く
		for (int i = 0,cnt = this.SoldierList.Count; i < cnt; i++)
		{
			// Matches on soldier type ID; if no entry matches, CurrentStartIndex keeps its
			// previous value and the dialog still opens.
			if (this.SoldierList[i].soldierID == soldier.ID)
			{
				this.CurrentStartIndex = i;
				break;
			}
		}
		DetailDialog.ShowSoldier(soldier.ID, SoldierDetailDialogItem.Mode.None, false, -1);
	}

	protected override List<SoldierData> GetSoldierList()
	{
		List<SoldierData> list = new List<SoldierData>();
		IList<ISoldierTypeData> soldierTypeList;

		// Category index 0 means no group filter (null); any other index n is cast to
		// SoldierGroupType n - 1, so index 3 requests group value 2.
		if (Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex == 0)
			soldierTypeList = Model.Instance.D.City.GetAvailableSoldierTypeData(
				this.GetSortType(Model.Instance.D.PersonData.SoldierListSortIndex, 
				(SortDialog.SortOrder)Model.Instance.D.PersonData.SoldierListSortOrder),
				null);
		else
			soldierTypeList = Model.Instance.D.City.GetAvailableSoldierTypeData(
				this.GetSortType(Model.Instance.D.PersonData.SoldierListSortIndex,
				(SortDialog.SortOrder)Model.Instance.D.PersonData.SoldierListSortOrder), 
				(DataModel.TroopsClasses.SoldierGroupType)(Model.Instance.D.PersonData.SoldierListFilteringCategoryIndex - 1));

		// One SoldierData per type, kept in the order the city returned, which already follows the
		// chosen sort.
		foreach (ISoldierTypeData item in soldierTypeList)
		{
			list.Add(new SoldierData { soldierID = item.SoldierTypeId, soldierType = item.Master.SoldierType, soldierTypeData = item });
		}

		return list;
	}
}
