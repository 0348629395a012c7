/*
 * Sound event of a motion state that adds an event name from the master record; once the base time
 * and function-name checks pass, that name is also required for the event to be valid.
 */
using System;

using DataModel;

using Sisters;

namespace DataModelImplements
{
    public class MotionStateSoundEventData : MotionStateEventData, IMotionStateSoundEventData
    {
        public MotionStateSoundEventData(MotionStateEventMaster master, string stateName)
            : base(master, stateName)
        {
        }

        public string EventName { get { return master.event_name; } }

        public override bool Validate()
        {
            if (base.Validate())
            {
                if (String.IsNullOrEmpty(EventName))
                {
                    return false;
                }

                return true;
            }
            
            return false;
        }
    }
}
