/*
 * Provider for the contribution-log list. Setup stores the log list and a default tab, and the
 * base class uses Len and CellAt to spawn and bind AllianceContributionLogCell rows.
 * PreloadCommand is a loading-indicator command: it requests the window background texture and
 * fetches the logs from the alliance service. It counts issued and finished requests so that
 * isDone turns true once both have reported back. Its contributeLogs field holds the fetched list
 * for passing into Setup.
 */
using DataModel;
using Daughters;
using System.Collections.Generic;
using UnityEngine;

public class AllianceContributionLogContent : AllianceContentProvide
{
  private IList<IAllianceContributeLog> logList;
  private AllianceContributionCtrl.Tabs defTab;

  public AllianceContributionLogContent(Transform root, UIJITContent listView)
    : base(root, listView)
  {
  }

  public AllianceContributionCtrl.Tabs DefTab
  {
    get
    {
      return this.defTab;
    }
  }

  /// <summary>
  /// Must run before SetupListView, because Len reads logList.Count and logList is null until this
  /// is called.
  /// </summary>
  public void Setup(IList<IAllianceContributeLog> list, AllianceContributionCtrl.Tabs defaultTab = AllianceContributionCtrl.Tabs.Contribute)
  {
    this.logList = list;
    this.defTab = defaultTab;
  }

  public override int Len
  {
    get
    {
      return this.logList.Count;
    }
  }

  protected override string ListEmptyKey
  {
    get
    {
      return "ALLIANCE_RANKING_ERROR_NOT_EXIST_DES";
    }
  }

  public override string Name
  {
    get
    {
      return "ALLIANCE_CONTRIBUTION_MAIN_TITLE";
    }
  }

  public override string CellPrefabPath
  {
    get
    {
      return "Prefabs/Alliance/AllianceContributionLogCell";
    }
  }

  protected override void CellAt(int index, GameObject cell)
  {
    IAllianceContributeLog log = this.logList[index];
    AllianceContributionLogCell logCell = cell.GetComponent<AllianceContributionLogCell>();
    logCell.Setup(log);
  }

  public static AllianceContributionLogContent.PreloadCommand GetPrelaodCommand()
  {
    return new AllianceContributionLogContent.PreloadCommand();
  }

  public class PreloadCommand : ILoadingIndicatorCommand
  {
    public IList<IAllianceContributeLog> contributeLogs;
    /// <summary>
    /// required counts issued requests and done counts completed ones. Both start at 0, so isDone
    /// is already true before Process runs.
    /// </summary>
    private int required;
    private int done;

    public PreloadCommand()
    {
    }

    public bool isDone
    {
      get
      {
        return this.done == this.required;
      }
    }

    public void Process()
    {
      // Each request bumps required before it is issued, so every LoadComplete call is matched by
      // one increment.
      ++this.required;
      ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, new System.Action<System.Type, string>(this.LoadComplete));
      ++this.required;
      Model.Instance.D.AllianceService.GetContributeLogs(new System.Action<IList<IAllianceContributeLog>>((IList<IAllianceContributeLog> list) =>
      {
        // The fetched list is stored before completion is counted, so it is set by the time isDone
        // reports true.
        this.contributeLogs = list;
        this.LoadComplete(null, null);
      }));
    }

    private void LoadComplete(System.Type type, string name)
    {
      ++this.done;
    }
  }
}
