/*
 * Updates the objective badge from a pushed count. The badge changes only when the objective easy
 * tutorial list is null and the timestamp is newer than the last objective fetch. The event is
 * always saved and the callback runs at once.
 */
using System;
using DataModel;
using DataModelImplements;

public class ObjectiveCountEvent : CityEvent
{
    private int count;
    private long timestamp;
    
    public ObjectiveCountEvent(int count, long timestamp)
    {
        this.count = count;
        this.timestamp = timestamp;
    }

    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.ObjectiveCount;
        }
    }

    public override void Execute(Action callback)
    {
        // 目標チュートリアルが終わった時点でバッジを出す
        if (G.tutorialService.GetEasyTutorialList(EasyTutorialType.OBJECTIVE) == null && G.objectiveService.LastFetchTime < timestamp)
        {
            // With a last fetch time of 100, a timestamp of 100 leaves the badge unchanged, while
            // 101 sets it.
            LeftBadgesUpdate.Instance.objectiveBadge.Value = count;
        }
        G.objectiveService.Save(this);
        callback();
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Unlike InformationCountEvent, equality ignores the count, so any two ObjectiveCountEvent
        // instances are equal.
        return (cityEvent as ObjectiveCountEvent) != null;
    }
}
