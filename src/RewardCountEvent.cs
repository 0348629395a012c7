/*
 * Updates the reward badge from a pushed count. The count is used only when its timestamp is newer
 * than the reward service's last fetch. The event is saved through the notification service, and
 * the callback runs at once.
 */
using System;
using DataModelImplements;

public class RewardCountEvent : CityEvent
{
    private int count;
    private long timestamp;
    
    public RewardCountEvent(int count, long timestamp)
    {
        this.count = count;
        this.timestamp = timestamp;
    }

    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.RewardCount;
        }
    }

    public override void Execute(Action callback)
    {
        // Strictly newer is required. For example, a last fetch of 200 and a timestamp of 200
        // leaves the badge unchanged.
        if (G.rewardService.LastFetchTime < timestamp)
        {
            LeftBadgesUpdate.Instance.rewardBadge.Value = count;
        }
        G.notificationService.Save(this);
        callback();
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Equality is by count only. For example, count 5 at two different timestamps compares
        // equal, while counts 5 and 6 do not.
        RewardCountEvent casted = cityEvent as RewardCountEvent;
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
