/*
 * City event that refreshes unread chat talk counts, updates the alliance chat badge and saves
 * chat data, then calls the caller's callback. Any two instances of this event compare as equal.
 */
using System;

public class UpdateUnreadEvent : CityEvent
{
    public override CityEventPriority Priority {
        get {
            return CityEventPriority.InformationCount;
        }
    }

    /// <summary>
    /// Save and callback run once, when the unread count update completes.
    /// </summary>
    public override void Execute(Action callback)
    {
        Chat.ChatManager.Instance.UpdateChannelUnreadTalkCount(() => 
        {
            // The badge is set only when LeftBadgesUpdate exists, but the save and callback run
            // either way.
            if (LeftBadgesUpdate.Instance != null)
            {
                LeftBadgesUpdate.Instance.chatBadge.Value = Chat.ChatManager.Instance.GetUnreadTalkCount(Sisters.ChatType.alliance);
            }

            DataModelImplements.G.chatService.Save(this);
            callback();
        });
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Equality depends on type alone; the class has no fields to compare.
        return (cityEvent as UpdateUnreadEvent) != null;
    }
}
