/*
 * Base motion state event that exposes the master record's fields as read-only properties, along
 * with the state name given at construction. It defines the minimal validity rules that subclasses
 * extend.
 */
using System;

using DataModel;

using Sisters;

namespace DataModelImplements
{
    public class MotionStateEventData : IMotionStateEventData
    {
        /// <summary>
        /// Shared with subclasses, which read their extra fields directly from it; properties read
        /// the master on every access instead of keeping their own values.
        /// </summary>
        protected readonly MotionStateEventMaster master;

        public MotionStateEventData(MotionStateEventMaster master, string stateName)
        {
            this.master = master;
            this.StateName = stateName;
        }

        public string Type
        {
            get
            {
                return master.type;
            }
        }

        public float Time
        {
            get
            {             
                return master.time;
            }
        }

        public string FunctionName
        {
            get
            {
                return master.function_name;
            }
        }

        public string Extra
        {
            get
            {
                return master.extra;
            }
        }

        public string StateName
        {
            get;
            private set;
        }

        public virtual bool Validate()
        {
            // An event is valid only with a non-negative time and a function name; a time of
            // exactly zero passes.
            if (Time < 0)
            {
                return false;
            }

            if (String.IsNullOrEmpty(FunctionName))
            {
                return false;
            }

            return true;
        }
    }
}
