using System;

public class UpdateUnreadEvent : CityEvent
{
    public override CityEventPriority Priority {
        get {
            return CityEventPriority.InformationCount;
        }
    }

    /// <summary>
    /// Save and callback run once right away and again when the unread count update completes, so
    /// callers must tolerate a second call.
    /// </summary>
    public override void Execute(Action callback)
    {
        Chat.ChatManager.Instance.UpdateChannelUnreadTalkCount(() => 
        {
            if (LeftBadgesUpdate.Instance != null)
            {
                LeftBadgesUpdate.Instance.chatBadge.Value = Chat.ChatManager.Instance.GetUnreadTalkCount(Sisters.ChatType.alliance);
            }

            DataModelImplements.G.chatService.Save(this);
            callback();
        });
        DataModelImplements.G.chatService.Save(this);
        callback();
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Any two UpdateUnreadEvent instances count as equal regardless of state.
        return (cityEvent as UpdateUnreadEvent) != null;
    }
}
