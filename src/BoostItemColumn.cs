/*
 * Feeds boost item rows to a just-in-time list view and tracks the selected row. Setup makes the
 * column the view's protocol and populates it. The view then calls CellAt to spawn cells and
 * Retire to recycle them, so cellList holds only live cells. OnSelected records the chosen index,
 * or -1 for none, and clears the other live cells.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BoostItemColumn : JITContentProtocol {

    public readonly string CategoryTitle;
    public readonly IList<BoostItemCell.BoostCellParam> Conditions;

    private Transform listTransform;
    private int columnNo;
    protected readonly List<BoostItemCell> cellList;

    public int SelectedIndex
    {
        get; protected set;
    }

    protected virtual string CellPefabsPath
    {
        get
        {
            return "Prefabs/Common/UI/BoostItem/BoostItemCell";
        }
    }

    protected event Action<BoostItemCell> cellSetUpEvent;

    /// <summary>
    /// startSelectIndex defaults to -1, meaning no row starts selected.
    /// </summary>
    public BoostItemColumn(string categoryTitle, IList<BoostItemCell.BoostCellParam> paramemters, int startSelectIndex = -1)
    {
        SelectedIndex = startSelectIndex;
        CategoryTitle = categoryTitle;
        Conditions = paramemters;
        cellList = new List<BoostItemCell>();
    }

    public void Setup(int columnNo, UIJITContent listView)
    {
        this.columnNo = columnNo;
        listTransform = listView.transform;
        listView.Empty();
        listView.proto = this;

        // With no selection the view opens at row 0; otherwise it starts from the selected row.
        var index = this.SelectedIndex;
        if (index < 0)
        {
            index = 0;
        }
        listView.Populate(index, listView.CenterOnStartIndexOffset);
    }

    /// <summary>
    /// Returns -1 when nothing is selected; GetSelectedParam returns null in that case.
    /// </summary>
    public int GetSelectedItemId()
    {
        if (SelectedIndex < 0) return -1;
        return Conditions[SelectedIndex].ItemId;
    }

    public int GetSelectedItemPrice()
    {
        if (SelectedIndex < 0) return -1;
        return Conditions[SelectedIndex].Price;
    }

    public BoostItemCell.BoostCellParam GetSelectedParam()
    {
        if (SelectedIndex < 0) return null;
        return Conditions[SelectedIndex];
    }

    public override UIWidget CellAt(int index)
    {
        if (index < 0 || index >= Len)
        {
            return null;
        }

        var go = ResourceManager.Spawn(CellPefabsPath, listTransform, Daughters.CategoryEnum.Default);
        var cell = go.GetComponent<BoostItemCell>();
        // Cells spawned after scrolling take their highlight from SelectedIndex, since earlier
        // cell objects may have been recycled.
        var startSelect = index == SelectedIndex;
        cell.Setup(index, Conditions[index], OnSelected, startSelect);
        if (cellSetUpEvent != null) cellSetUpEvent(cell);
        cellList.Add(cell);
        return go.GetComponent<UIWidget>();
    }

    public override int Len
    {
        get
        {
            return Conditions.Count;
        }
    }

    public override void Retire(UIWidget cell)
    {
        var cellCache = cell.gameObject.GetComponent<BoostItemCell>();
        cellList.Remove(cellCache);
        // UnSelected does not call back, so recycling a highlighted cell leaves SelectedIndex
        // untouched and the row highlights again when respawned.
        cellCache.UnSelected();
        ResourceManager.Unspawn(cell.gameObject);
    }

    /// <summary>
    /// With row 0 selected, tapping row 2 sets SelectedIndex to 2 and unhighlights row 0. Tapping
    /// row 2 again reports false and resets SelectedIndex to -1.
    /// </summary>
    protected virtual void OnSelected(int index, bool isSelected)
    {
        SelectedIndex = isSelected ? index : -1;
        for (int i = 0; i < cellList.Count; i++)
        {
            var cell = cellList[i];
            if (index == cell.Index) continue;
            cell.UnSelected();
        }
    }

}
