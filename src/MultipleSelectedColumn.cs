/*
 * Supplies cells on demand to a UIJITContent list and acts as a filter column in which any number
 * of conditions can be toggled; the choices are tracked in SelectedIndexes by condition index.
 * CellAt spawns and sets up a RefineCell when the list needs a row, Retire returns it to the pool,
 * and cells report taps back through OnSelected. Selection outlives the cells: an index stays
 * recorded after its cell is retired and is reapplied when the cell is spawned again. Conditions
 * marked IsReset exclude every other choice. Subclasses change the cell prefab, the
 * single-selection mode and OnSelected, and can watch each new cell through cellSetUpEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using CategoryEnum = Daughters.CategoryEnum;

public class MultipleSelectedColumn : JITContentProtocol
{
	public readonly string CategoryKey;
	public readonly IList<SortDialog.SortCellParam> Conditions;
	public readonly int    StartSelectIndex;
	public readonly string StartSelectedIcon;
	private readonly bool  isLabelDicKey;
	private Transform      listTransform;

	/// <summary>
	/// Becomes true once the StartSelectIndex cell has been created; until then that index is
	/// selected automatically.
	/// </summary>
	private bool           isInitialize;
	private int            columnNo;
	/// <summary>
	/// True if any condition is a reset condition; it enables the reset cleanup in OnSelected.
	/// </summary>
	private readonly bool  isExistReset;
	/// <summary>
	/// Holds only the cells currently spawned, not one per condition.
	/// </summary>
	protected readonly List<RefineCell> cellList;
	public MultipleSelectedColumn(
			string categoryTitleKey, 
			IList<SortDialog.SortCellParam> paramemters,
			bool isLabelDicKey = false,
			int startSelectIndex = 0
			)
	{
		SelectedIndexes = new List<int>();
		CategoryKey = categoryTitleKey;
		Conditions = paramemters;
		isInitialize = false;
		StartSelectIndex = startSelectIndex;
		// Empty when the start index lies outside the list.
		StartSelectedIcon = (null != paramemters && paramemters.Count > startSelectIndex) ? paramemters[startSelectIndex].SpriteName : string.Empty;
		this.isLabelDicKey = isLabelDicKey;
		cellList = new List<RefineCell>();
		SortOrder = SortDialog.SortOrder.None;

		foreach(var condition in paramemters)
		{
			if(condition.IsReset)
			{
				isExistReset = true;
				break;
			}
		}
	}

	protected event System.Action<RefineCell> cellSetUpEvent;
	public List<int> SelectedIndexes { get; protected set; }

	public List<string> SelectedIcons
	{
		get{ 
			List<string> result = new List<string>();
				
			foreach( int index in SelectedIndexes ) {
				result.Add( Conditions[index].SpriteName );
			}
			return result;
		} 
	}

	public List<string> SelectedLabels
	{
		get{ 
				List<string> result = new List<string>();
				
			foreach( int index in SelectedIndexes ) {
				result.Add( Conditions[index].Label );
			}
			return result;
		} 
	}

	public SortDialog.SortOrder SortOrder { get; protected set; }
	
	protected virtual string CellPefabsPath
	{
		get{ return RefineCellPath; }
	}
	
	protected virtual bool IsSingleSelected
	{
		get{ return false; }
	}


	public void Setup( int columnNo, UIJITContent listView )
	{
		this.columnNo = columnNo;
		listTransform = listView.transform;
		
		listView.Empty();
		listView.proto = this;
		int selectedIndex = StartSelectIndex;
		if(isInitialize)
		{
			// After the first population, the list reopens on the first recorded selection; this
			// needs SelectedIndexes to be non-empty.
			selectedIndex = SelectedIndexes[0];
		}
		listView.Populate(selectedIndex, listView.CenterOnStartIndexOffset, 0.01f);
	}

    public override UIWidget CellAt(int index)
	{
		if(-1 >= index || index >= Len)
		{
			return null;
		}
		
		GameObject cellObj = ResourceManager.Spawn( CellPefabsPath, listTransform,CategoryEnum.Default,true);
		RefineCell cell = cellObj.GetComponent<RefineCell>();
		
		// The start cell is selected only the first time it is created; later creations rely on
		// SelectedIndexes.
		bool isSelect  = !isInitialize && index == StartSelectIndex;
		if(isSelect)
		{
			isInitialize = true;
		}
		else if( SelectedIndexes.Contains( index ) )
		{
			isSelect = true;
		}
		if(isSelect && !SelectedIndexes.Contains( index ))
		{
			SelectedIndexes.Add( index );
		}

		// Setup may fire OnSelected for a selected cell, but the cell is not in cellList yet, so
		// that call returns without changes.
		cell.Setup( index, Conditions[index], OnSelected, isSelect, isLabelDicKey, IsSingleSelected );

		if(null != cellSetUpEvent)
		{
			cellSetUpEvent( cell );
		}
		cellList.Add( cell );
		
		return cellObj.GetComponent<UIWidget>();
	}
	
    public override int Len { get { return (null == Conditions) ? 0 : Conditions.Count; } }
	
    public override void Retire(UIWidget cell)
	{
		RefineCell refineCell = cell.gameObject.GetComponent<RefineCell>();
		// Removing the cell from cellList before calling UnSelected means the resulting OnSelected
		// call finds no cell, so the index stays in SelectedIndexes until the row returns.
		cellList.Remove( refineCell );
		refineCell.UnSelected( );
		ResourceManager.Unspawn(cell.gameObject);
	}

	protected virtual void OnSelected( int index, bool isSelected )
	{
		// Taps from cells that are no longer spawned are ignored.
		RefineCell cell = cellList.Find(c => ( c.Index == index ) );
		if(null == cell)
		{
			return;
		}

		if(isSelected)
		{
			// Choosing a reset condition clears every other spawned cell and leaves only this
			// index selected.
			if(cell.IsReset)
			{
				foreach( RefineCell unSelectCell in cellList )
				{
					if(index != unSelectCell.Index )
					{
						unSelectCell.UnSelected();
					}
				}
				SelectedIndexes = new List<int>(){ index };
			}
			else
			{
				if(isExistReset)
				{
					foreach( RefineCell foreachCell in cellList )
					{
						// Picking a normal condition drops any selected reset condition; for
						// example, with reset index 0 selected, tapping index 2 gives
						// SelectedIndexes {2}.
						if( foreachCell.IsReset && SelectedIndexes.Contains( foreachCell.Index ) )
						{
							foreachCell.UnSelected();
							SelectedIndexes.Remove( foreachCell.Index );
						}
					}
				}

				if(false == SelectedIndexes.Contains( index ))
				{
					SelectedIndexes.Add( index );
				}
			}
		}
		else if(SelectedIndexes.Contains( index ))
		{
			SelectedIndexes.Remove( index );
		}
	}

	/// <summary>
	/// Lets single-select subclasses clear every spawned cell except the chosen one.
	/// </summary>
	protected void UnSelectedWithoutSelected( int selectedIndex )
	{
		foreach( RefineCell unSelectCell in cellList )
		{
			if(selectedIndex != unSelectCell.Index )
			{
				unSelectCell.UnSelected();
			}
		}
	}


	private static readonly string RefineCellPath = "Prefabs/Common/UI/SortDialog/RefineCell";
}
