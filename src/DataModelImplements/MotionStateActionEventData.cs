/*
 * Marks a motion state event as an action event; all data and behavior come from the
 * MotionStateEventData base.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class MotionStateActionEventData : MotionStateEventData, IMotionStateActionEventData
    {
        public MotionStateActionEventData(MotionStateEventMaster master, string stateName) : base(master, stateName)
        {

        }
    }
}
