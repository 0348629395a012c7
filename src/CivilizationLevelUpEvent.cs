/*
 * Runs the civilization level-up check and production. In that completion callback it saves the
 * event and hands control back to the caller.
 */
using System;
using DataModelImplements;
using Home;

public class CivilizationLevelUpEvent : CityEvent
{
    public CivilizationLevelUpEvent()
    {
    }
    
    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.Civilization;
        }
    }
    
    public override void Execute(Action callback)
    {
        HomeCtrl.Instance.CheckAndSetProductionCivilizationLevelUp(()=>{
            G.playerCivilization.Save(this);
            callback();
        });
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Any two CivilizationLevelUpEvent instances compare equal, since the event carries no
        // data.
        return (cityEvent as CivilizationLevelUpEvent) != null;
    }
}
