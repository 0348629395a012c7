/*
 * Feeds reward rows to a UIJITContent list view for one kind of reward list. Setup stores the view
 * and its transform, fetches the rows from the subclass's GetRewardDataList, sets itself as the
 * view's protocol and populates the view when there are rows. The view then calls Len and CellAt
 * to spawn one cell per row from CellPrefabPath, and calls Retire to clean a cell and unspawn it.
 * Subclasses override the virtual hooks for tabs, the sub button and screen lifecycle. They can
 * send tab state back to the owning screen through the delegate given to SetTabValueCtrlDelegate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DataModel;
using Daughters;

public abstract class RewardListBase : JITContentProtocol
{
    /// <summary>
    /// Reads RewardList, so it is only valid after Setup has run.
    /// </summary>
    public override int Len { get { return RewardList.Count; } }

    /// <summary>
    /// Stays null until SetTabValueCtrlDelegate is called; until then OnCtrlTabValue does nothing.
    /// </summary>
    private Action<int, bool> onCtrlTabValue;

    public abstract string BackgroundBundleName { get; }

    /// <summary>
    /// The default of 0 makes RewardScreen hide its tab panel.
    /// </summary>
    public virtual int TabNum { get { return 0; } }

    public virtual string Name { get; set; }

    /// <summary>
    /// An empty key makes RewardScreen hide its sub button.
    /// </summary>
    public virtual string SubButtonKey { get { return string.Empty; } }

    protected IList<IRewardDataList> RewardList { get; private set; }

    protected UIJITContent ListView { get; private set; }

    protected Transform ListTransform { get; private set; }

    protected abstract string CellPrefabPath { get; }

    public virtual void OnClickSubButton()
    {
    }

    public virtual void OnClickTabButton(int index)
    {
    }

    public virtual void OnShowing()
    {
    }

    public virtual void OnActive()
    {
    }

    public virtual void OnHiding()
    {
    }

    public virtual void Setup(UIJITContent listView)
    {
        ListView = listView;
        ListTransform = listView.transform;
        // The list must be fetched before SetupListView, which reads its Count.
        RewardList = GetRewardDataList();
        SetupListView();
    }

    public virtual void SetupListView()
    {
        ListView.proto = this;

        // An empty list skips Populate, so the view gets no cells.
        if (RewardList.Count > 0)
        {
            ListView.Populate();
        }
    }

    public void SetTabValueCtrlDelegate(Action<int, bool> ctrlTabValueDelegate)
    {
        onCtrlTabValue = ctrlTabValueDelegate;
    }

    public virtual string GetTabTitleKey(int index)
    {
        return string.Empty;
    }

    public override UIWidget CellAt(int index)
    {
        // Out-of-range indexes and null rows produce no cell.
        if (index < 0 || RewardList.Count <= index || RewardList[index] == null)
        {
            return null;
        }

        var cell = ResourceManager.Spawn(CellPrefabPath, ListTransform, CategoryEnum.PreBattle);
        var cellCtrl = cell.GetComponent<RewardCellBase>();
        var reward =  RewardList[index];
        // The second argument marks the last row: with 5 rows, only index 4 passes true. The third
        // comes from IsMyJudge, which is false unless a subclass overrides it.
        cellCtrl.Setup(reward, index == Len - 1, IsMyJudge(reward));

        return cell.GetComponent<UIWidget>();
    }

    public override void Retire(UIWidget cell)
    {
        cell.GetComponent<RewardCellBase>().Cleanup();
        ResourceManager.Unspawn(cell.gameObject);
    }

    public void Destroy()
    {
        return;
    }

    protected abstract IList<IRewardDataList> GetRewardDataList();

    protected virtual bool IsMyJudge(IRewardDataList rewardDataList)
    {
        return false;
    }

    protected void OnCtrlTabValue(int index, bool isValue = true)
    {
        if (onCtrlTabValue != null)
        {
            onCtrlTabValue(index, isValue);
        }
    }

    /// <summary>
    /// The view is emptied before the rows are fetched again, so cells built from the old list are
    /// retired first. Unlike SetupListView, this populates even when the new list is empty.
    /// </summary>
    protected virtual void UpdateRewardList()
    {
        ListView.Empty();
        RewardList = GetRewardDataList();
        ListView.Populate();
    }
}
