/*
 * Plays the unlock production for one civilization. Only when that production completes are the
 * event saved and the callback run.
 */
using System;
using DataModel;
using DataModelImplements;
using Home;

public class CivilizationEvent : CityEvent
{
    public readonly int CivilizationID;      ///< 開放した文明ID
    
    public CivilizationEvent(int civilizationId)
    {
        this.CivilizationID = civilizationId;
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
        HomeCtrl.Instance.SetProductionCivilizationUnlock(CivilizationID, () => { 
            G.playerCivilization.Save(this);
            callback();
        });
    }
    
    public override bool Equals(CityEvent cityEvent)
    {
        CivilizationEvent civilizationEvent = cityEvent as CivilizationEvent;
        // Events are equal only when their civilization IDs match. For example, IDs 3 and 3 are
        // equal, while 3 and 4 are two distinct events.
        return civilizationEvent != null && civilizationEvent.CivilizationID == CivilizationID;
    }
}
