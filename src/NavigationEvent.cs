/*
 * Puts navigation text on the home top UI if that UI exists. In every case it saves the event and
 * calls back at once.
 */
using System;
using DataModelImplements;

public class NavigationEvent : CityEvent
{
    public readonly string Text;
    public readonly int Id;     ///< 通知ID
    
    public NavigationEvent(int id, string text)
    {
        this.Id = id;
        this.Text = text;
    }

    
    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.Navitext;
        }
    }
    
    public override void Execute(Action callback)
    {
        // With no top UI instance the text is dropped, but the event is still saved, so it will
        // not be retried here.
        if (HomeTopUI.Instance != null)
        {
            HomeTopUI.Instance.SetNavitext(Text);
        }
        G.navigationService.Save(this);
        callback();
    }

    public override bool Equals(CityEvent cityEvent)
    {
        NavigationEvent casted = cityEvent as NavigationEvent;
        // Equality is by notification ID only. The same ID with different text counts as the same
        // event.
        return casted != null && this.Id == casted.Id;
    }
}
