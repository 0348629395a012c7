/*
 * Opens the login news dialog and saves the event. The callback goes to the dialog.
 */
using System;
using DataModelImplements;

/// <summary>
/// お知らせがあることを通知するイベント
/// </summary>
public class LoginNewsEvent : CityEvent
{
    public LoginNewsEvent()
    {
    }

    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.LoginNews;
        }
    }

    public override void Execute(Action callback)
    {
        LoginNewsDialog.Show(callback);
        // This save runs as soon as Show returns; it does not wait for the dialog to close.
        G.loginBonusService.Save(this);
    }

    public override bool Equals(CityEvent cityEvent)
    {
        LoginNewsEvent casted = cityEvent as LoginNewsEvent;
        // Any two LoginNewsEvent instances compare equal.
        if(casted == null)
        {
            return false;
        }
        return true;
    }
}
