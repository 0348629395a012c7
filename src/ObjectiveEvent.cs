/*
 * Marks a batch of objectives as achieved. An indicator is shown while the service call runs. When
 * it completes, the reward badge is refreshed from the count of unopened rewards. If any objective
 * has a visible effect, the clear production plays before the event is saved and the callback
 * runs.
 */
using System;
using System.Collections.Generic;
using DataModel;
using DataModelImplements;
using PersonObjective = DataModelImplements.PersonObjective;

public class ObjectiveEvent : CityEvent
{
    /// <summary>
    /// The list must not be null, because Execute reads its Count.
    /// </summary>
    public ObjectiveEvent(IList<PersonObjective> objectives)
    {
        Objectives = objectives;
    }

    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.Objective;
        }
    }

    public IList<PersonObjective> Objectives
    {
        get;
        private set;
    }

    public override void Execute(Action callback)
    {
        // 機能解除のフキダシを出すリスト
        var visibleObjectives = new List<IPersonObjective>();
        // The visible subset is taken before AchieveObjectives runs, so it reflects each
        // objective's IsVisibleEffect at the time the event starts.
        for (var i = 0; i < Objectives.Count; i++)
        {
             if (Objectives[i].IsVisibleEffect)
            {
                visibleObjectives.Add(Objectives[i]);
            }
        }
        UISceneManager.StartIndicator();
        // The full list is sent, including objectives without a visible effect. An empty list is
        // still sent, and no production plays.
        G.objectiveService.AchieveObjectives(Objectives, () =>
        {
            UISceneManager.StopIndicator();
            LeftBadgesUpdate.Instance.rewardBadge.Value = Model.Instance.D.RewardService.GetCountNotOpenedList();
            // Both branches end with the same save and callback. They differ only in whether the
            // production plays first.
            if(0 < visibleObjectives.Count)
            {
                Home.HomeCtrl.Instance.SetProductionObjectiveClear(visibleObjectives, () => {
                    G.objectiveService.Save(this);
                    callback();
                });
            }
            else
            {
                G.objectiveService.Save(this);
                callback();
            }
        });
    }

    public override bool Equals(CityEvent cityEvent)
    {
        var val = cityEvent as ObjectiveEvent;
        // Any two ObjectiveEvent instances compare equal, whatever their objectives.
        if (val == null)
        {
            return false;
        }
        return true;
    }
}
