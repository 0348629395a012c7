/*
 * A sort row that also carries an ascending or descending order, shown by sortCursorIcon. A fixed
 * order from the parameter cannot be toggled. Otherwise, the order starts descending, flips on
 * each tap of an already selected cell, and returns to descending on deselection.
 */
using UnityEngine;

public class SortCell : RefineCell 
{
	[SerializeField]
	private UISprite sortCursorIcon;
	public SortDialog.SortOrder SortOrder { get; private set; }
	private bool isOrderFixed;

	protected override bool IsSelectedPlaySE{ get { return true; } }
	private const string NoSelectedCursorName     = "img-sort-descend";
	private const string SelectedCursorAscName    = "img-sort-selected-ascend";
	private const string SelectedCursorDescName   = "img-sort-selected-descend";

	public override void Setup( int index, SortDialog.SortCellParam param, System.Action<int, bool> selectedCallback, bool isInitSelect = false, bool isLabelDicKey = false, bool isSingleSelected = false )
	{
		isOrderFixed = (param.FixedOrder != SortDialog.SortOrder.None);
		// FixedOrder None means the order is free to change.
		SortOrder = isOrderFixed ? param.FixedOrder : SortDialog.SortOrder.Desc;
		base.Setup ( index, param, selectedCallback, isInitSelect, isLabelDicKey, isSingleSelected );
	}
	
	public override void OnClick()
	{
		// A selected cell with a fixed order ignores taps.
		if(IsSelected && isOrderFixed)
		{
			return;
		}

		if(IsSelected)
		{
			// For example, tapping a selected Desc cell turns it Asc; base.OnClick then re-reports
			// the selection with sound.
			SortOrder = ( SortOrder == SortDialog.SortOrder.Desc ) ? SortDialog.SortOrder.Asc : SortDialog.SortOrder.Desc;
		}
		SetSelectedOrderCursorIcon();
		base.OnClick();
	}

	public override void UnSelected()
	{
		base.UnSelected();
		if(false == isOrderFixed)
		{
			SortOrder = SortDialog.SortOrder.Desc;
		}
		sortCursorIcon.spriteName = NoSelectedCursorName;
	}

	
	public void SetPrevSortOrder( SortDialog.SortOrder order )
	{
		SortOrder = order;
		SetSelectedOrderCursorIcon();
	}
	/// <summary>
	/// Unlike the base version, the initial selection neither plays a sound nor notifies the
	/// callback.
	/// </summary>
	protected override void InitSelectCtrl(bool isSelect)
	{
		IsSelected = isSelect;
		IsToggleActive = isSelect;
		if(IsSelected)
		{
			SetSelectedOrderCursorIcon();
		}
	}

	private void SetSelectedOrderCursorIcon()
	{
		sortCursorIcon.spriteName = (SortOrder == SortDialog.SortOrder.Desc ) ? SelectedCursorDescName : SelectedCursorAscName;
	}
}
