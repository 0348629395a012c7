/*
 * Wraps one motion state master row, exposing its state name, clip name and clip path, plus the
 * event data related to it, which is loaded once in the constructor from the motion event
 * repository.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    public class MotionStateData : IMotionStateData
    {
        private readonly MotionStateMaster master;
        private readonly IList<IMotionStateEventData> eventDatas;

        public MotionStateData(MotionStateMaster master)
        {
            this.master = master;
            eventDatas = G.motionEventMRepos.GetDataFromEventRelation(master);
        }

        public string StateName
        {
            get { return master.state_name; }
        }

        public string ClipName
        {
            get { return master.clip_name; }
        }

        public string ClipPath
        {
            get { return master.clip_path; }
        }

        public IList<IMotionStateEventData> EventDatas
        {
            get { return eventDatas; }
        }

        /// <summary>
        /// A state is valid only with an event list, a non-empty state name, clip name and clip
        /// path, and every event valid; it stops at the first failure, and an empty event list
        /// passes.
        /// </summary>
        public bool Validate()
        {
            if (EventDatas == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(StateName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(ClipName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(ClipPath))
            {
                return false;
            }

            foreach (IMotionStateEventData eventData in EventDatas)
            {
                if (!eventData.Validate())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
