/*
 * A single-choice column of SortCell rows that also tracks the chosen SortOrder. Picking a row
 * copies that row's order into SortOrder. When the selected row is spawned again, CellSetUpEvent
 * pushes the stored order back to it.
 */
using UnityEngine;
using System.Collections;
using CategoryEnum = Daughters.CategoryEnum;

public class SortColumn : SingleSelectedColumn 
{
	public SortColumn(string categoryTitleKey, System.Collections.Generic.IList<SortDialog.SortCellParam> paramemters, bool isLabelDicKey = false, int startSelectIndex = 0,  SortDialog.SortOrder sortOrder = SortDialog.SortOrder.None) : base( categoryTitleKey, paramemters, isLabelDicKey, startSelectIndex )
	{
		SortOrder = sortOrder;
		cellSetUpEvent += CellSetUpEvent;
	}
	
	protected override string CellPefabsPath
	{
		get{ return SortCellPath;   }
	}

	protected override void OnSelected( int index, bool isSelected )
	{
		if(false == isSelected)
		{
			return;
		}

		// Re-tapping the current row skips the base call but still reads the order the tap just
		// flipped.
		if(SelectedIndexes[0] != index)
		{
			base.OnSelected( index , isSelected );
		}

		SortCell cell = cellList.Find(c => ( c.Index == index ) ) as SortCell;
		SortOrder = cell.SortOrder;
	}

	private void CellSetUpEvent( RefineCell cell )
	{
		// Acts only on the cell for the single selected index.
		if(1 != SelectedIndexes.Count || cell.Index != SelectedIndexes[0])
		{
			return;
		}
		SortCell sortCell = cell as SortCell;

		// With no preset order, the column adopts the cell's default order.
		if(SortDialog.SortOrder.None == SortOrder)
		{
			SortOrder = sortCell.SortOrder;
		}
		sortCell.SetPrevSortOrder( SortOrder );
	}

	private static readonly string SortCellPath = "Prefabs/Common/UI/SortDialog/SortCell";
}
