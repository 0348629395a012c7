/*
 * Saves the login bonus event and then opens the login bonus screen. The caller's callback is
 * passed to that screen, so the caller continues only when the screen invokes it.
 */
using DataModelImplements;
using Startup.LoginBonus.View;
using System;

public class LoginBonusEvent : CityEvent
{
    /// <summary>
    /// This is a public, writable field, and Equals compares it.
    /// </summary>
    public int FetchedDate;

    public LoginBonusEvent(int date)
    {
        FetchedDate = date;
    }

    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.LoginBonus;
        }
    }

    public override void Execute(Action callback)
    {
        // The save happens before the screen is shown, not when it closes.
        G.loginBonusService.Save(this);
        LoginBonusScreen.Show(callback);
    }

    public override bool Equals(CityEvent cityEvent)
    {
        LoginBonusEvent casted = cityEvent as LoginBonusEvent;
        if (casted == null)
        {
            return false;
        }

        // Events for different fetched dates are distinct, for example 20 and 21.
        if (casted.FetchedDate != this.FetchedDate)
        {
            return false;
        }

        return true;
    }
}
