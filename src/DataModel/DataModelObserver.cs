/*
 * Runs once per clock tick to fire one-shot building-status callbacks and per-building
 * soldier-production callbacks, and to schedule and start autosaves. OnClock first walks the
 * city's buildings, calling and then dropping a status observer once its building is static. It
 * then walks producing buildings, fires on each completed period, and drops the observer when
 * production ends. Autosave is skipped until the tutorial is cleared and while either listed
 * tutorial is started. Pending commands or updated objectives pull SaveTime earlier, and a
 * finished save resets it.
 */
using System;
using System.Collections.Generic;
using DataModelImplements;
using Sisters;

namespace DataModel
{

public class DataModelObserver
{
  public bool Autosave;
  /// <summary>
  /// Keyed by building id with one callback per building, so adding again for the same id replaces
  /// the earlier callback.
  /// </summary>
  Dictionary<int, Action<int>> OnBuildingStatusChange = new Dictionary<int, Action<int>>();
  public event Action<int>  OnProduceSoldier;
  readonly Dictionary<int, Action<int>> OnProduceSoldierBuilding = new Dictionary<int, Action<int>>();

  /// <summary>
  /// Long.MaxValue means no autosave is scheduled; OnClock only ever lowers it, and the save
  /// callback resets it.
  /// </summary>
  long SaveTime = long.MaxValue;
  
  public DataModelObserver()
  {
  }
  
  public void AddOnBuildingStatusChange(int buildingId, Action<int> action)
  {
    OnBuildingStatusChange[buildingId] = action;
  }
  
  public void RemoveOnBuildingStatusChange(int buildingId)
  {
    // Removing an id that has no observer does nothing.
    if (OnBuildingStatusChange.ContainsKey(buildingId))
    {
      OnBuildingStatusChange.Remove(buildingId);
    }
  }

  public void AddOnProduceSoldierBuilding(int buildingId, Action<int> action)
  {
    this.OnProduceSoldierBuilding[buildingId] = action;
  }

  public void RemoveOnProduceSoldierBuilding(int buildingId)
  {
    if (OnProduceSoldierBuilding.ContainsKey(buildingId))
    {
      this.OnProduceSoldierBuilding.Remove(buildingId);
    }
  }

  public void OnClock()
  {
    foreach (var building in G.city.InternalBuilding)
    {
      if (!OnBuildingStatusChange.ContainsKey(building.BuildingId))
      {
        // no observer
        continue;
      }

      if (!building.IsStaticStatus)
      {
        continue;
      }

      OnBuildingStatusChange[building.BuildingId] (building.BuildingId);
      RemoveOnBuildingStatusChange(building.BuildingId);
    }

    foreach (var building in G.city.ProducingSoldiers.Values)
    {
      if(!OnProduceSoldierBuilding.ContainsKey(building.BuildingId))
      {
        continue;
      }

      long remainingTaimeTotal = building.RemainingTimeTotal;
      // Fires when production is over or the remaining time is an exact multiple of the period:
      // with period 30, remaining 90 fires, 85 skips and 0 fires.
      if(remainingTaimeTotal > 0 && (remainingTaimeTotal % building.GetPeriod()) != 0)
      {
        continue;
      }

      // The shared event fires only for buildings that also have a per-building observer, because
      // of the check above.
      if(OnProduceSoldier != null)
      {
        OnProduceSoldier(building.BuildingId);
      }
      OnProduceSoldierBuilding[building.BuildingId] (building.BuildingId);
      
      // Once production has finished the callback is dropped, so it fires at most once more after
      // the last period.
      if(remainingTaimeTotal <= 0)
      {
        this.OnProduceSoldierBuilding.Remove(building.BuildingId);
      }
      
    }

    
    if (!G.playerService.IsTutorialClear)
    {
      return;
    }
    if (G.personDataService.TechnologyTutorialProgress == TechnologyTutorialProgress.Started ||
        G.personDataService.GuideObjectiveTutorialProgress == GuideObjectiveTutorialProgress.Started)
    {
      return;
    }

    if (Autosave)
    {
      // Math.Max keeps the save at least AUTOSAVE_DELAY from now and AUTOSAVE_PERIOD after the
      // last save, and Math.Min keeps any earlier schedule; with now 1000, delay 5, last save 990
      // and period 60, max(1005, 1050) gives 1050.
      if(G.commandQueue.Count > 0 || G.objectiveService.Updated)
      {
        // つぎのオートセーブタイミングを更新
        SaveTime = Math.Min(SaveTime, Math.Max(G.Clock.Now + Constants.AUTOSAVE_DELAY, G.interiorServiceRemote.LastSaveTime + Constants.AUTOSAVE_PERIOD));
      }

      // Waiting while IsSaving holds means a second save is not started before the first one's
      // callback resets SaveTime.
      if (!G.interiorServiceRemote.IsSaving && G.Clock.Now >= SaveTime)
      {
        G.interiorServiceRemote.Save( () => { SaveTime = Int64.MaxValue;}, false);
      }
    }
  }
}
}
