/*
 * Updates the information badge from a pushed count. The count is applied only when it is newer
 * than the last information fetch. The event is always saved, and the callback runs at once.
 */
using System;
using DataModelImplements;

public class InformationCountEvent : CityEvent
{
    private int count;
    private long timestamp;
    
    public InformationCountEvent(int count, long timestamp)
    {
        this.count = count;
        this.timestamp = timestamp;
    }

    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.InformationCount;
        }
    }
    
    public override void Execute(Action callback)
    {
        // The comparison is strict. With a last fetch time of 100, a timestamp of 150 sets the
        // badge, while a timestamp of 100 leaves it unchanged.
        if (G.newsService.LastFetchInformationTime < timestamp)
        {
            LeftBadgesUpdate.Instance.infoBadge.Value = count;
        }
        G.notificationService.Save(this);
        callback();
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Equality is decided by count alone. Two events with count 3 but different timestamps are
        // equal.
        InformationCountEvent casted = cityEvent as InformationCountEvent;
        if (casted == null)
        {
            return false;
        }
        
        if (casted.count != this.count)
        {
            return false;
        }
        
        return true;
    }
}
