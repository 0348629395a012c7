/*
 * Provider for the emblem picker. Setup loads the owned emblems, the current emblem id and the
 * read ids, then orders unread emblems first. Each CellAt binds a cell, wires its click to
 * OnCellClick and records the emblem as seen in markRead. CommitReadMark later merges those ids
 * into the read list and writes the list back to the alliance. OnCellClick moves the visual
 * selection and records SelectEmblemId for the controller to save.
 */
using DataModel;
using Daughters;
using Sisters;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AllianceEmblemListContent : AllianceContentProvide
{
  private IList<AllianceEmblemMaster> emblemList;
  private IList<long> readEmblems;
  /// <summary>
  /// Ids of emblems shown in this session; they are merged into readEmblems only on CommitReadMark.
  /// </summary>
  private IList<long> markRead;

  public AllianceEmblemListContent(Transform root, UIJITContent listView)
    : base(root, listView)
  {
    this.markRead = new List<long>();
  }

  public int SelectEmblemId { get; private set; }

  public void Setup()
  {
    this.emblemList = Model.Instance.D.AllianceService.MyAlliance.OwningEmblems;
    this.SelectEmblemId = Model.Instance.D.AllianceService.MyAlliance.CurrentEmblem.id;
    this.readEmblems = Model.Instance.D.AllianceService.MyAlliance.ReadEmblems;
    // A null read list is treated as empty, so every emblem counts as unread.
    if (this.readEmblems == null)
      this.readEmblems = new List<long>();
    // Ordering by the bool puts false (unread) before true (read). OrderBy is stable, so the
    // original order holds within each group. For example, A read, B unread, C read becomes B, A,
    // C.
    this.emblemList = Enumerable.ToList<AllianceEmblemMaster>(Enumerable.OrderBy<AllianceEmblemMaster, bool>(this.emblemList, t => this.readEmblems.Contains(t.id)));
  }

  public override int Len
  {
    get
    {
      return this.emblemList.Count;
    }
  }

  protected override string ListEmptyKey
  {
    get
    {
      return "ALLIANCE_ERROR_BLANK_ALLIANCE_EMBLEM";
    }
  }

  public override string Name
  {
    get
    {
      return "ALLIANCE_AVATER_SELECT_MAIN_TITLE";
    }
  }

  public override string CellPrefabPath
  {
    get
    {
      return "Prefabs/Alliance/AllianceEmblemCell";
    }
  }

  protected override void CellAt(int index, GameObject cell)
  {
    AllianceEmblemCell c = cell.GetComponent<AllianceEmblemCell>();
    c.OnSelectedClick = new System.Action<AllianceEmblemMaster, AllianceEmblemCell>(this.OnCellClick);
    c.SetEmblemInfo(this.emblemList[index], this.readEmblems.Contains(this.emblemList[index].id));
    // Cells are respawned as the list scrolls, so this check keeps each id in markRead at most
    // once.
    if (this.markRead.Contains(this.emblemList[index].id))
      return;
    this.markRead.Add(this.emblemList[index].id);
  }

  public void CommitReadMark()
  {
    foreach (long markRead in (IEnumerable<long>) this.markRead)
    {
      // Only ids not already in the read list are added, which prevents duplicates.
      if (!this.readEmblems.Contains(markRead))
        this.readEmblems.Add(markRead);
    }
    Model.Instance.D.AllianceService.MyAlliance.ReadEmblems = this.readEmblems as List<long>;
  }

  private void OnCellClick(AllianceEmblemMaster info, AllianceEmblemCell cell)
  {
    // Every spawned cell under the list is deselected before the clicked one is selected. The id
    // is kept separately so the choice survives cell recycling.
    for (int index = 0; index < this.ListView.transform.childCount; ++index)
      this.ListView.transform.GetChild(index).GetComponent<AllianceEmblemCell>().Selected = false;
    cell.Selected = true;
    this.SelectEmblemId = info.id;
  }
}
