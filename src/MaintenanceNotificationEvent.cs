/*
 * Shows the maintenance dialog for a start and end time. When the dialog finishes, the event is
 * saved through the notification service and the callback runs.
 */
using System;
using DataModelImplements;

public class MaintenanceNotificationEvent : CityEvent
{
    public readonly long StartTime;
    public readonly long EndTime;
    
    public MaintenanceNotificationEvent(long startTime, long endTime)
    {
        this.StartTime = startTime;
        this.EndTime = endTime;
    }

    
    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.MaintenanceNotification;
        }
    }
    
    public override void Execute(Action callback)
    {
        MaintenanceDialog.Show(StartTime, EndTime, () => {
            G.notificationService.Save(this);
            callback();
        });
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Equality ignores StartTime and EndTime. Two notices with different windows compare
        // equal.
        return (cityEvent as MaintenanceNotificationEvent) != null;
    }
}
