/*
 * Turns the column into a single-choice list. Its cells run in single-select mode, and OnSelected
 * keeps exactly one index, ignoring deselections and repeat picks of the current index.
 */
using UnityEngine;
using System.Collections.Generic;

using CategoryEnum = Daughters.CategoryEnum;

public class SingleSelectedColumn : MultipleSelectedColumn
{
	public SingleSelectedColumn(string categoryTitleKey, IList<SortDialog.SortCellParam> paramemters, bool isLabelDicKey = false, int startSelectIndex = 0 ) : base( categoryTitleKey, paramemters, isLabelDicKey, startSelectIndex )
	{

	}

	protected override bool IsSingleSelected
	{
		get{ return true; }
	}

	protected override void OnSelected( int index, bool isSelected )
	{
		if(false == isSelected)
		{
			return;
		}

		// Assumes SelectedIndexes already holds one entry.
		if(SelectedIndexes[0] == index)
		{
			return;
		}

		SelectedIndexes = new List<int>(){ index };
		UnSelectedWithoutSelected( index );
	}
}
