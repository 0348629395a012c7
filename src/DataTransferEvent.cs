/*
 * Shows a data transfer dialog. When its positive button is pressed, the dialog saves the event
 * through the account service and runs the callback.
 */
using System;
using DataModelImplements;

public class DataTransferEvent : CityEvent
{
    public readonly string PersonId;            ///< プレイヤーID
    public readonly string PersonName;          ///< プレイヤー名
    public readonly string PersonLv;            ///< プレイヤーレベル
    
    public DataTransferEvent(string personId, string personName, int personLv)
    {
        this.PersonId = personId;
        this.PersonName = personName;
        // The level is stored as text, for example 12 becomes "12".
        this.PersonLv = personLv.ToString();
    }
    
    public override CityEventPriority Priority
    {
        get
        {
            return CityEventPriority.DataTransfer;
        }
    }
    
    public override void Execute(Action callback)
    {
        UICommonDialog.Show("data transfer dialog. (sample)", UICommonDialog.ButtonType.Positive, (t) => {
            G.accountService.Save(this);
            callback();
        });
    }

    public override bool Equals(CityEvent cityEvent)
    {
        // Equality ignores the person ID, name and level, so any two DataTransferEvent instances
        // compare equal.
        DataTransferEvent casted = cityEvent as DataTransferEvent;
        return casted != null;
    }
}
